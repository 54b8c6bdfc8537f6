using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// G19, the daily bonus: Menu_DailyBonus pays the roulette's pick and saves; the same day, after
/// a restart, no bonus is due when Scene_Custom asks, and the next day one is paid again.
/// </summary>
public class DailyBonusTests
{
	[Fact]
	public void TheBonusIsPaidOnceACalendarDay()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		DailyBonuses aBonuses = DailyBonuses.GetInstance();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		DailyBonus aCoins = aBonuses.GetBonuses().First(iBonus => iBonus.Type == BonusType.COIN);
		DailyBonus aStone = aBonuses.GetBonuses().First(iBonus => iBonus.Type == BonusType.MATERIAL_RED);
		int aCoin = aPlayer.GetCoin();
		// Scene_Custom offers the bonus once the tutorial is over.
		GameBoot.FinishTutorial();
		// The last bonus was paid yesterday.
		aBonuses.SetLastDate(DateTime.Now.Date.AddDays(-1));
		Assert.True(aBonuses.IsBonus());

		// A pick the table does not have pays nothing and leaves the bonus due.
		Assert.False(aBonuses.PayDailyBonus(-1));
		Assert.True(aBonuses.IsBonus());
		Assert.True(aBonuses.PayDailyBonus(aCoins.ID));
		ST_GameData.GetInstance().Save();
		GameBoot.Boot(aRoot, 1);
		aBonuses = DailyBonuses.GetInstance();
		aPlayer = GamePlayer.GetInstance();

		Assert.Equal(aCoin + aCoins.Quantity, aPlayer.GetCoin());
		// What BootDailyBonusMenu checks before it opens the menu.
		Assert.False(aBonuses.IsBonus());

		// The next day.
		aBonuses.SetLastDate(DateTime.Now.Date.AddDays(-1));
		Assert.True(aBonuses.PayDailyBonus(aStone.ID));
		Assert.Equal(aStone.Quantity, aPlayer.GetMaterialItem(MaterialItemType.STONE_RED));
	}
}
