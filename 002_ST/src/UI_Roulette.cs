/*
 * Spins a wheel panel and lights the slot under the pointer. StartSpin picks a random speed from
 * 720 to 1080, scaled by the frame delta. After StopSpin, each frame multiplies the speed by 0.98
 * until it falls under 1 and snaps to 0, which IsStopped reports. The angle is kept in 0 to 360,
 * and GetIndex maps it to a slot.
 */
using UnityEngine;

public class UI_Roulette : MonoBehaviour
{
	private const float SPIN_SPEED_MIN = 720f;
	private const float SPIN_SPEED_MAX = 1080f;
	private const float SPIN_DECAY_RATE = 0.98f;
	public Transform Panel;
	public BRIMEVO_Switch[] Items;

	private float mAngle;
	private float mSpeed;
	private bool mIsStart;
	private bool mIsStop;


	public bool IsStart()
	{
		return this.mIsStart;
	}

	public bool IsStop()
	{
		return this.mIsStop;
	}

	public bool IsStopped()
	{
		return this.mSpeed == 0f;
	}

	public BRIMEVO_Switch GetItem()
	{
		return Items[ GetIndex() ];
	}

	public int GetIndex()
	{
		// 0 ~ 359.9 -> 0.000 ~ 1.000
		float slots = Items.Length;
		float size = 360f / slots;
		// Shifts by half a slot so each slot is centred on its angle. With 8 items, angle 10 gives
		// a negative value that wraps to about 0.965, which is index 7. Angle 30 gives index 0.
		float angle = ( this.mAngle - size * 0.5f ) / 360f;
		if( angle < 0f )	angle ++;

		int index = (int)( slots * angle );
		return index;
	}

	public void Initialize()
	{
		this.mAngle = Random.Range( 0f, 360f );
		this.mSpeed = 0f;
		this.mIsStart = false;
		this.mIsStop = false;
	}

	public void StartSpin()
	{
		if( this.mIsStart == true )
		{
			return;
		}

		this.mSpeed = Random.Range( SPIN_SPEED_MIN, SPIN_SPEED_MAX );
		this.mIsStart = true;
	}

	public void StopSpin()
	{
		this.mIsStop = true;
	}

	public void UpdateStatus()
	{
		int index = GetIndex();
		for( int i = 0; i < Items.Length; i ++ )
		{
			// Before StartSpin, no item is lit.
			this.Items[ i ].SetValue( this.mIsStart == true && ( i == index ) );
		}
	}


	private void Awake()
	{
		Initialize();
	}

	private void Update()
	{
		if( this.mIsStop == true )
		{
			// Once the wheel has stopped, Update no longer moves the panel or refreshes the items.
			if( this.mSpeed == 0f )
			{
				return;
			}
	
			this.mSpeed *= SPIN_DECAY_RATE;
			if( this.mSpeed < 1f )		this.mSpeed = 0f;
		}

		this.mAngle += this.mSpeed * ST_Singleton< ST_Time >.GetInstance().GetDeltaTime();
		while( this.mAngle >= 360f )	mAngle -= 360f;
		Panel.localRotation = Quaternion.Euler( 0f, 0f, -this.mAngle );

		UpdateStatus();
	}
}
