// Stands in for Unity's engine type UnityEngine.Input: keys and touches, taken from a queue that the host fills.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// By default nothing is pressed. What the host queues takes effect at the start of the next
	/// frame: a key pressed stays down until it is queued up; a touch lasts that one frame.
	/// </summary>
	public static class Input
	{
		private static readonly List<KeyValuePair<KeyCode, bool>> sQueuedKeys = new List<KeyValuePair<KeyCode, bool>>();
		private static readonly List<Touch> sQueuedTouches = new List<Touch>();
		private static readonly HashSet<KeyCode> sHeldKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> sDownKeys = new HashSet<KeyCode>();
		private static readonly List<Touch> sTouches = new List<Touch>();

		public static int touchCount { get { return sTouches.Count; } }

		public static bool GetKeyDown(KeyCode iKey)
		{
			return sDownKeys.Contains(iKey);
		}

		public static Touch GetTouch(int iIndex)
		{
			return sTouches[iIndex];
		}

		//========================================================================
		//	The host's queue (not Unity API).
		//========================================================================
		public static void QueueKeyDown(KeyCode iKey)
		{
			sQueuedKeys.Add(new KeyValuePair<KeyCode, bool>(iKey, true));
		}

		public static void QueueKeyUp(KeyCode iKey)
		{
			sQueuedKeys.Add(new KeyValuePair<KeyCode, bool>(iKey, false));
		}

		public static void QueueTouch(Touch iTouch)
		{
			sQueuedTouches.Add(iTouch);
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal static void BeginFrame()
		{
			sDownKeys.Clear();
			foreach (KeyValuePair<KeyCode, bool> aKey in sQueuedKeys)
			{
				if (aKey.Value && sHeldKeys.Add(aKey.Key))
				{
					sDownKeys.Add(aKey.Key);
				}
				else if (!aKey.Value)
				{
					sHeldKeys.Remove(aKey.Key);
				}
			}
			sQueuedKeys.Clear();
			sTouches.Clear();
			sTouches.AddRange(sQueuedTouches);
			sQueuedTouches.Clear();
		}

		internal static void Reset()
		{
			sQueuedKeys.Clear();
			sQueuedTouches.Clear();
			sHeldKeys.Clear();
			sDownKeys.Clear();
			sTouches.Clear();
		}
	}
}
