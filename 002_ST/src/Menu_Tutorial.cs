/*
 * Runs the tutorial message window. The window has an optional dolphin, an optional numbered
 * image, and text placed at either a centre locator or an under-image locator. Callers set the
 * content with SetUp before the menu appears, or change it later with UpdateWindow or
 * UpdateMessage. Those two start coroutines that keep mIsProcessing true until the content has
 * been swapped. Update then waits WAIT_SECONDS and follows one finger from touch-down to release.
 * On release it either closes the menu or asks TutorialManager to advance, depending on the
 * auto-close flag.
 */
using UnityEngine;
using System.Collections;

public class Menu_Tutorial : BRIMEVO_Menu
{
    /// <summary>
    /// These are the seconds after each content change during which touches are ignored.
    /// </summary>
    private const float WAIT_SECONDS = 0.5f;

    public Animator WindowAnimator;     // アニメーター

    public Transform DolphinLocator;    // ドルフィンロケーター
    public Transform ImageLocator;      // 画像ロケーター
    public Transform MessageCenter;     // 文章ロケーター
    public Transform MessageUnder;      // 文章ロケーター
    public SpriteText Message;          // 文章

    private bool mIsDolphin;            // ドルフィン
    private bool mIsAutoClose;          // 次タッチで自動で閉じるか
    /// <summary>
    /// -1 means no image. Any value of 0 or above loads the matching TutorialImages prefab.
    /// </summary>
    private int mImageID;               // 画像番号
    private string mMessage;            // メッセージ

    private bool mIsProcessing;         // 処理中
    private float mWaitSeconds;         // 待ち時間
    /// <summary>
    /// -1 while no finger is tracked. Otherwise it holds the finger whose touch began while the
    /// window was waiting.
    /// </summary>
    private int mFingerID;              // フィンガーID

    /// <summary>
    /// 次タッチで自動で閉じるか設定
    /// </summary>
    /// <param name="iIs">自動で閉じるか</param>
    public void SetAutoClose(bool iIs)
    {
        mIsAutoClose = iIs;
    }

    /// <summary>
    /// 自動で閉じるか取得
    /// </summary>
    /// <returns>自動で閉じるか</returns>
    public bool IsAutoClose()
    {
        return mIsAutoClose;
    }

    /// <summary>
    /// ドルフィンか取得
    /// </summary>
    /// <returns>ドルフィンか</returns>
    public bool IsDolphin()
    {
        return mIsDolphin;
    }

    /// <summary>
    /// 処理中か
    /// </summary>
    /// <returns>処理中か</returns>
    public bool IsProcessing()
    {
        return mIsProcessing;
    }

    /// <summary>
    /// 画像番号を取得する
    /// </summary>
    /// <returns>画像番号</returns>
    public int GetImageID()
    {
        return mImageID;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="iIsDolphin">ドルフィンか</param>
    /// <param name="iImageID">画像番号</param>
    /// <param name="iMessage">メッセージ</param>
    public void SetUp(bool iIsDolphin, int iImageID, string iMessage)
    {
        // SetUp only stores the values. They are shown when BringIn calls UpdateWindow, so SetUp
        // has to come before the menu is brought in.
        mIsDolphin = iIsDolphin;

        mImageID = iImageID;
        mMessage = iMessage;
    }

    /// <summary>
    /// ウィンドウの内容を更新する（画像＆メッセージ）
    /// </summary>
    /// <param name="iImageID">画像番号</param>
    /// <param name="iMessage">メッセージ</param>
    public void UpdateWindow(int iImageID, string iMessage)
    {
        mImageID = iImageID;
        mMessage = iMessage;

        // mIsProcessing stops Update from handling touches until the coroutine finishes.
        mIsProcessing = true;

        StartCoroutine(UpdateWindow_Process());
    }

    /// <summary>
    /// ウィンドウの内容を更新する（メッセージのみ）
    /// </summary>
    /// <param name="iMessage">メッセージ</param>
    public void UpdateMessage(string iMessage)
    {
        mMessage = iMessage;

        mIsProcessing = true;

        StartCoroutine(UpdateMessage_Process());
    }

    // 出てくる
    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        // ドルフィン削除
        ST.Unity.DestroyChildren(DolphinLocator);

        // The locator is emptied just above, so at most one dolphin exists under it.
        if (mIsDolphin)
        {
            ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Dolphin", DolphinLocator);
        }

        UpdateWindow();
    }

    // 起動完了
    protected override void OnBootFinish()
    {
        base.OnBootFinish();

        // No finger is tracked when the menu finishes booting.
        mFingerID = -1;
    }

