/*
 * Holds one necklace's editor-set stats, price and event-medal cost, plus unlocked and new flags
 * that live only at runtime, as private fields Unity does not serialize. Name, description and
 * resources are looked up through Necklaces by ID, and Necklaces.Load and Save read and write the
 * unlocked flag.
 */
using UnityEngine;
using System;
using ST;

/** 首飾を表すクラス. */
public class Necklace : ScriptableObject, IIdentifiable<int>
{
	/** 素材アイテムを表すクラス. */
	[Serializable]
	public class MaterialItem
	{
		/** 素材アイテム種別. */
		public int MaterialItemType = 0;
		/** 素材アイテム量. */
		public int MaterialItemAmount = 0;
	}
	
	/** ID. */
	public int ID = 0;
	/** 表示するかどうか. */
	public bool Display = true;
	/** イベントアイテムかどうか. */
	public bool IsEvent = false;
	
	/** トリック技のパワー増加分の割合. */
	public float TrickPowerRate = 0f;
	/** トリック加点割合. */
	public float TrickBonusRate = 0f;
	/** ジャンプ上昇時の追加ターン速度. */
	public float JumpUpAdditionalTurnSpeed = 0f;
	/** ジャンプ上昇時の追加ターン割合. */
	public float JumpUpAdditionalTurnRate = 0f;
	/** ジャンプ下降時の追加ターン速度. */
	public float JumpDownAdditionalTurnSpeed = 0f;
	/** ジャンプ下降時の追加ターン割合. */
	public float JumpDownAdditionalTurnRate = 0f;
	
	/** 購入価格. */
	public int Price = 0;
	/** イベントアイテムの場合の必要メダル数. */
	public int EventMedal = 0;
	
	/** アンロック済みかどうか. */
	bool							mIsUnlocked				= false;
	/** 新規取得かどうか. */
	bool							mIsNew					= false;
	
	/** ID を取得します. */
	public int GetID()
	{
		return ID;
	}
	
	/** 名称を取得します. */
	public string GetName()
	{
		// ID 7 resolves to the string key "Necklace_Name_007".
		return Necklaces.GetName(ID);
	}
	
	/** 説明を取得します. */
	public string GetDescription()
	{
		return Necklaces.GetDescription(ID);
	}
	
	/** リソースを取得します. */
	public T_TYPE GetResource<T_TYPE>() where T_TYPE : UnityEngine.Object
	{
		return Necklaces.GetResource<T_TYPE>(ID);
	}
	
	/** アンロックする. */
	public void SetUnlocked(bool iIs)
	{
		mIsUnlocked = iIs;
	}
	
	/** アンロック済みかどうか. */
	public bool IsUnlocked()
	{
		// Also true while the debug manager's unlock-all is on, whatever SetUnlocked last set.
		return (mIsUnlocked || ST_Singleton<ST_DebugManager>.GetInstance().IsUnlockAll());
	}
	
	/** 新規か設定する.  */
	public void SetNew(bool iIs)
	{
		mIsNew = iIs;
	}
	
	/** 新規か取得する. */
	public bool IsNew()
	{
		return mIsNew;
	}
}
