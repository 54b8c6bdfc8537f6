/*
 * Shows the detail screen of one event and drives entry into it. Each entry to the screen starts
 * server requests for the event and the player's ranking, and their callbacks redraw the screen
 * through UpdateStatus. Pressing Play runs TryEntryEvent, which checks stage, ranking points,
 * coins and equipment, then asks a yes/no question that OnDialogFinish answers through the
 * mIsEntryQuestion or mIsAutoEquip flag. A yes leads to JoinEvent when the event is not yet
 * joined, then CreateChallenge, whose success takes the coin fee, saves and starts the surfing
 * scene. mIsPressedInFrame allows one handled press per frame and is cleared in LateUpdate.
 */
using UnityEngine;
using ServerAPIs;

public class Menu_Event : Menu_HomeChild
{
public TextMesh Title;
public OutlineText Rank;
public OutlineText Score;
public GameObject RankingPoint;
public SpriteText RankingPointLabel;
public SpriteText RankingPointValue;
public SpriteText TimeLabel;
public SpriteText TimeValue;
public GameObject RequiredCoin;
public SpriteText RequiredCoinLabel;
public SpriteText RequiredCoinValue;
public SpriteText EquipmentLimit;
public SpriteText BoardLabel;
public UI_RewardItem BoardValue;
public SpriteText WearLabel;
public UI_RewardItem WearValue;
public SpriteText NecklaceLabel;
public UI_RewardItem NecklaceValue;
public BRIMEVO_Switch Record;
public GameObject Entry;
public GameObject Play;
public GameObject InformationWindow;
public GameObject[] Characters;
public SpriteText CharacterName;
public GameObject[] ShortBoard_Stars;
public GameObject[] LongBoard_Stars;
public GameObject[] BodyBoard_Stars;
/// <summary>
/// The request objects are created once in Awake and reused on each entry. Terminate cancels all
/// four, and OnButtonPressed ignores input while the event, join or challenge request is running.
/// </summary>
ServerAPIs.GetEvent mGetEvent;
ServerAPIs.GetEventRanking mGetRanking;
ServerAPIs.JoinEvent mJoinEvent;
ServerAPIs.CreateChallenge mCreateChallenge;
bool mIsPressedInFrame;
/// <summary>
/// Set when the entry confirmation is shown, so OnDialogFinish knows which question the shared
/// common dialog answered. It is cleared after any answer.
/// </summary>
bool mIsEntryQuestion;
/// <summary>
/// Set when the auto-equip question is shown. It is cleared after any answer.
/// </summary>
bool mIsAutoEquip;
/// <summary>
/// Set when leaving for the event list, the stage menu or the customize scene. Terminate then
/// clears the event manager's current event, while Profile and Reward exits keep it.
/// </summary>
bool mIsBack;

/// <summary>
/// Runs the checks in order and stops at the first one that shows a dialog or opens another menu:
/// locked stage, unmet requirements, equipment that differs, missing board choice, and finally the
/// entry confirmation.
/// </summary>
public void TryEntryEvent(ServerTypes.Event iEvent, bool iIsBoardSelect=false)
{
    ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

    // An unknown stage ends the attempt without any message.
    int stageId = ServerManager.ServerToStageID(mGetEvent.Get().GetStageID());
    Stage stage = ST_Singleton<Stages>.GetInstance().GetStage(stageId);
    if (stage==null) return;

    if (!stage.IsUnlocked())
    {
        RequestDialogOK(gameStrings.GetString("Event_EntryFailInStageLocked"));
        return;
    }

    // Every requirement is tested before reporting, so one message covers any mix of failures:
    // ranking points or coins below the event's, or a required board, wear or necklace still
    // locked. A slot whose lookup gives null is not checked.
    bool isEntry = true;

    if (ST_Singleton<SocialManager>.GetInstance().GetRankingPoint() < iEvent.GetRankingPoint()) isEntry=false;
    if (ST_Singleton<GamePlayer>.GetInstance().GetCoin() < iEvent.GetRequiredCoin()) isEntry=false;
    Board board = ST_Singleton<Boards>.GetInstance().GetBoard(iEvent.GetBoardID());
    Wear wear = ST_Singleton<Wears>.GetInstance().GetWear(iEvent.GetWearID());
    Necklace nicklace = ST_Singleton<Necklaces>.GetInstance().GetNecklace(iEvent.GetAccessoryID());
    if (board != null && !board.IsUnlocked()) isEntry=false;
    if (wear != null && !wear.IsUnlocked()) isEntry=false;
    if (nicklace != null && !nicklace.IsUnlocked()) isEntry=false;

    if (!isEntry)
    {
        RequestDialogOK(gameStrings.GetString("Event_EntryFailInCondition"));
        return;
    }

    // Check-only pass: it fails if any required item differs from what the current surfer has on.
    // The equipping pass runs only after a yes to the question.
    if (!TryEventEquip(iEvent, true))
    {
        RequestDialogYesNo(gameStrings.GetString("Event_AutoEquipQuestion"));
        mIsAutoEquip=true;
        return;
    }

    // With iIsBoardSelect false and no board fixed by the event, the board selection menu is
    // booted with this menu instead of asking for entry.
    if (!iIsBoardSelect)
    {
        board = ST_Singleton<Boards>.GetInstance().GetBoard(iEvent.GetBoardID());
        if (board==null)
        {
            ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_BoardSelect", this);
            return;
        }
    }

    // The confirmation shows the title and coin fee, and OnDialogFinish handles the answer.
    RequestDialogYesNo(gameStrings.GetString("Event_EntryQuestion", iEvent.GetTitle(), iEvent.GetRequiredCoin()));
    mIsEntryQuestion=true;
}

public override void Terminate()
{
    mGetEvent.Cancel();
    mGetRanking.Cancel();
    mJoinEvent.Cancel();
    mCreateChallenge.Cancel();

    // The current event is dropped only on exits that set mIsBack.
    if (mIsBack) ST_Singleton<RALRANOR.EventManager>.GetInstance().SetCurrentEvent(null);

    base.Terminate();
}

public override void UpdateStatus()
{
    base.UpdateStatus();

    Record.SetValue(ST_Singleton<Game>.GetInstance().IsRecording());

    // Falls back to the event manager's current event while the fetch has no result. With neither,
    // all texts and item slots are cleared and both Entry and Play are hidden.
    ServerTypes.Event iEvent = mGetEvent.Get() ?? ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent();
    if (iEvent==null) {

        Title.text          = string.Empty;
        Rank.Text           = string.Empty;
        Score.Text          = string.Empty;
        RankingPointLabel.Text = string.Empty;
        RankingPointValue.Text = string.Empty;
        TimeLabel.Text      = string.Empty;
        TimeValue.Text      = string.Empty;
        RequiredCoinLabel.Text  = string.Empty;
        RequiredCoinValue.Text  = string.Empty;
        EquipmentLimit.Text = string.Empty;
        BoardLabel.Text     = string.Empty;
        WearLabel.Text      = string.Empty;
        NecklaceLabel.Text  = string.Empty;
        BoardValue.Clear();
        WearValue.Clear();
        NecklaceValue.Clear();

        RankingPoint.SetActive(true);
        RequiredCoin.SetActive(true);
        Entry.SetActive(false);
        Play.SetActive(false);

        return;
    }

    // Met values are drawn grey and unmet ones dark red.
    Color valueColor_Black = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    Color valueColor_Red   = new Color(0.5f, 0.0f, 0.0f, 1.0f);

    ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

    // 獲得可能スコア --> ランキングポイント
    RankingPointLabel.Text = gameStrings.GetString("EventDetail_RankingPoint");
    // 制限時間 --> 制限時間
    TimeLabel.Text      = gameStrings.GetString("EventDetail_Time");
    // 参加費 --> 必要コイン
    RequiredCoinLabel.Text  = gameStrings.GetString("EventDetail_RequiredCoin");
    // 装備品制限 --> 装備品制限
    EquipmentLimit.Text = gameStrings.GetString("EventDetail_EquipmentLimit");
    // ボード --> ボード
    BoardLabel.Text     = gameStrings.GetString("EventDetail_Board");
    // ウエア --> ウエア
    WearLabel.Text      = gameStrings.GetString("EventDetail_Wear");
    // アクセサリー --> アクセサリー
    NecklaceLabel.Text  = gameStrings.GetString("EventDetail_Necklace");

    Title.text = iEvent.GetTitle();

    // The play time is split as seconds. For example, 3725 gives 3725%60=5 seconds, then 62
    // minutes, 62%60=2 minutes and 1 hour, shown as 01:02:05. Hours are not capped.
    int time = iEvent.GetPlayTime();
     int second=time%60;
     time = time / 60;
     int minute = time%60;
    int hour = time/60;
    TimeValue.Text = string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);

