/*
 * Runs the store screen: each show rebuilds one UI_Product row per product, and a product press
 * goes either to rewarded movie playback or to a purchase confirmation. Purchases and restores
 * take two steps: the press shows a yes/no dialog and records a pending product ID or restore
 * flag, and OnDialogFinish acts on it when the common dialog closes. A movie's reward is granted
 * by a coroutine several frames after playback ends, and all presses are refused while a movie is
 * pending. Presses are limited to one per frame through a flag cleared in LateUpdate.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
///		ストア
/// </summary>

public class Menu_Store : Menu_Shared {

	// Public Members

	public Transform		Store							= null;
	public Transform		EventMedal						= null;
	public BRIMEVO_ScrollList	ProductList						= null;					// プロダクトリスト


	// Private Members

	private UI_Coin			mCoinUI							= null;
	private UI_EventMedal	mMedalUI						= null;
	private bool			mIsPressedInFrame				= false;				// フレーム内にボタンが押されたか
	/// <summary>
	/// Set only when PlayMovie starts; while set, every button press is refused until
	/// DelaiedFinishMovie clears it.
	/// </summary>
	private	Product			mPlayingProduct					= null;
	/// <summary>
	/// Null means no purchase is awaiting confirmation.
	/// </summary>
	private string			mRequestProductID				= null;					// プロダクト購入リクエスト
	private bool			mRestoreRequest					= false;				// リストアリクエスト


	/// <summary>
	///		有効設定
	/// </summary>

	public override void SetEnable( bool iEnable, bool iIsBlind )
	{
		base.SetEnable( iEnable, iIsBlind );
		// The product list scrolls only while the menu is enabled.
		ProductList.SetEnabled( iEnable );
	}


	/// <summary>
	///		ステータス更新
	/// </summary>

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		// Both can be null, since Awake creates them only when a UI manager exists.
		if( mCoinUI != null ) {
			mCoinUI.UpdateStatus();
		}
		if( mMedalUI != null ) {
			mMedalUI.UpdateStatus();
		}

		// プロダクト
		foreach( BRIMEVO_ScrollListItem lItem in ProductList.GetItems() ) {
			UI_Product	lProductUI	= lItem.GetComponent<UI_Product>();
			lProductUI.UpdateStatus();
		}
	}


	/// <summary>
	///		ボタンが押された
	/// </summary>

	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
	{
		ST_SceneManager	lSceneManager		= ST_Singleton<ST_SceneManager>.GetInstance();
		ST_GameStrings	lGameStrings		= ST_Singleton<ST_GameStrings>.GetInstance();
		ST_UIManager	lUIManager			= ST_Singleton<ST_UIManager>.GetInstance();
		Products		lProducts			= Products.GetInstance();

		if( lSceneManager.IsChangeScene() ) {
			return false;
		}
		if( IsTerminate() ) {
			return false;
		}
		if( !IsEnable() ) {
			return false;
		}
		if( mIsPressedInFrame ) {
			return false;
		}
		if( mPlayingProduct != null ) {
			return false;
		}

		// Product rows carry their Product as the button parameter.
		if( iButton.IsParameter<Product>() ) {
			Product	lProduct	= iButton.GetParameter<Product>();
			if( lProduct != null ) {
				// 動画
				if( lProduct.Type == ProductType.MOVIE ) {
					MovieManager	lMovieManager	= ST_Singleton<MovieManager>.GetInstance();
					// On failure a dialog is shown and nothing is recorded, so presses stay open.
					if( !lMovieManager.PlayMovie( lProduct.ID, OnFinishMovie ) ) {
						lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Movie_Failed" ) );
					}
					else {
						mPlayingProduct	= lProduct;
					}
				}
				else {
					// Purchase checks run in order: purchases not allowed, a purchase in progress,
					// ads already disabled, then coin capacity.
					if( !lProducts.IsPurchase() ) {
						lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Store_PurchaseLimited" ) );
					}
					else if( lProducts.IsPurchaseProcess() ) {
						lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Store_PurchaseProcess" ) );
					}
					// 既に課金しているか	※サーバーから返却された値を使用したいので、上のProducts.IsPurchaseProcess()チェックも含む
					else if( lProduct.Type == ProductType.DISABLE_ADS && ST_Singleton<Game>.GetInstance().IsDisableAds() ) {
						lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Store_AlreadyPurchased" ) );
					}
					else {
						// その他
						bool	lPurchase	= true;
						// コインはポケット最大数になるまで消費しない
						if( lProduct.Type == ProductType.COIN ) {
							GamePlayer	lPlayer	= ST_Singleton<GamePlayer>.GetInstance();
							int			lCoin	= lPlayer.GetCoin();
							// A trial add: AddCoin returns how many coins fit, and the old total
							// is restored; for example a 100-coin product with room for 40 is
							// refused.
							int			lAdd	= lPlayer.AddCoin( lProduct.Count );
							lPlayer.SetCoin( lCoin );	// 減ってるかもしれないので戻す
							if( lAdd < lProduct.Count ) {
								lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Store_TooManyPocket" ) );
								lPurchase	= false;
							}
						}

						// 購入処理
						if( lPurchase ) {
							string	lMessage	= ST_GameStrings.GetInstance().GetString( "Store_PurchaseQuestion", lProduct.GetName() );
							// The product is recorded only if the dialog was booted.
							if( lUIManager.BootCommonDialogYesNo( gameObject, lMessage ) ) {
								mRequestProductID	= lProduct.ID;
							}
						}
					}
				}
			}

			UpdateStatus();
			mIsPressedInFrame = true;
			return true;
		}

		// リストア
		if( iButton.name == "Restore" ) {
			if( !lProducts.IsPurchase() ) {
				lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Store_PurchaseLimited" ) );
			}
			else if( lProducts.IsPurchaseProcess() ) {
				lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Store_PurchaseProcess" ) );
			}
			else {
				// 広告削除は、購入不可能になることはないので、ない場合を考慮しない
				Product	lDisableAds	= lProducts.GetProduct( "ancientsurfer2_disable_ads" );
				// Restore is offered only when the disable-ads product exists; the dialog names
				// it.
				if( lDisableAds != null ) {
					string	lMessage	= ST_GameStrings.GetInstance().GetString( "Store_RestoreQuestion", lDisableAds.GetName() );
					mRestoreRequest		= lUIManager.BootCommonDialogYesNo( gameObject, lMessage );
				}
			}

			mIsPressedInFrame = true;
			return true;
		}

		// 共通
		if( base.OnButtonPressed( iButton ) ) {
			mIsPressedInFrame = true;
			return true;
		}

		return false;
	}


	/// <summary>
	///		戻ってきた場合
	/// </summary>

	protected override void OnBack()
	{
		// Marks the frame as used after the base handles back, so no button press follows it.
		base.OnBack();

		// オーバーラップしても問題ないんで、フレーム内にボタン処理が１つでも行われた場合
		// 後のボタン処理を無効とする
		mIsPressedInFrame = true;
	}


	/// <summary>
	///		表示
	/// </summary>

	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		// 初期化
		mIsPressedInFrame		= false;
		mPlayingProduct			= null;
		mRequestProductID		= null;
		mRestoreRequest			= false;

		// プロダクトリスト
		ProductList.ClearItems( true );
		ST_UIManager	lUIManager	= ST_Singleton<ST_UIManager>.GetInstance();
		// One row per product; each is added to the list before SetUp binds its product.
		foreach( Product lProduct in Products.GetInstance().GetProducts() ) {
			UI_Product	lUI	= lUIManager.Create<UI_Product>( "UI_Product" );

			// リストアイテムを取得して、割り当てプロダクトを設定
			ProductList.AddItem( lUI.GetComponent<BRIMEVO_ScrollListItem>() );
			lUI.SetUp( lProduct );
		}

		UpdateStatus();
		UpdateAlpha();
	}


	/// <summary>
	///		初期化
	/// </summary>

	protected override void Awake()
	{
		// 親クラス処理
		base.Awake();

		ST_UIManager	lUIManager	= ST_Singleton<ST_UIManager>.GetInstance();
		// Without a UI manager the coin and medal displays are not created.
		if( lUIManager != null ) {
			// コイン生成
			mCoinUI	= lUIManager.Create<UI_Coin>( "UI_Coin", Store );
			// イベントメダル生成
			mMedalUI	= lUIManager.Create<UI_EventMedal>( "UI_EventMedal", EventMedal );

			// 初期化
			mCoinUI.SetUp();
			mMedalUI.SetUp();

			// コイン部分はチュートリアルで触れないので移動可能にはしない
			TutorialManager.SetButtons( mCoinUI, false );
		}
		mIsPressedInFrame	= false;
		mPlayingProduct		= null;
		mRequestProductID	= null;
		mRestoreRequest		= false;
	}


	/// <summary>
	///		更新終端
	/// </summary>

	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}


	/// <summary>
	///		ダイアログ終了
	/// </summary>

	protected override bool OnDialogFinish( BRIMEVO_Dialog iDialog )
	{
		// Restore is checked before purchase; each flag is cleared whatever the answer.
		if( base.OnDialogFinish( iDialog ) ) {
			return true;
		}
		string	lDialogName	= ST_Settings.GetInstance().UIName_CommonDialog;
		// 共通ダイアログ
		if( iDialog.name == lDialogName ) {
			// リストア確認
			if( mRestoreRequest ) {
				if( iDialog.GetResult() == Button.YES ) {
					ST_Singleton<ST_PurchaseManager>.GetInstance().RestoreTransactions();
				}
				mRestoreRequest = false;
				return true;
			}
			// 購入確認
			if( mRequestProductID != null ) {
				if( iDialog.GetResult() == Button.YES ) {
					Products.RequestPurchase( mRequestProductID );
				}
				mRequestProductID	= null;
				return true;
			}
		}
		return false;
	}


	/// <summary>
	///		動画終了通知
	/// </summary>

	private void OnFinishMovie( bool iIsSucceeded, bool iIsSkipped )
	{
		// Reward handling is deferred to a coroutine.
		StartCoroutine( DelaiedFinishMovie( iIsSucceeded, iIsSkipped ) );
	}


	/// <summary>
	///		動画終了後の遅延描画
	/// </summary>

	IEnumerator DelaiedFinishMovie( bool iIsSucceeded, bool iIsSkipped )
	{
		// 動画終了が復帰直後（数フレーム後）になるので、数フレームまっとく
		yield return null;
		// Eight yields wait eight frames before any dialog is shown.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		ST_UIManager	lUIManager		= ST_UIManager.GetInstance();
		ST_GameStrings	lGameStrings	= ST_GameStrings.GetInstance();
		// A reward is given only when playback succeeded, was not skipped and a product is still
		// recorded; a skip gives nothing and shows no dialog.
		if( iIsSucceeded ) {
			// キャンセルでなければ
			if( !iIsSkipped && mPlayingProduct != null ) {
				// イベントメダル
				ST_Singleton<GamePlayer>.GetInstance().AddEventMedal( mPlayingProduct.Count );
				ST_Singleton<ST_GameData>.GetInstance().Save();

				// 完了ダイアログ
				lUIManager.BootCommonDialogOK(
					gameObject,
					lGameStrings.GetString( "Movie_RewardFormat", mPlayingProduct.Count )
				);
			}
		}
		else {
			// 失敗ダイアログ
			lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Movie_Failed" ) );
		}
		// Cleared in every case so store presses work again.
		mPlayingProduct	= null;

		ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
	}
}
