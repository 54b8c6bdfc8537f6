/*
 * Logs in to Facebook and links the server account; when no error was reported, asks FriendManager
 * to refresh friends.
 */
using System.Collections;

namespace SocialAPIs {

public class FacebookLogin : SocialAPI {

	public FacebookLogin() : base( "SocialAPI.FacebookLogin" ) {
	}

	public static FacebookLogin Create( ST.Event<SocialAPI> iCallback = null ) {
		FacebookLogin aAPI = new FacebookLogin();
		aAPI.Initialize( iCallback );
		return aAPI;
	}

	protected override IEnumerator Process() {
		yield return SubProcess( LoginToFacebook() );
		if ( !IsError() ) {
			ST_Singleton<FriendManager>.GetInstance().RequestUpdate();
		}
	}

}

}
