// Stands in for Unity's engine type UnityEngine.Vector2: a point or direction in 2D.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float iX, float iY)
		{
			x = iX;
			y = iY;
		}

		public static Vector2 zero { get { return new Vector2(0F, 0F); } }
		public static Vector2 one { get { return new Vector2(1F, 1F); } }
		public static Vector2 up { get { return new Vector2(0F, 1F); } }
		public static Vector2 right { get { return new Vector2(1F, 0F); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float) Math.Sqrt(sqrMagnitude); } }

		//! @brief Length 1, or zero for a vector too short to have a direction.
		public void Normalize()
		{
			float aMagnitude = magnitude;
			this = aMagnitude > 1E-05F ? this / aMagnitude : zero;
		}

		public static Vector2 operator +(Vector2 iLeft, Vector2 iRight)
		{
			return new Vector2(iLeft.x + iRight.x, iLeft.y + iRight.y);
		}

		public static Vector2 operator -(Vector2 iLeft, Vector2 iRight)
		{
			return new Vector2(iLeft.x - iRight.x, iLeft.y - iRight.y);
		}

		public static Vector2 operator -(Vector2 iVector)
		{
			return new Vector2(-iVector.x, -iVector.y);
		}

		public static Vector2 operator *(Vector2 iVector, float iScale)
		{
			return new Vector2(iVector.x * iScale, iVector.y * iScale);
		}

		public static Vector2 operator /(Vector2 iVector, float iDivisor)
		{
			return new Vector2(iVector.x / iDivisor, iVector.y / iDivisor);
		}

		//! @brief Equal when nearer than 1e-5.
		public static bool operator ==(Vector2 iLeft, Vector2 iRight)
		{
			return (iLeft - iRight).sqrMagnitude < Mathf.EQUAL_SQR_DISTANCE;
		}

		public static bool operator !=(Vector2 iLeft, Vector2 iRight)
		{
			return !(iLeft == iRight);
		}

		public override bool Equals(object iOther)
		{
			return iOther is Vector2 && x.Equals(((Vector2) iOther).x) && y.Equals(((Vector2) iOther).y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}
	}
}
