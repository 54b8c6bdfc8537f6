/*
 * Builds the home scene. SceneInitialize asks the event, gift and social managers to refresh,
 * loads map 103 and sets up the stage select controller found in it. It then binds the camera,
 * creates the home, stage and event list menus, hands the controller to the last two, and starts
 * the tutorial. Interrupt reacts to scene transitions by code, and code 6 may put the stage menu
 * into review mode after a return from surfing. SceneTerminate shuts down seven menus, several of
 * which SceneInitialize never fetches, then releases the map.
 */
using UnityEngine;
using RALRANOR;
using System.Collections;

public class Scene_Home : SceneBase
{
	private const string MENU_NAME_HOME = "Menu_Home";
	private const string MENU_NAME_STAGE = "Menu_Stage";
	private const string MENU_NAME_EVENT_LIST = "Menu_EventList";
	private const string MENU_NAME_EVENT = "Menu_Event";
	private const string MENU_NAME_STORE = "Menu_Store";
	private const string MENU_NAME_DAIRY_BONUS = "Menu_DairyBonus";
	private const string MENU_NAME_BOARD_SELECT="Menu_BoardSelect";

	protected override IEnumerator SceneInitialize()
	{
		ST_Singleton<EventManager>.GetInstance().RequestUpdate();
		ST_Singleton<GiftManager>.GetInstance().RequestUpdate();
		
		// Update user information.
		ST_Singleton<SocialManager>.GetInstance().Request(SocialAPIs.UpdateMyself.Create());
		
		yield return MapManager.Load(103);
		
		// The controller is looked up in the map loaded above, so that map must contain one before
		// SetUp is called.
		StageSelectController aStageSelectController = (StageSelectController)Object.FindObjectOfType(typeof(StageSelectController));
		aStageSelectController.SetUp();
		yield return null;
		
		ST_Singleton<CameraController>.GetInstance().Bind(aStageSelectController.CameraLocator, Vector3.zero, Quaternion.identity);
		yield return null;
		
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		aUIManager.GetMenu<Menu_Home>(MENU_NAME_HOME, true);
		yield return null;
		
		Menu_Stage aMenu_Stage = aUIManager.GetMenu<Menu_Stage>(MENU_NAME_STAGE, true);
		aMenu_Stage.SetUp(aStageSelectController);
		yield return null;
		
		Menu_EventList aMenu_EventList = aUIManager.GetMenu<Menu_EventList>(MENU_NAME_EVENT_LIST, true);
		aMenu_EventList.SetUp(aStageSelectController);
		yield return null;
		
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		aSoundManager.PlayBGM(BGM.STAGE);
		aSoundManager.StopBGM();
		
		ST_Singleton<TutorialManager>.GetInstance().BootTutorial();
		yield return null;
	}
	
	protected override IEnumerator SceneTerminate()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_BOARD_SELECT);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_DAIRY_BONUS);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_STORE);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_EVENT_LIST);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_EVENT);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_STAGE);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_HOME);
		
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
		case 5: // from home / free playing.
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(true);
			
			aSoundManager.PlayBGM(BGM.STAGE);
			
			aUIManager.BootMenu(MENU_NAME_HOME);
			break;
		case 6: // back from home / free playing.
			// Fetched with false here; the null check lets code 6 do nothing when no stage menu is
			// returned.
			Menu_Stage aMenu_Stage = aUIManager.GetMenu<Menu_Stage>(MENU_NAME_STAGE, false);
			
			if (aMenu_Stage != null && aMenu_Stage.IsBoot())
			{
				// back from campaign.
				if (aSceneManager.IsPreviousScene(Scene.SURFING) &&
					!ST_Singleton<Game>.GetInstance().IsReviewQuestion())
				{
					// Reached only when the previous scene was surfing and IsReviewQuestion is
					// false.
					Stages aStages = ST_Singleton<Stages>.GetInstance();
					// Index 2 is the third stage, so the stage list must hold at least three
					// entries; review is set only when that stage is current and unlocked.
					Stage aSTAGE_3 = aStages.GetStages()[2];
					
					// not first surfing.
					if (aStages.GetCurrentStage().ID == aSTAGE_3.ID && aSTAGE_3.IsUnlocked())
					{
						aMenu_Stage.SetReview(true);
					}
				}
			}
			break;
		case 1: // to home / free playing.
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(false);
			break;
		case 2: // to surfing.
			aSoundManager.StopBGM(1.0f);
			break;
		}
		return base.Interrupt(iParameter);
	}
}
