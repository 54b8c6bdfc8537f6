// Stands in for Unity's engine type UnityEngine.NetworkReachability: whether and how the network can be reached.
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}
}
