/*
 * Lets the player pick friends and invite them. SetUp chooses the source: Platform.google reads
 * ST_GameServices and rebuilds on its LoadFriendsEvent, while any other platform sends mGetFriends
 * on BringIn under a Dialog_Connecting. UpdateFriendList packs friends into UI_FriendGroup rows,
 * and UpdateStatus walks every slot to refresh it, derive mIsSelected and enable Invite. Invite
 * waits for CheckServerConnected, gathers the selected IDs, and passes them to
 * ST_GameServices.InviteFriends or sends mInvite, closing when that request succeeds. SetUp must
 * run before BringIn, since BringIn picks the source from mPlatform.
 */
using UnityEngine;
using ST;

/// <summary>
/// Menu_FriendPicker
/// </summary>
public class Menu_FriendPicker : Menu_Base
{
	/// <summary>
	/// メッセージ
	/// </summary>
	public SpriteText Message;
	/// <summary>
	/// 全員選択
	/// </summary>
	public GameObject All;
	/// <summary>
	/// 選択
	/// </summary>
	public GameObject Selected;
	/// <summary>
	/// チェックボックス
	/// </summary>
	public GameObject CheckBox;
	/// <summary>
	/// 招待ラベル
	/// </summary>
	public OutlineText InviteLabel;
	/// <summary>
	/// 招待
	/// </summary>
	public BRIMEVO_Button Invite;
	/// <summary>
	/// フレンドリスト
	/// </summary>
	public BRIMEVO_ScrollList FriendList;
	/// <summary>
	/// リストメッセージ
	/// </summary>
	public SpriteText ListMessage;

	/// <summary>
	/// Defaults to Platform.google in Awake; BringIn, Terminate, UpdateFriendList and
	/// OnServerConnected all branch on it.
	/// </summary>
	private Platform mPlatform;
	/// <summary>
	/// True when at least one slot is selected; UpdateStatus recomputes it, and it gates Invite.
	/// </summary>
	private bool mIsSelected;
	/// <summary>
	/// State of the select-all toggle; UpdateSelectAll re-derives it from the slots after a single
	/// friend is toggled.
	/// </summary>
	private bool mIsSelectAll;
	private bool mIsPressedInFrame;
	/// <summary>
	/// Both requests are created once in Awake and reused on each showing.
	/// </summary>
	private SocialAPIs.GetInviteTargetsOnFacebook mGetFriends;
	private SocialAPIs.InviteOnFacebook mInvite;

	public void SetUp(Platform iPlatform)
	{
		this.mPlatform = iPlatform;
	}

	public override void SetEnable(bool iEnable, bool iIsBlind)
	{
		base.SetEnable(iEnable, iIsBlind);

		// The scroll list is enabled or disabled together with the menu.
		this.FriendList.SetEnabled(iEnable);
	}

