/*
 * Runs the in-play HUD of a surfing run and turns screen touches into the player's left and right
 * turning. Each frame, Update tracks one finger per screen half and steers the player. It also
 * follows the active air trick, shows distance pop-ups and refreshes the timer, score and coin
 * labels. Other game code calls the public Set/Start/Finish/Update methods to spawn and remove UI
 * pieces under the locator transforms. Each piece is kept in a field so repeated calls don't
 * duplicate it. StartTrick and FinishTrick bracket one trick at a time through mTrickPlayer.
 * FinishTrick and FinishTubeRideTime write their results into the shared MainResult.
 */
using UnityEngine;
using System.Collections;

public class Menu_Main : Menu_Base
{
	private const string TURN_LEFT_NAME = "TurnLeft";
	private const string TURN_RIGHT_NAME = "TurnRight";

	/// <summary>
	/// Compared against the dismissed menu's name in OnDismissFinish, so the run resumes only when
	/// the pause menu closes.
	/// </summary>
	private const string MENU_NAME_PAUSE = "Menu_Pause"; 
	
	public GameObject Pause;
	public BRIMEVO_String Distance;
	public BRIMEVO_String JumpHeight;
	public BRIMEVO_String Score;
	public BRIMEVO_String Coin;
	public Transform AirTrickLocator;
	public Transform JumpHeightLocator;
	public Transform PopUpLocator;
	/// <summary>
	/// Distance step between "keep going" pop-ups, in the same units as the wave's GetDistance.
	/// </summary>
	public int PopUpSpan;
	public Transform LandingFeedbackLocator;
	public Transform ScoreLocator;
	public Transform SharkAlertLocator;
	public Transform WaveAlertLocator;
	public Transform TrickCutInLocator;
	public Transform TrickNameLocator;
	public Transform TrickRankLocator;
	public Transform TrickBonusLocator;
	public Transform TrickCommandLocator;
	public Transform TrickPhaseLocator;
	public GameObject NextTutorial;
	public GameObject NextDescription;
	public GameObject JumpToTrickHeight;
	public UIButton JumpToTrickHeightBase;
	public Transform JumpToTrickHeightPointer;
	public Transform NewTrickLocator;
	public GameObject Timer;
	public BRIMEVO_String TimeLimit;
	public Transform RemaingSecondsLocator;
	public Transform TubeRideBonusLocator;
	public Transform TubeRideTimerLocator;
	public Transform TubeRideScoreLocator;
	/// <summary>
	/// PauseProcess pauses only while this is true; Awake sets it to true.
	/// </summary>
	private bool mIsPause;
	
	/// <summary>
	/// Finger IDs currently steering left and right; -1 means no finger is held on that side.
	/// </summary>
	private int mTurnLeftFinger;
	private int mTurnRightFinger;

	/// <summary>
	/// Non-null only between StartTrick and FinishTrick; it blocks a second StartTrick and lets the
	/// trick UI methods run.
	/// </summary>
	private PlayerController mTrickPlayer;
	private GameObject mTurnAngleUI;
	/// <summary>
	/// Largest turn angle and jump height seen during the current trick; UpdateTrick only ever
	/// raises them.
	/// </summary>
	private float mTurnAngle;
	private GameObject mJumpHeightUI;
	private float mJumpHeight;
	
	/// <summary>
	/// Distance of the last pop-up shown; it grows in PopUpSpan steps from zero.
	/// </summary>
	private int mPopUpDistance;

	/// <summary>
	/// Current alert level; the level setters rebuild the alert UI only when the level changes.
	/// </summary>
	private int mSharkAlertLevel;
	private Transform mSharkAlert;
	
	private int mWaveAlertLevel;
	private Transform mWaveAlert;
	
	private GameObject mStandbySpecialTrickUI;
	private GameObject mTrickCutInUI;
	private GameObject mTrickRankUI;
	private GameObject mTrickChargeUI;
	private GameObject mTrickFullChargeUI;
	private GameObject mTrickBonusUI;
	private GameObject mNewTrickUI;
	
	private Transform mTubeRideTimer;
	
	/// <summary>
	/// Pause
	/// </summary>
	public void
	SetPause(bool iIs)
	{
		TutorialManager.SetButtons(this.Pause, iIs);
	}
	
