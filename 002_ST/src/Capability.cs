/*
 * Holds the selected surfer, board, wear and necklace IDs and derives riding stats from them.
 * UpdateCapability resets each stat to a fixed base and rate, then adds the surfer's board
 * positioning, the board's level and board-type bonus, the wear and the necklace. Finally it calls
 * Update on each stat. The getters return Parameter<float> through its implicit conversion to
 * float. IDs are resolved through the ST_Singleton registries on every access. Changing an ID does
 * not recompute anything; UpdateCapability must be called again.
 */
using UnityEngine;

public class Capability
{
	private int mSurferID = 0;
	private int mBoardID = 0;
	private int mWearID = 0;
	private int mNecklaceID = 0;
	/// <summary>
	/// Each stat carries a base and a rate; the getters return whatever Parameter yields after the
	/// last UpdateCapability.
	/// </summary>
	private Parameter<float> mMinSpeed = new Parameter<float>();
	private Parameter<float> mMaxSpeed = new Parameter<float>();
	private Parameter<float> mAcceleration = new Parameter<float>();
	private Parameter<float> mDeceleration = new Parameter<float>();
	private Parameter<float> mTurnMaxSpeed = new Parameter<float>();
	private Parameter<float> mTurnAcceleration = new Parameter<float>();
	private Parameter<float> mTurnDeceleration = new Parameter<float>();
	private Parameter<float> mTrickPowerRate = new Parameter<float>();
	private Parameter<float> mTrickBonusRate = new Parameter<float>();
	private Parameter<float> mJumpUpAdditionalTurnSpeed = new Parameter<float>();
	private Parameter<float> mJumpUpAdditionalTurnRate = new Parameter<float>();
	private Parameter<float> mJumpDownAdditionalTurnSpeed = new Parameter<float>();
	private Parameter<float> mJumpDownAdditionalTurnRate = new Parameter<float>();

	public Capability()
	{
	}

	/// <summary>
	/// Copies the surfer's current board, wear and necklace IDs and computes the stats at once.
	/// </summary>
	public Capability(Surfer iSurfer) : this()
	{
		mSurferID = iSurfer.ID;
		mBoardID = iSurfer.GetCurrentBoardID();
		mWearID = iSurfer.GetWearID();
		mNecklaceID = iSurfer.GetNecklaceID();
		UpdateCapability();
	}

	public Capability(Capability iSource) : this()
	{
		CopyFrom(iSource);
	}

	/// <summary>
	/// Calls CopyFrom on this object's own Parameter instances instead of assigning the source's,
	/// so two Capability objects never share a Parameter; returns this for chaining.
	/// </summary>
	public Capability CopyFrom(Capability iSource)
	{
		mSurferID = iSource.GetSurferID();
		mBoardID = iSource.GetBoardID();
		mWearID = iSource.GetWearID();
		mNecklaceID = iSource.GetNecklaceID();
		mMinSpeed.CopyFrom(iSource.mMinSpeed);
		mMaxSpeed.CopyFrom(iSource.mMaxSpeed);
		mAcceleration.CopyFrom(iSource.mAcceleration);
		mDeceleration.CopyFrom(iSource.mDeceleration);
		mTurnMaxSpeed.CopyFrom(iSource.mTurnMaxSpeed);
		mTurnAcceleration.CopyFrom(iSource.mTurnAcceleration);
		mTurnDeceleration.CopyFrom(iSource.mTurnDeceleration);
		mTrickPowerRate.CopyFrom(iSource.mTrickPowerRate);
		mTrickBonusRate.CopyFrom(iSource.mTrickBonusRate);
		mJumpUpAdditionalTurnSpeed.CopyFrom(iSource.mJumpUpAdditionalTurnSpeed);
		mJumpUpAdditionalTurnRate.CopyFrom(iSource.mJumpUpAdditionalTurnRate);
		mJumpDownAdditionalTurnSpeed.CopyFrom(iSource.mJumpDownAdditionalTurnSpeed);
		mJumpDownAdditionalTurnRate.CopyFrom(iSource.mJumpDownAdditionalTurnRate);
		return this;
	}

	/// <summary>
	/// Goes through the registry and SetSurfer, so the stored ID is the one the returned surfer
	/// reports, or 0 when the lookup gives null.
	/// </summary>
	public void SetSurferID(int iSurferID)
	{
		SetSurfer(ST_Singleton<Surfers>.GetInstance().GetSurfer(iSurferID));
	}

	public int GetSurferID()
	{
		return mSurferID;
	}

	public void SetSurfer(Surfer iSurfer)
	{
		// Null stores 0, and stats stay as they were until UpdateCapability runs.
		mSurferID = (iSurfer != null) ? iSurfer.ID : 0;
	}

	/// <summary>
	/// Looked up again on every call from the stored ID; nothing is cached.
	/// </summary>
	public Surfer GetSurfer()
	{
		return ST_Singleton<Surfers>.GetInstance().GetSurfer(GetSurferID());
	}

