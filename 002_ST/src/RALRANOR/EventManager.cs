/*
 * Singleton that keeps the server's event list, the selected event, challenge data and a cache of
 * banner textures. It polls like the friend list: Update counts down and, outside the surfing
 * scene, RequestUpdate sends the reused GetEvents command. OnGetEvents replaces the list sorted by
 * descending display order and re-links the current event to its refreshed copy by ID. It then
 * schedules the next poll in 300 seconds, or in 20 after an error. Listeners learn of new data and
 * of finished banner downloads through two static events.
 */
using System.Collections.Generic;
using UnityEngine;
using ST;

namespace RALRANOR
{
public class EventManager : ST_Singleton<EventManager>
{
	private const float	AUTO_UPDATE_SPAN=300;									///< 自動更新スパン.
	private const float	RETRY_UPDATE_SPAN=20;									///< 再試行更新スパン.

	public static ST.Event	UpdatedEventsEvent=new ST.Event(()=>{ });					///< イベント保有状況更新イベント.
	public static ST.Event	DownloadedBannerDevent=new ST.Event(()=>{ });				///< バナー取得完了.

	private bool						mIsLoaded;								///< 読み込みが済んでいるか.
	private ServerTypes.Event			mCurrentEvent;							///< 現在のイベント.
	private ServerTypes.Challenge		mChallenge;								///< 挑戦データ.
	private List<ServerTypes.Event>		mEvents;								///< イベント情報リスト.
	private SocialAPIs.GetEvents		mGetEvents;								///< イベント保有状況取得通信コマンド.
	private float						mUpdateSeconds;							///< 次に更新するまでの秒数.
	private DownloadTextureCache		mBanners;								///< バナーリスト.

	/// 読み込みが済んでいるか.
	public bool		IsLoaded() { return mIsLoaded; }
	/// イベント情報リストの取得.
	public List<ServerTypes.Event> GetEvents() { return mEvents; }

	/// 現在のイベントの設定.
	public void					SetCurrentEvent(ServerTypes.Event iEvent)	{ mCurrentEvent=iEvent; }
	/// 現在のイベントの取得.
	public ServerTypes.Event	GetCurrentEvent()							{ return mCurrentEvent; }
	/// 挑戦データの設定.
	public void					SetChallenge(ServerTypes.Challenge iChallenge)	{ mChallenge=iChallenge; }
	/// 挑戦データの取得.
	public ServerTypes.Challenge	GetChallenge()								{ return mChallenge; }

	/// 更新のリクエスト.
	public bool		RequestUpdate()
	{
		SocialManager	anSocial=ST_Singleton<SocialManager>.GetInstance();
		if (anSocial==null)	return	false;

		// Unlike the friend refresh, a failed command setup is reported as false and nothing is
		// sent.
		if (!mGetEvents.Initialize(OnGetEvents))	return	false;
		anSocial.Request(mGetEvents);
		return	true;
	}

	/// バナーのロード.
	public Texture2D	LoadBanner(string iURL)
	{
		// The cast gives null when the cached texture is not a Texture2D.
		return	mBanners.LoadTexture(iURL)as Texture2D;
	}

	/// 初期化.
	protected override void	Initialize()
	{
		mIsLoaded=false;
		mCurrentEvent=null;
		mChallenge=null;
		mEvents=new List<ServerTypes.Event>();
		mGetEvents=new SocialAPIs.GetEvents();
		mUpdateSeconds=0;
		mBanners=new DownloadTextureCache();
		mBanners.SetMonoBehaviour(this);
		// Each finished download raises DownloadedBannerDevent, so screens can redraw banners once
		// they arrive.
		mBanners.DownloadedEvent+=OnDownloaded;
	}

	private void	OnDownloaded(string iURL)
	{
		DownloadedBannerDevent.Invoke();
	}

	private int	CompareDisplayOrder(ServerTypes.Event iEvent0,ServerTypes.Event iEvent1)
	{
		// The sort is descending: orders 3 and 1 give 1-3=-2, which places the event with order 3
		// first.
		return	iEvent1.GetDisplayOrder()-iEvent0.GetDisplayOrder();
	}

	private void	OnGetEvents(SocialAPI iAPI)
	{
		if (iAPI!=mGetEvents)	return;

		if (!mGetEvents.IsError())
		{
			// The ID is saved before the list is replaced; 0 stands for no current event.
			long	anID=mCurrentEvent!=null ? mCurrentEvent.GetID() : 0;

			mEvents.Clear();
			mEvents.AddRange(mGetEvents.Get());
			mEvents.Sort(CompareDisplayOrder);
			foreach(ServerTypes.Event anEvent in mEvents)
			{
				// The selection moves to the new object with the same ID; if none matches, the old
				// object stays selected.
				if (anEvent.GetID()==anID)
				{
					mCurrentEvent=anEvent;
					break;
				}
			}
			mIsLoaded=true;
			// The next poll comes after the full span; the error branch below retries sooner.
			mUpdateSeconds=AUTO_UPDATE_SPAN;

			UpdatedEventsEvent.Invoke();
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
		// The countdown is clamped at zero, so time spent in the surfing scene does not build up a
		// negative delay.
		if (mUpdateSeconds>0)	return;

		ST_SceneManager	anScene=ST_Singleton<ST_SceneManager>.GetInstance();
		if (anScene.IsCurrentScene(Scene.SURFING))	return;

		RequestUpdate();
	}
}
}
