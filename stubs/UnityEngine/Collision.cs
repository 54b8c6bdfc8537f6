// Stands in for Unity's engine type UnityEngine.Collision: what OnCollisionEnter is told (plain: no collision happens).
namespace UnityEngine
{
	public class Collision
	{
	}
}
