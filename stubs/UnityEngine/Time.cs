// Stands in for Unity's engine type UnityEngine.Time: the frame loop's clocks.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Each frame advances by a fixed step: 1 / Application.targetFrameRate, or 1/60 s while no
	/// rate is set, times timeScale. Inside FixedUpdate, time and deltaTime are the fixed ones, as
	/// in Unity.
	/// </summary>
	public static class Time
	{
		private const float DEFAULT_FIXED_DELTA_TIME = 0.02F;

		private static double sTime;
		private static double sFixedTime;
		private static double sRealTime;
		private static float sDeltaTime;
		private static bool sIsInFixedStep;

		static Time()
		{
			Reset();
		}

		internal static float time { get { return (float) (sIsInFixedStep ? sFixedTime : sTime); } }
		public static float deltaTime { get { return sIsInFixedStep ? fixedDeltaTime : sDeltaTime; } }
		public static float timeScale { get; set; }
		public static float fixedDeltaTime { get; set; }
		//! @brief Unscaled: the steps of every frame so far, whatever timeScale was.
		public static float realtimeSinceStartup { get { return (float) sRealTime; } }

		//========================================================================
		//	Internal.
		//========================================================================
		internal static int frameCount { get; private set; }

		internal static void BeginFrame()
		{
			float aStep = Application.targetFrameRate > 0 ? 1F / Application.targetFrameRate : 1F / 60F;
			++frameCount;
			sDeltaTime = aStep * timeScale;
			sRealTime += aStep;
			sTime += sDeltaTime;
		}

		//! @brief Answers whether a fixed step is due, and enters it.
		internal static bool BeginFixedStep()
		{
			if (fixedDeltaTime <= 0F || sFixedTime + fixedDeltaTime > sTime + 1e-6)
			{
				sIsInFixedStep = false;
				return false;
			}
			sFixedTime += fixedDeltaTime;
			sIsInFixedStep = true;
			return true;
		}

		internal static void Reset()
		{
			sTime = 0;
			sFixedTime = 0;
			sRealTime = 0;
			sDeltaTime = 0F;
			sIsInFixedStep = false;
			frameCount = 0;
			timeScale = 1F;
			fixedDeltaTime = DEFAULT_FIXED_DELTA_TIME;
		}
	}
}