	/// <summary>
	/// NextTutorial
	/// </summary>
	public void
	SetNext(bool iIs)
	{
		this.NextTutorial.SetActive(iIs);
	}
	
	/// <summary>
	/// NextTutorial
	/// </summary>
	public void
	SetNextDescription(bool iIs)
	{
		this.NextDescription.SetActive(iIs);
		// The label is cleared when hidden, so a hidden description keeps no stale text.
		this.NextDescription.GetComponent<SpriteText>().Text = iIs ? ST_Singleton<ST_GameStrings>.GetInstance().GetString("Tutorial_Next_Description") : string.Empty;
	}

	public void
	UpdateMaterialItems()
	{
		UI_MaterialItems aMaterial = this.GetComponentInChildren<UI_MaterialItems>();
		if (aMaterial != null)
		{
			aMaterial.UpdateItems();
		}
	}
	
	public void
	Remaining30Seconds()
	{
		// Spawns the hurry-up effect at its locator and plays the 30-second cue together; nothing
		// here keeps or removes the spawned object.
		ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_HurryUp", this.RemaingSecondsLocator);
		
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.SEC30);
	}
	
	public void
	SetJumpToTrickHeight(bool iIs)
	{
		this.JumpToTrickHeight.SetActive(iIs);
	}
	
	public void
	UpdateJumpToTrickHeight(float iCurrent, float iMaxHight)
	{
		// Maps the progress ratio onto the pointer's vertical position: 90% of the base height,
		// centred on the base. With height 200, aHeight is 180, so ratio 0 gives -90, 0.5 gives 0,
		// and 1 (or anything clamped to it) gives +90.
		float aScale = Mathf.Clamp01(iCurrent/iMaxHight);
		float aHeight = this.JumpToTrickHeightBase.height * 0.9f;
		float aOffset = aHeight * aScale - aHeight * 0.5f;
		Vector3 aPosition = this.JumpToTrickHeightPointer.localPosition;
		aPosition.y = aOffset;
		this.JumpToTrickHeightPointer.localPosition = aPosition;
	}
	
	/// <summary>
	/// NewTrick
	/// </summary>
	public void
	SetNewTrick(bool iIs)
	{
		// Showing an already-shown badge or hiding an absent one does nothing, so callers may call
		// this every frame.
		if (iIs && this.mNewTrickUI != null) return;
		if (!iIs && this.mNewTrickUI == null) return;
		
		if (iIs)
		{
			this.mNewTrickUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_NewTrick", this.NewTrickLocator).gameObject;
		}
		else
		{
			Animator aAnimation = this.mNewTrickUI.GetComponent<Animator>();
			if (aAnimation != null)
			{
				aAnimation.Play("FadeOut");
			}
			// The field is cleared right away while the old object fades and is destroyed after 3
			// seconds, so a new badge can be created during the fade.
			Destroy(this.mNewTrickUI, 3.0f);
			this.mNewTrickUI = null;
		}
	}

	public void
	StartTrick(PlayerController iPlayer)
	{
		// Only one trick is tracked at a time; calls are ignored until FinishTrick clears
		// mTrickPlayer.
		if (this.mTrickPlayer != null) return;
		
		this.mTrickPlayer = iPlayer;

		this.mTurnAngleUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_AirTrickScore", this.AirTrickLocator).gameObject;
		this.mJumpHeightUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_JumpHeightScore", this.JumpHeightLocator).gameObject;
		
		this.mTurnAngleUI.transform.localPosition = Vector3.zero;
		this.mJumpHeightUI.transform.localPosition = Vector3.zero;
		
		// Forced update writes the player's current angle and height into the fresh labels even if
		// they are zero.
		this.UpdateTrick(true);
	}

	/// <summary>
	/// Trick
	/// </summary>
	public void
	FinishTrick(AirTrick iTrick, int iTrickScore, bool iSuccess)
	{
		// A finish without a matching StartTrick is ignored.
		if (this.mTrickPlayer == null) return;
		
		if (iSuccess)
		{
			MainResult aResult = SurfingManager.GetResult();
			// The run result keeps the best angle and height across all successful tricks; failed
			// tricks never record theirs.
			if (this.mTurnAngle > aResult.GetTurnAngle())
			{
				aResult.SetTurnAngle(this.mTurnAngle);
			}
			if (this.mJumpHeight > aResult.GetJumpHeight())
			{
				aResult.SetJumpHeight(this.mJumpHeight);
			}
			
			Transform aPlayer = this.mTrickPlayer.GetTransform();
			
			// Play Splash Effect
			Transform aSplashPrefab = (Transform)Resources.Load("Objects/LandingSplash" + SurfingManager.GetSuffixFromSplashType(), typeof(Transform));
			Transform aSplash = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(aSplashPrefab);
			aSplash.parent = aPlayer;
			aSplash.position = aPlayer.position;
			aSplash.rotation = aPlayer.rotation;
			
			aSplashPrefab = null;
			
			AirTurn aTurn = ST_Singleton<AirTurns>.GetInstance().GetAirTurnFromAngle(this.mTurnAngle);
			// The landing score adds the points of the air turn band that the peak angle falls
			// into to the caller's trick score. That sum picks the rating, which gives both the
			// feedback UI and the coins.
			int aTrickScore = iTrickScore + aTurn.ScorePoint;
			
			AirTrickRating aRating = ST_Singleton<AirTrickRatings>.GetInstance().GetAirTrickRatingFromScore(aTrickScore);
			Transform aUIFeedback = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(aRating.GetBaseUIName(), this.LandingFeedbackLocator);
			aUIFeedback.localPosition = Vector3.zero;
			
			aResult.AddScore(aTrickScore);
			aResult.AddTrickCoin(aRating.Coin);
			
			aResult.SetBestTrick(iTrick);
			
			this.StartCoroutine(this.FeedbackProcess(aRating, aUIFeedback, 0.3f));
			
			// 自動消滅させる
			this.StartCoroutine(this.DestroyTrickObject(this.mTurnAngleUI));
			this.StartCoroutine(this.DestroyTrickObject(this.mJumpHeightUI));
		}
		else
		{
			// A failed landing removes the angle and height labels at once, with no feedback.
			Destroy(this.mTurnAngleUI);
			Destroy(this.mJumpHeightUI);
		}
		
		if (this.mTrickFullChargeUI != null)
		{
			Destroy(this.mTrickFullChargeUI.gameObject);
			this.mTrickFullChargeUI = null;
		}
		
		// Resetting here lets the next StartTrick accept a new player.
		this.mTrickPlayer = null;
		this.mTurnAngleUI = null;
		this.mJumpHeightUI = null;
		this.mTurnAngle = 0.0f;
		this.mJumpHeight = 0.0f;
	}

	public void
	SetTrickRank(bool iIs)
	{
		// Hiding removes both the rank and charge widgets; showing creates whichever one is
		// missing.
		if (!iIs)
		{
			if (this.mTrickRankUI != null)
			{
				Destroy(this.mTrickRankUI);
			}
			if (this.mTrickChargeUI != null)
			{
				Destroy(this.mTrickChargeUI);
			}
		}
		else
		{
			if (this.mTrickRankUI == null)
			{
				Transform aTrickRankUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_TrickRank", this.TrickRankLocator);
				this.mTrickRankUI = aTrickRankUI.gameObject;
				ButtonSizeUpdate aSizeUpdate = this.mTrickRankUI.GetComponentInChildren<ButtonSizeUpdate>();
				if (aSizeUpdate != null)
				{
					// The rank badge starts at zero scale and stays invisible until
					// UpdateTrickRank scales it by the jump rate.
					aSizeUpdate.Scale = Vector2.zero;
				}
			}
			
			if (this.mTrickChargeUI == null)
			{
				Transform aChargeUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_TrickChargeDuring", this.TrickRankLocator);
				// The charge effect sits 5 units toward the camera on the rank locator; the
				// full-charge effect uses 15, so it layers separately.
				aChargeUI.localPosition = Vector3.back * 5.0f;
				this.mTrickChargeUI = aChargeUI.gameObject;
			}
		}
	}
	
	public void
	TrickFullCharge()
	{
		// Full charge replaces the charging effect. The full-charge object is removed by
		// FinishTrick.
		if (this.mTrickChargeUI != null)
		{
			Destroy(this.mTrickChargeUI);
		}
	
		if (this.mTrickFullChargeUI == null)
		{
			Transform aFullChargeUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_TrickChargeFull", this.TrickRankLocator);
			aFullChargeUI.localPosition = Vector3.back * 15.0f;
			this.mTrickFullChargeUI = aFullChargeUI.gameObject;
		}
	}
	
	public void
	UpdateTrickRank(string iRank, float iTrickPointRate, float iJumpRate, bool iWithAnimation)
	{
		if (this.mTrickRankUI == null) return;
		
		UI_RingGauge aGauge = this.mTrickRankUI.GetComponentInChildren<UI_RingGauge>();
		if (aGauge != null)
		{
			// Squaring makes the ring fill slowly at first. A rate of 0.5 shows 0.25, and 1.2
			// gives 1.44, which is clamped to 1.
			float aValue = Mathf.Clamp01(iTrickPointRate * iTrickPointRate);
			aGauge.SetValue(aValue);
		}
		
		BRIMEVO_String aRank = this.mTrickRankUI.GetComponentInChildren<BRIMEVO_String>();
		if (aRank != null)
		{
			aRank.SetString(iRank);
		}
		
		ButtonSizeUpdate aSizeUpdate = this.mTrickRankUI.GetComponentInChildren<ButtonSizeUpdate>();
		if (aSizeUpdate != null)
		{
			// The jump rate drives both size and alpha. At 0.5 the badge is half size and half
			// transparent, and at 0 it vanishes.
			aSizeUpdate.Scale = Vector2.one * iJumpRate;
			
			UIButton aButton = aSizeUpdate.GetComponent<UIButton>();
			Color aColor = aButton.Color;
			aColor.a = iJumpRate;
			aButton.Color = aColor;
		}
		
		if (iWithAnimation)
		{
			this.mTrickRankUI.GetComponent<Animator>().SetTrigger("Change");
		}
	}
	
	public void
	SetTrickCutIn(AirTrick iCurrentTrick)
	{
		if (iCurrentTrick != null)
		{
			// A new trick replaces any earlier cut-in at once rather than waiting for its exit
			// animation.
			if (this.mTrickCutInUI != null)
			{
				Destroy(this.mTrickCutInUI);
			}
			Transform aTrickCutInName = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_Trick_CutIn_Name", this.TrickNameLocator);
			SpriteText aTrickName = aTrickCutInName.GetComponentInChildren<SpriteText>();
			if (aTrickName != null)
			{
				aTrickName.Text = iCurrentTrick.GetName();
			}
			// The name banner is not tracked in a field; it removes itself after 5 seconds,
			// whatever happens to the cut-in.
			Destroy(aTrickCutInName.gameObject, 5.0f);
		
			Transform aTrickCutIn = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_Trick_CutIn", this.TrickCutInLocator);
			this.mTrickCutInUI = aTrickCutIn.gameObject;
			BRIMEVO_String aScore = this.mTrickCutInUI.GetComponentInChildren<BRIMEVO_String>();
			if (aScore != null)
			{
				// Thousands separator formatting: 12345 shows as "12,345".
				aScore.SetString(string.Format("{0:#,0}", iCurrentTrick.ScorePoint));
			}
		}
		else
		{
			// Passing null ends the cut-in by playing its "Out" animation and destroying it 2
			// seconds later.
			if (this.mTrickCutInUI != null)
			{
				Animator aAnimator = this.mTrickCutInUI.GetComponent<Animator>();
				if (aAnimator != null)
				{
					aAnimator.Play("Out");
				}
				Destroy(this.mTrickCutInUI, 2.0f);
			}
		}
	}
	
	public void 
	UpdateTrickBonus(int iScore)
	{
		if (this.mTrickCutInUI == null) return;
	
		Animator aAnimator = this.mTrickCutInUI.GetComponent<Animator>();
		if (aAnimator != null)
		{
			// The chain-bonus flag is only ever switched on here.
			if (aAnimator.GetBool("IsChainBonus") == false)
			{
				aAnimator.SetBool("IsChainBonus", true);
			}
		}
		BRIMEVO_String aScore = this.mTrickCutInUI.GetComponentInChildren<BRIMEVO_String>();
		if (aScore != null)
		{
			// Replaces the cut-in's score with the running bonus as plain digits, without the
			// separator SetTrickCutIn uses.
			aScore.SetString(iScore.ToString());
		}
	}

	public void SetTrickBonusDifference(int iDifference , int iLayerIndex)
	{
		// Bonus pop-ups appear only during a trick, because they are placed relative to the
		// tracked player.
		if (this.mTrickPlayer == null) return;

		CameraController aCamera = ST_Singleton<CameraController>.GetInstance();
		if (aCamera == null) return;
		
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// 座標変換
		Vector3 aPosition = aCamera.GetCamera().WorldToScreenPoint(this.mTrickPlayer.transform.position);
		aPosition = aUIManager.ConvertPositionByAspect(aPosition);
		float ix = Mathf.Sin(this.mTurnAngle);
        float iy = Mathf.Cos(this.mTurnAngle);

        // Offsets the pop-up along the sine and cosine of the stored turn angle, with random
        // distances of 130–150 horizontally and 100–130 vertically. This scatters repeated
        // pop-ups.
        aPosition += new Vector3(ix * UnityEngine.Random.Range(130.0f, 150.0f), iy * UnityEngine.Random.Range(100f,130), 0.0f);
        // Each layer index gets its own depth, so overlapping pop-ups don't share a z value.
        aPosition.z = -iLayerIndex;

		Transform aTrickBonus = aUIManager.Create<Transform>("UI_Production_TrickBonus_OneShot");
		aTrickBonus.position = aPosition;
		BRIMEVO_String aText = aTrickBonus.GetComponentInChildren<BRIMEVO_String>();
		if (aText != null)
		{
			aText.SetString(iDifference.ToString());
		}
		Destroy(aTrickBonus.gameObject, 2.0f);
	}

	/// <summary>
	/// SharkAlert
	/// </summary>
	public void
	SetSharkAlertLevel(int iLevel)
	{
		if (iLevel != this.mSharkAlertLevel)
		{
			if (this.mSharkAlert != null)
			{
				Destroy(this.mSharkAlert.gameObject);
				this.mSharkAlert = null;
			}
				
			if (iLevel > 0)
			{
				// Level 1 loads "UI_Production_Danger00" and level 2 loads
				// "UI_Production_Danger01". Level 0 or below only removes the current alert.
				// Sounds exist for levels 1 and 2 only.
				this.mSharkAlert = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(string.Format("UI_Production_Danger{0:00}", (iLevel - 1)), this.SharkAlertLocator);
                if (iLevel == 1)
                {
                    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.SHARK_ALERT_LEVST_1);
                }
                if (iLevel == 2)
                {
                    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.SHARK_ALERT_LEVST_2);
                }
			}
			
			// Stored even when the level is 0, so raising it again later recreates the alert.
			this.mSharkAlertLevel = iLevel;
        }
	}
	
	public void
	SetWaveAlertLevel(int iLevel)
	{
		if (iLevel != this.mWaveAlertLevel)
		{
			if (this.mWaveAlert != null)
			{
				Destroy(this.mWaveAlert.gameObject);
				this.mWaveAlert = null;
			}
				
			if (iLevel > 0)
			{
				// Same scheme as the shark alert: level n loads the tube danger prefab numbered
				// n-1, and 0 clears it.
				this.mWaveAlert = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(string.Format("UI_Production_Danger_Tube{0:00}", (iLevel - 1)), this.WaveAlertLocator);
			}
			
			this.mWaveAlertLevel = iLevel;
		}
	}
	
	public void
	StartTubeRideTime()
	{
		// Creates the countdown and bonus banner only once while a timer object exists. The banner
		// is not tracked here.
		if (this.mTubeRideTimer == null)
		{
			ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			this.mTubeRideTimer = aUIManager.Create<Transform>("UI_Production_TubeRideBonusCountTime", this.TubeRideTimerLocator);
			aUIManager.Create<Transform>("UI_Production_TubeRideBonus", this.TubeRideBonusLocator);
		}
	}
	
	public void
	UpdateTubeRideTimer(float iTime)
	{
		if (this.mTubeRideTimer != null)
		{
			BRIMEVO_String aTimer = this.mTubeRideTimer.GetComponentInChildren<BRIMEVO_String>();
			if (aTimer != null)
			{
				// Truncates to one decimal instead of rounding: 3.47 becomes 34 tenths and shows
				// "3.4".
				float aTime = (int)(iTime * 10.0f) * 0.1f;
				aTimer.SetString(aTime.ToString("0.0"));
			}
		}
	}
	
	public void
	FinishTubeRideTime(float iTime)
	{
		// Times under a tenth of a second award nothing and skip the feedback coroutine, so the
		// timer object is left in place.
		if (iTime < 0.1f) return;

		float aMagnification = ST_Singleton<Stages>.GetInstance().GetCurrentStageDifficulty().TubeRideBonus;
		MainResult aResult = SurfingManager.GetResult();
		// Scores the whole tenths ridden times the stage multiplier, truncated. For example, 2.35
		// s gives 23 tenths, and with 1.5 that is 34.5, so 34 points.
		int aScore = (int)((int)(iTime / 0.1f) * aMagnification);
		aResult.AddScore(aScore);
		
		this.StartCoroutine(this.TubeRideFeedbackProcess(aScore));
	}
	
	private IEnumerator
	TubeRideFeedbackProcess(int iScore)
	{
		Transform aFeedBack = null;
		// A score popup and sound appear only when the timer UI exists and the score is positive.
		// Either way, the timer is removed after one second.
		if (this.mTubeRideTimer != null && iScore > 0)
		{
			ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			aFeedBack = aUIManager.Create<Transform>("UI_Production_TubeRideBonusScore", this.TubeRideScoreLocator);
			BRIMEVO_String aText = aFeedBack.GetComponentInChildren<BRIMEVO_String>();
			aText.SetString("+" + iScore.ToString());
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.TUBE_RIDE_BONUS);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		if (this.mTubeRideTimer != null)
		{
			Destroy(this.mTubeRideTimer.gameObject);
		}
		
		if (aFeedBack != null)
		{
			Destroy(aFeedBack.gameObject);
		}
	}

	private IEnumerator
	FeedbackProcess(AirTrickRating iTrickRating, Transform iFeedback, float iSeconds)
	{
		Transform aShine = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(iTrickRating.GetShineUIName());
		// The shine starts offset to the left by 20% of the base resolution width before it is
		// attached under the score locator.
		aShine.localPosition = Vector3.left * (ST_Settings.GetInstance().BasedResolution.x * 0.2f);
		aShine.parent = this.ScoreLocator;

		yield return new WaitForSeconds(iSeconds);
				
		Vector3 aMove = aShine.localPosition;
		float aAngle = Mathf.PI * 0.5f;
		// Eases the offset to zero over 0.8 s along a quarter sine. At 0.4 s, sin(π/4) ≈ 0.707, so
		// about 29% of the offset remains.
		for (float aSeconds = 0.0f; aSeconds < 0.8f; aSeconds += Time.deltaTime)
		{
			float aSin = Mathf.Sin(aAngle * (aSeconds / 0.8f));
			aShine.localPosition  = aMove * (1.0f - aSin);
			yield return null;
		}
		
		// Snaps exactly to zero, because the loop can end a frame short of it. Then its particles
		// stop emitting.
		aShine.localPosition = Vector3.zero;

		ParticleSystem[] aParticles = aShine.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem aParticle in aParticles)
		{
			aParticle.Stop();
		}
	}

	public override void
	UpdateStatus()
	{
		base.UpdateStatus();
		
		float aTimeLimit = SurfingManager.GetTimeLimit();
		// The timer widget shows only in runs with a positive time limit.
		this.Timer.SetActive(aTimeLimit > 0.0f);
		if (aTimeLimit > 0.0f)
		{
			float aSeconds = SurfingManager.GetTimeLimit() - SurfingManager.GetTime();
			// Clamped so an overrun shows "00:00" instead of negative values. For example, 125.7 s
			// remaining shows "02:05".
			aSeconds = Mathf.Max(aSeconds, 0.0f);
			
			System.TimeSpan aTimeSpan = System.TimeSpan.FromSeconds(aSeconds);
			this.TimeLimit.SetString(string.Format("{0:00}:{1:00}", aTimeSpan.Minutes, aTimeSpan.Seconds));
		}
		
		MainResult aResult = SurfingManager.GetResult();
		if (aResult != null)
		{
			this.Distance.SetString(string.Format("{0:F2}", aResult.GetDistance()));
			this.JumpHeight.SetString(string.Format("{0:F2}", aResult.GetJumpHeight()));
			this.Score.SetString(aResult.GetTotalScore().ToString());
			this.Coin.SetString(aResult.GetTotalCoin().ToString());
		}
	}
	
	// --------------------------------------------------------------------------
	// BRIMEVO_Menu
	// --------------------------------------------------------------------------
	public override bool
	OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// Input is ignored during a scene change or while this menu is disabled. Buttons are
		// matched by GameObject name, and unknown ones go to the base menu.
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene())
		{
			return false;
		}
		
		if (!this.IsEnable()) return false;
		if (iButton.name == "Pause")
		{
			this.PauseProcess();
			return true;
		}
		
		if (iButton.name == "Next")
		{
			ST_Singleton<TutorialManager>.GetInstance().Feedback();
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	protected override void
	OnBack()
	{
	}
	
	protected override bool
	OnEscape()
	{
		// The escape/back key opens the pause menu the same way the Pause button does.
		this.PauseProcess();
		
		return true;
	}
	
	private void
	PauseProcess()
	{
		// Pausing needs an active run; it stops play and then opens the pause menu with this menu
		// as its parent.
		if (!SurfingManager.IsPlaying()) return;
		if (this.mIsPause)
		{
			SurfingManager.Pause();
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu(Menu_Main.MENU_NAME_PAUSE, this);
		}
	}

	protected override void
	OnDismissFinish(BRIMEVO_Menu iMenu)
	{
		base.OnDismissFinish(iMenu);
		if (iMenu.name == Menu_Main.MENU_NAME_PAUSE)
		{
			// Play resumes only when the dismissed menu is the pause menu; other dismissals leave
			// play as it is.
			SurfingManager.Resume();
		}
	}

	protected override void
	Awake()
	{
		base.Awake();
		
		this.mIsPause = true;

		this.mTurnLeftFinger = -1;
		this.mTurnRightFinger = -1;

		this.mTrickPlayer = null;
		this.mTurnAngleUI = null;
		this.mTurnAngle = 0.0f;
		this.mJumpHeightUI = null;
		this.mJumpHeight = 0.0f;
		
		this.mPopUpDistance = 0;
		
		this.mSharkAlertLevel = 0;
		this.mSharkAlert = null;
		
		this.mWaveAlertLevel = 0;
		this.mWaveAlert = null;
	}
	
	protected override void
	Update()
	{
		base.Update();
		
		// Each side passes its current finger so a held finger keeps steering even after it
		// crosses the screen centre.
		int aLeftFinger = SearchFinger(Menu_Main.TURN_LEFT_NAME, this.mTurnLeftFinger);
		int aRightFinger = SearchFinger(Menu_Main.TURN_RIGHT_NAME, this.mTurnRightFinger);
		// A finger found by both sides stays with the side that was already holding it.
		if (aLeftFinger != -1 && aLeftFinger == aRightFinger)
		{
			if (aLeftFinger == this.mTurnLeftFinger)
			{
				aRightFinger = -1;
			}
			else
			{
				aLeftFinger = -1;
			}
		}
		this.mTurnLeftFinger = aLeftFinger;
		this.mTurnRightFinger = aRightFinger;
		
		PlayerController aPlayer = SurfingManager.GetPlayer();
		if (aPlayer != null && aPlayer.GetBoard() != null)
		{
			// Holding both sides, or neither, turns in no direction; exactly one side must be
			// held.
			aPlayer.SetTurnLeft(this.mTurnLeftFinger != -1 && this.mTurnRightFinger == -1);
			aPlayer.SetTurnRight(this.mTurnRightFinger != -1 && this.mTurnLeftFinger == -1);
		}
		
		this.UpdateTrick(false);

		// 『もっとウェーブにのっちゃおう！(仮）』
		WaveController aWave = SurfingManager.GetWave();
		// Pop-ups advance one PopUpSpan per frame. With a span of 100 and the wave at 250, frames
		// show 100, then 200, then stop until 300 is passed. None appear while the player is
		// jumping.
		if (aWave != null && (aWave.GetDistance() - this.mPopUpDistance) > PopUpSpan && !aPlayer.IsJump())
		{
			this.mPopUpDistance += PopUpSpan;
			
			Transform aPopUp = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_DistancePopUp", this.PopUpLocator);
			aPopUp.GetComponentInChildren<BRIMEVO_String>().SetString(this.mPopUpDistance.ToString());
			
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.KEEP_IT_UP);
		}

		// UpdateStatus runs every frame, so the distance, height, score, coin and timer labels
		// stay current.
		this.UpdateStatus();
	}

	private void
	UpdateTrick(bool iForce)
	{
		if (this.mTrickPlayer == null) return;
		
		float aTurnAngle = this.mTrickPlayer.GetTurnAngle();
		// During a trick the labels only rise to new peaks; iForce writes the current values even
		// if they are lower.
		if (iForce || aTurnAngle > this.mTurnAngle)
		{
			this.mTurnAngle = aTurnAngle;
			
			BRIMEVO_String aAngleLabel = this.mTurnAngleUI.GetComponentInChildren<BRIMEVO_String>();
			aAngleLabel.SetString(string.Format("{0:F0}", mTurnAngle));
		}

		float aJumpHeight = this.mTrickPlayer.GetJumpHeight();
		if (iForce || aJumpHeight > this.mJumpHeight)
		{
			this.mJumpHeight = aJumpHeight;
				
			BRIMEVO_String aJumpLabel = this.mJumpHeightUI.GetComponentInChildren<BRIMEVO_String>();
			aJumpLabel.SetString(string.Format("{0:F2}", this.mJumpHeight));
		}
	}

	private static int
	SearchFinger(string iName, int iFingerID)
	{
		// Returns a finger ID for the named side, or -1. Touches whose ray hits a UI-layer
		// collider are skipped, so pressing HUD buttons never steers.
		ST_InputManager aInputManager = ST_Singleton<ST_InputManager>.GetInstance();
		int aTouchCount = aInputManager.GetTouchCount();
		if (aTouchCount > 0)
		{
			Camera aCamera = ST_Singleton<ST_UIManager>.GetInstance().GetCamera();
			LayerMask aMask = ST.Unity.GetLayerMask(ST.Layer.UI);
			for (int aIndex = 0; aIndex < aTouchCount; aIndex++)
			{
				ST_InputManager.Touch aTouch;
				aInputManager.GetTouch(out aTouch, aIndex);
				Ray aRay = aCamera.ScreenPointToRay(aTouch.Position);
				RaycastHit aHit;
				if (!Physics.Raycast(aRay, out aHit, float.PositiveInfinity, aMask))
				{
					// A previously held finger stays valid anywhere on screen until its phase is
					// Ended or Canceled. The loop returns at the first match in touch order, so an
					// earlier new touch on the same half can win.
					if (iFingerID != -1 && iFingerID == aTouch.FingerID)
					{
						// 既に押されていた同一フィンガーIDがあったらそれを有効にする
						if (aTouch.Phase != TouchPhase.Canceled && aTouch.Phase != TouchPhase.Ended)
						{
							return aTouch.FingerID;
						}
					}
					else
					{
						// 左右どっち側かで調べて最初にヒットしたフィンガー
						if (iName == Menu_Main.TURN_LEFT_NAME && aTouch.Position.x < Screen.width * 0.5f)
						{
							return aTouch.FingerID;
						}
		
						if (iName == Menu_Main.TURN_RIGHT_NAME && aTouch.Position.x > Screen.width * 0.5f)
						{
							return aTouch.FingerID;
						}
					}
				}
			}
		}
		
		return -1;
	}

	private IEnumerator
	DestroyTrickObject(GameObject iTrickRating)
	{
		// Skipping one frame lets FinishTrick clear mTrickPlayer before the loop checks it.
		yield return null;
		
		// Waits up to 2 seconds of game delta time, but ends early if a new trick starts, so old
		// labels go before the new ones build up.
		for (float aSeconds = 0.0f; aSeconds < 2.0f; aSeconds += SurfingManager.GetDeltaTime())
		{
			if (this.mTrickPlayer != null) break;
			yield return null;
		}
		
		if (iTrickRating != null)
		{
			Destroy(iTrickRating);
		}
	}
}
