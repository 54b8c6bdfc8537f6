/*
 * Lets the player enter a name on the touch-screen keyboard, filters it to ASCII letters and
 * digits of at most 14 characters, and sends it to the server. Unregistered players get a
 * CreateUser request and registered players an UpdateUserName request, each shown through a
 * connecting dialog. The callbacks report the result in a common OK dialog and set mIsSucceeded.
 * OnDialogFinish then leaves the menu only after a success.
 */
using UnityEngine;
using System.Collections.Generic;

// 登録
public class Menu_Register : Menu_Base
{
	// 利用可能な文字
	private const string AVAILABLE_CHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	// 最大の長さ
	private const int MAX_LENGTH = 14;

	// メッセージ
	public SpriteText Message_001;
	public SpriteText Message_002;

	// ユーザー名テキスト
	public SpriteText UserName;

	// ユーザー名フィールド
	public UITextField UserNameField;

	// 決定テキスト
	public OutlineText OK;

	// キャンセルテキスト
	public OutlineText Cancel;

	// ユーザー名
	private string mUserName;
	/// <summary>
	/// Live keyboard text; it is copied to mUserName only when the keyboard finishes without being
	/// cancelled.
	/// </summary>
	private string mUserNameEdit;

	// ソフトウェアキーボード
	private TouchScreenKeyboard mKeyboard;

	// ボタンが押された場合はtrue
	private bool mIsPressedInFrame;

	// 成功の場合はtrue
	private bool mIsSucceeded;

	// 利用可能な文字
	private HashSet<char> mAvailableCharacters;

	// 状況更新
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		ST_GameStrings ゲーム文字列 = ST_Singleton<ST_GameStrings>.GetInstance();

		Message_001.Text = ゲーム文字列.GetString("Register_Message_001", MAX_LENGTH);
		Message_002.Text = ゲーム文字列.GetString("Register_Message_002");

		// Button captions depend on registration: modify and cancel once registered, register and
		// later before that.
		if(ST_Singleton<ServerManager>.GetInstance().IsRegistered() == true)
		{
			OK.Text = ゲーム文字列.GetString("Register_Button_Modify");
			Cancel.Text = ゲーム文字列.GetString("Register_Button_Cancel");
		}
		else
		{
			OK.Text = ゲーム文字列.GetString("Register_Button_Regist");
			Cancel.Text = ゲーム文字列.GetString("Register_Button_Later");
		}

