using Facebook;
using ST;

/// @defgroup Facebook
/// @{

/// <summary>
/// Facebook情報取得通信マネージャ.
/// </summary>
public class FacebookManager : ST_APIManager<FacebookManager>
{
	public event Event<bool>	OnHide=(bool iIs)=>{};							///< Hideイベント.

	/// <summary>
	/// {0} is the user ID; icons are requested at 84 by 84 pixels.
	/// </summary>
	private	const string		FORMAT_FACEBOOK_ICON_URL="https://graph.facebook.com/{0}/picture?width=84&height=84";	///< アイコンURLフォーマット

	private	bool					mIsInitialize;									///< 初期化済み判定.
	private	FacebookTypes.User		mMyself;										///< 自分の情報.
	private	DownloadTextureCache	mIcons;											///< アイコンリスト.

	/// <summary>
	/// Facebook初期化済み判定.
	/// </summary>
	/// <returns>初期化済み判定</returns>
	public	bool	Is()	{ return mIsInitialize; }
	/// <summary>
	/// Facebookのログイン判定.
	/// </summary>
	/// <returns>ログイン判定</returns>
	public	bool	IsLoggedIn()	{ return FB.IsLoggedIn; }
	/// <summary>
	/// 自分情報の設定.
	/// </summary>
	/// <param name="iUser">自分</param>
	public	void			SetMyself(FacebookTypes.User iUser)	{ mMyself=iUser; }
	/// <summary>
	/// 自分情報の取得.
	/// </summary>
	/// <returns>自分</returns>
	public	FacebookTypes.User	GetMyself()	{ return mMyself; }
	/// <summary>
	/// ユーザアイコン画像の取得.
	/// </summary>
	/// <param name="iUserID">ユーザID</param>
	/// <returns>アイコン画像</returns>
	public	UnityEngine.Texture	LoadIcon(string iUserID)
	{
		// Cached by URL, so repeat calls for the same user reuse one download.
		return	mIcons.LoadTexture(string.Format(FORMAT_FACEBOOK_ICON_URL,iUserID));
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected	override	void Initialize()
	{
		base.Initialize();
		mIsInitialize=false;
		mMyself=null;
		mIcons=new DownloadTextureCache();
		mIcons.SetMonoBehaviour(this);
		// An exception from init is swallowed; mIsInitialize then stays false, which callers check
		// through Is().
		try
		{
			FB.Init(OnInitializeComplete,OnHideUnity,null);
		}
		catch
		{
		}
	}

	/// <summary>
	/// 初期化完了通知.
	/// </summary>
	private void OnInitializeComplete()
	{
		// Only this callback marks the SDK ready.
		mIsInitialize=true;
	}

	/// Unity上でゲームがHideになったとき.
	private void OnHideUnity(bool iIsShow)
	{
		if (OnHide!=null)	OnHide(iIsShow);
	}
}
