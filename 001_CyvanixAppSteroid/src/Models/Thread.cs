using System;
using System.Collections;
using Cyvanix.AppSteroid.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// Thread.
    /// </summary>
    public class Thread
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; protected set; }
        /// <summary>
        /// Gets or sets the created at.
        /// </summary>
        /// <value>The created at.</value>
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Update it.
        /// </summary>
        /// <value>The update.</value>
        public DateTime UpdateAt { protected get; set; }
        /// <summary>
        /// Gets or sets the last update at.
        /// </summary>
        /// <value>The last update at.</value>
        public DateTime LastUpdateAt { get; set; }
        /// <summary>
        /// Gets or sets the comment count.
        /// </summary>
        /// <value>The comment count.</value>
        public uint CommentCount { get; set;}
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>The user.</value>
        public User User { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Cyvanix.AppSteroid.Models.Thread"/> subscribed.
        /// </summary>
        /// <value><c>true</c> if subscribed; otherwise, <c>false</c>.</value>
        public bool Subscribed { get; set;}
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public Comment Comment { get; set;}

        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="json">Json.</param>
        /// <param name="error">Error.</param>
        public static Thread ParseJson(string json, out Error error)
        {
            try
            {
                IDictionary dict = (IDictionary)Json.Deserialize(json);

                // Set before the try body so the error is assigned on every return path.
                error = null;
                if(dict["error"] != null)
                {
                    error = Error.ParseJson(json);
                    return null;
                }
                Thread t = ParserJsonThreadDictionary(dict, out error);
                if(error != null){ return null; }
                return t;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }

        /// <summary>
        /// Parses the json thread list.
        /// </summary>
        /// <returns><c>true</c>, if json thread list was parsed, <c>false</c> otherwise.</returns>
        /// <param name="json">Json.</param>
        /// <param name="threads">Threads.</param>
        /// <param name="meta">Meta.</param>
        /// <param name="error">Error.</param>
        public static bool ParseJsonThreadList(string json, out IList<Thread> threads, out ListMeta meta, out Error error)
        {
            threads = new List<Models.Thread>();
            error = null;
            meta = null;

            try
            {
                object jsonObj = Json.Deserialize(json);
                IDictionary dict = null;
                IList dictThreadList = null;
                // A reply that is not a generic collection throws here and is reported as
                // InvalidJson.
                Type type = jsonObj.GetType().GetGenericTypeDefinition();
                if(type == typeof(Dictionary<,>))
                {
                    dict = (IDictionary)jsonObj;
                    if(dict.Contains("meta"))
                    {
                        meta = ListMeta.ParseMetaDictionary((IDictionary)dict["meta"], out error);
                    }
                    if(dict.Contains("threads"))
                    {
                        dictThreadList = (IList)dict["threads"];
                    }
                }
                else if(type == typeof(List<>))
                {
                    dictThreadList = (IList)jsonObj;
                }


                // Neither a "threads" key nor a bare array: a client-side error, not a parse
                // exception.
                if(dictThreadList == null)
                {
                    error = new Error((int)Error.ErrorCode.InvalidJson, Error.ErrorCode.InvalidJson.ToString());
                    return false;
                }
            
                foreach(IDictionary d in dictThreadList)
                {
                    // Broken threads are skipped instead of failing the list, so the result can be
                    // shorter than the input.
                    Thread t = ParserJsonThreadDictionary(d, out error);
                    if (error == null)
                    {
                        threads.Add(t);
                    }
                }
                
                // Returns true even when some threads were skipped; the error from the last thread
                // parse is left in error.
                return true;
            }
            catch(Exception e)
            {
                threads.Clear();
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }

        /// <summary>
        /// Parserj the son thread dictionary.
        /// </summary>
        /// <returns>The son thread dictionary.</returns>
        /// <param name="dict">Dict.</param>
        /// <param name="error">Error.</param>
        public static Thread ParserJsonThreadDictionary(IDictionary dict, out Error error)
        {
            try
            {
                Thread t = new Thread();
                // All of these keys are required; a missing date throws from DateTime.Parse and
                // the thread is rejected.
                t.Id = (string)dict["id"];
                t.CreatedAt = DateTime.Parse((string)dict["created_at"]);
                t.UpdateAt = DateTime.Parse((string)dict["updated_at"]);
                t.LastUpdateAt = DateTime.Parse((string)dict["latest_comment_at"]);
                // The JSON long is cast unchecked to uint, so a negative count wraps.
                t.CommentCount = (uint)((long)dict["comments_count"]);
                t.Subscribed = (bool)dict["subscribed"];
                error = null;

                IDictionary c = (IDictionary)dict["comment"];
				// Defaults keep User and Comment non-null when the reply has none.
				t.User = new User ();
                Comment comment = new Comment();
                if(c != null)
                {
                    // A failed comment parse sets error but still returns the thread, now with a
                    // null Comment.
                    comment = Models.Comment.ParseJsonDictionary(c, out error);
                }

                if (dict["user"] != null)
				{
					IDictionary u = (IDictionary)dict["user"];
					// A failed user parse likewise leaves User null while the thread is returned
					// with the error set.
					t.User = User.ParseUserDictionary(u, out error);
				}

                t.Comment = comment;

                return t;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }

        }

        /// <summary>
        /// Creates the time span.
        /// </summary>
        /// <returns>The time span.</returns>
        public TimeSpan CreateTimeSpan()
        {
            // Local time; if CreatedAt was parsed as UTC the span is off by the local offset.
            DateTime current = DateTime.Now;
            TimeSpan span = current.Subtract(this.CreatedAt);
            return span;
        }

/// <summary>
/// set subscribe.
/// </summary>
/// <param name="on">If set to <c>true</c> on.</param>
public void SetSubscribeParameter(bool on)
{
    this.Subscribed = on;
}
}
}
