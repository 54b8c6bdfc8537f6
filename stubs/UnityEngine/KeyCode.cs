// Stands in for Unity's engine type UnityEngine.KeyCode: the keys the code asks for.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape,
		F5,
	}
}
