/*
 * Asset holding the list of DailyBonus entries that DailyBonuses loads and indexes by ID.
 */
using UnityEngine;

public class DailyBonusesXML : ScriptableObject
{
    public DailyBonus[] List;
}
