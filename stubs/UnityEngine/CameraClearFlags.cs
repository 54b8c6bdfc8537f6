// Stands in for Unity's engine type UnityEngine.CameraClearFlags: what a camera clears before drawing.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Depth,
	}
}
