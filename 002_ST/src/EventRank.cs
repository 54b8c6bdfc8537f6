/*
 * Rank row asset whose ID lets IdentifiableMap index it.
 */
using UnityEngine;

public class EventRank : ScriptableObject, ST.IIdentifiable<int> {
  public int ID;
  public int Rank;
  public int Point;

  public int GetID() { return ID; }
}
