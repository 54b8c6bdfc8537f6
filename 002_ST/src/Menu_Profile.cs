/*
 * Profile screen of the home menu. It shows the user's name, the season title, ranking points,
 * rank and the next rank threshold from the social manager, along with sign-in and sign-out
 * controls for Facebook and Google+. Button presses start logins or logouts. Their results arrive
 * through the game services' static sign-in and sign-out events, hooked in Awake and unhooked in
 * OnDestroy, and through the Facebook API callbacks, each of which only calls UpdateStatus to
 * redraw. The FacebookLogin and FacebookLogout objects are created once in Awake and reused for
 * every request.
 */
using UnityEngine;
using ST;
using SocialAPIs;
using ServerTypes;

/// <summary>
/// プロフィール画面.
/// </summary>
public class Menu_Profile : Menu_HomeChild
{
	/// <summary>
	/// ユーザー名.
	/// </summary>
	public SpriteText UserName;

	/// <summary>
	/// シーズン名.
	/// </summary>
	public TextMesh SeasonTitle;

	/// <summary>
	/// 今のランキングポイント.
	/// </summary>
	public BRIMEVO_String RankingPointCurrent;

	/// <summary>
	/// 次のランキングポイント.
	/// </summary>
	public SpriteText RankingPointNext;

	/// <summary>
	/// ランク.
	/// </summary>
	public BRIMEVO_String Rank;

	/// <summary>
	/// Facebook.
	/// </summary>
	public GameObject Facebook;

	/// <summary>
	/// Facebookログイン.
	/// </summary>
	public GameObject FacebookSignIn;

	/// <summary>
	/// Facebookログアウト.
	/// </summary>
	public GameObject FacebookSignOut;

	/// <summary>
	/// Facebookのログインログアウト説明文.
	/// </summary>
	public OutlineText FacebookMessage;

	/// <summary>
	/// Google+.
	/// </summary>
	public GameObject Google;

	/// <summary>
	/// Google+サインイン.
	/// </summary>
	public GameObject GoogleSignIn;

	/// <summary>
	/// Google+サインアウト.
	/// </summary>
	public GameObject GoogleSignOut;

	/// <summary>
	/// Google.+のサインイン・サインアウト説明文.
	/// </summary>
	public OutlineText GoogleMessage;
	
	/// <summary>
	/// Facebookログイン用SocialAPI.
	/// </summary>
	private FacebookLogin mLogin;
	
	/// <summary>
	/// Facebookログアウト用SocialAPI.
	/// </summary>
	private FacebookLogout mLogout;
	
	/// <summary>
	/// フレーム中のボタン押下フラグ.
	/// </summary>
	private bool mIsPressedInFrame;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Menu_Profile()
		: base()
	{
	}

	/// <summary>
	/// メニューの状態を更新.
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// ゲームの文言.
		ST_GameStrings gameStrings = ST_GameStrings.GetInstance();

		// Facebook情報を更新.
		FacebookManager facebookManager = FacebookManager.GetInstance();
		bool isFacebookSession = facebookManager.IsLoggedIn();
		// Both service roots are always shown, and only the choice between the sign-in and
		// sign-out child depends on the session.
		this.Facebook.SetActive(true);
		this.FacebookSignIn.SetActive(!isFacebookSession);
		this.FacebookSignOut.SetActive(isFacebookSession);

		// Facebook連携の説明.
		if(!isFacebookSession)
		{
			// The message tells the user what the visible button will do: log in when there is no
			// session, log out otherwise.
			this.FacebookMessage.Text = gameStrings.GetString("Facebook_LogInMessage");
		}
		else
		{
			this.FacebookMessage.Text = gameStrings.GetString("Facebook_LogOutMessage");
		}

		// Facebookチュートリアル.
		TutorialManager.SetButtons(this.Facebook, facebookManager.Is());
		
		// Google+情報を更新.
		bool isGoogleSession = ST_GameServices.GetInstance().IsLogin();
		this.GoogleSignIn.SetActive(!isGoogleSession);
		this.GoogleSignOut.SetActive(isGoogleSession);
		this.Google.SetActive(true);
		
		// Google+連携の説明.
		if(!isGoogleSession)
		{
			this.GoogleMessage.Text = gameStrings.GetString("Google+_SignInMessage");
		}
		else
		{
			this.GoogleMessage.Text = gameStrings.GetString("Google+_SignOutMessage");
		}

