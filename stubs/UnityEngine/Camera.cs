// Stands in for Unity's engine type UnityEngine.Camera (the Component.camera shortcut's type; plain).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
	}
}
