using UnityEngine;
using Xunit;

/// <summary>
/// G8, the market: Menu_Market's buttons on the item tapped in its list. Bought for coins or event
/// medals and answered Yes, the item is paid for (Purchase.Buy refuses what the player cannot pay),
/// unlocked, worn and saved; Upgrade answered Yes pays the board's next level in coins and stones
/// and raises it (UpgradeProccess); Equip puts an owned item on.
/// </summary>
public class MarketTests
{
	[Fact]
	public void ItemsAreBoughtForCoinsOrMedalsABoardIsUpgradedWithStonesAndEquipped()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		GameBoot.FinishTutorial();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		aPlayer.AddCoin(3500);
		aPlayer.AddEventMedal(30);
		aPlayer.AddMaterialItem(MaterialItemType.STONE_RED, 3);
		Board aBoard = Boards.GetInstance().GetBoard(2);

		Press(aBoard, "BuyAtCoin");
		Press(Wears.GetInstance().GetWear(4), "BuyAtMedal");
		Press(Necklaces.GetInstance().GetNecklace(4), "BuyAtMedal");
		Press(aBoard, "Upgrade");
		Press(aBoard, "Upgrade");
		Assert.Equal(2, aPlayer.GetCurrentSurfer().GetCapability().GetBoardID());
		// Equip: the first board, owned from the start, goes back on.
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(Market(Boards.GetInstance().GetBoard(1)), "Equip"));
		Application.Quit();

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

	//! @brief The market's iButton pressed on iItem, and its question answered Yes.
	private static void Press(Object iItem, string iButton)
	{
		Menu_Market aMarket = Market(iItem);
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(aMarket, iButton));
		GameBoot.Answer(aMarket, Button.YES);
	}

	/// <summary>
	/// The market as the Custom scene shows it, with iItem tapped in its list. A new one a press:
	/// what ends an answer, the redraw (Menu_Market.cs:774) or the upgrade's effect (:965), throws
	/// for want of a prefab before the menu clears its question (:781) or its upgrade (:980), and
	/// until then it takes no press.
	/// </summary>
	private static Menu_Market Market(Object iItem)
	{
		Menu_Market aMarket = new GameObject("Menu_Market").AddComponent<Menu_Market>();
		// UpgradeProccess stops the list's scrolling before it pays.
		aMarket.Scroll = new GameObject("Scroll").AddComponent<BRIMEVO_ScrollList>();
		BRIMEVO_ButtonGroup aItem = GameBoot.AddButton<BRIMEVO_ButtonGroup>(aMarket, "UI_Board");
		aItem.gameObject.AddComponent<BRIMEVO_ScrollListItem>();
		aItem.SetParameter(iItem);
		GameBoot.Tap(aItem);
		return aMarket;
	}
}
