// Stand-in for iTween, the tweening component. The code names only its easing curves
// (CyvanixGUIMatchPlayerCard's imageTweenEasetype); no tween is started anywhere.

using UnityEngine;

/// <summary>
/// The tweening component; here only its easing names.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Easing curve of a tween.
	/// </summary>
	public enum EaseType
	{
		easeOutExpo,
	}
}
