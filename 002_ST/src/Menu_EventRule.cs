/*
 * Shows the event rules as a paged list of PageCount pages, built on first entry, and keeps the
 * page dots in step with the current page every frame. Input is blocked during scene changes and
 * is limited to one press per frame.
 */
using UnityEngine;

public class Menu_EventRule : Menu_Base
{
public int  PageCount;
public BRIMEVO_PagingList PageList;
public BRIMEVO_PagingDots Dots;
bool mIsPressedInFrame;

public override void UpdateStatus()
{
    base.UpdateStatus();

    foreach(BRIMEVO_ScrollListItem item in PageList.GetItems())
    {
        UI_EventRule CP = item.GetComponent<UI_EventRule>();
        CP.UpdateStatus();
    }
}

public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
{
    ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
    if (sceneManager.IsChangeScene()) return false;
    if (IsTerminate()) return false;
    if (!IsEnable()) return false;
    if (mIsPressedInFrame) return false;

    return base.OnButtonPressed(iButton);
}

protected override void OnBack()
{
    base.OnBack();
    mIsPressedInFrame=true;
}

protected override void BringIn(GameObject iResumeObject)
{
    base.BringIn(iResumeObject);

    // Later entries reuse the built pages and only redraw.
    if (PageList.GetItemCount()==0)
    {
        ST_UIManager uiManager=ST_Singleton<ST_UIManager>.GetInstance();
        PageList.ClearItems(true);
        for (int i=0; i<PageCount; ++i)
        {
            UI_EventRule ev = uiManager.Create<UI_EventRule>("UI_EventRule");
            PageList.AddItem(ev.GetComponent<BRIMEVO_ScrollListItem>());
            ev.SetUp(i);
        }

        Dots.SetUp(PageList.GetItemCount());
    }

    UpdateStatus();
}

protected override void Awake()
{
    base.Awake();
    mIsPressedInFrame = false;
}

protected override void Update()
{
    base.Update();

    // Moves the dot highlight each frame to follow swipes.
    Dots.SetIndex(PageList.GetCurrentPage());
}

void LateUpdate()
{
    // Re-allows presses in the next frame.
    mIsPressedInFrame = false;
}
}
