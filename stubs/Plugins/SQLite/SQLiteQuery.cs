// Stand-in for the SQLite wrapper plug-in's statement class (SQLiteQuery), as the SDK's
// TextCache, KeyValueDataStorageService and UserService call it: prepared on a SQLiteDatabase,
// stepped row by row, read by column name, released. Mono.Data.Sqlite runs it.

using System;
using System.Globalization;
using Mono.Data.Sqlite;

/// <summary>
/// One SQL statement on an open SQLiteDatabase.
/// </summary>
public class SQLiteQuery
{
	SqliteCommand		mCommand;
	SqliteDataReader	mReader;

	public SQLiteQuery( SQLiteDatabase iDatabase, string iSql )
	{
		mCommand = new SqliteCommand( iSql, iDatabase.Connection );
		mCommand.Prepare();
	}

	/// <summary>
	/// Runs the statement on the first call, then moves to the next row; true while there is a row.
	/// </summary>
	public bool Step()
	{
		if( mReader == null ) {
			mReader = mCommand.ExecuteReader();
		}
		return mReader.Read();
	}

	/// <summary>
	/// The current row's value in column iColumn as text (null for NULL).
	/// </summary>
	public string GetString( string iColumn )
	{
		object aValue = mReader[ iColumn ];
		return ( aValue is DBNull ) ? null : Convert.ToString( aValue, CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Ends the statement.
	/// </summary>
	public void Release()
	{
		if( mReader != null ) {
			mReader.Dispose();
			mReader = null;
		}
		mCommand.Dispose();
	}
}
