/*
 * Produces request signatures by first fetching a one-time token from the server. It then computes
 * an HMAC-SHA256 over the escaped HTTP method, URL and sorted parameters, keyed with the app
 * secret and that token. GenerateSignature depends on GetOneTimeToken, which logs in again when
 * needed and POSTs to /security/tokens. The token and the signature are returned together through
 * the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;
using Cyvanix.AppSteroid.Models;
using System.Security.Cryptography;
using System.Text;
using System;

namespace Cyvanix.AppSteroid.Services
{
    /// <summary>
    /// Security service.
    /// </summary>
    public class SecurityService
    {
        /// <summary>
        /// The client.
        /// </summary>
        protected Client client;

        public SecurityService(Client client) {
            this.client = client;
        }

        /// <summary>
        /// Generates the signature.
        /// </summary>
        /// <param name="httpMethod">Http method.</param>
        /// <param name="url">URL.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="callback">Callback.</param>
        public void GenerateSignature(string httpMethod, string url, List<string> parameters, System.Action<string, string, Error> callback) {
            
            // The signature can only be computed inside this callback, because it needs the
            // freshly issued token; on error both strings are empty.
            GetOneTimeToken(delegate(AccessToken accessToken, Error error) { 
                if(error != null)
                {
                    callback(string.Empty, string.Empty, error);
                }
                else
                {
                    // The key is the escaped app secret and the escaped one-time token, joined by
                    // &.
                    string key = Uri.EscapeDataString(FAS.Instance.AppSecretKey) + "&" + Uri.EscapeDataString(accessToken.Token);
                    Encoding encoding = Encoding.UTF8;
                    
                    string converted_http_method = Uri.EscapeDataString(httpMethod);
                    string converted_url = Uri.EscapeDataString(url);

                    // Sorts the caller's list in place with ordinal comparison, then joins the
                    // items with & and escapes the result. For example ["b=2", "a=1"] becomes
                    // "a=1&b=2" and then "a%3D1%26b%3D2"; an empty list gives an empty string.
                    parameters.Sort(string.CompareOrdinal); 
                    string joined_parameters = string.Empty;
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        joined_parameters += parameters[i];
                        if(i != parameters.Count - 1)
                            joined_parameters += "&";
                    }
                    string converted_parameters = Uri.EscapeDataString(joined_parameters);

                    // Each of the three parts is escaped separately, so only these two &
                    // separators stay unescaped in the base string.
                    string signature_base_string = converted_http_method + "&" + converted_url + "&" + converted_parameters;
                    
                    HMACSHA256 sha256 = new HMACSHA256(encoding.GetBytes(key));
                    byte[] bytes = sha256.ComputeHash(encoding.GetBytes(signature_base_string));
                    sha256.Clear();

                    // Base64 of the 32-byte HMAC-SHA256 digest; the callback gets the token, the
                    // signature and a null error.
                    string signature = Convert.ToBase64String(bytes);
                    callback(accessToken.Token, signature, error);
                    
                }
            });
        }

        /// <summary>
        /// Gets the onetime token.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void GetOneTimeToken(System.Action<AccessToken, Error> callback) {
            
            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        GetOneTimeToken(callback);
                    }
                });
                return;
            }
            
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The POST carries only a placeholder field, so the body is not empty.
            form.AddField("Unity", "dummy");

            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/security/tokens", headers, Method.POST, form.data);
            AccessToken accessToken = null;
            Error error = null;

            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // Any status other than 200 or 201 leaves accessToken null; on success ParseJson
                // may still set error, and both values go to the callback.
                if ((response.Status != 200) && (response.Status != 201))
                {
                    error = new Error(response.Status, response.Text);
                    // Failures are logged only when the log level is set to Error or lower.
                    if ((int)FAS.Instance.LogLevel <= (int)FAS.LogLevels.Error) {
                        Debug.LogError(error);
                    }
                }
                else
                {
                    accessToken = AccessToken.ParseJson(response.Text, out error);
                }
                callback(accessToken, error);
            });
        }
    }
}
