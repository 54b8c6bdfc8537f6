/*
 * Draws one row of a rank-reward table from the achievement stored by SetUp. The row shows either
 * a single rank, with a crown prefab for ranks 3 and below, or a start-to-end range. The optional
 * background switch is on when this row's reward is the selected one.
 */
using UnityEngine;

public class UI_RewardRank : BRIMEVO_ButtonGroup
{
	public BRIMEVO_Switch Background;
	public Transform CrownLocator;
	public BRIMEVO_String Rank;
	public BRIMEVO_String Bar;
	public BRIMEVO_String RankStart;
	public BRIMEVO_String RankEnd;


	public void SetUp( ServerTypes.Achievement iReward )
	{
		base.SetUp();
		this.SetParameter( iReward );
	}

	public void UpdateStatus( ServerTypes.Achievement iSelected )
	{
		// Crowns are destroyed on every call so a new one is never stacked on an old one.
		ST.Unity.DestroyChildren( CrownLocator );

		ServerTypes.Achievement reward = this.GetParameter< ServerTypes.Achievement >();
		if( reward == null )
		{
			if( Background != null )
			{
				Background.SetValue( false );
			}

			this.Rank.SetString( string.Empty );
			RankStart.SetString( string.Empty );
			RankEnd.SetString( string.Empty );
			return;
		}

		if( Background != null )
		{
			Background.SetValue( reward == iSelected );
		}

		int startRank = reward.GetStartRank();
		int endRank   = reward.GetEndRank  ();

		if( startRank == endRank )
		{
			this.Rank.SetString( startRank.ToString() );
			this.Bar.SetString( string.Empty );
			RankStart.SetString( string.Empty );
			RankEnd.SetString( string.Empty );

			if( startRank <= 3 )
			{
				ST_UIManager uiManager = ST_Singleton< ST_UIManager >.GetInstance();
				// Three-digit padding, so rank 2 loads "CrownIcons/Crown_002".
				uiManager.Create< Transform >( string.Format( "CrownIcons/Crown_{0:000}", startRank ), CrownLocator );
			}
		}
		else
		{
			// An end rank of 999999999 or more prints as empty, so the row shows only the start
			// rank and the dash.
			string endRankString = endRank < 999999999 ? endRank.ToString() : string.Empty;
			this.Rank.SetString( string.Empty );
			this.Bar.SetString( "-" );
			RankStart.SetString( startRank.ToString() );
			RankEnd.SetString( endRankString );
		}
	}
}
