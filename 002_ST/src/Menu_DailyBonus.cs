/*
 * Runs the daily bonus roulette: BringIn resets the flags and starts the spin, and the Stop button
 * calls StopSpin. Update waits until the roulette reports started, stopped and settled, then pays
 * exactly once. StopProduction pays the bonus at the roulette's index, saves, and opens an OK
 * dialog with the bonus message. Closing that common dialog after the payout terminates the menu,
 * and BACK does nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// デイリーボーナス画面を制御するクラスです。
/// </summary>
public class Menu_DailyBonus : Menu_Base
{
	public SpriteText	Message		= null;
	public BRIMEVO_Button	Stop		= null;
	public UI_Roulette	Roulette	= null;
	
	/// <summary>
	/// Set once the payout starts; after that, button presses are refused and Update cannot pay a
	/// second time.
	/// </summary>
	private bool mIsFinished		= false;
	private bool mIsPressedInFrame	= false;

	/// <summary>
	/// メニューの表示状態を更新します。
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("DailyBonus_Tips");
		// Stop can be pressed only after the spin starts and before a stop is requested.
		Stop.SetEnable(Roulette.IsStart() && !Roulette.IsStop());
		Roulette.UpdateStatus();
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
		if (mIsFinished) {
			return false;
		}
		if (mIsPressedInFrame) {
			return false;
		}
		if (iButton.name == Stop.name) {
			Roulette.StopSpin();
			UpdateStatus();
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
		mIsFinished = false;
		mIsPressedInFrame = false;
		Roulette.Initialize();
		Roulette.StartSpin();
		UpdateStatus();
	}
	
	/// <summary>
	/// このインスタンスが生成されたときに一度だけ呼び出されます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		mIsFinished = false;
		mIsPressedInFrame = false;
	}
	
	/// <summary>
	/// 毎フレーム呼び出されます。
	/// </summary>
	protected override void Update()
	{
		base.Update();
		// All three roulette checks must hold; mIsFinished is set in the same frame, so the
		// coroutine starts only once.
		if (!mIsFinished && Roulette.IsStart() && Roulette.IsStop() && Roulette.IsStopped()) {
			StartCoroutine(StopProduction());
			mIsFinished = true;
		}
	}
	
	/// <summary>
	/// 後更新を行う前に毎フレーム呼び出されます。
	/// </summary>
	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
	
	/// <summary>
	/// スピン終了時の演出を開始するルーチンです。
	/// </summary>
	/// <returns>
	/// ルーチン
	/// </returns>
	private IEnumerator StopProduction()
	{
		DailyBonuses lBonuses = ST_Singleton<DailyBonuses>.GetInstance();
		// The roulette index selects the bonus by position in GetBonuses, so the roulette's order
		// must match that list; the bonus ID is then passed to PayDailyBonus.
		DailyBonus lBonus = lBonuses.GetBonuses()[Roulette.GetIndex()];
		lBonuses.PayDailyBonus(lBonus.ID);
		ST_Singleton<ST_GameData>.GetInstance().Save();
		ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(this.gameObject, lBonus.GetMessage());
		// StartCoroutine runs the body up to this yield at once, so payment, save and dialog
		// happen in the frame that triggered them.
		yield return null;
	}
	
	/// <summary>
	/// ダイアログが閉じられた際のイベントを処理します。
	/// </summary>
	/// <returns>
	/// 処理が完了した場合は <c>true</c> 、他のメニューにイベント通知を行う場合は <c>false</c>。
	/// </returns>
	/// <param name='iDialog'>
	/// 表示されたダイアログ
	/// </param>
	protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog)
	{
		if (base.OnDialogFinish(iDialog)) {
			return true;
		}
		// A common dialog closed before the payout is consumed without terminating the menu.
		if (iDialog.name == ST_Settings.GetInstance().UIName_CommonDialog) {
			if (mIsFinished) {
				Terminate();
			}
			return true;
		}
		return false;
	}
}
