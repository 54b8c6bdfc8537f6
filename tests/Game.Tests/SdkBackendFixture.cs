using System;
using System.Collections;
using System.IO;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Test helper: the SDK backend's stand-in (ServerStandIn); and, per test, a fresh data folder
	/// and a fresh FAS whose provisioning points at it.
	/// </summary>
	public sealed class SdkBackendFixture : IDisposable
	{
		public const string AppId = ServerStandIn.AppId;
		public const string AppSecret = ServerStandIn.AppSecret;

		readonly ServerStandIn mServer = new ServerStandIn();
		readonly string mDataRoot = Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N"));
		readonly string mOldDataRoot = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");

		public SdkBackendFixture()
		{
			Host = mServer.SdkHost;
			Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", mDataRoot);
		}

		//! @brief The backend's host:port, as provisioning answers it.
		public string Host { get; private set; }

		/// <summary>
		/// A fresh device (no PlayerPrefs, no databases) and a fresh FAS, initialised with the test
		/// app: runs frames until provisioning gave the backend's host.
		/// </summary>
		public void Boot()
		{
			FrameLoop.Reset();
			if (Directory.Exists(mDataRoot))
			{
				Directory.Delete(mDataRoot, true);
			}
			FAS.Host = string.Empty;
			FAS.ProvisioningEndPoint = "https://" + Host + "/";
			FAS.Init(null, AppId, AppSecret, FAS.ProvisioningEnvironment.Production);
			RunUntil(() => FAS.Host == Host);
			Assert.True(FAS.Initialized);
		}

		//! @brief Signs a new user up and logs them in; answers the user, token included.
		public static User SignUp(string iName)
		{
			User aUser = Wait<User>(iDone => FASUser.SignUp(iName, iDone)).Ok();
			Assert.Null(Wait(iDone => FASUser.LogIn(aUser.Id, aUser.Token, iDone)));
			return aUser;
		}

		/// <summary>
		/// Posts the form as the app's developer does (not through the SDK): custom and direct
		/// messages. Answers the object made, as JSON.
		/// </summary>
		public IDictionary Developer(string iPath, WWWForm iForm)
		{
			Hashtable aHeaders = iForm.headers;
			aHeaders[FAS.HeaderApplicationId] = AppId;
			aHeaders["X-Cyvanix-Application-Secret"] = AppSecret;
			WWW aPost = new WWW("https://" + Host + iPath, iForm.data, aHeaders);
			RunUntil(() => aPost.isDone);
			Assert.Null(aPost.error);
			return (IDictionary)MiniJSON.Json.Deserialize(aPost.text);
		}

		//! @brief Logs the current user out and another in, as a caller switching users does.
		public static void LogInAs(User iUser)
		{
			FASUser.LogOut();
			Assert.Null(Wait(iDone => FASUser.LogIn(iUser.Id, iUser.Token, iDone)));
		}

		//! @brief What a callback was given.
		public sealed class Reply<T>
		{
			public T Value;
			public Error Error;

			//! @brief The value, once the call is known to have gone well.
			public T Ok()
			{
				Assert.True(Error == null, Error + "");
				return Value;
			}
		}

		//! @brief Makes the call and runs frames until its callback came; answers the error it was given.
		public static Error Wait(Action<Action<Error>> iCall)
		{
			Reply<Error> aReply = null;
			iCall(iError => aReply = new Reply<Error> { Error = iError });
			RunUntil(() => aReply != null);
			return aReply.Error;
		}

		public static Reply<T> Wait<T>(Action<Action<T, Error>> iCall)
		{
			Reply<T> aReply = null;
			iCall((iValue, iError) => aReply = new Reply<T> { Value = iValue, Error = iError });
			RunUntil(() => aReply != null);
			return aReply;
		}

		public static Reply<T> WaitPage<T>(Action<Action<T, ListMeta, Error>> iCall)
		{
			Reply<T> aReply = null;
			iCall((iValue, iMeta, iError) => aReply = new Reply<T> { Value = iValue, Error = iError });
			RunUntil(() => aReply != null);
			return aReply;
		}

		/// <summary>
		/// Runs the engine's frames (requests are answered on other threads) until done, at the
		/// game's pace of 60 a second, so that a timeout in game time (ServerAPI's 10 s) spans as
		/// much real time on a loaded machine.
		/// </summary>
		public static void RunUntil(Func<bool> iDone)
		{
			for (int i = 0; i < 10000 && !iDone(); i++)
			{
				FrameLoop.RunFrame();
				System.Threading.Thread.Sleep(16);
			}
			Assert.True(iDone());
		}

		public void Dispose()
		{
			FrameLoop.Reset();
			FAS.Host = string.Empty;
			Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", mOldDataRoot);
			if (Directory.Exists(mDataRoot))
			{
				Directory.Delete(mDataRoot, true);
			}
			mServer.Dispose();
		}
	}
}
