/*
 * Keeps the GameObject this component sits on alive across scene loads.
 */
using UnityEngine;

public class ST_DontDestroyOnLoad : MonoBehaviour {
	// ====================================

	void	Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
}
