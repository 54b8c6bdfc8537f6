// Stands in for the game's server: the in-memory data behind GameServer (users and their platforms,
// friendships, invitations, gifts, stage challenges, scores and rankings, events and seasons), kept
// only while the program runs.
// The master data (two seasons, three events and their rank rewards) is seeded at start, dated from
// the start time: season 1 and its event 3 are over, season 2 runs with events 1 and 2 open.
// Gifts: nothing in the client creates gifts, so the store creates them when an event ends (its end
// date passes, or POST /admin/m_events/{id}/finish ends it now): every player with a score in the
// event gets the reward tier (m_achievements) whose start_rank..end_rank holds their rank as a gift,
// and the tier's ranking_point is added to their points in the event's season, which is the season
// ranking that UpdateMyself reads and that JoinEvent checks against an event's user_ranking_point.
using System.Security.Cryptography;

/// <summary>
/// The game server's data and rules; GameServer locks it around each request.
/// </summary>
public class GameStore
{
	/// <summary>
	/// A request the server refuses; answered as success:false with message, status and error_code.
	/// </summary>
	public class Refusal : Exception
	{
		public int Code;
		public string Status;

		public Refusal(int iCode, string iStatus, string iMessage) : base(iMessage)
		{
			Code = iCode;
			Status = iStatus;
		}
	}

	public class User
	{
		public long ID;
		public string Name, Token, State = "active";
		public DateTimeOffset Created, Updated;
		public List<Platform> Platforms = new List<Platform>();
	}

	public class Platform
	{
		public long ID, UserID;
		public string Name, PlatformUserID;
		public DateTimeOffset Created, Updated;
	}

	/// <summary>
	/// A friendship or an invitation: a user naming a platform account.
	/// </summary>
	class Link
	{
		public long UserID;
		public string Platform, PlatformUserID;
		public bool Accepted;
	}

	class Challenge
	{
		public long ID, UserID;
		public int StageID;
		public string State, Token;
		public DateTimeOffset Expired, Created, Updated;
	}

	/// <summary>
	/// A user's best score (or season points) on one ranking.
	/// </summary>
	class Entry
	{
		public long ID, UserID;
		public int Score;
		public DateTimeOffset Created, Updated;
	}

	class Event
	{
		public long ID, SeasonID;
		public string Name, Type;
		public string[] Title, Description;
		public int StageID, Coin, Points, PlayTime, Order;
		public int? BoardID, WearID, AccessoryID;
		public DateTimeOffset Start, End;
		public bool Settled;
		public List<Dictionary<string, object>> Rewards = new List<Dictionary<string, object>>();
		public HashSet<long> Joined = new HashSet<long>();
	}

	class Season
	{
		public long ID;
		public string[] Title;
		public DateTimeOffset Start, End, Created;
	}

	class Gift
	{
		public long ID, UserID;
		public Dictionary<string, object> Reward;
		public string State;
		public DateTimeOffset Created, Updated, Expired;
	}

	static readonly string[] sPlatforms = { "google", "apple", "facebook" };
	static readonly string[] sLanguages = { "en", "ja", "ko" };
	static readonly string[] sBanners = { "banner1_", "banner2_", "achievement_banner_" };

	/// <summary>
	/// A blank image (a transparent 1x1 PNG): the stand-in has no banner art.
	/// </summary>
	public static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");

	public readonly string Version;
	readonly string mImages;
	readonly DateTimeOffset mStarted = DateTimeOffset.Now;
	long mNextID;
	readonly List<User> mUsers = new List<User>();
	readonly List<Link> mFriendships = new List<Link>();
	readonly List<Link> mInvitations = new List<Link>();
	readonly List<Challenge> mChallenges = new List<Challenge>();
	readonly Dictionary<string, List<Entry>> mRankings = new Dictionary<string, List<Entry>>();
	readonly List<Event> mEvents = new List<Event>();
	readonly List<Season> mSeasons = new List<Season>();
	readonly List<Gift> mGifts = new List<Gift>();

