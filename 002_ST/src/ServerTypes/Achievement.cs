/*
 * Holds one reward record sent by the server: board, wear, accessory and medal IDs, coin and medal
 * amounts, ranking points, an expiry value, a rank range, seven material amounts and two localized
 * messages. The default constructor allocates the material array and one ST_LocalizeString per
 * message, then calls Clear to zero everything. The JSON and copy constructors chain to it and
 * then fill the fields, so every instance owns its own array and message objects. Clear and
 * LoadFromJSON are virtual, so a subclass's overrides run even when these constructors call them.
 */
using UnityEngine;

namespace ServerTypes {

public class Achievement {

	/// <summary>
	/// Size of mMaterials. LoadFromJSON reads keys material_coin1 through material_coin7, and
	/// GetMaterial accepts IDs 1 to 7.
	/// </summary>
	public const int MATERIAL_COUNT = 7;
	/// <summary>
	/// Number of localized messages, read from the message1_* and message2_* keys. GetMessage takes
	/// indexes 0 and 1.
	/// </summary>
	public const int MESSAGE_COUNT  = 2;

	private long mID;
	private long mEventID;

	private int mBoardID;
	private int mWearID;
	private int mAccessoryID;
	private int mCoin;
	private int mMedalID;
	private int mMedalQuantity;

	private int mRankingPoint;

	private int mExpireTime;

	private int mStartRank;
	private int mEndRank;

	private int[] mMaterials;

	private ST_LocalizeString[] mMessages;

	public Achievement() {
		mMaterials = new int[MATERIAL_COUNT];
		mMessages = new ST_LocalizeString[MESSAGE_COUNT];
		for ( int i = 0; i < MESSAGE_COUNT; ++i ) {
			// Each message object is created once here and kept. Clear and LoadFromJSON only
			// overwrite its text fields and never replace the object.
			mMessages[i] = ScriptableObject.CreateInstance<ST_LocalizeString>();
		}
		Clear();
	}

	public Achievement( ST.JSONMap iJSON ) : this() {
		LoadFromJSON( iJSON );
	}

	public Achievement( Achievement iSource ) : this() {
		mID = iSource.mID;
		mEventID = iSource.mEventID;
		mBoardID = iSource.mBoardID;
		mWearID = iSource.mWearID;
		mAccessoryID = iSource.mAccessoryID;
		mCoin = iSource.mCoin;
		mMedalID = iSource.mMedalID;
		mMedalQuantity = iSource.mMedalQuantity;
		mRankingPoint = iSource.mRankingPoint;
		mExpireTime = iSource.mExpireTime;
		mStartRank = iSource.mStartRank;
		mEndRank = iSource.mEndRank;
		// Values go into this object's own array and its own message objects, so later changes to
		// the source do not show up here.
		System.Array.Copy( iSource.mMaterials, mMaterials, MATERIAL_COUNT );
		for ( int i = 0; i < MESSAGE_COUNT; ++i ) {
			mMessages[i].English  = iSource.mMessages[i].English;
			mMessages[i].Japanese = iSource.mMessages[i].Japanese;
			mMessages[i].Korean   = iSource.mMessages[i].Korean;
		}
	}

	public virtual void Clear() {
		mID = 0;
		mEventID = 0;
		mBoardID = 0;
		mWearID = 0;
		mAccessoryID = 0;
		mCoin = 0;
		mMedalID = 0;
		mMedalQuantity = 0;
		mRankingPoint = 0;
		mExpireTime = 0;
		mStartRank = 0;
		mEndRank = 0;
		System.Array.Clear( mMaterials, 0, mMaterials.Length );
		for ( int i = 0; i < MESSAGE_COUNT; ++i ) {
			mMessages[i].English  = null;
			mMessages[i].Japanese = null;
			mMessages[i].Korean   = null;
		}
	}

