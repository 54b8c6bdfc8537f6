/*
 * Shows one help page: a description text and an image prefab, both chosen by index. UpdateStatus
 * rebuilds only when the language differs from the last one drawn. Awake sets an out-of-range
 * language so that the first call rebuilds.
 */
using UnityEngine;
using ST;

public class UI_HelpPage : MonoBehaviour
{
	private const string FORMAT_DESCRIPTION				= "Help_Description_{0:000}";
    private const string FORMAT_IMAGE_PATH				= "HelpImages/Image_{0:000}";
	
	public SpriteText Description;
	public Transform ImageLocator;

	private int mIndex;
	private Language mLanguage;
	
	public void SetUp(int iIndex)
	{
		mIndex = iIndex;
	}
	
	public void UpdateStatus()
	{
		Language language = ST_Singleton<ST_Localize>.GetInstance().GetLanguage();
		// Only the language is compared, so calling SetUp with a new index after a draw does not
		// redraw on its own.
		if(language == mLanguage)
		{
			return;
		}
		
		ST.Unity.DestroyChildren(ImageLocator);
		
		ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		Description.Text = gameStrings.GetString(string.Format(FORMAT_DESCRIPTION, mIndex));
		
        // Index 2 gives the image HelpImages/Image_002 and the description key
        // Help_Description_002.
        string folderPath = string.Format(FORMAT_IMAGE_PATH, mIndex);
        ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(folderPath, ImageLocator, true);

		mLanguage = language;
	}
	
	void Awake()
	{
		mIndex = -1;
        mLanguage = (Language)(-1);
	}
}
