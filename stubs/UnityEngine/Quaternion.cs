// Stands in for Unity's engine type UnityEngine.Quaternion: a rotation.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float iX, float iY, float iZ, float iW)
		{
			x = iX;
			y = iY;
			z = iZ;
			w = iW;
		}

		public static Quaternion identity { get { return new Quaternion(0F, 0F, 0F, 1F); } }

		//! @brief A rotation of iAngle degrees about iAxis.
		public static Quaternion AngleAxis(float iAngle, Vector3 iAxis)
		{
			Vector3 aAxis = iAxis.normalized;
			double aHalf = iAngle * Mathf.Deg2Rad * 0.5;
			float aSin = (float) Math.Sin(aHalf);
			return new Quaternion(aAxis.x * aSin, aAxis.y * aSin, aAxis.z * aSin, (float) Math.Cos(aHalf));
		}

		//! @brief Rotates iZ degrees about z, then iX about x, then iY about y, as in Unity.
		public static Quaternion Euler(float iX, float iY, float iZ)
		{
			return AngleAxis(iY, Vector3.up) * AngleAxis(iX, Vector3.right) * AngleAxis(iZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 iAngles)
		{
			return Euler(iAngles.x, iAngles.y, iAngles.z);
		}

		/// <summary>
		/// Inverse and Dot are internal in this stub, while Unity makes both public, so code
		/// outside this assembly cannot call them here.
		/// </summary>
		internal static Quaternion Inverse(Quaternion iRotation)
		{
			return new Quaternion(-iRotation.x, -iRotation.y, -iRotation.z, iRotation.w);
		}

		internal static float Dot(Quaternion iLeft, Quaternion iRight)
		{
			return iLeft.x * iRight.x + iLeft.y * iRight.y + iLeft.z * iRight.z + iLeft.w * iRight.w;
		}

		//! @brief The angle between the two rotations, in degrees.
		public static float Angle(Quaternion iFrom, Quaternion iTo)
		{
			float aDot = Math.Min(Math.Abs(Dot(iFrom, iTo)), 1F);
			return aDot > 0.999999F ? 0F : (float) (Math.Acos(aDot) * 2.0 * Mathf.Rad2Deg);
		}

		//! @brief A rotation looking along iForward, with iUp as near up as it can be.
		private static Quaternion LookRotation(Vector3 iForward, Vector3 iUp)
		{
			Vector3 aForward = iForward.normalized;
			// A zero forward gives identity here without any message, while Unity also logs that
			// the look rotation viewing vector is zero.
			if (aForward.sqrMagnitude == 0F)
			{
				return identity;
			}
			Vector3 aRight = Vector3.Cross(iUp, aForward).normalized;
			if (aRight.sqrMagnitude == 0F)
			{
				aRight = Vector3.Cross(Vector3.forward, aForward).normalized;
			}
			Vector3 aUp = Vector3.Cross(aForward, aRight);
			return FromAxes(aRight, aUp, aForward);
		}

		/// <summary>
		/// Unity also has a public overload that takes the up vector; in this stub that overload is
		/// private, so callers always get Vector3.up.
		/// </summary>
		public static Quaternion LookRotation(Vector3 iForward)
		{
			return LookRotation(iForward, Vector3.up);
		}

		//! @brief Along the shorter way, in the linear blend of the components (then normalised).
		public static Quaternion Lerp(Quaternion iFrom, Quaternion iTo, float iT)
		{
			iT = Mathf.Clamp01(iT);
			float aSign = Dot(iFrom, iTo) < 0F ? -1F : 1F;
			return Normalize(new Quaternion(
				iFrom.x + (iTo.x * aSign - iFrom.x) * iT,
				iFrom.y + (iTo.y * aSign - iFrom.y) * iT,
				iFrom.z + (iTo.z * aSign - iFrom.z) * iT,
				iFrom.w + (iTo.w * aSign - iFrom.w) * iT));
		}

		//! @brief Along the shorter arc at an even angular speed.
		public static Quaternion Slerp(Quaternion iFrom, Quaternion iTo, float iT)
		{
			iT = Mathf.Clamp01(iT);
			float aDot = Dot(iFrom, iTo);
			float aSign = aDot < 0F ? -1F : 1F;
			aDot *= aSign;
			if (aDot > 0.9995F)
			{
				return Lerp(iFrom, iTo, iT);
			}
			double aAngle = Math.Acos(aDot);
			float aFrom = (float) (Math.Sin((1.0 - iT) * aAngle) / Math.Sin(aAngle));
			float aTo = (float) (Math.Sin(iT * aAngle) / Math.Sin(aAngle)) * aSign;
			return new Quaternion(
				iFrom.x * aFrom + iTo.x * aTo,
				iFrom.y * aFrom + iTo.y * aTo,
				iFrom.z * aFrom + iTo.z * aTo,
				iFrom.w * aFrom + iTo.w * aTo);
		}

		public static Quaternion operator *(Quaternion iLeft, Quaternion iRight)
		{
			return new Quaternion(
				iLeft.w * iRight.x + iLeft.x * iRight.w + iLeft.y * iRight.z - iLeft.z * iRight.y,
				iLeft.w * iRight.y + iLeft.y * iRight.w + iLeft.z * iRight.x - iLeft.x * iRight.z,
				iLeft.w * iRight.z + iLeft.z * iRight.w + iLeft.x * iRight.y - iLeft.y * iRight.x,
				iLeft.w * iRight.w - iLeft.x * iRight.x - iLeft.y * iRight.y - iLeft.z * iRight.z);
		}

		public static Vector3 operator *(Quaternion iRotation, Vector3 iPoint)
		{
			Vector3 aAxis = new Vector3(iRotation.x, iRotation.y, iRotation.z);
			Vector3 aCross = Vector3.Cross(aAxis, iPoint) * 2F;
			return iPoint + aCross * iRotation.w + Vector3.Cross(aAxis, aCross);
		}

		private static Quaternion Normalize(Quaternion iRotation)
		{
			float aLength = (float) Math.Sqrt(Dot(iRotation, iRotation));
			return aLength > 0F ? new Quaternion(iRotation.x / aLength, iRotation.y / aLength, iRotation.z / aLength, iRotation.w / aLength) : identity;
		}

		//! @brief The rotation whose axes are the given right, up and forward.
		private static Quaternion FromAxes(Vector3 iRight, Vector3 iUp, Vector3 iForward)
		{
			float aTrace = iRight.x + iUp.y + iForward.z;
			if (aTrace > 0F)
			{
				float aScale = (float) Math.Sqrt(aTrace + 1F) * 2F;
				return new Quaternion((iUp.z - iForward.y) / aScale, (iForward.x - iRight.z) / aScale, (iRight.y - iUp.x) / aScale, 0.25F * aScale);
			}
			if (iRight.x > iUp.y && iRight.x > iForward.z)
			{
				float aScale = (float) Math.Sqrt(1F + iRight.x - iUp.y - iForward.z) * 2F;
				return new Quaternion(0.25F * aScale, (iUp.x + iRight.y) / aScale, (iForward.x + iRight.z) / aScale, (iUp.z - iForward.y) / aScale);
			}
			if (iUp.y > iForward.z)
			{
				float aScale = (float) Math.Sqrt(1F + iUp.y - iRight.x - iForward.z) * 2F;
				return new Quaternion((iUp.x + iRight.y) / aScale, 0.25F * aScale, (iForward.y + iUp.z) / aScale, (iForward.x - iRight.z) / aScale);
			}
			float aLast = (float) Math.Sqrt(1F + iForward.z - iRight.x - iUp.y) * 2F;
			return new Quaternion((iForward.x + iRight.z) / aLast, (iForward.y + iUp.z) / aLast, 0.25F * aLast, (iRight.y - iUp.x) / aLast);
		}
	}
}