	/// <summary>
	/// Every field is assigned from its key, with 0 or null passed as the fallback, so a reload
	/// replaces all values instead of merging with earlier ones.
	/// </summary>
	public virtual void LoadFromJSON( ST.JSONMap iJSON ) {
		mID = iJSON.GetLong( "id", 0 );
		mEventID = iJSON.GetLong( "m_event_id", 0 );
		mBoardID = iJSON.GetInt( "m_board_id", 0 );
		mWearID = iJSON.GetInt( "m_wear_id", 0 );
		mAccessoryID = iJSON.GetInt( "m_accessory_id", 0 );
		mCoin = iJSON.GetInt( "coin", 0 );
		mMedalID = iJSON.GetInt( "m_medal_id", 0 );
		mMedalQuantity = iJSON.GetInt( "medal_quantity", 0 );
		mRankingPoint = iJSON.GetInt( "ranking_point", 0 );
		mExpireTime = iJSON.GetInt( "expire_time", 0 );
		mStartRank = iJSON.GetInt( "start_rank", 0 );
		mEndRank = iJSON.GetInt( "end_rank", 0 );
		for ( int i = 0; i < MATERIAL_COUNT; ++i ) {
			// Keys are 1-based: i = 0 reads material_coin1, and i = 6 reads material_coin7.
			mMaterials[i] = iJSON.GetInt( "material_coin" + ( 1 + i ), 0 );
		}
		for ( int i = 0; i < MESSAGE_COUNT; ++i ) {
			string key = "message" + ( 1 + i );
			// Each message has one key per language; for i = 0 these are message1_en, message1_ja
			// and message1_ko.
			mMessages[i].English = iJSON.GetString( key + "_en", null );
			mMessages[i].Japanese = iJSON.GetString( key + "_ja", null );
			mMessages[i].Korean = iJSON.GetString( key + "_ko", null );
		}
	}

	public void SetID( long iID ) {
		mID = iID;
	}

	public long GetID() {
		return mID;
	}

	public void SetEventID( int iID ) {
		mEventID = iID;
	}

	public long GetEventID() {
		return mEventID;
	}

	public void SetBoardID( int iID ) {
		mBoardID = iID;
	}

	public int GetBoardID() {
		return mBoardID;
	}

	public void SetWearID( int iID ) {
		mWearID = iID;
	}

	public int GetWearID() {
		return mWearID;
	}

	public void SetAccessoryID( int iID ) {
		mAccessoryID = iID;
	}

	public int GetAccessoryID() {
		return mAccessoryID;
	}

	public void SetCoin( int iCoin) {
		mCoin = iCoin;
	}

	public int GetCoin() {
		return mCoin;
	}

	public void SetMedalID( int iID ) {
		mMedalID = iID;
	}

	public int GetMedalID() {
		return mMedalID;
	}

	public void SetMedalQuantity( int iCount ) {
		mMedalQuantity = iCount;
	}

	public int GetMedalQuantity() {
		return mMedalQuantity;
	}

	public void SetRankingPoint( int iPoint) {
		mRankingPoint = iPoint;
	}

	public int GetRankingPoint() {
		return mRankingPoint;
	}

	public void SetExpireTime( int iTime ) {
		mExpireTime = iTime;
	}

	public int GetExpireTime() {
		return mExpireTime;
	}

	public void SetStartRank( int iRank ) {
		mStartRank = iRank;
	}

	public int GetStartRank() {
		return mStartRank;
	}

	public void SetEndRank( int iRank ) {
		mEndRank = iRank;
	}

	public int GetEndRank() {
		return mEndRank;
	}

	/// <summary>
	/// Takes a 1-based material ID: GetMaterial(1) returns mMaterials[0], while 0 or 8 return 0
	/// instead of throwing.
	/// </summary>
	public int GetMaterial( int iID ) {
		int aIndex = iID - 1;
		if ( aIndex < 0 || aIndex >= MATERIAL_COUNT ) {
			return 0;
		}
		return mMaterials[aIndex];
	}

	/// <summary>
	/// Unlike GetMaterial, the index here is 0-based. An out-of-range index returns null; otherwise
	/// the ST_LocalizeString goes through its explicit string conversion.
	/// </summary>
	public string GetMessage( int iIndex ) {
		if ( iIndex < 0 || iIndex >= MESSAGE_COUNT ) {
			return null;
		}
		return (string)mMessages[iIndex];
	}

}

}
