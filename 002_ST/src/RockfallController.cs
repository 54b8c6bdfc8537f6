/*
 * Moves a falling rock along with the scene and splashes it into the sea. Each physics step shifts
 * it on x by the opposite of the board's x velocity times the fixed delta, while a player exists
 * and play is running. When it touches a wave node, its collider is turned off, it is marked as
 * landed, a splash sound plays and DropOnSurface starts.
 */
using UnityEngine;
using System.Collections;
using ST;

public class RockfallController : MonoBehaviour 
{
	public Transform RockfallSplashResource;

	public float FallSpeed = 10.0f;
	
	/// <summary>
	/// 海面に乗っているか.
	/// </summary>
	private bool mIdOnSurface = false;



	private void FixedUpdate () 
	{
		if( !mIdOnSurface )
		{
			// This check applies only before landing; after landing, DropOnSurface destroys the
			// rock.
			if( transform.position.y < -10.0f )
			{
				GameObject.Destroy( gameObject );
				return;
			}
		}


		PlayerController aPlayer = SurfingManager.GetPlayer();
		if( aPlayer != null && SurfingManager.IsPlaying() )
		{
			float dt = ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime();
			
			Vector3 aPointNext = Vector3.zero;
			// With a board x velocity of 8 and a fixed delta of 0.02, the rock moves -0.16 on x
			// this step.
			aPointNext.x = -aPlayer.GetBoard().GetVelocity().x * dt;
			transform.position += aPointNext;
		}
	}
	
	
	private void OnTriggerEnter(Collider iCollider)
	{
		if( mIdOnSurface )
			return;
		
		WaveNode aWaveNode = iCollider.gameObject.GetComponent<WaveNode>();
		
		if( aWaveNode != null )
		{
			collider.enabled = false;

			mIdOnSurface = true;

			StartCoroutine( DropOnSurface( aWaveNode.transform ) );
			
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.ROCKFALL_SPLASH);
		}
	}


	private IEnumerator DropOnSurface( Transform iWaveNode )
	{
		// Waits until the rock sinks to the wave node's height, then puts the splash there. The
		// splash is parented to the node so it moves with the wave and is destroyed after 5
		// seconds. The rock is destroyed once it is below -10.
		while( transform.position.y > iWaveNode.position.y)
		{
			yield return null;
		}
		
		if( RockfallSplashResource != null )
		{
			Vector3 aPoaition = transform.position;
			aPoaition.y = iWaveNode.position.y;
			Transform aEffect = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>( RockfallSplashResource, aPoaition, Quaternion.identity );
			aEffect.parent = iWaveNode;
			
			GameObject.Destroy( aEffect.gameObject, 5.0f );
		}
		
		while( transform.position.y > -10.0f )
		{
			yield return null;
		}
		
		GameObject.Destroy( gameObject );
	}
}
