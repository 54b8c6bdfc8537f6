/*
 * Destroys its own game object Seconds after Start runs.
 */
using UnityEngine;

public class DestroySeconds : MonoBehaviour
{
    public float Seconds;

    void Start()
    {
        Destroy( this.gameObject, this.Seconds );
    }
}
