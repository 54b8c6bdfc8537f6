/*
 * Shows the grid of air-trick icons with an unlocked count, and opens a preview for an unlocked
 * trick. UpdateStatus fills TrickIcons by index from the AirTricks list, so the array needs at
 * least as many icons as there are tricks. Pressing an unlocked icon clears its new mark,
 * refreshes that icon, boots Menu_TrickPreview and hands it the trick. Back returns to the
 * character-select sub-menu.
 */
using UnityEngine;

public class Menu_TrickList : Menu_CustomChild
{
    private const string MENU_CHARACTERSELECT = "Menu_CharacterSelect";
    private const string MENU_TRICK_PREVIEW   = "Menu_TrickPreview";

    public OutlineText   Message;           // メッセージ

    public OutlineText   UnlockedCount;     // 解放数
    
    public UI_TrickListIcon[] TrickIcons;   // エアトリックアイコン

    private bool mIsPressedInFrame;         // フレーム中にボタンが押された


    #region 基底クラスからのオーバーライド

    // ステータスを更新する
    public override void UpdateStatus()
    { 
        base.UpdateStatus();

        // 解除数
        int aCount = 0;

        // アイコン
        AirTrick[] aAirTricks = ST_Singleton<AirTricks>.GetInstance().GetAirTricks();
        for (int aIndex = 0; aIndex < aAirTricks.Length; ++aIndex)
        {
            AirTrick aAirTrick = aAirTricks[aIndex];

            // 解除済みか
            bool aIsUnlocked = aAirTrick.IsUnlocked();
            if (aIsUnlocked)
            {
                ++aCount;
            }

            // エアトリックアイコン設定
            TrickIcons[aIndex].SetUp(aAirTrick);
        }

        // メッセージ
        Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("TrickList_Message");

        // 解除数
        UnlockedCount.Text = string.Format ("{0:00}/{1:00}", aCount, aAirTricks.Length);
    }

    // ボタンが押された
    public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
    {
        ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
        if (aSceneManager.IsChangeScene())
        {
            return false;
        }

        if (IsTerminate())
        {
            return false;
        }

        if (!IsEnable())
        {
            return false;
        }

        if (mIsPressedInFrame)
        {
            return false;
        }

        // The shared buttons of the custom child menus are tried before the icons and take
        // priority over them.
        if (OnCommonButtonPressed(iButton))
        {
            mIsPressedInFrame = true;
            
            return true;
        }

        #region エアトリックアイコンが押された
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        UI_TrickListIcon aIcon = iButton.GetComponent<UI_TrickListIcon>();
        if(aIcon != null)
        {
            // A press on a locked icon, or on a component with no trick, falls through to the base
            // handler without opening the preview.
            AirTrick aAirTrick = aIcon.GetParameter<AirTrick>();
            if(aAirTrick != null && aAirTrick.IsUnlocked())
            {
                if(aAirTrick.IsNew())
                {
                    aAirTrick.SetNew(false);
                }

                aIcon.UpdateStatus();

                aUIManager.BootMenu(MENU_TRICK_PREVIEW, this);

                // SetAirTrick is called after BootMenu. This order works because the SetUp
                // coroutine of Menu_TrickPreview waits until a trick is set.
                Menu_TrickPreview aMenu = aUIManager.GetMenu<Menu_TrickPreview>(MENU_TRICK_PREVIEW);
                aMenu.SetAirTrick(aAirTrick);

                mIsPressedInFrame = true;
                
                return true;
            }
        }
        #endregion

        return base.OnButtonPressed(iButton);
    }

    // Androidのバックボタンが押された
    protected override void OnBack()
    {
        GetParent().BootSubMenu(MENU_CHARACTERSELECT, true);
        
        mIsPressedInFrame = true;
    }

    // 出てくる
    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        mIsPressedInFrame = false;

        UpdateStatus();
        UpdateAlpha();
    }
    #endregion

    #region MonoBehaviour からのオーバーライド

    protected override void Awake()
    {
        base.Awake();

        mIsPressedInFrame = false;
    }

    // フレームの終わり
    private void LateUpdate()
    {
        // Clearing the flag at the end of the frame allows one handled press per frame.
        mIsPressedInFrame = false;
    }


    #endregion
}
