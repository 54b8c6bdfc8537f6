/*
 * Runs the timed trick-command minigame. Boot takes a TrickCommand array, spawns one icon per
 * command in a centred row, and starts a real-time countdown from the first command's Time. Each
 * unpaused Update checks the timer and then reads touches: a new touch on either half of the
 * screen arms a short per-side countdown, so taps landing a couple of frames apart count as one
 * two-handed input. A matching input destroys the current icon, advances mCurrentIndex and
 * restarts the timer with the next command's Time. A wrong input zeroes the limit, so the next
 * Update times out, and Terminate destroys the icons and hides the UI; IsSucceed turns true once
 * every command is matched in time.
 */
using UnityEngine;
using System.Collections.Generic;


// ---------------------------------------------------
//【トリックコマンドUIのコントロールクラス】
// ---------------------------------------------------
public class UI_Trick : MonoBehaviour
{
    // インスペクタからの参照
    public Transform CommandIconLocator;
    /// <summary>
    /// Horizontal spacing between neighbouring command icons, in the local units of
    /// CommandIconLocator; SetUpCommands uses it to centre the row.
    /// </summary>
    public int IconWidth;
    /// <summary>
    /// Objects switched on and off together by SetVisible.
    /// </summary>
    public GameObject[] UIs;

    // メンバ変数宣言
    private bool mIsBoot;
    private bool mIsVisible;
    private bool mIsSucceed;
    /// <summary>
    /// One icon per command, indexed like mTrickCommands; entries are destroyed as their commands
    /// are matched.
    /// </summary>
    private Transform[] mCommandUIs;
    private TrickCommand[] mTrickCommands;
    /// <summary>
    /// Seconds allowed for the current command, measured in real time from mStartTime; setting it
    /// to 0 makes IsTimeUp report true.
    /// </summary>
    private float mTimeLimit;
    private float mStartTime;
    private List<TrickCommand> mActiveCommands;
    private List<TrickCommand> mClearCommands;
    private int mCurrentIndex;
    /// <summary>
    /// Set when the current command changes, so the next Update plays the Active animation on the
    /// current icon.
    /// </summary>
    private bool mIsChangeCommand;
    /// <summary>
    /// Frames a new touch stays armed in mCurrentCommands. A slot fires when it reads 1 after the
    /// per-frame decrement: it goes from 4 to 3 on the touch frame, then to 2, then to 1, so it
    /// fires two checks after the touch.
    /// </summary>
    private const int SAMPLING_FRAME = 4;
    private int mFrameCount;
    /// <summary>
    /// Finger IDs holding the left and right screen halves, or -1 when that side is free; a side
    /// only arms while it is free.
    /// </summary>
    private int mFingerLeft;
    private int mFingerRight;
    /// <summary>
    /// Per-side countdowns: slot 0 is armed by touches on the left half and slot 1 by touches on
    /// the right half.
    /// </summary>
    private int[] mCurrentCommands;

    // アニメーターのハッシュ定義
    int mActiveState = Animator.StringToHash ("Base Layer.Active");

    // ------------------------------------
    //【 Behaviour 関数 】
    // ------------------------------------
    // 初期化
    private void Awake ()
    {
        mIsBoot = false;
        mIsVisible = false;
        mIsSucceed = false;
        mTimeLimit = 0f;
        mStartTime = 0f;
        mCurrentIndex = 0;
        mIsChangeCommand = false;
        mFingerLeft = -1;
        mFingerRight = -1;
        mCurrentCommands = new int[2];
    }

    // 起動時の処理
    private void Start ()
    {
        // Forced because mIsVisible already starts false, so an unforced call would skip and leave
        // the UI objects in whatever state the scene gave them.
        this.SetVisible (false, true);
    }

    // 変化処理
    private void Update ()
    {
        if (SurfingManager.IsPause ()) {
            return;
        }

        // Keeps visibility in step with the boot state every frame; the change check inside
        // SetVisible makes this a no-op when nothing changed.
        this.SetVisible (mIsBoot, false);

        if (mIsBoot) {

            // A miss sets mTimeLimit to 0, so a wrong input also ends the sequence here on the
            // following frame.
            if (this.IsTimeUp ()) {
                this.TimeUp ();
                return;
            }

            this.CheckCommandsOnTapScreen ();

            if (mIsChangeCommand) {

                mIsChangeCommand = false;

                for (int i = 0; i <= mCurrentIndex; i++) {
                    if (mCurrentIndex < mCommandUIs.Length) {
                        Transform ui = mCommandUIs [mCurrentIndex];
                        if (ui != null) {
                            Animator animator = ui.GetComponent <Animator> ();
                            animator.Play (mActiveState);
                        }
                    }
                }
            }
        }
    }

    // ------------------------------------
    //【 properties を使用して参照するメソッド 】
    // ------------------------------------
    // 起動したかどうか
    public bool IsBoot ()
    {
        return mIsBoot;
    }

