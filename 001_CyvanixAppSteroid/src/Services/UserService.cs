/*
 * Calls the user-account endpoints of a remote HTTPS API and keeps a local store of signed-up
 * credentials. Each network method reports through a callback. Requests go through
 * FAS.Instance.WWWRunner, and only statuses 200 and 201 count as success; any other status becomes
 * an Error holding the status and the body. State is shared through client: LogIn fills
 * client.User and client.AccessToken. Each authenticated method sends that token, and when it is
 * not valid it calls ReLogIn with the stored id and token and then reruns itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Services
{
  /// <summary>
  /// Keeps no per-request state of its own. Every network result is written into the shared Client
  /// or handed to the caller's callback.
  /// </summary>
  public class UserService
  {
    /// <summary>
    /// The shared Client whose User, AccessToken, NotificationService and UserServece are read and
    /// replaced by the methods below, so changes made here are seen by every other service using
    /// the same Client.
    /// </summary>
    protected Client client;
    public UserService(Client client)
    {
      this.client = client;
    }

    /// <summary>
    /// Name of the SQLite file used only in the editor, combined with
    /// Application.persistentDataPath by SaveSignUpUser, LoadSignedUpUsers and
    /// DeleteSignUpUserList.
    /// </summary>
    private static readonly string userDatabaseFileName = "FASSignUpUsers.db";
    /// <summary>
    /// Lifetime sent by the three-argument LogIn overload, and therefore by ReLogIn as well.
    /// </summary>
    public static readonly int DefaultTokenLifeTime = 86400;

    /// <summary>
    /// Creates a new account and makes it the current user. Length checks run first and fail
    /// synchronously, before any request is built. The uuid argument, not FAS.Instance.Uuid, is
    /// sent as the application id header.
    /// </summary>
    public void SignUp(string uuid, string name, string description, Texture2D profileImage, System.Action<User, Error> callback)
    {
      if (!string.IsNullOrEmpty(name) && name.Length > User.NameMaxLength)
      {
        // Empty or null names skip the length check and still reach the request.
        callback(null, new Error(13, "user name : " + Error.ErrorCode.TextTooLong));
        return;
      }
      if (!string.IsNullOrEmpty(description) && description.Length > User.DescriptionMaxLength)
      {
        callback(null, new Error(13, "user description : " + Error.ErrorCode.TextTooLong));
        return;
      }

      Error error = null;

      Dictionary<string, string> headers = new Dictionary<string, string>();
      // The SDK version header is only added on iOS and Android players, so editor and desktop
      // builds send requests without it.
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderApplicationId, uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      WWWForm postParams = new WWWForm();
      // Name is always posted, while description and image are only posted when present.
      postParams.AddField("name", name);
      if(!string.IsNullOrEmpty(description))
      {
        postParams.AddField("description", description); 
      }
      if(profileImage != null)
      {
        // The texture is encoded to PNG on the calling thread, so a large image costs time before
        // the request starts.
        postParams.AddBinaryData("profile_image", profileImage.EncodeToPNG(), "profile.png");
      }
      // WWWForm sets its own content-type, which becomes multipart when binary data was added. It
      // is copied into the request headers because only the raw postParams.data is passed to
      // WWWRequest.
      foreach (System.Collections.DictionaryEntry item in postParams.headers)
      {
        headers.Add(item.Key.ToString(), item.Value.ToString());
      }

      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/users", headers, Method.POST, postParams.data);

      // The lambda captures error and callback. It runs when the runner completes the request, so
      // SignUp returns before any result exists.
      FAS.Instance.WWWRunner.DoRequest(request, (response) =>
      {
        // LogLevel is compared as an int: level 0 logs every response body, and levels up to 2 log
        // failures as errors.
        if ((int)FAS.Instance.LogLevel <= 0) Debug.Log("#########  SignUp" + '\n' + request.Url + '\n' + response.Text);

        if (response.Status != 200 && response.Status != 201)
        {
          if ((int)FAS.Instance.LogLevel <= 2) Debug.LogError("#########  SignUp" + '\n' + response.Text);
          error = new Error(response.Status, response.Text);
        }
        else
        {
          // An existing logged-in user is logged out first, which clears the access token and the
          // text cache before the new user replaces client.User.
          if (client.User != null && FASUser.IsLoggedIn())
          {
            this.LogOut();
          }
          // On a parse error, client.User still receives whatever ParseJson returned, and that
          // value is what gets saved and passed on.
          client.User = User.ParseJson(response.Text, out error);
          FASUser.SaveSignUpUser(client.User);
        }

        // On a failed status, the callback receives the unchanged current client.User together
        // with the error, not null.
        callback(client.User, error);
      });
    }

    /// <summary>
    /// Convenience overload that uses DefaultTokenLifeTime.
    /// </summary>
    public void LogIn(string userId, string userToken, System.Action<Error> callback)
    {
      LogIn(userId, userToken, DefaultTokenLifeTime, callback );
    }

    /// <summary>
    /// Stores the id and token on client.User before anything else, so ReLogIn can later reuse
    /// them. If a saved access token loaded from AccessToken.Load is still valid, it succeeds at
    /// once without a request.
    /// </summary>
    public void LogIn(string userId, string userToken, int lifeTime, System.Action<Error> callback)
    {
      // client.User is dereferenced here, so a User object must already exist before LogIn is
      // called.
      client.User.Id = userId;
      client.User.Token = userToken;

      client.AccessToken = AccessToken.Load();
      if (client.AccessToken.IsValid())
      {
        callback(null);
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      // Editor runs report a device id with "ed" appended and report the platform as iOS. A device
      // identifier of "D" is sent as "Ded", which keeps editor sessions apart from a real device's
      // id.
      if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
      {
				headers.Add(FAS.HeaderDeviceId, SystemInfo.deviceUniqueIdentifier + "ed");
				headers.Add(FAS.HeaderDevicePlatform, "iOS");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				headers.Add(FAS.HeaderDeviceId, SystemInfo.deviceUniqueIdentifier);
				headers.Add(FAS.HeaderDevicePlatform, "iOS");
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderDeviceId, SystemInfo.deviceUniqueIdentifier);
        headers.Add(FAS.HeaderDevicePlatform, "Android");
      }
      WWWForm postParams = new WWWForm();
      postParams.AddField("user_id", client.User.Id);
      postParams.AddField("user_token", client.User.Token);
      // A lifetime of zero or below leaves the field out, so the request carries no lifetime at
      // all.
      if(lifeTime > 0)
      {
        postParams.AddField("lifetime", lifeTime);
      }

      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/account/authenticate", headers, Method.POST, postParams.data);
      Error error = null;

      FAS.Instance.WWWRunner.DoRequest(request, (response) => {

        if (response.Status != 200 && response.Status != 201)
        {
          error = new Error(response.Status, response.Text);
          callback(error);
        }
        else
        {
          // The parsed token is saved even when ParseJson reports an error through the out
          // parameter.
          client.AccessToken = AccessToken.ParseJson (response.Text, out error);
          client.AccessToken.Save ();

          // The caller's callback is invoked from GetAccount's result, so LogIn only completes
          // after the account has been fetched, and it passes GetAccount's error rather than the
          // token parse error.
          this.GetAccount((_user, _error) =>
            {
              callback(_error);
            });
          // Push registration is started alongside GetAccount and its outcome is only logged,
          // never reported to the LogIn callback.
          if( (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
          {
            // Registration runs when the app asks for it on every start or when
            // NotificationService reports a changed token.
            if(FAS.Instance.RegisterPushRequestOnStart || client.NotificationService.TokenChanged())
              FASNotification.RegisterRemoteNotification((e) => {
                if(e != null && (int)FAS.Instance.LogLevel <= 2) Debug.LogError(e.ToString());
              });
          }
        }
      });
    }

    /// <summary>
    /// Used by every authenticated method to renew the access token. It succeeds without a request
    /// if the saved token is still valid.
    /// </summary>
    public void ReLogIn(System.Action<Error> callback)
    {
      if (client.User == null)
      {
        // Only a null client.User gives NotLogIn here. After LogOut, client.User is an empty User,
        // so this path goes on to LogIn.
        callback(new Error(Error.ErrorCode.NotLogIn));
      }
      else
      {
        LogIn (client.User.Id, client.User.Token, callback);      
      }
    }

    /// <summary>
    /// Resets the session. The unregister result is ignored, and the user is replaced by a fresh
    /// User instead of null.
    /// </summary>
    public void LogOut()
    {
      if (client.NotificationService.HasRegistered())
      {
        client.NotificationService.Unregister((Error error) => {});
      }
      client.User = new User();
      client.AccessToken.Clear();
      // Clearing TextCache also removes the account JSON that GetAccountFromCache reads.
      TextCache.Clear();
    }

    public void LoadSnsAccounts(System.Action<IList<SnsAccount>, Error> callback)
    {
      // An invalid token triggers ReLogIn. On success the same call is repeated, which rechecks
      // the token and then sends the request.
      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) => {
          if (loginError == null)
          {
            this.LoadSnsAccounts(callback);
          }
          else
          {
            // Failures hand back an empty list instead of null, so callers can iterate the result
            // without a null check.
            callback(new List<SnsAccount>(), new Error(Error.ErrorCode.NotLogIn));
          }
        });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      // The session token header is what separates these authenticated calls from SignUp and
      // LogIn.
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/account/sns_accounts", headers, Method.GET);
      Error error = null;

      FAS.Instance.WWWRunner.DoRequest(request, (response) =>
        {
          if (response.Status != 200 && response.Status != 201)
          {
            error = new Error(response.Status, response.Text);
            callback(new List<SnsAccount>(), error);
          }
          else
          {
            // The parsed list is also stored on client.User.SnsAccounts, so the current user
            // reflects the latest fetch.
            client.User.SnsAccounts = SnsAccount.ParseJsonSnsAccountList(response.Text, out error);
            callback(client.User.SnsAccounts, error);
          }
        });
    }

    /// <summary>
    /// Links an external account to the logged-in user. Parameter checks come before the token
    /// check, so invalid input fails without any relogin.
    /// </summary>
    public void SetSnsAccount(string uid, string provider, System.Action<SnsAccount, Error> callback)
    {
      // Null or empty uid or provider yields InvalidParameters, and an over-long uid yields error
      // 13.
      if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(provider))
      {
        callback(null, new Error(Error.ErrorCode.InvalidParameters));
        return;
      }
      if (uid.Length > SnsAccount.UidMaxLength)
      {
        callback(null, new Error(13, "uid : " + Error.ErrorCode.TextTooLong));
        return;
      }

      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) =>
          {
            if (loginError == null)
            {
              this.SetSnsAccount(uid, provider, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      WWWForm postParams = new WWWForm();
      postParams.AddField("uid", uid);
      postParams.AddField("provider", provider);

      string url = FAS.SchemeHttps + "://" + FAS.Host + "/account/sns_accounts";
      // The signature covers the method, the URL and each form pair as "name=value". With uid "42"
      // and provider "abc", the list is ["uid=42", "provider=abc"], in the same order the form
      // fields are added.
      var signatureParams = new List<string>();
      signatureParams.Add("uid=" + uid);
      signatureParams.Add("provider=" + provider);

      // The request is only built once SecurityService returns. A signing error goes straight to
      // the callback with no network call.
      FAS.Instance.Client.SecurityService.GenerateSignature("POST", url, signatureParams, (securityToken, signature, error) => {
        if (error != null)
        {
          callback(null, error);
          return;
        }
        // The header value has the form security_token="T",signature="S", with both values quoted.
        headers.Add(FAS.HeaderSignature, "security_token=\"" + securityToken + "\",signature=\"" + signature + "\"");

        WWWRequest request = new WWWRequest(url, headers, Method.POST, postParams.data);
        SnsAccount snsAccount = null;

        // The lambda's error parameter is reused to carry the HTTP or parse error into the
        // callback.
        FAS.Instance.WWWRunner.DoRequest(request, (response) =>
          {
            if (response.Status != 200 && response.Status != 201)
            {
              error = new Error(response.Status, response.Text);
              callback(null, error);
            }
            else
            {
              snsAccount = SnsAccount.ParseJson(response.Text, out error);
              callback(snsAccount, error);
            }
          });
      });
    }

    /// <summary>
    /// Removes a linked external account by its id, which is appended to the path as given.
    /// </summary>
    public void DeleteSnsAccount(string id, System.Action<Error> callback)
    {
      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) =>
          {
            if (loginError == null)
            {
              this.DeleteSnsAccount(id, callback);
            }
            else
            {
              callback(new Error(Error.ErrorCode.NotLogIn));
            }
          });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      WWWForm postParams = new WWWForm();
      // The request is sent as POST with a _method field of "delete", so the verb travels in the
      // form body rather than as the HTTP method.
      postParams.AddField("_method", "delete");
      
      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/account/sns_accounts/" + id, headers, Method.POST, postParams.data);
      Error error = null;

      FAS.Instance.WWWRunner.DoRequest(request, (response) =>
        {
          if (response.Status != 200 && response.Status != 201)
          {
            error = new Error(response.Status, response.Text);
          }
          // A null error means success. The response body is not parsed.
          callback(error);
        });
    }

    /// <summary>
    /// Refreshes the current user from the server, and is also the last step of a successful LogIn.
    /// </summary>
    public void GetAccount(System.Action<User, Error> callback)
    {
      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) =>
          {
            if (loginError == null)
            {
              this.GetAccount(callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }
      WWWRequest request = new WWWRequest (FAS.SchemeHttps + "://" + FAS.Host + "/account/user", headers, Method.GET);
      User user = null;
      Error error = null;

      FAS.Instance.WWWRunner.DoRequest (request, (response) => {

        if (response.Status != 200 && response.Status != 201) {
          error = new Error (response.Status, response.Text);
        } else {
          // The parsed user replaces client.User, but the previously stored Token is copied over,
          // because ReLogIn depends on it.
          user = User.ParseJson (response.Text, out error);

          var token = client.User.Token;
          client.User = user;
          client.User.Token = token;

          // The raw JSON is cached under this key so that GetAccountFromCache can rebuild the user
          // without a request.
          TextCache.SetString("LatestAccountInformation", response.Text);
        }
        callback (user, error);
      });
    }

    /// <summary>
    /// Offline counterpart of GetAccount. It reads the JSON that GetAccount last cached and applies
    /// the same token carry-over to client.User.
    /// </summary>
    public void GetAccountFromCache(System.Action<User, Error> callback)
    {
      var accountJson = TextCache.GetString("LatestAccountInformation");
      if(string.IsNullOrEmpty(accountJson))
      {
        // An absent or empty cache gives error code -1 and leaves client.User untouched.
        callback(null, new Error(-1, "Saved account is not found."));
        return;
      }
      Error error = null;
      User user = User.ParseJson(accountJson, out error);

      var token = client.User.Token;
      client.User = user;
      client.User.Token = token;

      callback(user, error);
    }

    /// <summary>
    /// Updates the current user's profile. Validation matches SignUp and runs before the token
    /// check, so over-long text never triggers a relogin.
    /// </summary>
    public void PatchAccount(string name, string description, Texture2D profileImage, System.Action<User, Error> callback)
    {
      if (!string.IsNullOrEmpty(name) && name.Length > User.NameMaxLength)
      {
        callback(null, new Error(13, "user name : " + Error.ErrorCode.TextTooLong));
        return;
      }
      if (!string.IsNullOrEmpty(description) && description.Length > User.DescriptionMaxLength)
      {
        callback(null, new Error(13, "user description : " + Error.ErrorCode.TextTooLong));
        return;
      }

      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) =>
          {
            if (loginError == null)
            {
              this.PatchAccount(name, description, profileImage, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      WWWForm postParams = new WWWForm();
      // Sent as POST with _method set to "patch". Only name, description or image values that are
      // present are included in the form.
      postParams.AddField("_method", "patch");
      if (!string.IsNullOrEmpty(name))
      {
        postParams.AddField("name", name);
      }
      if(!string.IsNullOrEmpty(description))
      {
        postParams.AddField("description", description);
      }
      if (profileImage != null)
      {
        postParams.AddBinaryData("profile_image", profileImage.EncodeToPNG(), "profile.png");
      }
      // As in SignUp, the form's content-type is copied because the raw form data is sent without
      // the WWWForm.
      foreach (System.Collections.DictionaryEntry item in postParams.headers)
      {
        headers.Add(item.Key.ToString(), item.Value.ToString());
      }

      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/account/user", headers, Method.POST, postParams.data);
      User user = null;
      Error error = null;

      FAS.Instance.WWWRunner.DoRequest(request, (response) =>
        {
          if (response.Status != 200 && response.Status != 201)
          {
            error = new Error(response.Status, response.Text);
          }
          else
          {
            // The parsed user replaces client.User only on a successful status. On failure,
            // client.User stays as it was and the callback gets a null user.
            user = User.ParseJson(response.Text, out error);
            // As in GetAccount, the stored user token is kept across the swap for ReLogIn.
            user.Token = client.User.Token;
            client.User = user;
          }
          callback(user, error);
        });
    }

    /// <summary>
    /// Fetches any user by id. Unlike GetAccount, it leaves client.User and the text cache
    /// untouched.
    /// </summary>
    public void GetUser(string id, System.Action<User, Error> callback)
    {
      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) =>
          {
            if (loginError == null)
            {
              this.GetUser(id, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/users/" + id, headers, Method.GET);
      User user = null;
      Error error = null;

      FAS.Instance.WWWRunner.DoRequest(request, (response) =>
        {
          if (response.Status != 200 && response.Status != 201)
          {
            error = new Error(response.Status, response.Text);
          }
          else
          {
            user = User.ParseJson(response.Text, out error);
          }
          callback(user, error);
        });
    }

    /// <summary>
    /// Finds users linked to an external account. A failed status or a failed relogin yields an
    /// empty list.
    /// </summary>
    public void GetUserList(string uid, string provider, System.Action<IList<User>, Error> callback)
    {
      if (!client.AccessToken.IsValid())
      {
        client.UserServece.ReLogIn((loginError) =>
          {
            if (loginError == null)
            {
              this.GetUserList(uid, provider, callback);
            }
            else
            {
              callback(new List<User>(), new Error(Error.ErrorCode.NotLogIn));
            }
          });
        return;
      }

      Dictionary<string, string> headers = new Dictionary<string, string>();
      headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
      headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
      headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformIOS + "/" + FAS.Version);
      }
      else if (Application.platform == RuntimePlatform.Android)
      {
        headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
      }

      // The query string is built by concatenation. Provider "abc" and uid "42" give
      // /users?sns[provider]=abc&sns[uid]=42.
      WWWRequest request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/users?sns[provider]=" + provider + "&sns[uid]=" + uid, headers, Method.GET);
      Error error = null;
      FAS.Instance.WWWRunner.DoRequest(request, (response) =>
        {
          if (response.Status != 200 && response.Status != 201)
          {
            error = new Error(response.Status, response.Text);
            callback(new List<User>(), error);
          }
          else
          {
            IList<User> users = null;
            ListMeta meta = null;
            // The list metadata is parsed but not passed on; only the users and the error reach
            // the callback.
            User.ParseJsonUserList(response.Text, out users, out meta, out error);
            callback(users, error);
          }
        });
    }

    /// <summary>
    /// Persists the id and token of a signed-up user per platform. It returns true on editor
    /// success, on Android after delegating, and on iOS without storing anything here; it returns
    /// false on other platforms or on any exception in the editor path.
    /// </summary>
    public bool SaveSignUpUser(User user)
    {
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			SQLiteDatabase database = new SQLiteDatabase ();
			try {
				string dbPath = System.IO.Path.Combine (Application.persistentDataPath, userDatabaseFileName);
				database.Open (dbPath);

				// The table is created on first use, so the first save also initialises the file.
				string createTableQuery = "create table if not exists users(id text, token text);";
				SQLiteQuery createTableStatement = new SQLiteQuery (database, createTableQuery);
				createTableStatement.Step ();
				createTableStatement.Release ();

				// Each value is encrypted with Cipher, and then single quotes are doubled so the
				// result can sit inside the quoted SQL literals below.
				string id = Cipher.Encrypt(user.Id).Replace ("'", "''");
				string token = Cipher.Encrypt(user.Token).Replace ("'", "''");
				string insertQuery = "replace into users values('" + id + "','" + token + "');";

				SQLiteQuery insertStatement = new SQLiteQuery (database, insertQuery);
				insertStatement.Step ();
				insertStatement.Release ();

				database.Close ();
				return true;
			}
			catch
			{
				if (database != null)
				{
					database.Close ();
				}
				return false;
			}
		}
        else if(Application.platform == RuntimePlatform.Android)
        {
            // On Android the pair is handed to PersistentServiceAndroid, keyed with the app's uuid
            // and environment.
            PersistentServiceAndroid.AddUserIdentifier(user.Id, user.Token , FAS.Instance.Uuid, FAS.Instance.Environment);
            return true;
        } else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return true;
        }
		return false;
    }

    /// <summary>
    /// Returns saved credentials as User objects holding only Id and Token. In the editor and on
    /// Android the result is a list, possibly empty; on iOS and other platforms it is null, so
    /// callers must handle null as well as empty.
    /// </summary>
    public List<User> LoadSignedUpUsers()
    {
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			SQLiteDatabase database = new SQLiteDatabase ();
			SQLiteQuery query;
			List<User> userList = new List<User>();

			try {
				string dbPath = System.IO.Path.Combine (Application.persistentDataPath, userDatabaseFileName);
				database.Open (dbPath);
				query = new SQLiteQuery(database, "select * from users;");

				// Step returns true once per row. Each row is decrypted with Cipher and has
				// doubled quotes collapsed, the reverse of the steps used in SaveSignUpUser.
				while (query.Step ())
				{
					User user = new User();
					string id = Cipher.Decrypt(query.GetString("id")).Replace("''", "'");
					user.Id = id;
					string token = Cipher.Decrypt(query.GetString("token")).Replace("''", "'");
					user.Token = token;
					userList.Add(user);
				}
				query.Release ();

				database.Close ();
				return userList;
			}
			catch
			{
				if (database != null)
				{
					database.Close ();
				}
				userList.Clear();
				return userList;
			}
		}
        else if(Application.platform == RuntimePlatform.Android)
        {
            // A one-time conversion of the stored list runs before the first read, guarded by
            // IsConvertedV024.
            if (!PersistentServiceAndroid.IsConvertedV024())
            {
                PersistentServiceAndroid.ConvertV024UserList();
            }
            var userIdentifierAll = new List<Dictionary<string, string>>();
            PersistentServiceAndroid.UserCertifications(out userIdentifierAll, FAS.Instance.Uuid , FAS.Instance.Environment);
            var userList = new List<User>();
            foreach(var userIdentifier in userIdentifierAll)
            {
                var user = new User();
                // Each entry must contain both the "userIdentifier" and "userToken" keys; the
                // dictionary indexer throws if either is absent.
                user.Id = userIdentifier["userIdentifier"];
                user.Token = userIdentifier["userToken"];
                userList.Add(user);
            }
            return userList;
        } else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return null;
        }
		return null;
    }

    /// <summary>
    /// Deletes only the editor SQLite file. Credentials stored on Android through
    /// PersistentServiceAndroid are left alone.
    /// </summary>
    public static void DeleteSignUpUserList()
    {
      string dbPath = System.IO.Path.Combine (Application.persistentDataPath, userDatabaseFileName);
      // File.Delete does not throw when the file does not exist, so this can be called before
      // anything was saved.
      System.IO.File.Delete(dbPath);
    }
  }
}
