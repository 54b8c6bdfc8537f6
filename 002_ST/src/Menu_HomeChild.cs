/*
 * Gives home sub-menus a shared handler: sub-menus first, then Menu_Store, then Menu_GiftBox after
 * a server check. It returns false for other buttons so the caller can handle them.
 */
using UnityEngine;
using ST;

/// <summary>
/// Menu_HomeChild
/// </summary>
public class Menu_HomeChild : Menu_Shared
{
	public bool OnCommonButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		if (this.DispachToSubMenu(iButton))
		{
			return true;
		}
		else if (iButton.name == "Store")
		{
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Store", this);
			return true;
		}
		else if (iButton.name == "GiftBox")
		{
			this.CheckServerConnected(this.OnCheckServerConnectedFromGiftBox);
			return true;
		}

		return false;
	}

	private void OnCheckServerConnectedFromGiftBox()
	{
		// The gift box opens only if the check leaves SocialManager connected.
		if(ST_Singleton<SocialManager>.GetInstance().IsConnected())
		{
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_GiftBox", this);
		}
	}
}
