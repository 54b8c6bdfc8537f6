using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyvanix.AppSteroid;
using UnityEngine;
using Xunit;

namespace Tests
{
	using static SdkBackendFixture;

	/// <summary>
	/// The game's jobs on its server (G6, G11-G14) and its community log-in (G23): each boots the
	/// game against a fresh server stand-in, on one device or several (each its own save data),
	/// ends the title's scene change and presses the menus' own buttons. The menus' prefabs are not
	/// written: a menu that a scene holds is created bare, and one that ST_UIManager makes from its
	/// prefab (UIs/name) is created bare and kept by ST_UIManager as GetMenu keeps it, each with the
	/// fields that the called methods touch. The connecting dialog (Dialog_Connecting) is one of
	/// them, so the menus' requests, their callbacks and the dialogs' closing run whole. Where a
	/// menu stops at a prefab that it makes itself, the test says so and asks the request beneath.
	/// </summary>
	public class ServerJobsTests : IDisposable
	{
		readonly ServerStandIn mServer = new ServerStandIn();
		readonly string mRoot = GameBoot.NewDataRoot();
		Dialog_Connecting mConnecting;

		/// <summary>
		/// G6: on a first start the title's Start checks the version (Menu_Base.TryGetVersion) and
		/// opens Menu_Register, whose Regist creates the user, then renames it; the next start
		/// reconnects the saved user (ServerManager's load); a server of another version refuses it.
		/// </summary>
		[Fact]
		public void G6_RegisterRenameReconnectAndTheVersion()
		{
			Boot("alice");
			Menu_Register aRegister = RegisterMenu(true);
			Press(GameBoot.Menu<Menu_Title>(), "Start");
			Settle(() => aRegister.IsBoot() && !aRegister.IsTerminate());
			Assert.True(SocialManager.GetInstance().IsVersion());
			long aID = Regist(aRegister, "Alice").GetID();
			Assert.Equal("Alicia", Regist(aRegister, "Alicia").GetName());

			Boot("alice");
			Assert.True(SocialManager.GetInstance().IsConnected());
			Assert.Equal(aID, SocialManager.GetInstance().GetMyself().GetID());
			Assert.Equal("Alicia", SocialManager.GetInstance().GetMyself().GetName());

			using (ServerStandIn aNewer = new ServerStandIn("--version 1.0.1"))
			{
				Boot("alice", aNewer);
				Assert.False(SocialManager.GetInstance().IsVersion());
				Assert.False(SocialManager.GetInstance().IsConnected());
			}
		}

		/// <summary>
		/// G11: a run on a stage, from the board select's OK (which Menu_Stage's Play opens):
		/// SurfingManager creates the stage's challenge as it prepares the run and uploads the score
		/// with it at the run's end. Menu_Ranking asks the player's rank and the ranking (its
		/// GetMyRank and GetRankingsRequest) and stops at its list's items, UI_Ranking's prefab
		/// (Menu_Ranking.cs:624): the test asks both.
		/// </summary>
		[Fact]
		public void G11_TheRunsScoreIsUploadedWithItsChallenge()
		{
			Boot("alice");
			Register("Alice");
			GameBoot.FinishTutorial();
			Press(GameBoot.Menu<Menu_BoardSelect>(), "OK");
			Surf(700);

			Assert.Equal(700, Server(ServerAPIs.GetStageRanking.Create(1, Stages.Level.Easy)).Get().GetScore());
			ServerAPIs.GetStageRankings aRankings = Server(ServerAPIs.GetStageRankings.Create(1, Stages.Level.Easy, 0, 10));
			Assert.Equal("Alice", aRankings.GetRankings().Single().GetName());
		}

