using UnityEngine;
using Xunit;

/// <summary>
/// G16, Play Games: with no Java side nobody signs in, so ST_GameServices answers no to the
/// title's and the ranking's calls and reports nothing, while Achievements still runs its rules on
/// GamePlayer's records.
/// </summary>
public class GameServicesTests
{
	[Fact]
	public void NobodySignsInAndTheAchievementRulesRunOnThePlayersRecords()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		ST_GameServices aServices = ST_GameServices.GetInstance();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		int aSignIns = 0;
		ST.Event<bool> aOnSignIn = (bool iSucceeded) => { aSignIns++; };
		ST_GameServices.SignInEvent += aOnSignIn;

		// Menu_Title's Game button: signed out, so it asks to sign in.
		Assert.False(aServices.IsLogin());
		Assert.False(aServices.Login());
		// Signing out while signed out.
		Assert.False(aServices.Logout());
		// SurfingManager reports a run to its stage's leaderboard.
		Assert.False(aServices.ReportScore(Stages.GetInstance().GetCurrentStageDifficulty().GetLeaderboardID(), 52000));
		aPlayer.AddAccumulatedCoin(25000);
		aPlayer.SetHighScore(52000);
		aPlayer.SetLongDistance(400f);
		aPlayer.SetGreatestHeight(12f);
		Achievements.GetInstance().CheckAchievements();
		FrameLoop.RunFrames(10);

		ST_GameServices.SignInEvent -= aOnSignIn;
		Assert.Equal(0, aSignIns);
		Assert.Null(aServices.GetMyself());
		Assert.Null(aServices.GetFriends());
	}
}
