/*
 * Represents an application user and builds User objects from the server's JSON. ParseJson reads a
 * single user object. ParseJsonUserList reads either a bare array of users or an object holding
 * "users" and an optional "meta". Both hand each user dictionary to ParseUserDictionary, which
 * fills the fields and turns any exception into an InvalidJson Error, while a payload carrying an
 * "error" key is converted by Error.ParseJson instead. Results come back as null or false plus an
 * out Error, and the protected setters leave profile URL, code, timestamps and friend status to
 * the parser.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Cyvanix.AppSteroid.Util;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// アプリケーションユーザークラスです.
    /// </summary>
    public class User
    {
        /// <summary>
        /// The numeric values matter because the parsers use Enum.Parse, which accepts a numeric
        /// string as well as a name: "2" and "requesting" both give Requesting.
        /// </summary>
        public enum FriendStatuses
        {
            None = 0,
            Friend = 1,
            Requesting = 2,
            Requested = 3
        }

        public static readonly int NameMaxLength = 255;

        public static readonly int DescriptionMaxLength = 255;


        /// <summary>
        /// ユーザー名.
        /// </summary>
        private bool isOfficial = false;
        private string name = string.Empty;

        public string Name
        {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }


        /// <summary>
        /// ユーザートークン.
        /// </summary>
        private string token = string.Empty;

        public string Token
        {
            get {
                return this.token;
            }
            set {
                this.token = value;
            }
        }


        public string ProfileImageUrl { get; protected set; }


        public string UserCode { get; protected set; }


        private string id = string.Empty;

        public string Id
        {
            get {
                return this.id;
            }
            set {
                this.id = value;
            }
        }


        private string description = string.Empty;

        /// <summary>
        /// ユーザーから独自に設定する自己紹介文です.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get {
                return this.description;
            }
            set {
                this.description = value;
            }
        }


        public DateTime CreatedAt { get; protected set; }


        public DateTime UpdatedAt { get; protected set; }

        /// <summary>
        /// ParseUserDictionary does not fill this list, so a parsed user keeps it null until a
        /// caller assigns one.
        /// </summary>
        public List<SnsAccount> SnsAccounts { get; set; }

        public User()
        {

        }

        /// <summary>
        /// Sets only the four given values; Token and Description stay empty, the timestamps stay
        /// DateTime.MinValue and FriendStatus stays None, the enum's zero value.
        /// </summary>
        public User(string name, string id, string profileImageUrl, string userCode)
        {
            this.name = name;
            this.id = id;
            this.ProfileImageUrl = profileImageUrl;
            this.UserCode = userCode;
        }


        /// <summary>
        /// Official Status
        /// </summary>
        /// <value><c>true</c> if official; otherwise, <c>false</c>.</value>
        protected bool Official {
            // Write-only and protected; ParseUserDictionary sets it from the "official" key.
            set {
                this.isOfficial = value;
            }
        }

        /// <summary>
        /// Friend Status
        /// </summary>
        /// <value>Friend Status</value>
        public FriendStatuses FriendStatus { get; protected set; }


        /// <summary>
        /// Removes the stored id and token from PlayerPrefs, looking them up under the
        /// Cipher.Encrypt form of each key name, so the names must be encrypted the same way they
        /// were when saved. The fields of this instance are left untouched and any exception is
        /// swallowed.
        /// </summary>
        public void DeleteExistUser()
        {
            try {
                PlayerPrefs.DeleteKey(Cipher.Encrypt("UserId"));
                PlayerPrefs.DeleteKey(Cipher.Encrypt("UserToken"));
            } catch {
                // ignored
            }
        }

        #region json
        public static User ParseJson(string json, out Error error)
        {
            User user = null;
            try {
                var userdict = (IDictionary)Json.Deserialize(json);
                // An "error" key marks a server error payload; the whole text is parsed into an
                // Error and no user is built.
                if (userdict["error"] != null) {
                    user = null;
                    error = Error.ParseJson(json);
                    return null;
                }
                user = ParseUserDictionary(userdict, out error);
                if (error != null) {
                    // Logged only when the configured LogLevel is below Warning.
                    if (FAS.Instance.LogLevel < FAS.LogLevels.Warning) {
                        Debug.LogError(error.ToString());
                    }
                    return null;
                }
            } catch (Exception exception) {
                // Malformed JSON, or a top level that cannot be cast to a dictionary, lands here
                // as InvalidJson.
                error = new Error(Error.ErrorCode.InvalidJson, exception);
                return null;
            }
            return user;
        }

        /// <summary>
        /// Returns true with every user parsed, or false with an empty list and an Error; one bad
        /// entry discards all users already added.
        /// </summary>
        public static bool ParseJsonUserList(string json, out IList<User> users, out ListMeta meta, out Error error)
        {
            users = new List<User>();

            try {
                var json_object = Json.Deserialize(json);
                IDictionary userList_dict = null;
                IList userList = null;
                meta = null;
                // The top level decides the shape: a generic Dictionary supplies "meta" and
                // "users", and a generic List is the user array itself. A null value, a
                // non-generic type or a dictionary without "users" leaves no usable list, so the
                // type check or the foreach throws and the catch reports InvalidJson.
                if (json_object.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                    userList_dict = (IDictionary)json_object;
                    if (userList_dict.Contains("meta")) {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)userList_dict["meta"], out error);
                    }
                    if (userList_dict.Contains("users")) {
                        userList = (IList)userList_dict["users"];
                    }
                } else if (json_object.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
                    userList = (IList)json_object;
                }
                foreach (IDictionary userdict in userList) {
                    // A single entry with an "error" key turns the whole response into an Error
                    // parsed from the full text.
                    if (userdict["error"] != null) {
                        error = Error.ParseJson(json);
                        users.Clear();
                        return false;
                    }

                    var user = ParseUserDictionary(userdict, out error);
                    if (error != null) {
                        users.Clear();
                        if (FAS.Instance.LogLevel < FAS.LogLevels.Warning) {
                            Debug.LogError(json);
                        }
                        return false;
                    }
                    users.Add(user);
                }
                // Also reached for an empty array, which yields true and an empty list.
                error = null;
                return true;
            } catch (Exception exception) {
                error = new Error(Error.ErrorCode.InvalidJson, exception);
                meta = null;
                return false;
            }
        }

        /// <summary>
        /// A null dict gives a null user with no error, so callers must check the result as well as
        /// the error.
        /// </summary>
        public static User ParseUserDictionary(IDictionary dict, out Error error)
        {
            if (dict == null) {
                error = null;
                return null;
            }
            var user = new User();
            try {
                // Name and id are cast without a null check, so a null value leaves them null,
                // while a non-string value throws and becomes InvalidJson.
                user.Name = (string)dict["name"];
                if (dict["token"] != null) {
                    user.Token = (string)dict["token"];
                }
                if (dict["profile_image_url"] != null) {
                    user.ProfileImageUrl = dict["profile_image_url"].ToString();
                }
                if (dict["description"] != null) {
                    user.Description = dict["description"].ToString();
                }
                user.Id = (string)dict["id"];
                if (dict["created_at"] != null) {
                    // DateTime.Parse uses the current culture; an unparseable timestamp fails the
                    // whole user with InvalidJson.
                    user.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }
                if (dict["updated_at"] != null) {
                    user.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);
                }
                // These three keys are tested with Contains, so they are read only when present; a
                // present but null "official" fails the bool unboxing and yields InvalidJson.
                if (dict.Contains("official")) {
                    user.Official = (bool)dict["official"];
                }
                if (dict.Contains("user_code")) {
                    user.UserCode = (string)dict["user_code"];
                }
                if (dict.Contains("friend_status")) {
                    if (dict["friend_status"] == null) {
                        user.FriendStatus = User.FriendStatuses.None;
                    } else {
                        // Parsed case-insensitively, so "friend" gives Friend and "3" gives
                        // Requested; an unknown name throws and fails the whole user.
                        user.FriendStatus = (User.FriendStatuses)System.Enum.Parse(typeof(User.FriendStatuses), dict["friend_status"].ToString(), true);
                    }
                }

                error = null;
            } catch (Exception exception) {
                error = new Error(Error.ErrorCode.InvalidJson, exception);
                return null;
            }
            return user;
        }
        #endregion

        #region extend methods
        public Friend ToFriend()
        {
            // Carries over only id, name, user code and the two timestamps; token, description and
            // friend status are not passed to Friend.
            return new Friend(this.Id, this.Name, this.UserCode, this.CreatedAt, this.UpdatedAt);
        }

        /// <summary>
        /// Unlike the parser, a bad value does not fail here: null or an unknown name such as
        /// "blocked" falls back to None.
        /// </summary>
        public void SetFriendStatus(string friendStatus)
        {
            try {
                this.FriendStatus = (User.FriendStatuses)System.Enum.Parse(typeof(User.FriendStatuses), friendStatus, true);
            } catch {
                this.FriendStatus = User.FriendStatuses.None;
            }
        }
        #endregion
    }
}
