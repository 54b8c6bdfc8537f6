/*
 * Parses leaderboard definitions from server JSON: id, name, timestamps, which score type is used
 * and the ascend flag. ParseJson handles one leaderboard. ParseJsonLeaderboardList handles a bare
 * array or an object with a leaderboards member. Both pass each dictionary through
 * ParseLeaderboardDictionary. Error replies are detected with Contains, so an error key counts
 * even when its value is null.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models {
    public class Leaderboard {
        /// <summary>
        /// ParseSubmissionType maps the server's used_score_type strings onto these two values.
        /// </summary>
        public enum UsedScoreTypes {
            BestScore,
            RecentScore
        }

        public Leaderboard() {
        }

        public string Id { get; protected set; }

        DateTime _createdAt;
        protected DateTime CreatedAt {
            set {
                _createdAt = value;
            }
        }

        DateTime _updatedAt;

        protected DateTime UpdatedAt {
            set {
                _updatedAt = value;
            }
        }

        public string Name { get; protected set; }

        UsedScoreTypes _usedScoreType;

        protected UsedScoreTypes UsedScoreType {
            set {
                _usedScoreType = value;
            }
        }

        bool _ascend;

        protected bool Ascend {
            set {
                _ascend = value;
            }
        }

        /// <summary>
        /// Only the exact lowercase strings best_score and recent_score are recognised. Anything
        /// else, including null or "Recent_Score", falls back to BestScore rather than failing.
        /// </summary>
        private static UsedScoreTypes ParseSubmissionType(string submission) {
            if (submission == "best_score") {
                return UsedScoreTypes.BestScore;
            } else if (submission == "recent_score") {
               	return UsedScoreTypes.RecentScore;
            }
            return UsedScoreTypes.BestScore;
        }

        public static Leaderboard ParseJson(string json, out Error error) {
            Leaderboard leaderboard;
            try {
                IDictionary dict = (IDictionary)Json.Deserialize(json);
                if (dict.Contains("error")) {
                    leaderboard = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                leaderboard = ParseLeaderboardDictionary(dict, out error);

                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        Debug.LogError(json);
                    }
                    return null;
                }
                return leaderboard;

            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static Leaderboard ParseLeaderboardDictionary(IDictionary dict, out Error error) {
            var leaderboard = new Leaderboard();

            try {
                if (dict.Contains("id")) {
                    leaderboard.Id = (string)dict["id"];
                }

                if (dict.Contains("created_at")) {
                    leaderboard.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }

                if (dict.Contains("updated_at")) {
                    leaderboard.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);
                }

                if (dict.Contains("name")) {
                    leaderboard.Name = (string)dict["name"];
                }

                // Example: "recent_score" gives RecentScore. A missing key leaves the enum
                // default, which is also BestScore because it is the first member.
                if (dict.Contains("used_score_type")) {
                    leaderboard.UsedScoreType = ParseSubmissionType((string)dict["used_score_type"]);
                }

                // The value must arrive as a boxed bool. A string such as "true" makes the cast
                // throw, and the whole leaderboard becomes InvalidJson.
                if (dict.Contains("ascend")) {
                    leaderboard.Ascend = (bool)dict["ascend"];
                }

                error = null;
                return leaderboard;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        /// <summary>
        /// No ListMeta is produced here, so a meta member in the reply is ignored.
        /// </summary>
        public static bool ParseJsonLeaderboardList(string json, out IList<Leaderboard> leaderboards, out Error error) {
            leaderboards = new List<Leaderboard>();
            try {
                object result = Json.Deserialize(json);
                IDictionary resultDict = null;
                IList resultList = null;

                // A non-generic deserialized value throws in GetGenericTypeDefinition. An object
                // without leaderboards leaves resultList null, so the foreach throws. Both cases
                // reach the InvalidJson catch.
                Type resultType = result.GetType().GetGenericTypeDefinition();
                if (resultType == typeof(Dictionary<,>)) {
                    resultDict = (IDictionary)result;
                    if (resultDict.Contains("leaderboards")) {
                        resultList = (IList)resultDict["leaderboards"];
                    }
                } else if (resultType == typeof(List<>)) {
                    resultList = (IList)result;
                }

                // Any element with an error key or a parse failure empties the list and returns
                // false.
                foreach (IDictionary obj in resultList) {
                    if (obj.Contains("error")) {
                        leaderboards.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }
                    Leaderboard leaderboard = ParseLeaderboardDictionary(obj, out error);
                    if (error != null) {
                        leaderboards.Clear();
                        if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                            Debug.LogError(json);
                        }
                        return false;
                    }
                    leaderboards.Add(leaderboard);
                }
                error = null;
                return true;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }

    }
}
