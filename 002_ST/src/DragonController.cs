/*
 * Drives a dragon enemy that surfaces ahead of the player, lets the player close in, attacks from
 * its mouth and then pulls away. Each frame Update reads the player's position and board speed,
 * runs a per-state step that only sets mRequestState, moves along the wave and finally calls
 * UpdateStatus. UpdateStatus accepts the request and handles visibility, the alert level, the
 * voice and the attack-range marker. States run WAITING, APPEAR, IDLING, READY, ATTACK, ATTACK_END
 * and back to WAITING, and READY falls back to WAITING while the enemy is disabled. The attack
 * effect is spawned at runtime and routes its trigger hits to OnTriggerEnter.
 */
using UnityEngine;

public class DragonController : EnemyBase
{
    private const float MAX_ANGLE_Z = 45.0f;
    private const float MAX_SECONDS = 15.0f;

    public Transform AttackRangeResource = null;
    public Transform AttackResource = null;

    public float Acceleration = 0f;
    public float AttackDistance = 0f;

    public float PlayerSpeedMod = 0f;
    public float AttackSpeedMod = 0.0f;
    
    private Animator mAnimator = null;

    /// <summary>
    /// The state in effect; it changes only inside UpdateStatus.
    /// </summary>
    private DragonState mCurrentState;
    private DragonState mRequestState = DragonState.WAITING;
    private Vector3 mDirection;
    private float mSpeed;
    private float mPreviousDistance;

    /// <summary>
    /// Counts toward mAttackInterval while WAITING; reset when APPEAR is triggered and on each
    /// return to WAITING.
    /// </summary>
    private float mSeconds;

    /// <summary>
    /// mMouth is the model's AttackLocator child that the attack effect is parented to. mAttack and
    /// mAttackRange hold the spawned attack effect and the range marker.
    /// </summary>
    private Transform mMouth = null;
    private Transform mAttack = null;
    private Transform mAttackRange = null;

    private int mAttackState = Animator.StringToHash( "Base Layer.Attack" );
    /// <summary>
    /// Limits each attack to one player hit; cleared in SetUp and when ATTACK begins.
    /// </summary>
    private bool mIsHit;

    private float mAttackInterval;


