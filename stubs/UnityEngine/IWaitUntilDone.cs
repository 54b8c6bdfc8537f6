// Stands in for the engine's own wait on asynchronous work: a coroutine that yields an object of this kind (WWW, AsyncOperation) resumes once it is done.
namespace UnityEngine
{
	internal interface IWaitUntilDone
	{
		bool isDone { get; }
	}
}
