/*
 * Shows the localised credits and moves them along y at ScrollSpeed, handing over to drag velocity
 * when the user scrolls. UpdateStatus fills each child of Texts from the string keyed
 * "Credits_Text_" plus the child's name, and hides children that have no string. While the
 * BRIMEVO_Scroll component is enabled, Update wraps the position between half a screen below zero
 * and half a screen past the area's height.
 */
using UnityEngine;

/// <summary>
/// クレジット画面を制御するクラスです。
/// </summary>
public class Menu_Credit : Menu_Base
{
	public Transform	Scroll = null;
	public float		ScrollSpeed;
	public Transform	Texts = null;

	private BRIMEVO_Scroll	mScroll;

	/// <summary>
	/// メニューの表示状態を更新します。
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		ST_GameStrings lGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		// E.g. a child named Staff looks up "Credits_Text_Staff".
		foreach (Transform lItem in Texts) {
			SpriteText lSpriteText				 = lItem.GetComponent<SpriteText>();
			ST_GameString lGameString			 = lGameStrings.GetGameString("Credits_Text_" + lItem.name);
			if (lGameString != null) {
				lSpriteText.Hide(false);
				lSpriteText.Text = (string)(ST_LocalizeString)lGameString;
			}
			else {
				lSpriteText.Hide(true);
			}
		}
	}
	
	/// <summary>
	/// BACK キーが押された際のイベントを処理します。
	/// </summary>
	protected override void OnBack()
	{
		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.TITLE, false);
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
		UpdateStatus();
	}
	
	/// <summary>
	/// このインスタンスが生成されたときに一度だけ呼び出されます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		mScroll = GetComponent<BRIMEVO_Scroll>();
	}
	
	/// <summary>
	/// 毎フレーム呼び出されます。
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (!IsBoot()) {
			return;
		}
		if (!IsEnable()) {
			return;
		}
		Vector3 lPos = Scroll.localPosition;
		Vector2 lVel = mScroll.GetVelocity();
		// A drag velocity above 0.1 overrides the automatic scroll; it is subtracted without
		// deltaTime, so it acts as a per-frame displacement.
		if (Mathf.Abs(lVel.y) > 0.1f) {
			lPos.y -= lVel.y;
		}
		else {
			lPos.y += ScrollSpeed * Time.deltaTime;
		}
		if (mScroll.IsEnabled()) {
			ST_Settings lSettings = ST_Settings.GetInstance();
			BRIMEVO_Area lArea = Scroll.GetComponent<BRIMEVO_Area>();
			Vector3 lDefScreenSize = lSettings.BasedResolution;
			// With a base screen height of 1,000 and an area height of 3,000, y above 3,500 wraps
			// to -500 and y below -500 wraps to 3,500.
			if (lPos.y > lArea.Size.y + lDefScreenSize.y * 0.5f) {
				lPos.y = -(lDefScreenSize.y * 0.5f);
			}
			else if (lPos.y < -(lDefScreenSize.y * 0.5f)) {
				lPos.y = lArea.Size.y + lDefScreenSize.y * 0.5f;
			}
		}
		Scroll.localPosition = lPos;
	}
}
