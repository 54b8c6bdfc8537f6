/*
 * Downloads all version records with a GET to the versions path and collects them as Version
 * objects. Create runs Initialize, which empties the list after the inherited setup succeeds.
 * OnReceive appends one Version for each map entry in the "versions" array. It skips the whole
 * response when IsError reports a failure. Get exposes the collected list.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerTypes;

namespace ServerAPIs
{
    public class GetVersions : ServerAPI
    {
        private List<Version> mVersions;

        public GetVersions() : base("ServerAPI.GetVersions", Method.GET, true)
        {
            mVersions = new List<Version>();
        }

        /// <summary>
        /// Returns the live field, which is cleared on every successful Initialize.
        /// </summary>
        public List<Version> Get()
        {
            return mVersions;
        }

        public static GetVersions Create(ST.Event<ServerAPI> iCallback = null)
        {
            GetVersions aInstance = new GetVersions();
            aInstance.Initialize(iCallback);
            return aInstance;
        }

        public new bool Initialize(ST.Event<ServerAPI> iCallback = null)
        {
            if (!base.Initialize(iCallback))
            {
                return false;
            }

            mVersions.Clear();
            return true;
        }

        protected override string GetPath()
        {
            return "/versions";
        }

        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();
            aParameters.Clear();
            return aParameters;
        }

        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // On an error nothing is appended, so the list stays empty after a fresh Initialize.
            if (IsError())
            {
                return;
            }

            if (iParameters.Is("versions"))
            {
                ST.JSONList aVersions = iParameters.GetList("versions");
                if (aVersions != null)
                {
                    // max is read once before the loop, so the count is fixed for the whole pass.
                    for (int i = 0, max = aVersions.GetCount(); i < max; i++)
                    {
                        ST.JSONMap aVersion = aVersions.GetMap(i);
                        // Non-map entries are skipped rather than added as empty versions.
                        if (aVersion == null)
                        {
                            continue;
                        }

                        mVersions.Add(new Version(aVersion));
                    }
                }
            }
        }
    }
}
