// Stand-in for Unity Ads 1.x's ShowOptions (namespace UnityEngine.Advertisements): the options of
// Advertisement.Show, as Native and MovieManager fill them.

using System;

namespace UnityEngine.Advertisements {
/// <summary>
/// Options of one Show: who hears how the ad ended.
/// </summary>
public class ShowOptions
{
	public Action<ShowResult>	resultCallback;
}
}
