// Stands in for Unity's engine type UnityEngine.GUIStyle: how GUI draws text (plain: kept as set).
namespace UnityEngine
{
	[System.Serializable]
	public sealed class GUIStyle
	{
		private GUIStyleState mNormal = new GUIStyleState();

		public GUIStyleState normal { get { return mNormal; } }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}
}
