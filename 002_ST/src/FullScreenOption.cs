using UnityEngine;

/// <summary>
/// F5キー押下で、フルスクリーンのオン･オフ切替コンポーネント。
/// </summary>
[AddComponentMenu("Common/Full Screen Option")]
public class FullScreenOption : MonoBehaviour
{
	
	// Update is called once per frame
	void Update ()
	{	
		// F5 toggles full screen: leaving it goes to a fixed 1280×720 window, and entering it uses
		// the desktop resolution.
		if( Input.GetKeyDown( KeyCode.F5 ) ){
			if( Screen.fullScreen ){
				Screen.SetResolution( 1280, 720, false );
			}
			else{
				Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, true );
			}
		}
	}
}
