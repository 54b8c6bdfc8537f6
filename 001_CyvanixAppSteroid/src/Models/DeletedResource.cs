/*
 * Parses a page of deleted-resource records from a JSON object holding "meta" and "resources";
 * each record gives a resource type, an id and a deletion time. ParseJsonDeletedResourceList
 * drives the loop and hands each element to ParseDeletedResourceDictionary. The first element with
 * an "error" member or a parse failure empties the list and returns false. Only Id can be read
 * afterwards; the type and deletion time are write-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{
    public class DeletedResource
    {
        private string _type;

        private System.DateTime _deletedAt;

        public DeletedResource(){}

        /// <summary>
        /// Resource type strings for forum threads and forum comments.
        /// </summary>
        public static readonly string ResourceForumThread = "forum/thread";

        public static readonly string ResourceForumComment = "forum/comment";

        protected string Type { set { _type = value; } }

        public string Id { get; protected set; }

        protected System.DateTime DeletedAt { set { _deletedAt = value; } }

        public static bool ParseJsonDeletedResourceList(string json, out IList<DeletedResource> deletedResources, out ListMeta meta, out Error error)
        {
            deletedResources = new List<DeletedResource>();
            IList jsonList = null; 
            meta = null;
            try {
                // Unlike the other list parsers, this one requires an object at the top level. A
                // bare array fails the cast and returns false with InvalidJson.
                var jsonDictionary = (IDictionary)Json.Deserialize(json);
                if (jsonDictionary.Contains("meta")) {
                    meta = ListMeta.ParseMetaDictionary((IDictionary)jsonDictionary["meta"], out error);
                }
                if (jsonDictionary.Contains("resources")) {
                    jsonList = (IList)jsonDictionary["resources"];
                }

                // A reply without "resources" leaves jsonList null, so this throws and the catch
                // reports InvalidJson. An empty array returns true with an empty list.
                foreach (IDictionary deletedResourceDict in jsonList) {
                    if (deletedResourceDict["error"] != null) {
                        deletedResources.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }
                    var deletedResource = ParseDeletedResourceDictionary(deletedResourceDict, out error);
                    if (error != null) {
                        deletedResources.Clear();
                        return false;
                    }
                    deletedResources.Add(deletedResource);
                }

                // Clears any error left by the meta parse.
                error = null;
                return true;
            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                meta = null;
                return false;
            }
        }

        public static DeletedResource ParseDeletedResourceDictionary(IDictionary dictionary, out Error error)
        {
            var deletedResourceObj = new DeletedResource();
            error = null;

            try {
                // Absent keys are skipped, leaving null or default values. A wrong-typed value or
                // an unparsable deleted_at throws and returns null with InvalidJson.
                if (dictionary.Contains("resource_type")) deletedResourceObj.Type = (string)dictionary["resource_type"];
                if (dictionary.Contains("resource_id")) deletedResourceObj.Id = (string)dictionary["resource_id"];
                if (dictionary.Contains("deleted_at")) deletedResourceObj.DeletedAt = System.DateTime.Parse((string)dictionary["deleted_at"]);
            } catch (System.Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return deletedResourceObj;
        }
    }
}
