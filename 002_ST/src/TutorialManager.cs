/*
 * Runs the game's guided first-play tutorial as a singleton coroutine driver, and saves and loads
 * its progress through the ST.ISaveLoad interface. BootTutorial looks at the per-phase completion
 * flags and the requested scene, and starts at most one Execute_ coroutine. That coroutine locks
 * menu buttons, shows messages through Menu_Tutorial, places finger or arrow guides, waits for the
 * player, and then marks its phase finished. The coroutines share mIsBoot, mTutorialName,
 * mMessageIndex and the feedback flags, so only one tutorial may run at a time. Feedback,
 * FeedbackFromMenu and OnDismissFinish are the outside signals that let a waiting step continue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チュートリアルマネージャ
/// </summary>
public class TutorialManager : ST_Singleton<TutorialManager>, ST.ISaveLoad
{
    //###################################
    //# メニュー名
    //###################################
    private const string MENU_NAME = "Menu_Tutorial";

    //###################################
    //# セーブキー
    //###################################
    private const string KEY = "TTR";

    // 各チュートリアルのパラメータ
    private const string KEY_ENABLED = "Enabled";           // チュートリアルの有効フラグ

    // 各チュートリアルのフラグ
    private const string FORMAT_KEY_FLAG = "Flag_{0:000}";  // 各チュートリアルの完了フラグ


    //###################################
    //# チュートリアルのパラメータ
    //###################################
    private bool                        mEnabled;   // チュートリアルの有効フラグ

    //###################################
    //# チュートリアルの完了フラグ
    //###################################
    private FlagDictionary mFlags;

    //###################################
    //# ガイド
    //###################################
    private GuideDictionary mGuides;


    //###################################
    //# メインパラメータ
    //###################################
    private bool mIsBoot;               // チュートリアルが実行中かどうかフラグ
    /// <summary>
    /// Prefix used in message string IDs. It is set by BootTutorial before a coroutine starts, for
    /// example "Title" gives IDs such as "Tutorial_Title_Message000".
    /// </summary>
    private string mTutorialName;       // チュートリアル名
    /// <summary>
    /// Index of the next message string to fetch. BootTutorial resets it to 0, and each
    /// DisplayMessageProcess or SkipMessage call advances it by one.
    /// </summary>
    private int             mMessageIndex;      // チュートリアルのメッセージの表示中のカウンタ
    /// <summary>
    /// Set by Feedback or by the Surfing failure check. WaitFeedback clears it and its process
    /// polls it once per frame.
    /// </summary>
    private bool mIsFeedback;           // チュートリアル動作中のフィードバックを返す
    /// <summary>
    /// Set by FeedbackFromMenu. WaitFeedbackFromMenu clears it and then polls it, which is how a
    /// message shown without auto close is released.
    /// </summary>
    private bool mIsFeedbackFromMenu;   // メニューかサーフィンからのフィードバックを返す
    /// <summary>
    /// True while an auto-closing message is waiting. It is cleared only by OnDismissFinish for the
    /// Menu_Tutorial menu.
    /// </summary>
    private bool mIsMessage;            // チュートリアルのメッセージ表示中かどうかフラグ


    //###################################
    //# セーブ・ロード
    //###################################
    void ST.ISaveLoad.Load(ST_GameData iGameData)
    {
        // The enabled flag defaults to true when no saved value exists, so a fresh save starts
        // with the tutorial on.
        mEnabled = iGameData.GetBool(KEY_ENABLED, true);

        // Walks every TutorialPhase value, so each flag in mFlags is overwritten from saved data,
        // with false for any key that is absent.
        foreach ( TutorialPhase aType in System.Enum.GetValues(typeof(TutorialPhase)) )
        {
            // Key built from the phase's integer value padded to three digits. For example, phase
            // value 3 gives "Flag_003".
            string aKey = string.Format(FORMAT_KEY_FLAG, (int)aType);

            // SetFinish writes mFlags directly, so this restores the raw flag no matter what
            // mEnabled holds.
            SetFinish(aType, iGameData.GetBool(aKey, false));
        }
    }

    /// <summary>
    /// Writes nothing until the singleton's CUSTOM phase reports finished. IsFinish also returns
    /// true when the tutorial is disabled, so a disabled tutorial passes this check.
    /// </summary>
    void ST.ISaveLoad.Save(ST_GameData iGameData)
    {
        // チュートリアルが未終了の場合はセーブしない
        if ( !ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.CUSTOM) )
        {
            // Returning early leaves whatever values the game data already holds for these keys
            // untouched.
            return;
        }

        // 有効フラグ
        iGameData.SetBool(KEY_ENABLED, mEnabled);

        // 各チュートリアルの完了フラグ
        foreach ( TutorialPhase aType in System.Enum.GetValues(typeof(TutorialPhase)) )
        {
            string aKey = string.Format(FORMAT_KEY_FLAG, (int)aType);

            // Stores IsFinish rather than the raw flag. While mEnabled is false, every phase is
            // therefore saved as true, for example after Execute_Custom calls SetEnabled(false).
            iGameData.SetBool(aKey, IsFinish(aType));
        }
    }

    /// <summary>
    /// Reset hooks required by ST.ISaveLoad; this class does nothing on either one.
    /// </summary>
    void ST.ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
    }

    void ST.ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
    }


    //###################################
    //# 状態取得
    //###################################
    // 実行中かどうか取得
    public bool IsBoot()
    {
        return mIsBoot;
    }


    //###################################
    //# 有効チェック
    //###################################
    // 有効チェックを設定
    public void SetEnabled(bool iIs)
    {
        mEnabled = iIs;
    }

    // 有効チェックを取得
    public bool IsEnabled()
    {
        return mEnabled;
    }


    //###################################
    //# 完了チェック
    //###################################
    // 該当フェイズの完了チェックを設定
    public void SetFinish(TutorialPhase iPhase, bool iIs)
    {
        // The indexer setter overwrites an existing entry, or adds one if the phase is missing.
        mFlags[iPhase] = iIs;
    }

    // 該当フェイズの完了チェックを取得
    public bool IsFinish(TutorialPhase iPhase)
    {
        // 無効の場合は完了としてリターン
        return !IsEnabled() || mFlags[iPhase];
    }

    // 該当フェイズの完了チェックを直接取得
    public bool IsFinishDirect(TutorialPhase iPhase)
    {
        // Reads the stored flag and ignores mEnabled. It throws KeyNotFoundException only if the
        // phase was never added, and Initialize adds every enum value.
        return mFlags[iPhase];
    }


    //###################################
    //# 各種フィードバック
    //###################################
    /// <summary>
    /// 次へ進む
    /// </summary>
    public void Feedback()
    {
        // Releases a WaitFeedback wait, or one of the Surfing feedback loops, on that coroutine's
        // next poll.
        mIsFeedback = true;
    }

    /// <summary>
    /// メニューからの次へ進む
    /// </summary>
    public void FeedbackFromMenu()
    {
        // Releases the wait on a message that was shown with iIsClose false.
        mIsFeedbackFromMenu = true;
    }


    //###################################
    //# 動作開始
    //###################################
    // チュートリアル動作の開始
    public bool BootTutorial()
    {
        // 無効指定されている場合は実行しない
        if ( !IsEnabled() )
        {
            // A disabled tutorial never starts, and BootTutorial then returns false as it does for
            // every other case that does not start a coroutine.
            return false;
        }

        // 実行中の場合は実行しない
        if ( mIsBoot )
        {
            return false;
        }

        // シーンマネージャを取得
        ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

        // ウェルカム画面
        if ( !IsFinish(TutorialPhase.WELCOME) &&
              aSceneManager.IsRequestScene(Scene.TITLE))
        {
            // WELCOME is checked before START_QUESTION and runs only while the TITLE scene is
            // requested.
            mTutorialName = "Welcome";
            mMessageIndex = 0;
            mIsBoot = true;

            // The coroutine runs on this MonoBehaviour, so destroying or disabling this object
            // stops it partway, and mIsBoot then stays true.
            StartCoroutine(Execute_Welcome());

            return true;
        }

        // はじめっからやるかどうか
        if ( !IsFinish(TutorialPhase.START_QUESTION) )
        {
            // Every later phase is blocked until START_QUESTION is finished. This class sets that
            // flag only through Load or an outside SetFinish call.
            return false;
        }

        // タイトル
        if ( !IsFinish(TutorialPhase.TITLE) )
        {
            // The else-if chain checks only the first unfinished phase in the order TITLE,
            // CHARACTER_SELECT, STAGE_SELECT_1, SURFING, STAGE_SELECT_2, CUSTOM. For example, with
            // TITLE finished and CHARACTER_SELECT not, a HOME request returns false because only a
            // CUSTOM request can start the next tutorial.
            if ( aSceneManager.IsRequestScene(Scene.TITLE) )
            {
                mTutorialName = "Title";
                mMessageIndex = 0;
                mIsBoot = true;

                StartCoroutine(Execute_Title());

                return true;
            }
        }
        // ガチャ + キャラクター選択
        else if ( !IsFinish(TutorialPhase.CHARACTER_SELECT) )
        {
            if ( aSceneManager.IsRequestScene(Scene.CUSTOM) )
            {
                mTutorialName = "CharacterSelect";
                mMessageIndex = 0;
                mIsBoot = true;

                StartCoroutine(Execute_CharacterSelect());

                return true;
            }
        }
        // ステージ選択坊その1
        else if ( !IsFinish(TutorialPhase.STAGE_SELECT_1) )
        {
            if ( aSceneManager.IsRequestScene(Scene.HOME) )
            {
                mTutorialName = "StageSelect01";
                mMessageIndex = 0;
                mIsBoot = true;

                StartCoroutine(Execute_StageSelect01());

                return true;
            }
        }
        // サーフィン坊
        else if ( !IsFinish(TutorialPhase.SURFING) )
        {
            if ( aSceneManager.IsRequestScene(Scene.SURFING) )
            {
                mTutorialName = "Surfing01";
                mMessageIndex = 0;
                mIsBoot = true;

                StartCoroutine(Execute_Surfing01());

                return true;
            }
        }
        // ステージ選択その2
        else if ( !IsFinish(TutorialPhase.STAGE_SELECT_2) )
        {
            if ( aSceneManager.IsRequestScene(Scene.HOME) )
            {
                mTutorialName = "StageSelect02";
                mMessageIndex = 0;
                mIsBoot = true;

                StartCoroutine(Execute_StageSelect02());

                return true;
            }
        }
        // カスタマイズ
        else if ( !IsFinish(TutorialPhase.CUSTOM) )
        {
            if ( aSceneManager.IsRequestScene(Scene.CUSTOM) )
            {
                mTutorialName = "Custom";
                mMessageIndex = 0;
                mIsBoot = true;

                StartCoroutine(Execute_Custom());

                return true;
            }
        }

        // Reached when every phase is finished, or when the first unfinished phase does not match
        // the requested scene.
        return false;
    }



    //###################################
    //# スタティック・ヘルパー
    //###################################
    /// <summary>
    /// EZボタンのフィードバック有効フラグを設定
    /// </summary>
    public static void SetButtons<T_TYPE>(T_TYPE[] iComponents, bool iIs) where T_TYPE : Component
    {
        // Applies the flag to each component's GameObject subtree. Null array elements are skipped
        // by the Component overload, but a null array would throw.
        foreach ( T_TYPE aComponent in iComponents )
        {
            SetButtons(aComponent, iIs);
        }
    }

    /// <summary>
    /// Null components are ignored so that callers can pass optional references.
    /// </summary>
    public static void SetButtons(Component iComponent, bool iIs)
    {
        if ( iComponent != null )
        {
            SetButtons(iComponent.gameObject, iIs);
        }
    }

    public static void SetButtons(GameObject iObject, bool iIs)
    {
        // Passing true to GetComponentsInChildren includes inactive children, so buttons that are
        // currently hidden get the flag too.
        foreach ( BRIMEVO_Button aButton in iObject.GetComponentsInChildren<BRIMEVO_Button>(true) )
        {
            aButton.SetEnable(iIs);
        }
    }


    /// <summary>
    /// EZグループのフィードバック有効フラグを設定
    /// </summary>
    public static void SetGroup(Component iComponent, string iName, bool iIs)
    {
        SetGroup(iComponent.gameObject, iName, iIs);
    }

    /// <summary>
    /// Finds every active descendant, and the object itself, whose name matches iName, and sets the
    /// buttons under each one. A match nested inside another match is therefore set twice.
    /// </summary>
    public static void SetGroup(GameObject iObject, string iName, bool iIs)
    {
        // Without the includeInactive argument, inactive objects are not searched here, unlike in
        // SetButtons.
        foreach ( Transform aTransform in iObject.GetComponentsInChildren<Transform>() )
        {
            if ( aTransform.name == iName )
            {
                SetButtons(aTransform, iIs);
            }
        }
    }


    /// <summary>
    /// 子のトランスフォームを取得
    /// </summary>
    public static Transform GetTransform(Component iComponent, string iName)
    {
        return GetTransform(iComponent.gameObject, iName);
    }

    /// <summary>
    /// Returns the first Transform in GetComponentsInChildren order whose name matches, which can
    /// be the object itself. It returns null when there is no match.
    /// </summary>
    public static Transform GetTransform(GameObject iObject, string iName)
    {
        // Only active objects are searched.
        foreach ( Transform aTransform in iObject.GetComponentsInChildren<Transform>() )
        {
            if ( aTransform.name == iName )
            {
                return aTransform;
            }
        }
        return null;
    }



    //###################################
    //# ガイド
    //###################################
    /// <summary>
    /// 矢印ガイドを生成
    /// </summary>
    public void CreateArrow(Vector3 iPosition, string iSuffix)
    {
        // Guide key and prefab suffix. For example, iSuffix "Left" gives "Arrow_Left", and
        // CreateGuide loads "UI_Tutorial_Arrow_Left".
        CreateGuide(iPosition, "Arrow_" + iSuffix);
    }

    /// <summary>
    /// 指召喚
    /// </summary>
    public void CreateFinger(Vector3 iPosition, string iSuffix)
    {
        CreateGuide(iPosition, "Finger_" + iSuffix);
    }

    /// <summary>
    /// 横スワイプ用のガイド表示
    /// </summary>
    public void CreateSwipeFlatGuide(Vector3 iPosition)
    {
        CreateGuide(iPosition, "Finger_Swip_Side");
    }

    /// <summary>
    /// Keeps at most one guide per name. A repeated call moves the existing guide instead of
    /// creating another, which lets the Surfing loops call CreateFinger on every frame.
    /// </summary>
    private Transform CreateGuide(Vector3 iPosition, string iName)
    {
        // Adds a placeholder entry so that the lookup below cannot throw on a name seen for the
        // first time.
        if ( !mGuides.ContainsKey(iName) )
        {
            mGuides.Add(iName, null);
        }

        Transform aGuide = mGuides[iName];

        // Also covers a cached guide whose GameObject was destroyed, because Unity's overloaded
        // equality treats a destroyed object as null.
        if ( aGuide == null )
        {
            aGuide = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Tutorial_" + iName);
            mGuides[iName] = aGuide;
        }

        // World position set by the caller. Callers offset a button position, for example y plus
        // 30 and z minus 5, so the guide sits above the button and in front of it.
        aGuide.position = iPosition;

        return aGuide;
    }

    /// <summary>
    /// Destroys every guide created so far and empties the cache. The next CreateGuide call then
    /// builds a fresh instance.
    /// </summary>
    private void RemoveGuide()
    {
        foreach ( Transform aGuide in mGuides.Values )
        {
            if ( aGuide == null )
            {
                continue;
            }

            // ガイドを削除
            Destroy(aGuide.gameObject);
        }

        // Clearing also drops the null placeholders that were skipped above.
        mGuides.Clear();
    }



    //##############################
    //# 初期化
    //##############################
    protected override void Initialize()
    {
        // Tutorial starts disabled until Load supplies the saved value or its default of true.
        mEnabled            = false;
        mFlags              = new FlagDictionary();
        mGuides             = new GuideDictionary();
        mIsBoot             = false;
        mTutorialName       = null;
        mMessageIndex       = 0;
        mIsFeedback         = false;
        mIsFeedbackFromMenu = false;
        mIsMessage          = false;

        // Pre-filling every phase keeps the mFlags indexer reads in IsFinish and IsFinishDirect
        // from throwing.
        foreach ( TutorialPhase aType in System.Enum.GetValues(typeof(TutorialPhase)) )
        {
            mFlags.Add(aType, false);
        }

        // Registers this object with the game data singleton under KEY. Its ST.ISaveLoad members
        // are what that object can call.
        ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
    }



    //##############################
    //# 実行
    //##############################
    //-------------------------------
    // ウェルカム画面
    //-------------------------------
    private IEnumerator Execute_Welcome()
    {
        // タイトルメニューの起動待ち
        Menu_Title aTitleMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Title>("Menu_Title", false);
        // GetMenu is called with false, and the loop then polls IsBoot once per frame until the
        // title menu is running, before any button is locked.
        while ( !aTitleMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aTitleMenu.SetEscape(false);
        aTitleMenu.SetGoogle(false);
        aTitleMenu.SetGame(false);
        aTitleMenu.SetCredit(false);
        aTitleMenu.SetOption(false);
        aTitleMenu.SetCommunity(false);
        aTitleMenu.SetStart(false);

        // Short pause so the first message does not appear on the same frame the buttons are
        // locked.
        yield return new WaitForSeconds(0.5f);

        // The first message uses the alternate SetUp look (iIsDolphin true) and image -1. With
        // iIsClose false it waits for FeedbackFromMenu rather than for the window to close.
        yield return WaitDisplayMessage(-1, false, true);

        yield return WaitDisplayMessage(-2, false);

        // Negative image IDs alternate between -1 and -2 across these messages. Because the ID
        // differs from the one currently shown, each step goes through UpdateWindow instead of
        // UpdateMessage.
        yield return WaitDisplayMessage(-1, false);

        // サングラスを外す
        // このタイミングでImage_Titleロゴを表示させる
        yield return WaitDisplayMessage(-2, false);

        // スタートボタンを押したら閉じる(演出あり)
        yield return WaitDisplayMessage(-1, true);

        // ボタン類を操作できるようにしておく

        aTitleMenu.SetEscape(true);
        aTitleMenu.SetGoogle(true);
        aTitleMenu.SetGame(true);
        aTitleMenu.SetCredit(true);
        aTitleMenu.SetOption(true);
        aTitleMenu.SetCommunity(true);
        aTitleMenu.SetStart(true);

        // mIsBoot is cleared before the phase is marked finished. CheckTutorial below can
        // therefore start the next tutorial straight away.
        mIsBoot = false;

        // 完了にする
        SetFinish(TutorialPhase.WELCOME, true);

        // すぐにモデルを出すために更新をかける
        aTitleMenu.CheckTutorial();
    }

    //-------------------------------
    // タイトル
    //-------------------------------
    private IEnumerator Execute_Title()
    {
        // タイトルメニューの起動待ち
        Menu_Title aTitleMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Title>("Menu_Title", false);
        // Same startup as Execute_Welcome, except that the start button is left usable so the
        // player can press it.
        while ( !aTitleMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aTitleMenu.SetEscape(false);
        aTitleMenu.SetGoogle(false);
        aTitleMenu.SetGame(false);
        aTitleMenu.SetCredit(false);
        aTitleMenu.SetOption(false);
        aTitleMenu.SetCommunity(false);

        // Lets the title menu finish its layout before GetStartPosition is read.
        yield return new WaitForSeconds(0.5f);

        // スタートボタンの位置確保
        Vector3 aGuidePosition = aTitleMenu.GetStartPosition();
        // Offset example: a start button at (0, 100, 0) puts the finger at (0, 130, -5), just
        // above and in front of it.
        aGuidePosition.y += 30f;
        aGuidePosition.z -= 5f;

        // 指表示
        CreateFinger(aGuidePosition, "Down");

        // スタートボタンを押すのを待つ
        yield return WaitFeedback();

        // ガイドを削除
        RemoveGuide();

        // Reached only after something calls Feedback, typically the start button's handler,
        // because WaitFeedback blocks until mIsFeedback is true.
        mIsBoot = false;

        // 完了にする
        SetFinish(TutorialPhase.TITLE, true);
    }


    //-------------------------------
    // ガチャ + キャラクター選択
    //-------------------------------
    private IEnumerator Execute_CharacterSelect()
    {
        // カスタムメニューの起動待ち
        Menu_Custom aCustomMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Custom>("Menu_Custom", false);
        // Both menus must be booted before their buttons can be locked. The custom menu is awaited
        // first, then the character select menu.
        while ( !aCustomMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aCustomMenu.SetEscape(false);
        aCustomMenu.SetTitle(false);
        aCustomMenu.SetBack(false);
        aCustomMenu.SetStore(false);
        aCustomMenu.SetGiftBox(false);
        aCustomMenu.SetInvite(false);

        // キャラクター選択メニューの起動待ち
        Menu_CharacterSelect aCharacterSelectMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_CharacterSelect>("Menu_CharacterSelect");
        // This GetMenu call passes no second argument, unlike the custom menu lookup above.
        while ( !aCharacterSelectMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aCharacterSelectMenu.SetEscape(false);
        aCharacterSelectMenu.SetStage(false);
        aCharacterSelectMenu.SetCategory(false);
        aCharacterSelectMenu.SetInformation(false);
        aCharacterSelectMenu.SetCustomize(false);
        aCharacterSelectMenu.SetScroll(false);
        aCharacterSelectMenu.SetUnlock(false);
        aCharacterSelectMenu.SetBoardSelect(false);

        // Longer pause here, one second, before reading the stage button position.
        yield return new WaitForSeconds(1f);

        // Finger goes 40 units above the stage button and 5 units toward the camera.
        Vector3 aGuidePosition = aCharacterSelectMenu.GetStagePosition();
        aGuidePosition.y += 40f;
        aGuidePosition.z -= 5f;

        // 誘導
        CreateFinger(aGuidePosition, "Down");

        // スタートボタンのみ有効にさせておく
        aCharacterSelectMenu.SetStage(true);

        // フィードバック待ち
        yield return WaitFeedback();

        // 怪奇削除
        RemoveGuide();

        // The stage button was re-enabled just before this wait, so the Feedback that ends the
        // wait is expected from it.
        mIsBoot = false;

        // 完了にする
        SetFinish(TutorialPhase.CHARACTER_SELECT, true);

        yield return null;
    }


    //-------------------------------
    // ステージ選択
    //-------------------------------
    private IEnumerator Execute_StageSelect01()
    {
        // ホームメニュー
        Menu_Home aHomeMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Home>("Menu_Home");
        // Waits for the home menu and then the stage menu, locking each menu's buttons once it
        // reports booted.
        while ( !aHomeMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aHomeMenu.SetEscape(false);
        aHomeMenu.SetBack(false);
        aHomeMenu.SetTitle(false);
        aHomeMenu.SetStore(false);
        aHomeMenu.SetGiftBox(false);

        // ステージメニュー
        Menu_Stage aStageMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Stage>("Menu_Stage");
        // Every stage menu control is locked, including Play and Unlock, before the first messages
        // are shown.
        while ( !aStageMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aStageMenu.SetEscape(false);
        aStageMenu.SetScroll(false);
        aStageMenu.SetEvent(false);
        aStageMenu.SetEventBanner(false);
        aStageMenu.SetUnlock(false);
        aStageMenu.SetRecord(false);
        aStageMenu.SetPlay(false);
        aStageMenu.SetRanking(false);
        aStageMenu.SetProfile(false);
        aStageMenu.SetCharacter(false);
        aStageMenu.SetCustomize(false);

        // The two messages use default arguments: image -1, auto close, and a wait until
        // OnDismissFinish.
        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        // フリックの案内
        // ガイドを表示するには、先にドラッグ状態にして、誘導し始める必要がある
        // ゲームの仕様上ガイドが表示できないアイテムの位置にドラッグしないこと
        // ドラッグされた最初のオブジェクトによって、ステージ、情報スクロール、データスクロールに分かれる
        Vector3 aGuidePosition = aStageMenu.GetStagePosition();
        // The swipe guide sits at the stage item position, only pushed 5 units toward the camera.
        aGuidePosition.z -= 5f;

        // 前後の指案内表示
        CreateSwipeFlatGuide(aGuidePosition);

        // スワイプ待ち
        yield return new WaitForSeconds(2.5f);

        // ガイドを削除
        RemoveGuide();

        // The swipe guide is shown for a fixed 2.5 seconds, not until a swipe is detected, and is
        // removed before these messages.
        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        // 解放コスト説明
        aGuidePosition = aStageMenu.GetUnlockPosition();
        // Finger is placed 30 units above the unlock button and 10 units toward the camera.
        aGuidePosition.y += 30f;
        aGuidePosition.z -= 10f;

        // 誘導
        CreateFinger(aGuidePosition, "Down");

        // スタートボタンのみ有効にさせておく
        aStageMenu.SetUnlock(true);

        // フィードバック待ち
        yield return WaitFeedback();

        // 怪奇削除
        RemoveGuide();

        // Unlock is locked again straight after the single press, so a second unlock cannot start.
        aStageMenu.SetUnlock(false);

        // Polls once per frame until the stage menu reports the unlock is over, before the
        // difficulty buttons are touched.
        while ( aStageMenu.IsUnlocking() )
        {
            yield return null;
        }

        // くつ＆ノーマル＆デストラクション
        aStageMenu.SetEazy(false);
        // All three difficulty buttons are locked first, so that only SetHard below opens one of
        // them.
        aStageMenu.SetNormal(false);
        aStageMenu.SetHard(false);

        yield return WaitDisplayMessage();

        // The hard button gets a right-pointing finger placed 30 units to its left.
        aGuidePosition = aStageMenu.GetHardPosition();
        aGuidePosition.x -= 30f;
        aGuidePosition.z -= 10f;

        // 誘導
        CreateFinger(aGuidePosition, "Right");

        // スタートボタンのみ有効にさせておく
        aStageMenu.SetHard(true);

        // フィードバック待ち
        yield return WaitFeedback();

        // 怪奇削除
        RemoveGuide();

        // Hard is locked again after the press, and the play button is guided next.
        aStageMenu.SetHard(false);

        // スタートボタン押下誘導
        aGuidePosition = aStageMenu.GetPlayPosition();
        // Finger is placed 30 units above the play button.
        aGuidePosition.y += 30f;
        aGuidePosition.z -= 10f;

        // 誘導
        CreateFinger(aGuidePosition, "Down");

        //------------------------------
        // サブメニュー
        //------------------------------
        // スタートボタンのみ有効にさせておく
        aStageMenu.SetPlay(true);

        // ボードセレクトが表示されるまで待つ
        Menu_BoardSelect aBoardSelectMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_BoardSelect>("Menu_BoardSelect");
        // Waits for the board select submenu to boot, which is expected to follow the play button
        // press enabled above.
        while ( !aBoardSelectMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aBoardSelectMenu.SetEscape(false);
        aBoardSelectMenu.SetShortBoard(false);
        aBoardSelectMenu.SetLongBoard(false);
        aBoardSelectMenu.SetBodyBoard(false);
        // Board buttons are locked, then play is disabled again so that a second press cannot
        // leave the scene.
        aBoardSelectMenu.SetCancel(false);

        // ゲームプレイシーンへ遷移させないように、先に無効にしておく
        aStageMenu.SetPlay(false);

        // 怪奇削除
        RemoveGuide();

        // 有効になるのを待つ
        while ( aBoardSelectMenu.IsTerminate() )
        {
            yield return null;
        }

        // Reached after IsTerminate reports false, so the OK position is read from a board select
        // menu that is not closing.
        aGuidePosition = aBoardSelectMenu.GetOKPosition();
        aGuidePosition.y += 30f;
        aGuidePosition.z -= 10f;

        // 誘導
        CreateFinger(aGuidePosition, "Down");

        // フィードバック待ち
        yield return WaitFeedback();

        // 怪奇削除
        RemoveGuide();

        // 完了にする
        mIsBoot = false;
        SetFinish(TutorialPhase.STAGE_SELECT_1, true);

        yield return null;
    }



    //-------------------------------
    // サーフィン
    //-------------------------------
    private IEnumerator Execute_Surfing01()
    {
        // Surfing objects are fetched once here. The feedback loops below fetch them again every
        // frame because Restart replaces them.
        Menu_Main aMainMenu         = SurfingManager.GetMainMenu();
        WaveController aWave        = SurfingManager.GetWave();
        EnemyBase aEnemy            = SurfingManager.GetEnemy();
        PlayerController aPlayer    = SurfingManager.GetPlayer();
        Surfer aSurfer              = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
        // A missing wave or enemy is only logged, and the coroutine still calls methods on these
        // references below.
        if ( aWave == null )
        {
            ST.Debug.LogError("Wave  is Nothing");
        }

        if ( aEnemy == null )
        {
            ST.Debug.LogError("Enemy is Nothing");
        }

        // スタートボタン
        // 開始手順1
        int aImageID = 1;

        // ゲームシーン終了時に復元するためのボード設定の設定
        Board aBoard = ST_Singleton<Boards>.GetInstance().GetBoard(1);

        // 現在使用中のボードに設定する
        aSurfer.SetBoardType(aBoard.Type);
        // Board 1 becomes the current board for both type and ID before SetUp rebuilds the player
        // with it.
        aSurfer.SetBoardID(aBoard.Type, aBoard.ID);

        // 初期化し直して開始する
        aPlayer.SetUp();

        // Pause, obstacles, coins and enemies are switched off so nothing interrupts the
        // explanation.
        aMainMenu.SetPause(false);
        aWave.SetObstruct(false);
        aWave.SetCoin(false);
        aEnemy.SetEnabled(false);

        // ゲーム画面開始
        SurfingManager.SetPlaying(true);
        aWave.SetPlaying(true);

        // Runs the game for half a second and then freezes it, so the scene is in motion behind
        // the first message.
        yield return new WaitForSeconds(0.5f);

        // ゲーム中断
        SurfingManager.SetPlaying(false);
        aWave.SetPlaying(false);

        // Second pause with the game frozen before the first surfing message appears.
        yield return new WaitForSeconds(1.5f);

        // 開始手順2
        yield return WaitDisplayMessage(-1, false, true);

        // 開始手順3
        yield return WaitDisplayMessage(aImageID++, false);

        // 開始手順4
        yield return WaitDisplayMessage(aImageID++, false);

        // 開始手順5
        yield return WaitDisplayMessage(aImageID++, false);

        // 開始手順6
        yield return WaitDisplayMessage(aImageID++, false);

        // 開始手順7
        yield return WaitDisplayMessage(-1);

        // ゲーム再開
        SurfingManager.SetAutoRetry(true);
        // Auto retry is set before play resumes, and it is set again on every loop frame below, so
        // failing restarts the run and does not end it.
        yield return new WaitForSeconds(0.5f);
        SurfingManager.SetPlaying(true);
        aWave.SetPlaying(true);

        // この後はMenu_Main側のアニメーションに依存
        // 継続操作説明
        aMainMenu.SetNext(true);
        aMainMenu.SetNextDescription(true);

        // Cleared here because the loop below polls mIsFeedback directly instead of calling
        // WaitFeedback.
        mIsFeedback = false;

        // 最初の数秒間は進むボタンを触らせないように何もしない
        float fSeconds = 5f;

        // Guide position is read once, 70 units to the right of the NextTutorial object. The
        // left-pointing finger therefore points back at it.
        Vector3 aGuidePosition = aMainMenu.NextTutorial.transform.position;
        aGuidePosition.x += 70f;

        // フィードバック待ち
        // このときコンテニューボタンを有効にしておくこと
        while ( !mIsFeedback )
        {
            // Countdown in real frame time. For example, at 60 frames per second, 5 seconds takes
            // about 300 frames before the finger appears.
            fSeconds -= Time.deltaTime;

            // ゲームオーバーになっても死なない
            SurfingManager.SetAutoRetry(true);

            // References are fetched again on every frame and null-checked, because the surfing
            // objects can be replaced while the game runs.
            aMainMenu = SurfingManager.GetMainMenu();
            aWave = SurfingManager.GetWave();
            aEnemy = SurfingManager.GetEnemy();

            if ( aMainMenu != null )
            {
                // Once the countdown reaches zero it is clamped to 0, and the next subtraction
                // keeps it at or below zero. From then on, this block runs every frame, and
                // CreateFinger only moves the cached guide.
                if ( fSeconds <= 0f )
                {
                    aMainMenu.SetNext(true);
                    aMainMenu.SetNextDescription(true);

                    // 誘導
                    CreateFinger(aGuidePosition, "Left");

                    // Clamping keeps the value from drifting far below zero while the loop keeps
                    // running.
                    fSeconds = 0f;
                }

                // Pause and escape are forced off on every frame, so the player can only leave
                // through the Next control.
                aMainMenu.SetPause(false);
                aMainMenu.SetEscape(false);
            }

            if ( aWave != null )
            
            {
                aWave.SetObstruct(false);
                aWave.SetCoin(false);
            }

            if ( aEnemy != null )
            {
                aEnemy.SetEnabled(false);
            }

            // One poll per frame; Feedback from outside ends the loop.
            yield return null;
        }

        // ガイドを削除
        RemoveGuide();

        // 先頭から再開
        SurfingManager.Restart();

        // 破壊するまで待つ
        while ( !ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene() )
        {
            // After Restart, polls until the scene manager reports a scene change.
            yield return null;
        }

        // 一度動作を止めておく
        SurfingManager.SetPlaying(false);

        // Play was just switched off here, so this loop waits for IsPlaying to turn true again
        // from outside this coroutine.
        while ( !SurfingManager.IsPlaying() )
        {
            yield return null;
        }

        // 参照先の更新を待つ
        aMainMenu = null;
        aWave = null;
        aEnemy = null;

        // All three must be non-null at the same time. Each missing one is fetched again on the
        // next frame.
        while ( aMainMenu == null || aWave == null || aEnemy == null )
        {
            aMainMenu = SurfingManager.GetMainMenu();
            aWave = SurfingManager.GetWave();
            aEnemy = SurfingManager.GetEnemy();
            yield return null;
        }

        // Same half-second run and freeze as at the start, now with the restarted objects.
        aMainMenu.SetPause(false);
        aEnemy.SetEnabled(false);
        SurfingManager.SetPlaying(true);
        aWave.SetPlaying(true);

        yield return new WaitForSeconds(0.5f);

        SurfingManager.SetPlaying(false);
        aWave.SetPlaying(false);
        
        // 説明2の次
        yield return WaitDisplayMessage(-1, false, true);

        // aImageID continues from the first block: the first block showed images 1 to 4, and this
        // block shows 5 to 8, leaving 9.
        yield return WaitDisplayMessage(aImageID++, false);

        yield return WaitDisplayMessage(aImageID++, false);

        yield return WaitDisplayMessage(aImageID++, false);

        yield return WaitDisplayMessage(aImageID++, false);

        // Final message of the block with default arguments, so the wait ends when the tutorial
        // window is dismissed.
        yield return WaitDisplayMessage(-1);

        SurfingManager.SetPlaying(true);
        aWave.SetPlaying(true);

        // この後はMenu_Main側のアニメーションに依存
        // 継続操作説明
        aMainMenu.SetNext(true);
        aMainMenu.SetNextDescription(true);

        mIsFeedback = false;

        // 最初の数秒間は進むボタンを触らせないように何もしない
        fSeconds = 5f;

        // Same feedback loop as before, except that wave obstacles and coins are not forced off on
        // each frame.
        aGuidePosition = aMainMenu.NextTutorial.transform.position;
        aGuidePosition.x += 70f;

        // フィードバック待ち
        // このときコンテニューボタンを有効にしておくこと
        while ( !mIsFeedback )
        {
            fSeconds -= Time.deltaTime;

            // ゲームオーバーになっても死なない
            SurfingManager.SetAutoRetry(true);

            aMainMenu = SurfingManager.GetMainMenu();
            aWave = SurfingManager.GetWave();
            aEnemy = SurfingManager.GetEnemy();

            if ( aMainMenu != null )
            {
                if ( fSeconds <= 0f )
                {
                    aMainMenu.SetNext(true);
                    aMainMenu.SetNextDescription(true);

                    // 誘導
                    CreateFinger(aGuidePosition, "Left");

                    fSeconds = 0f;
                }

                aMainMenu.SetPause(false);
                aMainMenu.SetEscape(false);
            }

            if ( aEnemy != null )
            {
                aEnemy.SetEnabled(false);
            }

            yield return null;
        }

        // The second feedback has arrived; the guide is removed before the board is swapped.
        RemoveGuide();

        // ボードを変更
        aSurfer = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
        // Board 8 is used for the next run. aPreviousBoard holds the board current just before
        // this switch, and that board is restored after the result screen.
        aBoard = ST_Singleton<Boards>.GetInstance().GetBoard(8);

        // 現在使用中のボードに設定する
        Board aPreviousBoard = aSurfer.GetCurrentBoard();
        // Board changes are made before Restart so the restarted run uses board 8.
        aSurfer.SetBoardType(aBoard.Type);
        aSurfer.SetBoardID(aBoard.Type, aBoard.ID);

        // 先頭から再開
        SurfingManager.Restart();

        // 破壊するまで待つ
        while ( !ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene() )
        {
            yield return null;
        }

        // 一度動作を止めておく
        SurfingManager.SetPlaying(false);

        while ( !SurfingManager.IsPlaying() )
        {
            yield return null;
        }

        // 参照先の更新を待つ
        aMainMenu = null;
        aWave = null;
        aEnemy = null;

        // Same reference refresh as after the first restart.
        while ( aMainMenu == null || aWave == null || aEnemy == null )
        {
            aMainMenu = SurfingManager.GetMainMenu();
            aWave = SurfingManager.GetWave();
            aEnemy = SurfingManager.GetEnemy();
            yield return null;
        }

        // Obstacles, coins and enemies are turned off again on the new objects.
        aMainMenu.SetPause(false);
        aWave.SetObstruct(false);
        aWave.SetCoin(false);
        aEnemy.SetEnabled(false);

        // 失敗
        SurfingManager.SetAutoRetry(true);

        // Auto retry is on again, so the run cannot end while the next messages play.
        SurfingManager.SetPlaying(true);
        aWave.SetPlaying(true);

        yield return new WaitForSeconds(0.5f);

        SurfingManager.SetPlaying(false);
        aWave.SetPlaying(false);

        // 説明3の次
        yield return WaitDisplayMessage(-1, false, true);

        // 説明4の次
        yield return WaitDisplayMessage(-2, false);

        // 説明5の次
        yield return WaitDisplayMessage(-3, false);

        // This block shows images 9 to 12, after three negative-ID messages that start the
        // explanation.
        yield return WaitDisplayMessage(aImageID++, false);

        yield return WaitDisplayMessage(aImageID++, false);

        yield return WaitDisplayMessage(aImageID++, false);

        yield return WaitDisplayMessage(aImageID++, false);

        // Last message of the third block, dismissed like the previous closing messages.
        yield return WaitDisplayMessage(-1);

        SurfingManager.SetPlaying(true);
        aWave.SetPlaying(true);

        // この後はMenu_Main側のアニメーションに依存
        // 継続操作説明
        aMainMenu.SetNext(true);
        aMainMenu.SetNextDescription(true);

        // Third feedback loop, identical to the first, including obstacle and coin suppression.
        mIsFeedback = false;

        // 最初の数秒間は進むボタンを触らせないように何もしない
        fSeconds = 5f;

        aGuidePosition = aMainMenu.NextTutorial.transform.position;
        aGuidePosition.x += 70f;

        // フィードバック待ち
        // このときコンテニューボタンを有効にしておくこと
        while ( !mIsFeedback )
        {
            fSeconds -= Time.deltaTime;

            // ゲームオーバーになっても死なない
            SurfingManager.SetAutoRetry(true);

            aMainMenu = SurfingManager.GetMainMenu();
            aWave = SurfingManager.GetWave();
            aEnemy = SurfingManager.GetEnemy();

            if ( aMainMenu != null )
            {
                if ( fSeconds <= 0f )
                {
                    aMainMenu.SetNext(true);
                    aMainMenu.SetNextDescription(true);

                    // 誘導
                    CreateFinger(aGuidePosition, "Left");

                    fSeconds = 0f;
                }

                aMainMenu.SetPause(false);
                aMainMenu.SetEscape(false);
            }

            if ( aWave != null )
            {
                aWave.SetObstruct(false);
                aWave.SetCoin(false);
            }

            if ( aEnemy != null )
            {
                aEnemy.SetEnabled(false);
            }

            yield return null;
        }

        // ガイドを削除
        RemoveGuide();

        // 失敗表示を削除
        aMainMenu.SetNext(false);
        // Next controls are hidden, so the player cannot skip ahead during the failure run.
        aMainMenu.SetNextDescription(false);

        // 失敗
        SurfingManager.SetAutoRetry(false);

         // 失敗するまで
        mIsFeedback = false;
        // With auto retry off, this loop ends when the player controller reports IsFailed, and
        // sets mIsFeedback itself. A Feedback call from elsewhere would also end it.
        while ( !mIsFeedback )
        {
            aMainMenu = SurfingManager.GetMainMenu();

            if ( aMainMenu != null )
            {
                aMainMenu.SetPause(false);
                aMainMenu.SetEscape(false);
            }

            // Fetched on every frame, because the controller may be replaced. A null controller
            // simply keeps the loop waiting.
            PlayerController aSurferController = SurfingManager.GetPlayer();
            
            // The failure check substitutes for a button press here.
            if ( aSurferController != null && aSurferController.IsFailed() )
            {
                mIsFeedback = true;
            }

            yield return null;
        }

        // Short delay after the failure before the result menu is searched for.
        yield return new WaitForSeconds(0.5f);

        // リザルトが表示されるまで待機
        Menu_Result aResultMenu = null;

        // GetMenu with false can return null, so this polls once per frame until the result menu
        // exists.
        while ( aResultMenu == null)
        {
            aResultMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Result>("Menu_Result", false);
            yield return null;
        }

        // ボタンのフィードバックをOffに
        aResultMenu.SetReplay(false);
        aResultMenu.SetRetry(false);
        aResultMenu.SetStage(false);
        // Every result button is locked. The two loops that follow wait for the result animation
        // to start and then to end.
        aResultMenu.SetEscape(false);
        
        // リザルト画面に遷移したら、アニメーション中にスキップ可能になるための待ち時間
        while ( !aResultMenu.IsAnimation() )
        {
            // Waiting for the animation to start first keeps the next loop from passing on a frame
            // before it begins.
            yield return null;
        }

        // リザルト画面が表示し終わるまで待つ
         while ( aResultMenu.IsAnimation() )
        {
            // Polls until the result animation is over before the message is shown.
            yield return null;
        }

        // この後はMenu_Main側のアニメーションに依存
        // リザルトさん
        yield return WaitDisplayMessage();


        // ボタンのフィードバックをOnに
        aResultMenu.SetStage(true);

        // ステージ選択を押してもらう案内
        aGuidePosition = aResultMenu.StageSelect.transform.position;
        // Finger is placed 70 units above the stage select button, the only result button
        // unlocked.
        aGuidePosition.y += 70f;
        aGuidePosition.z -= 10f;

        // 誘導
        CreateFinger(aGuidePosition, "Down");

        // フィードバック待ち
        yield return WaitFeedback();

        // ガイドを削除
        RemoveGuide();

        // ボードを元に戻す
        aSurfer.SetBoardType(aPreviousBoard.Type);
        // Restores type and ID from aPreviousBoard, captured before the board 8 switch.
        aSurfer.SetBoardID(aPreviousBoard.Type, aPreviousBoard.ID);

        // 完了にする
        mIsBoot = false;
        // SURFING is marked finished only after the stage select press, so BootTutorial's else-if
        // chain can move on to STAGE_SELECT_2.
        SetFinish(TutorialPhase.SURFING, true);

        yield return null;
    }


    //-------------------------------
    // ステージ選択その2
    //-------------------------------
    private IEnumerator Execute_StageSelect02()
    {
        // ホームメニュー
        Menu_Home aHomeMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Home>("Menu_Home");
        // Same home and stage menu locking as Execute_StageSelect01, except that the difficulty
        // buttons are locked here as well.
        while ( !aHomeMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aHomeMenu.SetEscape(false);
        aHomeMenu.SetBack(false);
        aHomeMenu.SetTitle(false);
        aHomeMenu.SetStore(false);
        aHomeMenu.SetGiftBox(false);

        // ステージメニュー
        Menu_Stage aStageMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Stage>("Menu_Stage");
        while ( !aStageMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aStageMenu.SetScroll(false);
        // Stage menu escape is not locked in this phase, unlike in STAGE_SELECT_1.
        aStageMenu.SetEvent(false);
        aStageMenu.SetEventBanner(false);
        aStageMenu.SetUnlock(false);
        aStageMenu.SetRecord(false);
        aStageMenu.SetPlay(false);
        aStageMenu.SetEazy(false);
        aStageMenu.SetNormal(false);
        aStageMenu.SetHard(false);
        aStageMenu.SetRanking(false);
        aStageMenu.SetProfile(false);
        aStageMenu.SetCharacter(false);
        aStageMenu.SetCustomize(false);

        // カスタマイズ案内
        Vector3 aGuidePosition = aStageMenu.GetCustomizePosition();
        // Finger is placed 30 units to the right of the customize button, and its depth is pulled
        // 130 units toward the camera.
        aGuidePosition.x += 30f;
        aGuidePosition.z -= 130f;

        // 誘導
        CreateFinger(aGuidePosition, "Left");

        // スタートボタンのみ有効にさせておく
        aStageMenu.SetCustomize(true);

        // カスタマイズ画面まで操作したら終了
        // フィードバック待ちではない
        while ( !ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene() || !ST_Singleton<ST_SceneManager>.GetInstance().IsRequestScene(Scene.CUSTOM) )
        {
            // Finishes only when a scene change is under way and the requested scene is CUSTOM.
            // Any other transition keeps the loop waiting.
            yield return null;
        }

        // 怪奇削除
        RemoveGuide();

        // 完了にする
        mIsBoot = false;
        // Marking STAGE_SELECT_2 finished lets the next BootTutorial call on the CUSTOM scene
        // start Execute_Custom.
        SetFinish(TutorialPhase.STAGE_SELECT_2, true);

        yield return null;

    }


    //-------------------------------
    // カスタマイズ
    //-------------------------------
    private IEnumerator Execute_Custom()
    {
        // カスタムメニューの起動待ち
        Menu_Custom aCustomMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Custom>("Menu_Custom", false);
        // Same startup as Execute_CharacterSelect, but all character select buttons stay locked
        // through the five opening messages.
        while ( !aCustomMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aCustomMenu.SetEscape(false);
        aCustomMenu.SetTitle(false);
        aCustomMenu.SetBack(false);
        aCustomMenu.SetStore(false);
        aCustomMenu.SetGiftBox(false);
        aCustomMenu.SetInvite(false);

        // キャラクター選択メニューの起動待ち
        Menu_CharacterSelect aCharacterSelectMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_CharacterSelect>("Menu_CharacterSelect");
        while ( !aCharacterSelectMenu.IsBoot() )
        {
            yield return null;
        }

        // ボタン類を操作不能にしておく
        aCharacterSelectMenu.SetEscape(false);
        aCharacterSelectMenu.SetScroll(false);
        aCharacterSelectMenu.SetUnlock(false);
        aCharacterSelectMenu.SetStage(false);
        aCharacterSelectMenu.SetCategory(false);
        aCharacterSelectMenu.SetInformation(false);
        aCharacterSelectMenu.SetCustomize(false);
        aCharacterSelectMenu.SetBoardSelect(false);

        // Half a second before the five opening messages, each one auto-closing with image -1.
        yield return new WaitForSeconds(0.5f);

        // いいぞ^^
        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        // カスタマイズボタン案内
        Vector3 aGuidePosition = aCharacterSelectMenu.GetCustomizePosition();
        // Right-pointing finger placed 50 units to the left of the customize button.
        aGuidePosition.x -= 50f;

        // 誘導
        CreateFinger(aGuidePosition, "Right");

        // カスタマイズボタンのみ有効にさせておく
        aCharacterSelectMenu.SetCustomize(true);

        // マーケットメニューの起動待ち
        Menu_Market aMarketMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Market>("Menu_Market");
        // The market menu booting is the signal that customize was pressed, so no Feedback call is
        // needed here.
        while ( !aMarketMenu.IsBoot() )
        {
            yield return null;
        }

        // Customize is locked once the market is open, and the guide is cleared.
        aCharacterSelectMenu.SetCustomize(false);

        // 怪奇削除
        RemoveGuide();

        aCharacterSelectMenu.SetCustomize(false);

        // ボタン類を操作不能にしておく
        aMarketMenu.SetScroll(false);
        // Every market control stays locked while the arrows are shown. Each arrow is displayed
        // for a fixed two seconds.
        aMarketMenu.SetScrollItem(false);
        aMarketMenu.SetTab(false);

        yield return new WaitForSeconds(0.5f);

        // タブ
        yield return WaitDisplayMessage();

        // Arrow placed 30 units right of the tab area and 30 units toward the camera.
        aGuidePosition = aMarketMenu.GetTabPosition();
        aGuidePosition.x += 30f;
        aGuidePosition.z -= 30f;

        // 説明
        CreateArrow(aGuidePosition, "Left");

        // ２秒間待つ
        yield return new WaitForSeconds(2f);

        // 怪奇削除
        RemoveGuide();

        // スクロール
        yield return WaitDisplayMessage();

        // Arrow placed 30 units above the scroll area.
        aGuidePosition = aMarketMenu.GetScrollPosition();
        aGuidePosition.y += 30f;
        aGuidePosition.z -= 30f;

        // 説明
        CreateArrow(aGuidePosition, "Down");

        // ２秒間待つ
        yield return new WaitForSeconds(2f);

        // 怪奇削除
        RemoveGuide();

        // 足場の速さ
        yield return WaitDisplayMessage();

        aGuidePosition = aMarketMenu.GetSpeedPosition();
        aGuidePosition.y += 10f;
        aGuidePosition.z -= 30f;

        // 説明
        CreateArrow(aGuidePosition, "Down");

        // ２秒間待つ
        yield return new WaitForSeconds(2f);

        // 怪奇削除
        RemoveGuide();

        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        // アップグレード
        yield return WaitDisplayMessage();

        // Arrow placed 20 units above the upgrade control.
        aGuidePosition = aMarketMenu.GetUpgradePosition();
        aGuidePosition.y += 20f;
        aGuidePosition.z -= 30f;

        // 説明
        CreateArrow(aGuidePosition, "Down");

        // ２秒間待つ
        yield return new WaitForSeconds(2f);

        // 怪奇削除
        RemoveGuide();

        // 素材
        yield return WaitDisplayMessage();

        // Right-pointing arrow placed 15 units left of the material item.
        aGuidePosition = aMarketMenu.GetMaterialItemPosition();
        aGuidePosition.x -= 15f;
        aGuidePosition.z -= 30f;

        // 説明
        CreateArrow(aGuidePosition, "Right");

        // ２秒間待つ
        yield return new WaitForSeconds(2f);

        // 怪奇削除
        RemoveGuide();

        //お金もらえるよ♪
        yield return WaitDisplayMessage();

        // 戻ってみよう
        yield return WaitDisplayMessage();

        // The back guide uses the custom menu's back button. Its depth is set to -130 rather than
        // offset.
        aGuidePosition = aCustomMenu.GetBackPosition();
        aGuidePosition.y -= 30f;
        // Absolute z assignment, unlike the relative offsets used elsewhere.
        aGuidePosition.z = -130f;

        // 説明
        CreateFinger(aGuidePosition, "Up");

        // Back ボタンのみ有効にさせておく
        aCustomMenu.SetBack(true);

        // キャラクター選択に戻るまで待つ
        // フィードバック待ちではない
        while ( !aCharacterSelectMenu.IsBoot() )
        {
            // Polls once per frame; the loop ends when the character select menu reports booted
            // again after the back press.
            yield return null;
        }

        // Scroll is locked again on the character select menu that has just reappeared.
        aCharacterSelectMenu.SetScroll(false);

        // 怪奇削除
        RemoveGuide();


        // Short pause before the two closing messages.
        yield return new WaitForSeconds(0.5f);

        // またねっ
        yield return WaitDisplayMessage();

        yield return WaitDisplayMessage();

        // ボタン類を操作可能にしておく
        aCustomMenu.SetEscape(true);
        // After the closing messages, every control locked by this phase is unlocked on all three
        // menus.
        aCustomMenu.SetTitle(true);
        aCustomMenu.SetBack(true);
        aCustomMenu.SetStore(true);
        aCustomMenu.SetGiftBox(true);
        aCustomMenu.SetInvite(true);

        aMarketMenu.SetScroll(true);
        aMarketMenu.SetScrollItem(true);
        aMarketMenu.SetTab(true);

        aCharacterSelectMenu.SetEscape(true);
        aCharacterSelectMenu.SetScroll(true);
        aCharacterSelectMenu.SetUnlock(true);
        aCharacterSelectMenu.SetStage(true);
        aCharacterSelectMenu.SetCategory(true);
        aCharacterSelectMenu.SetInformation(true);
        aCharacterSelectMenu.SetCustomize(true);
        aCharacterSelectMenu.SetBoardSelect(true);


        // One-time reward of 1000 coins with the coin sound, given when the last phase is
        // completed.
        ST_Singleton<GamePlayer>.GetInstance().AddCoin(1000);
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.GET_COIN);


        // 完了にする
        mIsBoot = false;
        SetFinish(TutorialPhase.CUSTOM, true);

        // Disabling after CUSTOM is finished makes IsFinish true for every phase. The Save call
        // then writes enabled false and every flag true, and BootTutorial refuses to start
        // afterwards.
        SetEnabled(false);
        // Saving here persists completion right away. The Save method above runs its body because
        // CUSTOM is now finished.
        ST_Singleton<ST_GameData>.GetInstance().Save();
        ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
    }



    //------------------------------
    // メニューが表示されるまで待つ
    //------------------------------
    YieldInstruction WaitGetMenu(string iName)
    {
        // Returns the running coroutine so that callers can yield on it until the named menu
        // exists.
        return StartCoroutine(WaitGetMenuProcess(iName));
    }

    IEnumerator WaitGetMenuProcess(string iName)
    {
        // GetMenu with false can return null, so the lookup is repeated once per frame until it
        // returns a menu.
        BRIMEVO_Menu aMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<BRIMEVO_Menu>(iName, false);
        while ( aMenu == null )
        {
            yield return null;
            aMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<BRIMEVO_Menu>(iName, false);
        }
    }

    //------------------------------
    // フィードバック待ち
    // （mIsFeedbackがtrueになるまで）
    //------------------------------
    YieldInstruction WaitFeedback()
    {
        // Clearing before the wait starts means an earlier Feedback call cannot end this wait.
        mIsFeedback = false;

        return StartCoroutine(WaitFeedbackProcess());
    }

    IEnumerator WaitFeedbackProcess()
    {
        // Skips one frame before polling. A Feedback that arrives during that frame still counts,
        // because the flag is read afterwards.
        yield return null;

        while ( !mIsFeedback )
        {
            yield return null;
        }
    }

    //------------------------------
    // フィードバック待ち
    // （mIsFeedbackFromMenuがtrueになるまで）
    //------------------------------
    YieldInstruction WaitFeedbackFromMenu()
    {
        // Cleared first for the same reason as in WaitFeedback.
        mIsFeedbackFromMenu = false;

        return StartCoroutine(WaitFeedbackFromMenuProcess());
    }

    IEnumerator WaitFeedbackFromMenuProcess()
    {
        yield return null;

        while ( !mIsFeedbackFromMenu )
        {
            yield return null;
        }
    }


    //------------------------------
    // ウィンドウが消えるまで待つ
    // (mIsMessageがfalseになるまで)
    //------------------------------
    YieldInstruction WaitDisplayMessage(int iImageID = -1, bool iIsClose = true, bool iIsDolphin = false)
    {
        // Defaults: image -1, close automatically, normal look. Callers yield on the returned
        // coroutine until the message step is over.
        return StartCoroutine(DisplayMessageProcess(iImageID, iIsClose, iIsDolphin));
    }

    IEnumerator DisplayMessageProcess(int iImageID, bool iIsClose, bool iIsDolphin)
    {
        // スタートボタンを押して何秒か経ってから表示させる
        yield return new WaitForSeconds(0.2f);

        // Example: with mTutorialName "Custom" and mMessageIndex 4, the ID is
        // "Tutorial_Custom_Message004", and the index becomes 5.
        string aStringFormat = "Tutorial_{0}_Message{1:000}";
        // The index advances when the message is built, so calls made in order fetch consecutive
        // strings.
        string aStringID = string.Format(aStringFormat, mTutorialName, mMessageIndex++);
        string aMessage  = ST_Singleton<ST_GameStrings>.GetInstance().GetString(aStringID);

        // メニューの起動チェック
        Menu_Tutorial aMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Tutorial>(MENU_NAME);
        // Auto close is set on every call, including updates to a window that is already open.
        aMenu.SetAutoClose(iIsClose);

        // メニュー起動中
        if ( ! aMenu.IsBoot() )
        {
            // メニューが起動していない場合は
            // イメージと吹き出しを設定する
            aMenu.SetUp(iIsDolphin, iImageID, aMessage);

            // 起動していない場合

            // メニュー起動
            aMenu.Boot(this.gameObject);
        }

        // 表示中
        else
        {
            // A different image ID rebuilds the window through UpdateWindow. The same ID only
            // swaps the text, so consecutive image -1 messages reuse one window.
            if ( iImageID != aMenu.GetImageID() )
            {
                // イメージIDが異なる場合は同じメニューを使いまわさずに
                // 新規に表示する。
                aMenu.UpdateWindow(iImageID, aMessage);
            }
            else
            {
                // イベント表示
                aMenu.UpdateMessage(aMessage);
            }
        }

        // メニューを自動で閉じる場合
        // フィードバックを返す場合

        // 閉じるかEventBridge.OnDismissFinish()が返ってくるまで待つ
        if ( iIsClose )
        {
            // Set before the one-frame yield, so that a dismissal arriving in that frame still
            // clears the flag before the loop reads it.
            mIsMessage = true;

            yield return null;

            while ( mIsMessage )
            {
                yield return null;
            }
        }
        else
        {
            // Without auto close, the step ends only when FeedbackFromMenu is called. The window
            // stays open for the next message.
            yield return WaitFeedbackFromMenu();
        }
    }
    // チュートリアルメッセージをスキップする
    void SkipMessage()
    {
        // Advances the message index without showing a string, so the next message uses the
        // following ID.
        mMessageIndex++;
    }


    //###################################
    //# EZ Engine Callback
    //###################################
    private void OnDismissFinish(BRIMEVO_Menu iMenu)
    {
        // Only the tutorial menu's dismissal releases a message wait; other menus ending here are
        // ignored.
        if ( iMenu.name == MENU_NAME )
        {
            mIsMessage = false;
        }
    }

    //###################################
    //# ローカルクラス
    //###################################
#region ローカルクラス
    [System.Serializable]
    private class FlagDictionary : Dictionary<TutorialPhase, bool>
    {
    }

    /// <summary>
    /// Maps a guide name such as "Finger_Down" to its created Transform. Entries can hold null
    /// until CreateGuide fills them.
    /// </summary>
    [System.Serializable]
    private class GuideDictionary : Dictionary<string, Transform>
    {
    }
#endregion
}