		// ユーザー情報.
		SocialManager socialManager = SocialManager.GetInstance();
		User myself = socialManager.GetMyself();
		Season season = socialManager.GetSeason();
		// A missing user or season shows an empty string instead of failing.
		this.UserName.Text = (myself != null) ? myself.GetName() : string.Empty;
		this.SeasonTitle.text = (season != null) ? season.GetTitle() : string.Empty;
		int rankingPoint = socialManager.GetRankingPoint();
		// The rank is derived from the points, and the next threshold is derived from that rank
		// rather than from the points.
		UserRank rank = SocialManager.GetUserRank(rankingPoint);
		int rankingPointNext = SocialManager.GetNextRankingPoint(rank);
		// "N0" adds group separators and drops decimals; for example, 12345 shows as "12,345"
		// under an English culture.
		this.RankingPointCurrent.SetString(rankingPoint.ToString("N0"));
		// A rank not above zero is shown as empty text.
		this.Rank.SetString((rank > 0) ? rank.ToString() : string.Empty);
		// A next threshold of zero or less shows a row of dashes instead of a number.
		if(rankingPointNext > 0)
		{
			this.RankingPointNext.Text = rankingPointNext.ToString("N0");
		}
		else
		{
			this.RankingPointNext.Text = "-------";
		}
	}

	/// <summary>
	/// ボタンが押されたイベント処理.
	/// </summary>
	/// <param name="iButton">ボタン.</param>
	/// <return>イベント処理を通過するならtrue.</return>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// イベント有効性などの判定.
		ST_SceneManager sceneManager = ST_SceneManager.GetInstance();
		ST_UIManager uiManager = ST_UIManager.GetInstance();
		if(sceneManager.IsChangeScene())
		{
			return false;
		}

		if(this.IsTerminate())
		{
			return false;
		}

		if(!this.IsEnable())
		{
			return false;
		}
		// フレーム中でのボタン押下があるならイベントを通過しない.
		if (this.mIsPressedInFrame) {
			return false;
		}

		// 共通ボタン.
		if(this.OnCommonButtonPressed(iButton))
		{
			// Common buttons are tried first, so a common button wins over any name checked below.
			this.mIsPressedInFrame = true;
			return true;
		}

		if(iButton.name == "Change")
		{
			// Change opens the register menu with this one as caller.
			uiManager.BootMenu("Menu_Register", this);

			this.mIsPressedInFrame = true;
			return true;
		}

		// 名前での判定が必要な場合.
		BRIMEVO_ButtonGroup buttonGroup = iButton as BRIMEVO_ButtonGroup;
		if(buttonGroup != null)
		{
			// Google+.
			if(buttonGroup.name == "Google+")
			{
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
				if(buttonAction.name == "SignIn")
				{
					ST_GameServices gameServices = ST_GameServices.GetInstance();
					if(!gameServices.IsLogin())
					{
						// Login is started only when not already signed in; SignInEvent later
						// calls OnGameServicesSignIn to refresh the display.
						gameServices.Login();
					}
				}
				else if(buttonAction.name == "SignOut")
				{
					ST_GameServices gameServices = ST_GameServices.GetInstance();
					if(gameServices.IsLogin())
					{
						gameServices.Logout();
					}
				}

				// This refresh runs at once, before any sign-in or sign-out completes; the event
				// handlers refresh again when it does.
				this.UpdateStatus();
				this.mIsPressedInFrame = true;
				return true;
			}
			else if(buttonGroup.name == "Facebook")
			{
				FacebookManager facebookManager = FacebookManager.GetInstance();
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
				
				// Login proceeds only when there is no session and Initialize accepts the
				// callback; otherwise nothing is sent, yet the press still counts as handled.
				if(buttonAction.name == "LogIn")
				{
					// 未ログインならログイン処理.
					if(!facebookManager.IsLoggedIn() && this.mLogin.Initialize(this.OnFacebookLogin))
					{
						// 通信要求.
						SocialManager.GetInstance().Request(this.mLogin);
						
						// 通信画面で覆う.
						Dialog_Connecting dialog = uiManager.GetMenu<Dialog_Connecting>("Dialog_Connecting", true);
						// The connecting dialog is given the same login API and covers this menu
						// while the request runs; logout below shows no such dialog.
						dialog.SetUp(this.mLogin);
						uiManager.BootMenu(dialog.name, this);
					}
				}
				else if(buttonAction.name == "LogOut")
				{
					// ログイン済みならログアウト処理.
					if(facebookManager.IsLoggedIn() && this.mLogout.Initialize(this.OnFacebookLogout))
					{
						// 通信要求.
						SocialManager.GetInstance().Request(this.mLogout);
					}
				}
				
				// This redraw reflects the state before the request finishes; OnFacebookLogin or
				// OnFacebookLogout redraws again afterwards.
				this.UpdateStatus();
				this.mIsPressedInFrame = true;
				return true;
			}
		}

		// 処理されなかった.
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// 戻る動作イベント処理.
	/// </summary>
	protected override void OnBack()
	{
		// Back switches the parent to the event submenu while an event is current, otherwise to
		// the stage submenu.
		if(RALRANOR.EventManager.GetInstance().GetCurrentEvent() != null)
		{
			this.GetParent().BootSubMenu("Menu_Event", true);
		}
		else
		{
			this.GetParent().BootSubMenu("Menu_Stage", true);
		}

		// Blocks further presses for the rest of this frame.
		this.mIsPressedInFrame = true;
	}

	/// <summary>
	/// 演出前の初期化イベント処理.
	/// </summary>
	/// <param name="iResumeObject">呼び出し元メニュー</param>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		
		// フレーム中でのボタン押下を有効にする.
		this.mIsPressedInFrame = false;
		
		// メニューの状態を更新.
		this.UpdateStatus();
	}

	/// <summary>
	/// 初期化イベント処理.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// ゲームサービスのサインインイベントにコールバック設定.
		ST_GameServices.SignInEvent += this.OnGameServicesSignIn;
		// These handlers are static subscriptions, so they keep calling this instance until
		// OnDestroy removes them.
		ST_GameServices.SignOutEvent += this.OnGameServicesSignOut;

		// Facebookソーシャルの初期化.
		this.mLogin = new FacebookLogin();
		// Created once here, so later login and logout requests reuse these objects through
		// Initialize.
		this.mLogout = new FacebookLogout();

		// ボタン入力を有効にする.
		this.mIsPressedInFrame = false;
	}

	/// <summary>
	/// 破棄されるときのイベント処理.
	/// </summary>
	protected override void OnDestroy()
	{
		// ゲームサービスのサインインイベントからコールバック削除.
		ST_GameServices.SignInEvent -= this.OnGameServicesSignIn;
		// Removing both handlers stops the static events from calling into a destroyed menu.
		ST_GameServices.SignOutEvent -= this.OnGameServicesSignOut;
		
		base.OnDestroy();
	}

	/// <summary>
	/// レイトアップデートイベント処理.
	/// </summary>
	private void LateUpdate()
	{
		// Runs after every Update, so input is open again in the next frame.
		this.mIsPressedInFrame = false;
	}

	/// <summary>
	/// ゲームサービスのサインインイベント処理.
	/// </summary>
	/// <param name="iSucceeded">通信が成功していたらtrue.</param>
	private void OnGameServicesSignIn(bool iSucceeded)
	{
		// サインイン成功.
		if(iSucceeded)
		{
			// フレンド情報を更新.
			FriendManager.GetInstance().RequestUpdate();
		}

		// 表示内容を更新.
		this.UpdateStatus();
	}

	/// <summary>
	/// ゲームサービスのサインアウトイベント処理.
	/// </summary>
	private void OnGameServicesSignOut()
	{
		// 表示内容を更新.
		this.UpdateStatus();
	}

	/// <summary>
	/// Facebookログイン要求の通信が終了したイベント処理.
	/// </summary>
	/// <param name="iAPI">API.</param>
	private void OnFacebookLogin(SocialAPI iAPI)
	{
		// 表示内容を更新.
		this.UpdateStatus();
	}

	/// <summary>
	/// Facebookログアウト要求の通信が終了したイベント処理.
	/// </summary>
	/// <param name="iAPI">API.</param>
	private void OnFacebookLogout(SocialAPI iAPI)
	{
		// 表示内容を更新.
		this.UpdateStatus();
	}
}
