/*
 * Shows one invite reward: its message, and an OK mark once the player's invited count reaches the
 * reward's InviteCount.
 */
using UnityEngine;
using ST;

public class UI_Invite : BRIMEVO_ButtonGroup {
    public GameObject OK;
    public SpriteText Message;

    public void UpdateStatus()
    {
        InviteReward reward = GetParameter<InviteReward>();
        if (reward == null)
        {
            Message.Text = string.Empty;
            OK.SetActive(false);
            return;
        }

        Message.Text = reward.GetRewardMessage();

        // Without a known user the count stays 0, so OK then shows only when InviteCount is 0 or
        // less.
        int invited = 0;
        ServerTypes.User user = ST_Singleton<SocialManager>.GetInstance().GetMyself();
        if(user != null)
        {
            invited = user.GetInvited();
        }

        OK.SetActive(invited >= reward.InviteCount);
    }

	protected override void Awake()
	{
		base.Awake();
	}
}
