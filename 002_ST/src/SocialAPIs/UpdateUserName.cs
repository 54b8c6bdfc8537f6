/*
 * Changes the player's name on the server after connecting, then copies the name the server
 * returns into SocialManager's current user.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;

namespace SocialAPIs
{
	public class UpdateUserName : SocialAPI
	{
		private string mName;

		/// @cond
		public UpdateUserName() : base("SocialAPI.UpdateUserName") {
			mName = null;
		}
		
		public static UpdateUserName Create(string iName, ST.Event<SocialAPI> iCallback = null) {
			UpdateUserName aInstance = new UpdateUserName();
			aInstance.Initialize(iName, iCallback);
			return aInstance;
		}

		/// <summary>
		/// iName is stored only after the base initialization succeeds; a null name is passed on
		/// unchanged.
		/// </summary>
		public bool Initialize(string iName, ST.Event<SocialAPI> iCallback = null) {
			if (!Initialize(iCallback)) {
				return false;
			}
			
			mName = iName;
			
			return true;
		}
		
		protected override IEnumerator Process() {
			yield return SubProcess(ConnectToServer());
			if (IsError()) {
				yield break;
			}
			
			ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
			ServerAPIs.UpdateUserName aUpdateUserName = ServerAPIs.UpdateUserName.Create(mName);
			aServer.Request(aUpdateUserName);
			while (!aUpdateUserName.IsDone()) {
				yield return null;
			}
			if (aUpdateUserName.IsError()) {
				Error();
				yield break;
			}
			if (aUpdateUserName.GetErrorCode() != 0) {
				Error();
				yield break;
			}
			// The name comes from the server's reply, not from iName, so the local copy matches
			// what the server stored. GetMyself must be non-null at this point.
			mName = aUpdateUserName.GetUser().GetName();
			GetManager<SocialManager>().GetMyself().SetName(mName);
		}
		/// @endcond
	}
}
