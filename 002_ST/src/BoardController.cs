/*
 * Drives a surfboard across a wave. Each UpdateBoard call turns the heading from left and right
 * input, then either scrolls the wave or moves the board sideways. It then either rides the wave
 * surface or flies ballistically. SetUp must run first to attach the splash and guide objects to
 * the board model. While riding, speed rises when heading toward negative z and falls toward
 * positive z, within the configured limits. Leaving the surface converts velocity into a jump, and
 * a falling board can catch the wave again through RideWave. Update calls UpdateBoard every frame
 * unless SetAutoUpdate(false) disables the component.
 */
using UnityEngine;

public class BoardController : WaveRider
{
	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ì•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	// Šp“x.
	public const float ANGLE_MIN = 0.0f;
	public const float ANGLE_MAX = 360.0f;

	// Usually deceleration.
	public const float USUALLY_DECELERATION = 0.1f;

	// Splashƒ‚ƒfƒ‹.
	private const string SPLASH_RESOURCE_PATH					= "Objects/BoardSplash";
	private const string SPLASH_TURN_LEFT_RESOURCE_PATH			= "Objects/BoardSplashLeft";
	private const string SPLASH_TURN_LEFT_START_RESOURCE_PATH	= "Objects/BoardSplashLeftStart";
	private const string SPLASH_TURN_RIGHT_RESOURCE_PATH		= "Objects/BoardSplashRight";
	private const string SPLASH_TURN_RIGHT_START_RESOURCE_PATH	= "Objects/BoardSplashRightStart";

	// ƒKƒCƒhƒ‚ƒfƒ‹.
	private const string GUIDE_RESOURCE_PATH = "Objects/BoardTopGuide";
	


	///////////////////////////////////////////////////////////////////////
	// p•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private Transform	mSplash;
	private Transform	mSplashTurn;
	private Transform	mModel;
	private float		mAcceleration;
	private float		mDeceleration;
	private float		mSpeedMin;
	private float		mSpeedMax;
	private float		mSpeed;
	private float		mTurnAcceleration;
	private float		mTurnDeceleration;
	private float		mTurnSpeedMax;
	private float		mTurnSpeed;
	private float		mAngle;
	private Vector3		mVelocity;
	private bool		mIsJump;
	private bool		mIsTurnLeft;
	private bool		mIsTurnRight;
	private Quaternion	mLastRotation;
	private bool		mFallRequest;
	private Transform	mBoardModel;
	private bool		mIsEnabledTurn;
	private Vector3		mGravity;
	private GameObject	mGuide;
	private bool		mIsGuide;


	public BoardController() : base() {}


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	private new void SetUp( bool iIsJumpable )
	{
		// This overload is private and marked new, so outside callers cannot reach the base
		// overload and must use SetUp(Transform).
		base.SetUp( iIsJumpable );
	}

	public void SetUp( Transform iBoardModel )
	{
		base.SetUp( true );

		mBoardModel = iBoardModel;

		mIsEnabledTurn = true;

		// Splashƒ‚ƒfƒ‹‚ğæ“¾‚·‚é.
		Transform iSplash = ST.Resources.Get<Transform>( SPLASH_RESOURCE_PATH + SurfingManager.GetSuffixFromSplashType() );
		// Splash‚ğì¬‚·‚é.
		mSplash = ST.Unity.Instantiate<Transform>( iSplash , mBoardModel );

		// ƒKƒCƒhƒ‚ƒfƒ‹‚ğæ“¾‚·‚é.
		Transform iGuide = ST.Resources.Get<Transform>( GUIDE_RESOURCE_PATH );
		// ƒKƒCƒh‚ğì¬‚·‚é.
		mGuide = ST.Unity.Instantiate<Transform>( iGuide , mBoardModel ).gameObject;

		// The guide starts hidden until SetGuide(true) is called.
		SetGuide( false );
	}

	public void UpdateModel()
	{
		if ( mModel != null )
		{
			Destroy( mModel.gameObject );
			mModel = null;
		}
	}

	public void SetAutoUpdate( bool iIs )
	{
		// Disabling the component stops Update, so UpdateBoard then runs only when it is called
		// from elsewhere.
		enabled = iIs;
	}


	// Splash‚ğæ“¾‚·‚é.
	public Transform GetSplash()
	{
		return mSplash;
	}

	// ƒ‚ƒfƒ‹‚ğæ“¾‚·‚é.
	public Transform GetModel()
	{
		return mModel;
	}

	// ‰Á‘¬“x‚ğİ’è‚·‚é.
	public void SetAcceleration( float iValue )
	{
		mAcceleration = iValue;
	}

	// ‰Á‘¬“x‚ğæ“¾‚·‚é.
	public float GetAcceleration()
	{
		return mAcceleration;
	}

