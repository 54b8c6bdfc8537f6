using UnityEngine;

/// <summary>
/// Wearデータ
/// </summary>
public class WearsXML : ScriptableObject {
	
	/// <summary>
	/// 装備の配列。
	/// </summary>
	public Wear[] List;
}
