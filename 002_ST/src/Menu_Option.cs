/*
 * Options screen that mirrors the sound manager's BGM and S.E. volumes on two sliders, shows which
 * language is selected and relabels the privacy policy text. OnButtonPressed routes On/Off
 * buttons, slider drags, language stepping, help, privacy policy and close by the names of the
 * pressed object or of its group. Update copies a slider's value into the sound manager every
 * frame that slider is sampling. Once a press is handled, mIsPressedInFrame refuses further
 * presses until LateUpdate clears it at the end of the frame. BringIn sets up both sliders before
 * UpdateStatus writes volumes into them.
 */
using UnityEngine;
using ST;

/// <summary>
/// オプションメニュー.
/// </summary>
public class Menu_Option : Menu_Base
{
	/// <summary>
	/// メニュータイトル.
	/// </summary>
	private const string MENU_TITLE = "Menu_Title";

	/// <summary>
	/// メニューヘルプ.
	/// </summary>
	private const string MENU_HELP = "Menu_Help";

	/// <summary>
	/// BGM音量スライダー.
	/// </summary>
	public BRIMEVO_Slider BGMSlider;

	/// <summary>
	/// S.E.音量スライダー.
	/// </summary>
	public BRIMEVO_Slider SESlider;

	/// <summary>
	/// 言語選択用オブジェクト群.
	/// </summary>
	public GameObject[] Languages;

	/// <summary>
	/// プライバシーポリシー表示用ラベル.
	/// </summary>
	public OutlineText PrivacyPolicyLabel;

	/// <summary>
	/// S.E.のサンプリングフラグ.
	/// </summary>
	private bool mIsSamplingSE;

	/// <summary>
	/// フレーム中のボタン押下フラグ.
	/// </summary>
	private bool mIsPressedInFrame;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Menu_Option()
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
		// The stored volumes are pushed into the sliders so they match after an On/Off press;
		// Update reads the sliders back only while they are sampling.
		this.BGMSlider.SetValue(soundManager.GetVolumeBGM());
		this.SESlider.SetValue(soundManager.GetVolumeSE());

		// 言語表示の更新.
		ST_GameStrings strings = ST_GameStrings.GetInstance();
		// The language enum value is used directly as an index into Languages, so the array must
		// follow the enum order; exactly one object is shown when the index is in range, none
		// otherwise.
		int language = (int)ST_Localize.GetInstance().GetLanguage();
		for (int i = 0; i < this.Languages.Length; ++i) {
			this.Languages[i].renderer.enabled = (i == language);
		}

