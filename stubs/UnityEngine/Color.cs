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

		public static Color white { get { return new Color(1F, 1F, 1F, 1F); } }
		public static Color black { get { return new Color(0F, 0F, 0F, 1F); } }
		public static Color gray { get { return new Color(0.5F, 0.5F, 0.5F, 1F); } }
		public static Color red { get { return new Color(1F, 0F, 0F, 1F); } }
		public static Color clear { get { return new Color(0F, 0F, 0F, 0F); } }

		public static Color operator *(Color iColor, float iScale)
		{
			return new Color(iColor.r * iScale, iColor.g * iScale, iColor.b * iScale, iColor.a * iScale);
		}

		//! @brief Equal when nearer than 1e-5 (the four components taken as a vector).
		public static bool operator ==(Color iLeft, Color iRight)
		{
			float aR = iLeft.r - iRight.r, aG = iLeft.g - iRight.g, aB = iLeft.b - iRight.b, aA = iLeft.a - iRight.a;
			return aR * aR + aG * aG + aB * aB + aA * aA < Mathf.EQUAL_SQR_DISTANCE;
		}

		public static bool operator !=(Color iLeft, Color iRight)
		{
			return !(iLeft == iRight);
		}

		public override bool Equals(object iOther)
		{
			return iOther is Color && r.Equals(((Color) iOther).r) && g.Equals(((Color) iOther).g) && b.Equals(((Color) iOther).b) && a.Equals(((Color) iOther).a);
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
		}
	}
}
