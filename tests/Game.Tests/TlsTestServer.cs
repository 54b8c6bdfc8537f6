using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Game.Tests
{
	/// <summary>
	/// Test helper: an HTTPS server on 127.0.0.1 with a self-signed certificate made at start, for
	/// the SDK's calls, whose scheme is fixed to https. Each request is answered by the handler
	/// given (status and body) on its own connection, which is then closed.
	/// </summary>
	public sealed class TlsTestServer : IDisposable
	{
		/// <summary>
		/// One request as it arrived: method, path with query, headers (names lower-cased), body.
		/// </summary>
		public sealed class Request
		{
			public string Method;
			public string Path;
			public Dictionary<string, string> Headers = new Dictionary<string, string>();
			public string Body;
		}

		readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
		readonly X509Certificate2 mCertificate = MakeCertificate();
		readonly Func<Request, KeyValuePair<int, string>> mHandler;
		readonly Thread mThread;

		public TlsTestServer(Func<Request, KeyValuePair<int, string>> iHandler)
		{
			mHandler = iHandler;
			mListener.Start();
			mThread = new Thread(Serve) { IsBackground = true };
			mThread.Start();
		}

		/// <summary>
		/// host:port, as FAS.Host takes it.
		/// </summary>
		public string Host
		{
			get { return "127.0.0.1:" + ((IPEndPoint)mListener.LocalEndpoint).Port; }
		}

		public static int FreePort()
		{
			TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
			aProbe.Start();
			int aPort = ((IPEndPoint)aProbe.LocalEndpoint).Port;
			aProbe.Stop();
			return aPort;
		}

		public void Dispose()
		{
			mListener.Stop();
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient aClient = mListener.AcceptTcpClient())
					using (SslStream aStream = new SslStream(aClient.GetStream()))
					{
						aStream.AuthenticateAsServer(mCertificate, false, SslProtocols.Tls12, false);
						KeyValuePair<int, string> aAnswer = mHandler(Read(aStream));
						byte[] aBody = Encoding.UTF8.GetBytes(aAnswer.Value);
						byte[] aHead = Encoding.ASCII.GetBytes("HTTP/1.1 " + aAnswer.Key + " X\r\nContent-Type: application/json\r\nContent-Length: " + aBody.Length + "\r\nConnection: close\r\n\r\n");
						aStream.Write(aHead, 0, aHead.Length);
						aStream.Write(aBody, 0, aBody.Length);
						aStream.Flush();
					}
				}
			}
			catch (SocketException)
			{
				// Stopped.
			}
			catch (ObjectDisposedException)
			{
				// Stopped.
			}
		}

		static Request Read(Stream iStream)
		{
			Request aRequest = new Request();
			string[] aStart = ReadLine(iStream).Split(' ');
			aRequest.Method = aStart[0];
			aRequest.Path = aStart[1];
			for (string aLine = ReadLine(iStream); aLine.Length > 0; aLine = ReadLine(iStream))
			{
				int aColon = aLine.IndexOf(':');
				aRequest.Headers[aLine.Substring(0, aColon).Trim().ToLowerInvariant()] = aLine.Substring(aColon + 1).Trim();
			}
			string aLength;
			byte[] aBody = new byte[aRequest.Headers.TryGetValue("content-length", out aLength) ? int.Parse(aLength) : 0];
			for (int aRead = 0; aRead < aBody.Length; )
			{
				aRead += iStream.Read(aBody, aRead, aBody.Length - aRead);
			}
			aRequest.Body = Encoding.UTF8.GetString(aBody);
			return aRequest;
		}

		static string ReadLine(Stream iStream)
		{
			StringBuilder aLine = new StringBuilder();
			for (int aByte = iStream.ReadByte(); aByte >= 0 && aByte != '\n'; aByte = iStream.ReadByte())
			{
				if (aByte != '\r')
				{
					aLine.Append((char)aByte);
				}
			}
			return aLine.ToString();
		}

		static X509Certificate2 MakeCertificate()
		{
			SecureRandom aRandom = new SecureRandom();
			RsaKeyPairGenerator aKeys = new RsaKeyPairGenerator();
			aKeys.Init(new KeyGenerationParameters(aRandom, 2048));
			AsymmetricCipherKeyPair aPair = aKeys.GenerateKeyPair();

			X509Name aName = new X509Name("CN=127.0.0.1");
			X509V3CertificateGenerator aGenerator = new X509V3CertificateGenerator();
			aGenerator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.One);
			aGenerator.SetIssuerDN(aName);
			aGenerator.SetSubjectDN(aName);
			aGenerator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			aGenerator.SetNotAfter(DateTime.UtcNow.AddDays(1));
			aGenerator.SetPublicKey(aPair.Public);
			Org.BouncyCastle.X509.X509Certificate aCertificate = aGenerator.Generate(new Asn1SignatureFactory("SHA256WithRSA", aPair.Private, aRandom));

			// Mono's TLS takes the certificate with its key from a PKCS#12 blob.
			Pkcs12Store aStore = new Pkcs12StoreBuilder().Build();
			X509CertificateEntry aEntry = new X509CertificateEntry(aCertificate);
			aStore.SetKeyEntry("server", new AsymmetricKeyEntry(aPair.Private), new X509CertificateEntry[] { aEntry });
			using (MemoryStream aBlob = new MemoryStream())
			{
				aStore.Save(aBlob, "test".ToCharArray(), aRandom);
				return new X509Certificate2(aBlob.ToArray(), "test");
			}
		}
	}
}
