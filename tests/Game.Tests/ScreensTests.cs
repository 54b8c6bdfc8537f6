using UnityEngine;
using Xunit;

/// <summary>
/// G21, the title, credits, pause and result screens: their buttons take the player to the next
/// scene through each menu's own handler, once the scene change is over. The menus' prefabs are
/// not written: each is created bare, as its scene holds it. The pause's quit question cannot
/// open (its dialog prefab is not written), so its answer is handed to the menu. The option and
/// pause menus' sound buttons are driven by SoundOptionTests, Menu_Title's tutorial question by
/// GameBoot.FinishTutorial, Menu_Option's privacy policy by WebViewTests; Menu_Help builds its
/// pages from UIs/UI_HelpPage and goes back by opening Menu_Option, both prefabs: code.
/// </summary>
public class ScreensTests
{
	[Fact]
	public void TheScreensButtonsTakeThePlayerToTheirScenes()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		GameBoot.EndSceneChange();
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		// The title takes no press while the start's requests run; each gives up on the absent
		// server in 10 s.
		FrameLoop.RunFrames(1800);

		Press<Menu_Title>("Credit", BRIMEVO_ButtonAction.SystemType.NONE);
		Assert.True(aScenes.IsRequestScene(Scene.CREDIT));
		GameBoot.EndSceneChange();
		Press<Menu_Credit>("Back", BRIMEVO_ButtonAction.SystemType.BACK);
		Assert.True(aScenes.IsRequestScene(Scene.TITLE));
		GameBoot.EndSceneChange();
		GameBoot.Answer(Press<Menu_Pause>("Quit", BRIMEVO_ButtonAction.SystemType.NONE), Button.YES);
		Assert.True(aScenes.IsRequestScene(Scene.HOME));
		GameBoot.EndSceneChange();
		Press<Menu_Result>("Retry", BRIMEVO_ButtonAction.SystemType.NONE);
		Assert.True(aScenes.IsRequestScene(Scene.SURFING));
	}

	/// <summary>
	/// The menu T, its button iName of type iType pressed; its frames then stop, as their redraw
	/// wants the prefab's fields.
	/// </summary>
	private static T Press<T>(string iName, BRIMEVO_ButtonAction.SystemType iType) where T : BRIMEVO_Menu
	{
		T aMenu = new GameObject(typeof(T).Name).AddComponent<T>();
		BRIMEVO_ButtonAction aButton = new GameObject(iName).AddComponent<BRIMEVO_ButtonAction>();
		aButton.Type = iType;
		Assert.True(aMenu.OnButtonPressed(aButton));
		aMenu.enabled = false;
		return aMenu;
	}
}
