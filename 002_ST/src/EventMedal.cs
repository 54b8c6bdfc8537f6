/*
 * Serializable pair of a medal type and an amount.
 */
using UnityEngine;

[System.Serializable]
public class EventMedal {
  public EventMedalType EventMedalType;
  public int            EventMedalAmount;

  public EventMedal () {}
}
