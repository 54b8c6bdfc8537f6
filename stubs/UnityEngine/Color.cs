// Stands in for Unity's engine type UnityEngine.Color: a colour with components from 0 to 1.
namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float iR, float iG, float iB, float iA)
		{
			r = iR;
			g = iG;
			b = iB;
			a = iA;
		}

		public Color(float iR, float iG, float iB) : this(iR, iG, iB, 1F)
		{
		}

		public static Color white { get { return new Color(1F, 1F, 1F, 1F); } }
		public static Color black { get { return new Color(0F, 0F, 0F, 1F); } }
		public static Color gray { get { return new Color(0.5F, 0.5F, 0.5F, 1F); } }
		public static Color red { get { return new Color(1F, 0F, 0F, 1F); } }
		public static Color clear { get { return new Color(0F, 0F, 0F, 0F); } }
	}
}
