// Stands in for Unity's engine type UnityEngine.AudioSource (the Component.audio shortcut's type; plain).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
	}
}
