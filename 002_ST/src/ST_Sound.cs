using UnityEngine;
using ST;

//*********************************************************************************************************
//! @class	ST_Sound
//! @brief	Unity の AudioSource を制御するクラス
//! @par 概要
//	AudioSource にアタッチして使用するコンポーネントです。
//	AudioSource を制御することで使用します。
//	ST_Sound が実行されるオブジェクトに AudioSource を アタッチしておく必要があります。
//*********************************************************************************************************
[RequireComponent(typeof(AudioSource))]
public class ST_Sound : MonoBehaviour
{
	/// <summary>
	/// Set by ST_SoundManager from the BGM or SE setting, clamped to 0 to 1.
	/// </summary>
	private float mMasterVolume;	//!< マスターボリューム(作成者向けの機能)
	
	private AudioSource mAudio;		//!< 制御する Unity の AudioSource
	private float mLength;			//!< 再生時間
	private float mVolume;			//!< 再生音量(ゲーム開始時の値)
	private bool mIsChangeVolume;	//!< 音量を変更したか
	private float mVolumeFrom;		//!< 変化前の音量
	private float mVolumeTo;		//!< 変化後の音量
	
	private float mVolumeSeconds;		//!< 音量の変化を開始してからの経過時間
	private float mVolumeToSeconds;		//!< 音量の変化に掛ける時間
	
	private bool mIsPlay;			//!< 再生しているか
	private bool mIsStop;			//!< 停止しているか
	private bool mIsDestroy;		//!< 破棄しているか
	private float mDestroySeconds;	//!< 破棄するための再生時間
	
	//! @brief 再生時間を取得
	//! @return
	//	音が再生される時間を取得します。
	public float GetLength()
	{
		return mLength;
	}
	
	//! @brief 再生
	//! @attention
	//	音量は 1.0 で再生されます。
	public void Play()
	{
		Play(1.0f, 0.0f);
	}
	public void Play(float iVolume)
	{
		Play(iVolume, 0.0f);
	}
	/// <summary>
	/// Zeroing first makes CalculateVolume start the ramp from silence, so a timed Play always
	/// fades in from 0.
	/// </summary>
	public void Play(float iVolume, float iSeconds)
	{
		// ブレを防ぐため
		SetVolume(0.0f, 0.0f);
		
		SetVolume(iVolume, iSeconds);
		mAudio.Play();
		mIsPlay = true;
	}
	
	//! @brief 停止
	//! @attention
	//	再生位置は初期位置に設定されます。
	public void Stop()
	{
		Stop(0.0f);
	}
	public void Stop(float iSeconds)
	{
		SetVolume(0.0f, iSeconds, true);
	}
	
	//! @brief 破棄
	public void Destroy()
	{
		Destroy(0.0f);
	}
	public void Destroy(float iSeconds)
	{
		if (mIsDestroy) return;

		mDestroySeconds = iSeconds;
		mIsDestroy = true;
	}
	
	//! @brief 再生速度を設定する
	//! @par iPitch
	//	ピッチ（正常速度は 1.0f).
	public void SetPitch(float iPitch)
	{
		this.mAudio.pitch = iPitch;
	}
	
	//! @brief 再生速度を取得する
	//! @retval -
	//	ピッチ（正常速度は 1.0f).

	public float GetPitch()
	{
		return this.mAudio.pitch;
	}
	
	//! @brief マスターボリュームを設定する
	//! @par 概要
	//	ST_SoundManager 専用の処理です。
	public void SetMasterVolume(float iVolume)
	{
		mMasterVolume = Mathf.Clamp(iVolume, 0.0f, 1.0f);
		
		UpdateVolume();
	}
	
	//! @brief ボリュームを設定
	//! @par 概要
	//	再生する音量を、0.0 ～ 1.0 で設定する。
	//! @par iVolume
	//	0.0 消音
	//	1.0 大音量
	//! @par iSeconds
	//	0.0f で即時反映
	//	1.0f 1 秒でボリュームを変更
	public void SetVolume(float iVolume, float iSeconds)
	{
		SetVolume(iVolume, iSeconds, false);
	}
	
