using System.Linq;
using Xunit;

/// <summary>
/// The market's gauges run between the lowest and the highest stat of the equipment: Game keeps
/// them as the tables, made after it, hand it every item.
/// </summary>
public class GameTests
{
	[Fact]
	public void TheEquipmentRangesSpanEveryBoardLevelWearAndNecklace()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 0);
		Game aGame = Game.GetInstance();

		Board.Level[] aLevels = Boards.GetInstance().GetBoards().SelectMany(iBoard => iBoard.Levels).ToArray();
		Wear[] aWears = Wears.GetInstance().GetWears();
		Necklace[] aNecklaces = Necklaces.GetInstance().GetNecklaces();
		float[] aSpeeds = aLevels.Select(iLevel => iLevel.MaxSpeed).Concat(aWears.Select(iWear => iWear.MaxSpeed)).ToArray();
		float[] aAccels = aLevels.Select(iLevel => iLevel.Acceleration).Concat(aWears.Select(iWear => iWear.Acceleration)).ToArray();
		float[] aTurnSpeeds = aLevels.Select(iLevel => iLevel.TurnSpeed).Concat(aWears.Select(iWear => iWear.TurnSpeed)).ToArray();

		Assert.True(aLevels.Length > 1 && aWears.Length > 1 && aNecklaces.Length > 1);
		Assert.Equal(aSpeeds.Min(), aGame.GetEquipmentSpeedMin());
		Assert.Equal(aSpeeds.Max(), aGame.GetEquipmentSpeedMax());
		Assert.Equal(aAccels.Min(), aGame.GetEquipmentAccelMin());
		Assert.Equal(aAccels.Max(), aGame.GetEquipmentAccelMax());
		Assert.Equal(aTurnSpeeds.Min(), aGame.GetEquipmentTurnSpeedMin());
		Assert.Equal(aTurnSpeeds.Max(), aGame.GetEquipmentTurnSpeedMax());
		Assert.Equal(aNecklaces.Min(iNecklace => iNecklace.TrickPowerRate), aGame.GetEquipmentTrickPowerMin());
		Assert.Equal(aNecklaces.Max(iNecklace => iNecklace.TrickPowerRate), aGame.GetEquipmentTrickPowerMax());
		Assert.True(aGame.GetEquipmentSpeedMin() < aGame.GetEquipmentSpeedMax());
	}
}
