// Stand-in for EZ GUI's EZTransition, a panel's transition (coming in, going out) as
// BRIMEVO_Menu waits on it: it runs for a time on the panel's clock, then reports its end to the
// panel; End makes it end at once.

using System;

/// <summary>
/// One transition of a panel: running from its start until its time is over or End is called.
/// </summary>
public class EZTransition
{
	Action	mOnEnd;
	float	mSeconds;
	float	mRemaining;
	bool	mIsRunning;

	/// <summary>
	/// A transition of iSeconds that calls iOnEnd when it ends.
	/// </summary>
	internal EZTransition( float iSeconds, Action iOnEnd )
	{
		mSeconds = iSeconds;
		mOnEnd = iOnEnd;
	}

	public bool IsRunning()
	{
		return mIsRunning;
	}

	/// <summary>
	/// Ends the transition now and reports its end, if it is running.
	/// </summary>
	public void End()
	{
		if( !mIsRunning ) {
			return;
		}
		mIsRunning = false;
		mOnEnd();
	}

	/// <summary>
	/// Starts (or restarts) the transition.
	/// </summary>
	internal void Start()
	{
		mRemaining = mSeconds;
		mIsRunning = true;
	}

	/// <summary>
	/// Stops the transition without reporting an end (another transition took over).
	/// </summary>
	internal void Stop()
	{
		mIsRunning = false;
	}

	/// <summary>
	/// Lets iSeconds of the transition pass; it ends when its time is over.
	/// </summary>
	internal void Advance( float iSeconds )
	{
		if( !mIsRunning ) {
			return;
		}
		mRemaining -= iSeconds;
		if( mRemaining <= 0.0f ) {
			End();
		}
	}
}
