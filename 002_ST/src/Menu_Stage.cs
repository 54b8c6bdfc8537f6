/*
 * Drives the stage-select screen: each frame the paging list's current page is passed to
 * SelectStage, and a change of stage or difficulty starts a server ranking request whose callback
 * redraws the screen through UpdateStatus. UpdateStatus shows either the play panel for an
 * unlocked stage or the unlock panel with its coin cost, then redraws the current surfer and star
 * boards. Button presses are limited to one per frame by a flag cleared in LateUpdate. Yes/no
 * dialogs for unlocking and review are matched back in OnDialogFinish through two question flags.
 * SetUp must supply the controller before Update can report scrolling or UnlockStage can animate.
 */
using UnityEngine;
using System.Collections;


/// <summary>
///		ステージ選択
/// </summary>

public class Menu_Stage : Menu_HomeChild {

	// Public Members

	public BRIMEVO_PagingList	StageList						= null;					// ステージリスト

	public GameObject		Event							= null;					// イベント
	public UI_EventBanner	EventBanner						= null;					// イベントバナー

	public OutlineText		Name							= null;					// 名前
	public OutlineText		Score							= null;					// スコア
	public OutlineText		Description						= null;					// 説明
	/// <summary>
	/// Easy, Normal and Hard also serve as the parents the difficulty cursor is moved under by
	/// SelectDifficulty.
	/// </summary>
	public Transform		Easy							= null;					// EASYディフィカルティ
	public Transform		Normal							= null;					// NORMALディフィカルティ
	public Transform		Hard							= null;					// HARDディフィカルティ

	public BRIMEVO_Switch		Record							= null;					// 記録

	public GameObject		Character						= null;					// キャラクター
	public GameObject		Profile							= null;					// プロフィール
	public Transform		Ranking							= null;					// ランキング

	public GameObject		Play							= null;					// プレイ
	public BRIMEVO_Button		PlayButton						= null;					// プレイボタン

	public GameObject		Unlock							= null;					// アンロック
	public BRIMEVO_Button		UnlockButton					= null;					// アンロックボタン
	public Transform		UnlockLocator					= null;					// アンロック演出ロケーター
	public SpriteText		Message							= null;					// メッセージ

	public GameObject		Difficulty						= null;					// ディフィカルティ情報
	public GameObject		UnlockInfo						= null;					// アンロック情報

	public OutlineText		Coin							= null;					// 費用
	public OutlineText		Message_Unlock					= null;					// アンロックメッセージ

	public GameObject		Customize						= null;					// カスタマイズ

	public GameObject		InformationWindow				= null;					// 情報ウィンドウ

	/// <summary>
	/// Indexed by surfer ID in UpdateStatus; null entries are skipped.
	/// </summary>
	public GameObject[]		Characters						= null;					// キャラクターリスト
	public SpriteText		CharacterName					= null;					// キャラクター名
	/// <summary>
	/// UpdateStatus walks all three star arrays with this array's length, so LongBoard_Stars and
	/// BodyBoard_Stars need at least as many entries.
	/// </summary>
	public GameObject[]		ShortBoard_Stars				= null;					// スターたち
	public GameObject[]		LongBoard_Stars					= null;					// スターたち
	public GameObject[]		BodyBoard_Stars					= null;					// スターたち


	// Private Members

