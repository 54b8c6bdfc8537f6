// Stands in for Unity's engine type UnityEngine.Rigidbody (the Component.rigidbody shortcut's type; plain).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
	}
}
