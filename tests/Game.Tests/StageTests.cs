using UnityEngine;
using Xunit;

/// <summary>
/// G9, stages: a stage unlocks for its coins as Menu_Stage's unlock question does on Yes; its Play
/// button sets the stage and difficulty in Stages, and a run's result there keeps a high score for
/// that difficulty only; the save keeps both. The menu stops at its prefab, so the test makes its
/// calls, in its order, up to the unlock's production, whose prefab is not written either.
/// </summary>
public class StageTests
{
	[Fact]
	public void AStageUnlocksForCoinsAndKeepsAHighScorePerDifficulty()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.FinishTutorial();
		GamePlayer.GetInstance().AddCoin(1000);
		Stages aStages = Stages.GetInstance();

		Assert.False(Unlock(aStages.GetStage(3)));
		Assert.True(Unlock(aStages.GetStage(2)));
		Assert.Equal(500, GamePlayer.GetInstance().GetCoin());
		Play(aStages.GetStage(2), Stages.Level.Hard, 800);
		Play(aStages.GetStage(2), Stages.Level.Easy, 300);

		Application.Quit();
		GameBoot.Boot(aRoot, 1);
		Stage aStage = Stages.GetInstance().GetStage(2);
		Assert.True(aStage.IsUnlocked());
		Assert.False(Stages.GetInstance().GetStage(3).IsUnlocked());
		Assert.Equal(300, aStage.GetDifficulty(Stages.Level.Easy).GetHighScore());
		Assert.Equal(0, aStage.GetDifficulty(Stages.Level.Normal).GetHighScore());
		Assert.Equal(800, aStage.GetDifficulty(Stages.Level.Hard).GetHighScore());
	}

	//! @brief Menu_Stage's Unlock press and, on Yes, its UnlockStage, up to the production.
	private static bool Unlock(Stage iStage)
	{
		GamePlayer aPlayer = GamePlayer.GetInstance();
		if (iStage.IsUnlocked() || iStage.UnlockCoin > aPlayer.GetCoin())
		{
			return false;
		}
		iStage.SetUnlocked(true);
		aPlayer.AddCoin(-iStage.UnlockCoin);
		ST_GameData.GetInstance().Save();
		return true;
	}

	/// <summary>
	/// Menu_Stage's Play, then a run: SurfingManager starts the result from the difficulty's high
	/// score and its EndProcess reflects and saves it.
	/// </summary>
	private static void Play(Stage iStage, Stages.Level iLevel, int iScore)
	{
		Stages aStages = Stages.GetInstance();
		aStages.SetDifficulty(iLevel.ToString());
		aStages.SetCurrentStage(iStage);
		MainResult aResult = new MainResult(aStages.GetCurrentStageDifficulty().GetHighScore());
		aResult.SetScore(iScore);
		aResult.UpdateScore();
		aResult.ReflectResult();
		aResult.SaveGamePlayer();
	}
}
