using UnityEngine;

/// <summary>
/// ウェーブラインです。
/// </summary>
public class WaveLine : MonoBehaviour {
	// ========================================
	// const&static
	/// <summary>
	/// アニメーション名です。
	/// </summary>
	private const string ANIMATION_NAME = "WaveLine";

	// ========================================
	// members
	/// <summary>
	/// トランスフォームです。
	/// </summary>
	private Transform mTransform;
	/// <summary>
	/// アニメーションです。
	/// </summary>
	private Animation mAnimation;
	/// <summary>
	/// アニメーションステートです。
	/// </summary>
	private AnimationState mAnimationState;
	/// <summary>
	/// アニメーション全体の長さ[sec]です。
	/// </summary>
	private float mAnimationLength;
	/// <summary>
	/// アニメーション時間[sec]です。
	/// </summary>
	private float mAnimationTime;
	/// <summary>
	/// ダーティ状態かどうかです。
	/// </summary>
	private bool mIsDirty;
	/// <summary>
	/// ウェーブです。
	/// </summary>
	private Wave mWave;
	/// <summary>
	/// インデックスです。
	/// </summary>
	private int mIndex;
	/// <summary>
	/// 次のラインです。
	/// </summary>
	private WaveLine mForward;
	/// <summary>
	/// 前のラインです。
	/// </summary>
	private WaveLine mBack;
	/// <summary>
	/// ノードリストです。
	/// </summary>
	private WaveNode[] mNodes;

