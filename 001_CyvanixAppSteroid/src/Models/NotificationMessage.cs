using System;
using Cyvanix.AppSteroid.Util;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Models
{
    /// <summary>
    /// Notification message.
    /// </summary>
    public class NotificationMessage
    {
        /// <summary>
        /// The resource forum comment.
        /// </summary>
        public static readonly string ResourceForumComment = "forum/comment";
        /// <summary>
        /// The resource forum thread official.
        /// </summary>
        public static readonly string ResourceForumThreadOfficial = "forum/thread/official";
        /// <summary>
        /// The resource group message image.
        /// </summary>
        public static readonly string ResourceGroupMessageImage = "group/message/image";
        /// <summary>
        /// The resource group message text.
        /// </summary>
        public static readonly string ResourceGroupMessageText = "group/message/text";
        /// <summary>
        /// The resource group message in game.
        /// </summary>
        public static readonly string ResourceGroupMessageInGame = "group/message/in_game";
        /// <summary>
        /// The resource developer direct message.
        /// </summary>
        public static readonly string ResourceDeveloperDirectMessage = "developer/direct_message";
        /// <summary>
        /// The resource group conference.
        /// </summary>
        public static readonly string ResourceGroupConference = "group/conference";
        /// <summary>
        /// The resource group conference paticipant.
        /// </summary>
        public static readonly string ResourceGroupConferencePaticipant = "group/conference/participant";
        /// <summary>
        /// The resource user friendship request.
        /// </summary>
        public static readonly string ResourceUserFriendshipRequest = "user/friendship/request";
        /// <summary>
        /// The resource match making match.
        /// </summary>
        public static readonly string ResourceMatchMakingMatch = "match_making/match";
        /// <summary>
        /// The resource match making context.
        /// </summary>
        public static readonly string ResourceMatchMakingContext = "match_making/context";
        /// <summary>
        /// The resource custom message.
        /// </summary>
        public static readonly string ResourceCustomMessage = "custom_message";
        /// <summary>
        /// The action created.
        /// </summary>
        public static readonly string ActionCreated = "created";
        /// <summary>
        /// The action updated.
        /// </summary>
        public static readonly string ActionUpdated = "updated";

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        protected string Version { private get; set; }
        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <value>The resource.</value>
        public string Resource { get; protected set; }
        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>The action.</value>
        public string Action { get; protected set; }
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id { get; protected set; }
        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <value>The object.</value>
        public object Object { get; protected set; }

        /// <summary>
        /// Parses NotificationMessage objects v02
        /// </summary>
        /// <returns>The NotificationMessage object.</returns>
        /// <param name="dict">IDictionary from json string</param>
        /// <param name="error">Error.</param>
        public static NotificationMessage ParseNotificationMessageDictV02(IDictionary dict, out Error error)
        {
            // Any cast failure below, such as "meta" or "object" not being an object, is reported
            // as InvalidJson.
            try
            {
                NotificationMessage n = new NotificationMessage();
                error = null;

                // The version is fixed by which parser is called, not read from the payload.
                n.Version = "0.2";
                n.Object = null;
                if (dict.Contains("meta"))
                {
                    IDictionary metaD = (IDictionary)dict ["meta"];
                    if (metaD.Contains("action"))
                    {
                        n.Action = (string)metaD["action"];
                    }
                    if (metaD.Contains("resource"))
                    {
                        n.Resource = (string)metaD["resource"];
                    }
                    if (metaD.Contains("id"))
                    {
                        n.Id = (string)metaD["id"];
                    }
                }
                // Resource selects the payload type, so a message without one cannot be
                // interpreted and is rejected.
                if (string.IsNullOrEmpty(n.Resource))
                {
                    error = new Error(Error.ErrorCode.InvalidJson);
                    return null;
                }

                IDictionary objectD = null;
                // Every resource, even one with no known parser, needs an "object" entry.
                if (dict.Contains("object"))
                {
                    objectD = (IDictionary)dict ["object"];
                }
                else
                {
                    error = new Error(Error.ErrorCode.InvalidJson);
                    return null;
                }

                // Resources are compared by exact, case-sensitive string equality against the
                // constants above.
                if (n.Resource == ResourceForumComment)
                {
                    n.Object = Comment.ParseJsonDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceForumThreadOfficial)
                {
                    // Official forum threads reuse the thread dictionary parser, so they need
                    // every field that parser reads unconditionally.
                    n.Object = Models.Thread.ParserJsonThreadDictionary(objectD, out error);
                }
                else if (
                    n.Resource == ResourceGroupMessageImage ||
                    n.Resource == ResourceGroupMessageText ||
                    n.Resource == ResourceGroupMessageInGame
                ){
                    n.Object = GroupMessage.ParseGroupMessageDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceDeveloperDirectMessage)
                {
                    n.Object = DirectMessage.ParseDirectMessageDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceGroupConference)
                {
                    n.Object = GroupConference.ParseGroupConferenceDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceGroupConferencePaticipant)
                {
                    n.Object = GroupConferenceParticipant.ParseGroupConferenceParticipantDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceUserFriendshipRequest)
                {
                    n.Object = User.ParseUserDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceMatchMakingMatch)
                {
                    n.Object = Match.ParseMatchDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceMatchMakingContext)
                {
                    n.Object = GameContext.ParseGameContextDictionary(objectD, out error);
                }
                else if (n.Resource == ResourceCustomMessage)
                {
                    // Custom messages keep the raw object dictionary alongside the meta id and
                    // action, without further parsing.
                    n.Object = new CustomMessage (n.Id, n.Action, objectD);
                }

                // An unrecognised resource still returns a message with Object null and no error,
                // and a failed nested parse returns the message with its error set, so callers
                // must check both.
                return n;
            }
            catch (Exception e)
            {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }
        }
    }
}