	private StageSelectController		mController			= null;					// Easyステージ選択
	/// <summary>
	/// Set when the pressed Event button carries a UI_EventBanner, so the event list can preselect
	/// that banner's event.
	/// </summary>
	private	bool						mFromBanner			= false;				// イベントバナーから開いたか
	/// <summary>
	/// Consumed by Update the first frame no submenu is open: it shows the review dialog and is
	/// cleared at once.
	/// </summary>
	private	bool						mIsReview			= false;					// ステージ選択のレビュー
	/// <summary>
	/// Requested scroll state; SetScroll combines it with the unlock, submenu and enable state each
	/// time it is called.
	/// </summary>
	private	bool						mIsScroll			= false;
	/// <summary>
	/// True from the start of the UnlockStage animation until it finishes, which keeps the stage
	/// list disabled.
	/// </summary>
	private	bool						mIsUnlocking		= false;					// アンロック演出
	/// <summary>
	/// Holds whether the unlock yes/no dialog was booted; OnDialogFinish checks it before the
	/// review flag.
	/// </summary>
	private	bool						mIsUnlockQuestion	= false;					// アンロック確認
	private	bool						mIsReviewQuestion	= false;					// レビュー確認
	/// <summary>
	/// Cleared in LateUpdate, so after one handled press every later press or back action in the
	/// same frame is ignored.
	/// </summary>
	private bool						mIsPressedInFrame	= false;					// フレーム内にボタンが押されたか
	private	Stage						mSelectedStage		= null;					// 選択されているステージ
	/// <summary>
	/// None until BringIn picks Easy; while None, Play stays disabled and no ranking is requested.
	/// </summary>
	private	Stages.Level				mSelectedLevel		= Stages.Level.None;	// 選択されているディフィカルティ
	/// <summary>
	/// Created on first need and reused, moving between the three difficulty parents.
	/// </summary>
	private	Transform					mDifficultyCursor	= null;					// ディフィカルティカーソル
	/// <summary>
	/// At most one request is kept; UpdateRanking cancels the previous one before starting another.
	/// </summary>
	private	ServerAPIs.GetStageRanking	mGetStageRanking	= null;					// ステージランキング取得


	/// <summary>
	///		イベント表示設定
	/// </summary>

	public void SetEvent( bool iIs )
	{
		// Each Set* method here passes one panel or button with the flag to
		// TutorialManager.SetButtons.
		TutorialManager.SetButtons( Event, iIs );
	}


	/// <summary>
	///		イベントバナー表示設定
	/// </summary>

	public void SetEventBanner( bool iIs )
	{
		TutorialManager.SetButtons( EventBanner, iIs );
	}


	/// <summary>
	///		アンロック表示設定
	/// </summary>

	public void SetUnlock( bool iIs )
	{
		TutorialManager.SetButtons( Unlock, iIs );
	}


	/// <summary>
	///		記録表示設定
	/// </summary>

	public void SetRecord( bool iIs )
	{
		TutorialManager.SetButtons( Record, iIs );
	}


	/// <summary>
	///		プレイ表示設定
	/// </summary>

	public void SetPlay( bool iIs )
	{
		TutorialManager.SetButtons( Play, iIs );
	}


	/// <summary>
	///		Easy表示設定
	/// </summary>

	public void SetEazy( bool iIs )
	{
		TutorialManager.SetButtons( Easy, iIs );
	}


	/// <summary>
	///		Normal表示設定
	/// </summary>

	public void SetNormal( bool iIs )
	{
		TutorialManager.SetButtons( Normal, iIs );
	}


	/// <summary>
	///		Hard表示設定
	/// </summary>

	public void SetHard( bool iIs )
	{
		TutorialManager.SetButtons( Hard, iIs );
	}


	/// <summary>
	///		キャラクター設定
	/// </summary>

	public void SetCharacter( bool iIs )
	{
		TutorialManager.SetButtons( Character, iIs );
	}


	/// <summary>
	///		プロフィール設定
	/// </summary>

	public void SetProfile( bool iIs )
	{
		TutorialManager.SetButtons( Profile, iIs );
	}


	/// <summary>
	///		ランキング設定
	/// </summary>

	public void SetRanking( bool iIs )
	{
		TutorialManager.SetButtons( Ranking, iIs );
	}


	/// <summary>
	///		カスタマイズ設定
	/// </summary>

	public void SetCustomize( bool iIs )
	{
		TutorialManager.SetButtons( Customize, iIs );
	}


	/// <summary>
	///		ステージ座標取得
	/// </summary>

