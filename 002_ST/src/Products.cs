/*
 * Keeps the product catalog loaded from XML/Products.st and turns purchase manager events into
 * in-game rewards and dialogs. Initialize builds the ID map, registers the save data under PRODUCT
 * and hooks seven purchase manager events; Start then registers each product with the purchase
 * manager as consumable or non-consumable. Each event queues a Purchase holding a product ID and a
 * state string, saves it, and tries to show it. OpenPurchaseDialog, retried each frame by Update,
 * takes one entry at a time, applies the grant or refund, saves and boots a dialog. It waits while
 * the openable flag is off or a purchase dialog is already up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ST;

public class Products : ST_Singleton<Products>, ST.ISaveLoad
{
	// 名前のフォーマット.
	private const string NAME_FORMAT = "Product_Name_{0:000}";

	// セーブデータのキー.
	private const string KEY = "PRODUCT";
	/// <summary>
	/// Save data keys. FORMAT_PURCHASE_PREFIX zero-pads the queue index, so entry 0 is stored under
	/// Purchase_000 and entry 12 under Purchase_012.
	/// </summary>
	private const string KEY_PURCHASE_COUNT = "PurchaseCount";
	private const string FORMAT_PURCHASE_PREFIX = "Purchase_{0:000}";
	private const string KEY_PRODUCT_ID = "ID";
	private const string KEY_STATE = "State";
	/// <summary>
	/// State strings stored in each Purchase. They are also appended to Products_PurchaseMessage_
	/// to pick the dialog text, so renaming one changes both the saved data and the string key
	/// looked up.
	/// </summary>
	private const string PURCHASE_STATE_SUCCEEDED = "Succeeded";
	private const string PURCHASE_STATE_CANCELLED = "Cancelled";
	private const string PURCHASE_STATE_REFUNDED = "Refunded";
	private const string PURCHASE_STATE_FAILED = "Failed";
	private const string PURCHASE_STATE_RESTORED = "Restored";
	private const string PURCHASE_STATE_RESTORE_SUCCEEDED = "RestoredSucceeded";
	private const string PURCHASE_STATE_RESTORE_FAILED = "RestoredFailed";

	private ProductsXML mXML;

	// 商品のマップ.
	private IdentifiableMap<string, Product> mProductMap;

	// 課金キュー.
	private Queue<Purchase> mPurchases;

	// ダイアログを開けるか.
	private bool mIsOpenableDialog;

	// ダイアログを開くか.
	private bool mIsOpenDialog;

	// データの読み込み.
	void ISaveLoad.Load(ST_GameData iGameData)
	{
		// Rebuilds the pending queue from save data. An entry whose ID or state is missing reads
		// as null and is skipped by EnqueuePurchase, so the queue can come back shorter than the
		// stored count.
		int aCount = iGameData.GetInt(KEY_PURCHASE_COUNT, 0);
		for(int i=0; i<aCount; ++i){
			string aPrefix = string.Format(FORMAT_PURCHASE_PREFIX, i);
			this.EnqueuePurchase(iGameData.GetString(aPrefix, KEY_PRODUCT_ID, null), iGameData.GetString(aPrefix, KEY_STATE, null));
		}
	}

	// データの保存.
	void ISaveLoad.Save(ST_GameData iGameData)
	{
		// Writes the whole pending queue in order without removing anything. Two entries, for
		// example, give PurchaseCount 2 with prefixes Purchase_000 and Purchase_001, which Load
		// reads back in the same order.
		iGameData.SetInt(KEY_PURCHASE_COUNT, mPurchases.Count);
		int i=0;
		foreach(Purchase p in mPurchases){
			string aPrefix =  string.Format(FORMAT_PURCHASE_PREFIX, i);
			iGameData.SetString(aPrefix, KEY_PRODUCT_ID, p.ProductID);
			iGameData.SetString(aPrefix, KEY_STATE, p.State);
			++i;
		}
	}

	// データのリセット開始直前.
	void ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
	}

	// データのリセット終了直後.
	void ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
	}

	// 商品一覧の取得.
	public Product[] GetProducts()
	{
		return mXML.List;
	}

	// 商品の取得.
	public Product GetProduct(string iID)
	{
		// Returns null for an ID not in the XML list, and OpenPurchaseDialog and PurchaseComplete
		// use that to skip entries they cannot apply.
		return ( mProductMap.ContainsKey(iID) ) ? mProductMap[iID] : null;
	}

	// 課金中か.
	public bool IsPurchase()
	{
		return ST_Singleton<ST_PurchaseManager>.GetInstance().IsPurchase();
	}

	// 課金処理中か.
	public bool IsPurchaseProcess()
	{
		return ST_Singleton<ST_PurchaseManager>.GetInstance().IsPurchasingProcess();
	}

	// ダイアログを開けるかを設定.
	public void SetOpenableDialog(bool iIs)
	{
		mIsOpenableDialog = iIs;
	}

	// ダイアログを開けるかの取得.
	public bool IsOpenableDialog()
	{
		return mIsOpenableDialog;
	}

	// 名前の取得.
	public static string GetName(string iID)
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(NAME_FORMAT, iID));
	}

	// 課金リクエスト.
	public static bool RequestPurchase(string iProductID)
	{
		return ST_Singleton<ST_PurchaseManager>.GetInstance().RequestPurchase(iProductID);
	}
	
	public void GetVideoReward( string iProductID )
	{
	}

	// 初期化.
	protected override void Initialize()
	{
		mXML = XMLManager.Get<ProductsXML>("XML/Products.st", false);
		// The map is built from the same array that GetProducts returns, so lookups and store
		// registration cover the same products.
		mProductMap = new IdentifiableMap<string, Product>(mXML.List, string.Empty);
		mPurchases = new Queue<Purchase>();
		mIsOpenableDialog = false;
		mIsOpenDialog = true;

		// The queue is created above, before registering, because Load and Save both work on it.
		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);

		// Each handler follows the same steps: enqueue, save the PRODUCT key, then try to open the
		// dialog. OnDestroy removes them again.
		ST_PurchaseManager.PurchaseSucceededEvent += OnPurchaseSucceeded;
		ST_PurchaseManager.PurchaseCancelledEvent += OnPurchaseCancelled;
		ST_PurchaseManager.PurchaseRefundedEvent += OnPurchaseRefunded;
		ST_PurchaseManager.PurchaseFailedEvent += OnPurchaseFailed;
		ST_PurchaseManager.PurchaseRestoredEvent += OnPurchaseRestored;
		ST_PurchaseManager.RestoreTransactionSucceededEvent += OnRestoreTransactionSucceeded;
		ST_PurchaseManager.RestoreTransactionFailedEvent += OnRestoreTransactionFailed;
		
		ST_Singleton<ST_PurchaseManager> .GetInstance().SetEnabled(true);
	}

	// 開始.
	private void Start()
	{
		ST_PurchaseManager aManager = ST_Singleton<ST_PurchaseManager>.GetInstance();

		// Products are registered only when RegisterProductBegin returns true, and
		// RegisterProductEnd is called only in that case to close the batch.
		if(aManager.RegisterProductBegin()){
			foreach(Product p in this.GetProducts()){
				if(p.IsConsumable) aManager.RegisterProduct_Consumable(p.ID);
				else aManager.RegisterProduct_NonConsumable(p.ID);
			}
			aManager.RegisterProductEnd();
		}
	}

	// 破棄.
	private void OnDestroy()
	{
		// Only the current singleton instance tears down, so destroying any other Products object
		// leaves the purchase manager enabled and its handlers attached.
		if( this != ST_Singleton<Products>.GetInstance() ) return;

		if( ST_Singleton<ST_PurchaseManager>.GetInstance() != null ){
			ST_Singleton<ST_PurchaseManager>.GetInstance().SetEnabled(false);
		}

		ST_PurchaseManager.PurchaseSucceededEvent -= this.OnPurchaseSucceeded;
		ST_PurchaseManager.PurchaseCancelledEvent -= this.OnPurchaseCancelled;
		ST_PurchaseManager.PurchaseRefundedEvent -= this.OnPurchaseRefunded;
		ST_PurchaseManager.PurchaseFailedEvent -= this.OnPurchaseFailed;
		ST_PurchaseManager.PurchaseRestoredEvent -= this.OnPurchaseRestored;
		ST_PurchaseManager.RestoreTransactionSucceededEvent -= this.OnRestoreTransactionSucceeded;
		ST_PurchaseManager.RestoreTransactionFailedEvent -= this.OnRestoreTransactionFailed;
	}

	// 課金成功時.
	private void OnPurchaseSucceeded(string iProductID)
	{
		// The queued result is saved before anything is granted. The grant itself happens later,
		// when OpenPurchaseDialog takes the entry.
		this.EnqueuePurchase(iProductID, PURCHASE_STATE_SUCCEEDED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// 課金キャンセル時.
	private void OnPurchaseCancelled(string iProductID)
	{
		this.EnqueuePurchase(iProductID, PURCHASE_STATE_CANCELLED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// 課金払い戻し時.
	private void OnPurchaseRefunded(string iProductID)
	{
		this.EnqueuePurchase(iProductID, PURCHASE_STATE_REFUNDED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// 課金失敗時.
	private void OnPurchaseFailed(string iProductID)
	{
		this.EnqueuePurchase(iProductID, PURCHASE_STATE_FAILED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// 課金復元時.
	private void OnPurchaseRestored(string iProductID)
	{
		this.EnqueuePurchase(iProductID, PURCHASE_STATE_RESTORED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// リストア成功時.
	private void OnRestoreTransactionSucceeded()
	{
		// Restore results carry an empty product ID. This passes the null check in
		// EnqueuePurchase, and OpenPurchaseDialog later skips the product lookup for these states.
		this.EnqueuePurchase(string.Empty, PURCHASE_STATE_RESTORE_SUCCEEDED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// リストア失敗時.
	private void OnRestoreTransactionFailed()
	{
		this.EnqueuePurchase(string.Empty, PURCHASE_STATE_RESTORE_FAILED);
		ST_Singleton<ST_GameData>.GetInstance().Save(KEY);
		OpenPurchaseDialog();
	}

	// 課金のキューイング.
	private void EnqueuePurchase(string iProductID, string iState)
	{
		// A null ID or state, as Load reads for missing entries, is ignored. An empty ID is
		// accepted.
		if(iProductID == null || iState == null) return;

		Purchase aPurchase = new Purchase();
		aPurchase.ProductID = iProductID;
		aPurchase.State = iState;
		mPurchases.Enqueue(aPurchase);
	}

	// 課金ダイアログを開く.
	private void OpenPurchaseDialog()
	{
		// Each early return leaves the entry queued, so Update retries on the next frame. The
		// IsBootPurchaseDialog check keeps it to one dialog at a time.
		if(!mIsOpenableDialog) return;
		if(!mIsOpenDialog) return;
		if(mPurchases.Count == 0) return;

		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		if(aUIManager.IsBootPurchaseDialog()) return;
		
		// The entry leaves the queue here. If its product ID is unknown, the method returns below
		// without a dialog or a save, and the entry is gone.
		Purchase aPurchase = mPurchases.Dequeue();
		Product aProduct = null;
		if(aPurchase.State == PURCHASE_STATE_RESTORE_SUCCEEDED){
		}else if(aPurchase.State == PURCHASE_STATE_RESTORE_FAILED){
		}else{
			aProduct = GetProduct(aPurchase.ProductID);
			if(aProduct == null) return;
			
			if(aPurchase.State == PURCHASE_STATE_SUCCEEDED){
				this.PurchaseComplete(aPurchase.ProductID);
			}else if(aPurchase.State == PURCHASE_STATE_REFUNDED){
				// A refund undoes PurchaseComplete. Ads are enabled again, and the same Count of
				// coins or medals is subtracted; a 100-coin product refunded calls AddCoin(-100).
				// Other product types change nothing.
				switch( aProduct.Type ){
					case ProductType.DISABLE_ADS:
						ST_Singleton<Game>.GetInstance().SetDisableAds(false);
						break;
					case ProductType.COIN:
						ST_Singleton<GamePlayer>.GetInstance().AddCoin(-aProduct.Count);
						break;
					case ProductType.MEDAL:
						ST_Singleton<GamePlayer>.GetInstance().AddEventMedal(-aProduct.Count);
						break;
				}
			}

			aUIManager.UpdateStatusAll();
		}

		// Game data is saved after the grant or refund has been applied, so what is written
		// already reflects it.
		ST_Singleton<ST_GameData>.GetInstance().Save();
		aUIManager.UpdateStatusAll();
		
		ST_GameStrings aStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		// The key is the state appended to the prefix, for example
		// Products_PurchaseMessage_Refunded. Only product entries fill {0} with the product name;
		// restore entries use the text as is.
		string aMessage = aStrings.GetString("Products_PurchaseMessage_" + aPurchase.State);
		if(aProduct != null){
			aMessage = string.Format(aMessage, aProduct.GetName());
		}
		aUIManager.BootPurchaseDialog(gameObject, aMessage);
	}

	// 課金完了処理.
	private void PurchaseComplete(string iProductID)
	{
		Product aProduct = GetProduct(iProductID);
		if(aProduct == null) return;
		
		// Grants by product type: DISABLE_ADS turns ads off, and COIN and MEDAL add the product's
		// Count. Any other type grants nothing.
		switch( aProduct.Type ){
			case ProductType.DISABLE_ADS:
				ST_Singleton<Game>.GetInstance().SetDisableAds(true);
				break;
			case ProductType.COIN:
				ST_Singleton<GamePlayer>.GetInstance().AddCoin(aProduct.Count);
				break;
			case ProductType.MEDAL:
				ST_Singleton<GamePlayer>.GetInstance().AddEventMedal(aProduct.Count);
				break;
		}
	}

	// 更新.
	private void Update()
	{
		// Retries every frame while results are pending, so entries queued while dialogs were
		// blocked, or loaded from save data, are shown once the guards allow.
		if(mPurchases.Count > 0){
			this.OpenPurchaseDialog();
		}
	}
	
	// 課金情報.
	[Serializable]
	private class Purchase
	{
		public string ProductID;
		public string State;
	}
}
