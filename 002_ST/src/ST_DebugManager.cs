/*
 * A singleton that holds debug flags, each exposed through a getter and a setter. Initialize sets
 * the defaults. The debug-menu methods keep no state: BootDebugMenu and IsDebugMenu return false,
 * and TerminateDebugMenu does nothing.
 */
using UnityEngine;

public class ST_DebugManager : ST_Singleton<ST_DebugManager> {
	bool	mIsHideDebugButton;
	bool	mIsDebugMenuBG;
	bool	mIsDebugRender;
	bool	mIsTouchRender;
	bool	mIsUnlockAll;

	public void		SetHideDebugButton( bool iIs )		{ mIsHideDebugButton = iIs; }
	public bool		IsHideDebugButton()					{ return mIsHideDebugButton; }
	public void		SetDebugMenuBG( bool iIs )			{ mIsDebugMenuBG = iIs; }
	public bool		IsDebugMenuBG()						{ return mIsDebugMenuBG; }
	public bool		IsDebugRender()						{ return mIsDebugRender; }
	public void		SetTouchRender( bool iIs )			{ mIsTouchRender = iIs; }
	public bool		IsTouchRender()						{ return mIsTouchRender; }
	public void		SetUnlockAll( bool iIs )			{ mIsUnlockAll = iIs; }
	public bool		IsUnlockAll()						{ return mIsUnlockAll; }

	// ----------------------------------------------------------------

	public bool		BootDebugMenu( GameObject iResumeObject )		{ return false; }
	public void		TerminateDebugMenu()							{ }
	public bool		IsDebugMenu()									{ return false; }

	// ----------------------------------------------------------------

	public void		SetDebugRender( bool iIs )		{ mIsDebugRender = iIs; }

	// ====================================

	protected override void		Initialize()
	{
		// Every flag starts false except the debug menu background, which starts on.
		mIsHideDebugButton	= false;
		mIsDebugMenuBG		= true;
		mIsDebugRender		= false;
		mIsTouchRender		= false;
		mIsUnlockAll		= false;
	}
}
