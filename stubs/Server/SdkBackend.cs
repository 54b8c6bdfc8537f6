// Stand-in for the SDK's backend (001_CyvanixAppSteroid): the REST end points its services call,
// answered in the shapes its Models parse, from what earlier requests stored. Plain and in memory.
//
// Wire format, as the SDK's call sites build it:
// - Paths under https://<host>; GET with a query string, or POST with a form body (URL-encoded, or
//   multipart when a file is attached; a body without a content type is read as URL-encoded).
//   PUT, PATCH and DELETE travel as POST with the form field _method=put|patch|delete.
// - POST /data alone carries a JSON object body (Content-Type: application/json).
// - X-Cyvanix-Session-Token names the session (from /account/authenticate); X-Cyvanix-Application-Id
//   names the app (needed by /users). Accept and X-Cyvanix-SDK-Version are not checked.
// - Signed calls (scores, SNS accounts) carry X-Cyvanix-Signature: security_token="<t>",signature="<s>",
//   with t a one-time token from /security/tokens and s = Base64(HMAC-SHA256(key, base)),
//   key = esc(app secret) + "&" + esc(t), base = esc("POST") + "&" + esc("https://" + host + path)
//   + "&" + esc(the form's "name=value" pairs, sorted, joined by "&"); esc = Uri.EscapeDataString.
//   The app secrets come from SDK_APP_SECRETS="appId:secret,...".
// - Answers are JSON with status 200; a refusal has its HTTP status and {"error":"<status> <reason>: <why>"}.
// - Not called by the SDK: /developer/custom_messages and /developer/direct_messages (the developer's
//   side, with X-Cyvanix-Application-Id and X-Cyvanix-Application-Secret).
// - GET /images/<name> serves the uploaded images at the URLs the answers give (profile, message and
//   comment images), which the SDK's ResourceManager downloads.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;
using static SdkStore;

/// <summary>
/// Maps the SDK backend's end points.
/// </summary>
public static class SdkBackend
{
	private const int sPerPage = 20;
	private const string sAppIdHeader = "X-Cyvanix-Application-Id";
	private static readonly SdkStore sStore = new();
	private static readonly JsonSerializerOptions sJsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	private static readonly Dictionary<string, Dictionary<string, Route>> sRoutes = new();
	private static string sHost;

	private delegate JsonNode Handler(Call iCall);

	private record Route(bool Auth, Handler Run);

	//! @brief A refusal: its HTTP status and why.
	private class Fail : Exception
	{
		public readonly int Status;

		public Fail(int iStatus, string iMessage) : base(iMessage)
		{
			Status = iStatus;
		}
	}

	//! @brief One request: its form or JSON body, and the user its session token names.
	private class Call
	{
		public HttpContext Http;
		public IFormCollection Form = FormCollection.Empty;
		public JsonNode Body;
		public User User;

		public string Arg(string iName) => (string)Http.Request.RouteValues[iName];

		public string Header(string iName) => Blank(Http.Request.Headers[iName]);

		public string Opt(string iName) => Blank(Form[iName].FirstOrDefault() ?? Http.Request.Query[iName].FirstOrDefault());

		public string Need(string iName) => Opt(iName) ?? throw new Fail(400, "missing parameter " + iName);

		private static string Blank(string iText) => string.IsNullOrEmpty(iText) ? null : iText;
	}

