// Stands in for the game's server: the endpoints that the game's ServerAPIs call, under /api/v1 (the
// path of the game's base URL), answered from GameStore in the shapes its ServerTypes read.
// As the client builds them (002_ST/src/ServerAPI.cs): GET sends its parameters in the query, POST as
// a JSON object in the body; every request carries app_authen_token, and those made for the player
// carry user_id and access_token. Every answer is HTTP 200 with a JSON object: success true and the
// data, or success false with message, status and error_code (a missing or wrong parameter, an
// unknown user or access token, a wrong challenge token...), which the game reads only from a 200.
// Not the game's API: POST /admin/m_events/{id}/finish ends an event now (see GameStore), and
// GET /images/{name} serves the blank image that the events' banner URLs name.
using System.Text.Json;

/// <summary>
/// Maps the game server's routes; the version answered is the --version setting.
/// </summary>
public static class GameServer
{
	static GameStore sStore;

	public static void Map(RouteGroupBuilder iGroup, string iVersion, string iHost)
	{
		sStore = new GameStore(iVersion, "http://" + iHost + "/images/");
		RouteGroupBuilder aAPI = iGroup.MapGroup("/api/v1");

		// Users
		aAPI.MapPost("/users", (HttpContext c) => Answer(c, p =>
		{
			GameStore.User aUser = sStore.SignIn(Long(p, "user_id", 0), Text(p, "name"), Text(p, "platform"), Text(p, "platform_user_id"));
			return Data("user", sStore.UserJson(aUser), "platforms", sStore.PlatformsJson(aUser));
		}));
		aAPI.MapPost("/users/{id:long}/update", (HttpContext c, long id) => Answer(c, p =>
		{
			GameStore.User aMyself = Me(p);
			sStore.Rename(aMyself, id, Text(p, "name"));
			return Data("user", sStore.UserJson(aMyself), "platforms", sStore.PlatformsJson(aMyself));
		}));

		// Invitations and friends
		aAPI.MapPost("/invitations", (HttpContext c) => Answer(c, p =>
		{
			sStore.Invite(Me(p), Text(p, "platform"), List(p, "platform_user_ids"));
			return Data();
		}));
		aAPI.MapPost("/friendships", (HttpContext c) => Answer(c, p =>
		{
			sStore.Befriend(Me(p), Text(p, "platform"), List(p, "platform_user_ids"));
			return Data();
		}));
		aAPI.MapGet("/friends", (HttpContext c) => Answer(c, p => Data("friends", sStore.FriendsJson(Me(p)))));

		// Versions: the one version is the server's setting.
		aAPI.MapGet("/versions/lastest", (HttpContext c) => Answer(c, p => Data("version", VersionJson())));

		// Rewards (master data: Menu_Reward asks without a log-in) and gifts
		aAPI.MapGet("/m_achievements", (HttpContext c) => Answer(c, p => Data("m_achievements", sStore.Achievements(Need(p, "m_event_id", Long)))));
		aAPI.MapGet("/gifts", (HttpContext c) => Answer(c, p => Data("gifts", sStore.Gifts(Me(p)))));
		aAPI.MapPost("/gifts/{id:long}/update", (HttpContext c, long id) => Answer(c, p => Data("gift", sStore.ReceiveGift(Me(p), id))));

		// Stages
		aAPI.MapPost("/stage_challenges", (HttpContext c) => Answer(c, p =>
		{
			GameStore.User aMyself = Me(p);
			return Data("stage_challenge", sStore.CreateChallenge(aMyself, (int)Need(p, "m_stage_id", Long)));
		}));
		aAPI.MapPost("/m_stages/{id:long}/update", (HttpContext c, long id) => Answer(c, p =>
		{
			GameStore.User aMyself = Me(p);
			return Data("ranking", sStore.UpdateStageScore(aMyself, (int)id, Need(p, "stage_challenge_id", Long), Need(p, "stage_token", Text), (int)Need(p, "score", Long)));
		}));
		aAPI.MapGet("/m_stages/{id:long}/ranking", (HttpContext c, long id) => Answer(c, p => Data("ranking", sStore.Ranking(Me(p), "stage", id))));
		aAPI.MapGet("/m_stages/{id:long}/rankings", (HttpContext c, long id) => Answer(c, p => Rankings(p, "stage", id)));

		// Events
		aAPI.MapGet("/m_events", (HttpContext c) => Answer(c, p => Data("events", sStore.Events())));
		aAPI.MapGet("/m_events/{id:long}", (HttpContext c, long id) => Answer(c, p => Data("event", sStore.EventOf(id, MeIfGiven(p)))));
		aAPI.MapPost("/m_events/{id:long}/join", (HttpContext c, long id) => Answer(c, p =>
		{
			sStore.JoinEvent(Me(p), id);
			return Data();
		}));
		aAPI.MapPost("/m_events/{id:long}/update", (HttpContext c, long id) => Answer(c, p =>
		{
			GameStore.User aMyself = Me(p);
			return Data("ranking", sStore.UpdateEventScore(aMyself, id, Need(p, "stage_challenge_id", Long), Need(p, "stage_token", Text), (int)Need(p, "score", Long)));
		}));
		aAPI.MapGet("/m_events/{id:long}/ranking", (HttpContext c, long id) => Answer(c, p => Data("ranking", sStore.Ranking(Me(p), "event", id))));
		aAPI.MapGet("/m_events/{id:long}/rankings", (HttpContext c, long id) => Answer(c, p => Rankings(p, "event", id)));

		// Seasons
		aAPI.MapGet("/m_seasons", (HttpContext c) => Answer(c, p => Data("seasons", sStore.Seasons())));
		aAPI.MapGet("/m_seasons/{id:long}/ranking", (HttpContext c, long id) => Answer(c, p => Data("ranking", sStore.Ranking(Me(p), "season", id))));

		aAPI.MapFallback((HttpContext c) => Answer(c, p => throw new GameStore.Refusal(404, "not_found", "no such endpoint")));

		iGroup.MapPost("/admin/m_events/{id:long}/finish", (HttpContext c, long id) => Answer(c, p => Data("event", sStore.FinishEvent(id)), false));
		iGroup.MapGet("/images/{name}", (HttpContext c, string name) =>
		{
			Console.WriteLine("game: GET " + c.Request.Path + " -> image");
			return Results.Bytes(GameStore.BlankImage, "image/png");
		});
	}

