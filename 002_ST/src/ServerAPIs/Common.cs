/*
 * Defines requests for four server calls: achievements for an event, the inbox gift list, claiming
 * one gift, and starting a stage challenge. Each class runs the same cycle. Create builds an
 * instance and calls Initialize, which runs the base ServerAPI initialization with the callback,
 * stores the request inputs and empties the result holder. GetPath and GetParameters then shape
 * the request, and OnReceive fills the result from the response. Result holders are created once
 * per instance, so calling Initialize again on the same instance wipes earlier results. The
 * Challenge loaded by CreateChallenge is the type whose challenge ID and token the score-update
 * requests read.
 */
using System.Collections.Generic;

namespace ServerAPIs
{
    #region アチーブ取得

    // アチーブ情報の取得
    public class GetAchievements : ServerAPI
    {
        // 通信パラメータ
        private long mEventID = 0;

        // 結果
        private List<ServerTypes.Achievement> mAchievements = null;

        // コンストラクタ
        public GetAchievements() : base("ServerAPI.GetAchievements", ServerAPI.Method.GET, false)
        {
            // The list is created once here and afterwards only cleared, so Get always hands out
            // this same list object; a caller holding it will see it emptied when Initialize runs
            // again.
            mAchievements = new List<ServerTypes.Achievement>();
        }

        // 結果の取得
        public List<ServerTypes.Achievement> Get()
        {
            return mAchievements;
        }

        // アチーブ情報を取得します
        public static GetAchievements Create(long iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            GetAchievements aAPI = new GetAchievements();
            // The boolean from Initialize is not checked here, so the instance is returned whether
            // or not base initialization succeeded.
            aAPI.Initialize(iEventID, iCallback);
            return aAPI;
        }

        public bool Initialize(long iEventID, ST.Event<ServerAPI> iCallback = null)
        {
            // With a single ST.Event argument this resolves to the base class Initialize, because
            // the long overload cannot take a callback; on false, mEventID and the previous
            // results are left untouched.
            if (!Initialize(iCallback))
            {
                return false;
            }

            mEventID = iEventID;

            // 結果をクリア
            mAchievements.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/m_achievements";
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // The event ID is the only parameter; on an instance never initialized with an ID it
            // is sent as 0.
            aParameters.AddLong("m_event_id", mEventID);

            // 通信パラメータの生成成功
            return aParameters;
        }

        // 受信
        protected override void OnReceive(ST.JSONParameters iParameters)
        {
            // Parsing depends only on the m_achievements key; an absent key or a null list leaves
            // the result list empty.
            if (iParameters.Is("m_achievements"))
            {
                ST.JSONList aListData = iParameters.GetList("m_achievements");
                if (aListData != null)
                {
                    // リストの数分追加
                    for (int i = aListData.GetCount(), j = 0; j < i; j++)
                    {
                        // The entry count is read once before the loop, and null entries are
                        // skipped rather than added, so a list of three maps with a null in the
                        // middle yields two Achievement objects.
                        ST.JSONMap aMapData = aListData.GetMap(j);
                        if (aMapData == null)
                        {
                            continue;
                        }

                        mAchievements.Add(new ServerTypes.Achievement(aMapData));
                    }
                }
            }
        }
    }

    #endregion


    #region 受信ボックス

    // 受信ボックス情報の取得
    public class GetInboxGifts : ServerAPI
    {
        // 結果
        private List<ServerTypes.Gift> mGifts = null;

        // コンストラクタ
        public GetInboxGifts() : base("ServerAPI.GetInboxGifts", ServerAPI.Method.GET, false)
        {
            mGifts = new List<ServerTypes.Gift>();
        }

        // 結果の取得
        public List<ServerTypes.Gift> Get()
        {
            return mGifts;
        }

        // 受信ボックス情報を取得します
        public static GetInboxGifts Create(ST.Event<ServerAPI> iCallback = null)
        {
            GetInboxGifts aAPI = new GetInboxGifts();
            aAPI.Initialize(iCallback);
            return aAPI;
        }

        /// <summary>
        /// Declared with new because its signature matches the base Initialize; it must call
        /// base.Initialize explicitly, since an unqualified call with one callback would resolve to
        /// this same method and recurse.
        /// </summary>
        public new bool Initialize(ST.Event<ServerAPI> iCallback = null)
        {
            if (!base.Initialize(iCallback))
            {
                return false;
            }

            // 結果をクリア
            mGifts.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/gifts";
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
            // An error response returns before this point, so mGifts stays as empty as Initialize
            // left it.
            if (iParameters.Is("gifts"))
            {
                ST.JSONList aListData = iParameters.GetList("gifts");
                if (aListData != null)
                {
                    // リストの数分追加
                    for (int i = aListData.GetCount(), j = 0; j < i; j++)
                    {
                        // Null entries are skipped, so mGifts can be shorter than the list in the
                        // response.
                        ST.JSONMap aMapData = aListData.GetMap(j);
                        if (aMapData == null)
                        {
                            continue;
                        }

                        mGifts.Add(new ServerTypes.Gift(aMapData));
                    }
                }
            }
        }
    }

