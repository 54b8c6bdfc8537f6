// Stands in for Unity's engine type UnityEngine.Physics: the physics world (plain: a ray hits nothing).
namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity { get { return new Vector3(0F, -9.81F, 0F); } }

		public static bool Raycast(Ray iRay, out RaycastHit oHit, float iDistance, int iLayerMask)
		{
			oHit = new RaycastHit();
			return false;
		}
	}
}
