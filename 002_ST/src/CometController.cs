/*
 * Runs an enemy comet as a loop of three states: WAITING until a random interval passes, READY at
 * the appear position, then ATTACK, which flies forward for MoveSeconds and fires stardust at the
 * player before returning to WAITING. Update only requests states through mRequestState.
 * UpdateStatus, called at the end of each Update, applies the request and resets the counters for
 * the new state. The comet and every stardust share one hit handler and one mIsHit flag.
 */
using UnityEngine;
using System.Collections;

public class CometController : EnemyBase
{
	/* 参照 */
	// 攻撃用エフェクトのリソース
	public Transform[]	AttackResources;

	// シャークの復帰位置
	public Vector3		AppearPosition;
	public Vector3		AppearRotation;

	// シャークの移動距離
	public float		MoveDistance;

	// シャークの移動秒数
	public float		MoveSeconds;

	// 攻撃時間
	public float		AttackQuake;

	// 出現される星屑の数
	public float		CometDustCount;

	// 星屑の生成時間
	public float		CometDustTime;

	// 星屑の生成範囲
	public float		CometDustRange;

	/* 変数 */
	// 現在の状態を保持
	public CometState	mCurrentState;
	public CometState	mRequestState;

	// ヒットフラグ
	private bool		mIsHit;

	private float		mSeconds;

	private int			mCometDustCount;

	// 移動速度
	private float		mSpeed;

	// 攻撃間隔
	private float		mAttackInterval;

	/// <summary>
	/// セットアップ
	/// </summary>
	public override void SetUp()
	{
		// 透明化
		SetModelRender(false);

		// 状態を残す
		mCurrentState = CometState.ATTACK;
		// Setting current to ATTACK with a request of WAITING makes the first UpdateStatus run the
		// WAITING entry: the alert is cleared, a new interval is drawn and the model is hidden.
		mRequestState = CometState.WAITING;
	}

	/// <summary>
	/// 移動中衝突判定（Static）
	/// </summary>
	/// <param name="iCollider"></param>
	void OnTriggerEnter(Collider iCollider)
	{
		// 一度当たったら抜ける
		if (mIsHit)
		{
			return;
		}

		Rigidbody aRigidbody = iCollider.attachedRigidbody;
		if (aRigidbody == null)
		{
			return;
		}

		PlayerController aPlayerController = aRigidbody.GetComponent<PlayerController>();
		if (aPlayerController == null)
		{
			return;
		}

		// Also fired by each stardust via CollisionEventHandler, so the player is hit at most once
		// per attack.
		aPlayerController.OnHitShark();
		// Reset only when a new attack begins.
		mIsHit = true;
	}

	private IEnumerator CreateStardust()
	{
		// 星屑の数分回す
		while (mCometDustCount < CometDustCount)
		{
			// プレイヤー取得
			PlayerController aPlayer = SurfingManager.GetPlayer();
			// With no player, it waits a frame and retries without counting.
			if (aPlayer == null)
			{
				yield return null;
				continue;
			}

			// 生成する位置の取得
			Vector3 aPosition = transform.position;
			// Spawn spread around the comet: height within ±5, x up to 5 back, and z from 0 to
			// CometDustRange.
			aPosition.y = transform.position.y + Random.Range(-5f, 5f);
			aPosition.x += Random.Range(-5f, 0f);
			aPosition.z += Random.Range(0, CometDustRange);

			// リソース取得
			Transform aResource = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(AttackResources[Random.Range(0, AttackResources.Length)], aPosition, Quaternion.identity);

			StardustController aStardust = aResource.gameObject.GetComponent<StardustController>();

			// プレイヤーの現在位置を取得して
			Vector3 aPlayerPosition = aPlayer.transform.position;

			// 平行移動させないように高さを調整
			aPlayerPosition.y = Random.Range(2f, 15f);

			// Aims at the player's x moved ahead by CometDustTime seconds of board x velocity, at
			// a random height of 2 to 15. Speed is distance * CometDustTime / 3600 plus the
			// player's speed, at least 15. For example, distance 100 with CometDustTime 2 gives
			// about 0.06, plus a player speed of 10 is 10.06, raised to 15.
			float aPlayerSpeed = aPlayer.GetBoard().GetVelocity().magnitude;

			// プレイヤーの移動量を出して
			aPlayerPosition += Vector3.right * (aPlayer.GetBoard().GetVelocity().x * CometDustTime);

			// 今回予想する地点までの距離を出して
			float aDistance = Vector3.Distance(aPosition, aPlayerPosition);

			// 速さを出して
			float aSpeed = aDistance * ((CometDustTime / 60) / 60);

			// 速度にあてる
			aStardust.SetSpeed(Mathf.Max(aSpeed + aPlayerSpeed, 15));

			// 向きを決める
			aStardust.transform.rotation = Quaternion.LookRotation(aPlayerPosition - aPosition);

			// イベント登録
			CollisionEventHandler aEvent = aResource.gameObject.AddComponent<CollisionEventHandler>();
			aEvent.Event_OnTriggerEnter += this.OnTriggerEnter;

			// 出現数をカウント
			mCometDustCount++;

			// Stardust spawns every 0.1 to 0.2 seconds of scaled time until CometDustCount is
			// reached.
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
		}
	}

