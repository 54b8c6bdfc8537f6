// Stands in for Unity's engine type UnityEngine.ScaleMode: how an image fits its rectangle.
namespace UnityEngine
{
	public enum ScaleMode
	{
		ScaleToFit,
	}
}
