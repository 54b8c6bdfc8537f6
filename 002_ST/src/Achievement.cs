/*
 * Asset holding one achievement's definition: GetID returns the ID used inside the game, and
 * GetReportID returns the separate ID used with an external game service. Type and Parameter are
 * stored here but not read here.
 */
using UnityEngine;
using ST;

public class Achievement : ScriptableObject, IIdentifiable<string>
{
	//========================================================================
	//	パブリック.
	//========================================================================
	/**
	 * IDを取得する.
	 * @retval	ID.
	 */
	public string	GetID()
	{
		return ID;
	}
	
	/**
	 * 外部連携サービスで使用しているIDを取得する.
	 * @retval	ID.
	 */
	public string	GetReportID()
	{
		return GameServiceID;
	}
	
	//========================================================================
	//	クラス変数.
	//========================================================================
	public string	ID;
	public string	GameServiceID;
	public AchievementType	Type;
	public int		Parameter;
}
