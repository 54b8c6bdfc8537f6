/*
 * Shows the invite rewards and the player's invite count, starts a friend invite through Facebook
 * or a game-services friend picker, and unlocks reward items once enough people have been invited.
 * BringIn subscribes to the static sign-in event, resets both flags, gives reward i to UI slot i
 * and refreshes the text; Terminate removes the subscription. A handled press sets
 * mIsPressedInFrame, and LateUpdate clears it, so at most one button acts per frame. If a login is
 * needed first, mIsInviteGameServices or the Facebook login callback finishes the invite
 * afterwards. Rewards are checked after boot and whenever a dialog finishes.
 */
using ServerTypes;

public class Menu_Invite : Menu_Base
{
	public SpriteText Message;
	/// <summary>
	/// Slot i receives reward i in BringIn. Slots past the reward count keep whatever parameter
	/// they already had.
	/// </summary>
	public UI_Invite[] InviteUIs = null;
	public SpriteText CountLabel;
	public BRIMEVO_String Count;
	public SpriteText CountTotal;
	public UnityEngine.GameObject Facebook = null;
	public OutlineText FacebookLabel = null;
	public UnityEngine.GameObject GameServices = null;
	public OutlineText GameServiceLabel = null;
	public UnityEngine.GameObject Google = null;
	public UnityEngine.GameObject GameCenter = null;
	public UnityEngine.GameObject GameCenter_iOS7 = null;

	/// <summary>
	/// Blocks further presses until LateUpdate clears it.
	/// </summary>
	bool	mIsPressedInFrame = false;
	/// <summary>
	/// Set only when the invite button starts a game-services login, so that a later sign-in
	/// success opens the picker.
	/// </summary>
	bool	mIsInviteGameServices = false;

	// ------------------------------------------------------
	public Menu_Invite()
	{
	}

	public override void Terminate()
	{
		// イベントを解除
		ST_GameServices.SignInEvent -= OnGameServicesSignIn;

		base.Terminate();
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// 最大招待人数
		int max_count = 0;

		// max_count becomes the largest threshold among the slots. Rewards at 1, 3 and 5 give 5,
		// and a slot without a reward counts as 0.
		foreach( UI_Invite ui in  InviteUIs )
		{
			ui.UpdateStatus();

			InviteReward reward = ui.GetParameter<InviteReward>();
			int count = (reward != null ) ? reward.InviteCount : 0;
			if( count > max_count )
			{
				max_count = count;
			}
		}

		ST_GameStrings game_strings = ST_Singleton<ST_GameStrings>.GetInstance();
		Message.Text = game_strings.GetString( "Invite_Message" );
		CountLabel.Text = game_strings.GetString( "Invite_CountLabel" );
		CountTotal.Text = game_strings.GetString( "Invite_CountTotal", max_count );

		GameServiceLabel.Text = game_strings.GetString( "Invite_InviteLabel" );

		int invited_count = 0;
		// The count falls back to 0 when there is no own user.
		User my_user = ST_Singleton<SocialManager>.GetInstance().GetMyself();
		if( my_user != null )
		{
			invited_count = my_user.GetInvited();
		}
		Count.SetString( invited_count.ToString() );

		// Every refresh shows the Facebook button and hides the game-services one.
		Facebook.SetActive( true );
		FacebookLabel.Text = game_strings.GetString( "Invite_InviteLabel" );
		GameServices.SetActive( false );
	}

	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
	{
		ST_SceneManager scene_manager = ST_Singleton<ST_SceneManager>.GetInstance();
		// Presses are ignored during a scene change, after termination, while disabled, or once a
		// press has already been handled this frame.
		if( scene_manager.IsChangeScene() )
		{
			return false;
		}

		if( IsTerminate() )
		{
			return false;
		}

		if( IsEnable() == false )
		{
			return false;
		}

		if( mIsPressedInFrame )
		{
			return false;
		}

		if( iButton.name == "GameServices" )
		{
			ST_GameServices game_services = ST_Singleton<ST_GameServices>.GetInstance();
			if( game_services.IsLogin() )
			{
				// ログイン済
				InviteGameServices();
			}
			else
			{
				// ログインしていないので、ログインして招待
				mIsInviteGameServices = true;
				game_services.Login();
			}		
		
			// This covers both paths, the immediate invite and the login that is only started.
			mIsPressedInFrame = true;
		
			return true;
		}
		else if( iButton.name == "Facebook" )
		{
			FacebookManager facebook_manager = ST_Singleton<FacebookManager>.GetInstance();
			if( facebook_manager.IsLoggedIn() )
			{
				// ログイン済
				InviteFacebook();
			}
			else
			{
				// ログインして招待
				ST_Singleton<SocialManager>.GetInstance().Request( SocialAPIs.FacebookLogin.Create( OnFacebookLogin ) );
			}

			mIsPressedInFrame = true;

			return true;
		}
		else
		{
			// Buttons other than the two invite buttons are left to the base menu.
			return base.OnButtonPressed( iButton );
		}
	}

	protected override void OnBack()
	{
		base.OnBack();
		
		// Back counts as this frame's press, so no other button acts in the same frame.
		mIsPressedInFrame = true;
	}

	protected override void OnBootFinish()
	{
		base.OnBootFinish();

		// 報酬を確認

		CheckInviteRewards();
	}
	
