/*
 * Singleton that holds the friend list from the social server and refreshes it by polling. Update
 * counts mUpdateSeconds down each frame; once it reaches zero outside the surfing scene,
 * RequestUpdate sends the reused UpdateFriends command. On success OnUpdateFriends replaces the
 * list, raises UpdatedFriendsEvent and schedules the next refresh 300 seconds later. On error it
 * retries after 20 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using ST;

public class FriendManager : ST_Singleton<FriendManager>
{
	private const float	AUTO_UPDATE_SPAN=300;									///< 自動更新スパン.
	private const float	RETRY_UPDATE_SPAN=20;									///< 再試行更新スパン.

	public static ST.Event	UpdatedFriendsEvent=new ST.Event(()=>{ });					///< フレンド情報更新イベント.

	private bool							mIsLoaded;								///< 読み込みが済んでいるか.
	private List<ServerTypes.Friend>		mFriends;								///< フレンド情報リスト.
	private SocialAPIs.UpdateFriends		mUpdateFriends;							///< フレンド情報更新通信コマンド.
	private float							mUpdateSeconds;							///< 次に更新するまでの秒数.

	/// 読み込みが済んでいるか.
	public bool		IsLoaded() { return mIsLoaded; }
	/// フレンド情報リストの取得.
	public List<ServerTypes.Friend> GetFriends() { return mFriends; }

	/// 更新のリクエスト.
	public bool		RequestUpdate()
	{
		SocialManager	anSocial=ST_Singleton<SocialManager>.GetInstance();
		if (anSocial==null)	return	false;

		// The same command object is re-initialized for each request, which lets the callback tell
		// it apart by reference.
		mUpdateFriends.Initialize(OnUpdateFriends);
		anSocial.Request(mUpdateFriends);
		return	true;
	}

	/// 初期化.
	protected override void	Initialize()
	{
		mIsLoaded=false;
		mFriends=new List<ServerTypes.Friend>();
		mUpdateFriends=new SocialAPIs.UpdateFriends();
		// Starting at zero makes the first Update outside surfing request at once.
		mUpdateSeconds=0;
	}

	private void	OnUpdateFriends(SocialAPI iAPI)
	{
		// Callbacks from other commands are ignored.
		if (iAPI!=mUpdateFriends)	return;

		if (!mUpdateFriends.IsError())
		{
			// The list object itself is kept and refilled, so references from GetFriends see the
			// new contents.
			mFriends.Clear();
			mFriends.AddRange(mUpdateFriends.Get());
			mIsLoaded=true;
			mUpdateSeconds=AUTO_UPDATE_SPAN;

			UpdatedFriendsEvent.Invoke();
		}
		else
		{
			mUpdateSeconds=RETRY_UPDATE_SPAN;
		}
	}

	/// 更新.
	private void	Update()
	{
		mUpdateSeconds=Mathf.Max(mUpdateSeconds-ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(),0);
		if (mUpdateSeconds>0)	return;

		ST_SceneManager	anScene=ST_Singleton<ST_SceneManager>.GetInstance();
		// While surfing, the timer stays at zero, so the request fires on the first frame after
		// leaving that scene.
		if (anScene.IsCurrentScene(Scene.SURFING))	return;

		RequestUpdate();
	}
}
