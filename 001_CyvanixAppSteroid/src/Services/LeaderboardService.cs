/*
 * Wraps the leaderboard HTTP endpoints: listing leaderboards, fetching one, posting a score,
 * reading a score, and reading rankings for a whole board or for one user. Each request method
 * first checks client.AccessToken. When the token is not valid, it asks client.UserServece.ReLogIn
 * and reruns itself with the same arguments, or reports Error.ErrorCode.NotLogIn if login fails.
 * Requests carry the same four headers and go through FAS.Instance.WWWRunner. An unaccepted status
 * (only 200, or 200 and 201 when posting a score) comes back as an Error built from the status and
 * body; otherwise the caller gets the parsed model plus any parse error. Daily and weekly rankings
 * first turn the span into a UTC start time computed from the FASLeaderboard settings.
 */
using System;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services
{
	public class LeaderboardService
	{
		/// <summary>
		/// Keeps the client whose access token and user service every request method checks before
		/// sending anything.
		/// </summary>
		public LeaderboardService(Client client)
		{
			this.client = client;
		}

		/// <summary>
		/// Page sentinel: when a caller asks for this page, the page query parameter is left off
		/// the URL entirely.
		/// </summary>
		public static readonly uint DefaultPageNumber = 1;

		/// <summary>
		/// Chooses the ranking window: Daily and Weekly become a computed start time, and Total
		/// sends no start_time at all.
		/// </summary>
		public enum TotalizeSpan
		{
			Daily,
			Weekly,
			Total,
		}

		protected Client client;

		public void GetLeaderboardList(Action<IList<Leaderboard>, Error> callback)
		{
			GetLeaderboardList(DefaultPageNumber, callback);
		}

		public void GetLeaderboardList(uint page, Action<IList<Leaderboard>, Error> callback)
		{
			if (!client.AccessToken.IsValid ()) {
				client.UserServece.ReLogIn (delegate(Error loginError) {
					if (loginError == null) {
						// On successful re-login the same call runs again, which re-checks the
						// token before building headers, so the fresh token is the one sent.
						GetLeaderboardList (page, callback);
					} else {
						// Login failure still invokes the callback, with an empty list rather than
						// null.
						callback(new List<Leaderboard>(), new Error(Error.ErrorCode.NotLogIn));
					}
				});

				// Without this return the request would also go out now with the invalid token,
				// alongside the retry.
				return;
			}

			Error error = null;
			IList<Leaderboard> leaderboards;

			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add (FAS.HeaderApplicationId, FAS.Instance.Uuid);
			// The SDK version header is the platform and version joined by a slash.
			headers.Add (FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
			// Page 3 yields .../leaderboards?page=3, while page 1 yields plain .../leaderboards.
			var request = new WWWRequest (
				uriString: FAS.SchemeHttps + "://" + FAS.Host + "/leaderboards" + (page != DefaultPageNumber ? "?page=" + page : string.Empty),
				headers: headers,
				method: Method.GET);

			FAS.Instance.WWWRunner.DoRequest (request, delegate(WWWRequest response) {
				if (response.Status != 200) {
					error = new Error (response.Status, response.Text);
					callback (new List<Leaderboard>(), error);
					return;
				}

				// The callback receives whatever the parser produced, so a parse problem arrives
				// as error next to the list value.
				Leaderboard.ParseJsonLeaderboardList (response.Text, out leaderboards, out error);
				callback (leaderboards, error);
			});
		}

		public void GetLeaderboard(string leaderboardId, Action<Leaderboard, Error> callback)
		{
			GetLeaderboard(leaderboardId, DefaultPageNumber, callback);
		}

		public void GetLeaderboard(string leaderboardId, uint page, Action<Leaderboard, Error> callback)
		{
			if (!client.AccessToken.IsValid ()) {
				client.UserServece.ReLogIn (delegate(Error loginError) {
					if (loginError == null) {
						GetLeaderboard (leaderboardId, page, callback);
					} else {
						// Single-item methods report login failure with a null model, unlike the
						// list methods, which pass an empty list.
						callback(null, new Error(Error.ErrorCode.NotLogIn));
					}
				});
				return;
			}

			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add (FAS.HeaderApplicationId, FAS.Instance.Uuid);
			headers.Add (FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
			var request = new WWWRequest (
				uriString: FAS.SchemeHttps + "://" + FAS.Host + "/leaderboards/" + leaderboardId + (page != DefaultPageNumber ? "?page=" + page : string.Empty),
				headers: headers,
				method: Method.GET);
			Error error = null;
			FAS.Instance.WWWRunner.DoRequest (request, delegate(WWWRequest response) {
				if (response.Status != 200) {
					error = new Error (response.Status, response.Text);
					callback (null, error);
					return;
				}

				var leaderboard = Leaderboard.ParseJson (response.Text, out error);
				callback (leaderboard, error);
			});
		}

		public void ReportScore(string leaderboardId, int value, Action<Score, Error> callback)
		{
			// DateTime.MinValue marks "no creation time"; the full overload then leaves created_at
			// out of both the form and the signed parameters.
			ReportScore(leaderboardId, value, DateTime.MinValue, callback);
		}

		public void ReportScore(string leaderboardId, int value, DateTime createdAt, Action<Score, Error> callback)
		{
			if (!client.AccessToken.IsValid ()) {
				client.UserServece.ReLogIn (delegate(Error loginError) {
					if (loginError == null) {
						ReportScore(leaderboardId, value, createdAt, callback);
					} else {
						callback(null, new Error(Error.ErrorCode.NotLogIn));
					}
				});
				return;
			}

			Score score = null;
			Error error = null;

			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add (FAS.HeaderApplicationId, FAS.Instance.Uuid);
			headers.Add (FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

			// The form body and secureParams carry the same name=value pairs in the same order:
			// the signature is computed over secureParams while the body is sent from the form,
			// and every field here goes into both.
			var wwwForm = new UnityEngine.WWWForm();
			wwwForm.AddField("leaderbord_id", leaderboardId);
			wwwForm.AddField("value", value);

			List<string> secureParams = new List<string> ();
			secureParams.Add("leaderbord_id=" + leaderboardId);
			secureParams.Add("value="+value);

			if (createdAt.CompareTo(DateTime.MinValue) != 0) {
				// Format "s" is the sortable pattern yyyy-MM-ddTHH:mm:ss with no offset, so the
				// value is sent as given, without time-zone conversion.
				wwwForm.AddField ("created_at", createdAt.ToString("s"));
				secureParams.Add ("created_at=" + createdAt.ToString("s"));
			}

			string url = FAS.SchemeHttps + "://" + FAS.Host + "/leaderboards/" + leaderboardId + "/scores";

			// Signing is asynchronous, so the POST is only built and sent inside this callback,
			// once the security token and signature exist. A signing error goes straight to the
			// caller and nothing is posted.
			FAS.Instance.Client.SecurityService.GenerateSignature (
				httpMethod: "POST",
				url: url,
				parameters: secureParams,
				callback: delegate(string securityToken, string signature, Error _error) {
					if (_error != null) {
						callback(null, _error);
						return;
					}

					// The value takes the form security_token="...",signature="..." and is added
					// to the header dictionary built above, which the closure captures.
					headers.Add (FAS.HeaderSignature, "security_token=\"" + securityToken + "\",signature=\"" + signature + "\"");

					var request = new WWWRequest (
						uriString: url,
						headers: headers,
						method: Method.POST,
						data: wwwForm.data);

					FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
						// Score creation accepts both 200 and 201; any other status becomes an
						// Error from the status and body.
						if (!((response.Status == 200) || (response.Status == 201))) {
							error = new Error (response.Status, response.Text);
							callback (null, error);
							return;
						}

						score = Score.ParseJson (response.Text, out error);
						callback (score, error);
					});
				}
				);
		}

		public void GetScore(string leaderboardId, string scoreId, Action<Score, Error> callback)
		{
			if (!client.AccessToken.IsValid ()) {
				client.UserServece.ReLogIn (delegate(Error loginError) {
					if (loginError == null) {
						GetScore(leaderboardId, scoreId, callback);
					} else {
						callback(null, new Error(Error.ErrorCode.NotLogIn));
					}
				});
				return;
			}

			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add (FAS.HeaderApplicationId, FAS.Instance.Uuid);
			headers.Add (FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

			var request = new WWWRequest (
				uriString: FAS.SchemeHttps + "://" + FAS.Host + "/leaderboards/" + leaderboardId + "/scores/" + scoreId,
				headers: headers,
				method: Method.GET);

			Error error = null;

			FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
				if (response.Status != 200) {
					error = new Error (response.Status, response.Text);
					callback (null, error);
					return;
				}
				var score = Score.ParseJson (response.Text, out error);
				callback (score, error);
			});
		}

		/// <summary>
		/// Returns the UTC instant at which the current daily window opened, using
		/// FASLeaderboard.utcOffset in hours and the daily start hour and minute.
		/// </summary>
		DateTime CalcDailyStartTime()
		{
            // Shift now into the leaderboard's local time and take that date at
            // the configured daily start time. Example: with utcOffset 9, start 05:00 and now
            // 2024-01-10 22:00 UTC, local now is 2024-01-11 07:00, so the candidate is 2024-01-11
            // 05:00 local.
            var localNow = DateTime.UtcNow.AddHours(FASLeaderboard.utcOffset);

			// Built with DateTimeKind.Utc although it holds local wall time; AddDays and AddHours
			// keep that kind, so the result formats with a Z suffix under "O".
			var dailyStartTime = new DateTime(localNow.Year, localNow.Month, localNow.Day
				, FASLeaderboard.dailyStartTimeHour
				, FASLeaderboard.dailyStartTimeMinute
				, 0
				, DateTimeKind.Utc);

			// If today's start is still ahead of local now, the current window began the day
			// before. Example: with start 05:00 and local now 03:00, the candidate 05:00 is later,
			// so it moves back to 05:00 of the previous day.
			if (dailyStartTime.CompareTo (DateTime.UtcNow.AddHours(FASLeaderboard.utcOffset)) > 0) {
				dailyStartTime = dailyStartTime.AddDays (-1);
			}

			// Convert the local start back to UTC by undoing the offset. In the example,
			// 2024-01-11 05:00 local becomes 2024-01-10 20:00 UTC.
			dailyStartTime = dailyStartTime.AddHours (-FASLeaderboard.utcOffset);

			return dailyStartTime;
		}

		/// <summary>
		/// Returns the UTC instant at which the current weekly window opened, using the weekly
		/// start day, hour and minute in the same local-time frame as the daily calculation.
		/// </summary>
		DateTime CalcWeeklyStartTime()
		{
			var base_date = DateTime.UtcNow.AddHours(FASLeaderboard.utcOffset);

            // Shift today into local time, then move it to the configured day of the same
            // Sunday-based week. The day-of-week difference ranges from -6 to +6, so the date may land
            // later in this week.
            var weekStartDay = base_date.AddDays(((int)FASLeaderboard.weeklyStartDayOfWeek) - ((int)base_date.DayOfWeek));
            
			var weeklyStartTime = new DateTime(weekStartDay.Year, weekStartDay.Month, weekStartDay.Day
				, FASLeaderboard.weeklyStartTimeHour
				, FASLeaderboard.weeklyStartTimeMinute
				, 0
				, DateTimeKind.Utc);

			// Example: start day Monday 00:00, local now Sunday 10:00. Sunday is 0 and Monday 1,
			// so the date moves forward one day to Monday. That is later than now, so it is pulled
			// back seven days to the previous Monday.
			if (weeklyStartTime.CompareTo (DateTime.UtcNow.AddHours(FASLeaderboard.utcOffset)) > 0) {
				weeklyStartTime = weeklyStartTime.AddDays (-7);
			}

			// Undo the offset so the start is returned as UTC.
			weeklyStartTime = weeklyStartTime.AddHours (-FASLeaderboard.utcOffset);

			return weeklyStartTime;
		}

		public void GetRanking(string leaderboardId, TotalizeSpan span, bool onlyFriends, uint page, Action<IList<Score>, ListMeta, Error> callback)
		{
			if (span == TotalizeSpan.Daily) {
				GetRanking (leaderboardId, CalcDailyStartTime (), onlyFriends, page, callback);
				return;
			}

			if (span == TotalizeSpan.Weekly) {
				GetRanking (leaderboardId, CalcWeeklyStartTime (), onlyFriends, page, callback);
				return;
			}

			// Total passes DateTime.MinValue, which the DateTime overload treats as "send no
			// start_time".
			GetRanking (leaderboardId, DateTime.MinValue, onlyFriends, page, callback);
		}

		public void GetRanking(string leaderboardId, DateTime startTime, bool onlyFriends, uint page, Action<IList<Score>, ListMeta, Error> callback)
		{
			if (!client.AccessToken.IsValid ()) {
				client.UserServece.ReLogIn (delegate(Error loginError) {
					if (loginError == null) {
						GetRanking (leaderboardId, startTime, onlyFriends, page, callback);
					} else {
						callback(new List<Score>(), null, new Error(Error.ErrorCode.NotLogIn));
					}
				});

				return;
			}

			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add (FAS.HeaderApplicationId, FAS.Instance.Uuid);
			headers.Add (FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

			// Each set option adds one name=value pair. "O" is the round-trip ISO 8601 format,
			// with fractional seconds and the Z that a Utc-kind value carries.
			List<string> parameters = new List<string> ();
			if (startTime.CompareTo (DateTime.MinValue) != 0)
				parameters.Add ("start_time=" + startTime.ToString ("O"));
			if (onlyFriends)
				parameters.Add ("only_friends=true");
			if (page != DefaultPageNumber) {
				parameters.Add ("page=" + page);
			}
			// Pairs are joined with & after a leading ?, and with no pairs the URL ends in a bare
			// ?. Example: no start time, onlyFriends true and page 2 give
			// ?only_friends=true&page=2.
			string queryParameters = "?";

			for (int i = 0; i < parameters.Count; i++) {
				queryParameters += parameters [i];

				if (i != (parameters.Count - 1))
					queryParameters += "&";
			}
				

			var request = new WWWRequest (
				uriString: FAS.SchemeHttps + "://" + FAS.Host + "/leaderboards/" + leaderboardId + "/ranking" + queryParameters,
				headers: headers,
				method: Method.GET);

			Error error = null;

			FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
				if (response.Status != 200) {
					error = new Error (response.Status, response.Text);
					// Ranking failures pass an empty score list and a null meta.
					callback (new List<Score>(), null, error);
					return;
				}
				IList<Score> scores;
				ListMeta meta = null;

				// The parser fills meta as well as scores, and both go to the callback together
				// with any parse error.
				Score.ParseJsonScoreList (response.Text, out meta, out scores, out error);
				callback (scores, meta, error);
			});
		}

		/// <summary>
		/// Same span-to-start-time dispatch as GetRanking, but this overload has no page argument.
		/// </summary>
		public void GetUserRanking(string leaderboardId, string userId, TotalizeSpan span, bool onlyFriends, Action<Rank, Error> callback)
		{
			if (span == TotalizeSpan.Daily) {
				GetUserRanking (leaderboardId, userId, CalcDailyStartTime (), onlyFriends, callback);
				return;
			}

			if (span == TotalizeSpan.Weekly) {
				GetUserRanking (leaderboardId, userId, CalcWeeklyStartTime (), onlyFriends, callback);
				return;
			}

			GetUserRanking (leaderboardId, userId, DateTime.MinValue, onlyFriends, callback);
		}

		public void GetUserRanking(string leaderboardId, string userId, DateTime startTime, bool onlyFriends, Action<Rank, Error> callback)
		{
			if (!client.AccessToken.IsValid ()) {
				client.UserServece.ReLogIn (delegate(Error loginError) {
					if (loginError == null) {
						GetUserRanking (leaderboardId, userId, startTime, onlyFriends, callback);
					} else {
						callback(null, new Error(Error.ErrorCode.NotLogIn));
					}
				});

				return;
			}

			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add (FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add (FAS.HeaderApplicationId, FAS.Instance.Uuid);
			headers.Add (FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

			// Same query rules as GetRanking, minus page; an all-time, non-friends request ends in
			// .../users/{userId}/rank? with an empty query.
			List<string> parameters = new List<string> ();
			if (startTime.CompareTo (DateTime.MinValue) != 0)
				parameters.Add ("start_time=" + startTime.ToString ("O"));
			if (onlyFriends)
				parameters.Add ("only_friends=true");
			string queryParameters = "?";

			for (int i = 0; i < parameters.Count; i++) {
				queryParameters += parameters [i];

				if (i != (parameters.Count - 1))
					queryParameters += "&";
			}
				
				
			var request = new WWWRequest (
				uriString: FAS.SchemeHttps + "://" + FAS.Host + "/leaderboards/" + leaderboardId + "/users/" + userId + "/rank" + queryParameters,
				headers: headers,
				method: Method.GET);

			Error error = null;

			FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
				if (response.Status != 200) {
					error = new Error (response.Status, response.Text);
					callback (null, error);
					return;
				}

				// The local is named meta but holds the parsed Rank, which is what the callback
				// receives.
				var meta = Rank.ParseJson (response.Text, out error);
				callback (meta, error);
			});
		}

	}
}
