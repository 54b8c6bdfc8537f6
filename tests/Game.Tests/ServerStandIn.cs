using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
	/// <summary>
	/// Test helper: the server stand-in (stubs/Server, built with the tests) in its own process on
	/// free ports, the game's server and the SDK's backend, knowing the test app's secret.
	/// </summary>
	public sealed class ServerStandIn : IDisposable
	{
		public const string AppId = "app-1";
		public const string AppSecret = "secret-1";

		readonly Process mServer;

		//! @brief iArguments: more of the stand-in's options, e.g. "--version 1.0.1".
		public ServerStandIn(string iArguments = "")
		{
			// tests/Game.Tests/bin/<configuration>/net48 -> the repository, and the server built
			// in the same configuration.
			DirectoryInfo aOut = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			string aRoot = Path.Combine(aOut.FullName, "..", "..", "..", "..", "..");
			string aDll = Path.Combine(aRoot, "stubs", "Server", "bin", aOut.Parent.Name, "net10.0", "Server.dll");
			ProcessStartInfo aStart = new ProcessStartInfo("dotnet", "\"" + aDll + "\" --game-port " + FreePort() + " --sdk-port " + FreePort() + " " + iArguments);
			aStart.UseShellExecute = false;
			aStart.RedirectStandardOutput = true;
			// Not the test run's own error stream: a server outliving a crashed run holds no pipe of the build's.
			aStart.RedirectStandardError = true;
			aStart.EnvironmentVariables["SDK_APP_SECRETS"] = AppId + ":" + AppSecret;
			mServer = Process.Start(aStart);
			// "server: game http://127.0.0.1:N sdk https://127.0.0.1:M"
			string[] aLine = (mServer.StandardOutput.ReadLine() ?? "").Split(' ');
			GameURL = aLine[2] + "/api/v1";
			SdkHost = aLine[4].Substring("https://".Length);
			// The stand-in logs each request it answers; nobody reads them here.
			mServer.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
			mServer.StandardError.BaseStream.CopyToAsync(Console.OpenStandardError());
		}

		//! @brief The game server's base URL, as ST_Settings.ServerURL names it.
		public string GameURL { get; private set; }

		//! @brief The SDK backend's host:port, as provisioning answers it.
		public string SdkHost { get; private set; }

		public static int FreePort()
		{
			TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
			aProbe.Start();
			int aPort = ((IPEndPoint)aProbe.LocalEndpoint).Port;
			aProbe.Stop();
			return aPort;
		}

		//! @brief Points the loaded settings at this stand-in, before Game reads them; the SDK's host from an earlier start is forgotten.
		public void PointSettings()
		{
			Cyvanix.AppSteroid.FAS.Host = string.Empty;
			ST_Settings aSettings = ST_Settings.GetInstance();
			aSettings.ServerURL = GameURL;
			aSettings.FASProvisioningEndPoint = "https://" + SdkHost + "/";
			aSettings.FASUuid = AppId;
			aSettings.FASAppSecretKey = AppSecret;
		}

		//! @brief Ends an open event now, as the game's operator does: its rewards go out as gifts.
		public void FinishEvent(long iID)
		{
			using (WebClient aClient = new WebClient())
			{
				string aAnswer = aClient.UploadString(GameURL.Replace("/api/v1", "/admin/m_events/") + iID + "/finish", "");
				Xunit.Assert.Contains("\"success\":true", aAnswer);
			}
		}

		public void Dispose()
		{
			mServer.Kill();
			mServer.WaitForExit();
			mServer.Dispose();
		}
	}
}
