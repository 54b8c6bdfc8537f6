/*
 * Describes one invite reward: the invite count that unlocks it, and board, wear or necklace IDs
 * resolved through their catalog singletons. It also keeps a received flag that lives only in
 * memory and is filled in by the save system.
 */
using UnityEngine;
using ST;

/// <summary>
/// 招待報酬.
/// </summary>
public class InviteReward : ScriptableObject, IIdentifiable<int>
{
	public int              ID;             // 識別番号.
	public int              InviteCount;    // 条件となる招待人数.

	public int              BoardID;        // 報酬のボードID.
	public int              WearID;         // 報酬の服ID.
	public int              NecklaceID;     // 報酬のネックレスID.

	/// <summary>
	/// Private and not serialized, so the asset never stores it; InviteRewards loads and saves it.
	/// </summary>
	private bool            mIsReceived;    // 受け取ったか.

	public int GetID()
	{
		return ( ID );
	}

	public Board GetBoard()
	{
		return ST_Singleton<Boards>.GetInstance().GetBoard( BoardID );
	}

	public Wear GetWear()
	{
		return ST_Singleton<Wears>.GetInstance().GetWear( WearID );
	}

	public Necklace GetNecklace()
	{
		return ST_Singleton<Necklaces>.GetInstance().GetNecklace( NecklaceID );
	}

	public void SetReceived( bool iIs )
	{
		this.mIsReceived = iIs;
	}

	public bool IsReceived()
	{
		return ( this.mIsReceived );
	}

	/// <summary>
	/// 報酬メッセージの取得.
	/// </summary>
	/// <returns></returns>
	public string GetRewardMessage()
	{
		// The argument order differs between the two messages: name then count here, count then
		// name in GetCompleteMessage.
		return ( ST_Singleton<ST_GameStrings>.GetInstance().GetString( "Invite_RewardMessage", this.GetRewardName(), this.InviteCount ) );
	}

	/// <summary>
	/// 達成メッセージの取得.
	/// </summary>
	/// <returns></returns>
	public string GetCompleteMessage()
	{
		return ( ST_Singleton<ST_GameStrings>.GetInstance().GetString( "Invite_CompleteMessage", this.InviteCount, this.GetRewardName() ) );
	}

	/// <summary>
	/// 報酬の名前を取得.
	/// </summary>
	/// <returns></returns>
	private string GetRewardName()
	{
		string aName = string.Empty;
		// Zero means no item. The first non-zero ID, in board, wear, necklace order, names the
		// reward, and if all three are zero the name is empty.
		if ( this.BoardID != 0 ) {
			aName = this.GetBoard().GetName();
		} else if ( this.WearID != 0 ) {
			aName = this.GetWear().GetName();
		} else if ( this.NecklaceID != 0 ) {
			aName = this.GetNecklace().GetName();
		}

		return ( aName );
	}
}
