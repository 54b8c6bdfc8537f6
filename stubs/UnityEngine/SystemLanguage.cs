// Stands in for Unity's engine type UnityEngine.SystemLanguage: the system's language (the code names no value of it).
namespace UnityEngine
{
	public enum SystemLanguage
	{
	}
}
