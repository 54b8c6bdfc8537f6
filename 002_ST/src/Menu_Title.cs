/*
 * Runs the title screen. UpdateStatus shows or hides the sign-in, sign-out, game-service,
 * community and game-center buttons from the current login state. OnButtonPressed sends each press
 * to a scene change, a sub-menu, a game-service call or the Cyvanix login. Every press first
 * passes a chain of guards, and mIsPressedInFrame, set by each press this class handles and
 * cleared in LateUpdate, refuses a second press in the same frame. Yes/No questions are tracked by
 * flags set when a common dialog opens and resolved in OnDialogFinish. BringIn subscribes to the
 * static sign-in and sign-out events and Terminate unsubscribes, so the two must stay paired.
 */
using System.Collections;
using UnityEngine;

public class Menu_Title : Menu_Base
{
    private const string MENU_NAME_TITLE = "Menu_Title";
    /// <summary>
    /// MENU_NAME_OPTION and MENU_NAME_LANGUAGE are the names handed to ST_UIManager.BootMenu. The
    /// language name is also compared in OnDismissFinish to recognise which menu closed.
    /// </summary>
    private const string MENU_NAME_OPTION = "Menu_Option";
    private const string MENU_NAME_HELP = "Menu_Help";
    private const string MENU_NAME_LANGUAGE = "Menu_Language";

    public GameObject GameGroup;        // ゲームグループ
    public GameObject GameService;      // ゲームサービスボタン
    public GameObject GameCenter;       // ゲームセンターボタン
    public GameObject GameCenter_iOS7;  // ゲームセンターボタン iOS7
    public GameObject Google;           // Google+
    public GameObject GoogleSignIn;     // Google+（サインイン）
    public GameObject GoogleSignOut;    // Google+（サインアウト）
    public OutlineText GoogleMessage;   // メッセージ
    public GameObject Credit;           // クレジット
    public GameObject Option;           // オプション
    public  Transform StartButton;      // スタートボタン
    public  Transform Logo;             // ロゴ
    public  SpriteText Copyright;       // コピーライト
    public GameObject Community;        // コミュニティ

    /// <summary>
    /// Set by every press this class handles and by OnBack. Cleared in LateUpdate, BringIn and
    /// Awake. While it is true, OnButtonPressed returns false before looking at the button.
    /// </summary>
    private bool mIsPressedInFrame;     // フレーム中にボタンが押された
    /// <summary>
    /// The quit and tutorial flags take the return value of BootCommonDialogYesNo, so they are true
    /// only when the dialog actually opened. OnDialogFinish checks the flags in the order restore,
    /// quit, tutorial and clears the one it handles.
    /// </summary>
    private bool mIsRestoreQuestion;    // リストアの確認
    private bool mIsQuitQuestion;       // アプリ終了の確認
    private bool mIsTutorialQuestion;   // チュートリアルの確認
    /// <summary>
    /// Set when the leaderboard GUI opens, either after a direct login in OnCyvanixLogin or after
    /// Menu_Cyvanix reports success. Cleared by BringIn, Awake and OnLevelWasLoaded.
    /// </summary>
    private bool mIsOpenCyvanix;        // Cyvanixにアクセスした


    /// <summary>
    /// Googleの有効/無効
    /// </summary>
    /// <param name="iIs">有効/無効</param>
    public void SetGoogle(bool iIs)
    {
        // Each of these enable switches forwards one button object to TutorialManager.SetButtons.
        // SetStart passes a Transform instead of a GameObject.
        TutorialManager.SetButtons(Google, iIs);
    }

    /// <summary>
    /// ゲーム有効/無効
    /// </summary>
    /// <param name="iIs">有効/無効</param>
    public void SetGame(bool iIs)
    {
		TutorialManager.SetButtons(GameGroup, iIs);
    }

    /// <summary>
    /// クレジット有効/無効
    /// </summary>
    /// <param name="iIs">有効/無効</param>
    public void SetCredit(bool iIs)
    {
		TutorialManager.SetButtons(Credit, iIs);
    }
    
    /// <summary>
    /// オプション有効/無効
    /// </summary>
    /// <param name="iIs">有効/無効</param>
    public void SetOption(bool iIs)
    {
		TutorialManager.SetButtons(Option, iIs);
    }
    
