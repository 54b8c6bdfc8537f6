/*
 * Keeps a rolling 24-hour log of rewarded Unity Ads views per movie ID and uses it to decide
 * whether a movie may play. PlayMovie checks that nothing is playing, that IsMovie allows the ID
 * and that the zone is ready, then stores the ID and callback and shows the ad. OnFinishUnityAds
 * logs the view, clears the ID and reports back. UpdateInformations prunes expired entries before
 * each check, on save and after load, and the log persists through ST_GameData once Initialize has
 * registered it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ST;

using Advertisements = UnityEngine.Advertisements;

/**
 * 動画広告を制御管理するマネージャです.
 */
public class MovieManager : ST_Singleton<MovieManager>, ISaveLoad
{
	/** Unity Ads のゾーン ID. */
	const string ZONE_ID = "rewardedVideoZone";
	/** 動画の送信期間. */
	const float MOVIE_SPAN = 60f * 60f * 24f;
	/** 動画の上限. */
	const int MOVIE_MAX = 20;
	/** ログの上限. */
	const int LOG_MAX = 128;
	
	/** インスタンス参照値を保存するためのキー. */
	const string KEY = "MM";

	
	/** 動画の数を保存するためのキー. */
	const string KEY_COUNT = "Count";
	/** 情報 ID を保存するためのキー. */
	const string KEY_ID = "ID";
	/** 送信時刻を保存するためのキー. */
	const string KEY_SEND_TIME = "SendTime";
	
	/** 情報の識別子を作成するフォーマット. */
	const string PREFIX_FORMAT = "{0:000}";
	
	
	/** 動画の情報です. */
	class MovieLog
	{
		/** 動画の ID. */
		public string ID = null;
		/** 動画の送信時刻. */
		public DateTime SendTime = new DateTime();
	}
	
	//================================================================================
	// フィールド変数
	//================================================================================
	
	/** Unity 広告の設定. */
	Advertisements::ShowOptions	mUnityAdsOptions	= null;
	/** 現在参照している動画の ID. */
	string						mCurrentID			= null;
	/** 終了通知のコールバック. */
	ST.Event<bool, bool>		mCallback			= null;
	
	/** ログリスト. */
	List<MovieLog>				mLogs				= null;
	
	
	
	//================================================================================
	// ISaveLoad インタフェイスの実装
	//================================================================================
	
	void ISaveLoad.Load(ST_GameData iGameData)
	{
		// Clearing first keeps a repeated Load from appending to entries already held in memory.
		mLogs.Clear();
		int aMovieCount = iGameData.GetInt(KEY_COUNT, 0);
		for (int i = 0; i < aMovieCount; i++)
		{
			MovieLog aLog = new MovieLog();
			// Entry keys use a three-digit prefix, so index 5 becomes "005"; Save writes the same
			// prefixes in list order.
			string aPrefix = string.Format(PREFIX_FORMAT, i);
			
			aLog.ID = iGameData.GetString(aPrefix, KEY_ID, string.Empty);
			string aSendTime = iGameData.GetString(aPrefix, KEY_SEND_TIME, string.Empty);
			// An empty stored time leaves SendTime at the default DateTime, far more than a day
			// old, so the UpdateInformations call below drops that entry.
			if (aSendTime != null && aSendTime != string.Empty)
			{
				aLog.SendTime = DateTime.Parse(aSendTime);
			}
			mLogs.Add(aLog);
		}
		
		UpdateInformations();
	}
	
	void ISaveLoad.Save(ST_GameData iGameData)
	{
		// Pruning before writing keeps expired views out of the saved data.
		UpdateInformations();
		
		iGameData.SetInt(KEY_COUNT, mLogs.Count);
		int aCount = 0;
		foreach (MovieLog aLog in mLogs)
		{
			string aPrefix = string.Format(PREFIX_FORMAT, aCount);
			iGameData.SetString(aPrefix, KEY_ID, aLog.ID);
			iGameData.SetString(aPrefix, KEY_SEND_TIME, aLog.SendTime.ToString());
			aCount++;
		}
	}
	
