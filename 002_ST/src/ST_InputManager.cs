/*
 * Tracks touches in a fixed pool of 16 slots, found by finger ID through a dictionary. Each Update
 * marks mapped slots as not yet fed and gives each Unity touch to its slot, claiming a free one
 * for a new finger. It then finishes every mapped slot and unmaps those no longer touching. Phases
 * are derived here rather than copied from Unity.
 */
using UnityEngine;
using System.Collections.Generic;
using ST;

public class ST_InputManager : ST_Singleton<ST_InputManager>
{
	public struct Touch
	{
		public Touch(int	iFingerID, TouchPhase	iPhase, Vector2	iPosition, Vector2	iDeltaPosition)
		{
			FingerID		= iFingerID;
			Phase			= iPhase;
			Position		= iPosition;
			DeltaPosition	= iDeltaPosition;
		}

		/// <summary>
		/// Finger ID -1 means no finger; returned alongside false when no touch is found.
		/// </summary>
		public static readonly Touch	DEFAULT	= new Touch(-1, TouchPhase.Canceled, Vector2.zero, Vector2.zero);

		public int			FingerID;
		public TouchPhase	Phase;
		public Vector2		Position;
		public Vector2		DeltaPosition;
	};

	public const int	TOUCH_MAX	= 16;

	[System.Serializable]
	private class	TouchState
	{
		public TouchState()
		{
			mIsUpdate	= false;
			mIsTouch	= false;
			mTouch		= Touch.DEFAULT;
		}

		public int	GetFingerID()
		{
			return	mTouch.FingerID;
		}

		public bool	IsTouch()
		{
			return	mIsTouch;
		}

		public bool	GetTouch(out Touch	oTouch)
		{
			oTouch	= mTouch;
			return	mIsTouch;
		}

		public void	PrepareUpdate()
		{
			mIsUpdate	= false;
		}

		public void	Update(Touch	iTouch)
		{
			// Only the first touch per frame counts, and a different finger ID on an active slot
			// is ignored.
			if(mIsUpdate)
			{
				return;
			}

			if(!mIsTouch)
			{
				mIsTouch	= true;

				mTouch				= iTouch;
				mTouch.Phase		= TouchPhase.Began;
				mTouch.DeltaPosition	= Vector2.zero;
			}
			else
			{
				if(iTouch.FingerID != mTouch.FingerID)
				{
					return;
				}

				// Delta is recomputed from positions, e.g. (10,10) then (13,14) gives (3,4) and
				// phase Moved; zero delta gives Stationary.
				mTouch.DeltaPosition	= iTouch.Position - mTouch.Position;
				mTouch.Position			= iTouch.Position;

				if(iTouch.Phase == TouchPhase.Ended)
				{
					mTouch.Phase	= TouchPhase.Ended;
				}
				else if(mTouch.DeltaPosition == Vector2.zero)
				{
					mTouch.Phase	= TouchPhase.Stationary;
				}
				else
				{
					mTouch.Phase	= TouchPhase.Moved;
				}
			}

			mIsUpdate	= true;
		}

		public bool	FinishUpdate()
		{
			// Only a touching slot that got no input this frame stops here; the finger ID survives
			// so Update can unmap it. E.g. Unity's Ended in frame 1 still counts as touching, and
			// frame 2 without the finger resets the slot.
			if(!mIsUpdate && mIsTouch)
			{
				if(mTouch.Phase == TouchPhase.Ended)
				{
					int aFingerID	= mTouch.FingerID;
					mTouch			= Touch.DEFAULT;
					mTouch.FingerID	= aFingerID;
				}
				else
				{
					mTouch.Phase			= TouchPhase.Ended;
					mTouch.DeltaPosition	= Vector2.zero;
				}

				mIsTouch	= false;
			}

			return	mIsTouch;
		}

		private bool	mIsUpdate;
		private bool	mIsTouch;
		private Touch	mTouch;
	}

	[System.Serializable]
	private class TouchStateDictionary
		: Dictionary<int, TouchState>
	{
	}

	private TouchState[]			mTouchStates;
	private TouchStateDictionary	mTouchStateMap;

	public int	GetTouchCount()
	{
		return	mTouchStateMap.Count;
	}

	public bool	GetTouch(out Touch	oTouch)
	{
		return	GetTouch(out oTouch, 0);
	}

	/// <summary>
	/// iIndex counts only active slots in pool order, e.g. with slots 0 and 3 active, index 1 gives
	/// slot 3; past the end gives DEFAULT and false.
	/// </summary>
	public bool	GetTouch(out Touch	oTouch, int	iIndex)
	{
		int	i;
		for(i=0;i<TOUCH_MAX;++i)
		{
			if(!mTouchStates[i].IsTouch())
			{
				continue;
			}

			if(iIndex == 0)
			{
				break;
			}

			iIndex--;
		}

		if(i < TOUCH_MAX)
		{
			return	mTouchStates[i].GetTouch(out oTouch);
		}
		else
		{
			oTouch	= Touch.DEFAULT;
			return	false;
		}
	}

	public bool	GetTouchFromFingerID(out Touch	oTouch, int	iFingerID)
	{
		if(mTouchStateMap.ContainsKey(iFingerID))
		{
			return	mTouchStateMap[iFingerID].GetTouch(out oTouch);
		}
		else
		{
			oTouch	= Touch.DEFAULT;
			return	false;
		}
	}

	protected override void	Initialize()
	{
		mTouchStates	= new TouchState[TOUCH_MAX];
		mTouchStateMap	= new TouchStateDictionary();

		for(int	i=0;i<TOUCH_MAX;++i)
		{
			mTouchStates[i]	= new TouchState();
		}
	}

	private void	Update()
	{
		foreach(TouchState	aTouchState	in mTouchStateMap.Values)
		{
			aTouchState.PrepareUpdate();
		}

		Touch	aTouch	= Touch.DEFAULT;

		for(int	i=0;i<UnityEngine.Input.touchCount;++i)
		{
			UnityEngine.Touch	aUnityTouch	= UnityEngine.Input.GetTouch(i);
			aTouch.FingerID			= aUnityTouch.fingerId;
			aTouch.Phase			= aUnityTouch.phase;
			aTouch.Position			= aUnityTouch.position;
			aTouch.DeltaPosition	= aUnityTouch.deltaPosition;

			UpdateTouch(aTouch);
		}

		// Removal waits until enumeration ends because the map cannot change while its Values are
		// enumerated; at most 16 fingers are mapped, so the array fits.
		int[]	aList		= new int[TOUCH_MAX];
		int		aListCount	= 0;

		foreach(TouchState	aTouchState	in mTouchStateMap.Values)
		{
			if(!aTouchState.FinishUpdate())
			{
				aList[aListCount]	= aTouchState.GetFingerID();
				++aListCount;
			}
		}

		for(int	i=0;i<aListCount;++i)
		{
			mTouchStateMap.Remove(aList[i]);
		}
	}

	private void	UpdateTouch(Touch	iTouch)
	{
		if(mTouchStateMap.ContainsKey(iTouch.FingerID))
		{
			mTouchStateMap[iTouch.FingerID].Update(iTouch);
		}
		else
		{
			// A new finger takes the first free slot; with all 16 busy it is dropped this frame.
			for(int	i=0;i<TOUCH_MAX;++i)
			{
				if(!mTouchStates[i].IsTouch())
				{
					mTouchStates[i].Update(iTouch);
					mTouchStateMap.Add(iTouch.FingerID, mTouchStates[i]);
					break;
				}
			}
		}
	}
}