    Board board = ST_Singleton<Boards>.GetInstance().GetBoard(iEvent.GetBoardID());
    Wear wear = ST_Singleton<Wears>.GetInstance().GetWear(iEvent.GetWearID());
    Necklace necklace = ST_Singleton<Necklaces>.GetInstance().GetNecklace(iEvent.GetAccessoryID());
    BoardValue.SetBoard(board);
    WearValue.SetWear(wear);
    NecklaceValue.SetNecklace(necklace);
    // A required item that is still locked has its name shown in red. An empty slot stays grey.
    BoardValue.Name.Color               = board==null || board.IsUnlocked() ? valueColor_Black : valueColor_Red;
    WearValue.Name.Color                = wear==null || wear.IsUnlocked() ? valueColor_Black : valueColor_Red;
    NecklaceValue.Name.Color            = necklace==null || necklace.IsUnlocked() ? valueColor_Black : valueColor_Red;

    RankingPoint.SetActive(true);
    RequiredCoin.SetActive(true);

    Entry.SetActive(false);
    Play.SetActive(true);

    int requiredRankingPoint = iEvent.GetRankingPoint();
    int requiredCoin         = iEvent.GetRequiredCoin();
    int rankingPoint         = ST_Singleton<SocialManager>.GetInstance().GetRankingPoint();
    int coin                 = ST_Singleton<GamePlayer>.GetInstance().GetCoin();

