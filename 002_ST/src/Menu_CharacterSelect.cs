/*
 * Drives the surfer selection screen: a paged list of surfers, a board list for one board type,
 * star ratings, stat gauges and a coin-based unlock flow. BringIn rebuilds the surfer pages and
 * the board list. Each frame, Update compares the controller's current surfer with
 * mDisplayedSurferID, refreshes text and buttons through UpdateSurferStatus, and writes the choice
 * back to GamePlayer when that surfer is unlocked. Button presses pass guards for scene change,
 * termination, enable state and a once-per-frame flag that LateUpdate clears. Unlocking takes two
 * steps: the Unlock button opens a yes/no dialog and records mTargetID, and OnDialogFinish takes
 * the coins and saves on a yes.
 */
using UnityEngine;

/// <summary>
/// キャラクター選択画面を制御するクラスです。
/// </summary>
public class Menu_CharacterSelect : Menu_CustomChild
{
	/***********************************************************
	 * constants
	***********************************************************/
	// メニュー
	private const string	MENU_CUSTOM				= "Menu_Custom";
	/// <summary>
	/// Sub-menu names handed to GetParent().BootSubMenu: the Customize button opens MENU_MARKET,
	/// TrickList opens MENU_TRICKLIST and PositionSelect opens MENU_BOARD_POSITION.
	/// </summary>
	private const string	MENU_MARKET				= "Menu_Market";
	private const string	MENU_UPGRADE			= "Menu_Upgrade";
	private const string	MENU_CHARACTERSELECT	= "Menu_CharacterSelect";
	private const string	MENU_TRICKLIST			= "Menu_TrickList";
	private const string	MENU_BOARD_POSITION		= "Menu_BoardPosition";
	
	/***********************************************************
	 * inspectors
	***********************************************************/
	public BRIMEVO_PagingList		Scroll = null;
	/// <summary>
	/// Holds one UI_Board item per unlocked board of mBoardType; UpdateBoardList clears and refills
	/// it when the type changes or another surfer is shown.
	/// </summary>
	public BRIMEVO_ScrollList		BoardList = null;
	public Transform			Information = null;
	public GameObject			InformationWindow = null;
	public OutlineText			Name = null;
	public SpriteText			Description = null;
	/// <summary>
	/// UpdateSurferStatus shows the first n icons of each array, where n is the surfer's star count
	/// for that type; e.g. StarLongBoard 3 activates indices 0 to 2 and hides the rest. The loop
	/// bound comes from ShortBoard_Stars, so the other two arrays need at least as many entries.
	/// </summary>
	public GameObject[]			ShortBoard_Stars = null;
	public GameObject[]			LongBoard_Stars = null;
	public GameObject[]			BodyBoard_Stars = null;
	public OutlineText			Coin = null;
	public GameObject			Price = null;
	public GameObject			Unlock = null;
	public Transform			UnlockLocator = null;
	public Transform			StageSelect = null;
	public GameObject			Category = null;
	public Transform			Customize = null;
	public GameObject			TrickListNotice = null;
	public GameObject			BoardSelect = null;
	/// <summary>
	/// Its "IsOpen" bool is the only record of whether the board list is open; the BoardList button
	/// flips it and UpdateStatus reads it to choose between the open and close icons.
	/// </summary>
	public Animator				BoardSelectList = null;
	public GameObject			BoardListOpen = null;
	public GameObject			BoardListClose = null;
	/// <summary>
	/// SelectBoardType reparents this under ShortBoard, LongBoard or BodyBoard and resets it to the
	/// parent's local origin, so it marks the chosen type.
	/// </summary>
	public Transform			BoardTypeCursor = null;
	public GameObject			ShortBoard = null;
	public GameObject			LongBoard = null;
	public GameObject			BodyBoard = null;
	public SpriteText			BoardTypeName = null;
	public SpriteText			BoardName = null;
	public UI_StatusGauge		Gauge_Speed = null;
	public UI_StatusGauge		Gauge_Accel = null;
	public UI_StatusGauge		Gauge_Turn = null;
	public UI_StatusGauge		Gauge_Trick = null;
		