	/// <summary>
	/// iImages: the URL that the events' banner image names are answered under.
	/// </summary>
	public GameStore(string iVersion, string iImages)
	{
		Version = iVersion;
		mImages = iImages;
		DateTimeOffset aNow = mStarted;
		mSeasons.Add(new Season { ID = 1, Title = new[] { "Season 1", "シーズン1", "시즌 1" }, Start = aNow.AddDays(-60), End = aNow.AddDays(-30), Created = aNow });
		mSeasons.Add(new Season { ID = 2, Title = new[] { "Season 2", "シーズン2", "시즌 2" }, Start = aNow.AddDays(-30), End = aNow.AddDays(60), Created = aNow });
		AddEvent(new Event { ID = 1, SeasonID = 2, Name = "Event_1", Type = "ranking", Title = new[] { "Big Wave Cup", "ビッグウェーブカップ", "빅 웨이브 컵" },
			StageID = 2, Coin = 100, Points = 0, PlayTime = 90, Order = 2, Start = aNow.AddDays(-1), End = aNow.AddDays(7) });
		AddEvent(new Event { ID = 2, SeasonID = 2, Name = "Event_2", Type = "ranking", Title = new[] { "Masters", "マスターズ", "마스터즈" },
			StageID = 6, Coin = 200, Points = 100, PlayTime = 120, Order = 1, BoardID = 1, WearID = 1, AccessoryID = 1, Start = aNow.AddDays(-1), End = aNow.AddDays(14) });
		AddEvent(new Event { ID = 3, SeasonID = 1, Name = "Event_3", Type = "ranking", Title = new[] { "Opening Cup", "オープニングカップ", "오프닝 컵" },
			StageID = 1, Coin = 50, Points = 0, PlayTime = 60, Order = 3, Start = aNow.AddDays(-50), End = aNow.AddDays(-40) });
	}

	/// <summary>
	/// Adds a seeded event with three reward tiers: rank 1, ranks 2-3 and ranks 4-100.
	/// </summary>
	void AddEvent(Event iEvent)
	{
		iEvent.Description = Array.ConvertAll(iEvent.Title, t => t + ": " + iEvent.PlayTime + "s");
		int[,] aTiers = { { 1, 1, 3000, 10, 300 }, { 2, 3, 1500, 5, 200 }, { 4, 100, 500, 0, 100 } };
		for (int i = 0; i < aTiers.GetLength(0); i++)
		{
			var aReward = new Dictionary<string, object>
			{
				["id"] = iEvent.ID * 10 + i + 1, ["m_event_id"] = iEvent.ID, ["m_board_id"] = 0, ["m_wear_id"] = 0, ["m_accessory_id"] = 0,
				["start_rank"] = aTiers[i, 0], ["end_rank"] = aTiers[i, 1], ["coin"] = aTiers[i, 2],
				["m_medal_id"] = aTiers[i, 3] > 0 ? 1 : 0, ["medal_quantity"] = aTiers[i, 3], ["ranking_point"] = aTiers[i, 4],
				["expire_time"] = 7 * 24 * 3600,
			};
			for (int m = 1; m <= 7; m++)
			{
				aReward["material_coin" + m] = (m == i + 1 || m == i + 2) ? 5 - i : 0;
			}
			string aRanks = aTiers[i, 0] + "-" + aTiers[i, 1];
			string[] aMessages = { iEvent.Title[0] + " reward, rank " + aRanks, iEvent.Title[1] + " 報酬 " + aRanks + "位", iEvent.Title[2] + " 보상 " + aRanks + "위" };
			for (int l = 0; l < sLanguages.Length; l++)
			{
				aReward["message1_" + sLanguages[l]] = aMessages[l];
			}
			iEvent.Rewards.Add(aReward);
		}
		mEvents.Add(iEvent);
	}

	public static Refusal Missing(string iName)
	{
		return new Refusal(400, "bad_request", iName + " is missing");
	}

	public static Refusal Invalid(string iName)
	{
		return new Refusal(400, "bad_request", iName + " is not valid");
	}

	static Refusal NotFound(string iWhat)
	{
		return new Refusal(404, "not_found", iWhat + " not found");
	}

	static string Date(DateTimeOffset iTime)
	{
		return iTime.ToString("yyyy-MM-dd'T'HH:mm:sszzz");
	}

	static string NewToken()
	{
		return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
	}

	static string CheckPlatform(string iPlatform)
	{
		if (iPlatform == null) { throw Missing("platform"); }
		if (Array.IndexOf(sPlatforms, iPlatform) < 0) { throw Invalid("platform"); }
		return iPlatform;
	}

