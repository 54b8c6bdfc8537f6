/*
 * Holds one leaderboard entry from the server: entry and user IDs, display name, board ID, score,
 * timestamps and the player's platform account. Clear sets the defaults. LoadFromJSON overwrites
 * every field from a JSON map and passes those same defaults as fallbacks, so any constructed or
 * loaded object starts from a known state. Unlike Gift, the timestamps stay raw strings and are
 * never parsed.
 */
namespace ServerTypes {

public class Ranking {

	private long mID;
	private int mIndex;

	private long mUserID;
	/// <summary>
	/// Defaults to string.Empty rather than null, both in Clear and as the JSON fallback.
	/// </summary>
	private string mName;

	private int mLeaderBoardID;

	private int mScore;

	private string mCreatedAt;
	private string mUpdatedAt;

	/// <summary>
	/// Read from the platform key with GetEnum. Clear sets the same Platform value that is passed
	/// as the GetEnum fallback.
	/// </summary>
	private global::Platform   mPlatform;
	/// <summary>
	/// The account ID on that platform, from the platform_user_id key; null by default.
	/// </summary>
	private string mPlatformID;

	public Ranking() {
		Clear();
	}

	public Ranking( ST.JSONMap iJSON ) : this() {
		LoadFromJSON( iJSON );
	}

	public void Clear() {
		mID = 0;
		mIndex = 0;
		mUserID = 0;
		mName = string.Empty;
		mLeaderBoardID = 0;
		mScore = 0;
		mCreatedAt = null;
		mUpdatedAt = null;
		mPlatform = global::Platform.google;
		mPlatformID = null;
	}

	public void LoadFromJSON( ST.JSONMap iJSON ) {
		mID = iJSON.GetLong( "id", 0 );
		mIndex = iJSON.GetInt( "index", 0 );
		mUserID = iJSON.GetLong( "user_id", 0 );
		mName = iJSON.GetString( "name", string.Empty );
		mLeaderBoardID = iJSON.GetInt( "leader_board_id", 0 );
		mScore = iJSON.GetInt( "score", 0 );
		mCreatedAt = iJSON.GetString( "created_at", null );
		mUpdatedAt = iJSON.GetString( "updated_at", null );
		mPlatform = iJSON.GetEnum<global::Platform>( "platform", global::Platform.google );
		mPlatformID = iJSON.GetString( "platform_user_id", null );
	}

	public void SetID( long iID ) {
		mID = iID;
	}

	public long GetID() {
		return mID;
	}

	public void SetIndex( int iIndex ) {
		mIndex = iIndex;
	}

	public int GetIndex() {
		return mIndex;
	}

	public void SetUserID( long iID ) {
		mUserID = iID;
	}

	public long GetUserID() {
		return mUserID;
	}

	public void SetName( string iName ) {
		mName = iName;
	}

	public string GetName() {
		return mName;
	}

	public void SetLeaderBoardID( int iID ) {
		mLeaderBoardID = iID;
	}

	public int GetLeaderBoardID() {
		return mLeaderBoardID;
	}

	public void SetScore( int iScore ) {
		mScore = iScore;
	}

	public int GetScore() {
		return mScore;
	}

	public void SetCreatedAt( string iDate ) {
		mCreatedAt = iDate;
	}

	public string GetCreatedAt() {
		return mCreatedAt;
	}

	public void SetUpdatedAt( string iDate ) {
		mUpdatedAt = iDate;
	}

	public string GetUpdatedAt() {
		return mUpdatedAt;
	}

	public void SetPlatform( global::Platform iPlatform ) {
		mPlatform = iPlatform;
	}

	public global::Platform GetPlatform() {
		return mPlatform;
	}

	public void SetPlatformID( string iID ) {
		mPlatformID = iID;
	}

	public string GetPlatformID() {
		return mPlatformID;
	}

}

}
