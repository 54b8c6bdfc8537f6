using System;
using UnityEngine;

/// <summary>
/// Keeps its own clocks alongside Unity's time and owns Time.timeScale through pause and scale.
/// </summary>
public class ST_Time : ST_Singleton<ST_Time>
{
	private int mFPS;
	private float mSPF;
	
	private float mTimeScale;
	private bool mIsPause;
	
	private float mTime;
	private float mDeltaTime;
	
	private float mFixedTime;
	private float mFixedDeltaTime;
	
	/// <summary>
	/// Frame time advances by a fixed 1/FPS per update, independent of the real frame duration, and
	/// stops while paused.
	/// </summary>
	private float mFrameTime;
	private float mFrameDeltaTime;
	
	private float mRealTime;
	private float mRealDeltaTime;
	
	private float mRealFrameTime;
	private float mRealFrameDeltaTime;
	
	private DateTime mLastUpdateDateTime;
	
	//========================================================================
	//	パブリック.
	//========================================================================
	/**
	 * タイムのスケールを指定する.
	 * @param	iScale	タイムのスケール.
	 */
	public void SetTimeScale(float iScale)
	{
		mTimeScale = iScale;
		UpdateTimeScale();
	}
	/**
	 * タイムのスケールを取得する.
	 * @retval	タイムのスケール.
	 */
	public float GetTimeScale()
	{
		return mTimeScale;
	}
	
	/**
	 * ポーズのON/OFFを指定する.
	 * @param	iIs	ポーズを有効にしたい場合はtrue.
	 */
	public void SetPause(bool iIs)
	{
		mIsPause = iIs;
		UpdateTimeScale();
	}
	/**
	 * ポーズの状態を取得する.
	 * @retval	true	ポーズ.
	 */
	public bool IsPause()
	{
		return mIsPause;
	}
	
	/**
	 * ゲーム内での経過時間を取得する.
	 * @retval	ゲーム内での経過時間..
	 */
	public float GetTime()
	{
		return mTime;
	}
	/**
	 * フレーム間隔時間を取得する.
	 * update時に使用すると、端末間での移動速度が変わってしまう.
	 * 代わりに WaitFrame + ST_LeapTimer::Update で対処する.
	 * @retval	フレーム間隔時間.
	 */
	public float GetDeltaTime()
	{
		return mDeltaTime;
	}
	
	/**
	 * ゲーム内での経過時間を取得する.
	 * FixedUpdate時用.
	 * @retval	ゲーム内での経過時間.
	 */
	public float GetFixedTime()
	{
		return mFixedTime;
	}
	/**
	 * フレーム間隔時間を取得する.
	 * FixedUpdate時用.
	 * @retval	フレーム間隔時間.
	 */
	public float GetFixedDeltaTime()
	{
		return mFixedDeltaTime;
	}
	
	/**
	 * フレーム経過時間を取得する.
	 * @retval	フレーム経過時間.
	 */
	public float GetFrameTime()
	{
		return mFrameTime;
	}
	/**
	 * フレーム間隔時間を取得する.
	 * @retval	フレーム間隔時間.
	 */
	public float GetFrameDeltaTime()
	{
		return mFrameDeltaTime;
	}
	
	/**
	 * リアルタイム経過時間を取得する.
	 * @retval	リアルタイム経過時間.
	 */
	public float GetRealTime()
	{
		return mRealTime;
	}
	/**
	 * フレーム間隔時間を取得する.
	 * @retval	フレーム間隔時間.
	 */
	public float GetRealDeltaTime()
	{
		return mRealDeltaTime;
	}
	
	/**
	 * FPSを指定する.
	 * @param	iFPS	FPS.
	 */
	public void SetFPS(int iFPS)
	{
		mFPS	= iFPS;
		// An FPS of 0 makes this infinite, so frame time then becomes meaningless.
		mSPF	= 1F / mFPS;
		
		Application.targetFrameRate	= mFPS;
	}
	
	/**
	 * 秒数(小数点以下を分解)する.
	 * @param	oMinutes	分.
	 * @param	ioSeconds	秒と秒以下.
	 */
	public static void SplitSeconds(ref int oMinutes, ref float ioSeconds)
	{
		int aSeconds	= (int) ioSeconds;
		
		oMinutes	= aSeconds / 60;
		
		// 分を除いた秒と秒以下にする.
		ioSeconds	= ioSeconds - oMinutes * 60;
	}
	
	/**
	 * 秒数を分解する.
	 * @param	oMinutes	分.
	 * @param	oSeconds	秒.
	 * @param	iSeconds	秒数.
	 */
	public static void SplitSeconds(ref int oMinutes, ref int oSeconds, float iSeconds)
	{
		oSeconds	= (int) iSeconds;
		
		oMinutes	= oSeconds / 60;
		
		// The fraction is dropped; for example, 125.9 gives 2 minutes and 5 seconds.
		oSeconds	%= 60;
	}
	
