// Stands in for Unity's engine type UnityEngine.AndroidJavaObject: a Java object (plain: there is no Java side).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Every call answers the default of its type (zero, false or null), and none throws.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string iClassName, params object[] iArguments)
		{
		}

		public void Call(string iMethodName, params object[] iArguments)
		{
		}

		public void CallStatic(string iMethodName, params object[] iArguments)
		{
		}

		public T CallStatic<T>(string iMethodName, params object[] iArguments)
		{
			return default(T);
		}

		public void Dispose()
		{
		}
	}
}
