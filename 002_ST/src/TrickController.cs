/*
 * Runs the airborne trick sequence as a five-state machine driven from Update. NONE watches for a
 * high enough jump. CHARGE turns the player's turn angle into trick points and picks the best
 * affordable trick. TRICK_IN slows time and waits on the command UI. TRICK plays queued trick
 * animations with their effects. TRICK_OUT adds the turn bonus until landing returns to NONE. Each
 * transition goes through ChangeState, which only records the request, followed by UpdateState,
 * which runs the entry actions and switches the current state. Entry actions also set a time-scale
 * blend that Update interpolates each frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable, so Unity can save and edit instances inside other serialized objects.
/// </summary>
[Serializable]
public class TrickCommand
{
    public enum Type
    {
        /// <summary>
        /// LEFT is fixed at 0, so RIGHT is 1 and RIGHT_AND_LEFT is 2.
        /// </summary>
        LEFT = 0,
        RIGHT,
        RIGHT_AND_LEFT,
    }

    public float Time;
    public Type Command;
}

/// <summary>
/// RequireComponent makes Unity add these components, which SetUp then fetches with GetComponent.
/// </summary>
[RequireComponent(typeof(PlayerController))]
[RequireComponent(typeof(MotionController))]
public class TrickController : MonoBehaviour
{
	//===================================================================================
	//Constant
	//===================================================================================
	private const float TRICK_POINT_ANGLE_RATE = 0.1f;



	//===================================================================================
	//Private variables
	//===================================================================================
	private	PlayerController	mPlayer;			// [TricでPlayerControllerのオブジェクトが必要]
	private	MotionController	mMotion;			// [TricでMotionnControllerのオブジェクトが必要]
	private	UI_Trick			mUITrick;			// [Tricの遷移を出す]
	private	TrickState			mCurrentState;			// [Tricの現在の状態]
	private	TrickState			mRequestState;			// [Tricの要求状態]
	/// <summary>
	/// Cheapest and dearest trick costs for the board, set in SetUpTrick; the minimum gates locking
	/// in a trick and the maximum scales the charge gauge.
	/// </summary>
	private float				mMinimumExpendTrickPoint;// [ジャンプ中の最小の消費トリックポイント]
	private float				mMaximumExpendTrickPoint;// [ジャンプ中の最大の消費トリックポイント]
	/// <summary>
	/// Points earned during CHARGE from the turn angle and compared against trick costs.
	/// </summary>
	private int					mTrickPoint;
	/// <summary>
	/// Turn angle sampled during TRICK_OUT; it feeds the bonus computed in GetScorePoint.
	/// </summary>
	private	float				mTurnBonusAngle;

	private Queue<AirTrick>		mTrickQueue;		// [積むトリック]

	private	AirTrick[]			mTricks;			// [コマンド可能のトリック]
	private	AirTrick			mChargedTrick;		// [チャージしていたトリック]
	private	AirTrick			mCurrentTrick;		// [実行しているトリック]
	private	int					mScorePoint;		// [入力するトリックポイント]
	/// <summary>
	/// Highest bonus step already shown, so the bonus display and sound fire once per new 30-degree
	/// step.
	/// </summary>
	private	int					mBonusLayer;		// [現在のトリックボーナス]
	/// <summary>
	/// The board's vertical speed when CHARGE began; the charge gauge compares the current upward
	/// speed against it.
	/// </summary>
	private	float				mJumpStartVelocity;	// [ジャンプ開始時の速度]
	private	float				mTrickPowerRate;	// [トリックパワーレート]
	private	float				mTrickBonusRate;	// [トリックボーナスレート]
	private	float				mStateTime;			// [現在の状態の時間]

	/// <summary>
	/// Time-scale blend: each state entry sets From, To and the duration (mScalingTime) and resets
	/// the elapsed time, and Update lerps mCurrentTimeScale until it equals To.
	/// </summary>
	private	float				mScaleTransitionTime;	// [タイムスケールの遷移時間?]
	private	float				mScalingTime;			// [タイムスケールを遷移する時間?]
	private	float				mToTimeScale;			// [タイムスケールを遷移する時間?]
	private	float				mFromTimeScale;			// [タイムスケールを遷移する時間?]
	private	float				mCurrentTimeScale;		// [タイムスケール現在値]

	private	float				mMinRequiredHeightOnTrick;		//[トリック可能な最低高度]
	/// <summary>
	/// Background effect of the running trick, kept so TRICK_OUT can play its fade-out.
	/// </summary>
	private GameObject			mTrickBackground;		// [トリック中に出る雲みたいなの]
	private	float mSeconds;
	// 実行しているトリックの取得
	public AirTrick GetCurrentTrick()
	{
		return this.mCurrentTrick;
	}
	// for UMA
	public bool IsTrickCharge()
	{
		return this.mCurrentState == TrickState.CHARGE;
	}
	// for UMA
	public bool IsTrickInput()
	{
		return this.mCurrentState == TrickState.TRICK_IN;
	}
	// for UMA
	public bool IsTrick()
	{
		return this.mCurrentState == TrickState.TRICK;
	}
	// for UMA
	public bool IsTrickOut()
	{
		return this.mCurrentState == TrickState.TRICK_OUT;
	}
    // 必要最低高度のセット
    public void SetMinRequiredHeightOnTrick(float iValue)
    {
        this.mMinRequiredHeightOnTrick = iValue;
    }
	/// <summary>
	/// トリックのスコアの取得
	/// </summary>
    /// <returns>
    /// a score
    /// </returns>
	public int GetScorePoint()
	{
		if (this.mCurrentTrick == null)
		{
			return 0;
		}

   		// For example, a score of 1000, a bonus rate of 0.5 and a 720-degree turn give a rate of
   		// 1.0, so 2000 is returned; the bonus part is truncated to an int.
   		float rate = this.mTrickBonusRate * (this.mTurnBonusAngle / 360.0f);

		return this.mScorePoint + (int)(this.mScorePoint * rate);
	}

	/// <summary>
	/// Only records the request; nothing changes until UpdateState runs, which each caller does
	/// right after.
	/// </summary>
	public bool ChangeState(TrickState iState)
	{
		this.mRequestState = iState;
		return true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='iCapability'>
	/// I capability.
	/// </param>
	public void SetUp(Capability iCapability)
	{
	    // コンポーネント取得
		this.mPlayer = this.GetComponent<PlayerController>();
        this.mMotion = this.GetComponent<MotionController>();

        // ボードを取得
		var board = iCapability.GetBoard();

        // トリック初期化
		this.SetUpTrick(board.Type);

        // マルチプライヤセット
		this.mTrickPowerRate = iCapability.GetTrickPowerRate();

        // ボーナスマルチプライヤセット
		this.mTrickBonusRate = iCapability.GetTrickBonusRate();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='iBoardType'>
	/// I board type.
	/// </param>
	public void SetUpTrick(BoardType iBoardType)
	{
	    // エアートリックのシングルトンを取得
		var airtricks = ST_Singleton<AirTricks>.GetInstance();

        // トリックの配列をゲット
		this.mTricks = airtricks.GetAirTricks(iBoardType, true);

        // 時期化
		this.mMinimumExpendTrickPoint  = 0;
		this.mMaximumExpendTrickPoint  = 0;

        // 実行可能なトリックポイントを設定する
		foreach (var trick in this.mTricks)
		{
			// 最小のポイント
			if (this.mMinimumExpendTrickPoint <= 0)
			{
				// A zero or negative running minimum is replaced rather than compared, so the
				// first trick seeds it. For example, costs 30, 10 and 50 give a minimum of 10 and
				// a maximum of 50. An empty trick array leaves both at 0.
				this.mMinimumExpendTrickPoint = trick.ExpendTrickPoint;
			}
			else
			{
				this.mMinimumExpendTrickPoint = Mathf.Min(this.mMinimumExpendTrickPoint, trick.ExpendTrickPoint);
			}

			// 最大のポイント
			this.mMaximumExpendTrickPoint = Mathf.Max(this.mMaximumExpendTrickPoint, trick.ExpendTrickPoint);
		}
	}

	/// <summary>
	/// ポイントが与えられた時の実行可能トリックの取得
	/// </summary>
    /// <param name="iTrickPoint">
    /// I trick point.
    /// </param>
    /// <returns>
    /// a trick.
    /// </returns>
	private AirTrick GetExecutableTrick(int iTrickPoint)
	{
        // 一番大きなポイントのトリックを返す
        float maxPoint = 0;
		AirTrick retTrick = null;

		foreach (var one in this.mTricks)
		{
			// For example, costs 10, 30 and 50 with 35 points pick the cost-30 trick. Tricks
			// costing 0 or less are never chosen because maxPoint starts at 0. Ties keep the
			// earlier trick, and null is returned when nothing is affordable.
			if (one.ExpendTrickPoint <= iTrickPoint && one.ExpendTrickPoint > maxPoint)
			{
				maxPoint = one.ExpendTrickPoint;
				retTrick = one;
			}
		}

		return retTrick;
	}

	/// <summary>
	/// 状態更新
	/// </summary>
	private void UpdateState()
	{
		// Each branch is the entry action of the requested state and runs even if that state is
		// already current; only the final comparison decides whether mStateTime restarts.
		if (this.mRequestState == TrickState.NONE)
        {
            // トリックする為に必要な最低高度
            this.mTrickPoint		= 0;
            this.mChargedTrick		= null;
            this.mCurrentTrick		= null;
            this.mScorePoint		= 0;
            this.mTurnBonusAngle 	= 0;

            this.mBonusLayer		= 0;
			this.mToTimeScale		= 1.0f;
			this.mFromTimeScale		= this.mCurrentTimeScale;
			// Time scale returns to 1 over 0.2 seconds, starting from whatever value it has now.
			this.mScalingTime		= 0.2f;
			this.mScaleTransitionTime = 0.0f;

			// ジャンプしているとき(接地していないとき)は重力をかける
			if (this.mPlayer != null)
			{
				// mPlayer is still null when Awake calls this before SetUp, so the gravity reset
				// is skipped on that first call.
				this.mPlayer.SetGravity(Physics.gravity);
			}

			// UI初期化
            if (this.mUITrick != null)
            {
			    // The command UI is shut down on return to NONE, just as on TRICK and TRICK_OUT
			    // entry.
			    this.mUITrick.Terminate();
            }

			// UI更新
            Menu_Main ui = SurfingManager.GetMainMenu();
            if (ui != null)
            {
                ui.SetTrickRank(false);
            }
		}
		else if (this.mRequestState == TrickState.CHARGE)
        {
            // ポイント
			this.mScorePoint		= 0;
			// Score, bonus angle and bonus step restart for each charge; mTrickPoint is rebuilt
			// every frame in Update.
			this.mTurnBonusAngle 	= 0;
            this.mBonusLayer		= 0;	// [現在のトリックボーナス]

			// 開始時高度
			this.mJumpStartVelocity = this.mPlayer.GetBoard ().GetVelocity ().y;

			this.mToTimeScale		= 1.0f;
			this.mFromTimeScale		= this.mCurrentTimeScale;
			this.mScalingTime		= 0.2f;
			this.mScaleTransitionTime = 0.0f;

            // UI更新
            Menu_Main ui = SurfingManager.GetMainMenu();
            if (ui != null)
            {
                ui.SetTrickRank(true);
            }
		}
		else if (this.mRequestState == TrickState.TRICK_IN)
		{
			// 画角を斜め見風に
			var camera = ST_Singleton<CameraController>.GetInstance().GetCamera();
			camera.fieldOfView = 80.0f;	// どちらにしろセットするだけだから Lerp する必要がない

			//トリックに入った時の雲を生成
			var cloud = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_Trick_Start");
            // Vector3.back puts the cloud 5 units along its parent's negative z, and it destroys
            // itself after 5 seconds.
            cloud.localPosition = Vector3.back * 5.0f;
            GameObject.Destroy(cloud.gameObject, 5.0f);

			// Unlike the other states, this blend starts from a fixed 0.7 rather than the current
			// scale and slides to 0.03 over 0.6 seconds; at 0.3 seconds the scale is 0.365.
			this.mToTimeScale		= 0.03f;
			this.mFromTimeScale		= 0.7f;
			this.mScalingTime		= 0.6f;
			this.mScaleTransitionTime = 0.0f;

            // カメラの初期化
			this.mPlayer.Camera_Trick.SetCamera(0.3f);

			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.TRICK_CHANCE);
		}
		else if (this.mRequestState == TrickState.TRICK)
        {
			this.mToTimeScale		= 1.0f;
			this.mFromTimeScale		= this.mCurrentTimeScale;
			this.mScalingTime		= 0.2f;
			this.mScaleTransitionTime = 0.0f;

			// プレイヤーの動きを止める
			this.mPlayer.SetPause(true);

			// カメラ初期化
			this.mPlayer.Camera_Trick_Invoked.SetCamera(0.3f);

			// UI更新
            //Player中央のUI消します
            Menu_Main ui = SurfingManager.GetMainMenu();
            if (ui != null)
            {
                ui.SetTrickRank(false);
            }
            if (this.mUITrick != null)
            {
                this.mUITrick.Terminate();
            }
		}
		else if (this.mRequestState == TrickState.TRICK_OUT)
        {
			this.mToTimeScale		= 1.0f;
			this.mFromTimeScale		= this.mCurrentTimeScale;
			this.mScalingTime		= 0.2f;
			this.mScaleTransitionTime = 0.0f;

			//プレイヤーの動きのポーズ解除
			this.mPlayer.SetPause(false);

			// エフェクト
			if (this.mTrickBackground != null)
			{
				var animators = this.mTrickBackground.GetComponentsInChildren<Animator>();
				foreach (var animator in animators)
				{
					// Only animators whose controller's string form contains Fade are told to play
					// FadeOut; the rest of the effect is left alone.
					if (animator.runtimeAnimatorController.ToString().Contains("Fade"))
					{
						animator.Play("FadeOut");
					}
				}
			}

            // UI更新
			var ui = SurfingManager.GetMainMenu();
            if (ui != null)
            {
                ui.SetTrickRank(false);
            }

			// カメラ初期化
			this.mPlayer.Camera_JumpDown.SetCamera(0.5f);

            // UI初期化
            if (this.mUITrick != null)
            {
                this.mUITrick.Terminate();
            }
		}

		// mStateTime restarts only on a real change of state, so each state's timers in Update
		// count from its entry.
		if (this.mCurrentState != this.mRequestState)
		{
			this.mCurrentState = this.mRequestState;
			this.mStateTime = 0;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
        // While the game is paused nothing advances, including the time-scale blend and the state
        // time.
        if (SurfingManager.IsPause())
        {
            return;
        }

        float dt = ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();

		// 状態時間を更新
		this.mStateTime += dt;

   		// メニューを取得
        Menu_Main menu = SurfingManager.GetMainMenu();

        // タイムスケールを補間
		if (this.mCurrentTimeScale != this.mToTimeScale)
		{
			this.mScaleTransitionTime += dt;

			// Mathf.Lerp clamps its fraction to 0..1, so once the elapsed time passes mScalingTime
			// the scale lands exactly on mToTimeScale and this block stops running.
			this.mCurrentTimeScale = Mathf.Lerp(this.mFromTimeScale, this.mToTimeScale, this.mScaleTransitionTime / this.mScalingTime);

			ST_Singleton<ST_Time>.GetInstance().SetTimeScale(this.mCurrentTimeScale);
		}

		// This branch dereferences mPlayer, so SetUp has to run before the first unpaused frame.
		if(this.mCurrentState == TrickState.NONE)
		{
            // ジャンプトリック計測位置
			if (menu != null)
			{
				menu.SetJumpToTrickHeight(this.mPlayer.IsJumpUp());
			}

            if (this.mPlayer.IsJumpUp() && !this.mPlayer.IsJumpDown())
            {
                // ジャンプ時トリックゲージ
                if (menu != null)
                {
                    menu.UpdateJumpToTrickHeight(this.mPlayer.GetJumpHeight(), this.mMinRequiredHeightOnTrick);
                }

                // ジャンプ中の処理
                // プレイヤーが指定した高さ以上だったらトリック
                if (this.mPlayer.GetJumpHeight() > this.mMinRequiredHeightOnTrick)
                {
                    // Passing the required height while still rising starts charging; the gauge
                    // above shows progress toward that height.
                    this.ChangeState(TrickState.CHARGE);
                    this.UpdateState();
                }
            }
        }
		else if (this.mCurrentState == TrickState.CHARGE)
		{
			//トリックのパワーの計算式 回転角度から取得
			//我々がくるくる回している間に取得
			float point = this.mPlayer.GetTurnAngle() * TRICK_POINT_ANGLE_RATE;
			// For example, a 540-degree turn gives 54 points, and a power rate of 1.5 makes 81;
			// the int cast drops any fraction.
			this.mTrickPoint = (int)(point * this.mTrickPowerRate);

			// プレイヤーがジャンプ中
			if (this.mPlayer.IsJumpUp() && !this.mPlayer.IsJumpDown())
			{
				// UI更新
				if (menu != null)
				{
					// 最大値に対するポイントの割合
					float rate = Mathf.Clamp01(this.mTrickPoint / this.mMaximumExpendTrickPoint);

					// ジャンプの高さの割合
                    float jump = this.mPlayer.GetBoard().GetVelocity().y > 0 ? 1.0f - (this.mPlayer.GetBoard().GetVelocity().y / this.mJumpStartVelocity) : 1.0f;

                    // UIの初期化)
					if (this.mTrickPoint < this.mMinimumExpendTrickPoint)
					{
						// The gauge's rate divides points by the dearest cost, so 81 of 100 fills
						// 0.81. The jump value is 1 minus current over starting upward speed, so 2
						// of 10 gives 0.8, and it counts as full once the board stops rising.
						// Below the cheapest cost, no rank is shown.
						menu.UpdateTrickRank(string.Empty, rate, jump, false);
					}
					else
					{
						// トリックの取得
						var command  = this.GetExecutableTrick(this.mTrickPoint);
						// isUpdate is true only when the affordable trick changes, so the sound
						// and charge effect fire once per rank change rather than every frame.
						var isUpdate = command != null && (this.mChargedTrick == null || command.ID != this.mChargedTrick.ID);
						this.mChargedTrick = command;

						// UIの更新
						menu.UpdateTrickRank(command.TrickRank.ToString(), rate, jump, isUpdate);

                        // ジャンプ力満タン
                        if (jump >= 0.8f)
                        {
                            // A value of 0.8 means the upward speed has dropped to a fifth of its
                            // value at the start of the charge.
                            menu.TrickFullCharge();
                        }

                        //トリックのチャージエフェクト
                        if (isUpdate)
                        {
                            // The sound and the charge effect fire together. The effect path pads
                            // AnimatorStateID to three digits, so ID 7 loads
                            // TrickChargeEffects/TrickCharge_007. The instance is parented to the
                            // player and removed after 2 seconds.
                            ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.TRICK_CHARGE);
							//ChargeEffectの名前
							var charge = string.Format("TrickChargeEffects/TrickCharge_{0:000}", command.AnimatorStateID);
							//リソース取得
                            var chargeEffectPrefab = ST.Resources.Get<Transform>(charge);
							//エフェクトInstantiate
                            var chargeEffect = ST.Unity.Instantiate<Transform>(chargeEffectPrefab, this.mPlayer.transform);
							//のけぞっても正面を向くようにする
	                        chargeEffect.transform.rotation = Quaternion.identity;
							//2秒後自己消滅
							GameObject.Destroy(chargeEffect.gameObject, 2.0f);
                        }
					}
				}
			}
			// プレイヤーがジャンプ中→終了
			else if (!this.mPlayer.IsJumpUp() && this.mPlayer.IsJumpDown())
			{
				// UIの起動中でない && トリックポイントが最低値以上
				if (this.mUITrick != null && !this.mUITrick.IsBoot() && this.mTrickPoint >= this.mMinimumExpendTrickPoint)
				{
                    // Reaching here means the UI exists, is not booted, and the points cover the
                    // cheapest trick; the best affordable trick is picked again from the final
                    // points.
                    this.mChargedTrick = this.GetExecutableTrick(this.mTrickPoint);
                    this.ChangeState(TrickState.TRICK_IN);
                    this.UpdateState();
				}
				else
				{
					// Otherwise the charge is dropped and the jump ends with no trick.
					this.ChangeState(TrickState.NONE);
					this.UpdateState();
				}
				// ジャンプトリック警告
				if (menu != null)
				{
					menu.SetJumpToTrickHeight(false);
				}
			}
		}
		else if(this.mCurrentState == TrickState.TRICK_IN)
		{
            // 画角を斜め見風に
			var camera = ST_Singleton<CameraController>.GetInstance().GetCamera();
            // The lerp fraction is the state time itself, so the view reaches 80 once a second has
            // passed; UpdateState already set 80 on entry.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, 80.0f, this.mStateTime);

			// 状態時間が規定量を経過していなければ何もしない
			if (this.mStateTime > 0.150f)
            {
            	// トリックインコマンドを起動
                this.mUITrick.Boot(this.mChargedTrick.TrickCommands);

            	// 失敗した
				if (this.mUITrick.IsFailed())
				{
					// A failed command input goes straight to TRICK_OUT without any animation;
					// mScorePoint is still 0 from CHARGE, so no bonus is counted there.
					this.ChangeState(TrickState.TRICK_OUT);
					this.UpdateState();

					ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.TRICK_MISS);
				}
				else
				{
					// 成功した
					if (this.mUITrick.IsSucceed())
					{
						// A trick done for the first time is unlocked and flagged new, and its UI
						// flag makes TRICK show the new-trick notice once.
						if (!this.mChargedTrick.IsUnlocked())
						{
							this.mChargedTrick.SetUnlocked(true);
							this.mChargedTrick.SetNew(true);
							this.mChargedTrick.SetNewTrickUI(true);
						}

						// The locked-in trick is queued for TRICK to play; while the UI reports
						// neither failure nor success, this state waits and Boot is called again
						// each frame.
						this.mTrickQueue.Enqueue(this.mChargedTrick);
						this.ChangeState(TrickState.TRICK);
						this.UpdateState();
					}
				}
			}
		}
		else if (this.mCurrentState == TrickState.TRICK)
		{
            // キューが溜まっていたら
            if (this.mTrickQueue.Count > 0)
            {
				// 現在してるトリックが終わっていたら
				if (this.mCurrentTrick == null || !this.mMotion.IsName(this.mCurrentTrick.GetAnimStateName()))
				{
					//次のトリックへ
	                this.mCurrentTrick = this.mTrickQueue.Dequeue();
	                // A new trick starts only when the motion has left the current trick's
	                // animation state, so queued tricks play one after another.
	                this.mMotion.Play(this.mCurrentTrick.GetAnimStateName());

	                // The trick's base score replaces the previous value rather than adding to it.
	                this.mScorePoint = this.mCurrentTrick.ScorePoint;

	                //このプレイでのキー
	                if (this.mCurrentTrick.IsNewTrickUI())
	                {
	                    this.mCurrentTrick.SetNewTrickUI(false);
	                    menu.SetNewTrick(true);
	                }

					//背景エフェクトの生成
					//エフェクトの名前
					var backgroundEffect   = string.Format("TrickBackgrounds/TrickBackground_{0:000}", this.mCurrentTrick.AnimatorStateID);
					//リソースを取得
	                var backgroundEffectPrefab = ST.Resources.Get<Transform>(backgroundEffect);
					//エフェクトインスタンス生成
					var backgroundEffectObj    = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(backgroundEffectPrefab, this.mPlayer.transform.position, Quaternion.identity);
					// Kept so TRICK_OUT can fade this background out.
					this.mTrickBackground = backgroundEffectObj.gameObject;

					//カットインエフェクトの名前
					var cutinEffect   = string.Format("TrickInvokes/TrickInvoke_{0:000}", this.mCurrentTrick.AnimatorStateID);
					//リソース取得
	                var cutinEffectPrefab = ST.Resources.Get<Transform>(cutinEffect);
					ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(cutinEffectPrefab, this.mPlayer.transform.position, Quaternion.identity);

                    // SE
                    var name = string.Format("TRICK_{0:000}", this.mCurrentTrick.AnimatorStateID);
                    // Enum.Parse throws when no SE member has the formatted name, so each
                    // AnimatorStateID used needs a matching sound such as TRICK_007.
                    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>((SE)Enum.Parse(typeof(SE), name));

                    // UI
                    if (menu != null)
                    {
                        menu.SetTrickCutIn(this.mCurrentTrick);
                    }
				}
            }
			// キューが溜まっていない
			else
			{
				// 現在してるトリックが終わった
				if (this.mCurrentTrick == null || !this.mMotion.IsName(this.mCurrentTrick.GetAnimStateName()))
				{
					// With the queue empty and the animation over, TRICK_OUT unpauses the player.
					// Gravity is then set to 3 units upward, which TRICK_OUT replaces with normal
					// gravity after 0.7 seconds of state time or on landing.
					this.ChangeState(TrickState.TRICK_OUT);
					this.UpdateState();

                    // すこし遅れて重力
					this.mPlayer.SetGravity(Vector3.up * 3.0f);
				}
            }
		}
		else if (this.mCurrentState == TrickState.TRICK_OUT)
		{
        	// The bonus is tallied only while airborne and only after a trick actually scored.
        	if (this.mPlayer.IsJump())
            {
                if (this.mScorePoint > 0)
                {
                    this.mTurnBonusAngle = this.mPlayer.GetTurnAngle();
                    if (menu != null)
                    {
						// add is the turn bonus alone: a score of 1000, a bonus rate of 0.5 and a
						// 90-degree turn give 125.
						int add = this.GetScorePoint() - this.mScorePoint;

                        menu.UpdateTrickBonus(this.mScorePoint + add);

						// 基本ボーナス計算
						int bonus = (int)(this.mTurnBonusAngle / 30.0f);
						// The bonus step counts whole 30-degree units of turn, so 90 degrees is
						// step 3. Per-step points use integer division, so 125 over 3 shows 41.
						// Only a step higher than the last one shown triggers the display and the
						// sound.
						if (bonus >= 1 && this.mBonusLayer < bonus)
						{
							// 今回の情報取得
							this.mBonusLayer = bonus;
							var point = add / this.mBonusLayer;

							// 表示
							menu.SetTrickBonusDifference(point, this.mBonusLayer);

							ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.TRICK_BONUS);
						}
                    }

                    // すこし遅らせて重力を戻す
                    if (this.mStateTime >= 0.7f)
                    {
						// ジャンプしているとき(接地していないとき)は重力をかける
						this.mPlayer.SetGravity(Physics.gravity);
                    }
                }
            }
			// 接地
			else
			{
                // Landing clears the bonus step and the cut-in, sets normal gravity even if the
                // 0.7-second restore never ran, and returns to NONE.
                this.mBonusLayer = 0;

                // 表示を隠す
                if (menu != null)
                {
                    menu.SetTrickCutIn(null);
                    menu.SetNewTrick(false);
                }

				this.mPlayer.SetGravity(Physics.gravity);
				this.ChangeState(TrickState.NONE);
				this.UpdateState();
			}
		}

        // 斜め見終了
		if (this.mCurrentState != TrickState.TRICK_IN)
		{
			// Outside TRICK_IN the view eases back toward 60 with a fraction of state time times
			// 0.5, reaching it two seconds into the state.
			ST_Singleton<CameraController>.GetInstance().GetCamera().fieldOfView = Mathf.Lerp(
                ST_Singleton<CameraController>.GetInstance().GetCamera().fieldOfView,
                60,
                this.mStateTime * 0.5f
            );
		}
	}

	/// <summary>
	/// オブジェクト破棄時呼び出し
	/// </summary>
	private void OnDestroy()
	{
        if (this.mUITrick != null)
        {
            // The command UI created in Awake is destroyed together with this controller.
            GameObject.Destroy(this.mUITrick.gameObject);
        }
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Awake()
	{
		// [TricでPlayerControllerのオブジェクトが必要]
        this.mPlayer = null;

		// [TricでMotionnControllerのオブジェクトが必要]
        this.mMotion = null;

		// [Tricの現在の状態]
        this.mCurrentState = TrickState.TRICK_OUT;

		// [Tricの要求状態]
        this.mRequestState = TrickState.NONE;

		// [ジャンプ中の最小の消費トリックポイント]
        this.mMinimumExpendTrickPoint = 0;

		// [ジャンプ中の最大の消費トリックポイント]
        this.mMaximumExpendTrickPoint = 0;

		this.mTrickPoint = 0;
		this.mTurnBonusAngle = 0;

		// [チャージしていたトリック]
        this.mChargedTrick = null;

		// [実行しているトリック]
        this.mCurrentTrick = null;

		// [入力するトリックポイント]
        this.mScorePoint = 0;

		// [現在のトリックボーナス]
        this.mBonusLayer = 0;

		// [現在の状態の時間]
        this.mStateTime = 0;

		// [タイムスケール現在値]
		this.mCurrentTimeScale = 1.0f;
		this.mFromTimeScale = 1.0f;
		this.mToTimeScale = 1.0f;

		// [タイムスケール]
		this.mScaleTransitionTime = 0;

        // メニュー
		Menu_Main menu = SurfingManager.GetMainMenu();

        if (menu != null)
        {
            menu.SetTrickCutIn(null);
    		// The command UI is created only when a main menu exists; without it mUITrick stays
    		// null and CHARGE never moves on to TRICK_IN.
    		this.mUITrick = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Trick>("UI_Trick", menu.TrickCommandLocator);
        }

        // トリック入力
		this.mTrickQueue = new Queue<AirTrick>(); // [積むトリック]

        // トリック無し
		this.ChangeState(TrickState.NONE);
		// Applying NONE here resets the trick values and switches the current state from the
		// initial TRICK_OUT to NONE, while mPlayer is still null.
		this.UpdateState();
    }
}
