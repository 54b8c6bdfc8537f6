/*
 * Fetches the paged list of custom messages from the server. GetCustomMessageList first makes sure
 * the client holds a valid access token, logging in again and retrying itself when it does not. It
 * then builds a GET URL with optional page and created_at query values and passes the response
 * body to CustomMessage.ParseJsonCustomMessageList. Results reach the caller only through the
 * callback, after the request completes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services
{
    public class CustomMessageService
    {
        public static readonly uint DefaultPageNumber = 1;

        protected Client client;

        public CustomMessageService(Client client)
        {
            this.client = client;
        }

        public void GetCustomMessageList(uint? page, DateTime startTime, Action<IList<CustomMessage>, ListMeta, Error> callback)
        {
            // With an invalid token the request is not sent; ReLogIn runs and, on success, the
            // same call is repeated with the original arguments, otherwise the callback gets
            // NotLogIn. The return keeps the request from going out with the old token.
            if (!client.AccessToken.IsValid()) {
                // Auto Login
                client.UserServece.ReLogIn((loginError) => {
                    if (loginError == null) {
                        this.GetCustomMessageList(page, startTime, callback);
                    } else {
                        callback(null, null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            var header = new Dictionary<string, string>();
            // Each request carries the accept type, session token, application id and an SDK
            // version string of platform and version joined by a slash.
            header.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            header.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            header.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            header.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            string parameter = "?";
            // The default page 1 is left out of the URL; page 3 gives "?&page=3".
            if (!page.Equals(CustomMessageService.DefaultPageNumber) || page == null) {
                parameter += "&page=" + page.ToString();
            }
            if (startTime.CompareTo(DateTime.MinValue) != 0) {
                // DateTime.MinValue means no start time; otherwise the time goes in round-trip "O"
                // format, escaped for use in a query string.
                parameter += "&created_at=" + Uri.EscapeDataString(startTime.ToString("O"));
            }
            // If nothing was appended, the lone "?" is dropped so the URL ends at
            // /custom_messages.
            if (parameter.Length == 1) {
                parameter = string.Empty;
            }
            var request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/custom_messages" + parameter,
                header,
                Method.GET
            );
            Error error = null;
            FAS.Instance.WWWRunner.DoRequest(request, (response) =>
            {
                // Only 200 and 201 count as success; other statuses pass an empty list, not null,
                // with an Error built from status and body.
                if (response.Status != 200 && response.Status != 201) {
                    error = new Error(response.Status, response.Text);
                    if (FAS.Instance.LogLevel < FAS.LogLevels.Warning) {
                        Debug.LogError(error.ToString());
                    }
                    callback(new List<CustomMessage>(), null, error);
                    return;
                }
                IList<CustomMessage> customMessages;
                ListMeta meta;
                // The parse result and its error are handed on together, so the caller must check
                // the error even on a 2xx response.
                CustomMessage.ParseJsonCustomMessageList(response.Text, out customMessages, out meta, out error);
                callback(customMessages, meta, error);
            });
        }
    }
}
