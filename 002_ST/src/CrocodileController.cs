/*
 * Drives a crocodile enemy that surfaces behind the player, swims up alongside, pauses, lunges and
 * then dives away. Each frame Update reads the player's position and board speed and runs a
 * per-state step that only writes mRequestState. It then moves the body along the wave and calls
 * UpdateStatus, which accepts or defers the request and handles model visibility, alert level,
 * sounds, the splash and the attack collider. Each request is accepted only from one prior state,
 * except WAITING, so mCurrentState cycles WAITING, APPEAR, IDLING, READY, ATTACK and back. mSpeed
 * and mSeconds are shared by both methods.
 */
using UnityEngine;

public class CrocodileController : EnemyBase
{
    private const float MAX_ANGLE_Z = 80.0f;
    private const float MAX_SECONDS = 15.0f;

    public Transform SplashEffectResource = null;

    public float Acceleration = 0f;
    public float AppearDistance = 0f;
    public float AttackDistance = 0.0f;

    public float PlayerSpeedMod = 0f;
    public float AppearSpeedMod = 0f;
    public float ChaseSpeedMod = 0f;
    public float AttackSpeedMod = 0.0f;

    public float AttackQuake = 0f;

    public Collider AttackCollider = null;

    private Animator mAnimator = null;

    /// <summary>
    /// The state actually in effect. Update only writes mRequestState, and UpdateStatus copies it
    /// here once the transition is accepted.
    /// </summary>
    public CrocodileState mCurrentState;
    public CrocodileState mRequestState = CrocodileState.WAITING;
    private Vector3 mDirection;
    private float mSpeed;
    private float mPreviousDistance;

    /// <summary>
    /// Shared timer: counts toward mAttackInterval while WAITING and toward the 1.5 second delay
    /// while READY, and is reset when either ends or when READY begins.
    /// </summary>
    private float mSeconds;

    /// <summary>
    /// Base-layer state hashes, used both for Animator.Play and for the IsPlaying and GetTime
    /// checks in Update.
    /// </summary>
    private int mDiveState = Animator.StringToHash( "Base Layer.Dive" );
    private int mSwimState = Animator.StringToHash( "Base Layer.Swim" );
    private int mAttackState = Animator.StringToHash( "Base Layer.Attack" );
    /// <summary>
    /// Set after the first player hit so that one attack damages only once; cleared when ATTACK
    /// begins.
    /// </summary>
    private bool mIsHit;

    private Transform mSplashEffect;
    /// <summary>
    /// Seconds to wait in WAITING before surfacing. A new value is drawn from
    /// GetAttackIntervalRandom on every return to WAITING.
    /// </summary>
    private float mAttackInterval;

    private ST_Sound mSwimSE;


    public override void SetUp()
    {
        this.SetUp( false );
        this.SetModelRender( false );

        // The collider stays off until ATTACK is accepted and is switched off again when WAITING
        // is accepted.
        this.AttackCollider.enabled = false;
        this.RideWave( 5f );
    }


    private void OnTriggerEnter( Collider iCollider )
    {
        // Only the first player contact in each attack counts; later triggers are ignored until
        // UpdateStatus clears mIsHit on the next ATTACK.
        if( this.mIsHit )
        {
            return;
        }

        // Colliders without a rigidbody, or whose rigidbody has no PlayerController, are ignored.
        Rigidbody rigidbody = iCollider.attachedRigidbody;
        if( rigidbody == null )
        {
            return;
        }

        PlayerController player;
        player = rigidbody.GetComponent< PlayerController >();
        if( player == null )
        {
            return;
        }

        player.OnHitShark();
        this.mIsHit = true;
    }


