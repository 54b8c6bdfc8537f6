/*
 * Builds GroupConferenceParticipant objects from server JSON, either one from a dictionary or a
 * whole page from a reply string. The list parser accepts a bare JSON array or an object carrying
 * participants and an optional meta. It checks each element for an error entry and parses the rest
 * one by one through ParseGroupConferenceParticipantDictionary. The first failing element empties
 * the list and returns false, so a failed element never leaves a partial list behind.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models {
    public class GroupConferenceParticipant {
        public GroupConferenceParticipant() {
        }

        public string Id { get; protected set; }

        string _name;

        protected string Name {
            set {
                _name = value;
            }
        }

        string _groupId;

        protected string GroupId {
            set {
                _groupId = value;
            }
        }

        DateTime _createdAt;

        protected DateTime CreatedAt {
            set {
                _createdAt = value;
            }
        }

        public static GroupConferenceParticipant ParseGroupConferenceParticipantDictionary(IDictionary dict, out Error error) {
            var obj = new GroupConferenceParticipant();
            try {
                // Unlike the conference parser, no key is checked with Contains first: id, name,
                // group_id and created_at are read directly. Any cast or DateTime.Parse failure
                // returns null with InvalidJson.
                obj.Id = (string)dict["id"];
                obj.Name = (string)dict["name"];
                obj.GroupId = (string)dict["group_id"];
                obj.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                error = null;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return obj;
        }

        public static bool ParseJsonGroupConferenceParticipantList(string json, out IList<GroupConferenceParticipant> participants, out ListMeta meta, out Error error) {
            participants = new List<GroupConferenceParticipant>();
            try {

                object result = Json.Deserialize(json);
                IDictionary resultDict = null;
                IList resultList = null;
                meta = null;

                // GetGenericTypeDefinition tells a JSON object from a JSON array, and a
                // non-generic result throws here and is reported as InvalidJson. If the object has
                // no participants key, resultList stays null and the foreach below throws into the
                // same catch.
                Type resultType = result.GetType().GetGenericTypeDefinition();
                if (resultType == typeof(Dictionary<,>)) {
                    resultDict = (IDictionary)result;
                    if (resultDict.Contains("meta")) {
                        // A meta entry that fails to parse leaves meta null.
                        meta = ListMeta.ParseMetaDictionary((IDictionary)resultDict["meta"], out error);
                    }
                    if (resultDict.Contains("participants")) {
                        resultList = (IList)resultDict["participants"];
                    }
                } else if (resultType == typeof(List<>)) {
                    resultList = (IList)result;
                }

                foreach (IDictionary obj in resultList) {
                    if (obj["error"] != null) {
                        participants.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }

                    GroupConferenceParticipant gcp = ParseGroupConferenceParticipantDictionary(obj, out error);

                    if (error != null) {
                        participants.Clear();
                        if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                            Debug.LogError(json);
                        }
                        return false;
                    }
                    participants.Add(gcp);
                }
                error = null;
                return true;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                meta = null;
                return false;
            }
        }
    }
}
