/*
 * Runs the credits scene. SceneInitialize loads a map, binds the camera to the title scene
 * controller's credit locator, fetches the Menu_Credit menu, frees unused assets and waits out
 * full-screen ads. SceneTerminate ends the menu, releases the map and destroys unused menus.
 * Interrupt reacts to numeric parameters for screen tracking, BGM and booting the menu before
 * passing each one to the base class.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ST;

public class Scene_Credit : SceneBase
{
	//================================================================================
	// 定数/変数
	//================================================================================

	// クレジットのメニュー名.
	private const string MENU_NAME_CREDIT = "Menu_Credit";

	// クレジットの回転の軸.
	public Vector3 CameraRotationAxis = Vector3.up;

	// クレジットの回転の速度.
	public float CameraRotationSpeed = 3.0f;

	
	//================================================================================
	// 関数
	//================================================================================
	
	// 初期化.
	protected override IEnumerator SceneInitialize()
	{
		//================================================================================
		// マネージャ
		//================================================================================

		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		//================================================================================
		//　マップの読み込み
		//================================================================================
		yield return MapManager.Load(101);
		
		//================================================================================
		// カメラの設定
		//================================================================================
		yield return null;
		
		// The controller is looked up one frame after the map load. If none exists, the camera is
		// not bound and no credit objects are switched on.
		TitleSceneController aTitleSceneController = (TitleSceneController)UnityEngine.Object.FindObjectOfType(typeof(TitleSceneController));
		
		if( aTitleSceneController != null )
		{
			Transform aCameraLocator = aTitleSceneController.CreditCameraLocator;
			ST_Singleton<CameraController>.GetInstance().Bind(aCameraLocator, Vector3.zero, Quaternion.identity);
			aTitleSceneController.SetCreditObjects(true);
		}

		//================================================================================
		// メニュー
		//================================================================================
		
		yield return null;
		
		// The menu is only fetched here; Interrupt boots it when the parameter is 5.
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_NAME_CREDIT, true);

		//================================================================================
		// 不要なアセットの解放
		//================================================================================
		
		yield return null;
		
		// Unused assets are unloaded and a garbage collection runs, with short waits around them,
		// after the map and menu are in place.
		yield return new WaitForSeconds(0.1f);
		yield return UnityEngine.Resources.UnloadUnusedAssets();
		GC.Collect();
		yield return null;
		yield return new WaitForSeconds(0.1f);
		
		// When the previous scene is not the title, the title BGM is started and stopped at once.
		// Interrupt's parameter-5 branch plays it again under the same condition.
		if(!aSceneManager.IsPreviousScene(Scene.TITLE)){
			ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
			aSoundManager.PlayBGM<BGM>(BGM.TITLE);
			aSoundManager.StopBGM();
			yield return null;
		}
		
		// Initialization does not finish while IsFullScreenAds returns true; it checks again each
		// frame.
		while( ST_Singleton<Native>.GetInstance().IsFullScreenAds() )
		{
			yield return null;
		}
	}
	
	
	protected override IEnumerator SceneTerminate()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// The menu is terminated and waited on before the map is released, and unused menus are
		// destroyed last.
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_CREDIT);

		//================================================================================
		//　マップの解放
		//================================================================================
		yield return MapManager.Release();
		
		aUIManager.DestroyUnusedMenus();
		
		yield return null;
	}
	
	
	public override int Interrupt(int iParameter)
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		
		// Parameter 5 sends screen tracking with this scene's ID, plays the title BGM unless the
		// previous scene was the title, and boots the credit menu. Parameter 2 calls StopBGM(1.0f)
		// unless the requested scene is the title. Every parameter is then passed on to the base
		// Interrupt.
		if(iParameter == 5) {
			ST_Singleton<Native>.GetInstance().ScreenTracking( GetID() );
			if(!aSceneManager.IsPreviousScene(Scene.TITLE)){
				aSoundManager.PlayBGM<BGM>(BGM.TITLE);
			}
			
			aUIManager.BootMenu(MENU_NAME_CREDIT);
			
		}else if(iParameter == 1){
		}else if(iParameter == 2){
			if(!aSceneManager.IsRequestScene(Scene.TITLE)){
				aSoundManager.StopBGM(1.0f);
			}
		}
		
		return base.Interrupt(iParameter);
	}
}
