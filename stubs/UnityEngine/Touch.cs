// Stands in for Unity's engine type UnityEngine.Touch: one finger on the screen (Input has none here).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }
	}
}
