using Xunit;

/// <summary>
/// G3: the language the player picks decides the text ST_GameStrings gives (StartTests shows the
/// choice kept in the save data).
/// </summary>
public class LocalizeTests
{
	[Fact]
	public void ALanguageSwitchChangesTheGameStrings()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		ST_GameStrings aStrings = ST_GameStrings.GetInstance();
		Assert.Equal("Privacy Policy", aStrings.GetString("Option_PrivacyPolicy"));

		ST_Localize.GetInstance().SetLanguage(ST.Language.JAPANESE);

		Assert.Equal("プライバシーポリシー", aStrings.GetString("Option_PrivacyPolicy"));
	}
}
