/*
 * Generic state machine stored as a ScriptableObject. Each state is a ScriptableObject created per
 * ID and bound to the machine and its owner value. State changes are deferred: ChangeState and
 * SwapState only set mRequestState. The next Update then exits the current state, records it as
 * previous, enters the requested one, and updates it. LateUpdate, FixedUpdate and Interrupt
 * forward only to the current state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ST_SOFSM<T_ID, T_TYPE> : ScriptableObject
{
	public class State : ScriptableObject
	{
		private T_ID mID;
		private ST_SOFSM<T_ID, T_TYPE> mFSM;

		public virtual State Initialize(T_ID iID, ST_SOFSM<T_ID, T_TYPE> iFSM)
		{
			mID = iID;
			mFSM = iFSM;

			return this;
		}

		public virtual void Terminate()
		{
			mID = default(T_ID);
			mFSM = null;
		}

		public virtual void Enter()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void LateUpdate()
		{
		}

		public virtual void FixedUpdate()
		{
		}

		public virtual void Exit()
		{
		}

		public virtual int Interrupt(int iParameter)
		{
			return 0;
		}

		public T_ID GetID()
		{
			return mID;
		}

		public ST_SOFSM<T_ID, T_TYPE> GetFSM()
		{
			return mFSM;
		}

		public T_TYPE GetThis()
		{
			return mFSM.GetThis();
		}

		private void OnEnable()
		{
			// Hidden and not saved with scenes or assets. The machine sets the same flags on
			// itself.
			hideFlags = HideFlags.HideAndDontSave;
		}

		private void OnDisable()
		{
		}

		private void OnDestroy()
		{
		}
	}

	[Serializable]
	private class StateDictionary : Dictionary<T_ID, State> { }

	private T_TYPE mThis;
	private StateDictionary mStateMap;

	private State mCurrentState;
	private State mPreviousState;
	private State mRequestState;
	private bool mIsForceChangeState;

	public ST_SOFSM<T_ID, T_TYPE> Initialize(T_TYPE iThis)
	{
		mThis = iThis;
		mStateMap = new StateDictionary();
		mCurrentState = null;
		mPreviousState = null;
		mRequestState = null;
		mIsForceChangeState = false;

		return this;
	}

	public void Terminate()
	{
		foreach (State tState in mStateMap.Values)
		{
			tState.Terminate();
		}

		mStateMap.Clear();

		mThis = default(T_TYPE);
		mStateMap = null;
		mCurrentState = null;
		mPreviousState = null;
		mRequestState = null;
	}

	public bool IsAvailableState(T_ID iStateID)
	{
		return mStateMap.ContainsKey(iStateID);
	}

	public void AddState<T_STATE>(T_ID iStateID) where T_STATE : State
	{
		// Dictionary.Add throws on an ID that is already present. SwapState is the way to replace
		// an existing state.
		mStateMap.Add(iStateID, CreateState<T_STATE>(iStateID, this));
	}

	public void SwapState<T_STATE>(T_ID iStateID) where T_STATE : State
	{
		if (!mStateMap.ContainsKey(iStateID))
		{
			AddState<T_STATE>(iStateID);

			return;
		}

		T_STATE tNewState = CreateState<T_STATE>(iStateID, this);
		mStateMap[iStateID] = tNewState;

		// If the replaced ID is the current one, the new object becomes the request. The next
		// Update then runs Exit on the old object and Enter on the new one.
		if (mCurrentState != null && IsEqualID(iStateID, mCurrentState.GetID()))
		{
			mRequestState = tNewState;
		}
	}

	public State GetState(T_ID iStateID)
	{
		return IsAvailableState(iStateID) ? mStateMap[iStateID] : null;
	}

	public bool ChangeState(T_ID iStateID, bool iIsForce)
	{
		// Re-requesting the current ID is refused unless forced. A forced request makes Update run
		// Exit and Enter even for the same state. An unregistered ID throws from the dictionary
		// indexer.
		if (mCurrentState != null && !iIsForce && IsEqualID(iStateID, mCurrentState.GetID()))
			return false;

		mRequestState = mStateMap[iStateID];
		mIsForceChangeState = iIsForce;

		return true;
	}

	public T_ID GetCurrentState()
	{
		// default(T_ID) cannot be told apart from a real state whose ID is the default value, such
		// as 0.
		return mCurrentState != null ? mCurrentState.GetID() : default(T_ID);
	}

	public T_ID GetPreviousState()
	{
		return mPreviousState != null ? mPreviousState.GetID() : default(T_ID);
	}

	public T_ID GetRequestState()
	{
		return mRequestState != null ? mRequestState.GetID() : default(T_ID);
	}

	public T_TYPE GetThis()
	{
		return mThis;
	}

	public void Update()
	{
		// Before any ChangeState call, the request and the current state are both null, so nothing
		// is entered or updated.
		if (mIsForceChangeState || mRequestState != mCurrentState)
		{
			mIsForceChangeState = false;

			if (mCurrentState != null)
			{
				mCurrentState.Exit();
			}

			mPreviousState = mCurrentState;
			mCurrentState = mRequestState;

			if (mCurrentState != null)
			{
				mCurrentState.Enter();
			}
		}

		if (mCurrentState != null)
		{
			mCurrentState.Update();
		}
	}

	public void LateUpdate()
	{
		if (mCurrentState != null)
		{
			mCurrentState.LateUpdate();
		}
	}

	public void FixedUpdate()
	{
		if (mCurrentState != null)
		{
			mCurrentState.FixedUpdate();
		}
	}
	
	public int Interrupt(int iParameter)
	{
		if (mCurrentState == null)
			return 0;

		return mCurrentState.Interrupt(iParameter);
	}

	private void OnEnable()
	{
		hideFlags = HideFlags.HideAndDontSave;
	}

	private void OnDisable()
	{
	}

	private void OnDestroy()
	{
	}

	private static bool IsEqualID(T_ID iValue0, T_ID iValue1)
	{
		return EqualityComparer<T_ID>.Default.Equals(iValue0, iValue1);
	}

	/// <summary>
	/// The "as" cast yields null if an overridden Initialize returns an object that is not T_STATE.
	/// </summary>
	public static T_STATE CreateState<T_STATE>(T_ID iID, ST_SOFSM<T_ID, T_TYPE> iFSM) where T_STATE : State
	{
		return ScriptableObject.CreateInstance<T_STATE>().Initialize(iID, iFSM) as T_STATE;
	}
}
