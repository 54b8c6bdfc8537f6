using System;
using System.Collections.Generic;
using UnityEngine;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// ユーティリティ機能のラッパー
	/// </summary>
	public class FASUtility
	{
		/// <summary>
		/// This is the PlayerPrefs key under which the last host is stored.
		/// </summary>
		private static readonly string HostKey = "Cyvanix.AppSteroid.Host";

		/// <summary>
		/// 削除した全てのリソースを一覧で取得する
		/// </summary>
		/// <param name="page">取得するページ</param>
		/// <param name="resourceType">メッセージ、画像など</param>
		/// <param name="offsetDate">指定した日付以降で削除されたリソースを取得する</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetDeletedResources(uint page, string resourceType, DateTime offsetDate,
				Action<IList<DeletedResource>, ListMeta, Error> callback)
		{
			// offsetDate limits the results to resources deleted on or after that date.
			FAS.Instance.Client.UtilityService.GetDeletedResources(page, resourceType, offsetDate, callback);
		}

		/// <summary>
		/// 指定した端末のプロビジョニング環境を取得する
		/// </summary>
		/// <param name="uuid">デバイスのUUID</param>
		/// <param name="environment">FAS.ProvisioningEnvironmentのいずれか</param>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void GetProvisioning(string uuid, FAS.ProvisioningEnvironment environment, Action<string, Error> callback)
		{
			FAS.Instance.Client.UtilityService.GetProvisioning(uuid, environment, callback);
		}

		/// <summary>
		/// 最後に使用したホストを保存します
		/// </summary>
		/// <param name="host">ホスト名</param>
		public static void SaveLatestHost(string host)
		{
			// PlayerPrefs may not be written to disk until Unity saves, so the value can be lost
			// on a crash.
			PlayerPrefs.SetString(HostKey, host);
		}

		/// <summary>
		/// 最後に保存したホストを取得します
		/// </summary>
		public static string LoadLatestHost()
		{
			// This returns an empty string when no host has been saved.
			return PlayerPrefs.GetString(HostKey, string.Empty);
		}
	}
}
