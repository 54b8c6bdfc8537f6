using UnityEngine;
using ST ;

/// <summary>
/// Stardust controller.
/// </summary>
public class StardustController : MonoBehaviour 
{
	/// <summary>
	/// The stardust splash resource.
	/// </summary>
    public Transform StardustSplashResource;

    private bool mIsOnSurface = false;
    private float mSpeed = 10;

	/// <summary>
	/// Sets the speed.
	/// </summary>
	/// <param name="iSpeed">I speed.</param>
	public void SetSpeed(float iSpeed) { mSpeed = iSpeed; }

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	private void FixedUpdate()
	{
        // Stardust that has moved past z -30 is removed so it does not build up.
        if (transform.position.z < -30)
        {
            Destroy(gameObject);
            return;
        }

        float deltaTime = ST_Time.GetInstance().GetFixedDeltaTime();

		Vector3 forward = transform.forward * mSpeed * deltaTime;
        
        var player = SurfingManager.GetPlayer();
        if (player != null && !player.IsFailed())
        {
            // Subtracting the board's x velocity shifts the stardust against the player's drift;
            // while the player has failed, it only moves forward.
            forward.x -= player.GetBoard().GetVelocity().x * deltaTime;
        }
        
        transform.position += forward;
	}

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="iCollider">I collider.</param>
	private void OnTriggerEnter(Collider iCollider)
    {
        // Only the first wave contact splashes; later triggers are ignored.
        if (mIsOnSurface)
            return;

        WaveNode waveNode = iCollider.gameObject.GetComponent<WaveNode>();

        if (waveNode != null)
        {
            mIsOnSurface = true;

            DropOnSurface(waveNode.transform);
        }
    }

	/// <summary>
	/// Drops the on surface.
	/// </summary>
	/// <param name="iWaveNode">I wave node.</param>
	private void DropOnSurface(Transform iWaveNode)
    {
        if (StardustSplashResource != null)
        {
            var position = transform.position;
            var splash = ST_SceneManager.GetInstance().Instantiate<Transform>(StardustSplashResource, position, Quaternion.identity);
            // Parenting to the wave node makes the splash move with the wave; it is destroyed
            // after 5 seconds.
            splash.parent = iWaveNode;
            Destroy(splash.gameObject, 5);
        }
    }
}
