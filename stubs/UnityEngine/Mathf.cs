// Stands in for Unity's engine type UnityEngine.Mathf: float maths.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float) Math.PI;
		public const float Infinity = float.PositiveInfinity;
		internal const float Deg2Rad = PI / 180F;
		internal const float Rad2Deg = 180F / PI;
		//! @brief Vectors and colours nearer than 1e-5 are equal: this is that distance squared.
		internal const float EQUAL_SQR_DISTANCE = 1E-10F;

		public static float Sin(float iAngle) { return (float) Math.Sin(iAngle); }
		public static float Cos(float iAngle) { return (float) Math.Cos(iAngle); }
		public static float Abs(float iValue) { return Math.Abs(iValue); }
		public static float Min(float iLeft, float iRight) { return iLeft < iRight ? iLeft : iRight; }
		public static int Min(int iLeft, int iRight) { return iLeft < iRight ? iLeft : iRight; }
		public static float Max(float iLeft, float iRight) { return iLeft > iRight ? iLeft : iRight; }
		public static int Max(int iLeft, int iRight) { return iLeft > iRight ? iLeft : iRight; }

		public static float Clamp(float iValue, float iMin, float iMax)
		{
			return iValue < iMin ? iMin : (iValue > iMax ? iMax : iValue);
		}

		public static int Clamp(int iValue, int iMin, int iMax)
		{
			return iValue < iMin ? iMin : (iValue > iMax ? iMax : iValue);
		}

		public static float Clamp01(float iValue)
		{
			return Clamp(iValue, 0F, 1F);
		}

		//! @brief From iFrom to iTo as iT goes from 0 to 1 (clamped).
		public static float Lerp(float iFrom, float iTo, float iT)
		{
			return iFrom + (iTo - iFrom) * Clamp01(iT);
		}
	}
}
