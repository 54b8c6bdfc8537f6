// Stand-in for EZ GUI's UIPanel, the panel under each BRIMEVO_Menu: BringIn shows it and runs its
// bring-in transition, Dismiss runs its dismiss transition (then deactivates it if
// deactivateAllOnDismiss); each reports its end to the delegates added for it. The transitions
// run on unscaled time, so menus come and go while the game is paused; nothing is drawn.

using UnityEngine;

/// <summary>
/// A menu's panel: its transitions in and out, and whether its controls take input.
/// </summary>
public class UIPanel : UIPanelBase
{
	/// <summary>
	/// Told that iTransition of iPanel has ended.
	/// </summary>
	public delegate void TransitionDelegate( UIPanelBase iPanel, EZTransition iTransition );

	//! @brief Length of a transition: its elements lie in the menu prefabs, which are not written.
	const float	TRANSITION_SECONDS	= 0.3f;

	public bool				deactivateAllOnDismiss;

	bool					mControlIsEnabled	= true;
	EZTransition			mBringIn;
	EZTransition			mDismiss;
	TransitionDelegate		mTempDelegates;
	float					mLastTime;

	/// <summary>
	/// Whether the panel's controls take input.
	/// </summary>
	public bool controlIsEnabled
	{
		get { return mControlIsEnabled; }
		set { mControlIsEnabled = value; }
	}

	public EZTransition GetTransition( UIPanelManager.SHOW_MODE iMode )
	{
		CreateTransitions();
		return ( iMode == UIPanelManager.SHOW_MODE.BringInForward ) ? mBringIn : mDismiss;
	}

	/// <summary>
	/// Activates the panel and runs its bring-in transition.
	/// </summary>
	public void BringIn()
	{
		CreateTransitions();
		gameObject.SetActive( true );
		mDismiss.Stop();
		mLastTime = Time.realtimeSinceStartup;
		mBringIn.Start();
	}

	/// <summary>
	/// Runs the panel's dismiss transition.
	/// </summary>
	public void Dismiss()
	{
		CreateTransitions();
		mBringIn.Stop();
		mLastTime = Time.realtimeSinceStartup;
		mDismiss.Start();
	}

	/// <summary>
	/// Adds a delegate told of the end of the next transition, then dropped.
	/// </summary>
	public void AddTempTransitionDelegate( TransitionDelegate iDelegate )
	{
		mTempDelegates += iDelegate;
	}

	void Update()
	{
		float aTime = Time.realtimeSinceStartup;
		float aSeconds = aTime - mLastTime;
		mLastTime = aTime;
		CreateTransitions();
		mBringIn.Advance( aSeconds );
		mDismiss.Advance( aSeconds );
	}

	void CreateTransitions()
	{
		if( mBringIn == null ) {
			mBringIn = new EZTransition( TRANSITION_SECONDS, () => OnTransitionEnd( mBringIn ) );
			mDismiss = new EZTransition( TRANSITION_SECONDS, () => OnTransitionEnd( mDismiss ) );
		}
	}

	void OnTransitionEnd( EZTransition iTransition )
	{
		if( iTransition == mDismiss && deactivateAllOnDismiss ) {
			gameObject.SetActive( false );
		}
		TransitionDelegate aDelegates = mTempDelegates;
		mTempDelegates = null;
		if( aDelegates != null ) {
			aDelegates( this, iTransition );
		}
	}
}