	public Vector3 GetStagePosition()
	{
		// The Get*Position methods return world-space positions of their transforms.
		return StageList.transform.position;
	}


	/// <summary>
	///		アンロック座標取得
	/// </summary>

	public Vector3 GetUnlockPosition()
	{
		return Unlock.transform.position;
	}


	/// <summary>
	///		プレイ座標取得
	/// </summary>

	public Vector3 GetPlayPosition()
	{
		return Play.transform.position;
	}


	/// <summary>
	///		Hard座標取得
	/// </summary>

	public Vector3 GetHardPosition()
	{
		return Hard.transform.position;
	}


	/// <summary>
	///		カスタマイズ座標取得
	/// </summary>

	public Vector3 GetCustomizePosition()
	{
		return Customize.transform.position;
	}


	/// <summary>
	///		アンロック演出中か
	/// </summary>

	public bool IsUnlocking()
	{
		return mIsUnlocking;
	}


	/// <summary>
	///		ステージ選択のレビューを行う
	/// </summary>

	public void SetReview( bool iIs )
	{
		mIsReview = iIs;
	}


	/// <summary>
	///		ステージカルーセルとして機能させる設定
	/// </summary>

	public void SetScroll( bool iIs )
	{
		mIsScroll = iIs;
		if( !mIsScroll ) {
			// Turning scrolling off stops any movement already under way.
			StageList.Stop();
		}
		// The list takes input only when no unlock is running, no submenu is open, this menu is
		// enabled and scrolling is requested; because this reads the current state, callers call
		// SetScroll(mIsScroll) again after changing any of these.
		StageList.SetEnabled( !mIsUnlocking && !IsSubMenu() && IsEnable() && mIsScroll );
	}


	/// <summary>
	///		選択状態にするステージの設定
	/// </summary>

	public void SetSelectedStage( Stage iStage, bool iIsDirect = false )
	{
		// The stage's Index is used as the page number.
		StageList.SetCurrentPage( iStage.Index, iIsDirect );
	}


	/// <summary>
	///		ディフィカルティ選択
	/// </summary>

	public bool SelectDifficulty( string iDifficulty )
	{
		// The name is turned into a level by Stages.GetLevel before the real selection.
		return SelectDifficulty( Stages.GetLevel( iDifficulty ) );
	}


	/// <summary>
	///		ディフィカルティ選択
	/// </summary>

	public bool SelectDifficulty( Stages.Level iDifficulty )
	{
		// Reselecting the current level returns false, so callers skip the redraw and no new
		// ranking request is made.
		if( iDifficulty == mSelectedLevel ) {
			return false;
		}

		// 変更
		mSelectedLevel = iDifficulty;

		// 親を設定するトランスフォーム
		Transform	lParent	= null;
		// Any level other than the three, such as None, leaves lParent null.
		switch( mSelectedLevel ) {
		case Stages.Level.Easy		:	lParent = Easy;		break;
		case Stages.Level.Normal	:	lParent = Normal;	break;
		case Stages.Level.Hard		:	lParent = Hard;		break;
		}

		// なければ削除
		if( lParent == null ) {
			// With no difficulty button to mark, the cursor is destroyed.
			ST.Unity.DestroyGameObject( ref mDifficultyCursor );
		}
		else {
			// カーソルがなければ生成
			if( mDifficultyCursor == null ) {
				mDifficultyCursor = ST_UIManager.GetInstance().Create<Transform>( "UI_Production_DifficultyCursor" );
			}

			// カーソルを配置
			mDifficultyCursor.parent			= lParent;
			// Places the cursor at local offset (-1, 3, 1) from the chosen button.
			mDifficultyCursor.localPosition	= (Vector3.left * 1.0F) + (Vector3.up * 3.0F) + (Vector3.forward * 1.0F);
			mDifficultyCursor.localRotation	= Quaternion.identity;
			mDifficultyCursor.localScale		= Vector3.one;
		}

		// ランキング情報更新
		UpdateRanking();

		// True tells the caller the level changed and the screen needs a redraw.
		return true;
	}