    /// <summary>
    /// コミュニティ有効/無効
    /// </summary>
    /// <param name="iIs">有効/無効</param>
    public void SetCommunity(bool iIs)
    {
        TutorialManager.SetButtons(Community, iIs);
    }

    /// <summary>
    /// スタート有効/無効
    /// </summary>
    /// <param name="iIs">有効/無効</param>
    public void SetStart(bool iIs)
    {
        TutorialManager.SetButtons(StartButton, iIs);
    }

    /// <summary>
    /// スタートボタンの位置を返す
    /// </summary>
    /// <returns>スタートボタンの位置</returns>
    public Vector3 GetStartPosition()
    {
        // This is the world-space position read from the start button's Transform.
        return StartButton.position;
    }

    /// <summary>
    /// チュートリアル確認
    /// </summary>
    /// <returns>再生中 True／終了済み False</returns>
    public bool CheckTutorial()
    {
        // A true result means a tutorial boot or a question dialog has taken over, and callers
        // start the game only on false. If WELCOME is unfinished, the tutorial boots and the
        // method returns true. If WELCOME is finished but START_QUESTION is not, a question is
        // asked and the method returns true. If both are finished, it returns false.
        TutorialManager aTutorialManager = ST_Singleton<TutorialManager>.GetInstance();

        // オープニング
        if (!aTutorialManager.IsFinish(TutorialPhase.WELCOME))
        {
            aTutorialManager.BootTutorial();

            return true;
        }

        // ゲーム
        if (!aTutorialManager.IsFinish(TutorialPhase.START_QUESTION))
        {
            string aString = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Tutorial_001");
            // The answer is handled in OnDialogFinish, which marks START_QUESTION finished
            // whatever the player chose.
            mIsTutorialQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, aString);
            
            return true;
        }

