/*
 * A generic state machine that maps IDs to FSMState objects bound to an owner of type T_TYPE.
 * Initialize must run first, because it creates the state map. ChangeState only records a request.
 * The switch itself happens in the next Update, which runs Exit on the old state, remembers it as
 * previous, runs Enter on the new one, and then calls the new state's Update in the same call.
 * LateUpdate, FixedUpdate and Interrupt only forward to the current state.
 */
using System;
using System.Collections.Generic;

namespace ST {
public class FSM<T_ID,T_TYPE> {
	private	     T_TYPE							mThis;

	private	Dictionary<T_ID,FSMState<T_ID,T_TYPE>>	mStateMap;
	private	FSMState<T_ID,T_TYPE>					mCurrentState;
	private	FSMState<T_ID,T_TYPE>					mPreviousState;
	private	FSMState<T_ID,T_TYPE>					mRequestState;
	private	bool									mIsForceChangeState;


	// ----------------------------------------------------------------

	public	FSM()
	{
	}

	// ----------------------------------------------------------------

	public	FSM<T_ID,T_TYPE>		Initialize( T_TYPE iThis )
	{
		mThis	 = iThis;

		mStateMap = new Dictionary<T_ID,FSMState<T_ID,T_TYPE>>();
		mCurrentState		= null;
		mPreviousState		= null;
		mRequestState		= null;
		mIsForceChangeState	= false;

		return this;
	}
	public	void									Terminate()
	{
		// Every registered state is terminated and mStateMap becomes null, so the machine needs
		// Initialize again before it can be reused.
		foreach( FSMState<T_ID,T_TYPE> aState in mStateMap.Values ) {
			aState.Terminate();
		}

		mStateMap.Clear();

		mThis	 = default(T_TYPE);

		mStateMap		= null;
		mCurrentState	= null;
		mPreviousState	= null;
		mRequestState	= null;
	}

	// ----------------------------------------------------------------

	public	bool									IsAvailableState( T_ID iStateID )								{ return mStateMap.ContainsKey( iStateID ); }
	/// <summary>
	/// Dictionary.Add throws ArgumentException for an ID that is already registered; SwapState is
	/// the way to replace one. The state is bound to its ID and to this machine before it is
	/// stored.
	/// </summary>
	public	void									AddState( T_ID iStateID, FSMState<T_ID,T_TYPE> iState )			{ mStateMap.Add( iStateID, iState.Initialize( iStateID, this ) ); }
	public	void									SwapState( T_ID iStateID, FSMState<T_ID,T_TYPE> iState )
	{
		if( mStateMap.ContainsKey( iStateID ) == false ) {
			AddState( iStateID, iState );

			return;
		}

		mStateMap[ iStateID ] = iState.Initialize( iStateID, this );

		// 現在のステートに指定があった場合は予約に使われてるインスタンスを入れ替える
		if( mCurrentState != null && IsEqualID( iStateID, mCurrentState.GetID() ) ) {
			// The request now points at the new instance, while mCurrentState still holds the old
			// one. The next Update therefore sees a difference, exits the old instance and enters
			// the new one, even though the ID has not changed.
			mRequestState = iState;
		}
	}
	public	FSMState<T_ID,T_TYPE>					GetState( T_ID iStateID )		{ return IsAvailableState( iStateID ) ? mStateMap[ iStateID ] : null; }

	// ----------------------------------------------------------------

	public	bool	ChangeState( T_ID iStateID, bool iIsForce = false )
	{
		// With iIsForce set, the current ID may be requested again. The force flag then makes
		// Update run Exit and Enter, even though the requested instance is the same object.
		if( mCurrentState != null && iIsForce == false && IsEqualID( iStateID, mCurrentState.GetID() ) ) {
			// 通常遷移では同じステート（自分）に遷移できない
			return false;
		}

		// The indexer throws KeyNotFoundException for an ID that was never added. Only the last
		// request made before Update takes effect.
		mRequestState		= mStateMap[ iStateID ];
		mIsForceChangeState	= iIsForce;

		return true;
	}
	/// <summary>
	/// When no state is set, the result is default(T_ID); for an enum ID this cannot be told apart
	/// from the enum's zero member.
	/// </summary>
	public	T_ID									GetCurrentState()				{ return mCurrentState != null ? mCurrentState.GetID() : default(T_ID); }
	public	T_ID									GetPreviousState()				{ return mPreviousState != null ? mPreviousState.GetID() : default(T_ID); }
	public	T_ID									GetRequestState()				{ return mRequestState != null ? mRequestState.GetID() : default(T_ID); }
	public	T_TYPE									GetThis()						{ return mThis; }

	public	void									Update()
	{
		// The instance check is by reference. Example: the current state is A and ChangeState(B)
		// has been called. Update exits A, sets previous to A, enters B, and then runs B.Update.
		if( mIsForceChangeState || ( mRequestState != mCurrentState ) ) {
			mIsForceChangeState	= false;

			if( mCurrentState != null ) {
				mCurrentState.Exit();
			}

			mPreviousState	= mCurrentState;
			mCurrentState	= mRequestState;

			if( mCurrentState != null ) {
				mCurrentState.Enter();
			}
		}

		if( mCurrentState != null ) {
			mCurrentState.Update();
		}
	}
	public	void									LateUpdate()
	{
		if( mCurrentState != null ) {
			mCurrentState.LateUpdate();
		}
	}
	public	void									FixedUpdate()
	{
		if( mCurrentState != null ) {
			mCurrentState.FixedUpdate();
		}
	}
	public	int										Interrupt( int iParameter )
	{
		// Without a current state, the result is 0, the same value the base FSMState.Interrupt
		// returns.
		if( mCurrentState == null ) {
			return 0;
		}

		return mCurrentState.Interrupt( iParameter );
	}

	// ----------------------------------------------------------------
	// 内部用
	// ----------------------------------------------------------------

	private	static	bool							IsEqualID( T_ID iValue0, T_ID iValue1 )			{ return EqualityComparer<T_ID>.Default.Equals( iValue0, iValue1 ); }
}
} // namespace ST
