// Stands in for Unity's engine type UnityEngine.Rect: a rectangle by position and size.
namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float iX, float iY, float iWidth, float iHeight) : this()
		{
			x = iX;
			y = iY;
			width = iWidth;
			height = iHeight;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
	}
}
