/*
 * Debug overlay that, every UpdateFrameSpan frames, measures the average frame rate from real
 * time, lists active touches, and re-anchors top-aligned transforms below the ad area. Update
 * counts frames and calls UpdateStatus, which divides the real time since its previous call by the
 * span.
 */
using UnityEngine;

public class Menu_DebugRender : BRIMEVO_Menu
{
	public Transform[] AnchorTops;
	public int UpdateFrameSpan;
	
	public SpriteText FPSDefine;
	public SpriteText FPSReal;
	
	public SpriteText TouchCount;
	public SpriteText[] Touches;
	
	private int mFrameCount;
	private float mLastUpdateTime;
	
	public override void UpdateStatus()
	{
		bool disableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
		
		float halfHeight = ST_Settings.GetInstance().BasedResolution.y * 0.5f;
		// Top anchors sit at half the base height, lowered by the ad view height when ads are
		// enabled: a base height of 960 and an ad height of 100 give 380.
		halfHeight -= (disableAds ? 0f : ST_Settings.GetInstance().AdViewSize.y);
		
		foreach (Transform t in AnchorTops)
		{
			Vector3 p = t.localPosition;
			p.y = halfHeight;
			t.localPosition = p;
		}
		
		float curTime = ST_Singleton<ST_Time>.GetInstance().GetRealTime();
		
		float deltaTime = curTime - mLastUpdateTime;
		
		ST_DebugManager debugManager = ST_Singleton<ST_DebugManager>.GetInstance();
		if (debugManager.IsDebugRender())
		{
			// Average seconds per frame over the span: 0.5 s over 10 frames is 0.05, shown as
			// 20.00.
			FPSReal.Text = GetFPSString(deltaTime / UpdateFrameSpan);
			
			ST_InputManager input = ST_Singleton<ST_InputManager>.GetInstance();
			int touchCount = input.GetTouchCount();
			
			TouchCount.Text = touchCount.ToString();
			for (int i = 0; i < Touches.Length; ++i)
			{
				if (i < touchCount)
				{
					ST_InputManager.Touch t;
					input.GetTouch(out t, i);
					Touches[i].Text = string.Format("FingerID[{0}] Phase[{1}] {2}", t.FingerID, t.Phase, t.Position);
				}
				else
				{
					Touches[i].Text = string.Empty;
				}
			}
		}
		
		mLastUpdateTime = curTime;
	}
	
	
	protected override void OnBack()
	{
	}

	protected override void Awake()
	{
		base.Awake();

		mFrameCount = 0;
		mLastUpdateTime = 0f;
		FPSDefine.Text = GetFPSString(ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
	}

	protected override void Update()
	{
		base.Update();
		
		// Kept at least 1 so the span used as a divisor is never zero.
		UpdateFrameSpan = Mathf.Max(UpdateFrameSpan, 1);
		
		if (mFrameCount >= UpdateFrameSpan)
		{
			UpdateStatus();
			mFrameCount = 0;
		}
		++mFrameCount;
	}
	
	private string GetFPSString(float iSPF)
	{
		return string.Format("{0:00.00}", 1f / iSPF);
	}
}
