using ST;
using UnityEngine;

/// <summary>
/// ゲーム管理クラス
/// </summary>
public class Game : ST_Singleton<Game>,
		ISaveLoad
{
	/// <summary>
	/// キー
	/// </summary>
	private const string	KEY								= "GAME";

	private const string	KEY_IS_DISABLE_ADS				= "IsDisableAds";
	private const string	KEY_IS_LANGUAGE_QUESTION		= "IsLanguageQuestion";
	private const string	KEY_IS_REVIEW_QUESTION			= "IsReviewQuestion";
	private const string	KEY_IS_EVENT_RULE				= "IsEventRule";
	private const string	KEY_IS_SHAPE_CHANGE				= "IsShapeChange";
	private const string	KEY_IS_RECORDING				= "IsRecording";

	/// <summary>
	/// 広告除去 (bought), 広告一時非表示 (while a web view or another GUI covers the screen), and
	/// whether the banner is up now.
	/// </summary>
	private bool			mIsDisableAds;
	private bool			mIsHideAds;
	private bool			mIsShowAds;

	/// <summary>
	/// 一度だけの確認 (asked once, then kept in the save)
	/// </summary>
	private bool			mIsLanguageQuestion;
	private bool			mIsReviewQuestion;
	private bool			mIsEventRule;
	private bool			mIsShapeChange;
	private bool			mIsRecording;

	/// <summary>
	/// 装備能力の範囲: the tables pass every item's stat to both setters, so each setter keeps the
	/// running minimum or maximum.
	/// </summary>
	private float			mEquipmentSpeedMin;
	private float			mEquipmentSpeedMax;
	private float			mEquipmentAccelMin;
	private float			mEquipmentAccelMax;
	private float			mEquipmentTurnSpeedMin;
	private float			mEquipmentTurnSpeedMax;
	private float			mEquipmentTrickPowerMin;
	private float			mEquipmentTrickPowerMax;

	/// <summary>
	/// 読み込み
	/// </summary>
	void
	ISaveLoad.Load( ST_GameData iGameData )
	{
		mIsDisableAds = iGameData.GetBool( KEY_IS_DISABLE_ADS, false );
		mIsLanguageQuestion = iGameData.GetBool( KEY_IS_LANGUAGE_QUESTION, false );
		mIsReviewQuestion = iGameData.GetBool( KEY_IS_REVIEW_QUESTION, false );
		mIsEventRule = iGameData.GetBool( KEY_IS_EVENT_RULE, false );
		mIsShapeChange = iGameData.GetBool( KEY_IS_SHAPE_CHANGE, false );
		mIsRecording = iGameData.GetBool( KEY_IS_RECORDING, false );
	}

	/// <summary>
	/// 保存
	/// </summary>
	void
	ISaveLoad.Save( ST_GameData iGameData )
	{
		iGameData.SetBool( KEY_IS_DISABLE_ADS, mIsDisableAds );
		iGameData.SetBool( KEY_IS_LANGUAGE_QUESTION, mIsLanguageQuestion );
		iGameData.SetBool( KEY_IS_REVIEW_QUESTION, mIsReviewQuestion );
		iGameData.SetBool( KEY_IS_EVENT_RULE, mIsEventRule );
		iGameData.SetBool( KEY_IS_SHAPE_CHANGE, mIsShapeChange );
		iGameData.SetBool( KEY_IS_RECORDING, mIsRecording );
	}

	/// <summary>
	/// リセット前処理
	/// </summary>
	void
	ISaveLoad.ResetBegin( ST_GameData iGameData )
	{
	}

	/// <summary>
	/// リセット後処理
	/// </summary>
	void
	ISaveLoad.ResetEnd( ST_GameData iGameData )
	{
	}

	public bool
	IsDisableAds()
	{
		return mIsDisableAds;
	}

	public void
	SetDisableAds( bool iIs )
	{
		mIsDisableAds = iIs;
		UpdateAds();
	}

	public void
	SetHideAds( bool iIs )
	{
		mIsHideAds = iIs;
		UpdateAds();
	}

	/// <summary>
	/// 広告の更新: the banner is up unless ads are bought off, hidden, or a full-screen ad or a
	/// movie is playing.
	/// </summary>
	public void
	UpdateAds()
	{
		Native wNative = ST_Singleton<Native>.GetInstance();
		bool wIsShowAds = !mIsDisableAds && !mIsHideAds && !wNative.IsFullScreenAds() && !ST_Singleton<MovieManager>.GetInstance().IsPlaying();

		if( wIsShowAds == mIsShowAds )
		{
			return;
		}

		mIsShowAds = wIsShowAds;
		if( mIsShowAds )
		{
			wNative.InitializeBanner();
		}
		else
		{
			wNative.TerminateBanner();
		}
	}

	public bool		IsLanguageQuestion()				{ return mIsLanguageQuestion; }
	public void		SetLanguageQuestion( bool iIs )		{ mIsLanguageQuestion = iIs; }
	public bool		IsReviewQuestion()					{ return mIsReviewQuestion; }
	public void		SetReviewQuestion( bool iIs )		{ mIsReviewQuestion = iIs; }
	public bool		IsEventRule()						{ return mIsEventRule; }
	public void		SetEventRule( bool iIs )			{ mIsEventRule = iIs; }
	public bool		IsShapeChange()						{ return mIsShapeChange; }
	public void		SetShapeChange( bool iIs )			{ mIsShapeChange = iIs; }
	public bool		IsRecording()						{ return mIsRecording; }
	public void		SetRecording( bool iIs )			{ mIsRecording = iIs; }

	public float	GetEquipmentSpeedMin()						{ return mEquipmentSpeedMin; }
	public void		SetEquipmentSpeedMin( float iValue )		{ mEquipmentSpeedMin = Mathf.Min( mEquipmentSpeedMin, iValue ); }
	public float	GetEquipmentSpeedMax()						{ return mEquipmentSpeedMax; }
	public void		SetEquipmentSpeedMax( float iValue )		{ mEquipmentSpeedMax = Mathf.Max( mEquipmentSpeedMax, iValue ); }
	public float	GetEquipmentAccelMin()						{ return mEquipmentAccelMin; }
	public void		SetEquipmentAccelMin( float iValue )		{ mEquipmentAccelMin = Mathf.Min( mEquipmentAccelMin, iValue ); }
	public float	GetEquipmentAccelMax()						{ return mEquipmentAccelMax; }
	public void		SetEquipmentAccelMax( float iValue )		{ mEquipmentAccelMax = Mathf.Max( mEquipmentAccelMax, iValue ); }
	public float	GetEquipmentTurnSpeedMin()					{ return mEquipmentTurnSpeedMin; }
	public void		SetEquipmentTurnSpeedMin( float iValue )	{ mEquipmentTurnSpeedMin = Mathf.Min( mEquipmentTurnSpeedMin, iValue ); }
	public float	GetEquipmentTurnSpeedMax()					{ return mEquipmentTurnSpeedMax; }
	public void		SetEquipmentTurnSpeedMax( float iValue )	{ mEquipmentTurnSpeedMax = Mathf.Max( mEquipmentTurnSpeedMax, iValue ); }
	public float	GetEquipmentTrickPowerMin()					{ return mEquipmentTrickPowerMin; }
	public void		SetEquipmentTrickPowerMin( float iValue )	{ mEquipmentTrickPowerMin = Mathf.Min( mEquipmentTrickPowerMin, iValue ); }
	public float	GetEquipmentTrickPowerMax()					{ return mEquipmentTrickPowerMax; }
	public void		SetEquipmentTrickPowerMax( float iValue )	{ mEquipmentTrickPowerMax = Mathf.Max( mEquipmentTrickPowerMax, iValue ); }

	/// <summary>
	/// 初期化: the Main scene's object boots the game. The framework comes first (Game registers
	/// with ST_GameData); then the singletons nothing else creates, each after those its
	/// Initialize uses: Game before the tables that fill the equipment ranges (Boards, Wears,
	/// Necklaces), ST_PurchaseManager before Products, ST_UIManager before SocialManager; then the
	/// save data is loaded (ServerManager's load asks SocialManager for the user), the scenes are
	/// registered, the SDK is set up from the settings and the title is requested.
	/// </summary>
	protected override void
	Initialize()
	{
		STFramework.Initialize();
		ST.Debug.Log( "Game::Initialize() framework up" );

		mIsDisableAds = false;
		mIsHideAds = false;
		mIsShowAds = false;

		mIsLanguageQuestion = false;
		mIsReviewQuestion = false;
		mIsEventRule = false;
		mIsShapeChange = false;
		mIsRecording = false;

		// Each range starts empty, so the first stat passed sets both ends.
		mEquipmentSpeedMin = float.MaxValue;
		mEquipmentSpeedMax = float.MinValue;
		mEquipmentAccelMin = float.MaxValue;
		mEquipmentAccelMax = float.MinValue;
		mEquipmentTurnSpeedMin = float.MaxValue;
		mEquipmentTurnSpeedMax = float.MinValue;
		mEquipmentTrickPowerMin = float.MaxValue;
		mEquipmentTrickPowerMax = float.MinValue;

		ST_GameData.GetInstance().Register( KEY, this );

		ST.Unity.CreateComponent<GamePlayer>( "GamePlayer" );
		ST.Unity.CreateComponent<TutorialManager>( "TutorialManager" );
		ST.Unity.CreateComponent<Surfers>( "Surfers" );
		ST.Unity.CreateComponent<Boards>( "Boards" );
		ST.Unity.CreateComponent<Stages>( "Stages" );
		ST.Unity.CreateComponent<Wears>( "Wears" );
		ST.Unity.CreateComponent<Necklaces>( "Necklaces" );
		ST.Unity.CreateComponent<AirTricks>( "AirTricks" );
		ST.Unity.CreateComponent<AirTurns>( "AirTurns" );
		ST.Unity.CreateComponent<AirTrickRatings>( "AirTrickRatings" );
		ST.Unity.CreateComponent<Achievements>( "Achievements" );
		ST.Unity.CreateComponent<DailyBonuses>( "DailyBonuses" );
		ST.Unity.CreateComponent<InviteRewards>( "InviteRewards" );
		ST.Unity.CreateComponent<Products>( "Products" );
		ST.Unity.CreateComponent<MovieManager>( "MovieManager" );
		ST.Unity.CreateComponent<Native>( "Native" );
		ST.Unity.CreateComponent<MapManager>( "MapManager" );
		ST.Unity.CreateComponent<ServerManager>( "ServerManager" );
		ST.Unity.CreateComponent<SocialManager>( "SocialManager" );
		ST.Unity.CreateComponent<FacebookManager>( "FacebookManager" );
		ST.Unity.CreateComponent<FriendManager>( "FriendManager" );
		ST.Unity.CreateComponent<GiftManager>( "GiftManager" );
		ST.Unity.CreateComponent<RALRANOR.EventManager>( "EventManager" );

		ST_GameData.GetInstance().Load();

		ST_SceneManager wSceneManager = ST_SceneManager.GetInstance();
		wSceneManager.RegisterScene<Scene_Title>( Scene.TITLE );
		wSceneManager.RegisterScene<Scene_Credit>( Scene.CREDIT );
		wSceneManager.RegisterScene<Scene_Home>( Scene.HOME );
		wSceneManager.RegisterScene<Scene_Custom>( Scene.CUSTOM );
		wSceneManager.RegisterScene<Scene_Surfing>( Scene.SURFING );

		ST_Settings wSettings = ST_Settings.GetInstance();
		Cyvanix.AppSteroid.FAS.ProvisioningEndPoint = wSettings.FASProvisioningEndPoint;
		Cyvanix.AppSteroid.FAS.Init( null, wSettings.FASUuid, wSettings.FASAppSecretKey, Cyvanix.AppSteroid.FAS.ProvisioningEnvironment.Production );

		wSceneManager.RequestScene( Scene.TITLE );
	}
}
