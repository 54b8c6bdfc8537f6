// Stands in for Unity's engine type UnityEngine.GUI: drawing in OnGUI (plain: nothing is drawn; the colour is kept).
namespace UnityEngine
{
	public static class GUI
	{
		static GUI()
		{
			color = Color.white;
		}

		public static Color color { get; set; }

		public static void DrawTexture(Rect iPosition, Texture iImage)
		{
		}

		public static void DrawTexture(Rect iPosition, Texture iImage, ScaleMode iScaleMode)
		{
		}

		public static void DrawTextureWithTexCoords(Rect iPosition, Texture iImage, Rect iTexCoords)
		{
		}

		public static void Label(Rect iPosition, GUIContent iContent, GUIStyle iStyle)
		{
		}

		public static void BeginGroup(Rect iPosition)
		{
		}

		public static void EndGroup()
		{
		}
	}
}
