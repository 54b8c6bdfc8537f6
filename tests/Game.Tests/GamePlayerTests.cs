using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G10, a run's result: TrickController charges the costliest trick of the board that the spin's
/// trick points pay for; landed, it scores as Menu_Main.FinishTrick counts it, its own points plus
/// AirTurns' points for the spin, rated by AirTrickRatings for coins. MainResult adds distance and
/// height; as SurfingManager.EndProcess does, its score, coins and stones reach GamePlayer, each
/// record keeping the best run, and the stage's high score, and ST_GameData saves them for the
/// next start. The jump, the trick commands' UI and the feedback stop at the player's and the
/// menu's prefabs, which are not written.
/// </summary>
public class GamePlayerTests
{
	[Fact]
	public void ATrickAndTheRunReachTheRecordsAndTheStageHighScoreKeepingTheBestAndAreSaved()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.FinishTutorial();
		TrickController aTrick = new GameObject("Player").AddComponent<TrickController>();
		aTrick.SetUp(GamePlayer.GetInstance().GetCurrentSurfer().GetCapability());

		Assert.Null(Charge(aTrick, 9));
		AirTrick aCharged = Charge(aTrick, 45);
		TrickCommand.Type[] aCommands = { TrickCommand.Type.RIGHT, TrickCommand.Type.LEFT, TrickCommand.Type.RIGHT };
		Assert.Equal(aCommands, aCharged.TrickCommands.Select(iCommand => iCommand.Command).ToArray());

		// Stage 1, Easy, rate 1. The trick: 1500 + 500 for 400 degrees = 2000, rated 50 coins;
		// with 320.5 m and 2.5 m high, 2000 + 320 + 250 = 2570 points; coins 100 + 50 + 25 for
		// the height + 400 for the spin = 575. The second run is worse in every record: 250
		// points, 20 coins.
		Play(aCharged, 400F, 2.5F, 320.5F, 100, 2);
		Play(null, 0F, 1F, 50F, 10, 1);

		Application.Quit();
		GameBoot.Boot(aRoot, 1);
		GamePlayer aPlayer = GamePlayer.GetInstance();
		Assert.Equal(595, aPlayer.GetCoin());
		Assert.Equal(595, aPlayer.GetAccumulatedCoin());
		Assert.Equal(575, aPlayer.GetEarnCoinsInOnePlay());
		Assert.Equal(2570, aPlayer.GetHighScore());
		Assert.Equal(320.5F, aPlayer.GetLongDistance());
		Assert.Equal(2.5F, aPlayer.GetGreatestHeight());
		Assert.Equal(3, aPlayer.GetMaterialItem(MaterialItemType.STONE_RED));
		Assert.Equal(2570, Stages.GetInstance().GetCurrentStageDifficulty().GetHighScore());
	}

	/// <summary>
	/// The trick that TrickController's charge picks for the trick points of a spin; the charge
	/// itself follows the player's jump, whose prefab is not written.
	/// </summary>
	private static AirTrick Charge(TrickController iTrick, int iTrickPoint)
	{
		MethodInfo aGetExecutableTrick = typeof(TrickController).GetMethod("GetExecutableTrick", BindingFlags.Instance | BindingFlags.NonPublic);
		return (AirTrick)aGetExecutableTrick.Invoke(iTrick, new object[] { iTrickPoint });
	}

	/// <summary>
	/// A run as SurfingManager makes it, from the difficulty's high score: a landed trick counted
	/// as Menu_Main.FinishTrick counts it (with no spin after the trick, TrickController's score is
	/// the trick's own), picked-up red stones, then EndProcess's ReflectResult and SaveGamePlayer.
	/// </summary>
	private static void Play(AirTrick iTrick, float iSpin, float iHeight, float iDistance, int iCoin, int iStones)
	{
		MainResult aResult = new MainResult(Stages.GetInstance().GetCurrentStageDifficulty().GetHighScore());
		aResult.SetTurnAngle(iSpin);
		aResult.SetJumpHeight(iHeight);
		if (iTrick != null)
		{
			int aTrickScore = iTrick.ScorePoint + AirTurns.GetInstance().GetAirTurnFromAngle(iSpin).ScorePoint;
			aResult.AddScore(aTrickScore);
			aResult.AddTrickCoin(AirTrickRatings.GetInstance().GetAirTrickRatingFromScore(aTrickScore).Coin);
			aResult.SetBestTrick(iTrick);
		}
		aResult.SetDistance(iDistance);
		aResult.SetFloatCoin(iCoin);
		aResult.AddMaterialItem(MaterialItemType.STONE_RED, iStones);
		aResult.UpdateScore();
		aResult.ReflectResult();
		aResult.SaveGamePlayer();
	}
}
