using UnityEngine;
using Xunit;

/// <summary>
/// A tap on the EZ GUI button of a BRIMEVO_Button reaches the OnButtonPressed of the menu above it,
/// with that button; a scroll area takes a touch where the screen shows it.
/// </summary>
public class ButtonTests
{
	public ButtonTests()
	{
		FrameLoop.Reset();
	}

	[Fact]
	public void AButtonPressReachesItsMenu()
	{
		BRIMEVO_Dialog aDialog = new GameObject("Dialog_Common").AddComponent<BRIMEVO_Dialog>();
		GameObject aYes = new GameObject("YES");
		aYes.transform.parent = aDialog.transform;
		UIButton aButton = aYes.AddComponent<UIButton>();
		aYes.AddComponent<BRIMEVO_Button>();
		aDialog.Buttons = new Transform[] { null, null, aYes.transform, null };
		FrameLoop.RunFrame();

		POINTER_INFO aTap = new POINTER_INFO();
		aTap.evt = POINTER_INFO.INPUT_EVENT.TAP;
		aButton.OnInput(ref aTap);

		Assert.Equal(Button.YES, aDialog.GetResult());
		Assert.True(aDialog.IsTerminate());
	}

	[Fact]
	public void AScrollAreaTakesTheTouchInScreenPixels()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		BRIMEVO_Area aArea = new GameObject("ScrollArea").AddComponent<BRIMEVO_Area>();
		aArea.Size = new Vector2(200.0f, 200.0f);

		Assert.True(aArea.IsArea(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f)));
		Assert.False(aArea.IsArea(Vector2.zero));
	}
}
