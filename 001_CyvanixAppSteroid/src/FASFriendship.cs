/*
 * Forwards every friendship operation to FAS.Instance.Client.FriendshipService and returns nothing
 * itself: results and errors arrive only through the supplied callback. The class holds no state
 * apart from a default page number, which fills in the page for overloads that do not take one.
 * Each user id or page is passed on unchanged.
 */
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// ユーザ同士の関わり(Friendship)に関する機能のラッパー
	/// </summary>
	public class FASFriendship
	{
		/// <summary>
		/// Page 1 is used only by the requested-users and hidden-users overloads that omit a page.
		/// The friend-list overloads without a page call a service overload that takes none.
		/// </summary>
		private static readonly uint DefaultPageNumber = 1;

		/// <summary>
		/// カレントユーザの登録済みフレンド一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetAccountFriendList(System.Action<IList<Friend>, Error> callback)
		{
			// The two single-argument overloads differ only in callback type, so a lambda picks
			// one by its parameter count. A bare null argument is ambiguous and will not compile.
			FAS.Instance.Client.FriendshipService.GetAccountFriendList(callback);
		}

		/// <summary>
		/// カレントユーザの登録済みフレンド一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetAccountFriendList(System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			// Same request as the two-argument form, but ListMeta reaches the caller, so it can
			// decide whether to ask for further pages with the next overload.
			FAS.Instance.Client.FriendshipService.GetAccountFriendList(callback);
		}

		/// <summary>
		/// カレントユーザの登録済みフレンド一覧を指定したページ取得します
		/// </summary>
		/// <param name="page">取得するページ</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetAccountFriendList(uint page, System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			// The page is not checked, so zero or a page past the end is sent as given.
			FAS.Instance.Client.FriendshipService.GetAccountFriendList(page, callback);
		}

		/// <summary>
		/// 指定したユーザの登録済みフレンド一覧を取得します
		/// </summary>
		/// <param name="userId">取得するユーザのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetUserFriendList(string userId, System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			// No page argument exists for another user's list, so no page number is passed here.
			FAS.Instance.Client.FriendshipService.GetUserFriendList(userId, callback);
		}

		/// <summary>
		/// 指定したユーザへのフレンド申請を行います
		/// </summary>
		/// <param name="userId">フレンド申請するユーザのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void SendFriendshipRequest(string userId, System.Action<FriendshipRequest, Error> callback)
		{
			FAS.Instance.Client.FriendshipService.SendFriendshipRequest(userId, callback);
		}

		/// <summary>
		/// 指定したユーザからのフレンド申請を承認します
		/// </summary>
		/// <param name="userId">フレンド申請を受けるユーザのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void AcceptFriendshipRequest(string userId, System.Action<FriendshipRequest, Error> callback)
		{
			FAS.Instance.Client.FriendshipService.AcceptFriendshipRequest(userId, callback);
		}

		/// <summary>
		/// 指定したユーザからのフレンド申請を不承認にします
		/// </summary>
		/// <param name="userId">フレンド申請を不承認にするユーザのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void HideFriendshipRequest(string userId, System.Action<FriendshipRequest, Error> callback)
		{
			// Hidden requesters are left out of the requested-users list unless includeHidden is
			// true, and the hidden-users list fetches them separately.
			FAS.Instance.Client.FriendshipService.HideFriendshipRequest(userId, callback);
		}

		/// <summary>
		/// フレンド申請済みでまだフレンドになっていないユーザの一覧を取得します
		/// </summary>
		/// <param name="userId">取得するユーザのID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetFriendshipRequestedUsersList(
				string userId,
				System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			// Hidden requesters are excluded by default and only page 1 is fetched. Callers
			// needing either should use the four-argument overload.
			bool includeHidden = false;
			FAS.Instance.Client.FriendshipService.GetFriendshipRequestedUsersList(userId, DefaultPageNumber, includeHidden, callback);
		}

		/// <summary>
		/// 指定したユーザへのフレンド申請済みで、まだフレンドになっていないユーザの一覧を取得します
		/// </summary>
		/// <param name="userId">取得するユーザのID</param>
		/// <param name="includeHidden">フレンド申請を不承認にしたユーザの情報を含めるかどうか</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetFriendshipRequestedUsersList(
				string userId,
				uint page,
				bool includeHidden,
				System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			FAS.Instance.Client.FriendshipService.GetFriendshipRequestedUsersList(userId, page, includeHidden, callback);
		}

		/// <summary>
		/// カレントユーザがフレンド申請を不承認にした相手先のユーザの一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetHiddenFriendshipRequestedUsersList(System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			// Takes no user id, so it concerns the current user, starting at page 1.
			FAS.Instance.Client.FriendshipService.GetHiddenFriendshipRequestedUsersList(DefaultPageNumber, callback);
		}

		/// <summary>
		/// カレントユーザがフレンド申請を不承認にした相手先のユーザの一覧を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetHiddenFriendshipRequestedUsersList(uint page, System.Action<IList<Friend>, ListMeta, Error> callback)
		{
			FAS.Instance.Client.FriendshipService.GetHiddenFriendshipRequestedUsersList(page, callback);
		}

		/// <summary>
		/// 指定したユーザとの登録済みフレンドを解消します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void UnFriend(string userId, System.Action<Error> callback)
		{
			// Only an Error comes back; no updated friend list is returned.
			FAS.Instance.Client.FriendshipService.UnFriend(userId, callback);
		}
	}
}
