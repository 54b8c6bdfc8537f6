using System;
using System.Collections;
using UnityEngine;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// One screen of the GUI. It is drawn while SetDraw(true) holds, at depth, shifted by its
	/// offset; Tween slides that offset, and PostFrame is the frame to go back to.
	/// </summary>
	public class CyvanixGUIFrame : MonoBehaviour
	{
		public float tweenTime = 0.5f;

		protected string postFix;
		protected float scaleFactor = 1f;
		protected int depth;
		protected bool draw = false;
		protected Vector2 offset = Vector2.zero;

		public CyvanixGUIFrame PostFrame { get; set; }

		/// <summary>
		/// postFrame is the frame to go back to (null for none); postFix and scaleFactor as in
		/// CyvanixGUIManager; depth is the GUI.depth the frame draws at.
		/// </summary>
		public void Init(CyvanixGUIFrame postFrame, string postFix, float scaleFactor, int depth)
		{
			PostFrame = postFrame;
			this.postFix = postFix;
			this.scaleFactor = scaleFactor;
			this.depth = depth;
		}

		public void SetDraw(bool draw)
		{
			this.draw = draw;
		}

		/// <summary>
		/// Slides the offset from from to to over tweenTime seconds, easing out, then calls
		/// onComplete. A new slide replaces one under way, whose onComplete is then not called.
		/// </summary>
		public void Tween(Vector2 from, Vector2 to, Action onComplete)
		{
			tweenCount++;
			StartCoroutine(Slide(from, to, onComplete, tweenCount));
		}

		int tweenCount = 0;

		IEnumerator Slide(Vector2 from, Vector2 to, Action onComplete, int tween)
		{
			float time = 0f;
			offset = from;
			while (time < tweenTime)
			{
				yield return null;
				if (tween != tweenCount)
				{
					yield break;
				}
				time += Time.deltaTime;
				// Exponential ease-out: most of the way early, e.g. 0.5 of the time gives 0.97.
				float t = (time >= tweenTime) ? 1f : 1f - (float)Math.Pow(2, -10 * time / tweenTime);
				offset = from + (to - from) * t;
			}
			offset = to;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
