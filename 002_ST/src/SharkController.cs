/*
 * Drives a shark enemy riding a wave. It waits a random interval, surfaces behind the player,
 * matches the player's speed and lunges in a timed attack. Update turns the current state, the
 * player's position and the board speed into a requested state, then moves the shark, then calls
 * UpdateStatus. UpdateStatus accepts a request only from its expected previous state, except
 * WAITING, which it accepts from any state, and it plays the matching animation, alert level and
 * effects. The cycle is WAITING, APPEAR, IDLING, READY, ATTACK and back to WAITING.
 */
using System;
using ServerTypes;
using UnityEngine;
using ST;

public class SharkController : EnemyBase
{
	private const float MAX_ANGLE_Z = 45f;	//!< 体を傾ける角度
	private const float MAX_SECONDS = 15f;	//!< 出現間隔

	public Transform JumpEffectResource;
	public Transform SplashEffectResource;
	public float Acceleration;
	public float AttackDistance;
	public float PlayerSpeedMod;
	public float AttackSpeedMod;
	public float AttackQuake;
	public Collider AttackCollider;

	Animation mAnimation;					//!< アニメーション
	Transform mHead;						//!< 頭
	SharkState mState;						//!< 状態
	SharkState mRequestState;				//!< リクエストされた状態
	Vector3 mDirection;						//!< 移動方向
	float mSpeed;							//!< 移動量
	float mPreviousDistance;				//!< 最後にいた波からの距離
	float mSeconds;							//!< 時間を計る
	bool mIsAttack;							//!< アタックフラグ
 	bool mIsSplash;							//!< しぶきフラグ
	bool mIsHit;							//!< ヒットフラグ
	Transform mJumpEffect;					//!< 口を開け始めたときに出るエフェクト
	float mAttackInterval;					//!< 攻撃の間隔

	public override void SetUp() {
		base.SetUp();
		SetModelRender( false );
		AttackCollider.enabled = false;
		RideWave( 5f );
	}

	protected override void Awake() {
		base.Awake();
		mAnimation = GetModel().GetComponent<Animation>();
		mHead = null;
		// Starting in ATTACK with WAITING requested makes the first UpdateStatus run the WAITING
		// entry: it hides the model, zeroes the speed and picks the first random interval.
		mState = SharkState.ATTACK;
		mRequestState = SharkState.WAITING;
		mDirection = Vector3.right;
		mSpeed = 0f;
		mPreviousDistance = 0f;
		mSeconds = 0f;
		mIsAttack = false;
		mIsHit = false;
		mJumpEffect = null;
		// mHead stays null if the model has no bone named head.
		foreach ( Transform aBone in GetModel().GetComponentsInChildren<Transform>() ) {
			if ( aBone.name == "head" ){
				mHead = aBone;
				break;
			}
		}
	}

	/// <summary>
	/// mIsHit allows at most one player hit until it is reset when the next ATTACK begins.
	/// </summary>
	void OnTriggerEnter( Collider iCollider ) { 
		if ( mIsHit ) {
			return;
		}
		Rigidbody aRigidbody = iCollider.attachedRigidbody;
		if ( aRigidbody == null ) {
			return;
		}
		PlayerController aPlayer = aRigidbody.GetComponent<PlayerController>();
		if ( aPlayer == null ) {
			return;
		}
		aPlayer.OnHitShark();
		mIsHit = true;
	}

