/*
 * Shows a paged ranking list, 1000 rows per page, for either a stage difficulty or an event.
 * SetStage or SetEvent picks the target. BringIn first asks the server for the player's own rank,
 * and OnGetMyRank turns that rank into a page start and a scroll row before fetching the page
 * through GetRankings. Finished page requests call OnGetRankings, which rebuilds the scroll list
 * from the request object and refreshes the labels in UpdateStatus. The "Friend" tab only fetches
 * once a platform is bound and otherwise shows social login prompts. After a handled button,
 * further presses in the same frame are refused until LateUpdate clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

// ランキング
public class Menu_Ranking : Menu_HomeChild
{
	// 1ページ内の行数
	private const int RANKING_PER_PAGE = 1000;

	// ランキングの上限
	private const int RANKING_MAX = 10000000;

	// 開始位置の上限
	private const int START_RANK_MAX = RANKING_MAX - (RANKING_PER_PAGE - 1);

	// 終了
	public GameObject Closed;

	// タイトル
	public SpriteText Title;

	// 開始位置
	public BRIMEVO_String RankStart;

	// 終了位置
	public BRIMEVO_String RankEnd;

	// 選択タブ
	public BRIMEVO_Switch[] Tabs;

	// ランキングリスト
	public BRIMEVO_ScrollList RankingList;

	// Rankings
	public GameObject Rankings;

	// Sociasl
	public GameObject Socials;

	// ソーシャルメッセージ
	public SpriteText SocialMessage;

	// Facebook
	public GameObject Facebook;

	// Facebookメッセージ
	public SpriteText FacebookMessage;

	// Game Services / Center
	public GameObject GameServices;

	// Goolge
	public GameObject Google;

	// Google+メッセージ
	public SpriteText GoogleMessage;

	// Game Center
	public GameObject GameCenter;

	// Game Centerメッセージ
	public SpriteText GameCenterMessage;

	// Game Center (iOS 7)
	public GameObject GameCenter_iOS7;

	// Game Center (old)
	public GameObject GameCenter_Old;

	// Ranking (Game Service)
	public GameObject Ranking_GameService;

	// Ranking (Game Center (old))
	public GameObject Ranking_GameCenter;

	// Ranking (Game Center)
	public GameObject Ranking_GameCenter_iOS7;

	// ステージ
	private Stage mStage;

	// レベル
	private Stages.Level mLevel;

	// リーダーボードID
	private string mLeaderboardID;

	// イベント
	private ServerTypes.Event mEvent;

	// 選択中のタブ
	private string mSelectedTab;

	// 開始位置
	private int mStartRank;

	// 自分のランキングでフォーカスするか
	private bool mIsFocus;

	// フォーカスの位置（項目数）
	private int mFocusIndex;

	// ステージ用
	private ServerAPIs.GetStageRanking mGetStageRanking;
	/// <summary>
	/// Fetches a page of stage rows, while mGetStageRanking above fetches only the player's own
	/// entry; all four request objects are created once in Awake and re-armed by each Initialize
	/// call.
	/// </summary>
	private ServerAPIs.GetStageRankings mGetStageRankings;

	// イベント用
	private ServerAPIs.GetEventRanking mGetEventRanking;
	/// <summary>
	/// Event counterpart of the stage pair; OnGetMyRank and OnGetRankings tell requests apart by
	/// comparing their callback argument with these fields.
	/// </summary>
	private ServerAPIs.GetEventRankings mGetEventRankings;

	// ボタンが押されたらtrue
	private bool mIsPressedInFrame;

	private static Dictionary<string, int> sTabIndexMap;

	// ステージ情報の設定
	public void SetStage(Stage iStage, Stages.Level iLevel)
	{
		// Switches to a stage target and clears any event, so UpdateStatus, OnBack and the request
		// helpers take the stage branch.
		mStage = iStage;
		mLevel = iLevel;
		mLeaderboardID = null;
		mEvent = null;

		Stage.Difficulty 難易度 = mStage.GetDifficulty(mLevel);
		// A level without a difficulty leaves the leaderboard ID null, which hides the leaderboard
		// buttons in UpdateStatus.
		if(難易度 != null)
		{
			mLeaderboardID = 難易度.GetLeaderboardID();
		}
	}

	// イベント情報の設定
	public void SetEvent(ServerTypes.Event iEvent)
	{
		// Clearing the stage sends every stage-or-event branch down the event path; the ID stays
		// null, so the leaderboard buttons stay hidden for events.
		mStage = null;
		mLevel = Stages.Level.None;
		mLeaderboardID = null;
		mEvent = iEvent;
	}

	// 有効状態の変更
	public override void SetEnable(bool iEnable, bool iIsBlind)
	{
		base.SetEnable(iEnable, iIsBlind);
		RankingList.SetEnabled(iEnable);
	}

	// 終了
	public override void Terminate()
	{
		// Undoes the subscription made in BringIn, so a closed menu no longer refetches on friend
		// updates.
		FriendManager.UpdatedFriendsEvent -= OnUpdateFriends;

		mGetStageRanking.Cancel();
		mGetStageRankings.Cancel();
		mGetEventRanking.Cancel();
		mGetEventRankings.Cancel();

		// Undoes the ad hiding that the Game button turns on when it opens the leaderboard.
		ST_Singleton<Game>.GetInstance().SetHideAds(false);

		base.Terminate();
	}

	// 状況更新
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// The closed marker appears only for an event that has finished; stage rankings never show
		// it.
		Closed.SetActive(mEvent != null && mEvent.IsFinished());
		// Needs SetStage or SetEvent first, because with no stage the title is read from mEvent; a
		// stage title is its name, " -", the level name and "-".
		Title.Text = (mStage != null) ? mStage.GetName() + " -" + mLevel.ToString() + "-" : mEvent.GetTitle();
		RankStart.SetString(mStartRank.ToString());
		// The range label always covers a full page, e.g. start 2001 shows 2001 to 3000.
		RankEnd.SetString((mStartRank + RANKING_PER_PAGE - 1).ToString());

		foreach(BRIMEVO_Switch iTab in Tabs)
		{
			iTab.SetValue(iTab.name == mSelectedTab);
		}

		// Every tab except an unbound Friend tab shows the list; an unbound Friend tab shows the
		// social panel with its login messages instead.
		if(mSelectedTab != "Friend" || IsBindPlatform() == true)
		{
			Rankings.SetActive(true);
			Socials.SetActive(false);

			// Each row refreshes its own UI_Ranking here; rows are only rebuilt in
			// UpdateRankingList.
			if(RankingList.GetItemCount() > 0)
			{
				foreach(BRIMEVO_ScrollListItem 項目 in RankingList.GetItems())
				{
					UI_Ranking UI = 項目.GetComponent<UI_Ranking>();
					UI.UpdateStatus();
				}
			}
		}
		else
		{
			Rankings.SetActive(false);
			Socials.SetActive(true);

			ST_GameStrings ゲーム文字列 = ST_Singleton<ST_GameStrings>.GetInstance();

			SocialMessage.Text = ゲーム文字列.GetString("Ranking_SocialMessage");

			Google.SetActive(true);
			GameCenter.SetActive(false);
			GoogleMessage.Text = ゲーム文字列.GetString("Ranking_Google+Message");
			Facebook.SetActive(true);
			FacebookMessage.Text = ゲーム文字列.GetString("Ranking_FacebookMessage");
		}

		// The leaderboard button group needs an ID, which only SetStage sets; of the three
		// variants only the Game Services one is ever turned on.
		if(string.IsNullOrEmpty(mLeaderboardID) == true)
		{
			Ranking_GameService.SetActive(false);
			Ranking_GameCenter.SetActive(false);
			Ranking_GameCenter_iOS7.SetActive(false);
		}
		else
		{
			Ranking_GameService.SetActive(true);
			Ranking_GameCenter.SetActive(false);
			Ranking_GameCenter_iOS7.SetActive(false);
		}
	}

	// ボタンが押された時の処理
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		ST_SceneManager シーンマネージャ = ST_Singleton<ST_SceneManager>.GetInstance();
		// Presses are refused during a scene change, after Terminate, while disabled, or when a
		// press was already handled this frame.
		if(シーンマネージャ.IsChangeScene() == true)
		{
			return false;
		}

		if(IsTerminate() == true)
		{
			return false;
		}

		if(IsEnable() == false)
		{
			return false;
		}

		if(mIsPressedInFrame == true)
		{
			return false;
		}

		// Shared buttons of the base menu are handled before this menu's own ones.
		if(OnCommonButtonPressed(iButton) == true)
		{
			mIsPressedInFrame = true;
			return true;
		}

		// When signed in, the Game button opens the leaderboard and hides ads until Terminate;
		// otherwise it only starts a sign-in.
		if(iButton.name == "Game")
		{
			ST_GameServices GameServices = ST_Singleton<ST_GameServices>.GetInstance();
			if(GameServices.IsLogin() == true)
			{
				GameServices.ShowLeaderboard(mLeaderboardID);
				ST_Singleton<Game>.GetInstance().SetHideAds(true);
			}
			else
			{
				GameServices.Login();
			}

			mIsPressedInFrame = true;
			return true;
		}

		// Myself requests the own rank again and re-arms focusing, so OnGetMyRank moves to the
		// page holding that rank and scrolls to its row.
		if(iButton.name == "Myself")
		{
			if(GetMyRank() == true)
			{
				mIsFocus = true;
				UpdateStatus();
			}
			mIsPressedInFrame = true;
			return true;
		}

		BRIMEVO_ButtonGroup ButtonGroup = iButton as BRIMEVO_ButtonGroup;
		if(ButtonGroup != null)
		{
			if(ButtonGroup.name == "Rank")
			{
				BRIMEVO_ButtonAction 呼び出しボタン = ButtonGroup.GetCaller();

				// Paging is clamped: Previous from 1001 gives 1, Previous from 1 stays 1, and Next
				// stops at START_RANK_MAX = 10000000 - 999 = 9999001, the last start whose page
				// ends at 10000000; an unchanged start sends no request.
				int 旧 = mStartRank;

				if(呼び出しボタン.name == "Previous")
				{
					mStartRank = Mathf.Max(mStartRank - RANKING_PER_PAGE, 1);
				}
				else if(呼び出しボタン.name == "Next")
				{
					mStartRank = Mathf.Min(mStartRank + RANKING_PER_PAGE, START_RANK_MAX);
				}

				if(mStartRank != 旧)
				{
					GetRankings();
				}
				UpdateStatus();

				mIsPressedInFrame = true;
				return true;
			}

			// Starts a sign-in only when not signed in; otherwise the press just refreshes the
			// labels.
			if(ButtonGroup.name == "GameServices")
			{
				ST_GameServices GameServices = ST_Singleton<ST_GameServices>.GetInstance();
				if(GameServices.IsLogin() == false)
				{
					GameServices.Login();
				}

				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}

			// An unbound player's Facebook login runs through SocialManager with a connecting
			// dialog bound to the request; OnFacebookLogin refreshes the view when it finishes.
			if(ButtonGroup.name == "Facebook")
			{
				FacebookManager Facebook = ST_Singleton<FacebookManager>.GetInstance();
				if(Facebook.IsLoggedIn() == false)
				{
					SocialAPIs.FacebookLogin API = SocialAPIs.FacebookLogin.Create(OnFacebookLogin);
					ST_Singleton<SocialManager>.GetInstance().Request(API);

					ST_UIManager UIマネージャ = ST_Singleton<ST_UIManager>.GetInstance();
					Dialog_Connecting 通信中 = UIマネージャ.GetMenu<Dialog_Connecting>("Dialog_Connecting", true);
					通信中.SetUp(API);
					UIマネージャ.BootMenu(通信中.name, this);
				}

				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
		}

		// Tab buttons share their names with the tab switches; SelectTab returns false for the tab
		// already selected, so a repeat tap neither refetches nor rebuilds.
		foreach(BRIMEVO_Switch iTab in Tabs)
		{
			if(iButton.name == iTab.name)
			{
				if(SelectTab(iTab.name) == true)
				{
					// Rebuilds from the rows the request currently holds; OnGetRankings rebuilds
					// again when the new fetch completes.
					UpdateRankingList();
					UpdateStatus();
				}

				mIsPressedInFrame = true;
				return true;
			}
		}

		return base.OnButtonPressed(iButton);
	}

	// 戻る
	protected override void OnBack()
	{
		Dialog_Connecting 通信中 = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Dialog_Connecting>("Dialog_Connecting", false);
		// Back is ignored while a connecting dialog is booted.
		if(通信中 != null && 通信中.IsBoot() == true)
		{
			return;
		}

		// Returns to the menu the rankings came from: the stage menu, or for an event the event
		// list once it has finished and the event menu otherwise; with neither set, nothing
		// happens.
		if(mStage != null)
		{
			GetParent().BootSubMenu("Menu_Stage", true);
			mIsPressedInFrame = true;
		}
		else if(mEvent != null)
		{
			if(mEvent.IsFinished() == true)
			{
				GetParent().BootSubMenu("Menu_EventList", true);
			}
			else
			{
				GetParent().BootSubMenu("Menu_Event", true);
			}
			mIsPressedInFrame = true;
		}
	}

	// 持ち込み
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		FriendManager.UpdatedFriendsEvent += OnUpdateFriends;

		// Each visit starts on page 1 with focusing armed, so the own-rank reply can move the page
		// and the scroll.
		mStartRank = 1;
		mIsFocus = true;
		mFocusIndex = 0;
		mIsPressedInFrame = false;

		// If the own-rank request cannot be sent, e.g. before registration, the first tab is
		// selected now; otherwise OnGetMyRank selects it when the reply arrives.
		if(GetMyRank() == false)
		{
			// Forced, so a tab left selected from an earlier visit is still fetched again.
			SelectTab(Tabs[0].name, true);
		}

		UpdateRankingList();
		UpdateStatus();
	}

	// 初期化
	protected override void Awake()
	{
		base.Awake();

		// Sign-in events stay subscribed for the object's lifetime until OnDestroy, unlike the
		// friend event, which follows BringIn and Terminate.
		ST_GameServices.SignInEvent += OnGameServicesSignIn;
		ST_GameServices.SignOutEvent += OnGameServicesSignOut;

		mStage = null;
		mLevel = Stages.Level.None;
		mLeaderboardID = null;
		mEvent = null;
		mSelectedTab = null;
		mStartRank = 1;
		mIsFocus = false;
		mFocusIndex = 0;

		mGetStageRanking = new ServerAPIs.GetStageRanking();
		mGetStageRankings = new ServerAPIs.GetStageRankings();
		mGetEventRanking = new ServerAPIs.GetEventRanking();
		mGetEventRankings = new ServerAPIs.GetEventRankings();

		mIsPressedInFrame = false;
	}

	// 開放
	protected override void OnDestroy()
	{
		ST_GameServices.SignInEvent -= OnGameServicesSignIn;
		ST_GameServices.SignOutEvent -= OnGameServicesSignOut;

		base.OnDestroy();
	}

	// 後更新
	private void LateUpdate()
	{
		// Runs after the frame's button handling and re-allows one press in the next frame.
		mIsPressedInFrame = false;
	}

	// ギフトボックスから持ち込む際の検査
	private void OnCheckVersionFromGiftBox()
	{
		if(ST_Singleton<SocialManager>.GetInstance().IsVersion() == true)
		{
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_GiftBox", this);
		}
	}

	// プラットフォームと結びつけたか
	private bool IsBindPlatform()
	{
		SocialManager ソーシャルマネージャ = ST_Singleton<SocialManager>.GetInstance();
		ServerTypes.User Myself = ソーシャルマネージャ.GetMyself();

		// Bound means a known user with at least one linked platform; with no user yet, the player
		// counts as unbound.
		return Myself != null && Myself.GetPlatformCount() > 0;
	}

	// タブ選択
	private bool SelectTab(string iTab, bool iIsForce = false)
	{
		// A non-forced call for the current tab returns false without a fetch; otherwise the tab
		// is stored before GetRankings, so the request sees the new ranking type.
		if(iIsForce == false && iTab == mSelectedTab)
		{
			return false;
		}

		mSelectedTab = iTab;
		GetRankings();

		return true;
	}

	// 自分のランキング取得
	private bool GetMyRank()
	{
		ServerManager サーバマネージャ = ST_Singleton<ServerManager>.GetInstance();

		if(サーバマネージャ.IsRegistered() == true)
		{
			if(mStage != null)
			{
				if(mGetStageRanking.Initialize(mStage.GetID(), mLevel, OnGetMyRank) == true)
				{
					サーバマネージャ.Request(mGetStageRanking);
					return true;
				}
			}
			else if(mEvent != null)
			{
				if(mGetEventRanking.Initialize(mEvent.GetID(), OnGetMyRank) == true)
				{
					サーバマネージャ.Request(mGetEventRanking);
					return true;
				}
			}
		}

		return false;
	}

	// ランキングタイプ取得
	private string GetRankingType()
	{
		string ランキングタイプ = null;

		// Only the Friend tab narrows the request, to "friends"; every other tab sends a null
		// type.
		switch(mSelectedTab)
		{
		case "Friend":
			ランキングタイプ = "friends";
			break;

		default:
			ランキングタイプ = null;
			break;
		}

		return ランキングタイプ;
	}

	// ランキング取得
	private bool GetRankings()
	{
		// The Friend tab defers to CheckServerConnected and reports true; OnServerConnected then
		// sends a request only if a platform is bound.
		if(mSelectedTab == "Friend")
		{
			CheckServerConnected(OnServerConnected);
			return true;
		}
		else
		{
			return GetRankingsRequest();
		}
	}

	// ランキング取得リクエスト
	private bool GetRankingsRequest()
	{
		ServerManager サーバマネージャ = ST_Singleton<ServerManager>.GetInstance();

		// The server takes a zero-based offset: start 2001 becomes offset 2000, with 1000 rows
		// requested.
		int 開始位置 = mStartRank - 1;
		int 取得個数 = RANKING_PER_PAGE;
		string ランキングタイプ = GetRankingType();

		if(mStage != null)
		{
ST.Debug.Log("GetStageRankings");
			if(mGetStageRankings.Initialize(mStage.GetID(), mLevel, 開始位置, 取得個数, ランキングタイプ, OnGetRankings) == false)
			{
ST.Debug.Log("GetStageRankings failed");
				return false;
			}
			サーバマネージャ.Request(mGetStageRankings);
		}
		else if(mEvent != null)
		{
			if(mGetEventRankings.Initialize(mEvent.GetID(), 開始位置, 取得個数, ランキングタイプ, OnGetRankings) == false)
			{
				return false;
			}
			サーバマネージャ.Request(mGetEventRankings);
		}

		return true;
	}

	// ランキングリスト更新
	private void UpdateRankingList()
	{
		// Old rows are cleared first, so the list stays empty when no finished request matches the
		// target.
		RankingList.ClearItems(true);

		List<ServerTypes.Ranking> ランキング群 = null;

		// Rows come from whichever request matches the current target and reports done.
		if(mStage != null && mGetStageRankings.IsDone() == true)
		{
			ランキング群 = mGetStageRankings.GetRankings();
		}
		if(mEvent != null && mGetEventRankings.IsDone() == true)
		{
			ランキング群 = mGetEventRankings.GetRankings();
		}
		if(ランキング群 == null)
		{
			return;
		}

		ST_UIManager UIマネージャ = ST_Singleton<ST_UIManager>.GetInstance();
		foreach(ServerTypes.Ranking 情報 in ランキング群)
		{
			UI_Ranking UI = UIマネージャ.Create<UI_Ranking>("UI_Ranking");
			RankingList.AddItem(UI.GetComponent<BRIMEVO_ScrollListItem>());
			UI.SetUp(情報);
		}

		// A pending focus scrolls to the player's row. One row step is the item height plus the
		// spacing, so focus 344 scrolls 344 steps down. The vector is negated on the way in and
		// out to keep GetScroll's sign, and x is kept.
		if(mFocusIndex > 0)
		{
			Vector2 スクロール = -RankingList.GetScroll();
			スクロール.y = (RankingList.SizeSeconds.y + RankingList.SpanSeconds.y) * mFocusIndex;
			RankingList.SetScroll(-スクロール);

			// Reset so later rebuilds, such as after paging, do not jump to the row again.
			mFocusIndex = 0;
		}
	}

	// サーバーとの接続が完了した時の処理
	private void OnServerConnected()
	{
		if(IsBindPlatform() == true)
		{
			GetRankingsRequest();
		}

		UpdateStatus();
	}

	// 自分のランキング取得完了
	private void OnGetMyRank(ServerAPI iAPI)
	{
		ServerTypes.Ranking 情報 = null;

		// A reply counts only without an error and with error code 0; otherwise page and focus
		// stay as they were.
		if(iAPI == mGetStageRanking)
		{
			情報 = (mGetStageRanking.IsError() == false && mGetStageRanking.GetErrorCode() == 0) ? mGetStageRanking.Get() : null;
		}
		else if(iAPI == mGetEventRanking)
		{
			情報 = (mGetEventRanking.IsError() == false && mGetEventRanking.GetErrorCode() == 0) ? mGetEventRanking.Get() : null;
		}

		if(情報 != null)
		{
			// Rounds the rank down to its page start: rank 2345 gives (2344 / 1000) * 1000 + 1 =
			// 2001, and the focus row is 2344 % 1000 = 344 when focusing is armed.
			mStartRank = ((情報.GetIndex() - 1) / RANKING_PER_PAGE) * RANKING_PER_PAGE + 1;
			mFocusIndex = mIsFocus == true ? ((情報.GetIndex() - 1) % RANKING_PER_PAGE) : 0;
ST.Debug.Log("Set focus index = " + mFocusIndex);
		}

		// Focusing is consumed by one own-rank reply.
		mIsFocus = false;

		// Forced, so this always returns true and fetches the page computed above on the first
		// tab.
		if(SelectTab(Tabs[0].name, true) == true)
		{
			UpdateRankingList();
			UpdateStatus();
		}
	}

	// ランキング取得完了
	private void OnGetRankings(ServerAPI iAPI)
	{
		// Callbacks from any other request are ignored.
		if(iAPI == mGetStageRankings || iAPI == mGetEventRankings)
		{
			UpdateRankingList();
			UpdateStatus();
		}
	}

	// Game Servicesへのサインイン
	private void OnGameServicesSignIn(bool iSucceeded)
	{
		if(iSucceeded == true)
		{
			// A successful sign-in asks FriendManager to refresh; the labels refresh either way.
			ST_Singleton<FriendManager>.GetInstance().RequestUpdate();
		}

		UpdateStatus();
	}

	// Game Servicesへのサインアウト
	private void OnGameServicesSignOut()
	{
		UpdateStatus();
	}

	// Facebookログイン
	private void OnFacebookLogin(SocialAPI iAPI)
	{
		UpdateStatus();
	}

	// フレンド更新
	private void OnUpdateFriends()
	{
		// Refetches only when a platform is bound, the same rule the Friend tab uses to show the
		// list.
		if(IsBindPlatform() == true)
		{
			GetRankingsRequest();
		}

		UpdateStatus();
	}
}
