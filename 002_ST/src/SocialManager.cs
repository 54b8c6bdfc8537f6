/*
 * Holds the social session state and drives the connecting indicator. It stores the server
 * version, current user, season and ranking points that the SocialAPIs operations write, and
 * derives the rank from the points using RANKING_POINTS. It compares the dotted version string
 * against the built-in VERSION. Initialize builds a locator under the UI manager, and Update shows
 * the connecting display there while a request runs.
 */
using SocialAPIs;
using ST;
using UnityEngine;

/// <summary>
/// ソーシャルマネージャ.
/// </summary>
public class SocialManager : ST_APIManager<SocialManager>
{
	/// ゲームプラットフォーム.
	public const Platform GAME_PLATFORM = Platform.google;
	/// 接続中表示のパス.
	public const string CONNECTING_PATH = "UI_Production_Connection";
	/// <summary>
	/// 接続中表示のサイズ.
	/// </summary>
	public static readonly Vector2 CONNECTING_SIZE = new Vector2(160f, 24f);
	/// <summary>
	/// ランキングのポイント.
	/// </summary>
	public static readonly int[] RANKING_POINTS = new int[]{ 0, 50, 500, 1000, 2500, 3500, 5000, 7000 };
	/// バージョン.
	private const string VERSION = "1.0.0";
	
	private string mVersion;
	private ServerTypes.User mMyself;
	private ServerTypes.Season mSeason;
	private int mRankingPoint;
	private Transform mLocator;
	private Transform mConnecting;
	
	public void SetVersion(string iVersion) {
		mVersion = iVersion;
	}
	
	public string GetVersion() {
		return mVersion;
	}
	
	public int GetVersion(int iIndex) {
		return GetVersion(mVersion, iIndex);
	}
	
	/// <summary>
	/// Compares component iIndex of the stored version with the same component of VERSION. A
	/// missing component gives -1, so an unset version never matches.
	/// </summary>
	public bool IsVersion(int iIndex) {
		return GetVersion(iIndex) == GetVersion(VERSION, iIndex);
	}
	
	/// <summary>
	/// 接続しているかどうかを返します.
	/// </summary>
	/// <returns><c>true</c> 接続しているなら, <c>false</c> それ以外.</returns>
	public bool IsConnected() {
		return mMyself != null;
	}
	
	/// <summary>
	/// 自分をセットします.
	/// </summary>
	/// <param name="iUser">I user.</param>
	public void SetMyself(ServerTypes.User iUser) {
		mMyself = iUser;
	}
	
	/// <summary>
	/// 自分を取得.
	/// </summary>
	/// <returns>自分.</returns>
	public ServerTypes.User GetMyself() {
		return mMyself;
	}
	
	/// <summary>
	/// シーズンをセットします.
	/// </summary>
	/// <param name="iSeason">シーズン</param>
	public void SetSeason(ServerTypes.Season iSeason) {
		mSeason = iSeason;
	}

	/// <summary>
	/// シーズンを取得します.
	/// </summary>
	/// <returns>The season.</returns>
	public ServerTypes.Season GetSeason() {
		return mSeason;
	}

	/// <summary>
	/// ランキングポイントをセットします.
	/// </summary>
	/// <param name="iPoint">ランキングポイント</param>
	public void SetRankingPoint(int iPoint) {
		mRankingPoint = iPoint;
	}
	
	/// <summary>
	/// ランキングポイントを取得します.
	/// </summary>
	/// <returns>ランキングポイント</returns>
	public int GetRankingPoint() {
		return mRankingPoint;
	}
	
	/// <summary>
	/// 自分のランキングを取得します.
	/// </summary>
	/// <returns>自分のランキング.</returns>
	public UserRank GetUserRank() {
		return GetUserRank(mRankingPoint);
	}
	
	/// <summary>
	/// ランキングが上がるまでに必要なランキングポイントを取得します.
	/// </summary>
	/// <returns>ランキングが上がるまでに必要なランキングポイント.</returns>
	public int GetNextRankingPoint() {
		return GetNextRankingPoint(GetUserRank());
	}

