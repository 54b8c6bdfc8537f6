/*
 * Represents a server user: its ID, name, access token, state, accepted invitation count,
 * timestamps, and the platform accounts linked to it. LoadFromJSON reads only the user's own
 * fields. Linked accounts come separately through LoadPlatformsFromJSON, which stores one Platform
 * per platform kind. Lookups by platform go through IsPlatform and GetPlatform, which return false
 * or null for a kind that is not linked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ServerTypes
{
    public class User
    {
        private long mID;
        private string mName;
        private string mAccessToken;
        private string mState;
        private int mInvited;
        private DateTime mCreatedAt;
        private DateTime mUpdatedAt;
        /// <summary>
        /// Keyed by the platform enum, so there is at most one linked account per platform kind.
        /// </summary>
        private Dictionary<global::Platform, Platform> mPlatforms;

        public User()
        {
            mPlatforms = new Dictionary<global::Platform, Platform>();
            Clear();
        }

        public User(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        /// <summary>
        /// Timestamps are left unchanged, and the platform map is emptied.
        /// </summary>
        public void Clear()
        {
            mID = 0L;
            mName = null;
            mAccessToken = null;
            mState = null;
            mInvited = 0;
            mPlatforms.Clear();
        }

        /// <summary>
        /// Does not touch mPlatforms, so previously loaded accounts stay until Clear.
        /// </summary>
        public void LoadFromJSON(ST.JSONMap iJSON)
        {
            mID = iJSON.GetLong("id", 0L);
            mName = iJSON.GetString("name", null);
            mAccessToken = iJSON.GetString("access_token", null);
            mState = iJSON.GetString("state", null);
            // The invited count comes from "accepted_invitations".
            mInvited = iJSON.GetInt("accepted_invitations", 0);

            string str_created_at = iJSON.GetString("created_at", null);
            string str_updated_at = iJSON.GetString("updated_at", null);
            // TryParse leaves DateTime.MinValue for a missing or unparseable timestamp.
            DateTime.TryParse(str_created_at, out mCreatedAt);
            DateTime.TryParse(str_updated_at, out mUpdatedAt);
        }

        /// <summary>
        /// A null list is ignored, and new entries are added to whatever the map already holds.
        /// </summary>
        public void LoadPlatformsFromJSON(ST.JSONList iJSON)
        {
            if (iJSON == null)
            {
                return;
            }

            for (int i = 0; i < iJSON.GetCount(); i++)
            {
                Platform aPlatform = new Platform(iJSON.GetMap(i));
                // Dictionary.Add throws ArgumentException when the platform is already present,
                // whether from an earlier call or a repeat in the same list. Entries added before
                // the repeat stay in the map.
                mPlatforms.Add(aPlatform.GetPlatform(), aPlatform);
            }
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

        public void SetAccessToken(string iToken)
        {
            mAccessToken = iToken;
        }

        public string GetAccessToken()
        {
            return mAccessToken;
        }

        public void SetState(string iState)
        {
            mState = iState;
        }

        public string GetState()
        {
            return mState;
        }

        public void SetInvited(int iCount)
        {
            mInvited = iCount;
        }

        public int GetInvited()
        {
            return mInvited;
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

        public int GetPlatformCount()
        {
            return mPlatforms.Count;
        }

        /// <summary>
        /// Returns the dictionary's live value collection, which reflects later changes and has no
        /// guaranteed order.
        /// </summary>
        public IEnumerable<Platform> GetPlatforms()
        {
            return mPlatforms.Values;
        }

        public bool IsPlatform(global::Platform iPlatform)
        {
            return mPlatforms.ContainsKey(iPlatform);
        }

        public Platform GetPlatform(global::Platform iPlatform)
        {
            // Checks before indexing, so an unlinked platform gives null instead of a
            // KeyNotFoundException.
            return (IsPlatform(iPlatform) == true ? mPlatforms[iPlatform] : null);
        }
    }
}
