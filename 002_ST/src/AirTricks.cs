/*
 * Owns the air trick list loaded from XML, indexes it by ID, and persists each trick's unlock and
 * new flags through ST_GameData under key AIR_TRICK. Initialize loads the list and registers the
 * save handler. Load copies saved flags onto the trick objects, and Save writes them back once the
 * custom tutorial phase is finished. Lookups filter by board type and find the trick one rank
 * below a given one.
 */
using UnityEngine;

public class AirTricks : ST_Singleton<AirTricks>, ST.ISaveLoad
{
	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ì•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private const string KEY = "AIR_TRICK";
	private const string FORMAT_TRICK_PREFIX = "AirTrick_{0:000}";
	private const string KEY_IS_UNLOCKED = "IsUnlocked";
	private const string KEY_IS_NEW = "IsNew";
	private const string FORMAT_TRICK_STATE = "Trick{0:000}";
	private const string NAME_FORMAT = "Trick_Name_{0:000}";


	///////////////////////////////////////////////////////////////////////
	// p•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private AirTricksXML mXML;
	private ST.IdentifiableMap<int , AirTrick> mAirTrickMap;
	private ST.IdentifiableMap<int , AirTrick> mAirTrickMap_ShortBoard;
	private ST.IdentifiableMap<int , AirTrick> mAirTrickMap_LongBoard;
	private ST.IdentifiableMap<int , AirTrick> mAirTrickMap_BodyBoard;


	//////////////////////////////////////////////////////////////////////////
	// ST.ISaveLoad.
	//////////////////////////////////////////////////////////////////////////
	void ST.ISaveLoad.Load( ST_GameData iGameData )
	{
		foreach( AirTrick iAirTrick in GetAirTricks() ) {
			// Each trick gets its own section, so ID 7 uses AirTrick_007. Missing keys default to
			// locked and not new.
			string iSection = string.Format( FORMAT_TRICK_PREFIX, iAirTrick.ID );
			iAirTrick.SetUnlocked( iGameData.GetBool( iSection , KEY_IS_UNLOCKED , false ) );
			iAirTrick.SetNew( iGameData.GetBool( iSection, KEY_IS_NEW, false ) );
		}
	}

	void ST.ISaveLoad.Save( ST_GameData iGameData )
	{
		// Returning early leaves the previously stored flags untouched.
		if( !ST_Singleton<TutorialManager>.GetInstance().IsFinish( TutorialPhase.CUSTOM ) ) {
			return;
		}

		foreach( AirTrick iAirTrick in GetAirTricks() ) {
			string iSection = string.Format( FORMAT_TRICK_PREFIX , iAirTrick.ID );
			iGameData.SetBool( iSection, KEY_IS_UNLOCKED, iAirTrick.IsUnlocked() );
			iGameData.SetBool( iSection, KEY_IS_NEW, iAirTrick.IsNew() );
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
	public AirTrick[] GetAirTricks()
	{
		return mXML.List;
	}

	public AirTrick GetAirTrick( int iID )
	{
		return mAirTrickMap.ContainsKey( iID ) ? mAirTrickMap[ iID] : null;
	}

	public AirTrick[] GetAirTricks( BoardType iBoardType, bool iIsForce )
	{
		System.Collections.Generic.List<AirTrick> iAirTricks = new System.Collections.Generic.List<AirTrick>();
		foreach( AirTrick i in GetAirTricks() ) {
			// With iIsForce every trick passes the lock filter. Results keep the XML list order.
			if( !( iIsForce ? true : i.IsUnlocked() ) ) continue;
			if( i.BoardType == iBoardType ) iAirTricks.Add( i );
		}
		return iAirTricks.ToArray();
	}

	public static string GetAnimStateName( int iAnimatorStateID )
	{
		return string.Format( FORMAT_TRICK_STATE , iAnimatorStateID );
	}

	public AirTrick GetNext( int iID )
	{
		AirTrick iCurrent = GetAirTrick( iID );

		// Expects iID to name a loaded trick. A current rank value of 2 searches for rank 1; rank
		// 0 has nothing below it and returns null.
		int iNewRank = ( int )iCurrent.TrickRank;
		int iOldRank = iNewRank - 1;

		if( iOldRank < 0 ) return null;

		AirTrick[] iAll = GetAirTricks( iCurrent.BoardType, true );
		foreach( AirTrick i in iAll ) {
			if( ( int )i.TrickRank != iOldRank ) continue;
			// The first matching trick in list order wins, whether locked or not.
			return i;
		}
		return null;
	}

	public static string GetName( int iID )
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString( string.Format( NAME_FORMAT , iID ) );
	}

	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<AirTricksXML>( "XML/AirTricks.st" );
		mAirTrickMap = new ST.IdentifiableMap<int, AirTrick>( mXML.List , 0 );
		// Registration happens after the list is loaded, so Load and Save can iterate it.
		ST_Singleton<ST_GameData>.GetInstance().Register( KEY ,  this );
	}
}
