// Stands in for the engine's player loop: the host's entry that runs frames (not Unity API).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// One frame, in Unity's order: Start for new scripts; FixedUpdate for each fixed step due,
	/// each followed by the coroutines waiting for it; Update; Invokes and coroutines; LateUpdate;
	/// OnGUI; coroutines waiting for the end of the frame; the destroys that are due; a level
	/// load asked for during the frame; a quit asked for during the frame.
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
				Input.BeginFrame();
				RunStarts();
				while (Time.BeginFixedStep())
				{
					Send("FixedUpdate");
					Scheduler.RunFixedUpdate();
				}
				RunStarts();
				Send("Update");
				Scheduler.RunUpdate();
				Send("LateUpdate");
				Send("OnGUI");
				Scheduler.RunEndOfFrame();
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
		/// Destroys every object and sets time, input, level and quit back, for a fresh boot.
		/// </summary>
		public static void Reset()
		{
			Object.DestroyAll();
			Scheduler.Reset();
			Resources.Reset();
			Application.Reset();
			Input.Reset();
			Time.Reset();
			sIsQuitRequested = false;
			HasQuit = false;
		}

		//! @brief Sends OnApplicationPause, as the system does when the application is sent away and back.
		public static void SendApplicationPause(bool iIsPause)
		{
			foreach (MonoBehaviour aBehaviour in GetRunning())
			{
				Messages.Call(aBehaviour, "OnApplicationPause", iIsPause);
			}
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