		/// <summary>
		/// G12: the events listed (EventManager, which downloads their banners) with their reward
		/// tiers; one entered (Menu_Event), paid for, played and ranked; at its end the next start
		/// has the season and the player's rank (UpdateMyself). Menu_Reward asks the tiers and stops
		/// at its list's items, UI_RewardRank's prefab (Menu_Reward.cs:166): the test asks them.
		/// </summary>
		[Fact]
		public void G12_EventsEnteredPlayedRankedAndTheSeason()
		{
			Boot("alice");
			RALRANOR.EventManager aEvents = RALRANOR.EventManager.GetInstance();
			Assert.True(aEvents.IsLoaded());
			Assert.Equal(new long[] { 3, 1, 2 }, aEvents.GetEvents().Select(iEvent => iEvent.GetID()));
			RunUntil(() => aEvents.GetEvents().All(iEvent => iEvent.GetBanner() != null));
			Assert.Equal(new[] { 3000, 1500, 500 }, Server(ServerAPIs.GetAchievements.Create(1)).Get().Select(iTier => iTier.GetCoin()));
			Register("Alice");
			GameBoot.FinishTutorial();
			// The entry fee, from earlier runs.
			GamePlayer.GetInstance().AddCoin(100);

			PlayEvent(1, 700);
			Assert.Equal(0, GamePlayer.GetInstance().GetCoin());
			Assert.Equal(700, Server(ServerAPIs.GetEventRanking.Create(1)).Get().GetScore());

			mServer.FinishEvent(1);
			Boot("alice");
			Assert.Equal(2, SocialManager.GetInstance().GetSeason().GetID());
			Assert.Equal(300, SocialManager.GetInstance().GetRankingPoint());
			Assert.Equal(UserRank.F, SocialManager.GetInstance().GetUserRank());
		}

		/// <summary>
		/// G13: the gift from an event's end listed (GiftManager) and received, its rewards reaching
		/// GamePlayer; received again, it is refused and gives nothing more. Menu_GiftBox stops as it
		/// wakes, at its coin counter, UI_Coin's prefab (Menu_GiftBox.cs:176): the test receives as
		/// its OnServerConnected does, through SocialAPIs.ReceiveGifts.
		/// </summary>
		[Fact]
		public void G13_AGiftListedAndReceived()
		{
			Boot("alice");
			Register("Alice");
			GameBoot.FinishTutorial();
			GamePlayer aPlayer = GamePlayer.GetInstance();
			// The entry fee, from earlier runs.
			aPlayer.AddCoin(100);
			PlayEvent(1, 700);
			mServer.FinishEvent(1);
			int aCoin = aPlayer.GetCoin(), aMedal = aPlayer.GetEventMedal(), aRed = aPlayer.GetMaterialItem(MaterialItemType.STONE_RED);

			long[] aGift = { UpdateGifts().Single().GetID() };
			Assert.False(Social(SocialAPIs.ReceiveGifts.Create(aGift)).IsError());
			Assert.Equal(aCoin + 3000, aPlayer.GetCoin());
			Assert.Equal(aMedal + 10, aPlayer.GetEventMedal());
			Assert.Equal(aRed + 5, aPlayer.GetMaterialItem(MaterialItemType.STONE_RED));
			Assert.True(Social(SocialAPIs.ReceiveGifts.Create(aGift)).IsError());
			Assert.Equal(aCoin + 3000, aPlayer.GetCoin());
			Assert.Empty(UpdateGifts());
		}

		/// <summary>
		/// G14: friendships named per platform make friends (FriendManager); an invitation is counted
		/// once the invited account joins; then Menu_Invite, whenever a dialog it opened closes, hands
		/// out the reward whose count is reached. The Play Games and Facebook sign-ins answer nobody
		/// (SocialAPIs/UpdateFriends.cs:64, SocialAPI.cs:157), so the test makes the requests that
		/// follow them: the account linked to its platform (ConnectToServer), the friends named
		/// (CreateFriendships), the invitation of those the app request reached (InviteOnFacebook).
		/// </summary>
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
			List<string> aSent = new List<string> { "fb-dave", "fb-erin" };
			Assert.Equal(0, Server(ServerAPIs.CreateInvitation.Create(Platform.facebook, aSent)).GetErrorCode());
			Boot("dave");
			Register("Dave");
			Server(ServerAPIs.CreateUser.Create(Platform.facebook, "fb-dave"));

			Boot("alice");
			Assert.Equal(aAlice, SocialManager.GetInstance().GetMyself().GetID());
			Assert.Equal(1, SocialManager.GetInstance().GetMyself().GetInvited());
			InviteReward[] aRewards = InviteRewards.GetInstance().GetInviteRewards();
			GameBoot.Answer(GameBoot.Menu<Menu_Invite>(), Button.OK);
			Assert.True(aRewards[0].GetWear().IsUnlocked());
			Assert.False(aRewards[1].GetNecklace().IsUnlocked());
		}

