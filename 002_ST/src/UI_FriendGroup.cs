/*
 * Fixed set of friend slots. SetUp fills slot iIndex and hides it when the friend is null, and
 * UpdateStatus refreshes every slot.
 */
using UnityEngine;
using ST;

public class UI_FriendGroup : MonoBehaviour
{
    public UI_Friend[] FriendUIs;

    public void SetUp(int iIndex, ST.GameServices.IUser iFriend)
    {
        // iIndex must be within the FriendUIs array.
        FriendUIs[iIndex].gameObject.SetActive(iFriend != null);
        FriendUIs[iIndex].SetUp(iFriend);
    }

    public void SetUp(int iIndex, FacebookTypes.User iFriend)
    {
        FriendUIs[iIndex].gameObject.SetActive(iFriend != null);
        FriendUIs[iIndex].SetUp(iFriend);
    }

    public void UpdateStatus()
    {
        foreach (UI_Friend friend in FriendUIs)
        {
            friend.UpdateStatus();
        }
    }
}
