/*
 * Parses custom message JSON into CustomMessage objects that carry an action name and a params
 * dictionary. It handles either a single dictionary or a list with optional paging metadata.
 * ParseJsonCustomMessageList accepts a bare array or an object with "meta" and "custom_messages",
 * and feeds each element to ParseCustomMessageDictionary. Id and CreatedAt are write-only, so
 * callers can read only Action and Params.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{
    public class CustomMessage
    {
        private string _id;

        private System.DateTime _createdAt;

        public CustomMessage()
        {
        }

        /// <summary>
        /// Builds a message directly from values; no creation time is set.
        /// </summary>
        public CustomMessage(string id, string action, IDictionary dictionary) 
        {
            this.Id = id;
            this.Action = action;
            this.Params = dictionary;
        }

        public static readonly int ActionMaxLength = 25;

        public static readonly int ChannelParamsMaxLength = 255;

        public static readonly int ParamsMaxLength = 1024;

        public static readonly int SubjectMaxLength = 255;

        public static readonly int SoundMaxLength = 255;

        protected string Id { set { _id = value; } }

        public string Action { get; protected set; }

        public IDictionary Params { get; protected set; }

        protected System.DateTime CreatedAt { set { _createdAt = value; } }

        /// <summary>
        /// Each key is copied only when present, so missing keys leave null or default values. A
        /// present value of the wrong type throws, and the method returns null with InvalidJson. A
        /// log line is written on every call, regardless of the configured log level.
        /// </summary>
        public static CustomMessage ParseCustomMessageDictionary(IDictionary dict, out Error error)
        {
            var customMessageObject = new CustomMessage();
            UnityEngine.Debug.Log("ParseCustomMessageDictionary");
            try {
                if (dict.Contains("id")) customMessageObject.Id = (string)dict["id"];
                if (dict.Contains("action")) customMessageObject.Action = (string)dict["action"];
                if (dict.Contains("params")) customMessageObject.Params = (IDictionary)dict["params"];
                if (dict.Contains("created_at")) customMessageObject.CreatedAt = System.DateTime.Parse((string)dict["created_at"]);

                error = null;
                return customMessageObject;
            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        public static bool ParseJsonCustomMessageList(string json, out IList<CustomMessage> customMessages, out ListMeta meta, out Error error)
        {
            customMessages = new List<CustomMessage>();
            // Assigned before the try. The catch neither resets meta nor clears the list, so after
            // an exception both keep whatever was set before it.
            meta = null;

            try {
                var jsonObj = Json.Deserialize(json);

                IDictionary jsonDictionary = null;
                IList jsonList = null;

                // Only an array or an object at the top level is accepted. Any other result throws
                // here and becomes InvalidJson.
                var jsonType = jsonObj.GetType().GetGenericTypeDefinition();
                if (jsonType == typeof(Dictionary<,>)) {
                    // ハッシュ形式の場合
                    jsonDictionary = (IDictionary)jsonObj;
                    if (jsonDictionary.Contains("meta")) {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)jsonDictionary["meta"], out error);
                    }
                    if (jsonDictionary.Contains("custom_messages")) {
                        jsonList = (IList)jsonDictionary["custom_messages"];
                    }
                } else if (jsonType == typeof(List<>)) {
                    // リスト形式の場合
                    jsonList = (IList)jsonObj;
                }

                // Without a "custom_messages" key, jsonList stays null and this loop throws into
                // the catch. The first element that carries "error" or fails to parse empties the
                // list and returns false.
                foreach (IDictionary customMessageDictionary in jsonList) {
                    if (customMessageDictionary["error"] != null) {
                        customMessages.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }
                    var customMessage = ParseCustomMessageDictionary(customMessageDictionary, out error);
                    if (error != null) {
                        customMessages.Clear();
                        return false;
                    }
                    customMessages.Add(customMessage);
                }

                // Discards any error left by the meta parse, so a bad meta block does not fail the
                // list.
                error = null;
                return true;
            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }
    }
}
