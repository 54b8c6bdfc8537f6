// Stand-in for the Facebook SDK for Unity's FBResult (namespace Facebook): the answer handed to
// a FacebookDelegate, read by FacebookAPI.OnResult.

namespace Facebook {
/// <summary>
/// An answer of the sign-in service: Error is null on success, Text holds the JSON reply.
/// </summary>
public class FBResult
{
	string	mText;
	string	mError;

	internal FBResult( string iText, string iError )
	{
		mText = iText;
		mError = iError;
	}

	public string Text	{ get { return mText; } }
	public string Error	{ get { return mError; } }
}
}