	public override void Terminate()
	{
		// Teardown takes the same mPlatform branch as BringIn: it unsubscribes the event for
		// google and cancels both requests otherwise.
		if (this.mPlatform == Platform.google)
		{
			ST_GameServices.LoadFriendsEvent -= this.OnLoadFriends;
		}
		else
		{
			this.mGetFriends.Cancel();
			this.mInvite.Cancel();
		}

		base.Terminate();
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		var gm_strings = ST_Singleton<ST_GameStrings>.GetInstance();
		this.Message.Text = gm_strings.GetString("FriendPicker_Message");
		this.InviteLabel.Text = gm_strings.GetString("FriendPicker_InviteLabel");

		// mIsSelected is reset before the walk, so it ends true only if some slot is selected now;
		// an empty list leaves it false and Invite disabled.
		this.mIsSelected = false;
		if (this.FriendList.GetItemCount() > 0)
		{
			foreach (var item in this.FriendList.GetItems())
			{
				var group = item.GetComponent<UI_FriendGroup>();
				foreach (var friend in group.FriendUIs)
				{
					friend.UpdateStatus();

					if (friend.IsSelected())
					{
						this.mIsSelected = true;
					}
				}
			}

			this.ListMessage.Text = string.Empty;
		}
		else
		{
			this.ListMessage.Text = gm_strings.GetString("FriendPicker_NoFriends");
		}

		this.Invite.SetEnable(this.mIsSelected);
	}

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene()) return false;
		if (this.IsTerminate()) return false;
		if (!this.IsEnable()) return false;
		if (this.mIsPressedInFrame) return false;
		if(this.mInvite.IsRunning()) return false;

		// Friend slots are buttons themselves, so they are matched by type before any button name.
		var ui_friend = iButton as UI_Friend;
		if (ui_friend != null)
		{
			// Toggling one slot re-derives select-all. Deselecting one of five selected friends
			// turns it off, so the next SelectAll press selects everyone again.
			ui_friend.SetSelected(!ui_friend.IsSelected());
			this.UpdateSelectAll();
			this.UpdateStatus();
			this.mIsPressedInFrame = true;
			return true;
		}
		else if (iButton.name == "SelectAll")
		{
			this.SetSelectAll(!this.mIsSelectAll);
			this.UpdateStatus();
			this.mIsPressedInFrame = true;
			return true;
		}
		else if (iButton.name == "Invite")
		{
			// Invite with nothing selected does nothing but still uses up the frame.
			if (this.mIsSelected)
			{
				this.CheckServerConnected(this.OnServerConnected);
			}

			this.mIsPressedInFrame = true;
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		if (this.mPlatform == Platform.google)
		{
			ST_GameServices.LoadFriendsEvent += this.OnLoadFriends;
		}
		else
		{
			// The friend list comes back through OnGetFriends; until then the rebuild below finds
			// no data and shows the no-friends text.
			if (this.mGetFriends.Initialize(this.OnGetFriends))
			{
				ST_Singleton<SocialManager>.GetInstance().Request(this.mGetFriends);
				var menu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Dialog_Connecting>("Dialog_Connecting", true);
				menu.SetUp(this.mGetFriends);
				ST_Singleton<ST_UIManager>.GetInstance().BootMenu(menu.name, this);
			}
		}

		this.mIsSelected = false;
		this.mIsSelectAll = false;
		this.mIsPressedInFrame = false;

		// The list is rebuilt after the flags are cleared, and UpdateStatus then reads the new
		// slots.
		this.UpdateFriendList();
		this.SetSelectAll(false);
		this.UpdateStatus();
	}

	/// <summary>
	/// Awake イベント
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		this.mPlatform = Platform.google;
		this.mIsSelected = false;
		this.mIsSelectAll = false;
		this.mIsPressedInFrame = false;
		this.mGetFriends = new SocialAPIs.GetInviteTargetsOnFacebook();
		this.mInvite = new SocialAPIs.InviteOnFacebook();
	}

	private void LateUpdate()
	{
		this.mIsPressedInFrame = false;
	}

	private void OnServerConnected()
	{
		// If the connection check left SocialManager disconnected, the invite is dropped silently.
		if (ST_Singleton<SocialManager>.GetInstance().IsConnected())
		{
			if (this.mPlatform == Platform.google)
			{
				var targets = new System.Collections.Generic.List<string>();
				foreach (var item in this.FriendList.GetItems())
				{
					var group = item.GetComponent<UI_FriendGroup>();
					foreach (var friend in group.FriendUIs)
					{
						if (friend.IsSelected())
						{
							// Each slot's parameter type depends on the platform and must match
							// what UpdateFriendList passed to SetUp: IUser here,
							// FacebookTypes.User below.
							targets.Add(friend.GetParameter<ST.GameServices.IUser>().GetID());
						}
					}
				}
				// The google path calls InviteFriends directly and leaves the menu open.
				if (targets.Count > 0)
				{
					ST_Singleton<ST_GameServices>.GetInstance().InviteFriends(targets);
				}
			}
			else
			{
				var targets = new System.Collections.Generic.List<string>();
				foreach (var item in this.FriendList.GetItems())
				{
					var group = item.GetComponent<UI_FriendGroup>();
					foreach (var friend in group.FriendUIs)
					{
						if (friend.IsSelected())
						{
							targets.Add(friend.GetParameter<FacebookTypes.User>().GetID());
						}
					}
				}
				if (targets.Count > 0)
				{
					// On the other path the invite is a tracked request shown under
					// Dialog_Connecting; OnInviteFriends closes the menu on success.
					if (this.mInvite.Initialize(targets.ToArray(), this.OnInviteFriends))
					{
						ST_Singleton<SocialManager>.GetInstance().Request(this.mInvite);
						var menu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Dialog_Connecting>("Dialog_Connecting", true);
						menu.SetUp(this.mInvite);
						ST_Singleton<ST_UIManager>.GetInstance().BootMenu(menu.name, this);
					}
				}
			}
		}
	}

	private void OnGetFriends(SocialAPI iAPI)
	{
		// Rebuilds whether or not the request failed; a null result leaves the list empty with the
		// no-friends text.
		this.UpdateFriendList();
		this.UpdateStatus();
	}

	private void OnInviteFriends(SocialAPI iAPI)
	{
		// On error the menu stays open with the selections kept, so the player can retry.
		this.UpdateStatus();

		if (iAPI.IsError())
		{
		}
		else
		{
			this.Terminate();
		}
	}

	private bool SetSelectAll(bool iIsAll)
	{
		// Returns false without touching the slots when the state is unchanged; otherwise it sets
		// every slot and returns true.
		if (iIsAll == this.mIsSelectAll) return false;

		this.mIsSelectAll = iIsAll;
		foreach (var item in this.FriendList.GetItems())
		{
			var group = item.GetComponent<UI_FriendGroup>();
			foreach (var friend in group.FriendUIs)
			{
				friend.SetSelected(this.mIsSelectAll);
			}
		}

		return true;
	}

	private void UpdateSelectAll()
	{
		// Starts true and any unselected slot clears it; the break leaves only the current group,
		// and the result stays false. An empty list yields true.
		this.mIsSelectAll = true;
		foreach (var item in this.FriendList.GetItems())
		{
			var group = item.GetComponent<UI_FriendGroup>();
			foreach (var friend in group.FriendUIs)
			{
				if (!friend.IsSelected())
				{
					this.mIsSelectAll = false;
					break;
				}
			}
		}
	}

	private void UpdateFriendList()
	{
		// Items are cleared first, so a null friend source below leaves an empty list.
		this.FriendList.ClearItems(true);

		if (this.mPlatform == Platform.google)
		{
			var friends = ST_Singleton<ST_GameServices>.GetInstance().GetFriends();
			if (friends == null) return;

			var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();
			UI_FriendGroup first = null;
			int first_i = 0;
			foreach (ST.GameServices.IUser friend in friends.Values)
			{
				// Friends are packed into groups of FriendUIs.Length slots. With 3 slots per group
				// and 7 friends, the rows hold 3, 3 and 1, and the last row's other slots never
				// get SetUp.
				if (first == null)
				{
					first = ui_manager.Create<UI_FriendGroup>("UI_Friend");
					this.FriendList.AddItem(first.GetComponent<BRIMEVO_ScrollListItem>());
					first_i = 0;
				}

				first.SetUp(first_i, friend);
				first_i += 1;
				if (first_i >= first.FriendUIs.Length)
				{
					first = null;
				}
			}
		}
		else
		{
			var friends = this.mGetFriends.Get();
			if (friends == null) return;

			var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();
			UI_FriendGroup first = null;
			int first_i = 0;
			foreach (var friend in friends)
			{
				if (first == null)
				{
					first = ui_manager.Create<UI_FriendGroup>("UI_Friend");
					this.FriendList.AddItem(first.GetComponent<BRIMEVO_ScrollListItem>());
					first_i = 0;
				}

				first.SetUp(first_i, friend);
				first_i += 1;
				if (first_i >= first.FriendUIs.Length)
				{
					first = null;
				}
			}
		}
	}

	private void OnLoadFriends(bool iSucceeded)
	{
		// iSucceeded is not checked; the list is rebuilt from whatever GetFriends returns.
		this.UpdateFriendList();
		this.UpdateStatus();
	}
}
