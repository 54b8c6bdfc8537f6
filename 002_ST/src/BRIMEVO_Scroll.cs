/*
 * Drag scrolling on two axes, with inertia and a spring back to the limits. Each frame
 * UpdateScroll reads one touch. A touch that begins in ScrollArea, or anywhere when no area is
 * set, starts sampling. While dragging, velocity is the finger's per-frame delta, recorded in an
 * eight-slot ring buffer. On release, velocity becomes the buffer's average. Every frame the
 * velocity is added to the scroll and multiplied by DecayRate; when not dragging, the scroll is
 * pulled back by BackRate of any overshoot. Limits are given as positive values, so the allowed
 * scroll range is -max to -min.
 */
using UnityEngine;

/// <summary>
/// 指定した領域にドラッグされた場合のみスクロール処理する
/// </summary>
public class BRIMEVO_Scroll : MonoBehaviour {
	/// <summary>
	/// サンプリングするフレーム数
	/// </summary>
	private const int SAMPLING_FRAME = 8;
	
	/// <summary>
	/// リソース解像度が変わっても同じ速度でスクロールするよう制御
	/// </summary>
	public bool ResolutionControl;
	
	/// <summary>
	/// スクロール処理する判定領域
	/// </summary>
	public BRIMEVO_Area ScrollArea;
	
	/// <summary>
	/// 有効か？
	/// </summary>
	private bool mEnabled;
	
	/// <summary>
	/// 最後のタッチ位置？
	/// </summary>
	private Vector2 mPosition;
	/// <summary>
	/// スクロール移動速度
	/// </summary>
	private Vector2 mVelocity;
	/// <summary>
	/// サンプリング中か
	/// </summary>
	private bool mIsSampling;
	/// <summary>
	/// サンプリングデータ
	/// </summary>
	private Vector2[] mSamples;
	/// <summary>
	/// サンプリングデータ最新インデックス
	/// </summary>
	private int mSampleIndex;
	
	/// <summary>
	/// 現在のスクロール値
	/// </summary>
	private Vector2 mScroll;
	/// <summary>
	/// スクロールの最小値
	/// </summary>
	private Vector2 mScrollMin;
	/// <summary>
	/// スクロールの最大値
	/// </summary>
	private Vector2 mScrollMax;
	
	/// <summary>
	/// Multiplies the finger delta before it becomes velocity.
	/// </summary>
	public float ScrollRate = 1.0f;
	
	/// <summary>
	/// スクロール減衰のレート
	/// </summary>
	public float DecayRate = 0.90f;
	/// <summary>
	/// スクロールの戻しレート
	/// <para>※小さいほど処理に時間がかかる</para>
	/// </summary>
	public float BackRate = 0.20f;
	
	public void SetEnabled(bool iEnabled) {
		this.mEnabled = iEnabled;
	}
	public bool IsEnabled() {
		return this.mEnabled;
	}
	public bool IsSampling() {
		return this.mIsSampling;
	}
	public Vector2 GetVelocity() {
		return this.mVelocity;
	}
	public void SetScroll(Vector2 iScroll) {
		this.mScroll = iScroll;
	}
	public Vector2 GetScroll() {
		return this.mScroll;
	}
	public void SetScrollMin( Vector2 iScroll ) {
		this.mScrollMin = iScroll;
	}
	public Vector2 GetScrollMin() {
		return this.mScrollMin;
	}
	public void SetScrollMax( Vector2 iScroll ) {
		this.mScrollMax = iScroll;
	}
	public Vector2 GetScrollMax() {
		return this.mScrollMax;
	}
	
	/// <summary>
	/// Only momentum and samples are cleared; the scroll keeps its position and the spring-back
	/// still applies.
	/// </summary>
	public void Stop() {
		this.mVelocity = Vector2.zero;
		this.InitializeSamples();
	}
	
