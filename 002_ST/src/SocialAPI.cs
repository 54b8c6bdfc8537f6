/*
 * Base for the social login tasks. Subclasses build their Process coroutines from the protected
 * steps here. These steps start server or Facebook requests, poll them each frame until done, and
 * call Error or Cancel on this task to report failure. SubProcess runs a step as a coroutine on
 * the owning manager, so the caller can yield on it and then check IsError. The chain is
 * LoginToFacebook, then ConnectToServer with the platform ID, which runs CheckVersion before
 * creating the server user and storing its access token and user object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ST;
using ServerTypes;

public abstract class SocialAPI : AsyncAPI<SocialManager> {

	/// <summary>
	/// Defaults to true; it is only stored here and read back through IsShowConnecting.
	/// </summary>
	bool mIsShowConnecting;

	public SocialAPI( string iName ) : base( iName ) {
		mIsShowConnecting = true;
	}

	public bool Initialize( Event<SocialAPI> iCallback = null ) {
		if ( !Initialize( Connect<SocialAPI>( iCallback ) ) ) {
			return false;
		}
		return true;
	}

	public void SetShowConnecting( bool iIs ) {
		mIsShowConnecting = iIs;
	}

	public bool IsShowConnecting() {
		return mIsShowConnecting;
	}

	/// <summary>
	/// Starts the step on the manager's coroutine runner. The returned instruction lets a caller
	/// yield until the step finishes.
	/// </summary>
	protected UnityEngine.YieldInstruction SubProcess( IEnumerator iSubProcess ) {
		return GetManager().StartCoroutine( iSubProcess );
	}

	protected IEnumerator CheckVersion() {
		ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
		if ( aServer == null ) {
			Error();
			yield break;
		}
		ServerAPIs.GetLatestVersion aGetLatestVersion = ServerAPIs.GetLatestVersion.Create( null );
		aServer.Request( aGetLatestVersion );
		while ( !aGetLatestVersion.IsDone() ) {
			yield return null;
		}
		if ( aGetLatestVersion.IsError() ) {
			Error();
			yield break;
		}
		if ( aGetLatestVersion.GetErrorCode() != 0 ) {
			Error();
			yield break;
		}
		GetManager<SocialManager>().SetVersion( aGetLatestVersion.Get().GetValue() );
	}

	protected IEnumerator ConnectToServer() {
		ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
		if ( aServer == null ) {
			Error();
			yield break;
		}
		// 登録が済んでいない場合は失敗
		if ( !aServer.IsRegistered() ) {
			Error();
			yield break;
		}
		SocialManager aSocial = GetManager<SocialManager>();
		// Creates a user with no platform details only when SocialManager does not already report
		// a connection.
		if ( !aSocial.IsConnected() ) {
			yield return SubProcess( ConnectToServer( ServerAPIs.CreateUser.Create( null, null ) ) );
		}
	}

	protected IEnumerator ConnectToServer( Platform iPlatform, string iPlatformID ) {
		ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
		if ( aServer == null ) {
			Error();
			yield break;
		}
		// 登録が済んでいない場合は失敗
		if ( !aServer.IsRegistered() ) {
			Error();
			yield break;
		}
		// A null platform ID is sent as an empty string, as happens on Facebook logout.
		yield return SubProcess( ConnectToServer( ServerAPIs.CreateUser.Create( iPlatform, iPlatformID != null ? iPlatformID : string.Empty , null ) ) );
	}

	protected IEnumerator ConnectToServer( ServerAPIs.CreateUser iCreateUser ) {
		// The version must be fetched and accepted before a user is created. Errors raised inside
		// CheckVersion show up here through IsError on this same task.
		yield return SubProcess( CheckVersion() );
		if ( IsError() ) {
			yield break;
		}
		SocialManager aSocial = GetManager<SocialManager>();
		if ( !aSocial.IsVersion() ) {
			Error();
			yield break;
		}
		ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
		if ( aServer == null ) {
			Error();
			yield break;
		}
		// 登録が済んでいない場合は失敗
		if ( !aServer.IsRegistered() ) {
			Error();
			yield break;
		}
		aServer.Request( iCreateUser );
		while ( !iCreateUser.IsDone() ) {
			yield return null;
		}
		if ( iCreateUser.IsError() ) {
			Error();
			yield break;
		}
		if ( iCreateUser.GetErrorCode() != 0 ) {
			Error();
			yield break;
		}
		ServerTypes.CommonParams aParams = aServer.GetCommonParams();
		User aMyself = iCreateUser.GetUser();

		// The access token goes into the shared request parameters before the user is handed to
		// SocialManager.
		aParams.SetAccessToken( aMyself.GetAccessToken() );
		aSocial.SetMyself( aMyself );
	}

	protected IEnumerator LoginToFacebook() {
		FacebookManager aFacebook = ST_Singleton<FacebookManager>.GetInstance();
		if ( aFacebook == null ) {
			Error();
			yield break;
		}
		FacebookAPIs.Login aLogin = FacebookAPIs.Login.Create( "public_profile,user_friends", null );
		aFacebook.Request( aLogin );
		while ( !aLogin.IsDone() ) {
			yield return null;
		}
		if ( aLogin.IsError() ) {
			Error();
			yield break;
		}
		// Finishing without being logged in counts as a cancellation, not an error.
		if ( !aLogin.IsLoggedIn() ) {
			Cancel();
			yield break;
		}
		FacebookTypes.User aMyself;
		FacebookAPIs.GetUser aGetUser = FacebookAPIs.GetUser.Create( "me", null );
		aFacebook.Request( aGetUser );
		while ( !aGetUser.IsDone() ) {
			yield return null;
		}
		if ( aGetUser.IsError() ) {
			Error();
			yield break;
		}
		aMyself = aGetUser.Get();
		aFacebook.SetMyself( aMyself );
		FacebookAPIs.GetRequests<FacebookRequest> aGetRequests = FacebookAPIs.GetRequests<FacebookRequest>.Create( "me", null );
		aFacebook.Request( aGetRequests );
		while ( !aGetRequests.IsDone() ) {
			yield return null;
		}
		if ( aGetRequests.IsError() ) {
			Error();
			yield break;
		}
		// リクエストを削除
		FacebookAPIs.DeleteRequest aDeleteRequest = new FacebookAPIs.DeleteRequest();
		// Only INVITE requests are deleted, one at a time, using a single reused request object. A
		// request whose Initialize fails is skipped.
		foreach ( FacebookRequest aRequest in aGetRequests.Get() ) {
			if ( aRequest.GetKind() != FacebookRequest.Kind.INVITE ) {
				continue;
			}
			if ( !aDeleteRequest.Initialize( aRequest.GetID(), null ) ) {
				continue;
			}
			aFacebook.Request( aDeleteRequest );
			while ( !aDeleteRequest.IsDone() ) {
				yield return null;
			}
		}
		aDeleteRequest.Cancel();
		aDeleteRequest = null;
		// Links the server account to the Facebook user ID fetched above.
		yield return SubProcess( ConnectToServer( Platform.facebook, aMyself.GetID() ) );
	}

}
