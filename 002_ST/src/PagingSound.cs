/*
 * Reports the inspector-chosen SE value as an int through BRIMEVO_IPagingSound.
 */
using UnityEngine;

public class PagingSound : MonoBehaviour, BRIMEVO_IPagingSound
{
	public SE Paging;

	int BRIMEVO_IPagingSound.GetPagingSE()
	{
		return (int)Paging;
	}
}
