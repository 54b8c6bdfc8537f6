using System;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// プッシュ通知機能のラッパー
	/// </summary>
	public class FASNotification
	{
		/// <summary>
		/// プッシュ通知サービスへデバイスの登録を行います
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void RegisterRemoteNotification(Action<Error> callback)
		{
			// This registers the device with the push notification service. The result comes back
			// only through the callback.
			FAS.Instance.Client.NotificationService.Register(callback);
		}

		/// <summary>
		/// プッシュ通知サービスからデバイスの登録を解除します
		/// </summary>
		/// <param name="callback">結果受け取り用のコールバック</param>
		public static void UnregisterRemoteNotification(Action<Error> callback)
		{
			// This undoes Register. The result arrives through the callback.
			FAS.Instance.Client.NotificationService.Unregister(callback);
		}
	}
}
