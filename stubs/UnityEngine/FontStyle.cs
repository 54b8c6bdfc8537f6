// Stands in for Unity's engine type UnityEngine.FontStyle: a font's weight and slant.
namespace UnityEngine
{
	public enum FontStyle
	{
		Bold,
	}
}
