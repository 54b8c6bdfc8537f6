/*
 * Destroys its own GameObject Seconds after Start runs.
 */
using UnityEngine;
using ST;

public class UI_DestroyTime : MonoBehaviour
{
    public float Seconds;
	
    void Start()
    {
	    Destroy(gameObject, Seconds);
    }
}
