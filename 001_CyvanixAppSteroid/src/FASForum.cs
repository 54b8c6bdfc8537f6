using UnityEngine;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// フォーラム関連機能のラッパー
	/// </summary>
	public class FASForum
	{
		/// <summary>
		/// Page numbers here start at 1, so this is the first page of threads. Every overload that
		/// takes no page uses it.
		/// </summary>
		private static readonly uint DefaultPageNumber = 1;

		/// <summary>
		/// 掲示板のスレッド一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetForumThreads(System.Action<IList<Thread>, Error> callback)
		{
			// The list metadata is dropped so that callers of the two-argument callback never see
			// paging info. Use the ListMeta overload to know whether more pages exist.
			FAS.Instance.Client.ForumService.GetThreadList(DefaultPageNumber, (threads, meta, error) => {
				callback(threads, error);
			});
		}

		/// <summary>
		/// 掲示板のスレッド一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetForumThreads(System.Action<IList<Thread>, ListMeta, Error> callback)
		{
			// This is the same first-page request as above, but the ListMeta is passed through so
			// the caller can page onward.
			FAS.Instance.Client.ForumService.GetThreadList(DefaultPageNumber, callback);
		}

		/// <summary>
		/// 掲示板のスレッド一覧を指定したページを取得します
		/// </summary>
		/// <param name="page">ページ</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetForumThreads(uint page, System.Action<IList<Thread>, ListMeta, Error> callback)
		{
			// The page is passed through as given. A value of 0 is not checked here and goes to
			// the service as is.
			FAS.Instance.Client.ForumService.GetThreadList(page, callback);
		}

		/// <summary>
		/// 掲示板のスレッド一覧をキャッシュから取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetForumThreadsFromCache(System.Action<IList<Thread>, ListMeta, Error> callback)
		{
			// This reads the cached list rather than making a request, so the result can be older
			// than the server state.
			FAS.Instance.Client.ForumService.GetThreadListFromCache(callback);
		}

		/// <summary>
		/// 掲示板にスレッドを作成します
		/// </summary>
		/// <param name="text">文章</param>
		/// <param name="clipImage">画像</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void CreateThread(string text, Texture2D clipImage, System.Action<Thread, Error> callback)
		{
			// The text and image go to the service as given. Whether a null image is accepted is
			// decided by the service.
			FAS.Instance.Client.ForumService.CreateThread(text, clipImage, callback);
		}

		/// <summary>
		/// 掲示板のスレッドを削除します
		/// </summary>
		/// <param name="id">削除するスレッドのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void DeleteThread(string id, System.Action<Error> callback)
		{
			FAS.Instance.Client.ForumService.DeleteThread(id, callback);
		}

		/// <summary>
		/// スレッドのコメント一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetThreadComments(string threadId, System.Action<IList<Comment>, Error> callback)
		{
			// The comment list always starts at page 1 here, and the ListMeta is dropped.
			FAS.Instance.Client.ForumService.GetCommentList(threadId, DefaultPageNumber, (comments, meta, error) => {
				callback(comments, error);
			});
		}

		/// <summary>
		/// スレッドのコメント一覧を指定したページを取得します
		/// </summary>
		/// <param name="page">ページ</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetThreadComments(string threadId, uint page, System.Action<IList<Comment>, Error> callback)
		{
			// The page is honored, but the ListMeta is dropped. A caller cannot tell from this
			// overload when the last page has been reached.
			FAS.Instance.Client.ForumService.GetCommentList(threadId, page, (comments, meta, error) => {
				callback(comments, error);
			});
		}

		/// <summary>
		/// スレッドのコメント一覧を指定したページを取得します
		/// </summary>
		/// <param name="page">ページ</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetThreadComments(string threadId, uint page, System.Action<IList<Comment>, ListMeta, Error> callback)
		{
			// The ListMeta is passed through, so use this overload to page through long threads.
			FAS.Instance.Client.ForumService.GetCommentList(threadId, page, callback);
		}

		/// <summary>
		/// スレッドをSubscribeして、新規コメントの通知を受信可能にします
		/// </summary>
		/// <param name="threadId">Subscribeするスレッドのid</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void Subscribe(string threadId, System.Action<Thread, Error> callback)
		{
			// The service returns the updated thread, so the caller can refresh its subscription
			// state from the result.
			FAS.Instance.Client.ForumService.SubscribeThread(threadId, callback);
		}

		/// <summary>
		/// スレッドのSubscriberを解除して、新規コメントの通知を受信不可能にします
		/// </summary>
		/// <param name="threadId">Unsubscribeするスレッドのid</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void Unsubscribe(string threadId, System.Action<Error> callback)
		{
			// Only an error is reported, with no updated thread, so the caller must update its own
			// subscription state.
			FAS.Instance.Client.ForumService.UnsubscribeThread(threadId, callback);
		}

		/// <summary>
		/// スレッドにコメントを追加します
		/// </summary>
		/// <param name="threadId">対象のスレッドID</param>
		/// <param name="text">追加するコメントのテキスト</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void AddComment(string threadId, string text, Texture2D clipImage, System.Action<Comment, Error> callback)
		{
			FAS.Instance.Client.ForumService.AddComment(threadId, text, clipImage, callback);
		}

		/// <summary>
		/// 自分が追加したコメントを編集します
		/// </summary>
		/// <param name="commentId">対象のコメントID</param>
		/// <param name="text">編集するコメントのテキスト</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void EditComment(string commentId, string text, Texture2D calipImage, System.Action<Comment, Error> callback)
		{
			// The image argument is forwarded in the same position as in AddComment.
			FAS.Instance.Client.ForumService.EditComment(commentId, text, calipImage, callback);
		}

		/// <summary>
		/// 自分が追加したコメントを削除します
		/// </summary>
		/// <param name="commentId">対象のコメントID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void DeleteComment(string commentId, System.Action<Error> callback)
		{
			FAS.Instance.Client.ForumService.DeleteComment(commentId, callback);
		}

		/// <summary>
		/// コメントにLikeを付与します
		/// </summary>
		/// <param name="commentId">対象のコメントID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void LikeComment(string commentId, System.Action<Comment, Error> callback)
		{
			// The liked comment is returned, so the caller can refresh its like count from the
			// result.
			FAS.Instance.Client.ForumService.LikeComment(commentId, callback);
		}

		/// <summary>
		/// コメントからLikeを取り消します
		/// </summary>
		/// <param name="commentId">対象のコメントID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void UnlikeComment(string commentId, System.Action<Error> callback)
		{
			// No comment object comes back, so a displayed like count must be adjusted locally.
			FAS.Instance.Client.ForumService.UnlikeComment(commentId, callback);
		}
	}
}
