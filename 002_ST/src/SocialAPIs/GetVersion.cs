/*
 * Runs only the shared version check as a standalone SocialAPI operation, and Process ends when
 * the CheckVersion sub-process ends.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class GetVersion : SocialAPI
	{
		/// @cond
		public GetVersion() : base("SocialAPI.GetVersion") {
		}
		
		public static GetVersion Create(ST.Event<SocialAPI> iCallback = null) {
			GetVersion aInstance = new GetVersion();
			aInstance.Initialize(iCallback);
			return aInstance;
		}

		protected override IEnumerator Process() {
			yield return SubProcess(CheckVersion());
		}
		/// @endcond
	}
}
