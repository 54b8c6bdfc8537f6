// Stands in for Unity's engine type UnityEngine.Ray: a half-line from an origin along a direction.
namespace UnityEngine
{
	public struct Ray
	{
		internal readonly Vector3 Origin;
		internal readonly Vector3 Direction;

		internal Ray(Vector3 iOrigin, Vector3 iDirection)
		{
			Origin = iOrigin;
			Direction = iDirection.normalized;
		}
	}
}
