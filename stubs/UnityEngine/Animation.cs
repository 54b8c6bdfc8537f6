// Stands in for Unity's engine type UnityEngine.Animation (the Component.animation shortcut's type; plain).
namespace UnityEngine
{
	public class Animation : Behaviour
	{
	}
}
