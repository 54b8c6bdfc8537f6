// Stands in for Unity's engine type UnityEngine.HideFlags: an object kept out of saving (and so out of level unloading).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Bits: HideAndDontSave holds DontSave, which level loading looks for.
	/// </summary>
	[Flags]
	public enum HideFlags
	{
		DontSave = 1,
		NotEditable = 2,
		HideAndDontSave = 4 | DontSave,
	}
}
