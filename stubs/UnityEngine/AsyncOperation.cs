// Stands in for Unity's engine type UnityEngine.AsyncOperation: asynchronous work a coroutine can yield to wait for.
namespace UnityEngine
{
	/// <summary>
	/// Done at once: the work it stands for (unloading assets) is done before it is answered.
	/// </summary>
	public class AsyncOperation : YieldInstruction, IWaitUntilDone
	{
		bool IWaitUntilDone.isDone { get { return true; } }
	}
}
