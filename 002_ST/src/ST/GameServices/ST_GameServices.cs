/*
 * Singleton front for platform game services: each call forwards to the IGameServices component
 * attached in Initialize, and returns false or null while none is attached. GetMyself and
 * GetFriends also need a signed-in user. Outcomes of sign-in, sign-out and friend loading come
 * back later through the static events, which the Android component raises.
 */
using UnityEngine;
using ST;

public class ST_GameServices : ST_Singleton<ST_GameServices>
{
	private IGameServices	mGameServices;

	#region event
	/// <summary>
	/// Raised with the sign-in outcome, which can come after Login has already returned true.
	/// </summary>
	public static Event<bool>	SignInEvent		= new Event<bool>(
			(bool	iSucceeded) =>
			{
			}
		);
	public static ST.Event		SignOutEvent		= new ST.Event(
			() => 
			{
			}
		);

	/// <summary>
	/// Raised after the friend list is rebuilt; false means the list was left empty.
	/// </summary>
	public static Event<bool>	LoadFriendsEvent	= new Event<bool>(
			(bool	iSucceeded) =>
			{
			}
		);
	#endregion

	public bool IsLogin()
	{
		return	mGameServices != null && mGameServices.IsLogin();
	}

	public ST.GameServices.IUser GetMyself()
	{
		if(IsLogin())
		{
			var	aMyself	= mGameServices.GetMyself();
			return	aMyself;
		}
		else
		{
			return	null;
		}
	}

	public ST.GameServices.Friends GetFriends()
	{
		return	IsLogin() ? mGameServices.GetFriends() : null;
	}

	public bool Login()
	{
		return	mGameServices != null && mGameServices.Login();
	}

	public bool Logout()
	{
		return	mGameServices != null && mGameServices.Logout();
	}

	public bool LoadFriends()
	{
		return	mGameServices != null && mGameServices.LoadFriends();
	}

	public bool InviteFriends(System.Collections.Generic.List<string>	iFriendIDs)
	{
		return	mGameServices != null && mGameServices.InviteFriends(iFriendIDs);
	}

	public bool ShowLeaderboard(string	iLeaderboardID)
	{
		return	mGameServices != null && mGameServices.ShowLeaderboard(iLeaderboardID);
	}

	public bool ShowAchievements()
	{
		return	mGameServices != null && mGameServices.ShowAchievements();
	}

	public bool ReportScore(string	iLeaderboardID, long	iScore)
	{
		return	mGameServices != null && mGameServices.ReportScore(iLeaderboardID, iScore);
	}

	public bool ReportProgress(string	iAchievementID, double	iProgress)
	{
		return	mGameServices != null && mGameServices.ReportProgress(iAchievementID, iProgress);
	}

	protected override void Initialize()
	{
		mGameServices	= null;

		// Attached to the singleton's own GameObject, which is where LoadImage on the Android side
		// looks for it with GetComponent.
		mGameServices	= gameObject.AddComponent<ST_GameServices_Android>();
	}
}

namespace ST.GameServices
{
	public class Friends
		:	System.Collections.Generic.Dictionary<string, IUser>
	{
	}
}
