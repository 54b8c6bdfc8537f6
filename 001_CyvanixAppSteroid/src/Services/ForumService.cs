/*
 * Wraps the forum HTTP endpoints for threads and comments: each public method builds an HTTPS
 * request, runs it through FAS.Instance.WWWRunner, and reports the outcome only through a callback
 * supplied by the caller, never a return value. Each method first checks client.AccessToken. If
 * the token is invalid, it asks client.UserServece.ReLogIn and, on success, calls itself again
 * with the same arguments; otherwise it reports Error.ErrorCode.NotLogIn. Requests share the same
 * four headers built from FAS constants and the current token, and updates and deletes travel as
 * POST with a "_method" form field naming the verb the server should apply. GetThreadList saves
 * the raw JSON of page 1 in TextCache under "LatestThreadList", and GetThreadListFromCache reads
 * that text back and parses it without any network call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Services
{
  /// <summary>
  /// Service for thread and comment
  /// </summary>
  public class ForumService
  {
    /// <summary>
    /// Supplies the access token and the user service that every method consults before sending. It
    /// is assigned once by the constructor and read, never replaced, afterwards.
    /// </summary>
    protected Client client;

    /// <summary>
    /// Initializes a new instance of the <see cref="Cyvanix.AppSteroid.Services.ForumService"/> class.
    /// </summary>
    /// <param name="client">Client for Cyvanix AppSteroid.</param>
    public ForumService(Client client)
    {
      this.client = client;
    }

    private Dictionary<int, System.Object> parsedThread = new Dictionary<int, System.Object>();

    #region Thread apis
    /// <summary>
    /// The server's first page. GetThreadList leaves the query string off for this value, and only
    /// responses for this page are written to TextCache.
    /// </summary>
    private static readonly uint DefaultPageNumber = 1;

    /// <summary>
    /// Gets the thread list.
    /// </summary>
    /// <param name="page">1-based page index.</param>
    /// <param name="callback">Callback with thread list, meta data and error parameters.</param>
    public void GetThreadList(uint page, Action<IList<Thread>, ListMeta, Error> callback)
    {
      // The token check comes before any header is built, because the session token header below
      // is read from this same AccessToken.
      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              // Re-entering the method repeats the token check, so the request is only built once
              // IsValid passes. The caller's callback is passed through unchanged and still fires
              // exactly once per path.
              this.GetThreadList(page, callback);
            }
            else
            {
              // On login failure the caller gets an empty list and a null meta rather than a null
              // list, so a loop over the result does not need a null check.
              callback(new List<Thread>(), null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        // Returning here keeps any request from going out with the stale token; the result arrives
        // later through the ReLogIn callback path.
        return;
      }
      // Accept, session token, application UUID and an SDK version string of the form
      // PlatformAndroid + "/" + Version. The same set is rebuilt in every method below.
      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // For page 1 the URL ends at "/forum/threads"; for page 3 it becomes
      // "/forum/threads?page=3". Any value other than 1, including 0, gets a query string.
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads" + (page != DefaultPageNumber ? "?page=" + page : string.Empty);
      var request = new WWWRequest(url, headers, Method.GET);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Only 200 and 201 count as success here. Any other status yields an empty list, null
          // meta and an Error carrying the status code and response body.
          if (!(response.Status == 200 || response.Status == 201))
          {
            callback(new List<Thread>(), null, new Error(response.Status, response.Text));
          }
          else
          {
            IList<Thread> threads = null;
            ListMeta meta = null;
            Error error = null;
            // Parsing can still set error on a 2xx reply, so the callback may receive both a list
            // and an error; whatever the parser produced is passed on as is.
            Thread.ParseJsonThreadList(response.Text, out threads, out meta, out error);
            callback(threads, meta, error);
            // The callback runs before the cache write. Only page 1 is stored, so the cache always
            // holds the newest first page rather than whichever page was fetched last.
            if (page == DefaultPageNumber)
            {
              TextCache.SetString("LatestThreadList", response.Text);
            }
          }
        });
    }

    /// <summary>
    /// Offline counterpart of GetThreadList. It reads the page-1 JSON that GetThreadList saved and
    /// runs the same parser, so the callback receives the same shapes as from a live call.
    /// </summary>
    public void GetThreadListFromCache(Action<IList<Thread>, ListMeta, Error> callback)
    {
      var cachedText = TextCache.GetString("LatestThreadList");
      // Null or empty both mean nothing was saved yet, for example before any successful fetch of
      // page 1.
      if (string.IsNullOrEmpty(cachedText))
      {
        // This is reported with code -1 and an empty list, matching the empty-list convention of
        // the live call's failure paths.
        callback(new List<Thread>(), null, new Error(-1, "Saved page is not found."));
        return;
      }
      ListMeta meta = null;
      IList<Thread> threads = null;
      Error error = null;
      // The cached text is parsed exactly as a live response, so the meta describes page 1 as it
      // was when it was saved.
      Thread.ParseJsonThreadList(cachedText, out threads, out meta, out error);
      callback(threads, meta, error);
    }

    /// <summary>
    /// Creates the thread.
    /// </summary>
    /// <param name="text">Text of thread to create.</param>
    /// <param name="clipImage">Clip image.</param>
    /// <param name="callback">Callback with created thread and error parameters.</param>
    public void CreateThread(string text, Texture2D clipImage, Action<Thread, Error> callback)
    {
      // Length is checked before the login check, so text that is too long fails at once without a
      // re-login. Null or empty text passes this check, and the limit used is
      // Comment.TextMaxLength.
      if (!string.IsNullOrEmpty(text) && text.Length > Comment.TextMaxLength)
      {
        callback(null, new Error(Error.ErrorCode.TextTooLong));
        return;
      }

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.CreateThread(text, clipImage, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      // Declared outside the response lambda and captured by it; both are still null if the
      // request never succeeds.
      Thread thread = null;
      Error error = null;

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // A form body is used here instead of JSON. Each call builds a new form.
      var form = new WWWForm();
      form.AddField("text", text);
      if (clipImage != null)
      {
        // The texture is encoded to PNG synchronously on the calling thread before the request is
        // queued, and sent as a file part named clipImage.png.
        form.AddBinaryData("image", clipImage.EncodeToPNG(), "clipImage.png");
      }
      // Copies the form's own headers, such as its Content-Type, into the request headers so the
      // server can decode the body. Dictionary.Add throws if a key already exists.
      foreach (System.Collections.DictionaryEntry entry in form.headers)
      {
        headers.Add(entry.Key.ToString(), entry.Value.ToString());
      }
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads";
      // form.data is the encoded form body; the method stays POST because creation needs no
      // override field.
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // 200 or 201 means created. Other statuses return a null thread and an Error built from
          // the status and body.
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            callback(null, error);
          }
          else
          {
            // Parsing may fail on a 2xx reply; then thread and error are whatever ParseJson
            // returned.
            thread = Thread.ParseJson(response.Text, out error);
            callback(thread, error);
          }
        });
    }

    /// <summary>
    /// Deletes the thread.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="callback">Callback with error parameter.</param>
    public void DeleteThread(string threadId, Action<Error> callback)
    {
      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.DeleteThread(threadId, callback);
            }
            else
            {
              callback(new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      // Stays null unless the status check fails, so a successful delete calls back with null.
      Error error = null;

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to DELETE
      var form = new WWWForm();
      // The server is asked to treat this POST as DELETE through the "_method" field, since the
      // request itself is still sent as POST.
      form.AddField("_method", "delete");
      // The thread id is appended to the path as given, with no escaping or check for empty.
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId;
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // A delete succeeds on 200 or 204, because the reply may carry no body. Nothing is
          // parsed on either code.
          if (!(response.Status == 200 || response.Status == 204))
          {
            error = new Error(response.Status, response.Text);
            callback(error);
          }
          else
          {
            // error is still null here, which the caller reads as success.
            callback(error);
          }
        });
    }

    /// <summary>
    /// Subscribes the thread.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="callback">Callback with subscribed thread and error parameters.</param>
    public void SubscribeThread(string threadId, Action<Thread, Error> callback)
    {
      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.SubscribeThread(threadId, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      // Captured by the response lambda; on failure the callback gets null, not a partly filled
      // thread.
      Thread thread = null;
      Error error = null;

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      // "_method" set to "put" makes the server handle this POST as PUT.
      form.AddField("_method", "put");
      // Subscribing targets "/forum/threads/{id}/subscribe"; the unsubscribe method below uses the
      // same shape with "/unsubscribe".
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId + "/subscribe";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Subscribing expects 200 or 201 and a thread body, unlike unsubscribe, which accepts
          // 200 or 204 and reads no body.
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            callback(null, error);
          }
          else
          {
            // The updated thread from the reply is handed back, so the caller can refresh its
            // state from the server copy.
            thread = Thread.ParseJson(response.Text, out error);
            callback(thread, error);
          }
        });
    }

    /// <summary>
    /// Unsubscribes the thread.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="callback">Callback with error parameter.</param>
    public void UnsubscribeThread(string threadId, Action<Error> callback)
    {
      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.UnsubscribeThread(threadId, callback);
            }
            else
            {
              callback(new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      // Null on success; set only when the status check fails.
      Error error = null;

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      form.AddField("_method", "put");
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId + "/unsubscribe";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Accepts 200 or 204 and never parses the body, so only the error argument reaches the
          // caller.
          if (!(response.Status == 200 || response.Status == 204))
          {
            error = new Error(response.Status, response.Text);
            callback(error);
          }
          else
          {
            // error is null on this path.
            callback(error);
          }
        });
    }

    /// <summary>
    /// Likes the thread.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="callback">Callback with liked thread and error parameters.</param>
    public void LikeThread(string threadId, Action<Thread, Error> callback)
    {
      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.LikeThread(threadId, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      // Like SubscribeThread, these stay null until the response lambda assigns them.
      Thread thread = null;
      Error error = null;

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      // Sent as PUT through the override field; the endpoint suffix "/like" selects the action.
      form.AddField("_method", "put");
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId + "/like";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // 200 or 201 counts as success, and the thread returned by the server is parsed.
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            callback(null, error);
          }
          else
          {
            // On a parse problem the callback receives whatever thread and error ParseJson
            // produced, possibly both.
            thread = Thread.ParseJson(response.Text, out error);
            callback(thread, error);
          }
        });
    }

    /// <summary>
    /// Unlikes the thread.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="callback">Callback with error parameter.</param>
    public void UnlikeThread(string threadId, Action<Error> callback)
    {
      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.UnlikeThread(threadId, callback);
            }
            else
            {
              callback(new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      // Null on success; set only when the status check fails.
      Error error = null;

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      // Same PUT override as LikeThread, aimed at the "/unlike" suffix.
      form.AddField("_method", "put");
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId + "/unlike";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Accepts 200 or 204 and passes on no body.
          if (!(response.Status == 200 || response.Status == 204))
          {
            error = new Error(response.Status, response.Text);
            callback(error);
          }
          else
          {
            callback(error);
          }
        });
    }
    #endregion


    #region Comment apis
    /// <summary>
    /// Gets the comment list.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="page">1-based page index.</param>
    /// <param name="callback">Callback with comment list, meta data and error parameters.</param>
    public void GetCommentList(string threadId, uint page, Action<IList<Comment>, ListMeta, Error> callback)
    {
      // Left unassigned here and filled only by the parser's out parameter inside the response
      // lambda.
      IList<Comment> comments;
      // Shared by the failure and success branches below; null unless one of them sets it.
      Error error = null;

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.GetCommentList(threadId, page, callback);
            }
            else
            {
              // Like GetThreadList, failure gives an empty list and null meta.
              callback(new List<Comment>(), null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Unlike GetThreadList, the page is always appended: page 1 gives ".../comments?page=1".
      // Comment lists are never cached.
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId + "/comments" + "?page=" + page;
      var request = new WWWRequest(url, headers, Method.GET);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Any status except 200 or 201 becomes an Error with an empty list.
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            callback(new List<Comment>(), null, error);
          }
          else
          {
            ListMeta meta = null;
            // Parsing fills comments, meta and error together, and all three go to the callback
            // unchanged.
            Comment.ParseJsonCommentList(request.Text, out comments, out meta, out error);
            callback(comments, meta, error);
          }
        });
    }

    /// <summary>
    /// Adds the comment.
    /// </summary>
    /// <param name="threadId">Thread identifier.</param>
    /// <param name="text">Comment content text.</param>
    /// <param name="clipImage">Clip image.</param>
    /// <param name="callback">Callback with new comment and error parameters.</param>
    public void AddComment(string threadId, string text, Texture2D clipImage, Action<Comment, Error> callback)
    {
      // Validation runs before the login check, so null or empty text passes and only text longer
      // than Comment.TextMaxLength is refused at once.
      if (!string.IsNullOrEmpty(text) && text.Length > Comment.TextMaxLength)
      {
        callback(null, new Error(Error.ErrorCode.TextTooLong));
        return;
      }

      // Stays null on the failure branch, so a failed add calls back with a null comment.
      Comment comment = null;
      Error error = null;

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.AddComment(threadId, text, clipImage, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      var form = new WWWForm();
      // The text field is always added here, even when text is null or empty, unlike EditComment,
      // which skips an empty text.
      form.AddField("text", text);
      if (clipImage != null)
      {
        // Same PNG file part as CreateThread, encoded before the request is queued.
        form.AddBinaryData("image", clipImage.EncodeToPNG(), "clipImage.png");
      }
      // Copies the form's headers, such as its Content-Type, into the request headers;
      // Dictionary.Add throws on a key that is already present.
      foreach (System.Collections.DictionaryEntry entry in form.headers)
      {
        headers.Add(entry.Key.ToString(), entry.Value.ToString());
      }
      // New comments are posted under their thread's path, while edits and deletes below address a
      // comment by id alone.
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/threads/" + threadId + "/comments";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            callback(comment, error);
          }
          else
          {
            // The parsed comment and any parse error are returned together.
            comment = Comment.ParseJson(request.Text, out error);
            callback(comment, error);
          }
        });
    }

    /// <summary>
    /// Edits the comment.
    /// </summary>
    /// <param name="commentId">Comment identifier.</param>
    /// <param name="text">Comment content text.</param>
    /// <param name="clipImage">Clip image to edit.</param>
    /// <param name="callback">Callback with edited comment and error parameters.</param>
    public void EditComment(string commentId, string text, Texture2D clipImage, Action<Comment, Error> callback)
    {
      // The same length rule as AddComment, checked before any login attempt.
      if (!string.IsNullOrEmpty(text) && text.Length > Comment.TextMaxLength)
      {
        callback(null, new Error(Error.ErrorCode.TextTooLong));
        return;
      }

      Comment comment = null;
      Error error = null;

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.EditComment(commentId, text, clipImage, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      // Text is only sent when non-empty, so an edit can change the image alone and leave the text
      // as it is on the server.
      if (!string.IsNullOrEmpty(text))
      {
        form.AddField("text", text);
      }
      if (clipImage != null)
      {
        // The image part is sent without a file name here, unlike the create and add methods.
        form.AddBinaryData("image", clipImage.EncodeToPNG());
      }
      // Added after the content fields so the POST is handled as PUT. Because of it the form
      // always has a body, even with no text and no image.
      form.AddField("_method", "put");
      // Form headers are merged after all fields are added, so they describe the final body.
      foreach (System.Collections.DictionaryEntry entry in form.headers)
      {
        headers.Add(entry.Key.ToString(), entry.Value.ToString());
      }
      // Comments are edited by id under "/forum/comments/", without the thread id.
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/comments/" + commentId;
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            // comment is still null here.
            callback(comment, error);
          }
          else
          {
            // On success the edited comment is parsed and returned with any parse error.
            comment = Comment.ParseJson(request.Text, out error);
            callback(comment, error);
          }
        });
    }

    /// <summary>
    /// Deletes the comment.
    /// </summary>
    /// <param name="commentId">Comment identifier.</param>
    /// <param name="callback">Callback with error parameter.</param>
    public void DeleteComment(string commentId, Action<Error> callback)
    {
      // Null unless the status check fails, so success calls back with null.
      Error error = null;

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.DeleteComment(commentId, callback);
            }
            else
            {
              callback(new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to DELETE
      var form = new WWWForm();
      // Same DELETE override as DeleteThread, sent to the comment's own path.
      form.AddField("_method", "delete");
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/comments/" + commentId;
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Here success means 200, 201 or 204, matching thread deletion, which accepts 200 or 204.
          // A 204 reply has no body and nothing is parsed.
          if (!(response.Status == 200 || response.Status == 201 || response.Status == 204))
          {
            error = new Error(response.Status, response.Text);
            callback(error);
          }
          else
          {
            // error is still null here.
            callback(error);
          }
        });
    }

    /// <summary>
    /// Likes the comment.
    /// </summary>
    /// <param name="commentId">Comment identifier.</param>
    /// <param name="callback">Callback with liked comment and error parameters.</param>
    public void LikeComment(string commentId, Action<Comment, Error> callback)
    {
      // Captured by the response lambda and assigned only on a 2xx reply.
      Comment comment = null;
      Error error = null;

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.LikeComment(commentId, callback);
            }
            else
            {
              callback(null, new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      // PUT override sent to "/forum/comments/{id}/like".
      form.AddField("_method", "put");
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/comments/" + commentId + "/like";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // 200 or 201 means success, and the comment from the reply is parsed.
          if (!(response.Status == 200 || response.Status == 201))
          {
            error = new Error(response.Status, response.Text);
            // comment is null on this path.
            callback(comment, error);
          }
          else
          {
            comment = Comment.ParseJson(request.Text, out error);
            callback(comment, error);
          }
        });
    }

    /// <summary>
    /// Unlikes the comment.
    /// </summary>
    /// <param name="commentId">Comment identifier.</param>
    /// <param name="callback">Callback with error parameter.</param>
    public void UnlikeComment(string commentId, Action<Error> callback)
    {
      // Null unless the status check fails.
      Error error = null;

      if (!this.client.AccessToken.IsValid())
      {
        this.client.UserServece.ReLogIn((Error loginError) =>
          {
            if (loginError == null)
            {
              this.UnlikeComment(commentId, callback);
            }
            else
            {
              callback(new Error(Error.ErrorCode.NotLogIn));
            }
          });

        return;
      }

      var headers = new Dictionary<string, string>
      {
        { FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType },
        { FAS.HeaderSessionToken, this.client.AccessToken.Token },
        { FAS.HeaderApplicationId, FAS.Instance.Uuid },
        { FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version}
      };
      // Override POST to PUT
      var form = new WWWForm();
      // PUT override sent to "/forum/comments/{id}/unlike".
      form.AddField("_method", "put");
      var url = FAS.SchemeHttps + "://" + FAS.Host + "/forum/comments/" + commentId + "/unlike";
      var request = new WWWRequest(url, headers, Method.POST, form.data);
      FAS.Instance.WWWRunner.DoRequest(request, (WWWRequest response) =>
        {
          // Accepts 200 or 204 and reads no body, matching UnlikeThread.
          if (!(response.Status == 200 || response.Status == 204))
          {
            error = new Error(response.Status, response.Text);
            callback(error);
          }
          else
          {
            // error is null here, which tells the caller the unlike succeeded.
            callback(error);
          }
        });
    }
    #endregion
  }
}
