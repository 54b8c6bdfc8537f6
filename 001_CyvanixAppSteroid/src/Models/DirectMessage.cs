/*
 * Turns a direct-message JSON object into a DirectMessage with an id, subject and text, plus a
 * write-only creation time. ParseJson parses replies that carry a non-null "error" member as an
 * Error and returns null for them; otherwise it delegates field mapping to
 * ParseDirectMessageDictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    public class DirectMessage
    {
        private DateTime _createdAt;

        public DirectMessage()
        {
        }

        public string Id { get; protected set; }

        public string Subject { get; protected set; }

        public string Text { get; protected set; }

        protected DateTime CreatedAt { set { _createdAt = value; } }

        public static DirectMessage ParseJson(string json, out Error error)
        {
            DirectMessage directMessage = null;
            try {

                var jsonDictionary = (IDictionary)Json.Deserialize(json);

                // JSONレスポンスがエラーの場合
                if (jsonDictionary["error"] != null) {
                    directMessage = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                directMessage = ParseDirectMessageDictionary(jsonDictionary, out error);
                if (error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error) {
                        UnityEngine.Debug.LogError(json);
                    }
                    return null;
                }

                return directMessage;

            } catch {
                // Any exception, including one from a reply that is not an object, is reported as
                // InvalidJson. The error uses the enum name as its message and does not keep the
                // exception.
                error = new Error((int)Error.ErrorCode.InvalidJson, Error.ErrorCode.InvalidJson.ToString());
                return null;
            }
        }

        // パース
        public static DirectMessage ParseDirectMessageDictionary(IDictionary dict, out Error error)
        {
            var directMessageObject = new DirectMessage();
            error = null;
            try {

                // Each field is read only when its key exists. A wrong type or a bad created_at
                // throws and returns null with InvalidJson.
                if (dict.Contains("id")) directMessageObject.Id = (string)dict["id"];
                if (dict.Contains("subject")) directMessageObject.Subject = (string)dict["subject"];
                if (dict.Contains("created_at")) directMessageObject.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                if (dict.Contains("text")) directMessageObject.Text = (string)dict["text"];

            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }

            return directMessageObject;
        }
    }
}
