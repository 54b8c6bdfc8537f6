using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using Xunit;

namespace Tests
{
	using static SdkBackendFixture;

	/// <summary>
	/// The game's jobs on its server (G6, G11-G14) and its community log-in (G23): each boots the
	/// game against a fresh server stand-in, on one device or several (each its own save data),
	/// and asks through the game's API managers' queues, in the order its menus and managers do.
	/// </summary>
	public class ServerJobsTests : IDisposable
	{
		readonly ServerStandIn mServer = new ServerStandIn();
		readonly string mRoot = GameBoot.NewDataRoot();

		//! @brief G6: the version check; register (a rename before it is refused), rename; the next start reconnects; a server of another version is refused.
		[Fact]
		public void G6_RegisterRenameReconnectAndTheVersion()
		{
			Boot("alice");
			// Menu_Title's start: the version check (Menu_Base.TryGetVersion), then Menu_Register.
			Assert.False(Social(SocialAPIs.GetVersion.Create()).IsError());
			Assert.True(SocialManager.GetInstance().IsVersion());
			Assert.True(Social(SocialAPIs.UpdateUserName.Create("Early")).IsError());
			long aID = Register("Alice").GetID();
			Assert.False(Social(SocialAPIs.UpdateUserName.Create("Alicia")).IsError());
			Assert.Equal("Alicia", SocialManager.GetInstance().GetMyself().GetName());

			// ServerManager's load reconnects the saved user (UpdateMyself).
			Boot("alice");
			Assert.True(SocialManager.GetInstance().IsConnected());
			Assert.Equal(aID, SocialManager.GetInstance().GetMyself().GetID());
			Assert.Equal("Alicia", SocialManager.GetInstance().GetMyself().GetName());

			using (ServerStandIn aNewer = new ServerStandIn("--version 1.0.1"))
			{
				Boot("alice", aNewer);
				Assert.False(Social(SocialAPIs.GetVersion.Create()).IsError());
				Assert.False(SocialManager.GetInstance().IsVersion());
				Assert.True(Social(SocialAPIs.UpdateMyself.Create()).IsError());
				Assert.False(SocialManager.GetInstance().IsConnected());
			}
		}

		//! @brief G11: stage challenges and score uploads as SurfingManager makes them (a used challenge is refused); Menu_Ranking's own rank and the rankings, global and friends.
		[Fact]
		public void G11_StageScoresAndRankings()
		{
			Boot("bob");
			Register("Bob");
			// SocialAPI.ConnectToServer after a Play Games sign-in links the account.
			Assert.False(Server(ServerAPIs.CreateUser.Create(Platform.google, "g-bob")).IsError());
			Surf(Stages.Level.Easy, 500);
			Boot("carol");
			Register("Carol");
			Surf(Stages.Level.Easy, 900);

			Boot("alice");
			Register("Alice");
			Assert.Equal(1, Server(ServerAPIs.CreateUser.Create(Platform.google, "g-alice")).GetUser().GetPlatformCount());
			// UpdateFriends names her Play Games friends.
			Server(ServerAPIs.CreateFriendships.Create(Platform.google, new List<string> { "g-bob" }));
			ServerTypes.Challenge aChallenge = Challenge(Stages.Level.Easy);
			Assert.Equal(2, Server(ServerAPIs.UpdateStageScore.Create(aChallenge, 700)).GetRanking().GetIndex());
			ServerAPIs.UpdateStageScore aAgain = Server(ServerAPIs.UpdateStageScore.Create(aChallenge, 800));
			Assert.True(aAgain.IsError());
			Assert.Equal(409, aAgain.GetErrorCode());
			Surf(Stages.Level.Easy, 600);

			ServerTypes.Ranking aMine = Server(ServerAPIs.GetStageRanking.Create(1, Stages.Level.Easy)).Get();
			Assert.Equal(2, aMine.GetIndex());
			Assert.Equal(700, aMine.GetScore());
			Assert.Equal(new[] { "Carol", "Alice", "Bob" }, Names(Server(ServerAPIs.GetStageRankings.Create(1, Stages.Level.Easy, 0, 10)).GetRankings()));
			Assert.Equal(new[] { "Alice", "Bob" }, Names(Server(ServerAPIs.GetStageRankings.Create(1, Stages.Level.Easy, 0, 10, "friends")).GetRankings()));
			Assert.Equal(new[] { "Alice" }, Names(Server(ServerAPIs.GetStageRankings.Create(1, Stages.Level.Easy, 1, 1)).GetRankings()));
			Assert.Empty(Server(ServerAPIs.GetStageRankings.Create(1, Stages.Level.Hard, 0, 10)).GetRankings());
		}

