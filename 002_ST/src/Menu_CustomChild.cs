/*
 * Base for the custom screen's sub-menus, sharing handling of the Store, Invite and GiftBox
 * buttons. Subclasses call OnCommonButtonPressed first. It forwards the press to an open sub-menu
 * if there is one. Otherwise Store boots Menu_Store directly, while Invite and GiftBox check the
 * server first and boot their menu from the callback only when SocialManager reports a connection.
 */
using UnityEngine;

/// <summary>
/// カスタム画面のサブメニューを制御するクラスです。
/// </summary>
public class Menu_CustomChild : Menu_Shared
{
	/// <summary>
	/// 共通ボタンが押された際のイベントを処理します。
	/// </summary>
	/// <returns>
	/// 処理を完了したら <c>true</c> 、それ以外なら <c>false</c> 。
	/// </returns>
	public bool OnCommonButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// サブメニュー
		if (DispachToSubMenu(iButton)) {
			// Sub-menu dispatch is tried before the common buttons, so an open sub-menu sees
			// presses first.
			return true;
		}
		// 共通操作
		if (iButton.name == "Store") {
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Store", this);
			return true;
		}
		if (iButton.name == "Invite") {
			CheckServerConnected(new ST.Event(OnCheckServerConnectedFromInvite));
			return true;
		}
		if (iButton.name == "GiftBox") {
			CheckServerConnected(new ST.Event(OnCheckServerConnectedFromGiftBox));
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// サーバーに接続確認を行った際のイベントを処理します。
	/// </summary>
	private void OnCheckServerConnectedFromInvite()
	{
		SocialManager lSocial = ST_Singleton<SocialManager>.GetInstance();
		if (lSocial.IsConnected()) {
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Invite", this);
		}
	}

	/// <summary>
	/// サーバーに接続確認を行った際のイベントを処理します。
	/// </summary>
	private void OnCheckServerConnectedFromGiftBox()
	{
		SocialManager lSocial = ST_Singleton<SocialManager>.GetInstance();
		if (lSocial.IsConnected()) {
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_GiftBox", this);
		}
	}
}
