// Stands in for Unity's engine type UnityEngine.EventType: the kind of a GUI event (values as the engine's).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		Layout = 8,
	}
}
