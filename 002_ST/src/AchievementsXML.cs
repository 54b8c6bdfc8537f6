/*
 * Serializable container holding the achievement list loaded from XML.
 */
using UnityEngine;

public class AchievementsXML : ScriptableObject
{
	public Achievement[] List;
}
