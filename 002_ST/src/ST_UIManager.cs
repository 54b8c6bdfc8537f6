/*
 * Singleton that loads UI prefabs from a folder set in ST_Settings, instantiates them under
 * itself, and tracks menus and dialogs by name in mMenuMap so that each name maps to one instance.
 * The Boot methods fetch or create a menu through GetMenu and refuse to boot one that is already
 * booted, while DestroyUnusedMenus removes menus that are not booted. The class also owns a
 * loading screen, an ESCAPE button action sent to booted menus, and raycast tests against UI
 * layers through the tagged UI camera. It scales its own x axis to match the screen aspect and
 * passes that scale to each ST_IUIBase component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BRIMEVO_ButtonAction))]
public class ST_UIManager : ST_Singleton<ST_UIManager>
{
	//========================================================================
	//	メンバ変数.
	//========================================================================
	private	Camera	mCamera;
	
	/// <summary>
	/// A name can map to null after a lookup that did not create the menu, so every reader skips
	/// null entries.
	/// </summary>
	private	MenuDictionary	mMenuMap;
	/// <summary>
	/// The loading screen is kept outside mMenuMap and exists only between StartLoading and
	/// FinishLoading.
	/// </summary>
	private	BRIMEVO_Loading	mLoading;
	private	BRIMEVO_ButtonAction	mEscapeAction;
	private	bool	mIsUpdateTransform;
	
	//========================================================================
	//	定数.
	//========================================================================
	private static readonly LayerMask	BETWEEN_IGNORE		= ST.Unity.GetLayerMask(ST.Layer.UI);
	/// <summary>
	/// The plain IsBetween tests hit only the UI layer. The DontIgnore variants also count
	/// colliders on UI_IGNORE_RAYCAST.
	/// </summary>
	private static readonly LayerMask	BETWEEN_DONT_IGNORE	= ST.Unity.GetLayerMask(ST.Layer.UI, ST.Layer.UI_IGNORE_RAYCAST);
	
	//========================================================================
	//	アクセサ.
	//========================================================================
	// Transformを更新するかどうかを指定する.
	public void SetUpdateTransform(bool iIs) { mIsUpdateTransform = iIs; }
	
	// Transformの更新を行うかどうかを返す.
	public bool IsUpdateTransform() { return mIsUpdateTransform; }
	
	//========================================================================
	//	パブリック.
	//========================================================================
	/**
	 * カメラを取得する.
	 * @retval	カメラ.
	 */
	public Camera GetCamera()
	{
		if (mCamera == null)
		{
			// The camera is found by tag and cached. If no match is found, null is returned and
			// the search runs again on the next call.
			mCamera = ST.Unity.FindWithTag<Camera>("ST_UI_Camera");
		}
		return mCamera;
	}
	
	/**
	 * メッセージダイアログ(OKのみ)を起動する.
	 * 共通ダイアログの呼び出しが同時に行われた時には呼ばれない.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @param	iMessage		メッセージ.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootCommonDialogOK(GameObject iResumeObject, string iMessage)
	{
		// OK and YES/NO calls share this dialog name, so they share one instance, and a second
		// call fails while the first dialog is booted.
		return BootDialogOK(ST_Settings.GetInstance().UIName_CommonDialog, iResumeObject, iMessage);
	}
	
	/**
	 * メッセージダイアログ(YES/NO)を起動する.
	 * 共通ダイアログの呼び出しが同時に行われた時には呼ばれない.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @param	iMessage		メッセージ.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootCommonDialogYesNo(GameObject iResumeObject, string iMessage)
	{
		return BootDialogYesNo(ST_Settings.GetInstance().UIName_CommonDialog, iResumeObject, iMessage);
	}
	
	/**
	 * メッセージダイアログ(OKのみ)が呼び出されているか.
	 * @retval	呼び出されている場合にはtrueを返す.
	 */
	public bool IsBootCommonDialog()
	{
		return IsBootDialog(ST_Settings.GetInstance().UIName_CommonDialog);
	}
	
	/**
	 * メッセージダイアログ(OKのみ)を起動する.
	 * 購入ダイアログの呼び出しが同時に行われた時には呼ばれない.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @param	iMessage		メッセージ.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootPurchaseDialog(GameObject iResumeObject, string iMessage)
	{
		return BootDialogOK(ST_Settings.GetInstance().UIName_PurchaseDialog, iResumeObject, iMessage);
	}
	
	/**
	 * 購入ダイアログが呼び出されているか.
	 * @retval	呼び出されている場合にはtrueを返す.
	 */
	public bool IsBootPurchaseDialog()
	{
		return IsBootDialog(ST_Settings.GetInstance().UIName_PurchaseDialog);
	}
	
	/**
	 * メッセージダイアログ(OK)を起動する.
	 * @param	iName			名前.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @param	iMessage		メッセージ.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootDialogOK(string iName, GameObject iResumeObject, string iMessage)
	{
		return BootDialog(iName, iResumeObject, iMessage, Button.OK);
	}
	
	/**
	 * メッセージダイアログ(YES/NO)を起動する.
	 * @param	iName			名前.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @param	iMessage		メッセージ.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootDialogYesNo(string iName, GameObject iResumeObject, string iMessage)
	{
		return BootDialog(iName, iResumeObject, iMessage, Button.NO, Button.YES);
	}
	
	/**
	 * ダイアログを起動する.
	 * @param	iName			名前.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @param	iMessage		メッセージ.
	 * @param	iButtons		ボタン.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootDialog(string iName, GameObject iResumeObject, string iMessage, params Button[] iButtons)
	{
		// 生成して取得する.
		BRIMEVO_Dialog aDialog	= GetMenu<BRIMEVO_Dialog>(iName, true);
		// The result is null if the prefab cannot be loaded or lacks the component, or if the
		// entry under this name is not a BRIMEVO_Dialog.
		if (aDialog == null)
		{
			return false;
		}
		
		// A booted dialog is left as it is, so a second caller gets false and the first message is
		// not replaced.
		if (aDialog.IsBoot())
		{
			return false;
		}
		
		// SetUp runs before Boot. If SetUp fails, the dialog stays created but is not booted.
		if (!aDialog.SetUp(iMessage, iButtons))
		{
			return false;
		}
		
		aDialog.Boot(iResumeObject);
		
		return true;
	}
	
	/**
	 * ダイアログが呼び出されているか.
	 * @param	iName	名前.
	 * @retval	呼び出されている場合にはtrueを返す.
	 */
	public bool IsBootDialog(string iName)
	{
		BRIMEVO_Dialog aDialog	= GetMenu<BRIMEVO_Dialog>(iName, false);
		
		return (aDialog != null && aDialog.IsBoot());
	}
	
	/**
	 * メニューを起動する.
	 * @param	iName	名前.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootMenu(string iName)
	{
		// The cast selects the GameObject overload, because a bare null would be ambiguous with
		// the BRIMEVO_Menu overload.
		return BootMenu(iName, (GameObject) null);
	}
	
	/**
	 * メニューを起動する.
	 * @param	iName			名前.
	 * @param	iResumeObject	戻り値がある場合の再開対象オブジェクト.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootMenu(string iName, GameObject iResumeObject)
	{
		// 生成して取得する.
		BRIMEVO_Menu aMenu	= GetMenu<BRIMEVO_Menu>(iName, true);
		if (aMenu == null)
		{
			return false;
		}
		
		if (aMenu.IsBoot())
		{
			return false;
		}
		
		aMenu.Boot(iResumeObject);
		
		return true;
	}
	
	/**
	 * メニューを起動する.
	 * @param	iName		名前.
	 * @param	iParent	親メニュー.
	 * @retval	呼び出しに成功したらtrueを返す.
	 */
	public bool BootMenu(string iName, BRIMEVO_Menu iParent)
	{
		BRIMEVO_Menu aMenu	= GetMenu<BRIMEVO_Menu>(iName, true);
		if (aMenu == null)
		{
			return false;
		}
		
		if (aMenu.IsBoot())
		{
			return false;
		}
		
		// Booting is handed to the parent menu here, and a null iParent throws.
		iParent.BootChild(aMenu);
		
		return true;
	}
	
	/**
	 * メニューを取得する.
	 * @param	iName		メニュー名.
	 * @param	iIsCreate	取得に失敗した場合には、生成する場合はtrue.
	 * @return	メニュー.
	 */
	public T_MENU GetMenu<T_MENU>(string iName, bool iIsCreate = true) where T_MENU : BRIMEVO_Menu
	{
		// An unknown name first gets a null entry so that the indexer below cannot throw. That
		// null is replaced only when iIsCreate is true.
		if (!mMenuMap.ContainsKey(iName))
		{
			mMenuMap.Add(iName, null);
		}
		
		BRIMEVO_Menu aMenu	= mMenuMap[iName];
		
		if (aMenu == null && iIsCreate)
		{
			// If loading fails, null is stored, and creation is tried again on the next call.
			aMenu				= Create<T_MENU>(iName);
			mMenuMap[iName]	= aMenu;
		}
		
		// If the stored menu is not a T_MENU, null is returned and no new menu is created.
		return aMenu as T_MENU;
	}
	
	/**
	 * 使用していないメニューを削除する.
	 */
	public void DestroyUnusedMenus()
	{
		// Keys are copied first because entries are removed inside the loop, and removal would
		// invalidate an enumerator over the dictionary.
		string[]	aMenuList	= new string[mMenuMap.Count];
		
		mMenuMap.Keys.CopyTo(aMenuList, 0);
		
		foreach (string aMenuName in aMenuList)
		{
			BRIMEVO_Menu	aMenu	= mMenuMap[aMenuName];
			// Null entries remain. Only menus that exist and are not booted are destroyed, with a
			// deferred Destroy, and removed from the map.
			if (aMenu != null && !aMenu.IsBoot())
			{
				Destroy(aMenu.gameObject);
				mMenuMap.Remove(aMenuName);
			}
		}
	}
	
	/**
	 * リソースからオブジェクトを生成する.
	 * @param	iName	リソース名.
	 * @retval	生成したオブジェクト.
	 */
	public T_TYPE Create<T_TYPE>(string iName) where T_TYPE : Component
	{
		return Create<T_TYPE>(iName, false);
	}
	
	/**
	 * リソースからオブジェクトを生成する.
	 * @param	iName		リソース名.
	 * @param	iParent	親.
	 * @retval	生成したオブジェクト.
	 */
	public T_TYPE Create<T_TYPE>(string iName, Transform iParent) where T_TYPE : Component
	{
		return Create<T_TYPE>(iName, iParent, false);
	}
	
	/**
	 * リソースからオブジェクトを生成する.
	 * @param	iName		リソース名.
	 * @param	iIsLocalize	ローカライズを許可する場合はtrue. (iPath は既にローカライズ済の場合は false)
	 * @retval	生成したオブジェクト.
	 */
	public T_TYPE Create<T_TYPE>(string iName, bool iIsLocalize) where T_TYPE : Component
	{
		// The default parent is this manager, so the created UI inherits the manager's aspect
		// scale.
		return Create<T_TYPE>(iName, transform, iIsLocalize);
	}
	
	/**
	 * リソースからオブジェクトを生成する.
	 * @param	iName		リソース名.
	 * @param	iParent	親.
	 * @param	iIsLocalize	ローカライズを許可する場合はtrue. (iPath は既にローカライズ済の場合は false)
	 * @retval	生成したオブジェクト.
	 */
	public T_TYPE Create<T_TYPE>(string iName, Transform iParent, bool iIsLocalize) where T_TYPE : Component
	{
		ST_Localize aLocalize	= ST_Localize.GetInstance();
		
		//----------------------------------------
		string aPath	= ST_Settings.GetInstance().UIResourcePath + "/" + iName;
		
		Transform aTransform	= null;
		
		//----------------------------------------
		if (iIsLocalize)
		{
			// With UIResourcePath "UI" and iName "Title", aPath is "UI/Title". Its localized form
			// is tried first, then aPath itself if that load returns null.
			string aLocalizedPath	= aLocalize.GetLocalizeResourcePath(aPath);
			
			aTransform	= ST.Resources.Get<Transform>(aLocalizedPath);
		}
		
		if (aTransform == null)
		{
			aTransform	= ST.Resources.Get<Transform>(aPath);
		}
		
		if (aTransform == null)
		{
			ST.Debug.LogError("Create is not found. [{0}]", iName);
			return null;
		}
		
		//----------------------------------------
		Transform	aInstance	= ST.Unity.Instantiate(aTransform, iParent);
		// Resetting the name drops the "(Clone)" suffix, which keeps names equal to the map keys
		// that Initialize takes from object names.
		aInstance.name	= aTransform.name;
		
		// ST.Unity.Instantiate puts the instance at the parent's origin with identity rotation, so
		// the prefab's own local transform is copied back here.
		aInstance.localPosition	= aTransform.localPosition;
		aInstance.localRotation	= aTransform.localRotation;
		aInstance.localScale	= aTransform.localScale;
		
		CallResolutionAdjustments(aInstance);
		
		return aInstance.GetComponent<T_TYPE>();
	}
	
	public void UpdateStatusAll()
	{
		foreach (BRIMEVO_Menu aMenu in mMenuMap.Values)
		{
			if (aMenu == null)
			{
				continue;
			}
			aMenu.UpdateStatus();
		}
	}
	
	/**
	 * 引数の位置がメニュー間に位置するか(UIを隙間なく作成すること).
	 * @param	iPosition	位置[px].
	 * @retval	true	メニュー間に位置する.
	 */
	public bool IsBetweenDontIgnore(Vector2 iPosition)
	{
		return IsBetweenDontIgnore(iPosition, null);
	}
	
	/**
	 * 引数の位置がメニュー間に位置するか(UIを隙間なく作成すること).
	 * @param	iPosition	位置[px].
	 * @param	iSelf	適用を除外するコライダ.
	 * @retval	true	メニュー間に位置する.
	 */
	public bool IsBetweenDontIgnore(Vector2 iPosition, Collider iSelf)
	{
		return IsBetween(iPosition, iSelf, BETWEEN_DONT_IGNORE);
	}
	
	/**
	 * 引数の位置がメニュー間に位置するか(UIを隙間なく作成しないこと).
	 * @param	iPosition	位置[px].
	 * @retval	true	メニュー間に位置する.
	 */
	public bool IsBetween(Vector2 iPosition)
	{
		return IsBetween(iPosition, null);
	}
	
	/**
	 * 引数の位置がメニュー間に位置するか(UIを隙間なく作成しないこと).
	 * @param	iPosition	位置[px].
	 * @param	iSelf	適用を除外するコライダ.
	 * @retval	true	メニュー間に位置する.
	 */
	public bool IsBetween(Vector2 iPosition, Collider iSelf)
	{
		return IsBetween(iPosition, iSelf, BETWEEN_IGNORE);
	}
	
	/**
	 * 引数の位置がメニュー間昔位置するか.
	 * @param	iPostion	位置[px].
	 * @param	iSelf	適用を除外するコライダ.
	 * @param	iMask	レイヤー情報.
	 * @retval	true	メニュー間に位置する.
	 */
	private bool IsBetween(Vector2 iPosition, Collider iSelf, LayerMask iMask)
	{
		Ray	aRay	= GetCamera().ScreenPointToRay(iPosition);
		RaycastHit	aHit;

		// The result is true only when the nearest hit on the mask is not iSelf. When iSelf is
		// null, any hit counts.
		return (Physics.Raycast(aRay, out aHit, Mathf.Infinity, iMask) && aHit.collider != iSelf);
	}
	
    /**
     * 引数の位置を縦横比を考慮した位置に変換する.
     * @param	iPosition	位置[px].
     * @return	縦横比を考慮した位置[px].
     */
	public Vector2 ConvertPositionByAspect(Vector2 iPoint)
	{
		Vector2	aWindow	= ST_Settings.GetInstance().BasedResolution;
		
		// Example: a 1280x720 screen, base resolution 960x540 and input (1280, 360). x goes to
		// 640, then 0.5, then 480, and y goes to 0, then 0, then 0. The result is centered on the
		// screen and in base-resolution units.
		Vector2	aPoint	= iPoint;
		
		// 中心を原点へと移動.
		aPoint.x	-= Screen.width * 0.5F;
		aPoint.y	-= Screen.height * 0.5F;
		
		// 0.0 - 1.0 へ正規化.
		aPoint.x	/= Screen.width;
		aPoint.y	/= Screen.height;
		
		// 縦横比を考慮.
		aPoint.x	*= aWindow.x;
		aPoint.y	*= aWindow.y;
		
        return aPoint;
	}
	
	/**
	 * メニューの終了を待つ.
	 * @param	iName	名前.
	 */
	public YieldInstruction TerminateAndWaitMenu(string iName)
	{
		// Callers can yield on the returned coroutine. It ends at once if the menu is absent or
		// not booted.
		return StartCoroutine(TerminateAndWaitMenuProcess(iName));
	}
	
	//========================================================================
	//	読み込み画面.
	//========================================================================
	/**
	 * 読み込み画面を開始する.
	 */
	public void StartLoading()
	{
		if (mLoading != null)
		{
			return;
		}
		
		ST_Settings	aSettings	= ST_Settings.GetInstance();
		
		// The loading screen is created without localization and is not put in mMenuMap, so
		// DispatchEscape reaches it separately.
		mLoading	= Create<BRIMEVO_Loading>(aSettings.UIName_Loading);
		
		mLoading.Boot(null);
	}
	
	/**
	 * 読み込み画面を取得する.
	 * @retval	読み込み画面.
	 */
	public BRIMEVO_Loading GetLoading()
	{
		return mLoading;
	}
	
	/**
	 * 読み込み画面を終了する.
	 */
	public void FinishLoading()
	{
		if (mLoading == null)
		{
			return;
		}
		
		// The field is cleared after the deferred Destroy so that StartLoading can create a new
		// loading screen.
		mLoading.Terminate();
		
		Destroy(mLoading.gameObject);
		
		mLoading	= null;
	}
	
	//========================================================================
	//	解像度対応.
	//========================================================================
	/**
	 * UIのスケールを補正する.
	 */
	public void ResolutionAdjustment()
	{
		// 固定の解像度.
		Vector2	aBasedResolution	= ST_Settings.GetInstance().BasedResolution;
		
		// Only x is scaled, by the screen aspect divided by the base aspect. A 2400x1080 screen
		// (2.22) against a 1920x1080 base (1.78) gives x = 1.25, while y and z stay 1.
		Vector3	aScale	= Vector3.one;
		
		// 固定の解像度が基準の解像度.
		aScale.x	= (Screen.width / (float) Screen.height) / (aBasedResolution.x / aBasedResolution.y);
		
		Transform	aTransform	= transform;
		
		// CallResolutionAdjustments reads this x scale, so it must be set before the call below.
		aTransform.localScale	= aScale;
		
		// 全UIの解像度対策を行う.
		CallResolutionAdjustments(aTransform);
	}
	
	//========================================================================
	//	イベント.
	//========================================================================
	public void DispatchEscape()
	{
		// 起動しているメニューを収集する.
		BRIMEVO_Menu[]	aBootSortMenus	= new BRIMEVO_Menu[mMenuMap.Count];
		
		int	aBootMenuCount	= 0;
		
		foreach (BRIMEVO_Menu aMenu in mMenuMap.Values)
		{
			if (aMenu == null)
			{
				continue;
			}
			
			// 非起動のメニュー.
			if (!aMenu.IsBoot())
			{
				continue;
			}
			
			// 無効メニュー.
			if (!aMenu.IsEnable())
			{
				continue;
			}
			
			// Menus are collected first and handled afterwards, so the dictionary is not being
			// enumerated while menus respond.
			aBootSortMenus[aBootMenuCount++]	= aMenu;
		}
		
		//-------------
		// 起動順(終端から).
		// MenuDictionaryはUIと逆順のため、起動順で閉じる.
		foreach (BRIMEVO_Menu aMenu in aBootSortMenus)
		{
			if (aMenu == null)
			{
				continue;
			}
			
			aMenu.OnButtonPressed(mEscapeAction);
		}
		
		//-------------
		if (mLoading != null)
		{
			// The loading screen receives the same action last, whether or not any menu handled
			// it.
			mLoading.OnButtonPressed(mEscapeAction);
		}
	}

	//========================================================================
	//	非公開 - コールバック.
	//========================================================================
	override protected void Initialize()
	{
		gameObject.AddComponent<Rigidbody>().isKinematic	= true;
		
		mCamera	= GetCamera();
		
		mMenuMap		= new MenuDictionary();
		
		mLoading		= null;
		
		mEscapeAction	= gameObject.AddComponent<BRIMEVO_ButtonAction>();
		mIsUpdateTransform	= false;
		
		// Active menus already placed under the manager are registered by object name, so GetMenu
		// finds them instead of instantiating them again.
		foreach (BRIMEVO_Menu aMenu in transform.GetComponentsInChildren<BRIMEVO_Menu>())
		{
			mMenuMap[aMenu.name]	= aMenu;
		}
		
		mEscapeAction.Type	= BRIMEVO_ButtonAction.SystemType.ESCAPE;
		
	}
	
	/**
	 * 開始時に解像度調整を行う.
	 */
	private void Start()
	{
		mCamera.transparencySortMode	= TransparencySortMode.Orthographic;
		
		ResolutionAdjustment();
	}
	
	/**
	 * Transformの更新を行う.
	 */
	private void Update()
	{
		if (mIsUpdateTransform)
		{
			transform.hasChanged	= true;
		}
	}
	
	/**
	 * 指定したTransformの子以下へ解像度調整メソッドを呼び出す.
	 * @param	iTransform	Transform.
	 */
	private void CallResolutionAdjustments(Transform iTransform)
	{
		// The factor is always this manager's x scale, the value set by ResolutionAdjustment.
		float	aScale	= transform.localScale.x;
		
		// Passing true includes inactive objects, so hidden UI is adjusted too.
		foreach(Component aComponent in iTransform.GetComponentsInChildren<Component>(true))
		{
			var aBase	= aComponent as ST_IUIBase;
			
			if (aBase != null)
			{
				aBase.OnResolutionAdjustment(aScale);
			}
		}
	}
	
	[Serializable]
	private class MenuDictionary : Dictionary<string, BRIMEVO_Menu>
	{
	}
	
	private IEnumerator TerminateAndWaitMenuProcess(string iName)
	{
		BRIMEVO_Menu	aMenu	= GetMenu<BRIMEVO_Menu>(iName, false);
		
		if (aMenu != null && aMenu.IsBoot())
		{
			aMenu.Terminate();
			
			// The coroutine polls once per frame until the menu stops reporting booted. If the
			// menu never stops, the coroutine never ends.
			while (aMenu.IsBoot())
			{
				yield return null;
			}
		}
	}
}
