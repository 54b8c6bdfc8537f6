// Stands in for Unity's engine type UnityEngine.MeshRenderer: draws a MeshFilter's mesh (plain).
namespace UnityEngine
{
	public sealed class MeshRenderer : Renderer
	{
	}
}
