/*
 * Shows a 3D preview of one air trick. A player model built from the current surfer's board, wear
 * and necklace is placed at PlayerLocator and made to repeat the trick's animation. The trick
 * arrives through SetAirTrick, possibly after BringIn, so the SetUp coroutine started in BringIn
 * waits for it before building anything. Update replays the trick state after a pause whenever the
 * animator has left it. Terminate destroys the model and clears the trick.
 */
using UnityEngine;
using System.Collections;

public class Menu_TrickPreview : Menu_Base
{
    private const string MENU_TRICK_PREVIEW = "Menu_Custom";

    public UI_TrickViewer TrickViewer;  // トリック表示
    public BRIMEVO_String TrickRank;       // トリックランク
    public Transform   PlayerLocator;   // プレイヤーロケーター
    public SpriteText  TrickName;       // トリック名

    private bool mIsPressedInFrame;     // フレーム中にボタンが押された

    private MotionController mMotion;   // プレイヤーのモーション
    private AirTrick mAirTrick;         // エアトリック
    private float mSeconds;             // 時間


    /// <summary>
    /// エアトリック登録
    /// </summary>
    /// <param name="iAirTrick">エアトリック</param>
    public void SetAirTrick(AirTrick iAirTrick)
    {
        mAirTrick = iAirTrick;
    }

    #region 基底クラスからのオーバーライド

    // ステータスを更新する
    public override void UpdateStatus()
    { 
        base.UpdateStatus();

        SetUp();
    }

    // ボタンが押された
    public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
    {
        if (!IsButtonIsPressable())
        {
            return false;
        }

        return base.OnButtonPressed(iButton);
    }
    
    public override void Terminate()
    {
        base.Terminate();

        // StopCoroutine with a string stops coroutines started by the same name, which matches the
        // StartCoroutine("SetUp") call in BringIn.
        StopCoroutine("SetUp");
        
        Destroy(mMotion.gameObject);
        mMotion = null;
        mAirTrick = null;

        // Transform updating is switched on in BringIn and switched off here.
        ST_Singleton<ST_UIManager>.GetInstance().SetUpdateTransform(false);
    }

    // 出てくる
    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        ST_Singleton<ST_UIManager>.GetInstance().SetUpdateTransform(true);

        // The trick name stays blank until SetUp has a trick to show.
        TrickName.Text = string.Empty;
        
        // Any earlier SetUp is stopped first, so only one coroutine builds the player.
        StopCoroutine("SetUp");
        StartCoroutine("SetUp");

        UpdateStatus();
    }

    // Androidのバックボタンが押された
    protected override void OnBack()
    {
        if (!IsButtonIsPressable())
        {
            return;
        }

        // Back closes the preview directly, after the same guards as button presses.
        Terminate();

        mIsPressedInFrame = true;
    }
    #endregion

    #region プライベートメソッド

    // セットアップ
    private IEnumerator SetUp()
    {
        // エアトリックが登録されるまで待つ
        while(mAirTrick == null)
        {
            yield return null;
        }

        TrickName.Text = mAirTrick.GetName();

        GamePlayer aGamePlayer = ST_Singleton<GamePlayer>.GetInstance();
        Surfer aSurfer = aGamePlayer.GetCurrentSurfer();

        // プレイヤー生成
        PlayerBuilder aResource_Player = ST.Resources.Get<PlayerBuilder>("Objects/Player");
        // The player is instantiated under PlayerLocator, and its PlayerController is disabled, so
        // only this menu drives the model.
        PlayerBuilder aBuilder = ST.Unity.Instantiate<PlayerBuilder>(aResource_Player, PlayerLocator);
        aResource_Player = null;

        aBuilder.GetComponent<PlayerController>().enabled = false;
        aBuilder.SetSurfer(aSurfer.ID);

        // 現在のボードを設定
        aBuilder.SetBoard(aSurfer.GetBoardID(mAirTrick.BoardType));

        // ウェアを設定
        aBuilder.SetWear(aSurfer.GetWearID());

        // ネックレスを設定
        aBuilder.SetNecklace(aSurfer.GetNecklaceID());

        // UI_Movie描画用レイヤー
        foreach(Transform aTransform in aBuilder.GetComponentsInChildren<Transform>(true))
        {
            // Every child Transform, inactive ones included because of the true argument, is moved
            // to the same layer.
            aTransform.gameObject.layer = 25;
        }

        // モーション
        mMotion = aBuilder.GetComponent<MotionController>();
        // IsJump is set true on the animator once. The viewer's y offset then depends on the board
        // type: -120 for body boards and -150 for the others.
        mMotion.GetAnimator().SetBool("IsJump", true);

        // トリック表示制御
        TrickViewer.Offset.y = mAirTrick.BoardType == BoardType.BODY_BOARD ? -120 : -150;

        TrickRank.SetString(mAirTrick.TrickRank.ToString());

        // Starting at 0.5 means the first playback of the trick comes after about another 0.5
        // seconds of Update time, when mSeconds reaches 1.
        mSeconds = 0.5f;
    }

    // Update
    protected override void Update()
    {
        base.Update();
        
        // Update stays idle until SetUp has created the motion and a trick is set.
        if(mMotion == null)
        {
            return;
        }

        if(mAirTrick == null)
        {
            return;
        }

        // モーションが違う
        if(!mMotion.IsName(mAirTrick.GetAnimStateName()))
        {
            // 余韻を稼いでから
            if (mSeconds >= 1)
            {
                // When the trick state ends and another state is current, mSeconds climbs from 0
                // by the frame's delta time. The trick plays again when mSeconds reaches 1, which
                // gives about one second between repeats.
                mMotion.Play(mAirTrick.GetAnimStateName());
                mSeconds = 0;
            }
            else
            {
                mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            }
        }
    }

    // ボタンが押下可能か
    private bool IsButtonIsPressable()
    {
        // マネージャーを取得する
        ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
        // This guard is shared by button presses and Back. Beyond the usual checks, it also
        // refuses input while a common dialog is open.
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        
        if (aSceneManager.IsChangeScene())
        {
            return false;
        }

        if (IsTerminate())
        {
            return false;
        }

        if (!IsEnable())
        {
            return false;
        }

        if (mIsPressedInFrame)
        {
            return false;
        }

        if (aUIManager.IsBootCommonDialog())
        {
            return false;
        }

        return true;
    }

    #endregion

    #region MonoBehaviour からのオーバーライド

    // フレームの終わり
    private void LateUpdate()
    {
        // Clearing the flag at the end of the frame allows one handled press per frame.
        mIsPressedInFrame = false;
    }

    #endregion
}
