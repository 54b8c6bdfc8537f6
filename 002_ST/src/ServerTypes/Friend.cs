/*
 * Holds one friend entry from the friends response: a numeric ID, a display name, and the platform
 * the friend comes from. Both constructors clear the fields to defaults, and the JSON constructor
 * then loads them from a map.
 */
using UnityEngine;

namespace ServerTypes
{
    public class Friend
    {
        private long mID;
        private string mName;
        /// <summary>
        /// global:: is needed because, inside ServerTypes, the name Platform refers to the
        /// ServerTypes.Platform class, not the top-level enum.
        /// </summary>
        private global::Platform mPlatform;

        public Friend()
        {
            Clear();
        }

        public Friend(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        public void Clear()
        {
            mID = 0;
            mName = null;
            mPlatform = global::Platform.google;
        }

        public void LoadFromJSON(ST.JSONMap iJSON)
        {
            mID = iJSON.GetLong("id", 0);
            mName = iJSON.GetString("name", null);
            // A missing platform key falls back to google, the same default Clear uses.
            mPlatform = iJSON.GetEnum<global::Platform>("platform", global::Platform.google);
        }

        public void SetID(long iID)
        {
            mID = iID;
        }

        public long GetID()
        {
            return mID;
        }

        public void SetName(string iName)
        {
            mName = iName;
        }

        public string GetName()
        {
            return mName;
        }

        public void SetPlatform(global::Platform iPlatform)
        {
            mPlatform = iPlatform;
        }

        public global::Platform GetPlatform()
        {
            return mPlatform;
        }
    }
}