	protected override void BringIn( UnityEngine.GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );
		
		// イベントを登録
		ST_GameServices.SignInEvent += OnGameServicesSignIn;
		
		mIsPressedInFrame = false;
		mIsInviteGameServices = false;
		
		// 報酬をセット

		InviteReward[] rewards = ST_Singleton<InviteRewards>.GetInstance().GetInviteRewards();
		
		// Rewards beyond the number of slots are not shown, but CheckInviteRewards still grants
		// them.
		for( int i = 0; i < InviteUIs.Length; ++i )
		{
			if( i < rewards.Length )
			{
				InviteUIs[i].SetParameter<InviteReward>( rewards[i] );
			}
		}
		
		// Refreshes only after the parameters are set, because UpdateStatus reads each slot's
		// reward.
		UpdateStatus();
	}

	protected override void Awake()
	{
		base.Awake();
		
		mIsPressedInFrame = false;
		mIsInviteGameServices = false;
	}
	
	private new void LateUpdate()
	{
		mIsPressedInFrame = false;
	}

	protected override bool OnDialogFinish( BRIMEVO_Dialog iDialog )
	{
		// When the base consumes the dialog, nothing more happens. Otherwise rewards are checked
		// again, so closing one reward message can grant the next earned reward.
		if( base.OnDialogFinish( iDialog ) == true )
		{
			return true;
		}

		// 報酬を確認

		CheckInviteRewards();

		return false;
	}
	
	// ------------------------------------------------------

	void OnGameServicesSignIn( bool iSucceeded )
	{
		// The flag is cleared on success and on failure, so a later unrelated sign-in does not
		// open the picker.
		if( iSucceeded == true && mIsInviteGameServices == true )
		{
			InviteGameServices();
		}

		mIsInviteGameServices = false;
	}
	
	void OnFacebookLogin( SocialAPI iAPI )
	{
		FacebookManager facebook_manager = ST_Singleton<FacebookManager>.GetInstance();
		// Login state is read from the manager, not from iAPI.
		if( facebook_manager.IsLoggedIn() == true )
		{
			InviteFacebook();
		}
	}
	
	void InviteGameServices()
	{
		// ゲームサービスの友達選択画面を表示
		ST_UIManager ui_manager = ST_Singleton<ST_UIManager>.GetInstance();
		Menu_FriendPicker menu_picker = ui_manager.GetMenu<Menu_FriendPicker>( "Menu_FriendPicker" );
		menu_picker.SetUp( Platform.google );
		ui_manager.BootMenu( menu_picker.name, this );
	}
	
	void InviteFacebook()
	{
		// Facebook招待
		SocialAPIs.InviteOnFacebook api = SocialAPIs.InviteOnFacebook.Create();
		ST_Singleton<SocialManager>.GetInstance().Request( api );
		
		Dialog_Connecting dialog = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Dialog_Connecting>( "Dialog_Connecting" );
		dialog.SetUp( api );
		ST_Singleton<ST_UIManager>.GetInstance().BootMenu( dialog.name, this );
	}

	/// <summary>
	/// Walks the rewards in array order. The first reward whose threshold is met and which still
	/// has a locked board, wear or necklace gets all its items unlocked, followed by a save and its
	/// message; then the walk stops. Returns true when something was unlocked. With 3 invites and
	/// rewards at 1 (already unlocked), 3 and 5, the 3 reward is granted and the 5 reward is
	/// skipped.
	/// </summary>
	bool CheckInviteRewards()
	{
		// 現在の招待された数
		int invited_count = 0;
		User user = ST_Singleton<SocialManager>.GetInstance().GetMyself();
		if( user != null )
		{
			invited_count = user.GetInvited();
		}

		// 報酬を確認
		bool check_reward = false;
		InviteReward[] rewards = ST_Singleton<InviteRewards>.GetInstance().GetInviteRewards();

		foreach( InviteReward reward in rewards )
		{
			// The count is inclusive: a threshold of 3 is met at exactly 3 invites.
			if( reward.InviteCount <= invited_count )
			{
				// 招待が足りているので報酬を付与
				
				// ボード
				Board board = ST_Singleton<Boards>.GetInstance().GetBoard( reward.BoardID );
				if( board != null && board.IsUnlocked() == false )
				{
					board.SetUnlocked( true );
					check_reward = true;
				}
				
				// ウェア
				Wear wear = ST_Singleton<Wears>.GetInstance().GetWear( reward.WearID );
				if( wear != null && wear.IsUnlocked() == false )
				{
					wear.SetUnlocked( true );
					check_reward = true;
				}

				// ネックレス
				Necklace necklace = ST_Singleton<Necklaces>.GetInstance().GetNecklace( reward.NecklaceID );
				if( necklace != null && necklace.IsUnlocked() == false )
				{
					necklace.SetUnlocked( true );
					check_reward = true;
				}
				
				// Stopping here keeps it to one message per check; any remaining earned rewards
				// follow on later checks.
				if( check_reward == true )
				{
					// 報酬を得たので終了
					ST_Singleton<ST_GameData>.GetInstance().Save();
				
					RequestDialogOK( reward.GetCompleteMessage() );
					break;
				}
			}
		}

		return check_reward;
	}
}