	//! @brief ボリュームを設定
	//! @par 概要
	//	指定した秒数をかけて、音を変化させる
	//	iIsStop が真なら、変化が終わった時点で停止する
	public void SetVolume(float iVolume, float iSeconds, bool iIsStop)
	{
		mVolumeFrom = CalculateVolume();
		mVolumeTo = Mathf.Clamp(iVolume, 0.0f, 1.0f);
		mVolumeSeconds = 0.0f;
		mVolumeToSeconds = Mathf.Max(iSeconds, 0.0f);
		mIsChangeVolume = true;
		mIsStop = iIsStop;
		
		// Zero or negative seconds apply at once. mIsChangeVolume stays false, so CalculateVolume
		// never divides by the zero duration.
		if (mVolumeToSeconds == 0.0f)
		{
			mVolumeFrom = mVolumeTo;
			mIsChangeVolume = false;
			UpdateVolume();
			if (mIsStop)
			{
				mAudio.Stop();
				mIsStop = false;
			}
		}
	}
	
	//! @brief 今の音量を計算
	//! @return 現在の音量(0.0f 〜 1.0f)
	private float CalculateVolume()
	{
		float aVolume = mVolumeFrom;
		
		if(mIsChangeVolume)
		{
			// Linear ramp. For example, going from 0 to 1 over 2 s gives 0.25 at 0.5 s.
			aVolume += (mVolumeTo - mVolumeFrom) * (mVolumeSeconds / mVolumeToSeconds);
		}
		
		return aVolume;
	}
	
	//! @brief 音量を更新する
	private void UpdateVolume()
	{
		// Final volume is master times clip base times ramp. For example, 0.8 × 0.5 × 0.25 = 0.1.
		mAudio.volume = mMasterVolume * mVolume * CalculateVolume();
	}
	
	void Awake()
	{
		mMasterVolume = 1.0f;
		mAudio = audio;
		// The AudioSource must have a clip before Awake, or this line throws.
		mLength = mAudio.clip.length;
		// The inspector volume is captured once as this sound's base level.
		mVolume = mAudio.volume;
		mIsChangeVolume = false;
		mVolumeFrom = 1.0f;
		mVolumeTo = 1.0f;
		mVolumeSeconds = 0.0f;
		mVolumeToSeconds = 0.0f;
		mIsPlay = false;
		mIsStop = false;
		mIsDestroy = false;
		mDestroySeconds = 0.0f;
	}
	
	void Update()
	{
		// A non-looping sound destroys its own object once it stops playing, whether it ended or
		// was stopped. Looping sounds stay until destroyed.
		if (mIsPlay && !mAudio.loop && !mAudio.isPlaying)
		{
			// No ST_Sound overload accepts a GameObject, so this resolves to
			// UnityEngine.Object.Destroy.
			Destroy(gameObject);
			return;
		}

		// Destroy(seconds) only arms a timer. Removal happens once the countdown at the end of
		// Update reaches 0.
		if (mIsDestroy && mDestroySeconds == 0.0f)
		{
			Destroy(gameObject);
			return;
		}

		if(mIsChangeVolume)
		{
			UpdateVolume();
			
			// 音量変化フレーム
			if(mVolumeSeconds == mVolumeToSeconds)
			{
				// Equality is reached because mVolumeSeconds is capped at mVolumeToSeconds with
				// Min.
				mVolumeFrom = mVolumeTo;
				mVolumeTo = 0.0f;
				mVolumeSeconds = 0.0f;
				mVolumeToSeconds = 0.0f;
				
				if(mIsStop)
				{
					mAudio.Stop();
					mIsStop = false;
				}
				
				mIsChangeVolume = false;
				return;
			}
		}

		mVolumeSeconds = Mathf.Min(mVolumeSeconds + Time.deltaTime, mVolumeToSeconds);

		mDestroySeconds = Mathf.Max(mDestroySeconds - Time.deltaTime, 0.0f);
	}
}
