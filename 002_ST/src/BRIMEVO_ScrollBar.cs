using UnityEngine;

/// <summary>
/// スクロール値と連動するスクロールバー
/// </summary>
public class BRIMEVO_ScrollBar : MonoBehaviour {
	/// <summary>
	/// バーを移動させる為の背景
	/// </summary>
	public UIButton Background;
	/// <summary>
	/// スクロールバーに使用する BRIMEVO_Gauge
	/// </summary>
	public BRIMEVO_Gauge Bar;
	
	/// <summary>
	/// 垂直方向か
	/// </summary>
	public bool IsVertical;
	
	/// <summary>
	/// 動く幅
	/// </summary>
	private float mMoveRange;
	public void SetBarRate( float iRate ) {
		this.Bar.SetValue( iRate );
		// Free travel is the background width (height when vertical) less the bar length; call this before SetPointRate.
		this.mMoveRange = ( this.IsVertical ? this.Background.height : this.Background.width ) - this.Bar.GetLength();
	}
	public void SetPointRate( float iRate ) {
		float rate = Mathf.Clamp01( iRate );
		Vector3 position = this.Bar.transform.localPosition;
		// Centred on the background, e.g. range 200 puts rate 0 at -100 and rate 1 at 100.
		if( this.IsVertical ) {
			position.y = this.mMoveRange * ( rate - 0.5f );
		} else {
			position.x = this.mMoveRange * ( rate - 0.5f );
		}
		this.Bar.transform.localPosition = position;
	}
}
