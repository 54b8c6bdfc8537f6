// Stand-in for the sky / time-of-day asset's Sky component, whose day cycle SkyTimeSetting sets and
// TitleSceneController reads. Plain: it keeps the time of day; nothing is drawn.

using UnityEngine;

/// <summary>
/// The sky: its day cycle.
/// </summary>
public class Sky : MonoBehaviour
{
	public SkyCycle	Cycle	= new SkyCycle();
}
