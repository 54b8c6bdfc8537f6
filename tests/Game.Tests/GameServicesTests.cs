using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G16, Play Games: with no Java side nobody signs in, so ST_GameServices answers no to the
/// title's and the ranking's calls; Achievements turns GamePlayer's records into each
/// achievement's progress. ST_GameServices_Android reports nothing while its Java class is not
/// found (ST_GameServices_Android.cs:176), so the progress is read from a signed-in Play Games the
/// test puts in its place.
/// </summary>
public class GameServicesTests
{
	//! @brief A signed-in Play Games that keeps the progress reported to it.
	private class ReportedProgress : Dictionary<string, double>, ST.IGameServices
	{
		public bool IsLogin() { return true; }
		public ST.GameServices.IUser GetMyself() { return null; }
		public ST.GameServices.Friends GetFriends() { return null; }
		public bool Login() { return false; }
		public bool Logout() { return false; }
		public bool LoadFriends() { return false; }
		public bool InviteFriends(List<string> iFriendIDs) { return false; }
		public bool ShowLeaderboard(string iLeaderboardID) { return false; }
		public bool ShowAchievements() { return false; }
		public bool ReportScore(string iLeaderboardID, long iScore) { return false; }
		public bool ReportProgress(string iAchievementID, double iProgress) { this[iAchievementID] = iProgress; return true; }
	}

	[Fact]
	public void NobodySignsInAndTheAchievementRulesTurnTheRecordsIntoProgress()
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
		FrameLoop.RunFrames(10);
		ST_GameServices.SignInEvent -= aOnSignIn;
		Assert.Equal(0, aSignIns);
		Assert.Null(aServices.GetMyself());
		Assert.Null(aServices.GetFriends());

		aPlayer.AddAccumulatedCoin(25000);
		aPlayer.SetHighScore(52000);
		aPlayer.SetLongDistance(400f);
		aPlayer.SetGreatestHeight(12f);
		ReportedProgress aReported = new ReportedProgress();
		typeof(ST_GameServices).GetField("mGameServices", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aServices, aReported);
		Achievements.GetInstance().CheckAchievements();

		Assert.Equal(Achievements.GetInstance().GetAchievements().Length, aReported.Count);
		Assert.Equal(100.0, aReported["achievement_totalcoins_01"]);
		Assert.Equal(25.0, aReported["achievement_totalcoins_02"]);
		Assert.Equal(40.0, aReported["achievement_ridedistance_01"], 3);
		Assert.Equal(100.0, aReported["achievement_highscore_01"]);
		Assert.Equal(40.0, aReported["achievement_greatestjump_01"], 3);
		Assert.Equal(0.0, aReported["achievement_unlockstage_03"]);
	}
}