		//! @brief G12: events listed (EventManager, which downloads their banners) with their reward tiers (Menu_Reward); joined (one asking more ranking points is refused), played and ranked; at the event's end the season and the player's rank (UpdateMyself).
		[Fact]
		public void G12_EventsJoinedScoredRankedAndTheSeason()
		{
			Boot("bob");
			Register("Bob");
			PlayEvent(1, 400);

			Boot("alice");
			RALRANOR.EventManager aEvents = RALRANOR.EventManager.GetInstance();
			Assert.True(aEvents.IsLoaded());
			Assert.Equal(new long[] { 3, 1, 2 }, aEvents.GetEvents().Select(iEvent => iEvent.GetID()));
			RunUntil(() => aEvents.GetEvents().All(iEvent => iEvent.GetBanner() != null));
			// Menu_Reward asks whether or not the player is registered.
			Assert.Equal(new[] { 3000, 1500, 500 }, Server(ServerAPIs.GetAchievements.Create(1)).Get().Select(iTier => iTier.GetCoin()));
			Register("Alice");
			ServerAPIs.JoinEvent aRefused = Server(ServerAPIs.JoinEvent.Create(2));
			Assert.Equal(403, aRefused.GetErrorCode());
			Assert.False(Server(ServerAPIs.GetEvent.Create(2)).Get().IsJoined());

			Assert.Equal(1, PlayEvent(1, 700).GetIndex());
			Assert.True(Server(ServerAPIs.GetEvent.Create(1)).Get().IsJoined());
			Assert.Equal(700, Server(ServerAPIs.GetEventRanking.Create(1)).Get().GetScore());
			Assert.Equal(new[] { "Alice", "Bob" }, Names(Server(ServerAPIs.GetEventRankings.Create(1, 0, 10)).GetRankings()));

			mServer.FinishEvent(1);
			Assert.False(Social(SocialAPIs.UpdateMyself.Create()).IsError());
			Assert.Equal(2, SocialManager.GetInstance().GetSeason().GetID());
			Assert.Equal(300, SocialManager.GetInstance().GetRankingPoint());
			Assert.Equal(UserRank.F, SocialManager.GetInstance().GetUserRank());
			Assert.Equal(0, Server(ServerAPIs.JoinEvent.Create(2)).GetErrorCode());
		}

		//! @brief G13: gifts from two events' ends (GiftManager lists them); Menu_GiftBox receives one (again: refused, nothing more given), then all that remain; the rewards reach GamePlayer.
		[Fact]
		public void G13_GiftsListedAndReceivedOneAndAll()
		{
			Boot("alice");
			Register("Alice");
			PlayEvent(1, 700);
			mServer.FinishEvent(1);
			PlayEvent(2, 200);
			mServer.FinishEvent(2);
			GiftManager aGifts = GiftManager.GetInstance();
			GamePlayer aPlayer = GamePlayer.GetInstance();
			int aCoin = aPlayer.GetCoin(), aMedal = aPlayer.GetEventMedal(), aRed = aPlayer.GetMaterialItem(MaterialItemType.STONE_RED);

			Assert.Equal(2, UpdateGifts().Count);
			ServerTypes.Gift aFirst = aGifts.GetGifts()[0];
			Assert.False(Social(SocialAPIs.ReceiveGifts.Create(new[] { aFirst.GetID() })).IsError());
			Assert.Equal(aCoin + 3000, aPlayer.GetCoin());
			Assert.True(Social(SocialAPIs.ReceiveGifts.Create(new[] { aFirst.GetID() })).IsError());
			Assert.Equal(aCoin + 3000, aPlayer.GetCoin());

			// The box closes (GiftManager's update) and opens again: receive all.
			Assert.Single(UpdateGifts());
			Assert.False(Social(SocialAPIs.ReceiveGifts.Create(aGifts.GetGifts().Select(iGift => iGift.GetID()).ToList())).IsError());
			Assert.Empty(UpdateGifts());
			Assert.Equal(aCoin + 6000, aPlayer.GetCoin());
			Assert.Equal(aMedal + 20, aPlayer.GetEventMedal());
			Assert.Equal(aRed + 10, aPlayer.GetMaterialItem(MaterialItemType.STONE_RED));
		}

