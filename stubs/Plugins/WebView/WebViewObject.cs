// Stand-in for unity-webview's WebViewObject, the native web view that Dialog_WebView shows a page
// in. A renderer, plain here: it keeps the page, margins and visibility; nothing is shown.

using System;
using UnityEngine;

/// <summary>
/// A web view over the game: keeps what is set on it.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	Action<string>	mCallback;
	string			mURL;
	int				mLeft;
	int				mTop;
	int				mRight;
	int				mBottom;
	bool			mIsVisible;

	/// <summary>
	/// Sets up the view; cb hears the page's messages (none come here).
	/// </summary>
	public void Init( Action<string> cb = null )
	{
		mCallback = cb;
	}

	public void LoadURL( string iURL )
	{
		mURL = iURL;
	}

	public void SetMargins( int iLeft, int iTop, int iRight, int iBottom )
	{
		mLeft = iLeft;
		mTop = iTop;
		mRight = iRight;
		mBottom = iBottom;
	}

	public void SetVisibility( bool iIsVisible )
	{
		mIsVisible = iIsVisible;
	}
}
