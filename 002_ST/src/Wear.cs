using UnityEngine;

/// <summary>
/// 装備です。
/// </summary>
[System.Serializable]
public class Wear : ScriptableObject ,ST.IIdentifiable<int> {
	// ========================================
	// export
	/// <summary>
	/// 素材アイテムリストの情報です。
	/// </summary>
	[System.Serializable]
	public class MaterialItem {
		public int MaterialItemType;
		public int MaterialItemAmount;
	}

	// ========================================
	// export
	/// <summary>
	/// ID。
	/// </summary>
	public int ID;
	/// <summary>
	/// 表示。
	/// </summary>
	public bool	Display;
	/// <summary>
	/// イベントかどうか。
	/// </summary>
	public bool	IsEvent;
	/// <summary>
	/// 加速度。
	/// </summary>
	public float Acceleration;
	/// <summary>
	/// 加速度（レート）。
	/// </summary>
	public float AccelerationRate;
	/// <summary>
	/// 最大速度。
	/// </summary>
	public float MaxSpeed;
	/// <summary>
	/// 最大速度（レート）。
	/// </summary>
	public float MaxSpeedRate;
	/// <summary>
	/// 旋回速度。
	/// </summary>
	public float TurnSpeed;
	/// <summary>
	/// 旋回速度（レート）。
	/// </summary>
	public float TurnSpeedRate;
	/// <summary>
	/// 価格。
	/// </summary>
	public int Price;
	/// <summary>
	/// 必要なメダル枚数。
	/// </summary>
	public int EventMedal;

	// ========================================
	// members
	/// <summary>
	/// 解放されているかどうか。
	/// </summary>
	private bool	mIsUnlocked;
	/// <summary>
	/// 解放された直後かどうか。
	/// </summary>
	private bool mIsNew;

	// ========================================
	// function
	/// <summary>
	/// IDを取得します。
	/// </summary>
	/// <returns>ID。</returns>
	public int GetID() { return this.ID; }
	/// <summary>
	/// 名前を取得します。
	/// </summary>
	/// <returns>名前。</returns>
	public string GetName() { return Wears.GetName( this.ID ); }
	/// <summary>
	/// 説明を取得します。
	/// </summary>
	/// <returns>説明。</returns>
	public string GetDescription() { return Wears.GetDescription( this.ID ); }
	/// <summary>
	/// リソースを取得します。
	/// </summary>
	/// <param name="iSurferID">サーファーのID。</param>
	/// <returns>リソース。</returns>
	public T_TYPE GetResource<T_TYPE>( int iSurferID ) where T_TYPE : Object {
		return Wears.GetResource<T_TYPE>( iSurferID, this.ID );
	}
	/// <summary>
	/// 解放するかどうかを設定します。
	/// </summary>
	/// <param name="iIs">解放するかどうか。</param>
	public void SetUnlocked( bool iIs ) { this.mIsUnlocked = iIs; }
	/// <summary>
	/// 解放かどうかを取得します。
	/// </summary>
	/// <returns>解放されているかどうか。</returns>
	public bool IsUnlocked() { return this.mIsUnlocked || ST_DebugManager.GetInstance().IsUnlockAll(); }
	/// <summary>
	/// 解放直後かどうかを設定します。
	/// </summary>
	/// <param name="iIs">解放直後かどうか</param>
	public void SetNew( bool iIs ) { this.mIsNew = iIs; }
	/// <summary>
	/// 解放直後かどうか。
	/// </summary>
	/// <returns>解放直後かどうか。</returns>
	public bool IsNew() { return this.mIsNew; }
}
