// Stands in for Unity's engine type UnityEngine.Random: random numbers.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random sRandom = new System.Random();

		//! @brief A float from iMin to iMax, both included.
		public static float Range(float iMin, float iMax)
		{
			return iMin + (float) sRandom.NextDouble() * (iMax - iMin);
		}

		//! @brief An int from iMin up to but not including iMax; iMin when the range is empty.
		public static int Range(int iMin, int iMax)
		{
			return iMax > iMin ? sRandom.Next(iMin, iMax) : iMin;
		}
	}
}
