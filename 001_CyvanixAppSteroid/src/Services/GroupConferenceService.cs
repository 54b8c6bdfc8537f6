/*
 * Sets up the native conference engine and a scene observer when constructed, then wraps the group
 * conference endpoints: create, delete, fetch the current conference and list its participants.
 * The constructor calls FASConference.EngineCreate unless running in the macOS or Windows editor,
 * and it always adds a new GameObject carrying a GroupConferenceCallObserver. Each request method
 * uses the same token check, re-login and retry pattern as the other services, the same four
 * headers and FAS.Instance.WWWRunner. Statuses accepted as success differ per method, and all
 * outcomes go through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using UnityEngine;

namespace Cyvanix.AppSteroid.Services
{
    public class GroupConferenceService
    {
        protected Client client;
        /// <summary>
        /// Holds the observer GameObject created in the constructor; each new instance creates
        /// another one in the scene.
        /// </summary>
        private GameObject groupConferenceCallObserver;

        public GroupConferenceService(Client client)
        {
            this.client = client;
            // Only the macOS and Windows editors skip engine creation; every other platform value,
            // including built players and other editors, calls EngineCreate.
            if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            {
                FASConference.EngineCreate();
            }

            // Created on every construction, so building this service twice leaves two observer
            // objects.
            groupConferenceCallObserver = new GameObject("GroupConferenceCallObserver");
            groupConferenceCallObserver.AddComponent<GroupConferenceCallObserver>();
        }

        private static int androidLibrariesLoaded = 0;

        /// <summary>
        /// Creates a conference by posting to "/groups/{groupId}/conference". Both 200 and 201 are
        /// success and are parsed into a GroupConference; any other status returns null with an
        /// Error holding status and body. The response text is also written to the Unity log.
        /// </summary>
        public void CreateConference(string groupId, Action<GroupConference, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        CreateConference(groupId, callback);
                    }
                    else
                    {
                        // Failed re-login reports NotLogIn rather than the login error.
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            // Gives the POST a non-empty form body; no other field is sent.
            form.AddField("Unity", "dummy");
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/conference", headers, Method.POST, form.data);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                Debug.Log("=== CreateConference ===");
                Debug.Log(response.Text);
                if (response.Status == 200 || response.Status == 201)
                {
                    var conference = GroupConference.ParseJson(response.Text, out error);
                    callback(conference, error);
                }
                else
                {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });
        }

        /// <summary>
        /// Deletes the group's conference by posting "_method=delete" to the same conference path.
        /// Success is 200 or 201, and the response text is logged either way.
        /// </summary>
        public void DeleteConference(string groupId, Action<Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        DeleteConference(groupId, callback);
                    }
                    else
                    {
                        callback(new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("_method", "delete");
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/conference", headers, Method.POST, form.data);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                Debug.Log(response.Text);
                if (response.Status == 200 || response.Status == 201)
                {
                    // error is still null here, so success is signalled by a null argument.
                    callback(error);
                }
                else
                {
                    // Unlike the other methods, the error message prefixes the request URL to the
                    // body text.
                    error = new Error(response.Status, response.Url + " " + response.Text);
                    callback(error);
                }
            });
        }

        /// <summary>
        /// Fetches the group's current conference with a GET; only 200 is parsed into a
        /// GroupConference, and every other status returns null with an Error.
        /// </summary>
        public void GetCurrentConference(string groupId, Action<GroupConference, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetCurrentConference(groupId, callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/conference", headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status == 200)
                {
                    var conference = GroupConference.ParseJson(response.Text, out error);
                    // A parse failure still reaches the callback through error, possibly alongside
                    // a null conference.
                    callback(conference, error);
                }
                else
                {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
            });
        }

        /// <summary>
        /// Lists participants of the group's conference from "/conference/participants". No page
        /// parameter is sent, so only whatever the server returns for the default request arrives,
        /// with paging described by the parsed ListMeta.
        /// </summary>
        public void GetGroupConferenceParticipants(string groupId, Action<IList<GroupConferenceParticipant>, ListMeta, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetGroupConferenceParticipants(groupId, callback);
                    }
                    else
                    {
                        // Failure paths hand back an empty list rather than null, matching the
                        // error branch below.
                        callback(new List<GroupConferenceParticipant>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/conference/participants", headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status == 200)
                {
                    IList<GroupConferenceParticipant> paticipants;
                    ListMeta meta = null;
                    // The parser fills participants, meta and error together, and all three are
                    // forwarded unchanged.
                    GroupConferenceParticipant.ParseJsonGroupConferenceParticipantList(response.Text, out paticipants, out meta, out error);
                    callback(paticipants, meta, error);
                }
                else
                {
                    error = new Error(response.Status, response.Text);
                    callback(new List<GroupConferenceParticipant>(), null, error);
                }
            });
        }
    }
}
