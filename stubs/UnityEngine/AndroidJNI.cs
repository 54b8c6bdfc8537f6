// Stands in for Unity's engine type UnityEngine.AndroidJNI: calls into the Java side (plain: there is no Java side).
using System;

namespace UnityEngine
{
	/// <summary>
	/// No class, field or method is ever found: every call answers zero, false or null, and
	/// none throws.
	/// </summary>
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string iName)
		{
			return IntPtr.Zero;
		}

		public static void ExceptionClear()
		{
		}

		public static IntPtr GetStaticFieldID(IntPtr iClass, string iName, string iSignature)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetStaticObjectField(IntPtr iClass, IntPtr iFieldID)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetMethodID(IntPtr iClass, string iName, string iSignature)
		{
			return IntPtr.Zero;
		}

		public static IntPtr NewGlobalRef(IntPtr iObject)
		{
			return IntPtr.Zero;
		}

		public static void DeleteGlobalRef(IntPtr iObject)
		{
		}

		public static IntPtr NewStringUTF(string iText)
		{
			return IntPtr.Zero;
		}

		public static void DeleteLocalRef(IntPtr iObject)
		{
		}

		public static void CallVoidMethod(IntPtr iObject, IntPtr iMethodID, jvalue[] iArguments)
		{
		}

		public static bool CallBooleanMethod(IntPtr iObject, IntPtr iMethodID, jvalue[] iArguments)
		{
			return false;
		}

		public static string CallStringMethod(IntPtr iObject, IntPtr iMethodID, jvalue[] iArguments)
		{
			return null;
		}
	}
}