        return false;
    }

    #region 基底クラスからのオーバーライド

    // 終了処理
    public override void Terminate()
    {
        base.Terminate();

        // OnBootFinish creates a logo only when Logo has no children, so emptying it here lets the
        // logo be created again on the next boot.
        ST.Unity.DestroyChildren(Logo);

        StartButton.GetComponentInChildren<Animation>().Stop();

        // Ads are shown again here, which undoes SetHideAds(true) from the achievements path or
        // the Cyvanix path.
        ST_Singleton<Game>.GetInstance().SetHideAds(false);

        // Removing the handlers matches the += in BringIn. A static event keeps a reference to its
        // handlers, so a handler left attached would keep calling into this menu.
        ST_GameServices.SignInEvent  -= OnSignIn;
        ST_GameServices.SignOutEvent -= OnSignOut;
    }

    // ステータスを更新する
    public override void UpdateStatus()
    { 
        base.UpdateStatus();

        // コミュニティ
        Community.SetActive(false);

        // 文字列を取得する
        ST_GameStrings aGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

        // サインイン済みか
        bool aIsLogin = ST_Singleton<ST_GameServices>.GetInstance().IsLogin();

        // Google+
        Google.SetActive(true);
        // Exactly one of SignIn and SignOut is active. For example, when logged out, SignIn is
        // shown, SignOut is hidden and the sign-in message is used.
        GoogleSignIn.SetActive(!aIsLogin);
        GoogleSignOut.SetActive(aIsLogin);

        // ゲームサービス
        GameService.SetActive(true);
        // The game-service button is always made active, but SetButtons enables it only while the
        // player is signed in.
        TutorialManager.SetButtons(GameService, aIsLogin);

        // メッセージ
        if (!aIsLogin)
        {
            GoogleMessage.Text = aGameStrings.GetString("Google+_SignInMessage");
        }
        else
        {
            GoogleMessage.Text = aGameStrings.GetString("Google+_SignOutMessage");
        }

        // ゲームセンター
        GameCenter.SetActive(false);
        // Community and both game-center buttons are hidden every time this runs, whatever the
        // login state.
        GameCenter_iOS7.SetActive(false);

        // コピーライト
        Copyright.Text = aGameStrings.GetString("Copyright");
    }

    // ボタンが押された
    public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
    {
        // Buttons are matched by GameObject name, and the first branch that matches returns. The
        // Google+ group is matched by type and name instead. Any press that matches no branch
        // falls through to the base class.
        ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
        SocialManager aSocial = ST_Singleton<SocialManager>.GetInstance();
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

        // Presses are ignored during a scene change, after termination, when disabled, after a
        // press already handled this frame, while social work runs, or while the Cyvanix UI is
        // open.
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

        // ソーシャル処理中
        if (aSocial.IsRunning())
        {
            return false;
        }

        // Cyvanixにアクセスしたため押下不可
        if (mIsOpenCyvanix)
        {
            return false;
        }

        #region スタートボタンが押された
        // There are three paths. With the tutorial already booted, the game starts at once. With a
        // registered player, the tutorial check runs first. Otherwise a version check runs and the
        // flow continues in OnCheckVersion.
        if (iButton.name == "Start")
        {
            // チュートリアル起動中
            if (ST_Singleton<TutorialManager>.GetInstance().IsBoot())
            {
                ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.TITLE_START);
                ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.CUSTOM);
            }
            // 登録済み
            else if (ST_Singleton<ServerManager>.GetInstance().IsRegistered())
            {
                // The start sound and the request for the CUSTOM scene happen only when
                // CheckTutorial reports nothing pending.
                if (!CheckTutorial())
                {
                    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.TITLE_START);
                    aSceneManager.RequestScene(Scene.CUSTOM);
                }
            }
            // 未登録
            else
            {
                CheckVersion(OnCheckVersion);
            }

            // チュートリアルフィードバック
            ST_Singleton<TutorialManager>.GetInstance().Feedback();

            // Menu_Custom で破棄される前提
            mIsPressedInFrame = true;

            return true;
        }
        #endregion

        #region ゲームボタンが押された
        if (iButton.name == "Game")
        {
            ST_GameServices aGameServices = ST_Singleton<ST_GameServices>.GetInstance();
            // When signed in, achievements are shown and ads are hidden, and Terminate shows the
            // ads again. When not signed in, only a login is requested.
            if (aGameServices.IsLogin())
            {
				aGameServices.ShowAchievements();
				
				Game aGame = ST_Singleton<Game>.GetInstance();
				aGame.SetHideAds(true);
            }
            else
            {
			    aGameServices.Login();
            }

            mIsPressedInFrame = true;

            return true;
        }
        #endregion

        #region クレジットボタンが押された
        if (iButton.name == "Credit")
        {
            aSceneManager.RequestScene(Scene.CREDIT);

            mIsPressedInFrame = true;

            return true;
        }
        #endregion

        #region オプションボタンが押された
        if (iButton.name == "Option")
        {
            aUIManager.BootMenu(MENU_NAME_OPTION, this);

            mIsPressedInFrame = true;

            return true;
        }
        #endregion

        #region トリック変更ボタンが押された
        if (iButton.name == "ShapeChange")
        {
            Game aGame = ST_Singleton<Game>.GetInstance();
            // This flips the current shape-change setting and then refreshes the status in the
            // same press.
            aGame.SetShapeChange(!aGame.IsShapeChange());
            
            UpdateStatus();
            
            mIsPressedInFrame = true;

            return true;
        }
        #endregion

        #region Google+ボタンが押された
        // GetCaller gives the child of the group that was pressed. Login and Logout are requested
        // only when the state differs, so SignIn while already signed in only refreshes the
        // status.
        BRIMEVO_ButtonGroup aGroup = iButton as BRIMEVO_ButtonGroup;
        if (aGroup != null && aGroup.name == "Google+")
        {
            BRIMEVO_ButtonAction aButton = aGroup.GetCaller();
            if (aButton.name == "SignIn")
            {
                ST_GameServices aGameServices = ST_Singleton<ST_GameServices>.GetInstance();
                if (!aGameServices.IsLogin())
                {
                    aGameServices.Login();
                }
            }
            else if (aButton.name == "SignOut")
            {
                ST_GameServices aGameServices = ST_Singleton<ST_GameServices>.GetInstance();
                if (aGameServices.IsLogin())
                {
                    aGameServices.Logout();
                }
            }

            // The status is refreshed at once, and OnSignIn and OnSignOut refresh it again eight
            // frames after the service raises its event.
            UpdateStatus();

            mIsPressedInFrame = true;
            
            return true;
        }
        #endregion

        #region Cyvanixが押された
        if (iButton.name == "Cyvanix")
        {
            // Saved sign-ups are read from the Cyvanix library. The result of a login attempt
            // arrives in OnCyvanixLogin.
            var aUsers = Cyvanix.AppSteroid.FASUser.LoadSignedUpUsers();
            if (aUsers.Count > 0)
            {
                // The last signed-up user in the list is used for automatic login. With no saved
                // user, the Cyvanix menu opens instead.
                Cyvanix.AppSteroid.Models.User aUser = aUsers[aUsers.Count - 1];
                Cyvanix.AppSteroid.FASUser.LogIn(aUser.Id, aUser.Token, OnCyvanixLogin);
            }
            else
            {
                aUIManager.BootMenu("Menu_Cyvanix", this);
            }


            // After this press, mIsOpenCyvanix is set only when the login succeeds. It then blocks
            // all buttons until the level named "Main" loads again.
            mIsPressedInFrame = true;

            return true;
        }
        #endregion

        // Names not matched above, and non-group buttons named Google+, reach the base handler.
        return base.OnButtonPressed(iButton);
    }

    // Androidのバックボタンが押された
    protected override void OnBack()
    {
        // Back is ignored while any common dialog is open, so the quit question is never stacked
        // on another dialog. Choosing Yes in the quit dialog ends the application through
        // OnDialogFinish.
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        if (aUIManager.IsBootCommonDialog())
        {
            return;
        }

        string aString = ST_Singleton<ST_GameStrings>.GetInstance().GetString("System_QuitMessage");
        mIsQuitQuestion = aUIManager.BootCommonDialogYesNo(gameObject, aString);
        mIsPressedInFrame = true;
    }

    // 出てくる
    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

        // These subscriptions must be paired with the removals in Terminate.
        ST_GameServices.SignInEvent  += OnSignIn;
        ST_GameServices.SignOutEvent += OnSignOut;

        // Every press flag and question flag is reset, so nothing set during an earlier showing of
        // this menu carries over.
        mIsPressedInFrame = false;
        mIsRestoreQuestion = false;
        mIsQuitQuestion = false;
        mIsTutorialQuestion = false;
        mIsOpenCyvanix = false;

        UpdateStatus();

        // 一度でも言語設定を行っているか
        if (!ST_Singleton<Game>.GetInstance().IsLanguageQuestion())
        {
            aUIManager.BootMenu(MENU_NAME_LANGUAGE, this);
        }
    }
    #endregion

    #region Menu_Base からのオーバーライド

    protected override void OnBootFinish()
    {
        base.OnBootFinish();

        // ロゴはTutorialManager で削除される前提
        if (Logo.childCount == 0)
        {
            // The logo prefab is created and the start animation played only when Logo is empty,
            // so a logo that is still present is not duplicated.
            ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_TitleLogo", Logo);
            StartButton.GetComponentInChildren<Animation>().Play();
        }
    }

    protected override void OnDismissFinish(BRIMEVO_Menu iMenu)
    {
        base.OnDismissFinish(iMenu);

        #region 言語選択画面が閉じられた
        // No action is needed when the language menu closes. The branch only keeps the Cyvanix
        // case from matching.
        if(iMenu.name == MENU_NAME_LANGUAGE)
        {
        }
        #endregion

        #region Cyvanix
        else if (iMenu.name == "Menu_Cyvanix")
        {
            // The success path here does what OnCyvanixLogin does on success: it opens the
            // leaderboard GUI, sets the block flag and hides ads. A cancelled or failed menu
            // leaves the buttons usable.
            Menu_Cyvanix aMenu = iMenu as Menu_Cyvanix;
            if (aMenu != null && aMenu.IsSucceeded())
            {
                Cyvanix.AppSteroid.FASGui.ShowGUI(Cyvanix.AppSteroid.FASGui.Mode.Leaderboards, "Main");
                mIsOpenCyvanix = true;
                Game aGame = ST_Singleton<Game>.GetInstance();
                aGame.SetHideAds(true);
            }
        }
        #endregion
    }
    #endregion

    #region MonoBehaviour からのオーバーライド

    protected override void Awake()
    {
        base.Awake();

        SetUpdateDialog(false);

        // The flags start cleared, and BringIn clears them again each time the menu appears.
        mIsPressedInFrame = false;
        mIsRestoreQuestion = false;
        mIsQuitQuestion = false;
        mIsTutorialQuestion = false;
        mIsOpenCyvanix = false;
    }

    protected override void Start()
    {
        base.Start();
    }

    // フレームの終わり
    private void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so the press lock lasts until the end
        // of the frame in which the press happened.
        mIsPressedInFrame = false;
    }


    #endregion

    #region プライベートメソッド
    /// <summary>
    /// A null error means the login succeeded. On failure an OK dialog shows the failure text and
    /// mIsOpenCyvanix stays false, so the title buttons keep working.
    /// </summary>
    private void OnCyvanixLogin(Cyvanix.AppSteroid.Error iError)
    {
        if(iError == null)
        {
            Cyvanix.AppSteroid.FASGui.ShowGUI(Cyvanix.AppSteroid.FASGui.Mode.Leaderboards, "Main");
            mIsOpenCyvanix = true;
            Game aGame = ST_Singleton<Game>.GetInstance();
            aGame.SetHideAds(true);
        }
        else
        {
            ST_GameStrings aGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
            ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
            aUIManager.BootCommonDialogOK(gameObject, aGameStrings.GetString("Cyvanix_LoginFailed"));
        }

    }

    /// <summary>
    /// This is the callback of CheckVersion on the unregistered start path. When
    /// SocialManager.IsVersion is true, Menu_Register opens. Otherwise the same tutorial check and
    /// game start as the registered path run.
    /// </summary>
    private void OnCheckVersion()
    {
        // 更新を促す
        if (ST_Singleton<SocialManager>.GetInstance().IsVersion())
        {
            ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Register", this);
        }
        else if (!CheckTutorial())
        {
            ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.TITLE_START);
            ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.CUSTOM);
        }
    }

    private void OnSocialStateChanged(SocialAPI iAPI)
    {
        UpdateStatus();
    }
    
    private void OnSignIn(bool iSucceeded)
    {
        // Both events refresh through DelaiedUpdateStatus. It yields null eight times, waiting
        // eight frames, and then calls UpdateStatus, so the buttons reflect the login state read
        // at that later frame.
        StartCoroutine(DelaiedUpdateStatus());
    }

    private void OnSignOut()
    {
        StartCoroutine(DelaiedUpdateStatus());
    }

    // フレームを稼いで、ステータス更新をする
    private IEnumerator DelaiedUpdateStatus()
    {
        // フレームを稼ぐ
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        
        // ステータス更新
        UpdateStatus();
    }

	/// <summary>
	/// The base class sees the dialog first, and only a common dialog it did not claim is matched
	/// against the question flags. The first flag found set is handled and cleared, so one answer
	/// resolves one question.
	/// </summary>
	protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog)
    {
        if(base.OnDialogFinish(iDialog))
        {
            return true;
        }
        
		if (iDialog.name == ST_Settings.GetInstance().UIName_CommonDialog)
        {
            if (mIsRestoreQuestion)
            {
				// Yes asks ST_PurchaseManager to restore transactions. Any other result only
				// clears the flag.
				if(iDialog.GetResult() == Button.YES)
				{
					ST_Singleton<ST_PurchaseManager>.GetInstance().RestoreTransactions();
				}

                mIsRestoreQuestion = false;

                return true;
            }

            if (mIsQuitQuestion)
            {
                if(iDialog.GetResult() == Button.YES)
                {
                    Application.Quit();
                }

                mIsQuitQuestion = false;

                return true;
            }

            if (mIsTutorialQuestion)
            {
                // START_QUESTION is marked finished before the answer is read, so Yes and No both
                // settle it. Yes boots the tutorial, and any other result disables the tutorial.
                TutorialManager aTutorialManager = ST_Singleton<TutorialManager>.GetInstance();

                // チュートリアルチェック済み
                aTutorialManager.SetFinish(TutorialPhase.START_QUESTION, true);

                // YES
                if (iDialog.GetResult() == Button.YES)
                {
                    aTutorialManager.BootTutorial();
                }
                // NO
                else
                {
                    aTutorialManager.SetEnabled(false);
                }

                mIsTutorialQuestion = false;

                return true;
            }
        }

        // False tells the caller that this menu did not handle the dialog.
        return false;
    }

    /// <summary>
    /// Returning to the level named "Main" means the Cyvanix UI was left. Buttons are unblocked and
    /// ads shown again.
    /// </summary>
    private void OnLevelWasLoaded(int iLevel)
    {
        if(Application.loadedLevelName == "Main")
        {
            mIsOpenCyvanix = false;
            Game aGame = ST_Singleton<Game>.GetInstance();
            aGame.SetHideAds(false);
        }
    }

    #endregion
}
