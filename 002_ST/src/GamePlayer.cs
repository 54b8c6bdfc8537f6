/*
 * Holds the player's coins, event medals, material item counts, chosen surfer and best records as
 * one singleton, and moves them to and from the save data. Initialize sets the starting values and
 * registers the object with ST_GameData under KEY, so Load and Save can be called on it through
 * ISaveLoad. Load fills every field from the save data and uses the same starting values for
 * missing keys. Save writes the fields back. Between those calls, other code reads and changes the
 * values through the getters, setters and adders.
 */
using System.Collections.Generic;
using ST;
using UnityEngine;

/// <summary>
/// プレイヤー管理クラス
/// </summary>
public class GamePlayer : ST_Singleton<GamePlayer>,
		ISaveLoad
{
	/// <summary>
	/// キー
	/// </summary>
	private const string	KEY								= "PLAYER";

	/// <summary>
	/// コインの所持上限
	/// </summary>
	private const int		COIN_MAX						= 999999999;

	/// <summary>
	/// 初期サーファーID (the surfer that starts unlocked)
	/// </summary>
	private const int		DEFAULT_SURFER_ID				= 7;

	/// <summary>
	/// These are the names of the values inside the save data. The material item key takes the
	/// numeric type value padded to three digits, so a type whose value is 5 is stored as
	/// MaterialItem_005.
	/// </summary>
	private const string	KEY_COIN						= "Coin";
	private const string	KEY_EVENT_MEDAL					= "EventMedal";
	private const string	KEY_MATERIAL_ITEM_FORMAT		= "MaterialItem_{0:000}";
	private const string	KEY_CURRENT_SURFER_ID			= "CurrentSurferID";
	private const string	KEY_ACCUMULATED_COIN			= "AccumulatedCoin";
	private const string	KEY_EARN_COINS_IN_ONE_PLAY		= "EarnCoinsInOnePlay";
	private const string	KEY_GREATEST_HEIGHT				= "GreatestHeight";
	private const string	KEY_HIGH_SCORE					= "HighScore";
	private const string	KEY_LONG_DISTANCE				= "LongDistance";
	private const string	KEY_PARTICIPATE_EVENT			= "ParticipateEvent";

	private int									mCoin;
	private int									mEventMedal;
	/// <summary>
	/// Holds the count for each material item type. It is empty until Load adds an entry for each
	/// type, so reads go through GetMaterialItem, which answers 0 for a missing type.
	/// </summary>
	private Dictionary<MaterialItemType, int>	mMaterialItems;
	private int									mCurrentSurferID;

	/// <summary>
	/// 記録 (MainResult writes a record only when it beats the kept one)
	/// </summary>
	private int									mAccumulatedCoin;
	private int									mEarnCoinsInOnePlay;
	private float								mGreatestHeight;
	private int									mHighScore;
	private float								mLongDistance;
	private int									mParticipateEvent;

	/// <summary>
	/// 読み込み
	/// </summary>
	void
	ISaveLoad.Load( ST_GameData iGameData )
	{
		mCoin = iGameData.GetInt( KEY_COIN, 0 );
		mEventMedal = iGameData.GetInt( KEY_EVENT_MEDAL, 0 );
		// The comparison is <=, so one key is read for each enum value from STONE_RED up to and
		// including MAX.
		for( MaterialItemType wType = MaterialItemType.STONE_RED; wType <= MaterialItemType.MAX; wType++ )
		{
			mMaterialItems[wType] = iGameData.GetInt( string.Format( KEY_MATERIAL_ITEM_FORMAT, ( int )wType ), 0 );
		}
		// A save without this key starts on DEFAULT_SURFER_ID, the same as Initialize.
		mCurrentSurferID = iGameData.GetInt( KEY_CURRENT_SURFER_ID, DEFAULT_SURFER_ID );

		mAccumulatedCoin = iGameData.GetInt( KEY_ACCUMULATED_COIN, 0 );
		mEarnCoinsInOnePlay = iGameData.GetInt( KEY_EARN_COINS_IN_ONE_PLAY, 0 );
		mGreatestHeight = iGameData.GetFloat( KEY_GREATEST_HEIGHT, 0.0f );
		mHighScore = iGameData.GetInt( KEY_HIGH_SCORE, 0 );
		mLongDistance = iGameData.GetFloat( KEY_LONG_DISTANCE, 0.0f );
		mParticipateEvent = iGameData.GetInt( KEY_PARTICIPATE_EVENT, 0 );
	}

	/// <summary>
	/// 保存
	/// </summary>
	void
	ISaveLoad.Save( ST_GameData iGameData )
	{
		// Like the surfers and items, nothing is written until the CUSTOM tutorial phase is
		// finished.
		if( TutorialManager.GetInstance().IsFinish( TutorialPhase.CUSTOM ) == false )
		{
			return;
		}

		iGameData.SetInt( KEY_COIN, mCoin );
		iGameData.SetInt( KEY_EVENT_MEDAL, mEventMedal );
		// Only types present in the dictionary are written, which after Load means each type the
		// loop in Load covered.
		foreach( KeyValuePair<MaterialItemType, int> wPair in mMaterialItems )
		{
			iGameData.SetInt( string.Format( KEY_MATERIAL_ITEM_FORMAT, ( int )wPair.Key ), wPair.Value );
		}
		iGameData.SetInt( KEY_CURRENT_SURFER_ID, mCurrentSurferID );

		iGameData.SetInt( KEY_ACCUMULATED_COIN, mAccumulatedCoin );
		iGameData.SetInt( KEY_EARN_COINS_IN_ONE_PLAY, mEarnCoinsInOnePlay );
		iGameData.SetFloat( KEY_GREATEST_HEIGHT, mGreatestHeight );
		iGameData.SetInt( KEY_HIGH_SCORE, mHighScore );
		iGameData.SetFloat( KEY_LONG_DISTANCE, mLongDistance );
		iGameData.SetInt( KEY_PARTICIPATE_EVENT, mParticipateEvent );
	}

	/// <summary>
	/// リセット前処理
	/// </summary>
	void
	ISaveLoad.ResetBegin( ST_GameData iGameData )
	{
	}

	/// <summary>
	/// リセット後処理
	/// </summary>
	void
	ISaveLoad.ResetEnd( ST_GameData iGameData )
	{
	}

	public int
	GetCoin()
	{
		return mCoin;
	}

	public void
	SetCoin( int iCoin )
	{
		// Sets the count as given, with no clamp to 0..COIN_MAX as AddCoin applies.
		mCoin = iCoin;
	}

	/// <summary>
	/// コインを加算
	/// </summary>
	/// <returns>The coins actually added: the pocket holds 0 to COIN_MAX, so with room for 50 an
	/// add of 100 answers 50.</returns>
	public int
	AddCoin( int iCoin )
	{
		int wOldCoin = mCoin;

		// The sum is taken as long, so a large iCoin cannot wrap around before the clamp. A
		// negative iCoin lowers the pocket to no less than 0: with 30 coins, an add of -100 gives
		// -70, which is clamped to 0, and AddCoin answers -30.
		mCoin = ( int )System.Math.Max( 0L, System.Math.Min( ( long )mCoin + iCoin, COIN_MAX ) );

		return mCoin - wOldCoin;
	}

	public int
	GetEventMedal()
	{
		return mEventMedal;
	}

	public void
	SetEventMedal( int iEventMedal )
	{
		mEventMedal = iEventMedal;
	}

	public void
	AddEventMedal( int iEventMedal )
	{
		mEventMedal += iEventMedal;
	}

	public int
	GetMaterialItem( MaterialItemType iType )
	{
		return mMaterialItems.ContainsKey( iType ) ? mMaterialItems[iType] : 0;
	}

	public void
	SetMaterialItem( MaterialItemType iType, int iCount )
	{
		mMaterialItems[iType] = iCount;
	}

	public void
	AddMaterialItem( MaterialItemType iType, int iCount )
	{
		// A type not yet in the dictionary counts from 0, so adding 3 to it stores 3.
		SetMaterialItem( iType, GetMaterialItem( iType ) + iCount );
	}

	public int
	GetCurrentSurferID()
	{
		return mCurrentSurferID;
	}

	public void
	SetCurrentSurferID( int iID )
	{
		mCurrentSurferID = iID;
	}

	/// <summary>
	/// 選択中のサーファーを取得
	/// </summary>
	public Surfer
	GetCurrentSurfer()
	{
		// The surfer is looked up from the Surfers singleton by the stored ID on every call, so a
		// change made through SetCurrentSurferID shows at once.
		return ST_Singleton<Surfers>.GetInstance().GetSurfer( mCurrentSurferID );
	}

	public int
	GetAccumulatedCoin()
	{
		return mAccumulatedCoin;
	}

	public void
	AddAccumulatedCoin( int iCoin )
	{
		mAccumulatedCoin += iCoin;
	}

	public int
	GetEarnCoinsInOnePlay()
	{
		return mEarnCoinsInOnePlay;
	}

	public void
	SetEarnCoinsInOnePlay( int iCoin )
	{
		mEarnCoinsInOnePlay = iCoin;
	}

	public float
	GetGreatestHeight()
	{
		return mGreatestHeight;
	}

	public void
	SetGreatestHeight( float iHeight )
	{
		mGreatestHeight = iHeight;
	}

	public int
	GetHighScore()
	{
		return mHighScore;
	}

	public void
	SetHighScore( int iScore )
	{
		mHighScore = iScore;
	}

	public float
	GetLongDistance()
	{
		return mLongDistance;
	}

	public void
	SetLongDistance( float iDistance )
	{
		mLongDistance = iDistance;
	}

	public int
	GetParticipateEvent()
	{
		return mParticipateEvent;
	}

	public void
	AddParticipateEvent( int iCount )
	{
		mParticipateEvent += iCount;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void
	Initialize()
	{
		mCoin = 0;
		mEventMedal = 0;
		mMaterialItems = new Dictionary<MaterialItemType, int>();
		mCurrentSurferID = DEFAULT_SURFER_ID;

		mAccumulatedCoin = 0;
		mEarnCoinsInOnePlay = 0;
		mGreatestHeight = 0.0f;
		mHighScore = 0;
		mLongDistance = 0.0f;
		mParticipateEvent = 0;

		// Registration comes last, once every field has its starting value, because Load writes
		// into mMaterialItems, which must already exist.
		ST_GameData.GetInstance().Register( KEY, this );
	}
}
