using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Cyvanix.AppSteroid;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Every call of the SDK goes through WWWRunner: the request must reach the server with the
	/// SDK's headers and its form body typed as a form, and the callback must get the same request
	/// back with the server's status and body.
	/// </summary>
	public class SdkWWWRunnerTest
	{
		[Fact]
		public void RequestReachesTheServerAndTheCallbackGetsStatusAndBody()
		{
			FrameLoop.Reset();
			// Provisioning, which FAS starts on its own, goes to a port where nothing listens.
			FAS.ProvisioningEndPoint = "http://127.0.0.1:" + ServerStandIn.FreePort() + "/";
			int aPort = ServerStandIn.FreePort();

			using (HttpListener aListener = new HttpListener())
			{
				aListener.Prefixes.Add("http://127.0.0.1:" + aPort + "/");
				aListener.Start();
				string aMethod = null;
				string aPath = null;
				NameValueCollection aHeaders = null;
				string aBody = null;
				Thread aServed = new Thread(() => {
					HttpListenerContext aContext = aListener.GetContext();
					aMethod = aContext.Request.HttpMethod;
					aPath = aContext.Request.Url.AbsolutePath;
					aHeaders = aContext.Request.Headers;
					using (StreamReader aReader = new StreamReader(aContext.Request.InputStream))
					{
						aBody = aReader.ReadToEnd();
					}
					byte[] aAnswer = Encoding.UTF8.GetBytes("{\"id\":\"u_1001\",\"name\":\"player1\"}");
					aContext.Response.StatusCode = 201;
					aContext.Response.OutputStream.Write(aAnswer, 0, aAnswer.Length);
					aContext.Response.Close();
				}) { IsBackground = true };
				aServed.Start();

				Dictionary<string, string> aSdkHeaders = new Dictionary<string, string>();
				aSdkHeaders.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
				aSdkHeaders.Add(FAS.HeaderApplicationId, "app-1");
				aSdkHeaders.Add(FAS.HeaderSessionToken, "sess-1");
				WWWForm aForm = new WWWForm();
				aForm.AddField("name", "player1");
				WWWRequest aRequest = new WWWRequest("http://127.0.0.1:" + aPort + "/users", aSdkHeaders, Method.POST, aForm.data);
				WWWRequest aAnswered = null;

				FAS.Instance.WWWRunner.DoRequest(aRequest, (iResponse) => { aAnswered = iResponse; });
				SdkBackendFixture.RunUntil(() => aAnswered != null);

				Assert.True(aServed.Join(1000));
				Assert.Equal("POST", aMethod);
				Assert.Equal("/users", aPath);
				Assert.Equal(FAS.HeaderAcceptMediaType, aHeaders[FAS.ReqestHeaderFieldAccept]);
				Assert.Equal("app-1", aHeaders[FAS.HeaderApplicationId]);
				Assert.Equal("sess-1", aHeaders[FAS.HeaderSessionToken]);
				Assert.Equal("application/x-www-form-urlencoded", aHeaders[FAS.HeaderContentType]);
				Assert.Equal("name=player1", aBody);

				Assert.Same(aRequest, aAnswered);
				Assert.Equal(201, aAnswered.Status);
				Assert.Equal("{\"id\":\"u_1001\",\"name\":\"player1\"}", aAnswered.Text);
			}
		}
	}
}
