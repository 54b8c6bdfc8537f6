// Stands in for Unity's engine type UnityEngine.YieldInstruction: the base of what a coroutine yields to wait.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
