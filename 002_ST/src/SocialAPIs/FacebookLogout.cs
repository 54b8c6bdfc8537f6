/*
 * Logs out of Facebook, clears the stored Facebook user, reconnects to the server as a Facebook
 * platform user with an empty ID, then requests a friend refresh.
 */
using System.Collections;

namespace SocialAPIs {

public class FacebookLogout : SocialAPI {

	public FacebookLogout() : base( "SocialAPI.FacebookLogout" ) {
	}

	public static FacebookLogout Create( ST.Event<SocialAPI> iCallback = null ) {
		FacebookLogout aAPI = new FacebookLogout();
		aAPI.Initialize( iCallback );
		return aAPI;
	}

	protected override IEnumerator Process() {
		FacebookManager aFacebook = ST_Singleton<FacebookManager>.GetInstance();
		if ( aFacebook == null ) {
			Error();
			yield break;
		}
		FacebookAPIs.Logout aLogout = FacebookAPIs.Logout.Create( null );
		aFacebook.Request( aLogout );
		while ( !aLogout.IsDone() ) {
			yield return null;
		}
		if ( aLogout.IsError() ) {
			Error();
			yield break;
		}
		aFacebook.SetMyself( null );
		yield return SubProcess( ConnectToServer( Platform.facebook, null ) );
		// The refresh request runs whatever the reconnect's outcome, since IsError is not checked
		// here.
		ST_Singleton<FriendManager>.GetInstance().RequestUpdate();
	}

}

}