		UpdateUserName();
	}

	// ユーザー名更新
	public void UpdateUserName()
	{
		// Shows the live edit while the keyboard is open and the committed name otherwise.
		UserName.Text = (mKeyboard != null) ? mUserNameEdit : mUserName;
	}

	// ボタンが押された時の処理
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		ST_SceneManager シーンマネージャ = ST_Singleton<ST_SceneManager>.GetInstance();
		if(シーンマネージャ.IsChangeScene() == true)
		{
			return false;
		}

		if(IsTerminate() == true)
		{
			return false;
		}

		if(IsEnable() == false)
		{
			return false;
		}

		if(mIsPressedInFrame == true)
		{
			return false;
		}

		// While the keyboard is open every button is refused, until Update sees it finish.
		if(mKeyboard != null)
		{
			return false;
		}

		if(iButton.name == "UserName")
		{
			// The keyboard opens on the committed name, so a cancel leaves that name unchanged.
			mKeyboard = TouchScreenKeyboard.Open(mUserName);
			UpdateStatus();

			mIsPressedInFrame = true;
			return true;
		}
		if(iButton.name == "Regist")
		{
			ST_UIManager UIマネージャ = ST_Singleton<ST_UIManager>.GetInstance();

			// An empty name only shows a message; no request is sent.
			if(mUserName == null || mUserName == string.Empty)
			{
				string テキスト = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Register_NotInputName");
				UIマネージャ.BootCommonDialogOK(gameObject, テキスト);
			}
			else
			{
				Dialog_Connecting 通信中 = UIマネージャ.GetMenu<Dialog_Connecting>("Dialog_Connecting", true);

				ServerManager サーバマネージャ = ST_Singleton<ServerManager>.GetInstance();
				// Registration decides the request: a rename through SocialManager or a new user
				// through ServerManager, and either one is handed to the connecting dialog.
				if(サーバマネージャ.IsRegistered() == true)
				{
					SocialAPIs.UpdateUserName API = SocialAPIs.UpdateUserName.Create(mUserName, OnUpdateUserName);
					ST_Singleton<SocialManager>.GetInstance().Request(API);
					通信中.SetUp(API);
				}
				else
				{
					ServerAPIs.CreateUser APS = ServerAPIs.CreateUser.Create(mUserName, OnCreateUser);
					サーバマネージャ.Request(APS);
					通信中.SetUp(APS);
				}

				UIマネージャ.BootMenu(通信中.name, this);
			}

			mIsPressedInFrame = true;
			return true;
		}
		if(iButton.name == "Later")
		{
			OnBack();
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	// 戻る動作
	protected override void OnBack()
	{
		// Closes the menu; on the title scene it then requests the custom scene unless
		// Menu_Title.CheckTutorial returns true.
		Terminate();

		ST_SceneManager シーンマネージャ = ST_Singleton<ST_SceneManager>.GetInstance();
		if(シーンマネージャ.IsCurrentScene(Scene.TITLE) == true)
		{
			Menu_Title メニュータイトル = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Title>("Menu_Title", false);
			bool チュートリアル中 = メニュータイトル.CheckTutorial();
			if(チュートリアル中 == false)
			{
				シーンマネージャ.RequestScene(Scene.CUSTOM, false);
			}
		}

		mIsPressedInFrame = true;
	}

	// 持ち込み
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		ServerTypes.User 自分 = ST_Singleton<SocialManager>.GetInstance().GetMyself();
		// Starts from the current user name, or empty when no user exists yet.
		mUserName = (自分 != null) ? 自分.GetName() : string.Empty;
		mUserNameEdit = mUserName;
		mKeyboard = null;
		mIsPressedInFrame = false;
		mIsSucceeded = false;

		UpdateStatus();
	}

	// 初期化
	protected override void Awake()
	{
		base.Awake();

		mUserName = null;
		mUserNameEdit = null;
		mKeyboard = null;
		mIsPressedInFrame = false;
		mIsSucceeded = false;
		mAvailableCharacters = new HashSet<char>(AVAILABLE_CHARACTERS);

		// The text field object is destroyed; names are typed on the TouchScreenKeyboard that the
		// UserName button opens.
		ST.Unity.DestroyGameObject(ref UserNameField);
	}

	// 更新
	protected override void Update()
	{
		base.Update();

		if(mKeyboard != null)
		{
			// A null keyboard text counts as empty.
			string テキスト = mKeyboard.text ?? string.Empty;

			// Only changed text is filtered and written back, so the keyboard shows the cleaned
			// text, e.g. "ab-c!" becomes "abc".
			if(テキスト != mUserNameEdit)
			{
				テキスト = CheckText(テキスト);

				mKeyboard.text = テキスト;
				mUserNameEdit = テキスト;
				UpdateUserName();
			}

			// On cancel the edit is dropped and mUserName is kept; clearing mKeyboard re-enables
			// the buttons.
			if(mKeyboard.done == true || mKeyboard.wasCanceled == true)
			{
				if(mKeyboard.wasCanceled == false)
				{
					mUserName = mUserNameEdit;
				}
				mKeyboard = null;
				UpdateUserName();
			}
		}
	}

	// 後更新
	private void LateUpdate()
	{
		// Clears the per-frame press flag after Update has run.
		mIsPressedInFrame = false;
	}

	// 検査
	private string CheckText(string iText)
	{
		string 結果 = string.Empty;

		// Filtering comes before truncation, so rejected characters do not use up any of the 14
		// allowed.
		foreach(char 文字 in iText)
		{
			if(mAvailableCharacters.Contains(文字) == false)
			{
				continue;
			}

			結果 += 文字;
		}

		// e.g. 20 valid characters keep only the first 14.
		if(結果.Length > MAX_LENGTH)
		{
			結果 = 結果.Substring(0, MAX_LENGTH);
		}

		return 結果;
	}

	// ユーザー作成完了時
	private void OnCreateUser(ServerAPI iAPI)
	{
		ServerAPIs.CreateUser 作成 = iAPI as ServerAPIs.CreateUser;
		if(作成 == null)
		{
			return;
		}

		ST_GameStrings ゲーム文字列 = ST_Singleton<ST_GameStrings>.GetInstance();
		ST_UIManager UIマネージャ = ST_Singleton<ST_UIManager>.GetInstance();

		// Success needs both no error and error code 0; the new user's ID and access token go into
		// the common request parameters before the "Server" data is saved.
		if(作成.IsError() == false && 作成.GetErrorCode() == 0)
		{
			ServerTypes.CommonParams 共通パラメータ = ST_Singleton<ServerManager>.GetInstance().GetCommonParams();
			ServerTypes.User 情報 = 作成.GetUser();
			共通パラメータ.SetUserID(情報.GetID());
			共通パラメータ.SetAccessToken(情報.GetAccessToken());
			ST_Singleton<SocialManager>.GetInstance().SetMyself(情報);

			ST_Singleton<ST_GameData>.GetInstance().Save("Server");

			// Refreshes every menu so that each reflects the new registration.
			UIマネージャ.UpdateStatusAll();

			UIマネージャ.BootCommonDialogOK(gameObject, ゲーム文字列.GetString("Register_Succeeded"));
			mIsSucceeded = true;
		}
		else
		{
			UIマネージャ.BootCommonDialogOK(gameObject, ゲーム文字列.GetString("Register_Failed"));
		}
	}

	// ユーザー名変更完了
	private void OnUpdateUserName(SocialAPI iAPI)
	{
		SocialAPIs.UpdateUserName 作成 = iAPI as SocialAPIs.UpdateUserName;
		if(作成 == null)
		{
			return;
		}

		ST_GameStrings ゲーム文字列 = ST_Singleton<ST_GameStrings>.GetInstance();
		ST_UIManager UIマネージャ = ST_Singleton<ST_UIManager>.GetInstance();

		// A rename counts as successful whenever IsError is false.
		if(作成.IsError() == false)
		{
			UIマネージャ.UpdateStatusAll();

			UIマネージャ.BootCommonDialogOK(gameObject, ゲーム文字列.GetString("Register_Succeeded"));
			mIsSucceeded = true;
		}
		else
		{
			UIマネージャ.BootCommonDialogOK(gameObject, ゲーム文字列.GetString("Register_Failed"));
		}
	}

	// ダイアログ終了
	protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog)
	{
		if(base.OnDialogFinish(iDialog) == true)
		{
			return true;
		}

		// Closing the common dialog leaves the menu after a success and keeps it open after a
		// failure or an empty-name message; either way the dialog counts as handled.
		if(iDialog.name == ST_Settings.GetInstance().UIName_CommonDialog)
		{
			if(mIsSucceeded == true)
			{
				OnBack();
			}

			return true;
		}

		return false;
	}
}
