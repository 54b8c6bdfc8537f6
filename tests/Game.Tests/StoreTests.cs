using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The store, as Menu_Store's handlers call it: with no billing (G17) a purchase or a restore
/// answers unpaid and gives nothing; with an ad service that is never ready (G18) the reward video
/// does not start, gives no medal and takes nothing from the day's cap.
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
		Product[] aPaid = mProducts.GetProducts().Where(iProduct => iProduct.Type != ProductType.MOVIE).ToArray();
		int aRestoreFailures = 0;
		ST.Event aOnRestoreFailed = () => { aRestoreFailures++; };
		ST_PurchaseManager.RestoreTransactionFailedEvent += aOnRestoreFailed;

		// A product or Restore pressed: refused while billing is not available.
		Assert.False(mProducts.IsPurchase());
		// The confirmation's YES: each product, and one the table does not have.
		foreach (Product aProduct in aPaid)
		{
			Assert.False(Products.RequestPurchase(aProduct.ID));
		}
		Assert.False(Products.RequestPurchase("no_such_product"));
		Assert.False(ST_PurchaseManager.GetInstance().RestoreTransactions());
		FrameLoop.RunFrames(10);

		ST_PurchaseManager.RestoreTransactionFailedEvent -= aOnRestoreFailed;
		Assert.True(aPaid.Length > 1);
		Assert.Equal(1, aRestoreFailures);
		Assert.Equal(mCoin, mPlayer.GetCoin());
		Assert.Equal(mMedal, mPlayer.GetEventMedal());
		Assert.False(Game.GetInstance().IsDisableAds());
	}

	[Fact]
	public void ARewardVideoNeverStartsGivesNoMedalAndKeepsTheDailyCap()
	{
		Product aMovie = mProducts.GetProducts().First(iProduct => iProduct.Type == ProductType.MOVIE);
		MovieManager aMovies = MovieManager.GetInstance();
		int aFinished = 0;

		// The video pressed more often than the day's cap of 20 allows.
		for (int i = 0; i < 21; ++i)
		{
			Assert.False(aMovies.PlayMovie(aMovie.ID, (bool iIsSucceeded, bool iIsSkipped) => { aFinished++; }));
		}
		FrameLoop.RunFrames(10);

		Assert.Equal(0, aFinished);
		Assert.False(aMovies.IsPlaying());
		Assert.True(aMovies.IsMovie(aMovie.ID));
		Assert.Equal(mMedal, mPlayer.GetEventMedal());
	}
}
