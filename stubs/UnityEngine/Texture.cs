// Stands in for Unity's engine type UnityEngine.Texture: the base of images.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}
}
