// Stands in for Unity's engine type UnityEngine.Color32: a colour with components from 0 to 255.
namespace UnityEngine
{
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte iR, byte iG, byte iB, byte iA)
		{
			r = iR;
			g = iG;
			b = iB;
			a = iA;
		}
	}
}
