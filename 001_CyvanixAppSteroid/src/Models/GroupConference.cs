/*
 * Turns a server JSON reply into a GroupConference that holds a group id, a user id and a creation
 * time. ParseJson deserializes the text and passes an error reply to Error.ParseJson. Otherwise it
 * hands field extraction to ParseGroupConferenceDictionary. Failures come back through the out
 * Error with a null result rather than as exceptions.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models {
    public class GroupConference {
        public GroupConference() {
        }

        public string GroupId { get; protected set; }

        public string UserId { get; protected set; }

        DateTime _createdAt;

        protected DateTime CreatedAt {
            set {
                _createdAt = value;
            }
        }

        public static GroupConference ParseJson(string json, out Error error) {
            GroupConference gc;
            try {
                IDictionary dict = (IDictionary)Json.Deserialize(json);
                // A non-null error entry means the server sent an error body, so the whole text is
                // parsed as an Error instead of a conference.
                if (dict["error"] != null) {
                    gc = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                gc = ParseGroupConferenceDictionary(dict, out error);

                // The dictionary parser has already caught its own exception, so this only decides
                // whether to log the raw JSON, which happens when the configured log level admits
                // errors.
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        Debug.LogError(json);
                    }
                    return null;
                }
                return gc;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static GroupConference ParseGroupConferenceDictionary(IDictionary dict, out Error error) {
            var groupConference = new GroupConference();

            try {
                // Every key is optional, and an absent key leaves null or DateTime.MinValue. A
                // non-string value or an unparsable date throws, and the result is a null
                // conference with InvalidJson.
                if (dict.Contains("group_id")) {
                    groupConference.GroupId = (string)dict["group_id"];
                }

                if (dict.Contains("user_id")) {
                    groupConference.UserId = (string)dict["user_id"];
                }

                if (dict.Contains("created_at")) {
                    groupConference.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }

                error = null;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return groupConference;
        }

    }
}
