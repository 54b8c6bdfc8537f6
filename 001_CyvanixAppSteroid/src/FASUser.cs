using UnityEngine;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// ユーザ情報関連機能のラッパー
	/// </summary>
	public class FASUser
	{
		/// <summary>
		/// アカウント登録を行います
		/// </summary>
		/// <param name="userName">ユーザ名</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void SignUp(string userName, System.Action<User, Error> callback)
		{
			// This signs up with an empty description and no profile image.
			SignUp(userName, string.Empty, null, callback);
		}

		/// <summary>
		/// アカウント登録を行います
		/// </summary>
		/// <param name="userName">ユーザ名</param>
		/// <param name="description">自己紹介文</param>
		/// <param name="profileImage">プロフィール画像</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void SignUp(string userName, string description, Texture2D profileImage, System.Action<User, Error> callback)
		{
			// This check only runs in this overload. The other wrappers use FAS.Instance without
			// checking.
			if (!FAS.Initialized) {
				// The error is returned through the callback with a null user, and no request is
				// made.
				callback(null, new Error(1, Error.ErrorCode.NotInitialized.ToString()));
				return;
			}
			// The device UUID from FAS.Instance is sent with the account details.
			FAS.Instance.Client.UserServece.SignUp(FAS.Instance.Uuid, userName, description, profileImage, callback);
		}

		/// <summary>
		/// ログイン認証を行います
		/// </summary>
		/// <param name="userId">ユーザーID</param>
		/// <param name="userToken">ユーザートークン</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void LogIn(string userId, string userToken, System.Action<Error> callback)
		{
			// This uses the service's default token lifetime.
			LogIn(userId, userToken, UserService.DefaultTokenLifeTime, callback);
		}

		/// <summary>
		/// ログイン認証を行います
		/// </summary>
		/// <param name="userId">ユーザーID</param>
		/// <param name="userToken">ユーザートークン</param>
		/// <param name="lifeTime">アクセストークンの有効期限</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void LogIn(string userId, string userToken, int lifeTime, System.Action<Error> callback)
		{
			// When not initialized, the callback receives an error and no request is made.
			if (!FAS.Initialized) {
				callback(new Error(1, Error.ErrorCode.NotInitialized.ToString()));
				return;
			}
			FAS.Instance.Client.UserServece.LogIn(userId, userToken, lifeTime, callback);
		}

		/// <summary>
		/// ログイン中のユーザで再認証を行います
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void RelogIn(System.Action<Error> callback)
		{
			// Without a current user there are no stored credentials, so NotLogIn is reported.
			if (FAS.CurrentUser == null) {
				callback(new Error(Error.ErrorCode.NotLogIn));
				return;
			}
			// This logs in again with the stored ID and token, using the default lifetime.
			LogIn(FAS.CurrentUser.Id, FAS.CurrentUser.Token, callback);
		}

		/// <summary>
		/// ログアウトします
		/// </summary>
		public static void LogOut()
		{
			FAS.Instance.Client.UserServece.LogOut();
		}

		/// <summary>
		/// ログイン中かどうかを返します
		/// </summary>
		public static bool IsLoggedIn()
		{
			// This returns whether the client's access token is still valid. No server call is
			// made here.
			var isValid = FAS.Instance.Client.AccessToken.IsValid();
			return isValid;
		}

		/// <summary>
		/// アカウント情報を取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetAccount(System.Action<User, Error> callback)
		{
			FAS.Instance.Client.UserServece.GetAccount(callback);
		}

		/// <summary>
		/// アカウント情報をキャッシュから取得します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetAccountFromCache(System.Action<User, Error> callback)
		{
			// This uses cached data, which may be stale.
			FAS.Instance.Client.UserServece.GetAccountFromCache(callback);
		}

		/// <summary>
		/// アカウント情報を部分的に更新します
		/// </summary>
		/// <param name="name">ユーザ名</param>
		/// <param name="description">自己紹介文</param>
		/// <param name="profileImage">プロフィール画像</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void PatchAccount(string name, string description, Texture2D profileImage, System.Action<User, Error> callback)
		{
			// This is a partial update. Which null fields are left unchanged is decided by the
			// service.
			FAS.Instance.Client.UserServece.PatchAccount(name, description, profileImage, callback);
		}

		/// <summary>
		/// 公開ユーザ情報を取得します
		/// </summary>
		/// <param name="id">ユーザID</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetUser(string id, System.Action<User, Error> callback)
		{
			FAS.Instance.Client.UserServece.GetUser(id, callback);
		}

		/// <summary>
		/// ログイン履歴を保存します
		/// </summary>
		/// <param name="user">保存するユーザ</param>
		public static void SaveSignUpUser(User user)
		{
			// This stores the user in the local sign-up history that LoadSignedUpUsers reads.
			FAS.Instance.Client.UserServece.SaveSignUpUser(user);
		}

		/// <summary>
		/// ログイン履歴を取得します
		/// </summary>
		/// <returns>ユーザのリスト</returns>
		public static List<User> LoadSignedUpUsers()
		{
			return FAS.Instance.Client.UserServece.LoadSignedUpUsers();
		}
	}
}