    RankingPointValue.Text     = requiredRankingPoint.ToString("N0");
    RequiredCoinValue.Text     = requiredCoin.ToString("N0");
    // Equality counts as met: 100 required with 100 held is grey.
    RankingPointValue.Color    = requiredRankingPoint<=rankingPoint ? valueColor_Black : valueColor_Red;
    RequiredCoinValue.Color    = requiredCoin<=coin ? valueColor_Black : valueColor_Red;

    ServerTypes.Ranking ranking = mGetRanking.Get();
    // When there is no ranking result yet, or its index is 0 or below, placeholders are shown
    // instead of rank and score.
    if (ranking!=null && ranking.GetIndex()>0) {

        Rank.Text           = ranking.GetIndex().ToString();
        Score.Text          = ranking.GetScore().ToString("N0");

    } else {

        Rank.Text           = "------";
        Score.Text          = "---,---,---";

    }

    Surfer surfer = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
    CharacterName.Text = surfer.GetName();
    // Only the character object whose index equals the surfer's ID is shown. Null slots are
    // skipped.
    for (int i=0; i<Characters.Length; i++) {

        if (Characters[i]==null) continue;
        Characters[i].SetActive(i==surfer.ID);

    }
    // Shows as many stars as the surfer's rating for each board type. The loop length comes from
    // ShortBoard_Stars, so the other two arrays need at least that many entries.
    for (int i=0; i<ShortBoard_Stars.Length; i++) {

        ShortBoard_Stars[i].SetActive(i<surfer.StarShortBoard);
        LongBoard_Stars[i].SetActive(i<surfer.StarLongBoard);
        BodyBoard_Stars[i].SetActive(i<surfer.StarBodyBoard);

    }

}

