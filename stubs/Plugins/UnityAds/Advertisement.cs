// Stand-in for Unity Ads 1.x's Advertisement (namespace UnityEngine.Advertisements), the ad
// service, as Native and MovieManager call it. There is no ad service here: no ad is ever ready
// and Show answers Failed at once.

namespace UnityEngine.Advertisements {
/// <summary>
/// The ad service, with no ad ever ready.
/// </summary>
public static class Advertisement
{
	/// <summary>
	/// Nothing to set up.
	/// </summary>
	public static void Initialize( string iGameId, bool iTestMode )
	{
	}

	/// <summary>
	/// Always false: no ad is ever ready.
	/// </summary>
	public static bool isReady()
	{
		return false;
	}

	/// <summary>
	/// Always false: no ad is ever ready in any zone.
	/// </summary>
	public static bool isReady( string iZoneId )
	{
		return false;
	}

	/// <summary>
	/// Answers Failed through the options' callback.
	/// </summary>
	public static void Show( string iZoneId, ShowOptions iOptions )
	{
		if( iOptions != null && iOptions.resultCallback != null ) {
			iOptions.resultCallback( ShowResult.Failed );
		}
	}
}
}
