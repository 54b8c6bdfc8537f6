// Stands in for Unity's engine type UnityEngine.RaycastHit: what a ray hit (never anything here).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get { return null; } }
	}
}
