/*
 * Fetches the event list from the server as a SocialAPI operation. Create builds and initializes
 * it. Process runs the version check, sends the request through the ServerManager singleton and
 * polls it each frame. Get then returns that request's result.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class GetEvents : SocialAPI
	{
		private ServerAPIs.GetEvents mGetEvents;

		/// @cond
		public GetEvents() : base("SocialAPI.GetEvents") {
			mGetEvents = new ServerAPIs.GetEvents();
		}
		
		public List<ServerTypes.Event> Get() {
			return mGetEvents.Get();
		}
		
		public static GetEvents Create(ST.Event<SocialAPI> iCallback = null) {
			GetEvents aInstance = new GetEvents();
			aInstance.Initialize(iCallback);
			return aInstance;
		}
		
		public bool Initialize(ST.Event<SocialAPI> iCallback = null) {
			if (!base.Initialize(iCallback)) {
				return false;
			}

			// Initialize returns true only when both the base setup and the server request's own
			// Initialize succeed.
			return mGetEvents.Initialize("all", null);
		}

		protected override IEnumerator Process() {
			yield return SubProcess(CheckVersion());
			if (IsError()) {
				yield break;
			}
			
			ST_Singleton<ServerManager>.GetInstance().Request(mGetEvents);
			while (!mGetEvents.IsDone()) {
				yield return null;
			}
			if (mGetEvents.IsError()) {
				Error();
				yield break;
			}
			// A request that completes without IsError can still carry a nonzero server error
			// code, and that also counts as failure.
			if (mGetEvents.GetErrorCode() != 0) {
				Error();
				yield break;
			}
			if (mGetEvents.IsCancel()) {
				Cancel();
				yield break;
			}
		}
		/// @endcond
	}
}
