/*
 * Displays one board as a selectable tile. SetUp stores the Board as the group's parameter, clears
 * the selection mark and calls UpdateStatus. UpdateStatus rebuilds the board's 3D model under
 * BoardLocator and sets the background, equipped and locked marks from the board and the current
 * surfer. OnEnable puts the model's renderers back on the UI layer whenever the tile is shown
 * again.
 */
using UnityEngine;
using ST;

public class UI_Board : BRIMEVO_ButtonGroup, ISelectableItem
{
    private const int LAYER_UI = 25;

    public Transform BoardLocator;
    public GameObject Background;
    public GameObject Background_Event;
    public GameObject Equipped;
    public GameObject Selected;
    public GameObject Locked;

    private Transform mModel;

    public void SetUp(Board iBoard)
    {
        base.SetUp();

        SetParameter<Board>(iBoard);

        SetSelected(false);
        UpdateStatus();
    }

    public void SetSelected(bool iIs)
    {
        Selected.SetActive(iIs);
    }

    public void UpdateStatus()
    {
        // Removes the previous model first, so repeated calls leave a single instance under the
        // locator.
        ST.Unity.DestroyChildren(BoardLocator);

        Board board = GetParameter<Board>();

        Background.SetActive(!board.IsEvent);
        Background_Event.SetActive(board.IsEvent);

        // The ID is zero-padded to three digits, so board 7 loads Boards/Board_007.
        string resourcePath = string.Format("Boards/Board_{0:000}", board.ID);
        Transform obj = ST.Resources.Get<Transform>(resourcePath);
        mModel = ST.Unity.Instantiate<Transform>(obj, BoardLocator);

        foreach (Renderer renderer in mModel.GetComponentsInChildren<Renderer>())
        {
            renderer.gameObject.layer = LAYER_UI;
        }

        GamePlayer player = ST_Singleton<GamePlayer>.GetInstance();
        Capability capability = player.GetCurrentSurfer().GetCapability();
        Equipped.SetActive(capability.GetBoardID() == board.ID);

        Locked.SetActive(!board.IsUnlocked());
    }

    void OnEnable()
    {
        // Before the first UpdateStatus no model exists, so there is nothing to relayer.
        if(mModel == null)
        {
            return;
        }

        foreach (Renderer renderer in mModel.GetComponentsInChildren<Renderer>())
        {
            renderer.gameObject.layer = LAYER_UI;
        }
    }
}
