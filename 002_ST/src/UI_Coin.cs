/*
 * Shows the player's coin total with a plus mark that appears only while a child button exists and
 * is enabled. The text is rewritten only when the total changes.
 */
using UnityEngine;
using ST;

public class UI_Coin : BRIMEVO_ButtonGroup
{
    public GameObject Plus;
    public OutlineText Value;

    private int mCoin;

	public void UpdateStatus()
	{
        BRIMEVO_Button button = GetComponentInChildren<BRIMEVO_Button>();
        Plus.SetActive(button != null && button.IsEnable());

        int coin = ST_Singleton<GamePlayer>.GetInstance().GetCoin();
        if(coin == mCoin)
        {
            return;
        }

        mCoin = coin;
        Value.Text = mCoin.ToString("N0");
	}

    protected override void Awake()
    {
        base.Awake();
        // Starting at -1 means the first UpdateStatus sees a difference for any zero or positive
        // total and writes the text.
        mCoin = -1;
    }
}
