/// <summary>
/// Localized string entry keyed by its public ID in an IdentifiableMap.
/// </summary>
public class ST_GameString
	:	ST_LocalizeString,
		ST.IIdentifiable<string>
{
	public string	ID;

	string	ST.IIdentifiable<string>.GetID()
	{
		return	ID;
	}
}
