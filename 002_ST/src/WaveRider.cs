/*
 * Gives an object its own WaveLine from the controller and moves it along that line's chain of
 * WaveNodes. RideWave and Move first slide the line to the rider's x, set its time from
 * WaveController.GetLineTime and resample it. RideWave then snaps to the nearest segment within
 * range, and MoveNode walks along the segments by a distance. The rider's place is stored as
 * mRideNode plus a rate toward its left neighbour. UpdateTransform turns that into a position and
 * rotation but never writes the transform. SetUp must precede RideWave and Move.
 */
using UnityEngine;

/// <summary>
/// ウェーブ乗り物です。
/// </summary>
public class WaveRider : MonoBehaviour {
	// ========================================
	// const
	/// <summary>
	/// チューブ走行の秒数です。
	/// </summary>
	public const float TUBE_RIDE_SECONDS = 6.0f;

	// ========================================
	// members
	/// <summary>
	/// トランスフォームです。
	/// </summary>
	private Transform mTransform;
	/// <summary>
	/// ウェーブです。
	/// </summary>
	private WaveController mWave;
	/// <summary>
	/// 乗っているウェーブラインです。
	/// </summary>
	private WaveLine mRideLine;
	/// <summary>
	/// ジャンプ可能かどうかです。
	/// </summary>
	private bool mIsJumpable;
	/// <summary>
	/// ジャンプ着地可能かどうかです。
	/// </summary>
	private bool mIsRidable;
	/// <summary>
	/// 乗っているかどうかです。
	/// </summary>
	private bool mIsRide;
	/// <summary>
	/// 乗っているノードです。
	/// </summary>
	private WaveNode mRideNode;
	/// <summary>
	/// 補間率です。
	/// </summary>
	private float mLerpRate;
	/// <summary>
	/// 回転です。
	/// </summary>
	private Quaternion mRotation;
	/// <summary>
	/// 座標です。
	/// </summary>
	private Vector3 mPosition;
	/// <summary>
	/// 上か下かです。
	/// </summary>
	private bool mIsUp;

