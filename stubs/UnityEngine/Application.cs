// Stands in for Unity's engine type UnityEngine.Application: the running player's paths, platform and levels.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Runs as the play mode of the editor. Its folders lie under the root that UNITY_DATA_ROOT
	/// names (by default UnityData under the working directory). Levels are not written: loading
	/// one destroys what is not kept on load, then sends OnLevelWasLoaded; adding one adds nothing.
	/// </summary>
	public static class Application
	{
		private const string DATA_ROOT_VARIABLE = "UNITY_DATA_ROOT";

		private static readonly List<string> sLevels = new List<string>();
		private static string sPendingLevel;

		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
		public static string persistentDataPath { get { return GetDataFolder("persistent"); } }
		public static string temporaryCachePath { get { return GetDataFolder("cache"); } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; private set; }

		//! @brief The servers the game talks to run on this machine's network.
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>
		/// Takes effect at the end of the frame; between frames (the host setting up its first
		/// scene) at once.
		/// </summary>
		public static void LoadLevel(string iName)
		{
			sPendingLevel = iName;
			if (!FrameLoop.IsInFrame)
			{
				RunPendingLoad();
			}
		}

		/// <summary>
		/// Adds a level's objects to the loaded ones. The levels are not written, so nothing is
		/// added: the operation is done at once, and nothing is destroyed or sent.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string iName)
		{
			return new AsyncOperation();
		}

		//! @brief OnApplicationQuit is sent at the end of the frame, and no frame runs after it.
		public static void Quit()
		{
			FrameLoop.RequestQuit();
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal static string DataRoot
		{
			get
			{
				string aRoot = Environment.GetEnvironmentVariable(DATA_ROOT_VARIABLE);
				return string.IsNullOrEmpty(aRoot) ? Path.Combine(Environment.CurrentDirectory, "UnityData") : aRoot;
			}
		}

		internal static void RunPendingLoad()
		{
			string aName = sPendingLevel;
			if (aName == null)
			{
				return;
			}
			sPendingLevel = null;
			Object.DestroyLevel();
			if (!sLevels.Contains(aName))
			{
				sLevels.Add(aName);
			}
			loadedLevelName = aName;
			FrameLoop.Send("OnLevelWasLoaded", sLevels.IndexOf(aName));
		}

		internal static void Reset()
		{
			sLevels.Clear();
			sPendingLevel = null;
			loadedLevelName = "";
			targetFrameRate = 0;
		}

		private static string GetDataFolder(string iName)
		{
			string aPath = Path.Combine(DataRoot, iName);
			Directory.CreateDirectory(aPath);
			return aPath;
		}
	}
}
