using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Boots the game as the player does: a fresh engine, the data folders under the given root, the
/// first scene, whose first frame loads Main (its objects: Game boots the game as it wakes), then
/// frames.
/// </summary>
public static class GameBoot
{
	private static readonly string ROOT = Path.Combine(Path.GetTempPath(), "GameTests-" + Process.GetCurrentProcess().Id);

	//! @brief The root is emptied when the tests are done.
	static GameBoot()
	{
		AppDomain.CurrentDomain.DomainUnload += (iSender, iArguments) => NewDataRoot();
	}

	//! @brief An empty root for the data folders (save data, PlayerPrefs): a first start.
	public static string NewDataRoot()
	{
		if (Directory.Exists(ROOT))
		{
			Directory.Delete(ROOT, true);
		}
		return ROOT;
	}

	//! @brief iSettings, when given, changes the loaded settings before Game reads them.
	public static void Boot(string iDataRoot, int iFrameCount, Action iSettings = null)
	{
		FrameLoop.Reset();
		Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", iDataRoot);
		if (iSettings != null)
		{
			iSettings();
		}
		Program.CreateFirstScene();
		Program.RunFrames(1 + iFrameCount);
	}

	/// <summary>
	/// Ends the scene change that the loading screen stops, as a scene ends its loading
	/// (SceneFinish, then SceneStart), and lets the screen fade in: the menus' handlers run after it.
	/// </summary>
	public static void EndSceneChange()
	{
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		aScenes.SceneFinish();
		FrameLoop.RunFrame();
		aScenes.SceneStart();
		FrameLoop.RunFrames(60);
	}

	//! @brief The menu T created bare, as a scene holds it; one dismissed on start waits to be booted.
	public static T Menu<T>(bool iDismissOnStart = false, Action<T> iFields = null) where T : BRIMEVO_Menu
	{
		GameObject aObject = new GameObject(typeof(T).Name);
		aObject.SetActive(false);
		T aMenu = aObject.AddComponent<T>();
		aMenu.DismissOnStart = iDismissOnStart;
		Menu_Base aBase = aMenu as Menu_Base;
		if (aBase != null)
		{
			aBase.AnchorTops = aBase.AnchorCenters = new Transform[0];
			aBase.Transitions = new Animator[0];
		}
		if (iFields != null)
		{
			iFields(aMenu);
		}
		aObject.SetActive(true);
		return aMenu;
	}

	//! @brief The menu T as ST_UIManager.GetMenu keeps it once made from its prefab.
	public static T Prefab<T>(bool iDismissOnStart, Action<T> iFields) where T : BRIMEVO_Menu
	{
		T aMenu = Menu(iDismissOnStart, iFields);
		FieldInfo aMenus = typeof(ST_UIManager).GetField("mMenuMap", BindingFlags.Instance | BindingFlags.NonPublic);
		((IDictionary)aMenus.GetValue(ST_UIManager.GetInstance()))[aMenu.name] = aMenu;
		return aMenu;
	}

	/// <summary>
	/// The common dialog closed by a tap on its iResult button, handed to iMenu's OnDialogFinish as
	/// the closing dialog hands it.
	/// </summary>
	public static void Answer(Component iMenu, Button iResult)
	{
		BRIMEVO_Dialog aDialog = new GameObject(ST_Settings.GetInstance().UIName_CommonDialog).AddComponent<BRIMEVO_Dialog>();
		BRIMEVO_Button aButton = AddButton<BRIMEVO_Button>(aDialog, iResult.ToString());
		aDialog.Buttons = new Transform[4];
		aDialog.Buttons[(int)iResult] = aButton.transform;
		Tap(aButton);
		iMenu.gameObject.SendMessage("OnDialogFinish", aDialog);
	}

	/// <summary>
	/// A button named iName under iParent, as a menu's prefab holds one: an EZ GUI button and the
	/// press target (a BRIMEVO_Button, a group, a list's item) that hears it.
	/// </summary>
	public static T AddButton<T>(Component iParent, string iName) where T : BRIMEVO_ButtonAction
	{
		GameObject aButton = new GameObject(iName);
		aButton.transform.parent = iParent.transform;
		aButton.AddComponent<UIButton>();
		return aButton.AddComponent<T>();
	}

	/// <summary>
	/// A tap on iButton's EZ GUI button: the press goes up to the menu's OnButtonPressed, then a frame
	/// ends the menu's one press a frame. The menus' prefabs are not written, so a menu's redraw
	/// throws for want of their fields once the press has done its work; the throw is logged as the
	/// engine logs one in a frame, and the test asserts the work.
	/// </summary>
	public static void Tap(Component iButton)
	{
		POINTER_INFO aTap = new POINTER_INFO();
		aTap.evt = POINTER_INFO.INPUT_EVENT.TAP;
		try
		{
			iButton.GetComponent<UIButton>().OnInput(ref aTap);
		}
		catch (Exception aException)
		{
			UnityEngine.Debug.LogException(aException);
		}
		FrameLoop.RunFrame();
	}

	/// <summary>
	/// The tutorial over as the player leaves it: the opening played, then Menu_Title's tutorial
	/// question answered No. The question's dialog prefab is not written, so the menu is told the
	/// question is up as CheckTutorial tells it. Until then the player's data is not saved.
	/// </summary>
	public static void FinishTutorial()
	{
		TutorialManager.GetInstance().SetFinish(TutorialPhase.WELCOME, true);
		Menu_Title aTitle = new GameObject("Menu_Title").AddComponent<Menu_Title>();
		typeof(Menu_Title).GetField("mIsTutorialQuestion", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aTitle, true);
		Answer(aTitle, Button.NO);
	}
}
