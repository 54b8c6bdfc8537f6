/*
 * Scoring tier with a score threshold and a coin reward; its UI names come from AirTrickRatings.
 */
using UnityEngine;

[System.Serializable]
public class AirTrickRating : ScriptableObject, ST.IIdentifiable<int>
{
	public int ID;
	public int ScorePoint;
	public int Coin;


	public int GetID()
	{
		return ID;
	}

	public string GetBaseUIName()
	{
		return AirTrickRatings.GetBaseUIName( ID );
	}

	public string GetShineUIName()
	{
		return AirTrickRatings.GetShineUIName( ID );
	}
}
