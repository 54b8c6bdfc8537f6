// Stands in for Unity's engine type UnityEngine.MeshFilter: the mesh a MeshRenderer draws (plain).
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}
}
