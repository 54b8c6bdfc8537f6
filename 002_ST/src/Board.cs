/*
 * Describes one board: static data from XML with per-level stats and upgrade costs, plus the
 * runtime unlock state and current level index that Boards loads and saves. Name, description,
 * animator and model lookups delegate to the Boards statics by ID.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////
// ボードデータ.
///////////////////////////////////////////////////////////////////////
[System.Serializable]
public class Board : ScriptableObject, ST.IIdentifiable<int>
{
    // ボードレベルデータ.
    [System.Serializable]
    public class Level
    {
        public int Price;       // 金額.
		public int EventMedal;

        public MaterialItem[] MaterialItems;

        // スピード.
        public float MinSpeed;
        public float MinSpeedRate;
        public float MaxSpeed;
        public float MaxSpeedRate;

        // 加速.
        public float Acceleration;
        public float AccelerationRate;

        // 回転スピード.
        public float TurnSpeed;
		public float TurnSpeedRate;
    }

	///////////////////////////////////////////////////////////////////////
	// ボード素材データ.
	///////////////////////////////////////////////////////////////////////
	[System.Serializable]
	public class MaterialItem
	{
		public MaterialItemType MaterialItemType;   // ボード素材アイテム種別.
		public int MaterialItemAmount;              // ボード素材アイテム個数.
	}


	///////////////////////////////////////////////////////////////////////
	// ボードデータ.
	///////////////////////////////////////////////////////////////////////
	public int ID;
	public bool Display;
    public bool IsEvent;
	public BoardType Type;
	/// <summary>
	/// Ordered upgrade levels; mLevelIndex selects the current one.
	/// </summary>
	public Level[] Levels;

	private bool mIsUnlocked;
	private int mLevelIndex;


	public int GetID()
	{
		return ID;
	}


	public string GetName()
	{
		return Boards.GetName( ID );
	}

	public string GetDescription()
	{
		return Boards.GetDescription( ID );
	}

	public string GetAnimatorControllerPath( Sex iSex )
	{
		return Boards.GetAnimatorControllerPath( ID , iSex );
	}


	public void SetUnlocked( bool iIs )
	{
		mIsUnlocked = iIs;
	}

	public bool IsUnlocked()
	{
		// The debug unlock-all flag overrides the stored state.
		return mIsUnlocked || ST_Singleton<ST_DebugManager>.GetInstance().IsUnlockAll();
	}

	public void SetLevelIndex( int iIndex )
	{
		// Keeps the index inside the Levels array: with 3 levels, a saved 7 becomes 2 and -1
		// becomes 0.
		mLevelIndex = Mathf.Clamp( iIndex , 0, Levels.Length - 1 );
	}

	public int GetLevelIndex()
	{
		return mLevelIndex;
	}

	public Level GetLevel()
	{
		return Levels[ mLevelIndex ];
	}

	public Level GetNextLevel()
	{
		// Null once the last level is reached, meaning there is no further upgrade.
		return IsMaxLevel() ? null : Levels[ mLevelIndex + 1 ];
	}

	public bool IsMaxLevel()
	{
		return ( mLevelIndex >= Levels.Length - 1 );
	}

	public T_TYPE GetBoardResource<T_TYPE>() where T_TYPE : Object
	{
		return Boards.GetBoardResource<T_TYPE>( ID );
	}

	public T_TYPE GetLeftFinResource<T_TYPE>() where T_TYPE : Object
	{
		// Left and right fins share the board ID and differ only by the L or R path suffix.
		return Boards.GetFinResource<T_TYPE>( ID, true );
	}

	public T_TYPE GetRightFinResource<T_TYPE>() where T_TYPE : Object
	{
		return Boards.GetFinResource<T_TYPE>( ID , false );
	}
}
