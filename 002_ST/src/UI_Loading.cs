/*
 * Loading screen that can run a mini-game. When loading into the surfing scene after the custom
 * tutorial, the player steers a dolphin toward touch points to collect rings that appear at random
 * spots, each worth AddCoin coins. BringIn decides whether the mini-game runs. Update moves the
 * dolphin and checks for ring pickups, and CreateRingProcess spawns the next ring after a short
 * delay each time one is collected. The game stops after FINISH_SECONDS. Terminate stops any
 * pending spawn and destroys the remaining rings.
 */
using UnityEngine;
using ST;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_Loading : BRIMEVO_Loading
{
    private const float RING_SPAN = 1.5f;

    private const float FINISH_SECONDS = 8f;

    public Transform[] AnchorTops;

    public int AddCoin;

    public Transform Dolphin;
    public Transform RingLocator;
    public Transform CoinLocator;

    public float MoveSpeed;
    public float RotateSpeed;

    private Transform mDolphinHead;
    private UI_Coin mCoinUI;

    private float mSeconds;
    private Vector3 mPosition;

    private List<Transform> mLoadingRings;

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        ST_Settings settings = ST_Settings.GetInstance();

        bool isDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
        // Top anchors sit at half the base resolution height, lowered by the ad view height when
        // ads are shown. For example, with base height 1136 and ad height 100, they go to y = 468.
        float top = settings.BasedResolution.y * 0.5f;
        top -= isDisableAds ? 0f : settings.AdViewSize.y;
        foreach (Transform anchor in AnchorTops)
        {
            Vector3 position = anchor.localPosition;
            position.y = top;
            anchor.localPosition = position;
        }

        // The coin display exists only while the mini-game runs, so it can be null here.
        if (mCoinUI != null)
        {
            mCoinUI.UpdateStatus();
        }
    }

    public override void Terminate()
    {
        base.Terminate();

        // Stops any pending ring spawn before the ring list is cleared, so no ring is added after
        // the clear.
        StopCoroutine("CreateRingProcess");

        for (int loop = 0; loop < mLoadingRings.Count; loop++)
        {
            Transform item = mLoadingRings[loop];
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        mLoadingRings.Clear();
    }

    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
        // Outside the surfing scene, or before the custom tutorial phase is finished, the finish
        // flag is set at once and no dolphin, coin display or ring is prepared.
        if (!sceneManager.IsRequestScene(Scene.SURFING) ||
           !ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.CUSTOM))
        {
            SetFinishAnimation(true);
            return;
        }

        mSeconds = 0f;

        // The dolphin's world position is its initial move target, so it stays still until the
        // first touch.
        Dolphin.localPosition = Vector3.zero;
        mPosition = Dolphin.position;
        
        // Finds the head bone by name. Ring pickups are measured from its position.
        foreach (Transform find in Dolphin.GetComponentsInChildren<Transform>())
        {
            if (find.name == "Dolphin_bone__head1")
            {
                mDolphinHead = find;
            }
        }
        
        SetFinishAnimation(false);
        // IsFinishAnimation is read again after clearing the flag. If it still reports finished,
        // any coin display from an earlier run is destroyed instead of created.
        if (!IsFinishAnimation())
        {
            if(mCoinUI == null)
            {
                mCoinUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Coin>("UI_Coin", CoinLocator);
                TutorialManager.SetButtons(mCoinUI, false);
            }
        }
        else if(mCoinUI != null)
        {
            ST.Unity.DestroyGameObject<UI_Coin>(ref mCoinUI);
        }

        UpdateStatus();
        // Queues the first ring. Each later ring is queued when the previous one is collected.
        CreateRing();
    }

    protected override void Update()
    {
        base.Update();

        if (!IsFinishAnimation())
        {
            // The time is checked before it is incremented. The finish is therefore set on the
            // first frame that starts with at least 8 seconds counted, and that frame still moves
            // the dolphin and checks rings.
            if(mSeconds >= FINISH_SECONDS)
            {
                SetFinishAnimation(true);
            }
            mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();

            for(int loop=0; loop<mLoadingRings.Count; loop++)
            {
                Transform item = mLoadingRings[loop];
                
                Vector3 position = item.position;
                // Distance is measured in the x-y plane only, because the ring's z is replaced by
                // the head's z. A ring within 35 units is collected.
                position.z = mDolphinHead.position.z;
                float sqrDistance = (position - mDolphinHead.position).sqrMagnitude;
                
                if(sqrDistance <= 35f * 35f)
                {
                    ST_Singleton<GamePlayer>.GetInstance().AddCoin(AddCoin);
                    mLoadingRings.Remove(item);
                    
                    ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
                    Transform effect = uiManager.Create<Transform>("UI_Production_LoadingEffect", RingLocator);
                    effect.localPosition = item.localPosition;
                    
                    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.GET_OOPARTS);
                    
                    Destroy(item.gameObject);
                    // UpdateStatus refreshes the coin display after AddCoin. CreateRing then
                    // queues the replacement ring.
                    UpdateStatus();
                    CreateRing();
                }
            }

            ST_InputManager inputManager = ST_Singleton<ST_InputManager>.GetInstance();
            ST_InputManager.Touch touch;
            // A touch moves the target to its world point on the UI camera; the target keeps its
            // z.
            if(inputManager.GetTouch(out touch))
            {
                Camera uiCamera = ST_Singleton<ST_UIManager>.GetInstance().GetCamera();
                Vector3 point = uiCamera.ScreenToWorldPoint(touch.Position);
                mPosition.x = point.x;
                mPosition.y = point.y;
            }

            Vector3 backward = mPosition - Dolphin.position;
            // Within one step of the target, the dolphin snaps onto it. Otherwise it moves a fixed
            // MoveSpeed per frame, not scaled by delta time, and turns toward the direction of
            // travel.
            if(backward.sqrMagnitude < (MoveSpeed * MoveSpeed))
            {
                Dolphin.position = mPosition;
            }
            else
            {
                Dolphin.position = Dolphin.position + backward.normalized * MoveSpeed;

                // Subtracting 1 from z gives the look direction a constant component along -z.
                backward.z--;
                Quaternion rotation = Quaternion.LookRotation(backward);
                // Slerping by RotateSpeed times delta time spreads the turn over several frames.
                Dolphin.rotation = Quaternion.Slerp(Dolphin.rotation, rotation, RotateSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
            }
        }
    }

    void CreateRing()
    {
        // The coroutine is started by name, which is what lets StopCoroutine with the same name in
        // Terminate cancel it.
        StartCoroutine("CreateRingProcess");
    }

    IEnumerator CreateRingProcess()
    {
        // Each ring appears 0.3 seconds after it is requested.
        yield return new WaitForSeconds(0.3f);

        ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
        UI_LoadingRing ring = uiManager.Create<UI_LoadingRing>("UI_LoadingRing", RingLocator);

        Vector3 screenPosition = Vector3.zero;
        // Picks a point within 40% of the screen width and 30% of the screen height either side of
        // the center, in pixels, then scales it to the base resolution. For example, on a
        // 2000-pixel-wide screen with base width 640, x in [-800, 800] becomes [-256, 256].
        screenPosition.x = UnityEngine.Random.Range(-UnityEngine.Screen.width * 0.4f, UnityEngine.Screen.width * 0.4f);
        screenPosition.y = UnityEngine.Random.Range(-UnityEngine.Screen.height * 0.3f, UnityEngine.Screen.height * 0.3f);

        ST_Settings settings = ST_Settings.GetInstance();
        screenPosition.x *= settings.BasedResolution.x / UnityEngine.Screen.width;
        screenPosition.y *= settings.BasedResolution.y / UnityEngine.Screen.height;
        
        ring.transform.localPosition = screenPosition;
        mLoadingRings.Add(ring.transform);
    }

	protected override void Awake()
    {
        base.Awake();

        mCoinUI = null;

        mSeconds = 0f;
        
        // The list exists from Awake, so Update and Terminate can use it before any ring is made.
        mLoadingRings = new List<Transform>();
    }
}
