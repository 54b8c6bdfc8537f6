/*
 * Shows only the child objects tagged with the current language and hides the rest, falling back
 * to ENGLISH when no ST_Localize instance exists.
 */
using UnityEngine;
using ST;

[AddComponentMenu("ST Framework (EZ)/Controls/Localize Switch")]
public class BRIMEVO_LocalizeSwitch : BRIMEVO_ButtonGroup
{
	[System.Serializable]
	public class Resource
	{
		public Language Language;
		public GameObject Object;
	}

	public Resource[] Resources;

	public void UpdateStatus()
	{
		Language language = Language.ENGLISH;
		ST_Localize localize = ST_Localize.GetInstance();
		if (localize != null)
		{
			language = localize.GetLanguage();
		}

		foreach (Resource resource in Resources)
		{
			resource.Object.SetActive(resource.Language == language);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Runs once at Awake, so after a language change UpdateStatus has to be called again.
		UpdateStatus();
	}
}