	void ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
	}

	void ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
	}
	
	
	
	//================================================================================
	// パブリックメンバ関数
	//================================================================================

	/**
	 * 現在動画広告を再生しているかを調べます.
	 * @return bool 　動画広告を再生している場合に真を返します.
	 */
	public bool IsPlaying()
	{
		return mCurrentID != null;
	}

	/**
	 * 指定した ID の動画広告が再生可能かを調べます.
	 * @param  string iMovieID 　動画の ID です.
	 * @return bool  　動画広告の再生が可能である場合に真を返します.
	 */
	public bool IsMovie(string iMovieID)
	{
		// Expired entries are removed first so both limits count only views from the last 24
		// hours.
		UpdateInformations();

		// 一定以上送信している場合.
		if (mLogs.Count >= LOG_MAX)
		{
			// LOG_MAX caps views of all IDs together: with 128 or more logged in the window, no
			// movie may play.
			return false;
		}
		
		// 指定した動画を何回送信済みかを調べる.
		int aMovieCount = 0;
		foreach (MovieLog aLog in mLogs)
		{
			if (aLog.ID == iMovieID)
			{
				aMovieCount++;
			}
		}

		// Per ID: with 19 logged views of this ID one more is allowed, with 20 none.
		return aMovieCount < MOVIE_MAX;
	}
	
	/**
	 * 動画広告を再生します.
	 * @param  string iMovieID  　動画の ID.
	 * @param  Event  iCallback 　動画広告の終了通知です.
	 * @return bool             　動画広告を正常に起動した場合に真を返します.
	 */
	public bool PlayMovie(string iMovieID, ST.Event<bool, bool> iCallback)
	{
		// 再生中ならば失敗.
		if (IsPlaying())
		{
			return false;
		}

		// 指定した動画広告は再生できない場合.
		if (!IsMovie(iMovieID))
		{
			return false;
		}
		
		// 再生可能ではない場合.
		if (!Advertisements::Advertisement.isReady(ZONE_ID))
		{
			return false;
		}

		// The ID and callback are stored before Show so IsPlaying reports true and
		// OnFinishUnityAds knows which ID to log and whom to notify.
		mCurrentID			= iMovieID;	
		mCallback			= iCallback;
		ST_Singleton<Game>.GetInstance().UpdateAds();
		Advertisements::Advertisement.Show(ZONE_ID, mUnityAdsOptions);

		return true;
	}
	
	
	
	//================================================================================
	// プロテクトメンバ関数
	//================================================================================
	
	protected override void Initialize()
	{
		mUnityAdsOptions = new Advertisements::ShowOptions();
		mCurrentID = null;
		mCallback = null;
		mLogs = new List<MovieLog>();

		mUnityAdsOptions.resultCallback = OnFinishUnityAds;
		
		// Registration under KEY is what lets ST_GameData call the Load and Save methods above.
		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}
	
	
	
	//================================================================================
	// プライベートメンバ関数
	//================================================================================
	
	/** Unity Ads 終了イベント. */
	void OnFinishUnityAds(Advertisements::ShowResult iResult)
	{
		bool aSkipped	= (iResult == Advertisements::ShowResult.Skipped);
		// A skipped ad still counts as complete, so it is logged and reported with both flags
		// true; any other result, such as Failed, is not logged.
		bool aComplete	= (aSkipped || iResult == Advertisements::ShowResult.Finished);
		
		// 正常に完了した場合.
		if (aComplete)
		{
			// 送信したログを保存.
			MovieLog aLog = new MovieLog();
			aLog.ID = mCurrentID;
			aLog.SendTime = DateTime.Now;
			mLogs.Add(aLog);
		}

		// The ID is cleared whatever the result, so IsPlaying is already false when Game is
		// updated and the callback runs.
		mCurrentID = null;
		ST_Singleton<Game>.GetInstance().UpdateAds();
		
		// コールバック指定があれば返す.
		if (mCallback != null)
		{
			mCallback(aComplete, aSkipped);
			mCallback = null;
		}
	}
	
	/** 情報を更新します. */
	void UpdateInformations()
	{
		List<MovieLog> aRemoveLogs = new List<MovieLog>();
		DateTime aNow = DateTime.Now;
		foreach (MovieLog aLog in mLogs)
		{
			// 送信期間をオーバーしているデータの場合.
			if (aLog != null)
			{
				// Null entries skip the age test and fall through to removal; others stay only
				// while younger than MOVIE_SPAN, 86400 seconds, so a view sent 25 hours ago is
				// removed.
				TimeSpan aSpan = aNow - aLog.SendTime;
				if (aSpan.TotalSeconds < MOVIE_SPAN)
				{
					continue;
				}
			}
			
			aRemoveLogs.Add(aLog);
		}
		
		foreach (MovieLog aRemoveLog in aRemoveLogs)
		{
			mLogs.Remove(aRemoveLog);
		}
		aRemoveLogs.Clear();
		aRemoveLogs = null;
	}
}
