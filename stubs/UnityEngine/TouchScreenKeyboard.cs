// Stands in for Unity's engine type UnityEngine.TouchScreenKeyboard: the on-screen keyboard (plain: it shows nothing and is never done).
namespace UnityEngine
{
	/// <summary>
	/// Keeps the text it was opened with or given; no key is ever typed, so it is neither done
	/// nor cancelled.
	/// </summary>
	public sealed class TouchScreenKeyboard
	{
		private TouchScreenKeyboard(string iText)
		{
			text = iText;
		}

		public string text { get; set; }
		public bool done { get { return false; } }
		public bool wasCanceled { get { return false; } }

		public static TouchScreenKeyboard Open(string iText)
		{
			return new TouchScreenKeyboard(iText);
		}
	}
}
