/*
 * Pages through help screens. The first BringIn builds PageCount UI_HelpPage items into PageList
 * and sizes Dots to match, and later showings reuse them. Update points Dots at the current page
 * each frame. Back boots Menu_Option under Menu_Title and closes this menu only if that boot
 * succeeds.
 */
using UnityEngine;
using ST;

/// <summary>
/// Menu_Help
/// </summary>
public class Menu_Help : Menu_Base
{
	/// <summary>
	/// ページ数
	/// </summary>
	public int PageCount;
	/// <summary>
	/// ページリスト
	/// </summary>
	public BRIMEVO_PagingList PageList;
	/// <summary>
	/// ドット
	/// </summary>
	public BRIMEVO_PagingDots Dots;

	private bool mIsPressedInFrame;

	/// <summary>
	/// UpdateStatus イベント
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();

		foreach (var item in this.PageList.GetItems())
		{
			var page = item.GetComponent<UI_HelpPage>();
			page.UpdateStatus();
		}
	}

	/// <summary>
	/// ボタン押下イベント
	/// </summary>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		if (ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene()) return false;
		if (this.IsTerminate()) return false;
		if (!this.IsEnable()) return false;
		// Rejects presses during a scene change, after termination, while disabled, or after an
		// earlier press in this frame.
		if (this.mIsPressedInFrame) return false;

		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// バック時のイベント
	/// </summary>
	protected override void OnBack()
	{
		var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();
		// If BootMenu fails, this menu stays open, but the press still counts for this frame.
		if (ui_manager.BootMenu("Menu_Option", ui_manager.GetMenu<Menu_Title>("Menu_Title", false)))
		{
			base.OnBack();
		}

		this.mIsPressedInFrame = true;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		// Pages are built only when the list is empty, so reshowing keeps them; with PageCount 0
		// the build runs again on every showing.
		if (this.PageList.GetItemCount() == 0)
		{
			var ui_manager = ST_Singleton<ST_UIManager>.GetInstance();

			this.PageList.ClearItems(true);
			for (int cnt = 0; cnt < this.PageCount; cnt++)
			{
				var page = ui_manager.Create<UI_HelpPage>("UI_HelpPage");
				this.PageList.AddItem(page.GetComponent<BRIMEVO_ScrollListItem>());
				// Each page gets its index, 0 to PageCount-1.
				page.SetUp(cnt);
			}

			this.Dots.SetUp(this.PageList.GetItemCount());
		}

		this.UpdateStatus();
	}

	/// <summary>
	/// Awake イベント
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		this.mIsPressedInFrame = false;
	}

	/// <summary>
	/// Update イベント
	/// </summary>
	protected override void Update()
	{
		base.Update();

		this.Dots.SetIndex(this.PageList.GetCurrentPage());
	}

	private void LateUpdate()
	{
		this.mIsPressedInFrame = false;
	}
}
