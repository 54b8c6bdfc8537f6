using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A score is reported with a signature the backend checks: HMAC-SHA256, keyed by the app secret
	/// and a one-time token from /security/tokens, over the method, the URL and the sorted form
	/// fields, sent as X-Cyvanix-Signature.
	/// </summary>
	public class SdkSignedScoreTest
	{
		[Fact]
		public void ReportedScoreCarriesTheSignatureOverItsFields()
		{
			FrameLoop.Reset();
			TlsTestServer.Request aScoreRequest = null;
			TlsTestServer aServer = null;

			using (aServer = new TlsTestServer((iRequest) => {
				if (iRequest.Path == "/provisioning?environment=production&uuid=app-1")
				{
					return new KeyValuePair<int, string>(200, "{\"host\":\"" + aServer.Host + "\"}");
				}
				if (iRequest.Path == "/security/tokens")
				{
					return new KeyValuePair<int, string>(201, "{\"token\":\"ott-1\",\"expires_at\":\"2099-01-01T00:00:00Z\"}");
				}
				aScoreRequest = iRequest;
				return new KeyValuePair<int, string>(201, "{\"id\":\"sc_77\",\"value\":1234,\"created_at\":\"2014-06-03T10:00:00Z\"}");
			}))
			{
				// The backend's host comes from provisioning, which FAS asks on its first frame.
				FAS.ProvisioningEndPoint = "https://" + aServer.Host + "/";
				FAS.Init(null, "app-1", "secret-1", FAS.ProvisioningEnvironment.Production);
				for (int i = 0; i < 5000 && FAS.Host != aServer.Host; i++)
				{
					FrameLoop.RunFrame();
					System.Threading.Thread.Sleep(1);
				}
				Assert.Equal(aServer.Host, FAS.Host);

				Error aError;
				FAS.Instance.Client.AccessToken = AccessToken.ParseJson("{\"token\":\"sess-1\",\"expires_at\":\"2099-01-01T00:00:00Z\"}", out aError);

				Score aScore = null;
				Error aScoreError = null;
				bool aAnswered = false;
				FASLeaderboard.ReportScore("lb_high", 1234, (iScore, iError) => {
					aScore = iScore;
					aScoreError = iError;
					aAnswered = true;
				});
				for (int i = 0; i < 5000 && !aAnswered; i++)
				{
					FrameLoop.RunFrame();
					System.Threading.Thread.Sleep(1);
				}

				Assert.True(aAnswered);
				Assert.Null(aScoreError);
				Assert.Equal(1234, aScore.Value);

				string aUrl = "https://" + aServer.Host + "/leaderboards/lb_high/scores";
				string aBase = "POST&" + Uri.EscapeDataString(aUrl) + "&" + Uri.EscapeDataString("leaderbord_id=lb_high&value=1234");
				string aSignature;
				using (HMACSHA256 aHmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret-1&ott-1")))
				{
					aSignature = Convert.ToBase64String(aHmac.ComputeHash(Encoding.UTF8.GetBytes(aBase)));
				}
				Assert.Equal("POST", aScoreRequest.Method);
				Assert.Equal("security_token=\"ott-1\",signature=\"" + aSignature + "\"", aScoreRequest.Headers["x-cyvanix-signature"]);
				Assert.Equal("sess-1", aScoreRequest.Headers["x-cyvanix-session-token"]);
				Assert.Equal("leaderbord_id=lb_high&value=1234", aScoreRequest.Body);
			}
		}
	}
}
