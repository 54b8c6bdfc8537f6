using UnityEngine;
using ST;

/// <summary>
/// The language the game is shown in, kept in the save data. English until one is chosen.
/// </summary>
public class ST_Localize : ST_Singleton<ST_Localize>, ISaveLoad
{
	private const string KEY = "LCL";
	private const string KEY_LANGUAGE = "Language";

	/// <summary>
	/// Suffix of a localised resource, by ST.Language: "UIs/HelpImages/Image_002" in Japanese is
	/// "UIs/HelpImages/Image_002_ja".
	/// </summary>
	private static readonly string[] RESOURCE_SUFFIXES = { "_en", "_ja", "_ko" };

	private Language mLanguage;

	void ISaveLoad.Load(ST_GameData iGameData)
	{
		mLanguage = iGameData.GetEnum<Language>(KEY_LANGUAGE, Language.ENGLISH);
	}

	void ISaveLoad.Save(ST_GameData iGameData)
	{
		iGameData.SetEnum(KEY_LANGUAGE, mLanguage);
	}

	void ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
	}

	void ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
	}

	public Language GetLanguage()
	{
		return mLanguage;
	}

	/// <summary>
	/// Takes effect at once; it is written with the next save.
	/// </summary>
	public void SetLanguage(Language iLanguage)
	{
		mLanguage = iLanguage;
	}

	public string GetLocalizeResourcePath(string iPath)
	{
		return iPath + RESOURCE_SUFFIXES[(int)mLanguage];
	}

	protected override void Initialize()
	{
		mLanguage = Language.ENGLISH;

		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}
}
