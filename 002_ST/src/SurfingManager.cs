/*
 * Runs one surfing play session as a scene-wide singleton, from loading through play to results
 * and teardown. The scene calls Prepare first, then Begin, and finally Finish. Prepare registers
 * number pools, picks the stage, event and challenge, fetches the best score and loads the map. It
 * then creates the menu, wave, trickline, player, optional enemy and camera binder. Begin starts
 * play, after which Update advances time, distance and score each frame until the player fails and
 * End runs the result, upload and retry flow. Finish destroys what Prepare created and releases
 * the map.
 */
using UnityEngine;
using System;
using System.Collections;

public class SurfingManager: ST_Singleton<SurfingManager>
{
	/// <summary>
	/// Starts as a placeholder track; PrepareProcess replaces it with the track named after the
	/// stage ID, and BeginProcess plays that track.
	/// </summary>
	private BGM mBGM = BGM.SURFING_001;
	public static Menu_Main GetMainMenu()
	{ return GetInstance() != null ? GetInstance().mMainMenu : null; }
	private Menu_Main mMainMenu = null;

	public static WaveController GetWave()
	{ return GetInstance() != null ? GetInstance().mWave : null; }
	private WaveController mWave = null;

	public static PlayerController GetPlayer()
	{ return GetInstance() != null ? GetInstance().mPlayer : null; }
	private PlayerController mPlayer = null;

	public static EnemyBase GetEnemy()
	{ return GetInstance() != null ? GetInstance().mEnemy : null; }
	private EnemyBase mEnemy = null;

	/// <summary>
	/// A free-standing transform that follows the player's position through a PositionTracer;
	/// SetCamera binds the camera to it.
	/// </summary>
	private Transform mCameraBinder = null;

	public static void SetAutoRetry(bool iIs) { if (GetInstance() != null) GetInstance().mIsAutoRetry = iIs; }
	public static bool IsAutoRetry() { return (GetInstance() != null) ? (GetInstance().mIsAutoRetry) : (false); }
	private bool mIsAutoRetry = false;

	public static void SetPlaying(bool iIs) { if (GetInstance() != null) GetInstance().mIsPlaying = iIs; }
	public static bool IsPlaying() { return (GetInstance() != null) ? (GetInstance().mIsPlaying) : (false); }
	private bool mIsPlaying = false;

	public static bool IsPause() { return (GetInstance() != null) ? (GetInstance().mIsPause) : (false); }
	private bool mIsPause = false;


	// Time

	public static float GetTime() { return (GetInstance() != null) ? (GetInstance().mTime) : (0.0f); }
	private float mTime = 0.0f;

	/// <summary>
	/// Without an instance this falls back to Unity's frame delta, so callers always get a usable
	/// step.
	/// </summary>
	public static float GetDeltaTime() { return ((GetInstance() != null) ? (GetInstance().mDeltaTime) : (Time.deltaTime)); }
	private float mDeltaTime = 0.0f;

	public static MainResult GetResult() { return GetInstance() != null ? GetInstance().mResult : null; }
	private MainResult mResult = null;

	public static Transform GetCameraBinder() { return GetInstance() != null ? GetInstance().mCameraBinder : null; }

	/// <summary>
	/// The wave distance seen on the last played frame; each frame only the change since this value
	/// is added to the result.
	/// </summary>
	private float mPreviousDistance = 0.0f;
	private Transform mResultUI = null;
	private MaterialItem[] mMaterialItems = null;
	/// <summary>
	/// The challenge that scores are uploaded against. It comes from the current event or from a
	/// CreateChallenge request in PrepareProcess, and it may stay null.
	/// </summary>
	private ServerTypes.Challenge mChallenge = null;
	/// <summary>
	/// Play time limit in seconds from the current event; 0 means the session has no limit.
	/// </summary>
	private float mTimeLimit = 0.0f;
	/// <summary>
	/// Latches so the 30-second warning is shown only once per session.
	/// </summary>
	private bool mIsRemaining30Seconds = false;
	private TricklineController mTrickline = null;
	
