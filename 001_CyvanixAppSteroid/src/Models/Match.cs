/*
 * Parses a matchmaking match from server JSON, including its status, timestamps, segment and the
 * nested lists of Player and Group objects. ParseJson checks for an error reply and otherwise
 * calls ParseMatchDictionary. That method parses players first, and groups only when every player
 * succeeded. A nested failure leaves an empty list and a set error but still returns the Match,
 * and ParseJson then returns null because error is non-null.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Cyvanix.AppSteroid.Models {
    public class Match {

        /// <summary>
        /// Enum.Parse in ParseMatchDictionary accepts a member name case-insensitively or a numeric
        /// string, so "complete" and "3" both give Complete.
        /// </summary>
        public enum Statuses {
            /// <summary>
            /// 無効
            /// </summary>
            None = 0,
            /// <summary>
            /// 招待中のマッチ
            /// </summary>
            Waiting = 1,
            /// <summary>
            /// 各ユーザが承認中のマッチ
            /// </summary>
            Inviting = 2,
            /// <summary>
            /// 準備完了したマッチ
            /// </summary>
            Complete = 3,
            /// <summary>
            /// 削除済みのマッチ
            /// </summary>
            Disposed = 4
        }

        public Match() {
        }

        /// <summary>
        /// id starts empty rather than null, so a match parsed without an id key still reports an
        /// empty string.
        /// </summary>
        string id = string.Empty;

        /// <summary>
        /// マッチメイキングのマッチに固有のID
        /// </summary>
        public string Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        /// <summary>
        /// マッチメイキングのマッチのステータス
        /// </summary>
        public Statuses Status { get; protected set; }

        string _segment;

        protected string Segment {
            set {
                _segment = value;
            }
        }

        DateTime _createdAt;

        /// <summary>
        /// マッチメイキングのマッチが開始された日時
        /// </summary>
        protected DateTime CreatedAt {
            set {
                _createdAt = value;
            }
        }

        /// <summary>
        /// マッチメイキングのマッチがステータス更新された日時
        /// </summary>
        public DateTime UpdatedAt { get; protected set; }

        /// <summary>
        /// マッチメイキングのマッチに参加するプレイヤー
        /// </summary>
        public List<Player> Players { get; protected set; }

        public List<Group> Groups { get; protected set; }

        public static Match ParseJson(string json, out Error error) {
            Match match;
            try {
                IDictionary dict = (IDictionary)Json.Deserialize(json);
                if (dict["error"] != null) {
                    match = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                match = ParseMatchDictionary(dict, out error);
                
                // ParseMatchDictionary can return a Match together with a nested error, so the
                // result is dropped when error is set, not when the result is null.
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        Debug.LogError(json);
                    }
                    return null;
                }
                return match;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static Match ParseMatchDictionary(IDictionary dict, out Error error) {
            var match = new Match();

            try {
                error = null;

                if (dict.Contains("id")) {
                    match.Id = (string)dict["id"];
                }

                if (dict.Contains("status")) {
                    // The inner try keeps an unknown status from failing the whole match: an
                    // unrecognised name becomes None instead of InvalidJson.
                    try {
                        match.Status = (Statuses)Enum.Parse(typeof(Statuses), (string)dict["status"], true);
                    } catch {
                        match.Status = Statuses.None;
                    }
                }

                if (dict.Contains("created_at")) {
                    match.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }

                if (dict.Contains("updated_at")) {
                    match.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);
                }

                if (dict.Contains("segment")) {
                    match.Segment = (string)dict["segment"];
                }

                // Every returned match gets a Players and a Groups list, even without the keys, so
                // callers can enumerate them without null checks.
                match.Players = new List<Player>();
                if (dict.Contains("players")) {
                    IList playersList = (IList)dict["players"];
                    foreach (IDictionary playerDict in playersList) {
                        error = null;
                        Player player = Player.ParsePlayerDictionary(playerDict, out error);
                        // The first bad player clears every player parsed so far and stops the
                        // loop. error stays set, which also makes the groups block below skip.
                        if (error != null) {
                            match.Players.Clear();
                            break;
                        }
                        match.Players.Add(player);
                    }
                }

                match.Groups = new List<Group>();
				if (error == null && dict.Contains("groups")) {
					IList groupsList = (IList)dict["groups"];
					foreach (IDictionary groupDict in groupsList) {
						// Groups are skipped once a player has failed, so resetting here cannot
						// hide a player failure.
						error = null;
						Group group = Group.ParseGroupDictionary(groupDict, out error);
						// A bad group clears the groups but keeps the players, and error stays set
						// for the caller.
						if (error != null) {
							match.Groups.Clear();
							break;
						}
						match.Groups.Add(group);
					}
				}
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }

            return match;
        }
    }
}
