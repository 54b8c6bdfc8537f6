/*
 * Connects Unity to a Java billing activity over JNI and keeps a small saved history of purchase
 * records. Awake registers with the game-data store, finds the activity instance and its method
 * IDs, asks whether billing is supported, then loads the saved history. Requests go out through
 * the cached method IDs, and results come back as JSON strings to the On... handlers, which raise
 * ST_PurchaseManager events and clear the busy flag. mIsPurchasingProcess refuses a second request
 * or inventory query until a handler resets it. Each state change is matched against the history
 * by developer payload, so repeated reports are ignored.
 */
using System;
using System.Text;
using UnityEngine;

public class ST_Purchase_Android : MonoBehaviour, ST.IPurchase, ST.ISaveLoad
{
	/// <summary>
	/// One remembered purchase, keyed by the developer payload string that was sent with the
	/// purchase request.
	/// </summary>
	private struct PurchaseInformation
	{
		public string DeveloperPayload;
		public string ProductID;
		public string PurchaseState;
	}

	private const string ACTIVITY_PACKAGE = "com/summer/time/studio/STFramework/Unity";
	private const string ACTIVITY_CLASS_NAME = "UnityPurchaseActivity";

	/// <summary>
	/// Capacity of the history ring buffer. Once it is full, new records overwrite the oldest slot
	/// in turn.
	/// </summary>
	private const int INFORMATION_MAX = 64;

	private const string KEY = "STPA";
	private const string KEY_PAYLOAD = "Payload";
	private const string KEY_INFORMATION_COUNT = "InformationCount";
	private const string KEY_INFORMATION_INDEX = "InformationIndex";
	private const string KEY_INFORMATION_FORMAT = "Information_{0:000}_";
	private const string KEY_DEVELOPER_PAYLOAD = "OrderID";
	private const string KEY_PRODUCT_ID = "ProductID";
	private const string KEY_PURCHASE_STATE = "PurchaseState";

	private const string PURCHASE_STATE_PURCHASED = "PURCHASED";
	private const string PURCHASE_STATE_CANCELED = "CANCELED";
	private const string PURCHASE_STATE_REFUNDED = "REFUNDED";

	private bool mIsInitialize;
	private IntPtr mReference_Activity;
	private IntPtr mFunction_ClearProducts;
	private IntPtr mFunction_RegisterProduct_InApp;
	private IntPtr mFunction_CheckBillingSupported_InApp;
	private IntPtr mFunction_RequestPurchase_InApp;
	private IntPtr mFunction_QueryInventory;
	private ST.JSONParameters mJSONParameters;
	private bool mIsPurchase;
	private bool mIsPurchasingProcess;
	private bool mIsRestoreTransactions;
	/// <summary>
	/// The next developer payload number. It is sent as its decimal string and incremented after
	/// each accepted request, and Save persists it so restarts keep counting upward.
	/// </summary>
	private int mPayload;
	/// <summary>
	/// Number of valid records, capped at INFORMATION_MAX.
	/// </summary>
	private int mInformationCount;
	/// <summary>
	/// Slot that the next new record is written to. It wraps back to 0 after slot 63.
	/// </summary>
	private int mInformationIndex;
	private PurchaseInformation[] mInformations;

	void ST.ISaveLoad.Load(ST_GameData iGameData)
	{
		mPayload = iGameData.GetInt(KEY_PAYLOAD);
		mInformationCount = iGameData.GetInt(KEY_INFORMATION_COUNT);
		mInformationIndex = iGameData.GetInt(KEY_INFORMATION_INDEX);

		// The array is always allocated at full capacity, even if fewer records were saved,
		// because AddInformation writes by ring index up to INFORMATION_MAX - 1.
		mInformations = new PurchaseInformation[INFORMATION_MAX];

		for (int i = 0; i < mInformationCount; ++i)
		{
			// The index is zero-padded to three digits, so record 5 is stored under the key
			// "Information_005_".
			string tKey = string.Format(KEY_INFORMATION_FORMAT, i);

			mInformations[i].DeveloperPayload = iGameData.GetString(tKey, KEY_DEVELOPER_PAYLOAD, null);
			mInformations[i].ProductID = iGameData.GetString(tKey, KEY_PRODUCT_ID, null);
			mInformations[i].PurchaseState = iGameData.GetString(tKey, KEY_PURCHASE_STATE, null);
		}
	}

