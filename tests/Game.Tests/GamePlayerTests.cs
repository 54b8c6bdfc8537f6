using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G10, a run's result: TrickController charges the costliest trick of the board that the spin's
/// trick points pay for; landed, Menu_Main.FinishTrick keeps the jump's spin and height on the
/// result where larger and scores the trick, its own points plus AirTurns' points for the spin,
/// rated by AirTrickRatings for coins. SurfingManager.End reflects the result into GamePlayer
/// (coins, stones, each record keeping the best run) and into the stage's high score for the
/// difficulty played, and saves them for the next start. The run's preparation makes its result
/// (SurfingManager.cs:560) and stops at the wave's prefab (:584), which each frame's distance and
/// score then need (:299-301); the jump and the charge follow the player's prefab: the test takes
/// the result that the preparation makes, hands the player its spin and height, and adds the
/// distance, coins and stones that the wave and the pick-ups add.
/// </summary>
public class GamePlayerTests
{
	private const BindingFlags PRIVATE = BindingFlags.Instance | BindingFlags.NonPublic;

	[Fact]
	public void ATrickAndTheRunReachTheRecordsAndTheStageHighScoreKeepingTheBestAndAreSaved()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		GameBoot.FinishTutorial();
		GameObject aObject = new GameObject("Player");
		PlayerController aPlayer = aObject.AddComponent<PlayerController>();
		TrickController aTrick = aObject.AddComponent<TrickController>();
		aTrick.SetUp(GamePlayer.GetInstance().GetCurrentSurfer().GetCapability());
		new GameObject("SurfingManager").AddComponent<SurfingManager>();
		Menu_Main aMenu = new GameObject("Menu_Main").AddComponent<Menu_Main>();

		Assert.Null(Charge(aTrick, 9));
		AirTrick aCharged = Charge(aTrick, 45);
		TrickCommand.Type[] aCommands = { TrickCommand.Type.RIGHT, TrickCommand.Type.LEFT, TrickCommand.Type.RIGHT };
		Assert.Equal(aCommands, aCharged.TrickCommands.Select(iCommand => iCommand.Command).ToArray());

		// Stage 1, Easy, rate 1. The trick: 1500 + 500 for 400 degrees = 2000, rated 50 coins;
		// with 320.5 m and 2.5 m high, 2000 + 320 + 250 = 2570 points; coins 100 + 50 + 25 for
		// the height + 400 for the spin = 575. The second run, with no trick, is worse in every
		// record: 50 points, 10 coins.
		Play(aMenu, aPlayer, aCharged, 400F, 2.5F, 320.5F, 100, 2);
		Play(aMenu, aPlayer, null, 0F, 0F, 50F, 10, 1);

		// A result's tamper-checked values, dropped with it, are collected, and the values still
		// held keep passing their check.
		WeakReference aDroppedStones = DroppedStones();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		Assert.False(aDroppedStones.IsAlive);
		Assert.Equal(50, SurfingManager.GetResult().GetTotalScore());

		Application.Quit();
		GameBoot.Boot(aRoot, 1);
		GamePlayer aGamePlayer = GamePlayer.GetInstance();
		Assert.Equal(585, aGamePlayer.GetCoin());
		Assert.Equal(585, aGamePlayer.GetAccumulatedCoin());
		Assert.Equal(575, aGamePlayer.GetEarnCoinsInOnePlay());
		Assert.Equal(2570, aGamePlayer.GetHighScore());
		Assert.Equal(320.5F, aGamePlayer.GetLongDistance());
		Assert.Equal(2.5F, aGamePlayer.GetGreatestHeight());
		Assert.Equal(3, aGamePlayer.GetMaterialItem(MaterialItemType.STONE_RED));
		Stage aStage = Stages.GetInstance().GetCurrentStage();
		Assert.Equal(2570, aStage.GetDifficulty(Stages.Level.Easy).GetHighScore());
		Assert.Equal(0, aStage.GetDifficulty(Stages.Level.Hard).GetHighScore());
	}

	/// <summary>
	/// The stones of a result that is made and let go here, held weakly.
	/// </summary>
	private static WeakReference DroppedStones()
	{
		MainResult aResult = new MainResult(0);
		aResult.AddMaterialItem(MaterialItemType.STONE_RED, 1);
		return new WeakReference(aResult.GetMaterialItems()[MaterialItemType.STONE_RED]);
	}

	/// <summary>
	/// The trick that TrickController's charge picks for the trick points of a spin; the charge
	/// itself follows the player's jump.
	/// </summary>
	private static AirTrick Charge(TrickController iTrick, int iTrickPoint)
	{
		return (AirTrick)typeof(TrickController).GetMethod("GetExecutableTrick", PRIVATE).Invoke(iTrick, new object[] { iTrickPoint });
	}

	/// <summary>
	/// A run that SurfingManager prepares, its result made from the best score so far; a landed
	/// trick with no spin after it, so that TrickController's score is the trick's own; then the
	/// run's end.
	/// </summary>
	private static void Play(Menu_Main iMenu, PlayerController iPlayer, AirTrick iTrick, float iSpin, float iHeight, float iDistance, int iCoin, int iStones)
	{
		MainResult aFormer = SurfingManager.GetResult();
		SurfingManager.GetInstance().Prepare();
		Tests.SdkBackendFixture.RunUntil(() => SurfingManager.GetResult() != aFormer);
		MainResult aResult = SurfingManager.GetResult();
		if (iTrick != null)
		{
			typeof(PlayerController).GetField("mTurnAngle", PRIVATE).SetValue(iPlayer, iSpin);
			typeof(PlayerController).GetField("mJumpHeight", PRIVATE).SetValue(iPlayer, iHeight);
			// The jump's start, which the player's frame calls: the menu holds the player, takes
			// its spin, then throws at the spin's label, the prefab's (Menu_Main.cs:771), as the
			// engine logs it in that frame; the menu's next frame takes the height.
			try
			{
				iMenu.StartTrick(iPlayer);
			}
			catch (NullReferenceException)
			{
			}
			FrameLoop.RunFrame();
			iMenu.FinishTrick(iTrick, iTrick.ScorePoint, true);
		}
		aResult.AddDistance(iDistance);
		aResult.AddFloatCoin(iCoin);
		aResult.AddMaterialItem(MaterialItemType.STONE_RED, iStones);
		aResult.UpdateScore();
		SurfingManager.SetPlaying(true);
		SurfingManager.End(false);
	}
}
