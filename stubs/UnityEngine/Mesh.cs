// Stands in for Unity's engine type UnityEngine.Mesh: vertices and triangles to draw (plain: it keeps them).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Mesh()
		{
			Clear();
		}

		public Vector3[] vertices { get; set; }
		public Color[] colors { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			colors = new Color[0];
			uv = new Vector2[0];
			triangles = new int[0];
			bounds = new Bounds();
		}
	}
}
