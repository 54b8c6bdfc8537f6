/*
 * Drives a burrowing enemy that rides a wave, follows the player and leaps at them. Update runs a
 * state machine over SandwarmState: after a random wait it appears 10 units below the player's x,
 * closes in until its speed matches and its head is within AttackDistance, digs, then jumps up,
 * comes down and lands before waiting again. Update only writes mRequestState; UpdateStatus starts
 * the effects, sound, colliders and menu alert level, and copies the request into mCurrentState
 * only for transitions it accepts. Movement steers speed toward the player, then adds the wave's
 * distance change and any jump velocity, and the wave placement sets the final position and
 * rotation.
 */
using UnityEngine;
using ST;

public class SandwarmController : EnemyBase
{
	private const float MAX_ANGLE_Z = 45.0F;

	public Transform SwimEffectResource;
	public Transform DigEffectResource;

	public float Acceleration;
	public float AttackDistance;
	public float AttackDelay;
	public float PlayerSpeedMod;
	public float AttackSpeedMod;
	
	public Vector3 JumpVelocity;
	public Vector3 Gravity;

	public float AttackQuake;

	private float mAttackInterval;
	private Collider mAttackCollider1;
	private Collider mAttackCollider2;
	private Animator mAnimator;
	private float mSeconds;

	public SandwarmState mCurrentState;
	public SandwarmState mRequestState;

	
	private Vector3 mDirection;

	private Vector3 mJumpVelocity;
	
	private float mSpeed;
	private float mPreviousDistance;
	
	private bool mIsHit;

	private Transform mHead;
	private Transform mSwimEffect;
	private Transform mDigEffect;
	
	private ST_Sound mSwimSE;
	
	
	
	/// <summary>
	/// GetTime is given these hashes to time the READY and jump phases against the thresholds 1.0,
	/// 0.3, 0.6 and 1.0 used in Update.
	/// </summary>
	private int mSwimState = Animator.StringToHash("Base Layer.Swim");
	private int mJumpState = Animator.StringToHash("Base Layer.Jump");
	private int mDigState = Animator.StringToHash("Base Layer.Dig");
	
	

	/// <summary>
	/// Starts hidden and riding the wave. mIsHit is cleared so this worm can hit the player again.
	/// </summary>
	public override void SetUp()
	{
		base.SetUp();
		
		SetModelRender(false);
		
		RideWave(15.0f);
		
		mIsHit = false;
	}
	
	
	
	private bool IsJump()
	{
		return mCurrentState == SandwarmState.JUMP_UP || mCurrentState == SandwarmState.JUMP_DOWN;
	}
	
	
	
