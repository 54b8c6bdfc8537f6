// Stands in for Unity's engine type UnityEngine.Collider: an object's shape for physics (plain: nothing collides).
namespace UnityEngine
{
	public class Collider : Component
	{
		internal Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
		public bool isTrigger { get; set; }

		//! @brief The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform aTransform = transform; aTransform != null; aTransform = aTransform.parent)
				{
					Rigidbody aRigidbody = aTransform.GetComponent<Rigidbody>();
					if (aRigidbody != null)
					{
						return aRigidbody;
					}
				}
				return null;
			}
		}
	}
}
