// Stands in for Unity's engine type UnityEngine.Bounds: an axis-aligned box by centre and size.
namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 iCenter, Vector3 iSize) : this()
		{
			center = iCenter;
			size = iSize;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}
}
