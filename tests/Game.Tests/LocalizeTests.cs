using UnityEngine;
using Xunit;

/// <summary>
/// G3: the language the player picks in Menu_Language decides the text ST_GameStrings gives, and
/// its OK keeps the choice in the save data, with the question answered, for the next start. The
/// menu's prefab is not written: it is created as Menu_Title would open it, with the marks its
/// redraw touches and the transitions its close plays.
/// </summary>
public class LocalizeTests
{
	[Fact]
	public void ThePickedLanguageChangesTheStringsAndIsKept()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		Assert.Equal("Privacy Policy", ST_GameStrings.GetInstance().GetString("Option_PrivacyPolicy"));
		Menu_Language aMenu = new GameObject("Menu_Language").AddComponent<Menu_Language>();
		aMenu.AnchorTops = aMenu.AnchorCenters = new Transform[0];
		aMenu.Transitions = new Animator[0];
		aMenu.EnglishEnabled = new GameObject("English");
		aMenu.JapaneseEnabled = new GameObject("Japanese");
		aMenu.KoreanEnabled = new GameObject("Korean");
		// The tap that opened the menu presses nothing in it.
		FrameLoop.RunFrame();

		aMenu.OnButtonPressed(new GameObject("Japanese").AddComponent<BRIMEVO_ButtonGroup>());
		Assert.Equal("プライバシーポリシー", ST_GameStrings.GetInstance().GetString("Option_PrivacyPolicy"));
		FrameLoop.RunFrame();
		aMenu.OnButtonPressed(new GameObject("OK").AddComponent<BRIMEVO_ButtonAction>());

		GameBoot.Boot(aRoot, 1);
		Assert.Equal(ST.Language.JAPANESE, ST_Localize.GetInstance().GetLanguage());
		Assert.True(Game.GetInstance().IsLanguageQuestion());
	}
}
