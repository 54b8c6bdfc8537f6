/*
 * Snaps a one-axis scroll list to whole pages, using the horizontal or vertical axis as IsVertical
 * selects. Each Update, while a touch is held or the last velocity still reaches the slip
 * threshold, the base scroll moves freely and the target page just follows the page nearest the
 * scroll. Otherwise a target page is chosen, at most one page from where the drag began when the
 * leftover speed passes the swap threshold. Inertia is then stopped and the scroll is eased toward
 * that page's offset. After base.Update, the negated velocity is kept for the next frame, and a
 * paging sound plays whenever the nearest page changes.
 */
using UnityEngine;

/// <summary>
/// ページング動作をするリスト
/// </summary>
public class BRIMEVO_PagingList : BRIMEVO_ScrollList {
	/// <summary>
	/// 縦方向か？
	/// </summary>
	public bool IsVertical;
	/// <summary>
	/// スクロールはしているが、手から離された状態で、AutoSlip移動が有効になる必要タッチ速度
	/// </summary>
	public Vector2 AutoSlipVelocity;
	/// <summary>
	/// 慣性による減速が終了し、AutoSwap移動に切り替わる残滓速度
	/// </summary>
	public Vector2 AutoSwapVelocity;
	/// <summary>
	/// 現在ページ
	/// </summary>
	private int mCurrentPage = 0;
	/// <summary>
	/// タッチ開始ページ
	/// </summary>
	private int mTapStartPage;
	/// <summary>
	/// 最新の速度
	/// </summary>
	private Vector2 mLastVelocity;
	/// <summary>
	/// Cached by GetSound from this object's components; it stays null until a component
	/// implementing the paging sound interface is found.
	/// </summary>
	private BRIMEVO_IPagingSound mSound = null;
	/// <summary>
	/// 前フレームの最終計算によるページ番号
	/// </summary>
	private int mPreviousPage = 0;
	/// <summary>
	/// 遷移が直接か
	/// </summary>
	private bool mIsDirect = false;
	public int GetCurrentPage() {
		return this.mCurrentPage;
	}
	/// <summary>
	/// Clearing the stored velocity stops old momentum from triggering a swap in the next settle
	/// frame. iIsDirect makes that settle frame jump straight to the page instead of easing.
	/// </summary>
	public void SetCurrentPage( int iPage, bool iIsDirect = false ) {
		this.mCurrentPage = iPage;
		this.mLastVelocity = Vector2.zero;
		this.mIsDirect = iIsDirect;
	}
	/// <summary>
	/// base.Awake runs first so the item list exists before CalculateCurrentPage reads it; with no
	/// items the result is 0. mTapStartPage of -1 means no drag is being tracked.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		this.mCurrentPage = this.CalculateCurrentPage();
		this.mTapStartPage = -1;
		this.mLastVelocity = Vector2.zero;
		this.mSound = null;
		this.mPreviousPage = this.mCurrentPage;
		this.mIsDirect = false;
	}
	protected override void Update() {
		// Every value is projected onto the active axis; scroll is negated so it grows as the list
		// advances toward later pages, and SetScroll below negates it back.
		float slipVelocity
		= ( this.IsVertical ) ? AutoSlipVelocity.y : AutoSlipVelocity.x;
		float swapVelocity
		= ( this.IsVertical ) ? AutoSwapVelocity.y : AutoSwapVelocity.x;
		float velocity
		= ( this.IsVertical ) ? this.mLastVelocity.y : this.mLastVelocity.x;
		float size
		= ( this.IsVertical ) ? this.SizeSeconds.y : this.SizeSeconds.x;
		float span
		= ( this.IsVertical ) ? this.SpanSeconds.y : this.SpanSeconds.x;
		float scroll
		= ( this.IsVertical ) ? -this.GetScroll().y : -this.GetScroll().x;
		float scrollMax
		= ( this.IsVertical ) ? this.GetScrollMax().y : this.GetScrollMax().x;
		
		// Nearest page before base.Update moves the scroll; the sound check at the end compares
		// this value with the previous frame's.
		int currentPage = this.CalculateCurrentPage();
		ST_InputManager.Touch touch;
		if ( this.IsEnabled() &&
			(
				( ST_Singleton<ST_InputManager>.GetInstance().GetTouch(out touch) )
				//タッチされていなくてもリストのスクロールが完了しないのは気持ち悪いので？
				//AutoSlipVelocity を 0 にする事でこの判定を無効にする
				||
				( AutoSlipVelocity != Vector2.zero && Mathf.Abs( velocity ) >= slipVelocity )
			)
		) {
			// Records the page the free-scroll run began on, only once per run; the settle branch
			// steps from it, so one flick moves at most one page.
			if ( this.mTapStartPage == -1 ) {
				this.mTapStartPage = this.GetCurrentPage();
			}
			this.mCurrentPage = currentPage;
		}
		else {
			// Example with swapVelocity 2: velocity -3 targets mTapStartPage-1 (floored at 0), 3
			// targets mTapStartPage+1 (capped at the last item), and anything between keeps the
			// last tracked page. With no drag recorded (-1), a swap lands on page 0.
			if ( velocity <= -swapVelocity ) {
				this.mCurrentPage = Mathf.Max( this.mTapStartPage - 1, 0 );
			}
			else if ( velocity >= swapVelocity ) {
				this.mCurrentPage = Mathf.Min( this.mTapStartPage + 1, this.GetItemCount() - 1 );
			}
			// Stopping base inertia keeps it from fighting the easing; resetting mTapStartPage
			// lets the next touch record a fresh start page.
			this.Stop();
			this.mTapStartPage = -1;
			
			// Target offset is page times (size + span), capped at scrollMax; e.g. size 10, span
			// 2, page 3 gives 36, or 30 if scrollMax is 30.
			float position = Mathf.Min( (size + span) * this.mCurrentPage, scrollMax );
			if ( ! this.mIsDirect ) {
				// Each frame moves BackRate of the remaining distance but at least 0.5, clamped at
				// the target so it never overshoots; e.g. distance 10 with BackRate 0.2 steps 2,
				// distance 1 steps 0.5.
				float distance = position - scroll;
				if ( distance > 0 ) {
					scroll = Mathf.Min( scroll + Mathf.Max( distance * this.BackRate, 0.5f ), position );
				}
				else {
					scroll = Mathf.Max( scroll + Mathf.Min( distance * this.BackRate, -0.5f ), position );
				}
			}
			else {
				// The direct flag is consumed here, so only one settle frame snaps.
				scroll = position;
				this.mIsDirect = false;
			}
			
			this.SetScroll( new Vector2( ( ! this.IsVertical ) ? -scroll : 0, ( this.IsVertical ) ? -scroll : 0 ) );
		}
		
		base.Update();
		
		// Negated so a positive value means moving toward higher pages, the sign the swap checks
		// above expect.
		this.mLastVelocity = - this.GetVelocity();
		// This fires on any change of nearest page, during drags and easing as well as on settle.
		if ( currentPage != this.mPreviousPage ) {
			BRIMEVO_IPagingSound sound = this.GetSound();
			if ( sound != null ) {
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( sound.GetPagingSE() );
			}
			this.mPreviousPage = currentPage;
		}
	}
	/// <summary>
	/// Page p is chosen when the scroll is below (p + 0.5) × (size + span); e.g. size 10, span 2:
	/// scroll 5 gives 0, 7 gives 1, 20 gives 2. The result is capped at the last item index and is
	/// 0 for an empty list.
	/// </summary>
	private int CalculateCurrentPage() {
		float size = this.SizeSeconds.x;
		float span = this.SpanSeconds.x;
		if ( this.IsVertical ) {
			size = this.SizeSeconds.y;
			span = this.SpanSeconds.y;
		}
		Vector2 scroll = - this.GetScroll();
		int page = 0;
		float position = (size + span) * 0.5f;
		for ( ; page < this.GetItemCount() - 1; ++ page ) {
			if ( ( ( this.IsVertical ) ? scroll.y : scroll.x ) < position ) {
				break;
			}
			position += size + span;
		}
		
		return page;
	}
	
	/// <summary>
	/// Keeps the first component that implements the interface; if none is found the cache stays
	/// null and the scan repeats on every call.
	/// </summary>
	private BRIMEVO_IPagingSound GetSound() {
		if ( this.mSound == null ) {
			foreach ( Component component in base.GetComponents<Component>() ) {
				this.mSound = component as BRIMEVO_IPagingSound;
				if ( this.mSound != null ) {
					break;
				}
			}
		}
		return this.mSound;
	}
}
