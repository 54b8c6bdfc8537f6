using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G24, Native: with no Java side its activity is not found. Menu_Stage's review question
/// answered Yes opens the review and keeps the question asked in the save; the question's dialog
/// prefab is not written (Menu_Stage.cs:720: BootCommonDialogYesNo answers false), so the menu is
/// told the question is up.
/// </summary>
public class NativeTests
{
	[Fact]
	public void TheReviewAnswerIsKept()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);

		Menu_Stage aStage = new GameObject("Menu_Stage").AddComponent<Menu_Stage>();
		typeof(Menu_Stage).GetField("mIsReviewQuestion", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aStage, true);
		GameBoot.Answer(aStage, Button.YES);

		GameBoot.Boot(aRoot, 1);
		Assert.True(Game.GetInstance().IsReviewQuestion());
	}
}
