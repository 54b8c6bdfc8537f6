using UnityEngine;
using ST;

/// <summary>
/// One text in English, Japanese and Korean. Used as a string it gives the text of the current
/// language.
/// </summary>
public class ST_LocalizeString : ScriptableObject
{
	public string English;
	public string Japanese;
	public string Korean;

	/// <summary>
	/// Null for a null string, as ST_GameStrings returns for an unknown ID.
	/// </summary>
	public static implicit operator string(ST_LocalizeString iString)
	{
		if (iString == null)
		{
			return null;
		}

		switch (ST_Localize.GetInstance().GetLanguage())
		{
		case Language.JAPANESE:
			return iString.Japanese;
		case Language.KOREAN:
			return iString.Korean;
		}
		return iString.English;
	}
}
