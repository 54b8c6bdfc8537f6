/*
 * Owns the board list loaded from XML and indexes it by ID. It builds localized text keys and
 * resource paths from board IDs, and persists each board's unlock state and level index.
 * Initialize loads the list, passes every level's speed, acceleration and turn values to the Game
 * singleton, and registers itself with ST_GameData under key BOARD. Load copies saved values onto
 * the Board objects and forces three IDs unlocked. Save writes the values back once the custom
 * tutorial phase is finished.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////
// ボードのデータを管理する.
///////////////////////////////////////////////////////////////////////
public class Boards : ST_Singleton<Boards> , ST.ISaveLoad
{
	private const string NAME_FORMAT					= "Board_Name_{0:000}";
	private const string DESCRIPTION_FORMAT				= "Board_Description_{0:000}";
	private const string RESOURCE_PATH_FORMAT			= "Boards/Board_{0:000}";
	private const string FIN_RESOURCE_PATH_FORMAT		= "Fins/Fin_{0:000}_{1}";
	private const string ANIM_CONTROLLER_PATH_FORMAT	= "AnimatorControllers/{0}_{1}";


	//////////////////////////////////////////////////////////////////////////
	// 範囲【p】定数宣言.
	//////////////////////////////////////////////////////////////////////////
	private const string KEY					= "BOARD";
	private const string FORMAT_NECKLACE_PREFIX	= "Board_{0:000}";
	private const string KEY_IS_UNLOCKED		= "IsUnlocked";
	private const string KEY_LEVEL_INDEX		= "LevelIndex";


	///////////////////////////////////////////////////////////////////////
	// p•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private BoardsXML mXML;
	private ST.IdentifiableMap<int , Board> mBoardMap;



	//////////////////////////////////////////////////////////////////////////
	// ST.ISaveLoad.
	//////////////////////////////////////////////////////////////////////////
	void ST.ISaveLoad.Load( ST_GameData iGameData )
	{
		foreach( Board i in GetBoards() ) {
			// Each board has its own section, so ID 7 uses Board_007. Missing keys mean locked at
			// level 0, and SetLevelIndex clamps a saved index to the board's levels.
			string iSection = string.Format( FORMAT_NECKLACE_PREFIX, i.ID );
			i.SetUnlocked( iGameData.GetBool( iSection , KEY_IS_UNLOCKED , false ) );
			i.SetLevelIndex( iGameData.GetInt( iSection , KEY_LEVEL_INDEX , 0 ) );

			///////////////////////////////////////////////////
			// Atk.
			if ( i.ID == 1 || i.ID == 16 || i.ID == 31 )
			{
				// Boards 1, 16 and 31 end up unlocked on every load, whatever was saved.
				i.SetUnlocked( true );
			}
		}
	}

	void ST.ISaveLoad.Save( ST_GameData iGameData )
	{
		// Returning early leaves the previously stored values untouched.
		if( !ST_Singleton<TutorialManager>.GetInstance().IsFinish( TutorialPhase.CUSTOM ) ) {
			return;
		}

		foreach( Board i in GetBoards() ) {
			string iSection = string.Format( FORMAT_NECKLACE_PREFIX, i.ID );
			// IsUnlocked includes the debug unlock-all flag, so that combined state is what gets
			// saved.
			iGameData.SetBool( iSection , KEY_IS_UNLOCKED , i.IsUnlocked() );
			iGameData.SetInt( iSection , KEY_LEVEL_INDEX , i.GetLevelIndex() );
		}
	}

	void ST.ISaveLoad.ResetBegin( ST_GameData iGameData )
	{
	}

	void ST.ISaveLoad.ResetEnd( ST_GameData iGameData )
	{
	}


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	public Board[] GetBoards()
	{
		return mXML.List;
	}

	public Board[] GetBoards( BoardType iBoardType )
	{
		List<Board> l = new List<Board>();

		foreach( Board iBoard in mXML.List ) {
			if ( iBoard.Type == iBoardType ) {
				l.Add( iBoard );
			}
		}

		// Returns the boards of the given type in XML order, or an empty array when none match.
		return l.ToArray();
	}

	public Board GetBoard( int iBoardID )
	{
		return mBoardMap.ContainsKey( iBoardID ) ? mBoardMap[ iBoardID] : null;
	}

	public static string GetName( int iID )
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString( string.Format( NAME_FORMAT , iID ) );
	}

	public static string GetDescription( int iID )
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString( string.Format( DESCRIPTION_FORMAT, iID ) );
	}

	public static string GetAnimatorControllerPath( int iID, Sex iSex )
	{
		Board iBoard = ST_Singleton<Boards>.GetInstance().GetBoard( iID );
		if( iBoard == null ) {
			// Unknown IDs give an empty path.
			return string.Empty;
		}

		string iBoardType = string.Empty;
		switch( iBoard.Type ) {
			case BoardType.SHORT_BOARD:	iBoardType = "ShortBoard"; break;
			case BoardType.LONG_BOARD:	iBoardType = "LongBoard"; break;
			case BoardType.BODY_BOARD:	iBoardType = "BodyBoard"; break;
		}

		// The path is the Sex enum name joined with the board type, so a long board gives
		// AnimatorControllers/ followed by the sex name and _LongBoard. A type outside the three
		// cases leaves the suffix empty.
		return string.Format( ANIM_CONTROLLER_PATH_FORMAT, iSex.ToString(), iBoardType );
	}

	public static T_TYPE GetBoardResource<T_TYPE>( int iID ) where T_TYPE : Object
	{
		return ST.Resources.Get<T_TYPE>( GetBoardResourcePath( iID ) );
	}

	public static T_TYPE GetFinResource<T_TYPE>( int iID , bool iIsLeft ) where T_TYPE : Object
	{
		return ST.Resources.Get<T_TYPE>( GetFinResourcePath( iID , iIsLeft ) );
	}


	public static string GetBoardResourcePath( int iID )
	{
		return string.Format( RESOURCE_PATH_FORMAT, iID );
	}

	public static string GetFinResourcePath( int iID , bool iIsLeft )
	{
		// ID 7 on the left gives Fins/Fin_007_L; on the right it gives Fins/Fin_007_R.
		return string.Format( FIN_RESOURCE_PATH_FORMAT , iID , iIsLeft ? "L" : "R" );
	}

	public int GetMaxID()
	{
		int iMaxID = 0;
		foreach ( Board iBoard in GetBoards() )
		{
			if ( iMaxID < iBoard.ID )
			{
				iMaxID = iBoard.ID;
			}
		}

		// Returns 0 when the list is empty or holds no positive ID.
		return iMaxID;
	}


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<BoardsXML>( "XML/Boards.st" );
		mBoardMap = new ST.IdentifiableMap<int, Board>( mXML.List , 0 );


		Game iGame = ST_Singleton<Game>.GetInstance();

		foreach( Board iBoard in mXML.List ) {
			foreach( Board.Level iLevel in iBoard.Levels ) {
				// Every level of every board is reported, with the same value passed to both the
				// min and the max setter of each stat.
				iGame.SetEquipmentSpeedMin( iLevel.MaxSpeed );
				iGame.SetEquipmentSpeedMax( iLevel.MaxSpeed );
				iGame.SetEquipmentAccelMin( iLevel.Acceleration );
				iGame.SetEquipmentAccelMax( iLevel.Acceleration );
				iGame.SetEquipmentTurnSpeedMin( iLevel.TurnSpeed );
				iGame.SetEquipmentTurnSpeedMax( iLevel.TurnSpeed );
			}
		}

		// Registered after the list is loaded, so Load and Save can iterate it.
		ST_Singleton<ST_GameData>.GetInstance().Register( KEY ,  this );
	}
}
