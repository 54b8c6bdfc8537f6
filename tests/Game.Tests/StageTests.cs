using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G9, stages: on the stage shown, Menu_Stage's unlock question answered Yes unlocks it for its
/// coins and saves (UnlockStage); the Hard button and Play set the stage and difficulty in Stages,
/// which a run's result keeps its high score for (GamePlayerTests). The menu reads the stage shown
/// from its list (Menu_Stage.cs:725), and its Unlock button asks the question through the common
/// dialog's boot (:542), which answers whether it opened: both are prefabs that are not written,
/// so the test tells the menu the stage and that its question is up.
/// </summary>
public class StageTests
{
	private const BindingFlags PRIVATE = BindingFlags.Instance | BindingFlags.NonPublic;

	[Fact]
	public void AStageUnlocksForCoinsAndIsPlayedAtTheChosenDifficulty()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		GameBoot.FinishTutorial();
		GamePlayer.GetInstance().AddCoin(1000);
		Stages aStages = Stages.GetInstance();
		Stage aStage = aStages.GetStage(2);
		Menu_Stage aMenu = new GameObject("Menu_Stage").AddComponent<Menu_Stage>();
		typeof(Menu_Stage).GetField("mSelectedStage", PRIVATE).SetValue(aMenu, aStage);

		typeof(Menu_Stage).GetField("mIsUnlockQuestion", PRIVATE).SetValue(aMenu, true);
		GameBoot.Answer(aMenu, Button.YES);
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(GameBoot.AddButton<BRIMEVO_ButtonGroup>(aMenu, "Difficulty"), "Hard"));
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(aMenu, "Play"));
		Assert.Same(aStage, aStages.GetCurrentStage());
		Assert.Same(aStage.GetDifficulty(Stages.Level.Hard), aStages.GetCurrentStageDifficulty());

		Application.Quit();
		GameBoot.Boot(aRoot, 1);
		Assert.Equal(500, GamePlayer.GetInstance().GetCoin());
		Assert.True(Stages.GetInstance().GetStage(2).IsUnlocked());
		Assert.False(Stages.GetInstance().GetStage(3).IsUnlocked());
	}
}
