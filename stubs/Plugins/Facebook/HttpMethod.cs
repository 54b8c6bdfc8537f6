// Stand-in for the Facebook SDK for Unity's HttpMethod (namespace Facebook): the verb of a Graph
// API call, as FacebookAPI and FacebookAPIs name it.

namespace Facebook {
/// <summary>
/// Verb of a Graph API call.
/// </summary>
public enum HttpMethod
{
	GET,
	DELETE,
}
}