	/**
	 * 秒数(小数点以下を分解)する.
	 * @param	oHours		時.
	 * @param	oMinutes	分.
	 * @param	ioSeconds	秒と秒以下.
	 */
	public static void SplitSeconds(ref int oHours, ref int oMinutes, ref float ioSeconds)
	{
		SplitSeconds(ref oMinutes, ref ioSeconds);
		
		// For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds.
		oHours		= oMinutes / 60;
		oMinutes	%= 60;
	}
	
	/**
	 * 秒数を分解する.
	 * @param	oHours		時.
	 * @param	oMinutes	分.
	 * @param	oSeconds	秒.
	 * @param	iSeconds	秒数.
	 */
	public static void SplitSeconds(ref int oHours, ref int oMinutes, ref int oSeconds, float iSeconds)
	{
		SplitSeconds(ref oMinutes, ref oSeconds, iSeconds);
		
		oHours		= oMinutes / 60;
		oMinutes	%= 60;
	}
	
	/**
	 * 10進数フォーマットを取得する.
	 * @param	iFormat		フォーマット.
	 * @param	iDecimals	値以下の桁数.
	 * @retval	10進数フォーマット.
	 */
	public static string GetDecimalFormat(string iFormat, int iDecimals)
	{
		// For example, 2 decimals turns "{{0:0{0}}}" into "{0:0.00}"; with 0 decimals the bare "."
		// yields no fraction digits.
		string aDecimalFormat = ".";
		
		for (int i = 0; i < iDecimals; ++i)
		{
			aDecimalFormat += "0";
		}
		return string.Format(iFormat, aDecimalFormat);
	}
	
	public static string SecondsToStringS(float iSeconds, int iDecimals)
	{
		string		aSecondFormat	= GetDecimalFormat("{{0:0{0}}}", iDecimals);
		
		return string.Format(aSecondFormat, iSeconds);
	}
	
	public static string SecondsToStringMS(float iSeconds, int iDecimals)
	{
		int	aMinutes	= 0;
		
		SplitSeconds(ref aMinutes, ref iSeconds);
		
		string		aFormat			= GetDecimalFormat("{{0}}:{{1:0{0}}}", iDecimals);
		
		return string.Format(aFormat, aMinutes, iSeconds);
	}
	
	public static string SecondsToStringHMS(float iSeconds, int iDecimals)
	{
		int	aHours		= 0;
		int aMinutes	= 0;
		
		SplitSeconds(ref aHours, ref aMinutes, ref iSeconds);
		
		string		aFormat			= GetDecimalFormat("{{0}}:{{1:00}}:{{2:0{0}}}", iDecimals);
		
		return string.Format(aFormat, aHours, aMinutes, iSeconds);
	}
	
	/**
	 * 時間情報を更新する.
	 * 事前に Update のタイミングでは呼ばれる.
	 */
	public void UpdateTimes()
	{
		DateTime aTime	= DateTime.Now;
		
		mDeltaTime			= UnityEngine.Time.deltaTime;
		mFrameDeltaTime		= (mIsPause) ? 0F : mSPF;
		// Wall-clock time, so it keeps advancing while paused and includes any time spent
		// suspended.
		mRealDeltaTime		= (float) (aTime - mLastUpdateDateTime).TotalSeconds;
		mRealFrameDeltaTime	= mSPF;
		
		// Scaled by timeScale, so this stops while paused because the time scale is 0.
		mTime			+= mDeltaTime;
		mFrameTime		+= mFrameDeltaTime;
		mRealTime		+= mRealDeltaTime;
		mRealFrameTime	+= mRealFrameDeltaTime;
		
		mLastUpdateDateTime	= aTime;
	}
	
	/**
	 * 時間情報を更新する.
	 * 事前に FixedUpdate のタイミングでは呼ばれる.
	 */
	public void UpdateFixedTimes()
	{
		mFixedDeltaTime	= UnityEngine.Time.fixedDeltaTime;
		
		mFixedTime	+= mFixedDeltaTime;
	}
	
	//========================================================================
	//	通常.
	//========================================================================
	/**
	 * 初期化時に呼ばれる.
	 */
	override protected void Initialize()
	{
		mFPS				= 0;
		mSPF				= 0F;
		
		mTimeScale			= 1F;
		mIsPause			= false;
		
		mTime				= 0F;
		mDeltaTime			= 0F;
		
		mFixedTime			= 0F;
		mFixedDeltaTime		= 0F;
		
		mFrameTime			= 0F;
		mFrameDeltaTime		= 0F;
		
		mRealTime			= 0F;
		mRealDeltaTime		= 0F;
		
		mRealFrameTime		= 0F;
		mRealFrameDeltaTime	= 0F;
		
		// Seeds the wall clock so the first real delta measures only from initialization.
		mLastUpdateDateTime	= DateTime.Now;
		
		SetFPS(ST_Settings.GetInstance().FPS);
	}
	
	//========================================================================
	//	非公開.
	//========================================================================
	/**
	 * タイムスケールを更新する.
	 */
	private void UpdateTimeScale()
	{
		// Pause overrides the scale without losing it, and the stored scale returns on unpause.
		UnityEngine.Time.timeScale	= (mIsPause) ? 0F : mTimeScale;
	}
}
