/*
 * Moves an obstacle along a wave line at a fixed distance and reacts when the player touches it.
 * SetUp(float) must be called first: it stores the distance and the wave, which Update needs to
 * keep the obstacle on the wave.
 */
using UnityEngine;

/** 障害物の制御を担当するクラス. */
public class ObstructController : WaveRider
{
	public float DESTROY_DISTANCE = -30f;
	public float DOWN_SPEED = 3f;
	public float TURN_ANGLE = 45f;
	public float TURN_SPEED = 380f;
	public bool IsSlowdown = false;
	public bool IsTurnAway = false;
	
	private WaveController mWaveController = null;
	private float mDistance = 0f;
	private bool mIsHit = false;
	
	private void SetUp(bool iJumpable)
	{
		base.SetUp(iJumpable);
	}
	
	public void SetUp(float iDistance)
	{
		base.SetUp(false);

		mWaveController = SurfingManager.GetWave();
		mDistance = iDistance;
		
		int aRange = 2;
		WaveLine aLine = GetRideLine();
		WaveNode[] aNodes = aLine.GetNodes();
		// Int Random.Range excludes its upper bound, so with 10 nodes the index runs from 2 to 6,
		// keeping two nodes clear at the start and three at the end.
		WaveNode aNode = aNodes[Random.Range(aRange, aNodes.Length - 1 - aRange)];
		Transform aTransform = GetTransform();
		Vector3 aPosition = aNode.GetTransform().position;
		// x is the obstacle's distance minus the wave's travelled distance, so it drifts toward
		// negative x as the wave advances.
		aPosition.x = mDistance - mWaveController.GetDistance();
		aTransform.position = aPosition;
		
		Move(Vector3.zero);
	}

	protected override void Awake()
	{
		base.Awake();
		
		mWaveController = null;
		mDistance = 0f;
		mIsHit = false;
	}
	
	void OnTriggerEnter(Collider iCollider)
	{
		// A slowdown hit happens once; a turn-away contact does not set mIsHit and can trigger
		// again.
		if (mIsHit)
		{
			return;
		}
		
		Rigidbody aRigidbody = iCollider.attachedRigidbody;
		if (aRigidbody == null)
		{
			return;
		}
		
		PlayerController aPlayer = aRigidbody.GetComponent<PlayerController>();
		if (aPlayer == null)
		{
			return;
		}
		
		Vector3 aPlayerPosition = aRigidbody.position;
		Vector3 aAwayDirection = GetTransform().position - aPlayerPosition;
		aAwayDirection.y = 0f;
		aAwayDirection.Normalize();
		
		if (IsSlowdown)
		{
			aPlayer.OnHitObstruct_Slowdown(DOWN_SPEED);
			
			// Handing the body to physics lets it fly off, while mIsHit stops Update from pinning
			// it to the wave.
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			rigidbody.velocity = aAwayDirection * 10f + Vector3.up * 3f;
			rigidbody.angularVelocity = new Vector3(Random.Range(-360f, 360f), Random.Range(-360f, 360f), Random.Range(-360f, 360f));
			
			Transform aHitEffectPrefab = (Transform)Resources.Load("Objects/ObstructHit" + SurfingManager.GetSuffixFromSplashType(), typeof(Transform));
			ST.Unity.Instantiate(aHitEffectPrefab, this.transform);
			aHitEffectPrefab = null;
			
			mIsHit = true;
		}
		else if (IsTurnAway)
		{
			// The sign of the cross product's y picks the turn direction; with the obstacle
			// straight ahead or behind, y is 0 and so is the turn speed.
			float aCross = Vector3.Cross(aPlayer.transform.forward, aAwayDirection).y;
			float aSign = 0f;
			if (aCross < 0f)
			{
				aSign = 1f;
			}
			else if (aCross > 0f)
			{
				aSign = -1;
			}
			
			aPlayer.OnHitObstruct_TurnAway(TURN_ANGLE, aSign * TURN_SPEED);
		}
	}
	
	void Update()
	{
		Transform aTransform = GetTransform();
		Vector3 aPosition = aTransform.position;
		if (mWaveController != null && !mIsHit)
		{
			if (!IsRide())
			{
				RideWave(100f);
			}
			
			Move(Vector3.zero);
			UpdateTransform();

			aPosition = GetPosition();
			aPosition.x = mDistance - mWaveController.GetDistance();
			aTransform.position = aPosition;
			aTransform.rotation = GetRotation();
		}
		
		// Removed once it has scrolled past DESTROY_DISTANCE or fallen below y -3, as after being
		// knocked away.
		if (aPosition.x < DESTROY_DISTANCE)
		{
			Object.Destroy(gameObject);
			return;
		}
		
		// 床よりも下に落ちた場合
		if (aPosition.y < -3)
		{
			Object.Destroy(gameObject);
			return;
		}
	}
}