	/// <summary>
	/// Reads the request's parameters, runs iHandler under the store's lock and answers its data
	/// with success true, or a refusal with success false; the answer is logged to stdout.
	/// </summary>
	static async Task Answer(HttpContext iContext, Func<Dictionary<string, object>, Dictionary<string, object>> iHandler, bool iIsGame = true)
	{
		Dictionary<string, object> aResult;
		try
		{
			Dictionary<string, object> aParams = await Read(iContext.Request);
			lock (sStore)
			{
				sStore.Settle();
				if (iIsGame) { Need(aParams, "app_authen_token", Text); }
				aResult = iHandler(aParams);
			}
			aResult["success"] = true;
		}
		catch (GameStore.Refusal aRefusal)
		{
			aResult = new Dictionary<string, object> { ["success"] = false, ["message"] = aRefusal.Message, ["status"] = aRefusal.Status, ["error_code"] = aRefusal.Code };
		}
		Console.WriteLine("game: " + iContext.Request.Method + " " + iContext.Request.Path + " -> " + (aResult["success"] is true ? "success" : "refused " + aResult["error_code"] + " " + aResult["message"]));
		await iContext.Response.WriteAsJsonAsync(aResult);
	}

	/// <summary>
	/// The query's values, then the JSON body's: strings, numbers and booleans as text, arrays as
	/// lists of text, null as null.
	/// </summary>
	static async Task<Dictionary<string, object>> Read(HttpRequest iRequest)
	{
		var aParams = new Dictionary<string, object>();
		foreach (var aPair in iRequest.Query)
		{
			aParams[aPair.Key] = aPair.Value.ToString();
		}
		string aBody = await new StreamReader(iRequest.Body).ReadToEndAsync();
		if (aBody.Trim().Length == 0) { return aParams; }
		JsonElement aRoot;
		try { aRoot = JsonDocument.Parse(aBody).RootElement; }
		catch (JsonException) { throw new GameStore.Refusal(400, "bad_request", "body is not JSON"); }
		if (aRoot.ValueKind != JsonValueKind.Object) { throw new GameStore.Refusal(400, "bad_request", "body is not a JSON object"); }
		foreach (JsonProperty aProperty in aRoot.EnumerateObject())
		{
			aParams[aProperty.Name] = aProperty.Value.ValueKind == JsonValueKind.Array
				? aProperty.Value.EnumerateArray().Select(Scalar).ToList()
				: Scalar(aProperty.Value);
		}
		return aParams;
	}

