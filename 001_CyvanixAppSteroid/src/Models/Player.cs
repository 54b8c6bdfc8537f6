/*
 * Reads one player entry from a deserialized JSON object: a match-making status plus an optional
 * nested user. It returns null with an Error when the user fails to parse or when any step throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Models
{ 
    /// <summary>
    /// Player.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// State.
        /// </summary>
        public enum Statuses
        {
            None,
            Matching,
            Matched
        }

        /// <summary>
        /// Gets or sets state.
        /// </summary>
        public Statuses Status;
        /// <summary>
        /// Gets the user.
        /// </summary>
        public User User { get; protected set; }

        /// <summary>
        /// Parses the player dictionary.
        /// </summary>
        /// <returns>The player dictionary.</returns>
        /// <param name="dict">Dict.</param>
        /// <param name="error">Error.</param>
        public static Player ParsePlayerDictionary(IDictionary dict, out Error error)
        {
            Player p = new Player();
            try
            {
                // Without a status key the field keeps its default, None, which is the first
                // member of Statuses.
                if(dict.Contains("status"))
                {
                    try
                    {
                        // Parsing ignores case, so "MATCHED" and "matched" both give Matched. Text
                        // that names no member throws here and falls back to None, so it does not
                        // fail the player.
                        p.Status = (Statuses)Enum.Parse(typeof(Statuses), (string)dict["status"], true);
                    }
                    catch
                    {
                        p.Status = Statuses.None;
                    }
                }
                if(dict.Contains("user"))
				{
					p.User = User.ParseUserDictionary((IDictionary)dict["user"], out error);
                        // A user that fails to parse fails the whole player, and the caller
                        // receives that user's Error.
                        if(error != null){ return null; }
				}
                error = null;
            }
            catch(Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return p;
        }
    }
}
