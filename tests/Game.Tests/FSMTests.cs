using System.Collections;
using ST;
using UnityEngine;
using Xunit;

/// <summary>
/// An FSMCoroutine state runs its Execute as a coroutine on an object of its own while the FSM is
/// in it, and stops when the FSM leaves it.
/// </summary>
public class FSMTests
{
	private class CountingState : FSMCoroutine<int, object>
	{
		public int mSteps;

		protected override IEnumerator Execute()
		{
			while (true)
			{
				++mSteps;
				yield return null;
			}
		}
	}

	public FSMTests()
	{
		FrameLoop.Reset();
	}

	[Fact]
	public void AStateChangeStartsAndStopsTheStateCoroutine()
	{
		FSM<int, object> aFSM = new FSM<int, object>().Initialize(null);
		CountingState aCounting = new CountingState();
		aFSM.AddState(1, aCounting);
		aFSM.AddState(2, new FSMState<int, object>());

		aFSM.ChangeState(1, false);
		aFSM.Update();
		FrameLoop.RunFrames(10);

		Assert.Equal(1, aFSM.GetCurrentState());
		Assert.Equal(11, aCounting.mSteps);

		aFSM.ChangeState(2, false);
		aFSM.Update();
		FrameLoop.RunFrames(10);

		Assert.Equal(2, aFSM.GetCurrentState());
		Assert.Equal(1, aFSM.GetPreviousState());
		Assert.Equal(11, aCounting.mSteps);
	}
}
