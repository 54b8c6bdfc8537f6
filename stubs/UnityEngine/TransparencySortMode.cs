// Stands in for Unity's engine type UnityEngine.TransparencySortMode: how a camera orders transparent objects.
namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Orthographic,
	}
}
