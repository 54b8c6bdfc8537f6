/*
 * Turns server notification strings into typed C# events. OnMessage parses the JSON and keeps only
 * messages whose meta.version is 0.2. It builds a NotificationMessage with the V02 parser and
 * hands it to GenerateEventByNotificationMessage. That method chooses the event from the Resource
 * and Action pair and raises it with the notification's Object cast to the event's type; direct
 * messages are first fetched again from the service by id. Match completion can also be raised
 * from polling, so subscribers get the same completion event from either path.
 */
using Cyvanix.AppSteroid.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;
using UnityEngine;

namespace Cyvanix.AppSteroid
{
    /// <summary>
    /// Event related APIs.<br/>
    /// Generate events by contents of FAS Notification. 
    /// </summary>
    public class FASEvent
    {

        /// <summary>
        /// Receives the error strings that OnError forwards.
        /// </summary>
        private static Action<String> OnNotificationError;

        public static event Action<Comment> OnForumCommentCreated;

        private static Action<Thread> OnForumOfficialThreadCreated;

        public static event Action<GroupMessage> OnGroupMessageImageCreated;

        public static event Action<GroupMessage> OnGroupMessageTextCreated;

        public static event Action<GroupMessage> OnGroupMessageInGameCreated;

        public static event Action<DirectMessage> OnDirectMessageCreated;

        public static event Action<GroupConference> OnGroupConferenceCreated;

        private static Action<GroupConferenceParticipant> OnGroupConferenceParticipantCreated;

        public static event Action<User> OnFriendshipRequestCreated;

        public static event Action<User> OnFriendshipRequestUpdated;

        /// <summary>
        /// A match update can raise both events: Updated every time, Completed only when the match
        /// status is Complete.
        /// </summary>
        public static event Action<Match> OnMatchMakingMatchUpdated;
        public static event Action<Match> OnMatchMakingMatchCompleted;

        public static event Action<GameContext> OnMatchMakingGameContextCreated;

        private static Action<CustomMessage> OnCustomMessage;

        /// <summary>
        /// Forwards a notification error string only when a handler is set.
        /// </summary>
        public static void OnError(String error)
        {
            if (OnNotificationError != null)
            {
                OnNotificationError(error);
            }
        }
        private static Action<DirectMessage, Error> directMessageCallback;
        public static void OnMessage(String message)
        {
            // The raw message is logged at Verbose before the empty check, so empty payloads are
            // logged too.
            if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose)
            {
                Debug.Log("=========  Notificatioin  =========");
                Debug.Log(message);
            } 

			if (string.IsNullOrEmpty(message))
			{
				return;
			}	

            // Any exception, such as a missing version key, a root that is not an object, a
            // version of another type, or an exception thrown while dispatching or in a handler,
            // is caught here and the message is dropped without a log.
            try
            {
                IDictionary jsonHash = (IDictionary)Json.Deserialize(message);

                // Parse On NotificationMessage v0.2 //
                if (jsonHash.Contains("meta"))
                {
                    // Check version field //
                    IDictionary metaHash = (IDictionary)jsonHash["meta"];
                    // The version must deserialize as a double equal to 0.2; messages without
                    // meta, or with any other version, raise nothing.
                    double versionValue = (double)metaHash["version"];
                    if (versionValue == 0.2)
                    {
                        Error err = null;
                        // A parse error is logged at Error level and raises no event.
                        NotificationMessage nm = NotificationMessage.ParseNotificationMessageDictV02(jsonHash, out err);
                        if (err == null)
                        {
                            GenerateEventByNotificationMessage(nm);
                        } 
                        else
                        {
                            if (FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                            {
                                Debug.LogError(err.ToString());
                            }
                        }
                        
                    }
                }    
            }
            catch
            {                
            }      

			
		}