	// ---- users ----

	public User FindUser(long iID)
	{
		return mUsers.Find(u => u.ID == iID);
	}

	public User Authenticate(long iUserID, string iToken)
	{
		User aUser = FindUser(iUserID);
		if (aUser == null) { throw new Refusal(401, "unauthorized", "unknown user"); }
		if (aUser.Token != iToken) { throw new Refusal(401, "unauthorized", "wrong access token"); }
		return aUser;
	}

	/// <summary>
	/// POST /users: without a user ID registers a new named user; with one, signs that user in again.
	/// A platform account given is linked to the user, an empty account ID unlinks that platform.
	/// </summary>
	public User SignIn(long iUserID, string iName, string iPlatform, string iPlatformUserID)
	{
		User aUser;
		if (iUserID != 0)
		{
			aUser = FindUser(iUserID);
			if (aUser == null) { throw new Refusal(401, "unauthorized", "unknown user"); }
			if (iName != null) { Rename(aUser, aUser.ID, iName); }
		}
		else
		{
			if (iName == null) { throw Missing("name"); }
			if (iName.Trim().Length == 0) { throw new Refusal(400, "bad_request", "name is empty"); }
			aUser = new User { ID = ++mNextID, Name = iName, Token = NewToken(), Created = DateTimeOffset.Now, Updated = DateTimeOffset.Now };
			mUsers.Add(aUser);
		}
		if (iPlatformUserID != null)
		{
			LinkPlatform(aUser, CheckPlatform(iPlatform), iPlatformUserID);
		}
		return aUser;
	}

	void LinkPlatform(User iUser, string iPlatform, string iPlatformUserID)
	{
		if (iUser.Platforms.Exists(p => p.Name == iPlatform && p.PlatformUserID == iPlatformUserID)) { return; }
		iUser.Platforms.RemoveAll(p => p.Name == iPlatform);
		if (iPlatformUserID.Length == 0) { return; }
		// An account linked to another user moves to this one.
		foreach (User aOther in mUsers)
		{
			aOther.Platforms.RemoveAll(p => p.Name == iPlatform && p.PlatformUserID == iPlatformUserID);
		}
		DateTimeOffset aNow = DateTimeOffset.Now;
		iUser.Platforms.Add(new Platform { ID = ++mNextID, UserID = iUser.ID, Name = iPlatform, PlatformUserID = iPlatformUserID, Created = aNow, Updated = aNow });
		// Invitations sent to this account count as accepted for their senders.
		foreach (Link aInvitation in mInvitations)
		{
			if (aInvitation.Platform == iPlatform && aInvitation.PlatformUserID == iPlatformUserID && aInvitation.UserID != iUser.ID)
			{
				aInvitation.Accepted = true;
			}
		}
	}

	public void Rename(User iUser, long iID, string iName)
	{
		if (iID != iUser.ID) { throw new Refusal(403, "forbidden", "only the user may rename himself"); }
		if (iName == null) { throw Missing("name"); }
		if (iName.Trim().Length == 0) { throw new Refusal(400, "bad_request", "name is empty"); }
		iUser.Name = iName;
		iUser.Updated = DateTimeOffset.Now;
	}

	public Dictionary<string, object> UserJson(User iUser)
	{
		return new Dictionary<string, object>
		{
			["id"] = iUser.ID, ["name"] = iUser.Name, ["state"] = iUser.State, ["access_token"] = iUser.Token,
			["accepted_invitations"] = mInvitations.Count(l => l.UserID == iUser.ID && l.Accepted),
			["created_at"] = Date(iUser.Created), ["updated_at"] = Date(iUser.Updated),
		};
	}

	public List<object> PlatformsJson(User iUser)
	{
		return iUser.Platforms.Select(p => (object)new Dictionary<string, object>
		{
			["id"] = p.ID, ["user_id"] = p.UserID, ["platform"] = p.Name, ["platform_user_id"] = p.PlatformUserID,
			["created_at"] = Date(p.Created), ["updated_at"] = Date(p.Updated),
		}).ToList();
	}

	// ---- friends and invitations ----