/// <summary>
/// Refuses input during a scene change, after termination, while disabled, after a press already
/// handled this frame, or while the event, join or challenge request runs. A running ranking
/// request does not block input.
/// </summary>
public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
{
    ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
    if (sceneManager.IsChangeScene()) return false;
    if (IsTerminate()) return false;
    if (!IsEnable()) return false;
    if (mIsPressedInFrame) return false;
    if (mGetEvent.IsRunning()) return false;
    if (mJoinEvent.IsRunning()) return false;
    if (mCreateChallenge.IsRunning()) return false;

    if (OnCommonButtonPressed(iButton))
    {
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Information")
    {
        InformationWindow.SetActive(!InformationWindow.activeInHierarchy);
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Customize")
    {
        // Leaving for customization marks a back exit, so Terminate clears the current event.
        mIsBack=true;
        sceneManager.RequestScene<Scene>(Scene.CUSTOM);
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Stage")
    {
        mIsBack=true;
        GetParent().BootSubMenu("Menu_Stage");
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Profile")
    {
        GetParent().BootSubMenu("Menu_Profile");
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Reward")
    {
        GetParent().BootSubMenu("Menu_Reward");
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Ranking")
    {
        Menu_Ranking menu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Ranking>("Menu_Ranking");
        // The ranking menu gets the fetched event before it is booted.
        menu.SetEvent(mGetEvent.Get());
        GetParent().BootSubMenu(menu.name);
        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Record")
    {
        Game game = ST_Singleton<Game>.GetInstance();
        game.SetRecording(!game.IsRecording());

        // Redraws so the Record switch shows the toggled setting.
        UpdateStatus();

        mIsPressedInFrame=true;
        return true;
    }

    if (iButton.name=="Play")
    {
        ServerTypes.Event iEvent = mGetEvent.Get();
        // Nothing starts until the event fetch has a result, but the press still uses up this
        // frame.
        if (iEvent!=null)
        {
            TryEntryEvent(iEvent);
        }
        mIsPressedInFrame=true;
        return true;
    }

    return base.OnButtonPressed(iButton);
}

protected override void OnBack()
{
    // Returning to the event list also clears the current event when this menu terminates.
    mIsBack=true;
    GetParent().BootSubMenu("Menu_EventList");
    mIsPressedInFrame=true;
}

protected override void BringIn(GameObject iResumeObject)
{
    base.BringIn(iResumeObject);

    // Each entry resets the information window and the dialog flags, then starts fresh requests.
    // The immediate redraw shows whatever is available, and the callbacks redraw when results
    // arrive.
    InformationWindow.SetActive(false);
    mIsPressedInFrame=false;
    mIsEntryQuestion=false;
    mIsAutoEquip=false;
    mIsBack=false;

    GetEventAndRanking();

    UpdateStatus();
}

protected override void Awake()
{
    base.Awake();

    mGetEvent = new ServerAPIs.GetEvent();
    mGetRanking = new ServerAPIs.GetEventRanking();
    mJoinEvent = new ServerAPIs.JoinEvent();
    mCreateChallenge = new ServerAPIs.CreateChallenge();
    mIsPressedInFrame = false;
    mIsEntryQuestion = false;
    mIsAutoEquip = false;
    mIsBack = false;
}

protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog)
{
    // The base class gets the first chance. Only common-dialog answers with one of this menu's
    // flags set are handled here.
    if (base.OnDialogFinish(iDialog)) return true;

    if (iDialog.name == ST_Settings.GetInstance().UIName_CommonDialog)
    {
        if (mIsEntryQuestion)
        {
            ServerTypes.Event iEvent = mGetEvent.Get();
            // Yes on an unjoined event sends JoinEvent, and OnJoinEvent then creates the
            // challenge. A joined event goes straight to CreateChallenge. Each request is sent
            // only when its Initialize succeeds.
            if (iDialog.GetResult() == Button.YES)
            {
                if (!iEvent.IsJoined())
                {
                    if (mJoinEvent.Initialize(iEvent.GetID(), OnJoinEvent))
                        ST_Singleton<ServerManager>.GetInstance().Request(mJoinEvent);
                }
                else if (mCreateChallenge.Initialize(iEvent.GetStageID(), OnCreateChallenge))
                    ST_Singleton<ServerManager>.GetInstance().Request(mCreateChallenge);
            }
            // Cleared for any answer, so No simply ends the entry.
            mIsEntryQuestion = false;
            return true;
        }
        if (mIsAutoEquip)
        {
            // Yes equips the required unlocked items on the current surfer. If every slot
            // succeeded, the checks run again and now pass the equipment step.
            if (iDialog.GetResult() == Button.YES && TryEventEquip(mGetEvent.Get(), false))
            {
                TryEntryEvent(mGetEvent.Get());
            }
            mIsAutoEquip=false;
            return true;
        }
    }

    return false;
}

void LateUpdate()
{
    // Runs after the frame's input, so presses are accepted again in the next frame.
    mIsPressedInFrame = false;
}

/// <summary>
/// For each slot the event fixes (board, wear, necklace), compares the surfer's equipment with the
/// required item. In check-only mode any mismatch gives false and nothing changes. Otherwise an
/// unlocked item is equipped and a locked one makes the result false, while the remaining slots are
/// still processed.
/// </summary>
bool TryEventEquip(ServerTypes.Event iEvent, bool iIsCheckOnly)
{
    Surfer surfer = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer();
    bool isEntry = true;

    Board board = ST_Singleton<Boards>.GetInstance().GetBoard(iEvent.GetBoardID());
    if (board != null)
    {
        // A board matches only when both the selected board type and the board ID stored for that
        // type equal the required board.
        if (surfer.GetBoardType() != board.Type || surfer.GetBoardID(board.Type) != board.ID)
        {
            if (iIsCheckOnly)
            {
                isEntry = false;
            }
            else if (board.IsUnlocked())
            {
                surfer.SetBoardType(board.Type);
                surfer.SetBoardID(board.Type, board.ID);
            }
            else
            {
                isEntry = false;
            }
        }
    }

    Wear wear = ST_Singleton<Wears>.GetInstance().GetWear(iEvent.GetWearID());
    if (wear != null)
    {
        if (surfer.GetWearID() != wear.ID)
        {
            if (iIsCheckOnly)
            {
                isEntry = false;
            }
            else if (wear.IsUnlocked())
            {
                surfer.SetWearID(wear.ID);
            }
            else
            {
                isEntry = false;
            }
        }
    }

    Necklace necklace = ST_Singleton<Necklaces>.GetInstance().GetNecklace(iEvent.GetAccessoryID());
    if (necklace != null)
    {
        if (surfer.GetNecklaceID() != necklace.ID)
        {
            if (iIsCheckOnly)
            {
                isEntry = false;
            }
            else if (necklace.IsUnlocked())
            {
                surfer.SetNecklaceID(necklace.ID);
            }
            else
            {
                isEntry = false;
            }
        }
    }

    return isEntry;
}

private void PlayEvent()
{
    int stageId;
    Stages.Level level;
    // The server stage id yields both the local stage id and a level.
    ServerManager.ServerToStageID(mGetEvent.Get().GetStageID(), out stageId, out level);

    Stages stages = ST_Singleton<Stages>.GetInstance();
    Stage stage = stages.GetStage(stageId);
    if (stage != null)
    {
        stages.SetCurrentStage(stage);
        // チャレンジのステージIDが、イベント名と一致するかどうか
        string difficultyName = mGetEvent.Get().GetName();
        // Uses a difficulty named after the event if the stage has one; otherwise it uses the
        // level's name from the id conversion.
        Stage.Difficulty isEventStage = stage.GetDifficulty(difficultyName);
        stages.SetDifficulty( (isEventStage!=null) ? difficultyName : level.ToString() );

        // イベント参加回数をプラスする
        ST_Singleton<GamePlayer>.GetInstance().AddParticipateEvent(1);

        // Nothing is started when the stage is unknown.
        ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>(Scene.SURFING);
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.PLAY);
    }
}

void GetEventAndRanking()
{
    SocialManager socialManager = ST_Singleton<SocialManager>.GetInstance();
    // While the social manager is not connected, no request is sent and the screen keeps the
    // current event's data.
    if (!socialManager.IsConnected()) return;

    ServerTypes.Event iEvent = ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent();
    // Both requests use the current event's ID. If the event request fails to initialize, neither
    // request is sent.
    if (!mGetEvent.Initialize(iEvent.GetID(), OnGetEvent)) return;
    if (!mGetRanking.Initialize(iEvent.GetID(), OnGetRanking)) return;

    ServerManager serverManager = ST_Singleton<ServerManager>.GetInstance();
    serverManager.Request(mGetEvent);
    serverManager.Request(mGetRanking);
}

private void OnJoinEvent(ServerAPI iAPI)
{
    // Each callback ignores any API other than its own request.
    if (iAPI != mJoinEvent) return;

    ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
    ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();

    bool isError = true;
    // Success needs both no error flag and error code 0. The event is then marked joined and saved
    // before the challenge is chained.
    if (!mJoinEvent.IsError() && mJoinEvent.GetErrorCode() == 0)
    {
        ServerTypes.Event iEvent = mGetEvent.Get();
        iEvent.SetJoined(true);
        ST_Singleton<ST_GameData>.GetInstance().Save();

        // A failed challenge Initialize counts as an entry failure and shows the same dialog.
        isError = !mCreateChallenge.Initialize(iEvent.GetStageID(), OnCreateChallenge);
        if(!isError)
        {
            ST_Singleton<ServerManager>.GetInstance().Request(mCreateChallenge);
        }
    }

    if (isError)
    {
        uiManager.BootCommonDialogOK(gameObject, gameStrings.GetString("Event_EntryFailed"));
    }

    UpdateStatus();
}

private void OnCreateChallenge(ServerAPI iAPI)
{
    if (iAPI != mCreateChallenge) return;

    ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
    ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();

    if (!mCreateChallenge.IsError() && mCreateChallenge.GetErrorCode() == 0)
    {
        ServerTypes.Event iEvent = mGetEvent.Get();
        // Takes the fee by adding its negative, then saves. For example, a fee of 500 with 1,200
        // coins leaves 700.
        ST_Singleton<GamePlayer>.GetInstance().AddCoin(-iEvent.GetRequiredCoin());
        ST_Singleton<ST_GameData>.GetInstance().Save();

        ST_Singleton<RALRANOR.EventManager>.GetInstance().SetChallenge(mCreateChallenge.GetChallenge());
        PlayEvent();
    }
    else
    {
        uiManager.BootCommonDialogOK(gameObject, gameStrings.GetString("Event_EntryFailed"));
        // On failure the event and ranking are fetched again, so the screen shows the server's
        // current state.
        GetEventAndRanking();
    }

    UpdateStatus();
}

private void OnGetEvent(ServerAPI iAPI)
{
    if (iAPI != mGetEvent) return;

    // A failed fetch shows a dialog. The screen is redrawn in either case.
    if (mGetEvent.IsError())
    {
        ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
        ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
        uiManager.BootCommonDialogOK(gameObject, gameStrings.GetString("EventDetail_GetEventFailed"));
    }

    UpdateStatus();
}

private void OnGetRanking(ServerAPI iAPI)
{
    if (iAPI != mGetRanking) return;

    // Error code 616 does not show the failure dialog. Every outcome redraws.
    if (mGetRanking.IsError() && mGetRanking.GetErrorCode() != 616)
    {
        ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
        ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
        uiManager.BootCommonDialogOK(gameObject, gameStrings.GetString("EventDetail_GetRankingFailed"));
    }

    UpdateStatus();
}

}
