using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G24, Native: with no Java side its activity is not found. Menu_Stage's review question
/// answered Yes opens the review and keeps the question asked in the save; the question's dialog
/// prefab is not written (Menu_Stage.cs:720: BootCommonDialogYesNo answers false), so the menu is
/// told the question is up. A full-screen ad is up until the Java side reports it closed;
/// Scene_Surfing shows one after a run on a 70 % draw (Scene_Surfing.cs:48), so the test calls
/// Native.ShowFullScreenAds beneath it.
/// </summary>
public class NativeTests
{
	[Fact]
	public void TheReviewAnswerIsKeptAndAFullScreenAdIsUpUntilItCloses()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		Native aNative = Native.GetInstance();
		Assert.False(aNative.IsInitialize());

		Menu_Stage aStage = new GameObject("Menu_Stage").AddComponent<Menu_Stage>();
		typeof(Menu_Stage).GetField("mIsReviewQuestion", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aStage, true);
		GameBoot.Answer(aStage, Button.YES);

		aNative.ShowFullScreenAds();
		Assert.True(aNative.IsFullScreenAds());
		aNative.gameObject.SendMessage("OnFinishFullScreenAds");
		Assert.False(aNative.IsFullScreenAds());

		GameBoot.Boot(aRoot, 1);
		Assert.True(Game.GetInstance().IsReviewQuestion());
	}
}
