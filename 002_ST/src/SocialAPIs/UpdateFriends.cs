/*
 * Links the player's Google and Facebook friends on the game server, then reads back the server's
 * friend list. Process connects and gathers Google friend IDs through ST_GameServices when the
 * player is logged in. It registers the Google ID and friendships, then does the same for Facebook
 * through FacebookManager. Last it requests the server friend list, which Get returns. Errors in
 * the Google and Facebook stages call Error but do not stop the later stages; only the final
 * request ends early.
 */
using FacebookTypes;
using ServerAPIs;
using ServerTypes;
using SocialAPIs;
using System.Collections;
using System.Collections.Generic;

namespace SocialAPIs
{
	public class UpdateFriends : SocialAPI
	{
		private bool mIsResponse;
		private bool mIsLoadFriends;
		private FacebookAPIs.GetUser mGetFacebookUser;
		private FacebookAPIs.GetFriends mGetFacebookFriends;
		private ServerAPIs.CreateFriendships mCreateFriendships;
		private ServerAPIs.GetFriends mGetFriends;
		/// <summary>
		/// This stays null until the final server request succeeds, and Initialize resets it, so
		/// null means no result yet.
		/// </summary>
		private List<ServerTypes.Friend> mFriends;

		/// @cond
		public UpdateFriends() : base("SocialAPI.UpdateFriends") {
			mIsResponse = false;
			mIsLoadFriends = false;
			mGetFacebookUser = new FacebookAPIs.GetUser();
			mGetFacebookFriends = new FacebookAPIs.GetFriends();
			mCreateFriendships = new ServerAPIs.CreateFriendships();
			mGetFriends = new ServerAPIs.GetFriends();
			mFriends = null;
		}
		
		public List<ServerTypes.Friend> Get() {
			return mFriends;
		}
		
		public static UpdateFriends Create(ST.Event<SocialAPI> iCallback = null) {
			UpdateFriends aInstance = new UpdateFriends();
			aInstance.Initialize(iCallback);
			return aInstance;
		}

		public bool Initialize(ST.Event<SocialAPI> iCallback = null) {
			if (!base.Initialize(iCallback)) {
				return false;
			}
			
			mFriends = null;
			
			return true;
		}

		protected override IEnumerator Process() {
			yield return SubProcess(ConnectToServer());
			if (IsError()) {
				yield break;
			}

			ST_GameServices aGameServices = ST_Singleton<ST_GameServices>.GetInstance();
			string aPlatformID = null;
			List<string> aFriendIDs = new List<string>();
			if (aGameServices.IsLogin()) {
				aPlatformID = aGameServices.GetMyself().GetID();
				// The handler is subscribed before LoadFriends is called, so a response raised
				// during that call is still caught. Both flags are cleared so a value left from an
				// earlier run cannot end the wait early.
				ST_GameServices.LoadFriendsEvent += OnLoadFriends;
				mIsResponse = false;
				mIsLoadFriends = false;
				if (aGameServices.LoadFriends()) {
					// OnLoadFriends sets mIsResponse; this loop has no timeout.
					while (!mIsResponse) {
						yield return null;
					}
					if (mIsLoadFriends) {
						foreach (ST.GameServices.IUser aUser in aGameServices.GetFriends().Values) {
							aFriendIDs.Add(aUser.GetID());
						}
					}
					else {
						Error();
					}
				}
				else {
					Error();
				}
				// The handler is removed after each attempt so later LoadFriends events no longer
				// reach this instance.
				ST_GameServices.LoadFriendsEvent -= OnLoadFriends;
			}

			// ConnectToServer runs for Google even when aPlatformID is null; friendships are
			// created only when an ID was found.
			yield return SubProcess(ConnectToServer(Platform.google, aPlatformID));
			if (aPlatformID != null) {
				yield return SubProcess(CreateFriendships(Platform.google, aFriendIDs));
			}

			FacebookManager aFacebook = ST_Singleton<FacebookManager>.GetInstance();
			aPlatformID = null;
			aFriendIDs.Clear();
			if (aFacebook.IsLoggedIn()) {
				FacebookTypes.User aMyself = aFacebook.GetMyself();
				// When FacebookManager has no cached user, the user is fetched with "me" and
				// cached through SetMyself for later callers.
				if (aMyself == null) {
					mGetFacebookUser.Initialize("me");
					aFacebook.Request(mGetFacebookUser);
					while (!mGetFacebookUser.IsDone()) {
						yield return null;
					}
					if (!mGetFacebookUser.IsError()) {
						aMyself = mGetFacebookUser.Get();
						aFacebook.SetMyself(aMyself);
					}
					else {
						Error();
					}
				}
				// If that fetch failed, aPlatformID stays null, so the Facebook friendships step
				// below is skipped.
				aPlatformID = (aMyself != null)? aMyself.GetID() : null;
				
				mGetFacebookFriends.Initialize("me");
				aFacebook.Request(mGetFacebookFriends);
				while (!mGetFacebookFriends.IsDone()) {
					yield return null;
				}
				if (!mGetFacebookFriends.IsError()) {
					foreach (FacebookTypes.User aUser in mGetFacebookFriends.Get()) {
						aFriendIDs.Add(aUser.GetID());
					}
				}
				else {
					Error();
				}
			}

			yield return SubProcess(ConnectToServer(Platform.facebook, aPlatformID));
			if (aPlatformID != null) {
				yield return SubProcess(CreateFriendships(Platform.facebook, aFriendIDs));
			}

			ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
			mGetFriends.Initialize();
			aServer.Request(mGetFriends);
			while (!mGetFriends.IsDone()) {
				yield return null;
			}
			if (mGetFriends.IsError()) {
				Error();
				yield break;
			}
			if (mGetFriends.GetErrorCode() != 0) {
				Error();
				yield break;
			}
			if (mGetFriends.IsCancel()) {
				Cancel();
				yield break;
			}
			mFriends = mGetFriends.Get();
		}
		
		private void OnLoadFriends(bool iIsSucceeded) {
			mIsResponse = true;
			mIsLoadFriends = iIsSucceeded;
		}
	
		private IEnumerator CreateFriendships(Platform iPlatform, List<string> iFriendIDs) {
			if (!mCreateFriendships.Initialize(iPlatform, iFriendIDs)) {
				Error();
				yield break;
			}
			ST_Singleton<ServerManager>.GetInstance().Request(mCreateFriendships);
			while (!mCreateFriendships.IsDone()) {
				yield return null;
			}
			if (mCreateFriendships.IsError()) {
				Error();
				yield break;
			}
			if (mCreateFriendships.GetErrorCode() != 0) {
				Error();
				yield break;
			}
		}
		/// @endcond
	}
}