	static List<string> CheckIDs(List<string> iIDs, bool iIsEmptyAllowed)
	{
		if (iIDs == null) { throw Missing("platform_user_ids"); }
		if (iIDs.Count == 0 && !iIsEmptyAllowed) { throw new Refusal(400, "bad_request", "platform_user_ids is empty"); }
		if (iIDs.Exists(string.IsNullOrEmpty)) { throw Invalid("platform_user_ids"); }
		return iIDs;
	}

	/// <summary>
	/// POST /invitations: records invitations to accounts no user has linked yet.
	/// </summary>
	public void Invite(User iUser, string iPlatform, List<string> iIDs)
	{
		CheckPlatform(iPlatform);
		foreach (string aID in CheckIDs(iIDs, false))
		{
			if (mUsers.Exists(u => u.Platforms.Exists(p => p.Name == iPlatform && p.PlatformUserID == aID))) { continue; }
			if (mInvitations.Exists(l => l.UserID == iUser.ID && l.Platform == iPlatform && l.PlatformUserID == aID)) { continue; }
			mInvitations.Add(new Link { UserID = iUser.ID, Platform = iPlatform, PlatformUserID = aID });
		}
	}

	/// <summary>
	/// POST /friendships: the list replaces the user's friends on that platform.
	/// </summary>
	public void Befriend(User iUser, string iPlatform, List<string> iIDs)
	{
		CheckPlatform(iPlatform);
		mFriendships.RemoveAll(l => l.UserID == iUser.ID && l.Platform == iPlatform);
		foreach (string aID in CheckIDs(iIDs, true).Distinct())
		{
			mFriendships.Add(new Link { UserID = iUser.ID, Platform = iPlatform, PlatformUserID = aID });
		}
	}

	/// <summary>
	/// Friends are users whose linked account the user named, or who named one of the user's.
	/// </summary>
	List<(User, string)> Friends(User iUser)
	{
		var aFriends = new List<(User, string)>();
		foreach (User aOther in mUsers)
		{
			if (aOther == iUser) { continue; }
			foreach (Platform aPlatform in aOther.Platforms)
			{
				bool aIsNamed = mFriendships.Exists(l => l.UserID == iUser.ID && l.Platform == aPlatform.Name && l.PlatformUserID == aPlatform.PlatformUserID)
					|| mFriendships.Exists(l => l.UserID == aOther.ID && l.Platform == aPlatform.Name && iUser.Platforms.Exists(p => p.Name == l.Platform && p.PlatformUserID == l.PlatformUserID));
				if (aIsNamed) { aFriends.Add((aOther, aPlatform.Name)); }
			}
		}
		return aFriends;
	}

	public List<object> FriendsJson(User iUser)
	{
		return Friends(iUser).Select(f => (object)new Dictionary<string, object> { ["id"] = f.Item1.ID, ["name"] = f.Item1.Name, ["platform"] = f.Item2 }).ToList();
	}

	// ---- gifts ----

	/// <summary>
	/// GET /gifts: the inbox holds the gifts that can still be received.
	/// </summary>
	public List<object> Gifts(User iUser)
	{
		return mGifts.Where(g => g.UserID == iUser.ID && g.State == "new" && g.Expired > DateTimeOffset.Now).Select(g => (object)GiftJson(g)).ToList();
	}

	public Dictionary<string, object> ReceiveGift(User iUser, long iID)
	{
		Gift aGift = mGifts.Find(g => g.ID == iID && g.UserID == iUser.ID);
		if (aGift == null) { throw NotFound("gift"); }
		if (aGift.State != "new") { throw new Refusal(409, "conflict", "gift already received"); }
		if (aGift.Expired <= DateTimeOffset.Now) { throw new Refusal(409, "conflict", "gift expired"); }
		aGift.State = "received";
		aGift.Updated = DateTimeOffset.Now;
		return GiftJson(aGift);
	}

	Dictionary<string, object> GiftJson(Gift iGift)
	{
		var aJson = new Dictionary<string, object>(iGift.Reward)
		{
			["id"] = iGift.ID, ["user_id"] = iGift.UserID, ["state"] = iGift.State,
			["created_at"] = Date(iGift.Created), ["updated_at"] = Date(iGift.Updated), ["expired_at"] = Date(iGift.Expired),
		};
		return aJson;
	}

	// ---- stage challenges and scores ----

