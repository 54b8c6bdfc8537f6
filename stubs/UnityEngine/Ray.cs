// Stands in for Unity's engine type UnityEngine.Ray: a half-line from a point (plain: Physics.Raycast hits nothing, so a ray carries nothing).
namespace UnityEngine
{
	public struct Ray
	{
	}
}
