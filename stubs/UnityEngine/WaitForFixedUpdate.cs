// Stands in for Unity's engine type UnityEngine.WaitForFixedUpdate: a coroutine waits for the next FixedUpdate.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
