using UnityEngine;

/// <summary>
/// ウェーブノードです。
/// x座標に垂直なYZ平面上のレイアウトです。
/// </summary>
public class WaveNode : MonoBehaviour {
	// ========================================
	// members
	/// <summary>
	/// トランスフォームです。
	/// </summary>
	private Transform mTransform;
	/// <summary>
	/// 座標です。
	/// </summary>
	private Vector3 mPosition;
	/// <summary>
	/// 回転です。
	/// </summary>
	private Quaternion mRotation;
	/// <summary>
	/// ノードが所属するウェーブラインです。
	/// </summary>
	private WaveLine mLine;
	/// <summary>
	/// ウェーブラインでのインデックスです。
	/// </summary>
	private int mIndex;
	/// <summary>
	/// 左(-y)のノードです。
	/// </summary>
	private WaveNode mLeft;
	/// <summary>
	/// 右(+y)のノードです。
	/// </summary>
	private WaveNode mRight;

	// ========================================
	// function
	/// <summary>
	/// セットアップします。
	/// </summary>
	/// <param name="iLine">ウェーブラインです。</param>
	/// <returns>再帰したノード数です。</returns>
	public int SetUp( WaveLine iLine )
	{
		// The top node has no right neighbour and starts at index 0.
		return this.SetUp( iLine, 0, null );
	}
	/// <summary>
	/// セットアップします。
	/// </summary>
	/// <param name="iNode">ウェーブノードです。</param>
	/// <param name="iIndex">インデックスです。</param>
	/// <returns>再帰したノード数です。</returns>
	public int SetUp( WaveNode iNode, int iIndex )
	{
		return this.SetUp( iNode.GetLine(), iIndex, iNode );
	}
	/// <summary>
	/// セットアップします。
	/// </summary>
	/// <param name="iLine">ウェーブラインです。</param>
	/// <param name="iIndex">インデックスです。</param>
	/// <param name="iNode">ウェーブノードです。</param>
	/// <returns>再帰したノード数です。</returns>
	public int SetUp( WaveLine iLine, int iIndex, WaveNode iNode )
	{
		// Setup recurses down the child hierarchy: each child "Node_0…" becomes the left (-y)
		// neighbour. The return value is the total number of nodes in the chain.
		this.mLine = iLine;
		this.mIndex = iIndex;
		this.mRight = iNode;
		this.mLeft = this.SearchChild();

		int _Index = this.mIndex + 1;
		if( this.mLeft != null ) {
			_Index = this.mLeft.SetUp( this, _Index );
		}
		return _Index;
	}
	/// <summary>
	/// トランスフォームを取得します。
	/// </summary>
	/// <returns>トランスフォームです。</returns>
	public Transform GetTransform() { return this.mTransform; }
	/// <summary>
	/// 座標を取得します。
	/// </summary>
	/// <returns>座標です。</returns>
	public Vector3 GetPosition() { return this.mPosition; }
	/// <summary>
	/// 回転を取得します。
	/// </summary>
	/// <returns>回転です。</returns>
	public Quaternion GetRotation() { return this.mRotation; }
	/// <summary>
	/// ウェーブラインを取得します。
	/// </summary>
	/// <returns>ウェーブラインです。</returns>
	public WaveLine GetLine() { return this.mLine; }
	/// <summary>
	/// インデックスを取得します。
	/// </summary>
	/// <returns>インデックスです。</returns>
	public int GetIndex() { return this.mIndex; }
	/// <summary>
	/// 左(-y)のノードを取得します。
	/// </summary>
	/// <returns>左(-y)のノードです。</returns>
	public WaveNode GetLeft() { return this.mLeft; }
	/// <summary>
	/// 右(+y)のノードを取得します。
	/// </summary>
	/// <returns>右(+y)のノードです。</returns>
	public WaveNode GetRight() { return this.mRight; }
	/// <summary>
	/// ノードの情報を更新します。
	/// </summary>
	public void UpdateNode()
	{
		// Position and rotation are cached in world space, so readers see this frame's pose
		// without touching the transform.
		this.mPosition = this.mTransform.position;
		this.mRotation = this.mTransform.rotation;
	}
	/// <summary>
	/// ウェーブラインのレンダリングを設定します。
	/// </summary>
	/// <param name="iIs"><c>true</c> レンダリングします。
	/// <c>false</c> レンダリングしません。</param>
	public void SetRender( bool iIs )
	{
		if( this.renderer != null ) {
			this.renderer.enabled = iIs;
		}
	}

	// ========================================
	// static function
	/// <summary>
	/// 子にあるノードを設定します。
	/// </summary>
	/// <param name="iTransform">トランスフォームです。</param>
	/// <returns>ノードです。</returns>
	public static WaveNode SearchChild( Transform iTransform )
	{
		foreach( Transform _Child in iTransform ) {
			if( _Child.name.StartsWith( "Node_0" ) ) {
				// A WaveNode is added each time this runs, so calling SetUp again on the same line
				// stacks extra components.
				return _Child.gameObject.AddComponent<WaveNode>();
			}
		}
		return null;
	}
	/// <summary>
	/// 子にある左(-y)のノードを設定します。
	/// </summary>
	/// <returns>左(-y)のノードです。</returns>
	private WaveNode SearchChild()
	{
		return SearchChild( this.mTransform );
	}

	// ========================================
	// unity change events
	/// <summary>
	/// 起動時の処理です。
	/// </summary>
	private void Awake()
	{
		this.mTransform = this.transform;
		this.mPosition = this.mTransform.position;
		this.mRotation = this.mTransform.rotation;
		this.mLine = null;
		this.mIndex = 0;
		this.mLeft = null;
		this.mRight = null;
		// A kinematic rigidbody is added when missing, so node colliders move with the animation
		// without physics pushing them.
		if( this.rigidbody == null ) {
			Rigidbody _Rigidbody = gameObject.AddComponent<Rigidbody>();
			_Rigidbody.isKinematic = true;
		}
	}
}
