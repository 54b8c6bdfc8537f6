/*
 * Fetches the friend list with a GET to the friends path and turns each returned entry into a
 * Friend. Initialize clears the stored list. OnReceive then appends one Friend per map entry under
 * the "friends" key. Get returns that same list once the response has arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerTypes;

namespace ServerAPIs
{
    public class GetFriends : ServerAPI
    {
        private List<Friend> mFriends;

        public GetFriends() : base("ServerAPI.GetFriends", Method.GET, false)
        {
            mFriends = new List<Friend>();
        }

        /// <summary>
        /// Returns the live list, not a copy, so the caller sees entries added by later responses.
        /// </summary>
        public List<Friend> Get()
        {
            return mFriends;
        }

        public static GetFriends Create(ST.Event<ServerAPI> iCallback = null)
        {
            GetFriends aInstance = new GetFriends();
            aInstance.Initialize(iCallback);
            return aInstance;
        }

        /// <summary>
        /// Hides the inherited Initialize so that a reused instance starts with an empty list. The
        /// list is cleared only after the inherited setup succeeds.
        /// </summary>
        public new bool Initialize(ST.Event<ServerAPI> iCallback = null)
        {
            if (!base.Initialize(iCallback))
            {
                return false;
            }

            mFriends.Clear();
            return true;
        }

        protected override string GetPath()
        {
            return "/friends";
        }

        protected override ST.JSONParameters GetParameters()
        {
            // The request sends no body or query values.
            ST.JSONParameters aParameters = new ST.JSONParameters();
            aParameters.Clear();
            return aParameters;
        }

        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // If the "friends" key is missing or its list is null, the stored list is left
            // unchanged.
            if (iParameters.Is("friends"))
            {
                ST.JSONList aFriends = iParameters.GetList("friends");
                if (aFriends != null)
                {
                    for (int i = 0, max = aFriends.GetCount(); i < max; i++)
                    {
                        ST.JSONMap aFriend = aFriends.GetMap(i);
                        // Entries that are not maps are skipped, so the stored list can be shorter
                        // than the response array.
                        if (aFriend == null)
                        {
                            continue;
                        }

                        mFriends.Add(new Friend(aFriend));
                    }
                }
            }
        }
    }
}