    public override void SetUp()
    {
        base.SetUp();

        this.mIsHit = false;
        this.SetModelRender( false );
        this.RideWave( 5f );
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
        targetDistance = ( targetPosition.x - position.x );


        if( this.mCurrentState == DragonState.WAITING )
        {
            // The range marker is removed every frame while waiting.
            ST.Unity.DestroyGameObject( ref this.mAttackRange );

            if( this.IsEnabled() )
            {
                // While the timer runs, speed tracks the player's speed + 5; it is overwritten
                // when the dragon surfaces.
                this.mSpeed = targetSpeed + 5f;

                this.mSeconds += deltaTime;
                // On surfacing the dragon is placed 20 units ahead of the player in x and moves 1
                // slower than the player, so the player catches up.
                if( this.mSeconds >= this.mAttackInterval )
                {
                    this.mSeconds = 0f;
                    this.mRequestState = DragonState.APPEAR;

                    position.x = targetPosition.x + 20.0f;
                    this.mSpeed = targetSpeed - 1f;
                }
            }
        }
        else if( this.mCurrentState == DragonState.APPEAR )
        {
            if( this.IsEnabled() )
            {
                // targetDistance ≤ −AttackDistance means the dragon is still at least
                // AttackDistance ahead. Until then it holds 80% of the player's speed, and APPEAR
                // is excluded from the acceleration below, so that speed holds exactly.
                if( targetDistance <= -this.AttackDistance )
                {
                    this.mSpeed = targetSpeed * 0.8f;
                }
                else {
                    this.mRequestState = DragonState.IDLING;
                }
            }
            else {
                this.mRequestState = DragonState.IDLING;
            }
        }
        else if( this.mCurrentState == DragonState.IDLING )
        {
            if( this.IsEnabled() )
            {
                float sqrDistance;
                sqrDistance = targetDirection.sqrMagnitude;
                // The squared 3D distance is compared with AttackDistance squared, so no square
                // root is needed.
                if( sqrDistance <= this.AttackDistance * this.AttackDistance )
                {
                    this.mRequestState = DragonState.READY;
                }
            }
            else {
                this.mRequestState = DragonState.READY;
            }
        }
        else if( this.mCurrentState == DragonState.READY )
        {
            // An enabled dragon matches the player's speed and attacks; a disabled one abandons
            // the attack and goes back to WAITING.
            if( this.IsEnabled() )
            {
                this.mSpeed = targetSpeed;
                this.mRequestState = DragonState.ATTACK;
            }
            else
            {
                this.mRequestState = DragonState.WAITING;
            }
        }
        else if( this.mCurrentState == DragonState.ATTACK )
        {
            // Nothing is decided while the base layer is mid-transition.
            if( !this.mAnimator.IsInTransition( 0 ) )
            {
                if( this.IsPlaying( this.mAnimator, this.mAttackState ) )
                {
                    // Once GetTime for the attack state exceeds 0.5, the range marker is removed
                    // and the attack effect is spawned at the mouth once. Its
                    // CollisionEventHandler forwards trigger entries to OnTriggerEnter.
                    if( this.GetTime( this.mAnimator, this.mAttackState ) > 0.5f )
                    {
                        if( this.mAttackRange != null )
                        {
                            Destroy( this.mAttackRange.gameObject );
                        }

                        if( this.mAttack == null )
                        {
                            this.mAttack = ST.Unity.Instantiate< Transform >( this.AttackResource, this.mMouth );

                            var eventHandler = this.mAttack.GetComponent< CollisionEventHandler >();
                            eventHandler.Event_OnTriggerEnter += this.OnTriggerEnter;

                            ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.DRAGON_ATTACK );
                        }
                    }
                }
                else {
                    // When the attack state is no longer playing, the effect is destroyed and the
                    // dragon speeds up to player speed + PlayerSpeedMod to pull away.
                    if( this.mAttack != null )
                    {
                        Destroy( this.mAttack.gameObject );
                    }

                    this.mSpeed = targetSpeed + this.PlayerSpeedMod;
                    this.mRequestState = DragonState.ATTACK_END;
                }
            }

        }
        else if( this.mCurrentState == DragonState.ATTACK_END )
        {
            if( this.IsEnabled() )
            {
                // Leaves ATTACK_END once 20 or more units separate the dragon from the player in
                // x, in either direction; while disabled it stays in ATTACK_END.
                if( targetDistance <= -20f )
                {
                    this.mRequestState = DragonState.WAITING;
                }

                if( targetDistance >= 20f )
                {
                    this.mRequestState = DragonState.WAITING;
                }
            }
        }


        Vector3 deltaPosition;
        // Computed from the speed before this frame's acceleration.
        deltaPosition = this.mDirection * ( this.mSpeed * deltaTime );

        // In ATTACK_END speed grows by Acceleration per second with no cap, and APPEAR keeps the
        // speed set above. The other states accelerate while targetDistance > −7, that is, while
        // the dragon is less than 7 units ahead or is behind, and brake otherwise; for example, 10
        // ahead gives −10, so it brakes. The Clamp uses mSpeed as its own minimum, so it only caps
        // the top at speedMax + 3.
        if( this.mCurrentState == DragonState.ATTACK_END )
        {
            this.mSpeed += this.Acceleration * deltaTime;
        }
        else if( this.mCurrentState != DragonState.APPEAR )
        {
            this.mSpeed += ( targetDistance > -7.0f ? this.Acceleration : -this.Acceleration ) * deltaTime;
            this.mSpeed = Mathf.Clamp( this.mSpeed, this.mSpeed, speedMax + 3.0f );

            // z closes deltaTime of the lateral gap per frame, a gentler pull than the crocodile's
            // 3.5 factor.
            deltaPosition.z = ( targetPosition.z - position.z ) * deltaTime;
        }

        position.x += deltaPosition.x;
        // Offsets x by the wave distance change since the previous frame, read before
        // mPreviousDistance is updated.
        position.x += this.mPreviousDistance - distance;
        selfTransform.position = position;

