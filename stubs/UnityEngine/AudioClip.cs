// Stands in for Unity's engine type UnityEngine.AudioClip: a sound (silent here).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}
	}
}