	public void SetBoardID(int iBoardID)
	{
		SetBoard(ST_Singleton<Boards>.GetInstance().GetBoard(iBoardID));
	}

	public int GetBoardID()
	{
		return mBoardID;
	}

	public void SetBoard(Board iBoard)
	{
		mBoardID = (iBoard != null) ? iBoard.ID : 0;
	}

	public Board GetBoard()
	{
		return ST_Singleton<Boards>.GetInstance().GetBoard(GetBoardID());
	}
	
	public void SetWearID(int iWearID)
	{
		SetWear(ST_Singleton<Wears>.GetInstance().GetWear(iWearID));
	}
	
	public int GetWearID()
	{
		return mWearID;
	}
	
	public void SetWear(Wear iWear)
	{
		mWearID = (iWear != null) ? iWear.ID : 0;
	}
	
	public Wear GetWear()
	{
		return ST_Singleton<Wears>.GetInstance().GetWear(GetWearID());
	}
	
	public void SetNecklaceID(int iNecklaceID)
	{
		SetNecklace(ST_Singleton<Necklaces>.GetInstance().GetNecklace(iNecklaceID));
	}
	
	public int GetNecklaceID()
	{
		return mNecklaceID;
	}
	
	public void SetNecklace(Necklace iNecklace)
	{
		mNecklaceID = (iNecklace != null) ? iNecklace.ID : 0;
	}
	
	public Necklace GetNecklace()
	{
		return ST_Singleton<Necklaces>.GetInstance().GetNecklace(GetNecklaceID());
	}

	public float GetMinSpeed()
	{
		return mMinSpeed;
	}

	public float GetMaxSpeed()
	{
		return mMaxSpeed;
	}

	public float GetAcceleration()
	{
		return mAcceleration;
	}

	public float GetDeceleration()
	{
		return mDeceleration;
	}

	public float GetTurnMaxSpeed()
	{
		return mTurnMaxSpeed;
	}

	public float GetTurnAcceleration()
	{
		return mTurnAcceleration;
	}

	public float GetTurnDeceleration()
	{
		return mTurnDeceleration;
	}

	public float GetTrickPowerRate()
	{
		return mTrickPowerRate;
	}

	public float GetTrickBonusRate()
	{
		return mTrickBonusRate;
	}

	public float GetJumpUpAdditionalTurnSpeed()
	{
		return mJumpUpAdditionalTurnSpeed;
	}

	public float GetJumpDownAdditionalTurnSpeed()
	{
		return mJumpDownAdditionalTurnSpeed;
	}

