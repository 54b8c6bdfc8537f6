/*
 * Maps a list scroll offset onto the time of a child animation, so the clip defines where the item
 * sits at each offset. On each OnScroll it makes sure the clip is playing at speed 0. It then
 * converts the offset on the chosen axis plus ZeroSeconds into seconds at 60 per second and
 * samples the clip at that time. The object is deactivated when the time is at either end of the
 * clip.
 */
using UnityEngine;

public class BRIMEVO_ScrollListItem : MonoBehaviour {
	/// <summary>
	/// 垂直方向か
	/// </summary>
	public bool IsVirtical;
	/// <summary>
	/// Activeを切り替える時に使用する、スクロールリスト上でZero扱いの原点座標
	/// </summary>
	public float ZeroSeconds;
	
	private Animation mAnimation;
	private AnimationState mState;
	
	public void OnScroll(Vector2 iScroll) {
		this.SetupAnimation();
		if ( this.mState == null ) {
			return;
		}
		
		float scroll = ( this.IsVirtical ) ? iScroll.y : iScroll.x;
		// Example: scroll 30 with ZeroSeconds 30 gives 1 second, clamped to the clip length. The
		// initial time of -0.1 guarantees that the first call differs from the stored time and
		// samples.
		float currentTime = Mathf.Clamp( ( scroll + this.ZeroSeconds ) / 60f, 0f, this.mState.length );
		if ( currentTime != this.mState.time ) {
			this.mState.time = currentTime;
			this.mAnimation.Sample();
			this.gameObject.SetActive( ( 0f < currentTime ) && ( currentTime < this.mState.length ) );
		}
	}
	
	private void Awake() {
		this.mAnimation = this.GetComponentInChildren<Animation>();
		this.mState = null;
	}
	/// <summary>
	/// The clip is restarted only when not playing, with speed 0 so it stays frozen at whatever
	/// time OnScroll sets.
	/// </summary>
	private void SetupAnimation() {
		string name = this.mAnimation.clip.name;
		if ( ! this.mAnimation.IsPlaying( name ) ) {
			this.mAnimation.Play( name );
			this.mState = this.mAnimation[name];
			this.mState.speed = 0f;
			this.mState.time = -0.1f;	//位置がわかるように初期値を置いておく
		}
	}
}
