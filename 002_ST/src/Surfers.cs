/*
 * Singleton that loads the surfer list from an XML asset, indexes it by ID, and moves each
 * surfer's unlock state, board choices, wear, necklace and board position between those Surfer
 * objects and saved game data. Initialize loads the list, builds the ID map and registers this
 * object with ST_GameData as its ISaveLoad handler under KEY, so Load and Save are called with the
 * same per-surfer entry names. Initialize must run before GetSurfers or GetSurfer, since both read
 * fields it sets. Static helpers turn a surfer ID into string keys and resource paths.
 */
using System.Collections.Generic;
using ST;
using UnityEngine;

/// <summary>
/// サーファー管理クラス
/// </summary>
public class Surfers : ST_Singleton<Surfers>,
		ISaveLoad
{
	/// <summary>
	/// 名前フォーマット
	/// </summary>
	private const string	NAME_FORMAT						= "Surfer_Name_{0:000}";
	
	/// <summary>
	/// 説明文フォーマット
	/// </summary>
	private const string	DESCRIPTION_FORMAT				= "Surfer_Description_{0:000}";
	
	/// <summary>
	/// リソース名フォーマット
	/// </summary>
	private const string	RESOURCE_PATH_FORMAT			= "Surfers/Surfer_{0:000}";
	
	/// <summary>
	/// Used by GetMenuResourcePath, like RESOURCE_PATH_FORMAT but for the menu variant of a
	/// surfer's resource.
	/// </summary>
	private const string	MENU_RESOURCE_PATH_FORMAT		= "Surfers/Surfer_Menu_{0:000}";
	
	/// <summary>
	/// キー
	/// </summary>
	private const string	KEY								= "SRFS";
	
	/// <summary>
	/// サーファーのキー
	/// </summary>
	private const string	KEY_SURFERS_SUFFIX				= "Surfer_{0:000}";
	
	/// <summary>
	/// 解放されているかどうか
	/// </summary>
	private const string	KEY_IS_UNLOCKED					= "IsUnlocked";
	
	
	/// <summary>
	/// 采タイプ
	/// </summary>
	private const string	KEY_BOARD_TYPE					= "BoardType";
	
	/// <summary>
	/// ショート采ID
	/// </summary>
	private const string	KEY_SHORT_BOARD_ID				= "ShortBoardID";
	
	/// <summary>
	/// ロング采ID
	/// </summary>
	private const string	KEY_LONG_BOARD_ID				= "LongBoardID";
	
	/// <summary>
	/// 黝采ID
	/// </summary>
	private const string	KEY_BODY_BOARD_ID				= "BodyBoardID";
	
	/// <summary>
	/// 装備ID
	/// </summary>
	private const string	KEY_WEAR_ID						= "WearID";
	
	/// <summary>
	/// ネクレスID
	/// </summary>
	private const string	KEY_NECKLACE_ID					= "NecklaceID";
	
	/// <summary>
	/// 采配置位置
	/// </summary>
	private const string	KEY_POSITION_INDEX				= "PositionIndex";

	/// <summary>
	/// XMLデータ
	/// </summary>
	private SurfersXML		mXML;



	/// <summary>
	/// サーファー（ID検索）
	/// </summary>
	private IdentifiableMap<int, Surfer>	mSurferMap;

	/// <summary>
	/// 読み込み
	/// </summary>
	void
	ISaveLoad.Load( ST_GameData iGameData )
	{
		foreach(Surfer wSurfer in this.GetSurfers())
		{
			// Entry name pads the ID to three digits, e.g. ID 7 gives "Surfer_007"; Save builds
			// the same name, so the two stay paired.
			string wEntryName = string.Format( KEY_SURFERS_SUFFIX,  wSurfer.ID );

			// With no saved value, only the surfer whose ID is 7 starts unlocked.
			wSurfer.SetUnlocked( iGameData.GetBool( wEntryName, KEY_IS_UNLOCKED,  ( wSurfer.ID == 7 ) ) );
			wSurfer.SetBoardType( iGameData.GetEnum<BoardType>( wEntryName, KEY_BOARD_TYPE, BoardType.SHORT_BOARD ) );

			// Each board type keeps its own ID, so switching board type later keeps the other
			// types' choices.
			wSurfer.SetBoardID( BoardType.SHORT_BOARD, iGameData.GetInt( wEntryName, KEY_SHORT_BOARD_ID, 1 ) );
			wSurfer.SetBoardID( BoardType.LONG_BOARD, iGameData.GetInt( wEntryName, KEY_LONG_BOARD_ID, 16 ) );
			wSurfer.SetBoardID( BoardType.BODY_BOARD, iGameData.GetInt( wEntryName, KEY_BODY_BOARD_ID, 31 ) );
			wSurfer.SetWearID( iGameData.GetInt( wEntryName, KEY_WEAR_ID, 1 ) );
			wSurfer.SetNecklaceID( iGameData.GetInt( wEntryName, KEY_NECKLACE_ID, 1 ) );
			// Default is the middle slot of Positioning: a length of 5 gives 5 / 2 = 2, and 4 also
			// gives 2 by integer division.
			wSurfer.SetPositionIndex( iGameData.GetInt( wEntryName, KEY_POSITION_INDEX, ( wSurfer.Positioning.Length / 2 ) ) );
		}
	}
	
	/// <summary>
	/// 保存
	/// </summary>
	void
	ISaveLoad.Save( ST_GameData iGameData )
	{
		// Until the CUSTOM tutorial phase is finished nothing is written, so whatever Load
		// assigned stays unsaved.
		if( TutorialManager.GetInstance().IsFinish( TutorialPhase.CUSTOM ) == false )
		{
			return;
		}
		
		foreach( Surfer wSurfer in this.GetSurfers() )
		{
			string wEntryName = string.Format( KEY_SURFERS_SUFFIX,  wSurfer.ID );
			
			// IsUnlocked also returns true while the debug unlock-all flag is set, so saving in
			// that mode stores every surfer as unlocked.
			iGameData.SetBool( wEntryName, KEY_IS_UNLOCKED, wSurfer.IsUnlocked() );
			iGameData.SetEnum( wEntryName, KEY_BOARD_TYPE, wSurfer.GetBoardType() );
			iGameData.SetInt( wEntryName, KEY_SHORT_BOARD_ID, wSurfer.GetBoardID( BoardType.SHORT_BOARD ) );
			iGameData.SetInt( wEntryName, KEY_LONG_BOARD_ID, wSurfer.GetBoardID( BoardType.LONG_BOARD ) );
			iGameData.SetInt( wEntryName, KEY_BODY_BOARD_ID, wSurfer.GetBoardID( BoardType.BODY_BOARD ) ); 
			iGameData.SetInt( wEntryName, KEY_WEAR_ID, wSurfer.GetWearID() );
			iGameData.SetInt( wEntryName, KEY_NECKLACE_ID, wSurfer.GetNecklaceID() );
			iGameData.SetInt( wEntryName, KEY_POSITION_INDEX, wSurfer.GetPositionIndex() );
		}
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

	/// <summary>
	/// サーファーを取得
	/// </summary>
	/// <returns>サーファー</returns>
	public Surfer[]
	GetSurfers()
	{
		// Returns the asset's own array, not a copy; changes to its elements change the shared
		// surfer data.
		return this.mXML.List;
	}

	/// <summary>
	/// サーファーを取得
	/// </summary>
	/// <returns>サーファー</returns>
	public Surfer
	GetSurfer( int iID )
	{
		// Returns null for an ID not in the map instead of throwing.
		return ( this.mSurferMap.ContainsKey( iID ) ) ? this.mSurferMap[iID] : null;
	}
	
	/// <summary>
	/// 名前を取得
	/// </summary>
	/// <returns>名前</returns>
	public static string
	GetName( int iID )
	{
		return ST_GameStrings.GetInstance().GetString( string.Format( NAME_FORMAT,  iID ) );
	}
	
	/// <summary>
	/// 説明を取得
	/// </summary>
	/// <returns>説明</returns>
	public static string
	GetDescription( int iID )
	{
		return ST_GameStrings.GetInstance().GetString( string.Format( DESCRIPTION_FORMAT,  iID ) );
	}

	/// <summary>
	/// リソースを取得
	/// </summary>
	/// <returns>リソース</returns>
	public static T_TYPE
	GetResource<T_TYPE>( int iID ) where T_TYPE : Object
	{
		return ST.Resources.Get<T_TYPE>( Surfers.GetResourcePath( iID ) );
	}
	
	/// <summary>
	/// メニュー用リソースを取得
	/// </summary>
	/// <returns>リソース</returns>
	public static T_TYPE
	GetMenuResource<T_TYPE>( int iID ) where T_TYPE : Object
	{
		return ST.Resources.Get<T_TYPE>( Surfers.GetMenuResourcePath( iID ) );
	}

	/// <summary>
	/// リソースパスを取得
	/// </summary>
	/// <returns>リソースパス</returns>
	public static string
	GetResourcePath( int iID )
	{
		return string.Format( RESOURCE_PATH_FORMAT, iID );
	}
	
	/// <summary>
	/// メニュー用リソースパスを取得
	/// </summary>
	/// <returns>リソースパス</returns>
	public static string
	GetMenuResourcePath( int iID )
	{
		return string.Format( MENU_RESOURCE_PATH_FORMAT, iID );
	}

	/// <summary>
	/// 解放されているかどうか
	/// </summary>
	/// <param name="iID">サーファーID</param>
	/// <returns>解放されているかどうか</returns>
	public bool
	IsUnlocked( int iID )
	{
		// The ID must be in the map, because GetSurfer gives null otherwise and the call is made
		// on that result.
		return this.GetSurfer( iID ).IsUnlocked();
	}

	/// <summary>
	/// 解放する
	/// </summary>
	/// <param name="iID">サーファーID</param>
	public void
	SetUnlocked( int iID )
	{
		// Only sets the in-memory flag; it reaches saved data on the next Save.
		this.GetSurfer( iID ).SetUnlocked( true );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void
	Initialize()
	{
		// Must run before the map is built, since the map is made from this list.
		this.mXML = ST.XMLManager.Get<SurfersXML>( "XML/Surfers.st", false );

		this.mSurferMap = new IdentifiableMap<int, Surfer>( this.mXML.List, 0 );

		// After this call, game data can hand this object to Load and Save.
		ST_GameData.GetInstance().Register( KEY, this );
	}
}
