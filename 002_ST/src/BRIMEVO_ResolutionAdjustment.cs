/*
 * Counteracts a horizontal screen-scale factor by multiplying one axis of this transform's local
 * scale, relative to the Scale field. OnResolutionAdjustment takes the factor and picks the axis,
 * with AUTO choosing height below 1 and width otherwise. It then stores the multiplier and applies
 * it. LateUpdate reapplies whenever Scale is edited, but Start leaves the component enabled only
 * when IsUpdateAdjustment is set.
 */
using UnityEngine;

public class BRIMEVO_ResolutionAdjustment : MonoBehaviour, ST_IUIBase {
	public enum AdjustType {
		AUTO,
		WIDTH,
		HEIGHT,
	}
	
	public AdjustType AdjustmentType;
	public Vector3 Scale = Vector3.one;
	
	/// <summary>
	/// 毎フレーム調整を行うか
	/// </summary>
	public bool IsUpdateAdjustment;
	
	/// <summary>
	/// 変換対象
	/// </summary>
	private Transform mTransform;
	
	/// <summary>
	/// 現在の Scale 値
	/// </summary>
	private Vector3 mCurrentScale;
	/// <summary>
	/// Last factor applied; starting at 1 means a call with 1 is ignored.
	/// </summary>
	private float mCurrentScaleWidth;
	
	/// <summary>
	/// 変形タイプ
	/// </summary>
	private AdjustType mType;
	/// <summary>
	/// スケール適用値
	/// </summary>
	private float mRate;
	
	public void OnResolutionAdjustment( float iScaleWidth ) {
		if ( iScaleWidth == this.mCurrentScaleWidth ) {
			return;
		}
		
		// Example: AUTO with 0.8 picks HEIGHT, so y is scaled by 0.8; with 1.25 it picks WIDTH, so
		// x is scaled by 1/1.25 = 0.8.
		this.mType = ( this.AdjustmentType == AdjustType.AUTO ) ? ( ( iScaleWidth < 1 ) ? AdjustType.HEIGHT : AdjustType.WIDTH ) : this.AdjustmentType;
		switch ( this.mType ) {
		case AdjustType.WIDTH:
			this.mRate = 1f / iScaleWidth;
			break;
		case AdjustType.HEIGHT:
			this.mRate = iScaleWidth;
			break;
		}
		
		this.Adjustment();
		this.mCurrentScaleWidth = iScaleWidth;
	}
	private void Adjustment() {
		if ( this.mTransform == null ) {
			return;
		}
		
		Vector3 newScale = this.Scale;
		switch ( this.mType ) {
		case AdjustType.WIDTH:
			newScale.x *= this.mRate;
			break;
		case AdjustType.HEIGHT:
			newScale.y *= this.mRate;
			break;
		}
		this.mTransform.localScale = newScale;
		// Remembers the Scale used so UpdateScale only reapplies after the field changes.
		this.mCurrentScale = this.Scale;
	}
	private void UpdateScale() {
		if ( this.Scale != this.mCurrentScale ) {
			this.Adjustment();
		}
	}

	private void Awake() {
		this.mTransform = transform;
		this.mCurrentScale = this.Scale;
		this.mCurrentScaleWidth = 1f;
		this.mType = this.AdjustmentType;
		this.mRate = 1f;
		// Without per-frame adjustment, the transform's authored scale becomes the base that the
		// multiplier is applied to.
		if ( ! this.IsUpdateAdjustment ) {
			this.Scale = this.mTransform.localScale;
		}
	}
	private void Start() {
		this.enabled = this.IsUpdateAdjustment;
	}
	private void LateUpdate() {
		this.UpdateScale();
	}
}
