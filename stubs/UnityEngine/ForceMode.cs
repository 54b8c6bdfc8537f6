// Stands in for Unity's engine type UnityEngine.ForceMode: how AddForce applies a force.
namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse,
	}
}
