// Stands in for Unity's engine type UnityEngine.Rigidbody: a body moved by physics (plain: it keeps its settings; nothing moves it).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Rigidbody()
		{
			useGravity = true;
		}

		public bool isKinematic { get; set; }
		public bool useGravity { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public Vector3 position { get { return transform.position; } }

		public void AddForce(Vector3 iForce, ForceMode iMode)
		{
		}
	}
}
