/*
 * Shows the player's pending gifts from GiftManager as UI_Gift rows, with coin and event-medal
 * widgets, and lets the player claim one gift or all of them. A press fills mSelectedIDs, then
 * CheckServerConnected leads to OnServerConnected, which sends mReceiveGifts under
 * Dialog_Connecting. OnReceiveGifts shows a result dialog and refreshes every menu. The list is
 * rebuilt on BringIn and on GiftManager.UpdatedGiftsEvent, which is subscribed only while the menu
 * is shown.
 */
using UnityEngine;
using ST;

/// <summary>
/// Menu_GiftBox
/// </summary>
public class Menu_GiftBox : Menu_Base
{
	/// <summary>
	/// ストア
	/// </summary>
	public Transform Store;
	/// <summary>
	/// イベントメダル
	/// </summary>
	public Transform EventMedal;
	/// <summary>
	/// ギフト数ラベル
	/// </summary>
	public SpriteText GiftCountLabel;
	/// <summary>
	/// ギフト数
	/// </summary>
	public SpriteText GiftCountValue;
	/// <summary>
	/// 一括受取りラベル
	/// </summary>
	public OutlineText ReceiveAllLabel;
	/// <summary>
	/// 一括受取り
	/// </summary>
	public BRIMEVO_Button ReceiveAll;
	/// <summary>
	/// ギフトリスト
	/// </summary>
	public BRIMEVO_ScrollList GiftList;
	/// <summary>
	/// メッセージ
	/// </summary>
	public GameObject Message;
	/// <summary>
	/// メッセージ
	/// </summary>
	public SpriteText MessageValue;

	/// <summary>
	/// These stay null if ST_UIManager was missing at Awake, so UpdateStatus checks them before
	/// use.
	/// </summary>
	private UI_Coin mCoinUI;
	private UI_EventMedal mMedalUI;

	/// <summary>
	/// IDs for the next receive request, cleared at each press, so it holds either the one tapped
	/// gift or every listed gift.
	/// </summary>
	private System.Collections.Generic.List<long> mSelectedIDs;
	private SocialAPIs.ReceiveGifts mReceiveGifts;
	private bool mIsPressedInFrame;

	public override void SetEnable(bool iEnable, bool iIsBlind)
	{
		base.SetEnable(iEnable, iIsBlind);

		this.GiftList.SetEnabled(iEnable);
	}