		//! @brief G14: friendships named per platform (UpdateFriends' order) make friends (FriendManager); invitations (an empty one refused), counted once the invited account joins; then the first invite reward is due.
		[Fact]
		public void G14_FriendsInvitationsAndTheInviteReward()
		{
			Boot("bob");
			Register("Bob");
			Server(ServerAPIs.CreateUser.Create(Platform.google, "g-bob"));
			Boot("carol");
			Register("Carol");
			Server(ServerAPIs.CreateUser.Create(Platform.facebook, "fb-carol"));

			Boot("alice");
			long aAlice = Register("Alice").GetID();
			Server(ServerAPIs.CreateFriendships.Create(Platform.google, new List<string> { "g-bob", "g-nobody" }));
			Server(ServerAPIs.CreateFriendships.Create(Platform.facebook, new List<string> { "fb-carol" }));
			FriendManager aFriends = FriendManager.GetInstance();
			Assert.True(aFriends.RequestUpdate());
			RunUntil(aFriends.IsLoaded);
			Assert.Equal(new[] { "Bob", "Carol" }, aFriends.GetFriends().Select(iFriend => iFriend.GetName()).OrderBy(iName => iName));

			// InviteOnFacebook records whom the app request reached.
			Assert.Equal(400, Server(ServerAPIs.CreateInvitation.Create(Platform.facebook, new List<string>())).GetErrorCode());
			Assert.Equal(0, Server(ServerAPIs.CreateInvitation.Create(Platform.facebook, new List<string> { "fb-dave", "fb-erin" })).GetErrorCode());
			Assert.Equal(0, SocialManager.GetInstance().GetMyself().GetInvited());
			// Dave joins and logs in with Facebook (SocialAPI.LoginToFacebook's ConnectToServer).
			Boot("dave");
			Register("Dave");
			Server(ServerAPIs.CreateUser.Create(Platform.facebook, "fb-dave"));

			Boot("alice");
			ServerTypes.User aMyself = SocialManager.GetInstance().GetMyself();
			Assert.Equal(aAlice, aMyself.GetID());
			Assert.Equal(1, aMyself.GetInvited());
			// Menu_Invite's check: the rewards whose invite count is reached.
			InviteReward[] aDue = InviteRewards.GetInstance().GetInviteRewards().Where(iReward => iReward.InviteCount <= aMyself.GetInvited()).ToArray();
			Assert.Equal(new[] { 1 }, aDue.Select(iReward => iReward.ID));
			Assert.False(aDue[0].GetWear().IsUnlocked());
		}

		//! @brief G23: Menu_Cyvanix's sign-up (CyvanixLogin: refused without a name; sign up, then log in); on the next start Menu_Title's button logs the kept user in.
		[Fact]
		public void G23_CommunitySignUpAndLogIn()
		{
			Boot("alice");
			RunUntil(() => FAS.Host == mServer.SdkHost);
			Assert.Empty(FASUser.LoadSignedUpUsers());
			SocialAPIs.CyvanixLogin aNoName = Social(SocialAPIs.CyvanixLogin.Create(null));
			Assert.True(aNoName.IsError());
			Assert.False(aNoName.IsSignUp());
			SocialAPIs.CyvanixLogin aSignUp = Social(SocialAPIs.CyvanixLogin.Create("alice"));
			Assert.False(aSignUp.IsError());
			Assert.True(aSignUp.IsSignUp() && aSignUp.IsLogIn());
			Assert.True(FASUser.IsLoggedIn());
			Assert.Equal("alice", FAS.CurrentUser.Name);

			Boot("alice");
			RunUntil(() => FAS.Host == mServer.SdkHost);
			Assert.False(FASUser.IsLoggedIn());
			User aKept = FASUser.LoadSignedUpUsers().Single();
			Assert.Null(Wait(iDone => FASUser.LogIn(aKept.Id, aKept.Token, iDone)));
			Assert.True(FASUser.IsLoggedIn());
			Assert.Equal(aKept.Id, FAS.CurrentUser.Id);
		}

