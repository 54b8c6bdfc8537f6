/*
 * Runs a sign-up dialog. BringIn fills the name from SocialManager's own user, and tapping the
 * name opens the on-screen keyboard. Update polls that keyboard each frame, trims the text to the
 * user model's maximum length, and keeps it only when editing ends without cancel. SignUp with a
 * non-empty name sends mCyvanixLogin through SocialManager under a Dialog_Connecting.
 * OnCyvanixLogin then shows a sign-up or login failure dialog, or marks success and closes. No
 * button acts while the keyboard is open or the request is running, and at most one press acts per
 * frame.
 */
using UnityEngine;
using ST;

/// <summary>
/// Menu_Cyvanix
/// </summary>
public class Menu_Cyvanix : Menu_Base
{
	public SpriteText Message;
	public SpriteText UserName;
	public UITextField UserNameField;
	public OutlineText OK;
	public OutlineText Cancel;

	/// <summary>
	/// Created once in Awake and reused for every attempt; OnCyvanixLogin ignores callbacks from
	/// any other request object.
	/// </summary>
	private SocialAPIs.CyvanixLogin mCyvanixLogin;
	/// <summary>
	/// mUserName is the name in effect and mUserNameEdit the text being typed; the label shows the
	/// second only while mKeyboard is non-null.
	/// </summary>
	private string mUserName;
	private string mUserNameEdit;
	private TouchScreenKeyboard mKeyboard;
	/// <summary>
	/// Set by any handled press and cleared in LateUpdate, so a second press in the same frame is
	/// rejected.
	/// </summary>
	private bool mIsPressedInFrame;
	private bool mIsSucceeded;

	/// <summary>
	/// True only after OnCyvanixLogin sees both sign-up and login succeed; BringIn resets it, so it
	/// reflects the latest showing.
	/// </summary>
	public bool IsSucceeded()
	{
		return this.mIsSucceeded;
	}

	public override void Terminate()
	{
		// Any pending login request is cancelled before the menu closes.
		this.mCyvanixLogin.Cancel();

		base.Terminate();
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		var gm_strings = ST_Singleton<ST_GameStrings>.GetInstance();
		this.Message.Text = gm_strings.GetString("Cyvanix_Message");
		this.OK.Text = gm_strings.GetString("Cyvanix_Button_SignUp");
		this.Cancel.Text = gm_strings.GetString("Cyvanix_Button_Later");

		this.UpdateUserName();
	}

	public void UpdateUserName()
	{
		this.UserName.Text = this.mKeyboard != null ? this.mUserNameEdit : this.mUserName;
	}

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene()) return false;
		if (this.IsTerminate()) return false;
		if (!this.IsEnable()) return false;
		if (this.mIsPressedInFrame) return false;
		if (this.mKeyboard != null) return false;
		if (this.mCyvanixLogin.IsRunning()) return false;

		if (iButton.name == "UserName")
		{
			// The keyboard opens with the kept name; if an earlier edit was cancelled,
			// mUserNameEdit still holds that text until Update sees the difference and resyncs it.
			this.mKeyboard = TouchScreenKeyboard.Open(this.mUserName);
			this.UpdateStatus();
			this.mIsPressedInFrame = true;
			return true;
		}
		else if (iButton.name == "SignUp")
		{
			var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();

			// A null or empty name shows a prompt dialog instead of starting a request, but the
			// press still counts for this frame.
			if (this.mUserName == null || this.mUserName == string.Empty)
			{
				string message = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Cyvanix_NotInputName");
				ui_manager.BootCommonDialogOK(this.gameObject, message);
			}
			else
			{
				// If Initialize returns false, nothing is sent and no connecting dialog appears.
				if (this.mCyvanixLogin.Initialize(this.mUserName, this.OnCyvanixLogin))
				{
					ST_Singleton<SocialManager>.GetInstance().Request(this.mCyvanixLogin);
					var menu = ui_manager.GetMenu<Dialog_Connecting>("Dialog_Connecting", true);
					menu.SetUp(this.mCyvanixLogin);
					ui_manager.BootMenu(menu.name, this);
				}
			}

			this.mIsPressedInFrame = true;
			return true;
		}
		else if (iButton.name == "Later")
		{
			this.OnBack();
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	protected override void OnBack()
	{
		this.Terminate();
		this.mIsPressedInFrame = true;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		var myself = ST_Singleton<SocialManager>.GetInstance().GetMyself();
		// With no own user the name is empty, so SignUp keeps showing the prompt until something
		// is typed.
		this.mUserName = myself != null ? myself.GetName() : string.Empty;
		this.mUserNameEdit = this.mUserName;
		this.mKeyboard = null;

		this.mIsPressedInFrame = false;
		this.mIsSucceeded = false;

		this.UpdateStatus();
	}

	protected override void Awake()
	{
		base.Awake();

		this.mCyvanixLogin = new SocialAPIs.CyvanixLogin();
		this.mUserName = null;
		this.mUserNameEdit = null;
		this.mKeyboard = null;
		this.mIsPressedInFrame = false;
		this.mIsSucceeded = false;

		// The text field object is destroyed at startup; name entry goes through
		// TouchScreenKeyboard and is shown in the UserName label.
		ST.Unity.DestroyGameObject(ref this.UserNameField);
	}

	protected override void Update()
	{
		base.Update();

		if (this.mKeyboard != null)
		{
			// Null keyboard text is treated as empty, so the comparison and CheckText never see
			// null.
			var text = this.mKeyboard.text ?? string.Empty;
			if (text != this.mUserNameEdit)
			{
				// The trimmed text is written back to the keyboard. With a limit of 10, an 11th
				// typed character is cut off, and next frame the texts match, so nothing is
				// rewritten.
				text = this.CheckText(text);
				this.mKeyboard.text = text;
				this.mUserNameEdit = text;
				this.UpdateUserName();
			}

			// Both done and cancel end the session, but only done copies the edit into mUserName;
			// cancel keeps the earlier name.
			if (this.mKeyboard.done || this.mKeyboard.wasCanceled)
			{
				if (!this.mKeyboard.wasCanceled)
				{
					this.mUserName = this.mUserNameEdit;
				}

				this.mKeyboard = null;
				this.UpdateUserName();
			}
		}
	}

	private void LateUpdate()
	{
		this.mIsPressedInFrame = false;
	}

	private string CheckText(string iText)
	{
		var text = iText;

		// Only truncates; text at or under the limit comes back unchanged.
		if (text.Length > Cyvanix.AppSteroid.Models.User.NameMaxLength)
		{
			text = text.Substring(0, Cyvanix.AppSteroid.Models.User.NameMaxLength);
		}

		return text;
	}

	private void OnCyvanixLogin(SocialAPI iAPI)
	{
		if (iAPI != this.mCyvanixLogin) return;

		var gm_strings = ST_Singleton<ST_GameStrings>.GetInstance();
		var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();

		// Sign-up is checked first, so when both fail only the sign-up failure message appears.
		if (!this.mCyvanixLogin.IsSignUp())
		{
			string message = gm_strings.GetString("Cyvanix_SignUpFailed");
			ui_manager.BootCommonDialogOK(this.gameObject, message);
		}
		else if (!this.mCyvanixLogin.IsLogIn())
		{
			string message = gm_strings.GetString("Cyvanix_LoginFailed");
			ui_manager.BootCommonDialogOK(this.gameObject, message);
		}
		else
		{
			// On success the menu refreshes, sets IsSucceeded, then closes.
			this.UpdateStatus();
			this.mIsSucceeded = true;
			this.Terminate();
		}
	}
}
