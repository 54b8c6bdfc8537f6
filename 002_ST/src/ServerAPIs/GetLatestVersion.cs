/*
 * Requests the newest version record with a GET and loads it into the single Version object that
 * Get returns. Initialize resets that object after the inherited setup succeeds. OnReceive then
 * fills it from the "version" map unless the request reported an error. So on an error or a
 * missing key, Get returns the cleared Version.
 */
using UnityEngine;
using ServerTypes;

namespace ServerAPIs
{
    public class GetLatestVersion : ServerAPI
    {
        private Version mVersion;

        public GetLatestVersion() : base("ServerAPI.GetLatestVersion", Method.GET, true)
        {
            mVersion = new Version();
        }

        /// <summary>
        /// Returns the same Version instance every time; it is filled in place, not replaced.
        /// </summary>
        public Version Get()
        {
            return mVersion;
        }

        public static GetLatestVersion Create(ST.Event<ServerAPI> iCallback = null)
        {
            GetLatestVersion aInstance = new GetLatestVersion();
            aInstance.Initialize(iCallback);
            return aInstance;
        }

        /// <summary>
        /// Clears the held Version only after the inherited setup succeeds, so a failed setup
        /// leaves the last loaded values.
        /// </summary>
        public new bool Initialize(ST.Event<ServerAPI> iCallback = null)
        {
            if (!base.Initialize(iCallback))
            {
                return false;
            }

            mVersion.Clear();
            return true;
        }

        protected override string GetPath()
        {
            return "/versions/lastest";
        }

        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();
            aParameters.Clear();
            return aParameters;
        }

        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            if (IsError())
            {
                return;
            }

            // A missing key and a null map both leave the cleared values in place.
            if (iParameters.Is("version"))
            {
                ST.JSONMap aVersion = iParameters.GetMap("version");
                if (aVersion != null)
                {
                    mVersion.LoadFromJSON(aVersion);
                }
            }
        }
    }
}
