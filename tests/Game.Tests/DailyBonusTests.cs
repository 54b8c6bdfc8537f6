using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// G19, the daily bonus: once a calendar day Menu_DailyBonus spins its roulette, and when Stop is
/// pressed and the wheel has come to rest it pays the bonus under the pointer and saves; after a
/// restart the same day no bonus is due. The menu's prefab is not written (ST_UIManager.BootMenu
/// finds no menu), so the menu is created as the prefab holds it, one roulette slot a bonus, and
/// kept as ST_UIManager keeps it once made; DailyBonuses.BootDailyBonusMenu boots it.
/// </summary>
public class DailyBonusTests
{
	[Fact]
	public void TheRoulettePaysOnceACalendarDay()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		DailyBonuses aBonuses = DailyBonuses.GetInstance();
		int aCoin = GamePlayer.GetInstance().GetCoin();
		// Scene_Custom offers the bonus once the tutorial is over; the last one was paid yesterday.
		GameBoot.FinishTutorial();
		aBonuses.SetLastDate(DateTime.Now.Date.AddDays(-1));
		Assert.True(aBonuses.IsBonus());

		Menu_DailyBonus aMenu = GameBoot.Prefab<Menu_DailyBonus>(true, iMenu =>
		{
			iMenu.Message = new GameObject("Message").AddComponent<SpriteText>();
			iMenu.Stop = new GameObject("Stop").AddComponent<BRIMEVO_Button>();
			iMenu.Roulette = new GameObject("Roulette").AddComponent<UI_Roulette>();
			iMenu.Roulette.Panel = new GameObject("Panel").transform;
			iMenu.Roulette.Items = aBonuses.GetBonuses().Select(iBonus => new GameObject("Slot").AddComponent<BRIMEVO_Switch>()).ToArray();
		});
		Assert.True(aBonuses.BootDailyBonusMenu());
		FrameLoop.RunFrames(30);
		aMenu.OnButtonPressed(aMenu.Stop);
		FrameLoop.RunFrames(600);
		DailyBonus aPaid = aBonuses.GetBonuses()[aMenu.Roulette.GetIndex()];

		GameBoot.Boot(aRoot, 1);
		GamePlayer aPlayer = GamePlayer.GetInstance();
		int aReceived = aPaid.Type == BonusType.COIN ? aPlayer.GetCoin() - aCoin : aPlayer.GetMaterialItem((MaterialItemType)aPaid.Type);
		Assert.Equal(aPaid.Quantity, aReceived);
		Assert.False(DailyBonuses.GetInstance().IsBonus());
	}
}
