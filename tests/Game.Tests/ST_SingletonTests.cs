using UnityEngine;
using Xunit;

/// <summary>
/// ST_Singleton keeps the first instance and destroys a duplicate, at the end of the frame.
/// </summary>
public class ST_SingletonTests
{
	public ST_SingletonTests()
	{
		FrameLoop.Reset();
	}

	[Fact]
	public void TheFirstInstanceIsKeptAndADuplicateIsDestroyed()
	{
		ST_Time aFirst = ST.Unity.CreateComponent<ST_Time>("ST_Time");
		ST_Time aDuplicate = ST.Unity.CreateComponent<ST_Time>("ST_Time");

		Assert.Same(aFirst, ST_Time.GetInstance());
		// Initialize ran on the first only, and the duplicate lives until the end of the frame.
		Assert.Equal(1F, aFirst.GetTimeScale());
		Assert.Equal(0F, aDuplicate.GetTimeScale());
		Assert.True(aDuplicate != null);

		FrameLoop.RunFrame();

		Assert.True(aDuplicate == null);
		Assert.Same(aFirst, ST_Time.GetInstance());
	}
}
