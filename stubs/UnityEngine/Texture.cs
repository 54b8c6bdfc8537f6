// Stands in for Unity's engine type UnityEngine.Texture: the base of images.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
