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

		//! @brief The room a content takes: none, as nothing is drawn.
		public Vector2 CalcSize(GUIContent iContent)
		{
			return Vector2.zero;
		}
	}
}
