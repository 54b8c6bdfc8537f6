/*
 * Stores string pairs in a SQLite file under persistentDataPath, opening and closing the database
 * on every call. SetString creates the table if needed and overwrites any value with the same key.
 * GetString returns an empty string when the file is missing or a read fails, and Clear deletes
 * the whole file.
 */
using UnityEngine;

namespace Cyvanix.AppSteroid.Util {
public class TextCache : MonoBehaviour  {

	static readonly string textDatabaseFileName = "FASTextCacheDB.db";


	public static bool SetString(string key, string value) {
		var db = new SQLiteDatabase();

		try{
			var textCacheDBPath = System.IO.Path.Combine(Application.persistentDataPath, textDatabaseFileName);
			db.Open(textCacheDBPath);

			// テーブルの作成
			string createTable =  "create table if not exists TextCache(keyString text primary key, valueString text);";
			var query = new SQLiteQuery(db, createTable);
			query.Step();
			query.Release();

			// Doubling single quotes escapes them inside SQL string literals, so it's is stored as
			// 'it''s'.
			key = key.Replace ("'", "''");
			value = value.Replace ("'", "''");

			// keyString is the primary key, so REPLACE overwrites the earlier value for a key.
			string replace = "REPLACE INTO TextCache (keyString, valueString) VALUES('"+key+"','"+value+"');";
			query = new SQLiteQuery(db, replace);
			query.Step();
			query.Release();
			db.Close();
			return true;
		}catch(System.Exception e) {
			if( db != null ) {
				db.Close();
			}
			Debug.LogException(e);
			return false;
		}
	}

	public static string GetString(string key) {
		var textCacheDBPath = System.IO.Path.Combine(Application.persistentDataPath, textDatabaseFileName);
		if( ! System.IO.File.Exists(textCacheDBPath) ) {
			return System.String.Empty;
		}


		var db = new SQLiteDatabase();
		try {
			db.Open(textCacheDBPath);

			key = key.Replace ("'", "''");
			// The primary key allows at most one matching row, so a single Step reads it.
			var query = new SQLiteQuery(db, "select * from TextCache where keyString = '"+key+"';");
			query.Step();

			string ret = query.GetString ("valueString");
			query.Release();
			db.Close();
			return ret;
		} catch {
			if( db != null ) {
				db.Close();
			}
			return System.String.Empty;
		}
	}

	public static void Clear() {
		var textCacheDBPath = System.IO.Path.Combine(Application.persistentDataPath, textDatabaseFileName);
		if( System.IO.File.Exists(textCacheDBPath) ) {
			System.IO.File.Delete(textCacheDBPath);
		}

	}
}
}