	/***********************************************************
	 * privates
	***********************************************************/
	private bool		mIsScroll			= false;
	/// <summary>
	/// Set by every handled press and cleared in LateUpdate, so at most one button action is
	/// accepted per frame.
	/// </summary>
	private bool		mIsPressedInFrame	= false;
	/// <summary>
	/// True while the unlock yes/no dialog is pending; OnDialogFinish consumes it.
	/// </summary>
	private bool		mIsBuyQuestion		= false;
	/// <summary>
	/// Set in BringIn when every surfer is still locked, which makes the next unlock cost no coins;
	/// cleared after an unlock succeeds.
	/// </summary>
	private bool		mIsUnlockFree		= false;
	/// <summary>
	/// Surfer whose details are on screen; compared with the controller's current ID to decide when
	/// to refresh.
	/// </summary>
	private int			mDisplayedSurferID	= 0;
	/// <summary>
	/// Surfer ID captured when the unlock dialog opens, so paging while the dialog is up does not
	/// change which surfer is bought; OnDialogFinish acts only on values above zero.
	/// </summary>
	private int			mTargetID			= 0;
	/// <summary>
	/// Board type whose boards fill BoardList; it is also stored on the displayed surfer whenever
	/// it changes.
	/// </summary>
	private BoardType	mBoardType			= BoardType.SHORT_BOARD;

	/***********************************************************
	 * functions
	***********************************************************/
	/// <summary>
	/// ステージボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetStage(bool iIs)
	{
		TutorialManager.SetButtons(StageSelect, iIs);
	}
	
	/// <summary>
	/// カテゴリーボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetCategory(bool iIs)
	{
		TutorialManager.SetButtons(Category, iIs);
	}
	
	/// <summary>
	/// インフォメーションの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetInformation(bool iIs)
	{
		TutorialManager.SetButtons(Information, iIs);
	}
	
	/// <summary>
	/// カスタマイズボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetCustomize(bool iIs)
	{
		TutorialManager.SetButtons(Customize, iIs);
	}
	
	/// <summary>
	/// アンロックボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetUnlock(bool iIs)
	{
		TutorialManager.SetButtons(Unlock, iIs);
	}
	
	/// <summary>
	/// ボード選択の表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetBoardSelect(bool iIs)
	{
		TutorialManager.SetButtons(BoardSelect, iIs);
	}
	
	/// <summary>
	/// サーファー解放が無料になるキャンペーンのフラグを取得します。
	/// </summary>
	/// <returns>
	/// 無料キャンペーンのフラグ
	/// </returns>
	public bool IsUnlockFree()
	{
		return mIsUnlockFree;
	}
	
	/// <summary>
	/// ステージセレクトボタンの座標を取得します。
	/// </summary>
	/// <returns>
	/// ステージセレクトボタンの座標
	/// </returns>
	public Vector3 GetStagePosition()
	{
		return StageSelect.position;
	}
	
	/// <summary>
	/// カスタマイズボタンの座標を取得します。
	/// </summary>
	/// <returns>
	/// カスタマイズボタンの座標
	/// </returns>
	public Vector3 GetCustomizePosition()
	{
		return Customize.position;
	}
	
	/// <summary>
	/// スクロールの動作状態を設定します。
	/// </summary>
	/// <param name='iIs'>
	/// 動作状態
	/// </param>
	public void SetScroll(bool iIs)
	{
		mIsScroll = iIs;
		// Scroll.Stop is called only when scrolling is switched off; switching it on leaves the
		// list's position as it was.
		if (!mIsScroll) {
			Scroll.Stop();
		}
		// Both lists share one condition: they respond only when no sub-menu is open, the menu is
		// enabled and scrolling was requested, so a sub-menu on top freezes them even with
		// mIsScroll true.
		Scroll.SetEnabled(!IsSubMenu() && IsEnable() && mIsScroll);
		BoardList.SetEnabled(!IsSubMenu() && IsEnable() && mIsScroll);
	}
	
	/// <summary>
	/// メニューの動作状態を設定します。
	/// </summary>
	/// <param name='iEnable'>
	/// 動作状態
	/// </param>
	/// <param name='iIsBlind'>
	/// 黒背景を表示する場合は <c>true</c> 、表示しない場合は <c>false</c> 。
	/// </param>
	public override void SetEnable(bool iEnable, bool iIsBlind)	
	{
		base.SetEnable(iEnable, iIsBlind);
		// Re-applies the stored scroll request after the base changes the enable state, because
		// SetScroll's condition reads IsEnable().
		SetScroll(mIsScroll);
	}
	
