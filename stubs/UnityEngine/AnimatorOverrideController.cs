// Stands in for Unity's engine type UnityEngine.AnimatorOverrideController: a controller with some clips replaced (plain).
namespace UnityEngine
{
	public sealed class AnimatorOverrideController : RuntimeAnimatorController
	{
		internal AnimatorOverrideController()
		{
		}
	}
}
