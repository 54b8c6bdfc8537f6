/*
 * Starts and stops the framework and holds its per-frame and lifecycle hooks. Initialize puts the
 * manager singletons under one "ST" object kept across scene loads, beginning with ST_CoreBegin
 * and ST_CoreEnd. Those two forward Unity's update, pause and quit callbacks to the Begin and End
 * methods here. Terminate shuts the listed managers down from the debug manager back to the two
 * core objects. The End hooks save game data on pause and quit.
 */
using UnityEngine;

public static class STFramework
{
    private static Transform sSystemRoot;
    private static bool sIsInitialize = false;

    public static void Initialize()
    {
        ST.Assertion.Is(sIsInitialize == false);

        sSystemRoot = ST.Unity.CreateGameObject("ST", null).transform;
        // Without this, the root and every manager under it would be destroyed on the next scene
        // load.
        Object.DontDestroyOnLoad(sSystemRoot.gameObject);

        InitializeSingleton<ST_CoreBegin>();
        InitializeSingleton<ST_CoreEnd>();
        InitializeSingleton<ST_ResourcePoolManager>();
        InitializeSingleton<ST_GameData>();
        InitializeSingleton<ST_PurchaseManager>();
        InitializeSingleton<ST_Time>();
        InitializeSingleton<ST_Localize>();
        InitializeSingleton<ST_GameServices>();
        InitializeSingleton<ST_ScreenFade>();
        InitializeSingleton<ST_InputManager>();
        InitializeSingleton<ST_SoundManager>();
        InitializeSingleton<ST_UIManager>();
        InitializeSingleton<ST_SceneManager>();
        InitializeSingleton<ST_DebugManager>();
        InitializeSingleton<ST_GameStrings>();

        sIsInitialize = true;
    }

    public static void Terminate()
    {
        ST.Assertion.Is(sIsInitialize == true);

        ST_DebugManager.Terminate();
        ST_SceneManager.Terminate();
        ST_UIManager.Terminate();
        ST_SoundManager.Terminate();
        ST_InputManager.Terminate();
        ST_ScreenFade.Terminate();
        ST_GameServices.Terminate();
        ST_Localize.Terminate();
        ST_Time.Terminate();
        ST_PurchaseManager.Terminate();
        ST_GameData.Terminate();
        ST_CoreEnd.Terminate();
        ST_CoreBegin.Terminate();

        sIsInitialize = false;
    }

    public static void OnApplicationPauseBegin(bool iIsPause)
    {
    }

    public static void OnApplicationPauseEnd(bool iIsPause)
    {
        // iIsPause is true when the application goes into the background; resuming saves nothing.
        if(iIsPause && ST_Settings.GetInstance().IsSaveOnPause)
        {
            ST_GameData gamedata = ST_GameData.GetInstance();
            
            if(gamedata != null)
            {
                gamedata.Save();
            }
        }
    }

    public static void OnApplicationQuitBegin()
    {
    }

    public static void OnApplicationQuitEnd()
    {
        ST_GameData gamedata = ST_GameData.GetInstance();
        
        if(gamedata != null)
        {
            gamedata.Save();
        }
    }

    public static void UpdateBegin()
    {
        ST_Time.GetInstance().UpdateTimes();
    }

    public static void UpdateEnd()
    {
        ST_UIManager uimanager = ST_UIManager.GetInstance();

        // Unity also reports the Android back button as this key.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            uimanager.DispatchEscape();
        }
    }

    public static void FixedUpdateBegin()
    {
        ST_Time.GetInstance().UpdateFixedTimes();
    }

    public static void FixedUpdateEnd()
    {
    }

    private static T_TYPE InitializeSingleton<T_TYPE>(string iName = null) where T_TYPE : ST_Singleton<T_TYPE>
    {
        // With no name given, the GameObject is named after the type, e.g. "ST_Time".
        string name = (iName != null) ? iName : typeof(T_TYPE).ToString();
        return ST.Unity.CreateComponent<T_TYPE>(name, sSystemRoot);
    }
}
