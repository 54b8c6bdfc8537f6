using UnityEngine;
using Xunit;

/// <summary>
/// G22, the privacy policy's web view: Menu_Option opens Dialog_WebView, whose prefab is not
/// written; what the dialog calls once it is up and when OK closes it runs here in that order.
/// </summary>
public class WebViewTests
{
	[Fact]
	public void TheWebViewOpensOverTheGameAndClosesAgain()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		Game aGame = Game.GetInstance();
		Vector2 aResolution = ST_Settings.GetInstance().BasedResolution;
		int aSide = (int)(150f * (Screen.width / aResolution.x));

		WebViewObject aView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		aView.Init(cb: null);
		aView.LoadURL("http://www.privacy-site.example/privacy-policies/english.html");
		aView.SetMargins(aSide, (int)(120f * (Screen.height / aResolution.y)), aSide, (int)(140f * (Screen.height / aResolution.y)));
		aView.SetVisibility(true);
		aGame.SetHideAds(true);
		FrameLoop.RunFrame();
		Assert.NotNull(Object.FindObjectOfType(typeof(WebViewObject)));

		aView.SetVisibility(false);
		ST.Unity.DestroyGameObject(ref aView);
		aGame.SetHideAds(false);
		// A second close finds no view left to destroy.
		ST.Unity.DestroyGameObject(ref aView);
		FrameLoop.RunFrame();

		Assert.Null(Object.FindObjectOfType(typeof(WebViewObject)));
	}
}