	/// <summary>
	/// Every stat is reset before any contribution is added, so calling this repeatedly never
	/// accumulates bonuses.
	/// </summary>
	public void UpdateCapability()
	{
		mMinSpeed.SetBase(0);
		mMinSpeed.SetRate(1);
		mMaxSpeed.SetBase(0);
		mMaxSpeed.SetRate(1);
		mAcceleration.SetBase(0);
		mAcceleration.SetRate(1);
		// Fixed starting values: deceleration 0.4, turn acceleration 560, turn deceleration 1080,
		// and the trick and jump stats 1. Every rate starts at 1 and the remaining bases start at
		// 0.
		mDeceleration.SetBase(0.4f);
		mDeceleration.SetRate(1);
		mTurnMaxSpeed.SetBase(0);
		mTurnMaxSpeed.SetRate(1);
		mTurnAcceleration.SetBase(560);
		mTurnAcceleration.SetRate(1);
		mTurnDeceleration.SetBase(1080);
		mTurnDeceleration.SetRate(1);
		mTrickPowerRate.SetBase(1);
		mTrickPowerRate.SetRate(1);
		mTrickBonusRate.SetBase(1);
		mTrickBonusRate.SetRate(1);
		mJumpUpAdditionalTurnSpeed.SetBase(1);
		mJumpUpAdditionalTurnSpeed.SetRate(1);
		mJumpDownAdditionalTurnSpeed.SetBase(1);
		mJumpDownAdditionalTurnSpeed.SetRate(1);
		
		Surfer aSurfer = GetSurfer();
		if (aSurfer != null)
		{
			int aPositionIndex = aSurfer.GetPositionIndex();
			// An out-of-range position index adds nothing instead of throwing.
			if (0 <= aPositionIndex && aPositionIndex < aSurfer.Positioning.Length)
			{
				Surfer.BoardPositioning aBoardPositioning = aSurfer.Positioning[aPositionIndex];
				if (aBoardPositioning != null)
				{
					// Positioning feeds min speed, max speed, acceleration and turn speed, each
					// with both base and rate.
					mMinSpeed.AddBase(aBoardPositioning.MinSpeed);
					mMinSpeed.AddRate(aBoardPositioning.MinSpeedRate);
					mMaxSpeed.AddBase(aBoardPositioning.MaxSpeed);
					mMaxSpeed.AddRate(aBoardPositioning.MaxSpeedRate);
					mAcceleration.AddBase(aBoardPositioning.Acceleration);
					mAcceleration.AddRate(aBoardPositioning.AccelerationRate);
					mTurnMaxSpeed.AddBase(aBoardPositioning.TurnSpeed);
					mTurnMaxSpeed.AddRate(aBoardPositioning.TurnSpeedRate);
				}
			}
		}
		Board aBoard = GetBoard();
		if (aBoard != null)
		{
			// Level bonuses need only a board; the board-type bonus below needs a surfer as well.
			Board.Level aLevelInfo = aBoard.GetLevel();
			mMinSpeed.AddBase(aLevelInfo.MinSpeed);
			mMinSpeed.AddRate(aLevelInfo.MinSpeedRate);
			mMaxSpeed.AddBase(aLevelInfo.MaxSpeed);
			mMaxSpeed.AddRate(aLevelInfo.MaxSpeedRate);
			mAcceleration.AddBase(aLevelInfo.Acceleration);
			mAcceleration.AddRate(aLevelInfo.AccelerationRate);
			mTurnMaxSpeed.AddBase(aLevelInfo.TurnSpeed);
			mTurnMaxSpeed.AddRate(aLevelInfo.TurnSpeedRate);
			if (aSurfer != null)
			{
				// The board type picks which of the surfer's per-type bonuses apply, and only the
				// base is added. A surfer with MaxSpeed_LongBoard 2 on a long board adds 2 to the
				// max-speed base.
				if (aBoard.Type == BoardType.SHORT_BOARD)
				{
					mMinSpeed.AddBase(aSurfer.MinSpeed_ShortBoard);
					mMaxSpeed.AddBase(aSurfer.MaxSpeed_ShortBoard);
					mAcceleration.AddBase(aSurfer.Acceleration_ShortBoard);
					mTurnMaxSpeed.AddBase(aSurfer.TurnSpeed_ShortBoard);
				}
				if (aBoard.Type == BoardType.LONG_BOARD)
				{
					mMinSpeed.AddBase(aSurfer.MinSpeed_LongBoard);
					mMaxSpeed.AddBase(aSurfer.MaxSpeed_LongBoard);
					mAcceleration.AddBase(aSurfer.Acceleration_LongBoard);
					mTurnMaxSpeed.AddBase(aSurfer.TurnSpeed_LongBoard);
				}
				if (aBoard.Type == BoardType.BODY_BOARD)
				{
					mMinSpeed.AddBase(aSurfer.MinSpeed_BodyBoard);
					mMaxSpeed.AddBase(aSurfer.MaxSpeed_BodyBoard);
					mAcceleration.AddBase(aSurfer.Acceleration_BodyBoard);
					mTurnMaxSpeed.AddBase(aSurfer.TurnSpeed_BodyBoard);
				}
			}
		}
		Wear aWear = GetWear();
		if (aWear != null)
		{
			// Wear has no min-speed term, so it changes only max speed, acceleration and turn
			// speed.
			mMaxSpeed.AddBase(aWear.MaxSpeed);
			mMaxSpeed.AddRate(aWear.MaxSpeedRate);
			mAcceleration.AddBase(aWear.Acceleration);
			mAcceleration.AddRate(aWear.AccelerationRate);
			mTurnMaxSpeed.AddBase(aWear.TurnSpeed);
			mTurnMaxSpeed.AddRate(aWear.TurnSpeedRate);
		}
		Necklace aNecklace = GetNecklace();
		if (aNecklace != null)
		{
			// The trick values add to the base only; the two jump stats receive both base and
			// rate.
			mTrickPowerRate.AddBase(aNecklace.TrickPowerRate);
			mTrickBonusRate.AddBase(aNecklace.TrickBonusRate);
			mJumpUpAdditionalTurnSpeed.AddBase(aNecklace.JumpUpAdditionalTurnSpeed);
			mJumpUpAdditionalTurnSpeed.AddRate(aNecklace.JumpUpAdditionalTurnRate);
			mJumpDownAdditionalTurnSpeed.AddBase(aNecklace.JumpDownAdditionalTurnSpeed);
			mJumpDownAdditionalTurnSpeed.AddRate(aNecklace.JumpDownAdditionalTurnRate);
		}
		// Update runs on each of the eleven stats only after every contribution has been added.
		mMinSpeed.Update();
		mMaxSpeed.Update();
		mAcceleration.Update();
		mDeceleration.Update();
		mTurnMaxSpeed.Update();
		mTurnAcceleration.Update();
		mTurnDeceleration.Update();
		mTrickPowerRate.Update();
		mTrickBonusRate.Update();
		mJumpUpAdditionalTurnSpeed.Update();
		mJumpDownAdditionalTurnSpeed.Update();
	}
}
