using UnityEngine;
using Xunit;

/// <summary>
/// G22, the privacy policy's web view: Menu_Option's PrivacyPolicy gives Dialog_WebView its page
/// and boots it, and the dialog opens a web view over the game once it is up; its OK closes the
/// view with the dialog. The dialog's prefab is not written (Menu_Option.cs:193: GetMenu finds no
/// dialog), so the dialog is created as the prefab holds it, dismissed until booted, and kept as
/// ST_UIManager keeps it once made.
/// </summary>
public class WebViewTests
{
	[Fact]
	public void TheWebViewOpensOverTheGameAndOKClosesIt()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		GameBoot.EndSceneChange();
		Dialog_WebView aDialog = GameBoot.Prefab<Dialog_WebView>(true, null);
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(GameBoot.Menu<Menu_Option>(), "PrivacyPolicy"));
		FrameLoop.RunFrames(30);
		Assert.NotNull(Object.FindObjectOfType(typeof(WebViewObject)));

		aDialog.OnButtonPressed(new GameObject("OK").AddComponent<BRIMEVO_ButtonAction>());
		FrameLoop.RunFrames(30);
		Assert.Null(Object.FindObjectOfType(typeof(WebViewObject)));
		Assert.False(aDialog.IsBoot());
	}
}
