// Stands in for Unity's engine type UnityEngine.GameObject: an object in the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds its components, the Transform first. A component added to an object active in the
	/// hierarchy wakes at once (Awake, then OnEnable); an asset (a loaded prefab) never wakes, only
	/// its copies do.
	/// </summary>
	public sealed class GameObject : Object
	{
		private readonly List<Component> mComponents = new List<Component>();
		private readonly Transform mTransform;
		private bool mIsAsset;
		private bool mIsActiveSelf = true;
		private bool mIsActiveInHierarchy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string iName) : this(iName, false)
		{
		}

		internal GameObject(string iName, bool iIsAsset)
		{
			name = iName;
			tag = "Untagged";
			mIsAsset = iIsAsset;
			mTransform = (Transform) AttachComponent(typeof(Transform));
			RefreshActive();
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag here, and an object keeps it; Unity throws when the tag set
		/// is not one defined in the project.
		/// </summary>
		public string tag { get; set; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		//========================================================================
		//	Activation.
		//========================================================================
		public bool activeSelf { get { return mIsActiveSelf; } }
		public bool activeInHierarchy { get { return mIsActiveInHierarchy; } }

		public void SetActive(bool iIsActive)
		{
			if (mIsActiveSelf != iIsActive)
			{
				mIsActiveSelf = iIsActive;
				RefreshActive();
			}
		}

		//========================================================================
		//	Components.
		//========================================================================
		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds first what [RequireComponent] names and the object lacks.
		/// </summary>
		internal Component AddComponent(Type iType)
		{
			foreach (RequireComponent aRequire in iType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(aRequire.mType) == null)
				{
					AddComponent(aRequire.mType);
				}
			}
			Component aComponent = AttachComponent(iType);
			if (mIsActiveInHierarchy)
			{
				aComponent.Activate();
			}
			return aComponent;
		}

		public T GetComponent<T>()
		{
			return (T) (object) GetComponent(typeof(T));
		}

		internal Component GetComponent(Type iType)
		{
			foreach (Component aComponent in mComponents)
			{
				if (iType.IsInstanceOfType(aComponent) && !aComponent.IsDestroyed)
				{
					return aComponent;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches this object, then its children depth first; only objects active in the
		/// hierarchy.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			return (T) (object) GetComponentInChildren(typeof(T));
		}

		private Component GetComponentInChildren(Type iType)
		{
			List<Component> aFound = new List<Component>();
			CollectInChildren(iType, false, aFound, true);
			return aFound.Count > 0 ? aFound[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool iIncludeInactive)
		{
			List<Component> aFound = new List<Component>();
			CollectInChildren(typeof(T), iIncludeInactive, aFound, false);
			return aFound.ConvertAll(aComponent => (T) (object) aComponent).ToArray();
		}

		//========================================================================
		//	Messages.
		//========================================================================
		/// <summary>
		/// Calls the method of that name, public or private, on every script of this object.
		/// </summary>
		public void SendMessage(string iMethodName)
		{
			SendMessage(iMethodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string iMethodName, object iValue)
		{
			SendMessage(iMethodName, iValue, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string iMethodName, object iValue, SendMessageOptions iOptions)
		{
			if (!Send(iMethodName, iValue) && iOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage: nothing on " + name + " takes " + iMethodName + ".");
			}
		}

		/// <summary>
		/// Sends to this object and every child active in the hierarchy.
		/// </summary>
		public void BroadcastMessage(string iMethodName, object iValue, SendMessageOptions iOptions)
		{
			bool aIsReceived = false;
			foreach (GameObject aObject in GetTree(false))
			{
				aIsReceived |= aObject.Send(iMethodName, iValue);
			}
			if (!aIsReceived && iOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage: nothing on " + name + " or below takes " + iMethodName + ".");
			}
		}

		//========================================================================
		//	Find.
		//========================================================================
		public static GameObject FindWithTag(string iTag)
		{
			GameObject[] aFound = FindGameObjectsWithTag(iTag);
			return aFound.Length > 0 ? aFound[0] : null;
		}

		/// <summary>
		/// A tag no object has finds nothing here (an empty array, or null through FindWithTag),
		/// and so does a tag that is not defined, for which Unity throws instead.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string iTag)
		{
			List<GameObject> aFound = new List<GameObject>();
			foreach (Object aObject in All)
			{
				GameObject aGameObject = aObject as GameObject;
				if (aGameObject != null && aGameObject.mIsActiveInHierarchy && aGameObject.tag == iTag)
				{
					aFound.Add(aGameObject);
				}
			}
			return aFound.ToArray();
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal bool IsAsset { get { return mIsAsset; } }
		internal List<Component> Components { get { return mComponents; } }

		/// <summary>
		/// Works out whether the object is now active in the hierarchy; one that turns active wakes
		/// and enables its scripts, one that turns inactive disables them. Children follow.
		/// </summary>
		internal void RefreshActive()
		{
			Transform aParent = mTransform.parent;
			bool aIsActive = !mIsAsset && !IsDestroyed && mIsActiveSelf
				&& (aParent == null || aParent.gameObject.mIsActiveInHierarchy);
			if (aIsActive != mIsActiveInHierarchy)
			{
				mIsActiveInHierarchy = aIsActive;
				foreach (Component aComponent in mComponents.ToArray())
				{
					if (mIsActiveInHierarchy != aIsActive)
					{
						break;
					}
					if (aIsActive)
					{
						aComponent.Activate();
					}
					else
					{
						aComponent.Deactivate();
					}
				}
			}
			for (int i = 0; i < mTransform.childCount; ++i)
			{
				mTransform.GetChild(i).gameObject.RefreshActive();
			}
		}

		internal void RemoveComponent(Component iComponent)
		{
			mComponents.Remove(iComponent);
		}

		/// <summary>
		/// Children first, then the scripts (OnDisable, OnDestroy), then this object.
		/// </summary>
		internal override void DestroyNow()
		{
			if (IsDestroyed)
			{
				return;
			}
			for (int i = mTransform.childCount - 1; i >= 0; --i)
			{
				mTransform.GetChild(i).gameObject.DestroyNow();
			}
			foreach (Component aComponent in mComponents.ToArray())
			{
				if (aComponent != mTransform)
				{
					aComponent.DestroyNow();
				}
			}
			mIsActiveInHierarchy = false;
			mTransform.DetachFromParent();
			mTransform.MarkDestroyed();
			MarkDestroyed();
		}

		/// <summary>
		/// Copies this tree with the serialized fields of its components, then wakes the copy. An
		/// original component answers its copy.
		/// </summary>
		internal Object Clone(Object iOriginal, Vector3? iPosition, Quaternion iRotation)
		{
			Dictionary<Object, Object> aCopies = new Dictionary<Object, Object>();
			GameObject aCopy = CloneTree(aCopies);
			aCopy.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> aPair in aCopies)
			{
				if (aPair.Key is Component)
				{
					Serialization.CopyFields(aPair.Key, aPair.Value, aCopies);
				}
			}
			if (iPosition.HasValue)
			{
				aCopy.transform.position = iPosition.Value;
				aCopy.transform.rotation = iRotation;
			}
			aCopy.RefreshActive();
			return aCopies[iOriginal];
		}

		private GameObject CloneTree(Dictionary<Object, Object> iCopies)
		{
			GameObject aCopy = new GameObject(name, true);
			aCopy.tag = tag;
			aCopy.layer = layer;
			aCopy.hideFlags = hideFlags;
			aCopy.mIsActiveSelf = mIsActiveSelf;
			iCopies.Add(this, aCopy);
			foreach (Component aComponent in mComponents)
			{
				Component aComponentCopy = aComponent == mTransform ? aCopy.mTransform : aCopy.AttachComponent(aComponent.GetType());
				if (aComponent is Behaviour)
				{
					((Behaviour) aComponentCopy).enabled = ((Behaviour) aComponent).enabled;
				}
				iCopies.Add(aComponent, aComponentCopy);
			}
			aCopy.mTransform.CopyLocal(mTransform);
			for (int i = 0; i < mTransform.childCount; ++i)
			{
				GameObject aChild = mTransform.GetChild(i).gameObject.CloneTree(iCopies);
				aChild.mTransform.SetParentLocal(aCopy.mTransform);
			}
			aCopy.mIsAsset = false;
			return aCopy;
		}

		private Component AttachComponent(Type iType)
		{
			Component aComponent = (Component) Activator.CreateInstance(iType, true);
			aComponent.Attach(this);
			mComponents.Add(aComponent);
			return aComponent;
		}

		private bool Send(string iMethodName, object iValue)
		{
			bool aIsReceived = false;
			foreach (Component aComponent in mComponents.ToArray())
			{
				if (aComponent is MonoBehaviour && !aComponent.IsDestroyed)
				{
					aIsReceived |= Messages.Send(aComponent, iMethodName, iValue, true);
				}
			}
			return aIsReceived;
		}

		private List<GameObject> GetTree(bool iIncludeInactive)
		{
			List<GameObject> aTree = new List<GameObject>();
			if (iIncludeInactive || mIsActiveInHierarchy)
			{
				aTree.Add(this);
				for (int i = 0; i < mTransform.childCount; ++i)
				{
					aTree.AddRange(mTransform.GetChild(i).gameObject.GetTree(iIncludeInactive));
				}
			}
			return aTree;
		}

		private void CollectInChildren(Type iType, bool iIncludeInactive, List<Component> oFound, bool iIsFirstOnly)
		{
			foreach (GameObject aObject in GetTree(iIncludeInactive))
			{
				foreach (Component aComponent in aObject.mComponents)
				{
					if (iType.IsInstanceOfType(aComponent) && !aComponent.IsDestroyed)
					{
						oFound.Add(aComponent);
						if (iIsFirstOnly)
						{
							return;
						}
					}
				}
			}
		}
	}
}
