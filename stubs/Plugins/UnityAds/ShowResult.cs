// Stand-in for Unity Ads 1.x's ShowResult (namespace UnityEngine.Advertisements): how a shown ad
// ended, as Native and MovieManager read it.

namespace UnityEngine.Advertisements {
/// <summary>
/// How an ad ended.
/// </summary>
public enum ShowResult
{
	Failed,
	Skipped,
	Finished,
}
}
