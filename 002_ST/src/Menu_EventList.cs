/*
 * Lists started events under tabs, one per event type plus a Closed tab, and shows the selected
 * event's details. Entering subscribes to event-manager notifications for new lists and banners,
 * which Terminate removes. It also opens the tab of the previously selected event and rebuilds the
 * scroll list, keeping that event selected and scrolled into view. After a server connection
 * check, Go opens Menu_Event for a running event or the ranking for a finished one. The first boot
 * ever also shows the rules.
 */
using UnityEngine;
using RALRANOR;
using ServerTypes;

public class Menu_EventList : Menu_HomeChild
{
/// <summary>
/// This tab lists finished events of every type instead of filtering by type.
/// </summary>
const string EVENT_TYPE_CLOSED="Closed";
public BRIMEVO_Switch[] Tabs;
public BRIMEVO_ScrollList EventList;

public TextMesh Name;
public TextMesh Description;
public GameObject Go;
public GameObject Ranking;
public Renderer Banner;
public GameObject Rule;
public SpriteText RuleLabel;
public SpriteText MessageList;
public SpriteText MessageDetail;

/// <summary>
/// Holds each tab's label, filled in Awake at the same index as Tabs.
/// </summary>
OutlineText[] mTabLabels;
StageSelectController mController;
/// <summary>
/// The active tab's name, which is compared with event types and used in the label key.
/// </summary>
string mSelectedTab;
ServerTypes.Event mSelectedEvent;
bool mIsPressedInFrame;

public bool SelectEvent(ServerTypes.Event iEvent)
{
    // Returns whether the selection changed, so callers redraw only then.
    if (iEvent==mSelectedEvent) return false;
    mSelectedEvent = iEvent;
    return true;
}

public void SetUp(StageSelectController iController)
{
    mController = iController;
}

public override void SetEnable(bool iEnable, bool iIsBlind)
{
    base.SetEnable(iEnable, iIsBlind);
    // The scroll list is enabled or disabled along with the menu.
    EventList.SetEnabled(iEnable);
}

public override void Terminate()
{
    EventManager.UpdatedEventsEvent -= OnUpdateEvents;
    EventManager.DownloadedBannerDevent -= OnDownloadedBanner;

    base.Terminate();
}

public override void UpdateStatus()
{
    base.UpdateStatus();

    ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

    //////////////////////////////////////////////////////////////////////
    // Switch各種

    for (int i=0; i<Tabs.Length; ++i)
    {
        // Each tab's object name sets its switch state and forms its label key, EventType_
        // followed by the name.
        string tab = Tabs[i].name;
        Tabs[i].SetValue(tab==mSelectedTab);
        mTabLabels[i].Text  = gameStrings.GetString("EventType_"+tab);
    }

    //////////////////////////////////////////////////////////////////////
    // イベント一覧

    if (EventList.GetItemCount()>0)
    {
        foreach(BRIMEVO_ScrollListItem item in EventList.GetItems())
        {
            UI_Event ui = item.GetComponent<UI_Event>();
            ui.UpdateStatus(mSelectedEvent);
        }

        MessageList.Text = string.Empty;
    }
    else
    {
        MessageList.Text = gameStrings.GetString("Event_NoEvents");
    }

    //////////////////////////////////////////////////////////////////////
    // 選択イベント

    if (mSelectedEvent != null)
    {
        Name.text           = mSelectedEvent.GetTitle();
        Description.text    = mSelectedEvent.GetDescription();

        // A finished event offers Ranking instead of Go.
        Go.SetActive(!mSelectedEvent.IsFinished());
        Ranking.SetActive(mSelectedEvent.IsFinished());

        MessageDetail.Text  = string.Empty;
        Rule.SetActive(true);
        RuleLabel.Text      = gameStrings.GetString("Event_Rule");

        // The banner stays hidden until it is downloaded, and OnDownloadedBanner then redraws.
        Texture2D iBanner = mSelectedEvent.GetAchievementBanner();
        if (iBanner!=null)
        {
            Banner.enabled = true;
            Banner.material.mainTexture = iBanner;
        }
        else
        {
            Banner.enabled = false;
        }
    }
    else
    {
        Name.text           = string.Empty;
        Description.text    = string.Empty;
        Go.SetActive(false);
        Ranking.SetActive(false);
        Rule.SetActive(false);
        Banner.enabled = false;

        MessageDetail.Text  = gameStrings.GetString("Event_SelectEvent");
    }
}

public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
{
    ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
    if (sceneManager.IsChangeScene()) return false;
    if (IsTerminate()) return false;
    if (!IsEnable()) return false;
    if (mIsPressedInFrame) return false;

    if (OnCommonButtonPressed(iButton))
    {
        mIsPressedInFrame=true;
        return true;
    }

    // List rows are UI_Event buttons that carry their event, so pressing one selects it.
    UI_Event ev = iButton as UI_Event;
    if (ev!=null)
    {
        if (SelectEvent(ev.GetParameter<ServerTypes.Event>())) UpdateStatus();
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Rule")
    {
        ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_EventRule", this);
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Go")
    {
        // Go works only for a started event. OnServerConnected is handed to the connection check.
        if (mSelectedEvent!=null && mSelectedEvent.IsStarted()) CheckServerConnected(OnServerConnected);
        mIsPressedInFrame=true;
        return true;
    }

    foreach(BRIMEVO_Switch tab in Tabs)
    {
        if (iButton.name==tab.name)
        {
            if (SelectTab(tab.name)) UpdateStatus();
            mIsPressedInFrame=true;
            return true;
        }
    }

    return base.OnButtonPressed(iButton);
}

protected override void OnBack()
{
    GetParent().BootSubMenu("Menu_Stage");
    mIsPressedInFrame=true;
}

protected override void BringIn(GameObject iResumeObject)
{
    base.BringIn(iResumeObject);

    // Subscribes on every entry, and Terminate unsubscribes.
    EventManager.UpdatedEventsEvent += OnUpdateEvents;
    EventManager.DownloadedBannerDevent += OnDownloadedBanner;
    mIsPressedInFrame=false;

    // 初期値は先頭のタブ
    string tab = Tabs[0].name;

    // イベントが選択されていた
    if (mSelectedEvent!=null)
    {
         // A finished event reopens the Closed tab; others open the tab of their type.
         if (mSelectedEvent.IsFinished()) tab=EVENT_TYPE_CLOSED; else tab=mSelectedEvent.GetEventType();
    }

    // Forced, so the list is rebuilt even when the tab did not change.
    SelectTab(tab, true);

    UpdateStatus();
}

protected override void OnBootFinish()
{
    base.OnBootFinish();

    // The rules menu opens by itself only once, and the game flag records that it was shown.
    if (!ST_Singleton<Game>.GetInstance().IsEventRule())
    {
        ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_EventRule", this);
        ST_Singleton<Game>.GetInstance().SetEventRule(true);
        mIsPressedInFrame = true;
    }
}

protected override void OnDismissFinish(BRIMEVO_Menu iMenu)
{
    base.OnDismissFinish(iMenu);

    // Closing registration while still unregistered leaves this screen for the stage menu.
    if (iMenu.name=="Menu_Register" && !ST_Singleton<ServerManager>.GetInstance().IsRegistered())
    {
        OnBack();
    }
}


protected override void Awake()
{
    base.Awake();

    mController     = null;
    mSelectedTab    = null;
    mSelectedEvent  = null;
    mIsPressedInFrame=false;

    // Each tab is expected to have an OutlineText child.
    mTabLabels = new OutlineText[Tabs.Length];
    for (int i=0; i<mTabLabels.Length; ++i)
    {
        mTabLabels[i]   = Tabs[i].GetComponentInChildren<OutlineText>();
    }
}

void LateUpdate()
{
    mIsPressedInFrame = false;
}

void OnServerConnected()
{
    if (ST_Singleton<SocialManager>.GetInstance().IsConnected())
    {
        if (!mSelectedEvent.IsFinished())
        {
            // 選択スクロールを調整
            Stages stages = ST_Singleton<Stages>.GetInstance();
            Stage stage = stages.GetStage(ServerManager.ServerToStageID(mSelectedEvent.GetStageID()));

            // Before the event screen opens, scrolls the stage selector to the event's stage using
            // the negated stage index.
            mController.SetScroll(1, -stage.Index);

            ST_Singleton<RALRANOR.EventManager>.GetInstance().SetCurrentEvent(mSelectedEvent);
            GetParent().BootSubMenu("Menu_Event");
        }
        else
        {
            Menu_Ranking menu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Ranking>("Menu_Ranking");
            menu.SetEvent(mSelectedEvent);
            GetParent().BootSubMenu(menu.name);
        }
    }
}

bool SelectTab(string iTab, bool iIsForce=false)
{
    // Forced calls rebuild the list even for the same tab, as after entering the screen or a list
    // update.
    if (!iIsForce && iTab==mSelectedTab) return false;

    mSelectedTab = iTab;
    UpdateEventList();

    return true;
}

void UpdateEventList()
{
    // Keeps the selected event's ID so it can be found again in the rebuilt list. Until then the
    // selection is null, and it stays null if the event is no longer listed.
    long selectId = (mSelectedEvent!=null) ? mSelectedEvent.GetID() : 0L;
    EventList.ClearItems(true);
    mSelectedEvent = null;

    EventManager manager = ST_Singleton<EventManager>.GetInstance();
    if (manager==null || !manager.IsLoaded())
        return;

    // Events not yet started are skipped. The Closed tab takes finished events of any type, and
    // other tabs take unfinished events of their own type.
    bool isClosed   = (mSelectedTab==EVENT_TYPE_CLOSED);
    int  count      = 0;
    ST_UIManager  uiManager     = ST_Singleton<ST_UIManager>.GetInstance();
    foreach(ServerTypes.Event iEvent in manager.GetEvents())
    {
        // 開始前は何も出さない
        if (!iEvent.IsStarted()) continue;

        if (isClosed)
        {
            if (!iEvent.IsFinished()) continue;
        }
        else
        {
            if (iEvent.IsFinished()) continue;
            if (iEvent.GetEventType()!=mSelectedTab) continue;
        }

        UI_Event ui = uiManager.Create<UI_Event>("UI_Event");
        EventList.AddItem(ui.GetComponent<BRIMEVO_ScrollListItem>());
        ui.SetUp(iEvent);

        // 同じものを再選択
        if ((iEvent.GetID())==selectId)
        {
            mSelectedEvent  = iEvent;
            // The row index of the reselected event. Row 0 needs no scroll.
            count           = EventList.GetItemCount()-1;
        }
    }

    // 選択しているものが存在した
    if (count>0)
    {
        // Only y changes. For example, size 80 plus span 10 at row 3 sets the scroll's y to -270
        // and keeps x.
        Vector2 nextScroll = -EventList.GetScroll();
        nextScroll.y = (EventList.SizeSeconds.y+EventList.SpanSeconds.y) * count;
        EventList.SetScroll(-nextScroll);
    }
}

// 新しい一覧を取得した
void OnUpdateEvents()
{
    // Rebuilds from the new events while keeping the tab and, when it is still listed, the
    // selected event.
    SelectTab(mSelectedTab, true);
    UpdateStatus();
}

// バナーを取得した
void OnDownloadedBanner()
{
    UpdateStatus();
}

}
