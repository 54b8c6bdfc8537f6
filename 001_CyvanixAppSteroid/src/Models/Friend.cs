/*
 * Maps user entries from friend-related JSON into Friend objects. Each holds a name and an id,
 * plus a user code and timestamps that are write-only. ParseJsonFriendList accepts a bare array,
 * or an object with "meta" plus a "friends" or "users" array, and hands each element to
 * ParseFriendDict. The first element that contains "error" or fails to parse empties the list and
 * returns false. FriendshipRequest also uses ParseFriendDict for its nested users.
 */
using System;
using System.Collections;
using Cyvanix.AppSteroid.Util;
using System.Collections.Generic;

namespace Cyvanix.AppSteroid.Models
{
    public class Friend
    {
        /// <summary>
        /// Name and Id start as empty strings, so a default-constructed Friend reports non-null
        /// values until parsing sets them.
        /// </summary>
        private string name = string.Empty;
        private string id = string.Empty;
        private string _userCode;

        private DateTime _createdAt;

        private DateTime _updatedAt;

        public Friend() {}

        /// <summary>
        /// Sets every field from the arguments; the user code and timestamps go through their
        /// protected setters.
        /// </summary>
        public Friend(string id, string name, string userCode, DateTime CreatedAt, DateTime UpdatedAt) {
            this.id = id;
            this.name = name;
            this.UserCode = userCode;
            this.id = id;
            this.CreatedAt = CreatedAt;
            this.UpdatedAt = UpdatedAt;
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        protected string UserCode { set { _userCode = value; } }

        public string Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        protected DateTime CreatedAt { set { _createdAt = value; } }

        protected DateTime UpdatedAt { set { _updatedAt = value; } }
        

        public static bool ParseJsonFriendList(string json, out IList<Friend> friends, out ListMeta meta, out Error error)
        {

            friends = new List<Friend>();
            try {
                var jsonObj = Json.Deserialize(json);
                IDictionary jsonDictionary = null;
                IList jsonList = null;
                meta = null;

                // Only generic Dictionary and List results are expected. Anything else throws here
                // and is reported as InvalidJson.
                var jsonType = jsonObj.GetType().GetGenericTypeDefinition();
                if (jsonType == typeof(Dictionary<,>)) {
                    // ハッシュ形式の場合
                    jsonDictionary = (IDictionary)jsonObj;
                    if (jsonDictionary.Contains("meta")) {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)jsonDictionary["meta"], out error);
                    }
                    // "friends" wins when both keys exist, and "users" is read only when "friends"
                    // is absent. If neither key exists, jsonList stays null and the loop below
                    // throws into the catch.
                    if (jsonDictionary.Contains("friends")) {
                        jsonList = (IList)jsonDictionary["friends"];
                    }else if (jsonDictionary.Contains("users")) {
                        jsonList = (IList)jsonDictionary["users"];
                    }
                } else if (jsonType == typeof(List<>)) {
                    // リスト形式の場合
                    jsonList = (IList)jsonObj;
                }

                foreach (IDictionary friendDict in jsonList) {
                    if (friendDict["error"] != null) {
                        friends.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }

                    // Each element goes through the same mapping as a single friend, so one bad
                    // entry fails the whole list.
                    var User = ParseFriendDict(friendDict, out error);
                    if (error != null) {
                        friends.Clear();
                        return false;
                    }

                    friends.Add(User);
                }

                // Overwrites any error left by the meta parse.
                error = null;
                return true;
                
            } catch(System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                meta = null;
                return false;
            }
        }

        public static Friend ParseFriendDict(IDictionary dict, out Error error)
        {
            var friend = new Friend();

            try {


                // name and id are read without a presence check, so missing keys set them to null.
                // The other three fields are copied only when present. A wrong type or an
                // unparsable date throws and returns null with InvalidJson.
                friend.Name = (string)dict["name"];
                friend.Id = (string)dict["id"];
                if (dict.Contains("user_code")) friend.UserCode = (string)dict["user_code"];
                if (dict.Contains("created_at")) friend.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                if (dict.Contains("updated_at")) friend.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);

                error = null;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return friend;
        }
    }
}
