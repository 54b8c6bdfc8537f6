using System;
using UnityEngine;
using Xunit;

/// <summary>
/// G20, the tutorial: its phases' flags are written to the save once its last phase (CUSTOM) is
/// over, and a restart reads them back; phases done before that are not kept, so a tutorial left
/// half way starts again.
/// </summary>
public class TutorialTests
{
	[Fact]
	public void ThePhasesFlagsAreKeptOnceTheTutorialIsOver()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		TutorialPhase[] aPhases = (TutorialPhase[])Enum.GetValues(typeof(TutorialPhase));
		TutorialManager aTutorial = TutorialManager.GetInstance();
		Assert.True(aTutorial.IsEnabled());

		// Left half way: the first phases done, then the game saved and restarted.
		aTutorial.SetFinish(TutorialPhase.WELCOME, true);
		aTutorial.SetFinish(TutorialPhase.START_QUESTION, true);
		ST_GameData.GetInstance().Save();
		GameBoot.Boot(aRoot, 1);
		aTutorial = TutorialManager.GetInstance();
		Assert.False(aTutorial.IsFinishDirect(TutorialPhase.WELCOME));

		// Every phase played to its end; Execute_Custom then turns the tutorial off and saves.
		foreach (TutorialPhase aPhase in aPhases)
		{
			aTutorial.SetFinish(aPhase, true);
		}
		aTutorial.SetEnabled(false);
		ST_GameData.GetInstance().Save();
		GameBoot.Boot(aRoot, 1);
		aTutorial = TutorialManager.GetInstance();

		Assert.False(aTutorial.IsEnabled());
		foreach (TutorialPhase aPhase in aPhases)
		{
			Assert.True(aTutorial.IsFinishDirect(aPhase));
		}
		// Booting it again once it is over does nothing.
		Assert.False(aTutorial.BootTutorial());
	}
}
