using UnityEngine;
using Xunit;

// Every test drives the one engine stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in's frame loop driving a coroutine of the project.
public class EngineLoopTests
{
	[Fact]
	public void BouncingScaleRunsOnTheFrameLoopAndResetsWhenStopped()
	{
		EngineLoop.Reset();
		XYScaleBouncing bouncing = new GameObject("badge").AddComponent<XYScaleBouncing>();
		bouncing.Running = true;
		EngineLoop.Run(8);	// a quarter of the 1 s cycle: the scale dips to 0.85
		Assert.True(bouncing.transform.localScale.x < 0.9f);
		bouncing.Running = false;
		Assert.Equal(1f, bouncing.transform.localScale.x);
	}
}
