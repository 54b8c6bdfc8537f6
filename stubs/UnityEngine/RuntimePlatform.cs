// Stands in for Unity's engine type UnityEngine.RuntimePlatform: the platforms the code asks for.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}
}
