/*
 * Builds the title scene. SceneInitialize loads map 101 and creates the title, language, option
 * and help menus one per frame. When a title controller is found, it binds the camera to that
 * controller's locator and hides its credit objects. It then starts the title track, waits out any
 * full-screen ad, collects garbage and unloads unused assets. Music is tied to the credit scene
 * both ways: it is not restarted when coming back from credits and not stopped when going to them.
 * SceneTerminate shuts the four menus down and releases the map.
 */
using UnityEngine;
using System.Collections;

public class Scene_Title : SceneBase
{
	private const string MENU_NAME_TITLE = "Menu_Title";
	private const string MENU_NAME_OPTION = "Menu_Option";
	private const string MENU_NAME_HELP = "Menu_Help";
	private const string MENU_NAME_LANGUAGE = "Menu_Language";
	
	public Vector3 CameraRotationAxis = Vector3.up;
	public float CameraRotationSpeed = 3.0f;

	protected override IEnumerator SceneInitialize()
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		yield return MapManager.Load(101);
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_NAME_TITLE, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_NAME_LANGUAGE, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_NAME_OPTION, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_NAME_HELP, true);
		yield return null;
		
		// The controller may be absent, and then camera binding and the credit objects are
		// skipped.
		TitleSceneController aTitleSceneController = (TitleSceneController)Object.FindObjectOfType(typeof(TitleSceneController));
		
		if (aTitleSceneController != null)
		{
			Transform aCameraLocator = aTitleSceneController.TitleCameraLocator;
			ST_Singleton<CameraController>.GetInstance().Bind(aCameraLocator, Vector3.zero, Quaternion.identity);
			aTitleSceneController.SetCreditObjects(false);
		}
		yield return null;
		
		if (!aSceneManager.IsPreviousScene(Scene.CREDIT))
		{
			ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
			
			aSoundManager.PlayBGM(BGM.TITLE);
			aSoundManager.StopBGM();
			yield return null;
		}
		
		// Polled each frame, so initialization does not finish while a full-screen ad is showing.
		while (ST_Singleton<Native>.GetInstance().IsFullScreenAds())
		{
			yield return null;
		}
		
		System.GC.Collect();
		yield return null;
		
		yield return new WaitForSeconds(0.1f);
		
		yield return Resources.UnloadUnusedAssets();
	}
	
	protected override IEnumerator SceneTerminate()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_HELP);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_OPTION);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_TITLE);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_LANGUAGE);
		
		yield return MapManager.Release();
		aUIManager.DestroyUnusedMenus();
		yield return null;
	}
	
	public override int Interrupt(int iParameter)
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		
		switch (iParameter)
		{
		case 5: // from title.
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			
			if (!aSceneManager.IsPreviousScene(Scene.CREDIT))
			{
				aSoundManager.PlayBGM(BGM.TITLE);
			}
			aUIManager.BootMenu(MENU_NAME_TITLE);
			break;
		case 6: // back form title.
			break;
		case 1: // free playing.
			break;
		case 2: // credit.
			// Going to the credit scene leaves the music running, matching the check in code 5 on
			// the way back.
			if (!aSceneManager.IsRequestScene(Scene.CREDIT))
			{
				aSoundManager.StopBGM(1.0f);
			}
			break;
		}
		return base.Interrupt(iParameter);
	}
}
