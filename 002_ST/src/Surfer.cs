using ST;
using UnityEngine;

/// <summary>
/// サーファー
/// スクリプタブルオブジェクト
/// </summary>
public class Surfer : ScriptableObject,
	IIdentifiable<int>
{
	/// <summary>
	/// 名前を取得
	/// </summary>
	/// <returns>名前</returns>
	public string
	GetName()
	{
		// The name is a string-table key built from the ID. For ID 7 the key is "Surfer_Name_007".
		// IDs of 1000 or more keep all their digits, for example "Surfer_Name_1234".
		return Surfers.GetName( this.ID );
	}
	
	/// <summary>
	/// 説明を取得
	/// </summary>
	/// <returns>説明</returns>
	public string
	GetDescription()
	{
		return Surfers.GetDescription( this.ID );
	}

	/// <summary>
	/// 采タイプを設定
	/// </summary>
	/// <param name="iType">采タイプ</param>
	public void
	SetBoardType( BoardType iType )
	{
		this.mBoardType = iType;
	}

	/// <summary>
	/// 采タイプを取得
	/// </summary>
	/// <returns>采タイプ</returns>
	public BoardType
	GetBoardType()
	{
		return this.mBoardType;
	}

	/// <summary>
	/// 現在使用中の采IDを取得
	/// </summary>
	/// <returns>現在使用中の采ID</returns>
	public int
	GetCurrentBoardID()
	{
		// Three board IDs are kept, one per board kind. The current board is whichever one matches
		// the chosen kind, so changing the kind swaps boards without losing the other picks.
		return this.GetBoardID( this.GetBoardType() );
	}

	/// <summary>
	/// 現在使用中の采を取得
	/// </summary>
	/// <returns>現在使用中の采</returns>
	public Board
	GetCurrentBoard()
	{
		return this.GetBoard( this.GetBoardType() );
	}

	/// <summary>
	/// 采IDを設定
	/// </summary>
	/// <param name="iType">采タイプ</param>
	/// <param name="iID">采ID</param>
	public void
	SetBoardID( BoardType iType, int iID )
	{
		// A BoardType other than the three listed leaves every stored board ID unchanged.
		switch( iType )
		{
		case BoardType.SHORT_BOARD:
			this.mShortBoardID = iID;
			break;
		
		case BoardType.LONG_BOARD:
			this.mLongBoardID = iID;
			break;

		case BoardType.BODY_BOARD:
			this.mBodyBoardID = iID;
			break;
		}
	}

	/// <summary>
	/// 采IDを取得
	/// </summary>
	/// <param name="iType">采タイプ</param>
	/// <returns>采ID</returns>
	public int
	GetBoardID( BoardType iType )
	{
		// A BoardType other than the three listed yields 0.
		int wResult = 0;

		switch( iType )
		{
		case BoardType.SHORT_BOARD:
			wResult = this.mShortBoardID;
			break;
		
		case BoardType.LONG_BOARD:
			wResult = this.mLongBoardID;
			break;

		case BoardType.BODY_BOARD:
			wResult = this.mBodyBoardID;
			break;

		default:
			break;
		}

		return wResult;
	}

	/// <summary>
	/// 采を設定
	/// </summary>
	/// <param name="iType">采タイプ</param>
	/// <param name="iBoard">采</param>
	public void
	SetBoard( BoardType iType, Board iBoard )
	{
		// A null board is stored as ID 0.
		this.SetBoardID( iType, ( iBoard != null ) ? iBoard.ID : 0 );
	}

	/// <summary>
	/// 采を取得
	/// </summary>
	/// <param name="iType">采タイプ</param>
	/// <returns>采</returns>
	public Board
	GetBoard( BoardType iType )
	{
		// The lookup goes by ID through Boards. What comes back for ID 0 or an unknown ID is
		// decided there.
		return Boards.GetInstance().GetBoard( this.GetBoardID( iType ) );
	}

	/// <summary>
	/// IDを取得
	/// </summary>
	/// <returns>ID</returns>
	public int
	GetID()
	{
		return this.ID;
	}

	/// <summary>
	/// 装備IDを設定
	/// </summary>
	/// <param name="iID">装備ID</param>
	public void
	SetWearID( int iID )
	{
		this.mWearID = iID;
	}

	/// <summary>
	/// 装備IDを取得
	/// </summary>
	/// <returns>装備ID</returns>
	public int
	GetWearID()
	{
		return this.mWearID;
	}

	/// <summary>
	/// 装備を設定
	/// </summary>
	/// <param name="iWear">装備</param>
	public void
	SetWear( Wear iWear )
	{
		// A null wear is stored as ID 0.
		this.mWearID = ( iWear != null ) ? iWear.ID : 0;
	}

	/// <summary>
	/// 装備を取得
	/// </summary>
	/// <returns>装備</returns>
	public Wear
	GetWear()
	{
		return Wears.GetInstance().GetWear( this.mWearID );
	}


	/// <summary>
	/// ネクレスIDを設定
	/// </summary>
	/// <param name="iID">ネクレスID</param>
	public void
	SetNecklaceID( int iID )
	{
		this.mNecklaceID = iID;
	}

	/// <summary>
	/// ネクレスIDを取得
	/// </summary>
	/// <returns>ネクレスID</returns>
	public int
	GetNecklaceID()
	{
		return this.mNecklaceID;
	}

	/// <summary>
	/// ネクレスを設定
	/// </summary>
	/// <param name="iNecklace">ネクレス</param>
	public void
	SetNecklace( Necklace iNecklace )
	{
		// A null necklace is stored as ID 0.
		this.mNecklaceID = ( iNecklace != null ) ? iNecklace.ID : 0;
	}

	/// <summary>
	/// ネクレスを取得
	/// </summary>
	/// <returns>ネクレス</returns>
	public Necklace
	GetNecklace()
	{
		return Necklaces.GetInstance().GetNecklace( this.mNecklaceID );
	}

	/// <summary>
	/// 采搭載位置を設定
	/// </summary>
	/// <param name="iIndex">采搭載位置</param>
	public void
	SetPositionIndex( int iIndex )
	{
		// No range check is made here. Load defaults this to the middle entry of Positioning.
		this.mPositionIndex = iIndex;
	}

	/// <summary>
	/// 采搭載位置を取得
	/// </summary>
	/// <returns>采搭載位置</returns>
	public int
	GetPositionIndex()
	{
		return this.mPositionIndex;
	}

	/// <summary>
	/// 解放済みかどうか
	/// </summary>
	/// <param name="iIsUnlocked">解放済みかどうか</param>
	public void
	SetUnlocked( bool iIsUnlocked )
	{
		this.mIsUnlocked = iIsUnlocked;
	}
	
	/// <summary>
	/// 解放済みかどうか
	/// </summary>
	/// <returns>解放済みかどうか</returns>
	public bool
	IsUnlocked()
	{
		// The debug unlock-all switch overrides the stored flag without changing it. While that
		// switch is on, this reports true even after SetUnlocked(false).
		return this.mIsUnlocked || ST_DebugManager.GetInstance().IsUnlockAll();
	}

	/// <summary>
	/// リソースを取得
	/// </summary>
	/// <returns>リソース</returns>
	public T_TYPE
	GetResource<T_TYPE>() where T_TYPE : Object
	{
		return Surfers.GetResource<T_TYPE>( this.ID );
	}

	/// <summary>
	/// リソースパスを取得
	/// </summary>
	/// <returns>リソースパス</returns>
	public string
	GetResourcePath()
	{
		return Surfers.GetResourcePath( this.ID );
	}

	/// <summary>
	/// メニューリソースを取得
	/// </summary>
	/// <returns>メニューリソース</returns>
	public T_TYPE
	GetMenuResource<T_TYPE>() where T_TYPE : Object
	{
		return Surfers.GetMenuResource<T_TYPE>( this.ID );
	}

	
	/// <summary>
	/// 能力を取得
	/// </summary>
	/// <returns>能力</returns>
	public Capability
	GetCapability()
	{
		// A new Capability is built from this surfer on every call, so it reflects the board kind
		// and picks at that moment.
		return new Capability( this );
	}

		/// <summary>
		/// ID
		/// </summary>
		public int		ID;
		
		/// <summary>
		/// 性別
		/// </summary>
		public Sex		Sex;
		
		/// <summary>
		/// 解放するのに必要なコインの数
		/// </summary>
		public int		NeedRainbowCoin;
		
		/// <summary>
		/// 初期スターの数（ショート采）
		/// </summary>
		public int		StarShortBoard;
		
		/// <summary>
		/// 初期スターの数（ロング采）
		/// </summary>
		public int		StarLongBoard;
		
		/// <summary>
		/// 初期スターの数（黝采）
		/// </summary>
		public int		StarBodyBoard;
		
		/// <summary>
		/// 最低速度（ショート采）
		/// </summary>
		public float	MinSpeed_ShortBoard;
		
		/// <summary>
		/// 最高速度（ショート采）
		/// </summary>
		public float	MaxSpeed_ShortBoard;
		
		/// <summary>
		/// 加速力（ショート采）
		/// </summary>
		public float	Acceleration_ShortBoard;
		
		/// <summary>
		/// 旋回力（ショート采）
		/// </summary>
		public float	TurnSpeed_ShortBoard;
		
		/// <summary>
		/// 最低速度（ロング采）
		/// </summary>
		public float	MinSpeed_LongBoard;
		
		/// <summary>
		/// 最高速度（ロング采）
		/// </summary>
		public float	MaxSpeed_LongBoard;
		
		/// <summary>
		/// 加速力（ロング采）
		/// </summary>
		public float	Acceleration_LongBoard;
		
		/// <summary>
		/// 旋回速度（ロング采）
		/// </summary>
		public float	TurnSpeed_LongBoard;
		
		/// <summary>
		/// 最低速度（黝采）
		/// </summary>
		public float	MinSpeed_BodyBoard;
		
		/// <summary>
		/// 最高速度（黝采）
		/// </summary>
		public float	MaxSpeed_BodyBoard;
		
		/// <summary>
		/// 加速力（黝采）
		/// </summary>
		public float	Acceleration_BodyBoard;
		
		/// <summary>
		/// 旋回速度（黝采）
		/// </summary>
		public float	TurnSpeed_BodyBoard;
		
		/// <summary>
		/// 采の搭載位置
		/// </summary>
		public BoardPositioning[]	Positioning;
		
		/// <summary>
		/// 解放されているかどうか
		/// </summary>
		private bool	mIsUnlocked;
		
		/// <summary>
		/// 采タイプ
		/// </summary>
		private BoardType	mBoardType;
		
		/// <summary>
		/// ショート采ID
		/// </summary>
		private int			mShortBoardID;
		
		/// <summary>
		/// ロング采ID
		/// </summary>
		private int			mLongBoardID;
		
		/// <summary>
		/// 黝采ID
		/// </summary>
		private int			mBodyBoardID;
		
		/// <summary>
		/// 装備ID
		/// </summary>
		private int			mWearID;
		
		/// <summary>
		/// ネクレスID
		/// </summary>
		private int			mNecklaceID;
		
		/// <summary>
		/// 采搭載位置
		/// </summary>
		private int			mPositionIndex;



	/// <summary>
	/// 采の搭載位置
	/// </summary>
	[System.Serializable]
	public class BoardPositioning
	{
		/// <summary>
		/// 最低速度
		/// </summary>
		public float	MinSpeed;
		
		/// <summary>
		/// 最低速度の増加割合
		/// </summary>
		public float	MinSpeedRate;
		
		/// <summary>
		/// 最高速度
		/// </summary>
		public float	MaxSpeed;
		
		/// <summary>
		/// 最高速度の増加割合
		/// </summary>
		public float	MaxSpeedRate;
		
		/// <summary>
		/// 加速力
		/// </summary>
		public float	Acceleration;
		
		/// <summary>
		/// 加速力の増加割合
		/// </summary>
		public float	AccelerationRate;
		
		/// <summary>
		/// ターン速度
		/// </summary>
		public float	TurnSpeed;
		
		/// <summary>
		/// ターン速度の増加割合
		/// </summary>
		public float	TurnSpeedRate;
	}
}