		/// <summary>
		/// G23: the title's Cyvanix button opens Menu_Cyvanix, whose sign-up with the player's name
		/// signs up and logs in (SocialAPIs.CyvanixLogin), and the title then shows the ranking GUI
		/// (FASGui, its scene not written); on the next start the button logs the kept user in.
		/// </summary>
		[Fact]
		public void G23_CommunitySignUpAndLogIn()
		{
			Boot("alice");
			RunUntil(() => FAS.Host == mServer.SdkHost);
			Register("Alice");
			Menu_Cyvanix aCyvanix = GameBoot.Prefab<Menu_Cyvanix>(true, iMenu =>
			{
				iMenu.Message = iMenu.UserName = Text<SpriteText>();
				iMenu.OK = iMenu.Cancel = Text<OutlineText>();
			});
			Press(GameBoot.Menu<Menu_Title>(), "Cyvanix");
			Settle(() => !aCyvanix.IsTerminate());
			Press(aCyvanix, "SignUp");
			RunUntil(() => Application.loadedLevelName == "CyvanixGUI");
			Assert.Equal("Alice", FAS.CurrentUser.Name);

			Boot("alice");
			RunUntil(() => FAS.Host == mServer.SdkHost);
			Assert.False(FASUser.IsLoggedIn());
			Press(GameBoot.Menu<Menu_Title>(), "Cyvanix");
			RunUntil(() => Application.loadedLevelName == "CyvanixGUI");
			Assert.Equal(FASUser.LoadSignedUpUsers().Single().Id, FAS.CurrentUser.Id);
		}

		/// <summary>
		/// A device of its own (save data, PlayerPrefs) starts the game, which asks the server as it
		/// boots, and the title's scene change ends; the connecting dialog is ready.
		/// </summary>
		void Boot(string iDevice, ServerStandIn iServer = null)
		{
			GameBoot.Boot(Path.Combine(mRoot, iDevice), 1, (iServer ?? mServer).PointSettings);
			GameBoot.EndSceneChange();
			RunUntil(() => !SocialManager.GetInstance().IsRunning() && !ServerManager.GetInstance().IsRunning());
			mConnecting = GameBoot.Prefab<Dialog_Connecting>(true, iDialog =>
			{
				iDialog.Message = Text<SpriteText>();
				iDialog.Buttons = new Transform[0];
			});
		}

