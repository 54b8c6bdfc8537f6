/*
 * Pause menu with the same live BGM and S.E. sliders and On/Off buttons as the options screen,
 * plus Continue, Retry and Quit buttons. Every press inside the BGM or S.E. group also calls Save
 * with the tag "SND". Retry and Quit do not act directly: each opens a shared Yes/No dialog and
 * sets a request flag, and OnDialogFinish reads the answer to restart or to exit to the home
 * scene. BringIn clears both request flags and the per-frame press flag each time the menu is
 * shown, and LateUpdate clears the press flag every frame.
 */
using UnityEngine;
using ST;

/// <summary>
/// ポーズ.
/// </summary>
public class Menu_Pause : Menu_Base
{
	/// <summary>
	/// BGM音量スライダー.
	/// </summary>
	public BRIMEVO_Slider BGMSlider;

	/// <summary>
	/// S.E.音量スライダー.
	/// </summary>
	public BRIMEVO_Slider SESlider;

	/// <summary>
	/// 終了.
	/// </summary>
	public GameObject Quit;

	/// <summary>
	/// 再開.
	/// </summary>
	public GameObject Resume;

	/// <summary>
	/// S.E.のサンプリングフラグ.
	/// </summary>
	private bool mIsSamplingSE;

	/// <summary>
	/// フレーム中のボタン押下フラグ.
	/// </summary>
	private bool mIsPressedInFrame;
	
	/// <summary>
	/// リトライ要求フラグ.
	/// </summary>
	private bool mIsRetryRequest;

	/// <summary>
	/// 終了要求フラグ.
	/// </summary>
	private bool mIsExitRequest;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Menu_Pause()
		: base()
	{
	}

