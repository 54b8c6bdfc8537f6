/*
 * Shows the achievement rewards for the current event. Each time it is brought in, it requests the
 * achievement list from the server and rebuilds the scroll list of rank entries, again when the
 * reply arrives, keeping one achievement selected. The selection, which starts as the first entry,
 * drives the ranking point text, the rank panel and the reward panel through UpdateStatus. If the
 * request is still running when booting ends, a connecting dialog opens, and button presses are
 * limited to one per frame.
 */
using UnityEngine;
using ST;
using RALRANOR;

public class Menu_Reward : Menu_HomeChild
{
    public BRIMEVO_ScrollList  RewardList      = null;
    public UI_RewardRank    RankUI          = null;
    public BRIMEVO_String      RankingPoint    = null;
    public UI_Reward        RewardUI        = null;

    /// <summary>
    /// Created once in Awake and reused for every showing; Terminate cancels it.
    /// </summary>
    ServerAPIs.GetAchievements      mGetAchievements    = null;

    ServerTypes.Achievement         mSelectedReward     = null;

    bool                            mIsPressedInFrame   = false;

    public override void SetEnable( bool iEnable, bool iIsBlind )
    {
        base.SetEnable( iEnable, iIsBlind );
        RewardList.SetEnabled( iEnable );
    }

    public override void Terminate()
    {
        mGetAchievements.Cancel();
        base.Terminate();
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

		if ( RewardList.GetItemCount() > 0 )
		{
			UI_RewardRank aRank;

			foreach ( BRIMEVO_ScrollListItem iItem in RewardList.GetItems() )
			{
				aRank = iItem.GetComponent<UI_RewardRank>();
				aRank.UpdateStatus( mSelectedReward );
			}
		}
        // Ranking points use the N0 format with group separators, so 12345 shows as 12,345 in an
        // English culture. The text is empty when nothing is selected.
        if ( mSelectedReward != null )  { RankingPoint.SetString( mSelectedReward.GetRankingPoint().ToString( "N0" ) ); }
        else                            { RankingPoint.SetString( string.Empty ); }

        RankUI.UpdateStatus( mSelectedReward );
        RewardUI.UpdateStatus( mSelectedReward );
    }

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		ST_SceneManager aSceneManager = ST_SceneManager.GetInstance();
		if ( aSceneManager.IsChangeScene() )									{ return false; }

		if ( IsTerminate() )												{ return false; }
		if ( !IsEnable() )													{ return false; }
		if ( mIsPressedInFrame )												{ return false; }
		if ( OnCommonButtonPressed( iButton ) )
		{
			mIsPressedInFrame = true;
			return true;
		}

		// Tapping a rank entry selects its achievement. The screen refreshes only when the
		// selection actually changes, but the press is consumed either way.
		UI_RewardRank aReward = iButton as UI_RewardRank;
		if ( aReward != null )
		{
            if ( SelectReward( aReward.GetParameter<ServerTypes.Achievement>() ) )
            {
                UpdateStatus();
            }
			mIsPressedInFrame = true;
			return true;
		}

		return base.OnButtonPressed( iButton );
	}


	protected override void OnBack()
    {
		Dialog_Connecting aDialog = ST_UIManager.GetInstance().GetMenu<Dialog_Connecting>( "Dialog_Connecting", false );
		// Back is ignored while the connecting dialog is still open; otherwise it switches the
		// parent to the event menu.
		if ( aDialog != null && !aDialog.IsTerminate() )                                { return; }

        GetParent().BootSubMenu( "Menu_Event", true );
        mIsPressedInFrame = true;
	}

    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn( iResumeObject );
        mIsPressedInFrame = false;

        ServerTypes.Event aEvent = ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent();
        // The list is rebuilt right after the request is sent. If no reply has arrived yet the
        // list is empty and nothing is selected, and OnGetAchievements rebuilds it when the reply
        // comes.
        mGetAchievements.Initialize( aEvent.GetID(), OnGetAchievements );
        ST_Singleton<ServerManager>.GetInstance().Request( mGetAchievements );

		UpdateRewardList();
		UpdateStatus();
    }

    protected override void OnBootFinish()
    {
        base.OnBootFinish();
        // The connecting dialog opens only when the request has not finished by the time booting
        // ends.
        if ( mGetAchievements.IsRunning() )
        {
            ST_UIManager aUIManager = ST_UIManager.GetInstance();
            Dialog_Connecting aDialog = aUIManager.GetMenu<Dialog_Connecting>( "Dialog_Connecting", true );
            aDialog.SetUp( mGetAchievements );
            aUIManager.BootMenu( aDialog.name );
        }
    }

    protected override void Awake()
    {
        base.Awake();

        mGetAchievements    = new ServerAPIs.GetAchievements();

        mIsPressedInFrame   = false;
        mSelectedReward     = null;
    }

    private void LateUpdate()
    {
        mIsPressedInFrame = false;
    }

    /// <summary>
    /// Returns false when the same achievement is passed again, including null while nothing is
    /// selected, so callers can skip a refresh.
    /// </summary>
    private bool SelectReward( ServerTypes.Achievement iReward )
    {
        if ( iReward == mSelectedReward )       { return false; }

        mSelectedReward = iReward;

        RankUI.SetParameter<ServerTypes.Achievement>( mSelectedReward );

        return true;
    }

	/// <summary>
	/// Clears the list. When the request succeeded, it adds one rank entry per achievement in the
	/// returned order and selects the first; on error or while the request is pending, it selects
	/// null.
	/// </summary>
	private void UpdateRewardList()
	{
		RewardList.ClearItems( true );

		ServerTypes.Achievement aFirstReward = null;
		if ( mGetAchievements.IsDone() && !mGetAchievements.IsError() )
		{
			ST_UIManager aUIManager = ST_UIManager.GetInstance();
			foreach ( ServerTypes.Achievement aAchievement in mGetAchievements.Get() )
			{
				UI_RewardRank aReward = aUIManager.Create<UI_RewardRank>( "UI_RewardRank" );
				RewardList.AddItem( aReward.GetComponent<BRIMEVO_ScrollListItem>() );
				aReward.SetUp( aAchievement );

				if ( aFirstReward == null )
				{
					aFirstReward = aAchievement;
				}
			}
		}

		SelectReward( aFirstReward );
	}

    /// <summary>
    /// Callbacks from any other API object are ignored.
    /// </summary>
    private void OnGetAchievements( ServerAPI iAPI )
    {
        if ( iAPI != mGetAchievements )                         { return; }

		UpdateRewardList();
		UpdateStatus();
    }
}
