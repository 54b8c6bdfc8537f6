/*
 * Loads the air trick rating tiers from XML and indexes them by ID. It maps a trick score to a
 * tier and maps tier IDs to UI object names.
 */
using UnityEngine;

public class AirTrickRatings : ST_Singleton<AirTrickRatings>
{
	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ì•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private const string UI_BASE_FORMAT = "UI_Production_AirTrickFeedBack_{0:00}";
	private const string UI_SHINE = "UI_Production_AirTrickFeedBackShine";
	private const string UI_SHINE_FORMAT = "UI_Production_AirTrickFeedBackShine{0:00}";


	///////////////////////////////////////////////////////////////////////
	// p•Ï””éŒ¾.
	///////////////////////////////////////////////////////////////////////
	private AirTrickRatingsXML mXML;
	private ST.IdentifiableMap<int , AirTrickRating> mAirTrickRatingMap;


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	public AirTrickRating[] GetAirTrickRatings()
	{
		return mXML.List;
	}

	public AirTrickRating GetAirTrickRating( int iID )
	{
		return mAirTrickRatingMap.ContainsKey( iID ) ? mAirTrickRatingMap[ iID] : null;
	}

	public AirTrickRating GetAirTrickRatingFromScore( float iScore )
	{
		// Scans from the last entry and returns the first whose ScorePoint is at most iScore. With
		// thresholds 0, 100 and 500 in ascending order, a score of 250 yields the 100 tier. A
		// score below every threshold returns null.
		for(int i = mXML.List.Length - 1; i >= 0; --i) {
			if( iScore >= mXML.List[i].ScorePoint ) {
				return mXML.List[i];
			}
		}
		return null;
	}

	public static string GetBaseUIName( int iID )
	{
		return string.Format( UI_BASE_FORMAT , iID );
	}

	public static string GetShineUIName( int iID )
	{
		// IDs below 11 share one unnumbered shine name. From 11 upward the two-digit ID is
		// appended, so ID 12 gives UI_Production_AirTrickFeedBackShine12.
		return ( iID < 11 ) ? UI_SHINE : string.Format( UI_SHINE_FORMAT , iID );
	}


	///////////////////////////////////////////////////////////////////////
	// ‚ip‚Ìƒƒ\ƒbƒhéŒ¾.
	///////////////////////////////////////////////////////////////////////
	protected override void Initialize()
	{
		mXML = ST.XMLManager.Get<AirTrickRatingsXML>( "XML/AirTrickRatings.st" );
		mAirTrickRatingMap = new ST.IdentifiableMap<int, AirTrickRating>( mXML.List , 0 );
	}
}