	// Œ¸‘¬“x‚ğİ’è‚·‚é.
	public void SetDeceleration( float iValue )
	{
		mDeceleration = iValue;
	}

	// Œ¸‘¬“x‚ğæ“¾‚·‚é.
	public float GetDeceleration()
	{
		return mDeceleration;
	}

	// Å’á‘¬“x‚ğİ’è‚·‚é.
	public void SetSpeedMin( float iSpeed )
	{
		mSpeedMin = iSpeed;
	}

	// Å’á‘¬“x‚ğæ“¾‚·‚é.
	public float GetSpeedMin()
	{
		return mSpeedMin;
	}

	// Å‚‘¬“x‚ğİ’è‚·‚é.
	public void SetSpeedMax( float iSpeed )
	{
		mSpeedMax = iSpeed;
	}

	// Å‚‘¬“x‚ğæ“¾‚·‚é.
	public float GetSpeedMax()
	{
		return mSpeedMax;
	}

	// ‘¬“x‚ğİ’è‚·‚é.
	public void SetSpeed( float iSpeed )
	{
		mSpeed = iSpeed;
	}

	// ‘¬“x‚ğæ“¾‚·‚é.
	public float GetSpeed()
	{
		return mSpeed;
	}

	// ‰ñ“]‰Á‘¬“x‚ğİ’è‚·‚é.
	public void SetTurnAcceleration( float iValue )
	{
		mTurnAcceleration = iValue;
	}

	// ‰ñ“]‰Á‘¬“x‚ğæ“¾‚·‚é.
	public float GetTurnAcceleration()
	{
		return mTurnAcceleration;
	}

	// ‰ñ“]Œ¸‘¬“x‚ğİ’è‚·‚é.
	public void SetTurnDeceleration( float iValue )
	{
		mTurnDeceleration = iValue;
	}

	// ‰ñ“]Œ¸‘¬“x‚ğæ“¾‚·‚é.
	public float GetTurnDeceleration()
	{
		return mTurnDeceleration;
	}

	// Å‚‘¬‰ñ“]“x‚ğİ’è‚·‚é.
	public void SetTurnSpeedMax( float iSpeed )
	{
		mTurnSpeedMax = iSpeed;
	}

	// Å‚‘¬‰ñ“]“x‚ğæ“¾‚·‚é.
	public float GetTurnSpeedMax()
	{
		return mTurnSpeedMax;
	}

	// ‰ñ“]“x‚ğİ’è‚·‚é.
	public void SetTurnSpeed( float iSpeed )
	{
		mTurnSpeed = iSpeed;
	}

	// ‰ñ“]“x‚ğæ“¾‚·‚é.
	public float GetTurnSpeed()
	{
		return mTurnSpeed;
	}

	// ƒXƒgƒŠ[ƒ€Šp“x‚ğİ’è‚·‚é.
	public void SetAngle( float iAngle )
	{
		mAngle = iAngle;
	}

	// ƒXƒgƒŠ[ƒ€Šp“x‚ğæ“¾‚·‚é.
	public float GetAngle()
	{
		return mAngle;
	}

	// ƒXƒgƒŠ[ƒ€Šp“x‚ğ‰ÁZ‚·‚é.
	public void AddAngle( float iAngle )
	{
		// Wraps once into [0, 360): 350 plus 15 gives 5, and 0 minus 10 gives 350. Because only
		// one wrap is applied, a sum of 720 or more, or below -360, stays out of range.
		mAngle += iAngle;

		if ( mAngle < ANGLE_MIN )
		{
			mAngle += ANGLE_MAX;
		}
		else if ( mAngle >= ANGLE_MAX )
		{
			mAngle -= ANGLE_MAX;
		}
	}


	// ‹ïƒXƒs[ƒh‚ğİ’è‚·‚é.
	public void SetGravity( Vector3 iGravity )
	{
		mGravity = iGravity;
	}

	// ‘¬“xƒxƒNƒgƒ‹‚ğæ“¾‚·‚é.
	public Vector3 GetVelocity()
	{
		return mVelocity;
	}

	// ¶ü‰ñti‚Éİ’è‚·‚é.
	public void SetTurnLeft( bool iIs )
	{
		mIsTurnLeft = iIs;
	}

	// ¶ü‰ñti‚Ìó‘Ô‚ğæ“¾‚·‚é.
	public bool IsTurnLeft()
	{
		return mIsTurnLeft;
	}
	
	// ‰E‰ñì‚Éİ’è‚·‚é.
	public void SetTurnRight( bool iIs )
	{
		mIsTurnRight = iIs;
	}

	// ‰E‰ñì‚Ìó‘Ô‚ğæ“¾‚·‚é.
	public bool IsTurnRight()
	{
		return mIsTurnRight;
	}

	// —‰º.
	public void SetFallRequest( bool iIs )
	{
		mFallRequest = iIs;
	}

