/*
 * Score awarded for an air turn, identified by its rotation angle.
 */
using UnityEngine;

[System.Serializable]
public class AirTurn : ScriptableObject, ST.IIdentifiable<int>
{
	public int Angle;
	public int ScorePoint;


	public int GetID()
	{
		return Angle;
	}
}
