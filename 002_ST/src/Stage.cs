using System;
using UnityEngine;

/// <summary>
/// ステージ.
/// </summary>
[Serializable]
public class Stage : ScriptableObject, ST.IIdentifiable<int>
{
	/// <summary>
	/// スプラッシュのタイプ.
	/// </summary>
	public enum SplashType
	{
		WATER,
		SAND,
		SNOW,
		MAGMA,
		SPACE,
	}
	
	/// <summary>
	/// 難易度.
	/// </summary>
	[Serializable]
	public class Difficulty
	{
		public string Level;
		public float MinRequiredHeightOnTrick;
		public float BonusRate;
		public float WaveHeight;
		public WaveSpeed[] WaveSpeeds;
		public float AccelerationPlus;
		public float AccelerationMinus;
		public int TubeRideBonus;
		public float ObstructSpanMin;
		public float ObstructSpanMax;
		public EnemyType EnemyType;
		public float AttackIntervalMin;
		public float AttackIntervalMax;
		public Obstruct[] Obstructs;
		public int CoinSpanMin;
		public int CoinSpanMax;
		public MaterialItem[] MaterialItems;
		public string LeaderboardID;
		public string LeaderboardGameServiceID;

		private int mHighScore;
		
		/// <summary>
		/// LeaderboardのIDを取得.
		/// </summary>
		/// <returns>LeaderboardのID.</returns>
		public string GetLeaderboardID()
		{
			// Returns the game-service ID, not LeaderboardID.
			return LeaderboardGameServiceID;
		}
		
		/// <summary>
		/// 最高得点をセット.
		/// </summary>
		/// <param name="iScore">得点.</param>
		public void SetHighScore(int iScore)
		{
			// Clamped to 0..999,999,999, nine digits.
			mHighScore = Mathf.Clamp(iScore, 0, 999999999);
		}
		
		/// <summary>
		/// 最高得点を取得.
		/// </summary>
		/// <returns>最高得点.</returns>
		public int GetHighScore()
		{
			return mHighScore;
		}
		
	}
		
	[Serializable]
	public class WaveSpeed
	{
		public float Seconds;
		public float Speed;
	}
	
	[Serializable]
	public class Obstruct
	{
		public int ResourceID;
		public float Rate;
	}

	/// <summary>
	/// 敵のタイプ.
	/// </summary>
	[Serializable]
	public enum EnemyType
	{
		/// <summary>
		/// なし.
		/// </summary>
		NONE,
		/// <summary>
		/// 鮫.
		/// </summary>
		SHARK,
		/// <summary>
		/// 砂熱波.
		/// </summary>
		SAND_WARM,
		/// <summary>
		/// ドラゴン.
		/// </summary>
		DRAGON,
		/// <summary>
		/// ワニ.
		/// </summary>
		CROCODILE,
		/// <summary>
		/// ゴーレム.
		/// </summary>
		GOLEM,
		/// <summary>
		/// 彗星.
		/// </summary>
		COMET,
	}
	
	public int ID;
	public int Index;
	public int UnlockCoin;
	public SplashType Splash;
	public Difficulty[] Difficultys;

	private bool mIsUnlocked;
	private bool mIsNew;
	
	/// <summary>
	/// ID取得.
	/// </summary>
	public int GetID()
	{
		return ID;
	}

	/// <summary>
	/// アンロックするかをセット.
	/// </summary>
	/// <param name="iIs">アンロックならは<c>true</c>.</param>
	public void SetUnlocked(bool iIs)
	{
		mIsUnlocked = iIs;
	}
	
	/// <summary>
	/// アンロックしたか.
	/// </summary>
	/// <returns>ロックならば<c>false</c>.</returns>
	public bool IsUnlocked()
	{
		// The debug unlock-all flag makes every stage read as unlocked without changing
		// mIsUnlocked.
		return mIsUnlocked || ST_Singleton<ST_DebugManager>.GetInstance().IsUnlockAll();
	}

	/// <summary>
	/// 新品かをセット.
	/// </summary>
	/// <param name="iIs">新品ならば<c>true</c>.</param>
	public void SetNew(bool iIs)
	{
		mIsNew = iIs;
	}
	
	/// <summary>
	/// 新品か.
	/// </summary>
	/// <returns>新品ならば<c>true</c>.</returns>
	public bool IsNew()
	{
		return mIsNew;
	}
	
	/// <summary>
	/// 名前取得.
	/// </summary>
	/// <returns></returns>
	public string GetName()
	{
		return Stages.GetName(ID);
	}
	
	/// <summary>
	/// 説明文取得.
	/// </summary>
	/// <returns></returns>
	public string GetDescription()
	{
		return Stages.GetDescription(ID);
	}

	/// <summary>
	/// 難易度取得.
	/// </summary>
	/// <returns>難易度.</returns>
	public Stage.Difficulty GetDifficulty(Stages.Level iLevel)
	{
		// Matches by the enum's name, which must equal the Level string exactly.
		return GetDifficulty(iLevel.ToString());
	}
	public Stage.Difficulty GetDifficulty(string iLevel)
	{
		// Returns the first match; gives null if none matches, and throws if Difficultys is null.
		foreach (Difficulty aItem in Difficultys) {
			if (aItem.Level == iLevel) {
				return aItem;
			}
		}
		return null;
	}
	
	/// <summary>
	/// イベント難易度を取得.
	/// </summary>
	/// <returns>イベント難易度.</returns>
	public Stage.Difficulty GetEventDifficulty(int iEventID)
	{
		// Event difficulties are stored under the level name "Event_" plus the event ID, for
		// example "Event_3".
		string aLevel = string.Format("Event_{0}", iEventID);
		return GetDifficulty(aLevel);
	}
}