	public static float GetTimeLimit() { return GetInstance() != null ? GetInstance().mTimeLimit : 0.0f; }
	/// <summary>
	/// With a limit of 0 this is always false; with a limit of 90, it turns true once mTime reaches
	/// 90.
	/// </summary>
	public static bool IsTimeOver() { return GetInstance () != null && GetInstance().mTimeLimit > 0.0f ? GetInstance().mTime >= GetInstance().mTimeLimit : false; }

	/* Stage */

	public static string GetSuffixFromSplashType()
	{
		// Any splash type not listed falls to the default label and maps to the water suffix.
		switch (GetSplashType())
		{
			default :
			case Stage.SplashType.WATER :
				return "_Water";
			case Stage.SplashType.SAND :
				return "_Sand";
			case Stage.SplashType.MAGMA :
				return "_Magma";
			case Stage.SplashType.SNOW :
				return "_Snow";
			case Stage.SplashType.SPACE :
				return "_Space";
		}
	}

	public static Stage.SplashType GetSplashType()
	{
		Stage aStage = null;
		// Outside the surfing scene the current stage is ignored, so the splash type reads as
		// WATER.
		if (ST_SceneManager.GetInstance().IsCurrentScene(Scene.SURFING))
			aStage = Stages.GetInstance().GetCurrentStage();
		
		return aStage != null ? aStage.Splash : Stage.SplashType.WATER;
	}
	
	// Coin
	public static void GenerateCoin(Transform iLocator)
	{
		// Places a coin at the locator's origin, with no rotation, as a child of the locator.
		CoinController aPrefab = ST.Resources.Get<CoinController>("Objects/Coin");
		CoinController aCoin = ST_SceneManager.GetInstance().Instantiate(aPrefab);
		aCoin.transform.parent = iLocator;
		aCoin.transform.localPosition = Vector3.zero;
		aCoin.transform.localRotation = Quaternion.identity;
		aPrefab = null;
	}

	/// <summary>
	/// Returns false when the lottery picks nothing or the numbered prefab cannot be loaded, and no
	/// object is created in either case.
	/// </summary>
	public static bool TryGenerateMaterialItem(Transform iLocator)
	{
		MaterialItem aMaterialItemInfo = LotteryMaterialItem();
		if (aMaterialItemInfo == null)
			return false;

		// Pads the resource ID to three digits, so ID 7 loads "MaterialItems/MaterialItem_007".
		string aPath = string.Format("MaterialItems/MaterialItem_{0:000}", aMaterialItemInfo.GetResourceID());
		MaterialItemController aPrefab = ST.Resources.Get<MaterialItemController>(aPath);
		if (aPrefab == null)
			return false;

		MaterialItemController aMaterialItem = ST_SceneManager.GetInstance().Instantiate(aPrefab);
		aMaterialItem.SetUp(aMaterialItemInfo);
		aMaterialItem.transform.parent = iLocator;
		aMaterialItem.transform.localPosition = Vector3.zero;
		aMaterialItem.transform.localRotation = Quaternion.identity;
		aPrefab = null;
		return true;
	}

	/// <summary>
	/// Weighted random pick over the current difficulty's material items. Each rate is scaled by
	/// 10000 and truncated to an integer weight.
	/// </summary>
	private static MaterialItem LotteryMaterialItem()
	{
		if (GetInstance().mMaterialItems == null)
			return null;
		
		if (GetInstance().mMaterialItems.Length == 0)
			return null;
		
		// Example: rates 0.5 and 0.25 give weights 5000 and 2500, so the total is 7500. A rate
		// below 0.0001 truncates to weight 0 and can never be picked.
		int aMaxRate = 0;
		foreach (MaterialItem aItem in GetInstance().mMaterialItems)
			aMaxRate += (int)(aItem.Rate * 10000.0f);
		
		// The roll falls in [0, total). If every weight is 0, the roll is 0 and no item passes the
		// check below.
		int aRate = UnityEngine.Random.Range(0, aMaxRate);
		foreach (MaterialItem aItem in GetInstance().mMaterialItems)
		{
			int aNextRate = (int)(aItem.Rate * 10000.0f);
			if (aRate < aNextRate)
				return aItem;
			
			// Walks the cumulative ranges. Rolling 6000 with weights 5000 and 2500 fails the first
			// item, leaves 1000, and picks the second item.
			aRate -= aNextRate;
		}
		
		// Reached only when no weight exceeds the remaining roll, for example when all weights are
		// zero.
		return null;
	}

