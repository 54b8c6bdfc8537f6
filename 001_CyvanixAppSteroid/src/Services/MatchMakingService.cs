/*
 * Wraps the match-making HTTP endpoints: creating and cancelling a player's match-making request,
 * reading that request, and reading, updating or disposing a match and its game context. Every
 * public method follows the same sequence. If the client's access token is not valid, it asks
 * client.UserServece to log in again and then re-enters itself with the same arguments. Otherwise
 * it builds the same four headers from the session token and FAS settings, sends one request
 * through FAS.Instance.WWWRunner, and reports the outcome through the callback. Results are parsed
 * by the model classes' ParseJson, which can also hand back an Error; nothing is returned
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services
{
    /// <summary>
    /// Match making service.
    /// </summary>
    public class MatchMakingService
    {
        /// <summary>
        /// The client.
        /// </summary>
        protected Client client;

        /// <summary>
        /// Keeps the client whose AccessToken and UserServece each method consults before sending a
        /// request.
        /// </summary>
        public MatchMakingService(Client client) {
            this.client = client;
        }

        private static readonly uint DefaultPageNumber = 1;
        /// <summary>
        /// Inclusive bounds that CreateMatchMakingRequest clamps both player counts into, whatever
        /// values the caller passes.
        /// </summary>
        private static readonly int MinNumberOfPlayers = 2;
        private static readonly int MaxNumberOfPlayers = 16;

        /// <summary>
        /// CreateMatchMaking
        /// </summary>
        /// <param name="minNumberOfPlaysers">minNumberOfPlayers can specify in the range of 2 to 16</param>
        /// <param name="maxNumberOfPlayers">maxNumberOfPlayers can specify in the range of 2 to 16</param>
        /// <param name="invitationMessage">invitationMessage can specify under 140 letters</param>
        /// <param name="segment">segment can specify under 40 letters</param>
        /// <param name="callback">Callback</param>
        public void CreateMatchMakingRequest(uint? minNumberOfPlaysers, uint? maxNumberOfPlayers, string[] inviteUsers, string invitationMessage, string segment, System.Action<MatchMakingRequest, Error> callback) {
            // Text lengths are checked before the login check and before any request, so an
            // over-long invitation message or segment fails at once with TextTooLong; null or
            // empty values skip the check and are later left out of the form.
            if(!string.IsNullOrEmpty(invitationMessage)) {
                if(invitationMessage.Length > MatchMakingRequest.InvitationMessageMaxLength) {
                    callback(null, new Error(Error.ErrorCode.TextTooLong));
                    return;
                }
            }
            if(!string.IsNullOrEmpty(segment)) {
                if(segment.Length > MatchMakingRequest.SegmentMaxLength) {
                    callback(null, new Error(Error.ErrorCode.TextTooLong));
                    return;
                }
            }
            // An invalid token triggers a re-login; on success the method calls itself again with
            // the same arguments, so the request is built with the fresh token, and on failure the
            // callback receives NotLogIn with a null request. The return keeps the rest of this
            // call from running with the old token.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        CreateMatchMakingRequest(minNumberOfPlaysers, maxNumberOfPlayers, inviteUsers, invitationMessage, segment,callback);
                    }
                });
                return;
            }

            // Both are captured by the response delegate; error may be set either by ParseJson or
            // from the HTTP status.
            MatchMakingRequest matchMakingRequest = null;
            Error error = null;

            // Accept type, session token, application id and an SDK version string of the form
            // platform/version; the same four headers are built in every method here.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            var fieldAdded = false;
            // When both counts are given, each is clamped to 2..16 and the pair is swapped if it
            // ends up reversed. For example min 20 and max 1 become 16 and 2 after clamping, then
            // the swap yields min 2 and max 16. When only one is given it is clamped but nothing
            // is compared.
            if(minNumberOfPlaysers != null && maxNumberOfPlayers != null) {
                var minPlayers = Mathf.Clamp((int)minNumberOfPlaysers, MinNumberOfPlayers, MaxNumberOfPlayers);
                var maxPlayers = Mathf.Clamp((int)maxNumberOfPlayers, MinNumberOfPlayers, MaxNumberOfPlayers);
                if(maxPlayers < minPlayers) {
                    int x = maxPlayers;
                    maxPlayers = minPlayers;
                    minPlayers = x;
                }
                form.AddField("min_number_of_players", minPlayers.ToString());
                form.AddField("max_number_of_players", maxPlayers.ToString());
                fieldAdded = true;
            } else if(minNumberOfPlaysers != null) {
                var minPlayers = Mathf.Clamp((int)minNumberOfPlaysers, MinNumberOfPlayers, MaxNumberOfPlayers);
                form.AddField("min_number_of_players", minPlayers.ToString());
                fieldAdded = true;
            } else if(maxNumberOfPlayers != null) {
                var maxPlayers = Mathf.Clamp((int)maxNumberOfPlayers, MinNumberOfPlayers, MaxNumberOfPlayers);
                form.AddField("max_number_of_players", maxPlayers);
                fieldAdded = true;
            }
            // Each user id is added under the same key invite_users[], so the server receives them
            // as a list; a non-null but empty array adds no field yet still sets fieldAdded.
            if(inviteUsers != null) {
                foreach(string user in inviteUsers) {
                    form.AddField("invite_users[]", user);
                }
                fieldAdded = true;
            }
            if(!string.IsNullOrEmpty(invitationMessage)) {
                form.AddField("invitation_message", invitationMessage);
                fieldAdded = true;
            }
            if(!string.IsNullOrEmpty(segment)) {
                form.AddField("segment", segment);
                fieldAdded = true;
            }
            // When no optional value was supplied, a placeholder field is added so the POST body
            // still carries at least one form field.
            if(!fieldAdded) {
                form.AddField("Unity", "dummy");
            }

            // POST to the requests collection with the encoded form as the body.
            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/requests", headers, Method.POST, form.data);

        	FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
        		// 200 and 201 both count as success and the body is parsed into a
        		// MatchMakingRequest; any other status becomes an Error built from the status and
        		// body. The callback runs once in either case, with a null request on failure.
        		if (response.Status == 200 || response.Status == 201) {            	
        			matchMakingRequest = MatchMakingRequest.ParseJson(response.Text, out error);
        		} else {
                    error = new Error(response.Status, response.Text);
                }
            
                callback(matchMakingRequest, error);
    		});
        }

        /// <summary>
        /// CancelMatchMakingRequest
        /// </summary>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="callback">Callback.</param>
        public void CancelMatchMakingRequest(string requestId, System.Action<Error> callback) {
            // Same re-login-then-retry step as in CreateMatchMakingRequest, reporting NotLogIn if
            // logging in again fails.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        CancelMatchMakingRequest(requestId, callback);
                    }                    
                });
                return;
            }

            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The cancel is sent as a POST carrying _method=delete rather than as a DELETE
            // request.
            form.AddField("_method", "delete");

            // requestId is appended to the path as given.
            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/requests/" + requestId, headers, Method.POST, form.data);
		
        	FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
        		// 200 or 204 counts as success and the callback receives null; no body is parsed.
        		if (response.Status == 200 || response.Status == 204) {            	
        			callback(null);
        		} else {
                    error = new Error(response.Status, response.Text);
                    callback(error);
                }
    		});
        }

        /// <summary>
        /// Gets my match making request. null if not found.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void GetMatchMakingRequest(System.Action<MatchMakingRequest, Error> callback) {
            // Re-login and retry as in the other methods, with a null request and NotLogIn if the
            // login fails.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        GetMatchMakingRequest(callback);
                    }
                });
                return;
            }

            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // GET without parameters; the only user-specific input sent is the session token
            // header.
            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/requests/matching", headers, Method.GET);
        
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // Only 200 is treated as success here; ParseJson may still return an Error
                // alongside or instead of a request, and both are passed on.
                if (response.Status == 200) {               
                    MatchMakingRequest mmr = MatchMakingRequest.ParseJson(response.Text, out error);
                    callback(mmr, error);
                } else {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });

        }

        /// <summary>
        /// GetMatch
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="callback">Callback.</param>
        public void GetMatch(string matchId, System.Action<Match, Error> callback) {
            // Re-login and retry as above, passing the same matchId.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        GetMatch(matchId, callback);
                    }
                });
                return;
            }

            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/matches/" + matchId, headers, Method.GET);
        
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // Only 200 is a success; the body is parsed into a Match, and any parse error is
                // passed to the callback with it.
                if (response.Status == 200) {               
                    Match match = Match.ParseJson(response.Text, out error);
                    callback(match, error);
                } else {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });

        }

        /// <summary>
        /// GetGameContext
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="callback">Callback.</param>
        public void GetGameContext(string matchId, System.Action<GameContext, Error> callback) {
            // Re-login and retry as above, passing the same matchId.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        GetGameContext(matchId, callback);
                    }
                });
                return;
            }

            GameContext context = null;
            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // GetGameContext and UpdateGameContext share this /context URL; a GET reads the
            // context and a POST with a form writes it.
            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/matches/" + matchId + "/context", headers, Method.GET);
        
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // Only 200 is accepted; any other status yields a null context and an Error made
                // from the status and body.
                if (response.Status == 200) {               
                    context = GameContext.ParseJson(response.Text, out error);
                    callback(context, error);
                } else {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });

        }

        /// <summary>
        /// UpdateGameContext
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="json">Json.</param>
        /// <param name="nextPlayerId">Next player identifier.</param>
        /// <param name="updatedCount">Updated count.</param>
        /// <param name="callback">Callback.</param>
        public void UpdateGameContext(string matchId, string json, string nextPlayerId, uint? updatedCount, System.Action<GameContext, Error> callback) {
            // Re-login and retry with all five arguments unchanged.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        UpdateGameContext(matchId, json, nextPlayerId, updatedCount, callback);
                    }
                });
                return;
            }

            GameContext context = null;
            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // value is always sent; next_player_id and updatedCount are added only when given, so
            // an empty id or a null count is omitted rather than sent blank. A count of 3 is sent
            // as the text "3".
            form.AddField("value", json);
            if(!string.IsNullOrEmpty(nextPlayerId)) {
                form.AddField("next_player_id", nextPlayerId);
            }
            if(updatedCount != null) {
                form.AddField("updatedCount", updatedCount.ToString());
            }

            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/matches/" + matchId + "/context", headers, Method.POST, form.data);
        
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // 200 or 201 is success, and the response is parsed as the updated GameContext.
                if (response.Status == 200 || response.Status == 201) {            
                    context = GameContext.ParseJson(response.Text, out error);
                    callback(context, error);
                } else {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });
        }

        /// <summary>
        /// DisposeMatch
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="callback">Callback.</param>
        public void DisposeMatch(string matchId, System.Action<Match, Error> callback) {

            // Re-login and retry as above, passing the same matchId.
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        DisposeMatch(matchId, callback);
                    }
                });
                return;
            }

            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // Sent as a POST with _method=put to the dispose URL, so the server sees a PUT.
            form.AddField("_method", "put");

            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/match_making/matches/" + matchId + "/dispose", headers, Method.POST, form.data);
        
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // 200 or 201 counts as success, and the response is parsed as a Match that is
                // handed to the callback.
                if (response.Status == 200 || response.Status == 201) {     
                    Match match = Match.ParseJson(response.Text, out error);              
                    callback(match, error);
                } else {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });

        }

    }
}
