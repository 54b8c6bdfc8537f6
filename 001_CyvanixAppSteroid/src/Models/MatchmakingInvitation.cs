/*
 * Parses matchmaking invitations, each with an id, a message, a status and a User, from
 * dictionaries that are already deserialized. The list method walks a JSON array handed in by its
 * caller and parses each element through the dictionary method.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Cyvanix.AppSteroid.Models {
    public class MatchMakingInvitation {

        /// <summary>
        /// The dictionary parser maps the status string onto these values case-insensitively and
        /// falls back to None for anything unrecognised.
        /// </summary>
        public enum Statuses {
            None = 0,
            Invited = 1,
            Accepted = 2,
            Matched = 3,
            Declined = 4,
            Expired = 5
        }

        public MatchMakingInvitation() {
        }

        string id = string.Empty;

        /// <summary>
        /// Id can be set but not read, and it starts as an empty string.
        /// </summary>
        public string Id {
            set {
                id = value;
            }
        }

        public Statuses Status;

        string _invitationMessage;

        protected string InvitationMessage {
            set {
                _invitationMessage = value;
            }
        }

        User _user;

        protected User User {
            set {
                _user = value;
            }
        }

        public static MatchMakingInvitation ParseParseMatchMakingInvitationDictonary(IDictionary dict, out Error error) {
            var invitation = new MatchMakingInvitation();

            try {
                if (dict.Contains("id")) {
                    invitation.Id = (string)dict["id"];
                }

                if (dict.Contains("invitation_message")) {
                    invitation.InvitationMessage = (string)dict["invitation_message"];
                }

                if (dict.Contains("status")) {
                    try {
                        invitation.Status = (Statuses)Enum.Parse(typeof(Statuses), (string)dict["status"], true);
                    } catch {
                        invitation.Status = Statuses.None;
                    }
                }

                // A failing nested user fails the whole invitation, which returns null with the
                // user parser's error.
                if (dict.Contains("user")) {
                    invitation.User = User.ParseUserDictionary((IDictionary)dict["user"], out error);
                    if (error != null) {
                        return null;
                    }
                }

                error = null;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
            return invitation;
        }

        public static bool ParseParseMatchMakingInvitationList(IList list, out List<MatchMakingInvitation> invitations, out Error error) {
            invitations = new List<MatchMakingInvitation>();
            try {
                foreach (IDictionary dic in list) {
                    // An element carrying an error entry yields a plain InvalidJson error. Unlike
                    // the single-reply parsers, this method does not parse the server's error
                    // body, because no JSON text is available here.
                    if (dic["error"] != null) {
                        invitations.Clear();
                        error = new Error(Error.ErrorCode.InvalidJson);
                        return false;
                    }
                    MatchMakingInvitation invitation = ParseParseMatchMakingInvitationDictonary(dic, out error);
                    // The first invitation that fails to parse empties the list before false is
                    // returned.
                    if (error != null) {
                        invitations.Clear();
                        return false;
                    }
                    invitations.Add(invitation);
                }
                error = null;
                return true;
            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return false;
            }
        }
    }
}