	// ========================================
	// function
	/// <summary>
	/// セットアップします。
	/// </summary>
	/// <param name="iIsJumpable">ジャンプ可能かどうかです。</param>
	public void SetUp( bool iIsJumpable )
	{
		this.mWave = SurfingManager.GetWave();
		// The line is named "WaveLine_" plus this object's name, and it is owned by this rider.
		this.mRideLine = ( this.mWave != null ) ? this.mWave.CreateLine( name ) : null;
		this.mIsJumpable = iIsJumpable;
		this.mIsRidable = true;
		this.mIsRide = false;
		this.mIsUp = true;
	}
	/// <summary>
	/// チューブ走行かどうかを取得します。
	/// </summary>
	/// <returns><c>true</c> チューブ走行中。
	/// <c>false</c> チューブ以外走行中。</returns>
	public bool IsTubeRide()
	{
		// The rider counts as tube riding once the line's sampled animation time passes 6 seconds.
		return ( this.mRideLine != null
				? ( this.mRideLine.GetAnimationTime() > WaveRider.TUBE_RIDE_SECONDS ) : false );
	}
	/// <summary>
	/// トランスフォームを取得します。
	/// </summary>
	/// <returns>トランスフォームです。</returns>
	public Transform GetTransform() { return this.mTransform; }
	/// <summary>
	/// ウェーブを取得します。
	/// </summary>
	/// <returns>ウェーブです。</returns>
	public WaveController GetWave() { return this.mWave; }
	/// <summary>
	/// 乗っているウェーブラインを取得します。
	/// </summary>
	/// <returns>乗っているウェーブラインです。</returns>
	public WaveLine GetRideLine() { return this.mRideLine; }
	/// <summary>
	/// ジャンプ可能かどうかを取得します。
	/// </summary>
	/// <returns>ジャンプ可能かどうかです。</returns>
	public bool IsJumpable() { return this.mIsJumpable; }
	/// <summary>
	/// ジャンプ着地可能かどうかを設定します。
	/// </summary>
	/// <param name="iIs"><c>true</c> ジャンプ着地可能にします。
	/// <c>false</c> ジャンプ着地不能にします。</param>
	public void SetRidable( bool iIs ) { this.mIsRidable = iIs; }
	/// <summary>
	/// ジャンプ着地可能かどうかを取得します。
	/// </summary>
	/// <returns><c>true</c> ジャンプ着地可能。
	/// <c>false</c> ジャンプ着地不能。</returns>
	public bool IsRidable() { return this.mIsRidable; }
	/// <summary>
	/// 乗っているかどうかを設定します。
	/// </summary>
	/// <param name="iIs"><c>true</c> 乗っています。
	/// <c>false</c> 乗っていません。</param>
	public void SetRide( bool iIs ) { this.mIsRide = iIs; }
	/// <summary>
	/// 乗っているかどうかを取得します。
	/// </summary>
	/// <returns><c>true</c> 乗っています。
	/// <c>false</c> 乗っていません。</returns>
	public bool IsRide() { return this.mIsRide; }
	/// <summary>
	/// 乗っているノードを取得します。
	/// </summary>
	/// <returns>乗っているノードです。</returns>
	public WaveNode GetRideNode() { return this.mRideNode; }
	/// <summary>
	/// 補間率を取得します。
	/// </summary>
	/// <returns>補間率です。</returns>
	public float GetLerpRate() { return this.mLerpRate; }
	/// <summary>
	/// 回転を取得します。
	/// </summary>
	/// <returns>回転です。</returns>
	public Quaternion GetRotation() { return this.mRotation; }
	/// <summary>
	/// 座標を取得します。
	/// </summary>
	/// <returns>座標です。</returns>
	public Vector3 GetPosition() { return this.mPosition; }
	/// <summary>
	/// 上にいるかどうかを取得します。
	/// </summary>
	/// <returns><c>true</c> 上にいます。
	/// <c>false</c> 下にいます。</returns>
	public bool IsUp() { return this.mIsUp; }
	/// <summary>
	/// プレイヤー座標を元に、最近傍位置の波を取得し、乗ります。
	/// </summary>
	/// <param name="iRange">乗り移り可能な距離です。</param>
	/// <returns>乗ったかどうかです。</returns>
	public bool RideWave( float iRange )
	{
		// The rider cannot snap without a line, while landing is disabled, or while already
		// riding.
		if( this.mRideLine == null ) {
			return false;
		}
		if( !this.mIsRidable ) {
			return false;
		}
		if( this.mIsRide ) {
			return false;
		}

		// プレイヤー座標の置き換え（ポリゴン座標より突っ込んだ位置を調べるため）
		Transform _Transform = this.mRideLine.GetTransform();
		Vector3 _Origin = this.mTransform.position;
		Vector3 _Point = _Transform.position;
		_Point.x = _Origin.x;
		// The line keeps its own y and z but takes the rider's x, so its nodes describe the wave
		// cross-section where the rider is.
		_Transform.position = _Point;

		// 軌跡情報を更新
		this.mRideLine.SetTime( this.mWave.GetLineTime( _Point ) );
		// SetTime clamps the time to the animation length, and UpdateLine samples the animation
		// and refreshes the node caches that the distance checks below read.
		this.mRideLine.UpdateLine();

		// 線分情報の抽出
		WaveNode _Forward = this.mRideLine.GetNode( 0 );
		WaveNode _Back = _Forward.GetLeft();

		// 最近傍位置の取得
		WaveNode _Target = null;
		float _MinPointDistance = 0.0f;
		// Only nodes that have a left neighbour are candidates, and the comparison uses squared
		// distances. A line with a single node finds no target and returns false.
		while( _Back != null ) {
			float _PointDistance = ( _Forward.GetTransform().position - _Origin ).sqrMagnitude;

			// ３次元上の距離を求めて、最も小さいものが最近傍位置
			if( _Target == null || _PointDistance < _MinPointDistance ) {
				_Target = _Forward;
				_MinPointDistance = _PointDistance;
			}

			_Forward = _Back;
			_Back = _Forward.GetLeft();
		}

		if( _Target == null ) {
			return false;
		}

		_Forward = _Target;
		_Back = _Forward.GetLeft();

		// 中心点からの外積計算
		Vector3 _PositionFirst = _Forward.GetTransform().position;
		Vector3 _PositionSecond = ( _Back != null ) ? _Back.GetTransform().position : _PositionFirst;

		// 線分からのベクトル
		Vector3 _Line = _PositionSecond - _PositionFirst;
		Vector3 _Up = _Origin - _PositionFirst;

		// 2次元射影座標の最近接距離調査
		if( _Back == null || Vector3.Dot( _Line, _Up ) < 0.0f ) {
			_Back = _Forward;
			_Forward = _Forward.GetRight();
			if( _Forward == null ) {
				return false;
			}

			_PositionFirst = _Forward.GetTransform().position;
			_PositionSecond = _Back.GetTransform().position;

			// 中心点からのベクトル
			_Line = _PositionSecond - _PositionFirst;
			_Up = _Origin - _PositionFirst;
		}

		Vector3 _Axis = _Line.normalized;
		// This is the foot of the perpendicular from the rider onto the infinite line through the
		// segment.
		Vector3 _ProjectionPoint = _PositionFirst + _Axis * Vector3.Dot( _Axis, _Up );

		Vector3 _Asix = _Origin - _ProjectionPoint;
		// The range is squared to match sqrMagnitude: a range of 2 allows a squared offset of 4.
		float _Range = iRange * iRange;

		// 一定値以上離れていたら乗り移りしない
		if( _Asix.sqrMagnitude > _Range ) {
			return false;
		}

		// The rider is on the up side when its offset points along the forward node's up vector.
		this.mIsUp = ( Vector3.Dot( _Forward.GetTransform().up, _Asix ) >= 0.0f );

		_Origin = _ProjectionPoint;

		// 補間率を計算
		Vector3 _Before = _Origin - _PositionFirst;
		Vector3 _After = _Origin - _PositionSecond;

		// A projected point outside the segment makes both vectors point the same way, so their
		// positive dot product rejects it.
		if( Vector3.Dot( _Before, _After ) > 0.0f ) {
			return false;
		}

		float _Magnitude = _Before.magnitude;
		float _TotalMagnitude = _Magnitude + _After.magnitude;

		// 情報の設定
		this.mIsRide = true;
		this.mRideNode = _Forward;
		// The rate is the distance from the forward node over the segment length. Distances of 1
		// and 3 give 0.25.
		this.mLerpRate = _Magnitude / _TotalMagnitude;
		return true;
	}
	/// <summary>
	/// プレイヤー座標を元に軌跡を更新し、ウェーブライン上を移動します。
	/// </summary>
	/// <param name="iVelocity">速度です。</param>
	public void Move( Vector3 iVelocity )
	{
		// プレイヤー座標の置き換え（ポリゴン座標より突っ込んだ位置を調べるため）
		Transform _Transform = this.mRideLine.GetTransform();
		Vector3 _Origin = this.mTransform.position;
		Vector3 _Point = _Transform.position;
		_Point.x = _Origin.x;
		_Transform.position = _Point;

		// 軌跡情報を更新
		this.mRideLine.SetTime( this.mWave.GetLineTime( _Point ) );
		this.mRideLine.UpdateLine();

		this.MoveNode( iVelocity.z );
	}
	/// <summary>
	/// ウェーブライン上のノードを移動させます。
	/// </summary>
	/// <param name="iSpeed">速さです。</param>
	public void MoveNode( float iSpeed )
	{
		if( !this.mIsRide ) {
			return;
		}
		if( this.mRideNode == null ) {
			return;
		}

		// 走行速度分だけ移動させる
		WaveNode _Back = this.mRideNode.GetLeft();
		float _Length = ( _Back.GetTransform().position - this.mRideNode.GetTransform().position ).magnitude;
		// The rider's position along the segment is measured in world units from mRideNode, so
		// speed is a distance rather than a rate.
		float _Point = _Length * this.mLerpRate + iSpeed;

		// Overflow carries onto later segments to the left. For example, with a length of 4, rate
		// 0.5 and speed 3, the point is 5, so the rider steps left with 1 unit remaining on the
		// next segment.
		while( _Point >= _Length ) {
			WaveNode _BB = _Back.GetLeft();

			if( _BB == null ) {
				// 末尾に達したら走行終了
				_Point = _Length;
				// At the end of the chain the point is clamped to the segment end. Riding stops
				// only if the rider is jumpable; otherwise it stays attached.
				this.mIsRide = !this.mIsJumpable;	// ジャンプ可能なら走行終了
				break;
			}

			this.mRideNode = _Back;
			_Back = _BB;

			_Point -= _Length;
			_Length = ( _Back.GetTransform().position - this.mRideNode.GetTransform().position ).magnitude;
		}


		// A negative point walks right, adding each new segment's length until the point is
		// non-negative or the right end is reached.
		while( _Point < 0.0f ) {
			WaveNode _Forward = this.mRideNode.GetRight();

			if( _Forward == null ) {
				// 前に向かった場合は、0.0fを代入しつつ走行終了
				_Point = 0.0f;
				this.mIsRide = !this.mIsJumpable;	// ジャンプ可能なら走行終了
				break;
			}

			_Back = this.mRideNode;
			this.mRideNode = _Forward;

			_Length = ( _Back.GetTransform().position - this.mRideNode.GetTransform().position ).magnitude;
			_Point += _Length;
		}

		// 再計算したスカラー値を補間率に格納
		this.mLerpRate = _Point / _Length;
	}
	/// <summary>
	/// ウェーブライン上のノードを元に座標を更新します。
	/// </summary>
	public void UpdateTransform()
	{
		if( this.mRideNode == null ) {
			return;
		}

		WaveNode _Back = this.mRideNode.GetLeft();
		if( _Back == null ) {
			return;
		}

		Transform _Forward = this.mRideNode.GetTransform();
		Transform _RightTransform = _Back.GetTransform();
		// Rotation and position are both interpolated from mRideNode toward its left neighbour by
		// the same rate.
		this.mRotation = Quaternion.Lerp( _Forward.rotation, _RightTransform.rotation, this.mLerpRate );
		this.mPosition = Vector3.Lerp( _Forward.position, _RightTransform.position, this.mLerpRate );
	}
	
	// ========================================
	// unity change event
	/// <summary>
	/// 起動時の処理です。
	/// </summary>
	protected virtual void Awake()
	{
		mTransform = this.transform;
		mWave = null;
		mRideLine = null;
		mIsJumpable = false;
		// Landing stays disabled until SetUp enables it.
		mIsRidable = false;
		mIsRide = false;
		mRideNode = null;
		mLerpRate = 0.0f;
		mRotation = Quaternion.identity;
		mPosition = Vector3.zero;
		mIsUp = false;
	}
	/// <summary>
	/// 破棄時の処理です。
	/// </summary>
	private void OnDestroy()
	{
		if( this.mRideLine != null ) {
			// The line is destroyed with the rider because CreateLine made it for this rider
			// alone.
			Destroy( this.mRideLine.gameObject );
			this.mRideLine = null;
		}
	}
}
