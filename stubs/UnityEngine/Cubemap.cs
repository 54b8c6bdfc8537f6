// Stands in for Unity's engine type UnityEngine.Cubemap: a six-sided texture (plain).
namespace UnityEngine
{
	public sealed class Cubemap : Texture
	{
	}
}
