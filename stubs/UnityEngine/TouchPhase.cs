// Stands in for Unity's engine type UnityEngine.TouchPhase: the phase of a touch.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}
}
