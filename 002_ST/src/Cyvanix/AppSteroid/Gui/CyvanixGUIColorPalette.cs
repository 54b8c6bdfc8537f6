using UnityEngine;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// The GUI's colours, each one texel of the Palette texture, so that a part is filled with
	/// GUI.DrawTextureWithTexCoords(rect, Palette, GetTextureCoods(key)) and text is tinted with
	/// GetColor(key).
	/// </summary>
	public class CyvanixGUIColorPalette
	{
		public const int CardUserName = 0;
		public const int CardBackground = 1;

		static readonly Color32[] colors = {
			new Color32(51, 51, 51, 255),		// CardUserName
			new Color32(255, 255, 255, 255),	// CardBackground
		};

		static Texture2D palette;

		public static Texture Palette
		{
			get
			{
				if (palette == null)
				{
					palette = new Texture2D(colors.Length, 1);
					palette.SetPixels32(colors);
					palette.Apply();
				}
				return palette;
			}
		}

		public static Color GetColor(int key)
		{
			Color32 c = colors[key];
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		/// <summary>
		/// The centre of the key's texel, so the whole rect takes its colour.
		/// </summary>
		public static Rect GetTextureCoods(int key)
		{
			return new Rect((key + 0.5f) / colors.Length, 0.5f, 0f, 0f);
		}
	}
}
