// Stands in for Unity's engine type UnityEngine.RuntimePlatform: the platforms the code asks for.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		WindowsEditor,
		IPhonePlayer,
		Android,
	}
}
