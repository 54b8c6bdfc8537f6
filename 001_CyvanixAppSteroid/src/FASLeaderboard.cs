using UnityEngine;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// ランキング機能のラッパー
	/// </summary>
	public class FASLeaderboard
	{
		/// <summary>
		/// 集計スパンの列挙体
		/// </summary>
		public enum TotalizeSpan
		{
			/// <summary>
			/// These values are cast directly to LeaderboardService.TotalizeSpan, so they must stay
			/// in step with that enum.
			/// </summary>
			Daily = 0,		/// デイリー
			Weekly = 1,		/// ウィークリー
			Total = 2, 		/// 全期間
		}

		/// <summary>
		/// These start-time fields are only stored here. Nothing in this class sends them to the
		/// service.
		/// </summary>
		public static int dailyStartTimeHour;					/// デイリー集計の開始時刻 - 時間
		public static int dailyStartTimeMinute;					/// デイリー集計の開始時刻 - 分
		public static System.DayOfWeek weeklyStartDayOfWeek;	/// ウィークリー集計の開始曜日
		public static int weeklyStartTimeHour;					/// ウィークリー集計の開始時刻 - 時間
		public static int weeklyStartTimeMinute;				/// ウィークリー集計の開始時刻 - 分
		/// <summary>
		/// The default offset of 0 means UTC unless it is set by SetTotalizationClockUtcOffset.
		/// </summary>
		public static int utcOffset = 0;						/// 集計タイムゾーンを指定する場合の、UTCオフセット

		/// <summary>
		/// 集計期間の区切りをUTCオフセットを設定して取得したい場合に設定します。
		/// </summary>
		/// <param name="utcOffset">サーバアプリに登録した値を手動で設定してください</param>
		public static void SetTotalizationClockUtcOffset(int utcOffset)
		{
			// The offset is stored without range checks. It should match the value registered on
			// the server.
			FASLeaderboard.utcOffset = utcOffset;
		}

		/// <summary>
		/// 日間集計の開始時刻を指定します
		/// </summary>
		public static void SetDailyTotalizationStartTime(int hour, int minute)
		{
			// Out-of-range input is clamped, not rejected. For example, 25:70 becomes 23:59 and -1
			// becomes 0.
			dailyStartTimeHour = Mathf.Clamp(hour, 0, 23);
			dailyStartTimeMinute = Mathf.Clamp(minute, 0, 59);
		}

		/// <summary>
		/// 週間集計の開始曜日および開始時刻を指定します
		/// </summary>
		public static void SetWeeklyTotalizationStartTime(System.DayOfWeek dayOfWeek, int hour, int minute)
		{
			// The day of week is stored as given, with no clamping.
			weeklyStartDayOfWeek = dayOfWeek;
			// This uses the same clamping as the daily start time: hours are kept in 0 to 23 and
			// minutes in 0 to 59.
			weeklyStartTimeHour = Mathf.Clamp(hour, 0, 23);
			weeklyStartTimeMinute = Mathf.Clamp(minute, 0, 59);
		}

		/// <summary>
		/// リーダーボードの一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetLeaderboards(System.Action<IList<Leaderboard>, Error> callback)
		{
			FAS.Instance.Client.LeaderboardService.GetLeaderboardList(callback);
		}

		/// <summary>
		/// 指定したリーダーボードの情報を取得します
		/// </summary>
		/// <param name="leaderboardId">リーダーボードのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetLeaderboard(string leaderboardId, System.Action<Leaderboard, Error> callback)
		{
			FAS.Instance.Client.LeaderboardService.GetLeaderboard(leaderboardId, callback);
		}

		/// <summary>
		/// 指定したリーダーボードにスコアを報告します
		/// </summary>
		/// <param name="leaderboardId">ランキングを記録するリーダーボードのId</param>
		/// <param name="value">報告する数値</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void ReportScore(string leaderboardId, int value, System.Action<Score, Error> callback)
		{
			// The score is forwarded as an int, and no check is made here.
			FAS.Instance.Client.LeaderboardService.ReportScore(leaderboardId, value, callback);
		}

		/// <summary>
		/// 指定したスコアの情報を取得します
		/// </summary>
		/// <param name="leaderboardId">取得するスコアが置かれているリーダーボードのID</param>
		/// <param name="scoreId">取得するスコアのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetScore(string leaderboardId, string scoreId, System.Action<Score, Error> callback)
		{
			FAS.Instance.Client.LeaderboardService.GetScore(leaderboardId, scoreId, callback);
		}

		/// <summary>
		/// 現在の順位を取得します
		/// </summary>
		/// <param name="leaderboardId">取得するリーダーボードId</param>
		/// <param name="span">取得する集計スパン</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetRanking(string leaderboardId, TotalizeSpan span, System.Action<IList<Score>, ListMeta, Error> callback)
		{
			// This is a numeric cast between the two enums. Daily=0, Weekly=1 and Total=2 must
			// match the service enum values.
			var totalizeSpan = (LeaderboardService.TotalizeSpan)span;
			// The false argument is passed the same way in every GetRanking call in this class.
			FAS.Instance.Client.LeaderboardService.GetRanking(leaderboardId, totalizeSpan, false, LeaderboardService.DefaultPageNumber, callback);
		}

		/// <summary>
		/// 現在の順位を取得します
		/// </summary>
		/// <param name="leaderboardId">取得するリーダーボードId</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetRanking(string leaderboardId, System.Action<IList<Score>, ListMeta, Error> callback)
		{
			// This overload passes DateTime.MinValue to a different service overload in place of a
			// span.
			FAS.Instance.Client.LeaderboardService.GetRanking(leaderboardId, System.DateTime.MinValue, false, LeaderboardService.DefaultPageNumber, callback);
		}

		/// <summary>
		/// 指定したページと集計スパンで現在の順位を取得します
		/// </summary>
		/// <param name="leaderboardId">取得するリーダーボードId</param>
		/// <param name="span">取得する集計スパン</param>
		/// <param name="page">取得するページ</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetRanking(string leaderboardId, TotalizeSpan span, uint page, System.Action<IList<Score>, ListMeta, Error> callback)
		{
			var totalizeSpan = (LeaderboardService.TotalizeSpan)span;
			// This is like the span overload above, but with the caller's page instead of the
			// default page.
			FAS.Instance.Client.LeaderboardService.GetRanking(leaderboardId, totalizeSpan, false, page, callback);
		}

		/// <summary>
		/// 指定したユーザの現在の順位を返します
		/// </summary>
		/// <param name="leaderboardId">ユーザが記録したリーダーボードのId</param>
		/// <param name="userId">取得するユーザのID</param>
		/// <param name="span">取得する集計スパン</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetUserRanking(string leaderboardId, string userId, TotalizeSpan span, System.Action<Rank, Error> callback)
		{
			var totalizeSpan = (LeaderboardService.TotalizeSpan)span;
			// The user ranking uses the same span cast and the same false flag as GetRanking.
			FAS.Instance.Client.LeaderboardService.GetUserRanking(leaderboardId, userId, totalizeSpan, false, callback);
		}

		/// <summary>
		/// 指定したユーザの現在の順位を返します
		/// </summary>
		/// <param name="leaderboardId">ユーザが記録したリーダーボードのId</param>
		/// <param name="userId">取得するユーザのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetUserRanking(string leaderboardId, string userId, System.Action<Rank, Error> callback)
		{
			// DateTime.MinValue is passed as in the GetRanking overload without a span.
			FAS.Instance.Client.LeaderboardService.GetUserRanking(leaderboardId, userId, System.DateTime.MinValue, false, callback);
		}
	}
}
