/*
 * Spins this object's transform from single-finger drags and keeps it spinning with inertia. Each
 * Update first rebuilds the sample ring if SamplingFrame has changed. While Enable is set, it
 * records the touch's movement into that ring, and the velocity becomes the largest recent sample.
 * The rotation is then applied as degrees scaled by Speed, and the velocity is multiplied by
 * DecayRate.
 */
using UnityEngine;

// ----------------------------------------------------------------
// 慣性フリック回転スクリプト
// ----------------------------------------------------------------
public class ST_FlickRotation : MonoBehaviour {
	public enum Axis {
		ALL = 0,	// 上下左右
		Y	= 1,	// 左右のみ
	}

	// ----------------------------------------
	// パブリック：調整
	// ----------------------------------------

	public	bool			Enable         = true;		// オブジェクトを回転させるかどうかのフラグ。
	public	Axis			RotationAxis   = Axis.ALL;	// 慣性フリック回転する軸を調整するステータス。
	public	float			Speed          = 0.5f;		// フリック時の回転動作のスピードを調整します。
	/// <summary>
	/// The rate is applied once per frame, so at 0.95 about 0.95^60 ≈ 4.6% of the speed remains
	/// after 60 frames. A value of 1 or more never slows the spin.
	/// </summary>
	public	float			DecayRate      = 0.95f;		// 回転速度に毎フレーム乗算される減衰率。
	public	int				SamplingFrame  = 8;			// 慣性算出するサンプリングフレーム数。

	// ----------------------------------------
	// プライベート
	// ----------------------------------------

	private	Transform		mTransform;					// 回転させる自身のトランスフォーム
	private	Vector2			mVelocity;					// -- 回転速度（マウス操作の速度）
	private	Vector2[]		mSamples;					// 速度取得のサンプリング用
	private	int				mSampleIndex;


	// ----------------------------------------------------------------
	// メソッド
	// ----------------------------------------------------------------

	public	void	Stop()
	{
		mVelocity	= Vector2.zero;

		InitializeSamples();
	}

	// ----------------------------------------------------------------

	private	void	CheckChangeSamplingFrame()
	{
		// The value is clamped to at least 1, so the ring buffer is never empty and the
		// modulo-style wrap always works.
		SamplingFrame = Mathf.Max( SamplingFrame, 1 );

		if( mSamples == null || mSamples.Length != SamplingFrame ) {
			mSamples = new Vector2[ SamplingFrame ];

			InitializeSamples();
		}
	}
	private	void	InitializeSamples()
	{
		for( int i = 0; i < SamplingFrame; i++ ) {
			mSamples[ i ] = Vector2.zero;
		}
		mSampleIndex = 0;
	}
	private	bool	Sampling()
	{
		ST_InputManager.Touch iTouch;

		// With no touch this returns false, so Update keeps the previous velocity and the spin
		// continues to decay.
		if( ST_InputManager.GetInstance().GetTouch( out iTouch ) == false ) {
			return false;
		}

		// マルチタッチ中はサンプリングしない
		if( Input.touchCount > 1 ) {
			return false;
		}

		// A new touch clears the samples but still returns true. Update then takes the largest of
		// all-zero samples, so the object stops as soon as the finger goes down.
		if( iTouch.Phase == TouchPhase.Began ) {
			InitializeSamples();

		} else {
			Vector2		aDeltaPosition = iTouch.DeltaPosition;

			// 移動量のプラスマイナスが擬似的な加速度を打ち消したらサンプリングを初期化する
			if( ( 0 < aDeltaPosition.x && mVelocity.x < 0 ) ||
				( aDeltaPosition.x < 0 && 0 < mVelocity.x ) ||
				( 0 < aDeltaPosition.y && mVelocity.y < 0 ) ||
				( aDeltaPosition.y < 0 && 0 < mVelocity.y ) ) {
				// Example: while the velocity x is +10, a drag with x = -3 clears the ring, so the
				// velocity becomes -3 instead of staying at +10 from older samples.
				InitializeSamples();
			}

			mSamples[ mSampleIndex ] = aDeltaPosition;
			// The index wraps at SamplingFrame, so the ring always holds the most recent
			// SamplingFrame deltas.
			if( ++mSampleIndex >= SamplingFrame ) {
				mSampleIndex = 0;
			}
		}

		return true;
	}


	// ----------------------------------------------------------------
	// 初期化
	// ----------------------------------------------------------------

	// 変数の初期化
	void	Awake()
	{
		mTransform   = null;
		mVelocity    = Vector2.zero;
		mSamples     = null;
		mSampleIndex = 0;

		// 初回の更新前に変更できるパラメータはここで毎回チェックして構築する
		CheckChangeSamplingFrame();
	}

	void	Start()
	{
		mTransform = transform;
	}
	
	
	// ----------------------------------------------------------------
	// 更新
	// ----------------------------------------------------------------

	void	Update () {
		// in case change "SamplingFrame", execute on every Update()
		CheckChangeSamplingFrame();

		// 操作が有効なら新たに慣性を求める
		if( Enable ) {
			// ドラッグ速度を求める
			if( Sampling() ) {
				// The velocity is the single largest sample by magnitude, not an average. For
				// example, the samples (2,0), (5,1) and (0,0) give (5,1).
				mVelocity = Vector2.zero;

				for( int i = 0; i < mSamples.Length; i++ ) {
					if( mSamples[ i ].sqrMagnitude > mVelocity.sqrMagnitude ) {
						mVelocity = mSamples[ i ];
					}
				}
			}

		} else {
			// Only the samples are cleared here. mVelocity is left as it was, so an ongoing spin
			// still decays to rest while disabled.
			InitializeSamples();

		}

		// 回転処理 ----------------------------------

		if( mVelocity.sqrMagnitude != 0 ) {
			Quaternion	aNewRotation = mTransform.localRotation;

			// Multiplying on the left turns the object about its parent's axes. Example: with x =
			// 10 and Speed 0.5, the object turns -5° about Y in this frame.
			switch( RotationAxis ) {
			case Axis.ALL:
				// 上下左右に回転する
				aNewRotation = Quaternion.Euler( mVelocity.y * Speed,  -mVelocity.x * Speed, 0 ) * aNewRotation;
				break;

			case Axis.Y:
				// 左右のみ回転する
				aNewRotation = Quaternion.Euler( 0, -mVelocity.x * Speed, 0 ) * aNewRotation;
				break;
			}

			mTransform.localRotation = aNewRotation;

			// The sqrMagnitude test only stops the rotation once repeated decay underflows to zero
			// or a new touch resets the velocity.
			mVelocity *= DecayRate;
		}
	}
}
