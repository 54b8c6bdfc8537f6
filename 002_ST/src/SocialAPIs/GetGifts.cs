/*
 * Loads the inbox gifts from the server as a SocialAPI operation. Initialize prepares the inbox
 * request. Process checks the version, sends the request and polls until it is done, mapping
 * failures to Error and cancellation to Cancel. Get returns the list held by that request.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class GetGifts : SocialAPI
	{
		private ServerAPIs.GetInboxGifts mGetGifts;

		/// @cond
		public GetGifts() : base("SocialAPI.GetGifts") {
			mGetGifts = new ServerAPIs.GetInboxGifts();
		}
		
		public List<ServerTypes.Gift> Get() {
			return mGetGifts.Get();
		}
		
		public static GetGifts Create(ST.Event<SocialAPI> iCallback = null) {
			GetGifts aInstance = new GetGifts();
			aInstance.Initialize(iCallback);
			return aInstance;
		}
		
		public bool Initialize(ST.Event<SocialAPI> iCallback = null) {
			if (!base.Initialize(iCallback)) {
				return false;
			}

			return mGetGifts.Initialize();
		}

		protected override IEnumerator Process() {
			yield return SubProcess(CheckVersion());
			if (IsError()) {
				yield break;
			}
			
			ST_Singleton<ServerManager>.GetInstance().Request(mGetGifts);
			while (!mGetGifts.IsDone()) {
				yield return null;
			}
			if (mGetGifts.IsError()) {
				Error();
				yield break;
			}
			// This is checked after IsError because a completed request can still report a nonzero
			// server error code.
			if (mGetGifts.GetErrorCode() != 0) {
				Error();
				yield break;
			}
			if (mGetGifts.IsCancel()) {
				Cancel();
				yield break;
			}
		}
		/// @endcond
	}
}