    private void Update()
    {
        if( SurfingManager.IsPause() )
        {
            return;
        }

        WaveController wave;
        wave = this.GetWave();
        if( wave == null )
        {
            return;
        }

        Transform selfTransform;
        selfTransform = this.GetTransform();

        float deltaTime;
        deltaTime = SurfingManager.GetDeltaTime();


        float distance;
        distance = wave.GetDistance();

        Vector3 position;
        position = selfTransform.position;

        // Without a player the target stays 2 units ahead along mDirection, and targetSpeed and
        // speedMax stay 0, so the later clamp holds speed between -2.5 and 0.
        Vector3 targetPosition;
        targetPosition = position + ( this.mDirection * 2.0f );

        float targetSpeed = 0f;
        float speedMax = 0f;
        PlayerController player;
        player = SurfingManager.GetPlayer();
        if( player != null )
        {
            targetPosition = player.GetTransform().position;
            targetSpeed = player.GetBoard().GetVelocity().x;
            speedMax = player.GetBoard().GetSpeedMax() + this.PlayerSpeedMod;
        }

        Vector3 targetDirection;
        targetDirection = targetPosition - position;

        float targetDistance;
        // Positive while the player is ahead in x, negative once the crocodile has passed it.
        targetDistance = ( targetPosition.x - position.x );


        if( this.mCurrentState == CrocodileState.WAITING )
        {
            if( this.IsEnabled() )
            {
                this.mSeconds += deltaTime;
                // When the interval elapses, the crocodile is placed 20 units behind the player in
                // x and starts at the player's speed plus AppearSpeedMod. The new x reaches the
                // transform further down.
                if( this.mSeconds >= this.mAttackInterval )
                {
                    this.mSeconds = 0f;
                    this.mRequestState = CrocodileState.APPEAR;

                    position.x = targetPosition.x - 20.0f;
                    this.mSpeed = targetSpeed + this.AppearSpeedMod;
                }
            }
        }
        else if( this.mCurrentState == CrocodileState.APPEAR )
        {
            // While the player is more than AppearDistance ahead, speed only rises, easing toward
            // player speed + 2 at a rate scaled by deltaTime. Once within that gap it asks for
            // IDLING.
            if( targetDistance > this.AppearDistance )
            {
                if( this.mSpeed <= targetSpeed + 2.0f )
                {
                    this.mSpeed = Mathf.Lerp( this.mSpeed, targetSpeed + 2.0f, deltaTime );
                }
            }
            else
            {
                this.mRequestState = CrocodileState.IDLING;
            }
        }
        else if( this.mCurrentState == CrocodileState.IDLING )
        {
            if( this.IsEnabled() )
            {
                float sqrDistance;
                sqrDistance = targetDirection.sqrMagnitude;
                // The squared 3D distance is compared with AttackDistance squared, which avoids a
                // square root. Entering READY cuts speed to 70%, so the crocodile drops back
                // slightly before the lunge.
                if( sqrDistance <= this.AttackDistance * this.AttackDistance )
                {
                    this.mRequestState = CrocodileState.READY;
                    this.mSpeed *= 0.7f;
                }
                else if( this.mSpeed <= targetSpeed * 1.5f )
                {
                    this.mSpeed = Mathf.Lerp( this.mSpeed, targetSpeed * 1.5f, deltaTime );
                }
            }
            else
            {
                // A disabled crocodile in IDLING still moves on to READY and attacks.
                this.mRequestState = CrocodileState.READY;
            }

        }
        else if( this.mCurrentState == CrocodileState.READY )
        {
            // READY lasts 1.5 seconds; UpdateStatus already zeroed mSeconds when READY began.
            this.mSeconds += deltaTime;
            if( this.mSeconds >= 1.5f )
            {
                this.mSeconds = 0f;
                this.mRequestState = CrocodileState.ATTACK;
            }
        }
        else if( this.mCurrentState == CrocodileState.ATTACK )
        {
            // Before the dive, speed eases up toward player speed + AttackSpeedMod. Once the
            // crocodile is more than 10 units ahead of the player (targetDistance < -10), the dive
            // starts and the splash is removed.
            if( !this.IsPlaying( this.mAnimator, this.mDiveState ) )
            {
                if( this.mSpeed < targetSpeed + this.AttackSpeedMod )
                {
                    this.mSpeed = Mathf.Lerp( this.mSpeed, targetSpeed + this.AttackSpeedMod, deltaTime );
                }

                if( targetDistance < -10f )
                {
                    this.mAnimator.Play( this.mDiveState );
                    if( this.mSplashEffect != null )
                    {
                        Destroy( this.mSplashEffect.gameObject );
                        this.mSplashEffect = null;
                    }
                }
            }
            else if( this.GetTime( this.mAnimator, this.mDiveState ) >= 0.9f )
            {
                // During the dive, the return to WAITING waits until GetTime for the dive state
                // reaches 0.9.
                this.mRequestState = CrocodileState.WAITING;
            }
        }

        Vector3 deltaPosition;
        // Uses the speed from before this frame's acceleration, so the changes below take effect
        // next frame.
        deltaPosition = this.mDirection * ( this.mSpeed * deltaTime );

        if( this.mCurrentState != CrocodileState.ATTACK )
        {
            // Outside ATTACK, speed accelerates while the x gap exceeds 0.7 × speed and brakes
            // otherwise. Example: at speed 10 with the player 8 ahead, 8 − 7 > 0, so speed rises
            // by Acceleration × deltaTime; with the player 5 ahead it falls. The result is clamped
            // to −2.5..speedMax.
            this.mSpeed += ( targetDirection.x - ( this.mSpeed * 0.7f ) > 0.0f ? this.Acceleration : -this.Acceleration ) * deltaTime;
            this.mSpeed = Mathf.Clamp( this.mSpeed, -2.5f, speedMax );

            // z closes 3.5 × deltaTime of the lateral gap each frame, so it eases in. In ATTACK
            // the z step is 0, because mDirection is Vector3.right.
            deltaPosition.z = ( targetPosition.z - position.z ) * deltaTime * 3.5f;
        }

        position.x += deltaPosition.x;
        // Offsets x by the wave distance change since the previous frame. mPreviousDistance is
        // updated only after Move, so this read uses last frame's value.
        position.x += this.mPreviousDistance - distance;
        selfTransform.position = position;

        // Move applies the step through the base class; the final pose is read back below through
        // GetPosition and GetRotation.
        this.Move( deltaPosition );
        this.mPreviousDistance = distance;
        this.UpdateTransform();

        // If the body tilts more than 80° from world up, the z step is reversed, pushed 0.05
        // further toward −z and applied again. Example: a z step of 0.1 becomes −0.15.
        if( Vector3.Angle( Vector3.up, ( this.GetRotation() * Vector3.up ) ) > CrocodileController.MAX_ANGLE_Z )
        {
            deltaPosition.z *= -1.0f;
            deltaPosition.z -= 0.05f;

            this.Move( deltaPosition );
            this.UpdateTransform();
        }

        selfTransform.position = this.GetPosition();
        // The model is yawed 90° on top of the base rotation.
        selfTransform.rotation = this.GetRotation() * Quaternion.Euler( 0.0f, 90.0f, 0.0f );


        // Runs last, so a request made this frame can take effect in the same frame.
        this.UpdateStatus();
    }