	/// <summary>
	/// This is true only when the first three components all match: "1.0.0" matches, while "1.0.1"
	/// or "1.0" does not.
	/// </summary>
	public bool IsVersion() {
		for (int aIndex = 0; aIndex < 3; aIndex++) {
			if (!IsVersion(aIndex)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 指定されたバージョンとインデックスに相当するバージョン値を取得します.
	/// </summary>
	/// <returns>バージョン値.</returns>
	/// <param name="iVersion">バージョン</param>
	/// <param name="iIndex">インデックス</param>
	public static int GetVersion(string iVersion, int iIndex) {
		// Splits the string on '.' and parses the chosen part. For "1.2.3", index 1 gives 2 and
		// index 3 gives -1. A part that is not a number gives 0, because int.TryParse writes 0 to
		// its out argument on failure.
		int aResult = -1;
		if (iVersion != null) {
			string[] aVersion = iVersion.Split('.');
			if (0 <= iIndex && iIndex < aVersion.Length) {
				int.TryParse(aVersion[iIndex], out aResult);
			}
		}
		return aResult;
	}
	
	/// <summary>
	/// ランキングポイントから自分のランキングを取得します.
	/// </summary>
	/// <returns>自分のランキング.</returns>
	/// <param name="iPoint">ランキングポイント</param>
	public static UserRank GetUserRank(int iPoint) {
		// Scans the thresholds from the highest down to index 1 and returns the first rank the
		// points reach. For example, 600 points stop at 500, giving rank 2, and 7000 or more gives
		// rank 7. Points under 50 fall through to NONE.
		for (int aRank = RANKING_POINTS.Length - 1; 0 < aRank; aRank--) {
			if (iPoint >= RANKING_POINTS[aRank]) {
				return (UserRank)aRank;
			}
		}
		return UserRank.NONE;
	}
	
	/// <summary>
	/// ランキングが上がるまでに必要なランキングポイントを取得します.
	/// </summary>
	/// <returns>ランキングが上がるまでに必要なランキングポイント</returns>
	/// <param name="iRank">現在のランキング</param>
	public static int GetNextRankingPoint(UserRank iRank) {
		// Returns the next rank's threshold, not the points still missing, so rank 2 gives 1000.
		// From rank 7 the index becomes 8, past the end of the table, so 0 is returned.
		int aRank = (int)iRank + 1;
		if (aRank >= RANKING_POINTS.Length) {
			return 0;
		}
		return RANKING_POINTS[aRank];
	}

	protected override void Initialize() {
		base.Initialize();
		mVersion = null;
		mMyself = null;
		mRankingPoint = 0;
		mLocator = null;
		mConnecting = null;
		
		Vector2 aBasedResolution = ST_Settings.GetInstance().BasedResolution;
		Vector3 aPosition = new Vector3(aBasedResolution.x * 0.5f, -aBasedResolution.y * 0.5f, -510.0f);
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		Transform aAnchor = new GameObject("ConnectingAnchor").transform;
		aAnchor.parent = aUIManager.transform;
		aAnchor.localPosition = aPosition;
		aAnchor.localRotation = Quaternion.identity;
		aAnchor.localScale = Vector3.one;
		
		mLocator = new GameObject("ConnectingLocator").transform;
		mLocator.gameObject.AddComponent<BRIMEVO_ResolutionAdjustment>();
		mLocator.parent = aAnchor;
		// The locator sits half of CONNECTING_SIZE, (-80, 12), from the anchor, and Update creates
		// the connecting display under it.
		mLocator.localPosition = new Vector3(-CONNECTING_SIZE.x * 0.5f, CONNECTING_SIZE.y * 0.5f, 0.0f);
		mLocator.localRotation = Quaternion.identity;
		mLocator.localScale = Vector3.one;
	}
	
	private void Update() {
		SocialAPI aAPI = GetCurrent<SocialAPI>();
		// The indicator shows while this manager is running an API that asks for it, or while the
		// ServerManager is running.
		bool aIsConnecting = IsRunning() && aAPI != null && aAPI.IsShowConnecting();
		aIsConnecting = aIsConnecting || ST_Singleton<ServerManager>.GetInstance().IsRunning();
		if (aIsConnecting) {
			if (mConnecting == null) {
				// The display is created only once and kept for as long as connecting lasts.
				mConnecting = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(CONNECTING_PATH, mLocator);
			}
		}
		else {
			Unity.DestroyGameObject(ref mConnecting);
		}
	}
}
