// Stands in for Unity's engine type UnityEngine.WaitForEndOfFrame: a coroutine waits for the end of the frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
