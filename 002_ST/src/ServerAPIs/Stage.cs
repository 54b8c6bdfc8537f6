/*
 * Builds requests for stage scores and rankings: submitting a challenge score, fetching the
 * player's ranking on a stage, and fetching a page of stage rankings. A local stage ID plus a
 * difficulty level is turned into a server stage ID by ServerManager.StageToServerID, except in
 * the overload that already takes a server ID; that server ID is what appears in the
 * /m_stages/{id} paths. UpdateStageScore takes the stage ID and credentials from a Challenge such
 * as the one CreateChallenge loads. Each class follows the Create, Initialize, GetPath,
 * GetParameters, OnReceive cycle of ServerAPI.
 */
using System.Collections.Generic;

namespace ServerAPIs
{
    // ステージスコア更新
    public class UpdateStageScore : ServerAPI
    {
        // 通信パラメータ
        private int mStageID = 0;
        private int mChallengeID = 0;
        private string mToken = string.Empty;
        private int mScore = 0;

        // 結果
        private ServerTypes.Ranking mRanking = new ServerTypes.Ranking();

        // コンストラクタ
        public UpdateStageScore() : base("ServerAPI.UpdateStageScore", ServerAPI.Method.POST, false) { }

        // 結果の取得
        public ServerTypes.Ranking GetRanking()
        {
            // Returns the reused mRanking itself, which holds the ranking reported back for the
            // submitted score.
            return mRanking;
        }

        // ステージスコアを更新します
        public static UpdateStageScore Create(ServerTypes.Challenge iChallenge, int iScore, ST.Event<ServerAPI> iCallback = null)
        {
            UpdateStageScore aAPI = new UpdateStageScore();
            aAPI.Initialize(iChallenge, iScore, iCallback);
            return aAPI;
        }

        public bool Initialize(ServerTypes.Challenge iChallenge, int iScore, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            // All three values come from the Challenge, so the stage in the path is the one that
            // Challenge holds rather than one passed separately; iChallenge must be non-null.
            mStageID = iChallenge.GetStageID();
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
            return string.Format("/m_stages/{0}/update", mStageID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // Score and credentials go in the body while the stage ID is in the path: stage 101
            // with score 3000 posts to /m_stages/101/update.
            aParameters.AddInt("score", mScore);
            aParameters.AddInt("stage_challenge_id", mChallengeID);
            aParameters.AddString("stage_token", mToken);

            // 共通パラメータを取得
            ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
            // user_id and access_token are appended only if the ServerManager singleton exists.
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
                    // The ranking returned for this score is loaded into the reused object rather
                    // than a new one.
                    mRanking.LoadFromJSON(aMapData);
                }
            }
        }
    }

    // ステージランキング情報の取得
    public class GetStageRanking : ServerAPI
    {
        // 通信パラメータ
        private int mStageID = 0;

        // 結果
        private ServerTypes.Ranking mRanking = new ServerTypes.Ranking();

        // コンストラクタ
        public GetStageRanking() : base("ServerAPI.GetStageRanking", ServerAPI.Method.GET, false) { }

        // 結果の取得
        public ServerTypes.Ranking Get()
        {
            return mRanking;
        }

        // ステージランキング情報を取得します
        public static GetStageRanking Create(int iStageID, Stages.Level iLevel, ST.Event<ServerAPI> iCallback = null)
        {
            GetStageRanking aAPI = new GetStageRanking();
            aAPI.Initialize(iStageID, iLevel, iCallback);
            return aAPI;
        }

        // ステージランキング情報を取得します
        public static GetStageRanking Create(int iServerStageID, ST.Event<ServerAPI> iCallback = null)
        {
            // A lone int with an optional callback selects this overload, so the value is used
            // unchanged as a server stage ID with no level conversion.
            GetStageRanking aAPI = new GetStageRanking();
            aAPI.Initialize(iServerStageID, iCallback);
            return aAPI;
        }

        // このステージでの自分のランキングを取得
        public bool Initialize(int iStageID, Stages.Level iLevel, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            // The local stage ID and level are converted to the server's stage ID, which GetPath
            // then places in the URL.
            mStageID = ServerManager.StageToServerID(iStageID, iLevel);

            // 結果をクリア
            mRanking.Clear();

            // 初期化成功
            return true;
        }

        public bool Initialize(int iServerStageID, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            // Taken as an already converted server stage ID, so StageToServerID is not applied
            // again.
            mStageID = iServerStageID;

            // 結果をクリア
            mRanking.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/m_stages/{0}/ranking", mStageID);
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
                    // An error response skips this, leaving the ranking as cleared by Initialize.
                    mRanking.LoadFromJSON(aMapData);
                }
            }
        }
    }

    // ランキング情報の取得
    public class GetStageRankings : ServerAPI
    {
        // 通信パラメータ
        private int mStageID = 0;
        /// <summary>
        /// Nullable so that unset paging values, like a null type, are left out of the request.
        /// </summary>
        private int? mIndex = null;
        private int? mCount = null;
        private string mType = null;

        // 結果
        private List<ServerTypes.Ranking> mRankings = null;

        // コンストラクタ
        public GetStageRankings() : base("ServerAPI.GetStageRankings", ServerAPI.Method.GET, false)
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

        // ステージランキング一覧を取得します
        public static GetStageRankings Create(int iStageID, Stages.Level iLevel, int? iIndex = null, int? iCount = null, string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            GetStageRankings aAPI = new GetStageRankings();
            aAPI.Initialize(iStageID, iLevel, iIndex, iCount, iType, iCallback);
            return aAPI;
        }

        public bool Initialize(int iStageID, Stages.Level iLevel, int? iIndex = null, int? iCount = null, string iType = null, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            // Converted once here; GetPath uses the converted value, never the local stage ID.
            mStageID = ServerManager.StageToServerID(iStageID, iLevel);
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
            return string.Format("/m_stages/{0}/rankings", mStageID);
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // Each of offset, limit and type is sent only when set, so Create(id, level) with no
            // paging sends an empty parameter set.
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
                        // Null entries are skipped, so mRankings may hold fewer rankings than the
                        // response list.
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
