// Stands in for Unity's engine type UnityEngine.Font: a typeface (plain).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		internal Font()
		{
		}
	}
}
