using UnityEngine;

/// <summary>
/// マテリアルアイテム.
/// </summary>
[System.Serializable]
public class MaterialItem
{
	public	MaterialItemType	MaterialItemType;	// マテリアルタイプ.

	public	float				Rate;				// 出現率.

	/// <summary>
	/// リソースの識別番号を値取得.
	/// </summary>
	/// <returns>リソースID.</returns>
	public int GetResourceID()
	{
		// The resource ID is simply the enum's numeric value, so reordering MaterialItemType
		// changes which resource is used.
		return ( ( int )this.MaterialItemType );
	}
}
