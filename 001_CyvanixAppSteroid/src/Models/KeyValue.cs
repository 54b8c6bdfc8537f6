/*
 * Represents entries of a key-value store and parses three reply shapes for it. These are a JSON
 * object whose members become key/value pairs, an array of key strings, and an array of entry
 * objects with key, value and timestamps. Each parser returns a list and never null, and it
 * reports the cause of a failure through the out Error.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models {
    public class KeyValue {

        /// <summary>
        /// Keyの最大長
        /// </summary>
        public static readonly int KeyMaxLength = 100;
        /// <summary>
        /// Valueの最大長
        /// </summary>
        public static readonly int ValueMaxBytes = 10240;

        public KeyValue() {
        }

        /// <summary>
        /// KVSのキー
        /// </summary>
        public string Key { get; protected set; }
        /// <summary>
        /// KVSの値。
        /// </summary>
        public System.Object Value { get; protected set; }
        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime CreatedAt { get; protected set; }
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime UpdatedAt { get; protected set; }

        /// <summary>
        /// Each member of the top-level object becomes one KeyValue, with the member name as Key
        /// and the deserialized value, of whatever type, as Value. CreatedAt and UpdatedAt stay at
        /// DateTime.MinValue. A reply that is not an object makes the cast throw, and the list is
        /// emptied before InvalidJson is returned.
        /// </summary>
        public static List<KeyValue> ParseReturnData(string json, out Error error) {
            List<KeyValue> lists = new List<KeyValue>();
            try{
                IDictionary dictionary = (IDictionary)Json.Deserialize(json);
                foreach (DictionaryEntry entry in dictionary)
                {
                    KeyValue value = new KeyValue();
                    value.Key = (string)entry.Key;
                    value.Value = entry.Value;
                    lists.Add(value);
                }
                error = null;
                return lists;
            }catch(Exception e){
                lists.Clear();
                error = new Error (Error.ErrorCode.InvalidJson, e);
                return lists;
            }
        }

        public static List<String> ParseJsonKeyList(string json, out Error error) {
            List<String> list = new List<String>();
            try {
                IList array = (IList)Json.Deserialize(json);
                // The foreach casts every element to string, so a single number or object in the
                // array throws and the whole list is discarded.
                foreach (string key in array) {
                    list.Add(key);
                }
                error = null;
                return list;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                list.Clear();
                return list;
            }
        }

        public static List<KeyValue> ParseJsonKeyValueList(string json, out Error error) {
            List<KeyValue> list = new List<KeyValue>();
            try {
                IList array = (IList)Json.Deserialize(json);
                foreach (IDictionary dic in array) {
                    // An element carrying an error entry is treated as a server error for the
                    // whole reply.
                    if (dic["error"] != null) {
                        list.Clear();
                        error = Error.ParseJson(json);
                        return list;
                    }
                    KeyValue keyValue = ParseKeyValueDict(dic, out error);
                    // ParseKeyValueDict has already produced InvalidJson, and the list is emptied
                    // so no partial result is returned.
                    if (error != null) {
                        list.Clear();
                        return list;
                    }
                    list.Add(keyValue);
                }
                error = null;
                return list;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return list;
            }
        }

        private static KeyValue ParseKeyValueDict(IDictionary dict, out Error error) {
            var obj = new KeyValue();
            try
            {
                // Members are matched by name in any order, unknown members are ignored and
                // missing ones keep their defaults. An entry without a key member therefore yields
                // a KeyValue with a null Key and no error.
                foreach (DictionaryEntry entry in dict) {
                    if((string)entry.Key == "key")
                    {
                        obj.Key = (string)dict["key"];
                    }else if((string)entry.Key == "value"){
                        obj.Value = entry.Value;
                    }
                    else if((string)entry.Key == "created_at"){
                        obj.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                    }
                    else if((string)entry.Key == "updated_at"){
                        obj.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);
                    }
                    
                }
                error = null;
                return obj;
            }
            catch (Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            
        }
    }
}
