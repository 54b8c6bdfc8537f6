// Stands in for Unity's engine type UnityEngine.AddComponentMenu: where the editor lists a script (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string iMenuName)
		{
		}
	}
}
