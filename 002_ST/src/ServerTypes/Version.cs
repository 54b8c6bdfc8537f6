/*
 * Holds a version record from the server: an ID, a value string and a description. Clear leaves
 * both strings null, while LoadFromJSON passes string.Empty as their fallback.
 */
namespace ServerTypes {

public class Version {

	private long   mID;
	private string mValue;
	private string mDescription;

	public Version() {
		Clear();
	}

	public Version( ST.JSONMap iJSON ) : this() {
		LoadFromJSON( iJSON );
	}

	public void Clear() {
		mID = 0;
		mValue = null;
		mDescription = null;
	}

	public void LoadFromJSON( ST.JSONMap iJSON ) {
		mID = iJSON.GetLong( "id", 0 );
		mValue = iJSON.GetString( "value", string.Empty );
		mDescription = iJSON.GetString( "description", string.Empty );
	}

	public void SetID( long iID ) {
		mID = iID;
	}

	public long GetID() {
		return mID;
	}

	public void SetValue( string iValue ) {
		mValue = iValue;
	}

	public string GetValue() {
		return mValue;
	}

	public void SetDescription( string iDescription ) {
		mDescription = iDescription;
	}

	public string GetDescription() {
		return mDescription;
	}

}

}
