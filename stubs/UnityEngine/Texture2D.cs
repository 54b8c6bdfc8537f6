// Stands in for Unity's engine type UnityEngine.Texture2D: an image (nothing is drawn here).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int iWidth, int iHeight)
		{
		}
	}
}