	public Dictionary<string, object> CreateChallenge(User iUser, int iStageID)
	{
		if (iStageID <= 0) { throw Invalid("m_stage_id"); }
		DateTimeOffset aNow = DateTimeOffset.Now;
		var aChallenge = new Challenge { ID = ++mNextID, UserID = iUser.ID, StageID = iStageID, State = "created", Token = NewToken(), Expired = aNow.AddDays(1), Created = aNow, Updated = aNow };
		mChallenges.Add(aChallenge);
		return new Dictionary<string, object>
		{
			["id"] = aChallenge.ID, ["user_id"] = aChallenge.UserID, ["m_stage_id"] = aChallenge.StageID, ["state"] = aChallenge.State,
			["token"] = aChallenge.Token, ["expired_at"] = Date(aChallenge.Expired), ["created_at"] = Date(aNow), ["updated_at"] = Date(aNow),
		};
	}

	/// <summary>
	/// A score is taken once per challenge: the user's own, with its token, for the same stage.
	/// </summary>
	void UseChallenge(User iUser, long iChallengeID, string iToken, int iStageID)
	{
		Challenge aChallenge = mChallenges.Find(c => c.ID == iChallengeID && c.UserID == iUser.ID);
		if (aChallenge == null) { throw NotFound("stage challenge"); }
		if (aChallenge.Token != iToken) { throw new Refusal(403, "forbidden", "wrong stage token"); }
		if (aChallenge.StageID != iStageID) { throw new Refusal(403, "forbidden", "stage challenge is for another stage"); }
		if (aChallenge.State != "created") { throw new Refusal(409, "conflict", "stage challenge already used"); }
		if (aChallenge.Expired <= DateTimeOffset.Now) { throw new Refusal(409, "conflict", "stage challenge expired"); }
		aChallenge.State = "finished";
		aChallenge.Updated = DateTimeOffset.Now;
	}

	/// <summary>
	/// Keeps the user's best score; with iIsAdded the score adds to the entry (season points).
	/// </summary>
	void Record(string iRanking, long iUserID, int iScore, bool iIsAdded)
	{
		if (!mRankings.TryGetValue(iRanking, out List<Entry> aEntries)) { mRankings[iRanking] = aEntries = new List<Entry>(); }
		Entry aEntry = aEntries.Find(e => e.UserID == iUserID);
		DateTimeOffset aNow = DateTimeOffset.Now;
		if (aEntry == null) { aEntries.Add(aEntry = new Entry { ID = ++mNextID, UserID = iUserID, Score = int.MinValue, Created = aNow }); }
		int aScore = iIsAdded ? Math.Max(aEntry.Score, 0) + iScore : iScore;
		if (aScore > aEntry.Score)
		{
			aEntry.Score = aScore;
			aEntry.Updated = aNow;
		}
	}

	public Dictionary<string, object> UpdateStageScore(User iUser, int iStageID, long iChallengeID, string iToken, int iScore)
	{
		if (iScore < 0) { throw Invalid("score"); }
		UseChallenge(iUser, iChallengeID, iToken, iStageID);
		Record("stage:" + iStageID, iUser.ID, iScore, false);
		return Ranking(iUser, "stage", iStageID);
	}

	public Dictionary<string, object> UpdateEventScore(User iUser, long iEventID, long iChallengeID, string iToken, int iScore)
	{
		Event aEvent = OpenEvent(iEventID);
		if (!aEvent.Joined.Contains(iUser.ID)) { throw new Refusal(403, "forbidden", "event not joined"); }
		if (iScore < 0) { throw Invalid("score"); }
		UseChallenge(iUser, iChallengeID, iToken, aEvent.StageID);
		Record("event:" + iEventID, iUser.ID, iScore, false);
		return Ranking(iUser, "event", iEventID);
	}

	// ---- rankings ----

	/// <summary>
	/// The entries of a ranking, best first; an unknown event or season is refused.
	/// </summary>
	List<Entry> Sorted(string iKind, long iID)
	{
		if (iKind == "event" && FindEvent(iID) == null) { throw NotFound("event"); }
		if (iKind == "season" && mSeasons.Find(s => s.ID == iID) == null) { throw NotFound("season"); }
		if (iKind == "stage" && iID <= 0) { throw NotFound("stage"); }
		mRankings.TryGetValue(iKind + ":" + iID, out List<Entry> aEntries);
		return (aEntries ?? new List<Entry>()).OrderByDescending(e => e.Score).ThenBy(e => e.Updated).ToList();
	}