		private static void GenerateEventByNotificationMessage(NotificationMessage notificationMessage){
	       // Branches are tried in order and at most one runs; a notification whose pair matches
	       // none is dropped.
	       if (notificationMessage.Resource == NotificationMessage.ResourceForumComment &&
	            notificationMessage.Action == NotificationMessage.ActionCreated){
				if (OnForumCommentCreated != null)
                {
	            	// Each cast assumes the parser produced the model that matches this resource;
	            	// a mismatch throws into OnMessage's catch.
	            	OnForumCommentCreated((Comment)notificationMessage.Object);
				}
	        }
	        else if (notificationMessage.Resource == NotificationMessage.ResourceForumThreadOfficial &&
	            notificationMessage.Action == NotificationMessage.ActionCreated)
            {
				if (OnForumOfficialThreadCreated != null)
                {
	            	OnForumOfficialThreadCreated((Thread)notificationMessage.Object);
				}
	        }
			else if (notificationMessage.Resource == NotificationMessage.ResourceGroupMessageImage &&
	            notificationMessage.Action == NotificationMessage.ActionCreated)
			{
	            if (OnGroupMessageImageCreated != null)
				{
					OnGroupMessageImageCreated((GroupMessage)notificationMessage.Object);
				}
	        }
			else if (notificationMessage.Resource == NotificationMessage.ResourceGroupMessageText &&
	            notificationMessage.Action == NotificationMessage.ActionCreated)
			{
				if (OnGroupMessageTextCreated != null)
				{
	            OnGroupMessageTextCreated((GroupMessage)notificationMessage.Object);
				}
	        }
			else if (notificationMessage.Resource == NotificationMessage.ResourceGroupMessageInGame &&
	            notificationMessage.Action == NotificationMessage.ActionCreated)
            {
				if (OnGroupMessageInGameCreated != null)
                {
	            	OnGroupMessageInGameCreated((GroupMessage)notificationMessage.Object);
				}
	        }
            else if (notificationMessage.Resource == NotificationMessage.ResourceDeveloperDirectMessage &&
                notificationMessage.Action == NotificationMessage.ActionCreated)
            {
                // The fetch runs only while someone is subscribed.
                if (OnDirectMessageCreated != null)
                {
                    // Only the Id of the notification's DirectMessage is used. The full message is
                    // fetched, and the event is raised in the fetch callback only if the fetch
                    // succeeds.
                    FAS.Instance.Client.DirectMessageService.GetDirectMessage(((DirectMessage)notificationMessage.Object).Id, (dm, e) =>
                    {
                        if( e == null) {
                            OnDirectMessageCreated(dm);
                            if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose)
                            {
                                Debug.Log("Direct Message : Subject : " + dm.Subject + ", Text : " + dm.Text);
                            }
                        } else {
                                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                                {
                                    Debug.LogError(e.ToString());
                                }
                        }
                    });
                }
            }
			else if (notificationMessage.Resource == NotificationMessage.ResourceGroupConference &&
				notificationMessage.Action == NotificationMessage.ActionCreated)
			{
				if (OnGroupConferenceCreated != null)
				{
					OnGroupConferenceCreated((GroupConference)notificationMessage.Object);
				}
			}
			else if (notificationMessage.Resource == NotificationMessage.ResourceGroupConferencePaticipant &&
				notificationMessage.Action == NotificationMessage.ActionCreated)
			{
				if (OnGroupConferenceParticipantCreated != null)
				{
					OnGroupConferenceParticipantCreated((GroupConferenceParticipant)notificationMessage.Object);
				}
			}
			else if (notificationMessage.Resource == NotificationMessage.ResourceUserFriendshipRequest &&
	            notificationMessage.Action == NotificationMessage.ActionCreated)
			{
	            if (OnFriendshipRequestCreated != null)
				{
	            	OnFriendshipRequestCreated((User)notificationMessage.Object);
	            }
	        }
			else if (notificationMessage.Resource == NotificationMessage.ResourceUserFriendshipRequest &&
	            notificationMessage.Action == NotificationMessage.ActionUpdated)
			{
	            // Same resource as the created case above; the Updated action selects this event
	            // instead.
	            if (OnFriendshipRequestUpdated != null)
				{
	            	OnFriendshipRequestUpdated((User)notificationMessage.Object);
	            }
	        }
			else if (notificationMessage.Resource == NotificationMessage.ResourceMatchMakingMatch &&
	            notificationMessage.Action == NotificationMessage.ActionUpdated)
			{
	            if (OnMatchMakingMatchUpdated != null)
				{
	            	OnMatchMakingMatchUpdated((Match)notificationMessage.Object);
	            }
				// Completion is checked after Updated has been raised, so handlers see Updated
				// first for the same match.
				if (OnMatchMakingMatchCompleted != null
					&& ((Match)notificationMessage.Object).Status == Match.Statuses.Complete)
				{
					OnMatchMakingMatchCompleted((Match)notificationMessage.Object);
	            }
	        }
			else if (notificationMessage.Resource == NotificationMessage.ResourceMatchMakingContext &&
	            notificationMessage.Action == NotificationMessage.ActionCreated)
			{
	            if (OnMatchMakingGameContextCreated != null)
				{
	            	OnMatchMakingGameContextCreated((GameContext)notificationMessage.Object);
	            }
	        }
            else if (notificationMessage.Resource == NotificationMessage.ResourceCustomMessage
                && OnCustomMessage != null)
            {
                // Custom messages are raised for any Action. The handler check is part of the
                // branch condition, so without a handler the chain simply ends.
                OnCustomMessage((CustomMessage)notificationMessage.Object);
            }	   
		}

        /// <summary>
        /// Generate matchmaking complete event by polling.
        /// </summary>
        /// <param name="match">Match</param>
        public static void OnMatchMakingCompleteByPolling(Match match)
        {
            // Lets a polling path raise the same completion event that a Complete match
            // notification raises.
            if (OnMatchMakingMatchCompleted != null) {
                OnMatchMakingMatchCompleted(match);
            }
        }
    }
}
