// Stands in for Unity's engine type UnityEngine.AndroidJavaClass: a Java class, for its static members (plain: there is no Java side).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string iClassName) : base(iClassName)
		{
		}
	}
}
