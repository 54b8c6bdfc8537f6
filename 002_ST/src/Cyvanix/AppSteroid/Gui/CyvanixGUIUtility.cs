using UnityEngine;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// Layout helpers of the GUI.
	/// </summary>
	public class CyvanixGUIUtility
	{
		/// <summary>
		/// Scales position and size alike, e.g. (10, 20, 30, 40) at 2 gives (20, 40, 60, 80).
		/// </summary>
		public static Rect RectScale(Rect rect, float scale)
		{
			return new Rect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);
		}

		/// <summary>
		/// The text as it is when it fits width in style, else its longest head that fits with
		/// ellipsis after it.
		/// </summary>
		public static string Truncate(string text, GUIStyle style, float width, string ellipsis)
		{
			if (string.IsNullOrEmpty(text) || style.CalcSize(new GUIContent(text)).x <= width)
			{
				return text;
			}

			for (int length = text.Length - 1; length > 0; length--)
			{
				string head = text.Substring(0, length) + ellipsis;
				if (style.CalcSize(new GUIContent(head)).x <= width)
				{
					return head;
				}
			}
			return ellipsis;
		}
	}
}
