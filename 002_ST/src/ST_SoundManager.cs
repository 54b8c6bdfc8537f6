/*
 * Plays BGM and SE prefabs loaded by number from Resources paths, parenting each under a separate
 * BGM or SE object so each group gets its own master volume. Only one BGM is tracked as current;
 * switching fades the old track out and destroys it while the new one fades in. Volumes go through
 * the game-data registration and are kept across a reset by static backups.
 */
using System;
using UnityEngine;
using ST;

//*********************************************************************************************************
//! @class	ST_SoundManager
//! @brief	音楽を管理するクラス
//! @par 概要
//	Unity の AudioSource に実装されていない機能を提供します。		
//
//		・BGM と SE のボリュームを分けて制御させる機能
//*********************************************************************************************************
public class ST_SoundManager : ST_Singleton<ST_SoundManager>, ST.ISaveLoad
{
	/// <summary>
	/// Passing NONE to PlayBGM when nothing is current returns at once, since StopBGM leaves
	/// mCurrentBGM at this value.
	/// </summary>
	public const int NONE = 0;	//!< 音楽を再生しない場合に設定する値

	/// <summary>
	/// Numbers are zero-padded to three digits: BGM 7 loads "Sounds/BGM_007", while 1234 stays
	/// "Sounds/BGM_1234".
	/// </summary>
	private const string RESOURCE_PATH_FORMAT_BGM = "Sounds/BGM_{0:000}";
	private const string RESOURCE_PATH_FORMAT_SE = "Sounds/SE_{0:000}";	//!< SE リソースのファイルパス
	private const string KEY = "SND";
	private const string KEY_BGM_VOLUME = "BGMVolume";
	private const string KEY_SE_VOLUME = "SEVolume";

	/// <summary>
	/// ResetBegin fills these static copies and ResetEnd writes them back, so a game-data reset
	/// leaves both volumes unchanged.
	/// </summary>
	private static float sVolumeBackupBGM;
	private static float sVolumeBackupSE;

	private bool mIsBGM;						// BGM 有効フラグ
	private bool mIsSE;						// SE 有効フラグ
	private Transform mBGMs;					// 再生した BGM の親
	private Transform mSEs;					// 再生した SE の親
	private int mCurrentBGM;					// 今再生している BGM
	private float mVolumeBGM = 1.0f;			// BGM の音量
	private float mVolumeSE = 1.0f;			// SE の音量
	private ST_Sound mCurrentBGMSound;		// 現在再生しているBGM

	void ST.ISaveLoad.Load(ST_GameData iGameData)
	{
		// Unlike the setters, loading neither clamps the values nor pushes them to sounds that are
		// already playing.
		mVolumeBGM = iGameData.GetFloat(KEY_BGM_VOLUME, 0.8f);
		mVolumeSE = iGameData.GetFloat(KEY_SE_VOLUME, 1.0f);
	}

	void ST.ISaveLoad.Save(ST_GameData iGameData)
	{
		iGameData.SetFloat(KEY_BGM_VOLUME, mVolumeBGM);
		iGameData.SetFloat(KEY_SE_VOLUME, mVolumeSE);
	}

