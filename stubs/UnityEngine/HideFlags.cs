// Stands in for Unity's engine type UnityEngine.HideFlags: an object kept out of saving (and so out of level unloading).
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13,
	}
}
