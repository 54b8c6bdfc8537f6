/*
 * Parses a friendship request reply into a status plus the inviting and invited users; the invited
 * user is write-only. ParseJson turns replies with a non-null "error" into an Error. Otherwise it
 * delegates to ParseFriendshipDictionary, which uses Friend.ParseFriendDict for both nested users.
 */
using System;
using System.Collections;
using Cyvanix.AppSteroid.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    public class FriendshipRequest
    {
        public FriendshipRequest()
        {
        }

        //リクエスト申請のステータス
        public enum Statuses
        {
            /// <summary>
            /// Member names must match the status strings exactly, because Enum.Parse is called
            /// case-sensitively on them.
            /// </summary>
            requesting = 0,
            friend = 1,
            hidden = 2,
            none = 3
        }

        //リクエスト申請のパースの際に使用
        private Friend _Invited_user;

        public Statuses Status { get; protected set; }

        public Friend InvitingUser { get; protected set; }

        protected Friend InvitedUser { set { _Invited_user = value; } }


        public static FriendshipRequest ParseJson(string json, out Error error)
        {
            FriendshipRequest friendship = null;
            try {

                var jsonDictionary = (IDictionary)Json.Deserialize(json);

                // JSONレスポンスがエラーの場合
                if (jsonDictionary["error"] != null) {
                    friendship = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                friendship = ParseFriendshipDictionary(jsonDictionary, out error);
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        UnityEngine.Debug.LogError(json);
                    }
                    return null;
                }

                return friendship;
                
            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        // リクエスト申請をパース
        public static FriendshipRequest ParseFriendshipDictionary(IDictionary dict, out Error error)
        {
            FriendshipRequest friendObject = new FriendshipRequest();

            try {

                //statusのパース
                if (dict.Contains("status")) {
                    try {
                        friendObject.Status = (Statuses)Enum.Parse(typeof(Statuses), (string)dict["status"]);
                    } catch {
                        friendObject.Status = Statuses.none;
                    }
                }

                //inviting_userのパース
                if (dict.Contains("inviting_user")) {
                    var inviting_userDictionary = (IDictionary)dict["inviting_user"];
                    // A failed nested parse sets InvitingUser to null. The reset after both users
                    // overwrites the error it reported, so the request is still returned without
                    // an error.
                    friendObject.InvitingUser = Friend.ParseFriendDict(inviting_userDictionary, out error);
                }
                //invited_userのパース
                if (dict.Contains("invited_user")) {
                    var invited_userDictionary = (IDictionary)dict["invited_user"];
                    friendObject.InvitedUser = Friend.ParseFriendDict(invited_userDictionary, out error);
                }
                
                // Ensures error is assigned even when neither nested user is present. It also
                // discards any failures from the nested parses.
                error = null;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return friendObject;
        }
    }
}