	/// <summary>
	///		有効設定
	/// </summary>

	public override void SetEnable( bool iEnable, bool iIsBlind )
	{
		base.SetEnable( iEnable, iIsBlind );
		// SetScroll reads IsEnable, so the list's input is recomputed after the base changes it.
		SetScroll( mIsScroll );
	}


	/// <summary>
	///		初期化
	/// </summary>

	public void SetUp( StageSelectController iController )
	{
		mController	= iController;
		// Enables scrolling now that the controller is in place.
		SetScroll( true );
	}


	/// <summary>
	///		ステータス更新
	/// </summary>

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		EventBanner.UpdateStatus();
		Record.SetValue( ST_Singleton<Game>.GetInstance().IsRecording() );

		GamePlayer	lPlayer		= ST_Singleton<GamePlayer>.GetInstance();

		// With no stage selected yet, the fields are blanked and the method returns early,
		// skipping the character section too.
		if( mSelectedStage == null ) {
			Name.Text			= string.Empty;
			Score.Text			= "---------";
			Description.Text	= string.Empty;
			Coin.Text			= string.Empty;
			Message_Unlock.Text	= string.Empty;
			return;
		}
		else {
			Name.Text			= mSelectedStage.GetName();
			Description.Text	= mSelectedStage.GetDescription();
			if( mSelectedStage.IsUnlocked() ) {
				Unlock.SetActive( false );
				Play.SetActive( true );
				// While the tutorial is booted, the enable state of the Play and Unlock buttons is
				// left alone.
				if( !ST_Singleton<TutorialManager>.GetInstance().IsBoot() ) {
					// Play is allowed only once a difficulty has been chosen.
					PlayButton.SetEnable( mSelectedLevel != Stages.Level.None );
				}
				Difficulty.SetActive( true );
				UnlockInfo.SetActive( false );
			}
			else {
				Unlock.SetActive( true );
				Play.SetActive( false );
				if( !ST_Singleton<TutorialManager>.GetInstance().IsBoot() ) {
					// Unlock is allowed only when coins cover the cost; for example a cost of 500
					// with 499 coins disables it.
					UnlockButton.SetEnable( mSelectedStage.UnlockCoin <= lPlayer.GetCoin() );
				}
				Difficulty.SetActive( false );
				UnlockInfo.SetActive( true );
				// "N0" formats with group separators and no decimals, so 12345 shows as 12,345 in
				// an English culture.
				Coin			.Text	= mSelectedStage.UnlockCoin.ToString( "N0" );
				Message_Unlock	.Text	= ST_GameStrings.GetInstance().GetString( "StageUnlock_Message" );
			}

			string	lHighScore	= "---------";
			// Offline, the local high score for the chosen difficulty is shown; online, only a
			// finished, error-free ranking response is used, so the placeholder stays while the
			// request is pending.
			if( !ST_Singleton<SocialManager>.GetInstance().IsConnected() ) {
				if( mSelectedLevel != Stages.Level.None ) {
					// 非接続時はローカルから
					Stage.Difficulty	lDifficulty		= mSelectedStage.GetDifficulty( mSelectedLevel );
					lHighScore							= lDifficulty.GetHighScore().ToString( "N0" );
				}
			}
			else {
				if( mGetStageRanking != null && mGetStageRanking.IsDone() && !mGetStageRanking.IsError() ) {
					// 返却値から
					ServerTypes.Ranking	lRanking	= mGetStageRanking.Get();
					lHighScore							= lRanking.GetScore().ToString( "N0" );
				}
			}
			Score.Text			= lHighScore;
		}

