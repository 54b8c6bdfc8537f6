/*
 * Shows the player's event medal count with thousands separators. The text is rewritten only when
 * the count changes.
 */
using UnityEngine;
using ST;

public class UI_EventMedal : BRIMEVO_ButtonGroup
{
    public OutlineText Value;

    private int mMedal;
	
	public void UpdateStatus()
	{
		int medal = ST_Singleton<GamePlayer>.GetInstance().GetEventMedal();
		if(medal == mMedal)
		{
			return;
		}

		mMedal = medal;
        Value.Text = mMedal.ToString("N0");
	}

	protected override void Awake()
	{
		base.Awake();
		// -1 makes the first UpdateStatus write the text for any zero or positive count.
		mMedal = -1;
	}
}
