/*
 * Serializable container holding the air turn list loaded from XML.
 */
using UnityEngine;

public class AirTurnsXML : ScriptableObject
{
    public AirTurn[] List;
}
