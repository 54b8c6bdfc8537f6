/*
 * Turns touch drags into a two-axis scroll offset with flick momentum and spring-back. A touch
 * that begins inside ScrollArea, or anywhere when ScrollArea is null, starts sampling. Each later
 * frame sets velocity from the finger delta and records it in an 8-slot ring buffer, and on
 * release the buffer average becomes the flick velocity. Every update then adds the velocity to
 * the scroll and decays it. When not sampling, it also pulls the scroll back inside its range.
 */
using UnityEngine;

public class UI_Scroll : MonoBehaviour
{
	private const int SAMPLING_FRAME = 8;
	public float ScrollRate = 1f;
	public float DecayRate = 0.9f;
	public float BackRate = 0.2f;
	public BRIMEVO_Area ScrollArea;

	private bool      mEnabled;
	private Vector2   mPosition;
	private Vector2   mVelocity;
	private bool      mIsSampling;
	/// <summary>
	/// Ring buffer of recent drag velocities, reset to zeros on touch start, on release and by
	/// Stop.
	/// </summary>
	private Vector2[] mSamples;
	private int       mSampleIndex;

	private Vector2   mScroll;
	private Vector2   mScrollMin;
	private Vector2   mScrollMax;


	/// @name Property
	/// @{
	public void SetEnabled( bool iEnabled )
	{
		this.mEnabled = iEnabled;
	}

	public bool IsEnabled()
	{
		return this.mEnabled;
	}

	public bool IsSampling()
	{
		return this.mIsSampling;
	}

	public Vector2 GetVelocity()
	{
		return mVelocity;
	}

	public void SetScroll( Vector2 iScroll )
	{
		this.mScroll = iScroll;
	}

	public Vector2 GetScroll()
	{
		return this.mScroll;
	}

	public void SetScrollMin( Vector2 iScroll )
	{
		this.mScrollMin = iScroll;
	}

	public Vector2 GetScrollMin()
	{
		return this.mScrollMin;
	}

	public void SetScrollMax( Vector2 iScroll )
	{
		this.mScrollMax = iScroll;
	}

	public Vector2 GetScrollMax()
	{
		return this.mScrollMax;
	}
	/// @}


	/// @name  Functions
	/// @{
	public void Stop()
	{
		mVelocity = Vector2.zero;
		// Zeroing the buffer too means a release right after Stop cannot restore an old flick.
		InitializeSamples();
	}
	/// @}


	/// @name MonoBehaviour
	/// @{
	protected virtual void Awake()
	{
		this.mEnabled      = true;
		this.mPosition     = Vector2.zero;
		this.mVelocity     = Vector2.zero;
		this.mIsSampling   = false;
		this.mSamples      = new Vector2[ SAMPLING_FRAME ];
		this.mSampleIndex  = 0;
		this.mScroll       = Vector2.zero;
		this.mScrollMin    = Vector2.zero;
		this.mScrollMax    = Vector2.zero;

		InitializeSamples();
	}

	protected virtual void Update()
	{
		UpdateScroll();
	}
	/// @}


	/// @name Private Functions
	/// @{
	protected void UpdateScroll()
	{
		// 터치 입력을 받아보고 터치가 되면 x, y 이동 속도를 구한다
		ST_InputManager inputManager = ST_Singleton< ST_InputManager >.GetInstance();
		ST_InputManager.Touch touch;
		if( this.mEnabled == true &&
		    inputManager.GetTouch( out touch ) == true )
		{
			if( touch.Phase == TouchPhase.Began )
			{
				if( this.ScrollArea == null || this.ScrollArea.IsArea( touch.Position ) == true )
				{
					mIsSampling = true;
					mPosition = touch.Position;
					// Starting from zero samples keeps an earlier drag out of this flick.
					InitializeSamples();
				}
			}
			else if( touch.Phase == TouchPhase.Ended )
			{
				// 플릭 중인 상태에서 손을 떼면 그 방향으로 이동을 계속한다
				this.mVelocity = GetSamplesVelocity();
				InitializeSamples();
			}
			else if( mIsSampling )
			{
				// Phases other than Began and Ended count only if the touch began in the area; a
				// stationary frame adds a zero sample.
				this.mVelocity = ( touch.Position - mPosition ) * ScrollRate;
				this.mVelocity.y *= -1f;	// screen's coord is y down
				mPosition = touch.Position;
				AddSample( mVelocity );
			}
		}
		else
		{
			// When scrolling is disabled or there is no touch, sampling stops so the spring-back
			// below runs.
			this.mIsSampling = false;
		}

		// Velocity를 스크롤에 반영하고
		mScroll += mVelocity;

		// 속도를 줄인다
		mVelocity *= DecayRate;

		// 스크롤이 영역 밖이면 제자리로 끌어당긴다
		if( ! this.mIsSampling )
		{
			Vector2 back = Vector2.zero;

			// The bounds are negated, so min.x 0 and max.x 500 allow -500 to 0. A scroll x of 40
			// then gives back.x -40, and BackRate 0.2 moves it 8 toward 0 this frame.
			if( this.mScroll.x > -mScrollMin.x )	{	back.x = -mScrollMin.x - mScroll.x;	}
			if( this.mScroll.x < -mScrollMax.x )	{	back.x = -mScrollMax.x - mScroll.x;	}
			if( this.mScroll.y > -mScrollMin.y )	{	back.y = -mScrollMin.y - mScroll.y;	}
			if( this.mScroll.y < -mScrollMax.y )	{	back.y = -mScrollMax.y - mScroll.y;	}

			mScroll += back * BackRate;
		}
	}

	private void InitializeSamples()
	{
		mSampleIndex = 0;
		for( int i = 0; i < SAMPLING_FRAME; i ++ )
		{
			AddSample( Vector2.zero );
		}
	}

	private void AddSample( Vector2 iSample )
	{
		mSamples[ mSampleIndex ] = iSample;
		mSampleIndex = ( mSampleIndex + 1 ) % SAMPLING_FRAME;
	}

	private Vector2 GetSamplesVelocity()
	{
		Vector2 velocity = Vector2.zero;
		for( int i = 0; i < mSamples.Length; i ++ )
		{
			velocity += mSamples[ i ];
		}

		// 평균값을 반환하므로 걸린 시간이 길면 잘 안 변한다
		velocity /= SAMPLING_FRAME;
	
		return velocity;
	}
	/// @}
}
