// Stands in for Unity's engine type UnityEngine.FogMode: how fog thickens with distance (the code only keeps and restores it).
namespace UnityEngine
{
	public enum FogMode
	{
	}
}
