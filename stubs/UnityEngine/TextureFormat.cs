// Stands in for Unity's engine type UnityEngine.TextureFormat: the pixel formats the code asks for.
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32,
	}
}
