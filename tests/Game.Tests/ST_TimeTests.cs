using UnityEngine;
using Xunit;

/// <summary>
/// ST_Time's clocks follow the engine's frames and time scale; here UpdateTimes is called after
/// each frame, as ST_CoreBegin does in its Update.
/// </summary>
public class ST_TimeTests
{
	public ST_TimeTests()
	{
		FrameLoop.Reset();
	}

	[Fact]
	public void TimesFollowFramesPauseAndScale()
	{
		ST_Time aTime = ST.Unity.CreateComponent<ST_Time>("ST_Time");

		// ST_Settings' 60 FPS sets the frame rate, so 30 frames are half a second.
		RunFrames(aTime, 30);
		Assert.Equal(0.5F, aTime.GetTime(), 3);
		Assert.Equal(0.5F, aTime.GetFrameTime(), 3);

		aTime.SetPause(true);
		RunFrames(aTime, 30);
		Assert.Equal(0.5F, aTime.GetTime(), 3);
		Assert.Equal(0.5F, aTime.GetFrameTime(), 3);

		aTime.SetPause(false);
		aTime.SetTimeScale(2F);
		RunFrames(aTime, 30);
		Assert.Equal(1.5F, aTime.GetTime(), 3);
		Assert.Equal(1F, aTime.GetFrameTime(), 3);
	}

	private static void RunFrames(ST_Time iTime, int iCount)
	{
		for (int i = 0; i < iCount; ++i)
		{
			FrameLoop.RunFrame();
			iTime.UpdateTimes();
		}
	}
}
