// Stands in for Unity's engine type UnityEngine.Resolution: a display size.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
