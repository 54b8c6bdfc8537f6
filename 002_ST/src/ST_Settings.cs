/*
 * Holds project-wide settings in a ScriptableObject asset that is loaded through ST.Resources on
 * first request and cached for later calls.
 */
using UnityEngine;

public class ST_Settings : ScriptableObject
{
	private const string FILE_NAME = "ST_Settings.asset";
	
	private static ST_Settings sInstance = null;
	public static ST_Settings GetInstance()
	{
		// Loads on first use, or again if the cached asset was destroyed, since a destroyed Unity
		// object compares equal to null.
		if (sInstance == null)
		{
			sInstance = ST.Resources.GetScriptableST<ST_Settings>(FILE_NAME, true);
		}
		return sInstance;
	}
	
	public ST.Screen.Orientation Orientation;
	public bool IsSaveOnPause;
	public int MinorVersion;
	public bool IsSplitBinary;
	
	/// <summary>
	/// These initializers are only defaults for a newly created asset; values serialized in a
	/// loaded asset replace them.
	/// </summary>
	public int FPS = 60;
	public string SaveFileName = "data";
	public int MajorVersion = 1;
	public string AndroidPackage = "com/example/company/ProductName";
	public Vector2 BasedResolution = new Vector2(620.0f, 1024.0f);
	public Vector2 AdViewSize = new Vector2(620.0f, 96.0f);
	public string UIResourcePath = "UIs";
	public string UIName_DebugMenu = "Menu_Debug";
	public string UIName_DebugRender = "Menu_DebugRender";
	public string UIName_Loading = "UI_Loading";
	public string UIName_CommonDialog = "Dialog_Common";
	public string UIName_PurchaseDialog = "Dialog_Purchase";
	public string ServerURL = "https://game-api.example/api/v1";
	public string FASUuid = string.Empty;
	public string FASAppSecretKey = string.Empty;
	public string FASProvisioningEndPoint = Cyvanix.AppSteroid.FAS.ProvisioningEndPoint;
}
