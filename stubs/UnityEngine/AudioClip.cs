// Stands in for Unity's engine type UnityEngine.AudioClip: a sound (silent here, and of no length).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		public float length { get { return 0F; } }
	}
}
