// Stand-in for the SQLite wrapper plug-in's database class (SQLiteDatabase), as the SDK's
// TextCache, KeyValueDataStorageService and UserService call it. It hands the file on to
// Mono.Data.Sqlite, Mono's SQLite provider over the system's libsqlite3.

using Mono.Data.Sqlite;

/// <summary>
/// One SQLite database file, open between Open and Close.
/// </summary>
public class SQLiteDatabase
{
	SqliteConnection	mConnection;

	/// <summary>
	/// The open connection, for the queries made on this database.
	/// </summary>
	internal SqliteConnection Connection
	{
		get { return mConnection; }
	}

	/// <summary>
	/// Opens the file at iPath, creating it when it is missing.
	/// </summary>
	public void Open( string iPath )
	{
		Close();
		SqliteConnectionStringBuilder aBuilder = new SqliteConnectionStringBuilder();
		aBuilder.DataSource = iPath;
		mConnection = new SqliteConnection( aBuilder.ToString() );
		mConnection.Open();
	}

	/// <summary>
	/// Closes the file; does nothing when it is not open.
	/// </summary>
	public void Close()
	{
		if( mConnection != null ) {
			mConnection.Dispose();
			mConnection = null;
		}
	}
}
