using UnityEngine;



/// <summary>
/// サーファー
/// </summary>
public class SurfersXML : ScriptableObject
{
	/// <summary>
	/// リスト
	/// </summary>
	public Surfer[]	List;
}
