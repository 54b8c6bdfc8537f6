/*
 * Each frame clamps TimeOfDay to 0–24 and writes it into the Sky component found at Start.
 */
using UnityEngine;

public class SkyTimeSetting : MonoBehaviour
{
	private Sky mSky;
	public float TimeOfDay = 12f;
	
	
	protected void Start()
	{
		mSky = this.GetComponent<Sky>();
	}

		
	private void Update()
	{
		if(mSky==null) return;
		TimeOfDay = Mathf.Clamp(TimeOfDay,0,24);
		mSky.Cycle.TimeOfDay = TimeOfDay;	
	}
}