	void Update() {
		WaveController aWave = GetWave();
		if ( aWave == null ) {
			return;
		}
		Transform aTransform = GetTransform();
		float aDeltaTime = SurfingManager.GetDeltaTime();
		float aWaveDistance = aWave.GetDistance();
		Vector3 aPosition = aTransform.position;
		Vector3 aTarget = aPosition + mDirection * 2f;
		float aTargetDistance = 0f;
		float aMaxSpeed = 0;
		PlayerController aPlayer = SurfingManager.GetPlayer();
		if ( aPlayer != null ) {
			aTarget = aPlayer.GetTransform().position;
			// aTargetDistance takes the board's x velocity, which is the speed the shark tries to
			// match.
			aTargetDistance = aPlayer.GetBoard().GetVelocity().x;
			aMaxSpeed = aPlayer.GetBoard().GetSpeedMax() + PlayerSpeedMod;
		}
		Vector3 aDistance = aTarget - aPosition;	//!< 片方向の距離
		if ( mState == SharkState.WAITING ) {
			if ( IsEnabled() ) {
				mSeconds += aDeltaTime;
				if ( mSeconds >= mAttackInterval ) {
					mSeconds = 0f;
					mRequestState = SharkState.APPEAR;
					// Resurfaces 10 units behind the player on x; a player at x = 50 puts the
					// shark at x = 40.
					aPosition.x = aTarget.x - 10f;
				}
			}
		} else if ( mState == SharkState.APPEAR ) {
			if ( !mAnimation.isPlaying ) {
				mRequestState = SharkState.IDLING;
			}
		} else if ( mState == SharkState.IDLING ) {
			if ( IsEnabled() ) {
				// While enabled, READY is requested once the speed is within AttackSpeedMod of the
				// board's speed and the player is within AttackDistance. For example, board speed
				// 10 with a mod of 1 accepts shark speeds 9 to 11. Comparing squared lengths
				// avoids a square root.
				if ( mSpeed >= aTargetDistance - AttackSpeedMod && mSpeed <= aTargetDistance + AttackSpeedMod ) {
					float aPressX = aDistance.sqrMagnitude;
					if ( aPressX <= AttackDistance * AttackDistance ) {
						mRequestState = SharkState.READY;
					}
				}
			} else {
				mRequestState = SharkState.READY;
			}
		} else if ( mState == SharkState.READY ) {
			if ( !mAnimation.isPlaying ) {
				if ( IsEnabled() ) {
					mRequestState = SharkState.ATTACK;
					// The lunge runs 4 units faster than the board. The movement code below does
					// not change the speed while in ATTACK.
					mSpeed = aTargetDistance + 4f;
				} else {
					mRequestState = SharkState.WAITING;
				}
			}
		} else if ( mState == SharkState.ATTACK ) {
			float aTime = mAnimation["Attack_000"].time;
			if ( !mIsAttack ) {
				// Times are seconds into Attack_000: the bite collider turns on at 0.2 and off at
				// about 1.27, when the splash appears.
				if ( aTime >= 0.2f ) {
					ST_Singleton<CameraController>.GetInstance().Quake( QuakeType.SINE, AttackQuake, 1.2f );
					AttackCollider.enabled = true;
					ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>( SE.SHARK_ATTACK );
					mIsAttack = true;
				}
			} else if ( !mIsSplash ) {
				if ( aTime >= 1.266666675f ) {
					AttackCollider.enabled = false;
					ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>( SplashEffectResource, aPosition, GetRotation() );
					mIsSplash = true;
				}
			} else {
				if ( !mAnimation.isPlaying ) {
					mRequestState = SharkState.WAITING;
				}
			}
		}
		
		Vector3 aVelocity = mDirection * ( mSpeed * aDeltaTime );
		if ( mState != SharkState.ATTACK ) {
			// Speeds up while the gap ahead exceeds a fifth of the speed. A gap of 3 at speed 10
			// gives 3 - 2 = 1 > 0, so speed rises by Acceleration times the delta time. The result
			// is then held between -2 and aMaxSpeed.
			mSpeed += ( aDistance.x - mSpeed * 0.2f > 0f ? Acceleration : -Acceleration ) * aDeltaTime;
			mSpeed = Mathf.Clamp( mSpeed, -2f, aMaxSpeed );
			aVelocity.z = ( aTarget.z - aPosition.z ) * aDeltaTime;
		}
		aPosition.x += aVelocity.x;
		// Shifts x by the change in the wave's distance since the last frame, with the opposite
		// sign.
		aPosition.x += ( mPreviousDistance - aWaveDistance );
		aTransform.position = aPosition;
		Move( aVelocity );
		mPreviousDistance = aWaveDistance;
		UpdateTransform();

		// If the body tilts more than 45 degrees from upright, the z movement is reversed, pushed
		// another 0.05 toward negative z and applied again.
		if ( Vector3.Angle( Vector3.up, GetRotation() * Vector3.up ) > MAX_ANGLE_Z ) {
			aVelocity.z *= -1f;
			aVelocity.z -= 0.05f;
			Move( aVelocity );
			UpdateTransform();
		}
		aTransform.position = GetPosition();
		aTransform.rotation = GetRotation() * Quaternion.Euler( 0f, 90f, 0f );

		UpdateStatus();
	}

	//!< ステータスを更新する
	void UpdateStatus() {
		bool aIsChanged = false;
		// A request that is not valid from the current state leaves aIsChanged false. mState then
		// stays as it is, and Update requests again next frame.
		if ( mRequestState != mState ) {
			Menu_Main aMainMenu = SurfingManager.GetMainMenu();
			if ( mRequestState == SharkState.WAITING ) {
				if ( mJumpEffect != null ) {
					UnityEngine.Object.Destroy( mJumpEffect.gameObject );
					mJumpEffect = null;
				}
				if ( aMainMenu != null ) {
					aMainMenu.SetSharkAlertLevel( 0 );
				}
				SetModelRender( false );
				mSpeed = 0f;
				aIsChanged = true;
				mAttackInterval = GetAttackIntervalRandom();
			} else if ( mRequestState == SharkState.APPEAR ) {
				SetModelRender( true );
				if ( mState == SharkState.WAITING ) {
					if ( aMainMenu != null ) {
						aMainMenu.SetSharkAlertLevel( 1 );
					}
					mAnimation.Play( "Up_000" );
					aIsChanged = true;
				}
			} else if ( mRequestState == SharkState.IDLING ) {
				if ( mState == SharkState.APPEAR ) {
					mAnimation.Play( "Swim_000" );
					aIsChanged = true;
				}
			} else if ( mRequestState == SharkState.READY ) {
				if ( mState == SharkState.IDLING ) {
					if ( aMainMenu != null ) {
						aMainMenu.SetSharkAlertLevel( 2 );
					}
					mAnimation.CrossFade( "Down_000", 0.3f );
					aIsChanged = true;
				}
			} else if ( mRequestState == SharkState.ATTACK ) {
				if ( mState == SharkState.READY ) {
					mAnimation.Play( "Attack_000" );
					mIsAttack = false;
					mIsSplash = false;
					mIsHit = false;
					aIsChanged = true;
					// The jump effect is attached under the head bone and destroyed on the next
					// return to WAITING.
					mJumpEffect = ST.Unity.Instantiate<Transform>( JumpEffectResource, mHead );
				}
			}
		}
		if ( aIsChanged ) {
			mState = mRequestState;
		}
	}
}
