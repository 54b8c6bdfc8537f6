// Stands in for Unity's engine type UnityEngine.RuntimeAnimatorController: the states an Animator plays (plain).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal RuntimeAnimatorController()
		{
		}
	}
}
