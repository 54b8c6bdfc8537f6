using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Util;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The SDK's Cipher names stored keys, so its output must not change between runs or versions,
	/// and what it hides must come back: here through the access token kept in PlayerPrefs.
	/// </summary>
	public class SdkCipherTest
	{
		[Fact]
		public void CipherIsStableAndGivesBackWhatItHid()
		{
			FrameLoop.Reset();

			// The key under which NotificationService keeps its registered flag.
			Assert.Equal("OoLwvq2VZfiIVyOGY3L56Q==", Cipher.Encrypt("Register"));
			Assert.Equal(string.Empty, Cipher.Decrypt(string.Empty));

			AccessToken aToken = new AccessToken();
			aToken.Token = "sess_9a8b7c";
			aToken.Save();

			Assert.NotEqual("sess_9a8b7c", PlayerPrefs.GetString("AccessToken", string.Empty));
			Assert.Equal("sess_9a8b7c", AccessToken.Load().Token);
		}
	}
}
