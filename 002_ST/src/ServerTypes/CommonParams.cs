/*
 * Keeps the per-user values attached to server requests, namely the user ID and access token, plus
 * a fixed app token. LoadFromJSON fills them from a response map, and SaveToJSON writes them into
 * an outgoing map.
 */
using UnityEngine;

namespace ServerTypes
{
    public class CommonParams
    {
        private const string APP_AUTHEN_TOKEN = "YOUR_APP_AUTHEN_TOKEN";
        private long mUserID;
        private string mAccessToken;

        public CommonParams()
        {
            Clear();
        }

        public CommonParams(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        public void Clear()
        {
            mUserID = 0;
            mAccessToken = null;
        }

        /// <summary>
        /// The user ID is read from the "id" key but written back under "user_id".
        /// </summary>
        public void LoadFromJSON(ST.JSONMap iJSON)
        {
            mUserID = iJSON.GetLong("id", 0);
            mAccessToken = iJSON.GetString("access_token", null);
        }

        /// <summary>
        /// With iAuthTokenOnly true, only the app token is written. Otherwise user_id is written
        /// only when it is non-zero, and access_token only when it is non-null, so an unregistered
        /// user sends just the app token. Example: ID 42 with a null token writes user_id and
        /// app_authen_token.
        /// </summary>
        public void SaveToJSON(ST.JSONMap iJSON, bool iAuthTokenOnly = false)
        {
            if (!iAuthTokenOnly)
            {
                if (mUserID != 0)
                    iJSON.SetOrAddLong("user_id", mUserID);
                if (mAccessToken != null)
                    iJSON.SetOrAddString("access_token", mAccessToken);
            }
            iJSON.SetOrAddString("app_authen_token", APP_AUTHEN_TOKEN);
        }

        public void SetUserID(long iID)
        {
            mUserID = iID;
        }

        public long GetUserID()
        {
            return mUserID;
        }

        public void SetAccessToken(string iToken)
        {
            mAccessToken = iToken;
        }

        public string GetAccessToken()
        {
            return mAccessToken;
        }

        public string GetAppAuthenToken()
        {
            return APP_AUTHEN_TOKEN;
        }
    }
}
