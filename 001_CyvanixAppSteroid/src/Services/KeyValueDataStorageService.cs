/*
 * Keeps a per-user key-value store in two places: a remote service reached over HTTPS, and a local
 * SQLite table named kvstore in the app's persistent data folder. Each row of that table holds a
 * key, its value serialized to JSON and encrypted with Cipher, and a sync flag. Single values are
 * read only from the local table, while listing keys and values goes only to the server. Writes
 * and removals go to the server and are mirrored locally, and Synchronize pulls the server's full
 * list and adds the keys the local table lacks. Each server call first checks the client's access
 * token; if the token is not valid, it asks the user service to log in again and re-runs itself
 * once that succeeds.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Cyvanix.AppSteroid.Util;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services {
    /// <summary>
    /// Results come back through callbacks, and the Error argument is null on success.
    /// </summary>
    public class KeyValueDataStorageService {
        
        /// <summary>
        /// Supplies the access token sent in the session header and the user service used for
        /// logging in again.
        /// </summary>
        protected Client client;
        
        public KeyValueDataStorageService (Client client) {
            this.client = client;
        }

        /// <summary>
        /// Joined with Application.persistentDataPath on every open; each local operation opens and
        /// closes its own connection.
        /// </summary>
        static readonly string dbFilename = "FASData.db";

        /// <summary>
        /// Numeric codes passed to Error for failures detected here; DataTooLargeCode serves both
        /// an oversized request body and an overlong key.
        /// </summary>
        private const int NetworkNotReachableCode = 5;
        private const int InvalidDataTypeCode = 6;
        private const int AccessingLocalDatabaseFailedCode = 7;
        private const int DataTooLargeCode = 11;

        /// <summary>
        /// Copies server values into the local table without overwriting. For each key from
        /// GetAllKeyValueData, a row with sync 1 is inserted only if no row with that key exists
        /// yet, so values already stored locally are kept. A fetch error is passed on before the
        /// database is opened.
        /// </summary>
        public void Synchronize (Action<Error> callback) {
            
            GetAllKeyValueData ((List<KeyValue> keyValueList, Error error) => {
                if (error != null) {
                    callback (error);
                    return;
                }
                
                SQLiteDatabase db = new SQLiteDatabase ();
                
                try {
                    SQLiteQuery q;
                    string dbPath = Path.Combine (Application.persistentDataPath, dbFilename);
                    db.Open (dbPath);
                    // SetObjectForKeyLocalDB repeats this statement, so whichever path touches the
                    // file first creates the schema.
                    q = new SQLiteQuery (db, "create table if not exists kvstore(key text primary key, json text, sync integer);");
                    q.Step ();
                    q.Release ();
                    foreach (KeyValue kv in keyValueList) {
                        if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose) {
                            Debug.Log (kv.ToString());
                        }
                        // Doubling single quotes turns a key such as it's into the literal 'it''s
                        // inside the SQL string.
                        string escapedKey = kv.Key.Replace ("'", "''");
                        string sql = "select * from kvstore where key ='" + escapedKey + "';";
                        q = new SQLiteQuery (db, sql);
                        // Step returns false when the select finds no row. The select is released
                        // before q is reused for the insert, and the Release after the if frees
                        // either the insert or the select that found a row.
                        if (!q.Step ()) {
                            q.Release ();
                            // Written the same way as in SetObjectForKeyLocalDB (JSON, then
                            // encrypted, then quotes doubled), so GetObjectForKeyLocalDB reads
                            // rows from either source alike.
                            string json = Cipher.Encrypt (Json.Serialize (kv.Value));
                            sql = "replace into kvstore values('" + escapedKey + "','" + EscapeSqlLiteral (json) + "',1);";
                            q = new SQLiteQuery (db, sql);
                            q.Step ();
                        }
                        q.Release ();
                    }
                    
                    db.Close ();
                } catch {
                    error = new Error (AccessingLocalDatabaseFailedCode, 
			                             Error.ErrorCode.AccessingLoacalDatabaseFailed.ToString());
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        Debug.LogError ("Database error.");
                    }
                    if (db != null) {
                        db.Close ();
                    }
                }
                // Receives null when every row was handled, otherwise the database error.
                callback (error);
            });
        }
        
        /// <summary>
        /// Get all key-value data
        /// </summary>
        /// <param name='callback'>
        /// param [List&lt;KeyValue&gt;, Error] 
        /// If success, the error will be null. 
        /// </param>
        public void GetAllKeyValueData (Action<List<KeyValue>, Error> callback) {
            // A null prefix leaves the query string off, so the server is asked for every entry.
            GetAllKeyValueData(null, callback);
        }
        
        public void GetAllKeyValueData (string prefix, Action<List<KeyValue>, Error> callback) {
            // When the token is not valid, the call waits for ReLogIn and then runs again with the
            // same arguments. A failed login yields an empty list, not null, with a NotLogIn
            // error.
            if (!client.AccessToken.IsValid()) {
                client.UserServece.ReLogIn ((Error loginError) => {
                    if (loginError == null) {
                        GetAllKeyValueData (prefix, callback);
                    } else {
                        callback (new List<KeyValue> (), new Error (Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }
            
            // Set inside the response callback, either from the HTTP status or by
            // ParseJsonKeyValueList.
            Error error = null;
            
            
            Dictionary<string, string> headers = new Dictionary<string, string> ();
            headers.Add (FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            // With prefix "save" the path becomes /data?prefix=save; the prefix is appended
            // exactly as given.
            WWWRequest req = new WWWRequest (FAS.SchemeHttps + "://" + FAS.Host + "/data" + (prefix != null ? "?prefix=" + prefix : string.Empty), headers, Method.GET);
            
            FAS.Instance.WWWRunner.DoRequest (req, (WWWRequest response) => {
                // Only 200 and 201 count as success. Any other status becomes an Error built from
                // the status and response text, passed with an empty list. A successful status can
                // still yield a parse error.
                if (response.Status != 200 && response.Status != 201) {
                    error = new Error (response.Status, response.Text);
                    callback (new List<KeyValue> (), error);
                } else {
                    List<KeyValue> kv = KeyValue.ParseJsonKeyValueList (response.Text, out error);
                    callback (kv, error);
                }
            });
        }
        
        /// <summary>
        /// Gets all key list
        /// </summary>
        /// <param name='callback'>
        /// </param>
        public void GetAllKeys (Action<List<string>, Error> callback) {
            // Same re-login-and-retry pattern as GetAllKeyValueData, with an empty key list when
            // login fails.
            if (!client.AccessToken.IsValid()) {
                client.UserServece.ReLogIn ((Error loginError) => {
                    if (loginError == null) {
                        GetAllKeys (callback);
                    } else {
                        callback (new List<string> (), new Error (Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }
            
            Error error = null;
            
            Dictionary<string, string> headers = new Dictionary<string, string> ();
            headers.Add (FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            WWWRequest req = new WWWRequest (FAS.SchemeHttps + "://" + FAS.Host + "/data/keys", headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest (req, (WWWRequest response) => {
                if (response.Status != 200 && response.Status != 201) {
                    error = new Error (response.Status, response.Text);
                    callback (new List<string> (), error);
                } else {
                    // Parses the key names returned by /data/keys; a parse failure comes back
                    // through error.
                    List<string> keys = KeyValue.ParseJsonKeyList (response.Text, out error);
                    callback (keys, error);
                }
            });
        }
        
        /// <summary>
        /// Gets the value for the key specified.
        /// Returns the value for the key from local DB.
        /// </summary>
        /// <returns>
        /// The object for the key specified.
        /// </returns>
        /// <param name='key'>
        /// Key.
        /// </param>
        public void GetObjectForKey (string key, Action<object, Error> callback) {
            // Reads only the local table and calls back before returning, without contacting the
            // server. A key therefore appears here only after SetObjectForKey or Synchronize has
            // stored it locally.
            Error error = null;
            object obj = GetObjectForKeyLocalDB (key, out error);
            callback (obj, error);
        }
        
        /// <summary>
        /// Sets an object for the key on the web.
        /// </summary>
        /// <param name='value'>
        /// Value.
        /// </param>
        /// <param name='key'>
        /// Key.
        /// </param>
        private void SetObjectForKeyWeb (object value, string key, Action<List<KeyValue>, Error> callback) {
            Error error = null;
            
            // Reachability is checked before the token, so an offline device gets code 5 with a
            // null list and no login attempt.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                callback (null, new Error (NetworkNotReachableCode, 
			                                      Error.ErrorCode.NetworkNotReachable.ToString()));
                return;
            }
            
            if (!client.AccessToken.IsValid()) {
                client.UserServece.ReLogIn ((Error loginError) => {
                    if (loginError == null) {
                        SetObjectForKeyWeb (value, key, callback);
                    } else {
                        callback (new List<KeyValue> (), new Error (Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }
            
            Dictionary<string, string> headers = new Dictionary<string, string> ();
            headers.Add (FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add (FAS.HeaderContentType, "application/json");
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            
            Dictionary<string, object> json = new Dictionary<string, object> ();
            // The body is a one-entry object: key "score" with value 10 serializes to
            // {"score":10}.
            json.Add (key, value);
            
            string jsonStr = Json.Serialize (json);
            // The whole serialized {key: value} body is measured against ValueMaxBytes. A longer
            // body fails with DataTooLargeCode and no request is sent.
            if (jsonStr.Length > KeyValue.ValueMaxBytes) {
                callback (null, new Error(DataTooLargeCode, "value : too large"));
                return;
            }
            
            WWWRequest req = new WWWRequest (FAS.SchemeHttps + "://" + FAS.Host + "/data", 
                                             headers, 
                                             Method.POST, 
                                             System.Text.Encoding.UTF8.GetBytes(jsonStr));
            
            FAS.Instance.WWWRunner.DoRequest (req, (WWWRequest response) => {
                if (response.Status != 200 && response.Status != 201) {
                    error = new Error (response.Status, response.Text);
                    callback(new List<KeyValue> (), error);
                    return;
                }
                
                // The server's reply is parsed into KeyValue entries and handed to the caller
                // together with any parse error.
                List<KeyValue> kvs = KeyValue.ParseReturnData(response.Text, out error);
                callback (kvs, error);
            });
        }
        
        /// <summary>
        /// Sets the object for the key both web and local DB.
        /// </summary>
        /// <param name='value'>
        /// Value.
        /// </param>
        /// <param name='key'>
        /// Key.
        /// </param>
        public void SetObjectForKey (object value, string key, Action<List<KeyValue>, Error> callback) {
            // Both checks return through the callback before anything is stored locally or sent.
            if (GetType (value) == Type.Invalid) {
                callback (null, new Error (InvalidDataTypeCode, 
			                                  Error.ErrorCode.InvalidTypeOfKeyValueStore.ToString()));
                return;
            } 
            // The key length is counted in characters against KeyMaxLength; a longer key fails
            // with code 11.
            if (key.Length > KeyValue.KeyMaxLength) {
                callback (null, new Error (DataTooLargeCode, 
                                           "key : " + Error.ErrorCode.InvalidParameters));
                return;
            }
            
            Error error = null;
            // The local row is written with sync 0 before the upload and rewritten with sync 1
            // after a successful upload, so a failed upload leaves the value stored locally with
            // sync 0. The callback reports the server error when there is one, and otherwise the
            // error from the second local write.
            SetObjectForKeyLocalDB (key, value, 0, out error);
            SetObjectForKeyWeb (value, key, new Action<List<KeyValue>, Error> ((List<KeyValue> _list, Error _error) => {
                if (_error == null) {
                    SetObjectForKeyLocalDB (key, value, 1, out error);
                }
                callback (_list, _error != null ? _error : error);
                return;
            }));
        }
        
        /// <summary>
        /// Removes the object for the key.
        /// </summary>
        /// <param name='key'>
        /// Key.
        /// </param>
        public void RemoveObjectForKey (string key, Action<Error> callback) {
            // Same re-login-and-retry pattern as the other server calls; a failed login reports
            // NotLogIn.
            if (!client.AccessToken.IsValid()) {
                client.UserServece.ReLogIn ((Error loginError) => {
                    if (loginError == null) {
                        RemoveObjectForKey (key, callback);
                    } else {
                        callback (new Error (Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }
            
            Error error = null;
            
            Dictionary<string, string> headers = new Dictionary<string, string> ();
            headers.Add (FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
            
            WWWForm form = new WWWForm();
            // The deletion travels as a POST whose form carries _method=delete.
            form.AddField("_method", "delete");
            
            WWWRequest req = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/data/key/" + key, headers, 
                                            Method.POST, form.data);
            
            FAS.Instance.WWWRunner.DoRequest (req, (WWWRequest response) => {
                // 404 is accepted like 200, so a key the server does not have is still removed
                // from the local table. The local delete's error, null on success, is then passed
                // on.
                if (response.Status != 200 && response.Status != 404) {
                    error = new Error (response.Status, response.Text);
                    callback (error);
                    return;
                } else {
                    RemoveObjectForKeyLocalDB (key, out error);
                    callback (error);
                    return;
                }
            });
        }
        
        /// <summary>
        /// Doubles single quotes for use inside a SQL string literal, so a'b becomes a''b; null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral (object value) {
            if (value == null) {
                return string.Empty;
            }
            return value.ToString ().Replace ("'", "''");
        }
        
        /// <summary>
        /// Classifies a value for SetObjectForKey: string maps to String, int and float to Number,
        /// ArrayList to Array, and any type whose full name contains Dictionary (such as
        /// Dictionary&lt;string, object&gt;) to Hash. Every other type, including bool, double and
        /// List&lt;T&gt;, maps to Invalid. A null value throws NullReferenceException at
        /// obj.GetType().
        /// </summary>
        private Type GetType(object obj) {
            if (obj.GetType() == typeof(string)) {
                return Type.String;
            } else if (obj.GetType() == typeof(int) || obj.GetType() == typeof(float)) {
                return Type.Number;
            } else if (obj.GetType() == typeof(ArrayList)) {
                return Type.Array;
            } else if (obj.GetType().ToString().IndexOf("Dictionary") >= 0) {
                return Type.Hash;
            } else {
                return Type.Invalid;
            }
            
        }
        
        /// <summary>
        /// Upserts through replace into: the key is the primary key, so an existing row for it is
        /// overwritten and each key has at most one row. Returns true on success; any exception
        /// sets code 7 and returns false.
        /// </summary>
        private bool SetObjectForKeyLocalDB (string key, object obj, int sync, out Error error) {
            SQLiteDatabase db = new SQLiteDatabase ();
            error = null;
            
            try {
                SQLiteQuery q;
                string dbPath = Path.Combine (Application.persistentDataPath, dbFilename);
                db.Open (dbPath);
                string sql = "create table if not exists kvstore(key text primary key, json text, sync integer);";
                q = new SQLiteQuery (db, sql);
                q.Step ();
                q.Release ();
                
                string json = Cipher.Encrypt(Json.Serialize (obj));
                json = json.Replace ("'", "''");
                key = key.Replace ("'", "''");
                
                // For key "a" with sync 0 this builds replace into kvstore values('a','…',0); with
                // the quoted ciphertext in the middle.
                sql = "replace into kvstore values('" + key + "','" + json + "'," + sync.ToString () + ");";
                q = new SQLiteQuery (db, sql);
                q.Step ();
                q.Release ();
                
                db.Close ();
                return true;
            } catch {
                error = new Error (AccessingLocalDatabaseFailedCode, 
			                             Error.ErrorCode.AccessingLoacalDatabaseFailed.ToString());
                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                    Debug.LogError ("Database error.");
                }
                if (db != null) {
                    db.Close ();
                }
                return false;
            }
            
        }
        
        /// <summary>
        /// Returns the deserialized value, or null with an error. A missing key reports the same
        /// code 7 as a failed database access.
        /// </summary>
        private object GetObjectForKeyLocalDB (string key, out Error error) {
            SQLiteDatabase db = new SQLiteDatabase ();
            error = null;
            
            try {
                SQLiteQuery q;
                string dbPath = Path.Combine (Application.persistentDataPath, dbFilename);
                db.Open (dbPath);
                key = key.Replace ("'", "''");
                string sql = "select * from kvstore where key ='" + key + "';";
                q = new SQLiteQuery (db, sql);
                if (q.Step ()) {
                    string json = q.GetString ("json");
                    json = json.Replace ("''", "'");
                    // Decryption comes before deserializing, the reverse of the write path's
                    // serialize-then-encrypt order.
                    json = Cipher.Decrypt (json);
                    q.Release ();
                    db.Close ();
                    return Json.Deserialize (json);
                } else {
                    q.Release ();
                    db.Close ();
                    error = new Error (AccessingLocalDatabaseFailedCode, 
			                             Error.ErrorCode.AccessingLoacalDatabaseFailed.ToString());
                    return null;
                }
            } catch {
                error = new Error (AccessingLocalDatabaseFailedCode, 
			                             Error.ErrorCode.AccessingLoacalDatabaseFailed.ToString());
                if (db != null) {
                    db.Close ();
                }
                return null;
            }
        }
        
        /// <summary>
        /// Deleting a key that has no row still succeeds, since the statement simply matches
        /// nothing; only exceptions produce code 7.
        /// </summary>
        private bool RemoveObjectForKeyLocalDB (string key, out Error error) {
            SQLiteDatabase db = new SQLiteDatabase ();
            error = null;
            
            try {
                SQLiteQuery q;
                string dbPath = Path.Combine (Application.persistentDataPath, dbFilename);
                db.Open (dbPath);
                string sql = "delete from kvstore where key ='" + key.Replace ("'", "''") + "';";
                q = new SQLiteQuery (db, sql);
                q.Step ();
                q.Release ();
                db.Close ();
                return true;
            } catch {
                error = new Error (AccessingLocalDatabaseFailedCode, 
			                             Error.ErrorCode.AccessingLoacalDatabaseFailed.ToString());
                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                    Debug.LogError ("Database error.");
                }
                if (db != null) {
                    db.Close ();
                }
                return false;
            }
        }
        
        /// <summary>
        /// Value categories used by SetObjectForKey validation; GetType never returns Boolean, so
        /// bool values are treated as Invalid.
        /// </summary>
        private enum Type {
            Invalid = 0,
            String,
            Hash,
            Array,
            Boolean,
            Number
        }
    }
}
