/*
 * Shared base for menus: it plays the Transitions animators on bring-in and dismiss, reports
 * screen names to Native tracking, places top and center anchors around the ad banner, and queues
 * common OK or Yes/No dialogs for the next Update. CheckVersion and CheckServerConnected run
 * server checks as coroutines that each show a connecting dialog. mIsProcessing and mCallback hold
 * the running check, and FinishProcess runs the callback and clears both. When a check ends in a
 * prompt, a flag records which dialog is up, and OnDialogFinish acts on that dialog's result when
 * it closes and then finishes the process.
 */
using UnityEngine;
using System.Collections;

public class Menu_Base : BRIMEVO_Menu
{
	public Transform[] AnchorTops;
	public Transform[] AnchorCenters;
	public Animator[] Transitions;

	/// <summary>
	/// Set by the Request methods and consumed by the next Update. Both requests share
	/// mDialogMessage, so the last message given is the one shown.
	/// </summary>
	private bool mIsRequestDialogOK;
	private bool mIsRequestDialogYesNo;
	private string mDialogMessage;
	private Button mDialogResult;
	/// <summary>
	/// True from the start of a version or connection check until FinishProcess. While it is set,
	/// further checks return at once without running their callback.
	/// </summary>
	private bool mIsProcessing;
	private ST.Event mCallback;
	/// <summary>
	/// When false, CheckVersion finishes without prompting on an out-of-date version.
	/// CheckServerConnected does not read it. Awake sets it true and BringIn leaves it unchanged.
	/// </summary>
	private bool mIsUpdateDialog;
	/// <summary>
	/// These flags mark which common dialog a check opened, so OnDialogFinish knows how to act when
	/// it closes. mIsUpdateQuestion and mIsRegistMessage take the boot call's return value, so each
	/// stays false if its dialog did not boot.
	/// </summary>
	private bool mIsUpdateQuestion;
	private bool mIsRegistMessage;
	private bool mIsFailedMessage;

	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );
	
		// Clears pending requests and any running check, so a menu brought back in does not replay
		// them. mIsUpdateQuestion and mIsUpdateDialog are kept.
		mIsRequestDialogOK = false;
		mIsRequestDialogYesNo = false;
		mDialogMessage = null;
		mIsProcessing = false;
		mCallback = null;
	
		mIsRegistMessage = false;
	    mIsFailedMessage = false;
		
		for( int i = 0 ; i < Transitions.Length ; i ++ )
		{
			Transitions[i].Play( "BringIn" );
		}
	    
	}

	protected override void Awake()
	{
		base.Awake();
	
		mIsRequestDialogOK = false;
		mIsRequestDialogYesNo = false;
		mDialogMessage = null;
		mIsProcessing = false;
		mCallback = null;
	
		mIsUpdateDialog = true;
	    mIsRegistMessage = false;
	    mIsFailedMessage = false;
	}

	public bool IsProcessing() { return mIsProcessing; }
	public Button GetDialogResult() { return mDialogResult; }
	public void SetUpdateDialog( bool iIs ) { mIsUpdateDialog = iIs; }

	public override void Boot( GameObject iResumeObject )
	{
		base.Boot( iResumeObject );
		
		ST_Singleton<Native>.GetInstance().ScreenTracking( name );
	}

	public override void Terminate()
	{
		base.Terminate();
		
		for( int i = 0 ; i < Transitions.Length ; i ++ )
		{
			Transitions[i].Play( "Dismiss" );
		}
		
		// Reports the menu being returned to, so tracking follows the screen that becomes visible
		// again.
		GameObject lResumeObject = GetResumeObject();
		
		if( lResumeObject != null )
		{
			BRIMEVO_Menu lMenu = lResumeObject.GetComponent<BRIMEVO_Menu>();
			
			if( lMenu != null )
			{
				ST_Singleton<Native>.GetInstance().ScreenTracking( lMenu.name );
			}
		}
	}

	public override void UpdateStatus()
	{
		ST_Settings lSettings = ST_Settings.GetInstance();
		
		bool lIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds() ;
		
		// Top anchors sit at half the base height, lowered by the ad height when ads show. Center
		// anchors move down by half the ad height. Example: with base height 960 and ad height
		// 100, top is 380 and center is -50. With ads disabled they are 480 and 0.
		float lOffsetHeight = lSettings.BasedResolution.y * 0.5f;
		
		lOffsetHeight -= lIsDisableAds ? 0.0f : lSettings.AdViewSize.y;
		
		Vector3 lPosition;
		
		foreach( Transform lAnchor in AnchorTops )
		{
			lPosition = lAnchor.localPosition;
			
			lPosition.y = lOffsetHeight;
			
			lAnchor.localPosition = lPosition;
		}
		
		lOffsetHeight = ( lIsDisableAds ? 0.0f : lSettings.AdViewSize.y ) * -0.5f;
		
		foreach( Transform lAnchor in AnchorCenters )
		{
			lPosition = lAnchor.localPosition;
			
			lPosition.y = lOffsetHeight;
			
			lAnchor.localPosition = lPosition;
		}
	}
	
	protected void RequestDialogOK( string iMessage )
	{
		mDialogMessage = iMessage;
		
		mIsRequestDialogOK = true;
	}
	
	protected void RequestDialogYesNo( string iMessage )
	{
		mDialogMessage = iMessage;
		
		mIsRequestDialogYesNo = true;
	}

	protected override void Update()
	{
		base.Update();
		
		// At most one request is served per frame. If both are pending, OK is shown now and Yes/No
		// on the next Update.
		if( mIsRequestDialogOK )
		{
			ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK( gameObject, mDialogMessage );
		
			mIsRequestDialogOK = false;
		}
		else
		if( mIsRequestDialogYesNo )
		{
			ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo( gameObject, mDialogMessage );
		
			mIsRequestDialogYesNo = false;
		}
	}
	
	protected void CheckVersion( ST.Event iCallback )
	{
		if( mIsProcessing ) { return; }

		ServerManager lServerManager = ST_Singleton<ServerManager>.GetInstance();
		
		// With no server manager the callback runs at once and no process state is kept.
		if( lServerManager == null )
		{
			if( iCallback != null )
			{
				iCallback();
			}
		}
		else
		{
			mIsProcessing = true;

			mCallback = iCallback;

			StartCoroutine( TryGetVersion( OnTryGetVersion ) );
		}
	}

	private void OnTryGetVersion()
	{
		ST_GameStrings lGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		ST_UIManager lUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		SocialManager lSocialManager = ST_Singleton<SocialManager>.GetInstance();

		// An out-of-date version prompts only when mIsUpdateDialog is set. The process then stays
		// open until that dialog closes.
		if( !lSocialManager.IsVersion() && mIsUpdateDialog )
		{
			string lMessage = lGameStrings.GetString( "Server_RequiredUpdate" );

			mIsUpdateQuestion = lUIManager.BootCommonDialogYesNo( gameObject, lMessage );
		}
		else
		{
			FinishProcess();
		}
	}

	protected void CheckServerConnected( ST.Event iCallback )
	{
		if( mIsProcessing ) { return; }
		
		ServerManager lServerManager = ST_Singleton<ServerManager>.GetInstance();
		
		if( lServerManager == null )
		{
			iCallback();
		}
		else
		{
			mIsProcessing = true;
		
			mCallback = iCallback;

			StartCoroutine( TryGetVersion( OnTryGetVersionFromCheckServerConnected ) );
		}
	}

	private void OnTryGetVersionFromCheckServerConnected()
	{
		ST_GameStrings lGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		ST_UIManager lUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		SocialManager lSocialManager = ST_Singleton<SocialManager>.GetInstance();
		ServerManager lServerManager = ST_Singleton<ServerManager>.GetInstance();

		// Checks run in order: version, then registration, then connection. The first one that
		// fails opens a prompt or starts a connect, and the process ends only when all pass or the
		// prompt closes.
		if( !lSocialManager.IsVersion() )
		{
			string lMessage = lGameStrings.GetString( "Server_RequiredUpdate" );

			mIsUpdateQuestion = lUIManager.BootCommonDialogYesNo( gameObject, lMessage );
		}
		else
		if( !lServerManager.IsRegistered() )
		{
			string lMessage = lGameStrings.GetString( "Server_RequiredRegister" );

			mIsRegistMessage = lUIManager.BootCommonDialogOK( gameObject, lMessage );
		}
		else
		if( !ST_Singleton<SocialManager>.GetInstance().IsConnected() )
		{
			StartCoroutine( TryServerConnect( OnTryServerConnect ) );
		}
		else
		{
			FinishProcess();
		}
	}
	
	private void OnTryServerConnect()
	{
		FinishProcess();
	}

	private void FinishProcess()
	{
		// The callback runs before mIsProcessing is cleared, so a check started from inside it is
		// ignored.
		if( mCallback != null )
		{
			mCallback();
			mCallback = null;
		}

		mIsProcessing = false;
	}
	
	protected IEnumerator TryGetVersion( ST.Event iCallback )
	{
		SocialManager lSocial = ST_Singleton<SocialManager>.GetInstance();
		SocialAPIs.GetVersion lGetVersion = SocialAPIs.GetVersion.Create();
		
		lSocial.Request( lGetVersion );
		
		ST_UIManager lUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// The connecting dialog is tied to the request, and the coroutine waits each frame until
		// that dialog is no longer booted.
		Dialog_Connecting lDialog = lUIManager.GetMenu<Dialog_Connecting>( "Dialog_Connecting", true );
	
		lDialog.SetUp( lGetVersion );
	
		lUIManager.BootMenu( lDialog.name, this );
	
		while( lDialog.IsBoot() )
		{
			yield return null;
		}
	
		// On error the failure dialog is booted and the callback is not run; the flag
		// lets OnDialogFinish end the process when that dialog closes.
		if( lGetVersion.IsError() )
		{
			ST_GameStrings lGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

			lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Server_ConnectionFailed" ) );

			mIsFailedMessage = true;
		}
		else
		{
			iCallback();
		}
	}
	
	protected IEnumerator TryServerConnect( ST.Event iCallback )
	{
		SocialManager lSocial = ST_Singleton<SocialManager>.GetInstance();
		ST_UIManager lUIManager = ST_Singleton<ST_UIManager>.GetInstance();
	
		SocialAPIs.UpdateMyself lUpdateMyself = SocialAPIs.UpdateMyself.Create();
	
		lSocial.Request( lUpdateMyself );
		
		Dialog_Connecting lDialog = lUIManager.GetMenu<Dialog_Connecting>( "Dialog_Connecting", true );
	
		lDialog.SetUp( lUpdateMyself );
	
		lUIManager.BootMenu( lDialog.name, this );
	
		while( lDialog.IsBoot() )
		{
			yield return null;
		}
	
		// Unlike TryGetVersion, this runs the callback even on error. mIsFailedMessage still lets
		// the failure dialog's close call FinishProcess again.
		if( lUpdateMyself.IsError() )
		{
			ST_GameStrings lGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

			lUIManager.BootCommonDialogOK( gameObject, lGameStrings.GetString( "Server_ConnectionFailed" ) );

			mIsFailedMessage = true;
		}

		iCallback();
	}

	protected virtual bool OnDialogFinish( BRIMEVO_Dialog iDialog )
	{
		// Only the common dialog is handled. Flags are checked in the order update, register,
		// failure, and a handled case finishes the process and returns true.
		if( iDialog.name == ST_Settings.GetInstance().UIName_CommonDialog )
		{
			mDialogResult = iDialog.GetResult();

			if( mIsUpdateQuestion )
			{
				if( mDialogResult == Button.YES )
				{
					ST_Singleton<Native>.GetInstance().OpenReview();
				}

				mIsUpdateQuestion = false;

				FinishProcess();

				return true;
			}
			else
			if( mIsRegistMessage )
			{
				// When the registration prompt closes, Menu_Register opens whichever button was
				// pressed.
				ST_Singleton<ST_UIManager>.GetInstance().BootMenu( "Menu_Register", this );
		
				mIsRegistMessage = false;

				FinishProcess();

				return true;
			}
			else
			if( mIsFailedMessage )
			{
				mIsFailedMessage = false;

				FinishProcess();

				return true;
			}
		}
	
		return false;
	}
}
