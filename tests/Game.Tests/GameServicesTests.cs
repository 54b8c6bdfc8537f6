using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G16, Play Games: signed out, Menu_Title's Game button asks ST_GameServices to sign in;
/// Achievements turns GamePlayer's records into each achievement's progress.
/// ST_GameServices_Android has no Java side to sign in or report to (ST_GameServices_Android.cs:176),
/// so the test puts a Play Games of its own in its place.
/// </summary>
public class GameServicesTests
{
	//! @brief A signed-out Play Games that counts the sign-ins asked of it and keeps the progress reported to it.
	private class ReportedProgress : Dictionary<string, double>, ST.IGameServices
	{
		public int mLoginCount;
		public bool IsLogin() { return false; }
		public ST.GameServices.IUser GetMyself() { return null; }
		public ST.GameServices.Friends GetFriends() { return null; }
		public bool Login() { mLoginCount++; return false; }
		public bool Logout() { return false; }
		public bool LoadFriends() { return false; }
		public bool InviteFriends(List<string> iFriendIDs) { return false; }
		public bool ShowLeaderboard(string iLeaderboardID) { return false; }
		public bool ShowAchievements() { return false; }
		public bool ReportScore(string iLeaderboardID, long iScore) { return false; }
		public bool ReportProgress(string iAchievementID, double iProgress) { this[iAchievementID] = iProgress; return true; }
	}

	[Fact]
	public void TheTitleAsksToSignInAndTheAchievementRulesTurnTheRecordsIntoProgress()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		GameBoot.EndSceneChange();
		ST_GameServices aServices = ST_GameServices.GetInstance();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		ReportedProgress aReported = new ReportedProgress();
		typeof(ST_GameServices).GetField("mGameServices", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aServices, aReported);

		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(GameBoot.Menu<Menu_Title>(), "Game"));
		Assert.Equal(1, aReported.mLoginCount);

		aPlayer.AddAccumulatedCoin(25000);
		aPlayer.SetHighScore(52000);
		aPlayer.SetLongDistance(400f);
		aPlayer.SetGreatestHeight(12f);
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