    // 成功したかどうか
    public bool IsSucceed ()
    {
        return mIsSucceed;
    }

    // 失敗したかどうか
    public bool IsFailed ()
    {
        return this.IsTimeUp ();
    }

    // 時間切れかどうか
    public bool IsTimeUp ()
    {
        // Compares the elapsed real time since mStartTime with the limit. For example, a limit of
        // 1.5 started at 10.0 is up once real time reaches 11.5, and a limit of 0 is up at once.
        return (mTimeLimit <= ST_Singleton <ST_Time>.GetInstance ().GetRealTime () - mStartTime);
    }

    // 起動する
    public void Boot (TrickCommand[] iTrickCommands)
    {
        // A second Boot while running is ignored, so the current sequence and timer are not
        // replaced.
        if (mIsBoot) {
            return;
        }

        mTrickCommands = iTrickCommands;
        mCurrentIndex = 0;
        mIsSucceed = false;
        // Needs at least one command, because the first command's Time seeds the countdown.
        mTimeLimit = mTrickCommands [0].Time;
        mStartTime = ST_Singleton <ST_Time>.GetInstance ().GetRealTime ();
        this.SetUpCommands ();
        this.SetVisible (true);
        // Set after SetUpCommands, which clears the flag, so the first icon plays its Active
        // animation on the next Update.
        mIsChangeCommand = true;

        mIsBoot = true;
    }

    // 時間切れにする
    public void TimeUp ()
    {
        // Zeroing the limit keeps IsTimeUp and IsFailed true after Terminate has cleared the boot
        // state.
        mTimeLimit = 0f;
        this.Terminate ();
    }

    // 終了する
    public void Terminate ()
    {
        if (!mIsBoot) {
            return;
        }

        mIsBoot = false;
        mTrickCommands = null;
        mTimeLimit = 0f;

        // Icons matched earlier were already destroyed; the null check skips those that Unity
        // reports as destroyed.
        foreach (Transform ui in mCommandUIs) {
            if (ui != null) {
                GameObject.Destroy (ui.gameObject);
            }
        }

        this.SetVisible (false);
    }

    // Visibleの切り替え
    public void SetVisible (bool iVisible)
    {
        this.SetVisible (iVisible, false);
    }

    // Visibleの切り替え
    public void SetVisible (bool iVisible, bool iIsForce)
    {
        // Without iIsForce, only a real change touches the objects.
        if (iIsForce || mIsVisible != iVisible) {
            mIsVisible = iVisible;
            foreach (GameObject ui in UIs) {
                ui.SetActive (mIsVisible);
            }
        }
    }

