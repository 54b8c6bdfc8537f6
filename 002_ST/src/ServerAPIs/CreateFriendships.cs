/*
 * Sends a POST to the friendships path with a platform and a list of user IDs on that platform,
 * and reads nothing from the response body. Create builds an instance and calls Initialize.
 * Initialize first runs the inherited callback setup and only then stores the platform and IDs.
 * GetParameters reads those fields when the request body is built.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ServerAPIs
{
    public class CreateFriendships : ServerAPI
    {
        private Platform mPlatform;
        private List<string> mPlatformIDs;

        /// <summary>
        /// Until Initialize succeeds, the platform defaults to google and the ID list is null.
        /// </summary>
        public CreateFriendships() : base("ServerAPI.CreateFriendships", Method.POST, false)
        {
            mPlatform = Platform.google;
            mPlatformIDs = null;
        }

        public static CreateFriendships Create(Platform iPlatform, List<string> iPlatformIDs, ST.Event<ServerAPI> iCallback = null)
        {
            CreateFriendships aInstance = new CreateFriendships();
            aInstance.Initialize(iPlatform, iPlatformIDs, iCallback);
            return aInstance;
        }

        public bool Initialize(Platform iPlatform, List<string> iPlatformIDs, ST.Event<ServerAPI> iCallback = null)
        {
            // If the inherited setup fails, the earlier platform and IDs stay in place and false
            // is returned.
            if (!Initialize(iCallback))
            {
                return false;
            }

            mPlatform = iPlatform;
            mPlatformIDs = iPlatformIDs;
            return true;
        }

        protected override string GetPath()
        {
            return "/friendships";
        }

        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();
            aParameters.Clear();
            aParameters.AddEnum("platform", mPlatform);
            // A copy of the list goes into the parameters, so later edits to the caller's list do
            // not change the request. The list copy constructor needs a non-null list, so
            // Initialize must have supplied one.
            aParameters.Add("platform_user_ids", new List<string>(mPlatformIDs));
            return aParameters;
        }

        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            if (IsError())
            {
                return;
            }
        }
    }
}
