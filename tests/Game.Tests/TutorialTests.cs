using System;
using UnityEngine;
using Xunit;

/// <summary>
/// G20, the tutorial: its flags are written to the save only once it is over, so a player who
/// quits after the opening sees it again; answering No to Menu_Title's tutorial question ends it
/// (GameBoot.FinishTutorial), and the next start finds every phase done and boots none. The
/// opening's own end (TutorialManager.cs:543) waits on the title menu from its prefab, not written
/// (TutorialManager.cs:499-500), so its flag is set as that end sets it.
/// </summary>
public class TutorialTests
{
	[Fact]
	public void ThePhasesAreKeptOnlyOnceTheTutorialIsOver()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		TutorialManager.GetInstance().SetFinish(TutorialPhase.WELCOME, true);
		Application.Quit();

		GameBoot.Boot(aRoot, 1);
		TutorialManager aTutorial = TutorialManager.GetInstance();
		Assert.True(aTutorial.IsEnabled());
		Assert.False(aTutorial.IsFinish(TutorialPhase.WELCOME));
		GameBoot.FinishTutorial();
		Application.Quit();

		GameBoot.Boot(aRoot, 1);
		aTutorial = TutorialManager.GetInstance();
		Assert.False(aTutorial.IsEnabled());
		foreach (TutorialPhase aPhase in Enum.GetValues(typeof(TutorialPhase)))
		{
			Assert.True(aTutorial.IsFinishDirect(aPhase));
		}
		Assert.False(aTutorial.BootTutorial());
	}
}