	void ST.ISaveLoad.Save(ST_GameData iGameData)
	{
		iGameData.SetInt(KEY_PAYLOAD, mPayload);
		iGameData.SetInt(KEY_INFORMATION_COUNT, mInformationCount);
		iGameData.SetInt(KEY_INFORMATION_INDEX, mInformationIndex);

		for (int i = 0; i < mInformationCount; ++i)
		{
			string tKey = string.Format(KEY_INFORMATION_FORMAT, i);
			iGameData.SetString(tKey, KEY_DEVELOPER_PAYLOAD, mInformations[i].DeveloperPayload);
			iGameData.SetString(tKey, KEY_PRODUCT_ID, mInformations[i].ProductID);
			iGameData.SetString(tKey, KEY_PURCHASE_STATE, mInformations[i].PurchaseState);
		}
	}

	void ST.ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
	}

	void ST.ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
	}

	public bool IsInitialize()
	{
		return mIsInitialize;
	}

	public bool RegisterProductBegin()
	{
		if (!IsInitialize())
			return false;

		// Clears the product list on the Java side before a new registration batch. The boolean
		// result is ignored.
		AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_ClearProducts, ST.JNIUtility.NO_PARAMS);

		return true;
	}

	public bool RegisterProductEnd()
	{
		return true;
	}

	public bool RegisterProduct_Consumable(string iProductID)
	{
		if (!IsInitialize())
			return false;

		// The boolean argument marks the product as consumable: true here, false in the
		// non-consumable variant.
		AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_RegisterProduct_InApp, ST.JNIUtility.MakeParams(iProductID, true));

		return true;
	}

	public bool RegisterProduct_NonConsumable(string iProductID)
	{
		if (!IsInitialize())
			return false;

		AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_RegisterProduct_InApp, ST.JNIUtility.MakeParams(iProductID, false));

		return true;
	}

	public bool RegisterProduct_Subscription(string iProductID)
	{
		// Subscriptions are not registered on this path, and this method always reports failure.
		return false;
	}

	public bool IsPurchase()
	{
		if (!IsInitialize())
			return false;

		return mIsPurchase;
	}

	public bool IsPurchasingProcess()
	{
		if (!IsInitialize())
			return false;

		return mIsPurchasingProcess;
	}

	public bool RequestPurchase(string iProductID)
	{
		if (!IsInitialize())
			return false;

		if (!IsPurchase())
			return false;

		if (IsPurchasingProcess())
			return false;

		// The current payload number goes out with the request. It advances only when the Java
		// call reports that the flow started, and it is saved at once so a restart cannot reuse
		// it. For example, mPayload 7 sends "7" and becomes 8.
		string tPayload = mPayload.ToString();
		mIsPurchasingProcess = AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_RequestPurchase_InApp, ST.JNIUtility.MakeParams(iProductID, tPayload));

		if (mIsPurchasingProcess)
		{
			mPayload += 1;
			SaveInformations();
		}

		return mIsPurchasingProcess;
	}

	public bool RestoreTransactions()
	{
		// A restore is an inventory query with a flag set. While the flag is set,
		// OnPurchaseStateChange reports unknown purchases as restored instead of succeeded.
		// OnQueryInventoryFinished then raises the restore-finished event and clears the flag.
		bool tResult = QueryInventory();

		if (tResult)
		{
			mIsRestoreTransactions = true;
		}

		return tResult;
	}

	public bool QueryInventory()
	{
		if (!IsInitialize())
			return false;

		if (!IsPurchase())
			return false;

		if (IsPurchasingProcess())
			return false;

		// Stays busy until OnQueryInventoryFinished runs, so purchase requests are refused in the
		// meantime.
		mIsPurchasingProcess = AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_QueryInventory, ST.JNIUtility.NO_PARAMS);

		return mIsPurchasingProcess;
	}
	
	/// <summary>
	/// None of the On... handlers is called within this class. Each takes one JSON string and
	/// parses it into the shared mJSONParameters.
	/// </summary>
	private void OnBillingSupported(string iJSONParameters)
	{
		mJSONParameters.SetParameters(iJSONParameters);

		mIsPurchase = mJSONParameters.GetBool("Supported");
	}

	private void OnPurchaseStateChange(string iJSONParameters)
	{
		// While the purchase manager reports not ready, the change is neither reported nor
		// recorded.
		if (!ST_Singleton<ST_PurchaseManager>.GetInstance().Is())
			return;

		mJSONParameters.SetParameters(iJSONParameters);

		string tPurchaseState = mJSONParameters.GetString(KEY_PURCHASE_STATE);
		string tProductID = mJSONParameters.GetString(KEY_PRODUCT_ID);
		string tDeveloperPayload = mJSONParameters.GetString("DeveloperPayload");

		PurchaseInformation tInformation;
		// A known payload means this purchase was seen before. An identical state is a duplicate
		// and returns without saving. A move from PURCHASED to CANCELED or REFUNDED raises the
		// refunded event. An unknown payload in state PURCHASED is new and is reported as
		// succeeded or, during a restore, as restored.
		if (GetInformation(out tInformation, tDeveloperPayload))
		{
			if (tInformation.ProductID == tProductID)
			{
				if (tInformation.PurchaseState == tPurchaseState)
					return;

				if (tInformation.PurchaseState == PURCHASE_STATE_PURCHASED)
				{
					if (tPurchaseState == PURCHASE_STATE_CANCELED)
					{
						ST_PurchaseManager.PurchaseRefundedEvent.Invoke(tProductID);
					}
					else
					if (tPurchaseState == PURCHASE_STATE_REFUNDED)
					{
						ST_PurchaseManager.PurchaseRefundedEvent.Invoke(tProductID);
					}
				}
			}
		}
		else
		{
			if (tPurchaseState == PURCHASE_STATE_PURCHASED)
			{
				if (!mIsRestoreTransactions)
				{
					ST_PurchaseManager.PurchaseSucceededEvent.Invoke(tProductID);
				}
				else
				{
					ST_PurchaseManager.PurchaseRestoredEvent.Invoke(tProductID);
				}
			}
		}

		// In every branch except the duplicate return, the latest state is stored and saved. It
		// overwrites the record with the same payload or takes the next ring slot.
		tInformation.DeveloperPayload = tDeveloperPayload;
		tInformation.ProductID = tProductID;
		tInformation.PurchaseState = tPurchaseState;

		AddInformation(tInformation);
		SaveInformations();
	}

	private void OnRequestPurchaseResponse(string iJSONParameters)
	{
		mJSONParameters.SetParameters(iJSONParameters);

		string tProductID = mJSONParameters.GetString(KEY_PRODUCT_ID);
		string tResponseCode = mJSONParameters.GetString("ResponseCode");

		if (tResponseCode == "RESULT_OK")
		{
			ST_PurchaseManager.RequestSucceededEvent.Invoke(tProductID);
		}
		else
		if (tResponseCode == "RESULT_USER_CANCELED")
		{
			ST_PurchaseManager.PurchaseCancelledEvent.Invoke(tProductID);
		}
		else
		{
			ST_PurchaseManager.PurchaseFailedEvent.Invoke(tProductID);
		}
		
		// Every response code, success or not, ends the busy state so that a new request can be
		// made.
		mIsPurchasingProcess = false;
	}

	private void OnQueryInventoryFinished(string iParameter)
	{
		mIsPurchasingProcess = false;

		if (mIsRestoreTransactions)
		{
			ST_PurchaseManager.RestoreTransactionSucceededEvent.Invoke();

			mIsRestoreTransactions = false;
		}
	}

	private void Initialize()
	{
		// Terminate runs first, so a repeated setup starts from cleared handles. If the class
		// lookup fails, the component stays uninitialized and the public calls return false.
		Terminate();

		string tClassName = ACTIVITY_CLASS_NAME;

		string tClassNameFull = ST.JNIUtility.CombinePackage(ACTIVITY_PACKAGE, tClassName);
		IntPtr tClassReference = ST.JNIUtility.GetClass(tClassNameFull);

		if (IntPtr.Zero.Equals(tClassReference))
			return;

		string tSignature;
		IntPtr tFieldID;
		IntPtr tResult;

		tSignature = ST.JNISignature.Class(tClassNameFull);
		// The activity instance is read from a static field and held as a global JNI reference, so
		// it stays valid across later calls.
		tFieldID = AndroidJNI.GetStaticFieldID(tClassReference, "sInstance", tSignature);
		tResult = AndroidJNI.GetStaticObjectField(tClassReference, tFieldID);
		mReference_Activity = AndroidJNI.NewGlobalRef(tResult);

		tFieldID = AndroidJNI.GetMethodID(tClassReference, "ClearProducts", ST.JNISignature.Function("Z"));
		mFunction_ClearProducts = tFieldID;

		tFieldID = AndroidJNI.GetMethodID(tClassReference, "RegisterProduct_InApp", ST.JNISignature.Function("Z", "Ljava/lang/String;", "Z"));
		mFunction_RegisterProduct_InApp = tFieldID;

		tFieldID = AndroidJNI.GetMethodID(tClassReference, "CheckBillingSupported_InApp", ST.JNISignature.Function("Z"));
		mFunction_CheckBillingSupported_InApp = tFieldID;

		tFieldID = AndroidJNI.GetMethodID(tClassReference, "RequestPurchase_InApp", ST.JNISignature.Function("Z", "Ljava/lang/String;", "Ljava/lang/String;"));
		mFunction_RequestPurchase_InApp = tFieldID;

		tFieldID = AndroidJNI.GetMethodID(tClassReference, "QueryInventory", ST.JNISignature.Function("Z"));
		mFunction_QueryInventory = tFieldID;

		mJSONParameters = new ST.JSONParameters();
		mIsInitialize = true;
		// mIsInitialize is set before this call. The support check decides IsPurchase, and
		// OnBillingSupported can update it later.
		mIsPurchase = AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_CheckBillingSupported_InApp, ST.JNIUtility.NO_PARAMS);
	}

	private void Terminate()
	{
		mIsInitialize = false;
		mReference_Activity = IntPtr.Zero;
		mFunction_ClearProducts = IntPtr.Zero;
		mFunction_RegisterProduct_InApp = IntPtr.Zero;
		mFunction_CheckBillingSupported_InApp = IntPtr.Zero;
		mFunction_RequestPurchase_InApp = IntPtr.Zero;
		mFunction_QueryInventory = IntPtr.Zero;
		mJSONParameters = null;
		mIsPurchase = false;
		mIsPurchasingProcess = false;
		mIsRestoreTransactions = false;
	}
	
	private void Awake()
	{
		// Registering under KEY comes before LoadInformations and SaveInformations, which address
		// the store by that same key.
		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);

		Initialize();
		LoadInformations();
	}

	private void OnDestroy()
	{
		Terminate();
	}

	private void OnSetupActivity()
	{
		Initialize();
	}

	private void OnDestroyActivity()
	{
		Terminate();
	}

	private void LoadInformations()
	{
		ST_Singleton<ST_GameData>.GetInstance().Load(KEY);
	}

	private void SaveInformations()
	{
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
	}

	/// <summary>
	/// Linear search over the valid records by payload. On a miss, the out value is an empty record
	/// for the caller to fill.
	/// </summary>
	private bool GetInformation(out PurchaseInformation oInfo, string iDeveloperPayload)
	{
		for (int i = 0; i < mInformationCount; ++i)
		{
			if (mInformations[i].DeveloperPayload == iDeveloperPayload)
			{
				oInfo = mInformations[i];

				return true;
			}
		}

		oInfo = new PurchaseInformation();

		return false;
	}

	private bool UpdateInformation(PurchaseInformation iInfo)
	{
		for (int i = 0; i < mInformationCount; ++i)
		{
			if (mInformations[i].DeveloperPayload == iInfo.DeveloperPayload)
			{
				mInformations[i] = iInfo;

				return true;
			}
		}

		return false;
	}

	private void AddInformation(PurchaseInformation iInfo)
	{
		if (UpdateInformation(iInfo))
			return;

		// Example: with 64 records and index 10, the new record replaces slot 10, the count stays
		// at 64, and the index becomes 11. At index 63 the index wraps to 0.
		mInformations[mInformationIndex] = iInfo;
		mInformationCount = Mathf.Min(++mInformationCount, INFORMATION_MAX);
		mInformationIndex = (++mInformationIndex) % INFORMATION_MAX;
	}
}
