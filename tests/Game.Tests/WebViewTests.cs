using UnityEngine;
using Xunit;

/// <summary>
/// G22, the privacy policy's web view: Dialog_WebView, given its page and booted, opens a web view
/// over the game once it is up, and its OK closes the view with the dialog. Menu_Option's
/// PrivacyPolicy stops at the dialog's prefab, not written (Menu_Option.cs:193-197: GetMenu finds
/// no dialog), so the dialog is created as the prefab holds it, dismissed until booted, and given
/// the English page as that handler gives it.
/// </summary>
public class WebViewTests
{
	[Fact]
	public void TheWebViewOpensOverTheGameAndOKClosesIt()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		GameObject aObject = new GameObject("Dialog_WebView");
		aObject.SetActive(false);
		Dialog_WebView aDialog = aObject.AddComponent<Dialog_WebView>();
		aDialog.DismissOnStart = true;
		aObject.SetActive(true);

		aDialog.SetURL("http://www.privacy-site.example/privacy-policies/english.html");
		aDialog.Boot(null);
		FrameLoop.RunFrames(30);
		Assert.NotNull(Object.FindObjectOfType(typeof(WebViewObject)));

		aDialog.OnButtonPressed(new GameObject("OK").AddComponent<BRIMEVO_ButtonAction>());
		FrameLoop.RunFrames(30);
		Assert.Null(Object.FindObjectOfType(typeof(WebViewObject)));
		Assert.False(aDialog.IsBoot());
	}
}