	/// <summary>
	/// メニューの状態を更新.
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// サウンド音量によって見た目を更新.
		ST_SoundManager soundManager = ST_SoundManager.GetInstance();
		this.BGMSlider.SetValue(soundManager.GetVolumeBGM());
		this.SESlider.SetValue(soundManager.GetVolumeSE());
	}

	/// <summary>
	/// ボタンが押されたイベント処理.
	/// </summary>
	/// <param name="iButton">ボタン.</param>
	/// <return>イベント処理を通過するならtrue.</return>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// イベント有効性などの判定.
		ST_SceneManager sceneManager = ST_SceneManager.GetInstance();
		// Input is refused during a scene change, after termination and while the menu is
		// disabled, and only then is the per-frame check applied.
		if(sceneManager.IsChangeScene())
		{
			return false;
		}

		if(this.IsTerminate())
		{
			return false;
		}

		if(!this.IsEnable())
		{
			return false;
		}
		// フレーム中でのボタン押下があるならイベントを通過しない.
		if (mIsPressedInFrame) {
			return false;
		}

		// 名前で分岐する必要のあるボタン.
		BRIMEVO_ButtonGroup buttonGroup = iButton as BRIMEVO_ButtonGroup;
		if (buttonGroup != null) {
			ST_SoundManager soundManager = ST_SoundManager.GetInstance();

			// 音楽.
			if (buttonGroup.name == "BGM") {
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
				// On and Off set the BGM volume to full or to zero and redraw the sliders; a
				// Slider press only starts sampling.
				if (buttonAction.name == "On") {
					// オンボタン.
					soundManager.SetVolumeBGM(1.0f);
					this.UpdateStatus();
				} else if (buttonAction.name == "Off") {
					// オフボタン.
					soundManager.SetVolumeBGM(0.0f);
					this.UpdateStatus();
				} else if (buttonAction.name == "Slider") {
					// スライダーに関わるボタン.
					BRIMEVO_ButtonGroup sliderButton = buttonAction as BRIMEVO_ButtonGroup;
					// The slider's caller decides the argument: the "Cursor" child passes false,
					// any other child passes true.
					BRIMEVO_ButtonAction callerChild = sliderButton.GetCaller();
					// サンプリング開始.
					// つまむの入力のみサンプリングの停止のフェードを行わない.
					this.BGMSlider.StartSampling(callerChild.name != "Cursor");
				}

				// 保存.
				ST_GameData.GetInstance().Save(new string[]{ "SND" });
				
				// Save runs for every press in the group; for a slider press it runs as sampling
				// starts, before Update copies the dragged value into the sound manager.
				this.mIsPressedInFrame = true;
				return true;
			} else if (buttonGroup.name == "SE") {
				// S.E.
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
				if (buttonAction.name == "On") {
					// オンボタン.
					soundManager.SetVolumeSE(1.0f);
					soundManager.PlaySE(SE.TAP_BUTTON);
					this.UpdateStatus();
				} else if (buttonAction.name == "Off") {
					// オフボタン.
					soundManager.SetVolumeSE(0.0f);
					soundManager.PlaySE(SE.TAP_BUTTON);
					this.UpdateStatus();
				} else if (buttonAction.name == "Slider") {
					// スライダーに関わるボタン.
					BRIMEVO_ButtonGroup sliderButton = buttonAction as BRIMEVO_ButtonGroup;
					BRIMEVO_ButtonAction callerChild = sliderButton.GetCaller();
					// サンプリング開始.
					// つまむの入力のみサンプリングの停止のフェードを行わない.
					this.SESlider.StartSampling(callerChild.name != "Cursor");
					// サンプリング有効.
					this.mIsSamplingSE = true;
				}
				
				// 保存.
				ST_GameData.GetInstance().Save(new string[]{ "SND" });
				
				this.mIsPressedInFrame = true;
				return true;
			}
		}
		
		// Continue only terminates the pause menu; nothing here resumes the game directly.
		if(iButton.name == "Continue")
		{
			// 再開ボタン.
	
			// ポーズを終了.
			this.Terminate();

			this.mIsPressedInFrame = true;
			return true;
		}
		else if(iButton.name == "Retry")
		{
			// リトライボタン.
	
			// メニューを起動.
			ST_UIManager uiManager = ST_UIManager.GetInstance();
			// The flag records which question is open, because OnDialogFinish tells Retry and Quit
			// apart only by these flags.
			uiManager.BootCommonDialogYesNo(this.gameObject, ST_GameStrings.GetInstance().GetString("Pause_RetryQuestion"));
			this.mIsRetryRequest = true;
	
			this.mIsPressedInFrame = true;
			return true;
		}
		else if(iButton.name == "Quit")
		{
			// 終了ボタン.

			// メニューを起動.
			ST_UIManager uiManager = ST_UIManager.GetInstance();
			// Quit follows the same pattern with its own question text and flag.
			uiManager.BootCommonDialogYesNo(this.gameObject, ST_GameStrings.GetInstance().GetString("Pause_ExitQuestion"));
			this.mIsExitRequest = true;
	
			this.mIsPressedInFrame = true;
			return true;
		}

		// 処理されなかった.
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// 戻る動作イベント処理.
	/// </summary>
	protected override void OnBack()
	{
		// 何もしない.
	}

	/// <summary>
	/// 演出前の初期化イベント処理.
	/// </summary>
	/// <param name="iResumeObject">呼び出し元メニュー</param>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		// メニューの状態を更新.
		this.UpdateStatus();
		
		// Clearing all flags here means a request left from an earlier showing is not acted on
		// after the menu is shown again.
		this.mIsPressedInFrame = false;

		// リトライフラグを初期化.
		this.mIsRetryRequest = false;
		
		// 終了フラグを初期化.
		this.mIsExitRequest = false;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// シーン遷移中は実行しない.
		ST_SceneManager sceneManager = ST_SceneManager.GetInstance();
		// The same guards as the options screen stop volume updates during a scene change, while
		// disabled or while the debug menu is open.
		if (sceneManager.IsChangeScene()) {
			return;
		}

		// 操作可能ではないなら実行しない.
		if (!this.IsEnable()) {
			return;
		}

		// デバッグメニュー表示中は実行しない.
		if (ST_DebugManager.GetInstance().IsDebugMenu()) {
			return;
		}

		// サンプリング中なら.
		ST_SoundManager soundManager = ST_SoundManager.GetInstance();
		if (this.BGMSlider.IsSampling()) {
			// While dragging, the BGM slider value is applied every frame.
			soundManager.SetVolumeBGM(this.BGMSlider.GetValue());
		}
		if (this.SESlider.IsSampling()) {
			soundManager.SetVolumeSE(this.SESlider.GetValue());
		} else if (this.mIsSamplingSE) {
			// One tap sound plays when the S.E. slider stops sampling, and the flag is cleared so
			// it plays only once per drag.
			soundManager.PlaySE(SE.TAP_BUTTON);
			this.mIsSamplingSE = false;
		}
	}

	/// <summary>
	/// レイトアップデートイベント処理.
	/// </summary>
	private void LateUpdate()
	{
		// Runs after every Update in the frame, reopening input for the next frame.
		this.mIsPressedInFrame = false;
	}
	
	/// <summary>
	/// ダイアログの終了イベント処理.
	/// </summary>
	/// <return>通過したならtrue.</return>
	protected override bool OnDialogFinish(BRIMEVO_Dialog iDialog)
	{
		// イベントを通過していたらこれ以上処理を行わない.
		if(base.OnDialogFinish(iDialog))
		{
			// When the base class has handled the dialog, neither request flag is examined or
			// cleared.
			return true;
		}

		// リトライ要求が発生していたら.
		if(this.mIsRetryRequest)
		{
			// メッセージに対する返事がYESならリトライを許可.
			if(iDialog.GetResult() == Button.YES)
			{
				// Restart is called only on YES; any other answer just clears the flag.
				SurfingManager.Restart();
			}

			//　ダイアログ終了.
			this.mIsRetryRequest = false;

			// Retry is checked before exit, so if both flags were set, only the retry flag is
			// consumed by this dialog.
			return true;
		}

		// 終了要求が発生していたら.
		if(this.mIsExitRequest)
		{
			// メッセージに対する返事がYESなら終了を許可.
			if(iDialog.GetResult() == Button.YES)
			{
				// A YES exits to the home scene.
				SurfingManager.Exit(Scene.HOME);
			}

			//　ダイアログ終了.
			this.mIsExitRequest = false;

			return true;
		}

		// No request was pending, so the dialog is reported unhandled.
		return false;
	}
}
