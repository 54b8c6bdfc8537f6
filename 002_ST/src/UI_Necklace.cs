/*
 * Displays one necklace as a selectable tile. SetUp stores the Necklace as the group's parameter,
 * clears the selection mark and calls UpdateStatus. UpdateStatus rebuilds the model under
 * NecklaceLocator and sets the background, equipped and locked marks from the necklace and the
 * current surfer. OnEnable puts the model's renderers back on the UI layer whenever the tile is
 * shown again.
 */
using UnityEngine;
using ST;

/// <summary>
/// Necklace tile; like the board tile, plus an empty-slot mark for the space necklace.
/// </summary>
public class UI_Necklace : BRIMEVO_ButtonGroup, ISelectableItem
{
    private const int LAYER_UI = 25;

    public Transform NecklaceLocator;
    public GameObject Background;
    public GameObject Background_Event;
    public GameObject Equipped;
    public GameObject Selected;
    public GameObject Locked;
    public GameObject Space;

    private Transform mModel;

    public void SetUp(Necklace iNecklace)
    {
        base.SetUp();
        
        SetParameter<Necklace>(iNecklace);
        
        SetSelected(false);
        UpdateStatus();
    }

    public void SetSelected(bool iIs)
    {
        Selected.SetActive(iIs);
    }

    public void UpdateStatus()
    {
        // Clearing the locator first leaves at most one model under it after each call. For the
        // space necklace it leaves the locator empty.
        ST.Unity.DestroyChildren(NecklaceLocator);

        Necklace necklace = GetParameter<Necklace>();

        Background.SetActive(!necklace.IsEvent);
        Background_Event.SetActive(necklace.IsEvent);

        // The space necklace has no model loaded and shows the Space object; mModel then keeps any
        // earlier model reference.
        if (necklace.ID != PlayerBuilder.SPACE_NECKLACE_ID)
        {
            // The ID is zero-padded to three digits, so necklace 12 loads Necklaces/Necklace_012.
            string resourcePath = string.Format("Necklaces/Necklace_{0:000}", necklace.ID);
            Transform obj = ST.Resources.Get<Transform>(resourcePath);
            mModel = ST.Unity.Instantiate<Transform>(obj, NecklaceLocator);
        
            // Every renderer of the new model goes onto the LAYER_UI layer.
            foreach (Renderer renderer in mModel.GetComponentsInChildren<Renderer>())
            {
                renderer.gameObject.layer = LAYER_UI;
            }

            Space.SetActive(false);
        }
        else
        {
            Space.SetActive(true);
        }

        GamePlayer player = ST_Singleton<GamePlayer>.GetInstance();
        Capability capability = player.GetCurrentSurfer().GetCapability();
        // The mark compares against the current surfer's necklace, so it is only correct after
        // UpdateStatus runs following a change of surfer or necklace.
        Equipped.SetActive(capability.GetNecklaceID() == necklace.ID);

        Locked.SetActive(!necklace.IsUnlocked());
    }

    void OnEnable()
    {
        // No model has been built yet, for example when only the space necklace has been shown.
        if (mModel == null)
        {
            return;
        }

        foreach (Renderer renderer in mModel.GetComponentsInChildren<Renderer>())
        {
           renderer.gameObject.layer = LAYER_UI;
        }
    }
}
