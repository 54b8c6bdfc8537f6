// Stands in for Unity's engine type UnityEngine.Shader: a drawing program (plain).
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		internal Shader()
		{
		}
	}
}
