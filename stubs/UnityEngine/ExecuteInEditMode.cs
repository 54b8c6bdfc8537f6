// Stands in for Unity's engine type UnityEngine.ExecuteInEditMode: a script the editor runs outside play mode (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