		// プライバシーポリシーの言語を更新.
		this.PrivacyPolicyLabel.Text = strings.GetString("Option_PrivacyPolicy");
	}

	/// <summary>
	/// ボタンが押されたイベント処理.
	/// </summary>
	/// <param name="iButton">ボタン.</param>
	/// <return>イベント処理を通過するならtrue.</return>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// フレーム中でのボタン押下があるならイベントを通過しない.
		if (mIsPressedInFrame) {
			// Returning false here also skips the base handler, so the press is dropped entirely
			// until LateUpdate clears the flag.
			return false;
		}

		ST_UIManager uiManager = ST_UIManager.GetInstance();

		// 名前で分岐する必要のあるボタン.
		BRIMEVO_ButtonGroup buttonGroup = iButton as BRIMEVO_ButtonGroup;
		if (buttonGroup != null) {
			ST_SoundManager soundManager = ST_SoundManager.GetInstance();

			// 音楽.
			if (buttonGroup.name == "BGM") {
				// The group's caller is matched by name against On, Off and Slider; a caller with
				// any other name still falls through to the handled return below.
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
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
					// The slider is itself a group, and its caller's name picks the argument: the
					// "Cursor" child passes false, any other child passes true.
					BRIMEVO_ButtonAction callerChild = sliderButton.GetCaller();
					// サンプリング開始.
					// つまむの入力のみサンプリングの停止のフェードを行わない.
					this.BGMSlider.StartSampling(callerChild.name != "Cursor");
				}

				// The press is reported handled even when no child name matched.
				this.mIsPressedInFrame = true;
				return true;
			} else if (buttonGroup.name == "SE") {
				// S.E.
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
				if (buttonAction.name == "On") {
					// オンボタン.
					soundManager.SetVolumeSE(1.0f);
					// The tap sound is played after the new S.E. volume has been set.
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

				this.mIsPressedInFrame = true;
				return true;
			} else if (buttonGroup.name == "Language") {
				// 言語変更.
				ST_Localize localize = ST_Localize.GetInstance();
				BRIMEVO_ButtonAction buttonAction = buttonGroup.GetCaller();
				if (buttonAction.name == "Previous") {
					// 前へ.
					int language = (int)localize.GetLanguage();
					int languageCount = this.Languages.Length;
					// Adding count minus one instead of subtracting one keeps the modulo
					// non-negative: with 3 languages and language 0, (0 + 2) % 3 = 2 wraps to the
					// last entry.
					language = (language + (languageCount - 1)) % languageCount;
					localize.SetLanguage((ST.Language)language);
					this.UpdateStatus();
				} else if (buttonAction.name == "Next") {
					// 次へ.
					int language = (int)localize.GetLanguage();
					int languageCount = this.Languages.Length;
					// Stepping forward wraps too: with 3 languages and language 2, (2 + 1) % 3 =
					// 0.
					language = (language + 1) % languageCount;
					localize.SetLanguage((ST.Language)language);
					this.UpdateStatus();
				}

				this.mIsPressedInFrame = true;
				return true;
			}
		}

		// Help boots the help menu and passes the title menu, fetched by name, as the second
		// argument; this menu is not terminated here.
		if(iButton.name == "Help")
		{
			// ヘルプボタン.

			uiManager.BootMenu(MENU_HELP, uiManager.GetMenu<Menu_Title>(MENU_TITLE));
			
			this.mIsPressedInFrame = true;
			return true;
		} else if (iButton.name == "PrivacyPolicy") {
			// プライバシーポリシーボタン.

			// ウェブビューに表示するURL.
			Dialog_WebView webView = uiManager.GetMenu<Dialog_WebView>("Dialog_WebView", true);
			string url = "http://www.privacy-site.example/privacy-policies/";
			// Only Japanese selects the Japanese page; every other language gets the English page.
			url += (ST_Localize.GetInstance().GetLanguage() == Language.JAPANESE) ? "japanese.html" : "english.html";
			// The URL is set on the dialog before the dialog is booted with this menu as its
			// caller.
			webView.SetURL(url);
			// メニューを起動.
			uiManager.BootMenu(webView.name, this);

			this.mIsPressedInFrame = true;
			return true;
		} else if(iButton.name == "Close") {
			// 終了を要求.
			this.Terminate();

			// メニューを起動.
			uiManager.BootMenu(MENU_TITLE);

			// Close has already terminated this menu and booted the title menu by name; the flag
			// still blocks other presses in this frame.
			this.mIsPressedInFrame = true;
			return true;
		}

		// 処理されなかった.
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// 演出前の初期化イベント処理.
	/// </summary>
	/// <param name="iResumeObject">呼び出し元メニュー</param>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		// スライダーの初期化.
		this.BGMSlider.SetUp();
		// Both sliders are set up before UpdateStatus writes the current volumes into them.
		this.SESlider.SetUp();

		// メニューの状態を更新.
		this.UpdateStatus();
	}

	/// <summary>
	/// 戻る動作イベント処理.
	/// </summary>
	protected override void OnBack()
	{
		// Setting the flag after base.OnBack means any later press in the same frame is refused
		// until LateUpdate.
		base.OnBack();

		// これ以上のキー入力を制限.
		this.mIsPressedInFrame = true;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// シーン遷移中は実行しない.
		ST_SceneManager sceneManager = ST_SceneManager.GetInstance();
		// These guards skip volume updates during a scene change, while the menu is disabled or
		// while the debug menu is open; a sampling slider is simply not read in those frames.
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
			// While the user drags, the slider value is applied every frame, so the volume follows
			// the drag live.
			soundManager.SetVolumeBGM(this.BGMSlider.GetValue());
		}
		if (this.SESlider.IsSampling()) {
			soundManager.SetVolumeSE(this.SESlider.GetValue());
		} else if (this.mIsSamplingSE) {
			// When the S.E. slider has stopped sampling and the flag is still set, exactly one tap
			// sound plays and the flag is cleared, so each drag produces one sample.
			soundManager.PlaySE(SE.TAP_BUTTON);
			this.mIsSamplingSE = false;
		}
	}

	/// <summary>
	/// レイトアップデートイベント処理.
	/// </summary>
	private void LateUpdate()
	{
		// Unity calls LateUpdate after every Update in the frame, so clearing the flag here
		// reopens input for the next frame only.
		this.mIsPressedInFrame = false;
	}
}
