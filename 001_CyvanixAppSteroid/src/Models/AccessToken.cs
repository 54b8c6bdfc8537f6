/*
 * Turns a server JSON reply into a token string and an expiry time, stores that pair in Unity
 * PlayerPrefs under the keys AccessToken and ExpiresAt, and reports whether the token is still
 * usable. ParseJson builds an instance and reports failure through its out Error. Save writes both
 * values through Cipher.Encrypt, Load reads them back through Cipher.Decrypt, and Clear empties
 * memory and deletes both keys. Save, Load and Clear must keep the same two key names, and Load
 * expects the expiry text that Save wrote.
 */
using System;
using System.Collections;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{
    public class AccessToken
    {
        public AccessToken()
        {
        }

        /// <summary>
        /// Starts empty, so a new instance fails IsValid until a token is set.
        /// </summary>
        private string token = string.Empty;
        public string Token {
            get {
                return token;
            }
            set {
                token = value;
            }
        }
        public DateTime expiresAt = DateTime.MinValue;
        public DateTime ExpiresAt {
            get {
                return expiresAt;
            }
            protected set {
                expiresAt = value;
            }
        }

        /// <summary>
        /// Returns null with an error for a reply that is not an object, or for one that carries a
        /// non-null "error" member. If a field fails to parse, it still returns the instance, but
        /// error is also set, so callers must test error rather than the return value.
        /// </summary>
        public static AccessToken ParseJson(string json, out Error error)
        {
            // デシリアライズ
            var dict = Json.Deserialize(json) as IDictionary;
            if (dict == null) {
                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                    UnityEngine.Debug.LogError(json);
                }
                error = new Error(Error.ErrorCode.InvalidJson, new System.FormatException("JSON object expected"));
                return null;
            }

            // エラー
            if (dict["error"] != null) {
                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                    UnityEngine.Debug.LogError(json);
                }
                error = Error.ParseJson(json);
                return null;
            }

            // パース
            var accessToken = new AccessToken();

            try {
                accessToken.Token = (string)dict["token"];
                // DateTime.Parse throws on a missing or malformed expires_at, and the catch below
                // turns that into InvalidJson.
                accessToken.ExpiresAt = DateTime.Parse((string)dict["expires_at"]);
                error = null;
            } catch(System.Exception e) {
                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                    UnityEngine.Debug.LogError(json);
                }
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return accessToken;
            }

            return accessToken;
        }

        public void Clear()
        {
            Token = null;
            ExpiresAt = DateTime.MinValue;
            // Removing the stored keys stops a later Load from restoring the cleared values.
            UnityEngine.PlayerPrefs.DeleteKey("AccessToken");
            UnityEngine.PlayerPrefs.DeleteKey("ExpiresAt");
        }

        public bool IsValid()
        {
            if (string.IsNullOrEmpty(Token)) return false;

            try {
                // True only while the current local time is earlier than the expiry. With
                // ExpiresAt at 12:00, a call at 11:59 returns true and a call at 12:00 returns
                // false. The default DateTime.MinValue therefore counts as expired.
                return DateTime.Compare(DateTime.Now, ExpiresAt) < 0;
            } catch {
                return false;
            }
        }

        public static AccessToken Load()
        {
            var accessToken = new AccessToken();
            accessToken.Token = Cipher.Decrypt(UnityEngine.PlayerPrefs.GetString("AccessToken", string.Empty));
            var expiresAt = Cipher.Decrypt(UnityEngine.PlayerPrefs.GetString("ExpiresAt", string.Empty));

            // An empty decrypted expiry keeps DateTime.MinValue, which IsValid treats as expired.
            // Any other text goes through DateTime.Parse, which throws here instead of returning
            // an error.
            accessToken.ExpiresAt = (expiresAt == string.Empty) ? DateTime.MinValue : DateTime.Parse(expiresAt);
            return accessToken;
        }

        public void Save()
        {
            UnityEngine.PlayerPrefs.SetString("AccessToken", Cipher.Encrypt(Token));
            // The expiry is stored as ExpiresAt.ToString(), and that is the text Load later hands
            // to DateTime.Parse.
            UnityEngine.PlayerPrefs.SetString("ExpiresAt", Cipher.Encrypt(ExpiresAt.ToString()));
        }
    }
}
