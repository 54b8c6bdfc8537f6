// Stands in for Unity's engine type UnityEngine.Component: a part attached to a GameObject.
namespace UnityEngine
{
	/// <summary>
	/// Reaches its GameObject and that object's other components. The name and the shortcuts are
	/// those of the GameObject, as in Unity 4.
	/// </summary>
	public class Component : Object
	{
		private GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }

		public override string name
		{
			get { return mGameObject.name; }
			set { mGameObject.name = value; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>()
		{
			return mGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return mGameObject.Components.FindAll(aComponent => aComponent is T && !aComponent.IsDestroyed).ConvertAll(aComponent => (T) (object) aComponent).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return mGameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return mGameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool iIncludeInactive)
		{
			return mGameObject.GetComponentsInChildren<T>(iIncludeInactive);
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal void Attach(GameObject iGameObject)
		{
			mGameObject = iGameObject;
		}

		//! @brief The object turned active in the hierarchy (scripts wake and enable).
		internal virtual void Activate()
		{
		}

		//! @brief The object turned inactive in the hierarchy (scripts disable).
		internal virtual void Deactivate()
		{
		}

		//! @brief Called before the component is dropped from its object.
		internal virtual void OnDestroying()
		{
		}

		internal override void DestroyNow()
		{
			if (!IsDestroyed)
			{
				OnDestroying();
				mGameObject.RemoveComponent(this);
				MarkDestroyed();
			}
		}
	}
}
