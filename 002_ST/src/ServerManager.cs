/*
 * Holds the client's server session state: a network flag, default request headers, and the common
 * parameters that carry the user ID and access token. Initialize creates these and registers the
 * manager with the game-data store under KEY. Through Load and Save, the store persists only the
 * user ID. Load also clears the social manager's own-user record and queues a request to refresh
 * it. Static helpers convert between a stage-and-level pair and a single server stage ID, with
 * three IDs per stage.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerTypes;

public class ServerManager : ST_APIManager<ServerManager>, ST.ISaveLoad
{
    public const string KEY = "Server";
    private const string KEY_USER_ID = "UserID";
    private bool mIsNetwork;
    private Dictionary<string, string> mHeaders;
    private CommonParams mCommonParams;

    /// <summary>
    /// Restores the saved user ID, which defaults to 0 when none was stored and makes IsRegistered
    /// return false. The access token is not persisted, so it stays null after Clear.
    /// </summary>
    void ST.ISaveLoad.Load(ST_GameData iGameData)
    {
        mCommonParams.Clear();
        mCommonParams.SetUserID(iGameData.GetLong(KEY_USER_ID, 0));

        // clear Myself & load server info
        SocialManager aSocialManager = ST_Singleton<SocialManager>.GetInstance();
        aSocialManager.SetMyself(null);
        aSocialManager.Request(SocialAPIs.UpdateMyself.Create(null));
    }

    void ST.ISaveLoad.Save(ST_GameData iGameData)
    {
        iGameData.SetLong(KEY_USER_ID, mCommonParams.GetUserID());
    }

    void ST.ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
    }

    void ST.ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
    }

    public void SetNetwork(bool iIs)
    {
        mIsNetwork = iIs;
    }

    public bool IsNetwork()
    {
        return mIsNetwork;
    }

    /// <summary>
    /// A user ID of 0 means the user is not registered.
    /// </summary>
    public bool IsRegistered()
    {
        return (mCommonParams.GetUserID() != 0);
    }

    public Dictionary<string, string> GetHeaders()
    {
        return mHeaders;
    }

    public CommonParams GetCommonParams()
    {
        return mCommonParams;
    }

    public static int StageToServerID(int iStageID)
    {
        return StageToServerID(iStageID, Stages.Level.Easy);
    }

    /// <summary>
    /// Example: stage 2 with a level whose value is 3 gives (2-1)*3 = 3, then 3-1 = 2, so the
    /// result is 1+3+2 = 6. Level values 1 to 3 map stage 1 to IDs 1 to 3.
    /// </summary>
    public static int StageToServerID(int iStageID, Stages.Level iLevel)
    {
        int aID = (iStageID - 1) * 3;
        int aLevel = (int)iLevel - 1;
        return 1 + (aID + aLevel);
    }

    public static int ServerToStageID(int iServerID)
    {
        // Inverse for the stage part: ID 6 gives (6+2)/3 = 2 by integer division, and IDs 4, 5 and
        // 6 all map to stage 2.
        return (iServerID + 2) / 3;
    }

    public static void ServerToStageID(int iServerID, out int oStageID, out Stages.Level oDifficulty)
    {
        oStageID = ServerToStageID(iServerID);
        // Takes the level value from the ID's position within its group of three: ID 6 gives
        // (6-1)%3+1 = 3.
        oDifficulty = (Stages.Level)((iServerID - 1) % 3 + 1);
    }

    public void ReceiveResponseHeaders(Dictionary<string, string> iHeaders)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();

        mIsNetwork = false;
        mHeaders = new Dictionary<string, string>();
        mCommonParams = new CommonParams();

        // Every request header set starts with a JSON content type.
        mHeaders.Add("Content-Type", "application/json");

        // Registration comes after mCommonParams exists, because Load writes into it.
        ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
    }
}
