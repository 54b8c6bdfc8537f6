/*
 * Drives one surfer on a wave each frame. SetUp builds the surfer and board through PlayerBuilder,
 * instantiates a board prefab, parents this transform under it, adds a TrickController and places
 * the board from StartPoint scaled by the wave height. State changes happen in two steps:
 * ChangeState only records a requested state, Update reads the board, wave and motion to request
 * new states (paddling, take-off, ride, turns, stumble, failure), and UpdateState at the end of
 * Update applies side effects and copies the request into the current state. Update also tracks
 * jump height and in-air turning, and drives turn effects, sounds, camera presets and main-menu
 * alerts and timers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤー
/// </summary>
[RequireComponent(typeof(PlayerBuilder))]
public class PlayerController : MonoBehaviour
{
    //======================================================================
    // 定数
    //======================================================================

    /// <summary>湾曲の最下点[°]</summary>
    private const float TURN_BOTTOM = 180.0f;
    /// <summary>湾曲の左向き点[°]</summary>
    private const float TURN_LEFT_POINT = 270.0f;
    /// <summary>湾曲の右向き点[°]</summary>
    private const float TURN_RIGHT_POINT = 90.0f;
    /// <summary>着地可能な角度[度]</summary>
    private const float LANDING_ANGLE = 42.0f;
    /// <summary>地面の高さ[m]</summary>
    private const float GROUND_Y = 0.0f;
    /// <summary>水没判定に使用する海中Ｚ</summary>
    public const float UNDER_Z = -2.9f;
    /// <summary>
    /// チューブライド成功時に残り時間に増える秒数
    /// </summary>
    private const float TUBE_RIDE_BONUS_SECONDS = 2.0f;
    /// <summary>ボード生成時に使用するリソースのパス</summary>
    private const string BOARD_RESOURCE_PATH = "Objects/Board";


    //======================================================================
    // フィールド
    //======================================================================

    //----------------------------------------------------------------------
    // 公開
    //----------------------------------------------------------------------

    /// <summary>初期位置[波単位]</summary>
    public Vector3 StartPoint;
    /// <summary>初期ボード角度</summary>
    public float InitialAngle;
    /// <summary>初期ボード速度</summary>
    public float InitialSpeed;
    /// <summary>カメラ設定（基本）</summary>
    public CameraSettings Camera_Base;
    /// <summary>カメラ設定（パドリング）</summary>
    public CameraSettings Camera_Paddling;
    /// <summary>カメラ設定（ジャンプアップ）</summary>
    public CameraSettings Camera_JumpUp;
    /// <summary>カメラ設定（ジャンプダウン）</summary>
    public CameraSettings Camera_JumpDown;
    /// <summary>カメラ設定（チューブライド）</summary>
    public CameraSettings Camera_TubeRide;
    /// <summary>カメラ設定（失敗）</summary>
    public CameraSettings Camera_Failed;
    /// <summary>カメラ設定（トリック）</summary>
    public CameraSettings Camera_Trick;
    /// <summary>カメラ設定（トリック直後）</summary>
    public CameraSettings Camera_Trick_Invoked;


    //----------------------------------------------------------------------
    // 内部
    //----------------------------------------------------------------------

    /// <summary>このトランスフォーム</summary>
    private Transform mTransform;
    /// <summary>サーファー</summary>
    Capability mCapability;
    /// <summary>ボード</summary>
    private BoardController mBoard;
    /// <summary>サーファー生成制御</summary>
    private PlayerBuilder mBuilder;
    /// <summary>モーション制御</summary>
    private MotionController mMotion;
    /// <summary>トリック</summary>
    private TrickController mTrick;
    /// <summary>起こしたい状態</summary>
    private PlayerState mRequestState;
    /// <summary>現在の状態</summary>
    private PlayerState mCurrentState;
    /// <summary>開始フラグ</summary>
    private bool mIsStart;
    /// <summary>チューブライド波乗りラインで波乗り中</summary>
    private bool mIsTubeRide;
    /// <summary>ジャンプアップ状態</summary>
    private bool mIsJumpUp;
    /// <summary>ジャンプダウン状態</summary>
    private bool mIsJumpDown;
    /// <summary>湾曲角度[°]</summary>
    private float mTurnAngle;
    /// <summary>湾曲状態遷移フレーム[°]</summary>
    private float mDeltaAngle;
    /// <summary>ジャンプ始点[m]</summary>
    private float mJumpHeightBase;
    /// <summary>ジャンプ高度[m]</summary>
    private float mJumpHeight;
    /// <summary>湾曲光エフェクト</summary>
    private Transform mTurnLight;
    /// <summary>湾曲移動SE</summary>
    private ST_Sound mTurnSE;
    /// <summary>失敗時の水飛沫生成フラグ</summary>
    private bool mIsFailedSplash;
    /// <summary>ポーズ中か？</summary>
    private bool mIsPause;
    /// <summary>ボードの位置</summary>
    private Transform mBoardLocator;
    /// <summary>波のドキドキ音声</summary>
    private ST_Sound mWaveSE;
    /// <summary>セットアップ中か？</summary>
    private bool mIsInSetUp;
    /// <summary>チューブライド経過時間</summary>
    private float mTubeRideSeconds;


    //======================================================================
    // メソッド
    //======================================================================

    #region 公開
    /// <summary>
    /// コンポーネントを初期化
    /// </summary>
    public void SetUp()
    {
        // Takes the capability of the GamePlayer singleton's current surfer and runs the full
        // setup with it.
        SetUp( ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().GetCapability() );
    }

    /// <summary>
    /// コンポーネントを初期化
    /// </summary>
    public void SetUp( Capability iCapability )
    {
        // While this flag is set, Update returns before touching the board, motion or state. It is
        // cleared only at the end of this method.
        mIsInSetUp = true;
        mCapability = iCapability;

        //========================================
        // サーファー、ボードを生成
        //========================================
        mBuilder.Commit( mCapability );
        // The board model and motion controller are read from the builder after Commit has built
        // the surfer and board for this capability.
        Transform aModelBoard = mBuilder.GetBoardModel();
        mMotion = mBuilder.GetMotion();

        // The board prefab is loaded from Resources and instantiated through the scene manager,
        // then given the built model. Auto update is turned off here so that Update drives it
        // through UpdateBoard; both failure states turn it back on.
        BoardController aBoard = (BoardController)Resources.Load( BOARD_RESOURCE_PATH, typeof( BoardController ) );
        mBoard = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<BoardController>( aBoard );
        mBoard.SetUp( aModelBoard );
        mBoard.SetAutoUpdate( false );
        // ボードをプレイヤーの親にする
        Transform aTransformBoard = mBoard.GetTransform();
        // With zero local offset and identity rotation, this transform follows the board exactly.
        // FAILED_RIDE later moves it to the board's parent.
        GetTransform().parent = aTransformBoard;
        GetTransform().localPosition = Vector3.zero;
        GetTransform().localRotation = Quaternion.identity;

        // The TrickController is added at runtime, so IsTrickCharge, IsTrickInput and IsTrick
        // return false until this point. The stage difficulty supplies its minimum height for
        // tricks.
        TrickController aTrick = gameObject.AddComponent<TrickController>();
        aTrick.SetUp( mCapability );
        Stage.Difficulty aDifficulty = ST_Singleton<Stages>.GetInstance().GetCurrentStageDifficulty();
        aTrick.SetMinRequiredHeightOnTrick( aDifficulty.MinRequiredHeightOnTrick );
        mTrick = aTrick;

        //========================================
        // サーファー、ボードを波に合わせて配置
        //========================================
        WaveController aWave = SurfingManager.GetWave();
        // StartPoint is in wave units, so it is scaled by the wave height and lifted 0.2 up. For
        // example, StartPoint (0,1,0.5) with height 4 gives local position (0,4.2,2).
        aTransformBoard.localPosition = (StartPoint * aWave.GetHeight()) + (Vector3.up * 0.2f);

        //========================================
        // 初期化
        //========================================
        mTurnAngle = 0.0f;
        mJumpHeightBase = 0.0f;
        mJumpHeight = 0.0f;

        // Requesting PADDLING before UpdateStatus makes UpdateStatus set both board speed limits
        // to 0. mCurrentState changes only when UpdateState runs in a later Update.
        ChangeState( PlayerState.PADDLING );
        UpdateStatus();

        // ボード初期状態を波に合わせて固定
        mBoard.RideWave( 1.0f );
        mBoard.SetAngle( InitialAngle );
        mBoard.SetSpeed( InitialSpeed );

        mIsInSetUp = false;
    }

    /// <summary>
    /// ステータスを再計算する
    /// <para>サーファー、ボードが変更された場合に呼び出す</para>
    /// </summary>
    public void UpdateStatus()
    {
        // Before SetUp assigns a capability, the method does nothing.
        if( mCapability == null )
        {
            return;
        }
        mCapability.UpdateCapability();

        // 最低速度最高速度よりも速く設定しておくと、ボードが初期化され最高速度固定になるので対応
        bool aUseInitMinMaxSpeed = mRequestState == PlayerState.PADDLING;
        Stage.Difficulty aDifficulty = ST_Singleton<Stages>.GetInstance().GetCurrentStageDifficulty();
        mBoard.SetSpeedMin( !aUseInitMinMaxSpeed ? mCapability.GetMinSpeed() : 0.0f );
        mBoard.SetSpeedMax( !aUseInitMinMaxSpeed ? mCapability.GetMaxSpeed() : 0.0f );
        // Acceleration and deceleration are scaled by the stage difficulty factors; for example,
        // acceleration 3 with AccelerationPlus 1.5 gives 4.5. Turn values pass through unscaled.
        mBoard.SetAcceleration( mCapability.GetAcceleration() * aDifficulty.AccelerationPlus );
        mBoard.SetDeceleration( mCapability.GetDeceleration() * aDifficulty.AccelerationMinus );
        mBoard.SetTurnSpeedMax( mCapability.GetTurnMaxSpeed() );
        mBoard.SetTurnAcceleration( mCapability.GetTurnAcceleration() );
        mBoard.SetTurnDeceleration( mCapability.GetTurnDeceleration() );
    }

    /// <summary>
    /// Transformを取得
    /// </summary>
    public Transform GetTransform() { return mTransform; }
    /// <summary>
    /// サーファーを取得
    /// </summary>
    public Capability GetPlayer() { return mCapability; }
    /// <summary>
    /// ボードを取得
    /// </summary>
    public BoardController GetBoard() { return mBoard; }
    /// <summary>
    /// 生成担当を取得
    /// </summary>
    public PlayerBuilder GetBuilder() { return mBuilder; }
    /// <summary>
    /// モーション制御を取得
    /// </summary>
    public MotionController GetMotion() { return mMotion; }
    /// <summary>
    /// 起こしたい状態を取得
    /// </summary>
    public PlayerState GetRequestState() { return mRequestState; }
    /// <summary>
    /// 現在の状態を取得
    /// </summary>
    public PlayerState GetCurrentState() { return mCurrentState; }
    /// <summary>
    /// 開始フラグを取得
    /// </summary>
    public bool IsStart() { return mIsStart; }
    /// <summary>
    /// チューブライド中かを取得
    /// </summary>
    public bool IsTubeRide() { return mIsTubeRide; }
    /// <summary>
    /// ジャンプ中かを取得
    /// </summary>
    public bool IsJump() { return mIsJumpUp || mIsJumpDown; }
    /// <summary>
    /// ジャンプアップ状態か？
    /// </summary>
    public bool IsJumpUp() { return mIsJumpUp; }
    /// <summary>
    /// ジャンプダウン状態か？
    /// </summary>
    public bool IsJumpDown() { return mIsJumpDown; }
    /// <summary>
    /// 左へ曲がっているかを設定
    /// </summary>
    public void SetTurnLeft( bool iIs ) { mBoard.SetTurnLeft( IsTurnable() && iIs ); }
    /// <summary>
    /// 左へ曲がっているかを取得
    /// </summary>
    public bool IsTurnLeft() { return mBoard.IsTurnLeft(); }
    /// <summary>
    /// 右へ曲がっているかを設定
    /// </summary>
    public void SetTurnRight( bool iIs ) { mBoard.SetTurnRight( IsTurnable() && iIs ); }
    /// <summary>
    /// 右へ曲がっているかを取得
    /// </summary>
    public bool IsTurnRight() { return mBoard.IsTurnRight(); }
    /// <summary>
    /// 湾曲角度を取得[°]
    /// </summary>
    public float GetTurnAngle() { return mTurnAngle; }
    /// <summary>
    /// 湾曲している向きを取得
    /// </summary>
    public float GetTurnDirection()
    {
        // Left is checked first, so when both flags are on the result is -1.
        if( IsTurnLeft() ) return -1.0f;
        if( IsTurnRight() ) return +1.0f;
        return 0.0f;
    }
    /// <summary>
    /// フレーム毎の湾曲角度を取得[°]
    /// </summary>
    public float GetDeltaAngle() { return mDeltaAngle; }
    /// <summary>
    /// ジャンプ高度を取得[m]
    /// </summary>
    public float GetJumpHeight() { return mJumpHeight; }
    /// <summary>
    /// ジャンプ始点を取得[m]
    /// </summary>
    public float GetJumpHeightBase() { return mJumpHeightBase; }
    
    /// <summary>
    /// ポーズを設定
    /// </summary>
    public void SetPause( bool iIs ) { mIsPause = iIs; }
    /// <summary>
    /// ポーズを取得
    /// </summary>
    public bool IsPause() { return mIsPause; }

    /// <summary>
    /// トリック制御の、トリック実行に必要なタメ操作中であるかを取得
    /// </summary>
    public bool IsTrickCharge() { return mTrick != null ? mTrick.IsTrickCharge() : false; }
    /// <summary>
    /// トリック制御の、トリック実行に必要な入力操作中であるかを取得
    /// </summary>
    public bool IsTrickInput() { return mTrick != null ? mTrick.IsTrickInput() : false; }
    /// <summary>
    /// トリック制御の、トリック実行中であるかを取得
    /// </summary>
    public bool IsTrick() { return mTrick != null ? mTrick.IsTrick() : false; }

    /// <summary>
    /// 重力を設定
    /// </summary>
    public void SetGravity( Vector3 iGravity ) { mBoard.SetGravity( iGravity ); }

    /// <summary>
    /// 失敗状態を要求したかを取得
    /// </summary>
    public bool IsFailedRequest()
    {
        // Tests the requested state, which changes as soon as ChangeState runs. IsFailed tests the
        // applied state, which lags until UpdateState copies the request.
        if( mRequestState == PlayerState.FAILED_RIDE ) return true;
        if( mRequestState == PlayerState.FAILED ) return true;
        return false;
    }

    /// <summary>
    /// 失敗状態であるかを取得
    /// </summary>
    public bool IsFailed()
    {
        if( mCurrentState == PlayerState.FAILED_RIDE ) return true;
        if( mCurrentState == PlayerState.FAILED ) return true;
        return false;
    }

    /// <summary>
    /// 状態が曲がれるかを取得
    /// </summary>
    public bool IsTurnable()
    {
        // SetTurnLeft and SetTurnRight combine their input with this result using AND, so turn
        // input while paddling, taking off, stumbling or failed clears the board's turn flags.
        if( mCurrentState == PlayerState.PADDLING ) return false;
        if( mCurrentState == PlayerState.TAKE_OFF ) return false;
        if( mCurrentState == PlayerState.STUMBLE ) return false;
        if( IsFailed() ) return false;
        return true;
    }

    /// <summary>
    /// 状態を変更
    /// </summary>
    /// <returns>状態が変更されたかを返す</returns>
    public bool ChangeState( PlayerState iState )
    {
        // Ride and turn requests are refused once PADDLING or a failure has been requested. Any
        // other state, including TAKE_OFF, STUMBLE and FAILED, is accepted and overwrites the
        // request. Steering therefore cannot replace a failure request, and leaving PADDLING
        // requires TAKE_OFF first.
        if( iState == PlayerState.RIDE ||
            iState == PlayerState.TURN_LEFT ||
            iState == PlayerState.TURN_RIGHT )
        {
            // パドリング中は起こせない
            if( mRequestState == PlayerState.PADDLING ) return false;
            // 失敗なら起こせない
            if( IsFailedRequest() ) return false;
        }
        mRequestState = iState;

        return true;
    }

    /// <summary>
    /// 障害物に当たって減速させる
    /// </summary>
    public void OnHitObstruct_Slowdown( float iDownSpeed )
    {
        // Speed is reduced but held at the board minimum; for example, speed 8 with a hit of 5 and
        // minimum 4 gives 4. If this leaves the speed at the minimum while grounded, the next
        // Update requests FAILED_RIDE.
        mBoard.SetSpeed( Mathf.Max( mBoard.GetSpeed() - iDownSpeed, mBoard.GetSpeedMin() ) );
        ChangeState( PlayerState.STUMBLE );

        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.HIT_OBSTRUCT );
    }

    /// <summary>
    /// 障害物に当たって湾曲させる
    /// </summary>
    public void OnHitObstruct_TurnAway( float iAngle, float iSpped )
    {
        // Runs as a coroutine so that the deflection is spread over frames instead of applied at
        // once.
        StartCoroutine( TurnAway( iAngle, iSpped ) );
    }

    /// <summary>
    /// 障害物に当たって湾曲させる
    /// </summary>
    private IEnumerator TurnAway( float iAngle, float iSpped )
    {
        // Each frame adds iSpped times delta time to the board angle until the accumulated amount
        // reaches the absolute value of iAngle. The direction comes from iSpped alone. For
        // example, angle 30 at speed 60 with 0.1 s frames turns 6 per frame and stops after 5
        // frames; other values can overshoot on the last step.
        float aTotalAngle = 0.0f;
        while( Mathf.Abs( aTotalAngle ) < Mathf.Abs( iAngle ) )
        {
            float aAngle = iSpped * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            aTotalAngle += aAngle;
            mBoard.AddAngle( aAngle );
            yield return null;
        }
    }
    /// <summary>
    /// サメに当たって失敗させる
    /// </summary>
    public void OnHitShark()
    {
        // Only the request is made here; the fall sound, detaching and the failure camera follow
        // in UpdateState.
        ChangeState( PlayerState.FAILED_RIDE );
    }

    /// <summary>
    /// タイムアップで落下させる
    /// </summary>
    public void TimeUp()
    {
        // Unlike the shark path, the board is also told to fall before FAILED is requested.
        mBoard.SetFallRequest( true );
        ChangeState( PlayerState.FAILED );
    }
    #endregion

    #region システム
    //------------------------------------------------------------
    // 初期化
    //------------------------------------------------------------
    private void Awake()
    {
        // Caches the transform and the PlayerBuilder that RequireComponent guarantees. Everything
        // else stays empty until SetUp.
        mTransform = transform;
        mCapability = null;
        mBoard = null;
        mBuilder = GetComponent<PlayerBuilder>();
        mMotion = null;

        mRequestState = PlayerState.NONE;
        mCurrentState = PlayerState.NONE;

        mIsStart = false;
        mIsTubeRide = false;
        mIsJumpUp = false;
        mIsJumpDown = false;

        mTurnAngle = 0.0f;
        mJumpHeightBase = 0.0f;
        mJumpHeight = 0.0f;
        mTurnLight = null;
        mTurnSE = null;
        mIsFailedSplash = false;

        mTrick = null;

        mWaveSE = null;

        // The tube-ride timer starts at minus the bonus seconds, so it only turns positive after
        // that long in the tube.
        mTubeRideSeconds = -TUBE_RIDE_BONUS_SECONDS;
    }


    //------------------------------------------------------------
    // 破棄 
    //------------------------------------------------------------
    private void OnDestroy()
    {
        // The turn and wave sounds are owned handles that must be destroyed explicitly, or they keep
        // playing after this object is gone.
        if( mTurnSE != null )
        {
            mTurnSE.Destroy();
            mTurnSE = null;
        }
        if( mWaveSE != null )
        {
            mWaveSE.Destroy();
            mWaveSE = null;
        }
    }


    //------------------------------------------------------------
    // 更新
    //------------------------------------------------------------
    private void Update()
    {
        //========================================
        // ポーズ中？
        //========================================
        if( SurfingManager.IsPause() )
        {
            // A global pause skips everything below, including the trick-input turn lock.
            return;
        }

        if( mIsInSetUp ) return;

        if( mIsInSetUp ) return;

        //========================================
        // タメ、入力中
        //========================================
        if( mBoard != null ) mBoard.SetEnabledTurn( !IsTrickInput() );

        // The board's turning is disabled during trick input. This runs before the player's own
        // pause flag is checked, so the lock still updates while only this player is paused.
        if( mIsPause ) return;

        //========================================
        // 状態を更新
        //========================================
        if( mCurrentState == PlayerState.FAILED_RIDE &&
            !mIsFailedSplash &&
            mMotion.GetTime( MotionController.sFall_001 ) >= 0.6666667f )
        {
            // In FAILED_RIDE, once the fall motion passes the given time, a splash prefab chosen
            // by the stage's splash suffix is spawned at the player once, guarded by
            // mIsFailedSplash, and the surfer model is hidden.
            string aPath = "Objects/FailedSplash" + SurfingManager.GetSuffixFromSplashType();
            Transform aTransform = GetTransform();
            var aObject = (Transform)Resources.Load( aPath, typeof( Transform ) );

            ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>( aObject, aTransform.position, aTransform.rotation );

            aObject = null;
            mIsFailedSplash = true;
            mBuilder.SetVisible( false );
        }

        //========================================
        // UI
        //========================================
        var aMainMenu = SurfingManager.GetMainMenu();
        // Outside play, the alert is reset and the frame ends here. No state requests, board
        // update or UpdateState run.
        if( !SurfingManager.IsPlaying() )
        {
            if( aMainMenu != null ) aMainMenu.SetWaveAlertLevel( 0 );

            return;
        }

        //========================================
        // 現在の状況から状態を変更する
        //========================================
        if( mCurrentState == PlayerState.PADDLING )
        {
            // 一定時間パドリングを続けるとテイクオフに自動で変わる
            if( mMotion.GetTime( MotionController.sPaddling ) >= 2.0f )
            {
                // After 2 seconds of paddling motion, TAKE_OFF is requested. UpdateStatus then
                // applies the real speed limits, because the request is no longer PADDLING, and
                // the board is set to InitialSpeed.
                ChangeState( PlayerState.TAKE_OFF );
                UpdateStatus();
                mBoard.SetSpeed( InitialSpeed );
            }
        }
        else if( mCurrentState == PlayerState.TAKE_OFF )
        {
            // アニメーションが終わればライド状態になる
            if( !mMotion.IsName( MotionController.sTakeoff ) )
            {
                // mIsStart becomes true only after the take-off motion ends. Until then, the wave
                // distance is restored after each board update.
                ChangeState( PlayerState.RIDE );

                // 開始フラグをたてる
                mIsStart = true;
            }
        }
        else if( mCurrentState == PlayerState.STUMBLE )
        {
            // アニメーションがライドに戻ればライド状態になる
            if( !mMotion.IsInTransition() && !mMotion.IsName( MotionController.sStumble ) )
            {
                // STUMBLE ends only once the motion has left the stumble animation and is not
                // blending.
                ChangeState( PlayerState.RIDE );
            }
        }
        else if( mRequestState != PlayerState.STUMBLE )
        {
            // 入力したキーに対して、左右同時押し以外は一つの状態を保つと管理しやすいのでそのように変更する
            if( IsTurnLeft() == IsTurnRight() )
            {
                // The enclosing branch is skipped when STUMBLE was requested but not yet applied,
                // so a hit is not overwritten by steering. Both or neither turn flag gives RIDE.
                ChangeState( PlayerState.RIDE );
            }
            else if( IsTurnLeft() )
            {
                ChangeState( PlayerState.TURN_LEFT );
            }
            else if( IsTurnRight() )
            {
                ChangeState( PlayerState.TURN_RIGHT );
            }
        }

        //========================================
        // 波、ボードを更新
        //========================================
        WaveController aWave = SurfingManager.GetWave();
        // The wave distance is read before the board update so it can be restored while mIsStart
        // is false. The board angle and velocity are kept for the in-air turn and landing checks
        // below.
        float aWaveDistance = aWave.GetDistance();
        float aBeforeBoardAngle = mBoard.GetAngle();
        Vector3 aBeforeVelocity = mBoard.GetVelocity();
        mBoard.UpdateBoard( true );

        // スタート前は波が進まないようにする
        if( !mIsStart ) aWave.SetDistance( aWaveDistance );

        // 更新後の値を取得しておく
        Vector3 aBoardPosition = mBoard.GetTransform().position;

        //========================================
        // ポジション調査
        //========================================
        // ライド中
        if( mBoard.IsRide() )
        {
            // Back on the wave, all in-air totals are reset each frame.
            mTurnAngle = 0.0f;
            mJumpHeightBase = 0.0f;
            mJumpHeight = 0.0f;
            mDeltaAngle = 0.0f;
        }
        // ジャンプ中ならジャンプ調査
        else
        {
            // ジャンプ始まり
            if( !IsJump() )
            {
                // IsJump still reflects the previous frame's UpdateState, so this branch runs only
                // in the first airborne frame. It plays the jump sound, records the take-off
                // height and starts the trick display.
                ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( GetSE_Jump() );
                // ジャンプ始点を設定
                mJumpHeightBase = aBoardPosition.y;
                if( aMainMenu != null ) aMainMenu.StartTrick( this );
            }

            // ジャンプ中
            float aJumpHeight = aBoardPosition.y - mJumpHeightBase;
            // Keeps the highest point above take-off reached during this jump.
            if( aJumpHeight > mJumpHeight )
            {
                mJumpHeight = aJumpHeight;
            }

            // 湾曲を計算
            float aAngle = mBoard.GetAngle();
            // The frame's angle change is wrapped into -180 to 180 so that crossing 0/360 does not
            // count as a near-full turn. For example, 350 to 10 gives -340, corrected to 20.
            // mTurnAngle adds the absolute value, so both directions increase it, while
            // mDeltaAngle keeps the sign.
            float aDiffAngle = aAngle - aBeforeBoardAngle;
            if( aDiffAngle > TURN_BOTTOM ) aDiffAngle -= 360.0f;
            if( aDiffAngle < -TURN_BOTTOM ) aDiffAngle += 360.0f;
            mTurnAngle += Mathf.Abs( aDiffAngle );
            mDeltaAngle = aDiffAngle;
        }

        //========================================
        // 現在の状況から状態を変更する
        //========================================
        bool aIsLanding = IsJump() && mBoard.IsRide();

        // aIsLanding is true in the frame where the board is back on the wave while the stored
        // jump flags still show a jump. The line's animation time feeds the failure limit, the
        // alert level and the wave sound.
        WaveLine aRideLine = mBoard.GetRideLine();
        float aAnimationTime = aRideLine.GetAnimationTime();

        // The failure checks are skipped while paddling, taking off or already requesting a
        // failure.
        if( mRequestState != PlayerState.PADDLING &&
            mRequestState != PlayerState.TAKE_OFF &&
            !IsFailedRequest() )
        {
            // まだ失敗していないなら、失敗と判定する現在の状況によって状態を変更する
            if( !IsJump() )
            {
                // スピードが最低速度を下回る
                if( mBoard.GetSpeed() <= mBoard.GetSpeedMin() )
                {
                    // On the wave, the first matching case wins: speed at or below the minimum,
                    // line time of 20 or more, board z at or below UNDER_Z times wave height, or
                    // the board's up vector turned so its y is below -0.6.
                    ChangeState( PlayerState.FAILED_RIDE );
                }
                // ラインの経過時間が上限に達した
                else if( aAnimationTime >= 20.0f )
                {
                    ChangeState( PlayerState.FAILED_RIDE );
                }
                // 海の中に足をつけた
                else if( aBoardPosition.z <= UNDER_Z * aWave.GetHeight() )
                {
                    // For example, wave height 2 puts the limit at z -5.8.
                    ChangeState( PlayerState.FAILED_RIDE );
                }
                // 横向きになった
                else if( ( mBoard.GetRotation() * Vector3.up ).y < -0.6f )
                { 
                    // Only this grounded case also makes the board fall, and it requests FAILED
                    // rather than FAILED_RIDE.
                    mBoard.SetFallRequest( true );
                    ChangeState( PlayerState.FAILED );
                }
            }
            else
            {
                // 終点より下に落ちた
                WaveNode[] aNodes = aRideLine.GetNodes();
                // In the air, the line's last node is the reference. Once the board is below its
                // height, the jump fails if the board is below GROUND_Y, beyond the node's z, or
                // the line time has reached 20.
                WaveNode aEndNode = aNodes[aNodes.Length - 1];
                Vector3 aEndPosition = aEndNode.GetTransform().position;
                if( aBoardPosition.y < aEndPosition.y )
                {
                    // 海に落ちた
                    if( aBoardPosition.y < GROUND_Y )
                    {
                        ChangeState( PlayerState.FAILED );
                    }
                    // ラインを飛び出して落下した
                    else if( aBoardPosition.z > aEndPosition.z )
                    {
                        ChangeState( PlayerState.FAILED );
                    }
                    // 時間内に着地出来なかった
                    else if( aRideLine.GetAnimationTime() >= 20.0f )
                    {
                        ChangeState( PlayerState.FAILED );
                    }
                }
            }

            // 滑りきるか、海に落ちていない状態で
            // 空中にいてラインに着た
            // 進行方向に対して角度が開いている
            if( !IsFailedRequest() && aIsLanding )
            {
                // The landing sound plays for every landing that reaches this point, including one
                // the angle test then fails.
                ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( GetSE_Landing() );

                // Both velocities are flattened to the XY plane before comparing. The landing
                // fails if the new direction points upward or differs from the pre-update
                // direction by more than LANDING_ANGLE; for example, 50 degrees fails and 30
                // passes.
                Vector3 aDirection = mBoard.GetVelocity();
                aDirection.z = 0;
                aDirection.Normalize();

                aBeforeVelocity.z = 0;
                aBeforeVelocity.Normalize();

                if( aDirection.y > 0.0f || Vector3.Angle( aBeforeVelocity, aDirection ) > LANDING_ANGLE )
                {
                    ChangeState( PlayerState.FAILED_RIDE );
                }
            }
        }

        // mTurnAngle is positive only in the air after turning. The light is created once,
        // parented to the board, and emits in proportion to the total; for example, 150 degrees
        // gives 30.
        if( mTurnAngle > 0.0f )
        {
            // 光エフェクトを生成
            if( mTurnLight == null )
            {
                var aResource = (Transform)Resources.Load( "Objects/TurnLight", typeof( Transform ) );
                mTurnLight = ST.Unity.Instantiate<Transform>( aResource, mBoard.GetTransform() );
                aResource = null;
            }

            // 湾曲中でなければ湾曲SEを除去
            if( !( mCurrentState == PlayerState.TURN_LEFT ||
                   mCurrentState == PlayerState.TURN_RIGHT ) )
            {
                // The turn sound is dropped once the applied state is no longer a turn.
                if( mTurnSE != null )
                {
                    mTurnSE.Destroy();
                    mTurnSE = null;
                }
            }

            ParticleSystem aParticle = mTurnLight.GetComponentInChildren<ParticleSystem>();
            if( aParticle != null )
            {
                aParticle.emissionRate = mTurnAngle * 0.2f;
            }
        }
        else if( mTurnAngle <= 0.0f )
        {
            // 光エフェクトを除去
            if( mTurnLight != null )
            {
                // When the total returns to 0, for example on landing, the light is destroyed.
                // Unless failure is requested, a burst effect is spawned on the board.
                Destroy( mTurnLight.gameObject );
                mTurnLight = null;

                // 湾曲バーストを生成
                if( !IsFailedRequest() )
                {
                    var aResource = (Transform)Resources.Load( "Objects/TurnBurst", typeof( Transform ) );
                    ST.Unity.Instantiate<Transform>( aResource, mBoard.GetTransform() );
                    aResource = null;
                }
            }

            // 湾曲SEを除去
            if( mTurnSE != null )
            {
                mTurnSE.Destroy();
                mTurnSE = null;
            }
        }

        //========================================
        // メニュー更新
        //========================================
        if( aMainMenu != null )
        {
            // The trick result is sent on a landing frame and on every frame with a failure
            // request. The last argument is false when failing.
            if( aIsLanding ||
                IsFailedRequest() )
            {
                TrickController aTrick = GetComponent<TrickController>();
                aMainMenu.FinishTrick( aTrick.GetCurrentTrick(), aTrick.GetScorePoint(), !IsFailedRequest() );
            }

            // Up to 5 the alert is off. Above that, the thresholds shift down by 1.4 times the
            // wave speed; for example, speed 2 gives level 2 from 17.2 and level 1 for anything
            // else above 5.
            if( aAnimationTime <= 5.0f )
            {
                aMainMenu.SetWaveAlertLevel( 0 );
            }
            else
            {
                // 警告の閾値は波の移動速度で変化する
                float aSpeedFactor = 1.4f * aWave.GetSpeed();
                if( aAnimationTime >= 20.0f - aSpeedFactor )
                {
                    aMainMenu.SetWaveAlertLevel( 2 );
                }
                else if( aAnimationTime >= 6.0f - aSpeedFactor )
                {
                    aMainMenu.SetWaveAlertLevel( 1 );
                }
                else
                {
                    aMainMenu.SetWaveAlertLevel( 0 );
                }
            }

            if( mIsTubeRide )
            {
                // While in the tube, the timer is shown once positive and counts up by
                // SurfingManager's delta time. On leaving, a positive value is reported and the
                // timer is reset to the negative start.
                if( mTubeRideSeconds > 0 )
                {
                    aMainMenu.StartTubeRideTime();
                    aMainMenu.UpdateTubeRideTimer( mTubeRideSeconds );
                }
                float aDeltaTime = SurfingManager.GetDeltaTime();
                mTubeRideSeconds += aDeltaTime;
            }
            else
            {
                if( mTubeRideSeconds > 0 )
                {
                    aMainMenu.FinishTubeRideTime( mTubeRideSeconds );
                }
                mTubeRideSeconds = -TUBE_RIDE_BONUS_SECONDS;
            }

            // ドキドキ開始
            if( mWaveSE == null )
            {
                // The wave sound handle is fetched once and kept until OnDestroy. Pitch and volume
                // follow line time over 20; for example, 10 gives 0.5.
                mWaveSE = ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound( SE.WAVE );
            }
            mWaveSE.SetPitch( aAnimationTime / 20.0f );
            mWaveSE.SetVolume( aAnimationTime / 20.0f, 0.0f );
        }

        // 状態更新
        UpdateState();
    }


    //------------------------------------------------------------
    // 状態更新 
    //------------------------------------------------------------
    private void UpdateState()
    {
        // Reads the board after this frame's update. The phase is split by the sign of vertical
        // velocity, with 0 counted as up.
        bool aIsTubeRide = mBoard.IsTubeRide();
        bool aIsAir = !mBoard.IsRide();
        bool aIsJumpUp = aIsAir && mBoard.GetVelocity().y >= 0.0f;
        bool aIsJumpDown = aIsAir && mBoard.GetVelocity().y < 0.0f;

        //-----------------------------
        // モーション
        //-----------------------------
        mMotion.UpdateState();

        //-----------------------------
        // 状態変更
        //-----------------------------
        if( mRequestState != mCurrentState ||
            aIsAir != IsJump() )    // ジャンプ前のモーションが分かれば不要
        {
            // Side effects run when the request differs from the applied state, or when the
            // airborne state differs from the stored jump flags. Only the two failure states do
            // anything here.
            switch( mRequestState )
            {
                case PlayerState.RIDE:
                    break;
                case PlayerState.PADDLING:
                    break;
                case PlayerState.TAKE_OFF:
                    break;
                case PlayerState.TURN_LEFT:
                    break;
                case PlayerState.TURN_RIGHT:
                    break;
                case PlayerState.STUMBLE:
                    break;
                case PlayerState.FAILED_RIDE:
                    {
                        // 失敗時は水面に落ちるため、サーファーをボードから離してやる
                        mBuilder.GetBoardModel().parent = mBoard.transform; // 失敗時は水面に残ると見栄えが悪いので、板の落下閾値より先にボードモデルの親をボードに変えてボードと一緒に潜らせる
                        // The board stops being ridable and updates itself again. This player
                        // moves from under the board to the board's parent so the surfer no longer
                        // follows it. Both turn flags are cleared and the fall sound plays.
                        mBoard.SetRidable( false );
                        mBoard.SetAutoUpdate( true );

                        mTransform.parent = mBoard.GetTransform().parent;
                        SetTurnLeft( false );
                        SetTurnRight( false );
                        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( GetSE_Fall() );
                    }
                    break;
                case PlayerState.FAILED:
                    {
                        mBuilder.GetBoardModel().parent = mBoard.transform; // 失敗時は水面に残ると見栄えが悪いので、板の落下閾値より先にボードモデルの親をボードに変えてボードと一緒に潜らせる
                        // Same as FAILED_RIDE, except the player stays parented to the board.
                        mBoard.SetRidable( false );
                        mBoard.SetAutoUpdate( true );
                        SetTurnLeft( false );
                        SetTurnRight( false );
                        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( GetSE_Fall() );
                    }
                    break;
            }
        }
        // In the landing frame, the turn speed limit returns to the capability value, removing the
        // jump bonus set below.
        if( aIsAir != IsJump() &&
            !aIsAir )
        {
            mBoard.SetTurnSpeedMax( mCapability.GetTurnMaxSpeed() );
        }

        //-----------------------------
        // カメラ
        //-----------------------------
        if( IsFailedRequest() )
        {
            // The failure camera is set once, in the frame the failure is requested but not yet
            // applied. It is offset by the player's negative z and blended over 1 second, and the
            // camera binder stops following any target.
            if( !IsFailed() )
            {
                Camera_Failed.SetOffset( Vector3.back * GetTransform().position.z );
                Camera_Failed.SetCamera( 1.0f );
                Transform aBinder = SurfingManager.GetCameraBinder();
                aBinder.GetComponent<PositionTracer>().SetTarget( null );

                if( mTurnSE != null )
                {
                    mTurnSE.Destroy();
                    mTurnSE = null;
                }
            }
        }
        else if( mCurrentState == PlayerState.PADDLING )
        {
            // While paddling, a TAKE_OFF request blends to the base camera over 2 seconds.
            // Otherwise, the paddling camera is set instantly every frame.
            if( mRequestState == PlayerState.TAKE_OFF )
            {
                Camera_Base.SetCamera( 2.0f );
            }
            else
            {
                Camera_Paddling.SetCamera( 0.0f );
            }
        }
        else if( aIsJumpUp )
        {
            // The camera and the extra turn speed change only on entering a phase, since mIsJumpUp
            // and mIsJumpDown still hold the previous frame.
            if( !mIsJumpUp )
            {
                Camera_JumpUp.SetCamera( 0.3f );
                mBoard.SetTurnSpeedMax( mCapability.GetTurnMaxSpeed() + mCapability.GetJumpUpAdditionalTurnSpeed() );
            }
        }
        else if( aIsJumpDown )
        {
            if( !mIsJumpDown )
            {
                Camera_JumpDown.SetCamera( 0.3f );
                mBoard.SetTurnSpeedMax( mCapability.GetTurnMaxSpeed() + mCapability.GetJumpDownAdditionalTurnSpeed() );
            }
        }
        else if( aIsTubeRide )
        {
            // The tube camera is set on entering the tube or on landing in it from a jump.
            if( !mIsTubeRide || IsJump() )
            {
                Camera_TubeRide.SetCamera( 0.3f );
            }
        }
        else if( mIsJumpUp || mIsJumpDown || mIsTubeRide )
        {
            // Leaving a jump or the tube, when none of the cases above apply, returns to the base
            // camera.
            Camera_Base.SetCamera( 0.3f );
        }

        //-----------------------------
        // 更新
        //-----------------------------
        mCurrentState = mRequestState;
        // These stored flags are what IsJump and IsTubeRide return until the next frame. The next
        // Update compares against them to detect a jump start and a landing.
        mIsTubeRide = aIsTubeRide;
        mIsJumpUp = aIsJumpUp;
        mIsJumpDown = aIsJumpDown;

        // ガイド
        if( mBoard != null ) mBoard.SetGuide( mIsJumpDown );
    }

    /// <summary>ジャンプ時のＳＥ取得</summary>
    private SE GetSE_Jump()
    {
        // Speeds above 10 select the big jump sound on water. An unlisted splash type gives
        // SE.NONE.
        bool aIsHight = mBoard.GetSpeed() > 10.0f;

        switch( SurfingManager.GetSplashType() )
        {
            case Stage.SplashType.WATER: return aIsHight ? SE.JUMP_BIG : SE.JUMP_SMALL;
            case Stage.SplashType.SAND: return aIsHight ? SE.JUMP_BIG_SAND : SE.JUMP_BIG_SAND;
            case Stage.SplashType.MAGMA: return aIsHight ? SE.JUMP_BIG_MAGMA : SE.JUMP_BIG_MAGMA;
            case Stage.SplashType.SNOW: return aIsHight ? SE.JUMP_BIG_SAND : SE.JUMP_BIG_SAND;
            case Stage.SplashType.SPACE: return aIsHight ? SE.JUMP_BIG_SPACE : SE.JUMP_BIG_SPACE;
        }

        return SE.NONE;
    }

    /// <summary>着地時のＳＥ取得</summary>
    private SE GetSE_Landing()
    {
        switch( SurfingManager.GetSplashType() )
        {
            case Stage.SplashType.WATER: return SE.LANDING;
            case Stage.SplashType.SAND: return SE.LANDING_SAND;
            case Stage.SplashType.MAGMA: return SE.LANDING_MAGMA;
            // SNOW reuses the sand landing sound.
            case Stage.SplashType.SNOW: return SE.LANDING_SAND;
            case Stage.SplashType.SPACE: return SE.LANDING_SPACE;
        }

        return SE.NONE;
    }

    /// <summary>倒れる時のＳＥ取得</summary>
    private SE GetSE_Fall()
    {
        switch( SurfingManager.GetSplashType() )
        {
            case Stage.SplashType.WATER: return SE.FALL;
            case Stage.SplashType.SAND: return SE.FALL_SAND;
            case Stage.SplashType.MAGMA: return SE.FALL_MAGMA;
            // SNOW reuses the sand fall sound.
            case Stage.SplashType.SNOW: return SE.FALL_SAND;
            case Stage.SplashType.SPACE: return SE.FALL_SPACE;
        }

        return SE.NONE;
    }
    #endregion


    //======================================================================
    // 型情報
    //======================================================================

    /// <summary>
    /// カメラ設定
    /// </summary>
    [System.Serializable]
    public class CameraSettings
    {
        public Vector3 Position;    //!< 座標
        public Vector3 Angles;      //!< 角度
        /// <summary>
        /// Set at runtime rather than in the inspector, and kept for every later SetCamera call on
        /// this preset.
        /// </summary>
        private Vector3 mOffset;    //!< 位置オフセット

        public void SetOffset( Vector3 iOffset )
        {
            mOffset = iOffset;
        }

        public void SetCamera( float iSeconds )
        {
            // Passes the position plus the offset and the Euler angles to SurfingManager, to be
            // reached over iSeconds.
            SurfingManager.SetCamera( Position + mOffset, Quaternion.Euler( Angles ), iSeconds );
        }
    }
}
