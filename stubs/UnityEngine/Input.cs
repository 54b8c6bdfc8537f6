// Stands in for Unity's engine type UnityEngine.Input: keys and touches (there is no device here, so nothing is pressed).
using System;

namespace UnityEngine
{
	/// <summary>
	/// No key is ever down and no finger is ever on the screen.
	/// </summary>
	public static class Input
	{
		public static int touchCount { get { return 0; } }

		public static bool GetKeyDown(KeyCode iKey)
		{
			return false;
		}

		//! @brief There is no touch, so every index is out of range.
		public static Touch GetTouch(int iIndex)
		{
			throw new ArgumentOutOfRangeException("iIndex");
		}
	}
}
