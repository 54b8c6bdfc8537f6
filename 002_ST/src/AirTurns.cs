/*
 * Loads air turn score entries from XML, keyed by angle, and finds the entry reached by a measured
 * rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirTurns : ST_Singleton<AirTurns>
{
	///////////////////////////////////////////////////////////////////////
	// 範囲【p】変数宣言.
	///////////////////////////////////////////////////////////////////////
	private AirTurnsXML mXML;
	private ST.IdentifiableMap<int, AirTurn> mAirTurnMap;


	///////////////////////////////////////////////////////////////////////
	// 範囲【p】メソッド宣言.
	///////////////////////////////////////////////////////////////////////
	public AirTurn[] GetAirTurns()
	{
		return mXML.List;
	}

	public AirTurn GetAirTurn( int iAngle )
	{
		return mAirTurnMap.ContainsKey( iAngle ) ? mAirTurnMap[ iAngle ] : null;
	}

	public AirTurn GetAirTurnFromAngle( float iAngle )
	{
		// The cast truncates toward zero, so 359.9 degrees counts as 359.
		int a = ( int )iAngle;

		// Returns the last entry whose Angle is at most the truncated value. With angles 180, 360
		// and 540, a rotation of 400.5 yields 360, and anything under 180 yields null.
		for( int i = mXML.List.Length - 1; i >= 0; --i ) {
			if( a >= mXML.List[ i ].Angle ) return mXML.List[ i ];
		}

		return null;
	}


	///////////////////////////////////////////////////////////////////////
	// 範囲【p】メソッド宣言.
	///////////////////////////////////////////////////////////////////////
	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<AirTurnsXML>( "XML/AirTurns.st" );
		mAirTurnMap = new ST.IdentifiableMap<int, AirTurn>( mXML.List , -1 );
	}
}
