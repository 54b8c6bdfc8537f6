// Stands in for Unity's engine type UnityEngine.TextAsset: a text file (a font's here); none is loaded.
namespace UnityEngine
{
	public class TextAsset : Object
	{
	}
}
