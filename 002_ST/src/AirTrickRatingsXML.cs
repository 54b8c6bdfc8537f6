/*
 * Serializable container holding the air trick rating list loaded from XML.
 */
using UnityEngine;

public class AirTrickRatingsXML : ScriptableObject
{
    public AirTrickRating[] List;
}