    // ギフト受信
    public class ReceiveGift : ServerAPI
    {
        // 結果
        private ServerTypes.Gift mGift = new ServerTypes.Gift();

        // コンストラクタ
        public ReceiveGift() : base("ServerAPI.ReceiveGift", ServerAPI.Method.POST, false) { }

        // 結果の取得
        public ServerTypes.Gift GetGift()
        {
            // Returns mGift itself, the object that Initialize resets and OnReceive reloads.
            return mGift;
        }

        // 受信ボックスのギフトを受け取ります
        public static ReceiveGift Create(ServerTypes.Gift iGift, ST.Event<ServerAPI> iCallback = null)
        {
            ReceiveGift aAPI = new ReceiveGift();
            aAPI.Initialize(iGift, iCallback);
            return aAPI;
        }

        /// <summary>
        /// For callers that only know the gift ID; it ends in the same state as the Gift overload,
        /// which also keeps nothing but the ID.
        /// </summary>
        public static ReceiveGift Create(long iID, ST.Event<ServerAPI> iCallback = null)
        {
            ReceiveGift aAPI = new ReceiveGift();
            aAPI.Initialize(iID, iCallback);
            return aAPI;
        }

        // ギフトを受け取る
        public bool Initialize(ServerTypes.Gift iGift, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            // Only the ID is taken from iGift and every other field of mGift is cleared; iGift
            // must be non-null because GetID is called on it.
            mGift.Clear();
            mGift.SetID(iGift.GetID());

            // 初期化成功
            return true;
        }

        public bool Initialize(long iID, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            mGift.Clear();
            mGift.SetID(iID);

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return string.Format("/gifts/{0}/update", mGift.GetID());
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
            // On success the server's gift map is loaded into mGift in place, replacing the
            // ID-only object built by Initialize.
            if (iParameters.Is("gift"))
            {
                ST.JSONMap aMapData = iParameters.GetMap("gift");
                if (aMapData != null)
                {
                    mGift.LoadFromJSON(aMapData);
                }
            }
        }
    }

    #endregion


    #region チャレンジ作成

    // チャレンジ情報の作成
    public class CreateChallenge : ServerAPI
    {
        // 通信パラメータ
        private int mStageID = 0;

        // 結果
        private ServerTypes.Challenge mChallenge = new ServerTypes.Challenge();

        // コンストラクタ
        public CreateChallenge() : base("ServerAPI.CreateChallenge", ServerAPI.Method.POST, false) { }

        // 結果の取得
        public ServerTypes.Challenge GetChallenge()
        {
            return mChallenge;
        }

        // チャレンジ情報を作成します
        public static CreateChallenge Create(int iStageID, ST.Event<ServerAPI> iCallback = null)
        {
            CreateChallenge aAPI = new CreateChallenge();
            aAPI.Initialize(iStageID, iCallback);
            return aAPI;
        }

        public bool Initialize(int iStageID, ST.Event<ServerAPI> iCallback = null)
        {
            if (!Initialize(iCallback))
            {
                return false;
            }

            // The stage ID travels in the request body as m_stage_id, not in the path.
            mStageID = iStageID;

            // 結果をクリア
            mChallenge.Clear();

            // 初期化成功
            return true;
        }

        // 通信パス生成
        protected override string GetPath()
        {
            // パス生成
            return "/stage_challenges";
        }

        // 通信パラメータ生成
        protected override ST.JSONParameters GetParameters()
        {
            ST.JSONParameters aParameters = new ST.JSONParameters();

            // クリア
            aParameters.Clear();

            // 共通パラメータを取得
            ServerManager aServer = ST_Singleton<ServerManager>.GetInstance();
            // User ID, access token and the stage ID are all added only when the ServerManager
            // singleton exists; without it the body carries no parameters.
            if (aServer != null)
            {
                ServerTypes.CommonParams aCommon = aServer.GetCommonParams();

                aParameters.AddLong("user_id", aCommon.GetUserID());
                aParameters.AddString("access_token", aCommon.GetAccessToken());
                aParameters.AddInt("m_stage_id", mStageID);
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

            if (iParameters.Is("stage_challenge"))
            {
                ST.JSONMap aMapData = iParameters.GetMap("stage_challenge");
                if (aMapData != null)
                {
                    // The loaded Challenge carries the challenge ID and token that
                    // UpdateStageScore and UpdateEventScore read in their Initialize methods.
                    mChallenge.LoadFromJSON(aMapData);
                }
            }
        }
    }

    #endregion
}
