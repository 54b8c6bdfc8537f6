/*
 * Records one link between a server user and an external platform account. It holds the link's own
 * ID, the user ID, which platform it is, the account ID on that platform, and the creation and
 * update times. User builds these from a platform list and keys them by GetPlatform, so the
 * platform field decides where each instance is stored.
 */
using UnityEngine;
using System;

namespace ServerTypes
{
    /// <summary>
    /// Shares its name with the top-level Platform enum, which code in this namespace must reach
    /// through global::.
    /// </summary>
    public class Platform
    {
        private long mID;
        private long mUserID;
        private global::Platform mPlatform;
        private string mPlatformID;
        private DateTime mCreatedAt;
        private DateTime mUpdatedAt;

        public Platform()
        {
            Clear();
        }

        public Platform(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        /// <summary>
        /// Leaves the two timestamps unchanged; only LoadFromJSON and the setters set them.
        /// </summary>
        public void Clear()
        {
            mID = 0L;
            mUserID = 0L;
            mPlatform = global::Platform.google;
            mPlatformID = null;
        }

        public void LoadFromJSON(ST.JSONMap iJSON)
        {
            mID = iJSON.GetLong("id", 0L);
            mUserID = iJSON.GetLong("user_id", 0L);
            mPlatform = iJSON.GetEnum<global::Platform>("platform", global::Platform.google);
            // The account ID is a string read from "platform_user_id".
            mPlatformID = iJSON.GetString("platform_user_id", null);

            string str_created_at = iJSON.GetString("created_at", null);
            string str_updated_at = iJSON.GetString("updated_at", null);
            // TryParse sets DateTime.MinValue when the string is missing or cannot be parsed, so a
            // MinValue time means no usable date was received.
            DateTime.TryParse(str_created_at, out mCreatedAt);
            DateTime.TryParse(str_updated_at, out mUpdatedAt);
        }

        public void SetID(long iID)
        {
            mID = iID;
        }

        public long GetID()
        {
            return mID;
        }

        public void SetUserID(long iID)
        {
            mUserID = iID;
        }

        public long GetUserID()
        {
            return mUserID;
        }

        public void SetPlatform(global::Platform iPlatform)
        {
            mPlatform = iPlatform;
        }

        public global::Platform GetPlatform()
        {
            return mPlatform;
        }

        public void SetPlatformID(string iID)
        {
            mPlatformID = iID;
        }

        public string GetPlatformID()
        {
            return mPlatformID;
        }

        public void SetCreatedAt(DateTime iTime)
        {
            mCreatedAt = iTime;
        }

        public DateTime GetCreatedAt()
        {
            return mCreatedAt;
        }

        public void SetUpdatedAt(DateTime iTime)
        {
            mUpdatedAt = iTime;
        }

        public DateTime GetUpdatedAt()
        {
            return mUpdatedAt;
        }
    }
}
