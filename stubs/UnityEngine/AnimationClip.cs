// Stands in for Unity's engine type UnityEngine.AnimationClip: the keys of an animation (plain: none are written).
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal AnimationClip()
		{
		}
	}
}