	static string Scalar(JsonElement iValue)
	{
		switch (iValue.ValueKind)
		{
		case JsonValueKind.String: return iValue.GetString();
		case JsonValueKind.Null: return null;
		default: return iValue.GetRawText();
		}
	}

	static string Text(Dictionary<string, object> iParams, string iName)
	{
		iParams.TryGetValue(iName, out object aValue);
		if (aValue is List<string>) { throw GameStore.Invalid(iName); }
		return (string)aValue;
	}

	static List<string> List(Dictionary<string, object> iParams, string iName)
	{
		iParams.TryGetValue(iName, out object aValue);
		if (aValue != null && !(aValue is List<string>)) { throw GameStore.Invalid(iName); }
		return (List<string>)aValue;
	}

	static long Long(Dictionary<string, object> iParams, string iName)
	{
		return Long(iParams, iName, 0);
	}

	/// <summary>
	/// A whole number, or iDefault when the parameter is missing or empty.
	/// </summary>
	static long Long(Dictionary<string, object> iParams, string iName, long iDefault)
	{
		string aText = Text(iParams, iName);
		if (string.IsNullOrEmpty(aText)) { return iDefault; }
		if (long.TryParse(aText, out long aValue)) { return aValue; }
		// A JSON writer may give whole numbers as 12.0.
		if (double.TryParse(aText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double aDouble) && aDouble == Math.Floor(aDouble)) { return (long)aDouble; }
		throw GameStore.Invalid(iName);
	}

	/// <summary>
	/// A parameter that must be given (and not empty), read by iRead.
	/// </summary>
	static T Need<T>(Dictionary<string, object> iParams, string iName, Func<Dictionary<string, object>, string, T> iRead)
	{
		if (string.IsNullOrEmpty(Text(iParams, iName))) { throw GameStore.Missing(iName); }
		return iRead(iParams, iName);
	}

	/// <summary>
	/// The player making the request, from user_id and access_token.
	/// </summary>
	static GameStore.User Me(Dictionary<string, object> iParams)
	{
		return sStore.Authenticate(Need(iParams, "user_id", Long), Need(iParams, "access_token", Text));
	}

	/// <summary>
	/// GetEvent sends the player when registered (user_id 0 otherwise).
	/// </summary>
	static GameStore.User MeIfGiven(Dictionary<string, object> iParams)
	{
		return Long(iParams, "user_id", 0) == 0 ? null : Me(iParams);
	}

	static Dictionary<string, object> Rankings(Dictionary<string, object> iParams, string iKind, long iID)
	{
		GameStore.User aMyself = Me(iParams);
		int aOffset = (int)Long(iParams, "offset", 0), aLimit = (int)Long(iParams, "limit", 100);
		return Data("rankings", sStore.Rankings(aMyself, iKind, iID, aOffset, aLimit, Text(iParams, "type")));
	}

	static Dictionary<string, object> VersionJson()
	{
		return new Dictionary<string, object> { ["id"] = 1, ["value"] = sStore.Version, ["description"] = "Version " + sStore.Version };
	}

	static Dictionary<string, object> Data(params object[] iPairs)
	{
		var aData = new Dictionary<string, object>();
		for (int i = 0; i + 1 < iPairs.Length; i += 2)
		{
			aData[(string)iPairs[i]] = iPairs[i + 1];
		}
		return aData;
	}
}
