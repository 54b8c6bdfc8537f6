/*
 * Serializable asset of game strings, locked against Inspector edits whenever enabled.
 */
using UnityEngine;

[System.Serializable]
public class ST_GameStringsXML : ScriptableObject
{
	public ST_GameString[]	List;

	public void	OnEnable()
	{
		hideFlags	= HideFlags.NotEditable;
	}
}
