/*
 * Wraps the friendship endpoints of the backend: listing the account's friends, another user's
 * friends, and users on either side of pending requests, plus sending, accepting, hiding and
 * removing friendships. Every request method first checks the client's access token. If the token
 * is invalid, it asks the client's user service to log in again, calls itself with the same
 * arguments when that succeeds, and reports NotLogIn through the callback when it fails. With a
 * valid token it builds the same four headers, sends the request through FAS.Instance.WWWRunner,
 * and either parses the body into models or turns an unexpected status into an Error holding the
 * status and body text. Results come back only through callbacks, and the shorter overloads
 * forward to the page-and-ListMeta versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services
{


    /// <summary>
    /// Keeps no per-request state in fields; each call builds its own headers, request and captured
    /// locals, so several calls can be in flight on one instance.
    /// </summary>
    public class FriendshipService
    {

        /// <summary>
        /// Source of the access token and the user service used for re-login; the token is read
        /// again on each call, so a retry after ReLogIn sends whatever token the client holds by
        /// then.
        /// </summary>
        protected Client client;
        public FriendshipService(Client client)
        {
            this.client = client;

        }

        /// <summary>
        /// Page value that is left out of the query string: list URLs add "?page=N" only when page
        /// differs from this, so page 1 and the no-page overloads produce the same URL, while page
        /// 0 would be sent literally as "?page=0".
        /// </summary>
        private static readonly uint DefaultPageNumber = 1;

        /// <summary>
	    /// Gets account friend list
	    /// </summary>
        /// <param name="callback">Callback function</param>
        public void GetAccountFriendList(Action<IList<Friend>, ListMeta, Error> callback)
        {
            GetAccountFriendList(DefaultPageNumber, callback);
        }
        /// <summary>
        /// Drops the ListMeta from the full callback, so callers of this overload get the first
        /// page with no paging information.
        /// </summary>
        public void GetAccountFriendList(Action<IList<Friend>, Error> callback)
        {
            GetAccountFriendList(DefaultPageNumber, (IList<Friend> friends, ListMeta meta, Error error) =>
            {
                callback(friends, error);
            });
        }

        /// <summary>
        /// Same as above but for a chosen page; paging metadata is still discarded.
        /// </summary>
        public void GetAccountFriendList(uint page, Action<IList<Friend>, Error> callback)
        {
            GetAccountFriendList(page, (IList<Friend> friends, ListMeta meta, Error error) =>
            {
                callback(friends, error);
            });
        }

        /// <summary>
        /// Full form that the other account-list overloads end up in. The token check comes first,
        /// and the early return keeps the request from going out with the stale token; the retry
        /// runs later, inside the ReLogIn callback, so the caller's callback fires once, either
        /// from the retried call or with NotLogIn.
        /// </summary>
        public void GetAccountFriendList(uint page, Action<IList<Friend>, ListMeta, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetAccountFriendList(page, callback);
                    }
                    else
                    {
                        // The login error itself is not passed on; callers always see an empty
                        // list, null meta and a NotLogIn error here.
                        callback(new List<Friend>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;

            }

            // error and meta are captured by the response lambda below; meta is only filled by the
            // parser on a 200 response.
            Error error = null;
            ListMeta meta = null;
            var headers = new Dictionary<string, string>();
            // The four headers are added with Dictionary.Add, which throws ArgumentException on a
            // repeated key, so these FAS header-name constants must stay distinct.
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            // SDK version header is "platform/version", built from FAS.PlatformAndroid and
            // FAS.Version.
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            // Example: page 1 gives ".../account/friends", page 3 gives
            // ".../account/friends?page=3".
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/account/friends" + (page != DefaultPageNumber ? "?page=" + page.ToString() : string.Empty), headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                // Only 200 counts as success; any other status, including other 2xx codes, yields
                // an empty list, null meta and an Error holding the status and body.
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    callback(new List<Friend>(), null, error);
                }
                else
                {
                    IList<Friend> friends;
                    // Whatever the parser sets is forwarded as-is, so even on a 200 response
                    // callers must check error alongside friends and meta.
                    Friend.ParseJsonFriendList(response.Text, out friends, out meta, out error);
                    callback(friends, meta, error);
                }
            });
        }

        /// <summary>
	    /// Gets user's friend list
	    /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="callback">Callback function</param>
        public void GetUserFriendList(string userId, Action<IList<Friend>, Error> callback)
        {
            GetUserFriendList(userId, (IList<Friend> friends, ListMeta meta, Error error) =>
            {
                callback(friends, error);
            });
        }
        /// <summary>
        /// Forwards to the page-aware form and drops the ListMeta.
        /// </summary>
        public void GetUserFriendList(string userId, uint page, Action<IList<Friend>, Error> callback)
        {
            GetUserFriendList(userId, page, (IList<Friend> friends, ListMeta meta, Error error) =>
            {
                callback(friends, error);
            });
        }

        /// <summary>
        /// First page of another user's friends with paging metadata kept.
        /// </summary>
        public void GetUserFriendList(string userId, Action<IList<Friend>, ListMeta, Error> callback)
        {
            GetUserFriendList(userId, DefaultPageNumber, callback);
        }

        /// <summary>
        /// Same token, header and status handling as GetAccountFriendList, but against
        /// "/users/{userId}/friends"; userId is inserted into the path as given.
        /// </summary>
        public void GetUserFriendList(string userId, uint page, Action<IList<Friend>, ListMeta, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetUserFriendList(userId, page, callback);
                    }
                    else
                    {
                        // On a failed re-login the callback gets an empty list, null meta and
                        // NotLogIn, not the underlying login error.
                        callback(new List<Friend>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Error error = null;
            ListMeta meta = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            // Example: userId "abc" and page 2 give ".../users/abc/friends?page=2".
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/users/" + userId + "/friends" + (page != DefaultPageNumber ? "?page=" + page.ToString() : string.Empty), headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    callback(new List<Friend>(), null, error);
                }
                else
                {
                    IList<Friend> friends;
                    Friend.ParseJsonFriendList(response.Text, out friends, out meta, out error);
                    callback(friends, meta, error);
                }
            });
        }


        /// <summary>
        /// Posts a form with field user_id to "/friendships". Unlike the list and accept calls,
        /// both 200 and 201 count as success, and the body is parsed into a FriendshipRequest.
        /// </summary>
        public void SendFriendshipRequest(string userId, Action<FriendshipRequest, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        // Retries with the same arguments once ReLogIn reports no error.
                        SendFriendshipRequest(userId,callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            FriendshipRequest friendshipRequest = null;
            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("user_id", userId);
            // The form body is sent as raw bytes from WWWForm.data alongside the custom headers.
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships", headers, Method.POST, form.data);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200 && response.Status != 201)
                {
                    error = new Error(response.Status, response.Text);
                    // friendshipRequest is still null at this point, so failures always deliver a
                    // null request with the Error.
                    callback(friendshipRequest, error);
                }
                else
                {
                    // ParseJson sets error through its out parameter; the callback receives both,
                    // so a parse failure can arrive with a 2xx status.
                    friendshipRequest = FriendshipRequest.ParseJson(response.Text, out error);
                    callback(friendshipRequest, error);
                }
            });
        }

        /// <summary>
        /// Removes a friendship by posting to "/friendships/{userId}" with a form field "_method"
        /// set to "delete". The transport verb stays POST and the intended verb travels in the
        /// body. Success (200 or 201) calls back with null; anything else passes an Error with
        /// status and body.
        /// </summary>
        public void UnFriend(string userId,Action<Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        UnFriend(userId,callback);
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
            // The "_method" field carries the delete verb while the request below is built with
            // Method.POST.
            form.AddField("_method", "delete");
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships/" + userId, headers, Method.POST, form.data);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200 && response.Status != 201)
                {
                    error = new Error(response.Status, response.Text);
                    callback(error);
                }
                else
                {
                    // A null argument is the only success signal this callback gets.
                    callback(null);
                }
            });
        }

        /// <summary>
        /// Posts "_method=put" to "/friendships/{userId}/accept" and parses the returned
        /// FriendshipRequest. Only 200 counts as success here, so a 201 from this endpoint would be
        /// reported as an Error.
        /// </summary>
        public void AcceptFriendshipRequest(string userId, Action<FriendshipRequest, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        AcceptFriendshipRequest(userId, callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            FriendshipRequest friendshipRequest = null;
            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("_method", "put");
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships/" + userId + "/accept", headers, Method.POST, form.data);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    // friendshipRequest has not been assigned yet, so the callback receives null
                    // with the Error.
                    callback(friendshipRequest, error);
                }
                else
                {
                    friendshipRequest = FriendshipRequest.ParseJson(response.Text, out error);
                    callback(friendshipRequest, error);
                }
            });

        }

        /// <summary>
        /// Same shape as AcceptFriendshipRequest but targets "/friendships/{userId}/hide"; only 200
        /// is success.
        /// </summary>
        public void HideFriendshipRequest(string userId, Action<FriendshipRequest, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        HideFriendshipRequest(userId, callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            FriendshipRequest friendshipRequest = null;
            Error error = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("_method", "put");
            // Example: userId "abc" gives ".../friendships/abc/hide" with the form body
            // "_method=put".
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships/" + userId + "/hide", headers, Method.POST, form.data);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    callback(friendshipRequest, error);
                }
                else
                {
                    friendshipRequest = FriendshipRequest.ParseJson(response.Text, out error);
                    callback(friendshipRequest, error);
                }
            });
        }

        /// <summary>
        /// Lists users on the requesting side of friendship requests for the session's account via
        /// "/friendships/requesting_users", with optional page. Status and parse handling match
        /// GetAccountFriendList.
        /// </summary>
        public void GetFriendshipRequestingUsersList(string userId, uint page, Action<IList<Friend>, ListMeta, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetFriendshipRequestingUsersList(userId, page, callback);
                    }
                    else
                    {
                        callback(new List<Friend>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;

            }

            Error error = null;
            ListMeta meta = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            // The request path does not include userId; the page parameter is added only when it
            // is not 1.
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships/requesting_users" + (page != DefaultPageNumber ? "?page=" + page.ToString() : string.Empty), headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    callback(new List<Friend>(), null, error);
                }
                else
                {
                    IList<Friend> friends;
                    Friend.ParseJsonFriendList(response.Text, out friends, out meta, out error);
                    callback(friends, meta, error);
                }
            });
        }

        /// <summary>
        /// Lists users on the requested side of friendship requests, always sending include_hidden.
        /// Since that parameter is already in the query, the page is joined with "&amp;" rather
        /// than "?".
        /// </summary>
        public void GetFriendshipRequestedUsersList(string userId, uint page, bool includeHidden, Action<IList<Friend>, ListMeta, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetFriendshipRequestedUsersList(userId, page, includeHidden, callback);
                    }
                    else
                    {
                        callback(new List<Friend>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;

            }

            Error error = null;
            ListMeta meta = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            // bool.ToString gives "True" or "False" and ToLower turns it into "true" or "false".
            // Example: includeHidden false with page 2 gives
            // "...requested_users?include_hidden=false&page=2", while page 1 gives
            // "...requested_users?include_hidden=false".
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships/requested_users?include_hidden=" + includeHidden.ToString().ToLower() + (page != DefaultPageNumber ? "&page=" + page.ToString() : string.Empty), headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    callback(new List<Friend>(), null, error);
                }
                else
                {
                    IList<Friend> friends;
                    Friend.ParseJsonFriendList(response.Text, out friends, out meta, out error);
                    callback(friends, meta, error);
                }
            });
        }

        /// <summary>
        /// Lists hidden request users from "/friendships/request_hidden_users" with optional page,
        /// using the same token, status and parsing rules as the other list calls.
        /// </summary>
        public void GetHiddenFriendshipRequestedUsersList(uint page, Action<IList<Friend>, ListMeta, Error> callback)
        {
            if (!this.client.AccessToken.IsValid())
            {
                this.client.UserServece.ReLogIn((Error loginError) =>
                {
                    if (loginError == null)
                    {
                        GetHiddenFriendshipRequestedUsersList(page, callback);
                    }
                    else
                    {
                        callback(new List<Friend>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;

            }

            Error error = null;
            ListMeta meta = null;
            var headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, this.client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);
            var request = new WWWRequest(FAS.SchemeHttps + "://" + FAS.Host + "/friendships/request_hidden_users"  + (page != DefaultPageNumber ? "?page=" + page.ToString() : string.Empty), headers, Method.GET);
            FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
            {
                if (response.Status != 200)
                {
                    error = new Error(response.Status, response.Text);
                    callback(new List<Friend>(), null, error);
                }
                else
                {
                    IList<Friend> friends;
                    Friend.ParseJsonFriendList(response.Text, out friends, out meta, out error);
                    // The parsed list, meta and error are forwarded together, so callers check
                    // error even after a 200 response.
                    callback(friends, meta, error);
                }
            });
        }
    }
}
