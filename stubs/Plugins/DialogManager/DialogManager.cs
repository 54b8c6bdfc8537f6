// Stand-in for the native dialog plug-in (DialogManager) that FAS uses to show a device's own
// OK / Cancel dialog. A device's dialog, plain here: it keeps the button captions and writes a
// shown dialog to the log; no button is ever pressed, so its answer never comes.

using System;
using UnityEngine;

/// <summary>
/// The device's native dialogs.
/// </summary>
public class DialogManager
{
	static DialogManager	sInstance;
	string					mOkLabel;
	string					mCancelLabel;

	public static DialogManager Instance
	{
		get
		{
			if( sInstance == null ) {
				sInstance = new DialogManager();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// The button captions of the dialogs shown after this.
	/// </summary>
	public void SetLabel( string iOk, string iCancel, string iClose )
	{
		mOkLabel = iOk;
		mCancelLabel = iCancel;
	}

	/// <summary>
	/// An OK / Cancel dialog; iCallback would hear true for OK, false for Cancel.
	/// </summary>
	public void ShowSubmitDialog( string iTitle, string iMessage, Action<bool> iCallback )
	{
		Debug.Log( iTitle + "\n" + iMessage + "\n[" + mOkLabel + "] [" + mCancelLabel + "]" );
	}
}
