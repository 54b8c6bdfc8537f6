// Stands in for Unity's engine type UnityEngine.LayerMask: a set of layers as bits.

namespace UnityEngine
{
	/// <summary>
	/// Knows no layer names: every name answers -1, as one that the project settings do not define.
	/// </summary>
	public struct LayerMask
	{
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
			return -1;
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
