/*
 * Periodically turns player statistics into achievement progress percentages and reports them to
 * the game services. Initialize loads the achievement list from XML. Update then accumulates frame
 * time and calls CheckAchievements about every thirty seconds. CheckAchievements takes one
 * snapshot of counters from GamePlayer plus unlock state from Stages and AirTricks, maps each
 * achievement type to a value from 0 to 100, and reports one value per achievement.
 */
using UnityEngine;

public class Achievements : ST_Singleton<Achievements>
{
	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ì•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private const float CHECK_SECONDS = 30.0f;


	///////////////////////////////////////////////////////////////////////
	// p•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private AchievementsXML mXML;
	/// <summary>
	/// Time accumulated since the last check; reset to zero after each check.
	/// </summary>
	private float mSeconds;


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	/// <summary>
	/// À‚ğæ“¾.
	/// </summary>
	public Achievement[] GetAchievements()
	{
		// An empty array rather than null when the XML is not loaded, so callers' foreach loops
		// run zero times instead of throwing.
		return mXML != null ? mXML.List : new Achievement[]{};
	}

	/// <summary>
	/// À‚ğæ“¾.
	/// </summary>
	public Achievement GetAchievement( int iIndex )
	{
		// Out-of-range indexes, including any index while the list is empty, return null.
		return ( 0 <= iIndex && iIndex < GetAchievements().Length ) ? GetAchievements()[ iIndex ] : null;
	}

	/// <summary>
	/// À‚ğƒ`ƒFƒbƒN.
	/// </summary>
	public void CheckAchievements()
	{
		ST_GameServices iGameServices = ST_GameServices.GetInstance();
		// Without a game services instance nothing is computed or reported.
		if ( iGameServices == null ) return;

		GamePlayer iGamePlayer = ST_Singleton<GamePlayer>.GetInstance();
		Stages iStages = ST_Singleton<Stages>.GetInstance();
		AirTricks iAirTricks = ST_Singleton<AirTricks>.GetInstance();

		int iAccumulatedCoin = iGamePlayer.GetAccumulatedCoin();
		float iLongDistance = iGamePlayer.GetLongDistance();
		int iHighScore = iGamePlayer.GetHighScore();
		float iGreatestHeight = iGamePlayer.GetGreatestHeight();
		int iEarnCoinsInOnePlay = iGamePlayer.GetEarnCoinsInOnePlay();
		int iParticipateEvent = iGamePlayer.GetParticipateEvent();

		foreach ( Achievement iAchievement in GetAchievements() )
		{
			// Types not handled by the switch keep 0 and still report 0 percent.
			float iPorgress = 0.0f;
			switch ( iAchievement.Type )
			{
				case AchievementType.TOTAL_COINS:
					// Ratio against the achievement's target as a percentage capped at 100: 250
					// coins against a Parameter of 1000 gives 25, and 1500 coins gives 100.
					iPorgress = Mathf.Clamp( iAccumulatedCoin / ( float )iAchievement.Parameter * 100.0f, 0, 100.0f );
					break;
				case AchievementType.GREATEST_RIDE_DISTANCE_IN_ONE_PLAY:
					iPorgress = Mathf.Clamp( iLongDistance / iAchievement.Parameter * 100.0f, 0.0f, 100.0f );
					break;
				case AchievementType.UNLOCK_STAGE:
				{
					// For this type Parameter is a stage ID rather than a target amount.
					Stage iStage = iStages.GetStage( iAchievement.Parameter );
					if ( iStage == null ) {
				 		ST.Debug.LogWarning( "Not found stage id = " + iAchievement.Parameter );
						// A missing stage skips the report for this achievement entirely, and the
						// loop moves on.
						continue;
					}
					if( iStage.IsUnlocked() ) iPorgress = 100.0f;
				}
				break;
				case AchievementType.HIGH_SCORE:
					iPorgress = Mathf.Clamp( iHighScore / ( float )iAchievement.Parameter * 100.0f, 0, 100.0f );
					break;
				case AchievementType.TRICK_MASTERING_RATE:
				{
					int iUnlockedCount = 0;
					AirTrick[] iAirTricks_ = iAirTricks.GetAirTricks();
					for( int i = 0; i < iAirTricks_.Length; ++i ) {
						if( iAirTricks_[ i ].IsUnlocked() ) iUnlockedCount++;
					}
					// Share of all air tricks that are unlocked: 3 of 12 gives 25. IsUnlocked also
					// honours the debug unlock-all flag, which drives this to 100.
					iPorgress = Mathf.Clamp( iUnlockedCount / ( float )iAirTricks_.Length * 100.0f, 0, 100.0f );
				}
				break;
				case AchievementType.GREATEST_JUMP:
					iPorgress = Mathf.Clamp( iGreatestHeight / iAchievement.Parameter * 100.0f, 0.0f, 100.0f );
					break;
				case AchievementType.EARN_COINS_IN_ONE_PLAY:
					iPorgress = Mathf.Clamp( iEarnCoinsInOnePlay / ( float )iAchievement.Parameter * 100.0f, 0.0f, 100.0f );
					break;
				case AchievementType.PARTICIPATE_EVENT:
					iPorgress = Mathf.Clamp( iParticipateEvent / ( float )iAchievement.Parameter * 100.0f, 0, 100.0f );
					break;
			}
			

			iGameServices.ReportProgress( iAchievement.GetReportID() , iPorgress);
		}
	}


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<AchievementsXML>( "XML/Achievements.st" );
		mSeconds = 0.0f;
	}

	private void Update()
	{
		// The frame that triggers the check does not add its delta, so checks run slightly more
		// than 30 seconds apart. The first check comes about 30 seconds after initialization.
		if ( CHECK_SECONDS <= mSeconds ) {
			CheckAchievements();
			mSeconds = 0.0f;
		} else {
			mSeconds += Time.deltaTime;
		}
	}
}