	Dictionary<string, object> RankingJson(Entry iEntry, long iUserID, int iIndex, long iBoardID)
	{
		User aUser = FindUser(iUserID);
		var aJson = new Dictionary<string, object>
		{
			["id"] = iEntry?.ID ?? 0, ["index"] = iIndex, ["user_id"] = iUserID, ["name"] = aUser.Name, ["leader_board_id"] = iBoardID,
			["score"] = iEntry?.Score ?? 0, ["created_at"] = iEntry == null ? null : Date(iEntry.Created), ["updated_at"] = iEntry == null ? null : Date(iEntry.Updated),
		};
		Platform aPlatform = aUser.Platforms.Find(p => p.Name == "facebook") ?? aUser.Platforms.FirstOrDefault();
		if (aPlatform != null)
		{
			aJson["platform"] = aPlatform.Name;
			aJson["platform_user_id"] = aPlatform.PlatformUserID;
		}
		return aJson;
	}

	/// <summary>
	/// The user's own row; index 0 and score 0 while the user has no score there.
	/// </summary>
	public Dictionary<string, object> Ranking(User iUser, string iKind, long iID)
	{
		List<Entry> aEntries = Sorted(iKind, iID);
		int aIndex = aEntries.FindIndex(e => e.UserID == iUser.ID);
		return RankingJson(aIndex < 0 ? null : aEntries[aIndex], iUser.ID, aIndex + 1, iID);
	}

	/// <summary>
	/// Rows from offset (0 first) up to limit; the type "friends" keeps the user and his friends,
	/// numbered among themselves.
	/// </summary>
	public List<object> Rankings(User iUser, string iKind, long iID, int iOffset, int iLimit, string iType)
	{
		if (iOffset < 0) { throw Invalid("offset"); }
		if (iLimit <= 0) { throw Invalid("limit"); }
		List<Entry> aEntries = Sorted(iKind, iID);
		if (iType == "friends")
		{
			var aIDs = new HashSet<long>(Friends(iUser).Select(f => f.Item1.ID)) { iUser.ID };
			aEntries = aEntries.FindAll(e => aIDs.Contains(e.UserID));
		}
		else if (iType != null)
		{
			throw Invalid("type");
		}
		return aEntries.Select((e, i) => (object)RankingJson(e, e.UserID, i + 1, iID)).Skip(iOffset).Take(iLimit).ToList();
	}

	// ---- events and seasons ----

	Event FindEvent(long iID)
	{
		return mEvents.Find(e => e.ID == iID);
	}

	Event OpenEvent(long iID)
	{
		Event aEvent = FindEvent(iID);
		if (aEvent == null) { throw NotFound("event"); }
		DateTimeOffset aNow = DateTimeOffset.Now;
		if (aNow < aEvent.Start || aEvent.End < aNow) { throw new Refusal(409, "conflict", "event not open"); }
		return aEvent;
	}

	int SeasonPoints(long iUserID, long iSeasonID)
	{
		mRankings.TryGetValue("season:" + iSeasonID, out List<Entry> aEntries);
		return aEntries?.Find(e => e.UserID == iUserID)?.Score ?? 0;
	}

	/// <summary>
	/// POST /m_events/{id}/join: an open event, and as many season points as it asks for.
	/// </summary>
	public void JoinEvent(User iUser, long iID)
	{
		Event aEvent = OpenEvent(iID);
		if (SeasonPoints(iUser.ID, aEvent.SeasonID) < aEvent.Points) { throw new Refusal(403, "forbidden", "not enough ranking points"); }
		aEvent.Joined.Add(iUser.ID);
	}

	public List<object> Achievements(long iEventID)
	{
		Event aEvent = FindEvent(iEventID);
		if (aEvent == null) { throw NotFound("event"); }
		return aEvent.Rewards.Cast<object>().ToList();
	}