	void ST.ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
		sVolumeBackupBGM = mVolumeBGM;
		sVolumeBackupSE = mVolumeSE;
	}

	void ST.ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
		mVolumeBGM = sVolumeBackupBGM;
		mVolumeSE = sVolumeBackupSE;
	}

	public bool IsBGM()
	{
		return mIsBGM;
	}
	public void SetIsBGM(bool iIs)
	{
		mIsBGM = iIs;
		
		UpdateMasterVolumeBGM();
	}

	public bool IsSE()
	{
		return mIsSE;
	}
	public void SetIsSE(bool iIs)
	{
		mIsSE = iIs;
		
		UpdateMasterVolumeSE();
	}

	public float GetVolumeBGM()
	{
		return mVolumeBGM;
	}
	public void SetVolumeBGM(float iVolume)
	{
		mVolumeBGM = Mathf.Clamp(iVolume, 0.0f, 1.0f);
		
		UpdateMasterVolumeBGM();
	}

	public float GetVolumeSE()
	{
		return mVolumeSE;
	}
	public void SetVolumeSE(float iVolume)
	{
		mVolumeSE = Mathf.Clamp(iVolume, 0.0f, 1.0f);
		
		UpdateMasterVolumeSE();
	}
	
	public float GetMasterVolumeBGM()
	{
		// Effective group volume is 0 when the group is disabled and the stored volume otherwise;
		// enabled at 0.8 gives 0.8, which ST_Sound then multiplies by the clip's own volume and
		// its fade level.
		return mIsBGM? mVolumeBGM: 0.0f;
	}
	
	public float GetMasterVolumeSE()
	{
		return mIsSE? mVolumeSE: 0.0f;
	}

	public bool IsCurrentBGM<T_ENUM>(T_ENUM iBGM)
	where T_ENUM: IConvertible
	{
		return IsCurrentBGM(iBGM.ToInt32(null));
	}
	public bool IsCurrentBGM(int iBGM)
	{
		return iBGM == GetCurrentBGM();
	}

	public int GetCurrentBGM()
	{
		return mCurrentBGM;
	}

	public bool IsPlayingBGM()
	{
		// Counts every child under the BGM parent, so a track still fading out after StopBGM keeps
		// this true until it is destroyed.
		return this.mBGMs.childCount > 0;
	}

	public void PlayBGM<T_ENUM>(T_ENUM iBGM)
	where T_ENUM: IConvertible
	{
		PlayBGM<T_ENUM>(iBGM, 0.0f);
	}
	public void PlayBGM<T_ENUM>(T_ENUM iBGM, float iSeconds)
	where T_ENUM: IConvertible
	{
		PlayBGM(iBGM.ToInt32(null), iSeconds);
	}
	public void PlayBGM(int iBGM)
	{
		PlayBGM(iBGM, 0.0f);
	}
	public void PlayBGM(int iBGM, float iSeconds)
	{
		// 現在再生中の BGM なら
		if(iBGM == mCurrentBGM) return;
		
		// 現在の BGM を止める
		StopBGM();
		
		// BGM の読み込み
		mCurrentBGMSound = Load(mBGMs, GetResourcePathBGM(iBGM));
		// If the resource is missing, no BGM plays and mCurrentBGM stays at NONE, because StopBGM
		// has already run.
		if(mCurrentBGMSound == null) return;
		mCurrentBGMSound.SetMasterVolume(GetMasterVolumeBGM());
		
		// BGMを再生
		// ※BGMはループが前提
		mCurrentBGMSound.Play(1.0f, iSeconds);
		
		mCurrentBGM = iBGM;
	}

	public void StopBGM()
	{
		StopBGM(0.0f);
	} 
	public void StopBGM(float iSeconds)
	{
		// Stop and Destroy use the same delay, so the track fades to silence and is then removed.
		// Clearing the reference lets a new BGM become current while the old one is still fading.
		if (mCurrentBGMSound)
		{
			// 音を止める
			mCurrentBGMSound.Stop(iSeconds);
			
			// 停止しながら破棄させる
			mCurrentBGMSound.Destroy(iSeconds);
			
			// 削除前提で現在の曲のサウンドを無効にする
			mCurrentBGMSound = null;
		}
		
		mCurrentBGM = NONE;
	}
	
	public void CrossFadeBGM<T_ENUM>(T_ENUM iBGM, float iSeconds)
	where T_ENUM: IConvertible
	{
		CrossFadeBGM(iBGM.ToInt32(null), iSeconds);
	}
	/// <summary>
	/// StopBGM(iSeconds) clears the current track first, so PlayBGM's own StopBGM finds nothing and
	/// the new track fades in alongside the old one as it fades out. Crossfading to NONE only fades
	/// out, because PlayBGM then sees NONE as already current.
	/// </summary>
	public void CrossFadeBGM(int iBGM, float iSeconds)
	{
		// 現在再生中の BGM なら
		if(iBGM == mCurrentBGM) return;
		
		// BGM を停止
		StopBGM(iSeconds);
		
		// BGM を再生
		PlayBGM(iBGM, iSeconds);
	}
		
	public void PlaySE<T_ENUM>(T_ENUM iSE)
	where T_ENUM: IConvertible
	{
		PlaySE(iSE.ToInt32(null));
	}
	public void PlaySE(int iSE)
	{
		ST_Sound aSound = PlayGetSound(iSE);
		if(aSound == null) return;
		
		aSound.Destroy(aSound.GetLength());
	}
	public ST_Sound PlayGetSound<T_ENUM>(T_ENUM iSE)
	where T_ENUM: IConvertible
	{
		return PlayGetSound(iSE.ToInt32(null));
	}
	public ST_Sound PlayGetSound(int iSE)
	{
		ST_Sound aSound = Load(mSEs, GetResourcePathSE(iSE));
		if(aSound == null) return null;

		aSound.SetMasterVolume(GetMasterVolumeSE());
		aSound.Play();
		
		return aSound;
	}

	protected override void Initialize()
	{
		mIsBGM = true;
		mIsSE = true;
		mVolumeBGM = 1.0f;
		mVolumeSE = 1.0f;
		// The group parents sit under the manager, which the singleton base keeps across scene
		// loads, so playing sounds carry over as well.
		mBGMs = new GameObject().transform;
		mSEs = new GameObject().transform;
		mCurrentBGM = 0;
		mCurrentBGMSound = null;
		
		mBGMs.name = "BGM";
		mSEs.name = "SE";
		mBGMs.parent = transform;
		mSEs.parent = transform;

		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}
	
	private void UpdateMasterVolumeBGM()
	{
		UpdateMasterVolume(mBGMs, GetMasterVolumeBGM());
	}

	private void UpdateMasterVolumeSE()
	{
		UpdateMasterVolume(mSEs, GetMasterVolumeSE());
	}

	private void UpdateMasterVolume(Transform iSounds, float iVolume)
	{
		ST_Sound[] aSounds = iSounds.GetComponentsInChildren<ST_Sound>();
		foreach(ST_Sound aSound in aSounds)
		{
			aSound.SetMasterVolume(iVolume);
		}
	}

	private ST_Sound Load(Transform iParent, string iResourcePath)
	{
		Transform aResource = ST.Resources.Get<Transform>(iResourcePath);
		if(aResource == null) return null;

		// A prefab without ST_Sound gets one added, and its RequireComponent attribute makes Unity
		// add an AudioSource if none exists.
		Transform aTransform = ST.Unity.Instantiate(aResource, iParent);
		aResource = null;
		
		ST_Sound aSound = aTransform.GetComponent<ST_Sound>();
		if(aSound == null) aSound = aTransform.gameObject.AddComponent<ST_Sound>();
		
		return aSound;
	}
	
	private string GetResourcePathBGM(int iBGM)
	{
		return string.Format(RESOURCE_PATH_FORMAT_BGM, iBGM);
	}
	
	private string GetResourcePathSE(int iSE)
	{
		return string.Format(RESOURCE_PATH_FORMAT_SE, iSE);
	}
}
