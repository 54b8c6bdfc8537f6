/*
 * Singleton that loads the string table from one XML asset and indexes its entries by ID; lookups
 * give null for an unknown ID.
 */
using UnityEngine;
using System.Collections.Generic;
using ST;

public class ST_GameStrings : ST_Singleton<ST_GameStrings>
{
	private ST_GameStringsXML							mXML;
	private IdentifiableMap<string, ST_GameString>		mStringMap;

	public string	GetString(string	iID)
	{
		return	GetGameString(iID);
	}

	public string	GetString(string	iID, params object[]	iParams)
	{
		return	string.Format(GetString(iID), iParams);
	}

	public ST_GameString[]	GetGameStrings()
	{
		return	mXML.List;
	}

	public ST_GameString	GetGameString(string	iID)
	{
		return	mStringMap.ContainsKey(iID) ? mStringMap[iID] : null;
	}

	protected override void Initialize()
	{
		mXML		= XMLManager.Get<ST_GameStringsXML>("XML/ST_GameStrings.st", false);
		// Null as the invalid ID makes the map log and skip entries without an ID.
		mStringMap	= new IdentifiableMap<string, ST_GameString>(mXML.List, null);
	}
}
