/*
 * Shows the pending gift count from GiftManager and hides the badge at zero. It refreshes whenever
 * GiftManager raises UpdatedGiftsEvent and skips the work when the count is unchanged.
 */
using UnityEngine;

public class UI_GiftBox : BRIMEVO_ButtonGroup
{
    public GameObject Count;
    public SpriteText CountValue;

    private int mCount;

	public void UpdateStatus()
	{
        int count = ST_Singleton<GiftManager>.GetInstance().GetGiftCount();
        if (count == mCount)
        {
            return;
        }

        mCount = count;
        
        Count.SetActive(mCount > 0);
        CountValue.Text = mCount.ToString();
	}
	
	protected override void Awake()
	{
		base.Awake();

        // The event is static, so the handler is removed again in OnDestroy.
        GiftManager.UpdatedGiftsEvent += OnUpdateGifts;

        // -1 makes the first update apply for any zero or positive count.
        mCount = -1;
	}
	
	protected override void OnDestroy()
	{
        GiftManager.UpdatedGiftsEvent -= OnUpdateGifts;

		base.OnDestroy();
	}

    void OnUpdateGifts()
    {
        UpdateStatus();
    }
}
