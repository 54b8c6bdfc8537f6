/*
 * Extends the achievement record with the receiving user, a state string and three timestamps. The
 * base constructor calls the virtual Clear and LoadFromJSON, so building a Gift from JSON fills
 * both the inherited fields and these ones in one pass. IsExpired combines the server state with
 * the parsed expiry time.
 */
using System;

namespace ServerTypes {

public class Gift : Achievement {

	public const string STATE_NEW      = "new";
	public const string STATE_RECEIVED = "received";
	public const string STATE_EXPIRED  = "expired";

	private long     mUserID;
	private string   mState;
	private DateTime mCreatedAt;
	private DateTime mUpdatedAt;
	private DateTime mExpiredAt;

	public Gift() {
	}

	public Gift( ST.JSONMap iJSON ) : base( iJSON ) {
	}

	public Gift( Gift iSource ) : base( iSource ) {
		mUserID = iSource.mUserID;
		mState = iSource.mState;
		mCreatedAt = iSource.mCreatedAt;
		mUpdatedAt = iSource.mUpdatedAt;
		mExpiredAt = iSource.mExpiredAt;
	}

	public override void Clear() {
		base.Clear();
		mUserID = 0;
		mState = null;
	}

	/// <summary>
	/// Timestamps are parsed with DateTime.TryParse. A missing or unparsable string leaves the
	/// field at DateTime.MinValue.
	/// </summary>
	public override void LoadFromJSON( ST.JSONMap iJSON ) {
		base.LoadFromJSON( iJSON );
		mUserID = iJSON.GetLong( "user_id", 0 );
		mState = iJSON.GetString( "state", null );
		string aCreatedAt = iJSON.GetString( "created_at", null );
		string aUpdatedAt = iJSON.GetString( "updated_at", null );
		string aExpiredAt = iJSON.GetString( "expired_at", null );
		DateTime.TryParse( aCreatedAt, out mCreatedAt );
		DateTime.TryParse( aUpdatedAt, out mUpdatedAt );
		DateTime.TryParse( aExpiredAt, out mExpiredAt );
	}

	public void SetUserID( long iID ) {
		mUserID = iID;
	}

	public long GetUserID() {
		return mUserID;
	}

	public void SetState( string iState ) {
		mState = iState;
	}

	public string GetState() {
		return mState;
	}

	public void SetCreatedAt( DateTime iTime ) {
		mCreatedAt = iTime;
	}

	public DateTime GetCreatedAt() {
		return mCreatedAt;
	}

	public void SetUpdatedAt( DateTime iTime ) {
		mUpdatedAt = iTime;
	}

	public DateTime GetUpdatedAt() {
		return mUpdatedAt;
	}

	public void SetExpiredAt( DateTime iTime ) {
		mExpiredAt = iTime;
	}

	public DateTime GetExpiredAt() {
		return mExpiredAt;
	}

	public bool IsNew() {
		return mState == STATE_NEW;
	}

	public bool IsReceived() {
		return mState == STATE_RECEIVED;
	}

	/// <summary>
	/// True when the state is expired or the current local time is later than mExpiredAt. If
	/// mExpiredAt was left at DateTime.MinValue, the second test is always true.
	/// </summary>
	public bool IsExpired() {
		return mState == STATE_EXPIRED || DateTime.Now.CompareTo( mExpiredAt ) > 0;
	}


}

}
