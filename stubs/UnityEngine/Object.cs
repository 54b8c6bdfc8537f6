// Stands in for Unity's engine type UnityEngine.Object: the base of every object the engine keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every object is kept in creation order until it is destroyed. A destroyed object compares
	/// equal to null, as in Unity.
	/// </summary>
	public class Object
	{
		private static int sNextID;
		private static readonly List<Object> sObjects = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> sPendingDestroys = new List<KeyValuePair<Object, float>>();

		private readonly int mID;
		private string mName = "";
		private bool mIsDestroyed;
		private bool mIsDontDestroyOnLoad;

		public Object()
		{
			mID = ++sNextID;
			sObjects.Add(this);
		}

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public HideFlags hideFlags { get; set; }

		internal int InstanceID { get { return mID; } }
		internal bool IsDestroyed { get { return mIsDestroyed; } }
		internal bool IsDontDestroyOnLoad { get { return mIsDontDestroyOnLoad; } }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object iOther)
		{
			Object aOther = iOther as Object;
			return (iOther == null || (object) aOther != null) && this == aOther;
		}

		public override int GetHashCode()
		{
			return mID;
		}

		public static bool operator ==(Object iLeft, Object iRight)
		{
			bool aIsLeftNull = (object) iLeft == null || iLeft.mIsDestroyed;
			bool aIsRightNull = (object) iRight == null || iRight.mIsDestroyed;
			if (aIsLeftNull || aIsRightNull)
			{
				return aIsLeftNull && aIsRightNull;
			}
			return ReferenceEquals(iLeft, iRight);
		}

		public static bool operator !=(Object iLeft, Object iRight)
		{
			return !(iLeft == iRight);
		}

		public static implicit operator bool(Object iObject)
		{
			return iObject != null;
		}

		//========================================================================
		//	Instantiate.
		//========================================================================
		/// <summary>
		/// Copies a GameObject tree (or the tree of a component, answering the copied component),
		/// or a ScriptableObject, with the serialized fields. The copy wakes once it is complete.
		/// </summary>
		public static Object Instantiate(Object iOriginal)
		{
			GameObject aObject = GetGameObject(iOriginal);
			if (aObject == null)
			{
				return Serialization.CloneScriptable(iOriginal as ScriptableObject);
			}
			return aObject.Clone(iOriginal, null, Quaternion.identity);
		}

		public static Object Instantiate(Object iOriginal, Vector3 iPosition, Quaternion iRotation)
		{
			GameObject aObject = GetGameObject(iOriginal);
			if (aObject == null)
			{
				return Serialization.CloneScriptable(iOriginal as ScriptableObject);
			}
			return aObject.Clone(iOriginal, iPosition, iRotation);
		}

		//========================================================================
		//	Destroy.
		//========================================================================
		/// <summary>
		/// Takes effect at the end of the frame, or at the end of the first frame that is the given
		/// (scaled) seconds later.
		/// </summary>
		public static void Destroy(Object iObject)
		{
			Destroy(iObject, 0F);
		}

		public static void Destroy(Object iObject, float iSeconds)
		{
			if (iObject != null)
			{
				sPendingDestroys.Add(new KeyValuePair<Object, float>(iObject, Time.time + iSeconds));
			}
		}

		public static void DestroyImmediate(Object iObject)
		{
			if (iObject != null)
			{
				iObject.DestroyNow();
			}
		}

		public static void DontDestroyOnLoad(Object iObject)
		{
			GameObject aObject = GetGameObject(iObject);
			if (aObject != null)
			{
				((Object) aObject.transform.root.gameObject).mIsDontDestroyOnLoad = true;
			}
			else if (iObject != null)
			{
				iObject.mIsDontDestroyOnLoad = true;
			}
		}

		//========================================================================
		//	Find.
		//========================================================================
		/// <summary>
		/// Answers the oldest live object of the type; components only on active objects.
		/// </summary>
		public static Object FindObjectOfType(Type iType)
		{
			foreach (Object aObject in sObjects)
			{
				if (IsFound(aObject, iType))
				{
					return aObject;
				}
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> aFound = new List<T>();
			foreach (Object aObject in sObjects)
			{
				if (IsFound(aObject, typeof(T)))
				{
					aFound.Add((T) aObject);
				}
			}
			return aFound.ToArray();
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal static List<Object> All { get { return sObjects; } }

		/// <summary>
		/// Marks the object destroyed and drops it from the live objects.
		/// </summary>
		internal void MarkDestroyed()
		{
			mIsDestroyed = true;
			sObjects.Remove(this);
		}

		/// <summary>
		/// Destroys at once; a GameObject takes its components and children along.
		/// </summary>
		internal virtual void DestroyNow()
		{
			MarkDestroyed();
		}

		/// <summary>
		/// Runs the destroys whose time has come; called at the end of a frame.
		/// </summary>
		internal static void RunPendingDestroys()
		{
			List<KeyValuePair<Object, float>> aDue = sPendingDestroys.FindAll(aPending => aPending.Value <= Time.time);
			sPendingDestroys.RemoveAll(aPending => aPending.Value <= Time.time);
			foreach (KeyValuePair<Object, float> aPending in aDue)
			{
				DestroyImmediate(aPending.Key);
			}
		}

		/// <summary>
		/// Destroys every object, for a fresh boot.
		/// </summary>
		internal static void DestroyAll()
		{
			sPendingDestroys.Clear();
			foreach (Object aObject in sObjects.ToArray())
			{
				if (aObject is GameObject && ((GameObject) aObject).transform.parent == null)
				{
					DestroyImmediate(aObject);
				}
			}
			foreach (Object aObject in sObjects.ToArray())
			{
				DestroyImmediate(aObject);
			}
		}

		/// <summary>
		/// Destroys what a level load does not keep: objects not marked DontDestroyOnLoad, not
		/// kept from saving, and not assets.
		/// </summary>
		internal static void DestroyLevel()
		{
			foreach (Object aObject in sObjects.ToArray())
			{
				GameObject aGameObject = aObject as GameObject;
				if (aGameObject != null && aGameObject.transform.parent == null && !aGameObject.IsAsset
					&& !((Object) aGameObject).mIsDontDestroyOnLoad
					&& ((aGameObject.hideFlags | aGameObject.transform.hideFlags) & HideFlags.DontSave) == 0)
				{
					DestroyImmediate(aGameObject);
				}
			}
		}

		private static bool IsFound(Object iObject, Type iType)
		{
			if (!iType.IsInstanceOfType(iObject) || iObject.mIsDestroyed)
			{
				return false;
			}
			GameObject aObject = GetGameObject(iObject);
			return aObject == null ? !(iObject is Component) : aObject.activeInHierarchy;
		}

		private static GameObject GetGameObject(Object iObject)
		{
			Component aComponent = iObject as Component;
			return aComponent != null ? aComponent.gameObject : iObject as GameObject;
		}
	}
}
