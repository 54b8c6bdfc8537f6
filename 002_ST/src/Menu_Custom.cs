using UnityEngine;

/// <summary>
/// カスタム画面を制御するクラスです。
/// </summary>
public class Menu_Custom : Menu_Shared
{	
	/***********************************************************
	 * inspectors
	***********************************************************/
	public GameObject		Title		= null;
	public GameObject		Back		= null;
	public Transform		Store		= null;
	public Transform		EventMedal	= null;
	public Transform		GiftBox		= null;
	public Transform		Invite		= null;
	
	/***********************************************************
	 * privates
	***********************************************************/
	private UI_Coin			mCoinUI			= null;
	private UI_EventMedal	mMedalUI		= null;
	private UI_GiftBox		mGiftBoxUI		= null;
	private bool			mIsPressedInFrame = false;

	/***********************************************************
	 * functions
	***********************************************************/
	/// <summary>
	/// サーファーリストボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetTitle(bool iIs)
	{
		TutorialManager.SetButtons(Title, iIs);
	}
	
	/// <summary>
	/// BACK ボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetBack(bool iIs)
	{
		TutorialManager.SetButtons(Back, iIs);
	}
	
	/// <summary>
	/// ストアボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetStore(bool iIs)
	{
		TutorialManager.SetButtons(Store, iIs);
	}
	
	/// <summary>
	/// ギフトボックスボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetGiftBox(bool iIs)
	{
		TutorialManager.SetButtons(GiftBox, iIs);
	}
	
	/// <summary>
	/// フレンド招待ボタンの表示をセットします。
	/// </summary>
	/// <param name='iIs'>
	/// 表示状態
	/// </param>
	public void SetInvite(bool iIs)
	{
		TutorialManager.SetButtons(Invite, iIs);
	}
	
	/// <summary>
	/// BACK ボタンの位置を取得します。
	/// </summary>
	/// <returns>
	/// BACK ボタンの位置
	/// </returns>
	public Vector3 GetBackPosition()
	{
		return Back.transform.position;
	}
	
	/// <summary>
	/// メニューの表示状態を更新します。
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		if (mCoinUI != null) {
			mCoinUI.UpdateStatus();
		}
		if (mMedalUI != null) {
			mMedalUI.UpdateStatus();
		}
		if (mGiftBoxUI != null) {
			mGiftBoxUI.UpdateStatus();
		}
		// The title button appears only over character select, and the back button only over the
		// other sub menus.
		Title.SetActive(IsSubMenu() && GetSubMenu().name == "Menu_CharacterSelect");
		Back.SetActive(IsSubMenu() && GetSubMenu().name != "Menu_CharacterSelect");
	}
	
	/// <summary>
	/// ボタンが押された際のイベントを処理します。
	/// </summary>
	/// <returns>
	/// 処理を完了したら <c>true</c> 、それ以外なら <c>false</c> 。
	/// </returns>
	/// <param name='iButton'>
	/// 押されたボタン
	/// </param>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		ST_SceneManager lSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		if (lSceneManager.IsChangeScene()) {
			return false;
		}
		if (IsTerminate()) {
			return false;
		}
		if (!IsEnable()) {
			return false;
		}
		if (mIsPressedInFrame) {
			return false;
		}
		// Sub menus get the button first, and a press that a sub menu handles counts as this
		// frame's single press.
		if (DispachToSubMenu(iButton)) {
			mIsPressedInFrame = true;
			return true;
		}
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// BACK キーが押された際のイベントを処理します。
	/// </summary>
	protected override void OnBack()
	{
		// This only swallows input for the frame; BACK does nothing else here.
		mIsPressedInFrame = true;
	}

	/// <summary>
	/// メニューを起動する際のイベントを処理します。
	/// </summary>
	/// <param name='iResumeObject'>
	/// 遷移により隠れていたメニューオブジェクト
	/// </param>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mIsPressedInFrame = false;
		UpdateStatus();
		// Character select is always the first sub menu opened.
		BootSubMenu("Menu_CharacterSelect", true);
	}

	/// <summary>
	/// このインスタンスが生成されたときに一度だけ呼び出されます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// The coin, medal and gift box widgets are created only when a UI manager exists, so they
		// can stay null; UpdateStatus checks for that.
		if (ST_Singleton<ST_UIManager>.GetInstance() != null) {
			mCoinUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Coin>("UI_Coin", Store);
			mMedalUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_EventMedal>("UI_EventMedal", EventMedal);
			mGiftBoxUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_GiftBox>("UI_GiftBox", GiftBox);
			mCoinUI.SetUp();
			mMedalUI.SetUp();
			mGiftBoxUI.SetUp();
		}
		mIsPressedInFrame = false;
	}
	
	/// <summary>
	/// 後更新を行う前に毎フレーム呼び出されます。
	/// </summary>
	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
