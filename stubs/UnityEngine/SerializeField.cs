// Stands in for Unity's engine type UnityEngine.SerializeField: a private field the engine keeps (Instantiate copies it, asset data fills it).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
