/*
 * Shows one gift from a gift list. SetUp stores the gift as the group's parameter. UpdateStatus
 * sets the state marks, localized labels, expiry text and message from the gift, or clears them
 * when no gift is stored. The reward display is updated in both cases and receives the gift, which
 * may be null.
 */
using UnityEngine;
using ST;

public class UI_Gift : BRIMEVO_ButtonGroup
{
    public GameObject New;
    public GameObject Receive;
    public GameObject Received;
    public GameObject Expired;

    public UI_Reward RewardUI;

    public SpriteText ReceiveLimit;
    public OutlineText ReceiveLabel;
    public OutlineText ReceivedLabel;
    public OutlineText ExpiredLabel;
    public SpriteText Message;

    public void SetUp(ServerTypes.Gift iGift)
    {
        base.SetUp();

        SetParameter<ServerTypes.Gift>(iGift);
    }

    public void UpdateStatus()
    {
        ServerTypes.Gift target = GetParameter<ServerTypes.Gift>();
        if (target != null)
        {
            // The state marks may be left unassigned, so each is checked for null. The text fields
            // are not checked.
            if(New != null)
                New.SetActive(target.IsNew());

            // Receive follows IsNew, the same flag as New.
            if (Receive != null)
                Receive.SetActive(target.IsNew());
            
            if (Received != null)
                Received.SetActive(target.IsReceived());
            
            if (Expired != null)
                Expired.SetActive(target.IsExpired());

            ST_GameStrings GString = ST_Singleton<ST_GameStrings>.GetInstance();

            // The expiry time is formatted as yyyy/MM/dd HH:mm and inserted into the receive-limit
            // string.
            string expiredAt = target.GetExpiredAt().ToString("yyyy/MM/dd HH:mm");

            ReceiveLimit.Text = GString.GetString("GiftBox_ReceiveLimit", expiredAt);
            ReceiveLabel.Text = GString.GetString("GiftBox_ReceiveLabel");
            ReceivedLabel.Text = GString.GetString("GiftBox_ReceivedLabel");
            ExpiredLabel.Text = GString.GetString("GiftBox_ExpiredLabel");
            // Only message 0 of the gift is shown.
            Message.Text = target.GetMessage(0);
        }
        else
        {
            // Only New is reset here; Receive, Received and Expired keep their last state.
            if (New != null)
                New.SetActive(false);
            ReceiveLimit.Text = string.Empty;
            ReceiveLabel.Text = string.Empty;
            ReceivedLabel.Text = string.Empty;
            ExpiredLabel.Text = string.Empty;
            Message.Text = string.Empty;
        }

        RewardUI.UpdateStatus(target);
    }
}