	/* Camera */

	public static void SetCamera(Vector3 iPosition, Quaternion iRotation) { SetCamera(iPosition, iRotation, 0.0f); }
	/// <summary>
	/// Binds the camera to the shared binder with the given offset and pose, blending over
	/// iSeconds. With no manager instance, a null binder is passed on.
	/// </summary>
	public static void SetCamera(Vector3 iPosition, Quaternion iRotation, float iSeconds)
	{
		CameraController aCamera = ST_Singleton<CameraController>.GetInstance();
		if (aCamera == null)
			return;

		Transform aTransform = null; // Camera will set my binder informatino.
		if (GetInstance() != null)
			aTransform = GetInstance().mCameraBinder;

		aCamera.Bind(aTransform, iPosition, iRotation, iSeconds);
	}

	/* Play */

	public static void Pause()
	{
		// The guard makes repeated Pause calls harmless, so the broadcast is not sent twice.
		if (IsPause())
			return;

		// Tells scene objects to pause before the time scale drops to zero.
		ST_Singleton<ST_SceneManager>.GetInstance().Broadcast("SetPause", true);

		// Stop time.
		GetInstance().mIsPause = true;
		ST_Singleton<ST_Time>.GetInstance().SetTimeScale(0.0f);
	}

	public static void Resume()
	{
		if (!IsPause())
			return;

		ST_Singleton<ST_SceneManager>.GetInstance().Broadcast("SetPause", false);

		// Move time.
		GetInstance().mIsPause = false;
		// Resume always sets the time scale back to 1, whatever it was before Pause.
		ST_Singleton<ST_Time>.GetInstance().SetTimeScale(1.0f);
	}

