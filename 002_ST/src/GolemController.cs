/*
 * Drives a golem enemy through a repeating attack cycle. It hides, waits a random interval, shows
 * its body, then raises a separately spawned head that shouts and throws a burst of physics rocks
 * before hiding again. Each frame, Update checks animator progress or the shared timer mSeconds
 * and writes mRequestState. UpdateStatus then runs the entry actions of the requested state once
 * and only afterwards commits it to mCurrentState. Every rock the coroutine spawns forwards its
 * trigger hits to OnTriggerEnter, which reports at most one hit per cycle.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ゴーレムコントローラー.
/// </summary>
public class GolemController : EnemyBase
{
	// リソース.
	public Transform HeadResource;		// ゴーレムの頭パーツのリソース.
	public Transform AttackResource;		// 攻撃のリソース.
	public Transform AppearEffectResource;	// 出現時のエフェクトのリソース.
	public Transform AttackEffectResource;	// 攻撃時のエフェクトのリソース.
	/// <summary>
	/// Seconds of idle time before moving on, counted only while the player is not jumping; used
	/// both after the body appears and after the head appears.
	/// </summary>
	public float		AttackDelay;		// 攻撃までの待ち時間.
	public float AttackQuake;	// 攻撃時の振動.
	/// <summary>
	/// Bounds for the integer Random.Range, whose upper bound is exclusive: Min 3 and Max 6 give 3,
	/// 4 or 5 rocks, and equal values give exactly that many.
	/// </summary>
	public int	RockfallCountMin;	// 岩の最小数
	public int	RockfallCountMax;	// 岩の最大数
	// メンバ変数.
	private GolemState	mCurrentState;	// 現在の状態.
	/// <summary>
	/// State asked for by Update or the rock coroutine; it becomes current only after UpdateStatus
	/// has run the matching entry actions.
	/// </summary>
	private GolemState	mRequestState;	// 要求している状態.
	// アニメーションの識別番号.
	private int	mHidingState = Animator.StringToHash("Base Layer.Hiding");	// 隠れている.
	private int	mAppearState = Animator.StringToHash("Base Layer.Appear");	// 出現.
	private int mIdleState = Animator.StringToHash("Base Layer.Idle"); // 待機中.
	// 頭パーツのアニメーションの識別番号.
	private int	mHead_AppearState = Animator.StringToHash("Base Layer.HeadAdvent"); 	// 出現.
	private int	mHead_IdleState = Animator.StringToHash("Base Layer.HeadIdling"); 		// 待機.
	private int	mHead_ShoutState = Animator.StringToHash("Base Layer.HeadShout"); 		// 叫ぶ.
	private int	mHead_AttacState = Animator.StringToHash("Base Layer.HeadAttack"); 	// 攻撃中.
	private int	mHead_HidingState = Animator.StringToHash("Base Layer.HeadAway"); 		// 隠れている.
	private Animator	mAnimator;					// アニメーター.
	private GameObject	mHead;						// 攻撃時の頭パーツ.
	private Animator	mHeadAnimator;				// 攻撃時の頭パーツのアニメーター.
	/// <summary>
	/// Shared timer: it counts the wait in WAITING and the idle hold in APPEAR and HEAD_IDLING, and
	/// is zeroed on entering HIDING, WAITING, APPEAR and HEAD_IDLING.
	/// </summary>
	private float		mSeconds;	// 経過時間.
	private Transform	mAttack;	// 岩盤の固まり.
	/// <summary>
	/// Set on the first player hit and cleared on entering APPEAR, so one attack cycle reports at
	/// most one hit however many rocks touch the player.
	/// </summary>
	private bool		mIsHit;		// サメをヒットしたかどうか.
	private int			mRockfallCount;			// 生成した岩の数.
	private float		mAttackInterval;		// 攻撃の間隔.
	private Transform	mAttackLocator;			// 攻撃位置.

	/// <summary>
	/// 当たり判定.
	/// </summary>
	/// <param name="iCollider">「Collider」 AIが当たってきたコライダー情報.</param>
	private void OnTriggerEnter( Collider iCollider )
	{
		// This handler also receives trigger events forwarded from every spawned rock, so this
		// guard stops repeated hits within one cycle.
		if ( mIsHit ) {
			return;
		}

		// Only a collider whose attached Rigidbody carries a PlayerController counts; anything
		// else is ignored.
		Rigidbody aRigidbody = iCollider.attachedRigidbody;
		if ( aRigidbody == null ) {
			return;
		}

		PlayerController aShark = aRigidbody.GetComponent<PlayerController>();
		if ( aShark == null ) {
			return;
		}

		aShark.OnHitShark();
		mIsHit = true;
	}
	
	/// <summary> 
	/// 更新.
	/// </summary>
	private void Update()
	{
		// ポーズ中は何もしない.
		if ( SurfingManager.IsPause() ) {
			return;
		}

		// 情報の取得.
		bool	aIsJump = false;
		float	aDeltaTime = SurfingManager.GetDeltaTime();
		PlayerController aPlayer = SurfingManager.GetPlayer();
		// Without a player, aIsJump stays false, so the idle timers keep running.
		if ( aPlayer != null ) {
			aIsJump = aPlayer.IsJump();
		}

		// ゴーレムの挙動.
		if ( mCurrentState == GolemState.HIDING ) {
			// After Awake, the first frame enters HIDING, so the cycle starts here and moves to
			// WAITING once the body's hiding clip has passed one full normalized pass.
			if ( GetTime( mAnimator, mHidingState ) > 1.0f ) {
				// 待機.
				mRequestState = GolemState.WAITING;
			}
		}else if ( mCurrentState == GolemState.WAITING ) {
			// The wait only advances while the base class reports the enemy enabled;
			// mAttackInterval is rolled on entering WAITING.
			if ( IsEnabled() == true ) {
				mSeconds += aDeltaTime;
				if ( mSeconds >= mAttackInterval ) {
					// 出現.
					mRequestState = GolemState.APPEAR;
				}
			}
		}else if ( mCurrentState == GolemState.APPEAR ) {
			if ( IsPlaying( mAnimator, mIdleState ) == true ) {
				// Time spent while the player is mid-jump is not counted, so the golem holds its
				// pose until the player lands.
				if ( aIsJump == false ) {
					mSeconds += aDeltaTime;
				}
				if ( mSeconds >= AttackDelay ) {
					// 準備状態.
					mRequestState = GolemState.READY;
				}
			}
		}else if ( mCurrentState == GolemState.READY ) {
			// READY replays the body's hiding clip, and the head only rises after that clip has
			// fully played.
			if ( GetTime( mAnimator, mHidingState ) > 1.0f ) {
				// 頭部パーツの出現.
				mRequestState = GolemState.HEAD_APPEAR;
			}
		}else if ( mCurrentState == GolemState.HEAD_APPEAR ) {
			if ( IsPlaying( mHeadAnimator, mHead_IdleState ) == true ) {
				// 待機.
				mRequestState = GolemState.HEAD_IDLING;
			}
		}else if ( mCurrentState == GolemState.HEAD_IDLING ) {
			if ( IsPlaying( mHeadAnimator, mHead_IdleState ) == true ) {
				if ( aIsJump == false ) {
					mSeconds += aDeltaTime;
				}
				if ( mSeconds >= AttackDelay ) {
					// 叫ぶ.
					mRequestState = GolemState.HEAD_SHOUT;
				}
			}
		}else if ( mCurrentState == GolemState.HEAD_SHOUT ) {
			// Shout and attack each end when their head clip's normalized time reaches 1.
			if ( GetTime( mHeadAnimator, mHead_ShoutState ) >= 1.0f ) {
				// 攻撃ヘ.
				mRequestState = GolemState.HEAD_ATTACK;
			}
		}else if ( mCurrentState == GolemState.HEAD_ATTACK ) {
			// The rock coroutine also requests HIDING when it finishes, so whichever comes first
			// ends the attack.
			if ( GetTime( mHeadAnimator, mHead_AttacState ) >= 1.0f ) {
				// 隠れる.
				mRequestState = GolemState.HIDING;
			}
		}
	
		// ゴーレムの状態更新.
		UpdateStatus();
	}
	
	/// <summary>
	/// 状態更新.
	/// </summary>
	private void UpdateStatus()
	{
		bool aIsCurrentUpdate = false;
		// Entry actions run only when the request differs from the current state; with no change,
		// nothing is replayed.
		if ( mRequestState != mCurrentState ) {
			Menu_Main	aMainMenu = SurfingManager.GetMainMenu();
			if ( mRequestState == GolemState.HIDING ) {
				if ( aMainMenu != null ) {
					aMainMenu.SetSharkAlertLevel( 0 );
				}
				mSeconds = 0.0f;
				// Both body and head return to their hiding clips, and HIDING's exit check in
				// Update times the body's clip.
				mAnimator.Play( mHidingState );
				mHeadAnimator.Play( mHead_HidingState );
				aIsCurrentUpdate = true;
			}else if ( mRequestState == GolemState.WAITING ) {
				if ( aMainMenu != null ) {
					aMainMenu.SetSharkAlertLevel( 0 );
				}
				// 姿を隠す.
				SetModelRender( false );
				// The model is hidden and a new random attack interval is drawn for the WAITING
				// countdown.
				mSeconds = 0.0f;
				aIsCurrentUpdate = true;
				// 攻撃間隔を設定.
				mAttackInterval = this.GetAttackIntervalRandom();
			}else if ( mRequestState == GolemState.APPEAR ) {
				// 姿を出す.
				SetModelRender( true );
				// Each attack may hit the player once.
				mIsHit = false;
				if ( aMainMenu != null ) {
					// Alert levels go to 0 while hidden or waiting, 1 once the body appears and 2
					// when the head shouts.
					aMainMenu.SetSharkAlertLevel( 1 );
				}
				mSeconds = 0.0f;
				mAnimator.Play( mAppearState );
				// エフェクトの生成
				Transform	aEffect = ST_SceneManager.GetInstance().Instantiate<Transform>( AppearEffectResource, transform.position, Quaternion.identity );
				// Effect instances are timed out with Destroy: 5 seconds for the appear effects
				// and 3 seconds for the attack effect.
				GameObject.Destroy( aEffect.gameObject, 5.0f );
				// SE.
				ST_SoundManager.GetInstance().PlaySE( SE.GOLEM_APPEARANCE1 );
				aIsCurrentUpdate = true;
			}else if ( mRequestState == GolemState.READY ) {
				// 待機状態.
				mAnimator.Play( mHidingState );
				// エフェクトの生成
				Transform	aEffect = ST_SceneManager.GetInstance().Instantiate<Transform>( AppearEffectResource, transform.position, Quaternion.identity );
				GameObject.Destroy( aEffect.gameObject, 5.0f );
				aIsCurrentUpdate = true;
			}else if( mRequestState == GolemState.HEAD_APPEAR ) {
				// 頭を出す.
				mHeadAnimator.Play( mHead_AppearState );
				// SE.
				ST_SoundManager.GetInstance().PlaySE( SE.GOLEM_APPEARANCE2 );
				aIsCurrentUpdate = true;
			}else if( mRequestState == GolemState.HEAD_IDLING ) {
				mSeconds = 0.0f;
				aIsCurrentUpdate = true;
			}else if( mRequestState == GolemState.HEAD_SHOUT ) {
				if ( aMainMenu != null ) {
					aMainMenu.SetSharkAlertLevel( 2 );
				}
				// 叫ぶ.
				mHeadAnimator.Play( mHead_ShoutState );
				// SE.
				ST_SoundManager.GetInstance().PlaySE( SE.GOLEM_SHOUT );
				aIsCurrentUpdate = true;
			}else if( mRequestState == GolemState.HEAD_ATTACK ) {
				// 攻撃する.
				mHeadAnimator.Play( mHead_AttacState );
				// 生成数のリセット.
				mRockfallCount = 0;
				// mRockfallCount must be zeroed before the coroutine starts, because its spawn
				// loop counts up from the current value.
				StartCoroutine( CreateRockfall() );
				// SE.
				ST_SoundManager.GetInstance().PlaySE( SE.GOLEM_ATTACK );
				aIsCurrentUpdate = true;
			}
		}
		
		// 現在の状態を更新.
		if ( aIsCurrentUpdate == true ) {
			// A request that matches no branch leaves mCurrentState unchanged.
			mCurrentState = mRequestState;
		}
	}

	/// <summary>
	/// 岩の生成する.
	/// </summary>
	private IEnumerator CreateRockfall()
	{
		// Waits out the transition into the attack clip, then waits until it is the current state,
		// so the normalized times read below refer to the attack clip.
		while ( mHeadAnimator.IsInTransition( 0 ) ) {
			yield return null;
		}
		while ( IsPlaying( mHeadAnimator, mHead_AttacState ) == false ) {
			yield return null;
		}
		while ( GetTime( mHeadAnimator, mHead_AttacState ) <= 0.08f ) {
			yield return null;
		}
		// Camera shake starts just past 8 percent of the attack clip, and the rocks are released
		// just past 28 percent.
		ST_Singleton<CameraController>.GetInstance().Quake( QuakeType.SINE, AttackQuake, 2.0f );
		while ( GetTime( mHeadAnimator, mHead_AttacState ) <= 0.28f ) {
			yield return null;
		}
		// エフェクトの再生.
		Transform	aAttackEffect = ST.Unity.Instantiate<Transform>( AttackEffectResource, mAttackLocator );
		GameObject.Destroy( aAttackEffect.gameObject, 3.0f );

		PlayerController	aPlayer = SurfingManager.GetPlayer();
		// With no player, no rocks are spawned, but the coroutine still ends by requesting HIDING.
		if ( aPlayer != null ) {
			int		aCount = UnityEngine.Random.Range( RockfallCountMin, RockfallCountMax );
			while ( mRockfallCount < aCount ) {
				Vector3	aPosition = mAttackLocator.position;
				mAttack = ST_SceneManager.GetInstance().Instantiate<Transform>( AttackResource, aPosition, Quaternion.identity );
				RockfallController aRockfall = mAttack.gameObject.GetComponent<RockfallController>();
				// Each rock switches from its own fall speed to Rigidbody physics. It gets
				// gravity, a random impulse of 5 to 15 on x, 5 to 8 on y and −5 to 10 on z, and a
				// constant downward force of 25 in its local frame.
				aRockfall.FallSpeed = 0.0f;
				mAttack.rigidbody.isKinematic = false;
				mAttack.rigidbody.useGravity = true;
				mAttack.rigidbody.AddForce(
					new Vector3( UnityEngine.Random.Range( 5.0f, 15.0f ), UnityEngine.Random.Range( 5.0f, 8.0f ), UnityEngine.Random.Range( -5.0f, 10.0f ) ),
					ForceMode.Impulse
				);
				ConstantForce	aForce = mAttack.gameObject.AddComponent<ConstantForce>();
				aForce.relativeForce = Vector3.down * 25.0f;
				CollisionEventHandler aEvent = mAttack.gameObject.AddComponent<CollisionEventHandler>();
				// Hooks the rock's trigger into this golem's OnTriggerEnter, so contact with a
				// rock counts as the golem's hit.
				aEvent.Event_OnTriggerEnter += new CollisionEventHandler.TriggerEvent( OnTriggerEnter );
				mRockfallCount++;

				// Rocks are staggered by one frame plus 0.01 to 0.1 seconds between spawns.
				yield return null;
				yield return new WaitForSeconds( UnityEngine.Random.Range( 0.01f, 0.1f ) );
			}
		}
		mRequestState = GolemState.HIDING;
	}

	/// <summary>
	/// 起動.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// 初期状態設定.
		SetModelRender( false );
		mAnimator = GetModel().GetComponent<Animator>();
		// Current and requested states must differ so that the first UpdateStatus really enters
		// HIDING and plays both hiding clips.
		mCurrentState = GolemState.READY;
		mRequestState = GolemState.HIDING;
		// 頭パーツ.
		Transform	aHead = ST_SceneManager.GetInstance().Instantiate<Transform>( HeadResource );
		// The head is a separate object, placed at a fixed world position and turned −90 degrees
		// about y. Its child named ExplosionLocator becomes mAttackLocator, where the attack
		// effect and rocks spawn.
		aHead.position = new Vector3( 11.58f, -0.7f, 0.55f );
		aHead.rotation = Quaternion.Euler( 0.0f, -90.0f, 0.0f );
		mHead = aHead.gameObject;
		mHeadAnimator = mHead.GetComponent<Animator>();
		mAttackLocator = aHead.Find( "ExplosionLocator" );
	}
}
