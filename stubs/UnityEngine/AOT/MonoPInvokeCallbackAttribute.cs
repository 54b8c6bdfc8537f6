// Stands in for AOT.MonoPInvokeCallbackAttribute, which ships in Unity's engine assembly: marks a static method that native code calls back (no effect here).
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type iType)
		{
		}
	}
}
