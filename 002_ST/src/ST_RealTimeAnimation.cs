/*
 * Each frame, advances every enabled state of the attached Animation by ST_Time's real delta time
 * multiplied by that state's own speed.
 */
using UnityEngine;

[AddComponentMenu("ST Framework/Utilities/Real Time Animation")]
public class ST_RealTimeAnimation : MonoBehaviour {

	void Update ()
	{
		float tDeltaTime = ST_Singleton<ST_Time>.GetInstance().GetRealDeltaTime();
		Animation tAnimation = GetComponent<Animation>();

		foreach (AnimationState tAnimationState in tAnimation)
		{
			if (tAnimationState.enabled)
			{
				tAnimationState.time += (tDeltaTime * tAnimationState.speed);
			}
		}
	}
}
