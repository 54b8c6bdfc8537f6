using UnityEngine;
using Xunit;

/// <summary>
/// A run's result reaches GamePlayer through MainResult: coins add up, each record keeps the best
/// run, and ST_GameData saves them and loads them back on the next start.
/// </summary>
public class GamePlayerTests
{
	public GamePlayerTests()
	{
		Boot();
		// A fresh save, as the debug menu's reset makes it; then the tutorial is over.
		ST_GameData.GetInstance().Reset();
		TutorialManager.GetInstance().SetFinish(TutorialPhase.CUSTOM, true);
		TutorialManager.GetInstance().SetEnabled(false);
	}

	//! @brief The singletons the result and the save rest on, in the order the game makes them.
	private static void Boot()
	{
		FrameLoop.Reset();
		ST.Unity.CreateComponent<ST_GameData>("ST_GameData");
		ST.Unity.CreateComponent<ST_DebugManager>("ST_DebugManager");
		ST.Unity.CreateComponent<GamePlayer>("GamePlayer");
		ST.Unity.CreateComponent<TutorialManager>("TutorialManager");
		ST.Unity.CreateComponent<Stages>("Stages");
		ST_GameData.GetInstance().Load();
	}

	private static void Play(int iOldScore, int iScore, float iDistance, float iHeight, int iCoin)
	{
		MainResult aResult = new MainResult(iOldScore);
		aResult.SetScore(iScore);
		aResult.SetDistance(iDistance);
		aResult.SetJumpHeight(iHeight);
		aResult.SetFloatCoin(iCoin);
		aResult.UpdateScore();
		aResult.ReflectResult();
		aResult.SaveGamePlayer();
	}

	[Fact]
	public void CoinsAddUpRecordsKeepTheBestRunAndBothAreSaved()
	{
		// The first stage's Easy rate is 1: score 500 + 320 m + 2.5 m high x 100 = 1070; coins
		// 100 + 2.5 x 10 = 125. The second run is worse in every record: 250 points, 20 coins.
		Play(0, 500, 320.5F, 2.5F, 100);
		Play(1070, 100, 50F, 1F, 10);

		Boot();
		GamePlayer aPlayer = GamePlayer.GetInstance();

		Assert.Equal(145, aPlayer.GetCoin());
		Assert.Equal(145, aPlayer.GetAccumulatedCoin());
		Assert.Equal(125, aPlayer.GetEarnCoinsInOnePlay());
		Assert.Equal(1070, aPlayer.GetHighScore());
		Assert.Equal(320.5F, aPlayer.GetLongDistance());
		Assert.Equal(2.5F, aPlayer.GetGreatestHeight());
	}
}
