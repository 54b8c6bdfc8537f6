using UnityEngine;
using ST;

/// <summary>
/// Front for the platform billing backend. The backend reports through the static events, and only
/// while this manager is enabled; every call returns false while no billing is available.
/// </summary>
public class ST_PurchaseManager : ST_Singleton<ST_PurchaseManager>
{
	private IPurchase	mPurchase;
	private bool		mIsEnabled;

	#region event
	public static Event<string>	PurchaseSucceededEvent	= new Event<string>(
			(string	iProductID) =>
			{
			}
		);
	public static Event<string>	PurchaseCancelledEvent	= new Event<string>(
			(string	iProductID) =>
			{
			}
		);
	public static Event<string>	PurchaseRefundedEvent	= new Event<string>(
			(string	iProductID) =>
			{
			}
		);
	public static Event<string>	PurchaseFailedEvent		= new Event<string>(
			(string	iProductID) =>
			{
			}
		);
	public static Event<string>	PurchaseRestoredEvent	= new Event<string>(
			(string	iProductID) =>
			{
			}
		);
	public static Event<string>	RequestSucceededEvent	= new Event<string>(
			(string	iProductID) =>
			{
			}
		);
	public static ST.Event		RestoreTransactionSucceededEvent	= new ST.Event(
			() =>
			{
			}
		);
	public static ST.Event		RestoreTransactionFailedEvent		= new ST.Event(
			() =>
			{
			}
		);
	#endregion

	/// <summary>
	/// Whether purchase results are taken in.
	/// </summary>
	public bool Is()
	{
		return	mIsEnabled;
	}

	public void SetEnabled(bool	iIs)
	{
		mIsEnabled	= iIs;
	}

	/// <summary>
	/// Whether billing is available to buy with.
	/// </summary>
	public bool IsPurchase()
	{
		return	mPurchase != null && mPurchase.IsPurchase();
	}

	public bool IsPurchasingProcess()
	{
		return	mPurchase != null && mPurchase.IsPurchasingProcess();
	}

	public bool RegisterProductBegin()
	{
		return	mPurchase != null && mPurchase.RegisterProductBegin();
	}

	public bool RegisterProduct_Consumable(string	iProductID)
	{
		return	mPurchase != null && mPurchase.RegisterProduct_Consumable(iProductID);
	}

	public bool RegisterProduct_NonConsumable(string	iProductID)
	{
		return	mPurchase != null && mPurchase.RegisterProduct_NonConsumable(iProductID);
	}

	public bool RegisterProductEnd()
	{
		return	mPurchase != null && mPurchase.RegisterProductEnd();
	}

	/// <summary>
	/// True means the purchase was started. The outcome arrives later through the events.
	/// </summary>
	public bool RequestPurchase(string	iProductID)
	{
		return	mPurchase != null && mPurchase.RequestPurchase(iProductID);
	}

	/// <summary>
	/// A restore that cannot start is reported at once through RestoreTransactionFailedEvent.
	/// </summary>
	public bool RestoreTransactions()
	{
		if(mPurchase != null && mPurchase.RestoreTransactions())
		{
			return	true;
		}

		RestoreTransactionFailedEvent.Invoke();
		return	false;
	}

	protected override void Initialize()
	{
		mIsEnabled	= false;

		// The backend receives the platform's messages by name on this object, so it stays attached
		// here.
		mPurchase	= gameObject.AddComponent<ST_Purchase_Android>();
	}
}
