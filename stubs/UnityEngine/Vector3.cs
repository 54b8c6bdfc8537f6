// Stands in for Unity's engine type UnityEngine.Vector3: a point or direction in 3D.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float iX, float iY, float iZ)
		{
			x = iX;
			y = iY;
			z = iZ;
		}

		public Vector3(float iX, float iY) : this(iX, iY, 0F)
		{
		}

		public static Vector3 zero { get { return new Vector3(0F, 0F, 0F); } }
		public static Vector3 one { get { return new Vector3(1F, 1F, 1F); } }
		public static Vector3 up { get { return new Vector3(0F, 1F, 0F); } }
		public static Vector3 down { get { return new Vector3(0F, -1F, 0F); } }
		public static Vector3 left { get { return new Vector3(-1F, 0F, 0F); } }
		public static Vector3 right { get { return new Vector3(1F, 0F, 0F); } }
		public static Vector3 forward { get { return new Vector3(0F, 0F, 1F); } }
		public static Vector3 back { get { return new Vector3(0F, 0F, -1F); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float) Math.Sqrt(sqrMagnitude); } }

		//! @brief Length 1, or zero for a vector too short to have a direction.
		public Vector3 normalized
		{
			get
			{
				float aMagnitude = magnitude;
				return aMagnitude > 1E-05F ? this / aMagnitude : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Dot(Vector3 iLeft, Vector3 iRight)
		{
			return iLeft.x * iRight.x + iLeft.y * iRight.y + iLeft.z * iRight.z;
		}

		public static Vector3 Cross(Vector3 iLeft, Vector3 iRight)
		{
			return new Vector3(iLeft.y * iRight.z - iLeft.z * iRight.y, iLeft.z * iRight.x - iLeft.x * iRight.z, iLeft.x * iRight.y - iLeft.y * iRight.x);
		}

		/// <summary>
		/// Internal in this stub, so only this assembly can call it, whereas Unity's Vector3.Scale
		/// is public; the product is taken component by component, as in Unity.
		/// </summary>
		internal static Vector3 Scale(Vector3 iLeft, Vector3 iRight)
		{
			return new Vector3(iLeft.x * iRight.x, iLeft.y * iRight.y, iLeft.z * iRight.z);
		}

		public static float Distance(Vector3 iFrom, Vector3 iTo)
		{
			return (iTo - iFrom).magnitude;
		}

		//! @brief The angle between the two, in degrees (0 to 180).
		public static float Angle(Vector3 iFrom, Vector3 iTo)
		{
			float aCos = Dot(iFrom.normalized, iTo.normalized);
			return (float) (Math.Acos(Mathf.Clamp(aCos, -1F, 1F)) * Mathf.Rad2Deg);
		}

		//! @brief From iFrom to iTo as iT goes from 0 to 1 (clamped).
		public static Vector3 Lerp(Vector3 iFrom, Vector3 iTo, float iT)
		{
			iT = Mathf.Clamp01(iT);
			return iFrom + (iTo - iFrom) * iT;
		}

		public static Vector3 operator +(Vector3 iLeft, Vector3 iRight)
		{
			return new Vector3(iLeft.x + iRight.x, iLeft.y + iRight.y, iLeft.z + iRight.z);
		}

		public static Vector3 operator -(Vector3 iLeft, Vector3 iRight)
		{
			return new Vector3(iLeft.x - iRight.x, iLeft.y - iRight.y, iLeft.z - iRight.z);
		}

		public static Vector3 operator *(Vector3 iVector, float iScale)
		{
			return new Vector3(iVector.x * iScale, iVector.y * iScale, iVector.z * iScale);
		}

		public static Vector3 operator /(Vector3 iVector, float iDivisor)
		{
			return new Vector3(iVector.x / iDivisor, iVector.y / iDivisor, iVector.z / iDivisor);
		}

		//! @brief Equal when nearer than 1e-5.
		public static bool operator ==(Vector3 iLeft, Vector3 iRight)
		{
			return (iLeft - iRight).sqrMagnitude < Mathf.EQUAL_SQR_DISTANCE;
		}

		public static bool operator !=(Vector3 iLeft, Vector3 iRight)
		{
			return !(iLeft == iRight);
		}

		public static implicit operator Vector3(Vector2 iVector)
		{
			return new Vector3(iVector.x, iVector.y, 0F);
		}

		public static implicit operator Vector2(Vector3 iVector)
		{
			return new Vector2(iVector.x, iVector.y);
		}

		public override bool Equals(object iOther)
		{
			return iOther is Vector3 && x.Equals(((Vector3) iOther).x) && y.Equals(((Vector3) iOther).y) && z.Equals(((Vector3) iOther).z);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}
	}
}
