// Stands in for Unity's engine type UnityEngine.Collider (the Component.collider shortcut's type; plain).
namespace UnityEngine
{
	public class Collider : Component
	{
	}
}
