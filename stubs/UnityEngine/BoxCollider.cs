// Stands in for Unity's engine type UnityEngine.BoxCollider: a box shape for physics (plain).
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		internal BoxCollider()
		{
			size = Vector3.one;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}
}
