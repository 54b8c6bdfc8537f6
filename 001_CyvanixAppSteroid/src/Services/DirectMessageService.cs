/*
 * Fetches a single direct message by id. GetDirectMessage checks the access token, logging in
 * again and retrying when it is invalid, then sends an authenticated GET to /direct_messages/{id}
 * and reports the parsed message or an Error through the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services
{
    public class DirectMessageService
    {
        protected Client client;

        public DirectMessageService(Client client)
        {
            this.client = client;
        }

        public void GetDirectMessage(string id, Action<DirectMessage, Error> callback)
        {
            // An invalid token triggers ReLogIn; the call repeats after a successful login,
            // otherwise the callback receives NotLogIn, and the return stops the request from
            // being sent.
            if (!client.AccessToken.IsValid()) {
                // Auto Login
                client.UserServece.ReLogIn((loginError) => {
                    if (loginError == null) {
                        this.GetDirectMessage(id, callback);
                    } else {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }
            DirectMessage directMessage = null;
            Error error = null;
            var header = new Dictionary<string, string>();
            header.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            header.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            header.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            header.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // The id is appended as given, so it forms the last path segment.
            var request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/direct_messages/" + id,
                header,
                Method.GET
            );
            FAS.Instance.WWWRunner.DoRequest(request, (response) =>
            {
                // Any status other than 200 or 201 gives a null message and an Error from status
                // and body; unlike the custom message list, nothing is logged.
                if (response.Status != 200 && response.Status != 201) {
                    error = new Error(response.Status, response.Text);
                    callback(null, error);
                }
                else {
                    // ParseJson may return an error with a 2xx response; both values go to the
                    // callback.
                    directMessage = DirectMessage.ParseJson(response.Text, out error);
                    callback(directMessage, error);
                }
            });
        }
    }
}