    private void UpdateStatus()
    {
        // A request is applied only when a branch sets isChange; otherwise it stays pending and is
        // retried every frame.
        bool isChange = false;

        if( this.mRequestState != this.mCurrentState )
        {
            Menu_Main mainMenu;
            mainMenu = SurfingManager.GetMainMenu();

            // WAITING is always accepted. It hides the model, zeroes speed, drops the swim sound
            // and the alert, and draws the next interval.
            if( this.mRequestState == CrocodileState.WAITING )
            {
                this.AttackCollider.enabled = false;

                if( this.mSwimSE != null )
                {
                    Destroy( this.mSwimSE.gameObject );
                }

                if( mainMenu != null )
                {
                    mainMenu.SetSharkAlertLevel( 0 );
                }

                this.SetModelRender( false );
                this.mSpeed = 0f;
                isChange = true;

                this.mAttackInterval = this.GetAttackIntervalRandom();
            }
            else if( this.mRequestState == CrocodileState.APPEAR )
            {
                this.mAnimator.Play( this.mSwimState );
                this.SetModelRender( true );

                if( this.mSplashEffect != null )
                {
                    Destroy( this.mSplashEffect.gameObject );
                }
                this.mSplashEffect = ST.Unity.Instantiate< Transform >( this.SplashEffectResource, this.transform );

                // The alert, the sound and the state change happen only when coming from WAITING;
                // the animation, render and splash setup above runs on every attempt.
                if( this.mCurrentState == CrocodileState.WAITING )
                {
                    if( mainMenu != null )
                    {
                        mainMenu.SetSharkAlertLevel( 1 );
                    }

                    ST_Singleton< ST_SoundManager >.GetInstance().PlaySE(
                            SE.SHARK_ALERT_LEVST_1 );

                    isChange = true;
                }

                // The swim sound is created once per appearance and destroyed when WAITING is
                // accepted.
                if( this.mSwimSE == null )
                {
                    this.mSwimSE = ST_Singleton< ST_SoundManager >.GetInstance().PlayGetSound(
                            SE.CROCODILE_SWIM );
                }
            }
            else if( this.mRequestState == CrocodileState.IDLING )
            {
                // IDLING is accepted only from APPEAR, READY only from IDLING, and ATTACK only
                // from READY.
                if( this.mCurrentState == CrocodileState.APPEAR )
                {
                    isChange = true;
                }
            }
            else if( this.mRequestState == CrocodileState.READY )
            {
                if( this.mCurrentState == CrocodileState.IDLING )
                {
                    if( mainMenu != null )
                    {
                        mainMenu.SetSharkAlertLevel( 2 );
                    }

                    ST_Singleton< ST_SoundManager >.GetInstance().PlaySE(
                            SE.SHARK_ALERT_LEVST_2 );

                    isChange = true;
                    this.mSeconds = 0f;
                }
            }
            else if( this.mRequestState == CrocodileState.ATTACK )
            {
                if( this.mCurrentState == CrocodileState.READY )
                {

                    // Enabling the collider and clearing mIsHit here arm OnTriggerEnter for
                    // exactly one hit in this attack.
                    this.mAnimator.Play( this.mAttackState );
                    this.AttackCollider.enabled = true;

                    this.mIsHit = false;
                    isChange = true;
                }
            }
        }

        if( isChange )
        {
            this.mCurrentState = this.mRequestState;
        }
    }


    protected override void Awake()
    {
        base.Awake();

        this.mAnimator = this.GetModel().GetComponent< Animator >();
        // Starting in ATTACK with WAITING requested makes the first UpdateStatus run the WAITING
        // setup, which hides the model and draws the first interval.
        this.mCurrentState = CrocodileState.ATTACK;
        this.mRequestState = CrocodileState.WAITING;

        this.mDirection = Vector3.right;
        this.mSpeed = 0f;
        this.mPreviousDistance = 0f;
        this.mSeconds = 0f;

        this.mIsHit = false;
        this.mSplashEffect = null;
    }
}
