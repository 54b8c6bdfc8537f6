/*
 * Loads the necklace list from the XML asset, indexes it by ID and persists each necklace's
 * unlocked flag through ST_GameData. Initialize must run before any lookup, since GetNecklaces and
 * GetNecklace read the list and map it builds. Names, descriptions and resource paths are derived
 * from the ID with fixed three-digit formats.
 */
using UnityEngine;
using ST;

/** 首飾り一覧を管理するクラス. */
public class Necklaces : ST_Singleton<Necklaces>, ISaveLoad
{
	/** 名称文字列のフォーマット. */
	const string NAME_FORMAT = "Necklace_Name_{0:000}";
	/** 説明文字列のフォーマット. */
	const string DESCRIPTION_FORMAT = "Necklace_Description_{0:000}";
	/** リソースパスのフォーマット. */
	const string RESOURCE_PATH_FORMAT = "Necklaces/Necklace_{0:000}";
	
	
	/** 保存する際に利用するキー. */
	const string KEY = "NCKS";
	
	/** 首飾りの接頭語 フォーマット. */
	const string FORMAT_NECKLACE_PREFIX = "Necklace_{0:000}";
	/** アンロック済みかどうか を保存するためのキー. */
	const string KEY_IS_UNLOCKED = "IsUnlocked";

	
	
	NecklacesXML mXML					= null;
	ST.IdentifiableMap<int, Necklace>			mNecklaceMap			= null;
	
	
	void ISaveLoad.Load(ST_GameData iGameData)
	{
		// 首飾りの読み込み.
		foreach (Necklace aCloth in GetNecklaces())
		{
			string aPrefix = string.Format(FORMAT_NECKLACE_PREFIX, aCloth.ID);
			// Without saved data only the necklace with ID 1 starts unlocked; keys look like
			// "Necklace_001".
			aCloth.SetUnlocked(iGameData.GetBool(aPrefix, KEY_IS_UNLOCKED, aCloth.ID == 1));
		}
	}
	
	void ISaveLoad.Save(ST_GameData iGameData)
	{
		// Nothing is written until the CUSTOM tutorial phase is finished, so unlock changes made
		// earlier are not saved.
		if (!ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.CUSTOM))
		{
			return;
		}
		
		// 首飾りの書き込み.
		foreach (Necklace aCloth in GetNecklaces())
		{
			string aPrefix = string.Format(FORMAT_NECKLACE_PREFIX, aCloth.ID);
			// IsUnlocked also reports true under the debug unlock-all, and that value is what gets
			// written.
			iGameData.SetBool(aPrefix, KEY_IS_UNLOCKED, aCloth.IsUnlocked());
		}
	}
	
	void ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
	}

	void ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
	}
	
	/** 全ての首飾りを取得します. */
	public Necklace[] GetNecklaces()
	{
		return mXML.List;
	}
	
	/** IDから首飾りを取得します. */
	public Necklace GetNecklace(int iNecklaceID)
	{
		// Unknown IDs give null rather than throwing.
		return mNecklaceMap.ContainsKey(iNecklaceID) ? mNecklaceMap[iNecklaceID] : null;
	}
	
	/** 名称を取得します. */
	public static string GetName(int iID)
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(NAME_FORMAT, iID));
	}
	
	/** 説明を取得します. */
	public static string GetDescription(int iID)
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(DESCRIPTION_FORMAT, iID));
	}
	
	/** リソースを取得します. */
	public static T_TYPE GetResource<T_TYPE>(int iID) where T_TYPE : UnityEngine.Object
	{
		return ST.Resources.Get<T_TYPE>(GetResourcePath(iID));
	}
	
	/** リソースパスを取得します. */
	public static string GetResourcePath(int iID)
	{
		return string.Format(RESOURCE_PATH_FORMAT, iID);
	}
	
	/** 最大の ID を取得します. */
	public int GetMaxID()
	{
		// Starting at 0 means an empty list, or one with no positive ID, gives 0.
		int aMaxID = 0;
		
		foreach (Necklace aNecklace in GetNecklaces())
		{
			if (aMaxID < aNecklace.ID) aMaxID = aNecklace.ID;
		}
		
		return aMaxID;
	}
	
	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<NecklacesXML>("XML/Necklaces.st");
		mNecklaceMap = new IdentifiableMap<int, Necklace>(mXML.List);
		
		Game aGame = ST_Singleton<Game>.GetInstance();

		foreach (Necklace aNecklace in mXML.List)
		{
			// Each necklace's TrickPowerRate is passed to both the minimum and maximum setters on
			// Game.
			aGame.SetEquipmentTrickPowerMin(aNecklace.TrickPowerRate);
			aGame.SetEquipmentTrickPowerMax(aNecklace.TrickPowerRate);
		}
		
		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}
}
