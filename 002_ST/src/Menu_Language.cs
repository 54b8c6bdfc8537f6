/// <summary>
/// Lets the player choose English, Japanese or Korean. Each choice is applied at once, and the
/// markers are refreshed so that only the active language's marker shows. OK records that the
/// language question has been answered, saves, and closes the menu. Back does nothing.
/// mIsPressedInFrame starts true on Awake and BringIn, so presses in the opening frame are ignored
/// until LateUpdate clears it. After that, each handled press sets it again, allowing one press per
/// frame.
/// </summary>
public class Menu_Language : Menu_Base
{
	public UnityEngine.GameObject EnglishEnabled = null;
	public UnityEngine.GameObject JapaneseEnabled = null;
	public UnityEngine.GameObject KoreanEnabled = null;

	bool	mIsPressedInFrame = false;

	// ------------------------------------------------------

	public Menu_Language()
	{
	}
		
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		
		// Exactly one marker is active when the language is one of the three; any other value
		// hides all of them.
		ST.Language language = ST_Singleton<ST_Localize>.GetInstance().GetLanguage();
		EnglishEnabled.SetActive( language == ST.Language.ENGLISH );
		JapaneseEnabled.SetActive( language == ST.Language.JAPANESE );
		KoreanEnabled.SetActive( language == ST.Language.KOREAN );
	}

	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
	{
		ST_SceneManager scene_manager = ST_Singleton<ST_SceneManager>.GetInstance();
		if( scene_manager.IsChangeScene() )
		{
			return false;
		}

		if( IsTerminate() )
		{
			return false;
		}
		
		if( IsEnable() == false )
		{
			return false;
		}
		
		if( mIsPressedInFrame )
		{
			return false;
		}

		// Only group buttons are matched against the language names. Any other button falls
		// through to the OK check and then to the base menu.
		BRIMEVO_ButtonGroup button = iButton as BRIMEVO_ButtonGroup;
		if( button != null )
		{
			ST_Localize localize = ST_Singleton<ST_Localize>.GetInstance();
			
			// 英語
			if( button.name == "English" )
			{
				localize.SetLanguage( ST.Language.ENGLISH );
				UpdateStatus();
				
				mIsPressedInFrame = true;

				return true;
			}
			// 日本語
			else if( button.name == "Japanese" )
			{
				localize.SetLanguage( ST.Language.JAPANESE );
				UpdateStatus();
				
				mIsPressedInFrame = true;
				
				return true;
			}
			// 韓国語
			else if( button.name == "Korean" )
			{
				localize.SetLanguage( ST.Language.KOREAN );
				UpdateStatus();
				
				mIsPressedInFrame = true;
				
				return true;
			}
		}

		if( iButton.name == "OK" )
		{
			// The flag is saved along with the game data before the menu closes.
			ST_Singleton<Game>.GetInstance().SetLanguageQuestion( true );
			ST_Singleton<ST_GameData>.GetInstance().Save();
			
			Terminate();

			mIsPressedInFrame = true;
			
			return true;
		}

		return base.OnButtonPressed( iButton );
	}
	
	// ------------------------------------------------------

	protected override void OnBack()
	{
		// バックボタン不可
	}

	protected override void BringIn( UnityEngine.GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );
		
		// Ignores the press that opened the menu, until LateUpdate.
		mIsPressedInFrame = true;
		
		UpdateStatus();
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mIsPressedInFrame = true;
	}
	
	private new void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
