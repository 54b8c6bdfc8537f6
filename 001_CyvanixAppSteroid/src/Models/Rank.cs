/*
 * Builds a Rank, a ranking position paired with a Score, from a server reply. ParseJson
 * deserializes the text, routes error replies to Error.ParseJson and otherwise calls
 * ParseRankDictionary, which reads rank and then score. A missing or null rank, or a null score,
 * gives a null Rank with a null Error. Callers must therefore treat null without an Error as no
 * rank, not as a failure.
 */
using System;
using Cyvanix.AppSteroid.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// Rank.
    /// </summary>
    public class Rank
    {
        /// <summary>
        /// Gets the ranking.
        /// </summary>
        /// <value>The ranking.</value>
        public int Ranking {get; set;}
        /// <summary>
        /// Gets the score.
        /// </summary>
        /// <value>The score.</value>
        public Score Score{get; set;}

        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="json">Json.</param>
        /// <param name="error">Error.</param>
        public static Rank ParseJson(string json, out Error error)
        {
            Rank r = null;

            try
            {
                IDictionary dict = (IDictionary)Json.Deserialize(json);

                // The indexer returns the value stored under error, and a non-null value marks the
                // reply as a server error.
                if(dict["error"] != null)
                {
                    r = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                r = ParseRankDictionary(dict, out error);
                if(error != null)
                {
                    if(FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                    {
                        Debug.LogError(json);
                    }
                    return null;
                }
                // This can be null with a null error when the reply held no usable rank.
                return r;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        /// <summary>
        /// Parses the rank dictionary.
        /// </summary>
        /// <returns>The rank dictionary.</returns>
        /// <param name="dict">Dict.</param>
        /// <param name="error">Error.</param>
        public static Rank ParseRankDictionary(IDictionary dict, out Error error)
        {
            Rank r = new Rank();

            try
            {
                if(dict.Contains("rank"))
                {
                    if(dict["rank"] == null)
                    {
                        error = null;
                        return null;
                    }
                    // The rank must arrive as a boxed long; unboxing any other type throws and is
                    // reported as InvalidJson. Narrowing to int is unchecked by default, so values
                    // beyond the int range wrap instead of failing.
                    r.Ranking = (int)((long)dict["rank"]);
                }
                else
                {
                    error = null;
                    return null;
                }
                // A Rank is still returned when the score key is absent, with Score left null.
                // Only an explicit null score yields no Rank.
                if(dict.Contains("score"))
                {
                    if(dict["score"] == null)
                    {
                        error = null;
                        return null;
                    }
                    IDictionary scoreDict = (IDictionary)dict["score"];
                    r.Score = Score.ParseScoreDictionary(scoreDict, out error);
                }
                error = null;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return r;
        }
    }
}
