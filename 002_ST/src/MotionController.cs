/*
 * Drives the player Animator from PlayerController state. UpdateState turns a change of requested
 * state into animator bools and triggers. Update smooths the turn direction into the TurnDirection
 * float, but only during surfing. Awake finds the Animator and PlayerController among the
 * children, and SetUp can later replace the Animator. IsName and IsInTransition need an animator
 * to be present. GetTime, Play, SetAnimatorController and UpdateState return early without one.
 */
using UnityEngine;

public class MotionController : MonoBehaviour
{
    private PlayerController mPlayer;               // プレイヤー
    private Animator         mAnimator;             // アニメーション
    private PlayerState      mCurrentState;         // 状態

    /// <summary>
    /// A smoothed value that follows PlayerController.GetTurnDirection and is sent to the animator
    /// each surfing frame.
    /// </summary>
    private float            mTurnDirection;        // 旋回方向

    // アニメーションの状態
    public static int sLocomotion = Animator.StringToHash("Base Layer.Locomotion");
    public static int sPaddling   = Animator.StringToHash("Base Layer.Paddling");
    public static int sTakeoff    = Animator.StringToHash("Base Layer.Takeoff");
    public static int sStumble    = Animator.StringToHash("Base Layer.Stumble");
    public static int sFall_001   = Animator.StringToHash("Base Layer.Fall001");
    public static int sFall_002   = Animator.StringToHash("Base Layer.Fall002");


    /// <summary>
    /// 経過時間を取得する
    /// </summary>
    /// <param name="iNameHash">状態名</param>
    /// <returns>経過時間</returns>
    public float GetTime(int iNameHash)
    {
        // アニメーターが見つからない
        if (mAnimator == null)
        {
            return 0;
        }

        AnimatorStateInfo aInfo = mAnimator.GetCurrentAnimatorStateInfo(0);

        // GetTime returns normalizedTime only while the given state is current, and 0 otherwise.
        // For example, it returns 0.5 halfway through the first play of the state and 0 once
        // another state is current.
        return IsName(iNameHash) ? aInfo.normalizedTime : 0;
    }
    
    /// <summary>
    /// アニメーターを取得する
    /// </summary>
    /// <returns>アニメーター</returns>
    public Animator GetAnimator()
    {
        return mAnimator;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="iAnimator">アニメーター</param>
    public void SetUp(Animator iAnimator)
    {
        // 同じなら何もしない
        if (mAnimator == iAnimator)
        {
            return;
        }

        mAnimator = iAnimator;

        // アニメーターが見つからない
        if (mAnimator == null)
        {
            return;
        }
    }

    /// <summary>
    /// アニメーターコントローラーを設定する
    /// </summary>
    /// <param name="iController">アニメーターコントローラー</param>
    public void SetAnimatorController(AnimatorOverrideController iController)
    {
        // アニメーターが見つからない
        if (mAnimator == null)
        {
            return;
        }

        mAnimator.runtimeAnimatorController = iController;
    }

    /// <summary>
    /// トランジション中か
    /// </summary>
    /// <returns>トランジション中</returns>
    public bool IsInTransition()
    {
        return mAnimator.IsInTransition(0);
    }

    /// <summary>
    /// 指定の状態中か
    /// </summary>
    /// <param name="iNameHash">状態名</param>
    /// <returns>指定の状態中</returns>
    public bool IsName(int iNameHash)
    {
        return mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == iNameHash;
    }

    /// <summary>
    /// 指定の状態中か
    /// </summary>
    /// <param name="iStateName">状態名</param>
    /// <returns>指定の状態中</returns>
    public bool IsName(string iStateName)
    {
        // The "Base Layer." prefix is added here, so callers pass a bare state name, such as the
        // one from AirTrick.GetAnimStateName.
        return mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + iStateName);
    }

    /// <summary>
    /// 指定状態をいきなり再生する
    /// </summary>
    /// <param name="iName">状態名</param>
    public void Play(string iName)
    {
        // アニメーターが見つからない
        if (mAnimator == null)
        {
            return;
        }

        mAnimator.Play(iName);
    }

    // 状態を更新する
    public void UpdateState()
    {
        // アニメーターが見つからない
        if (mAnimator == null)
        {
            return;
        }

        // Triggers fire only when the requested state changes, so a state held across frames fires
        // its trigger once. IsJump, by contrast, is written on every call.
        PlayerState aState = mPlayer.GetRequestState();

        // 状態が変わった
        if (aState != mCurrentState)
        {
            // The IsPadding bool follows the PADDLING state on each change.
            mAnimator.SetBool("IsPadding", aState == PlayerState.PADDLING);

            // 失敗して待機
            if (aState == PlayerState.STUMBLE)
            {
                mAnimator.SetTrigger("DoStumble");
            }
            // 失敗して沈む
            else if (aState == PlayerState.FAILED_RIDE)
            {
                mAnimator.SetTrigger("DoFall_001");
            }
            // 失敗
            else if (aState == PlayerState.FAILED)
            {
                mAnimator.SetTrigger("DoFall_002");
            }

            // The state is recorded after the parameters are set, so the next call compares
            // against it.
            mCurrentState = aState;
        }
        
        mAnimator.SetBool("IsJump", mPlayer.IsJump());
    }

    #region MonoBehaviour からのオーバーライド

    // 目が覚めた
    private void Awake()
    {
        // Starting from NONE makes the first UpdateState call with any other state count as a
        // change.
        mCurrentState = PlayerState.NONE;

        mAnimator = GetComponentInChildren<Animator>();
        mPlayer = GetComponentInChildren<PlayerController>();

    }

    // Update
    private void Update()
    {
        ST_SceneManager aManager = ST_Singleton<ST_SceneManager>.GetInstance();
        // Turn smoothing runs only in the surfing scene, with a player and an animator present,
        // outside pause and outside trick input.
        if (!aManager.IsCurrentScene(Scene.SURFING))
        {
            return;
        }

        if (mPlayer == null)
        {
            return;
        }

        // アニメーターが見つからない
        if (mAnimator == null)
        {
            return;
        }

        if (SurfingManager.IsPause())
        {
            return;
        }

        // トリック入力中はトリックに任せる
        if (mPlayer.IsTrickInput())
        {
            return;
        }

        // ターン方向
        mTurnDirection = Mathf.Lerp(mTurnDirection, mPlayer.GetTurnDirection(), 8 * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
        // The Lerp factor of 8 times delta time moves the value part of the way toward the target.
        // For example, at a delta of 0.0167 it covers about 13% of the gap per frame.
        mAnimator.SetFloat("TurnDirection", mTurnDirection);
    }

    #endregion
}
