// Stand-in for the Facebook SDK for Unity's FB (namespace Facebook), the sign-in service, as
// FacebookManager, FacebookAPI and FacebookAPIs call it. There is no Facebook here: Init
// completes, nobody is logged in, Login answers that nobody is, API answers an error and
// AppRequest answers with nobody sent to; each answers at once.

using System.Collections.Generic;

namespace Facebook {
/// <summary>
/// The sign-in service, with nobody ever signed in.
/// </summary>
public static class FB
{
	const string	NOT_LOGGED_IN	= "not logged in";

	/// <summary>
	/// Always false: nobody signs in here.
	/// </summary>
	public static bool IsLoggedIn
	{
		get { return false; }
	}

	/// <summary>
	/// Completes at once.
	/// </summary>
	public static void Init( InitDelegate iOnInitComplete, HideUnityDelegate iOnHideUnity, string iAuthResponse )
	{
		if( iOnInitComplete != null ) {
			iOnInitComplete();
		}
	}

	/// <summary>
	/// Answers that nobody is logged in.
	/// </summary>
	public static void Login( string iScope, FacebookDelegate iCallback )
	{
		if( iCallback != null ) {
			iCallback( new FBResult( "{\"is_logged_in\":false}", null ) );
		}
	}

	/// <summary>
	/// Nobody is logged in, so there is nothing to log out.
	/// </summary>
	public static void Logout()
	{
	}

	/// <summary>
	/// Answers an error: a Graph API call needs a signed-in user.
	/// </summary>
	public static void API( string iQuery, HttpMethod iMethod, FacebookDelegate iCallback )
	{
		if( iCallback != null ) {
			iCallback( new FBResult( null, NOT_LOGGED_IN ) );
		}
	}

	/// <summary>
	/// Answers a request sent to nobody.
	/// </summary>
	public static void AppRequest( string iMessage, string[] iTo, List<object> iFilters, string[] iExcludeIds, int? iMaxRecipients, string iData, string iTitle, FacebookDelegate iCallback )
	{
		if( iCallback != null ) {
			iCallback( new FBResult( "{}", null ) );
		}
	}
}
}
