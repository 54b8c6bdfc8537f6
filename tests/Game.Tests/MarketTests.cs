using Xunit;

/// <summary>
/// G8, the market: as Menu_Market's buy question does on Yes, an item is paid for in coins or
/// event medals (its Purchase refuses what the player cannot pay), unlocked, worn and saved; its
/// upgrade pays the next level's coins and stones; Equip puts an owned item on. The menu stops at
/// its prefab, so the test makes its calls, in its order, up to its sounds, whose prefabs are not
/// written either.
/// </summary>
public class MarketTests
{
	private enum Cash { COIN, MEDAL }

	[Fact]
	public void ItemsAreBoughtForCoinsOrMedalsABoardIsUpgradedWithStonesAndEquipped()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.FinishTutorial();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		aPlayer.AddCoin(3500);
		aPlayer.AddEventMedal(30);
		aPlayer.AddMaterialItem(MaterialItemType.STONE_RED, 3);
		Surfer aSurfer = aPlayer.GetCurrentSurfer();
		Board aBoard = Boards.GetInstance().GetBoard(2);
		Wear aWear = Wears.GetInstance().GetWear(4);
		Necklace aNecklace = Necklaces.GetInstance().GetNecklace(4);

		Assert.True(Pay(aBoard.GetLevel().Price, Cash.COIN));
		aBoard.SetUnlocked(true);
		aSurfer.SetBoard(aBoard.Type, aBoard);
		ST_GameData.GetInstance().Save();
		Assert.True(Pay(aWear.EventMedal, Cash.MEDAL));
		aWear.SetUnlocked(true);
		aSurfer.SetWear(aWear);
		ST_GameData.GetInstance().Save();
		Assert.False(Pay(aNecklace.EventMedal, Cash.MEDAL));
		Assert.True(Upgrade(aBoard));
		Assert.False(Upgrade(aBoard));
		Assert.Equal(2, aSurfer.GetCapability().GetBoardID());
		// Equip: the first board, owned from the start, goes back on.
		aSurfer.SetBoardID(BoardType.SHORT_BOARD, 1);
		UnityEngine.Application.Quit();

		GameBoot.Boot(aRoot, 1);
		aPlayer = GamePlayer.GetInstance();
		Assert.Equal(500, aPlayer.GetCoin());
		Assert.Equal(10, aPlayer.GetEventMedal());
		Assert.Equal(0, aPlayer.GetMaterialItem(MaterialItemType.STONE_RED));
		Assert.True(Boards.GetInstance().GetBoard(2).IsUnlocked());
		Assert.Equal(1, Boards.GetInstance().GetBoard(2).GetLevelIndex());
		Assert.False(Necklaces.GetInstance().GetNecklace(4).IsUnlocked());
		Assert.Equal(1, aPlayer.GetCurrentSurfer().GetCurrentBoardID());
		Assert.Equal(4, aPlayer.GetCurrentSurfer().GetWearID());
	}

	//! @brief What Menu_Market's Purchase.Buy does, up to its sound: it refuses what the player cannot pay.
	private static bool Pay(int iPrice, Cash iCash)
	{
		GamePlayer aPlayer = GamePlayer.GetInstance();
		if ((iCash == Cash.COIN ? aPlayer.GetCoin() : aPlayer.GetEventMedal()) < iPrice)
		{
			return false;
		}
		if (iCash == Cash.COIN)
		{
			aPlayer.AddCoin(-iPrice);
		}
		else
		{
			aPlayer.AddEventMedal(-iPrice);
		}
		ST_GameData.GetInstance().Save();
		return true;
	}

	//! @brief Menu_Market's upgrade question on Yes: IsUpgradableBoard, then what UpgradeProccess pays and raises, up to its sound.
	private static bool Upgrade(Board iBoard)
	{
		GamePlayer aPlayer = GamePlayer.GetInstance();
		Board.Level aNextLevel = iBoard.GetNextLevel();
		if (!iBoard.IsUnlocked() || iBoard.IsMaxLevel() || aPlayer.GetCoin() < aNextLevel.Price)
		{
			return false;
		}
		foreach (Board.MaterialItem aItem in aNextLevel.MaterialItems)
		{
			if (aPlayer.GetMaterialItem(aItem.MaterialItemType) < aItem.MaterialItemAmount)
			{
				return false;
			}
		}
		aPlayer.AddCoin(-aNextLevel.Price);
		foreach (Board.MaterialItem aItem in aNextLevel.MaterialItems)
		{
			aPlayer.AddMaterialItem(aItem.MaterialItemType, -aItem.MaterialItemAmount);
		}
		iBoard.SetLevelIndex(iBoard.GetLevelIndex() + 1);
		return true;
	}
}