	// —‰º”»’è.
	public bool IsFallRequest()
	{
		return mFallRequest;
	}

	// ‰ñ“]‚ª‰Â”\‚©
	public void SetEnabledTurn( bool iIs )
	{
		mIsEnabledTurn = iIs;
	}

	// ƒŠƒƒCƒhƒ‚ƒfƒ‹‚ğİ’è‚·‚é.
	public void SetGuide( bool iIs )
	{
		mIsGuide = iIs;
		if ( mGuide != null )
		{
			mGuide.SetActive( mIsGuide );
		}
	}

	// ƒKƒCƒhƒ‚ƒfƒ‹‚ÌƒeƒŒƒfƒ‹‚ğæ“¾‚·‚é.
	public bool IsGuide()
	{
		// Returns false when the guide object is missing, even if the flag is set.
		return mGuide != null && mIsGuide;
	}

	// ƒf[ƒ^‚ğXV‚·‚é.
	public void UpdateBoard( bool iIsScrollWave )
	{
		float iDeltaTime = SurfingManager.GetDeltaTime();
		Transform iTransform = GetTransform();
		Vector3 iPosition = iTransform.position;

		// Šp“x.
		if ( mIsEnabledTurn == false )
		{
			// With turning disabled, the turn speed decays by 4 percent per call instead of
			// following input, so the board keeps turning briefly.
			mTurnSpeed *= 0.96f;
		}
		else if ( mIsTurnLeft && !mIsTurnRight )
		{
			// ‰ñ“]“x‚ğİ’è‚·‚é.
			mTurnSpeed = -mTurnSpeedMax;

			// ¶‰ñ“]‚Ì‚Í.
			if( mSplashTurn == null ) {
				// The turn splash is created only while none exists. It is removed once neither
				// single direction is held.
				Transform iSplashTurn = ST.Resources.Get<Transform>( SPLASH_TURN_LEFT_RESOURCE_PATH + SurfingManager.GetSuffixFromSplashType() );
				mSplashTurn = ST.Unity.Instantiate<Transform>( iSplashTurn, mBoardModel );
			}
		}
		else if ( mIsTurnRight && !mIsTurnLeft )
		{
			// ‰ñ“]“x‚ğİ’è‚·‚é.
			mTurnSpeed = mTurnSpeedMax;

			if( mSplashTurn == null ) {
				Transform iSplashTurn = ST.Resources.Get<Transform>( SPLASH_TURN_RIGHT_RESOURCE_PATH + SurfingManager.GetSuffixFromSplashType() );
				mSplashTurn = ST.Unity.Instantiate<Transform>( iSplashTurn , mBoardModel );
			}
		}
		else
		{
			// ‰ñ“]“x‚ğİ’è‚·‚é.
			mTurnSpeed = 0.0f;

			// Pressing both directions counts as no turn: the turn speed is zeroed and the turn
			// splash destroyed.
			if( mTurnSpeed == 0.0f && mSplashTurn != null ) {
				Destroy( mSplashTurn.gameObject );
				mSplashTurn = null;
			}
		}

		AddAngle( mTurnSpeed * iDeltaTime );
		// The heading is a yaw about the y axis, so the direction has x = sin(angle) and z =
		// cos(angle). 0 degrees points along +z and 90 along +x.
		Quaternion iRotation = Quaternion.Euler( 0.0f , mAngle , 0.0f );
		Vector3 iDirection = iRotation * Vector3.forward;
		Vector3 iMove = iDirection * ( mSpeed * iDeltaTime );
		// Uses the wave rotation from the previous ride frame, because mLastRotation is only
		// refreshed further down.
		Vector3 iNextVelocity = mLastRotation * iDirection;

		// Ì­ÌŞ‚ÉÚ“®‚³‚¹‚é.
		WaveController iWave = SurfingManager.GetWave();
		if ( iIsScrollWave ) {
			// When scrolling, the wave distance advances instead of the board's x. It moves by
			// this frame's ride step while riding, or by the airborne x velocity otherwise.
			float iDistance = IsRide() ? iMove.x : mVelocity.x * iDeltaTime;
			if( iWave != null ) iWave.SetDistance( iWave.GetDistance() + iDistance );
		}
		else {
			iPosition.x += iMove.x;
			iTransform.position = iPosition;
		}

		if( iWave != null ) iWave.UpdateWaves();

		if ( IsRide() )
		{
			// ‚‚³‚É‰‚¶‚½‘¬“x‚É’²®‚·‚é.
			if ( iDirection.z < 0.0f )
			{
				// Facing toward -z speeds the board up in proportion to the z component: at 120
				// degrees z is -0.5, so half of mAcceleration per second is added.
				mSpeed += ( mAcceleration * -iDirection.z ) * iDeltaTime;
			}
			else if ( iDirection.z > 0.0f )
			{
				mSpeed -= ( mDeceleration * iDirection.z ) * iDeltaTime;
			}

			// ’ÊíŒ¸‘¬.
			mSpeed -= USUALLY_DECELERATION * iDeltaTime;

			// After the constant loss of 0.1 per second, speed is clamped into [mSpeedMin,
			// mSpeedMax].
			mSpeed = Mathf.Clamp( mSpeed , mSpeedMin , mSpeedMax );
			// Move belongs to the base rider and may end the ride state, which the following
			// checks test.
			Move( iDirection * ( mSpeed * iDeltaTime ) );

			if ( mFallRequest )
			{
				// A pending fall request drops the board off the wave and is then consumed.
				SetRide( false );
				mFallRequest = false;
			}
			else if ( IsRide() == false )
			{
				WaveNode iRideNode = GetRideNode();
				// Leaving the wave on its own turns the board's y-z velocity into upward velocity
				// while x is kept: (2, 3, 4) becomes (2, 5, 0). This is not applied at ride node
				// index 0.
				if ( mFallRequest == false && iRideNode != null && iRideNode.GetIndex() > 0 )
				{
					float iXValue = mVelocity.x;
					mVelocity.x = 0.0f;
					float iYValue = mVelocity.magnitude;
					mVelocity.x = iXValue;

					mVelocity.y = iYValue;
					mVelocity.z = 0.0f;
				}
			}
		}
		else
		{
			// ”g‚ğ—L—˜‚É—˜—p‚Å‚«‚é”»’è.
			if ( mVelocity.y <= 0.0f && RideWave( 0.5f ) )
			{
				// Only a falling board can catch the wave. Its airborne speed, clamped, becomes
				// the ride speed.
				mSpeed = Mathf.Clamp( mVelocity.magnitude , mSpeedMin , mSpeedMax );
			}
			else
			{
				// ‹ï‚É—Ş‚Á‚Ä‚¢‚­.
				mVelocity += mGravity * iDeltaTime;
			}
		}


		if ( IsRide() )
		{
			// UpdateTransform comes from the base rider. The resulting position and rotation
			// become this frame's pose and the basis for the next frame's velocity.
			UpdateTransform();
			iPosition = GetPosition();
			mLastRotation = GetRotation();
			// Stored so that a jump in a later frame starts from the riding velocity.
			mVelocity = iNextVelocity * mSpeed;
		}
		else
		{
			// Á‚¦‚é”ù’è‚Æ‚ÍŠÖŒW‚È‚¢.
			mVelocity += Physics.gravity * iDeltaTime;

			if ( !iIsScrollWave ) {
				// While scrolling, x motion already went into the wave distance above.
				iPosition.x += mVelocity.x * iDeltaTime;
			}
			
			iPosition.y += mVelocity.y * iDeltaTime;
			iPosition.z += mVelocity.z * iDeltaTime;
		}

		if ( iPosition.y < ( -0.1f ) )
		{
			// The position never drops below -0.1 on y.
			iPosition.y = -0.1f;
		}

		iTransform.position = iPosition;
		// The wave tilt from the last ride frame is applied before the heading yaw.
		iTransform.rotation = mLastRotation * iRotation;


		if ( mSplash != null )
		{
			// Splash effects show only while riding.
			mSplash.gameObject.SetActive( IsRide() );
		}

		if ( mSplashTurn != null )
		{
			mSplashTurn.gameObject.SetActive( IsRide() );
		}
	}


