/*
 * Serializable container holding the board list loaded from XML.
 */
using UnityEngine;

public class BoardsXML : ScriptableObject
{
    public Board[] List;
}