    // 目が覚めた
    protected override void Awake()
    {
        base.Awake();

        mIsDolphin = false;
        mIsAutoClose = false;
        mImageID = -1;
        mMessage = string.Empty;

        mIsProcessing = false;
        mWaitSeconds = 0;
        mFingerID = -1;
    }


    #region MonoBehaviour からのオーバーライド

    // Update
    protected override void Update()
    {
        base.Update();

        if (IsTerminate())
        {
            return;
        }

        if (!IsEnable())
        {
            return;
        }

        // 処理中
        if (mIsProcessing)
        {
            return;
        }

        // 入力待ち
        if (mWaitSeconds <= 0)
        {
            ST_InputManager aInputManager = ST_Singleton<ST_InputManager>.GetInstance();
            ST_InputManager.Touch aTouch;

            // タッチ
            bool aIsTouch = (mFingerID != -1 ? aInputManager.GetTouchFromFingerID(out aTouch, mFingerID) : aInputManager.GetTouch(out aTouch));
            // With a finger tracked, only that finger's touch is read; otherwise any touch is
            // read. For example, finger 2 touches down (Began) and is stored, and its later Ended
            // phase closes the window or calls FeedbackFromMenu.
            if (aIsTouch)
            {
                // 指が離された
                if(mFingerID != -1)
                {
                    // A release counts only for a finger whose touch began here. A touch already
                    // held in the Moved or Stationary phase when waiting started is therefore
                    // never taken as a tap.
                    if (aTouch.Phase == TouchPhase.Ended)
                    {
                        if (mIsAutoClose)
                        {
                            Terminate();
                        }
                        else
                        {
                            ST_Singleton<TutorialManager>.GetInstance().FeedbackFromMenu();
                        }
                    }
                }
                // 指が置かれた
                else if (aTouch.Phase == TouchPhase.Began)
                {
                    mFingerID = aTouch.FingerID;
                }
            }
            // タッチしていない
            else
            {
                // With no touch, the tracked finger is cleared, so the next touch-down starts
                // fresh.
                mFingerID = -1;
            }
        }

        // The wait counts down every frame that is not processing and never goes below 0. For
        // example, 0.5 seconds at about 60 frames per second lasts around 30 frames.
        mWaitSeconds = Mathf.Max(mWaitSeconds - Time.deltaTime, 0);
    }

    #endregion

    #region プライベートメソッド

    // ウィンドウの更新処理
    private IEnumerator UpdateWindow_Process()
    {
        // The window plays Close and waits a frame, so the animator has entered that state before
        // normalizedTime is polled. The content is swapped only after the close animation reaches
        // 1.
        WindowAnimator.Play("Close");
        yield return null;

        while (WindowAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }

        UpdateWindow();

        // There is a 0.1-second pause between swapping the content and reopening the window.
        yield return new WaitForSeconds(0.1f);

        WindowAnimator.Play("Open");
        yield return null;

        while (WindowAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }
 
        mWaitSeconds = WAIT_SECONDS;
        mIsProcessing = false;
    }

    // ウィンドウの更新処理（メッセージのみ）
    private IEnumerator UpdateMessage_Process()
    {
        // One frame passes before the text changes. There is no close/open animation on this path.
        yield return null;

        UpdateMessage();

        mWaitSeconds = WAIT_SECONDS;
        mIsProcessing = false;
    }

    // ウィンドウを更新する
    private void UpdateWindow()
    {
        // 画像
        ST.Unity.DestroyChildren(ImageLocator);

        if (mImageID >= 0)
        {
            // The ID is padded to three digits. For example, image ID 7 loads
            // "TutorialImages/Image_007".
            string aName = string.Format("TutorialImages/Image_{0:000}", mImageID);
            ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(aName, ImageLocator, true);
        }

        UpdateMessage();
    }

    // メッセージを更新する
    private void UpdateMessage()
    {
        Message.Text = mMessage;

        // 画像の有無によってロケーターを選択する
        Transform aLocator   = mImageID >= 0 ? MessageUnder  : MessageCenter;
        // With an image, the text goes to MessageUnder, and without one to MessageCenter. The
        // other locator is deactivated.
        Transform aNotLocator= mImageID >= 0 ? MessageCenter : MessageUnder;

        aLocator.gameObject.SetActive(true);

        // テキスト
        Transform aText = Message.transform;
        // Reparenting and resetting the local transform puts the text exactly on the chosen
        // locator, whatever its previous parent was.
        aText.parent        = aLocator;
        aText.localPosition = Vector3.zero;
        aText.localRotation = Quaternion.identity;
        aText.localScale    = Vector3.one;

        aNotLocator.gameObject.SetActive(false);
    }

    #endregion
}