		//! @brief The private field iName of iMenu, which the menu sets from its prefab or a device.
		static void Set(BRIMEVO_Menu iMenu, string iName, object iValue)
		{
			iMenu.GetType().GetField(iName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(iMenu, iValue);
		}

		static T Text<T>() where T : Component
		{
			return new GameObject(typeof(T).Name).AddComponent<T>();
		}

		//! @brief The button iName pressed on iMenu.
		static void Press(BRIMEVO_Menu iMenu, string iName)
		{
			Assert.True(iMenu.OnButtonPressed(new GameObject(iName).AddComponent<BRIMEVO_ButtonAction>()));
		}

		//! @brief Menu_Register with the texts its redraw sets.
		static Menu_Register RegisterMenu(bool iDismissOnStart)
		{
			return GameBoot.Prefab<Menu_Register>(iDismissOnStart, iMenu =>
			{
				iMenu.Message_001 = iMenu.Message_002 = iMenu.UserName = Text<SpriteText>();
				iMenu.OK = iMenu.Cancel = Text<OutlineText>();
			});
		}

		//! @brief Menu_Register's Regist for a first user on this device; answers the player.
		ServerTypes.User Register(string iName)
		{
			return Regist(RegisterMenu(false), iName);
		}

		/// <summary>
		/// iName typed in Menu_Register, then Regist pressed: a first user is created, a registered
		/// one renamed; answers the player once the connecting dialog has closed. The keyboard
		/// stand-in never finishes an edit, so the name is kept as Update keeps a finished one.
		/// </summary>
		ServerTypes.User Regist(Menu_Register iMenu, string iName)
		{
			Set(iMenu, "mUserName", iName);
			Press(iMenu, "Regist");
			Settle(() => !mConnecting.IsBoot());
			Assert.True(ServerManager.GetInstance().IsRegistered());
			return SocialManager.GetInstance().GetMyself();
		}

		/// <summary>
		/// A run of iScore in the surfing scene requested. The loading screen stops the change, so
		/// it is ended as the scene ends it: SceneFinish, then SceneStart once Scene_Surfing's
		/// SurfingManager has prepared the run up to its main menu (the challenge; the preparation
		/// then stops at the wave's prefab). The run's start stops at the main menu's redraw
		/// (SurfingManager.cs:338), so the run is set playing as the start sets it and scored as its
		/// frames score it (MainResult, G10); SurfingManager.End uploads it. The main and result
		/// menus have their frames stopped, as their redraw wants the prefab's fields.
		/// </summary>
		void Surf(int iScore)
		{
			FrameLoop.RunFrames(60);
			Menu_Main aMain = GameBoot.Prefab<Menu_Main>(false, iMenu => iMenu.enabled = false);
			GameBoot.Prefab<Menu_Result>(false, iMenu =>
			{
				iMenu.Items = new GameObject[0];
				iMenu.enabled = false;
			});
			ST_SceneManager.GetInstance().SceneFinish();
			Settle(() => SurfingManager.GetMainMenu() == aMain);
			ST_SceneManager.GetInstance().SceneStart();
			FrameLoop.RunFrames(60);
			SurfingManager.GetResult().AddScore(iScore);
			SurfingManager.GetResult().UpdateScore();
			SurfingManager.SetPlaying(true);
			SurfingManager.End(false);
			Settle(() => aMain.IsTerminate() && !ServerManager.GetInstance().IsRunning());
		}

		/// <summary>
		/// The event iEventID entered, paid for and played. Its stage is unlocked first, as
		/// Menu_Stage's unlock question answered Yes unlocks the stage it shows (G9). Menu_EventList
		/// stops at its list's items, UI_Event's prefab (Menu_EventList.cs:333), so the event is made
		/// current and Menu_Event booted as its choice does (Menu_EventList.cs:263-264). For an event
		/// that names no board, Menu_Event's Play opens the board select (Menu_Event.cs:102), whose
		/// OK enters the event (Menu_BoardSelect.cs:148-150); Yes to the entry question joins,
		/// creates the challenge, takes the fee and requests the surfing scene.
		/// </summary>
		void PlayEvent(long iEventID, int iScore)
		{
			RALRANOR.EventManager aEvents = RALRANOR.EventManager.GetInstance();
			ServerTypes.Event aEvent = aEvents.GetEvents().Single(iEvent => iEvent.GetID() == iEventID);
			Menu_Stage aStages = GameBoot.Menu<Menu_Stage>(false, iMenu => iMenu.enabled = false);
			Set(aStages, "mSelectedStage", Stages.GetInstance().GetStage(ServerManager.ServerToStageID(aEvent.GetStageID())));
			Set(aStages, "mIsUnlockQuestion", true);
			GameBoot.Answer(aStages, Button.YES);
			aEvents.SetCurrentEvent(aEvent);
			Menu_Event aMenu = GameBoot.Prefab<Menu_Event>(true, iMenu => iMenu.InformationWindow = new GameObject("InformationWindow"));
			Assert.True(ST_UIManager.GetInstance().BootMenu("Menu_Event"));
			Settle(() => !aMenu.IsTerminate() && !ServerManager.GetInstance().IsRunning());
			Press(GameBoot.Menu<Menu_BoardSelect>(), "OK");
			GameBoot.Answer(aMenu, Button.YES);
			RunUntil(() => ST_SceneManager.GetInstance().IsRequestScene(Scene.SURFING));
			Surf(iScore);
		}

		/// <summary>
		/// Runs frames until iDone: at the game's pace (RunUntil) while the game's requests run, at
		/// once between them, where only the menus' transitions (0.3 s each) and waits take time.
		/// </summary>
		static void Settle(Func<bool> iDone)
		{
			for (int i = 0; i < 10000 && !iDone(); i++)
			{
				if (ServerManager.GetInstance().IsRunning() || SocialManager.GetInstance().IsRunning())
				{
					System.Threading.Thread.Sleep(16);
				}
				FrameLoop.RunFrame();
			}
			Assert.True(iDone());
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

		//! @brief GiftManager's update; answers its list.
		static List<ServerTypes.Gift> UpdateGifts()
		{
			Assert.True(GiftManager.GetInstance().RequestUpdate());
			RunUntil(() => !SocialManager.GetInstance().IsRunning());
			return GiftManager.GetInstance().GetGifts();
		}

		public void Dispose()
		{
			FrameLoop.Reset();
			FAS.Host = string.Empty;
			mServer.Dispose();
		}
	}
}
