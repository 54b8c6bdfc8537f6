using UnityEngine;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// A tap on an area of the GUI: a press and a release both inside it. A press that slides out
	/// before its release is no tap.
	/// </summary>
	[System.Serializable]
	public class CyvanixGUIButton
	{
		bool pressed = false;

		/// <summary>
		/// Call with each GUI event; true on the release that ends a tap on position.
		/// </summary>
		public bool IsTap(Event e, Rect position)
		{
			if (e == null)
			{
				return false;
			}

			if (e.type == EventType.MouseDown)
			{
				pressed = Inside(position, e.mousePosition);
			}
			else if (e.type == EventType.MouseUp && pressed)
			{
				pressed = false;
				return Inside(position, e.mousePosition);
			}
			return false;
		}

		static bool Inside(Rect position, Vector2 point)
		{
			return point.x >= position.x && point.x < position.x + position.width && point.y >= position.y && point.y < position.y + position.height;
		}
	}
}
