using System;
using Cyvanix.AppSteroid.Util;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using UnityEngine;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// Match making request.
    /// </summary>
	public class MatchMakingRequest
	{
		private string id = string.Empty;    

        /// <summary>
        /// Statuss.
        /// </summary>
        public enum Statuses
        {
            None,
            Matching,
            Matched
        }

        /// <summary>
        /// Max length of invitation message.
        /// </summary>
        public static readonly int InvitationMessageMaxLength = 255;
        /// <summary>
        /// Max length of MatchMakingRequest's segment.
        /// </summary>
        public static readonly int SegmentMaxLength = 255;

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
		public string Id 
		{ 
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

        /// <summary>
        /// Gets the created at.
        /// </summary>
        /// <value>The created at.</value>
        protected DateTime CreatedAt { private get; set; }
        /// <summary>
        /// Gets the updated at.
        /// </summary>
        /// <value>The updated at.</value>
        protected DateTime UpdatedAt { private get; set; }
        /// <summary>
        /// The status.
        /// </summary>
        public Statuses Status;
        /// <summary>
        /// Gets the segment.
        /// </summary>
        /// <value>The segment.</value>
        protected string Segment { private get; set; }
        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        protected User User { private get; set; }
        /// <summary>
        /// Gets the match.
        /// </summary>
        /// <value>The match.</value>
        public Match Match { get; protected set; }
        /// <summary>
        /// Gets the invitations.
        /// </summary>
        /// <value>The invitations.</value>
        protected List<MatchMakingInvitation> Invitations { private get; set; }
        /// <summary>
        /// Gets the min number of players.
        /// </summary>
        /// <value>The min number of players.</value>
        public uint MinNumberOfPlayers { get; protected set; }
        /// <summary>
        /// Gets the max number of players.
        /// </summary>
        /// <value>The max number of players.</value>
        protected uint MaxNumberOfPlayers { private get; set; }

        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="json">Json.</param>
        /// <param name="error">Error.</param>
        public static MatchMakingRequest ParseJson(string json, out Error error)
		{
			// Stays null until the dictionary parse succeeds; every failure path returns null with
			// the error set.
			MatchMakingRequest mmr = null;

            try
			{
				IDictionary dict = (IDictionary)Json.Deserialize(json);
					
				// Server replies carrying an "error" key are turned into a server Error rather
				// than parsed as a request.
				if (dict["error"] != null)
				{
					mmr = null;
					error = Error.ParseJson(json);
					return null;
				}	

				mmr = ParseMatchMakingRequestDictionary(dict, out error);
				if(error != null)
				{
					// The raw JSON is logged only when the configured log level is Error or lower.
					if(FAS.Instance.LogLevel <= FAS.LogLevels.Error)
					{
						Debug.LogError(json);
					}
					return null;
				}

				return mmr;
			}
			catch(Exception e)
			{
				error = new Error(Error.ErrorCode.InvalidJson, e);
				return null;
			}
		}
			
        /// <summary>
        /// Parses the match making request dictionary.
        /// </summary>
        /// <returns>The match making request dictionary.</returns>
        /// <param name="dict">Dict.</param>
        /// <param name="error">Error.</param>
        public static MatchMakingRequest ParseMatchMakingRequestDictionary(IDictionary dict, out Error error)
		{
			MatchMakingRequest m = new MatchMakingRequest();

			// Missing keys leave the field at its default; a present key with the wrong type
			// throws and is reported as InvalidJson.
			try
			{   
				if(dict.Contains("id"))
				{
					m.Id = (string)dict["id"];
				}   
				if(dict.Contains("status"))
				{
					// Unknown or null status text falls back to None instead of failing the whole
					// request.
					try
					{
						// The match is case-insensitive, so "matching" and "MATCHING" both map to
						// Matching.
						m.Status = (Statuses)Enum.Parse(typeof(Statuses), (string)dict["status"], true);
					}
					catch
					{
						m.Status = Statuses.None;
					}
				}   
				if(dict.Contains("created_at"))
				{
					m.CreatedAt = DateTime.Parse((string)dict["created_at"]);
				}   
				if(dict.Contains("updated_at"))
				{
					m.UpdatedAt = DateTime.Parse((string)dict["updated_at"]);
				}   
				if(dict.Contains("segment"))
				{
					m.Segment = (string)dict["segment"];
				}   
				if(dict.Contains("user"))
				{
					m.User = User.ParseUserDictionary((IDictionary)dict["user"], out error);
						// A broken nested user aborts the whole request with that nested error.
						if(error != null){ return null; }
				}   
				if(dict.Contains("match"))
				{
					m.Match = Match.ParseMatchDictionary((IDictionary)dict["match"], out error);
						if(error != null){ return null; }
				}   
				if(dict.Contains("min_number_of_players"))
				{
					// JSON integers arrive as long; the unchecked cast to uint wraps negatives,
					// e.g. -1 becomes 4294967295.
					m.MinNumberOfPlayers = (uint)((long)dict["min_number_of_players"]);
				}   
				if(dict.Contains("max_number_of_players"))
				{
					m.MaxNumberOfPlayers = (uint)((long)dict["max_number_of_players"]);
				}   
				if(dict.Contains("invitations"))
				{
                    var dataList = (IList)dict["invitations"];
                    List<MatchMakingInvitation> InvitationsList = null;
                    // Invitations is assigned even when the list parse fails, but the request is
                    // then discarded.
                    MatchMakingInvitation.ParseParseMatchMakingInvitationList(dataList, out InvitationsList, out error);
                    m.Invitations = InvitationsList;
					if(error != null){ return null; }
				}
                else
                {
                    // With no invitations key the list is empty, never null.
                    m.Invitations = new List<MatchMakingInvitation>();
                }
                // Cleared here because nested parses above may have left an earlier error value.
                error = null;
			}
			catch(Exception e)
			{
				error = new Error(Error.ErrorCode.InvalidJson, e);
				return null;
			}
			return m;
		}
	}
}
