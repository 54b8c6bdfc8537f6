/*
 * Wraps the server's group endpoints: creating, reading, editing and deleting groups, managing
 * members and subscriptions, and sending and listing group messages. Each network method validates
 * its arguments locally, then checks the client's access token; if the token is invalid it asks
 * the user service to log in again and, on success, re-runs itself with the same arguments. It
 * then builds a common header set, sends the request through FAS.Instance.WWWRunner, and reports
 * the outcome through the caller's callback after parsing the body with the static Group, Member
 * or GroupMessage parsers. Updates and deletes are sent as POST requests that carry a "_method"
 * form field. Apart from the injected client, the only state involved is a text cache entry:
 * GetGroupMessageGroupList writes it for the first page, and GetGroupMessageGroupListFromCache
 * reads it.
 */
using System;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using UnityEngine;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Services
{
    /// <summary>
    /// Keeps no per-call state in fields, since each method builds its own headers, form and
    /// request. Results reach callers only through callbacks. Validation failures call back before
    /// the method returns, and network results call back from the runner's response handler.
    /// </summary>
    public class GroupService
    {
        /// <summary>
        /// Supplies the access token, which is checked before every request and sent as the session
        /// header, and the user service used to log in again when the token is no longer valid.
        /// </summary>
        protected Client client;
        /// <summary>
        /// The client is stored without a null check, so a null client fails with a
        /// NullReferenceException at the first AccessToken read in any method.
        /// </summary>
        public GroupService(Client client)
        {
            this.client = client;
        }

        /// <summary>
        /// Page 1. GetGroupList leaves the page query off the URL for this value, and
        /// GetGroupMessageGroupList caches only the response for this page.
        /// </summary>
        public static readonly uint DefaultPageNumber = 1;

        /// <summary>
        /// Creates the group.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void CreateGroup(Action<Group, Error> callback)
        {
            // Passing null for both name and userIds skips both length checks and adds neither
            // field, so the server receives a POST to /groups with an empty form.
            this.CreateGroup(null, null, callback);
        }

        /// <summary>
        /// Creates the group.
        /// <param name>name">Name.</param>
        /// <param name >callback">Callback.</param>
        /// </summary>
        public void CreateGroup(string name, Action<Group, Error> callback)
        {
            // A null userIds array passes the member-count check and adds no user_id[] fields.
            this.CreateGroup(name, null, callback);
        }

        /// <summary>
        /// Creates the group.
        /// <param name>userIds">UserIds.</param>
        /// <param name >callback">Callback.</param>
        /// </summary>
        public void CreateGroup(string[] userIds, Action<Group, Error> callback)
        {
            // With a null name, the length check is skipped and no "name" field is posted.
            this.CreateGroup(null, userIds, callback);

        }


        /// <summary>
        /// Creates the group.
        /// <param name>name">Name.</param>
        /// <param name>userIds">UserIds.</param>
        /// <param name >callback">Callback.</param>
        /// </summary>
        public void CreateGroup(string name, string[] userIds, Action<Group, Error> callback)
        {
            // Null or empty names skip this check. A name one character longer than
            // Group.NameMaxLength fails synchronously with code 13, before any login attempt or
            // request, and its message is prefixed with "Group name : ".
            if (!String.IsNullOrEmpty(name) && name.Length > Group.NameMaxLength)
            {
                callback(null, new Error(13, "Group name : " + Error.ErrorCode.TextTooLong));
                return;
            }
            // A null or empty array passes this check. Only an array with more entries than
            // Group.MemberMaxCount is rejected, with code 14 and the "Group member : " prefix.
            if (userIds != null && userIds.Length > Group.MemberMaxCount)
            {
                callback(null, new Error(14, "Group member : " + Error.ErrorCode.TooManyGroupMember));
                return;
            }
            // The token is checked after local validation, so bad input never triggers a re-login.
            // On expiry, ReLogIn runs and its delegate calls this same overload again, which
            // repeats the validation and the token check before sending.
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.CreateGroup(name, userIds, callback);
                    }
                    else
                    {
                        // The login error itself is not passed on; the caller only sees a NotLogIn
                        // error and a null group.
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                // Returning here keeps a request from being sent with the invalid token. The
                // recursive call inside the delegate sends it after the login succeeds.
                return;
            }
            // These are declared outside the response lambda so the closure can assign them when
            // the response arrives.
            Group group = null;
            Error error = null;

            // The same four headers are built in every network method: the accept media type, the
            // current access token as the session token, the application id, and an SDK tag of the
            // form "platform/version".
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // Only non-empty values become form fields. For example, name "Team" with userIds
            // ["u1","u2"] posts name=Team, user_id[]=u1 and user_id[]=u2.
            WWWForm form = new WWWForm();
            if (!string.IsNullOrEmpty(name))
            {
                form.AddField("name", name);
            }
            if (userIds != null)
            {
                foreach (string userId in userIds)
                {
                    // The repeated "user_id[]" key sends every id under one array-style field name
                    // instead of separate numbered keys.
                    form.AddField("user_id[]", userId);
                }
            }
            // Copies the form's own headers, such as its content type, into the request so the
            // body is described correctly. Dictionary.Add throws if a form header key matches one
            // of the four keys added above.
            foreach (System.Collections.DictionaryEntry entry in form.headers)
            {
                headers.Add(entry.Key.ToString(), entry.Value.ToString());
            }
            // Posts to scheme + "://" + host + "/groups" with the encoded form body.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups",
                headers,
                Method.POST,
                form.data
            );
            // The lambda runs once the runner has a response. Each branch in it calls the callback
            // exactly once.
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    // Only 200 or 201 counts as success. Any other status becomes an Error
                    // carrying that status and the raw response text, and the group is passed as
                    // null.
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    // The parser reports its own failure through the out error. Whatever group and
                    // error it produces are forwarded unchanged.
                    group = Group.ParseJson(response.Text, out error);
                    callback(group, error);
                });
        }

        /// <summary>
        /// Gets a list of groups the user belongs to.
        /// <param name>page">Page.Specify the page of the paginate.</param>
        /// <param name >callback">Callback.</param>
        /// </summary>
        public void GetGroupList(uint page, Action<IList<Group>, ListMeta, Error> callback)
        {
            // Assigned only by the parser's out parameter inside the response lambda.
            IList<Group> group;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.GetGroupList(page, callback);
                    }
                    else
                    {
                        // The error paths pass an empty list rather than null, so callers can
                        // iterate without a null check. Meta is null.
                        callback(new List<Group>(), null, new Error(Error.ErrorCode.NotLogIn));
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

            // The page query is omitted for DefaultPageNumber. For example, page 1 gives
            // ".../groups" and page 3 gives ".../groups?page=3". Page 0 is not special-cased and
            // gives "?page=0".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups" + (page != DefaultPageNumber ? "?page=" + page : string.Empty),
                headers,
                Method.GET
            );

            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    // A non-success status yields an empty list, null meta and an Error built from
                    // the status and body.
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(new List<Group>(), null, error);
                        return;
                    }
                    ListMeta meta = null;

                    // The parser fills the list, the paging metadata and any parse error through
                    // out parameters, and all three are forwarded as they are.
                    Group.ParseJsonGroupList(response.Text, out group, out meta, out error);
                    callback(group, meta, error);
                });
        }

        /// <summary>
        /// Gets the group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void GetGroup(string groupId, Action<Group, Error> callback)
        {
            // These stay null on the error path, so a failed request calls back with a null group.
            Group group = null;
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Retries with the same groupId once the login succeeds.
                        this.GetGroup(groupId, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // Fetches a single group at "/groups/" + groupId. For example, groupId "g1" gives
            // ".../groups/g1".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId,
                headers,
                Method.GET
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        // The group is still null at this point.
                        callback(group, error);
                        return;
                    }

                    group = Group.ParseJson(request.Text, out error);
                    callback(group, error);                    
                });
        }


        /// <summary>
        /// Edit the group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>name">Name(Can be empty).</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void EditGroup(string groupId, string name, Action<Group, Error> callback)
        {
            // Uses the same length rule as CreateGroup, and an empty or null name passes it.
            if (!String.IsNullOrEmpty(name) && name.Length > Group.NameMaxLength)
            {
                callback(null, new Error(13, "Group name : " + Error.ErrorCode.TextTooLong));
                return;
            }
            Group group = null;
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                // The re-login path repeats the name check when the method re-runs.
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.EditGroup(groupId, name, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // Unlike CreateGroup, the name field is added even when it is empty.
            form.AddField("name", name);
            // Marks this POST as an update through the "_method" field. DeleteGroup, DeleteMember
            // and DeleteMessges use the same field with "delete".
            form.AddField("_method", "put");

            foreach (System.Collections.DictionaryEntry entry in form.headers)
            {
                headers.Add(entry.Key.ToString(), entry.Value.ToString());
            }

            // Targets the same "/groups/" + groupId path as GetGroup, but with POST and the form
            // body.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId,
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        // The group is still null here, so a failed edit calls back with null and
                        // the error.
                        callback(group, error);
                        return;
                    }

                    group = Group.ParseJson(request.Text, out error);
                    callback(group, error);
                });
        }

        /// <summary>
        /// Delete the group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void DeleteGroup(string groupId, Action<Error> callback)
        {
            // Stays null unless the status check fails, so a null callback argument means success.
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Repeats the delete with the same groupId after a successful re-login.
                        this.DeleteGroup(groupId, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The deletion is expressed through the "_method" override on a POST. No other fields
            // are sent.
            form.AddField("_method", "delete");

            // Unlike CreateGroup and EditGroup, this method does not copy the form's headers into
            // the request headers.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId,
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    // Deletes accept 200 or 204 (no content) instead of 201, and the body is not
                    // parsed.
                    if (!(response.Status == 200 || response.Status == 204))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(error);
                        return;
                    }
                    // The error is still null here, so this reports success.
                    callback(error);
                });
        }

        /// <summary>
        /// Subscribe a group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void Subscribe(string groupId, Action<Group, Error> callback)
        {
            // No local validation runs for subscribe, so the token check is the first step.
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.Subscribe(groupId, callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Group group = null;
            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The subscribe call is a POST with a "put" override to the "/subscribe" sub-path of
            // the group.
            form.AddField("_method", "put");

            // For example, groupId "g1" gives ".../groups/g1/subscribe".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/subscribe",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    // On success, the response body is parsed as the updated group.
                    group = Group.ParseJson(response.Text, out error);
                    callback(group, error);
                });
        }

        /// <summary>
        /// Unsubscribe a group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void Unsubscribe(string groupId, Action<Group, Error> callback)
        {
            // Mirrors Subscribe step for step. Only the final path segment differs.
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.Unsubscribe(groupId, callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Group group = null;
            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // Uses the same "put" override as Subscribe.
            form.AddField("_method", "put");

            // For example, groupId "g1" gives ".../groups/g1/unsubscribe".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/unsubscribe",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    // The group returned after unsubscribing is parsed from the response text.
                    group = Group.ParseJson(response.Text, out error);
                    callback(group, error);
                });
        }

        /// <summary>
        /// Gets a list of members belonging to group.
        /// <param name>groupId">GroupId .</param>
        /// <param name>page">Page.Specify the page of the paginate.</param>
        /// <param name >callback">Callback.</param>
        /// </summary>
        public void GetGroupMemberList(string groupId, uint page, Action<IList<Member>, ListMeta, Error> callback)
        {
            // The members list is filled only by the parser's out parameter inside the lambda.
            IList<Member> members;
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Re-runs with the same group and page once the login succeeds.
                        this.GetGroupMemberList(groupId, page, callback);
                    }
                    else
                    {
                        callback(new List<Member>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // Unlike GetGroupList, the page is always appended. For example, page 1 for group "g1"
            // gives ".../groups/g1/members?page=1".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/members" + "?page=" + page,
                headers,
                Method.GET
            );

            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        // Failure yields an empty member list and null meta, matching the other
                        // list methods.
                        callback(new List<Member>(), null, error);
                        return;
                    }
                    ListMeta meta = null;

                    Member.ParseJsonMemberList(request.Text, out members, out meta, out error);
                    callback(members, meta, error);
                });
        }

        /// <summary>
        /// Adds a user to the group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>userId">UserId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void AddMember(string groupId, string userId, Action<Member, Error> callback)
        {
            // Stays null on the error path, so a failed add calls back with a null member.
            Member member = null;
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.AddMember(groupId, userId, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // Sends one user id under "user_id", not the array-style "user_id[]" that CreateGroup
            // uses.
            form.AddField("user_id", userId);

            // A plain POST to the members collection, with no "_method" override, adds the member.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/members",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        // The member is still null here.
                        callback(member, error);
                        return;
                    }

                    member = Member.ParseJson(request.Text, out error);
                    callback(member, error);
                });
        }

        /// <summary>
        /// Deletes the members from group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>userId">UserId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void DeleteMember(string groupId, string userId, Action<Error> callback)
        {
            // Stays null on success, so callback(null) signals that the member was removed.
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Retries with the same group and user after a successful re-login.
                        this.DeleteMember(groupId, userId, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The removal is sent as a POST with a "delete" override. No user id field is needed
            // because the id is in the path.
            form.AddField("_method", "delete");

            // The user id is a path segment. For example, groupId "g1" and userId "u2" give
            // ".../groups/g1/members/u2".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/members/" + userId,
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    // Like DeleteGroup, this accepts 200 or 204 and ignores the body.
                    if (!(response.Status == 200 || response.Status == 204))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(error);
                        return;
                    }
                    callback(error);
                });
        }

        /// <summary>
        /// Creates a pair also called "1 - 1" group by specifying a userId.
        /// <param name>userId">UserId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void CreatePair(string userId, Action<Group, Error> callback)
        {
            // No local check is made on userId. Validation is left to the server.
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        this.CreatePair(userId, callback);
                    }
                    else
                    {
                        callback(null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }
            // Declared before the request so the response lambda can assign them.
            Group group = null;
            Error error = null;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // Only the other party's id is sent. The request's session token identifies the
            // caller.
            form.AddField("user_id", userId);

            // Copies the form's content-type header into the request, as CreateGroup does.
            foreach (System.Collections.DictionaryEntry entry in form.headers)
            {
                headers.Add(entry.Key.ToString(), entry.Value.ToString());
            }
            // Posts to the "/group/pairs" path as written, with the form body.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/group/pairs",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    // A successful response is parsed as the new pair group.
                    group = Group.ParseJson(response.Text, out error);
                    callback(group, error);
                });
        }

        /// <summary>
        /// Send a message to group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>text">Text.</param>
        /// </summary>
        public void SendGroupMessage(string groupId, string text, Action<GroupMessage, Error> callback)
        {
            // A null or empty text fails with InvalidParameters. Text longer than
            // GroupMessage.TextMaxLength fails with TextTooLong. Both checks run synchronously
            // before any login or request, and neither carries the numeric codes used for
            // group-name errors.
            if (!string.IsNullOrEmpty(text))
            {
                if (text.Length > GroupMessage.TextMaxLength)
                {
                    callback(null, new Error(Error.ErrorCode.TextTooLong));
                    return;
                }
            }
            else
            {
                callback(null, new Error(Error.ErrorCode.InvalidParameters));
                return;
            }

            // Captured by the response lambda and assigned on failure or by the parser.
            Error error = null;

            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Re-running repeats the text checks and the token check before sending.
                        this.SendGroupMessage(groupId, text, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The message text is the only form field.
            form.AddField("text", text);

            // Text messages go to "/groups/" + groupId + "/message/texts".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/message/texts",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    GroupMessage groupMessage = GroupMessage.ParseJson(request.Text, out error);
                    callback(groupMessage, error);
                });
        }

        /// <summary>
        /// Send a message to group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>clipImage">ClipImage.</param>
        /// </summary>
        public void SendGroupMessage(string groupId, Texture2D clipImage, Action<GroupMessage, Error> callback)
        {
            // This overload does no local validation. A null image still sends a request.
            Error error = null;

            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Retries with the same texture after a successful re-login.
                        this.SendGroupMessage(groupId, clipImage, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // A null image adds no "image" part, so an empty form is posted.
            if (clipImage != null)
            {
                // The texture is encoded as PNG and attached under "image" with the file name
                // "clipImage.png". Unity's EncodeToPNG needs a readable texture.
                form.AddBinaryData("image", clipImage.EncodeToPNG(), "clipImage.png");
            }

            // Binary data makes the form multipart. Its content-type header carries the part
            // boundary, so it must be copied for the server to split the body.
            foreach (System.Collections.DictionaryEntry entry in form.headers)
            {
                headers.Add(entry.Key.ToString(), entry.Value.ToString());
            }

            // Image messages go to the "/message/images" sub-path instead of "/message/texts".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/message/images",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    GroupMessage groupMessage = GroupMessage.ParseJson(request.Text, out error);
                    callback(groupMessage, error);
                });
        }

        /// <summary>
        /// Gets the paginatable list of your messages showed on the group list.
        /// <param name>groupId">GroupId.</param>
        /// <param name>page">Page.Specify the page of the paginate.</param>
        ///  <param name>callback">Callback.</param>
        /// </summary>
        public void GetGroupMessageList(string groupId, uint page, Action<IList<GroupMessage>, ListMeta, Error> callback)
        {
            // The messages list is filled only by the parser inside the response lambda.
            IList<GroupMessage> messages;
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Re-runs with the same group and page after a successful re-login.
                        this.GetGroupMessageList(groupId, page, callback);
                    }
                    else
                    {
                        callback(new List<GroupMessage>(), null, new Error(Error.ErrorCode.NotLogIn));
                    }
                });
                return;
            }

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
            headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
            headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            // The page is always appended. For example, group "g1" page 2 gives
            // ".../groups/g1/messages?page=2".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/messages" + "?page=" + page,
                headers,
                Method.GET
            );

            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        // Failure yields an empty message list and null meta.
                        callback(new List<GroupMessage>(), null, error);
                        return;
                    }
                    ListMeta meta = null;

                    GroupMessage.ParseJsonGroupMessageList(request.Text, out messages, out meta, out error);
                    callback(messages, meta, error);
                });
        }

        /// <summary>
        /// Sends the group message in Games.
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        /// <param name="text">Text.</param>
        public void SendGroupMessageInGames(string groupId, string text, Action<GroupMessage, Error> callback)
        {
            // Applies the same text rules as the text overload of SendGroupMessage: empty text
            // gives InvalidParameters, and text over GroupMessage.TextMaxLength gives TextTooLong.
            if (!string.IsNullOrEmpty(text))
            {
                if (text.Length > GroupMessage.TextMaxLength)
                {
                    callback(null, new Error(Error.ErrorCode.TextTooLong));
                    return;
                }
            }
            else
            {
                callback(null, new Error(Error.ErrorCode.InvalidParameters));
                return;
            }

            Error error = null;

            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Re-running repeats the text checks before sending.
                        this.SendGroupMessageInGames(groupId, text, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The request is built like SendGroupMessage's text variant. Only the endpoint
            // differs.
            form.AddField("text", text);

            // Posts to the "/message/in_games" sub-path of the group.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/message/in_games",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(null, error);
                        return;
                    }

                    GroupMessage groupMessage = GroupMessage.ParseJson(request.Text, out error);
                    callback(groupMessage, error);
                });
        }

        /// <summary>
        /// Gets the paginatable list of groups showed on messages.
        /// <param name>page">Page.Specify the page of the paginate.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void GetGroupMessageGroupList(uint page, Action<IList<Group>, ListMeta, Error> callback)
        {
            // Filled by the parser inside the response lambda.
            IList<Group> group;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Retries with the same page after a successful re-login.
                        this.GetGroupMessageGroupList(page, callback);
                    }
                    else
                    {
                        callback(new List<Group>(), null, new Error(Error.ErrorCode.NotLogIn));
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

            // This path is not scoped to a group id. The page is always appended, for example
            // "/group/message/groups?page=1".
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/group/message/groups" + "?page=" + page,
                headers,
                Method.GET
            );

            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    if (!(response.Status == 200 || response.Status == 201))
                    {
                        error = new Error(response.Status, response.Text);
                        // Failure yields an empty list, null meta and an error, and nothing is
                        // cached.
                        callback(new List<Group>(), null, error);
                        return;
                    }
                    ListMeta meta = null;

                    // Parsed the same way as GetGroupList's response.
                    Group.ParseJsonGroupList(response.Text, out group, out meta, out error);
                    callback(group, meta, error);

                    // Runs after the callback, so the cache is written once the caller has been
                    // notified. Only the first page is stored, as raw response text, so the cache
                    // always holds the most recent successful page-1 body.
                    if (page == DefaultPageNumber)
                    {
                        // This key must match the one read in GetGroupMessageGroupListFromCache.
                        TextCache.SetString("GetGroupMessageGroupListFromCache", response.Text);
                    }
                });
        }

        /// <summary>
        /// Makes no network call and no token check, and calls back synchronously from the stored
        /// first-page response text.
        /// </summary>
        public void GetGroupMessageGroupListFromCache(Action<IList<Group>, ListMeta, Error> callback)
        {
            // Reads the entry that GetGroupMessageGroupList writes for page 1.
            string saved = TextCache.GetString("GetGroupMessageGroupListFromCache");
            // A missing or empty entry yields code -1, an empty list and null meta.
            if (string.IsNullOrEmpty(saved))
            {
                callback(new List<Group>(), null, new Error(-1, "Saved message list is not found."));
                return;
            }
            ListMeta meta = null;
            IList<Group> group;
            Error error = null;
            // Reparses the stored text with the same parser as the live call, so the result has
            // the same shape as a fresh page-1 response.
            Group.ParseJsonGroupList(saved, out group, out meta, out error);
            callback(group, meta, error);
        }

        /// <summary>
        /// Deletes the messages from group.
        /// <param name>groupId">GroupId.</param>
        /// <param name>callback">Callback.</param>
        /// </summary>
        public void DeleteMessges(string groupId, Action<Error> callback)
        {
            // Stays null on success, so callback(null) means the messages were deleted.
            Error error = null;
            if (!client.AccessToken.IsValid())
            {
                client.UserServece.ReLogIn(delegate (Error loginError)
                {
                    if (loginError == null)
                    {
                        // Retries with the same groupId after a successful re-login.
                        this.DeleteMessges(groupId, callback);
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
            headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

            WWWForm form = new WWWForm();
            // The "delete" override is the only form field.
            form.AddField("_method", "delete");

            // Shares the "/groups/" + groupId + "/messages" path with GetGroupMessageList. The
            // POST with the delete override is what sets this request apart.
            WWWRequest request = new WWWRequest(
                FAS.SchemeHttps + "://" + FAS.Host + "/groups/" + groupId + "/messages",
                headers,
                Method.POST,
                form.data
            );
            FAS.Instance.WWWRunner.DoRequest(
                request,
                (WWWRequest response) =>
                {
                    // Accepts 200 or 204 and ignores any body, as the other delete calls do.
                    if (!(response.Status == 200 || response.Status == 204))
                    {
                        error = new Error(response.Status, response.Text);
                        callback(error);
                        return;
                    }
                    callback(error);
                });
        }
    }
}
