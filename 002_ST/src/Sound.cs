/*
 * Wraps an AudioSource with volume fades and self-destruction. Play, Stop and SetVolume set up a
 * linear fade, and Update advances that fade each frame. The applied volume is the master volume
 * times the source's starting volume times the fade value. Update also destroys the GameObject
 * once a played, non-looping clip has stopped, or once a Destroy delay has run out.
 */
using System;
using ST;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// サウンド.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviour
{
	/// <summary>
	/// 初期化する
	/// </summary>
	private void Awake()
	{
		mMasterVolume = 1.0f;
		// The AudioSource's volume at Awake becomes the base that every later volume is multiplied
		// by. A clip must already be assigned, since its length is read here.
		mAudio = audio;
		mLength = mAudio.clip.length;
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
	
	/// <summary>
	/// 再生時間を取得します.
	/// 自分自身（Loop）を考慮しない.
	/// </summary>
	/// <returns></returns>
	public float GetLength() {
		return mLength;
	}
	
	/// <summary>
	/// すぐに再生を開始する
	/// </summary>
	public void Play() {
		Play(1.0f, 0.0f);
	}
	public void Play(float iVolume) {
		Play(iVolume, 0.0f);
	}
	public void Play(float iVolume, float iSeconds) {
		// Setting the fade to 0 first makes every Play fade in from silence, even if the sound is
		// still playing.
		SetVolume(0.0f, 0.0f);
		SetVolume(iVolume, iSeconds);
		mAudio.Play();
		
		mIsPlay = true;
	}
	
	/// <summary>
	/// すぐに停止する.
	/// </summary>
	public void Stop() {
		Stop(0.0f);
	}
	public void Stop(float iSeconds) {
		// Once the fade ends, the source is stopped. A non-looping sound is then destroyed by
		// Update; a looping one stays.
		SetVolume(0.0f, iSeconds, true);
	}

	/// <summary>
	/// 破棄する.
	/// </summary>
	public void Destroy() {
		Destroy(0.0f);
	}
	public void Destroy(float iSeconds) {
		// Only the first Destroy call sets the delay; later calls are ignored.
		if (mIsDestroy) {
			return;
		}
		
		mDestroySeconds = iSeconds;
		
		mIsDestroy = true;
	}
	
	public void SetPitch(float iPitch) {
		mAudio.pitch = iPitch;
	}
	
	public float GetPitch() {
		return mAudio.pitch;
	}

	/// <summary>
	/// マスターボリュームを変更します.
	/// </summary>
	public void SetMasterVolume(float iVolume) {
		mMasterVolume = Mathf.Clamp(iVolume, 0.0f, 1.0f);
		UpdateVolume();
	}

	/// <summary>
	/// ボリュームを変更します（0秒の場合はすぐに変更します）.
	/// </summary>
	public void SetVolume(float iVolume, float iSeconds) {
		SetVolume(iVolume, iSeconds, false);
	}
	
	public void SetVolume(float iVolume, float iSeconds, bool iIsStop) {
		// Starting from the current interpolated value lets a new fade begin mid-way. For example,
		// halfway through a 0 to 1 fade over 2 seconds, SetVolume(0, 1) fades from 0.5 to 0 over 1
		// second.
		mVolumeFrom = CalculateVolume();
		mVolumeTo = Mathf.Clamp(iVolume, 0.0f, 1.0f);
		mVolumeSeconds = 0.0f;
		mVolumeToSeconds = Mathf.Max(iSeconds, 0.0f);
		mIsChangeVolume = true;
		mIsStop = iIsStop;
		// A zero duration applies the target at once and leaves no fade pending, so
		// CalculateVolume only ever divides by a nonzero duration.
		if (mVolumeToSeconds == 0.0f) {
			mVolumeFrom = mVolumeTo;
			mIsChangeVolume = false;
			UpdateVolume();
			if (mIsStop) {
				mAudio.Stop();
				mIsStop = false;
			}
		}
	}
	
	/// <summary>
	/// ボリュームを算出します.
	/// </summary>
	private float CalculateVolume() {
		float aVolume = mVolumeFrom;
		if (mIsChangeVolume) {
			aVolume += (mVolumeTo - mVolumeFrom) * (mVolumeSeconds / mVolumeToSeconds);
		}
		return aVolume;
	}
	
	/// <summary>
	/// ボリュームを更新します.
	/// </summary>
	private void UpdateVolume() {
		mAudio.volume = mMasterVolume * mVolume * CalculateVolume();
	}

	/// <summary>
	/// 毎フレーム更新する.
	/// </summary>
	private void Update()
	{
		if (mIsPlay && !mAudio.loop && !mAudio.isPlaying) {
			Destroy(gameObject);
			return;
		}
		if (mIsDestroy && mDestroySeconds == 0.0f) {
			Destroy(gameObject);
			return;
		}
		if (mIsChangeVolume) {
			UpdateVolume();
			// Elapsed time is clamped to the duration below, so this exact comparison is reached.
			// The frame that ends a fade returns before the timers advance.
			if (mVolumeSeconds == mVolumeToSeconds) {
				mVolumeFrom = mVolumeTo;
				mVolumeTo = 0.0f;
				mVolumeSeconds = 0.0f;
				mVolumeToSeconds = 0.0f;
				if (mIsStop) {
					mAudio.Stop();
					mIsStop = false;
				}
				mIsChangeVolume = false;
				return;
			}
		}
		mVolumeSeconds = Mathf.Min(mVolumeSeconds + Time.deltaTime, mVolumeToSeconds);

		mDestroySeconds = Mathf.Max(mDestroySeconds - Time.deltaTime, 0f);
	}
	
	/// マスターボリューム.
	private float mMasterVolume;
	/// オーディオ.
	private AudioSource mAudio;
	/// 再生時間.
	private float mLength;
	/// ボリューム.
	private float mVolume;
	/// ボリューム変更中か.
	private bool mIsChangeVolume;
	/// 変化前のボリューム.
	private float mVolumeFrom;
	/// 変化後のボリューム.
	private float mVolumeTo;
	/// ボリューム変更経過時間.
	private float mVolumeSeconds;
	/// ボリューム変更にかかる時間.
	private float mVolumeToSeconds;
	/// 再生したか.
	private bool mIsPlay;
	/// 停止しているか.
	private bool mIsStop;
	/// 破棄するか.
	private bool mIsDestroy;
	/// 破棄するまでにかかる時間.
	private float mDestroySeconds;
}
