using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// マッチメイキング関連機能のラッパー
	/// </summary>
	public class FASMatchMaking
	{
		/// <summary>
		/// 現在参加中のMatch
		/// </summary>
		public static Match currentMatch;

		/// <summary>
		/// 参加中のマッチに関連付けられたGameContext
		/// </summary>
		public static GameContext latestGameContext;

		/// <summary>
		/// The default minimum and maximum are both 2, so a default match has exactly two players.
		/// </summary>
		public static readonly uint DefaultMinNumberOfPlayers = 2;	/// デフォルトのマッチ成立に必要な最小プレイヤー数
		public static readonly uint DefaultMaxNumberOfPlayers = 2;	/// デフォルトのマッチ可能な最大プレイヤー数

		/// <summary>
		/// マッチメイキングのリクエストを作成します
		/// </summary>
		/// <param name="minNumberOfPlaysers">マッチ成立に必要な最小プレイヤー数</param>
		/// <param name="maxNumberOfPlaysers">マッチ可能な最大プレイヤー数</param>
		/// <param name="inviteUsers">マッチ申請のプッシュ通知を送信するユーザのIDリスト</param>
		/// <param name="invitationMessage">マッチ申請のプッシュ通知に含めるメッセージ</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void CreateMatchMakingRequest(uint? minNumberOfPlaysers, uint? maxNumberOfPlaysers,
				string[] inviteUsers, string invitationMessage, string segment, System.Action<MatchMakingRequest, Error> callback)
		{
			// A null minimum or maximum is forwarded as null. These defaults are not applied here.
			FAS.Instance.Client.MatchMakingService.CreateMatchMakingRequest(minNumberOfPlaysers, maxNumberOfPlaysers,
					inviteUsers, invitationMessage, segment, callback);
		}

		/// <summary>
		/// マッチメイキングのリクエストをキャンセルします
		/// </summary>
		/// <param name="requestId">キャンセルするrequestId</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void CancelMatchMakingRequest(string requestId, System.Action<Error> callback)
		{
			FAS.Instance.Client.MatchMakingService.CancelMatchMakingRequest(requestId, callback);
		}

		/// <summary>
		/// 現在のマッチメイキングの状態を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetMatchMakingRequest(System.Action<MatchMakingRequest, Error> callback)
		{
			// This takes no ID, so it reports the matchmaking request held by the service for the
			// current user.
			FAS.Instance.Client.MatchMakingService.GetMatchMakingRequest(callback);
		}

		/// <summary>
		/// マッチの情報を取得します
		/// </summary>
		/// <param name="matchId">対象のマッチID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetMatch(string matchId, System.Action<Match, Error> callback)
		{
			FAS.Instance.Client.MatchMakingService.GetMatch(matchId, callback);
		}

		/// <summary>
		/// ゲームコンテキストを取得します
		/// </summary>
		/// <param name="matchId">対象のマッチID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetGameContext(string matchId, System.Action<GameContext, Error> callback)
		{
			FAS.Instance.Client.MatchMakingService.GetGameContext(matchId, callback);
		}

		/// <summary>
		/// ゲームコンテキストを更新します
		/// </summary>
		/// <param name="matchId">対象のマッチID</param>
		/// <param name="json">ゲームコンテキストのJson</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void UpdateGameContext(string matchId, string json, System.Action<GameContext, Error> callback)
		{
			// The two null arguments are passed to the service in place of values that this
			// wrapper does not expose.
			FAS.Instance.Client.MatchMakingService.UpdateGameContext(matchId, json, null, null, callback);
		}

		/// <summary>
		/// マッチを終了します
		/// </summary>
		/// <param name="matchId">対象のマッチID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void DisposeMatch(string matchId, System.Action<Match, Error> callback)
		{
			// This does not clear currentMatch or latestGameContext, so the caller must reset
			// them.
			FAS.Instance.Client.MatchMakingService.DisposeMatch(matchId, callback);
		}
	}
}
