/*
 * Sends a Facebook invite request and records the resulting invitations on the game server.
 * Process logs in to Facebook and connects to the server first, then opens the send request for
 * the chosen IDs. Only if at least one ID comes back as sent does it register those IDs through
 * CreateInvitation. Each failed step calls Error and stops.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class InviteOnFacebook : SocialAPI
	{
		private string[] mSendIDs;

		/// @cond
		public InviteOnFacebook() : base("SocialAPI.InviteOnFacebook") {
			mSendIDs = null;
		}
		
		/// <summary>
		/// iSendIDs may be null; it is stored as is and handed to MakeSendRequest unchanged.
		/// </summary>
		public static InviteOnFacebook Create(string[] iSendIDs = null, ST.Event<SocialAPI> iCallback = null) {
			InviteOnFacebook aInstance = new InviteOnFacebook();
			aInstance.Initialize(iSendIDs, iCallback);
			return aInstance;
		}

		public bool Initialize(string[] iSendIDs = null, ST.Event<SocialAPI> iCallback = null) {
			if (!base.Initialize(iCallback)) {
				return false;
			}
			
			mSendIDs = iSendIDs;
			
			return true;
		}
		
		protected override IEnumerator Process() {
			yield return SubProcess(LoginToFacebook());
			if (IsError()) {
				yield break;
			}

			yield return SubProcess(ConnectToServer());
			if (IsError()) {
				yield break;
			}
			
			FacebookManager aFacebook = ST_Singleton<FacebookManager>.GetInstance();
			FacebookAPIs.SendRequest aSendRequest = FacebookRequest.MakeSendRequest(FacebookRequest.Kind.INVITE, mSendIDs);
			aFacebook.Request(aSendRequest);
			while (!aSendRequest.IsDone()) {
				yield return null;
			}
			if (aSendRequest.IsError()) {
				Error();
				yield break;
			}
			
			string[] aSentIDs = aSendRequest.GetSentIDs();
			// When no IDs were sent, whether the array is null or empty, the operation ends as
			// cancelled rather than failed, and nothing is sent to the server.
			if (aSentIDs == null || aSentIDs.Length == 0) {
				Cancel();
				yield break;
			}
			
			ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
			ServerAPIs.CreateInvitation aCreateInvitation = ServerAPIs.CreateInvitation.Create(
				Platform.facebook,
				new List<string>(aSentIDs)
			);
			aServer.Request(aCreateInvitation);
			while (!aCreateInvitation.IsDone()) {
				yield return null;
			}
			if (aCreateInvitation.IsError()) {
				Error();
				yield break;
			}
			if (aCreateInvitation.GetErrorCode() != 0) {
				Error();
				yield break;
			}
		}
		/// @endcond
	}
}
