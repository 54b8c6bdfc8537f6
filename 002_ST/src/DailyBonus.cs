/*
 * Describes one daily bonus reward by ID, reward type and quantity, and builds the localized
 * message that announces it.
 */
using ST;
using UnityEngine;

public class DailyBonus : ScriptableObject, IIdentifiable< int >
{
    /// <summary>
    /// Key that DailyBonuses uses to index and look up this entry.
    /// </summary>
    public int ID = 0;
    public BonusType Type = 0;
    public int Quantity = 0;

    public int GetID()
    {
        return ( this.ID );
    }


    /// <summary>
    /// Looks up the localized name for the reward type, then formats DailyBonus_Message with that
    /// name and Quantity. A type with no case here leaves the name empty.
    /// </summary>
    public string GetMessage()
    {
        ST_GameStrings gameStr;
        gameStr = ST_Singleton< ST_GameStrings >.GetInstance();

        string name;
        name = string.Empty;

        switch ( this.Type ) {
        case BonusType.COIN:
            name = gameStr.GetString( "Coin_Name" );
            break;

        case BonusType.MATERIAL_RED:
            name = gameStr.GetString( "Material_Name_001" );
            break;
        case BonusType.MATERIAL_ORANGE:
            name = gameStr.GetString( "Material_Name_002" );
            break;
        case BonusType.MATERIAL_YELLOW:
            name = gameStr.GetString( "Material_Name_003" );
            break;
        case BonusType.MATERIAL_GREEN:
            name = gameStr.GetString( "Material_Name_004" );
            break;
        case BonusType.MATERIAL_CYAN:
            name = gameStr.GetString( "Material_Name_005" );
            break;
        case BonusType.MATERIAL_BLUE:
            name = gameStr.GetString( "Material_Name_006" );
            break;
        case BonusType.MATERIAL_PURPLE:
            name = gameStr.GetString( "Material_Name_007" );
            break;
        }

        return ( gameStr.GetString( "DailyBonus_Message", name, this.Quantity ) );
    }
}
