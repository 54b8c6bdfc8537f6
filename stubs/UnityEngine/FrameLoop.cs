// Stands in for the engine's player loop: the host's entry that runs frames (not Unity API).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// One frame, in Unity's order: Start for new scripts; FixedUpdate for each fixed step due;
	/// Update; Invokes and coroutines; LateUpdate; OnGUI; the destroys that are due; a level load
	/// asked for during the frame; a quit asked for during the frame.
	/// </summary>
	public static class FrameLoop
	{
		private static bool sIsInFrame;
		private static bool sIsQuitRequested;

		//! @brief The application has quit: OnApplicationQuit was sent and no frame runs any more.
		public static bool HasQuit { get; private set; }

		public static void RunFrame()
		{
			if (HasQuit)
			{
				return;
			}
			sIsInFrame = true;
			try
			{
				Time.BeginFrame();
				RunStarts();
				while (Time.BeginFixedStep())
				{
					Send("FixedUpdate");
				}
				RunStarts();
				Send("Update");
				Scheduler.RunUpdate();
				Send("LateUpdate");
				Send("OnGUI");
				Object.RunPendingDestroys();
				Application.RunPendingLoad();
			}
			finally
			{
				sIsInFrame = false;
			}
			if (sIsQuitRequested)
			{
				Quit();
			}
		}

		//! @brief Runs frames until the count is reached or the application quits.
		public static void RunFrames(int iCount)
		{
			for (int i = 0; i < iCount && !HasQuit; ++i)
			{
				RunFrame();
			}
		}

		/// <summary>
		/// Destroys every object and sets time, level and quit back, for a fresh boot.
		/// </summary>
		public static void Reset()
		{
			Object.DestroyAll();
			Scheduler.Reset();
			Resources.Reset();
			Application.Reset();
			Time.Reset();
			sIsQuitRequested = false;
			HasQuit = false;
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal static bool IsInFrame { get { return sIsInFrame; } }

		//! @brief Asked for by Application.Quit: at the end of the frame, or at once between frames.
		internal static void RequestQuit()
		{
			sIsQuitRequested = true;
			if (!sIsInFrame)
			{
				Quit();
			}
		}

		//! @brief Sends a message with a value to every running script.
		internal static void Send(string iMessage, object iValue)
		{
			foreach (MonoBehaviour aBehaviour in GetRunning())
			{
				Messages.Call(aBehaviour, iMessage, iValue);
			}
		}

		private static void Quit()
		{
			sIsQuitRequested = false;
			if (!HasQuit)
			{
				foreach (MonoBehaviour aBehaviour in GetRunning())
				{
					Messages.Call(aBehaviour, "OnApplicationQuit");
				}
				HasQuit = true;
				Object.DestroyAll();
			}
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour aBehaviour in GetRunning())
			{
				aBehaviour.RunStart();
			}
		}

		//! @brief Sends an update message to the running scripts that have started.
		private static void Send(string iMessage)
		{
			foreach (MonoBehaviour aBehaviour in GetRunning())
			{
				if (aBehaviour.IsStarted && aBehaviour.IsRunning)
				{
					Messages.Call(aBehaviour, iMessage);
				}
			}
		}

		private static List<MonoBehaviour> GetRunning()
		{
			return Object.All.OfType<MonoBehaviour>().Where(aBehaviour => aBehaviour.IsRunning).ToList();
		}
	}
}
