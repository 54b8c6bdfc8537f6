/*
 * Holds one air trick's data plus its runtime unlock and new flags. Name, animator state and
 * next-trick lookups are delegated to the AirTricks singleton.
 */
using UnityEngine;

[System.Serializable]
public class AirTrick : ScriptableObject, ST.IIdentifiable<int>
{
	public int ID;
	public BoardType BoardType;
	public TrickRank TrickRank;
	public bool IsSpecial;
	public int GainTrickPoint;
	public int ExpendTrickPoint;
	public int ScorePoint;
	public int AnimatorStateID;
	public TrickCommand[] TrickCommands;


	//////////////////////////////////////////////////////////////////////////
	// —pŒõ“x.
	//////////////////////////////////////////////////////////////////////////
	private bool mIsUnlocked;
	private bool mIsNew;
	private bool mIsNewTrickUI;


	public int GetID()
	{
		return ID;
	}

	public void SetUnlocked( bool iIs )
	{
		mIsUnlocked = iIs;
	}

	public bool IsUnlocked()
	{
		// The debug unlock-all flag overrides the stored value, so the state that AirTricks saves
		// includes it.
		return mIsUnlocked || ST_Singleton<ST_DebugManager>.GetInstance().IsUnlockAll();
	}

	public void SetNew( bool iIs )
	{
		mIsNew = iIs;
	}

	public bool IsNew()
	{
		return mIsNew;
	}

	public void SetNewTrickUI( bool iIs )
	{
		mIsNewTrickUI = iIs;
	}

	public bool IsNewTrickUI()
	{
		return mIsNewTrickUI;
	}

	public string GetAnimStateName()
	{
		// The animator state name is built from AnimatorStateID, not ID: state 5 gives Trick005.
		return AirTricks.GetAnimStateName( AnimatorStateID );
	}

	public AirTrick GetNext()
	{
		return ST_Singleton<AirTricks>.GetInstance().GetNext( ID );
	}

	public string GetName()
	{
		return AirTricks.GetName( ID );
	}
}
