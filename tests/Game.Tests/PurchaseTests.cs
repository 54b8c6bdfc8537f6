using UnityEngine;
using Xunit;

/// <summary>
/// With no billing on the platform, a purchase is refused and nothing is reported paid.
/// </summary>
public class PurchaseTests
{
	public PurchaseTests()
	{
		FrameLoop.Reset();
		Program.CreateMainScene();
		STFramework.Initialize();
	}

	[Fact]
	public void APurchaseAnswersUnpaid()
	{
		bool aIsPaid = false;
		ST.Event<string> aOnPaid = (string iProductID) => { aIsPaid = true; };
		ST_PurchaseManager.PurchaseSucceededEvent += aOnPaid;
		ST_PurchaseManager aManager = ST_PurchaseManager.GetInstance();
		aManager.SetEnabled(true);

		Assert.False(aManager.IsPurchase());
		Assert.False(aManager.RequestPurchase("disable_ads"));
		FrameLoop.RunFrames(10);

		ST_PurchaseManager.PurchaseSucceededEvent -= aOnPaid;
		Assert.False(aIsPaid);
	}
}
