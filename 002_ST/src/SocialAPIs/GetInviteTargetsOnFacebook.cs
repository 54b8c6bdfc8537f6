/*
 * Logs in to Facebook, which also connects to the server, then fetches the user's taggable friends
 * as invite targets.
 */
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs {

public class GetInviteTargetsOnFacebook : SocialAPI {

	FacebookAPIs.GetTaggableFriends mGetFriends;

	public GetInviteTargetsOnFacebook() : base( "SocialAPI.GetInviteTargetsOnFacebook" ) {
		// Created once in the constructor, so Get can be called at any time. Its results come from
		// the request issued in Process.
		mGetFriends = new FacebookAPIs.GetTaggableFriends();
	}

	public FacebookTypes.User[] Get() {
		return mGetFriends.Get();
	}

	public static GetInviteTargetsOnFacebook Create( ST.Event<SocialAPI> iCallback = null ) {
		GetInviteTargetsOnFacebook aAPI = new GetInviteTargetsOnFacebook();
		aAPI.Initialize( iCallback );
		return aAPI;
	}

	protected override IEnumerator Process() {
		yield return SubProcess( LoginToFacebook() );
		if ( IsError() ) {
			yield break;
		}
		// If the friends request fails to initialize, that counts as an error before anything is
		// sent.
		if ( !mGetFriends.Initialize( "me", null ) ) {
			Error();
			yield break;
		}
		ST_Singleton<FacebookManager>.GetInstance().Request( mGetFriends );
		while ( !mGetFriends.IsDone() ) {
			yield return null;
		}
		if ( mGetFriends.IsError() ) {
			Error();
			yield break;
		}
	}

}

}
