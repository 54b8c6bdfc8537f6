// Stands in for Unity's engine type UnityEngine.ScreenOrientation: the orientations the code sets.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		AutoRotation,
	}
}