	private bool IsSwimming()
	{
		return mCurrentState != SandwarmState.WAITING &&
			mCurrentState != SandwarmState.JUMP_UP &&
			mCurrentState != SandwarmState.JUMP_DOWN;
	}
	

	
	private void Update()
	{
		if( SurfingManager.IsPause() ) return;
		
		
		WaveController aWave = GetWave();
		if(aWave == null) return;

		Transform aTransform = GetTransform();
		
		float aDeltaTime = SurfingManager.GetDeltaTime();
		float aDistance = aWave.GetDistance();

		Vector3 aPosision = aTransform.position;
		
		// Fallback target 2 units ahead along mDirection when there is no player. In that case
		// player speed and max speed stay 0, so speed is clamped to between -2 and 0.
		Vector3 aPlayerPos = aPosision + mDirection * 2.0f;
		
		float aPlayerSpeed = 0.0f;
		float aPlayerSpeedMax = 0.0f;
		
		PlayerController aPlayer = SurfingManager.GetPlayer();
		if(aPlayer != null){
			aPlayerPos = aPlayer.GetTransform().position;
			aPlayerSpeed = aPlayer.GetBoard().GetVelocity().x;
			aPlayerSpeedMax = aPlayer.GetBoard().GetSpeedMax() + PlayerSpeedMod;
		}
		
		Vector3 aDirection = aPlayerPos - aPosision;
		
		if(mCurrentState == SandwarmState.WAITING){
			if(IsEnabled()){
				mSeconds += aDeltaTime;
				// mAttackInterval is redrawn with GetAttackIntervalRandom on each entry to
				// WAITING. When it elapses, the worm is placed 10 units below the player's x and
				// starts at the player's speed.
				if(mSeconds >= mAttackInterval){
					mSeconds = 0.0f;
					
					mRequestState = SandwarmState.APPEAR;
					
					aPosision.x = aPlayerPos.x - 10.0f;
					
					mSpeed = aPlayerSpeed;
				}
			}
		}else if(mCurrentState == SandwarmState.APPEAR){
			mRequestState = SandwarmState.IDLING;
		}else if(mCurrentState == SandwarmState.IDLING){
			if(IsEnabled()){
				// Attacks only when its speed is within AttackSpeedMod of the player's and its
				// head is within AttackDistance, compared squared. A player speed of 10 with a mod
				// of 2 accepts speeds 8 to 12. When disabled it goes straight to READY, which then
				// falls back to WAITING.
				if(aPlayerSpeed - AttackSpeedMod <= mSpeed && mSpeed <= aPlayerSpeed + AttackSpeedMod){
					float aTemp = (aPlayerPos - mHead.position).sqrMagnitude;
					if(aTemp <= AttackDistance * AttackDistance){
						mRequestState = SandwarmState.READY;
					}
				}
			}else{
				mRequestState = SandwarmState.READY;
			}
		}else if(mCurrentState == SandwarmState.READY){
			if(IsEnabled()){
				// The dig animation must reach 1 before AttackDelay starts counting. mSeconds was
				// reset on entering READY.
				if(GetTime(mAnimator, mDigState) >= 1.0f){
					mSeconds += aDeltaTime;
					if(mSeconds >= AttackDelay){
						mSpeed = aPlayerSpeed;
						
						mRequestState = SandwarmState.JUMP_UP;
						
						ST_Singleton<CameraController>.GetInstance().Quake(
							QuakeType.SINE,
							AttackQuake,
							1.2f
						);
						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.WORM_JUMP);
					}
				}
			}else{
				mRequestState = SandwarmState.WAITING;
			}
		}else if(mCurrentState == SandwarmState.JUMP_UP){
			if(GetTime(mAnimator, mJumpState) > 0.3f){
				// Jump speed is 1.5 times the player's speed, so 10 becomes 15. It drops to 0 on
				// landing.
				mSpeed = aPlayerSpeed  + aPlayerSpeed * 0.5f;
				mRequestState = SandwarmState.JUMP_DOWN;
			}
			
			
		}else if(mCurrentState == SandwarmState.JUMP_DOWN){
			if(GetTime(mAnimator, mJumpState) > 0.6f){
				mSpeed = 0.0f;
				mRequestState = SandwarmState.LANDING;
				
				ST_Singleton<CameraController>.GetInstance().Quake(
					QuakeType.SINE,
					AttackQuake,
					1.2f
				);
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.WARM_LANDING);
			}
		}else if(mCurrentState == SandwarmState.LANDING){
			if(GetTime(mAnimator, mJumpState) >= 1.0f){
				mRequestState = SandwarmState.WAITING;
			}
		}
		
		// 移動.
		Vector3 aSpeedPlayer = mDirection * (mSpeed * aDeltaTime);

		if(!IsJump() && mCurrentState != SandwarmState.LANDING){
			// Accelerates when the x gap to the player exceeds a tenth of its own speed, otherwise
			// decelerates. A gap of 3 at speed 20 gives 3 - 2 > 0, so it speeds up. Speed is then
			// clamped between -2 and the player's max plus PlayerSpeedMod.
			float aSign = (aDirection.x - (mSpeed * 0.1f) > 0.0f) ? Acceleration : -Acceleration;
			mSpeed += aSign * aDeltaTime;
			mSpeed = Mathf.Clamp(mSpeed, -2.0f, aPlayerSpeedMax);
			
			// 波を考慮.
			aSpeedPlayer.z = (aPlayerPos.z - aPosision.z) * aDeltaTime;
		}
		
		// Adds its own x step, then the change in wave distance since the last frame, then jump
		// velocity. mPreviousDistance is updated only after Move, so the wave term is a per-frame
		// difference.
		aPosision.x += aSpeedPlayer.x;
		
		// 波の影響を受ける.
		aPosision.x += mPreviousDistance - aDistance;
		
		// ジャンプの移動を加える.
		aPosision += mJumpVelocity * aDeltaTime;
		
		aTransform.position = aPosision;
		Move(aSpeedPlayer);
		mPreviousDistance = aDistance;
		UpdateTransform();
		
		// 波優先.
		if( !IsJump() && mCurrentState != SandwarmState.LANDING ){
			// When the wave tilts it more than MAX_ANGLE_Z from upright, the z step is reversed,
			// shifted by a further -0.05 and moved again. The wave's position and rotation then
			// replace the transform, with the model yawed 90 degrees on y.
			if( Vector3.Angle(Vector3.up, GetRotation() * Vector3.up) > MAX_ANGLE_Z ){
				// 逆回転のときは補正する.
				aSpeedPlayer.z *= -1.0f;
				aSpeedPlayer.z -= 0.05f;
				Move(aSpeedPlayer);
				UpdateTransform();
			}
			
			aTransform.position = GetPosition();
			aTransform.rotation = GetRotation() * Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		UpdateStatus();
	}
	
	
	
	private void UpdateStatus()
	{
		// No transition happens unless Awake found a Head bone and made the first attack collider.
		if(mAttackCollider1 == null) return;
		
		bool aUpdate = false;
		
		// A request becomes current only where aUpdate is set. APPEAR, for example, is accepted
		// only from WAITING.
		if(mRequestState != mCurrentState){
			
			Menu_Main aMenu = SurfingManager.GetMainMenu();
			
			if(mRequestState == SandwarmState.WAITING){
				// Entering WAITING removes the swim effect and sound, resets the alert level, jump
				// velocity and timer, hides the model, disables both attack colliders and draws a
				// new attack interval.
				ST.Unity.DestroyGameObject(ref mSwimEffect);
				ST.Unity.DestroyGameObject(ref mSwimSE);
				if(aMenu != null){
					aMenu.SetSharkAlertLevel(0);
				}
				mAttackInterval = GetAttackIntervalRandom();
				mJumpVelocity = Vector3.zero;
				
				mAnimator.Play(mSwimState);
				mAttackCollider1.enabled = false;
				mAttackCollider2.enabled = false;
				SetModelRender(false);
				mSeconds = 0.0f;
				aUpdate = true;
			}else if(mRequestState == SandwarmState.APPEAR){
				SetModelRender(true);

				if(mSwimEffect == null){
					mSwimEffect = ST.Unity.Instantiate(SwimEffectResource, mHead);
				}
				
				if(mSwimSE == null){
					mSwimSE = ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound<SE>(SE.WORM_SWIM);
				}
				
				if(mCurrentState == SandwarmState.WAITING){
					if(aMenu != null){
						aMenu.SetSharkAlertLevel(1);
					}
					
					aUpdate = true;
				}
			}else if(mRequestState == SandwarmState.IDLING){
				aUpdate = true;
			}else if(mRequestState == SandwarmState.READY){
				if(aMenu != null){
					aMenu.SetSharkAlertLevel(2);
				}
				mAnimator.SetTrigger("Dig");
				mSeconds = 0.0f;
				aUpdate = true;
			}else if(mRequestState == SandwarmState.JUMP_UP){
				ST.Unity.DestroyGameObject(ref mSwimEffect);
				ST.Unity.DestroyGameObject(ref mSwimSE);
				Transform aDigEffect = ST.Unity.Instantiate(DigEffectResource, mHead);
				Destroy(aDigEffect.gameObject, 5.0f);
				mAnimator.Play(mJumpState);
				// The attack colliders stay enabled from JUMP_UP until the next WAITING.
				mAttackCollider1.enabled = true;
				mAttackCollider2.enabled = true;
				aUpdate = true;
			}else if(mRequestState == SandwarmState.JUMP_DOWN){
				Transform aDigEffect = ST.Unity.Instantiate(DigEffectResource, mHead);
				Destroy(aDigEffect.gameObject, 5.0f);
				aUpdate = true;
			}else if(mRequestState == SandwarmState.LANDING){
				Transform aDigEffect = ST.Unity.Instantiate(DigEffectResource, mHead);
				Destroy(aDigEffect.gameObject, 5.0f);
				mSeconds = 0.0f;
				aUpdate = true;
				
				// JUMP_UP stopped the swim sound, so landing starts it again if it is missing.
				if(mSwimSE == null){
					mSwimSE = ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound<SE>(SE.WORM_SWIM);
				}
			}
		}
		
		if( aUpdate ){
			mCurrentState = mRequestState;
		}
	}
	
	
	
	private void OnTriggerEnter(Collider iCollider)
	{
		// Hits the player at most once until SetUp clears mIsHit. The touching collider's attached
		// rigidbody must carry a PlayerController.
		if( mIsHit ) return;
		
		Rigidbody aRigidbody = iCollider.attachedRigidbody;
		if(aRigidbody == null) return;

		PlayerController aPlayer = aRigidbody.GetComponent<PlayerController>();
		if(aPlayer == null) return;
		
		// プレイヤーにヒットを知らせる.
		aPlayer.OnHitShark();
		
		mIsHit = true;
	}



	protected override void Awake()
	{
		base.Awake();
		
		mAnimator = GetModel().GetComponent<Animator>();
		// Starting in LANDING with WAITING requested makes the first UpdateStatus run the WAITING
		// entry, which hides the model, disables the colliders and draws the first interval.
		mCurrentState = SandwarmState.LANDING;
		mRequestState = SandwarmState.WAITING;
		mDirection = Vector3.right;
		mSpeed = 0.0f;
		mSeconds = 0.0f;
		mIsHit = false;
		
		foreach( Transform aTransform in GetModel().GetComponentsInChildren<Transform>() ){
			// Adds trigger capsules along z (direction 2) to the Head and Body07 bones. If either
			// bone is missing, its collider field stays null.
			if(aTransform.name == "Head"){
				mHead = aTransform;
				CapsuleCollider aCollider = aTransform.gameObject.AddComponent<CapsuleCollider>();
				aCollider.direction = 2;
				aCollider.height = 5.0F;
				aCollider.radius = 2.0F;
				aCollider.isTrigger = true;
				mAttackCollider1 = aCollider.collider;
			}
			if(aTransform.name == "Body07"){
				CapsuleCollider aCollider = aTransform.gameObject.AddComponent<CapsuleCollider>();
				aCollider.direction = 2;
				aCollider.height = 20.0F;
				aCollider.radius = 1.0F;
				aCollider.isTrigger = true;
				mAttackCollider2 = aCollider.collider;
			}
		}
	}
	
	
	
	private void OnDestroy()
	{
		// The swim effect and sound may still exist if the worm is destroyed mid-swim.
		ST.Unity.DestroyGameObject(ref mSwimEffect);
		ST.Unity.DestroyGameObject(ref mSwimSE);
	}
}
