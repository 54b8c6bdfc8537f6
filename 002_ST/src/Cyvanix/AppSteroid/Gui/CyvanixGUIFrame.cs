using System;
using UnityEngine;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// One screen of the GUI: it is drawn while enabled, and PostFrame is the frame to go back to.
	/// Nothing is drawn here, so a slide between frames ends at once.
	/// </summary>
	public class CyvanixGUIFrame : MonoBehaviour
	{
		public CyvanixGUIFrame PostFrame { get; set; }

		/// <summary>
		/// postFrame is the frame to go back to (null for none); the layout values (postFix,
		/// scaleFactor, depth) are for drawing.
		/// </summary>
		public void Init(CyvanixGUIFrame postFrame, string postFix, float scaleFactor, int depth)
		{
			PostFrame = postFrame;
		}

		/// <summary>
		/// Shows or hides the frame: it is enabled while it is drawn.
		/// </summary>
		public void SetDraw(bool draw)
		{
			enabled = draw;
		}

		/// <summary>
		/// Slides the frame from from to to, then calls onComplete; nothing is drawn, so the slide
		/// is over at once.
		/// </summary>
		public void Tween(Vector2 from, Vector2 to, Action onComplete)
		{
			onComplete();
		}
	}
}