    // ------------------------------------
    //【 その他関数 】
    // ------------------------------------
    // 画面タップ時のコマンドチェック
    private void CheckCommandsOnTapScreen ()
    {
        if (!mIsBoot) {
            return;
        }

        // Exits early for an empty sequence and for a finished one, where mCurrentIndex has passed
        // the last command.
        if (mTrickCommands.Length <= 0) {
            return;
        }

        if (mCurrentIndex >= mTrickCommands.Length) {
            return;
        }

        ST_InputManager input = ST_Singleton <ST_InputManager>.GetInstance ();
        int touchCount = input.GetTouchCount (); 
        if (touchCount > 0) {
            for (int i = 0; i < touchCount; i++) {
                ST_InputManager.Touch touch;
                input.GetTouch (out touch, i);
                if (touch.Phase == TouchPhase.Began) {
                    Camera uiCamera = ST_Singleton <ST_UIManager>.GetInstance ().GetCamera ();
                    LayerMask mask = ST.Unity.GetLayerMask (ST.Layer.UI);
                    Ray ray = uiCamera.ScreenPointToRay (touch.Position);
                    RaycastHit info;
                    // A touch that hits a collider on the UI layer ends the whole check for this
                    // frame, so no countdown advances.
                    if (Physics.Raycast (ray, out info, Mathf.Infinity, mask)) {
                        return;
                    }
                    // A touch exactly on the centre line arms neither side, and a side already
                    // held by a finger ignores further touches on it.
                    if (mFingerLeft == -1 && touch.Position.x < Screen.width / 2f) {
                        mFingerLeft = touch.FingerID;
                        mCurrentCommands [0] = SAMPLING_FRAME;
                    } else if (mFingerRight == -1 && touch.Position.x > Screen.width / 2f) {
                        mFingerRight = touch.FingerID;
                        mCurrentCommands [1] = SAMPLING_FRAME;
                    }
                } else if (touch.Phase == TouchPhase.Ended) {
                    if (touch.FingerID == mFingerLeft) {
                        mFingerLeft = -1;
                    } else if (touch.FingerID == mFingerRight) {
                        mFingerRight = -1;
                    }
                }
            }
        } else {
            // With no touches at all, both sides are freed regardless of Ended events.
            mFingerLeft = -1;
            mFingerRight = -1;
        }

        for (int i = 0; i < mCurrentCommands.Length; i++) {
            if (mCurrentCommands [i] > 0) {
                --mCurrentCommands [i];
            }
        }

        // Slot 0 (left-half touches) feeds isRight and slot 1 (right-half touches) feeds isLeft;
        // the matching below is written against these names.
        bool isRight = mCurrentCommands [0] == 1;
        bool isLeft = mCurrentCommands [1] == 1;

        // Pairs a side that fires now with an other side that is still armed. For example, a left
        // touch at frame 0 and a right touch at frame 1 give slot 0 = 1 and slot 1 = 2 at frame 2,
        // so slot 1 is cleared and both flags are true, counting as one two-sided input.
        if (!isRight || !isLeft) {
            if (isRight && mCurrentCommands [1] > 0) {
                mCurrentCommands [1] = 0;
                isLeft = true;
            }
            if (isLeft && mCurrentCommands [0] > 0) {
                mCurrentCommands [0] = 0;
                isRight = true;
            }
        }

        if (isRight || isLeft) {
            ST_UIManager uiManager = ST_Singleton <ST_UIManager>.GetInstance ();
            TrickCommand currentCommand = mTrickCommands [mCurrentIndex];

            bool isSucceed = false;
            // Only an exact match succeeds: both flags for RIGHT_AND_LEFT, isLeft alone for RIGHT,
            // isRight alone for LEFT; anything else is a miss.
            if (isRight && isLeft && currentCommand.Command == TrickCommand.Type.RIGHT_AND_LEFT) {
                isSucceed = true;
            } else if (isLeft && !isRight && currentCommand.Command == TrickCommand.Type.RIGHT) {
                isSucceed = true;
            } else if (isRight && !isLeft && currentCommand.Command == TrickCommand.Type.LEFT) {
                isSucceed = true;
            }

            if (isSucceed) {
                Transform eff = uiManager.Create <Transform> ("UI_Production_TrickSuccess", mCommandUIs [mCurrentIndex]);
                // Detached from the icon so the effect outlives the icon destroyed just below; the
                // effect removes itself after 1.5 seconds.
                eff.parent = null;
                eff.localPosition = eff.localPosition + Vector3.back;
                Destroy (eff.gameObject, 1.5f);

                Destroy (mCommandUIs [mCurrentIndex].gameObject);
                ++mCurrentIndex;
                mIsChangeCommand = true;
                ST_Singleton <ST_SoundManager>.GetInstance ().PlaySE <SE> (SE.TRICK_COMMAND);
                // After the last command the limit keeps its previous value, which the completion
                // check below needs to be above 0.
                if (mCurrentIndex < mTrickCommands.Length) {
                    mTimeLimit = mTrickCommands [mCurrentIndex].Time;
                }
                mStartTime = ST_Singleton <ST_Time>.GetInstance ().GetRealTime ();
            } else {
                Transform eff = ST_Singleton <ST_UIManager>.GetInstance ().Create <Transform> ("UI_Production_TrickMiss", this.transform);
                eff.localPosition = Vector3.back * 5;
                Destroy (eff.gameObject, 5f);
                // A zero limit makes the next Update call TimeUp and end the sequence.
                mTimeLimit = 0f;
            }

            // Success needs every command matched while the limit is still positive, which a miss
            // rules out.
            if ((mTimeLimit > 0f) && mCurrentIndex >= mTrickCommands.Length) {
                mIsSucceed = true;
            }
        }
    }

    // コマンドの生成
    private void SetUpCommands ()
    {
        ST_UIManager uiManager = ST_Singleton <ST_UIManager>.GetInstance ();
        // Centres the row on the locator. For example, 3 commands with IconWidth 100 give a total
        // of 200 and positions -100, 0 and 100, while a single command sits at 0.
        float totalWidth = (IconWidth * (mTrickCommands.Length - 1));
        float xStart = -(totalWidth * 0.5f);

        mCommandUIs = new Transform [mTrickCommands.Length];
        for (int i = 0; i < mTrickCommands.Length; i++) {
            TrickCommand trickCommand = mTrickCommands [i];
            if (trickCommand.Command == TrickCommand.Type.LEFT) {
                mCommandUIs [i] = uiManager.Create <Transform> ("UI_TrickCommand_Left", CommandIconLocator);
            } else if (trickCommand.Command == TrickCommand.Type.RIGHT) {
                mCommandUIs [i] = uiManager.Create <Transform> ("UI_TrickCommand_Right", CommandIconLocator);
            } else if (trickCommand.Command == TrickCommand.Type.RIGHT_AND_LEFT) {
                mCommandUIs [i] = uiManager.Create <Transform> ("UI_TrickCommand_RightAndLeft", CommandIconLocator);
            }
            // Every command must be LEFT, RIGHT or RIGHT_AND_LEFT, since this line reads the icon
            // just created for it.
            mCommandUIs [i].localPosition = Vector3.right * xStart;
            xStart += IconWidth;
        }

        mCurrentIndex = 0;
        mIsChangeCommand = false;
    }
}