	public override void Terminate()
	{
		// Cancels any pending receive and unsubscribes, then asks GiftManager for an update so
		// other screens can pick up the new gift state.
		this.mReceiveGifts.Cancel();

		GiftManager.UpdatedGiftsEvent -= this.OnUpdateGifts;
		ST_Singleton<GiftManager>.GetInstance().RequestUpdate();

		base.Terminate();
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		if (this.mCoinUI != null)
		{
			this.mCoinUI.UpdateStatus();
		}

		if (this.mMedalUI != null)
		{
			this.mMedalUI.UpdateStatus();
		}

		// Counts list rows, so the shown number reflects the last UpdateGiftList, not GiftManager
		// directly.
		var count = this.GiftList.GetItemCount();

		var gm_strings = ST_Singleton<ST_GameStrings>.GetInstance();
		this.GiftCountLabel.Text = gm_strings.GetString("GiftBox_GiftCountLabel");
		this.GiftCountValue.Text = count.ToString();
		this.ReceiveAllLabel.Text = gm_strings.GetString("GiftBox_ReceiveAllLabel");

		// With no gifts, the placeholder message shows and ReceiveAll is disabled.
		if (count > 0)
		{
			foreach (var item in this.GiftList.GetItems())
			{
				var gift = item.GetComponent<UI_Gift>();
				gift.UpdateStatus();
			}

			this.Message.SetActive(false);
			this.MessageValue.Text = string.Empty;
			this.ReceiveAll.SetEnable(true);
		}
		else
		{
			this.Message.SetActive(true);
			this.MessageValue.Text = gm_strings.GetString("GiftBox_NoGifts");
			this.ReceiveAll.SetEnable(false);
		}
	}

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene()) return false;
		if (this.IsTerminate()) return false;
		if (!this.IsEnable()) return false;
		if (this.mIsPressedInFrame) return false;
		if (this.mReceiveGifts.IsRunning()) return false;

		var ui_gift = iButton as UI_Gift;
		if (ui_gift != null)
		{
			// The tapped gift alone is requested; the ID is stored before CheckServerConnected,
			// whose callback reads it.
			this.mSelectedIDs.Clear();
			this.mSelectedIDs.Add(ui_gift.GetParameter<ServerTypes.Gift>().GetID());
			this.CheckServerConnected(this.OnServerConnected);
			this.UpdateStatus();
			this.mIsPressedInFrame = true;
			return true;
		}
		else if (iButton.name == "ReceiveAll")
		{
			this.mSelectedIDs.Clear();
			// Every listed row is collected; with an empty list the set stays empty and
			// OnServerConnected returns early.
			foreach (var item in this.GiftList.GetItems())
			{
				var gift = item.GetComponent<UI_Gift>();
				this.mSelectedIDs.Add(gift.GetParameter<ServerTypes.Gift>().GetID());
			}
			this.CheckServerConnected(this.OnServerConnected);
			this.UpdateStatus();
			this.mIsPressedInFrame = true;
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		GiftManager.UpdatedGiftsEvent += this.OnUpdateGifts;

		this.mIsPressedInFrame = false;

		this.UpdateGiftList();
		this.UpdateStatus();
	}

	/// <summary>
	/// Awake イベント
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The widgets are built only when ST_UIManager exists, leaving the fields null otherwise.
		if (ST_Singleton<ST_UIManager>.GetInstance() != null)
		{
			this.mCoinUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Coin>("UI_Coin", this.Store);
			this.mMedalUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_EventMedal>("UI_EventMedal", this.EventMedal);
			this.mCoinUI.SetUp();
			this.mMedalUI.SetUp();
			TutorialManager.SetButtons(this.mCoinUI, false);
		}
		this.mSelectedIDs = new System.Collections.Generic.List<long>();
		this.mReceiveGifts = new SocialAPIs.ReceiveGifts();
		this.mIsPressedInFrame = false;
	}

	private void LateUpdate()
	{
		this.mIsPressedInFrame = false;
	}

	private void OnServerConnected()
	{
		// Nothing is sent when no IDs were gathered, when the server check left SocialManager
		// disconnected, or when Initialize refuses the IDs.
		if (this.mSelectedIDs.Count == 0) return;
		if (!ST_Singleton<SocialManager>.GetInstance().IsConnected()) return;
		if (!this.mReceiveGifts.Initialize(this.mSelectedIDs, this.OnReceiveGifts)) return;

		ST_Singleton<SocialManager>.GetInstance().Request(this.mReceiveGifts);
		var menu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Dialog_Connecting>("Dialog_Connecting", true);
		menu.SetUp(this.mReceiveGifts);
		ST_Singleton<ST_UIManager>.GetInstance().BootMenu(menu.name, this);
	}

	private void OnReceiveGifts(SocialAPI iAPI)
	{
		// Callbacks from any other request object are ignored.
		if (iAPI != this.mReceiveGifts) return;

		var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();
		var gm_strings = ST_Singleton<ST_GameStrings>.GetInstance();

		string message = null;
		if (!this.mReceiveGifts.IsError())
		{
			message = gm_strings.GetString("GiftBox_ReceiveSucceeded");
		}
		else
		{
			message = gm_strings.GetString("GiftBox_ReceiveFailed");
		}

		ui_manager.BootCommonDialogOK(this.gameObject, message);
		// All menus are refreshed, not just this one; the gift rows themselves change only through
		// UpdateGiftList.
		ui_manager.UpdateStatusAll();
	}

	private void UpdateGiftList()
	{
		this.GiftList.ClearItems(true);

		var gm = ST_Singleton<GiftManager>.GetInstance();
		// A missing or not-yet-loaded GiftManager leaves the list empty, so the no-gifts message
		// appears.
		if (gm == null || !gm.IsLoaded()) return;

		var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();
		var gifts = gm.GetGifts();
		foreach (var gift in gifts)
		{
			var ui_gift = ui_manager.Create<UI_Gift>("UI_Gift");
			this.GiftList.AddItem(ui_gift.GetComponent<BRIMEVO_ScrollListItem>());
			ui_gift.SetUp(gift);
		}
	}

	private void OnUpdateGifts()
	{
		this.UpdateGiftList();
		this.UpdateStatus();
	}
}
