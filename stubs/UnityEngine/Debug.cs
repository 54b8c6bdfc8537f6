// Stands in for Unity's engine type UnityEngine.Debug: the log, printed to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object iMessage)
		{
			Console.WriteLine(iMessage);
		}

		public static void LogWarning(object iMessage)
		{
			Console.WriteLine("Warning: " + iMessage);
		}

		public static void LogError(object iMessage)
		{
			Console.WriteLine("Error: " + iMessage);
		}

		public static void LogException(Exception iException)
		{
			Console.WriteLine("Exception: " + iException);
		}
	}
}
