/*
 * Serializable container holding the air trick list loaded from XML.
 */
using UnityEngine;

public class AirTricksXML : ScriptableObject
{
    public AirTrick[] List;
}