		//! @brief A device of its own (save data, PlayerPrefs) starts the game, which asks the server as it boots.
		void Boot(string iDevice, ServerStandIn iServer = null)
		{
			GameBoot.Boot(Path.Combine(mRoot, iDevice), 1, (iServer ?? mServer).PointSettings);
			RunUntil(() => !SocialManager.GetInstance().IsRunning() && !ServerManager.GetInstance().IsRunning());
		}

		//! @brief Queues the request on ServerManager, as the menus do, and runs frames until it is done.
		static T Server<T>(T iAPI) where T : ServerAPI
		{
			ServerManager.GetInstance().Request(iAPI);
			RunUntil(iAPI.IsDone);
			return iAPI;
		}

		static T Social<T>(T iAPI) where T : SocialAPI
		{
			SocialManager.GetInstance().Request(iAPI);
			RunUntil(iAPI.IsDone);
			return iAPI;
		}

		//! @brief Menu_Register's registration: CreateUser, then what OnCreateUser keeps and saves.
		static ServerTypes.User Register(string iName)
		{
			ServerAPIs.CreateUser aCreate = Server(ServerAPIs.CreateUser.Create(iName));
			Assert.Equal(0, aCreate.GetErrorCode());
			ServerTypes.User aUser = aCreate.GetUser();
			ServerTypes.CommonParams aParams = ServerManager.GetInstance().GetCommonParams();
			aParams.SetUserID(aUser.GetID());
			aParams.SetAccessToken(aUser.GetAccessToken());
			SocialManager.GetInstance().SetMyself(aUser);
			ST_GameData.GetInstance().Save("Server");
			return aUser;
		}

		//! @brief SurfingManager's challenge for stage 1 at the level (PrepareProcess, with the score to beat).
		static ServerTypes.Challenge Challenge(Stages.Level iLevel)
		{
			int aStage = ServerManager.StageToServerID(1, iLevel);
			ServerTypes.Challenge aChallenge = Server(ServerAPIs.CreateChallenge.Create(aStage)).GetChallenge();
			Server(ServerAPIs.GetStageRanking.Create(aStage));
			return aChallenge;
		}

		//! @brief A run on stage 1 and SurfingManager's upload at its end (EndProcess).
		static void Surf(Stages.Level iLevel, int iScore)
		{
			Assert.Equal(0, Server(ServerAPIs.UpdateStageScore.Create(Challenge(iLevel), iScore)).GetErrorCode());
		}

		//! @brief Menu_Event's entry (the event, JoinEvent, CreateChallenge on its stage), then SurfingManager's upload.
		static ServerTypes.Ranking PlayEvent(long iEventID, int iScore)
		{
			ServerTypes.Event aEvent = Server(ServerAPIs.GetEvent.Create(iEventID)).Get();
			Assert.Equal(0, Server(ServerAPIs.JoinEvent.Create(iEventID)).GetErrorCode());
			ServerTypes.Challenge aChallenge = Server(ServerAPIs.CreateChallenge.Create(aEvent.GetStageID())).GetChallenge();
			ServerAPIs.UpdateEventScore aUpload = Server(ServerAPIs.UpdateEventScore.Create(iEventID, aChallenge, iScore));
			Assert.Equal(0, aUpload.GetErrorCode());
			return aUpload.GetRanking();
		}

		//! @brief GiftManager's update; answers its list.
		static List<ServerTypes.Gift> UpdateGifts()
		{
			Assert.True(GiftManager.GetInstance().RequestUpdate());
			RunUntil(() => !SocialManager.GetInstance().IsRunning());
			return GiftManager.GetInstance().GetGifts();
		}

		static string[] Names(List<ServerTypes.Ranking> iRankings)
		{
			return iRankings.Select(iRanking => iRanking.GetName()).ToArray();
		}

		public void Dispose()
		{
			UnityEngine.FrameLoop.Reset();
			FAS.Host = string.Empty;
			mServer.Dispose();
		}
	}
}
