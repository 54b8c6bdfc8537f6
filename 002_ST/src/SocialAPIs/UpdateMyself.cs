/*
 * Refreshes the player's server state. It reconnects, loads the season list, and stores the first
 * season and the player's ranking score in SocialManager. It then asks the UI to refresh every
 * status display.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class UpdateMyself : SocialAPI
	{
		/// @cond
		public UpdateMyself() : base("SocialAPI.UpdateMyself") {
		}
		
		public static UpdateMyself Create(ST.Event<SocialAPI> iCallback = null) {
			UpdateMyself aInstance = new UpdateMyself();
			aInstance.Initialize(iCallback);
			return aInstance;
		}

		protected override IEnumerator Process() {
			ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
			if (aServer == null) {
				Error();
				yield break;
			}
			SocialManager aSocial = GetManager<SocialManager>();

			ServerTypes.User aMyself = aSocial.GetMyself();
			// Clearing the user makes IsConnected report false while reconnecting. If the
			// connection fails, the previous user is restored, so a failed refresh keeps the old
			// connection state.
			aSocial.SetMyself(null);
			yield return SubProcess(ConnectToServer());
			if (IsError()) {
				aSocial.SetMyself(aMyself);
				yield break;
			}
			
			ServerAPIs.GetSeasons aGetSeasons = ServerAPIs.GetSeasons.Create();
			aServer.Request(aGetSeasons);
			while (!aGetSeasons.IsDone()) {
				yield return null;
			}
			if (aGetSeasons.IsError()) {
				Error();
				yield break;
			}
			if (aGetSeasons.GetErrorCode() != 0) {
				Error();
				yield break;
			}
			// An empty season list counts as a cancellation, since there would be no element [0]
			// to read below.
			if (aGetSeasons.Get().Count == 0) {
				Cancel();
				yield break;
			}
			
			ServerTypes.Season aSeason = aGetSeasons.Get()[0];
			aSocial.SetSeason(aSeason);
			
			ServerAPIs.GetSeasonRanking aGetSeasonRanking = ServerAPIs.GetSeasonRanking.Create(aSeason.GetID());
			aServer.Request(aGetSeasonRanking);
			while (!aGetSeasonRanking.IsDone()) {
				yield return null;
			}
			if (aGetSeasonRanking.IsError()) {
				Error();
				yield break;
			}
			if (aGetSeasonRanking.GetErrorCode() != 0) {
				Error();
				yield break;
			}
			// Only the score is kept; GetUserRank and GetNextRankingPoint derive the rank from it.
			aSocial.SetRankingPoint(aGetSeasonRanking.Get().GetScore());
			
			ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
		}
		/// @endcond
	}
}