	// ========================================
	// function
	/// <summary>
	/// セットアップします。
	/// </summary>
	/// <param name="iWave">ウェーブです。</param>
	/// <param name="iIndex">インデックスです。</param>
	public void SetUp( Wave iWave, int iIndex )
	{
		// Neighbour lines are looked up by index ±1 on the owning wave. Lines made by CreateLine
		// get none.
		this.mWave = iWave;
		this.mIndex = iIndex;
		this.mForward = ( this.mWave != null ) ? this.mWave.GetLine( this.mIndex + 1 ) : null;
		this.mBack = ( this.mWave != null ) ? this.mWave.GetLine( this.mIndex - 1 ) : null;

		// Node_xxxを消去するおまじない
		foreach( Transform _Transform in this.GetComponentsInChildren<Transform>() ) {
			string _Name = _Transform.name;
			if( _Name.StartsWith( "Node_" ) ) {
				_Transform.name = _Name.Substring( 0, "Node_xxx".Length );
			}
		}

		// ノードの数を検査
		int _Length = 0;
		WaveNode _Node = WaveNode.SearchChild( this.mTransform );
		if( _Node != null ) {
			// The count comes from the recursive chain setup. A line with no "Node_0" child gets
			// an empty node array.
			_Length = _Node.SetUp( this );
		}

		this.mNodes = new WaveNode[_Length];
		for( int _Loop = 0; _Loop < _Length; ++_Loop ) {
			// Nodes are stored following the Left links, so index 0 is the first node found.
			this.mNodes[_Loop] = _Node;
			_Node = _Node.GetLeft();
		}

		// アニメーションのセットアップ
		this.mAnimationState = this.mAnimation[WaveLine.ANIMATION_NAME];
		// Speed 0 stops playback, and the pose is only changed by sampling in UpdateLine. This
		// needs an animation clip named "WaveLine".
		this.mAnimationState.speed = 0.0f;
		this.mAnimationState.time = 0.0f;
		this.mAnimationLength = this.mAnimationState.length;
		this.mAnimationTime = 0.0f;
	}
	/// <summary>
	/// トランスフォームを取得します。
	/// </summary>
	/// <returns>トランスフォームです。</returns>
	public Transform GetTransform() { return this.mTransform; }
	/// <summary>
	/// ライン時間[sec]を取得します。
	/// </summary>
	/// <returns>ライン時間[sec]です。</returns>
	public float GetTime() { return this.mAnimationTime; }
	/// <summary>
	/// アニメーション時間[sec]を取得します。
	/// </summary>
	/// <returns>アニメーション時間[sec]です。</returns>
	public float GetAnimationTime() { return this.mAnimationState.time; }
	/// <summary>
	/// ウェーブを取得します。
	/// </summary>
	/// <returns>ウェーブです。</returns>
	public Wave GetWave() { return this.mWave; }
	/// <summary>
	/// インデックスを取得します。
	/// </summary>
	/// <returns>インデックスです。</returns>
	public int GetIndex() { return this.mIndex; }
	/// <summary>
	/// 次のラインを設定します。
	/// </summary>
	public void SetForward( WaveLine iLine ) { this.mForward = iLine; }
	/// <summary>
	/// 次のラインを取得します。
	/// </summary>
	/// <returns>次のラインです。</returns>
	public WaveLine GetForward() { return this.mForward; }
	/// <summary>
	/// 前のラインを設定します。
	/// </summary>
	public void SetBack( WaveLine iLine ) { this.mBack = iLine; }
	/// <summary>
	/// 前のラインを取得します。
	/// </summary>
	/// <returns>前のラインです。</returns>
	public WaveLine GetBack() { return this.mBack; }
	/// <summary>
	/// ノードリストを取得します。
	/// </summary>
	/// <returns>ノードリストです。</returns>
	public WaveNode[] GetNodes() { return this.mNodes; }
	/// <summary>
	/// ウェーブライン時間を設定します。
	/// </summary>
	/// <param name="iSeconds">時間[sec]です。</param>
	public void SetTime( float iSeconds )
	{
		// Time is clamped to the clip length. Setting the same value does not mark the line dirty,
		// so the pose is not sampled again.
		float _Time = Mathf.Clamp( iSeconds, 0.0f, this.mAnimationLength );
		if( _Time == this.mAnimationTime ) {
			return;
		}
		this.mAnimationTime = _Time;
		this.mIsDirty = true;
	}
	/// <summary>
	/// ノードを取得します。
	/// </summary>
	/// <param name="iIndex">インデックスです。</param>
	/// <returns>ノードです。</returns>
	public WaveNode GetNode( int iIndex )
	{
		if( iIndex < 0 ) {
			return null;
		}
		if( iIndex >= this.mNodes.Length ) {
			return null;
		}
		return this.mNodes[iIndex];
	}
	/// <summary>
	/// ウェーブライン情報を更新します。
	/// </summary>
	public void UpdateLine2()
	{
		Debug.Log( this.mAnimationTime );
		this.UpdateLine();
	}
	/// <summary>
	/// ウェーブライン情報を更新します。
	/// </summary>
	public void UpdateLine()
	{
		// アニメーション更新
		if( this.mIsDirty ) {
			// The state is briefly enabled so Sample applies only this time, then disabled so
			// normal playback does not move it.
			this.mAnimationState.time = this.mAnimationTime;
			this.mAnimationState.enabled = true;
			this.mAnimation.Sample();
			this.mAnimationState.enabled = false;
			this.mIsDirty = false;
		}

		// ウェーブノード情報の更新
		foreach( WaveNode _Node in this.mNodes ){
			_Node.UpdateNode();
		}
	}
	/// <summary>
	/// ウェーブラインのレンダリングを設定します。
	/// </summary>
	/// <param name="iIs"><c>true</c> レンダリングします。
	/// <c>false</c> レンダリングしません。</param>
	public void SetRender( bool iIs )
	{
		// ウェーブノード情報の表示
		foreach( WaveNode _Node in this.mNodes ){
			_Node.SetRender( iIs );
		}
	}
	
	// ========================================
	// unity change event
	/// <summary>
	/// 起動時の処理です。
	/// </summary>
	private void Awake()
	{
		this.mTransform = this.transform;
		this.mAnimation = gameObject.animation;
		this.mAnimationState = null;
		this.mAnimationLength = 0.0f;
		this.mAnimationTime = 0.0f;
		this.mIsDirty = false;
		this.mWave = null;
		this.mIndex = 0;
		this.mForward = null;
		this.mBack = null;
		this.mNodes = null;
	}
}
