// Stands in for Unity's engine type UnityEngine.LayerMask: a set of layers as bits.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Knows the engine's built-in layer names; a name the project settings would add answers -1.
	/// </summary>
	public struct LayerMask
	{
		private static readonly string[] LAYER_NAMES = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		private int mMask;

		public static implicit operator int(LayerMask iMask)
		{
			return iMask.mMask;
		}

		public static implicit operator LayerMask(int iMask)
		{
			return new LayerMask { mMask = iMask };
		}

		public static int NameToLayer(string iName)
		{
			return string.IsNullOrEmpty(iName) ? -1 : Array.IndexOf(LAYER_NAMES, iName);
		}

		public static int GetMask(params string[] iNames)
		{
			int aMask = 0;
			foreach (string aName in iNames)
			{
				int aLayer = NameToLayer(aName);
				if (aLayer >= 0)
				{
					aMask |= 1 << aLayer;
				}
			}
			return aMask;
		}
	}
}
