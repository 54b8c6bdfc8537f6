/*
 * Builds requests for event data: one event, the event list, a score submission, joining an event,
 * the player's own event ranking and a page of event rankings. Each class is made through Create,
 * which calls Initialize to run base initialization and store its inputs; the ServerAPI base then
 * uses GetPath, GetParameters and OnReceive to form the request and read the reply. Event IDs
 * travel in the URL path, while optional type, offset and limit values are added to the parameters
 * only when set. GetEvents also overrides Process so that, once the base request has finished, it
 * asks started events for their banners. Result objects belong to each instance and Initialize
 * resets them.
 */
using System.Collections;
using System.Collections.Generic;

namespace ServerAPIs
{
    // イベント情報の取得
    public class GetEvent : ServerAPI
    {
        // 通信パラメータ
        private long mEventID = 0;

        // 結果
        private ServerTypes.Event mEvent = null;

        // コンストラクタ
        public GetEvent() : base("ServerAPI.GetEvent", ServerAPI.Method.GET, true) { }

        // 結果の取得
        public ServerTypes.Event Get()
        {
            // Null until a non-error response containing an event key arrives, because Initialize
            // resets it to null.
            return mEvent;
        }

        // イベント情報を取得します
        public static GetEvent Create(long iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            GetEvent aAPI = new GetEvent();
            aAPI.Initialize(iEventID, iCallback);
            return aAPI;
        }

        /// <summary>
        /// iEventID defaults to 0, so an instance initialized without an ID builds the path
        /// /m_events/0; a lone callback argument still resolves to the base overload because it is
        /// not a long.
        /// </summary>
        public bool Initialize(long iEventID = 0, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mEventID = iEventID;

            // 結果をクリア
            mEvent = null;

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/m_events/" + mEventID;
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // 共通パラメータを取得
            ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
            // user_id and access_token are sent only if the ServerManager singleton exists.
            if (aServer != null)
            {
                ServerTypes.CommonParams aCommon = aServer.GetCommonParams();

                aParameters.AddLong("user_id", aCommon.GetUserID());
                aParameters.AddString("access_token", aCommon.GetAccessToken());
            }

            // 通信パラメータの生成成功
            return aParameters;
        }

        // 受信
        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // エラーチェック
            if (IsError())
            {
                return;
            }

