/*
 * Lists the parts of one achievement reward across a fixed array of slots, filled in order. The
 * order is board, wear, necklace, coins, medal, then each material from 1 to 7 with a positive
 * count. Every slot left over is cleared.
 */
using UnityEngine;

public class UI_Reward : MonoBehaviour
{
	public UI_RewardItem[] Items;

	private ServerTypes.Achievement mReward;


	public void UpdateStatus( ServerTypes.Achievement iReward )
	{
		// The same reward reference as last time means the slots already show it, so nothing is
		// rebuilt.
		if( iReward == mReward )
		{
			return;
		}

		mReward = iReward;
	
		int index = 0;
		if( mReward != null )
		{
			Board board = ST_Singleton< Boards >.GetInstance().GetBoard( mReward.GetBoardID() );
			if( board != null )
			{
				Items[ index++ ].SetBoard( board );
			}

			Wear wear = ST_Singleton< Wears >.GetInstance().GetWear( mReward.GetWearID() );
			if( wear != null )
			{
				Items[ index++ ].SetWear( wear );
			}

			Necklace necklace = ST_Singleton< Necklaces >.GetInstance().GetNecklace( mReward.GetAccessoryID() );
			if( necklace != null )
			{
				Items[ index++ ].SetNecklace( necklace );
			}

			if( mReward.GetCoin() > 0 )
			{
				Items[ index++ ].SetCoin( mReward.GetCoin() );
			}

			if( mReward.GetMedalID() > 0 )
			{
				Items[ index++ ].SetMedal( mReward.GetMedalID(), mReward.GetMedalQuantity() );
			}

			const int MaterialMin = 1;
			const int MaterialMax = 7;
			// Runs 7 times, asking for material IDs 1 to 7; each one with a positive count takes
			// the next slot, so at most 12 slots are filled.
			for( int i = 0; i < (MaterialMax-MaterialMin+1); i ++ )
			{
				int materialID = ( MaterialMin + i );
				if( mReward.GetMaterial( materialID ) > 0 )
				{
					Items[ index++ ].SetMaterial( materialID, mReward.GetMaterial( materialID ) );
				}
	
			}
		}

		// 남은 걸 지운다
		for( int i = index; i < Items.Length; i ++ )
		{
			Items[ i ].Clear();
		}
	}


	/// @name MonoBehaviour
	/// @{
	private void Awake()
	{
		// Null so that a first call with a reward is never skipped by the equality check.
		mReward = null;
	}
	/// @}
}
