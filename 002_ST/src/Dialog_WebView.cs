/*
 * Shows a web page inside a dialog, using a WebViewObject that is created when the boot animation
 * finishes and destroyed on close. Ads are hidden while the view exists and shown again on
 * Terminate. SetURL works before or after boot: the URL is kept, and it is loaded at once if the
 * view already exists.
 */
using UnityEngine;

public class Dialog_WebView : BRIMEVO_Menu
{
	private string mURL				= null;
	private WebViewObject mWebViewObject = null;


	public void SetURL( string iURL )
	{
		mURL = iURL;

        if (mWebViewObject != null)
        {
            mWebViewObject.LoadURL(mURL);
        }
	}
	


	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
	{
		if( iButton.name == "OK" )
		{
			this.Terminate();
			return ( true );
		}
		
		return ( base.OnButtonPressed( iButton ) );
	}

	public override void Terminate()
	{
		if( mWebViewObject != null ) 
		{
			mWebViewObject.SetVisibility( false );
			ST.Unity.DestroyGameObject( ref mWebViewObject );

			ST_Singleton<Game>.GetInstance().SetHideAds( false );
		}
		base.Terminate();
	}

	protected override void OnBootFinish() 
	{
		base.OnBootFinish();

		ST_Settings settings;
		Vector2 resolution;
		
		settings   = ST_Settings.GetInstance();
		resolution = settings.BasedResolution;

		// Margins of 150, 120 and 140 units at the base resolution are scaled to the screen.
		// Example: a base width of 1280 on a 1920-wide screen gives 150 × 1.5 = 225 pixels.
		int leftMarg	= (int)( 150f * ( Screen.width / resolution.x ) );
		int rightMarg   = (int)( 150f * ( Screen.width / resolution.x ) );
		int topMarg		= (int)( 120f * ( Screen.height / resolution.y ) );
		int botMarg		= (int)( 140f * ( Screen.height / resolution.y ) );

		try {
			this.mWebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
			this.mWebViewObject.Init(cb: null);

			this.mWebViewObject.LoadURL( mURL );
            this.mWebViewObject.SetMargins( leftMarg, topMarg, rightMarg, botMarg );
            this.mWebViewObject.SetVisibility( true );

			ST_Singleton<Game>.GetInstance().SetHideAds( true );

		}catch {}
	}

	protected override void Awake()
	{
		base.Awake();
		mURL = null;
		mWebViewObject = null;

	}
}
