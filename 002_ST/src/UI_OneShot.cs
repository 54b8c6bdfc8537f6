/*
 * Destroys its GameObject on the first frame in which neither its Animation nor any child particle
 * system is still playing or has live particles.
 */
using UnityEngine;

public class UI_OneShot : MonoBehaviour
{
    private Animation mAnimation;

    void Update()
    {
        bool isPlaying = false;
        
        if(mAnimation != null && mAnimation.isPlaying)
        {
            isPlaying = true;
        }

        if(!isPlaying)
        {
            foreach(ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
            {
                // A stopped system that still has live particles counts as playing, so its trail
                // is not cut off.
                if(particle.isPlaying || particle.particleCount > 0)
                {
                    isPlaying = true;
                    break;
                }
            }
        }
        
        if (isPlaying)
        {
            return;
        }
        
        Destroy(gameObject);
    }
    
    void Awake()
    {
        // The component is cached from the legacy animation property. If it is null, only the
        // particle systems are checked.
        mAnimation = animation;
    }
}
