/*
 * Signs in through the FASUser API. It logs in as the last listed signed-up user, or, when none
 * exists, signs up a new user under the given name and then logs in. The callbacks set flags that
 * Process polls each frame, and any outcome without a login ends in Error.
 */
using System.Collections;
using UnityEngine;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;

namespace SocialAPIs {
public class CyvanixLogin : SocialAPI {

	string mName;
	bool   mIsSignUp;
	bool   mIsLogIn;
	bool   mIsResponse;

	public CyvanixLogin() : base( "SocialAPI.CyvanixLogin" ) {
	}

	public bool IsSignUp() {
		return mIsSignUp;
	}

	public bool IsLogIn() {
		return mIsLogIn;
	}

	public static CyvanixLogin Create( string iName, ST.Event<SocialAPI> iCallback = null ) {
		CyvanixLogin aAPI = new CyvanixLogin();
		aAPI.Initialize( iName, iCallback );
		return aAPI;
	}

	public bool Initialize( string iName, ST.Event<SocialAPI> iCallback = null ) {
		if ( !Initialize( iCallback ) ) {
			return false;
		}
		mName = iName;
		mIsSignUp = false;
		mIsLogIn = false;
		mIsResponse = false;
		return true;
	}

	protected override IEnumerator Process() {
		mIsResponse = false;
		System.Collections.Generic.List<Cyvanix.AppSteroid.Models.User> aUsers = Cyvanix.AppSteroid.FASUser.LoadSignedUpUsers();
		// Sign-up needs a name, so a null name with no stored users fails at once.
		if ( aUsers.Count == 0 ) {
			if ( mName == null ) {
				Error();
				yield break;
			}
			Cyvanix.AppSteroid.FASUser.SignUp( mName, OnSignUp );
		} else {
			// When several users are stored, the last one in the list is used.
			Cyvanix.AppSteroid.Models.User aUser = aUsers[aUsers.Count - 1];
			Cyvanix.AppSteroid.FASUser.LogIn( aUser.Id, aUser.Token, OnLogIn );
		}
		while ( !mIsResponse ) {
			yield return null;
		}
		if ( !mIsLogIn ) {
			Error();
		}
	}

	private void OnSignUp( Cyvanix.AppSteroid.Models.User iUser, Cyvanix.AppSteroid.Error iError ) {
		if ( iError == null ) {
			mIsSignUp = true;
			Cyvanix.AppSteroid.FASUser.LogIn( iUser.Id, iUser.Token, OnLogIn );
		} else {
			// A failed sign-up ends the wait with mIsLogIn still false. mIsSignUp stays true if
			// sign-up worked but the later login failed.
			mIsResponse = true;
		}
	}

	private void OnLogIn( Cyvanix.AppSteroid.Error iError ) {
		if ( iError == null ) {
			mIsLogIn = true;
		}
		mIsResponse = true;
	}

}

}
