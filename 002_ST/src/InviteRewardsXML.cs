using UnityEngine;

/// <summary>
/// 招待の報酬のXMLデータ.
/// </summary>
public class InviteRewardsXML : ScriptableObject
{
	/// <summary>
	/// Loaded from asset data; order is the order in that asset.
	/// </summary>
	public InviteReward[]	List;
}
