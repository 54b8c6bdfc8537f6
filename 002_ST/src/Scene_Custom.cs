/*
 * Builds the customization scene. SceneInitialize loads map 102, sets up the character select
 * controller and binds the camera to its locator. It then creates five menus one per frame, frees
 * unused assets and picks one of two custom tracks. Once the CUSTOM tutorial phase is finished it
 * may boot the daily bonus menu, and it records that in mIsDailyBonus. While that flag is set the
 * custom menu is held back; Update and OnDismissFinish boot it once the bonus menu is gone and
 * clear the flag, so it boots only once. SceneTerminate shuts the menus down in the reverse of
 * their creation order before releasing the map.
 */
using UnityEngine;
using System.Collections;

public class Scene_Custom : SceneBase
{
	private const string MENU_CUSTOM = "Menu_Custom";
	private const string MENU_BOARDPOSITION = "Menu_BoardPosition";
	private const string MENU_CHARACTERSELECT = "Menu_CharacterSelect";
	private const string MENU_TRICKLIST = "Menu_TrickList";
	private const string MENU_STORE = "Menu_Store";
	private const string MENU_DAILYBONUS = "Menu_DailyBonus";
	private BGM mBGM;
	/// <summary>
	/// True while the daily bonus menu is up and the custom menu still waits to be booted.
	/// </summary>
	private bool mIsDailyBonus;
	
	protected override IEnumerator SceneInitialize()
	{
		yield return MapManager.Load(102);
		
		CharacterSelectController aCharacterSelectController = ST_Singleton<CharacterSelectController>.GetInstance();
		yield return null;
		aCharacterSelectController.SetUp();
		yield return null;
		
		ST_Singleton<CameraController>.GetInstance().Bind(aCharacterSelectController.CameraLocator, Vector3.zero, Quaternion.identity);
		
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_CUSTOM, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_CHARACTERSELECT, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_BOARDPOSITION, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_TRICKLIST, true);
		yield return null;
		
		aUIManager.GetMenu<BRIMEVO_Menu>(MENU_STORE, true);
		yield return null;
		
		yield return new WaitForSeconds(0.1f);
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		yield return null;
		
		yield return new WaitForSeconds(0.1f);
		
		// Random.Range with ints excludes the upper bound, so this yields 0 or 1 and each track
		// has an even chance.
		mBGM = (Random.Range(0, 2) == 0 ? BGM.CUSTOM_001 : BGM.CUSTOM_004);
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		// The track is started and stopped here; case 5 of Interrupt plays the same mBGM again.
		aSoundManager.PlayBGM(mBGM);
		aSoundManager.StopBGM();
		yield return null;
		
		mIsDailyBonus = false;
		// Until the CUSTOM tutorial phase is done, the bonus menu is not booted and the flag stays
		// false.
		if (ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.CUSTOM))
		{
			mIsDailyBonus = ST_Singleton<DailyBonuses>.GetInstance().BootDailyBonusMenu();
			yield return null;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		if (mIsDailyBonus)
		{
			ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			Menu_DailyBonus aMenu_DailyBonus = aUIManager.GetMenu<Menu_DailyBonus>(MENU_DAILYBONUS);
			
			// Polled every frame as a second path beside OnDismissFinish; whichever sees the bonus
			// menu gone first clears the flag, so the custom menu boots once.
			if (!aMenu_DailyBonus.IsBoot())
			{
				aUIManager.BootMenu(MENU_CUSTOM);
				mIsDailyBonus = false;
			}
		}
	}
	
	protected override IEnumerator SceneTerminate()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		yield return aUIManager.TerminateAndWaitMenu(MENU_STORE);
		yield return aUIManager.TerminateAndWaitMenu(MENU_TRICKLIST);
		yield return aUIManager.TerminateAndWaitMenu(MENU_BOARDPOSITION);
		yield return aUIManager.TerminateAndWaitMenu(MENU_CHARACTERSELECT);
		yield return aUIManager.TerminateAndWaitMenu(MENU_CUSTOM);
		
		yield return MapManager.Release();
		aUIManager.DestroyUnusedMenus();
		yield return null;
	}
	
	public override int Interrupt(int iParameter)
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		
		switch (iParameter)
		{
		case 5: // from free playing.
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(true);
			
			aSoundManager.PlayBGM(mBGM);
			
			if (!mIsDailyBonus)
			{
				aUIManager.BootMenu(MENU_CUSTOM);
			}
			
			ST_Singleton<TutorialManager>.GetInstance().BootTutorial();
			break;
			
		case 1: // to free playing.
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(false);
			break;
			
		case 2: // to tutorial.
			aSoundManager.StopBGM(1.0f);
			break;
		}
		return base.Interrupt(iParameter);
	}
	private void OnDismissFinish(BRIMEVO_Menu iMenu)
	{
		if (mIsDailyBonus && iMenu.name == MENU_DAILYBONUS)
		{
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu(MENU_CUSTOM);
			mIsDailyBonus = false;
		}
	}
}