	Dictionary<string, object> EventJson(Event iEvent, User iUser)
	{
		var aJson = new Dictionary<string, object>
		{
			["id"] = iEvent.ID, ["start_date"] = Date(iEvent.Start), ["end_date"] = Date(iEvent.End), ["name"] = iEvent.Name,
			["required_coin"] = iEvent.Coin, ["m_board_id"] = iEvent.BoardID, ["m_wear_id"] = iEvent.WearID, ["m_accessory_id"] = iEvent.AccessoryID,
			["m_stage_id"] = iEvent.StageID, ["m_season_id"] = iEvent.SeasonID, ["play_time"] = iEvent.PlayTime, ["display_order"] = iEvent.Order,
			["joined_flag"] = iUser != null && iEvent.Joined.Contains(iUser.ID), ["user_ranking_point"] = iEvent.Points, ["event_type"] = iEvent.Type,
		};
		for (int l = 0; l < sLanguages.Length; l++)
		{
			aJson["title_" + sLanguages[l]] = iEvent.Title[l];
			aJson["description_" + sLanguages[l]] = iEvent.Description[l];
			foreach (string aBanner in sBanners)
			{
				aJson[aBanner + sLanguages[l]] = new Dictionary<string, object> { ["url"] = mImages + BannerName(iEvent.ID, aBanner + sLanguages[l]) };
			}
		}
		return aJson;
	}

	static string BannerName(long iEventID, string iBanner)
	{
		return "event" + iEventID + "_" + iBanner + ".png";
	}

	/// <summary>
	/// GET /m_events: every event (the game asks for type "all").
	/// </summary>
	public List<object> Events()
	{
		return mEvents.Select(e => (object)EventJson(e, null)).ToList();
	}

	public Dictionary<string, object> EventOf(long iID, User iUser)
	{
		Event aEvent = FindEvent(iID);
		if (aEvent == null) { throw NotFound("event"); }
		return EventJson(aEvent, iUser);
	}

	static string Status(DateTimeOffset iStart, DateTimeOffset iEnd)
	{
		DateTimeOffset aNow = DateTimeOffset.Now;
		return aNow < iStart ? "coming" : iEnd < aNow ? "closed" : "open";
	}

	Dictionary<string, object> SeasonJson(Season iSeason)
	{
		var aJson = new Dictionary<string, object>
		{
			["id"] = iSeason.ID, ["start_date"] = Date(iSeason.Start), ["end_date"] = Date(iSeason.End),
			["created_at"] = Date(iSeason.Created), ["updated_at"] = Date(iSeason.Created), ["status"] = Status(iSeason.Start, iSeason.End),
			["m_events"] = mEvents.Where(e => e.SeasonID == iSeason.ID).Select(e => EventJson(e, null)).ToList(),
		};
		for (int l = 0; l < sLanguages.Length; l++)
		{
			aJson["title_" + sLanguages[l]] = iSeason.Title[l];
		}
		return aJson;
	}

	/// <summary>
	/// GET /m_seasons: every season, newest first, so the running season leads.
	/// </summary>
	public List<object> Seasons()
	{
		return mSeasons.OrderByDescending(s => s.Start).Select(s => (object)SeasonJson(s)).ToList();
	}

	/// <summary>
	/// Hands out the rewards of every event whose end has passed, once.
	/// </summary>
	public void Settle()
	{
		DateTimeOffset aNow = DateTimeOffset.Now;
		foreach (Event aEvent in mEvents.Where(e => !e.Settled && e.End < aNow))
		{
			aEvent.Settled = true;
			List<Entry> aEntries = Sorted("event", aEvent.ID);
			for (int i = 0; i < aEntries.Count; i++)
			{
				var aReward = aEvent.Rewards.Find(r => (int)r["start_rank"] <= i + 1 && i + 1 <= (int)r["end_rank"]);
				if (aReward == null) { continue; }
				mGifts.Add(new Gift { ID = ++mNextID, UserID = aEntries[i].UserID, Reward = aReward, State = "new", Created = aNow, Updated = aNow, Expired = aNow.AddSeconds((int)aReward["expire_time"]) });
				Record("season:" + aEvent.SeasonID, aEntries[i].UserID, (int)aReward["ranking_point"], true);
			}
		}
	}

	/// <summary>
	/// POST /admin/m_events/{id}/finish: ends an open event now, so its rewards are handed out.
	/// </summary>
	public Dictionary<string, object> FinishEvent(long iID)
	{
		Event aEvent = OpenEvent(iID);
		aEvent.End = DateTimeOffset.Now.AddSeconds(-1);
		Settle();
		return EventJson(aEvent, null);
	}
}
