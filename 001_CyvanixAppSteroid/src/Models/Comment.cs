/*
 * Maps forum comment JSON into Comment objects, either one at a time or as a page of results with
 * optional paging metadata. ParseJson deserializes a string and delegates to ParseJsonDictionary,
 * which fills the fields and hands any nested "user" object to User.ParseUserDictionary.
 * ParseJsonCommentList accepts either a bare JSON array or an object holding "meta" and
 * "comments". It parses each element the same way and stops at the first element that fails.
 * Failures come back as an Error carrying InvalidJson or a server error, not as a thrown
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{
    public class Comment
    {
        public Comment()
        {
        }

        public static readonly int TextMaxLength = 1000;

        private Texture2D _mediaImage = null;
        private Texture2D _iconImage = null;
        private DateTime _updateAt;

        public string Id { get; set; }

        public string Text { get; set; }

        public string ImageUrl { get; protected set; }

        public string ImageThumbnailUrl { get; protected set; }

        public System.DateTime CreatedAt { get; set; }

        /// <summary>
        /// Write-only: the parsed update time is kept in _updateAt and has no getter.
        /// </summary>
        public System.DateTime UpdateAt { set { _updateAt = value; } }

        public bool Like { get; set; }

        public uint LikeCount { get; set; }

        public string ThreadId { get; protected set; }

        public User User { get; set; }

        // パース
        public static Comment ParseJsonDictionary(IDictionary dict, out Error error)
        {
            // id and text are read without a presence check, so a missing key gives null. Optional
            // fields are set only when their value is non-null. Any value of the wrong type throws
            // into the catch, which returns null with InvalidJson.
            try {
                error = null;

                // Commentにパース
                var comment = new Comment();

                comment.Id = (string)dict["id"];
                comment.Text = (string)dict["text"];
                if (dict["created_at"] != null) {
                    comment.CreatedAt = System.DateTime.Parse((string)dict["created_at"]);
                }
                if (dict["updated_at"] != null) {
                    comment.UpdateAt = System.DateTime.Parse((string)dict["updated_at"]);
                }
                if (dict["thread_id"] != null) {
                    comment.ThreadId = (string)dict["thread_id"];
                }  
                if (dict["likes_count"] != null) {
                    // The count must arrive boxed as a long. Any other numeric box fails the cast
                    // and ends in InvalidJson.
                    comment.LikeCount = (uint)(long)dict["likes_count"];
                }
                if (dict["like"] != null) {
                    comment.Like = (bool)dict["like"];
                }
                if (dict["image_url"] != null) {
                    comment.ImageUrl = dict["image_url"].ToString();
                }
                if (dict["image_thumbnail_url"] != null) {
                    comment.ImageThumbnailUrl = dict["image_thumbnail_url"].ToString();
                }

                if (dict["user"] != null) {
                    var userDict = (IDictionary)dict["user"];
                    // The nested user parser writes straight into error. If it fails, the comment
                    // is still returned but error is set, and ParseJson then turns that into a
                    // null result.
                    comment.User = User.ParseUserDictionary(userDict,out error);
                }
                
                return comment;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static Comment ParseJson(string json, out Error error)
        {
            try {
                // A reply that is not a JSON object fails this cast, and the catch reports it as
                // InvalidJson.
                var dict =(IDictionary)Json.Deserialize(json);

                error = null;
                var comment = ParseJsonDictionary(dict, out error);
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        UnityEngine.Debug.LogError(json);
                    }
                    return null;
                }

                return comment;

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        // コメント一覧をパース
        public static bool ParseJsonCommentList(string json, out IList<Comment> comments, out ListMeta meta, out Error error)
        {
            // Created before the try, so the out list is never null. On failure it is cleared
            // rather than replaced.
            comments = new List<Comment>();

            try {
                var jsonObj = Json.Deserialize(json);

                IDictionary jsonDictionary = null;
                IList jsonList = null;
                meta = null;

                // Only generic Dictionary and List results are expected. A non-generic result
                // makes GetGenericTypeDefinition throw, and the catch reports that as InvalidJson.
                var jsonType = jsonObj.GetType().GetGenericTypeDefinition();
                if (jsonType == typeof(Dictionary<,>)) {
                    // ハッシュ形式の場合
                    jsonDictionary = (IDictionary)jsonObj;
                    if (jsonDictionary.Contains("meta")) {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)jsonDictionary["meta"], out error);
                    }
                    if (jsonDictionary.Contains("comments")) {
                        jsonList = (IList)jsonDictionary["comments"];
                    }
                } else if (jsonType == typeof(List<>)) {
                    // リスト形式の場合
                    jsonList = (IList)jsonObj;
                }
                // パース
                error = null;
                // An object without "comments" leaves jsonList null, so this loop throws and the
                // call returns false with InvalidJson. Setting error to null just before the loop
                // discards any error from the meta parse.
                foreach (IDictionary threadDict in jsonList) {
                    // An element carrying "error" is treated as a server error for the whole
                    // reply: the list is emptied and the full JSON is parsed as an Error.
                    if (threadDict["error"] != null) {
                        comments.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }
                    var comment = ParseJsonDictionary(threadDict, out error);
                    if (error != null) {
                        comments.Clear();
                        if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                            UnityEngine.Debug.LogError(json);
                        }
                        return false;
                    }
                    comments.Add(comment);
                }
                return true;
                
            } catch (System.Exception e) {
                comments.Clear();
                error = new Error(Error.ErrorCode.InvalidJson, e);
                meta = null;
                return false;
            }
        }

        // 現在時刻からの差分を取得
        public System.TimeSpan CreateTimeSpan()
        {
            var dateTime = System.DateTime.Now;
            // Returns the time elapsed since creation; for example, created at 10:00 with the
            // clock at 10:05 gives five minutes. An unset CreatedAt is DateTime.MinValue and
            // yields a very large span.
            return dateTime.Subtract(CreatedAt);
        }
    }
}