	public static void Map(RouteGroupBuilder iGroup, string iHost)
	{
		sHost = iHost;
		foreach (string aPair in (Environment.GetEnvironmentVariable("SDK_APP_SECRETS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
			int aColon = aPair.IndexOf(':');
			if (aColon > 0) {
				sStore.AppSecrets[aPair[..aColon]] = aPair[(aColon + 1)..];
			}
		}
		MapAccount();
		MapFriendships();
		MapGroups();
		MapForum();
		MapLeaderboards();
		MapMatchMaking();
		MapOthers();
		foreach (var (aPattern, aVerbs) in sRoutes) {
			if (aVerbs.ContainsKey("GET")) {
				iGroup.MapGet(aPattern, (HttpContext iHttp) => Serve(iHttp, aVerbs));
			}
			if (aVerbs.Keys.Any(iVerb => iVerb != "GET")) {
				iGroup.MapMethods(aPattern, new[] { "POST", "PUT", "PATCH", "DELETE" }, (HttpContext iHttp) => Serve(iHttp, aVerbs));
			}
		}
		iGroup.MapGet("/images/{name}", (string name) => {
			lock (sStore) {
				return sStore.Images.TryGetValue(name, out byte[] aBytes) ? Results.Bytes(aBytes, "image/png") : Results.NotFound();
			}
		});
		iGroup.MapFallback((HttpContext iHttp) => Answer(iHttp, 404, Refusal(new Fail(404, "no end point " + iHttp.Request.Path))));
	}

	//================================================================================
	// Serving
	//================================================================================

	private static void On(string iVerb, string iPattern, Handler iRun, bool iAuth = true)
	{
		if (!sRoutes.TryGetValue(iPattern, out var aVerbs)) {
			sRoutes[iPattern] = aVerbs = new();
		}
		aVerbs[iVerb] = new Route(iAuth, iRun);
	}

	private static async Task Serve(HttpContext iHttp, Dictionary<string, Route> iVerbs)
	{
		var aCall = new Call { Http = iHttp };
		try {
			await Read(aCall);
			string aVerb = HttpMethods.IsGet(iHttp.Request.Method) ? "GET" : (aCall.Form["_method"].FirstOrDefault() ?? iHttp.Request.Method).ToUpperInvariant();
			if (!iVerbs.TryGetValue(aVerb, out Route aRoute)) {
				throw new Fail(405, aVerb + " is not answered at " + iHttp.Request.Path);
			}
			JsonNode aAnswer;
			lock (sStore) {
				if (aRoute.Auth) {
					aCall.User = Authenticate(aCall);
				}
				aAnswer = aRoute.Run(aCall);
			}
			await Answer(iHttp, 200, aAnswer);
		} catch (Fail aFail) {
			await Answer(iHttp, aFail.Status, Refusal(aFail));
		}
	}

	private static async Task Read(Call iCall)
	{
		HttpRequest aRequest = iCall.Http.Request;
		if (HttpMethods.IsGet(aRequest.Method)) {
			return;
		}
		try {
			if (aRequest.HasFormContentType) {
				iCall.Form = await aRequest.ReadFormAsync();
				return;
			}
			string aText = await new StreamReader(aRequest.Body, Encoding.UTF8).ReadToEndAsync();
			if (aRequest.ContentType?.StartsWith("application/json", StringComparison.OrdinalIgnoreCase) == true) {
				iCall.Body = JsonNode.Parse(aText);
			} else {
				iCall.Form = new FormCollection(QueryHelpers.ParseQuery(aText));
			}
		} catch (Exception aException) when (aException is JsonException || aException is InvalidDataException) {
			throw new Fail(400, "unreadable body: " + aException.Message);
		}
	}

	private static JsonNode Refusal(Fail iFail)
	{
		return new JsonObject { ["error"] = iFail.Status + " " + ReasonPhrases.GetReasonPhrase(iFail.Status) + ": " + iFail.Message };
	}

	//! @brief Answers, and logs the request and its status to stdout.
	private static Task Answer(HttpContext iHttp, int iStatus, JsonNode iBody)
	{
		Console.WriteLine("sdk: " + iHttp.Request.Method + " " + iHttp.Request.Path + " -> " + iStatus);
		iHttp.Response.StatusCode = iStatus;
		iHttp.Response.ContentType = "application/json; charset=utf-8";
		return iHttp.Response.WriteAsync(iBody?.ToJsonString(sJsonOptions) ?? "null");
	}

	private static User Authenticate(Call iCall)
	{
		string aToken = iCall.Header("X-Cyvanix-Session-Token") ?? throw new Fail(401, "missing session token");
		if (!sStore.Sessions.TryGetValue(aToken, out Session aSession)) {
			throw new Fail(401, "unknown session token");
		}
		if (aSession.ExpiresAt <= DateTime.UtcNow) {
			throw new Fail(401, "session token expired");
		}
		return sStore.Users[aSession.UserId];
	}

	//! @brief Checks X-Cyvanix-Signature against the form, with the app's secret and a one-time token of this user.
	private static void CheckSignature(Call iCall)
	{
		var aHeader = System.Text.RegularExpressions.Regex.Match(iCall.Header("X-Cyvanix-Signature") ?? "", "security_token=\"([^\"]*)\"\\s*,\\s*signature=\"([^\"]*)\"");
		if (!aHeader.Success) {
			throw new Fail(401, "missing signature");
		}
		string aToken = aHeader.Groups[1].Value;
		if (!sStore.OneTimeTokens.Remove(aToken, out Session aOneTime) || aOneTime.UserId != iCall.User.Id || aOneTime.ExpiresAt <= DateTime.UtcNow) {
			throw new Fail(401, "unknown security token");
		}
		string aApp = iCall.Header(sAppIdHeader) ?? iCall.User.AppId;
		if (!sStore.AppSecrets.TryGetValue(aApp, out string aSecret)) {
			throw new Fail(401, "no secret known for application " + aApp);
		}
		var aParameters = iCall.Form.Where(iPair => iPair.Key != "_method").SelectMany(iPair => iPair.Value.Select(iValue => iPair.Key + "=" + iValue)).ToList();
		aParameters.Sort(StringComparer.Ordinal);
		string aBase = Uri.EscapeDataString("POST") + "&" + Uri.EscapeDataString("https://" + sHost + iCall.Http.Request.Path) + "&" + Uri.EscapeDataString(string.Join("&", aParameters));
		byte[] aExpected = HMACSHA256.HashData(Encoding.UTF8.GetBytes(Uri.EscapeDataString(aSecret) + "&" + Uri.EscapeDataString(aToken)), Encoding.UTF8.GetBytes(aBase));
		if (Convert.ToBase64String(aExpected) != aHeader.Groups[2].Value) {
			throw new Fail(401, "bad signature");
		}
	}

	//================================================================================
	// Helpers
	//================================================================================

	private static string Time(DateTime iTime) => iTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

	private static DateTime? When(Call iCall, string iName)
	{
		string aText = iCall.Opt(iName);
		if (aText == null) {
			return null;
		}
		// The SDK puts some times in the query unescaped: a '+' of the offset arrives as a space.
		if (!DateTime.TryParse(aText.Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime aTime)) {
			throw new Fail(400, "bad time in " + iName);
		}
		return aTime;
	}

	private static int Number(Call iCall, string iName, int iDefault)
	{
		string aText = iCall.Opt(iName);
		if (aText == null) {
			return iDefault;
		}
		return int.TryParse(aText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int aNumber) ? aNumber : throw new Fail(400, "bad number in " + iName);
	}

	private static T Find<T>(Dictionary<string, T> iIn, string iId, string iWhat)
	{
		return iIn.TryGetValue(iId ?? "", out T aFound) ? aFound : throw new Fail(404, iWhat + " " + iId + " not found");
	}

	private static JsonArray Each<T>(IEnumerable<T> iItems, Func<T, JsonNode> iRender)
	{
		return new JsonArray(iItems.Select(iRender).ToArray());
	}

	//! @brief One page of a list, as {"meta": {...}, "<key>": [...]}.
	private static JsonObject Paged<T>(Call iCall, string iKey, IEnumerable<T> iItems, Func<T, JsonNode> iRender)
	{
		int aPage = Number(iCall, "page", 1);
		if (aPage < 1) {
			throw new Fail(400, "bad number in page");
		}
		List<T> aAll = iItems.ToList();
		int aPages = Math.Max(1, (aAll.Count + sPerPage - 1) / sPerPage);
		return new JsonObject {
			["meta"] = new JsonObject { ["total_count"] = aAll.Count, ["total_pages"] = aPages, ["current_page"] = aPage, ["per_page"] = sPerPage, ["next_page"] = aPage < aPages ? aPage + 1 : null },
			[iKey] = Each(aAll.Skip((aPage - 1) * sPerPage).Take(sPerPage), iRender)
		};
	}

	private static JsonObject Done() => new JsonObject();

	//! @brief Keeps an uploaded file and answers its URL, or null when the form has none.
	private static string Image(Call iCall, string iField)
	{
		IFormFile aFile = iCall.Form.Files[iField];
		if (aFile == null) {
			return null;
		}
		using var aStream = new MemoryStream();
		aFile.CopyTo(aStream);
		string aName = sStore.NewId("img") + ".png";
		sStore.Images[aName] = aStream.ToArray();
		return "https://" + sHost + "/images/" + aName;
	}

	//================================================================================
	// Shapes (as the SDK's Models parse them)
	//================================================================================

	private static JsonObject UserJson(User iUser, User iViewer)
	{
		var aJson = new JsonObject {
			["id"] = iUser.Id, ["name"] = iUser.Name, ["description"] = iUser.Description, ["user_code"] = iUser.UserCode,
			["profile_image_url"] = iUser.ImageUrl, ["created_at"] = Time(iUser.CreatedAt), ["updated_at"] = Time(iUser.UpdatedAt)
		};
		if (iViewer != null && iViewer != iUser) {
			aJson["friend_status"] = sStore.Friends(iViewer.Id, iUser.Id) ? "friend" : sStore.Link(iViewer.Id, iUser.Id) != null ? "requesting" : sStore.Link(iUser.Id, iViewer.Id) != null ? "requested" : "none";
		}
		return aJson;
	}

	private static JsonObject FriendJson(User iUser)
	{
		return new JsonObject { ["id"] = iUser.Id, ["name"] = iUser.Name, ["user_code"] = iUser.UserCode, ["created_at"] = Time(iUser.CreatedAt), ["updated_at"] = Time(iUser.UpdatedAt) };
	}

	private static JsonObject TokenJson(Session iSession) => new JsonObject { ["token"] = iSession.Token, ["expires_at"] = Time(iSession.ExpiresAt) };

	private static JsonObject SnsJson(SnsAccount iAccount)
	{
		return new JsonObject { ["id"] = iAccount.Id, ["provider"] = iAccount.Provider, ["uid"] = iAccount.Uid, ["created_at"] = Time(iAccount.CreatedAt), ["updated_at"] = Time(iAccount.CreatedAt) };
	}

	private static JsonObject RequestJson(string iStatus, User iInviting, User iInvited)
	{
		return new JsonObject { ["status"] = iStatus, ["inviting_user"] = FriendJson(iInviting), ["invited_user"] = FriendJson(iInvited) };
	}

	private static JsonObject MemberJson(Group iGroup, Member iMember)
	{
		User aUser = sStore.Users[iMember.UserId];
		return new JsonObject { ["id"] = aUser.Id, ["name"] = aUser.Name, ["user_code"] = aUser.UserCode, ["profile_image_url"] = aUser.ImageUrl, ["group_id"] = iGroup.Id, ["created_at"] = Time(iMember.CreatedAt) };
	}

	private static JsonObject MessageJson(Message iMessage, User iViewer)
	{
		return new JsonObject {
			["id"] = iMessage.Id, ["group_id"] = iMessage.GroupId, ["text"] = iMessage.Text, ["image_url"] = iMessage.ImageUrl, ["image_thumbnail_url"] = iMessage.ImageUrl,
			["created_at"] = Time(iMessage.CreatedAt), ["updated_at"] = Time(iMessage.CreatedAt), ["user"] = UserJson(sStore.Users[iMessage.UserId], iViewer)
		};
	}

	private static JsonObject GroupJson(Group iGroup, User iViewer)
	{
		var aJson = new JsonObject {
			["id"] = iGroup.Id, ["name"] = iGroup.Name, ["pair"] = iGroup.Pair, ["subscribed"] = iGroup.Members.Any(iMember => iMember.UserId == iViewer.Id && iMember.Subscribed),
			["members_count"] = iGroup.Members.Count, ["created_at"] = Time(iGroup.CreatedAt), ["updated_at"] = Time(iGroup.UpdatedAt),
			["members"] = Each(iGroup.Members, iMember => MemberJson(iGroup, iMember))
		};
		if (iGroup.Messages.Count > 0) {
			aJson["latest_message"] = MessageJson(iGroup.Messages[^1], iViewer);
		}
		return aJson;
	}

	private static JsonObject ConferenceJson(Group iGroup)
	{
		return new JsonObject { ["group_id"] = iGroup.Id, ["user_id"] = iGroup.Conference.UserId, ["created_at"] = Time(iGroup.Conference.CreatedAt) };
	}

	private static JsonObject CommentJson(Comment iComment, User iViewer)
	{
		return new JsonObject {
			["id"] = iComment.Id, ["thread_id"] = iComment.ThreadId, ["text"] = iComment.Text, ["image_url"] = iComment.ImageUrl, ["image_thumbnail_url"] = iComment.ImageUrl,
			["likes_count"] = iComment.Likers.Count, ["like"] = iComment.Likers.Contains(iViewer.Id),
			["created_at"] = Time(iComment.CreatedAt), ["updated_at"] = Time(iComment.UpdatedAt), ["user"] = UserJson(sStore.Users[iComment.UserId], iViewer)
		};
	}

	private static DateTime LatestCommentAt(SdkStore.Thread iThread)
	{
		return iThread.Replies.Count > 0 ? sStore.Comments[iThread.Replies[^1]].CreatedAt : iThread.CreatedAt;
	}

	private static JsonObject ThreadJson(SdkStore.Thread iThread, User iViewer)
	{
		return new JsonObject {
			["id"] = iThread.Id, ["created_at"] = Time(iThread.CreatedAt), ["updated_at"] = Time(iThread.UpdatedAt), ["latest_comment_at"] = Time(LatestCommentAt(iThread)),
			["comments_count"] = iThread.Replies.Count, ["subscribed"] = iThread.Subscribers.Contains(iViewer.Id),
			["comment"] = CommentJson(sStore.Comments[iThread.CommentId], iViewer), ["user"] = UserJson(sStore.Users[iThread.UserId], iViewer)
		};
	}

	private static JsonObject LeaderboardJson(Leaderboard iBoard)
	{
		return new JsonObject { ["id"] = iBoard.Id, ["name"] = iBoard.Id, ["used_score_type"] = "best_score", ["ascend"] = false, ["created_at"] = Time(iBoard.CreatedAt), ["updated_at"] = Time(iBoard.UpdatedAt) };
	}

	private static JsonObject ScoreJson(Score iScore, User iViewer)
	{
		return new JsonObject {
			["id"] = iScore.Id, ["value"] = iScore.Value, ["created_at"] = Time(iScore.CreatedAt),
			["leaderboard"] = LeaderboardJson(sStore.Leaderboards[iScore.LeaderboardId]), ["user"] = UserJson(sStore.Users[iScore.UserId], iViewer)
		};
	}

	private static JsonObject MatchJson(SdkStore.Match iMatch, User iViewer)
	{
		return new JsonObject {
			["id"] = iMatch.Id, ["status"] = iMatch.Status, ["segment"] = iMatch.Segment, ["created_at"] = Time(iMatch.CreatedAt), ["updated_at"] = Time(iMatch.UpdatedAt),
			["players"] = Each(iMatch.Players, iId => new JsonObject { ["status"] = "matched", ["user"] = UserJson(sStore.Users[iId], iViewer) }),
			["groups"] = Each(sStore.Groups.Values.Where(iGroup => iGroup.Id == iMatch.GroupId), iGroup => GroupJson(iGroup, iViewer))
		};
	}

	private static JsonObject MatchRequestJson(MatchRequest iRequest, User iViewer)
	{
		var aJson = new JsonObject {
			["id"] = iRequest.Id, ["status"] = iRequest.Status, ["segment"] = iRequest.Segment, ["min_number_of_players"] = iRequest.Min, ["max_number_of_players"] = iRequest.Max,
			["created_at"] = Time(iRequest.CreatedAt), ["updated_at"] = Time(iRequest.UpdatedAt), ["user"] = UserJson(sStore.Users[iRequest.UserId], iViewer),
			["invitations"] = Each(iRequest.Invitations, iInvitation => new JsonObject {
				["id"] = iInvitation.Id, ["invitation_message"] = iInvitation.Message, ["status"] = iInvitation.Status, ["user"] = UserJson(sStore.Users[iInvitation.UserId], iViewer)
			})
		};
		if (iRequest.MatchId != null) {
			aJson["match"] = MatchJson(sStore.Matches[iRequest.MatchId], iViewer);
		}
		return aJson;
	}

	private static JsonObject ContextJson(SdkStore.Match iMatch, User iViewer)
	{
		var aJson = new JsonObject { ["value"] = iMatch.Value?.DeepClone(), ["updated_at"] = Time(iMatch.ContextAt), ["updated_count"] = iMatch.Count };
		if (iMatch.UpdatedBy != null) {
			aJson["updated_by"] = UserJson(sStore.Users[iMatch.UpdatedBy], iViewer);
		}
		if (iMatch.NextPlayer != null) {
			aJson["next_player"] = UserJson(sStore.Users[iMatch.NextPlayer], iViewer);
		}
		return aJson;
	}

	private static JsonObject NoticeJson(Notice iNotice)
	{
		return iNotice.Action != null
			? new JsonObject { ["id"] = iNotice.Id, ["action"] = iNotice.Action, ["params"] = iNotice.Params.DeepClone(), ["created_at"] = Time(iNotice.CreatedAt) }
			: new JsonObject { ["id"] = iNotice.Id, ["subject"] = iNotice.Subject, ["text"] = iNotice.Text, ["created_at"] = Time(iNotice.CreatedAt) };
	}

	//================================================================================
	// Provisioning, users, account, security tokens
	//================================================================================

	private static void MapAccount()
	{
		On("GET", "/provisioning", iCall => {
			iCall.Need("uuid");
			if (!Enum.TryParse(iCall.Opt("environment") ?? "production", true, out Environments aEnvironment) || !Enum.IsDefined(aEnvironment)) {
				throw new Fail(400, "unknown environment " + iCall.Opt("environment"));
			}
			return new JsonObject { ["host"] = sHost };
		}, false);
		On("POST", "/users", iCall => {
			string aApp = iCall.Header(sAppIdHeader) ?? throw new Fail(400, "missing header " + sAppIdHeader);
			DateTime aNow = DateTime.UtcNow;
			var aUser = new User {
				Id = sStore.NewId("u"), AppId = aApp, Name = iCall.Need("name"), Description = iCall.Opt("description"), Token = NewToken(),
				UserCode = NewToken()[..8].ToUpperInvariant(), ImageUrl = Image(iCall, "profile_image"), CreatedAt = aNow, UpdatedAt = aNow
			};
			sStore.Users[aUser.Id] = aUser;
			JsonObject aJson = UserJson(aUser, null);
			aJson["token"] = aUser.Token;
			return aJson;
		}, false);
		On("POST", "/account/authenticate", iCall => {
			string aId = iCall.Need("user_id"), aToken = iCall.Need("user_token");
			int aLifetime = Number(iCall, "lifetime", 86400);
			if (!sStore.Users.TryGetValue(aId, out User aUser) || aUser.Token != aToken) {
				throw new Fail(401, "unknown user or user token");
			}
			if ((iCall.Header(sAppIdHeader) ?? aUser.AppId) != aUser.AppId) {
				throw new Fail(401, "user " + aId + " belongs to another application");
			}
			if (aLifetime <= 0) {
				throw new Fail(400, "bad number in lifetime");
			}
			var aSession = new Session { Token = NewToken(), UserId = aUser.Id, ExpiresAt = DateTime.UtcNow.AddSeconds(aLifetime) };
			sStore.Sessions[aSession.Token] = aSession;
			return TokenJson(aSession);
		}, false);
		On("POST", "/security/tokens", iCall => {
			var aToken = new Session { Token = NewToken(), UserId = iCall.User.Id, ExpiresAt = DateTime.UtcNow.AddMinutes(5) };
			sStore.OneTimeTokens[aToken.Token] = aToken;
			return TokenJson(aToken);
		});
		On("GET", "/account/user", iCall => UserJson(iCall.User, null));
		On("PATCH", "/account/user", iCall => {
			iCall.User.Name = iCall.Opt("name") ?? iCall.User.Name;
			iCall.User.Description = iCall.Opt("description") ?? iCall.User.Description;
			iCall.User.ImageUrl = Image(iCall, "profile_image") ?? iCall.User.ImageUrl;
			iCall.User.UpdatedAt = DateTime.UtcNow;
			return UserJson(iCall.User, null);
		});
		On("GET", "/users/{id}", iCall => UserJson(Find(sStore.Users, iCall.Arg("id"), "user"), iCall.User));
		On("GET", "/users", iCall => {
			string aProvider = iCall.Need("sns[provider]"), aUid = iCall.Need("sns[uid]");
			var aLinked = sStore.SnsAccounts.Values.Where(iAccount => iAccount.Provider == aProvider && iAccount.Uid == aUid);
			return Paged(iCall, "users", aLinked.Select(iAccount => sStore.Users[iAccount.UserId]), iUser => UserJson(iUser, iCall.User));
		});
		On("GET", "/account/sns_accounts", iCall => Each(sStore.SnsAccounts.Values.Where(iAccount => iAccount.UserId == iCall.User.Id), SnsJson));
		On("POST", "/account/sns_accounts", iCall => {
			CheckSignature(iCall);
			string aUid = iCall.Need("uid"), aProvider = iCall.Need("provider");
			SnsAccount aAccount = sStore.SnsAccounts.Values.FirstOrDefault(iAccount => iAccount.Provider == aProvider && iAccount.Uid == aUid);
			if (aAccount != null && aAccount.UserId != iCall.User.Id) {
				throw new Fail(409, aProvider + " account " + aUid + " is linked to another user");
			}
			aAccount ??= new SnsAccount { Id = sStore.NewId("sns"), UserId = iCall.User.Id, Provider = aProvider, Uid = aUid, CreatedAt = DateTime.UtcNow };
			sStore.SnsAccounts[aAccount.Id] = aAccount;
			return SnsJson(aAccount);
		});
		On("DELETE", "/account/sns_accounts/{id}", iCall => {
			SnsAccount aAccount = Find(sStore.SnsAccounts, iCall.Arg("id"), "SNS account");
			if (aAccount.UserId != iCall.User.Id) {
				throw new Fail(404, "SNS account " + aAccount.Id + " not found");
			}
			sStore.SnsAccounts.Remove(aAccount.Id);
			return Done();
		});
	}

	private enum Environments { Production, Development }

	//================================================================================
	// Friendships
	//================================================================================

	private static void MapFriendships()
	{
		Func<Call, string, User> aOther = (iCall, iId) => {
			User aUser = Find(sStore.Users, iId, "user");
			return aUser != iCall.User ? aUser : throw new Fail(400, "a user cannot be their own friend");
		};
		Func<Call, Func<User, bool>, JsonObject> aUsers = (iCall, iWhich) => Paged(iCall, "users", sStore.Users.Values.Where(iWhich), FriendJson);
		On("GET", "/account/friends", iCall => Paged(iCall, "friends", sStore.Users.Values.Where(iUser => sStore.Friends(iCall.User.Id, iUser.Id)), FriendJson));
		On("GET", "/users/{id}/friends", iCall => {
			User aUser = Find(sStore.Users, iCall.Arg("id"), "user");
			return Paged(iCall, "friends", sStore.Users.Values.Where(iUser => sStore.Friends(aUser.Id, iUser.Id)), FriendJson);
		});
		On("POST", "/friendships", iCall => {
			User aUser = aOther(iCall, iCall.Need("user_id"));
			if (sStore.Link(aUser.Id, iCall.User.Id) is "requesting" or "hidden") {
				sStore.SetLink(aUser.Id, iCall.User.Id, "friend");
				sStore.SetLink(iCall.User.Id, aUser.Id, "friend");
				return RequestJson("friend", aUser, iCall.User);
			}
			if (sStore.Link(iCall.User.Id, aUser.Id) == null) {
				sStore.SetLink(iCall.User.Id, aUser.Id, "requesting");
			}
			return RequestJson(sStore.Link(iCall.User.Id, aUser.Id) == "friend" ? "friend" : "requesting", iCall.User, aUser);
		});
		On("DELETE", "/friendships/{uid}", iCall => {
			User aUser = aOther(iCall, iCall.Arg("uid"));
			if (sStore.Link(iCall.User.Id, aUser.Id) == null && sStore.Link(aUser.Id, iCall.User.Id) == null) {
				throw new Fail(404, "no friendship with " + aUser.Id);
			}
			sStore.SetLink(iCall.User.Id, aUser.Id, null);
			sStore.SetLink(aUser.Id, iCall.User.Id, null);
			return Done();
		});
		On("PUT", "/friendships/{uid}/accept", iCall => {
			User aUser = aOther(iCall, iCall.Arg("uid"));
			if (sStore.Link(aUser.Id, iCall.User.Id) is not ("requesting" or "hidden")) {
				throw new Fail(404, "no friendship request from " + aUser.Id);
			}
			sStore.SetLink(aUser.Id, iCall.User.Id, "friend");
			sStore.SetLink(iCall.User.Id, aUser.Id, "friend");
			return RequestJson("friend", aUser, iCall.User);
		});
		On("PUT", "/friendships/{uid}/hide", iCall => {
			User aUser = aOther(iCall, iCall.Arg("uid"));
			if (sStore.Link(aUser.Id, iCall.User.Id) is not ("requesting" or "hidden")) {
				throw new Fail(404, "no friendship request from " + aUser.Id);
			}
			sStore.SetLink(aUser.Id, iCall.User.Id, "hidden");
			return RequestJson("hidden", aUser, iCall.User);
		});
		On("GET", "/friendships/requesting_users", iCall => aUsers(iCall, iUser => sStore.Link(iCall.User.Id, iUser.Id) is "requesting" or "hidden"));
		On("GET", "/friendships/requested_users", iCall => {
			bool aHidden = iCall.Opt("include_hidden") == "true";
			return aUsers(iCall, iUser => sStore.Link(iUser.Id, iCall.User.Id) is string aLink && (aLink == "requesting" || aHidden && aLink == "hidden"));
		});
		On("GET", "/friendships/request_hidden_users", iCall => aUsers(iCall, iUser => sStore.Link(iUser.Id, iCall.User.Id) == "hidden"));
	}

	//================================================================================
	// Groups, members, messages, conferences
	//================================================================================

	private static Group NewGroup(string iName, List<User> iMembers, bool iPair)
	{
		DateTime aNow = DateTime.UtcNow;
		var aGroup = new Group { Id = sStore.NewId("g"), Name = iName ?? string.Join(", ", iMembers.Select(iUser => iUser.Name)), Pair = iPair, CreatedAt = aNow, UpdatedAt = aNow };
		aGroup.Members.AddRange(iMembers.Select(iUser => new Member { UserId = iUser.Id, CreatedAt = aNow }));
		sStore.Groups[aGroup.Id] = aGroup;
		return aGroup;
	}

	private static bool IsMember(Group iGroup, User iUser) => iGroup.Members.Any(iMember => iMember.UserId == iUser.Id);

	//! @brief The group the path names, which the caller must be a member of.
	private static Group MyGroup(Call iCall)
	{
		Group aGroup = Find(sStore.Groups, iCall.Arg("id"), "group");
		return IsMember(aGroup, iCall.User) ? aGroup : throw new Fail(403, "not a member of group " + aGroup.Id);
	}

	private static Conference HeldConference(Group iGroup)
	{
		return iGroup.Conference ?? throw new Fail(404, "no conference in group " + iGroup.Id);
	}

	private static void MapGroups()
	{
		Func<Call, bool, JsonNode> aSubscribe = (iCall, iOn) => {
			Group aGroup = MyGroup(iCall);
			aGroup.Members.First(iMember => iMember.UserId == iCall.User.Id).Subscribed = iOn;
			return GroupJson(aGroup, iCall.User);
		};
		Func<Call, string, string, JsonNode> aPost = (iCall, iText, iImageUrl) => {
			Group aGroup = MyGroup(iCall);
			var aMessage = new Message { Id = sStore.NewId("gm"), GroupId = aGroup.Id, UserId = iCall.User.Id, Text = iText, ImageUrl = iImageUrl, CreatedAt = DateTime.UtcNow };
			aGroup.Messages.Add(aMessage);
			aGroup.UpdatedAt = aMessage.CreatedAt;
			return MessageJson(aMessage, iCall.User);
		};
		On("POST", "/groups", iCall => {
			var aMembers = new List<User> { iCall.User };
			foreach (string aId in iCall.Form["user_id[]"]) {
				User aUser = Find(sStore.Users, aId, "user");
				if (!aMembers.Contains(aUser)) {
					aMembers.Add(aUser);
				}
			}
			return GroupJson(NewGroup(iCall.Opt("name"), aMembers, false), iCall.User);
		});
		On("GET", "/groups", iCall => Paged(iCall, "groups", sStore.Groups.Values.Where(iGroup => IsMember(iGroup, iCall.User)), iGroup => GroupJson(iGroup, iCall.User)));
		On("GET", "/groups/{id}", iCall => GroupJson(MyGroup(iCall), iCall.User));
		On("PUT", "/groups/{id}", iCall => {
			Group aGroup = MyGroup(iCall);
			aGroup.Name = iCall.Need("name");
			aGroup.UpdatedAt = DateTime.UtcNow;
			return GroupJson(aGroup, iCall.User);
		});
		On("DELETE", "/groups/{id}", iCall => {
			sStore.Groups.Remove(MyGroup(iCall).Id);
			return Done();
		});
		On("PUT", "/groups/{id}/subscribe", iCall => aSubscribe(iCall, true));
		On("PUT", "/groups/{id}/unsubscribe", iCall => aSubscribe(iCall, false));
		On("GET", "/groups/{id}/members", iCall => {
			Group aGroup = MyGroup(iCall);
			return Paged(iCall, "members", aGroup.Members, iMember => MemberJson(aGroup, iMember));
		});
		On("POST", "/groups/{id}/members", iCall => {
			Group aGroup = MyGroup(iCall);
			User aUser = Find(sStore.Users, iCall.Need("user_id"), "user");
			if (IsMember(aGroup, aUser)) {
				throw new Fail(409, aUser.Id + " is already a member of group " + aGroup.Id);
			}
			var aMember = new Member { UserId = aUser.Id, CreatedAt = DateTime.UtcNow };
			aGroup.Members.Add(aMember);
			return MemberJson(aGroup, aMember);
		});
		On("DELETE", "/groups/{id}/members/{uid}", iCall => {
			Group aGroup = MyGroup(iCall);
			if (aGroup.Members.RemoveAll(iMember => iMember.UserId == iCall.Arg("uid")) == 0) {
				throw new Fail(404, "user " + iCall.Arg("uid") + " is not a member of group " + aGroup.Id);
			}
			return Done();
		});
		On("POST", "/group/pairs", iCall => {
			User aUser = Find(sStore.Users, iCall.Need("user_id"), "user");
			if (aUser == iCall.User) {
				throw new Fail(400, "a pair needs another user");
			}
			Group aPair = sStore.Groups.Values.FirstOrDefault(iGroup => iGroup.Pair && IsMember(iGroup, aUser) && IsMember(iGroup, iCall.User));
			return GroupJson(aPair ?? NewGroup(null, new List<User> { iCall.User, aUser }, true), iCall.User);
		});
		On("POST", "/groups/{id}/message/texts", iCall => aPost(iCall, iCall.Need("text"), null));
		On("POST", "/groups/{id}/message/in_games", iCall => aPost(iCall, iCall.Need("text"), null));
		On("POST", "/groups/{id}/message/images", iCall => {
			MyGroup(iCall);
			return aPost(iCall, null, Image(iCall, "image") ?? throw new Fail(400, "missing parameter image"));
		});
		On("GET", "/groups/{id}/messages", iCall => Paged(iCall, "messages", MyGroup(iCall).Messages.AsEnumerable().Reverse(), iMessage => MessageJson(iMessage, iCall.User)));
		On("DELETE", "/groups/{id}/messages", iCall => {
			MyGroup(iCall).Messages.Clear();
			return Done();
		});
		On("GET", "/group/message/groups", iCall => {
			var aGroups = sStore.Groups.Values.Where(iGroup => IsMember(iGroup, iCall.User) && iGroup.Messages.Count > 0).OrderByDescending(iGroup => iGroup.Messages[^1].CreatedAt);
			return Paged(iCall, "groups", aGroups, iGroup => GroupJson(iGroup, iCall.User));
		});
		On("POST", "/groups/{id}/conference", iCall => {
			Group aGroup = MyGroup(iCall);
			if (aGroup.Conference != null) {
				throw new Fail(409, "group " + aGroup.Id + " already holds a conference");
			}
			aGroup.Conference = new Conference { UserId = iCall.User.Id, CreatedAt = DateTime.UtcNow };
			return ConferenceJson(aGroup);
		});
		On("GET", "/groups/{id}/conference", iCall => {
			Group aGroup = MyGroup(iCall);
			HeldConference(aGroup);
			return ConferenceJson(aGroup);
		});
		On("DELETE", "/groups/{id}/conference", iCall => {
			Group aGroup = MyGroup(iCall);
			HeldConference(aGroup);
			aGroup.Conference = null;
			return Done();
		});
		// Guests join through the voice engine, which this backend does not see: the host is the participant known here.
		On("GET", "/groups/{id}/conference/participants", iCall => {
			Group aGroup = MyGroup(iCall);
			Conference aConference = HeldConference(aGroup);
			return Paged(iCall, "participants", new[] { aConference }, iHeld => new JsonObject {
				["id"] = iHeld.UserId, ["name"] = sStore.Users[iHeld.UserId].Name, ["group_id"] = aGroup.Id, ["created_at"] = Time(iHeld.CreatedAt)
			});
		});
	}

	//================================================================================
	// Forum
	//================================================================================

	private static Comment NewComment(Call iCall, string iThreadId)
	{
		string aText = iCall.Opt("text"), aImageUrl = Image(iCall, "image");
		if (aText == null && aImageUrl == null) {
			throw new Fail(400, "missing parameter text");
		}
		DateTime aNow = DateTime.UtcNow;
		var aComment = new Comment { Id = sStore.NewId("c"), ThreadId = iThreadId, UserId = iCall.User.Id, Text = aText, ImageUrl = aImageUrl, CreatedAt = aNow, UpdatedAt = aNow };
		sStore.Comments[aComment.Id] = aComment;
		return aComment;
	}

	private static T Own<T>(T iThing, string iOwner, Call iCall, string iWhat)
	{
		return iOwner == iCall.User.Id ? iThing : throw new Fail(403, iWhat + " belongs to another user");
	}

	private static void MapForum()
	{
		Func<Call, SdkStore.Thread> aThread = iCall => Find(sStore.Threads, iCall.Arg("id"), "thread");
		Func<Call, Comment> aComment = iCall => Find(sStore.Comments, iCall.Arg("id"), "comment");
		On("GET", "/forum/threads", iCall => Paged(iCall, "threads", sStore.Threads.Values.OrderByDescending(LatestCommentAt), iThread => ThreadJson(iThread, iCall.User)));
		On("POST", "/forum/threads", iCall => {
			Comment aFirst = NewComment(iCall, null);
			var aNew = new SdkStore.Thread { Id = sStore.NewId("t"), UserId = iCall.User.Id, CommentId = aFirst.Id, CreatedAt = aFirst.CreatedAt, UpdatedAt = aFirst.CreatedAt };
			aFirst.ThreadId = aNew.Id;
			aNew.Subscribers.Add(iCall.User.Id);
			sStore.Threads[aNew.Id] = aNew;
			return ThreadJson(aNew, iCall.User);
		});
		On("DELETE", "/forum/threads/{id}", iCall => {
			SdkStore.Thread aGone = aThread(iCall);
			Own(aGone, aGone.UserId, iCall, "thread " + aGone.Id);
			sStore.Threads.Remove(aGone.Id);
			foreach (string aId in aGone.Replies.Append(aGone.CommentId)) {
				sStore.Comments.Remove(aId);
			}
			sStore.DeletedResources.Add(new Deleted { Type = "forum/thread", Id = aGone.Id, DeletedAt = DateTime.UtcNow });
			return Done();
		});
		On("PUT", "/forum/threads/{id}/subscribe", iCall => {
			aThread(iCall).Subscribers.Add(iCall.User.Id);
			return ThreadJson(aThread(iCall), iCall.User);
		});
		On("PUT", "/forum/threads/{id}/unsubscribe", iCall => {
			aThread(iCall).Subscribers.Remove(iCall.User.Id);
			return Done();
		});
		// A thread's like is the like of its first comment.
		On("PUT", "/forum/threads/{id}/like", iCall => {
			sStore.Comments[aThread(iCall).CommentId].Likers.Add(iCall.User.Id);
			return ThreadJson(aThread(iCall), iCall.User);
		});
		On("PUT", "/forum/threads/{id}/unlike", iCall => {
			sStore.Comments[aThread(iCall).CommentId].Likers.Remove(iCall.User.Id);
			return Done();
		});
		On("GET", "/forum/threads/{id}/comments", iCall => Paged(iCall, "comments", aThread(iCall).Replies.Select(iId => sStore.Comments[iId]), iReply => CommentJson(iReply, iCall.User)));
		On("POST", "/forum/threads/{id}/comments", iCall => {
			SdkStore.Thread aOn = aThread(iCall);
			Comment aReply = NewComment(iCall, aOn.Id);
			aOn.Replies.Add(aReply.Id);
			aOn.UpdatedAt = aReply.CreatedAt;
			return CommentJson(aReply, iCall.User);
		});
		On("PUT", "/forum/comments/{id}", iCall => {
			Comment aEdited = aComment(iCall);
			Own(aEdited, aEdited.UserId, iCall, "comment " + aEdited.Id);
			string aText = iCall.Opt("text"), aImageUrl = Image(iCall, "image");
			if (aText == null && aImageUrl == null) {
				throw new Fail(400, "missing parameter text");
			}
			aEdited.Text = aText ?? aEdited.Text;
			aEdited.ImageUrl = aImageUrl ?? aEdited.ImageUrl;
			aEdited.UpdatedAt = DateTime.UtcNow;
			return CommentJson(aEdited, iCall.User);
		});
		On("DELETE", "/forum/comments/{id}", iCall => {
			Comment aGone = aComment(iCall);
			Own(aGone, aGone.UserId, iCall, "comment " + aGone.Id);
			SdkStore.Thread aOn = sStore.Threads[aGone.ThreadId];
			if (aOn.CommentId == aGone.Id) {
				throw new Fail(400, "a thread's first comment goes with its thread");
			}
			aOn.Replies.Remove(aGone.Id);
			sStore.Comments.Remove(aGone.Id);
			sStore.DeletedResources.Add(new Deleted { Type = "forum/comment", Id = aGone.Id, DeletedAt = DateTime.UtcNow });
			return Done();
		});
		On("PUT", "/forum/comments/{id}/like", iCall => {
			aComment(iCall).Likers.Add(iCall.User.Id);
			return CommentJson(aComment(iCall), iCall.User);
		});
		On("PUT", "/forum/comments/{id}/unlike", iCall => {
			aComment(iCall).Likers.Remove(iCall.User.Id);
			return Done();
		});
	}

	//================================================================================
	// Leaderboards: a board comes with its first score; a user's best score ranks.
	//================================================================================

	private static List<Score> Standing(Call iCall, Leaderboard iBoard)
	{
		DateTime? aSince = When(iCall, "start_time");
		bool aFriends = iCall.Opt("only_friends") == "true";
		return iBoard.Scores
			.Where(iScore => (aSince == null || iScore.CreatedAt >= aSince) && (!aFriends || iScore.UserId == iCall.User.Id || sStore.Friends(iCall.User.Id, iScore.UserId)))
			.GroupBy(iScore => iScore.UserId)
			.Select(iScores => iScores.OrderByDescending(iScore => iScore.Value).ThenBy(iScore => iScore.CreatedAt).First())
			.OrderByDescending(iScore => iScore.Value).ThenBy(iScore => iScore.CreatedAt).ToList();
	}

	private static void MapLeaderboards()
	{
		Func<Call, Leaderboard> aBoard = iCall => Find(sStore.Leaderboards, iCall.Arg("id"), "leaderboard");
		On("GET", "/leaderboards", iCall => Paged(iCall, "leaderboards", sStore.Leaderboards.Values, LeaderboardJson));
		On("GET", "/leaderboards/{id}", iCall => LeaderboardJson(aBoard(iCall)));
		On("POST", "/leaderboards/{id}/scores", iCall => {
			CheckSignature(iCall);
			if (!long.TryParse(iCall.Need("value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out long aValue)) {
				throw new Fail(400, "bad number in value");
			}
			DateTime aNow = DateTime.UtcNow;
			string aId = iCall.Arg("id");
			if (!sStore.Leaderboards.TryGetValue(aId, out Leaderboard aTo)) {
				sStore.Leaderboards[aId] = aTo = new Leaderboard { Id = aId, CreatedAt = aNow };
			}
			var aScore = new Score { Id = sStore.NewId("sc"), LeaderboardId = aId, UserId = iCall.User.Id, Value = aValue, CreatedAt = When(iCall, "created_at") ?? aNow };
			aTo.Scores.Add(aScore);
			aTo.UpdatedAt = aNow;
			return ScoreJson(aScore, iCall.User);
		});
		On("GET", "/leaderboards/{id}/scores/{sid}", iCall => {
			Score aScore = aBoard(iCall).Scores.FirstOrDefault(iScore => iScore.Id == iCall.Arg("sid")) ?? throw new Fail(404, "score " + iCall.Arg("sid") + " not found");
			return ScoreJson(aScore, iCall.User);
		});
		On("GET", "/leaderboards/{id}/ranking", iCall => Paged(iCall, "scores", Standing(iCall, aBoard(iCall)), iScore => ScoreJson(iScore, iCall.User)));
		On("GET", "/leaderboards/{id}/users/{uid}/rank", iCall => {
			List<Score> aStanding = Standing(iCall, aBoard(iCall));
			int aAt = aStanding.FindIndex(iScore => iScore.UserId == Find(sStore.Users, iCall.Arg("uid"), "user").Id);
			return aAt < 0 ? new JsonObject { ["rank"] = null } : new JsonObject { ["rank"] = aAt + 1, ["score"] = ScoreJson(aStanding[aAt], iCall.User) };
		});
	}

	//================================================================================
	// Matchmaking: a request matches the oldest open requests of its segment, up to its maximum.
	//================================================================================

	private static void TryMatch(MatchRequest iRequest)
	{
		List<MatchRequest> aChosen = sStore.Requests.Values
			.Where(iOther => iOther != iRequest && iOther.Status == "matching" && iOther.Segment == iRequest.Segment && iOther.UserId != iRequest.UserId)
			.OrderBy(iOther => iOther.CreatedAt).Take(iRequest.Max - 1).Append(iRequest).ToList();
		if (aChosen.Count < iRequest.Min) {
			return;
		}
		DateTime aNow = DateTime.UtcNow;
		List<User> aPlayers = aChosen.Select(iChosen => sStore.Users[iChosen.UserId]).ToList();
		var aMatch = new SdkStore.Match {
			Id = sStore.NewId("m"), Status = "complete", Segment = iRequest.Segment, GroupId = NewGroup(null, aPlayers, false).Id,
			Players = aPlayers.Select(iUser => iUser.Id).ToList(), CreatedAt = aNow, UpdatedAt = aNow, ContextAt = aNow
		};
		sStore.Matches[aMatch.Id] = aMatch;
		foreach (MatchRequest aMatched in aChosen) {
			aMatched.Status = "matched";
			aMatched.MatchId = aMatch.Id;
			aMatched.UpdatedAt = aNow;
		}
	}

	private static void MapMatchMaking()
	{
		Func<Call, SdkStore.Match> aMatch = iCall => {
			SdkStore.Match aFound = Find(sStore.Matches, iCall.Arg("id"), "match");
			return aFound.Players.Contains(iCall.User.Id) ? aFound : throw new Fail(403, "not a player of match " + aFound.Id);
		};
		On("POST", "/match_making/requests", iCall => {
			if (sStore.Requests.Values.Any(iOpen => iOpen.UserId == iCall.User.Id && iOpen.Status == "matching")) {
				throw new Fail(409, "a matchmaking request is already open");
			}
			int aMin = Number(iCall, "min_number_of_players", 2), aMax = Number(iCall, "max_number_of_players", Math.Max(aMin, 2));
			if (aMin < 2 || aMax < aMin) {
				throw new Fail(400, "bad number of players");
			}
			DateTime aNow = DateTime.UtcNow;
			var aRequest = new MatchRequest { Id = sStore.NewId("mr"), UserId = iCall.User.Id, Status = "matching", Segment = iCall.Opt("segment"), Min = aMin, Max = aMax, CreatedAt = aNow, UpdatedAt = aNow };
			foreach (string aId in iCall.Form["invite_users[]"]) {
				aRequest.Invitations.Add(new Invitation { Id = sStore.NewId("inv"), UserId = Find(sStore.Users, aId, "user").Id, Message = iCall.Opt("invitation_message"), Status = "invited" });
			}
			sStore.Requests[aRequest.Id] = aRequest;
			TryMatch(aRequest);
			return MatchRequestJson(aRequest, iCall.User);
		});
		On("DELETE", "/match_making/requests/{id}", iCall => {
			MatchRequest aRequest = Find(sStore.Requests, iCall.Arg("id"), "matchmaking request");
			Own(aRequest, aRequest.UserId, iCall, "matchmaking request " + aRequest.Id);
			if (aRequest.Status != "matching") {
				throw new Fail(409, "matchmaking request " + aRequest.Id + " is already " + aRequest.Status);
			}
			sStore.Requests.Remove(aRequest.Id);
			return Done();
		});
		On("GET", "/match_making/requests/matching", iCall => {
			MatchRequest aLatest = sStore.Requests.Values.Where(iMine => iMine.UserId == iCall.User.Id).MaxBy(iMine => iMine.CreatedAt) ?? throw new Fail(404, "no matchmaking request");
			return MatchRequestJson(aLatest, iCall.User);
		});
		On("GET", "/match_making/matches/{id}", iCall => MatchJson(aMatch(iCall), iCall.User));
		On("GET", "/match_making/matches/{id}/context", iCall => ContextJson(aMatch(iCall), iCall.User));
		On("POST", "/match_making/matches/{id}/context", iCall => {
			SdkStore.Match aPlayed = aMatch(iCall);
			string aValue = iCall.Need("value"), aNext = iCall.Opt("next_player_id"), aCount = iCall.Opt("updatedCount");
			if (aPlayed.Status == "disposed") {
				throw new Fail(409, "match " + aPlayed.Id + " is disposed");
			}
			if (aNext != null && !aPlayed.Players.Contains(aNext)) {
				throw new Fail(400, "next player " + aNext + " is not in match " + aPlayed.Id);
			}
			if (aCount != null && aCount != aPlayed.Count.ToString(CultureInfo.InvariantCulture)) {
				throw new Fail(409, "game context is at update " + aPlayed.Count + ", not " + aCount);
			}
			try {
				aPlayed.Value = JsonNode.Parse(aValue);
			} catch (JsonException) {
				aPlayed.Value = JsonValue.Create(aValue);
			}
			aPlayed.Count++;
			aPlayed.ContextAt = DateTime.UtcNow;
			aPlayed.UpdatedBy = iCall.User.Id;
			aPlayed.NextPlayer = aNext;
			return ContextJson(aPlayed, iCall.User);
		});
		On("PUT", "/match_making/matches/{id}/dispose", iCall => {
			SdkStore.Match aDisposed = aMatch(iCall);
			aDisposed.Status = "disposed";
			aDisposed.UpdatedAt = DateTime.UtcNow;
			return MatchJson(aDisposed, iCall.User);
		});
	}

	//================================================================================
	// Notification tokens, key-value data, custom and direct messages, deleted resources
	//================================================================================

	private static Dictionary<string, Entry> MyData(Call iCall)
	{
		if (!sStore.Data.TryGetValue(iCall.User.Id, out var aData)) {
			sStore.Data[iCall.User.Id] = aData = new();
		}
		return aData;
	}

	//! @brief The developer's side: the app id and its secret in headers.
	private static string Developer(Call iCall)
	{
		string aApp = iCall.Header(sAppIdHeader) ?? throw new Fail(400, "missing header " + sAppIdHeader);
		if (!sStore.AppSecrets.TryGetValue(aApp, out string aSecret) || aSecret != iCall.Header("X-Cyvanix-Application-Secret")) {
			throw new Fail(401, "unknown application or secret");
		}
		return aApp;
	}

	private static void MapOthers()
	{
		On("PUT", "/notification/token/register", iCall => {
			string aToken = iCall.Need("token");
			if (!sStore.PushTokens.TryGetValue(iCall.User.Id, out var aTokens)) {
				sStore.PushTokens[iCall.User.Id] = aTokens = new();
			}
			aTokens.Add(aToken);
			return new JsonObject { ["token"] = aToken };
		});
		On("PUT", "/notification/token/unregister", iCall => {
			string aToken = iCall.Need("token");
			if (!sStore.PushTokens.TryGetValue(iCall.User.Id, out var aTokens) || !aTokens.Remove(aToken)) {
				throw new Fail(404, "notification token not registered");
			}
			return Done();
		});
		On("GET", "/data", iCall => {
			string aPrefix = iCall.Opt("prefix") ?? "";
			var aFound = MyData(iCall).Where(iPair => iPair.Key.StartsWith(aPrefix, StringComparison.Ordinal)).OrderBy(iPair => iPair.Key, StringComparer.Ordinal);
			return Each(aFound, iPair => new JsonObject {
				["key"] = iPair.Key, ["value"] = iPair.Value.Value?.DeepClone(), ["created_at"] = Time(iPair.Value.CreatedAt), ["updated_at"] = Time(iPair.Value.UpdatedAt)
			});
		});
		On("GET", "/data/keys", iCall => Each(MyData(iCall).Keys.OrderBy(iKey => iKey, StringComparer.Ordinal), iKey => (JsonNode)iKey));
		On("POST", "/data", iCall => {
			if (iCall.Body is not JsonObject aPairs || aPairs.Count == 0 || aPairs.Any(iPair => iPair.Key.Length == 0)) {
				throw new Fail(400, "the body must be a JSON object of keys and values");
			}
			DateTime aNow = DateTime.UtcNow;
			var aData = MyData(iCall);
			foreach (var (aKey, aValue) in aPairs) {
				if (!aData.TryGetValue(aKey, out Entry aEntry)) {
					aData[aKey] = aEntry = new Entry { CreatedAt = aNow };
				}
				aEntry.Value = aValue?.DeepClone();
				aEntry.UpdatedAt = aNow;
			}
			return aPairs.DeepClone();
		});
		On("DELETE", "/data/key/{**key}", iCall => MyData(iCall).Remove(iCall.Arg("key")) ? Done() : throw new Fail(404, "no data under key " + iCall.Arg("key")));
		On("GET", "/custom_messages", iCall => {
			DateTime? aSince = When(iCall, "created_at");
			var aMine = sStore.CustomMessages.Where(iNotice => iNotice.AppId == iCall.User.AppId && (iNotice.UserId == null || iNotice.UserId == iCall.User.Id) && (aSince == null || iNotice.CreatedAt >= aSince));
			return Paged(iCall, "custom_messages", aMine.Reverse(), NoticeJson);
		});
		On("GET", "/direct_messages/{id}", iCall => {
			Notice aMessage = sStore.DirectMessages.GetValueOrDefault(iCall.Arg("id"));
			return aMessage != null && aMessage.UserId == iCall.User.Id ? NoticeJson(aMessage) : throw new Fail(404, "direct message " + iCall.Arg("id") + " not found");
		});
		On("POST", "/developer/custom_messages", iCall => {
			string aApp = Developer(iCall), aUser = iCall.Opt("user_id");
			if (aUser != null && Find(sStore.Users, aUser, "user").AppId != aApp) {
				throw new Fail(404, "user " + aUser + " not found");
			}
			JsonObject aParams;
			try {
				aParams = JsonNode.Parse(iCall.Opt("params") ?? "{}") as JsonObject ?? throw new Fail(400, "params must be a JSON object");
			} catch (JsonException) {
				throw new Fail(400, "params must be a JSON object");
			}
			var aMessage = new Notice { Id = sStore.NewId("cm"), AppId = aApp, UserId = aUser, Action = iCall.Need("action"), Params = aParams, CreatedAt = DateTime.UtcNow };
			sStore.CustomMessages.Add(aMessage);
			return NoticeJson(aMessage);
		}, false);
		On("POST", "/developer/direct_messages", iCall => {
			string aApp = Developer(iCall);
			User aUser = Find(sStore.Users, iCall.Need("user_id"), "user");
			if (aUser.AppId != aApp) {
				throw new Fail(404, "user " + aUser.Id + " not found");
			}
			var aMessage = new Notice { Id = sStore.NewId("dm"), AppId = aApp, UserId = aUser.Id, Subject = iCall.Need("subject"), Text = iCall.Need("text"), CreatedAt = DateTime.UtcNow };
			sStore.DirectMessages[aMessage.Id] = aMessage;
			return NoticeJson(aMessage);
		}, false);
		On("GET", "/deleted_resources", iCall => {
			string aType = iCall.Opt("resource_type");
			DateTime? aSince = When(iCall, "deleted_at");
			var aFound = sStore.DeletedResources.Where(iGone => (aType == null || iGone.Type == aType) && (aSince == null || iGone.DeletedAt >= aSince));
			return Paged(iCall, "resources", aFound, iGone => new JsonObject { ["resource_type"] = iGone.Type, ["resource_id"] = iGone.Id, ["deleted_at"] = Time(iGone.DeletedAt) });
		});
	}
}
