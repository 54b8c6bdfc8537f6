// Stands in for Unity's engine type UnityEngine.Transform: an object's place in the hierarchy and in space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the local position, rotation and scale under the parent; the world values are
	/// worked out through the parents. Setting the parent keeps the world position, rotation and
	/// scale, as in Unity.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		private readonly List<Transform> mChildren = new List<Transform>();
		private Transform mParent;
		private Vector3 mLocalPosition = Vector3.zero;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		public bool hasChanged { get; set; }

		//========================================================================
		//	Hierarchy.
		//========================================================================
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 aPosition = position;
				Quaternion aRotation = rotation;
				Vector3 aScale = GetWorldScale();
				if (!SetParentLocal(value))
				{
					return;
				}
				position = aPosition;
				rotation = aRotation;
				Vector3 aParentScale = mParent != null ? mParent.GetWorldScale() : Vector3.one;
				localScale = new Vector3(Divide(aScale.x, aParentScale.x), Divide(aScale.y, aParentScale.y), Divide(aScale.z, aParentScale.z));
				gameObject.RefreshActive();
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int iIndex)
		{
			return mChildren[iIndex];
		}

		//! @brief Finds a child by name, or by a path of names such as "a/b".
		public Transform Find(string iName)
		{
			Transform aFound = this;
			foreach (string aName in iName.Split('/'))
			{
				aFound = aFound.mChildren.Find(aChild => aChild.name == aName);
				if (aFound == null)
				{
					return null;
				}
			}
			return aFound;
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < mChildren.Count; ++i)
			{
				yield return mChildren[i];
			}
		}

		//========================================================================
		//	Space.
		//========================================================================
		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; hasChanged = true; }
		}

		public Vector3 position
		{
			get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
			set { localPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
			set { localRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		//========================================================================
		//	Internal.
		//========================================================================
		internal Transform root { get { return mParent != null ? mParent.root : this; } }

		//! @brief A point in this transform's space, in world space.
		internal Vector3 TransformPoint(Vector3 iPoint)
		{
			Vector3 aPoint = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, iPoint);
			return mParent != null ? mParent.TransformPoint(aPoint) : aPoint;
		}

		//! @brief A point in world space, in this transform's space.
		internal Vector3 InverseTransformPoint(Vector3 iPoint)
		{
			Vector3 aPoint = Quaternion.Inverse(mLocalRotation) * ((mParent != null ? mParent.InverseTransformPoint(iPoint) : iPoint) - mLocalPosition);
			return new Vector3(Divide(aPoint.x, mLocalScale.x), Divide(aPoint.y, mLocalScale.y), Divide(aPoint.z, mLocalScale.z));
		}

		//! @brief Moves under another parent keeping the local values; refuses a loop.
		internal bool SetParentLocal(Transform iParent)
		{
			for (Transform aParent = iParent; aParent != null; aParent = aParent.mParent)
			{
				if (aParent == this)
				{
					return false;
				}
			}
			DetachFromParent();
			mParent = iParent;
			if (iParent != null)
			{
				iParent.mChildren.Add(this);
			}
			hasChanged = true;
			return true;
		}

		internal void DetachFromParent()
		{
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
				mParent = null;
			}
		}

		internal void CopyLocal(Transform iOriginal)
		{
			mLocalPosition = iOriginal.mLocalPosition;
			mLocalRotation = iOriginal.mLocalRotation;
			mLocalScale = iOriginal.mLocalScale;
		}

		private Vector3 GetWorldScale()
		{
			Vector3 aScale = mParent != null ? mParent.GetWorldScale() : Vector3.one;
			return Vector3.Scale(aScale, mLocalScale);
		}

		private static float Divide(float iValue, float iDivisor)
		{
			return iDivisor != 0F ? iValue / iDivisor : 0F;
		}
	}
}
