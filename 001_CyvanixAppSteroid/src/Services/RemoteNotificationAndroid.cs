using System.Collections.Generic;
using UnityEngine;

namespace Cyvanix.AppSteroid.Services
{
	/// <summary>
	/// Android push (GCM) receiver. The Java side registers the device with the GCM project id and
	/// calls back this object by its name with the registration id, each push payload (JSON) and
	/// each error; they are kept here until NotificationService.Process hands them on, oldest first.
	/// Off Android there is no Java side, so no token and nothing else arrives.
	/// </summary>
	public class RemoteNotificationAndroid : MonoBehaviour
	{
		private static readonly string JavaClassName = "com.cyvanix.sdk.unity.RemoteNotification";
		private static string gcmProjectId = string.Empty;
		private static string gcmApiKey = string.Empty;

		private string registrationId = string.Empty;
		private Queue<string> errors = new Queue<string>();
		private Queue<string> messages = new Queue<string>();

		public static void SetIdAndApiKey(string gcmProjectId, string gcmApiKey)
		{
			RemoteNotificationAndroid.gcmProjectId = gcmProjectId;
			RemoteNotificationAndroid.gcmApiKey = gcmApiKey;
		}

		public bool TokenIsReady
		{
			get { return !string.IsNullOrEmpty(registrationId); }
		}

		public bool HasError
		{
			get { return errors.Count > 0; }
		}

		public string Error
		{
			get { return errors.Peek(); }
		}

		public bool HasMessage
		{
			get { return messages.Count > 0; }
		}

		public string Message
		{
			get { return messages.Peek(); }
		}

		/// <summary>
		/// The receiver lives as long as the FAS object, across scene loads.
		/// </summary>
		public void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Answers come later, through _OnRegistered or _OnError.
		/// </summary>
		public void RegisterForRemoteNotification()
		{
			var plugin = new AndroidJavaClass(JavaClassName);
			plugin.CallStatic("Register", gameObject.name, gcmProjectId, gcmApiKey);
		}

		public string GetRegistrationId()
		{
			return registrationId;
		}

		public void ErrorProcessed()
		{
			errors.Dequeue();
		}

		public void MessageProcessed()
		{
			messages.Dequeue();
		}

		// Called by the Java side through UnitySendMessage, found by name.
		private void _OnRegistered(string id)
		{
			registrationId = id;
		}

		private void _OnMessage(string json)
		{
			messages.Enqueue(json);
		}

		private void _OnError(string error)
		{
			errors.Enqueue(error);
		}
	}
}
