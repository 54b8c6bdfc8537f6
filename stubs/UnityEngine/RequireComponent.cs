// Stands in for Unity's engine type UnityEngine.RequireComponent: AddComponent first adds the component it names.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type mType;

		public RequireComponent(Type iType)
		{
			mType = iType;
		}
	}
}
