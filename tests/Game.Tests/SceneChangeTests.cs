using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// G2, scene changes: ST_SceneManager fades the screen out on a request and tells the current
/// scene each step of the change in order; it refuses a request while a change runs and one that
/// repeats the last request without reload. The loading screen's prefab (UIs/UI_Loading) is not
/// written: ST_UIManager.StartLoading throws on its blank placeholder once the screen is dark, so
/// each change stops there. The test ends the first change as a scene ends its loading, with
/// SceneFinish and SceneStart.
/// </summary>
public class SceneChangeTests
{
	//! @brief Takes the title's place, as a second registration swaps a scene, to tell what reaches it.
	private class RecordingScene : ST.Scene
	{
		public static readonly List<int> sInterrupts = new List<int>();

		public override int Interrupt(int iParameter)
		{
			sInterrupts.Add(iParameter);
			return base.Interrupt(iParameter);
		}
	}

	[Fact]
	public void ARequestFadesOutAndInterruptsTheSceneInOrderAndIsRefusedWhileAChangeRunsOrRepeats()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 60);
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		List<int> aInterrupts = RecordingScene.sInterrupts;
		aInterrupts.Clear();

		// Game asked for the title: the screen went dark and the loading screen stopped the change.
		Assert.True(aScenes.IsChangeScene() && aScenes.IsRequestScene(Scene.TITLE));
		Assert.False(ST_ScreenFade.GetInstance().IsFading());
		Assert.Null(ST_UIManager.GetInstance().GetLoading());
		Assert.False(aScenes.RequestScene(Scene.HOME));

		aScenes.RegisterScene<RecordingScene>(Scene.TITLE);
		aScenes.SceneFinish();
		FrameLoop.RunFrame();
		aScenes.SceneStart();
		FrameLoop.RunFrames(60);

		Assert.True(aScenes.IsCurrentScene(Scene.TITLE));
		Assert.False(aScenes.IsChangeScene());
		Assert.Equal(new[] { ST.Scene.INTERRUPT_LOADING_FINISH, ST.Scene.INTERRUPT_FADE_IN_START, ST.Scene.INTERRUPT_FADE_IN_FINISH }, aInterrupts);
		Assert.False(aScenes.RequestScene(Scene.TITLE));

		aInterrupts.Clear();
		Assert.True(aScenes.RequestScene(Scene.HOME));
		Assert.True(ST_ScreenFade.GetInstance().IsFading());
		Assert.Equal(new[] { ST.Scene.INTERRUPT_FADE_OUT_START }, aInterrupts);
		FrameLoop.RunFrames(60);

		Assert.Equal(new[] { ST.Scene.INTERRUPT_FADE_OUT_START, ST.Scene.INTERRUPT_FADE_OUT_FINISH }, aInterrupts);
		Assert.True(aScenes.IsChangeScene() && aScenes.IsCurrentScene(Scene.TITLE));
		Assert.False(aScenes.RequestScene(Scene.CUSTOM, true));
	}
}
