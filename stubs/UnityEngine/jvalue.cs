// Stands in for Unity's engine type UnityEngine.jvalue: one argument of a Java method called through AndroidJNI.
using System;

namespace UnityEngine
{
	public struct jvalue
	{
		public bool z;
		public byte b;
		public char c;
		public short s;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}
}
