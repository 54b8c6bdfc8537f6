using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The store: with no billing (G17) a purchase or a restore answers unpaid and gives nothing; with
/// an ad service that is never ready (G18) the reward video Menu_Store's press asks for does not
/// start and gives no medal. Menu_Store asks no purchase question while billing is refused
/// (Menu_Store.cs:108), and its restore question looks up an id the data does not have
/// (Menu_Store.cs:166), so the purchase and the restore their YES would start are called beneath.
/// </summary>
public class StoreTests
{
	private readonly Products mProducts;
	private readonly GamePlayer mPlayer;
	private readonly int mCoin;
	private readonly int mMedal;

	public StoreTests()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		mProducts = Products.GetInstance();
		mPlayer = GamePlayer.GetInstance();
		mCoin = mPlayer.GetCoin();
		mMedal = mPlayer.GetEventMedal();
	}

	[Fact]
	public void APurchaseOrARestoreAnswersUnpaidAndGivesNothing()
	{
		Product aCoins = mProducts.GetProducts().First(iProduct => iProduct.Type == ProductType.COIN);
		int aRestoreFailures = 0;
		ST.Event aOnRestoreFailed = () => { aRestoreFailures++; };
		ST_PurchaseManager.RestoreTransactionFailedEvent += aOnRestoreFailed;

		Assert.False(mProducts.IsPurchase());
		Assert.False(Products.RequestPurchase(aCoins.ID));
		Assert.False(ST_PurchaseManager.GetInstance().RestoreTransactions());
		FrameLoop.RunFrames(10);

		ST_PurchaseManager.RestoreTransactionFailedEvent -= aOnRestoreFailed;
		Assert.Equal(1, aRestoreFailures);
		Assert.Equal(mCoin, mPlayer.GetCoin());
		Assert.Equal(mMedal, mPlayer.GetEventMedal());
		Assert.False(Game.GetInstance().IsDisableAds());
	}

	[Fact]
	public void ARewardVideoNeverStartsAndGivesNoMedal()
	{
		GameBoot.EndSceneChange();
		// The store's prefab is not written: its coin and medal displays are not made
		// (Menu_Store.cs:245-250); the anchors and the list its redraw touches are set.
		Menu_Store aStore = new GameObject("Menu_Store").AddComponent<Menu_Store>();
		aStore.AnchorTops = aStore.AnchorCenters = new Transform[0];
		aStore.ProductList = new GameObject("ProductList").AddComponent<BRIMEVO_ScrollList>();
		BRIMEVO_ButtonAction aMovie = new GameObject("UI_Product").AddComponent<BRIMEVO_ButtonAction>();
		aMovie.SetParameter(mProducts.GetProducts().First(iProduct => iProduct.Type == ProductType.MOVIE));

		Assert.True(aStore.OnButtonPressed(aMovie));
		FrameLoop.RunFrames(10);

		Assert.False(MovieManager.GetInstance().IsPlaying());
		Assert.Equal(mMedal, mPlayer.GetEventMedal());
	}
}
