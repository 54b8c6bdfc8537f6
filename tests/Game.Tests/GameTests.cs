extern alias GameCode;

using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The market's gauges run between the lowest and the highest stat of the equipment: Game keeps
/// them as the tables, made after it, hand it every item.
/// </summary>
public class GameTests
{
	public GameTests()
	{
		FrameLoop.Reset();
	}

	[Fact]
	public void TheEquipmentRangesSpanEveryBoardLevelAndNecklace()
	{
		ST.Unity.CreateComponent<ST_GameData>("ST_GameData");
		GameCode::Game aGame = ST.Unity.CreateComponent<GameCode::Game>("Game");
		ST.Unity.CreateComponent<Boards>("Boards");
		ST.Unity.CreateComponent<Necklaces>("Necklaces");

		Board.Level[] aLevels = Boards.GetInstance().GetBoards().SelectMany(iBoard => iBoard.Levels).ToArray();
		Necklace[] aNecklaces = Necklaces.GetInstance().GetNecklaces();

		Assert.True(aLevels.Length > 1 && aNecklaces.Length > 1);
		Assert.Equal(aLevels.Min(iLevel => iLevel.MaxSpeed), aGame.GetEquipmentSpeedMin());
		Assert.Equal(aLevels.Max(iLevel => iLevel.MaxSpeed), aGame.GetEquipmentSpeedMax());
		Assert.Equal(aLevels.Min(iLevel => iLevel.Acceleration), aGame.GetEquipmentAccelMin());
		Assert.Equal(aLevels.Max(iLevel => iLevel.Acceleration), aGame.GetEquipmentAccelMax());
		Assert.Equal(aLevels.Min(iLevel => iLevel.TurnSpeed), aGame.GetEquipmentTurnSpeedMin());
		Assert.Equal(aLevels.Max(iLevel => iLevel.TurnSpeed), aGame.GetEquipmentTurnSpeedMax());
		Assert.Equal(aNecklaces.Min(iNecklace => iNecklace.TrickPowerRate), aGame.GetEquipmentTrickPowerMin());
		Assert.Equal(aNecklaces.Max(iNecklace => iNecklace.TrickPowerRate), aGame.GetEquipmentTrickPowerMax());
		Assert.True(aGame.GetEquipmentSpeedMin() < aGame.GetEquipmentSpeedMax());
	}
}
