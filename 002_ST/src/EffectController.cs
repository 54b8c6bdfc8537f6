/*
 * Spawns the linked object on Awake, then rechecks every frame and destroys this effect once its
 * Animation has stopped and no child particle system is playing or still has live particles.
 */
using UnityEngine;

[RequireComponent( typeof( ST_ObjectLinker ) ) ]
public class EffectController : MonoBehaviour
{
	private Animation	mAnimation	= null;



	private void
	Update()
	{
		var isPlaying = false;
		
		if( this.mAnimation != null &&
		    this.mAnimation.isPlaying )
		{
			isPlaying = true;
		}
		
		if( isPlaying == false )
		{
			var particles = this.GetComponentsInChildren< ParticleSystem >();
			foreach( var p in particles )
			{
				if( p.isPlaying ||
				    p.particleCount > 0 )
				{
					isPlaying = true;
					break;
				}
			}
		}
		
		if( isPlaying )
		{
			return;
		}
		
		Destroy( this.gameObject );
	}




	private void
	Awake()
	{
		var transform  = GetComponent< ST_ObjectLinker >().Create();
		this.mAnimation = transform.GetComponentInChildren< Animation >();
	}
}
