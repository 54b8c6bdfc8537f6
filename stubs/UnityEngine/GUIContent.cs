// Stands in for Unity's engine type UnityEngine.GUIContent: what a GUI element shows (plain).
namespace UnityEngine
{
	public sealed class GUIContent
	{
		private readonly string mText;

		public GUIContent(string iText)
		{
			mText = iText;
		}
	}
}
