// Stands in for Unity's engine type UnityEngine.WaitForSeconds: a coroutine waits the given scaled seconds.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float iSeconds)
		{
			Seconds = iSeconds;
		}
	}
}
