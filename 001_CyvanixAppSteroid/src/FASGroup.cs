/*
 * Forwards group, membership and group-message operations to FAS.Instance.Client.GroupService,
 * holding no state of its own. List calls come in pairs: overloads whose callback lacks ListMeta
 * ask for GroupService.DefaultPageNumber and wrap the caller's callback in a lambda that throws
 * the metadata away. Three-argument callbacks are passed straight through so paging can continue.
 * Every result or error is delivered through the callback rather than a return value.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
    /// <summary>
    /// グループメッセージ関連のラッパー
    /// </summary>
    public class FASGroup
    {
        /// <summary>
        /// 任意のユーザからグループを作成します
        /// </summary>
        /// <param name="userIds">招待するユーザのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void CreateGroup(string[] userIds, System.Action<Group, Error> callback)
        {
            // The callback receives the created Group, whose id later calls such as GetGroup and
            // SendGroupMessage take.
            FAS.Instance.Client.GroupService.CreateGroup(userIds, callback);
        }

        /// <summary>
        /// グループ一覧を取得します
        /// </summary>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupList(System.Action<IList<Group>, Error> callback)
        {
            // Only the default page is reachable here, since no paged or metadata-keeping overload
            // of GetGroupList is offered. The lambda discards meta, so the caller cannot tell
            // whether more groups exist.
            FAS.Instance.Client.GroupService.GetGroupList(GroupService.DefaultPageNumber, (groups, meta, error) => {
                callback(groups, error);
            });
        }

        /// <summary>
        /// グループメッセージ用グループ一覧を取得します
        /// </summary>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMessageGroupList(System.Action<IList<Group>, Error> callback)
        {
            // The adapter lambda calls callback without a null check. A null callback therefore
            // throws NullReferenceException when the service invokes the lambda, not at this call.
            FAS.Instance.Client.GroupService.GetGroupMessageGroupList(GroupService.DefaultPageNumber, (groups, meta, error) => {
                callback(groups, error);
            });
        }

        /// <summary>
        /// グループメッセージ用グループ一覧を取得します
        /// </summary>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMessageGroupList(System.Action<IList<Group>, ListMeta, Error> callback)
        {
            // Requests the same default page as the two-argument form but keeps ListMeta, which
            // the caller can use to fetch the next page with the page overload.
            FAS.Instance.Client.GroupService.GetGroupMessageGroupList(GroupService.DefaultPageNumber, callback);
        }

        /// <summary>
        /// グループメッセージ用グループ一覧をページを指定して取得します
        /// </summary>
        /// <param name="page">取得するページ</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMessageGroupList(uint page, System.Action<IList<Group>, ListMeta, Error> callback)
        {
            // page is forwarded unchecked, so zero is sent as given.
            FAS.Instance.Client.GroupService.GetGroupMessageGroupList(page, callback);
        }

        /// <summary>
        /// グループメッセージ用グループ一覧をキャッシュから取得します
        /// </summary>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMessageGroupListFromCache(System.Action<IList<Group>, ListMeta, Error> callback)
        {
            // Reads the cached group list instead of requesting a page, so no page number is
            // passed.
            FAS.Instance.Client.GroupService.GetGroupMessageGroupListFromCache(callback);
        }

        /// <summary>
        /// 指定したグループ情報を取得します
        /// </summary>
        /// <param name="groupId">取得するグループのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroup(string groupId, System.Action<Group, Error> callback)
        {
            FAS.Instance.Client.GroupService.GetGroup(groupId, callback);
        }

        /// <summary>
        /// 指定したグループを削除します
        /// </summary>
        /// <param name="groupId">削除するグループのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void DeleteGroup(string groupId, System.Action<Error> callback)
        {
            // Success is signalled only by the Error argument, as no Group comes back.
            FAS.Instance.Client.GroupService.DeleteGroup(groupId, callback);
        }

        /// <summary>
        /// グループメンバ一覧を取得します
        /// </summary>
        /// <param name="groupId">取得するグループのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMemberList(string groupId, System.Action<IList<Member>, Error> callback)
        {
            // Fetches only the first page of members and drops ListMeta, so larger groups need the
            // paged overload below.
            FAS.Instance.Client.GroupService.GetGroupMemberList(groupId, GroupService.DefaultPageNumber, (members, meta, error) => {
                callback(members, error);
            });
        }

        /// <summary>
        /// グループメンバ一覧を取得します
        /// </summary>
        /// <param name="groupId">取得するグループのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMemberList(string groupId, System.Action<IList<Member>, ListMeta, Error> callback)
        {
            FAS.Instance.Client.GroupService.GetGroupMemberList(groupId, GroupService.DefaultPageNumber, callback);
        }

        /// <summary>
        /// グループメンバ一覧をページを指定して取得します
        /// </summary>
        /// <param name="groupId">取得するグループのID</param>
        /// <param name="page">取得するページ</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMemberList(string groupId, uint page, System.Action<IList<Member>, ListMeta, Error> callback)
        {
            FAS.Instance.Client.GroupService.GetGroupMemberList(groupId, page, callback);
        }

        /// <summary>
        /// 指定グループのメンバを削除します
        /// </summary>
        /// <param name="groupId">対象のグループのID</param>
        /// <param name="userId">削除するユーザのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void DeleteMember(string groupId, string userId, System.Action<Error> callback)
        {
            // Removes one member by user id; the callback reports only an Error.
            FAS.Instance.Client.GroupService.DeleteMember(groupId, userId, callback);
        }

        /// <summary>
        /// 指定したユーザとのペア用グループを作ります
        /// </summary>
        /// <param name="userId">対象のユーザのID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void CreatePair(string userId, System.Action<Group, Error> callback)
        {
            // The callback receives the Group created for the pair.
            FAS.Instance.Client.GroupService.CreatePair(userId, callback);
        }

        /// <summary>
        /// 指定したグループメッセージグループにテキストメッセージを送信します
        /// </summary>
        /// <param name="groupId">対象のグループID</param>
        /// <param name="text">送信するテキストメッセージ</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void SendGroupMessage(string groupId, string text, System.Action<GroupMessage, Error> callback)
        {
            // This overload and the Texture2D one below differ only in the second parameter.
            // Passing a literal null there is ambiguous and will not compile without a cast.
            FAS.Instance.Client.GroupService.SendGroupMessage(groupId, text, callback);
        }

        /// <summary>
        /// 指定したグループメッセージグループに画像メッセージを送信します
        /// </summary>
        /// <param name="groupId">対象のグループID</param>
        /// <param name="clipImage">送信する画像</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void SendGroupMessage(string groupId, Texture2D clipImage, System.Action<GroupMessage, Error> callback)
        {
            // Sends the image as the message body; no text accompanies it in this overload.
            FAS.Instance.Client.GroupService.SendGroupMessage(groupId, clipImage, callback);
        }

        /// <summary>
        /// 指定したグループのメッセージ一覧をページを指定して取得します
        /// </summary>
        /// <param name="groupId">取得するグループのID</param>
        /// <param name="page">取得するページ</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void GetGroupMessageList(string groupId, uint page, System.Action<IList<GroupMessage>, ListMeta, Error> callback)
        {
            // Messages have only this paged form; no overload here fills in a default page.
            FAS.Instance.Client.GroupService.GetGroupMessageList(groupId, page, callback);
        }

        /// <summary>
        /// 指定したグループメッセージグループにInGameRequestを送信します
        /// </summary>
        /// <param name="groupId">対象のグループID</param>
        /// <param name="text">クライアントで定義したInGameRequestのJSON</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void SendGroupMessageInGames(string groupId, string text, System.Action<GroupMessage, Error> callback)
        {
            // Needs its own name because a (string, string, callback) signature already belongs to
            // SendGroupMessage. The text is a client-defined JSON string forwarded without parsing
            // or validation here.
            FAS.Instance.Client.GroupService.SendGroupMessageInGames(groupId, text, callback);
        }

        /// <summary>
        /// 指定したグループのメッセージを全て削除します
        /// </summary>
        /// <param name="groupId">対象のグループID</param>
        /// <param name="callback">結果受け取り用のコールバック</param>
        public static void DeleteMessages(string groupId, System.Action<Error> callback)
        {
            // Forwards to the service method named DeleteMessges; the callback gets only an Error.
            FAS.Instance.Client.GroupService.DeleteMessges(groupId, callback);
        }
    }
}
