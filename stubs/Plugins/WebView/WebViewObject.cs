// Stand-in for unity-webview's WebViewObject, the native web view that Dialog_WebView shows a page
// in. A renderer, plain here: nothing is shown, so nothing set on it is kept.

using System;
using UnityEngine;

/// <summary>
/// A web view over the game; no page is shown and none sends a message.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	public void Init( Action<string> cb = null )
	{
	}

	public void LoadURL( string iURL )
	{
	}

	public void SetMargins( int iLeft, int iTop, int iRight, int iBottom )
	{
	}

	public void SetVisibility( bool iIsVisible )
	{
	}
}
