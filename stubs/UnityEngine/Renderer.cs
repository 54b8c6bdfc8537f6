// Stands in for Unity's engine type UnityEngine.Renderer (the Component.renderer shortcut's type; plain).
namespace UnityEngine
{
	public class Renderer : Component
	{
	}
}
