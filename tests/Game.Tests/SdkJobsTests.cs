/*
 * Runs each SDK job end to end against the local backend server that the shared fixture starts.
 * Each test calls Boot for an empty device and a freshly provisioned SDK, signs users up, calls
 * the SDK's static facades, and asserts on the replies. Wait and WaitPage run engine frames until
 * the call's callback fires, so every call finishes before the next line runs. SignUp leaves its
 * new user logged in, so the most recent SignUp or LogInAs decides who makes each later call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;
using UnityEngine;
using Xunit;

namespace Tests
{
	using static SdkBackendFixture;

	/// <summary>
	/// The SDK's jobs (S1-S12), each from its public calls, on the engine's frames, against the SDK
	/// backend's stand-in.
	/// </summary>
	public class SdkJobsTests : IClassFixture<SdkBackendFixture>
	{
		/// <summary>
		/// xUnit makes one fixture for the whole class and passes it to the constructor, so all
		/// tests share its server and data folder; each test starts over by calling Boot.
		/// </summary>
		readonly SdkBackendFixture mBackend;

		public SdkJobsTests(SdkBackendFixture iBackend)
		{
			mBackend = iBackend;
		}

		//! @brief S1: FAS asks provisioning for the backend's host on its first frame, and retries a failed answer.
		[Fact]
		public void S1_ProvisioningThenInitialised()
		{
			mBackend.Boot();
			// The host saved from provisioning's answer matches the one the SDK now uses.
			Assert.Equal(mBackend.Host, FASUtility.LoadLatestHost());

			// A provisioning end point where nothing answers: the host stays unknown until a retry reaches the backend.
			FrameLoop.Reset();
			// Emptying the host lets the assertion below tell whether any provisioning answer has
			// arrived since.
			FAS.Host = string.Empty;
			// FreePort gives a port where nothing listens, so every provisioning attempt to it
			// fails.
			FAS.ProvisioningEndPoint = "https://127.0.0.1:" + ServerStandIn.FreePort() + "/";
			FAS.Init(null, AppId, AppSecret, FAS.ProvisioningEnvironment.Development);
			// A short retry interval means failed attempts are repeated while the frames below
			// run.
			FAS.Instance.GetProvisioningRetryInterval = 0.1F;
			FrameLoop.RunFrames(30);
			Assert.Equal(string.Empty, FAS.Host);
			// Only the end point changes and Init is not called again, so a host that appears
			// afterwards must have come from a retry.
			FAS.ProvisioningEndPoint = "https://" + mBackend.Host + "/";
			RunUntil(() => FAS.Host == mBackend.Host);
			Assert.True(FAS.Initialized);
		}

		//! @brief S2: sign up, log in, re-login, log out, account, another user, the users signed up on this device.
		[Fact]
		public void S2_UsersAndAccount()
		{
			mBackend.Boot();
			// A name one character over NameMaxLength is refused with TextTooLong, and no user is
			// created.
			Error aTooLong = Wait<User>(iDone => FASUser.SignUp(new string('a', User.NameMaxLength + 1), iDone)).Error;
			Assert.Equal((int)Error.ErrorCode.TextTooLong, aTooLong.Code);

			// A session of two seconds, over before the re-login.
			User aAlice = Wait<User>(iDone => FASUser.SignUp("alice", iDone)).Ok();
			Assert.Null(Wait(iDone => FASUser.LogIn(aAlice.Id, aAlice.Token, 2, iDone)));
			Assert.True(FASUser.IsLoggedIn());
			Assert.Equal("alice", FAS.CurrentUser.Name);
			// The patch is made inside the two-second session, and its reply already carries the
			// new name.
			User aPatched = Wait<User>(iDone => FASUser.PatchAccount("alice2", "surfs at dawn", null, iDone)).Ok();
			Assert.Equal("alice2", aPatched.Name);
			// Frames run until the session runs out; RunUntil fails its assertion if this takes
			// 10000 frames.
			RunUntil(() => !FASUser.IsLoggedIn());
			// RelogIn takes only a callback, so the method group goes straight to Wait; no id or
			// token is passed in.
			Assert.Null(Wait(FASUser.RelogIn));
			Assert.True(FASUser.IsLoggedIn());
			// The description set by the patch is still on the account after the re-login.
			Assert.Equal("surfs at dawn", Wait<User>(FASUser.GetAccount).Ok().Description);

			FASUser.LogOut();
			Assert.False(FASUser.IsLoggedIn());
			// The second user's SignUp logs them in, so GetAccount answers that user.
			User aBob = SignUp("bob");
			Assert.Equal("bob", Wait<User>(FASUser.GetAccount).Ok().Name);
			User aSeen = Wait<User>(iDone => FASUser.GetUser(aAlice.Id, iDone)).Ok();
			Assert.Equal("alice2", aSeen.Name);
			// No request has passed between the two users, so the status is None.
			Assert.Equal(User.FriendStatuses.None, aSeen.FriendStatus);

			// The application starts again: both users are still offered on this device.
			FASUser.LogOut();
			// Reset and Init run without Boot, so the data folder survives, as it would when the
			// app restarts on one device.
			FrameLoop.Reset();
			FAS.Init(null, AppId, AppSecret, FAS.ProvisioningEnvironment.Production);
			List<User> aUsers = FASUser.LoadSignedUpUsers();
			// Both users are listed in the order they signed up.
			Assert.Equal(new[] { aAlice.Id, aBob.Id }, aUsers.ConvertAll(iUser => iUser.Id));
			Assert.Null(Wait(iDone => FASUser.LogIn(aUsers[0].Id, aUsers[0].Token, iDone)));
			Assert.Equal("alice2", FAS.CurrentUser.Name);
		}

		//! @brief S3: friendship requests, accepted or hidden, friend lists, unfriend.
		[Fact]
		public void S3_Friendships()
		{
			mBackend.Boot();
			User aAlice = SignUp("alice");
			User aBob = SignUp("bob");
			// Requests go out from the logged-in user: first the second user asks the first, then
			// the third user does the same.
			Assert.Equal(FriendshipRequest.Statuses.requesting, Wait<FriendshipRequest>(iDone => FASFriendship.SendFriendshipRequest(aAlice.Id, iDone)).Ok().Status);
			SignUp("carol");
			Assert.Equal(FriendshipRequest.Statuses.requesting, Wait<FriendshipRequest>(iDone => FASFriendship.SendFriendshipRequest(aAlice.Id, iDone)).Ok().Status);

			LogInAs(aAlice);
			// The first user, now logged in, sees both pending requests.
			Assert.Equal(2, WaitPage<IList<Friend>>(iDone => FASFriendship.GetFriendshipRequestedUsersList(aAlice.Id, iDone)).Ok().Count);
			// An id that matches no request is answered 404.
			Assert.Equal(404, Wait<FriendshipRequest>(iDone => FASFriendship.AcceptFriendshipRequest(aAlice.Id + "x", iDone)).Error.Code);
			Assert.Equal(FriendshipRequest.Statuses.friend, Wait<FriendshipRequest>(iDone => FASFriendship.AcceptFriendshipRequest(aBob.Id, iDone)).Ok().Status);
			// Once the second user's request is accepted, only the third user's request is still
			// pending.
			IList<Friend> aRequested = WaitPage<IList<Friend>>(iDone => FASFriendship.GetFriendshipRequestedUsersList(aAlice.Id, iDone)).Ok();
			Assert.Equal("carol", Assert.Single(aRequested).Name);
			// The request is hidden by the id of the user who sent it, as the requested list
			// reports it.
			Assert.Equal(FriendshipRequest.Statuses.hidden, Wait<FriendshipRequest>(iDone => FASFriendship.HideFriendshipRequest(aRequested[0].Id, iDone)).Ok().Status);
			Assert.Equal("carol", Assert.Single(WaitPage<IList<Friend>>(FASFriendship.GetHiddenFriendshipRequestedUsersList).Ok()).Name);
			Assert.Equal("bob", Assert.Single(Wait<IList<Friend>>(FASFriendship.GetAccountFriendList).Ok()).Name);
			// The friendship shows from both sides: the second user's friend list names the first.
			Assert.Equal("alice", Assert.Single(WaitPage<IList<Friend>>(iDone => FASFriendship.GetUserFriendList(aBob.Id, iDone)).Ok()).Name);

			Assert.Null(Wait(iDone => FASFriendship.UnFriend(aBob.Id, iDone)));
			// After UnFriend, the first user's friend list is empty.
			Assert.Empty(Wait<IList<Friend>>(FASFriendship.GetAccountFriendList).Ok());
		}

		//! @brief S4: a group of three, its members, text, in-game and image messages, a pair, deletions.
		[Fact]
		public void S4_GroupsAndMessages()
		{
			mBackend.Boot();
			User aBob = SignUp("bob");
			User aCarol = SignUp("carol");
			SignUp("alice");
			// The last user signed up creates the group and passes two other ids, so the group has
			// 2 + 1 = 3 members.
			Group aGroup = Wait<Group>(iDone => FASGroup.CreateGroup(new[] { aBob.Id, aCarol.Id }, iDone)).Ok();
			Assert.Equal(3, Wait<IList<Member>>(iDone => FASGroup.GetGroupMemberList(aGroup.Id, iDone)).Ok().Count);

			// An empty text is refused with InvalidParameters before anything is sent.
			Assert.Equal((int)Error.ErrorCode.InvalidParameters, Wait<GroupMessage>(iDone => FASGroup.SendGroupMessage(aGroup.Id, "", iDone)).Error.Code);
			Assert.Equal("hello", Wait<GroupMessage>(iDone => FASGroup.SendGroupMessage(aGroup.Id, "hello", iDone)).Ok().Text);
			Wait<GroupMessage>(iDone => FASGroup.SendGroupMessageInGames(aGroup.Id, "my turn", iDone)).Ok();
			Texture2D aImage = new Texture2D(2, 2);
			aImage.LoadImage(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
			// The image message's reply carries an ImageUrl instead of text.
			Assert.NotNull(Wait<GroupMessage>(iDone => FASGroup.SendGroupMessage(aGroup.Id, aImage, iDone)).Ok().ImageUrl);
			IList<GroupMessage> aMessages = WaitPage<IList<GroupMessage>>(iDone => FASGroup.GetGroupMessageList(aGroup.Id, 1, iDone)).Ok();
			// Page 1 lists the newest message first: the image (null text), then the in-game
			// message, then the text.
			Assert.Equal(new[] { null, "my turn", "hello" }, new List<GroupMessage>(aMessages).ConvertAll(iMessage => iMessage.Text));
			Assert.Equal(aGroup.Id, Assert.Single(Wait<IList<Group>>(FASGroup.GetGroupMessageGroupList).Ok()).Id);
			Assert.Equal(aGroup.Id, Assert.Single(WaitPage<IList<Group>>(FASGroup.GetGroupMessageGroupListFromCache).Ok()).Id);

			Assert.Null(Wait(iDone => FASGroup.DeleteMember(aGroup.Id, aCarol.Id, iDone)));
			// Removing one member of three leaves MembersCount 2.
			Assert.Equal(2u, Wait<Group>(iDone => FASGroup.GetGroup(aGroup.Id, iDone)).Ok().MembersCount);
			// A pair made with one other user is flagged Pair.
			Assert.True(Wait<Group>(iDone => FASGroup.CreatePair(aBob.Id, iDone)).Ok().Pair);
			Assert.Null(Wait(iDone => FASGroup.DeleteMessages(aGroup.Id, iDone)));
			Assert.Empty(WaitPage<IList<GroupMessage>>(iDone => FASGroup.GetGroupMessageList(aGroup.Id, 1, iDone)).Ok());
			Assert.Null(Wait(iDone => FASGroup.DeleteGroup(aGroup.Id, iDone)));
			// With the group deleted, the group list holds only the pair made above.
			Assert.Single(Wait<IList<Group>>(FASGroup.GetGroupList).Ok());
		}

		//! @brief S5: a group's conference on an editor platform, which has no native voice engine.
		[Fact]
		public void S5_Conference()
		{
			mBackend.Boot();
			User aBob = SignUp("bob");
			User aAlice = SignUp("alice");
			// The pair belongs to the last user signed up and the user named in the call.
			Group aPair = Wait<Group>(iDone => FASGroup.CreatePair(aBob.Id, iDone)).Ok();
			Assert.False(FASConference.IsConnected());
			// No conference has been started yet, so asking for the current one gives 404.
			Assert.Equal(404, Wait<GroupConference>(iDone => FASConference.GetCurrentConference(aPair.Id, iDone)).Error.Code);

			// Starting a call goes as far as the voice engine; the rest is what the engine's start and the host's leave call.
			Assert.Throws<DllNotFoundException>(() => FASConference.StartConference(aPair.Id, iError => {}, iError => {}));
			// StartConference fails at the native library, so the service behind it is called
			// directly for the server-side steps.
			GroupConferenceService aService = FAS.Instance.Client.GroupConferenceService;
			// The conference records the user who created it, the one logged in.
			Assert.Equal(aAlice.Id, Wait<GroupConference>(iDone => aService.CreateConference(aPair.Id, iDone)).Ok().UserId);
			Assert.Equal(aAlice.Id, Wait<GroupConference>(iDone => FASConference.GetCurrentConference(aPair.Id, iDone)).Ok().UserId);
			// The creator is the only participant.
			Assert.Equal(aAlice.Id, Assert.Single(WaitPage<IList<GroupConferenceParticipant>>(iDone => FASConference.GetGroupConferenceParticipants(aPair.Id, iDone)).Ok()).Id);
			Assert.Null(Wait(iDone => aService.DeleteConference(aPair.Id, iDone)));
			// Once deleted, the conference is gone again and the lookup gives 404.
			Assert.Equal(404, Wait<GroupConference>(iDone => FASConference.GetCurrentConference(aPair.Id, iDone)).Error.Code);
		}

		//! @brief S6: forum threads and their comments: edited, liked, subscribed, deleted.
		[Fact]
		public void S6_Forum()
		{
			mBackend.Boot();
			SignUp("alice");
			// A thread's text is its first comment's text, so Comment.TextMaxLength applies; one
			// character more gives TextTooLong.
			Assert.Equal((int)Error.ErrorCode.TextTooLong, Wait<Thread>(iDone => FASForum.CreateThread(new string('a', Comment.TextMaxLength + 1), null, iDone)).Error.Code);
			Thread aThread = Wait<Thread>(iDone => FASForum.CreateThread("best waves?", null, iDone)).Ok();
			Wait<Thread>(iDone => FASForum.CreateThread("board wax", null, iDone)).Ok();

			SignUp("bob");
			IList<Thread> aThreads = Wait<IList<Thread>>(FASForum.GetForumThreads).Ok();
			// Threads are listed newest first.
			Assert.Equal(new[] { "board wax", "best waves?" }, new[] { aThreads[0].Comment.Text, aThreads[1].Comment.Text });
			// The cached list keeps the same order, so the first thread created is at index 1.
			Assert.Equal(aThread.Id, WaitPage<IList<Thread>>(FASForum.GetForumThreadsFromCache).Ok()[1].Id);
			Comment aComment = Wait<Comment>(iDone => FASForum.AddComment(aThread.Id, "the north shore", null, iDone)).Ok();
			Assert.Equal("the north shore, in winter", Wait<Comment>(iDone => FASForum.EditComment(aComment.Id, "the north shore, in winter", null, iDone)).Ok().Text);
			// One like from the current user gives LikeCount 1.
			Assert.Equal(1u, Wait<Comment>(iDone => FASForum.LikeComment(aComment.Id, iDone)).Ok().LikeCount);
			Assert.Null(Wait(iDone => FASForum.UnlikeComment(aComment.Id, iDone)));
			Assert.True(Wait<Thread>(iDone => FASForum.Subscribe(aThread.Id, iDone)).Ok().Subscribed);
			Assert.Null(Wait(iDone => FASForum.Unsubscribe(aThread.Id, iDone)));
			Comment aListed = Assert.Single(Wait<IList<Comment>>(iDone => FASForum.GetThreadComments(aThread.Id, iDone)).Ok());
			// After the unlike, the listed comment no longer shows as liked by the caller.
			Assert.False(aListed.Like);
			Assert.Null(Wait(iDone => FASForum.DeleteComment(aComment.Id, iDone)));
			// Deleting the only comment leaves the thread's comment list empty.
			Assert.Empty(Wait<IList<Comment>>(iDone => FASForum.GetThreadComments(aThread.Id, iDone)).Ok());
		}

		/// <summary>
		/// S7: scores reported with the signature the backend checks (HMAC-SHA256 over the method,
		/// URL and sorted form fields, keyed by the app secret and a one-time token), and rankings, the
		/// daily one from the last daily start.
		/// </summary>
		[Fact]
		public void S7_LeaderboardsWithSignedScores()
		{
			mBackend.Boot();
			User aAlice = SignUp("alice");
			Score aScore = Wait<Score>(iDone => FASLeaderboard.ReportScore("lb_high", 1200, iDone)).Ok();
			// The reply echoes the reported value.
			Assert.Equal(1200, aScore.Value);

			// Signed with another secret, the score is refused.
			FAS.Init(null, AppId, "not-the-secret", FAS.ProvisioningEnvironment.Production);
			// The signature is keyed by a secret the backend does not know, so it answers 401.
			Assert.Equal(401, Wait<Score>(iDone => FASLeaderboard.ReportScore("lb_high", 99999, iDone)).Error.Code);
			// Init with the right secret restores signing for the reports that follow.
			FAS.Init(null, AppId, AppSecret, FAS.ProvisioningEnvironment.Production);

			SignUp("bob");
			Wait<Score>(iDone => FASLeaderboard.ReportScore("lb_high", 3400, iDone)).Ok();
			// The second user reports a lower score after a higher one.
			Wait<Score>(iDone => FASLeaderboard.ReportScore("lb_high", 900, iDone)).Ok();
			Assert.Equal("lb_high", Assert.Single(Wait<IList<Leaderboard>>(FASLeaderboard.GetLeaderboards).Ok()).Id);
			Assert.Equal("alice", Wait<Score>(iDone => FASLeaderboard.GetScore("lb_high", aScore.Id, iDone)).Ok().User.Name);
			IList<Score> aRanking = WaitPage<IList<Score>>(iDone => FASLeaderboard.GetRanking("lb_high", iDone)).Ok();
			// The ranking has one entry per user, highest first: the second user's 3400 ahead of
			// the first user's 1200, with the 900 not shown.
			Assert.Equal(new[] { 3400, 1200 }, new List<Score>(aRanking).ConvertAll(iScore => iScore.Value));
			// Both users' scores were reported moments ago, so both fall in the daily span.
			Assert.Equal(2, WaitPage<IList<Score>>(iDone => FASLeaderboard.GetRanking("lb_high", FASLeaderboard.TotalizeSpan.Daily, iDone)).Ok().Count);
			// The first user's 1200 comes second, behind 3400.
			Assert.Equal(2, Wait<Rank>(iDone => FASLeaderboard.GetUserRanking("lb_high", aAlice.Id, iDone)).Ok().Ranking);

			// A score from more than a day ago lies before the daily start, so the daily ranking leaves it out.
			Wait<Score>(iDone => FAS.Instance.Client.LeaderboardService.ReportScore("lb_high", 5000, DateTime.UtcNow.AddHours(-24).AddMinutes(-1), iDone)).Ok();
			// The 5000 is dated 24 hours and 1 minute back, before the daily start, so 3400 still
			// leads the daily ranking.
			Assert.Equal(3400, WaitPage<IList<Score>>(iDone => FASLeaderboard.GetRanking("lb_high", FASLeaderboard.TotalizeSpan.Daily, iDone)).Ok()[0].Value);
		}

		//! @brief S8: two requests of one segment make a match (another segment's waits, and is cancelled); its game context is played, then the match disposed; the player's latest request is the new one.
		[Fact]
		public void S8_MatchMaking()
		{
			mBackend.Boot();
			User aCarol = SignUp("carol");
			// The arguments 2 and 2 ask for exactly two players; this request is alone in its
			// segment, so it stays Matching.
			MatchMakingRequest aFirst = Wait<MatchMakingRequest>(iDone => FASMatchMaking.CreateMatchMakingRequest(2, 2, null, null, "reef", iDone)).Ok();
			Assert.Equal(MatchMakingRequest.Statuses.Matching, aFirst.Status);
			User aAlice = SignUp("alice");
			string aTooLong = new string('s', MatchMakingRequest.SegmentMaxLength + 1);
			Assert.Equal((int)Error.ErrorCode.TextTooLong, Wait<MatchMakingRequest>(iDone => FASMatchMaking.CreateMatchMakingRequest(2, 2, null, null, aTooLong, iDone)).Error.Code);
			// The first request in the other segment; it waits for a partner.
			Wait<MatchMakingRequest>(iDone => FASMatchMaking.CreateMatchMakingRequest(2, 2, null, null, "beach", iDone)).Ok();

			SignUp("bob");
			MatchMakingRequest aMatched = Wait<MatchMakingRequest>(iDone => FASMatchMaking.CreateMatchMakingRequest(2, 2, null, null, "beach", iDone)).Ok();
			// A second request in the same segment completes the pair, so it comes back Matched.
			Assert.Equal(MatchMakingRequest.Statuses.Matched, aMatched.Status);
			Match aMatch = Wait<Match>(iDone => FASMatchMaking.GetMatch(aMatched.Match.Id, iDone)).Ok();
			Assert.Equal(Match.Statuses.Complete, aMatch.Status);
			Assert.Equal(2, aMatch.Players.Count);
			// After the first update of the context, UpdatedCount is 1.
			Assert.Equal(1u, Wait<GameContext>(iDone => FASMatchMaking.UpdateGameContext(aMatch.Id, "{\"wave\":3}", iDone)).Ok().UpdatedCount);
			LogInAs(aCarol);
			// A request can be cancelled only by its owner, so the test logs in as that user
			// first.
			Assert.Null(Wait(iDone => FASMatchMaking.CancelMatchMakingRequest(aFirst.Id, iDone)));

			LogInAs(aAlice);
			// The latest request of the user who waited now points at the match.
			Assert.Equal(aMatch.Id, Wait<MatchMakingRequest>(FASMatchMaking.GetMatchMakingRequest).Ok().Match.Id);
			GameContext aContext = Wait<GameContext>(iDone => FASMatchMaking.GetGameContext(aMatch.Id, iDone)).Ok();
			Assert.Equal("bob", aContext.UpdatedBy.Name);
			// A JSON integer in the context comes back as a long.
			Assert.Equal(3L, ((IDictionary<string, object>)aContext.Value)["wave"]);
			Assert.Equal(Match.Statuses.Disposed, Wait<Match>(iDone => FASMatchMaking.DisposeMatch(aMatch.Id, iDone)).Ok().Status);
			MatchMakingRequest aNext = Wait<MatchMakingRequest>(iDone => FASMatchMaking.CreateMatchMakingRequest(2, 2, null, null, "beach", iDone)).Ok();
			// A request made after disposing becomes the user's latest one.
			Assert.Equal(aNext.Id, Wait<MatchMakingRequest>(FASMatchMaking.GetMatchMakingRequest).Ok().Id);
		}

		//! @brief S9: push registration, which is for devices, and the events raised from push payloads.
		[Fact]
		public void S9_NotificationsAndEvents()
		{
			mBackend.Boot();
			SignUp("alice");
			// Push registration is not available on this platform, so it fails with Unknown and
			// nothing is registered.
			Assert.Equal((int)Error.ErrorCode.Unknown, Wait(FASNotification.RegisterRemoteNotification).Code);
			Assert.False(FAS.Instance.Client.NotificationService.HasRegistered());

			List<string> aTexts = new List<string>();
			Match aCompleted = null;
			Action<GroupMessage> aOnText = iMessage => aTexts.Add(iMessage.Text);
			Action<Match> aOnCompleted = iMatch => aCompleted = iMatch;
			FASEvent.OnGroupMessageTextCreated += aOnText;
			FASEvent.OnMatchMakingMatchCompleted += aOnCompleted;
			string aText = "{\"meta\":{\"version\":0.2,\"resource\":\"group/message/text\",\"action\":\"created\",\"id\":\"gm_1\"},"
				+ "\"object\":{\"id\":\"gm_1\",\"group_id\":\"g_1\",\"text\":\"surf's up\",\"user\":{\"id\":\"u_2\",\"name\":\"bob\"}}}";
			// A version 0.2 text payload raises OnGroupMessageTextCreated with its text.
			FASEvent.OnMessage(aText);
			// The same payload marked version 0.1 raises nothing; the single-entry assertion below
			// depends on that.
			FASEvent.OnMessage(aText.Replace("0.2", "0.1").Replace("surf's up", "an older payload"));
			// A match update whose status is complete raises OnMatchMakingMatchCompleted.
			FASEvent.OnMessage("{\"meta\":{\"version\":0.2,\"resource\":\"match_making/match\",\"action\":\"updated\",\"id\":\"m_1\"},"
				+ "\"object\":{\"id\":\"m_1\",\"status\":\"complete\",\"players\":[{\"status\":\"matched\",\"user\":{\"id\":\"u_2\",\"name\":\"bob\"}}]}}");
			// The events are static, so the handlers are removed before the assertions, and a
			// failing assertion cannot leave them attached.
			FASEvent.OnGroupMessageTextCreated -= aOnText;
			FASEvent.OnMatchMakingMatchCompleted -= aOnCompleted;
			Assert.Equal(new[] { "surf's up" }, aTexts);
			Assert.Equal("bob", Assert.Single(aCompleted.Players).User.Name);
		}

		//! @brief S10: the developer's custom messages, and a direct message fetched when its push arrives.
		[Fact]
		public void S10_CustomAndDirectMessages()
		{
			mBackend.Boot();
			User aAlice = SignUp("alice");
			WWWForm aToAll = new WWWForm();
			aToAll.AddField("action", "open_shop");
			aToAll.AddField("params", "{\"sale\":20}");
			// Without user_id the custom message goes to every user; the next one names the first
			// user.
			mBackend.Developer("/developer/custom_messages", aToAll);
			WWWForm aToAlice = new WWWForm();
			aToAlice.AddField("action", "gift");
			aToAlice.AddField("user_id", aAlice.Id);
			mBackend.Developer("/developer/custom_messages", aToAlice);
			IList<CustomMessage> aCustom = WaitPage<IList<CustomMessage>>(FASCustomMessage.GetCustomMessageList).Ok();
			// Custom messages are listed newest first.
			Assert.Equal(new[] { "gift", "open_shop" }, new List<CustomMessage>(aCustom).ConvertAll(iMessage => iMessage.Action));
			// Params is parsed from JSON, so 20 comes back as a long.
			Assert.Equal(20L, aCustom[1].Params["sale"]);

			WWWForm aDirect = new WWWForm();
			aDirect.AddField("user_id", aAlice.Id);
			aDirect.AddField("subject", "welcome");
			aDirect.AddField("text", "first wave is on us");
			// The developer's reply gives the id of the direct message.
			string aId = (string)mBackend.Developer("/developer/direct_messages", aDirect)["id"];
			DirectMessage aReceived = null;
			Action<DirectMessage> aOnDirect = iMessage => aReceived = iMessage;
			FASEvent.OnDirectMessageCreated += aOnDirect;
			// The push carries only the id; OnDirectMessageCreated fires once the SDK has fetched
			// the whole message, which is why frames run until it arrives.
			FASEvent.OnMessage("{\"meta\":{\"version\":0.2,\"resource\":\"developer/direct_message\",\"action\":\"created\",\"id\":\"" + aId + "\"},"
				+ "\"object\":{\"id\":\"" + aId + "\"}}");
			RunUntil(() => aReceived != null);
			FASEvent.OnDirectMessageCreated -= aOnDirect;
			Assert.Equal("first wave is on us", aReceived.Text);
			// An id that matches no message is answered 404.
			Assert.Equal(404, Wait<DirectMessage>(iDone => FAS.Instance.Client.DirectMessageService.GetDirectMessage(aId + "0", iDone)).Error.Code);
		}

		/// <summary>
		/// S11: key-value data stored on this device and on the backend, read back, removed, and
		/// restored by synchronising on a new device of the same user.
		/// </summary>
		[Fact]
		public void S11_KeyValueStorage()
		{
#pragma warning disable 618 // FAS.KeyValueStore* point to a FASStorage that the SDK does not have.
			mBackend.Boot();
			User aAlice = SignUp("alice");
			// A key one character over KeyMaxLength is refused with InvalidParameters.
			Assert.Equal((int)Error.ErrorCode.InvalidParameters, Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreSetObjectForKey("red", new string('k', KeyValue.KeyMaxLength + 1), iDone)).Error.Code);
			// Set twice, the key keeps one row, the last value.
			Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreSetObjectForKey("blue", "board.color", iDone)).Ok();
			// The reply to the second set holds a single entry, for the key just set.
			Assert.Equal("board.color", Assert.Single(Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreSetObjectForKey("red", "board.color", iDone)).Ok()).Key);
			Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreSetObjectForKey(new Dictionary<string, object> { { "wins", 3 } }, "stats", iDone)).Ok();
			// A value ValueMaxBytes characters long is already refused, while 300 characters are
			// accepted below.
			Assert.Equal((int)Error.ErrorCode.InvalidParameters, Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreSetObjectForKey(new string('n', KeyValue.ValueMaxBytes), "note", iDone)).Error.Code);
			Assert.NotNull(Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreSetObjectForKey(new string('n', 300), "note", iDone)).Ok());
			Assert.Equal("red", Wait<object>(iDone => FAS.KeyValueStoreGetObjectForKey("board.color", iDone)).Ok());
			Assert.Equal(new List<string> { "board.color", "note", "stats" }, Wait<List<string>>(FAS.KeyValueStoreGetAllKeys).Ok());
			// Only keys starting with the prefix are returned, so just board.color matches.
			Assert.Equal("red", Assert.Single(Wait<List<KeyValue>>(iDone => FAS.KeyValueStoreGetAllKeyValueData("board.", iDone)).Ok()).Value);
			Assert.Null(Wait(iDone => FAS.KeyValueStoreRemoveObjectForKey("note", iDone)));
			// After removal, reading the key gives an error instead of a value.
			Assert.NotNull(Wait<object>(iDone => FAS.KeyValueStoreGetObjectForKey("note", iDone)).Error);

			// A new device, where nothing was set yet: synchronising brings down what the first one set.
			mBackend.Boot();
			// Boot has cleared the device, so the login uses the token kept from sign-up.
			Assert.Null(Wait(iDone => FASUser.LogIn(aAlice.Id, aAlice.Token, iDone)));
			Assert.Null(Wait(FAS.KeyValueStoreSynchronize));
			// The dictionary comes back from the backend with its number as a long.
			Assert.Equal(3L, ((IDictionary)Wait<object>(iDone => FAS.KeyValueStoreGetObjectForKey("stats", iDone)).Ok())["wins"]);
			Assert.Equal("red", Wait<object>(iDone => FAS.KeyValueStoreGetObjectForKey("board.color", iDone)).Ok());
#pragma warning restore 618
		}

		//! @brief S12: the forum threads and comments deleted on the backend (since this test began), by type and time.
		[Fact]
		public void S12_DeletedResources()
		{
			mBackend.Boot();
			SignUp("alice");
			// Taken before anything is created, so every deletion below comes after it.
			DateTime aStart = DateTime.UtcNow;
			Thread aKept = Wait<Thread>(iDone => FASForum.CreateThread("best waves?", null, iDone)).Ok();
			Thread aGone = Wait<Thread>(iDone => FASForum.CreateThread("board wax", null, iDone)).Ok();
			Comment aComment = Wait<Comment>(iDone => FASForum.AddComment(aKept.Id, "the north shore", null, iDone)).Ok();
			Assert.Null(Wait(iDone => FASForum.DeleteComment(aComment.Id, iDone)));
			// Taken between the two deletions: only the thread's deletion is later than this.
			DateTime aSince = DateTime.UtcNow;
			Assert.Null(Wait(iDone => FASForum.DeleteThread(aGone.Id, iDone)));

			// A request for page 0 with no type and DateTime.MinValue is answered 400.
			Assert.Equal(400, WaitPage<IList<DeletedResource>>(iDone => FASUtility.GetDeletedResources(0, null, DateTime.MinValue, iDone)).Error.Code);
			string aType = DeletedResource.ResourceForumComment;
			// Filtering by the comment type from aStart finds only the deleted comment.
			Assert.Equal(aComment.Id, Assert.Single(WaitPage<IList<DeletedResource>>(iDone => FASUtility.GetDeletedResources(1, aType, aStart, iDone)).Ok()).Id);
			// With no type filter, the deleted comment and the deleted thread both count.
			Assert.Equal(2, WaitPage<IList<DeletedResource>>(iDone => FASUtility.GetDeletedResources(1, null, aStart, iDone)).Ok().Count);
			// From aSince only the thread's deletion is left.
			Assert.Equal(aGone.Id, Assert.Single(WaitPage<IList<DeletedResource>>(iDone => FASUtility.GetDeletedResources(1, null, aSince, iDone)).Ok()).Id);
		}
	}
}