	/// <summary>
	/// メニューの表示状態を更新します。
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		// サーファー
		UpdateSurferStatus(false);
		// トリック
		bool lIsNewTrick = false;
		// The trick-list badge shows if any air trick is flagged new; the loop stops at the first
		// one found.
		AirTricks lAirTricks = ST_Singleton<AirTricks>.GetInstance();
		foreach (AirTrick lTrick in lAirTricks.GetAirTricks()) {
			if (lTrick.IsNew()) {
				lIsNewTrick = true;
				break;
			}
		}
		TrickListNotice.SetActive(lIsNewTrick);
		// ボード
		Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(mDisplayedSurferID);
		// Board controls appear only for an unlocked surfer; for a missing or locked one, both the
		// selector and the list are hidden.
		if (lSurfer != null && lSurfer.IsUnlocked()) {
			BoardSelect.SetActive(true);
			BoardList.gameObject.SetActive(true);
			// The open icon shows while the list is closed and the close icon while it is open.
			bool lIsOpen = BoardSelectList.GetBool("IsOpen");
			BoardListOpen.SetActive(!lIsOpen);
			BoardListClose.SetActive(lIsOpen);
			// The string key is built from the enum name, e.g. BoardType.LONG_BOARD gives
			// "BoardType_LONG_BOARD".
			BoardTypeName.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("BoardType_" + mBoardType);
			BoardName.Text = lSurfer.GetCurrentBoard().GetName();
		}
		else {
			BoardSelect.SetActive(false);
			BoardList.gameObject.SetActive(false);
		}
		// Each board item refreshes itself even when the list has just been hidden.
		foreach (BRIMEVO_ScrollListItem lItem in BoardList.GetItems()) {
			UI_Board lUI = lItem.GetComponent<UI_Board>();
			lUI.UpdateStatus();
		}
		// ステータス
		Capability cap = lSurfer.GetCapability();
		Gauge_Speed.UpdateGauges(cap.GetMaxSpeed(), cap.GetMaxSpeed(), 8.9f, 70f);
		Gauge_Accel.UpdateGauges(cap.GetAcceleration(), cap.GetAcceleration(), 2.45f, 14);
		Gauge_Turn.UpdateGauges(cap.GetTurnMaxSpeed(), cap.GetTurnMaxSpeed(), 160, 300);
		Gauge_Trick.UpdateGauges(cap.GetTrickPowerRate(), cap.GetTrickPowerRate(), 1.5f, 4.2f);
		// キャラクターを反映
		CharacterSelectController lController = ST_Singleton<CharacterSelectController>.GetInstance();
		lController.UpdateSurfer();
	}
	
	/// <summary>
	/// サーファーの表示状態を更新します。
	/// </summary>
	/// <param name='iIsForce'>
	/// 強制更新フラグ。 <c>true</c> でスペックなど通常更新しないプロパティも更新する。
	/// </param>
	public void UpdateSurferStatus(bool iIsForce)
	{
		CharacterSelectController lController = ST_Singleton<CharacterSelectController>.GetInstance();
		// サーファー
		int lSurferID = lController.GetCurrentSurferID();
		// Work is skipped unless forced or the controller has moved to another surfer, so Update
		// can call this every frame; OnDialogFinish forces it because an unlock changes lock state
		// without changing the ID.
		if (iIsForce || mDisplayedSurferID != lSurferID) {
			GamePlayer lPlayer = ST_Singleton<GamePlayer>.GetInstance();
			mDisplayedSurferID = lSurferID;
			Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(mDisplayedSurferID);
			string lName = Surfers.GetName(mDisplayedSurferID);
			string lDesc = Surfers.GetDescription(mDisplayedSurferID);
			Name.Text = lName;
			Description.Text = lDesc;
			for (int i = 0; i < ShortBoard_Stars.Length; ++i) {
				ShortBoard_Stars[i].SetActive(i < lSurfer.StarShortBoard);
				LongBoard_Stars[i].SetActive(i < lSurfer.StarLongBoard);
				BodyBoard_Stars[i].SetActive(i < lSurfer.StarBodyBoard);
			}
			Color lDisableColor = Color.white * 0.5f;
			lDisableColor.a = 1f;
			Color lErrorColor = Color.white * 0.3f;
			lErrorColor.a = 1f;
			// lIsUnlockSurfer is true while the surfer is still locked, that is, while an unlock
			// is on offer.
			bool lIsUnlockSurfer = !lSurfer.IsUnlocked();
			// Unlockable when locked and the player's coins cover NeedRainbowCoin, or during the
			// free campaign; e.g. 1,200 coins against a price of 1,500 gives false, which greys
			// the Unlock button and turns the price red.
			bool lCanUnlock = (lIsUnlockSurfer && lPlayer.GetCoin() >= lSurfer.NeedRainbowCoin) || mIsUnlockFree;
			// During the free campaign the price is hidden while the Unlock button stays.
			Price.SetActive(lIsUnlockSurfer && !mIsUnlockFree);
			Unlock.SetActive(lIsUnlockSurfer);
			if (lIsUnlockSurfer) {
				BRIMEVO_Button lButton = Unlock.GetComponentInChildren<BRIMEVO_Button>();
				lButton.SetEnable(lCanUnlock);
				lButton.GetComponent<BRIMEVO_Color>().SetRGB(lCanUnlock ? BRIMEVO_Button.USUALLY_COLOR : BRIMEVO_Button.DISABLE_COLOR);
			}
			// Formats with group separators and no decimals, e.g. 1500 becomes "1,500" under an
			// English culture.
			Coin.Text = string.Format("{0:#,0}", lSurfer.NeedRainbowCoin);
			Coin.BaseColor = lCanUnlock ? Color.white : Color.red;
			// Only pages whose button group implements ISelectableItem are refreshed; the rest are
			// skipped.
			foreach (BRIMEVO_ScrollListItem lItem in Scroll.GetItems()) {
				BRIMEVO_ButtonGroup lBtn = lItem.GetComponent<BRIMEVO_ButtonGroup>();
				ISelectableItem lSelect = lBtn as ISelectableItem;
				if (lSelect != null) {	
					lSelect.UpdateStatus();
				}
			}
			// ボード
			SelectBoardType(lSurfer.GetBoardType(), false);
			UpdateBoardList();
		}
	}

	/// <summary>
	/// ボタンが押された際のイベントを処理します。
	/// </summary>
	/// <returns>
	/// 処理を完了したら <c>true</c> 、それ以外なら <c>false</c> 。
	/// </returns>
	/// <param name='iButton'>
	/// 押されたボタン
	/// </param>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// Each guard returns false with no side effects: during a scene change, after termination,
		// while disabled, or after another press this frame.
		ST_SceneManager lSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		if (lSceneManager.IsChangeScene()) {
			return false;
		}
		if (IsTerminate()) {
			return false;
		}
		if (!IsEnable()) {
			return false;
		}
		if (mIsPressedInFrame) {
			return false;
		}
		// Sub-menu dispatch and the Store, Invite and GiftBox buttons are tried first through the
		// shared parent class.
		if (OnCommonButtonPressed(iButton)) {
			mIsPressedInFrame = true;
			return true;
		}
		// Board items carry their Board as a parameter; picking one equips it in that board's type
		// slot, only for an unlocked surfer, but the press counts as handled either way.
		if (iButton.IsParameter<Board>()) {
			Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(mDisplayedSurferID);
			if (lSurfer.IsUnlocked()) {
				Board lBoard = iButton.GetParameter<Board>();
				if (lBoard != null) {
					lSurfer.SetBoard(lBoard.Type, lBoard);
					UpdateStatus();
				}
			}
			mIsPressedInFrame = true;
			return true;
		}
		// The BoardList group flips the animator's IsOpen; the BoardTypes group picks a type from
		// the caller button's name and rebuilds the list only when the type actually changed.
		BRIMEVO_ButtonGroup lGroup = iButton as BRIMEVO_ButtonGroup;
		if (lGroup != null) {
			if (iButton.name == "BoardList") {
				BoardSelectList.SetBool("IsOpen", !BoardSelectList.GetBool("IsOpen"));
			}
			else if (iButton.name == "BoardTypes") {
				BRIMEVO_ButtonAction lButton = lGroup.GetCaller();
				if (lButton.name == "ShortBoard") {
					if (SelectBoardType(BoardType.SHORT_BOARD)) {
						UpdateBoardList();
					}
				}
				if (lButton.name == "LongBoard") {
					if (SelectBoardType(BoardType.LONG_BOARD)) {
						UpdateBoardList();
					}
				}
				if (lButton.name == "BodyBoard") {
					if (SelectBoardType(BoardType.BODY_BOARD)) {
						UpdateBoardList();
					}
				}
			}
			// UpdateStatus runs for any group press so the open/close icons and the board name
			// follow.
			UpdateStatus();
			mIsPressedInFrame = true;
			return true;
		}
		// FocusCurrentSurfer returns the page to GamePlayer's surfer, then the controller's
		// Runnaway receives an event whose body requests the HOME scene and sends tutorial
		// feedback; SetEnable(false, false) stops further presses meanwhile.
		if (iButton.name == "StageSelect") {
			FocusCurrentSurfer();
			CharacterSelectController lController = ST_Singleton<CharacterSelectController>.GetInstance();
			lController.Runnaway(new ST.Event(
				() => 
				{
					ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.HOME, false);
					ST_Singleton<TutorialManager>.GetInstance().Feedback();
				}
				));
			SetEnable(false, false);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "Information") {
			InformationWindow.SetActive(!InformationWindow.activeInHierarchy);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "Customize") {
			GetParent().BootSubMenu(MENU_MARKET, true);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "TrickList") {
			GetParent().BootSubMenu(MENU_TRICKLIST, true);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "PositionSelect") {
			GetParent().BootSubMenu(MENU_BOARD_POSITION, true);
			mIsPressedInFrame = true;
			return true;
		}
		// Friend invite goes through CheckServerConnected; the callback OnServerConnected opens
		// Menu_Invite only if the social connection is up.
		if (iButton.name == "FriendInvite") {
			CheckServerConnected(new ST.Event(OnServerConnected));
			mIsPressedInFrame = true;
			return true;
		}
		// The null check and the question text use the controller's current surfer, while
		// mTargetID records mDisplayedSurferID, the surfer shown on screen.
		if (iButton.name == "Unlock") {
			CharacterSelectController lController = ST_Singleton<CharacterSelectController>.GetInstance();
			int lSurferID = lController.GetCurrentSurferID();
			Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(lSurferID);
			if (lSurfer == null) {
				Debug.LogWarning("Missing Select Surfer.");
				mIsPressedInFrame = true;
				return true;
			}
			string lMessage = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Custom_Unlock_Question", new object[] { Surfers.GetName(lSurfer.ID) });
			// The answer arrives in OnDialogFinish, where mIsBuyQuestion routes it to the purchase
			// code.
			ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, lMessage);
			mTargetID = mDisplayedSurferID;
			mIsBuyQuestion = true;
			mIsPressedInFrame = true;
			return true;
		}
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// BACK キーが押された際のイベントを処理します。
	/// </summary>
	protected override void OnBack()
	{
		// Back from this screen goes straight to the title scene.
		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.TITLE, false);
		mIsPressedInFrame = true;
	}
	
	/// <summary>
	/// メニューを起動する際のイベントを処理します。
	/// </summary>
	/// <param name='iResumeObject'>
	/// 遷移により隠れていたメニューオブジェクト
	/// </param>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		// Scrolling is requested before the pages are rebuilt.
		SetScroll(true);
		CharacterSelectController lSelectController = ST_Singleton<CharacterSelectController>.GetInstance();
		ST_UIManager lUI = ST_Singleton<ST_UIManager>.GetInstance();
		// インフォメーション
		InformationWindow.SetActive(false);
		// サーファー
		Scroll.gameObject.SetActive(true);
		// Pages are rebuilt from scratch each time the menu opens, one UI_Surfer per surfer in
		// GetSurfers order.
		Scroll.ClearItems(true);
		FocusCurrentSurfer();
		// lSelectedPage becomes the position of GamePlayer's current surfer; e.g. with IDs 3, 5, 8
		// and current 8 it ends as 2, and if no ID matches it stays 0.
		int lSelectedID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
		int lSelectedPage = 0;
		int lPageCount = 0;
		int lLockedCount = 0;
		foreach (Surfer lSurfer in ST_Singleton<Surfers>.GetInstance().GetSurfers()) {
			if (!lSurfer.IsUnlocked()) {
				++lLockedCount;
			}
			UI_Surfer lSelectable = lUI.Create<UI_Surfer>("UI_Surfer");
			Scroll.AddItem(lSelectable.GetComponent<BRIMEVO_ScrollListItem>());
			lSelectable.SetUp(lSurfer);
			if (lSurfer.ID == lSelectedID) {
				lSelectedPage = lPageCount;
			}
			++lPageCount;
		}
		UpdateSurferStatus(false);
		// ボード
		SelectBoardType(mBoardType, true);
		UpdateBoardList();
		// 解放キャンペーン
		mIsUnlockFree = (lPageCount == lLockedCount);
		// ページ設定
		lSelectController.SetCurrentPage(lSelectedPage);
		// A final UpdateStatus refreshes badges, board controls and gauges once all the state
		// above is set.
		UpdateStatus();
	}
	
	/// <summary>
	/// このインスタンスが生成されたときに一度だけ呼び出されます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		mIsScroll = false;
		mIsPressedInFrame = false;
		mIsBuyQuestion = false;
		mIsUnlockFree = false;
		mDisplayedSurferID = 0;
		mTargetID = 0;
		mBoardType = BoardType.SHORT_BOARD;
	}
	
	/// <summary>
	/// 毎フレーム呼び出されます。
	/// </summary>
	protected override void Update()
	{
		base.Update();
		// Nothing runs until the menu has booted.
		if (!IsBoot()) {
			return;
		}
		// キャラクター
		int lOldID = mDisplayedSurferID;
		// lOldID holds the shown surfer from before this call, which may switch it to the
		// controller's current one.
		UpdateSurferStatus(false);
		int lControllerID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
		// Refreshes when the shown surfer changed this frame or differs from GamePlayer's choice.
		// The choice is written back only for an unlocked surfer, so on a locked one GamePlayer
		// keeps its old surfer, and this branch runs every frame while that locked surfer is
		// shown.
		if (mDisplayedSurferID != lControllerID || lOldID != mDisplayedSurferID) {
			Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(mDisplayedSurferID);
			if (lSurfer != null && lSurfer.IsUnlocked()) {
				ST_Singleton<GamePlayer>.GetInstance().SetCurrentSurferID(lSurfer.GetID());
			}
			UpdateStatus();
		}
	}
	
	/// <summary>
	/// 最後に使用したサーファーをスクロールリストの中央まで送ります。
	/// </summary>
	private void FocusCurrentSurfer()
	{
		int lCurrentID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
		Surfer[] lSurfers = ST_Singleton<Surfers>.GetInstance().GetSurfers();
		// Linear search by ID; the page index equals the array index because BringIn adds pages in
		// GetSurfers order. When no surfer matches, the page is left unchanged.
		for (int i = 0; i < lSurfers.Length; ++i) {
			if (lSurfers[i].ID == lCurrentID) {
				Scroll.SetCurrentPage(i, false);
				break;
			}
		}		
	}
	
	/// <summary>
	/// ボード選択用のカーソル位置を更新します。
	/// </summary>
	/// <returns>
	/// 更新された場合は <c>true</c> 、それ以外なら <c>false</c> 。
	/// </returns>
	/// <param name='iType'>
	/// ボードタイプ
	/// </param>
	/// <param name='iForce'>
	/// 強制更新フラグ。 <c>true</c> なら更新処理をスキップしない。
	/// </param>
	private bool SelectBoardType(BoardType iType, bool iForce = false)
	{
		// Without force, picking the type already selected returns false, so callers skip the list
		// rebuild.
		if (!iForce && iType == mBoardType) {
			return false;
		}
		Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(mDisplayedSurferID);	
		// A missing or locked surfer keeps the previous type, and nothing is stored.
		if (lSurfer == null || !lSurfer.IsUnlocked()) {
			return false;
		}
		mBoardType = iType;
		// The type is stored on the surfer too, so UpdateSurferStatus restores it when that surfer
		// is shown again.
		lSurfer.SetBoardType(mBoardType);
		// A value outside the three cases leaves the cursor's parent unchanged, but its local
		// transform is still reset below.
		switch (mBoardType) {
		case BoardType.SHORT_BOARD:
			BoardTypeCursor.parent = ShortBoard.transform;
			break;
		case BoardType.LONG_BOARD:
			BoardTypeCursor.parent = LongBoard.transform;
			break;
		case BoardType.BODY_BOARD:
			BoardTypeCursor.parent = BodyBoard.transform;
			break;
		}
		// Assigning Transform.parent keeps the world pose, so local position, rotation and scale
		// are reset to place the cursor exactly on its new parent.
		BoardTypeCursor.localPosition = Vector3.zero;
		BoardTypeCursor.localRotation = Quaternion.identity;
		BoardTypeCursor.localScale = Vector3.one;
		return true;
	}
	
	/// <summary>
	/// ボードリストの表示を更新します。
	/// </summary>
	private void UpdateBoardList()
	{
		ST_UIManager lUI = ST_Singleton<ST_UIManager>.GetInstance();
		// Lists only unlocked boards of mBoardType, in Boards order; with none unlocked the list
		// ends empty.
		BoardList.ClearItems(true);
		foreach (Board lBoard in ST_Singleton<Boards>.GetInstance().GetBoards(mBoardType)) {
			if (lBoard.IsUnlocked()) {
				UI_Board lUIBoard = lUI.Create<UI_Board>("UI_Board_CS");
				BoardList.AddItem(lUIBoard.GetComponent<BRIMEVO_ScrollListItem>());
				lUIBoard.SetUp(lBoard);
			}
		}
	}
	
	/// <summary>
	/// サーバーに対しログインして成功した際のイベントを処理します。
	/// </summary>
	private void OnServerConnected()
	{
		// Callback for CheckServerConnected; it does nothing unless SocialManager reports a
		// connection, and it opens Menu_Invite as a sub-menu of the parent.
		SocialManager lSocial = ST_Singleton<SocialManager>.GetInstance();
		if (lSocial.IsConnected()) {
			GetParent().BootSubMenu("Menu_Invite", true);
		}
	}
	
	/// <summary>
	/// ダイアログが閉じられた際のイベントを処理します。
	/// </summary>
	/// <returns>
	/// 処理が完了した場合は <c>true</c> 、他のメニューにイベント通知を行う場合は <c>false</c>。
	/// </returns>
	/// <param name='iDialog'>
	/// 表示されたダイアログ
	/// </param>
	protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog)
	{
		// The base class gets the first claim on any dialog.
		if (base.OnDialogFinish(iDialog)) {
			return true;
		}
		GamePlayer lPlayer = ST_Singleton<GamePlayer>.GetInstance();
		// Only the unlock question is handled here; any other dialog returns false.
		if (mIsBuyQuestion)
		{
			// On YES with a target set, lock state and coins are checked again when the answer
			// arrives.
			if (mTargetID > 0 && iDialog.GetResult() == Button.YES) {
				Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer(mTargetID);
				if (lSurfer != null && !lSurfer.IsUnlocked()) {
					// E.g. price 1,500 with 2,000 coins: the surfer unlocks, 1,500 is taken
					// leaving 500, it becomes the current surfer and the game data is saved; in
					// the free campaign no coins are taken.
					if (mIsUnlockFree || lPlayer.GetCoin() >= lSurfer.NeedRainbowCoin) {
						lSurfer.SetUnlocked(true);
						if (!mIsUnlockFree) {
							lPlayer.AddCoin(-lSurfer.NeedRainbowCoin);
						}
						lPlayer.SetCurrentSurferID(lSurfer.ID);
						ST_Singleton<ST_GameData>.GetInstance().Save();
						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.UNLOCK);
						ST_Singleton<TutorialManager>.GetInstance().Feedback();
						// The free campaign covers a single unlock.
						mIsUnlockFree = false;
						ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_Unlock", UnlockLocator);
					}
				}
				// Any YES clears the target and forces a full refresh, because an unlock changes
				// state without changing the displayed ID.
				mTargetID = 0;
				UpdateSurferStatus(true);
				ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
			}
			// A NO answer skips the purchase but still ends the question.
			mIsBuyQuestion = false;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 後更新を行う前に毎フレーム呼び出されます。
	/// </summary>
	private void LateUpdate()
	{
		// LateUpdate runs after every Update in the frame, so clearing the flag here allows one
		// press again next frame.
		mIsPressedInFrame = false;
	}
}