	/// <summary>
	/// アップデート
	/// </summary>
	void Update()
	{
		float aDeltaTime = SurfingManager.GetDeltaTime();

		if (mCurrentState == CometState.WAITING)
		{
			if (IsEnabled())
			{
				mSeconds += aDeltaTime;
				// The comet moves into place here, and UpdateStatus then enters READY in this same
				// frame, resetting mSeconds.
				if (mSeconds >= mAttackInterval)
				{
					transform.position = AppearPosition;
					transform.rotation = Quaternion.Euler(AppearRotation);

					// 準備状態へ
					mRequestState = CometState.READY;
				}
			}
		}
		else if (mCurrentState == CometState.READY)
		{
			PlayerController aPlayer = SurfingManager.GetPlayer();
			// READY lasts one frame; a missing or failed player sends it back to WAITING instead
			// of attacking.
			if (aPlayer == null || aPlayer.IsFailed())
			{
				mRequestState = CometState.WAITING;
			}
			else
			{
				mRequestState = CometState.ATTACK;
			}
		}
		else if (mCurrentState == CometState.ATTACK)
		{
			mSeconds += aDeltaTime;

			// 進行状態の取得
			float aProgress = mSeconds / MoveSeconds;

			// 星屑の発生タイミング
			if (mCometDustCount == 0 && aProgress > 0.4f)
			{
				Menu_Main aMainMenu = SurfingManager.GetMainMenu();
				if (aMainMenu != null)
				{
					aMainMenu.SetSharkAlertLevel(2);
				}

				// StartCoroutine runs the coroutine up to its first yield, so with a player
				// present the count is already 1 afterwards and this block runs once per attack.
				StartCoroutine(this.CreateStardust());

				ST_Singleton<CameraController>.GetInstance().Quake(QuakeType.SINE, AttackQuake, 2);
			}

			// mSpeed is MoveDistance / MoveSeconds, so the comet covers about MoveDistance before
			// progress reaches 1; for example, 60 units over 3 seconds moves at 20 per second.
			if (aProgress < 1)
			{
				// 移動後位置を調整
				Vector3 aMovement = transform.forward * (mSpeed * aDeltaTime);

				transform.position += aMovement;
			}
			else
			{
				mRequestState = CometState.WAITING;
			}
		}

		UpdateStatus();
	}

	/// <summary>
	/// ステータスの更新
	/// </summary>
	private void UpdateStatus()
	{
		// （予約で）入っている場合のみ書き換え
		bool aIsUpdated = false;

		// A request equal to the current state changes nothing.
		if (mRequestState != mCurrentState)
		{
			Menu_Main aMainMenu = SurfingManager.GetMainMenu();
			if (mRequestState == CometState.WAITING)
			{
				if (aMainMenu != null)
				{
					aMainMenu.SetSharkAlertLevel(0);
				}

				// 各種カウンタを初期化
				mSeconds = 0;
				aIsUpdated = true;

				// サメ出現間隔をランダムで決める
				mAttackInterval = this.GetAttackIntervalRandom();

				SetModelRender(false);
			}
			else if (mRequestState == CometState.READY)
			{
				// シャークの速度
				mSpeed = MoveDistance / MoveSeconds;

				SetModelRender(true);

				if (aMainMenu != null)
				{
					aMainMenu.SetSharkAlertLevel(1);
				}

				// 各種カウンタを初期化
				mSeconds = 0;
				aIsUpdated = true;
			}
			else if (mRequestState == CometState.ATTACK)
			{
				// 各種カウンタを初期化
				mSeconds = 0;
				// A new attack starts with a zero stardust count and a cleared hit flag, allowing
				// one hit again.
				mCometDustCount = 0;
				mIsHit = false;
				aIsUpdated = true;
			}
		}

		// 切り替え対象が見つかったら
		if (aIsUpdated)
		{
			mCurrentState = mRequestState;
		}
	}

	/// <summary>
	/// アウェイク
	/// </summary>
	override protected void Awake()
	{
		base.Awake();

		mCurrentState = CometState.ATTACK;
		mRequestState = CometState.WAITING;

		mSeconds = 0;

		// Starts at the appear position, the same place each attack begins.
		transform.position = AppearPosition;
		transform.rotation = Quaternion.Euler(AppearRotation);
	}
}
