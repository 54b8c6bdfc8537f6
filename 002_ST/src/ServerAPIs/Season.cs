/*
 * Builds the season versions of the event requests: one season, the season list, the player's own
 * season ranking and a page of season rankings. As in the other request classes, Create calls
 * Initialize to run base initialization and store inputs. GetPath and GetParameters shape the
 * request, and OnReceive parses the reply into a result held by the instance. Season IDs go in the
 * URL path, while optional type, offset and limit values are sent only when set. GetSeasons
 * overrides Process only to wait on the base request through the ServerManager coroutine runner.
 */
using System.Collections;
using System.Collections.Generic;

namespace ServerAPIs
{
    // シーズン情報の取得
    public class GetSeason : ServerAPI
    {
        // 通信パラメータ
        private long mSeasonID = 0;

        // 結果
        private ServerTypes.Season mSeason = null;

        // コンストラクタ
        public GetSeason() : base("ServerAPI.GetSeason", ServerAPI.Method.GET, true) { }

        // 結果の取得
        public ServerTypes.Season Get()
        {
            // Stays null until a non-error response with a season key arrives, because Initialize
            // resets it.
            return mSeason;
        }

        // シーズン情報を取得します
        public static GetSeason Create(long iSeasonID, ST.Event<ServerAPI> iCallback = null)
        {
            GetSeason aAPI = new GetSeason();
            aAPI.Initialize(iSeasonID, iCallback);
            return aAPI;
        }

        /// <summary>
        /// iSeasonID defaults to 0, so an instance initialized without an ID requests /m_seasons/0.
        /// </summary>
        public bool Initialize(long iSeasonID = 0, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mSeasonID = iSeasonID;

            // 結果をクリア
            mSeason = null;

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/m_seasons/" + mSeasonID;
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // 共通パラメータを取得
            ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
            // User ID and access token are included only when the ServerManager singleton is
            // available.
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

            if (iParameters.Is("season"))
            {
                // Every successful response swaps in a new Season object built from the season
                // map, so a reference taken before the reply is not updated.
                mSeason = new ServerTypes.Season(iParameters.GetMap("season"));
            }
        }
    }
    // シーズン情報の取得
    public class GetSeasons : ServerAPI
    {
        // 通信パラメータ
        private string mType = null;

        // 結果
        private List<ServerTypes.Season> mSeasons = null;

        // コンストラクタ
        public GetSeasons() : base("ServerAPI.GetSeasons", ServerAPI.Method.GET, true)
        {
            mType = null;

            // Created once per instance; Initialize empties it and Get returns this same list.
            mSeasons = new List<ServerTypes.Season>();
        }

        // 結果の取得
        public List<ServerTypes.Season> Get()
        {
            return mSeasons;
        }

        // シーズン情報を取得します
        public static GetSeasons Create(string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            GetSeasons aAPI = new GetSeasons();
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
            mSeasons.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/m_seasons";
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // With mType null no type key is sent, so the default Create() sends an empty
            // parameter set.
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
            if (iParameters.Is("seasons"))
            {
                ST.JSONList aListData = iParameters.GetList("seasons");
                if (aListData != null)
                {
                    // リストの数分追加
                    for (int i = aListData.GetCount(), j = 0; j < i; j++)
                    {
                        // Null map entries are skipped, so the season count can be lower than the
                        // length of the response list.
                        ST.JSONMap aMapData = aListData.GetMap(j);
                        if (aMapData == null)
                        {
                            continue;
                        }

                        mSeasons.Add(new ServerTypes.Season(aMapData));
                    }
                }
            }
        }

        // 通信
        protected override IEnumerator Process()
        {
            // Yields until the base request, started as a coroutine on the ServerManager, has
            // finished; no further work follows it.
            yield return GetManager<ServerManager>().StartCoroutine(base.Process());
        }
    }

    // シーズンランキング情報の取得
    public class GetSeasonRanking : ServerAPI
    {
        // 通信パラメータ
        private long mSeasonID = 0;

        // 結果
        private ServerTypes.Ranking mRanking = new ServerTypes.Ranking();

        // コンストラクタ
        public GetSeasonRanking() : base("ServerAPI.GetSeasonRanking", ServerAPI.Method.GET, false) { }

        // 結果の取得
        public ServerTypes.Ranking Get()
        {
            // Returns the instance's own Ranking object, which Initialize clears and OnReceive
            // reloads in place.
            return mRanking;
        }

        // シーズンランキング情報を取得します
        public static GetSeasonRanking Create(long iSeasonID, ST.Event<ServerAPI> iCallback = null)
        {
            GetSeasonRanking aAPI = new GetSeasonRanking();
            aAPI.Initialize(iSeasonID, iCallback);
            return aAPI;
        }

        // このシーズンでの自分のランキングを取得
        public bool Initialize(long iSeasonID, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mSeasonID = iSeasonID;

            // 結果をクリア
            mRanking.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_seasons/{0}/ranking", mSeasonID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            // Sends no parameters; the season ID is carried only in the /m_seasons/{id}/ranking
            // path.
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
                    // An error reply returns before this, leaving mRanking in the cleared state
                    // set by Initialize.
                    mRanking.LoadFromJSON(aMapData);
                }
            }
        }
    }

    // ランキング情報の取得
    public class GetSeasonRankings : ServerAPI
    {
        // 通信パラメータ
        private int mSeasonID = 0;
        /// <summary>
        /// Nullable so that offset and limit can be omitted when the caller passes nothing.
        /// </summary>
        private int? mIndex = null;
        private int? mCount = null;

        // 結果
        private List<ServerTypes.Ranking> mRankings = null;

        // コンストラクタ
        public GetSeasonRankings() : base("ServerAPI.GetSeasonRankings", ServerAPI.Method.GET, false)
        {
            mIndex = null;
            mCount = null;

            mRankings = new List<ServerTypes.Ranking>();
        }

        // 結果の取得
        public List<ServerTypes.Ranking> GetRankings()
        {
            // The same list object is returned every time, and it is cleared on the next
            // Initialize.
            return mRankings;
        }

        // シーズンランキング一覧を取得します
        public static GetSeasonRankings Create(int iSeasonID, int? iIndex = null, int? iCount = null, ST.Event<ServerAPI> iCallback = null)
        {
            GetSeasonRankings aAPI = new GetSeasonRankings();
            aAPI.Initialize(iSeasonID, iIndex, iCount, iCallback);
            return aAPI;
        }

        public bool Initialize(int iSeasonID, int? iIndex = null, int? iCount = null, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mSeasonID = iSeasonID;
            mIndex = iIndex;
            mCount = iCount;

            // 結果をクリア
            mRankings.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_season/{0}/rankings", mSeasonID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // The test is against null rather than zero, so Create(4, 0, 50) still sends offset=0
            // along with limit=50.
            if (mIndex != null)
            {
                aParameters.AddInt("offset", (int)mIndex);
            }

            if (mCount != null)
            {
                aParameters.AddInt("limit", (int)mCount);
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
                        // Entries that are not maps come back null and are skipped.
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
