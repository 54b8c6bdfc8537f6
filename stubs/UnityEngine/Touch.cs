// Stands in for Unity's engine type UnityEngine.Touch: one finger on the screen; the host sets it before queuing it.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}
}
