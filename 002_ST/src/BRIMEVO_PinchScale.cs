/*
 * Turns a two-finger pinch into a scale value clamped between a minimum and a maximum. Each
 * Update, UpdateScale first looks for the two finger ids tracked last frame, then fills any free
 * slot from the current touches that lie in PinchArea, or from any touch when no area is set.
 * While exactly two fingers are held, the scale changes by the change in distance between them
 * since the previous frame. The first frame of a pinch only records that distance. Callers read
 * the result through GetScale and set limits and value directly.
 */
using UnityEngine;

public class BRIMEVO_PinchScale : MonoBehaviour {
	/// <summary>
	/// ピンチ処理しても良い判定領域
	/// </summary>
	public BRIMEVO_Area PinchArea;
	/// <summary>
	/// Scale 処理を固定にする時に使用します<br/>
	/// このオプションを使用すると、 Zoom Scale 処理は常に一定になり、例え大きな数値を倍率を掛けたとしてもスケールの変化が一定になります
	/// </summary>
	public bool FixedMove;

	/// <summary>
	/// 有効か？
	/// </summary>
	private bool mEnabled;
	
	/// <summary>
	/// サンプリング中か？
	/// </summary>
	private bool mIsSampling;
	
	/// <summary>
	/// 処理対象の指のID
	/// </summary>
	private int[] mFingerIDs;
	
	/// <summary>
	/// スケール倍率
	/// </summary>
	public float ScaleRate = 1.0f;
	
	/// <summary>
	/// 現在のスケール
	/// </summary>
	private float mScale;
	/// <summary>
	/// 最小界
	/// </summary>
	private float mScaleMin;
	/// <summary>
	/// 最大界
	/// </summary>
	private float mScaleMax;
	
	/// <summary>
	/// Finger distance from the previous sampled frame; it only matters while mIsSampling is true.
	/// </summary>
	private float mPreviousLength;
	
	public void SetEnabled(bool iEnabled) {
		this.mEnabled = iEnabled;
	}
	public bool IsEnabled() {
		return this.mEnabled;
	}
	public bool IsSampling() {
		return this.mIsSampling;
	}
	/// <summary>
	/// Clamped with the current limits, so set the minimum and maximum first.
	/// </summary>
	public void SetScale(float iScale) {
		this.mScale = Mathf.Clamp(iScale, this.mScaleMin, this.mScaleMax);
	}
	public float GetScale() {
		return this.mScale;
	}
	public void SetScaleMin( float iScale ) {
		this.mScaleMin = iScale;
	}
	public float GetScaleMin() {
		return this.mScaleMin;
	}
	public void SetScaleMax( float iScale ) {
		this.mScaleMax = iScale;
	}
	public float GetScaleMax() {
		return this.mScaleMax;
	}
	
	protected virtual void Awake() {
		this.mEnabled = true;
		this.mIsSampling = false;
		
		this.mFingerIDs = new int[2];
		this.mFingerIDs[0] = -1;
		this.mFingerIDs[1] = -1;
		
		// With this default of 0 and FixedMove off, the step in UpdateScale is multiplied by 0, so
		// pinching moves nothing until SetScale gives a nonzero value.
		this.mScale = 0;
		this.mScaleMin = 0;
		this.mScaleMax = 1;
		
		this.mPreviousLength = 0.0f;
	}
	protected virtual void Update() {
		this.UpdateScale();
	}
	protected void UpdateScale() {
		// checkCount is both the number of fingers found and the next free slot index.
		ST_InputManager.Touch[] touches = new ST_InputManager.Touch[2];
		
		int checkCount = 0;
		if ( this.mEnabled ) {
			ST_InputManager inputManager = ST_Singleton<ST_InputManager>.GetInstance();
			// Previously tracked fingers are searched first so the same pair is followed across
			// frames; a surviving finger is compacted into the next free slot.
			if ( inputManager.GetTouchFromFingerID( out touches[checkCount], this.mFingerIDs[0] ) ) {
				this.mFingerIDs[checkCount] = touches[checkCount].FingerID;
				++ checkCount;
			}
			if ( inputManager.GetTouchFromFingerID( out touches[checkCount], this.mFingerIDs[1] ) ) {
				this.mFingerIDs[checkCount] = touches[checkCount].FingerID;
				++ checkCount;
			}
			
			// Losing either tracked finger ends sampling, so a rebuilt pair only records its
			// distance on its first frame and the scale does not jump.
			if ( checkCount < 2 ) {
				this.mIsSampling = false;
			}
			
			for ( int i = 0; i < inputManager.GetTouchCount(); ++ i ) {
				if ( checkCount >= 2 ) {
					break;
				}
				inputManager.GetTouch( out touches[checkCount], i );
				// When one slot is filled, touches[1] is the touch just read; skipping it when its
				// id matches slot 0 keeps one finger from filling both slots.
				if ( ( checkCount >= 1 ) && ( this.mFingerIDs[0] == touches[1].FingerID ) ) {
					continue;
				}
				// The area test applies only to newly picked fingers; fingers already tracked are
				// kept after leaving the area.
				if ( ( this.PinchArea == null ) || ( this.PinchArea.IsScreenArea( touches[checkCount].Position ) ) ) {
					this.mFingerIDs[checkCount] = touches[checkCount].FingerID;
					++ checkCount;
				}
			}
			if ( checkCount == 2 ) {
				float length = ( touches[0].Position - touches[1].Position ).magnitude;
				
				if ( this.mIsSampling ) {
					// Step = distance change × ScaleRate × factor, where the factor is the full
					// range with FixedMove or the current scale otherwise. Example: min 0.5, max
					// 2, ScaleRate 0.01, a 20-unit spread gives +0.3 fixed, or +0.2 at scale 1.
					float scale = ( this.FixedMove ) ? (this.mScaleMax - this.mScaleMin) : this.mScale;
					this.mScale = Mathf.Clamp( this.mScale + ( length - this.mPreviousLength ) * ( this.ScaleRate * scale ), this.mScaleMin, this.mScaleMax );
				}
				
				this.mPreviousLength = length;
				this.mIsSampling = true;
			}
			else {
				this.mIsSampling = false;
			}
		}
		else {
			this.mIsSampling = false;
		}
	}
}
