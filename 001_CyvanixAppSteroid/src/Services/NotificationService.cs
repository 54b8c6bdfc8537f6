/*
 * Registers the device's push notification token with the server and remembers locally whether
 * registration succeeded and for which token. It also passes notification errors and messages from
 * the RemoteNotificationAndroid component on to FASEvent. The constructor creates a GameObject
 * hosting that component, initialises it and asks it to register for remote notifications, so a
 * token can become available later. Register and Unregister both read the token from the component
 * and call the server with a POST carrying _method=put. The private Register(string) and
 * Unregister() record the result in PlayerPrefs, which HasRegistered and TokenChanged read back,
 * and Process hands on at most one pending event per call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Services
{
    /// <summary>
    /// Notification service.
    /// </summary>
    public class NotificationService
    {
        /// <summary>
        /// The client.
        /// </summary>
        protected Client client;
        /// <summary>
        /// Assigned only in the constructor; every token read and every event dispatch goes through
        /// it.
        /// </summary>
        private RemoteNotificationAndroid remoteNotificationAndroid;

        public NotificationService(Client client)
        {
            this.client = client;
            // The component needs a GameObject to live on; Init is called before the registration
            // request, in that order.
            GameObject reciver = new GameObject("GcmReciever");
            remoteNotificationAndroid = reciver.AddComponent<RemoteNotificationAndroid>();
            remoteNotificationAndroid.Init();
            RegisterForRemoteNotification();
                            
        }

        /// <summary>
        /// Registers. Check HasRegistered and TokenChanged to judge
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void Register(Action<Error> callback) {
            
            // Only iPhone and Android players are accepted; any other platform, editors included,
            // gets an Unknown error at once.
            if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            {
                callback(new Error(Error.ErrorCode.Unknown));
                return;
            }
            
            // Provisioning, then login, then token readiness are checked in this order, each
            // ending the call with its own error.
            if(FAS.ProvisioningIsValid() == false)
            {
                callback(new Error(Error.ErrorCode.ProvisioningSettingIsInvalid));
                return;
            }

            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        Register(callback);
                    }
                });
                return;
            }

            // The component may not have a token yet; the caller gets
            // AndroidNotificationRegisterTokenIsNotReady and can try again later.
            if(remoteNotificationAndroid.TokenIsReady == false)
            {
                Error error=new Error((int)WWWError.ServerError, Error.ErrorCode.AndroidNotificationRegisterTokenIsNotReady.ToString());
                callback(error);
                return;
            }
            string token = GetToken();


            // An empty token clears the locally stored registration before
            // UnableToRegisterNotification is reported, so HasRegistered then reads false.
            if (String.IsNullOrEmpty(token))
            {
                Unregister();
                Error error = new Error((int)WWWError.HttpRequestFailed, Error.ErrorCode.UnableToRegisterNotification.ToString());
                callback(error);
                return;
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            form.AddField("token", token);
            form.AddField("_method", "put");

            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/notification/token/register", headers, Method.POST, form.data);

            Error resisterError = null;
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                // Any status other than 200 or 201 clears the local registration; on success the
                // token is stored along with the registered flag. The callback runs afterwards in
                // both cases, with null on success.
                if ((response.Status != 200) && (response.Status != 201))
                {
                    if((int)FAS.Instance.LogLevel<=(int)FAS.LogLevels.Verbose)
                    {
                        Debug.Log("Request error");
                    }
                    resisterError = new Error(response.Status, response.Text);
                    Unregister();
                }
                else
                {
                    Register(token);
                }
                callback(resisterError);
            });
        }

        /// <summary>
        /// Unregister.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void Unregister(Action<Error> callback) {
            
            if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            if (client.AccessToken.IsValid() == false)
            {
                client.UserServece.ReLogIn(delegate(Error loginError) {
                    if(loginError != null)
                    {
                        callback(new Error(Error.ErrorCode.NotLogIn));
                    }
                    else
                    {
                        Unregister(callback);
                    }                    
                });
                return;
            }

            string token = GetToken();

            if (String.IsNullOrEmpty(token))
            {
                Error error = new Error((int)WWWError.HttpRequestFailed, Error.ErrorCode.UnableToRegisterNotification.ToString());
                callback(error);
                return;
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            form.AddField("_method", "put");
            form.AddField("token", token);


            WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/notification/token/unregister", headers, Method.POST, form.data);

            Error unregisterError = null;
            // Local state is cleared before the request is sent, so HasRegistered is false even if
            // the server call then fails.
            Unregister();
            FAS.Instance.WWWRunner.DoRequest(request, delegate(WWWRequest response) {
                if ((response.Status != 200) && (response.Status != 204))
                {
                    unregisterError = new Error(response.Status, response.Text);
                }
                callback(unregisterError);
            });
        }

        public void Process()
        {
            // In the OSX or Windows editor nothing is dispatched.
            if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return;
            }

            if(remoteNotificationAndroid==null)
                {
                    return;
                }
                // A pending error is delivered before any message, and a message waits for a later
                // call while an error is pending; each is marked processed on the component after
                // it is raised.
                if(remoteNotificationAndroid.HasError)
                {
                    FASEvent.OnError(remoteNotificationAndroid.Error);
                    remoteNotificationAndroid.ErrorProcessed();
                }
                else if(remoteNotificationAndroid.HasMessage)
                {
                    FASEvent.OnMessage(remoteNotificationAndroid.Message);
                    remoteNotificationAndroid.MessageProcessed();
                }
        }

        private void RegisterForRemoteNotification() 
        {
            if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) 
            {
                return;
            }
            remoteNotificationAndroid.RegisterForRemoteNotification();
        }

        /// <summary>
        /// Determines whether this instance has registered.
        /// </summary>
        /// <returns><c>true</c> if this instance has registered; otherwise, <c>false</c>.</returns>
        public bool HasRegistered() {
            // Both the PlayerPrefs key and the stored value pass through Cipher; the result is
            // true only when the decrypted value equals "true".
            return "true" == Cipher.Decrypt(UnityEngine.PlayerPrefs.GetString(Cipher.Encrypt("Register"), string.Empty));
        }

        /// <summary>
        /// Tokens the changed.
        /// </summary>
        /// <returns><c>true</c>, if changed was tokened, <c>false</c> otherwise.</returns>
        public bool TokenChanged() {
            // Compares the token the component reports now with the one stored at the last
            // successful Register.
            return GetToken() != UnityEngine.PlayerPrefs.GetString("RegisterToken", string.Empty);
        }

        private string GetToken()
        {
            // In the editor no token is available; Register and Unregister treat the empty string
            // as a failure to get a token.
            if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return string.Empty;
            }

            return remoteNotificationAndroid.GetRegistrationId();
        }

        private void Register(string token) {
            // The flag is saved under a ciphered key with a ciphered value, while the token itself
            // is stored without Cipher under RegisterToken.
            UnityEngine.PlayerPrefs.SetString(Cipher.Encrypt("Register"), Cipher.Encrypt("true"));
            UnityEngine.PlayerPrefs.SetString("RegisterToken", token);
        }

        private void Unregister() {
            UnityEngine.PlayerPrefs.SetString("RegisterToken", string.Empty);
            UnityEngine.PlayerPrefs.SetString(Cipher.Encrypt("Register"), Cipher.Encrypt("false"));
        }
    }
}