	protected virtual void Awake() {
		this.mEnabled = true;
		this.mPosition = Vector2.zero;
		this.mVelocity = Vector2.zero;
		this.mIsSampling = false;
		this.mSamples = new Vector2[SAMPLING_FRAME];
		this.mSampleIndex = 0;
		
		this.mScroll = Vector2.zero;
		this.mScrollMin = Vector2.zero;
		this.mScrollMax = Vector2.zero;
		
		this.InitializeSamples();
	}
	protected virtual void Update() {
		this.UpdateScroll();
	}
	protected void UpdateScroll() {
		ST_InputManager inputManager = ST_Singleton<ST_InputManager>.GetInstance();
		ST_InputManager.Touch touch;
		// Only the single touch returned by GetTouch counts; losing it or being disabled ends
		// sampling.
		if ( this.mEnabled && ( inputManager.GetTouch( out touch ) ) ) {
			if ( touch.Phase == TouchPhase.Began ) {
				if ( ( this.ScrollArea == null ) || ( this.ScrollArea.IsScreenArea( touch.Position ) ) ) {
					this.mIsSampling = true;
					this.mPosition = touch.Position;
					this.InitializeSamples();
				}
			} else if ( touch.Phase == TouchPhase.Ended ) {
				// Release speed is the mean of the last eight per-frame deltas; e.g. four frames
				// of (4,0) and four zeros give (2,0).
				this.mVelocity = this.GetSamplesVelocity();
				this.InitializeSamples();
			}
			else if ( this.mIsSampling ) {
				// Velocity is the delta since the previous frame, with y negated so the y scroll
				// runs opposite to the touch y.
				this.mVelocity = ( touch.Position - this.mPosition ) * this.ScrollRate;
				this.mVelocity.y *= -1;
				
				// Rescales the delta to base-resolution units; e.g. a base width of 640 on a
				// 1280-pixel screen halves x.
				if( this.ResolutionControl ) {
					Vector2 baseResolution = ST_Settings.GetInstance().BasedResolution;
					this.mVelocity.x *= ( baseResolution.x / Screen.width );
					this.mVelocity.y *= ( baseResolution.y / Screen.height );
				}
				
				this.mPosition = touch.Position;
				this.AddSample( this.mVelocity );
			}
		} else {
			this.mIsSampling = false;
		}
		
		// While dragging, velocity is recomputed each frame so the scroll follows the finger.
		// After release, a velocity of 10 with DecayRate 0.9 adds 10, 9, 8.1 and so on.
		this.mScroll += this.mVelocity;
		this.mVelocity *= this.DecayRate;
		
		// Example: scroll.x 5 with min 0 gives a back distance of -5, and BackRate 0.2 moves it by
		// -1 this frame, shrinking the overshoot by a fifth each frame.
		if ( ! this.mIsSampling ) {
			Vector2 backDistance = Vector2.zero;
			if ( this.mScroll.x > -this.mScrollMin.x ) {
				backDistance.x = -this.mScrollMin.x - this.mScroll.x;
			}
			if ( this.mScroll.x < -this.mScrollMax.x ) {
				backDistance.x = -this.mScrollMax.x - this.mScroll.x;
			}
			if ( this.mScroll.y > -this.mScrollMin.y ) {
				backDistance.y = -this.mScrollMin.y - this.mScroll.y;
			}
			if ( this.mScroll.y < -this.mScrollMax.y ) {
				backDistance.y = -this.mScrollMax.y - this.mScroll.y;
			}
			this.mScroll += backDistance * this.BackRate;
		}
	}
	/// <summary>
	/// サンプリングデータを初期化
	/// </summary>
	private void InitializeSamples() {
		// Writes eight zeros, which leaves the index back at 0.
		this.mSampleIndex = 0;
		for ( int i = 0; i < SAMPLING_FRAME; ++ i ) {
			this.AddSample( Vector2.zero );
		}
	}
	/// <summary>
	/// サンプリングデータを追加
	/// </summary>
	/// <param name="iSample"></param>
	private void AddSample( Vector2 iSample ) {
		this.mSamples[this.mSampleIndex] = iSample;
		// The index wraps at eight, so the buffer always holds the most recent eight samples.
		this.mSampleIndex = ( this.mSampleIndex += 1 ) % SAMPLING_FRAME;
	}
	/// <summary>
	/// サンプリングデータの平均値（移動速度）を算出
	/// </summary>
	/// <returns></returns>
	private Vector2 GetSamplesVelocity() {
		Vector2 velocity = Vector2.zero;
		for ( int i = 0; i < SAMPLING_FRAME; ++ i ) {
			velocity += this.mSamples[i];
		}
		velocity /= SAMPLING_FRAME;
		return velocity;
	}
}
