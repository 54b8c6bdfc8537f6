/*
 * Models one chat message in a group and parses it from server JSON, with text, optional image
 * URLs, timestamps and the sending User. ParseJson handles a single reply.
 * ParseJsonGroupMessageList handles either a bare array or an object with messages and meta,
 * parsing each element through ParseGroupMessageDictionary. That method in turn calls
 * User.ParseUserDictionary for the nested user. The public constructor builds a message locally
 * without an id or images.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models {
    public class GroupMessage {

        /// <summary>
        /// Nothing in this class checks Text against TextMaxLength.
        /// </summary>
        public static readonly int TextMaxLength = 1000;

        public GroupMessage() {
        }

        public GroupMessage(User user, string text, DateTime createdAt) {
            this.User = user;
            this.Text = text;
            // A locally built message starts with equal creation and update times and has no Id,
            // GroupId or image URLs.
            this.UpdatedAt = this.CreatedAt = createdAt;
        }

        public string Id { get; protected set; }

        public DateTime CreatedAt { get; protected set; }

        public DateTime UpdatedAt { get; protected set; }

        public string GroupId { get; protected set; }

        public string Text { get; protected set; }

        public string ImageUrl { get; protected set; }

        public string ImageThumbnailUrl { get; protected set; }

        public User User { get; protected set; }

        public static GroupMessage ParseJson(string json, out Error error) {
            GroupMessage groupMessage;
            try {
                IDictionary dict = (IDictionary)Json.Deserialize(json);
                if (dict["error"] != null) {
                    groupMessage = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                groupMessage = ParseGroupMessageDictionary(dict, out error);

                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        Debug.LogError(json);
                    }
                    return null;
                }
                return groupMessage;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static GroupMessage ParseGroupMessageDictionary(IDictionary dict, out Error error) {
            var groupMessage = new GroupMessage();

            // error starts as null here, so a dictionary without a user key reports success.
            error = null;

            try {
                if (dict.Contains("id")) {
                    groupMessage.Id = (string)dict["id"];
                }

                // DateTime.Parse reads the string with the current culture. An unparsable date
                // throws, and the whole message becomes InvalidJson.
                if (dict.Contains("created_at")) {
                    groupMessage.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }

                if (dict.Contains("updated_at")) {
                    groupMessage.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);
                }

                if (dict.Contains("group_id")) {
                    groupMessage.GroupId = (string)dict["group_id"];
                }

                if (dict.Contains("text")) {
                    groupMessage.Text = (string)dict["text"];
                }

                if (dict.Contains("image_url")) {
                    groupMessage.ImageUrl = (string)dict["image_url"];
                }

                if (dict.Contains("image_thumbnail_url")) {
                    groupMessage.ImageThumbnailUrl = (string)dict["image_thumbnail_url"];
                }

                // A failing nested user does not make this method return null: the message is
                // still returned, with error set by User.ParseUserDictionary. ParseJson and the
                // list parser then discard it because error is non-null.
                if (dict.Contains("user")) {
                    IDictionary userDict = (IDictionary)dict["user"];
                    groupMessage.User = User.ParseUserDictionary(userDict, out error);
                }

            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return groupMessage;
        }

        public static bool ParseJsonGroupMessageList(string json, out IList<GroupMessage> groupMessages, out ListMeta meta, out Error error) {
            groupMessages = new List<GroupMessage>();
            try {
                object result = Json.Deserialize(json);
                IDictionary resultDict = null;
                IList resultList = null;
                meta = null;

                // Example: a reply {"messages":[...],"meta":{...}} takes the Dictionary branch,
                // while a bare [...] takes the List branch with meta left null. Anything else
                // leaves resultList null, and the foreach throws into the InvalidJson catch.
                Type resultType = result.GetType().GetGenericTypeDefinition();
                if (resultType == typeof(Dictionary<,>)) {
                    resultDict = (IDictionary)result;
                    if (resultDict.Contains("meta")) {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)resultDict["meta"], out error);
                    }
                    if (resultDict.Contains("messages")) {
                        resultList = (IList)resultDict["messages"];
                    }
                } else if (resultType == typeof(List<>)) {
                    resultList = (IList)result;
                }

                // The first element that carries an error entry or fails to parse empties the list
                // and returns false, so a partly parsed page never reaches the caller.
                foreach (IDictionary obj in resultList) {
                    if (obj["error"] != null) {
                        groupMessages.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }

                    GroupMessage gm = ParseGroupMessageDictionary(obj, out error);

                    if (error != null) {
                        groupMessages.Clear();
                        if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                            Debug.LogError(json);
                        }
                        return false;
                    }
                    groupMessages.Add(gm);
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