            if (iParameters.Is("event"))
            {
                // Each successful response replaces mEvent with a new Event built from the event
                // map, rather than reloading an existing object.
                mEvent = new ServerTypes.Event(iParameters.GetMap("event"));
            }
        }
    }

    // イベント情報の取得
    public class GetEvents : ServerAPI
    {
        // 通信パラメータ
        private string mType = null;

        // 結果
        private List<ServerTypes.Event> mEvents = null;

        // コンストラクタ
        public GetEvents() : base("ServerAPI.GetEvents", ServerAPI.Method.GET, true)
        {
            mType = null;

            // Created once; Initialize clears it and Get returns this same list.
            mEvents = new List<ServerTypes.Event>();
        }

        // 結果の取得
        public List<ServerTypes.Event> Get()
        {
            return mEvents;
        }

        // イベント情報を取得します
        public static GetEvents Create(string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            GetEvents aAPI = new GetEvents();
            aAPI.Initialize(iType, iCallback);
            return aAPI;
        }

        public bool Initialize(string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mType = iType;

            // 結果をクリア
            mEvents.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/m_events";
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // A null type means no type key is sent at all, so Create() with no arguments produces
            // a request with no parameters.
            if (mType != null)
            {
                aParameters.AddString("type", mType);
            }

            // 通信パラメータの生成成功
            return aParameters;
        }

        // 受信
        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // エラーチェック
            if (IsError())
            {
                return;
            }
            if (iParameters.Is("events"))
            {
                ST.JSONList aListData = iParameters.GetList("events");
                if (aListData != null)
                {
                    // リストの数分追加
                    for (int i = aListData.GetCount(), j = 0; j < i; j++)
                    {
                        // Null entries are skipped, so mEvents can hold fewer events than the
                        // response list.
                        ST.JSONMap aMapData = aListData.GetMap(j);
                        if (aMapData == null)
                        {
                            continue;
                        }

                        mEvents.Add(new ServerTypes.Event(aMapData));
                    }
                }
            }
        }

        // 通信
        protected override IEnumerator Process()
        {
            // Starting the base request on the ServerManager and yielding on it suspends this
            // coroutine until that request finishes, so the loops below run only afterwards.
            yield return GetManager<ServerManager>().StartCoroutine(base.Process());
            // イベントのload
            foreach (ServerTypes.Event aEvent in mEvents)
            {
                // First pass: only events that have started and not yet finished get
                // GetSmallBanner.
                if (!aEvent.IsStarted())
                {
                    continue;
                }
                if (aEvent.IsFinished())
                {
                    continue;
                }
                aEvent.GetSmallBanner();
            }

            // ランキング用
            foreach (ServerTypes.Event aEvent in mEvents)
            {
                if (!aEvent.IsStarted())
                {
                    continue;
                }
                // This second pass checks only the start, so events that have already finished
                // still get GetBanner and GetAchievementBanner.
                aEvent.GetBanner();
                aEvent.GetAchievementBanner();
            }
        }
    }

    // イベントスコア更新
    public class UpdateEventScore : ServerAPI
    {
        // 通信パラメータ
        private long mEventID = 0;
        private int mChallengeID = 0;
        private string mToken = string.Empty;
        private int mScore = 0;

        // 結果
        private ServerTypes.Ranking mRanking = new ServerTypes.Ranking();

        // コンストラクタ
        public UpdateEventScore() : base("ServerAPI.UpdateEventScore", ServerAPI.Method.POST, false) { }

        // 結果の取得
        public ServerTypes.Ranking GetRanking()
        {
            return mRanking;
        }

        // イベントスコアを更新します
        public static UpdateEventScore Create(long iEventID, ServerTypes.Challenge iChallenge, int iScore, ST.Event<ServerAPI> iCallback = null)
        {
            UpdateEventScore aAPI = new UpdateEventScore();
            aAPI.Initialize(iEventID, iChallenge, iScore, iCallback);
            return aAPI;
        }

        public bool Initialize(long iEventID, ServerTypes.Challenge iChallenge, int iScore, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mEventID = iEventID;
            // The challenge ID and token are copied from iChallenge here, so later changes to that
            // Challenge do not reach this request; iChallenge must be non-null.
            mChallengeID = iChallenge.GetChallengeID();
            mToken = iChallenge.GetToken();
            mScore = iScore;

            // 結果をクリア
            mRanking.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_events/{0}/update", mEventID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // Score and challenge credentials go in the body while the event ID is in the path:
            // event 12 with score 5000 posts score=5000 plus the challenge ID and token to
            // /m_events/12/update.
            aParameters.AddInt("score", mScore);
            aParameters.AddInt("stage_challenge_id", mChallengeID);
            aParameters.AddString("stage_token", mToken);

            // 共通パラメータを取得
            ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
            // The user ID and access token are appended only when the ServerManager singleton
            // exists.
            if (aServer != null)
            {
                ServerTypes.CommonParams aCommon = aServer.GetCommonParams();

                aParameters.AddLong("user_id", aCommon.GetUserID());
                aParameters.AddString("access_token", aCommon.GetAccessToken());
            }

            // 通信パラメータの生成成功
            return aParameters;
        }

        // 受信
        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // エラーチェック
            if (IsError())
            {
                return;
            }

            if (iParameters.Is("ranking"))
            {
                ST.JSONMap aMapData = iParameters.GetMap("ranking");
                if (aMapData != null)
                {
                    // The ranking map returned for the submitted score is loaded into the reused
                    // mRanking.
                    mRanking.LoadFromJSON(aMapData);
                }
            }
        }
    }

    // イベント参加
    public class JoinEvent : ServerAPI
    {
        // 通信パラメータ
        private long mEventID = 0;

        /// <summary>
        /// JoinEvent keeps no result field and does not override OnReceive, so the outcome is
        /// reported only through the base class and the callback.
        /// </summary>
        public JoinEvent() : base("ServerAPI.JoinEvent", ServerAPI.Method.POST, false) { }

        // イベント参加
        public static JoinEvent Create(long iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            JoinEvent aAPI = new JoinEvent();
            aAPI.Initialize(iEventID, iCallback);
            return aAPI;
        }

        public bool Initialize(long iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mEventID = iEventID;

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_events/{0}/join", mEventID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            // No parameters are sent; the event ID appears only in the /m_events/{id}/join path.
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // 通信パラメータの生成成功
            return aParameters;
        }
    }

    // イベントランキング情報の取得
    public class GetEventRanking : ServerAPI
    {
        // 通信パラメータ
        private long mEventID = 0;

        // 結果
        private ServerTypes.Ranking mRanking = new ServerTypes.Ranking();

        // コンストラクタ
        public GetEventRanking() : base("ServerAPI.GetEventRanking", ServerAPI.Method.GET, false) { }

        // 結果の取得
        public ServerTypes.Ranking Get()
        {
            return mRanking;
        }

        // イベントランキング情報を取得します
        public static GetEventRanking Create(int iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            // The int event ID widens to long when passed to Initialize.
            GetEventRanking aAPI = new GetEventRanking();
            aAPI.Initialize(iEventID, iCallback);
            return aAPI;
        }

        // このイベントでの自分のランキングを取得
        public bool Initialize(long iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mEventID = iEventID;

            // 結果をクリア
            mRanking.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_events/{0}/ranking", mEventID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // 通信パラメータの生成成功
            return aParameters;
        }

        // 受信
        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // エラーチェック
            if (IsError())
            {
                return;
            }

            if (iParameters.Is("ranking"))
            {
                ST.JSONMap aMapData = iParameters.GetMap("ranking");
                if (aMapData != null)
                {
                    // Loads in place into mRanking, which Initialize cleared, so an error reply
                    // leaves it in its cleared state.
                    mRanking.LoadFromJSON(aMapData);
                }
            }
        }
    }

    // ランキング情報の取得
    public class GetEventRankings : ServerAPI
    {
        // 通信パラメータ
        private long mEventID = 0;
        /// <summary>
        /// Nullable so that paging values the caller did not give can be left out of the request.
        /// </summary>
        private int? mIndex = null;
        private int? mCount = null;
        private string mType = null;

        // 結果
        private List<ServerTypes.Ranking> mRankings = null;

        // コンストラクタ
        public GetEventRankings() : base("ServerAPI.GetEventRankings", ServerAPI.Method.GET, false)
        {
            mIndex = null;
            mCount = null;

            mRankings = new List<ServerTypes.Ranking>();
        }

        // 結果の取得
        public List<ServerTypes.Ranking> GetRankings()
        {
            return mRankings;
        }

        // イベントランキング一覧を取得します
        public static GetEventRankings Create(int iEventID, int? iIndex = null, int? iCount = null, string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            GetEventRankings aAPI = new GetEventRankings();
            aAPI.Initialize(iEventID, iIndex, iCount, iType, iCallback);
            return aAPI;
        }

        public bool Initialize(long iEventID, int? iIndex = null, int? iCount = null, string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mEventID = iEventID;
            mIndex = iIndex;
            mCount = iCount;
            mType = iType;

            // 結果をクリア
            mRankings.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_events/{0}/rankings", mEventID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // offset and limit are sent only when given: Create(3, 20, 10) sends offset=20 and
            // limit=10 to /m_events/3/rankings, while Create(3) sends neither.
            if (mIndex != null)
            {
                aParameters.AddInt("offset", (int)mIndex);
            }

            if (mCount != null)
            {
                aParameters.AddInt("limit", (int)mCount);
            }

            if (mType != null)
            {
                aParameters.AddString("type", mType);
            }

            // 通信パラメータの生成成功
            return aParameters;
        }

        // 受信
        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // エラーチェック
            if (IsError())
            {
                return;
            }
            if (iParameters.Is("rankings"))
            {
                ST.JSONList aListData = iParameters.GetList("rankings");
                if (aListData != null)
                {
                    // リストの数分追加
                    for (int i = aListData.GetCount(), j = 0; j < i; j++)
                    {
                        // Null entries in the rankings list are skipped instead of becoming empty
                        // Ranking objects.
                        ST.JSONMap aMapData = aListData.GetMap(j);
                        if (aMapData == null)
                        {
                            continue;
                        }

                        mRankings.Add(new ServerTypes.Ranking(aMapData));
                    }
                }
            }
        }
    }
}
