using UnityEngine;

/** 首飾り一覧の XML に対応するクラス. */
public class NecklacesXML : ScriptableObject
{
	/** 首飾りの一覧. */
	public Necklace[] List;
}
