/*
 * Shows one friend entry that can come from either a game-services user or a Facebook user. The
 * SetUp overload that was called decides the stored parameter type. UpdateStatus checks which type
 * is stored and dispatches to the matching private overload. Selection is kept in a field and is
 * applied to the Selected mark only when UpdateStatus runs.
 */
using UnityEngine;
using ST;

public class UI_Friend : BRIMEVO_ButtonGroup
{
    public GameObject Selected;
    public Renderer Icon;
    public TextMesh Name;

    private bool mIsSelected;

    public void SetUp(ST.GameServices.IUser iFriend)
    {
        base.SetUp();

        SetParameter<ST.GameServices.IUser>(iFriend);
    }

    public void SetUp(FacebookTypes.User iFriend)
    {
        base.SetUp();

        SetParameter<FacebookTypes.User>(iFriend);
    }

    public void SetSelected(bool iIs)
    {
        mIsSelected = iIs;
    }

    public bool IsSelected()
    {
        return mIsSelected;
    }

    public void UpdateStatus()
    {
        // Inactive entries skip the update; UI_FriendGroup hides the slots that have no friend.
        if (!gameObject.activeSelf)
        {
            return;
        }

        Selected.SetActive(mIsSelected);
        if (IsParameter<ST.GameServices.IUser>())
        {
            UpdateStatus(GetParameter<ST.GameServices.IUser>());
        }
        else if (IsParameter<FacebookTypes.User>())
        {
            UpdateStatus(GetParameter<FacebookTypes.User>());
        }
        else
        {
            // The cast picks the IUser overload, which clears the icon and name for the empty
            // case.
            UpdateStatus((ST.GameServices.IUser)null);
        }
    }

    void UpdateStatus(ST.GameServices.IUser iFriend)
    {
        if (iFriend == null)
        {
            Icon.enabled = false;
            Name.text = string.Empty;
            return;
        }

        Icon.enabled = true;
        Icon.material.mainTexture = iFriend.GetImage();
        Name.text = iFriend.GetName();
    }

    void UpdateStatus(FacebookTypes.User iFriend)
    {
        if (iFriend == null)
        {
            Icon.enabled = false;
            Name.text = string.Empty;
            return;
        }

        Name.text = iFriend.GetName();

        Icon.enabled = true;
        // The icon is looked up by the friend's ID on every UpdateStatus.
        Icon.material.mainTexture = ST_Singleton<FacebookManager>.GetInstance().LoadIcon(iFriend.GetID());
    }
}