		Surfer	lCurrentSurfer = lPlayer.GetCurrentSurfer();
		CharacterName.Text = lCurrentSurfer.GetName();
		for( int i = 0; i < this.Characters.Length; i++ ) {
			GameObject	lCharacter = this.Characters[ i ];
			if( lCharacter == null ) continue;
			// Only the entry whose index equals the surfer's ID is shown.
			lCharacter.SetActive( i == lCurrentSurfer.ID );
		}
		for( int i = 0; i < this.ShortBoard_Stars.Length; i++ ) {
			// Star i is lit when i is below the count; a count of 3 lights stars 0, 1 and 2.
			this.ShortBoard_Stars[ i ].SetActive( i < lCurrentSurfer.StarShortBoard );
			this.LongBoard_Stars[ i ].SetActive( i < lCurrentSurfer.StarLongBoard );
			this.BodyBoard_Stars[ i ].SetActive( i < lCurrentSurfer.StarBodyBoard );
		}
	}


	/// <summary>
	///		ボタンが押された
	/// </summary>

	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
	{
		ST_SceneManager	lSceneManager		= ST_Singleton<ST_SceneManager>.GetInstance();

		// Presses are refused during a scene change, termination, while disabled, or after one
		// press this frame.
		if( lSceneManager.IsChangeScene() ) {
			return false;
		}
		if( IsTerminate() ) {
			return false;
		}
		if( !IsEnable() ) {
			return false;
		}
		if( mIsPressedInFrame ) {
			return false;
		}

		if( OnCommonButtonPressed( iButton ) ) {
			mIsPressedInFrame = true;
			return true;
		}

		// インフォメーション
		if( iButton.name == "Information" ) {
			// Toggles the information window against its current visibility.
			InformationWindow.SetActive( !InformationWindow.activeInHierarchy );
			mIsPressedInFrame = true;
			return true;
		}
		// カスタマイズ
		if( iButton.name == "Customize" ) {
			lSceneManager.RequestScene( Scene.CUSTOM );
			mIsPressedInFrame = true;
			return true;
		}
		// イベント
		if( iButton.name == "Event" ) {
			// イベントバナーから開いたか
			mFromBanner = iButton.GetComponent<UI_EventBanner>() != null;
			// The version check runs first; OnCheckVersionFromEventList opens the list only if it
			// passes.
			CheckVersion( OnCheckVersionFromEventList );
			mIsPressedInFrame = true;
			return true;
		}
		// プロフィール
		if( iButton.name == "Profile" ) {
			CheckServerConnected( OnCheckServerConnectedFromProfile );
			mIsPressedInFrame = true;
			return true;
		}
		// ランキング
		if( iButton.name == "Ranking" ) {
			CheckServerConnected( OnCheckServerConnectedFromRanking );
			mIsPressedInFrame = true;
			return true;
		}
		// 記録
		if( iButton.name == "Record" ) {
			Game		lGame		= ST_Singleton<Game>.GetInstance();

			// Toggles recording, then redraws so the Record switch shows the new value.
			lGame.SetRecording( !lGame.IsRecording() );
			UpdateStatus();

			mIsPressedInFrame = true;
			return true;
		}
		// アンロック
		if( iButton.name == "Unlock" ) {
			// Both conditions are checked again at press time; if either fails, the screen is just
			// redrawn.
			if( !mSelectedStage.IsUnlocked() && mSelectedStage.UnlockCoin <= ST_Singleton<GamePlayer>.GetInstance().GetCoin() ) {
				string	lMessage	= ST_GameStrings.GetInstance().GetString( "Stage_Unlock", mSelectedStage.UnlockCoin );
				// The flag records whether the dialog was booted; the unlock itself waits for
				// OnDialogFinish.
				mIsUnlockQuestion	= ST_UIManager.GetInstance().BootCommonDialogYesNo( gameObject, lMessage );
			}
			else {
				UpdateStatus();
			}

			mIsPressedInFrame = true;
			return true;
		}
		// プレイ
		if( iButton.name == "Play" ) {
			if( mSelectedStage.IsUnlocked() ) {
				// イベントリセット
				RALRANOR.EventManager	lEventManager	= ST_Singleton<RALRANOR.EventManager>.GetInstance();
				// Clears any current event, so the run is played as a normal stage.
				lEventManager.SetCurrentEvent( null );

				// 選択情報設定
				Stages	lStages	= Stages.GetInstance();
				// ToString gives the enum member's name, such as "Easy".
				lStages.SetDifficulty(	mSelectedLevel.ToString() );
				lStages.SetCurrentStage( mSelectedStage );

				// ボード選択メニュー
				ST_UIManager.GetInstance().BootMenu( "Menu_BoardSelect", this );
			}
			else {
				UpdateStatus();
			}

			mIsPressedInFrame = true;
			return true;
		}

		// ディフィカルティ
		BRIMEVO_ButtonGroup	lButtonGroup	= iButton as BRIMEVO_ButtonGroup;
		// Difficulty buttons arrive as one group; GetCaller tells which member was pressed.
		if( lButtonGroup != null && lButtonGroup.name == "Difficulty" ) {
			bool				lIsUpdate		= false;
			BRIMEVO_ButtonAction	lButtonCaller	= lButtonGroup.GetCaller();
			// Easy
			if( lButtonCaller.name == "Easy" ) {
				lIsUpdate = SelectDifficulty( Stages.Level.Easy );
			}
			// Normal
			else if( lButtonCaller.name == "Normal" ) {
				lIsUpdate	= SelectDifficulty( Stages.Level.Normal );
			}
			// Hard
			else if( lButtonCaller.name == "Hard" ) {
				lIsUpdate		= SelectDifficulty( Stages.Level.Hard );
				// Only Hard also reports tutorial feedback.
				ST_Singleton<TutorialManager>.GetInstance().Feedback();
			}

			if( lIsUpdate ) {
				UpdateStatus();
			}

			// A group press is consumed even when the caller matches no level.
			mIsPressedInFrame = true;
			return true;
		}

		// ボタン処理
		if( base.OnButtonPressed( iButton ) ) {
			// Presses handled by the base do not set the per-frame flag.
			return true;
		}

		return false;
	}


	/// <summary>
	///		戻ってきた場合
	/// </summary>

	protected override void OnBack()
	{
		// A back action in a frame that already handled a press is ignored; otherwise it returns
		// to the title scene.
		if( mIsPressedInFrame ) {
			return;
		}

		// トップメニューへ
		ST_SceneManager	lSceneManager		= ST_Singleton<ST_SceneManager>.GetInstance();
		lSceneManager.RequestScene( Scene.TITLE );

		mIsPressedInFrame = true;
	}


	/// <summary>
	///		表示
	/// </summary>

	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		// 初期化
		InformationWindow.SetActive( false );
		mIsUnlocking		= false;
		mIsUnlockQuestion	= false;
		mIsReviewQuestion	= false;
		// These flags are reset on every show so a question or press left over from before is not
		// acted on.
		mIsPressedInFrame	= false;

		// スクロールを行う
		SetScroll( true );

		// 初期ディフィカルティ選択
		if( mSelectedLevel == Stages.Level.None ) {
			// Easy is picked only on first show; a level chosen earlier is kept.
			SelectDifficulty( Stages.Level.Easy );
		}

		// メッセージ
		Message.Text	= ST_GameStrings.GetInstance().GetString( "StageSelect_Message" );

		// 情報更新
		ST_UIManager	lUIManager	= ST_UIManager.GetInstance();
		// Clearing before adding keeps the list from growing on each show; one UI_Stage item is
		// made per stage.
		StageList.ClearItems( true );
		// ステージ数分UIを生成
		int	lStageSize	= Stages.GetInstance().GetStages().Length;
		for( int i = 0; i < lStageSize; i++ ) {
			StageList.AddItem( lUIManager.Create<BRIMEVO_ScrollListItem>( "UI_Stage" ) );
		}

		UpdateStatus();
	}


	/// <summary>
	///		初期化
	/// </summary>

	protected override void Awake()
	{
		// 親クラス処理
		base.Awake();

		// 初期化
		mController			= null;
		mFromBanner			= false;
		mIsReview			= false;
		mIsScroll			= false;
		mIsUnlocking		= false;
		mIsUnlockQuestion	= false;
		mIsReviewQuestion	= false;
		mIsPressedInFrame	= false;
		mSelectedStage		= null;
		mSelectedLevel		= Stages.Level.None;
		mDifficultyCursor	= null;
		mGetStageRanking	= null;
	}


	/// <summary>
	///		更新
	/// </summary>

	protected override void Update()
	{
		// 親クラス処理
		base.Update();

		// サブメニューの表示がない場合
		if( !IsSubMenu() ) {
			// ステージ選択レビュー中
			if( mIsReview ) {
				// The review question is asked only when no submenu is open, and only once per
				// SetReview(true).
				string	lMessage	= ST_GameStrings.GetInstance().GetString( "ReviewMessage" );
				mIsReviewQuestion	= ST_UIManager.GetInstance().BootCommonDialogYesNo( gameObject, lMessage );
				mIsReview			= false;
			}

			// ステージが変更された場合
			if( SelectStage( StageList.GetCurrentPage() ) ) {
				// SelectStage returns true only when the page maps to a different stage.
				UpdateStatus();
			}
		}

		// ステージ１選択中のみカルーセル
		if( mController != null ) {
			// The normalizer is one page width plus the gap between pages; for example size 10 and
			// span 2 give 12, so a scroll of 24 is two pages along.
			float	lNormalize	= StageList.SizeSeconds.x + StageList.SpanSeconds.x;
			mController.SetScroll( lNormalize, StageList.GetScroll().x );
		}
	}


	/// <summary>
	///		更新終端
	/// </summary>

	private void LateUpdate()
	{
		// Reopens input for the next frame.
		mIsPressedInFrame = false;
	}


	/// <summary>
	///		バージョンチェック完了コールバック
	/// </summary>

	private void OnCheckVersionFromEventList()
	{
		if( ST_Singleton<SocialManager>.GetInstance().IsVersion() ) {
			Menu_EventList	lEventList	= ST_UIManager.GetInstance().GetMenu<Menu_EventList>( "Menu_EventList", true );
			// Preselects the banner's event only when the list was opened from the banner;
			// otherwise none.
			lEventList.SelectEvent( mFromBanner ? EventBanner.GetEvent() : null );
			GetParent().BootSubMenu( "Menu_EventList", true );
		}
	}


	/// <summary>
	///		サーバー接続コールバック
	/// </summary>

	private void OnCheckServerConnectedFromProfile()
	{
		// Profile and ranking open only if the connection check left the social manager connected.
		if( ST_Singleton<SocialManager>.GetInstance().IsConnected() ) {
			GetParent().BootSubMenu( "Menu_Profile", true );
		}
	}


	/// <summary>
	///		サーバー接続コールバック
	/// </summary>

	private void OnCheckServerConnectedFromRanking()
	{
		if( ST_Singleton<SocialManager>.GetInstance().IsConnected() ) {
			Menu_Ranking	lRanking	= ST_UIManager.GetInstance().GetMenu<Menu_Ranking>( "Menu_Ranking", true );
			// The ranking menu is given the current stage and difficulty before it is booted.
			lRanking.SetStage( mSelectedStage, mSelectedLevel );
			GetParent().BootSubMenu( lRanking.name, true );
		}
	}


	/// <summary>
	///		ダイアログ終了
	/// </summary>

	protected override bool OnDialogFinish( BRIMEVO_Dialog iDialog )
	{
		// The base handles its own dialogs first; only the common dialog is matched here, unlock
		// before review.
		if( base.OnDialogFinish( iDialog ) ) return true;
		string	lDialogName	= ST_Settings.GetInstance().UIName_CommonDialog;
		// 共通ダイアログ
		if( iDialog.name == lDialogName ) {
			// アンロック確認
			if( mIsUnlockQuestion ) {
				if( iDialog.GetResult() == Button.YES ) {
					// The unlock runs only on YES; the question flag is cleared either way.
					StartCoroutine( UnlockStage( mSelectedStage ) );
					ST_Singleton<TutorialManager>.GetInstance().Feedback();
				}
				mIsUnlockQuestion = false;
				return true;
			}
			// レビュー確認
			if( mIsReviewQuestion ) {
				if( iDialog.GetResult() == Button.YES ) {
					ST_Singleton<Native>.GetInstance().OpenReview();
				}
				// The review question is marked as asked and saved whatever the answer.
				ST_Singleton<Game>.GetInstance().SetReviewQuestion( true );
				ST_Singleton<ST_GameData>.GetInstance().Save();
				mIsReviewQuestion = false;
				return true;
			}
		}
		return false;
	}


	/// <summary>
	///		ステージ選択
	/// </summary>

	private bool SelectStage( int iIndex )
	{
		// The current page index maps directly onto the Stages array; the stage is compared by
		// reference.
		Stage	lStage	= ST_Singleton<Stages>.GetInstance().GetStages()[ iIndex ];
		if( lStage == mSelectedStage ) {
			return false;
		}
		mSelectedStage = lStage;

		// ランキング取得
		UpdateRanking();
		return true;
	}


	/// <summary>
	///		ランキング更新
	/// </summary>

	private void UpdateRanking()
	{
		// A request needs both a stage and a level; any earlier request is cancelled first.
		if( mSelectedStage != null && mSelectedLevel != Stages.Level.None ) {
			if( mGetStageRanking != null ) {
				mGetStageRanking.Cancel();
				mGetStageRanking	= null;
			}
			mGetStageRanking	= ServerAPIs.GetStageRanking.Create( mSelectedStage.ID, mSelectedLevel, OnGetStageRanking );
			ST_Singleton<ServerManager>.GetInstance().Request( mGetStageRanking );
		}
	}


	/// <summary>
	///		ステージランキング取得後
	/// </summary>

	private void OnGetStageRanking( ServerAPI iAPI )
	{
		// Runs on every completion, error or not; UpdateStatus itself checks IsError before using
		// the result.
		UpdateStatus();
	}


	/// <summary>
	///		ステージのアンロック
	/// </summary>

	IEnumerator UnlockStage( Stage iStage )
	{
		// The stage is unlocked, paid for and saved before any animation, then redrawn so the play
		// panel replaces the unlock panel.
		iStage.SetUnlocked( true );
		ST_Singleton<GamePlayer>.GetInstance().AddCoin( -iStage.UnlockCoin );

		ST_Singleton<ST_GameData>.GetInstance().Save();
		UpdateStatus();

		SetEnable( false, false );
		// Disabling plus the unlocking flag make SetScroll turn the list's input off.
		mIsUnlocking	= true;
		SetScroll( mIsScroll );

		// ステージを表示する
		int	lIndex	= 0;
		// Finds the stage's position by ID; if no ID matches, lIndex ends equal to the stage
		// count.
		foreach( Stage lStage in Stages.GetInstance().GetStages() ) {
			if( iStage.GetID() == lStage.GetID() ) {
				break;
			}
			lIndex++;
		}
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.STAGE_UNLOCK );
		// Waits for the controller's unlock animation at that index.
		yield return mController.UnlockStage( lIndex );

		// アンロック演出待機
		Transform	lUnlock = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>( "UI_Production_Unlock", UnlockLocator );
		// A destroyed Unity object compares equal to null, so this waits until the effect removes
		// itself.
		while( lUnlock != null ) {
			yield return null;
		}

		// Input and scrolling are restored only after both animations end.
		SetEnable( true, true );
		mIsUnlocking	= false;
		SetScroll( mIsScroll );
	}
}
