// Stands in for Unity's engine type UnityEngine.EventType: the kind of a GUI event.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown,
		MouseUp,
		Layout,
	}
}
