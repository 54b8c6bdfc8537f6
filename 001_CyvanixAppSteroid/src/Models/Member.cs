/*
 * Turns server JSON replies into Member objects, either one member or a list of them. ParseJson
 * and ParseJsonMemberList deserialize the text with Json.Deserialize, check for an error reply,
 * and hand each member object to ParseMemberDictionary. That method fills the properties and
 * reports failure through the out Error instead of throwing. Exceptions along the way are caught
 * and turned into an InvalidJson Error, so callers check the returned value or bool together with
 * the Error. ToUser copies a parsed member into a new User.
 */
using System;
using Cyvanix.AppSteroid.Util;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// Member.
    /// </summary>
    public class Member
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id { get; protected set; }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; protected set; }
        /// <summary>
        /// Gets the user code.
        /// </summary>
        /// <value>The user code.</value>
        public string UserCode { get; protected set; }
        /// <summary>
        /// Gets the profile image URL.
        /// </summary>
        /// <value>The profile image URL.</value>
        public string ProfileImageUrl { get; protected set; }
        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        /// <value>The group identifier.</value>
        protected string GroupId { private get; set; }
        /// <summary>
        /// Gets the created at.
        /// </summary>
        /// <value>The created at.</value>
        protected DateTime CreatedAt { private get; set; }

        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="json">Json.</param>
        /// <param name="error">Error.</param>
        public static Member ParseJson(string json, out Error error)
        {
            Member m = null;

            try
            {
                IDictionary dict = (IDictionary)Json.Deserialize(json);

                // A reply whose error entry is non-null is a server error, not a member.
                // Error.ParseJson reads that error from the same text, and the member result is
                // null.
                if (dict["error"] != null)
                {
                    m = null;
                    error = Error.ParseJson(json);
                    return null;
                }

                m = ParseMemberDictionary(dict, out error);
                if (error != null)
                {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                    {
                        Debug.LogError(json);
                    }
                    return null;
                }
                return m;
            }
            catch (Exception e)
            {
                // Anything thrown above ends here as InvalidJson with the exception attached. This
                // includes a reply that is not a JSON object and so fails the IDictionary cast.
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        /// <summary>
        /// Parses the member dictionary.
        /// </summary>
        /// <returns>The member dictionary.</returns>
        /// <param name="dict">Dict.</param>
        /// <param name="error">Error.</param>
        public static Member ParseMemberDictionary(IDictionary dict, out Error error)
        {
            Member m = new Member();
            try
            {
                // id, name, user_code and group_id are cast straight to string. A value of another
                // JSON type throws, and the member fails as InvalidJson.
                m.Id = (string)dict["id"];
                m.Name = (string)dict["name"];
                m.UserCode = (string)dict["user_code"];
                if (dict["profile_image_url"] != null)
                {
                    // ToString lets a non-string value through here, unlike the casts on the other
                    // text fields.
                    m.ProfileImageUrl = dict["profile_image_url"].ToString();
                }
                m.GroupId = (string)dict["group_id"];
                // Without a created_at value the date stays at DateTime's default value instead of
                // failing the parse.
                if (dict["created_at"] != null)
                {
                    m.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                }
                error = null;
            }
            catch (Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return m;
        }

        /// <summary>
        /// Parses the json member list.
        /// </summary>
        /// <returns><c>true</c>, if json member list was parsed, <c>false</c> otherwise.</returns>
        /// <param name="json">Json.</param>
        /// <param name="members">Members.</param>
        /// <param name="meta">Meta.</param>
        /// <param name="error">Error.</param>
        public static bool ParseJsonMemberList(string json, out IList<Member> members, out ListMeta meta, out Error error)
        {
            // The list is created before anything can fail, so the out parameter holds a list,
            // possibly empty, on every return path.
            members = new List<Member>();
            meta = null;

            try
            {
                object jsonObj = Json.Deserialize(json);
                IDictionary dict = null;
                IList dictMemberList = null;
                // The type of the deserialized result picks the layout. A dictionary holds meta
                // and members keys, while a list is itself the member array. A result of a
                // non-generic type makes GetGenericTypeDefinition throw, which the catch turns
                // into InvalidJson.
                Type type = jsonObj.GetType().GetGenericTypeDefinition();
                if (type == typeof(Dictionary<,>))
                {
                    dict = (IDictionary)jsonObj;
                    if (dict.Contains("meta"))
                    {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)dict["meta"], out error);
                    }
                    if (dict.Contains("members"))
                    {
                        dictMemberList = (IList)dict["members"];
                    }
                }
                else if (type == typeof(List<>))
                {
                    dictMemberList = (IList)jsonObj;
                }

                // If neither layout supplied a member array, the list is still null here and the
                // loop throws, which ends as InvalidJson.
                foreach (IDictionary d in dictMemberList)
                {
                    // One entry carrying an error fails the whole call. The members gathered so
                    // far are cleared, and the Error is parsed from the whole reply text rather
                    // than from the entry.
                    if (d["error"] != null)
                    {
                        members.Clear();
                        error = Error.ParseJson(json);
                        return false;
                    }
                    Member m = ParseMemberDictionary(d, out error);
                    if (error != null)
                    {
                        // Clearing drops the members parsed before the failing entry, so the
                        // caller gets an empty list with the Error.
                        members.Clear();
                        return false;
                    }
                    members.Add(m);
                }

                error = null;
                return true;
            }
            catch (Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }

        public User ToUser()
        {
            // GroupId and CreatedAt are not passed on. The new User receives only the name, id,
            // profile image URL and user code.
            return new User(this.Name, this.Id, this.ProfileImageUrl, this.UserCode);
        }
    }
}
