// Stands in for Unity's engine type UnityEngine.SkinnedMeshRenderer: draws a mesh bent by bones (plain).
namespace UnityEngine
{
	public sealed class SkinnedMeshRenderer : Renderer
	{
	}
}
