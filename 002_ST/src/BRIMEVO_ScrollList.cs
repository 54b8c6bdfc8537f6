/*
 * Lays out items placed under this object along a scroll, and keeps the arrows and an optional
 * scroll bar in step with it. Item i receives the scroll offset plus i times (size + span) through
 * OnScroll and uses it to place itself. UpdateItems runs after every item change, and from Update
 * whenever the scroll moved. With AutoCalculateScrollMax it also derives the scroll limit from the
 * item count. Arrow renderers show only while content lies beyond that edge and arrows are
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class BRIMEVO_ScrollList : BRIMEVO_Scroll {
	/// <summary>
	/// Visible length per axis, in the same units as SizeSeconds and SpanSeconds; it is subtracted
	/// from the content length to get the limit.
	/// </summary>
	public Vector2 RenderSeconds;
	public Vector2 SizeSeconds;
	public Vector2 SpanSeconds;
	
	/// <summary>
	/// スクロール最大値を自動計算するか
	/// </summary>
	public bool AutoCalculateScrollMax = true;
	
	/// <summary>
	/// スクロール位置を示すバー
	/// </summary>
	public BRIMEVO_ScrollBar ScrollBar;
	
	public GameObject ArrowLeft;
	public GameObject ArrowRight;
	public GameObject ArrowUp;
	public GameObject ArrowDown;

	private List<BRIMEVO_ScrollListItem> mItems;
	private Vector2 mPreviousScroll;
	private bool mIsRenderArrows;
	
	/// <summary>
	/// 子要素全てを削除する
	/// </summary>
	/// <param name="iIsDestroy"></param>
	public void ClearItems( bool iIsDestroy ) {
		// Without destruction, the removed items stay parented here but no longer receive
		// OnScroll.
		if ( iIsDestroy ) {
			foreach ( BRIMEVO_ScrollListItem item in this.mItems ) {
				Destroy( item.gameObject );
			}
		}
		this.mItems.Clear();
		this.UpdateItems();
	}
	public void AddItem(BRIMEVO_ScrollListItem iItem) {
		// The item's own local scale survives reparenting; position and rotation are reset because
		// OnScroll does the layout.
		Vector3 scale = iItem.transform.localScale;
		iItem.transform.parent = this.transform;
		iItem.transform.localPosition = Vector3.zero;
		iItem.transform.localRotation = Quaternion.identity;
		iItem.transform.localScale = scale;
		
		this.mItems.Add(iItem);
		this.UpdateItems();
	}
	public void RemoveItem(BRIMEVO_ScrollListItem iItem) {
		this.mItems.Remove(iItem);
		this.UpdateItems();
	}
	public int GetItemCount() {
		return this.mItems.Count;
	}
	/// <summary>
	/// Returns the internal list itself, so it reflects later adds and removes.
	/// </summary>
	public IEnumerable<BRIMEVO_ScrollListItem> GetItems() {
		return this.mItems;
	}
	public BRIMEVO_ScrollListItem GetItem(int aIndex) {
		return this.mItems[aIndex];
	}
	/// <summary>
	/// Layout only reruns when the value actually changes.
	/// </summary>
	public void SetRenderArrows(bool iIs) {
		if ( ( iIs ) && ( this.mIsRenderArrows ) ) {
			return;
		}
		if ( ( ! iIs ) && ( ! this.mIsRenderArrows ) ) {
			return;
		}
		
		this.mIsRenderArrows = iIs;
		this.UpdateItems();
	}

	protected override void Awake() {
		base.Awake();
		this.mItems = new List<BRIMEVO_ScrollListItem>();
		this.mPreviousScroll = Vector2.zero;
		this.mIsRenderArrows = true;
	}
	protected override void Update() {
		base.Update();
		this.UpdateScrollItems();
	}
	protected void UpdateScrollItems() {
		// Compares the negated scroll with the last value seen, so items are only recomputed on
		// frames where the scroll moved.
		Vector2 scroll = - this.GetScroll();
		if ( scroll != this.mPreviousScroll ) {
			this.UpdateItems();
			this.mPreviousScroll = scroll;
		}
	}
	private void UpdateItems() {
		Vector2 scroll = this.GetScroll();
		// Example: size (0,100), span (0,10), scroll (0,-50) gives the items y offsets of -50, 60
		// and 170.
		Vector2 scrollSize = this.SizeSeconds + this.SpanSeconds;
		foreach ( BRIMEVO_ScrollListItem item in this.mItems ) {
			item.OnScroll( scroll );
			scroll += scrollSize;
		}
		
		if ( this.AutoCalculateScrollMax ) {
			// Content length has no trailing gap: 5 items of 100 with span 10 give 540. The bar
			// rate is visible over content, e.g. 200/540 ≈ 0.37, or 0 when everything fits. The
			// limit is then 540 − 200 = 340, floored at 0.
			Vector2 scrollMax = scrollSize * this.GetItemCount() - this.SpanSeconds;
			if ( this.ScrollBar != null ) {
				float barRate = 0f;
				if ( this.ScrollBar.IsVertical ) {
					barRate = ( scrollMax.y > this.RenderSeconds.y ) ? ( this.RenderSeconds.y / scrollMax.y ) : 0f;
				}else {
					barRate = ( scrollMax.x > this.RenderSeconds.x ) ? ( this.RenderSeconds.x / scrollMax.x ) : 0f;
				}
				this.ScrollBar.SetBarRate( barRate );
			}
			scrollMax.x = Mathf.Max( scrollMax.x - this.RenderSeconds.x, 0f );
			scrollMax.y = Mathf.Max( scrollMax.y - this.RenderSeconds.y, 0f );
			this.SetScrollMax( scrollMax );
		}
		
		bool isEmpty = (this.mItems.Count == 0);
		
		// Left and up arrows show past the minimum, right and down arrows show before the maximum;
		// all are hidden when the list is empty.
		scroll = - this.GetScroll();
		if ( this.ArrowLeft != null ) {
			this.SetArrowRendererEnabled( this.ArrowLeft, ( !isEmpty ) && ( scroll.x > this.GetScrollMin().x ) );
		}
		if ( this.ArrowRight != null ) {
			this.SetArrowRendererEnabled( this.ArrowRight, ( !isEmpty ) && ( scroll.x < this.GetScrollMax().x ) );
		}
		
		if ( this.ArrowUp != null ) {
			this.SetArrowRendererEnabled( this.ArrowUp, ( !isEmpty ) && ( scroll.y > this.GetScrollMin().y ) );
		}
		if ( this.ArrowDown != null ) {
			this.SetArrowRendererEnabled( this.ArrowDown, ( !isEmpty ) && ( scroll.y < this.GetScrollMax().y ) );
		}
		
		if ( this.ScrollBar != null ) {
			float barRate = 0f;
			if ( this.ScrollBar.IsVertical ) {
				// Thumb position is scroll over limit, e.g. 170/340 = 0.5, or 0 when there is no
				// room to scroll. SetBarRate above has already set the travel this uses.
				barRate = ( this.GetScrollMax().y > 0 ) ? ( scroll.y / this.GetScrollMax().y ) : 0f;
			}else {
				barRate = ( this.GetScrollMax().x > 0 ) ? ( scroll.x / this.GetScrollMax().x ) : 0f;
			}
			this.ScrollBar.SetPointRate( barRate );
		}
	}
	/// <summary>
	/// Toggles every child Renderer rather than the GameObject, so the arrow objects stay active.
	/// </summary>
	private void SetArrowRendererEnabled( GameObject iArrow, bool iIsRender ) {
		bool isRender = ( this.mIsRenderArrows ) && ( iIsRender );
		foreach ( Renderer rend in iArrow.GetComponentsInChildren<Renderer>() ) {
			rend.enabled = isRender;
		}
	}
}
