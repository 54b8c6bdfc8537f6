/*
 * Base class for menus that form a parent and submenu chain. A menu boots one submenu at a time by
 * name, waits for the previous one to stop, and links the new one back to itself as its parent.
 * Status updates travel from child to parent, enable state spreads both up and down the chain, and
 * Update notices when a submenu has stopped and clears the link. mIsBootRequest refuses new boot
 * or terminate requests while a switch is in progress.
 */
using UnityEngine;
using System.Collections;
using ST;

public class Menu_Shared : Menu_Base
{
    /// <summary>
    /// Guards against re-entry: SetEnable calls the parent and the submenu, and they call back into
    /// this menu, so this flag stops the loop.
    /// </summary>
    private bool            mIsSetEnableCalling = false;

	private Menu_Shared		mParent				= null;
	private Menu_Shared		mSubMenu			= null;

	private	bool			mIsBootRequest		= false;

	public bool IsBootRequest()                                                                     { return mIsBootRequest; }

	public bool IsSubMenu()                                                                         { return mSubMenu != null; }

	public Menu_Shared GetSubMenu()                                                                 { return mSubMenu; }

    public void SetParent( Menu_Shared iParent )                                                    { mParent = iParent; }

    public Menu_Shared GetParent()                                                                  { return mParent; }

	/// <summary>
	/// Returns false and changes nothing while a switch is pending, or when the name resolves to no
	/// menu, in which case the previous submenu is restored. With iIsTerminate false, the previous
	/// menu is not terminated here, and the switch waits until it stops being booted by other
	/// means.
	/// </summary>
	public bool BootSubMenu( string iName, bool iIsTerminate = true )
	{
        if ( mIsBootRequest )                                                                       { return false; }

		Menu_Shared z_PreviousMenu = mSubMenu;

        mSubMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Shared>( iName, true );

        if ( mSubMenu == null )                                                                     { mSubMenu = z_PreviousMenu; return false; }

		StartCoroutine( BootSubMenuProcess( z_PreviousMenu, iIsTerminate ) );

		return true;
	}

	public void TerminateSubMenu()
	{
        if ( mIsBootRequest )                                                                       { return; }

		if ( mSubMenu == null )																		{ return; }

		mSubMenu.Terminate();
	}

	public override void UpdateStatus()
    {
		base.UpdateStatus();
		// Each level refreshes its parent, so one call updates the whole chain up to the root.
		if ( mParent != null )                                                                      { mParent.UpdateStatus(); }
	}

	public override void Terminate()
	{
		if ( mSubMenu != null )
		{
			// Terminates the submenu chain below this menu before this menu itself.
			mSubMenu.Terminate();
			mSubMenu = null;
		}

		base.Terminate();
	}

	public override void SetEnable( bool iEnable, bool iIsBlind )
	{
        if ( IsTerminate() )                                                                        { return; }

        if ( mIsSetEnableCalling )                                                                  { return; }

        mIsSetEnableCalling = true;

		base.SetEnable( iEnable, iIsBlind );

		// The parent and the submenu always receive false for iIsBlind, whatever was passed here.
		if ( mParent != null ) { mParent.SetEnable( iEnable, false ); }

		if ( mSubMenu != null ) { mSubMenu.SetEnable( iEnable, false ); }

		mIsSetEnableCalling = false;
	}

	protected virtual void OnBootSubMenu( BRIMEVO_Menu iSubMenu )                                      { return; }

	protected virtual void OnTerminateSubMenu( BRIMEVO_Menu iSubMenu )                                 { return; }

	/// <summary>
	/// Returns false when there is no submenu or it is not booted, which leaves the caller to
	/// handle the button itself.
	/// </summary>
	protected bool DispachToSubMenu( BRIMEVO_ButtonAction iButton )
	{
		if ( mSubMenu != null && mSubMenu.IsBoot() )
		{
			return mSubMenu.OnButtonPressed( iButton );
		}
		return false;
	}

    private IEnumerator BootSubMenuProcess( BRIMEVO_Menu iPreviousMenu, bool iIsTerminate )
    {
        mIsBootRequest = true;
        // OnTerminateSubMenu runs for the previous menu once it is no longer booted. Update cannot
        // do this meanwhile, because mIsBootRequest is set.
        while ( iPreviousMenu != null )
        {
            if ( !iPreviousMenu.IsBoot() )                                                          { OnTerminateSubMenu( iPreviousMenu ); break; } 
            if ( iIsTerminate && !iPreviousMenu.IsTerminate() )                                     { iPreviousMenu.Terminate(); }
            yield return null;
        }

        OnBootSubMenu( mSubMenu );
        // The submenu is booted through the UI manager by its GameObject name and then given this
        // menu as its parent, so its status and enable changes reach back here.
        ST_Singleton<ST_UIManager>.GetInstance().BootMenu( mSubMenu.name );

        mSubMenu.SetParent( this );

        UpdateStatus();

        mIsBootRequest = false;
    }

	protected override void Awake()
	{
		base.Awake();
		mParent = null;
		mSubMenu = null;

		mIsBootRequest = false;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn( iResumeObject );
		// Bringing the menu in drops any submenu link without terminating that submenu.
		mSubMenu = null;
		mIsBootRequest = false;
	}

	protected override void Update()
	{
		base.Update();

		// When the current submenu stops being booted outside a switch, the link is cleared before
		// OnTerminateSubMenu is called, so the hook already sees IsSubMenu as false.
		if ( mSubMenu == null )															{ return; }
		if ( mIsBootRequest )															{ return; }
		if ( mSubMenu.IsBoot() )														{ return; }

		BRIMEVO_Menu aSubMenu = mSubMenu;
		mSubMenu = null;
		OnTerminateSubMenu( aSubMenu );
	}
}
