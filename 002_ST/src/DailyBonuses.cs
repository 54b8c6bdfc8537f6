/*
 * Keeps the daily bonus table and the date of the last claim, and decides whether a new bonus is
 * due. Initialize loads the entry list from XML, indexes it by ID and registers with the game
 * data, so Load and Save persist the last date as a string. IsBonus compares that date with
 * today's. PayDailyBonus grants the chosen entry's coins or stones to the player and stamps today,
 * which closes the offer until the next calendar day.
 */
using UnityEngine;
using System;
using ST;

public class DailyBonuses : ST_Singleton< DailyBonuses >, ISaveLoad
{
    private const string BONUS_MENU_NAME = "Menu_DailyBonus";
    private const string KEY = "DB";
    private const string KEY_LAST_DATE = "LastDate";

    private DailyBonusesXML mXML = null;
    private IdentifiableMap< int, DailyBonus > mBonusMap = null;
    /// <summary>
    /// Date of the last claim, without a time of day; MinValue until Load runs.
    /// </summary>
    private System.DateTime mLastDate;


    void ISaveLoad.Load( ST_GameData iGameData )
    {
        string lastDate;
        lastDate = iGameData.GetString( DailyBonuses.KEY_LAST_DATE, string.Empty );

        // A missing or unparsable saved date is treated as today, so no bonus is offered until
        // tomorrow.
        if( !System.DateTime.TryParse( lastDate, out this.mLastDate ) )
        {
            this.mLastDate = this.GetNowDate();
        }

        this.SetLastDate( this.mLastDate );
    }


    void ISaveLoad.Save( ST_GameData iGameData )
    {
        iGameData.SetString( DailyBonuses.KEY_LAST_DATE, this.mLastDate.ToString() );
    }


    void ISaveLoad.ResetBegin( ST_GameData iGameData )
    {
    }


    void ISaveLoad.ResetEnd( ST_GameData iGameData )
    {
    }


    public DailyBonus[] GetBonuses()
    {
        return ( this.mXML.List );
    }


    public DailyBonus GetBonus( int iID )
    {
        return ( this.mBonusMap.ContainsKey( iID ) ? this.mBonusMap[ iID ] : null );
    }


    public void SetLastDate( System.DateTime iDate )
    {
        this.mLastDate = iDate;
    }


    public System.DateTime GetLastDate()
    {
        return ( this.mLastDate );
    }


    public void SetBonus( bool iIs )
    {
        // true backdates the claim to yesterday so that a bonus is due now; false marks today as
        // claimed.
        this.mLastDate = ( iIs ? this.GetNowDate().AddDays( -1d ) : this.GetNowDate() );
    }


    public bool IsBonus()
    {
        // Counts whole days since the last claim, truncated. Example: a claim yesterday gives 1,
        // so true; a claim today gives 0, so false; a last date later than today gives a negative
        // count, also false.
        return ( (int)( this.GetNowDate() - this.mLastDate ).TotalDays > 0 );
    }


    public static string GetMessage( int iID )
    {
        DailyBonus bonus;
        bonus = DailyBonuses.GetInstance().GetBonus( iID );

        return ( bonus != null ? bonus.GetMessage() : null );
    }


    public bool BootDailyBonusMenu( GameObject iCaller = null )
    {
        // The menu opens only when a bonus is due; otherwise false is returned without booting it.
        if( !this.IsBonus() )
        {
            return ( false );
        }

        return ( ST_Singleton< ST_UIManager >.GetInstance().BootMenu( DailyBonuses.BONUS_MENU_NAME, iCaller ) );
    }


    public bool PayDailyBonus( int iID )
    {
        DailyBonus bonus;
        bonus = this.GetBonus( iID );
        if( bonus == null )
        {
            return ( false );
        }

        GamePlayer player;
        player = GamePlayer.GetInstance();

        // A type with no case here grants nothing, but today is still stamped below.
        switch( bonus.Type ) {
        case BonusType.COIN:
            player.AddCoin( bonus.Quantity );
            break;

        case BonusType.MATERIAL_RED:
            player.AddMaterialItem( MaterialItemType.STONE_RED, bonus.Quantity );
            break;

        case BonusType.MATERIAL_ORANGE:
            player.AddMaterialItem( MaterialItemType.STONE_ORANGE, bonus.Quantity );
            break;

        case BonusType.MATERIAL_YELLOW:
            player.AddMaterialItem( MaterialItemType.STONE_YELLOW, bonus.Quantity );
            break;

        case BonusType.MATERIAL_GREEN:
            player.AddMaterialItem( MaterialItemType.STONE_GREEN, bonus.Quantity );
            break;

        case BonusType.MATERIAL_CYAN:
            player.AddMaterialItem( MaterialItemType.STONE_SYAN, bonus.Quantity );
            break;

        case BonusType.MATERIAL_BLUE:
            player.AddMaterialItem( MaterialItemType.STONE_BLUE, bonus.Quantity );
            break;

        case BonusType.MATERIAL_PURPLE:
            player.AddMaterialItem( MaterialItemType.STONE_PURPLE, bonus.Quantity );
            break;
        }

        this.mLastDate = this.GetNowDate();
        return ( true );
    }


    protected override void Initialize()
    {
        this.mXML = XMLManager.Get< DailyBonusesXML >( "XML/DailyBonuses.st" );
        this.mBonusMap = new IdentifiableMap< int, DailyBonus >( this.mXML.List );
        this.mLastDate = System.DateTime.MinValue;

        ST_Singleton< ST_GameData >.GetInstance().Register( DailyBonuses.KEY, this );
    }


    /// <summary>
    /// Midnight of the local current date, so stored dates and their differences are whole days.
    /// </summary>
    private System.DateTime GetNowDate()
    {
        return ( System.DateTime.Now.Date );
    }
}