	public static void Restart()
	{
		// Unpauses first so the reloaded scene starts with the time scale at 1.
		Resume();
		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.SURFING, true);
	}

	public static void Exit(Scene iScene)
	{
		Resume();
		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(iScene, false);
	}

	public static void End(bool iIsTimeUp)
	{
		SurfingManager aInstance = GetInstance();
		// Only the first call after play starts does anything, because EndProcess clears the
		// playing flag. The repeated calls from Update while the player stays failed are therefore
		// ignored.
		if (!IsPlaying())
			return;
		
		Resume();
		// Resumes before starting the end coroutine, because a zero time scale would keep its
		// scaled waits from finishing.
		aInstance.StartCoroutine(aInstance.EndProcess(iIsTimeUp));
	}

	public static void ReflectResult()
	{
		SurfingManager aInstance = GetInstance();
		// Writes the pending result out and then empties it. EndProcess only writes the result and
		// leaves it uncleared.
		aInstance.mResult.ReflectResult();
		aInstance.mResult.ClearResult();
	}

	/// <summary>
	/// Returns the coroutine handle so the caller can yield until loading finishes; Begin and
	/// Update rely on the objects created here.
	/// </summary>
	public YieldInstruction Prepare()
	{
		return StartCoroutine(PrepareProcess());
	}

	public YieldInstruction Finish()
	{
		return StartCoroutine(TerminateProcess());
	}

	/// <summary>
	/// Must follow Prepare, because BeginProcess uses the menu and the wave without null checks.
	/// </summary>
	public void Begin()
	{
		StartCoroutine(BeginProcess());
	}

	/// <summary>
	/// Resets the session state to its defaults before a new session.
	/// </summary>
	protected override void Initialize()
	{
		// Globals.
		mBGM = BGM.SURFING_001;
		
		mMainMenu = null;
		mWave = null;
		mPlayer = null;
		mCameraBinder = null;
		mIsAutoRetry = false;
		mIsPlaying = false;
		mIsPause = false;
		
		mTime = 0.0f;
		mDeltaTime = 0.0f;
		mResult = null;
		
		mPreviousDistance = 0;
		mResultUI = null;
		mTimeLimit = 0.0f;
	}

	// MonoBehaviour

	private void Update()
	{
		// The delta is refreshed before the skip checks, so GetDeltaTime stays current while
		// paused or not playing.
		mDeltaTime = ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		
		// Common condition skip.
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene()) return;
		// Time, score and failure checks run only while playing, not paused, and not switching
		// scenes.
		if (!IsPlaying()) return;
		if (IsPause()) return;
		
		// The wave distance change is added as an absolute value, so movement in either direction
		// raises the distance. BeginProcess seeds mPreviousDistance so the starting distance is
		// not counted.
		mTime += mDeltaTime;

		// Score
		mResult.AddDistance(Mathf.Abs(mWave.GetDistance() - mPreviousDistance));
		mPreviousDistance = mWave.GetDistance();
		mResult.UpdateScore();

		// Menu
		mMainMenu.UpdateStatus();

		// A failed player ends the session at once. It counts as a time-up end only if the clock
		// has reached the limit.
		if (mPlayer.IsFailed())
		{
			End(IsTimeOver());
			return;
		}

		// Time Limit.
		if (mTimeLimit > 0.0f)
		{
			// Example: with a 90-second limit the warning fires on the first frame after 60
			// seconds. A limit under 30 seconds warns on the first frame.
			if (!mIsRemaining30Seconds && mTimeLimit - mTime < 30.0f)
			{
				mIsRemaining30Seconds = true;
				mMainMenu.Remaining30Seconds();
			}
			else if (!mPlayer.IsFailedRequest() && IsTimeOver())
			{
				// Requests the player's time-up only when no failure request is already pending.
				// On a frame where the warning fires, this check waits until the next frame.
				mPlayer.TimeUp();
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.TIME_UP);
			}	
		}
	}

	private IEnumerator BeginProcess()
	{
		// Start play.
		ST_Singleton<ST_SoundManager>.GetInstance().PlayBGM(mBGM);

		mMainMenu.UpdateStatus();
		// Seeds the distance baseline so Update counts only movement made after play begins.
		mPreviousDistance = mWave.GetDistance();
		if (mEnemy != null)
			mEnemy.SetEnabled(true);
		ST_Singleton<TutorialManager>.GetInstance().BootTutorial();

		// Play starts before the intro UI, so the 2-second wait below does not hold back scoring.
		mIsPlaying = true;
		mWave.SetPlaying(true);

		// The start and guide banners appear only when no tutorial is running.
		if (!ST_Singleton<TutorialManager>.GetInstance().IsEnabled())
		{
			ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_PlayStart");
			yield return new WaitForSeconds(2.0f);
			ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_PlayGuide");
		}
	}
	
	private IEnumerator EndProcess(bool iIsTimeUp)
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ServerManager aServerManager = ST_Singleton<ServerManager>.GetInstance();

		// Disables the enemy first so it stops acting while the result plays out.
		if (ST_Singleton<SurfingManager>.GetInstance().mEnemy != null)
			ST_Singleton<SurfingManager>.GetInstance().mEnemy.SetEnabled(false);
		mIsPlaying = false;

		// Saves progress before any wait, so the result is kept even if the scene changes during
		// the waits.
		mResult.ReflectResult();
		mResult.SaveGamePlayer();

		if (iIsTimeUp)
		{
			aUIManager.Create<Transform>("UI_Production_TimeUp");
			yield return new WaitForSeconds(1.5f);		
		}
		else
		{
			yield return new WaitForSeconds(1.0f);		
		}
		
		// With auto-retry on, the stage reloads right away and the result menu, upload and
		// leaderboard report are skipped.
		if (mIsAutoRetry)
		{
			Restart();
		}
		else
		{
			ST_Singleton<ST_SoundManager>.GetInstance().PlayBGM(BGM.RESULT);
			mMainMenu.Terminate();

			aUIManager.BootMenu("Menu_Result", gameObject);
			Menu_Result aMenuResult = aUIManager.GetMenu<Menu_Result>("Menu_Result");
			aMenuResult.SetMainResult(mResult);

			// Score upload and leaderboard reporting happen only after the surfing tutorial is
			// finished.
			if (ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.SURFING)
			)
			{
				// Upload Score to Server
				if (ST_Singleton<SocialManager>.GetInstance().IsConnected())
				{
					// Stays false when there is no challenge, so a connected player without a
					// challenge also sees the upload-failed dialog.
					bool aIsUpload = false;
					if (mChallenge != null)
					{
						ServerTypes.Event aEvent = ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent();
						if (aEvent != null)
						{
							ServerAPIs.UpdateEventScore aUpdateEventScore = ServerAPIs.UpdateEventScore.Create(aEvent.GetID(), mChallenge, mResult.GetTotalScore(), null);
							aServerManager.Request(aUpdateEventScore);
							while (!aUpdateEventScore.IsDone())
								yield return null;

							aIsUpload = !aUpdateEventScore.IsError() &&
										aUpdateEventScore.GetErrorCode() == 0;
						}
						else
						{
							ServerAPIs.UpdateStageScore aUpdateStageScore =
								ServerAPIs.UpdateStageScore.Create(mChallenge, mResult.GetTotalScore(), null);
							aServerManager.Request(aUpdateStageScore);
							while (!aUpdateStageScore.IsDone())
								yield return null;

							aIsUpload = !aUpdateStageScore.IsError() &&
										aUpdateStageScore.GetErrorCode() == 0;
						}
					}

					// Shows the dialog over the result menu when the request failed, returned a
					// nonzero error code, or never ran.
					if (!aIsUpload)
					{
						string aMessage =
							ST_Singleton<ST_GameStrings>.GetInstance().GetString("Server_UploadScoreFailed");
						aUIManager.BootCommonDialogOK(aMenuResult.gameObject, aMessage);
					}
				}

				// Report GameServer
				Stage.Difficulty aDifficulty = Stages.GetInstance().GetCurrentStageDifficulty();
				// The leaderboard report does not depend on the server upload; it needs only a
				// non-empty leaderboard ID.
				string aLeaderboardID = aDifficulty != null ? aDifficulty.GetLeaderboardID() : null;
				if (!string.IsNullOrEmpty(aLeaderboardID))
					ST_Singleton<ST_GameServices>.GetInstance().ReportScore(aLeaderboardID, mResult.GetTotalScore());
			}

		}
	}
	
	private IEnumerator PrepareProcess()
	{
		// Create pool.
		ST_ResourcePoolManager aPoolManager = ST_Singleton<ST_ResourcePoolManager>.GetInstance();

		#region '점수'

		ST_ResourcePool aPool = null;
		// Each digit image gets its own pool under the "Score" group, with the given number of
		// copies reserved ahead of use.
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/0"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/1"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/2"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/3"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/4"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/5"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/6"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/7"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/8"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/9"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "CommonNumbers/Dot"); aPool.Reserve(4);

		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/0"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/1"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/2"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/3"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/4"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/5"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/6"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/7"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/8"); aPool.Reserve(32);
		aPool = aPoolManager.RegisterResource("Score", "BonusTotalNumbers/9"); aPool.Reserve(32);
		
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/0"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/1"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/2"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/3"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/4"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/5"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/6"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/7"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/8"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/9"); aPool.Reserve(5);
		aPool = aPoolManager.RegisterResource("Score", "JumpHeightNumbers/Dot"); aPool.Reserve(1); 

		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/0"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/1"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/2"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/3"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/4"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/5"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/6"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/7"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/8"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/9"); aPool.Reserve(4);
		aPool = aPoolManager.RegisterResource("Score", "AirTrickScoreNumbers/Degree"); aPool.Reserve(1);
		#endregion

		// Falls back to stage 1 when no stage was chosen before entering the scene.
		Stages aStages = Stages.GetInstance();
		if (aStages.GetCurrentStage() == null)
			aStages.SetCurrentStage(aStages.GetStage(1));

		Stage aStage = aStages.GetCurrentStage();
		Stage.Difficulty aDifficulty = aStages.GetCurrentStageDifficulty();

		int aServerStageID = 0;
		mTimeLimit = 0.0f;

		RALRANOR.EventManager aEventManager = ST_Singleton<RALRANOR.EventManager>.GetInstance();
		ServerTypes.Event aEvent = aEventManager.GetCurrentEvent();
		// An active event supplies the server stage ID and the time limit. Without one, the ID
		// comes from the stage and its difficulty level, and there is no limit.
		if (aEvent != null)
		{
			aServerStageID = aEvent.GetStageID();
			mTimeLimit = aEvent.GetPlayTime();
			
			// Takes the event's challenge and clears it from the event manager, so it is handed
			// over only once.
			mChallenge = aEventManager.GetChallenge();
			aEventManager.SetChallenge(null);
		}
		else
		{
			aServerStageID = ServerManager.StageToServerID(aStage.GetID(), Stages.GetLevel(aStages.GetDifficulty()));
		}

		//!@ Create Challenge
		if (mChallenge == null && ST_Singleton<SocialManager>.GetInstance().IsConnected())
		{
			// Asks for a new challenge only when none was handed over and the player is connected.
			// The result may still be null.
			ServerAPIs.CreateChallenge aCreateChallenge = ServerAPIs.CreateChallenge.Create(aServerStageID, null);
			ST_Singleton<ServerManager>.GetInstance().Request(aCreateChallenge);
			while (!aCreateChallenge.IsDone())
				yield return null;

			mChallenge = aCreateChallenge.GetChallenge();
		}
		
		//!@ Get Score
		int aOldScore = aDifficulty.GetHighScore();
		
		ServerAPIs.GetStageRanking aGetStageRanking = new ServerAPIs.GetStageRanking();
		aGetStageRanking.Initialize(aServerStageID, null);
		ST_Singleton<ServerManager>.GetInstance().Request(aGetStageRanking);
		while (!aGetStageRanking.IsDone()) yield return null;
		// Keeps the higher of the local and server scores. A failed ranking request leaves the
		// local high score in place.
		if (!aGetStageRanking.IsError())
			aOldScore = Mathf.Max(aGetStageRanking.Get().GetScore(), aOldScore);
		
		// 결과 세팅.
		mResult = new MainResult(aOldScore);
		
		// Valiable initialize.
		mIsRemaining30Seconds = false;
		// The lottery reads these items for every material item drop during play.
		mMaterialItems = aDifficulty.MaterialItems;
		
		// Map.
		yield return MapManager.Load(aStage.ID);
		
		// Menu.
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// Fetches the main menu before booting it, so mMainMenu is set before Update or
		// BeginProcess use it.
		mMainMenu = aUIManager.GetMenu<Menu_Main>("Menu_Main", true);
		
		// 메뉴 스테이트.
		yield return null;
		aUIManager.BootMenu("Menu_Main", gameObject);
		
		// Wave.
		yield return null;
		// Wave prefabs are named by three-digit stage ID, so stage 12 loads "Waves/Wave_012". The
		// yields between steps spread loading across frames.
		Transform aResource_Wave = PrepareResource("Waves/Wave_" + aStage.ID.ToString("000"));
		yield return null;
		mWave = PrepareInstance<WaveController>(aResource_Wave);
		yield return null;
		
		mWave.SetUp(aDifficulty);
		aResource_Wave = null;
		yield return null;

		// Trickline controller
		Vector3 aTricklinePosition = Vector3.up * 300.0f;
		Transform aResource_Trickline = PrepareResource("Objects/TricklineController");
		yield return null;
		mTrickline = PrepareInstance<TricklineController>(aResource_Trickline);
		mTrickline.SetUp(aDifficulty.MinRequiredHeightOnTrick);
		mTrickline.transform.position = aTricklinePosition;
		aResource_Trickline = null;
		yield return null;

		// Player.
		Transform aResource_Player = PrepareResource("Objects/Player");
		yield return null;
		mPlayer = PrepareInstance<PlayerController>(aResource_Player);
		yield return null;
		mPlayer.transform.localPosition = Vector3.zero;
		// Turns the player -90 degrees about Y. The scale is copied from the prefab because
		// PrepareInstance sets only position and rotation.
		mPlayer.transform.localRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
		mPlayer.transform.localScale = aResource_Player.localScale;
		mPlayer.SetUp();
		aResource_Player = null;
		yield return null;
		
		// Enemy.
		if (aDifficulty.EnemyType != Stage.EnemyType.NONE)
		{
			String aResourceName = String.Empty;
			Vector3 aSpawnPosition = Vector3.zero;
			Vector3 aSpawnRotation = Vector3.zero;
			switch (aDifficulty.EnemyType)
			{
				case Stage.EnemyType.SHARK :
					aResourceName = "Enemies/Shark";			
					aSpawnPosition = Vector3.forward * 2.0f;
					aSpawnRotation = Vector3.up * -90.0f;
					break;
				case Stage.EnemyType.DRAGON :
					aResourceName = "Enemies/Dragon";
					aSpawnPosition = Vector3.forward * 2.0f;
					aSpawnRotation = Vector3.up * -90.0f;
					break;
				case Stage.EnemyType.CROCODILE :
					aResourceName = "Enemies/Crocodile";
					aSpawnPosition = Vector3.forward * 2.0f;
					aSpawnRotation = Vector3.up * -90.0f;
					break;
				case Stage.EnemyType.SAND_WARM :
					aResourceName = "Enemies/Sandwarm";
					aSpawnPosition = Vector3.forward * 2.0f;
					aSpawnRotation = Vector3.up * -90.0f;
					break;
				case Stage.EnemyType.GOLEM :
					aResourceName = "Enemies/Golem";
					// The golem spawns much further ahead than the enemies at 2 units. The comet
					// spawns off to the side and above, turned 150 degrees.
					aSpawnPosition = Vector3.forward * 60.0f;
					aSpawnRotation = Vector3.zero;
					break;
				case Stage.EnemyType.COMET :
					aResourceName = "Enemies/Comet";
					aSpawnPosition = new Vector3(-30.0f, 35.0f, 100.0f);
					aSpawnRotation = Vector3.up * 150.0f;
					break;
				default:
					break;
			}

			// An enemy type with no entry in the switch leaves the name empty, so no enemy is
			// created and mEnemy keeps its previous value.
			if (aResourceName.Length > 0)
			{
				Transform aResource_Enemy = PrepareResource(aResourceName);
				yield return null;
				mEnemy = PrepareInstance<EnemyBase>(aResource_Enemy);
				yield return null;
				
				mEnemy.transform.localPosition = aSpawnPosition;
				mEnemy.transform.localRotation = Quaternion.Euler(aSpawnRotation);
				mEnemy.transform.localScale = aResource_Enemy.localScale;
				mEnemy.SetUp();
				mEnemy.SetAttackIntervalMin(aDifficulty.AttackIntervalMin);
				mEnemy.SetAttackIntervalMax(aDifficulty.AttackIntervalMax);
				aResource_Enemy = null;
				yield return null;
			}
		}
				
		// Camera.
		mCameraBinder = new GameObject("CameraBinder").transform;
		// Parenting and then unparenting places the binder at the player's world pose while
		// keeping it out of the player's hierarchy.
		mCameraBinder.parent = mPlayer.transform;
		mCameraBinder.localPosition = Vector3.zero;
		mCameraBinder.localRotation = Quaternion.identity;
		mCameraBinder.localScale = Vector3.one;
		// From here on the PositionTracer keeps the binder on the player's position.
		mCameraBinder.parent = null;

		PositionTracer aTracer = mCameraBinder.gameObject.AddComponent<PositionTracer>();
		aTracer.SetTarget(mPlayer.transform);

		CameraController aCamera = ST_Singleton<CameraController>.GetInstance();
		aCamera.SetArea(MapManager.GetCameraArea());
		aCamera.GetCamera().fieldOfView = 60.0f;
		
		// 에셋 소유권 이전.
		
		yield return new WaitForSeconds(0.1f);
		// Frees assets left unused after loading, then forces a garbage collection before play.
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		yield return null;
		
		// Effect.
		yield return new WaitForSeconds(0.5f);
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		string aTarget = string.Format("SURFING_{0:000}", aStage.ID);
		// Builds the track name from the three-digit stage ID. For stage 5, "SURFING_005" must be
		// a BGM member, or Enum.Parse throws.
		mBGM = (BGM)(int)System.Enum.Parse(System.Type.GetType("BGM"), aTarget);
		aSoundManager.PlayBGM(mBGM);
		aSoundManager.StopBGM();

		yield return null;
	}
	
	private IEnumerator TerminateProcess()
	{
		// 메뉴.
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// Closes the pause, result and main menus in turn, waiting for each one.
		yield return aUIManager.TerminateAndWaitMenu("Menu_Pause");
		yield return aUIManager.TerminateAndWaitMenu("Menu_Result");
		yield return aUIManager.TerminateAndWaitMenu("Menu_Main");

		// 카메라.
		CameraController aCamera = ST_Singleton<CameraController>.GetInstance();
		// Unbinds the camera before destroying the binder it follows.
		aCamera.Unbind();
		yield return null;

		// 카메라 타깃.
		TerminateInstance(ref mCameraBinder);
		yield return null;

		// 플레이어.
		TerminateInstance(ref mPlayer);
		yield return null;

		// 적.
		TerminateInstance(ref mEnemy);
		yield return null;

		// Trickline.
		TerminateInstance(ref mTrickline);
		yield return null;

		// 결과 UI.
		if (mResultUI != null)
		{
			UnityEngine.Object.Destroy(mResultUI.gameObject);
			mResultUI = null;
		}
		
		// Releases the map only after every spawned object has been destroyed.
		aUIManager.DestroyUnusedMenus();
		yield return null;
		
		yield return MapManager.Release();
	}

	/* Prepare */

	private Transform PrepareResource(string iResourcePath)
	{
		// Returns null when nothing of Transform type exists at the path.
		return (Transform)Resources.Load(iResourcePath, typeof(Transform));
	}

	private T_TYPE PrepareInstance<T_TYPE>(Transform iResource) where T_TYPE: Component
	{
		return PrepareInstance<T_TYPE>(iResource, iResource.localPosition);
	}

	private T_TYPE PrepareInstance<T_TYPE>(Transform iResource, Vector3 iPosition) where T_TYPE: Component
	{
		// Spawns at the given position, using the prefab's own local rotation.
		Transform aInstance = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(iResource, iPosition, iResource.localRotation);
		iResource = null;
		
		return aInstance.GetComponent<T_TYPE>();
	}

	private void TerminateInstance<T_TYPE>(ref T_TYPE iInstance) where T_TYPE: Component
	{
		// Null fields are skipped, so teardown works for objects that were never created, such as
		// a missing enemy.
		if (iInstance == null)
			return;

		UnityEngine.GameObject.Destroy(iInstance.gameObject);
		// Clears the caller's field through ref, so later null checks see the object as gone.
		// Unity's Destroy itself takes effect at the end of the frame.
		iInstance = null;
	}
}
