/*
 * Parses a shared game context reply: an arbitrary value, the user who last updated it and an
 * update count, plus a next player and update time that are write-only. ParseJson rejects replies
 * with a non-null "error". Otherwise it delegates to ParseGameContextDictionary, which uses
 * User.ParseUserDictionary for the nested users.
 */
using System;
using System.Collections;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{
    public class GameContext
    {
        private User _nextPlayer;
        private DateTime _updatedAt;

        public GameContext() {}

        public object Value { get; set; }

        public User UpdatedBy { get; protected set; }

        protected User NextPlayer { set { _nextPlayer = value; } }

        protected DateTime UpdatedAt { set { _updatedAt = value; } }

        public uint UpdatedCount { get; protected set; }

        public static GameContext ParseJson(string json, out Error error)
        {
            GameContext gameContext = null;
            try {
            
                var jsonDictionary = (IDictionary)Json.Deserialize(json);

                // JSONレスポンスがエラーの場合
                if (jsonDictionary["error"] != null) {
                    gameContext = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                gameContext = ParseGameContextDictionary(jsonDictionary, out error);
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        UnityEngine.Debug.LogError(json);
                    }
                    return null;
                }

                return gameContext;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static GameContext ParseGameContextDictionary(IDictionary dict, out Error error)
        {
            var gameContextObject = new GameContext();
            try {

                error = null;
                // Value keeps whatever object the deserializer produced for "value", with no type
                // check.
                if (dict.Contains("value")) gameContextObject.Value = dict["value"];
                // A wrong-typed or unparsable updated_at throws into the catch and ends in
                // InvalidJson.
                if (dict.Contains("updated_at")) gameContextObject.UpdatedAt = System.DateTime.Parse((string)dict["updated_at"]);
                // The count must be boxed as a long. Other numeric boxes throw and end in
                // InvalidJson.
                if (dict.Contains("updated_count")) gameContextObject.UpdatedCount = (uint)(long)dict["updated_count"];


                if (dict.Contains("updated_by")) {
                    gameContextObject.UpdatedBy = User.ParseUserDictionary((IDictionary)dict["updated_by"], out error);

                    // Unlike in FriendshipRequest, a failed nested user here fails the whole parse
                    // and returns null with the nested error.
                    if (error != null) return null;

                }

                if (dict.Contains("next_player")) {
                    gameContextObject.NextPlayer = User.ParseUserDictionary((IDictionary)dict["next_player"], out error);

                    if (error != null) return null;

                }

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return gameContextObject;
        }
    }
}