        this.Move( deltaPosition );
        this.mPreviousDistance = distance;
        this.UpdateTransform();

        // Above 45° of tilt from world up, the z step is reversed, nudged 0.05 toward −z and
        // applied again.
        if( Vector3.Angle( Vector3.up, ( this.GetRotation() * Vector3.up ) ) > DragonController.MAX_ANGLE_Z )
        {
            deltaPosition.z *= -1.0f;
            deltaPosition.z -= 0.05f;

            this.Move( deltaPosition );
            this.UpdateTransform();
        }

        selfTransform.position = this.GetPosition();
        // The model is yawed −90°, the opposite of the crocodile's offset.
        selfTransform.rotation = this.GetRotation() * Quaternion.Euler( 0.0f, -90.0f, 0.0f );


        this.UpdateStatus();
    }


    private void UpdateStatus()
    {
        // Every request is accepted here except ATTACK, which needs the current state to be READY.
        bool isChange = false;

        if( this.mRequestState != this.mCurrentState )
        {
            Menu_Main mainMenu;
            mainMenu = SurfingManager.GetMainMenu();

            if( this.mRequestState == DragonState.WAITING )
            {
                this.mSeconds = 0f;

                if( mainMenu != null )
                {
                    mainMenu.SetSharkAlertLevel( 0 );
                }

                this.SetModelRender( false );
                isChange = true;

                this.mAttackInterval = this.GetAttackIntervalRandom();
            }
            else if( this.mRequestState == DragonState.APPEAR )
            {
                this.SetModelRender( true );

                ST_Singleton< ST_SoundManager >.GetInstance().PlaySE( SE.DRAGON_VOICE );

                if( mainMenu != null )
                {
                    mainMenu.SetSharkAlertLevel( 1 );
                }

                isChange = true;
            }
            else if( this.mRequestState == DragonState.READY )
            {
                // The range marker is created once and parented to this enemy; it is removed when
                // the attack effect appears and while WAITING.
                if( this.mAttackRange == null )
                {
                    this.mAttackRange = ST.Unity.Instantiate< Transform >( this.AttackRangeResource, this.transform );
                }

                if( mainMenu != null )
                {
                    mainMenu.SetSharkAlertLevel( 2 );
                }

                isChange = true;
            }
            else if( this.mRequestState == DragonState.IDLING )
            {
                isChange = true;
            }
            else if( this.mRequestState == DragonState.ATTACK )
            {
                if( this.mCurrentState == DragonState.READY )
                {
                    // Plays the attack by state name; the hash mAttackState is used only for the
                    // checks in Update.
                    this.mAnimator.Play( "Attack" );
                    this.mIsHit = false;
                    isChange = true;
                }
            }
            else if( this.mRequestState == DragonState.ATTACK_END )
            {
                if( mainMenu != null )
                {
                    mainMenu.SetSharkAlertLevel( 0 );
                }

                isChange = true;
            }
        }

        if( isChange )
        {
            this.mCurrentState = this.mRequestState;
        }
    }


    /// <summary>
    /// Reached through the spawned attack effect's handler; only the first player contact in each
    /// attack counts.
    /// </summary>
    private void OnTriggerEnter( Collider iCollider )
    {
        if( this.mIsHit )
        {
            return;
        }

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


    protected override void Awake()
    {
        base.Awake();

        this.mAnimator = this.GetModel().GetComponent< Animator >();
        // Starting in ATTACK_END with WAITING requested makes the first UpdateStatus hide the
        // model and draw the first interval.
        this.mCurrentState = DragonState.ATTACK_END;
        this.mRequestState = DragonState.WAITING;

        this.mDirection = Vector3.right;
        this.mIsHit = false;

        Transform[] transforms;
        transforms = this.GetModel().GetComponentsInChildren< Transform >();
        // The first descendant named AttackLocator becomes the mouth; if there is none, mMouth
        // stays null.
        foreach( Transform iTransform in transforms ) {
            if( iTransform.name == "AttackLocator" ) {
                this.mMouth = iTransform;
                break;
            }
        }
    }
}
