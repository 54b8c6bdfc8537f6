/*
 * Keeps the list of gifts fetched from the server and refreshes it on a timer. Update counts
 * mUpdateSeconds down by the frame time. Once it reaches 0 outside the SURFING scene, Update calls
 * RequestUpdate, which sends the GetGifts command through SocialManager. On success, OnGetGifts
 * replaces the list, marks it loaded, raises UpdatedGiftsEvent and waits 300 seconds; on an error
 * it waits 20 seconds before trying again.
 */
using System.Collections.Generic;
using UnityEngine;
using ST;

public class GiftManager : ST_Singleton<GiftManager>
{
	private const float	AUTO_UPDATE_SPAN=300;									///< 自動更新スパン.
	private const float	RETRY_UPDATE_SPAN=20;									///< 再試行更新スパン.

	public static ST.Event	UpdatedGiftsEvent=new ST.Event(()=>{ });			///< ギフト情報更新イベント.

	private bool							mIsLoaded;								///< 読み込みが済んでいるか.
	private List<ServerTypes.Gift>			mGifts;									///< ギフト情報リスト.
	private SocialAPIs.GetGifts				mGetGifts;								///< ギフト情報取得通信コマンド.
	private float							mUpdateSeconds;							///< 次に更新するまでの秒数.

	/// 読み込みが済んでいるか.
	public bool		IsLoaded() { return mIsLoaded; }
	/// ギフト情報リストの取得.
	public List<ServerTypes.Gift> GetGifts() { return mGifts; }
	/// ギフト数の取得.
	public int		GetGiftCount() { return mGifts.Count; }

	/// 更新のリクエスト.
	public bool		RequestUpdate()
	{
		SocialManager	anSocial=ST_Singleton<SocialManager>.GetInstance();
		if (anSocial==null)	return	false;

		// Returns false without sending while the previous request still runs.
		if (!mGetGifts.Initialize(OnGetGifts))	return	false;
		anSocial.Request(mGetGifts);
		return	true;
	}

	/// 初期化.
	protected override void	Initialize()
	{
		mIsLoaded=false;
		mGifts=new List<ServerTypes.Gift>();
		mGetGifts=new SocialAPIs.GetGifts();
		mUpdateSeconds=0;
	}

	private void	OnGetGifts(SocialAPI iAPI)
	{
		// Replies from any other command are ignored.
		if (iAPI!=mGetGifts)	return;

		if (!mGetGifts.IsError())
		{
			mGifts.Clear();
			mGifts.AddRange(mGetGifts.Get());
			mIsLoaded=true;
			mUpdateSeconds=AUTO_UPDATE_SPAN;

			UpdatedGiftsEvent.Invoke();
		}
		else
		{
			mUpdateSeconds=RETRY_UPDATE_SPAN;
		}
	}

	/// 更新.
	private void	Update()
	{
		// The timer is clamped at 0. Between sending and the reply it stays at 0, so each frame
		// calls RequestUpdate again, and those calls return false while the request runs.
		mUpdateSeconds=Mathf.Max(mUpdateSeconds-ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(),0);
		if (mUpdateSeconds>0)	return;

		ST_SceneManager	anScene=ST_Singleton<ST_SceneManager>.GetInstance();
		// No refresh during surfing; the fetch happens on the first frame after it.
		if (anScene.IsCurrentScene(Scene.SURFING))	return;

		RequestUpdate();
	}
}
