using UnityEngine;
using Xunit;

/// <summary>
/// G24, Native: with no Java side its activity is not found, and the banner, tracking, review and
/// full-screen ad calls reach the JNI stand-in without error; a full-screen ad holds the banner
/// down until the Java side reports it closed.
/// </summary>
public class NativeTests
{
	[Fact]
	public void NativesCallsReachTheJavaSideWithoutError()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		Native aNative = Native.GetInstance();
		Game aGame = Game.GetInstance();
		Assert.False(aNative.IsInitialize());

		// The banner, through Game: hidden under another view, shown again, bought off.
		aGame.SetHideAds(true);
		aGame.SetHideAds(false);
		aGame.SetDisableAds(true);
		// Menu_Base tracks each menu it boots; events carry a label and a value.
		aNative.ScreenTracking("Menu_Title");
		aNative.EventTracking("Store", "Purchase");
		aNative.EventTracking("Store", "Purchase", "coin_pack_01");
		aNative.EventTracking("Store", "Purchase", "coin_pack_01", 3000L);
		// Menu_Stage's review question answered YES: the review opens and the question is kept.
		aNative.OpenReview();
		aGame.SetReviewQuestion(true);
		ST_GameData.GetInstance().Save();
		// A full-screen ad after a run: Unity Ads is never ready, so the Java side's is asked for.
		aNative.ShowFullScreenAds();
		Assert.True(aNative.IsFullScreenAds());
		aNative.gameObject.SendMessage("OnFinishFullScreenAds");
		Assert.False(aNative.IsFullScreenAds());

		GameBoot.Boot(aRoot, 1);
		Assert.True(Game.GetInstance().IsReviewQuestion());
	}
}
