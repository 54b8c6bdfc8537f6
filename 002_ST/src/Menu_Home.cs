/*
 * Hosts the home screen's sub-menus and its coin and gift-box widgets. BringIn opens Menu_Event
 * when RALRANOR.EventManager has a current event, and otherwise Menu_Stage set to the saved stage
 * and difficulty. UpdateStatus shows Title while Menu_Stage is the sub-menu and Back for any
 * other, hiding both when none is open. Presses go to DispachToSubMenu first, and the Set* methods
 * toggle parts through TutorialManager.SetButtons.
 */
using UnityEngine;
using ST;

/// <summary>
/// Menu_Home
/// </summary>
public class Menu_Home : Menu_Shared
{
	/// <summary>
	/// タイトル
	/// </summary>
	public GameObject Title;
	/// <summary>
	/// 戻る
	/// </summary>
	public GameObject Back;
	/// <summary>
	/// ストア
	/// </summary>
	public Transform Store;
	/// <summary>
	/// ギフトボックス
	/// </summary>
	public Transform GiftBox;

	private UI_Coin mCoinUI;
	private UI_GiftBox mGiftBoxUI;
	private bool mIsPressedInFrame;

	/// <summary>
	/// タイトル表示を設定する
	/// </summary>
	public void SetTitle(bool iIs)
	{
		TutorialManager.SetButtons(this.Title, iIs);
	}

	/// <summary>
	/// 戻る表示を設定する
	/// </summary>
	public void SetBack(bool iIs)
	{
		TutorialManager.SetButtons(this.Back, iIs);
	}

	/// <summary>
	/// ストア表示を設定する
	/// </summary>
	public void SetStore(bool iIs)
	{
		TutorialManager.SetButtons(this.Store, iIs);
	}

	/// <summary>
	/// ギフトボックス表示を設定する
	/// </summary>
	public void SetGiftBox(bool iIs)
	{
		TutorialManager.SetButtons(this.GiftBox, iIs);
	}

	/// <summary>
	/// 戻るボタンのワールド座標を取得する.
	/// </summary>
	public Vector3 GetBackPosition()
	{
		return this.Back.transform.position;
	}

	/// <summary>
	/// UpdateStatus イベント
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// The widgets are null when ST_UIManager was missing at Awake.
		if (this.mCoinUI != null)
		{
			this.mCoinUI.UpdateStatus();
		}
		if (this.mGiftBoxUI != null)
		{
			this.mGiftBoxUI.UpdateStatus();
		}

		// With Menu_Stage open, Title shows and Back hides; with Menu_Event open it is the
		// reverse.
		this.Title.SetActive(this.IsSubMenu() && this.GetSubMenu().name == "Menu_Stage");
		this.Back.SetActive(this.IsSubMenu() && this.GetSubMenu().name != "Menu_Stage");
	}

	/// <summary>
	/// ボタン押下イベント
	/// </summary>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene()) return false;
		if (this.IsTerminate()) return false;
		if (!this.IsEnable()) return false;
		if (this.mIsPressedInFrame) return false;

		// A press the sub-menu handles uses up the frame; other presses go to the base handler.
		if (this.DispachToSubMenu(iButton))
		{
			this.mIsPressedInFrame = true;
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	protected override void OnBack()
	{
		// Back on this menu does nothing except use up the frame.
		this.mIsPressedInFrame = true;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		this.mIsPressedInFrame = false;
		this.UpdateStatus();

		if (ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent() == null)
		{
			this.BootSubMenu("Menu_Stage", false);
			// Menu_Stage is fetched only after booting, then set to the stored stage and
			// difficulty.
			var menu_stage = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Stage>("Menu_Stage", false);
			menu_stage.SetSelectedStage(ST_Singleton<Stages>.GetInstance().GetCurrentStage(), true);
			menu_stage.SelectDifficulty(ST_Singleton<Stages>.GetInstance().GetDifficulty());
		}
		else
		{
			this.BootSubMenu("Menu_Event", false);
		}
	}

	/// <summary>
	/// Awake イベント
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (ST_Singleton<ST_UIManager>.GetInstance() != null)
		{
			this.mCoinUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Coin>("UI_Coin", this.Store);
			this.mGiftBoxUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_GiftBox>("UI_GiftBox", this.GiftBox);
			this.mCoinUI.SetUp();
			this.mGiftBoxUI.SetUp();
		}

		this.mIsPressedInFrame = false;
	}

	private void LateUpdate()
	{
		this.mIsPressedInFrame = false;
	}
}
