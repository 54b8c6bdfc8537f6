using UnityEngine;

/// <summary>
/// 装備です。
/// </summary>
public class Wears : ST_Singleton<Wears>, ST.ISaveLoad {
	// ========================================
	// const&static
	/// <summary>
	/// 名称リソースキーフォーマットです。
	/// </summary>
	private const string NAME_FORMAT = "Wear_Name_{0:000}";
	/// <summary>
	/// 説明リソースキーフォーマットです。
	/// </summary>
	private const string DESCRIPTION_FORMAT = "Wear_Description_{0:000}";
	/// <summary>
	/// 装備リソースパスフォーマットです。
	/// </summary>
	private const string RESOURCE_PATH_FORMAT = "Wears/Wear_{0:000}_{1:000}";
	/// <summary>
	/// キーです。
	/// </summary>
	private const string KEY = "WERS";
	/// <summary>
	/// 装備のキーフォーマットです。
	/// </summary>
	private const string FORMAT_WEAR_PREFIX = "Wear_{0:000}";
	/// <summary>
	/// 解放されているかどうかのキーです。
	/// </summary>
	private const string KEY_IS_UNLOCKED = "IsUnlocked";

	// ========================================
	// members
	/// <summary>
	/// XML。
	/// </summary>
	private WearsXML mXML;
	/// <summary>
	/// 装備の辞書。
	/// </summary>
	private ST.IdentifiableMap<int,Wear> mWearMap;

	// ========================================
	// function
	/// <summary>
	/// ロードします。
	/// </summary>
	/// <param name="iGameData">ゲームデータです。</param>
	void ST.ISaveLoad.Load( ST_GameData iGameData )
	{
		foreach( Wear _Wear in this.GetWears() ) {
			string _Prefix = string.Format( FORMAT_WEAR_PREFIX, _Wear.ID );
			// With no saved value, only wear ID 1 starts unlocked.
			_Wear.SetUnlocked( iGameData.GetBool( _Prefix, KEY_IS_UNLOCKED, ( _Wear.ID == 1 ) ) );
		}
	}
	/// <summary>
	/// セーブします。
	/// </summary>
	/// <param name="iGameData">ゲームデータです。</param>
	void ST.ISaveLoad.Save( ST_GameData iGameData )
	{
		// Nothing is saved until the CUSTOM tutorial phase ends, so earlier unlocks live only in
		// memory.
		if( !TutorialManager.GetInstance().IsFinish( TutorialPhase.CUSTOM ) ) {
			return;
		}

		foreach( Wear _Wear in this.GetWears() ) {
			string _Prefix = string.Format( FORMAT_WEAR_PREFIX, _Wear.ID );
			// Saves IsUnlocked(), so while the debug unlock-all is on, every wear is saved as
			// unlocked.
			iGameData.SetBool( _Prefix, KEY_IS_UNLOCKED, _Wear.IsUnlocked() );
		}
	}
	/// <summary>
	/// リセット開始時の処理です。
	/// </summary>
	/// <param name="iGameData">ゲームデータです。</param>
	void ST.ISaveLoad.ResetBegin( ST_GameData iGameData )
	{
		// do nothing.
	}
	/// <summary>
	/// リセット終了時の処理です。
	/// </summary>
	/// <param name="iGameData">ゲームデータです。</param>
	void ST.ISaveLoad.ResetEnd( ST_GameData iGameData )
	{
		// do nothing.
	}
	/// <summary>
	/// 装備のリストを取得します。
	/// </summary>
	/// <returns>装備リストです。</returns>
	public Wear[] GetWears() { return mXML.List; }
	/// <summary>
	/// 装備を取得します。
	/// </summary>
	/// <param name="iWearID">装備IDです。</param>
	/// <returns>装備です。</returns>
	public Wear GetWear( int iWearID )
	{
		// An unknown ID returns null instead of throwing.
		return this.mWearMap.ContainsKey( iWearID ) ? this.mWearMap[iWearID] : null;
	}
	/// <summary>
	/// 名前を取得します。
	/// </summary>
	/// <param name="iID">ID。</param>
	/// <returns>名前。</returns>
	public static string GetName( int iID ) {
		return global::ST_GameStrings.GetInstance().GetString( string.Format( NAME_FORMAT, iID ) );
	}
	/// <summary>
	/// 説明を取得します。
	/// </summary>
	/// <param name="iID">ID。</param>
	/// <returns>説明。</returns>
	public static string GetDescription( int iID ) {
		return global::ST_GameStrings.GetInstance().GetString( string.Format( DESCRIPTION_FORMAT, iID ) );
	}
	/// <summary>
	/// リソースを取得します。
	/// </summary>
	/// <param name="iSurferID">サーファーのID。</param>
	/// <param name="iID">装備のID。</param>
	/// <returns>リソース。</returns>
	public static T_TYPE GetResource<T_TYPE>( int iSurferID, int iID ) where T_TYPE : Object {
		return ST.Resources.Get<T_TYPE>( GetResourcePath( iSurferID, iID ) );
	}
	/// <summary>
	/// リソースのパスを取得します。
	/// </summary>
	/// <param name="iSurferID">サーファーのID。</param>
	/// <param name="iID">装備のID。</param>
	/// <returns>リソースのパス。</returns>
	public static string GetResourcePath( int iSurferID, int iID ) {
		return string.Format( RESOURCE_PATH_FORMAT, iSurferID, iID );
	}
	/// <summary>
	/// 最大装備IDを取得します。
	/// </summary>
	/// <returns>最大装備のID。</returns>
	public int GetMaxID() {
		// Starts from 0, so an empty list or only negative IDs give 0.
		int _MaxID = 0;
		foreach( Wear _Wear in this.GetWears() ) {
			if( _MaxID < _Wear.ID ) {
				_MaxID = _Wear.ID;
			}
		}
		return _MaxID;
	}

	// ========================================
	// base function
	/// <summary>
	/// 初期化します。
	/// </summary>
	protected override void Initialize() {
		this.mXML = ST.XMLManager.Get<WearsXML>( "XML/Wears.st" );
		this.mWearMap = new ST.IdentifiableMap<int,Wear>( this.mXML.List );

		Game _Game = Game.GetInstance();
		// Each wear's stat is passed as both a min and a max candidate, so Game can work out the
		// range across all wears.
		foreach( Wear _Wear in this.mXML.List ) {
			_Game.SetEquipmentSpeedMin( _Wear.MaxSpeed );
			_Game.SetEquipmentSpeedMax( _Wear.MaxSpeed );
			_Game.SetEquipmentAccelMin( _Wear.Acceleration );
			_Game.SetEquipmentAccelMax( _Wear.Acceleration );
			_Game.SetEquipmentTurnSpeedMin( _Wear.TurnSpeed );
			_Game.SetEquipmentTurnSpeedMax( _Wear.TurnSpeed );
		}
		// Registers under "WERS". Changing the key would orphan existing saves.
		ST_GameData.GetInstance().Register( KEY, this );
	}
}
