// Stands in for Unity's engine type UnityEngine.CapsuleCollider: a capsule shape for physics (plain).
namespace UnityEngine
{
	public sealed class CapsuleCollider : Collider
	{
		public float radius { get; set; }
		public float height { get; set; }
		public int direction { get; set; }
	}
}