	//////////////////////////////////////////////////////////////////////////
	// Unity‚ÌƒƒbƒZ[ƒWƒƒ\ƒbƒh.
	//////////////////////////////////////////////////////////////////////////
	protected override void Awake()
	{
		base.Awake();

		mSplash					= null;
		mSplashTurn				= null;
		mModel					= null;
		mAcceleration			= 0.0f;
		mDeceleration			= 0.0f;
		mSpeedMin				= 0.0f;
		mSpeedMax				= 0.0f;
		mSpeed					= 0.0f;
		mTurnAcceleration		= 0.0f;
		mTurnDeceleration		= 0.0f;
		mTurnSpeedMax			= 0.0f;
		mTurnSpeed				= 0.0f;
		mAngle					= 0.0f;
		mVelocity				= Vector3.zero;
		mIsTurnLeft				= false;
		mIsTurnRight			= false;
		mLastRotation			= Quaternion.identity;
		mFallRequest			= false;
		// Default gravity for the airborne branch until SetGravity changes it.
		mGravity				= Physics.gravity;
		mGuide					= null;
		mIsGuide				= false;
	}

	private void Update()
	{
		// Always uses the non-scrolling mode; scrolling needs an explicit UpdateBoard(true) call.
		UpdateBoard( false );
	}
}
