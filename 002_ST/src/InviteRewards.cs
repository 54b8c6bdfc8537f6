/*
 * Loads the invite reward list from an XML asset, indexes it by ID, and saves each reward's
 * received flag through the game data store under the key IR. Initialize must run before any other
 * member, since all of them read mXML or mRewardMap.
 */
using System.Collections.Generic;
using ST;

/// <summary>
/// 招待の報酬のマネージャ.
/// </summary>
public class InviteRewards : ST_Singleton<InviteRewards>, ISaveLoad
{
	private const	string	KEY				= "IR";		// 保存キー.
	private const	string	FORMAT_PREFIX	= "{0:000}";
	private const	string	KEY_IS_RECEIVED	= "Received";

	private InviteRewardsXML	mXML = null;						// XMLデータ.
	private IdentifiableMap<int, InviteReward>	mRewardMap = null;	// 報酬のマップデータ.

	// ISaveLoad.
	void ISaveLoad.Load( ST_GameData iGameData )
	{
		foreach ( InviteReward aReward in this.GetInviteRewards() ) {
			// Each reward's prefix is its ID padded to three digits, so ID 7 becomes 007. A reward
			// with no saved value loads as not received.
			string aPrefix = string.Format( FORMAT_PREFIX, aReward.ID );
			aReward.SetReceived( iGameData.GetBool( aPrefix, KEY_IS_RECEIVED, false ) );
		}
	}

	void ISaveLoad.Save( ST_GameData iGameData )
	{
		foreach ( InviteReward aReward in this.GetInviteRewards() ) {
			string aPrefix = string.Format( FORMAT_PREFIX, aReward.ID );
			iGameData.SetBool( aPrefix, KEY_IS_RECEIVED, aReward.IsReceived() );
		}
	}

	void ISaveLoad.ResetBegin( ST_GameData iGameData )
	{
	}

	void ISaveLoad.ResetEnd( ST_GameData iGameData )
	{
	}

	/// <summary>
	/// 招待の報酬の取得.
	/// </summary>
	/// <returns></returns>
	public InviteReward[] GetInviteRewards()
	{
		return mXML.List;
	}

	/// <summary>
	/// 報酬の取得.
	/// </summary>
	/// <param name="iID">ゲーム内識別番号.</param>
	/// <returns></returns>
	public InviteReward GetInviteReward( int iID )
	{
		// An unknown ID returns null rather than throwing.
		return ( ( this.mRewardMap.ContainsKey( iID ) == true ) ? this.mRewardMap[iID] : null );
	}

	protected override void Initialize()
	{
		mXML = XMLManager.Get<InviteRewardsXML>( "XML/InviteRewards.st", false );
		mRewardMap = new IdentifiableMap<int, InviteReward>( mXML.List, 0 );

		ST_Singleton<ST_GameData>.GetInstance().Register( KEY, this );
	}
}
