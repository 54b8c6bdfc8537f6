// Stands in for Unity's engine type UnityEngine.WWW: an HTTP or HTTPS request, made for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Sent at once on a background thread: a GET, or a POST when there is data to send. A
	/// coroutine that yields it resumes once it is done. error is null on a 2xx answer and
	/// "code reason" otherwise, the body still in bytes and text; a request that got no answer
	/// has the failure as error. responseHeaders holds the answer's headers with upper-case names,
	/// and its status line as STATUS, as in Unity 4. Certificates are checked, except for a host
	/// on this machine (127.0.0.1, localhost, ::1), whose servers use a certificate made at start.
	/// </summary>
	public sealed class WWW : IDisposable, IWaitUntilDone
	{
		private const int TIMEOUT_MILLISECONDS = 100000;

		private volatile bool mIsDone;
		private string mError;
		private byte[] mBytes = new byte[0];
		private Dictionary<string, string> mResponseHeaders = new Dictionary<string, string>();
		private HttpWebRequest mRequest;

		public WWW(string iURL) : this(iURL, null, (IDictionary) null)
		{
		}

		public WWW(string iURL, byte[] iPostData, Hashtable iHeaders) : this(iURL, iPostData, (IDictionary) iHeaders)
		{
		}

		public WWW(string iURL, byte[] iPostData, Dictionary<string, string> iHeaders) : this(iURL, iPostData, (IDictionary) iHeaders)
		{
		}

		private WWW(string iURL, byte[] iPostData, IDictionary iHeaders)
		{
			try
			{
				mRequest = CreateRequest(iURL, iPostData, iHeaders);
			}
			catch (Exception aException)
			{
				Finish(aException.Message);
				return;
			}
			new Thread(() => Send(iPostData)) { IsBackground = true, Name = "WWW " + iURL }.Start();
		}

		public bool isDone { get { return mIsDone; } }
		public string error { get { return mIsDone ? mError : null; } }
		public byte[] bytes { get { return mIsDone ? mBytes : new byte[0]; } }
		public string text { get { return mIsDone ? Encoding.UTF8.GetString(mBytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return mIsDone ? mResponseHeaders : new Dictionary<string, string>(); } }

		//! @brief A new texture holding the image in bytes.
		public Texture2D texture
		{
			get
			{
				Texture2D aTexture = new Texture2D(2, 2);
				LoadImageIntoTexture(aTexture);
				return aTexture;
			}
		}

		public void LoadImageIntoTexture(Texture2D iTexture)
		{
			iTexture.LoadImage(bytes);
		}

		//! @brief Gives up a request still under way.
		public void Dispose()
		{
			HttpWebRequest aRequest = mRequest;
			if (!mIsDone && aRequest != null)
			{
				aRequest.Abort();
			}
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal static string EscapeURL(string iText)
		{
			return Uri.EscapeDataString(iText).Replace("%20", "+");
		}

		private static HttpWebRequest CreateRequest(string iURL, byte[] iPostData, IDictionary iHeaders)
		{
			HttpWebRequest aRequest = (HttpWebRequest) WebRequest.Create(iURL);
			aRequest.Method = iPostData != null ? "POST" : "GET";
			aRequest.Timeout = TIMEOUT_MILLISECONDS;
			aRequest.ServerCertificateValidationCallback = IsTrusted;
			if (iHeaders != null)
			{
				foreach (DictionaryEntry aHeader in iHeaders)
				{
					SetHeader(aRequest, aHeader.Key.ToString(), aHeader.Value.ToString());
				}
			}
			return aRequest;
		}

		//! @brief Headers that HttpWebRequest keeps as properties are set there.
		private static void SetHeader(HttpWebRequest iRequest, string iName, string iValue)
		{
			switch (iName.ToLowerInvariant())
			{
			case "content-type": iRequest.ContentType = iValue; break;
			case "accept": iRequest.Accept = iValue; break;
			case "user-agent": iRequest.UserAgent = iValue; break;
			case "referer": iRequest.Referer = iValue; break;
			case "content-length": case "host": case "connection": break;
			default: iRequest.Headers[iName] = iValue; break;
			}
		}

		private static bool IsTrusted(object iSender, System.Security.Cryptography.X509Certificates.X509Certificate iCertificate,
			System.Security.Cryptography.X509Certificates.X509Chain iChain, SslPolicyErrors iErrors)
		{
			if (iErrors == SslPolicyErrors.None)
			{
				return true;
			}
			HttpWebRequest aRequest = iSender as HttpWebRequest;
			string aHost = aRequest != null ? aRequest.RequestUri.Host : "";
			return aHost == "127.0.0.1" || aHost == "localhost" || aHost == "[::1]" || aHost == "::1";
		}

		private void Send(byte[] iPostData)
		{
			string aError;
			try
			{
				if (iPostData != null)
				{
					mRequest.ContentLength = iPostData.Length;
					using (Stream aStream = mRequest.GetRequestStream())
					{
						aStream.Write(iPostData, 0, iPostData.Length);
					}
				}
				using (HttpWebResponse aResponse = (HttpWebResponse) mRequest.GetResponse())
				{
					aError = Read(aResponse);
				}
			}
			catch (WebException aException)
			{
				HttpWebResponse aResponse = aException.Response as HttpWebResponse;
				aError = aException.Message;
				if (aResponse != null)
				{
					using (aResponse)
					{
						aError = ReadSafely(aResponse) ?? aError;
					}
				}
			}
			catch (Exception aException)
			{
				aError = aException.Message;
			}
			Finish(aError);
		}

		//! @brief Reads what it can of an answer that is not a success; null when nothing could be read.
		private string ReadSafely(HttpWebResponse iResponse)
		{
			try
			{
				return Read(iResponse);
			}
			catch (Exception)
			{
				return null;
			}
		}

		//! @brief Keeps the headers and the body; answers null for a 2xx answer, else "code reason".
		private string Read(HttpWebResponse iResponse)
		{
			int aCode = (int) iResponse.StatusCode;
			string aStatus = aCode + " " + iResponse.StatusDescription;
			Dictionary<string, string> aHeaders = new Dictionary<string, string>();
			aHeaders["STATUS"] = "HTTP/" + iResponse.ProtocolVersion + " " + aStatus;
			foreach (string aName in iResponse.Headers.AllKeys)
			{
				aHeaders[aName.ToUpperInvariant()] = iResponse.Headers[aName];
			}
			mResponseHeaders = aHeaders;
			MemoryStream aBody = new MemoryStream();
			using (Stream aStream = iResponse.GetResponseStream())
			{
				aStream.CopyTo(aBody);
			}
			mBytes = aBody.ToArray();
			return aCode >= 200 && aCode < 300 ? null : aStatus;
		}

		private void Finish(string iError)
		{
			mError = iError;
			mIsDone = true;
		}
	}
}
