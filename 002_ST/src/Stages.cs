/*
 * Holds the game's stages from an XML asset, tracks the selected stage and difficulty string, and
 * saves each stage's unlock flag and per-difficulty high scores through ST_GameData. Initialize
 * loads the asset, builds an ID lookup map, numbers each stage's Index by array position and
 * registers for save/load. Load then restores that state. Previous and next navigation reads
 * Index, so it depends on Initialize having run first.
 */
using UnityEngine;
using ST;

public class Stages : ST_Singleton<Stages>, ISaveLoad
{

#region Constants

	private const string NAME_FORMAT = "Stage_Name_{0:000}";
	private const string DESCRIPTION_FORMAT = "Stage_Description_{0:000}";

	private const string KEY = "STGS";
	private const string KEY_CURRENT_STAGE = "CurrentStage";

	private const string FORMAT_STAGE_PREFIX = "Stage_{0:000}";
	private const string KEY_IS_UNLOCKED = "IsUnlocked";
	private const string FORMAT_KEY_HIGH_SCORE = "HighScore_{0}";

	public enum Level
	{
		None = 0,
		Easy = 1,
		Normal = 2, 
		Hard = 3,
	}
	#endregion

	private StagesXML mXML;
	private IdentifiableMap<int, Stage> mStageMap;
	private string mLevel;
	private Stage mCurrentStage;


	#region ISaveLoad

	void ISaveLoad.Load(ST_GameData iGameData)
	{
		// GetStage returns null for an ID not in the map, including the default 0 when nothing is
		// saved and no stage has ID 0; the fallback below handles that.
		mCurrentStage = GetStage(iGameData.GetInt(KEY_CURRENT_STAGE, 0));
		
		foreach (Stage stage in GetStages())
		{
			// Keys are grouped per stage by a three-digit ID, e.g. ID 7 gives prefix "Stage_007",
			// and difficulty slot 1 stores under "HighScore_1" within it.
			string keyPrefix = string.Format(FORMAT_STAGE_PREFIX, stage.ID);
			
			stage.SetUnlocked(iGameData.GetBool(keyPrefix, KEY_IS_UNLOCKED, false));
			
			for (int i = 0; i < stage.Difficultys.Length; i++)
			{
				string keyHighScore = string.Format(FORMAT_KEY_HIGH_SCORE, i);
				
				stage.Difficultys[i].SetHighScore(
					iGameData.GetInt(keyPrefix, keyHighScore, 0));
			}
		}
		
		if (mCurrentStage == null)
		{
			// Requires at least one stage in the list.
			mCurrentStage = mXML.List[0] ;
		}
	}

	void ISaveLoad.Save(ST_GameData iGameData)
	{
		//引导时，不做保存
		if (!TutorialManager.GetInstance().IsFinish(TutorialPhase.CUSTOM))
			return;
		
		iGameData.SetInt(KEY_CURRENT_STAGE, mCurrentStage.ID);

		foreach (Stage stage in GetStages())
		{
			string keyPrefix = string.Format(FORMAT_STAGE_PREFIX, stage.ID);

			iGameData.SetBool(keyPrefix, KEY_IS_UNLOCKED, stage.IsUnlocked());

			for (int i = 0; i < stage.Difficultys.Length; i++)
			{
				string keyHighScore = string.Format(FORMAT_KEY_HIGH_SCORE, i);

				iGameData.SetInt(keyPrefix, keyHighScore, stage.Difficultys[i].GetHighScore());
			}
		}
	}

	void ISaveLoad.ResetBegin(ST_GameData iGameData) {}
	void ISaveLoad.ResetEnd(ST_GameData iGameData) {}

	#endregion

	public Stage[] GetStages()
	{
		return mXML.List;
	}

	public Stage GetStage(int iID)
	{
		// Returns null rather than throwing for an unknown ID.
		return mStageMap.ContainsKey(iID) ? mStageMap[iID] : null;
	}

	public void SetCurrentStage(Stage iStage)
	{
		mCurrentStage = iStage;
	}

	public Stage GetCurrentStage()
	{
		return mCurrentStage;
	}

	public void SetDifficulty(string iLevel)
	{
		mLevel = iLevel;
	}
	
	public string GetDifficulty()
	{
		return mLevel;
	}
	
	public Stage.Difficulty GetCurrentStageDifficulty()
	{
		// Throws if no current stage is set; mLevel starts as "Easy" from Initialize.
		return mCurrentStage.GetDifficulty(mLevel);
	}
	
	public static Level GetLevel(string iDifficulty)
	{
		// Compares case-sensitively with the enum names, so "Hard" gives Hard, while "hard" or
		// null gives None.
		Level mlevel = Level.None ;
		if (iDifficulty == Level.Easy.ToString())
		{
			mlevel = Level.Easy ;
		}
		else if (iDifficulty == Level.Normal.ToString())
		{
			mlevel = Level.Normal ;
		}
		else if (iDifficulty == Level.Hard.ToString())
		{
			mlevel = Level.Hard ;
		}
		return mlevel ;
	}

	public Stage GetPreviousStage()
	{
		// The first stage, Index 0, has no previous stage.
		if (mCurrentStage != null && mCurrentStage.Index > 0)
			return mXML.List[mCurrentStage.Index - 1];

		return null;
	}

	public Stage GetNextStage()
	{
		// With 5 stages, Index 4 is last and yields null.
		if (mCurrentStage != null && mCurrentStage.Index < mXML.List.Length - 1)
			return mXML.List[mCurrentStage.Index + 1];

		return null;
	}

	public static string GetName(int iID)
	{
		// ID 12 becomes the string key "Stage_Name_012".
		return ST_GameStrings.GetInstance().GetString(string.Format(NAME_FORMAT, iID));
	}

	public static string GetDescription(int iID)
	{
		return ST_GameStrings.GetInstance().GetString(string.Format(DESCRIPTION_FORMAT, iID));
	}

	public void ClearAllStageNew()
	{
		foreach (Stage each in mXML.List)
			each.SetNew(false);
	}
	
	#region ST_Singleton

	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<StagesXML>("XML/Stages.st", false);
		mStageMap = new IdentifiableMap<int, Stage>(mXML.List, 0);
		mCurrentStage = null;
		mLevel = Level.Easy.ToString();
		
		// 依序給予每一個關卡的 Index 值
		for (int i = 0; i < mXML.List.Length; i++)
			mXML.List[i].Index = i;

		// Comes after the map and indices are built, which Load relies on.
		ST_GameData.GetInstance().Register(KEY, this);
	}
	
	public int GetMaxUnlockStageID()
	{
		// Gives the ID of the last unlocked stage in list order, or 1 when none is unlocked.
		int id = 1;
		foreach (Stage each in GetStages())
		{
			if (each.IsUnlocked())
				id = each.ID;
		}
		
		return id;
	}

	#endregion
}
