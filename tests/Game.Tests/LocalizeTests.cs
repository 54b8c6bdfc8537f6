using UnityEngine;
using Xunit;

/// <summary>
/// The language the player picks decides the text ST_GameStrings gives, and is kept in the save
/// data.
/// </summary>
public class LocalizeTests
{
	public LocalizeTests()
	{
		Boot();
		// A fresh save, as the debug menu's reset makes it.
		ST_GameData.GetInstance().Reset();
	}

	private static void Boot()
	{
		FrameLoop.Reset();
		Program.CreateMainScene();
		STFramework.Initialize();
		ST_GameData.GetInstance().Load();
	}

	[Fact]
	public void ALanguageSwitchChangesTheGameStrings()
	{
		ST_GameStrings aStrings = ST_GameStrings.GetInstance();
		Assert.Equal("Privacy Policy", aStrings.GetString("Option_PrivacyPolicy"));

		ST_Localize.GetInstance().SetLanguage(ST.Language.JAPANESE);

		Assert.Equal("プライバシーポリシー", aStrings.GetString("Option_PrivacyPolicy"));
	}

	[Fact]
	public void TheChosenLanguageIsKeptInTheSaveData()
	{
		ST_Localize.GetInstance().SetLanguage(ST.Language.KOREAN);
		ST_GameData.GetInstance().Save();

		Boot();

		Assert.Equal(ST.Language.KOREAN, ST_Localize.GetInstance().GetLanguage());
	}
}
