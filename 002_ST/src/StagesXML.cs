/*
 * Serialized asset holding the stage array that Stages loads and indexes.
 */
using UnityEngine;

public class StagesXML : ScriptableObject
{
	public Stage[] List;
}
