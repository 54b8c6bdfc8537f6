/*
 * Turns server replies into Score objects, singly through ParseJson or as a page through
 * ParseJsonScoreList, which also reads the list metadata. Both methods deserialize the text,
 * divert error replies to Error.ParseJson and pass each score object to ParseScoreDictionary. That
 * method reads only the keys present, parses a nested leaderboard and user, and converts
 * exceptions into an InvalidJson Error. On failure the out Error is set and the result is null or
 * false, and FAS.Instance.LogLevel decides whether the raw reply is logged.
 */
using System;
using System.Collections;
using Cyvanix.AppSteroid.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// Score.
    /// </summary>
    public class Score
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; protected set; }
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; protected set; }
        /// <summary>
        /// Gets the created at.
        /// </summary>
        /// <value>The created at.</value>
        public DateTime CreatedAt { get; protected set; }
        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        public User User { get; set; }
        /// <summary>
        /// Gets the leaderboard.
        /// </summary>
        /// <value>The leaderboard.</value>
        protected Leaderboard Leaderboard { private get; set; }

        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="json">Json.</param>
        /// <param name="error">Error.</param>
        public static Score ParseJson(string json, out Error error)
        {
            Score s = null;
            try
            {
                IDictionary dict = (IDictionary)Json.Deserialize(json);

                // Here the mere presence of an error key marks an error reply, even when its value
                // is null. The list parser instead tests for a non-null value.
                if(dict.Contains("error"))
                {
                    s = null;
                    error = Error.ParseJson(json);
                    return null;
                }
                s = ParseScoreDictionary(dict, out error);
                if(error != null)
                {
                    if(FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                    {
                        Debug.LogError(json);
                    }
                    return null;
                }
                return s;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        /// <summary>
        /// Parses the score dictionary.
        /// </summary>
        /// <returns>The score dictionary.</returns>
        /// <param name="dict">Dict.</param>
        /// <param name="error">Error.</param>
        public static Score ParseScoreDictionary(IDictionary dict, out Error error)
        {
            Score s = new Score();
            try
            {
                // Every key is optional, and a missing one leaves its property at the default,
                // such as 0 for Value or DateTime's default for CreatedAt.
                if(dict.Contains("id"))
                {
                    s.Id = (string)dict["id"];
                }
                if(dict.Contains("value"))
                {
                    // The number must be a boxed long. For example, 1500 unboxes and narrows to
                    // 1500, while a boxed double throws and becomes InvalidJson. Values beyond the
                    // int range wrap, since the narrowing is unchecked by default.
                    s.Value = (int)((long)dict["value"]);
                }
                if(dict.Contains("created_at"))
                {
                    s.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }
                if(dict.Contains("leaderboard"))
                {
                    IDictionary leaderboardDict = (IDictionary)dict["leaderboard"];
                    // The leaderboard goes into a property that only Score itself can read. The
                    // user, parsed below, is public and settable.
                    s.Leaderboard = Leaderboard.ParseLeaderboardDictionary(leaderboardDict, out error);
                }
                if(dict.Contains("user"))
                {
                    IDictionary user = (IDictionary)dict["user"];
                    s.User = User.ParseUserDictionary(user, out error);
                }
                error = null;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return s;
        }

        /// <summary>
        /// Parses the json score list.
        /// </summary>
        /// <returns><c>true</c>, if json score list was parsed, <c>false</c> otherwise.</returns>
        /// <param name="json">Json.</param>
        /// <param name="scores">Scores.</param>
        /// <param name="error">Error.</param>
        public static bool ParseJsonScoreList(string json, out ListMeta meta, out IList<Score> scores, out Error error)
        {
            // Scores start as an empty list so that the out value is set on the failing paths too.
            scores = new List<Score>();
            try
            {
                // The top-level value must be a JSON object; a bare array fails this cast and ends
                // in the catch.
                IDictionary dict = (IDictionary)Json.Deserialize(json);
                IList scoreList = null;
                meta = null;
                if(dict.Contains("meta"))
                {
                    meta = Models.ListMeta.ParseMetaDictionary((IDictionary)dict["meta"], out error);
                }
                if(dict.Contains("scores"))
                {
                    scoreList = (IList)dict["scores"];
                }
                else
                {
                    // Without a scores key the object itself is used as the list. That works only
                    // if the object is also an IList; otherwise the cast throws and the call
                    // reports InvalidJson.
                    scoreList = (IList)dict;
                }
                foreach(IDictionary d in scoreList)
                {
                    // One entry with a non-null value under FASConst.ErrorKey aborts the whole
                    // list. The Error is read from the full reply text rather than from the entry.
                    if(d[FASConst.ErrorKey] != null)
                    {
                        scores.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }
                    Score s = ParseScoreDictionary(d, out error);
                    if(error != null)
                    {
                        // Scores parsed before the failing entry are dropped, so the caller gets
                        // an empty list along with the Error.
                        scores.Clear();
                        if(FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                        {
                            Debug.LogError(json);
                        }
                        return false;
                    }
                    scores.Add(s);
                }
                error = null;
                return true;
            }
            catch(Exception e)
            {
                // meta is first assigned inside the try, so the catch must assign it as well to
                // meet the out-parameter rule.
                meta = null;
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }
    }
}
