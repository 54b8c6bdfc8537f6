// Stand-in for the SDK's backend: what it keeps, in memory, from the requests it was sent.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

/// <summary>
/// The backend's records. One lock (the store itself) guards them all.
/// </summary>
public class SdkStore
{
	public class User { public string Id, AppId, Name, Description, Token, UserCode, ImageUrl; public DateTime CreatedAt, UpdatedAt; }
	public class Session { public string Token, UserId; public DateTime ExpiresAt; }
	public class SnsAccount { public string Id, UserId, Provider, Uid; public DateTime CreatedAt; }
	public class Member { public string UserId; public bool Subscribed = true; public DateTime CreatedAt; }
	public class Message { public string Id, GroupId, UserId, Text, ImageUrl; public DateTime CreatedAt; }
	public class Conference { public string UserId; public DateTime CreatedAt; }
	public class Group
	{
		public string Id, Name;
		public bool Pair;
		public DateTime CreatedAt, UpdatedAt;
		public List<Member> Members = new();
		public List<Message> Messages = new();
		public Conference Conference;
	}
	public class Thread
	{
		public string Id, UserId, CommentId;
		public DateTime CreatedAt, UpdatedAt;
		public HashSet<string> Subscribers = new();
		public List<string> Replies = new();
	}
	public class Comment
	{
		public string Id, ThreadId, UserId, Text, ImageUrl;
		public DateTime CreatedAt, UpdatedAt;
		public HashSet<string> Likers = new();
	}
	public class Leaderboard { public string Id; public DateTime CreatedAt, UpdatedAt; public List<Score> Scores = new(); }
	public class Score { public string Id, LeaderboardId, UserId; public long Value; public DateTime CreatedAt; }
	public class Invitation { public string Id, UserId, Message, Status; }
	public class MatchRequest
	{
		public string Id, UserId, Status, Segment, MatchId;
		public int Min, Max;
		public DateTime CreatedAt, UpdatedAt;
		public List<Invitation> Invitations = new();
	}
	public class Match
	{
		public string Id, Status, Segment, GroupId, UpdatedBy, NextPlayer;
		public List<string> Players = new();
		public DateTime CreatedAt, UpdatedAt, ContextAt;
		public JsonNode Value;
		public long Count;
	}
	public class Entry { public JsonNode Value; public DateTime CreatedAt, UpdatedAt; }
	//! @brief A custom message (Action, Params) or a direct message (Subject, Text) from the developer.
	public class Notice { public string Id, AppId, UserId, Action, Subject, Text; public JsonObject Params; public DateTime CreatedAt; }
	public class Deleted { public string Type, Id; public DateTime DeletedAt; }

	public Dictionary<string, string> AppSecrets = new();
	public Dictionary<string, User> Users = new();
	public Dictionary<string, Session> Sessions = new();
	public Dictionary<string, Session> OneTimeTokens = new();
	public Dictionary<string, SnsAccount> SnsAccounts = new();
	//! @brief "from|to" -> requesting, hidden or friend (a friendship is kept both ways).
	public Dictionary<string, string> Links = new();
	public Dictionary<string, Group> Groups = new();
	public Dictionary<string, Thread> Threads = new();
	public Dictionary<string, Comment> Comments = new();
	public Dictionary<string, Leaderboard> Leaderboards = new();
	public Dictionary<string, MatchRequest> Requests = new();
	public Dictionary<string, Match> Matches = new();
	public Dictionary<string, Dictionary<string, Entry>> Data = new();
	public Dictionary<string, HashSet<string>> PushTokens = new();
	public List<Notice> CustomMessages = new();
	public Dictionary<string, Notice> DirectMessages = new();
	public List<Deleted> DeletedResources = new();
	public Dictionary<string, byte[]> Images = new();

	private int mNextId;

	public string NewId(string iPrefix)
	{
		return iPrefix + "_" + ++mNextId;
	}

	public static string NewToken()
	{
		return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
	}

	public string Link(string iFrom, string iTo)
	{
		return Links.GetValueOrDefault(iFrom + "|" + iTo);
	}

	public void SetLink(string iFrom, string iTo, string iState)
	{
		if (iState == null) {
			Links.Remove(iFrom + "|" + iTo);
		} else {
			Links[iFrom + "|" + iTo] = iState;
		}
	}

	public bool Friends(string iA, string iB)
	{
		return Link(iA, iB) == "friend";
	}
}
