/*
 * Horizontal slider whose value drives a gauge fill and puts the Slider transform at the gauge's
 * end. The value is clamped to limits that lie within 0 to 1. StartSampling begins a drag from the
 * current touch, either jumping to the touched point or keeping the value, and enables the
 * component. Update then turns horizontal finger travel since the start, in base-resolution units,
 * into a value offset, and disables the component when no touch is reported. The enabled flag
 * doubles as the sampling state, and Start clears it.
 */
using UnityEngine;

public class BRIMEVO_Slider : MonoBehaviour {
	/// <summary>
	/// SetUp をスタート時に実行するか
	/// </summary>
	public bool SetUpOnStart = false;
	/// <summary>
	/// ゲージ
	/// </summary>
	public BRIMEVO_Gauge Gauge;
	/// <summary>
	/// スライダー
	/// </summary>
	public Transform Slider;
	
	/// <summary>
	/// 現在の値
	/// </summary>
	private float mValue;
	/// <summary>
	/// 値の最小
	/// </summary>
	private float mValueMin;
	/// <summary>
	/// 値の最大
	/// </summary>
	private float mValueMax;
	
	/// <summary>
	/// Touch point and value at drag start; Update measures from these rather than from the
	/// previous frame.
	/// </summary>
	private Vector2 mSamplingPoint;
	private float mSamplingValue;
	
	public void SetUp() {
		// The gauge is only set up when it reports a length of 0.
		if ( this.Gauge.GetLength( 1 ) == 0 ) {
			this.Gauge.SetUp();
		}
		this.UpdateStatus();
	}
	
	public float GetValue() {
		return this.mValue;
	}
	/// <param name="iValue">0f ～ 1f でセットして下さい</param>
	public void SetValue(float iValue) {
		this.mValue = Mathf.Clamp( iValue, this.mValueMin, this.mValueMax );
		this.UpdateStatus();
	}
	public void SetMin( float iMin ) {
		// Both limits are kept within 0 to 1, and the current value is re-clamped at once.
		this.mValueMin = Mathf.Clamp( iMin, 0f, 1f );
		this.SetValue(this.mValue);
	}
	public void SetMax( float iMax ) {
		this.mValueMax = Mathf.Clamp( iMax, 0f, 1f );
		this.SetValue(this.mValue);
	}
	/// <summary>
	/// 手を離されても反応するようにサンプリングの設定を行って下さい
	/// </summary>
	/// <param name="iIsAbsolute">絶対値の場合は true</param>
	public void StartSampling( bool iIsAbsolute ) {
		if ( this.IsSampling() ) {
			return;
		}
		
		ST_InputManager.Touch touch;
		if ( ! ST_Singleton<ST_InputManager>.GetInstance().GetTouch( out touch ) ) {
			return;
		}
		if ( iIsAbsolute ) {
			Vector2 baseResolution = ST_Settings.GetInstance().BasedResolution;
			// Touch x becomes a base-resolution offset from screen centre, then a fraction along
			// the gauge from its start. Example: a 1280-pixel screen with base 640 and a touch at
			// 960 gives 160; with the gauge start at -100 and length 400 that is 0.65.
			float value = ( touch.Position.x - Screen.width * 0.5f ) * ( baseResolution.x / Screen.width );
			this.mSamplingValue = ( value - ( this.transform.position.x + this.Gauge.GetStart().x ) ) / this.Gauge.GetLength();
			this.SetValue( this.mSamplingValue );
		} else {
			this.mSamplingValue = this.mValue;
		}
		
		this.mSamplingPoint = touch.Position;
		
		this.enabled = true;
	}
	public bool IsSampling() {
		return this.enabled;
	}
	
	private void Awake() {
		this.mValue = 0f;
		this.mValueMin = 0f;
		this.mValueMax = 1f;
		
		this.mSamplingPoint = Vector2.zero;
		this.mSamplingValue = this.mValue;
	}
	private void Start() {
		if ( this.SetUpOnStart ) {
			this.SetUp();
		}
		
		this.enabled = false;
	}
	private void Update() {
		ST_InputManager.Touch touch;
		if ( ! ST_Singleton<ST_InputManager>.GetInstance().GetTouch( out touch ) ) {
			this.enabled = false;
			return;
		}
		// Only Moved and Ended frames change the value; a resting finger keeps it.
		if ( ( touch.Phase != TouchPhase.Moved ) && ( touch.Phase != TouchPhase.Ended ) ) {
			return;
		}
		
		Vector2 baseResolution = ST_Settings.GetInstance().BasedResolution;
		// Example: 200 pixels right on a 1280-pixel screen with base 640 is 100 units, which adds
		// 0.25 on a gauge of length 400.
		float distance = ( touch.Position.x - this.mSamplingPoint.x ) * ( baseResolution.x / Screen.width );
		float value = distance / this.Gauge.GetLength();
		// Clamped to 0 to 1 here, then to the configured limits by SetValue.
		this.SetValue( Mathf.Clamp( this.mSamplingValue + value, 0f, 1f ) );
	}
	private void UpdateStatus() {
		this.Gauge.SetValue( this.mValue );
		
		Vector3 slider = this.Slider.localPosition;
		// The knob follows the gauge end only on the gauge's own axis.
		if ( ( this.Gauge.Direction == BRIMEVO_Gauge.GaugeDirection.LEFT ) || ( this.Gauge.Direction == BRIMEVO_Gauge.GaugeDirection.RIGHT ) ) {
			slider.x = this.Gauge.GetEnd().x;
		} else {
			slider.y = this.Gauge.GetEnd().y;
		}
		this.Slider.localPosition = slider;
	}
}
