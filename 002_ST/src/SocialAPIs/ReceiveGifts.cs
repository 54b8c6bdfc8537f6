/*
 * Claims gifts on the server one ID at a time and applies each gift locally. For each ID, Process
 * sends a ReceiveGift request and waits for it. It then unlocks the gift's board, wear and
 * necklace, adds coins, medals and materials to the player, marks the gift received, saves game
 * data and collects the gift in mGifts. The first failure stops the loop, and gifts handled before
 * it stay applied and saved.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class ReceiveGifts : SocialAPI
	{
		private IEnumerable<long> mIDs;
		private List<ServerTypes.Gift> mGifts;

		/// @cond
		public ReceiveGifts() : base("SocialAPI.ReceiveGifts") {
			mIDs = null;
			mGifts = new List<ServerTypes.Gift>();
		}
		
		public static ReceiveGifts Create(IEnumerable<long> iIDs, ST.Event<SocialAPI> iCallback = null) {
			ReceiveGifts aInstance = new ReceiveGifts();
			aInstance.Initialize(iIDs, iCallback);
			return aInstance;
		}

		/// <summary>
		/// iIDs must not be null because Process enumerates it. mGifts is cleared so that a reused
		/// instance holds no gifts from an earlier run.
		/// </summary>
		public bool Initialize(IEnumerable<long> iIDs, ST.Event<SocialAPI> iCallback) {
			if (!Initialize(iCallback)) {
				return false;
			}
			
			mIDs = iIDs;
			mGifts.Clear();
			
			return true;
		}
		
		protected override IEnumerator Process() {
			yield return SubProcess(ConnectToServer());
			if (IsError()) {
				yield break;
			}
			
			ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
			ServerAPIs.ReceiveGift aReceiveGift = new ServerAPIs.ReceiveGift();
			foreach (long aID in mIDs) {
				// One request object is re-initialized for each ID, so the requests run strictly
				// one after another.
				if (!aReceiveGift.Initialize(aID)) {
					Error();
					break;
				}
				aServer.Request(aReceiveGift);
				while (!aReceiveGift.IsDone()) {
					yield return null;
				}
				if (aReceiveGift.IsError()) {
					Error();
					break;
				}
				if (aReceiveGift.GetErrorCode() != 0) {
					Error();
					break;
				}
				
				ServerTypes.Gift aGift = new ServerTypes.Gift(aReceiveGift.GetGift());
				
				Board aBoard = ST_Singleton<Boards>.GetInstance().GetBoard(aGift.GetBoardID());
				if (aBoard != null) {
					aBoard.SetUnlocked(true);
				}
				
				Wear aWear = ST_Singleton<Wears>.GetInstance().GetWear(aGift.GetWearID());
				if (aWear != null) {
					aWear.SetUnlocked(true);
				}
				
				Necklace aNecklace = ST_Singleton<Necklaces>.GetInstance().GetNecklace(aGift.GetAccessoryID());
				if (aNecklace != null) {
					aNecklace.SetUnlocked(true);
				}
				
				GamePlayer aMyself = ST_Singleton<GamePlayer>.GetInstance();
				if (aGift.GetCoin() > 0) {
					aMyself.AddCoin(aGift.GetCoin());
				}
				if (aGift.GetMedalID() != 0) {
					aMyself.AddEventMedal(aGift.GetMedalQuantity());
				}
				// Walks each material type from STONE_RED up to enum value 7 and adds the gift's
				// amount, looked up by the same integer.
				for (MaterialItemType aMaterialID = MaterialItemType.STONE_RED; (int)aMaterialID <= 7; aMaterialID++) {
					aMyself.AddMaterialItem(aMaterialID, aGift.GetMaterial((int)aMaterialID));
				}

				aGift.SetState("received");
				ST_Singleton<ST_GameData>.GetInstance().Save();
				mGifts.Add(aGift);
			}
		}
		/// @endcond
	}
}
