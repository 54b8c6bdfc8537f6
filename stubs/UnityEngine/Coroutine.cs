// Stands in for Unity's engine type UnityEngine.Coroutine: a running coroutine, which another can yield to wait for its end.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal readonly string MethodName;
		//! @brief An Invoke: it goes on while the object is inactive and StopCoroutine leaves it.
		internal readonly bool IsInvoke;

		//! @brief What the coroutine waits for: the last value it yielded.
		internal object Wait;
		internal float ResumeTime;
		internal int YieldFrame;
		internal bool IsDone;

		internal Coroutine(MonoBehaviour iOwner, IEnumerator iRoutine, string iMethodName, bool iIsInvoke)
		{
			Owner = iOwner;
			Routine = iRoutine;
			MethodName = iMethodName;
			IsInvoke = iIsInvoke;
		}
	}
}
