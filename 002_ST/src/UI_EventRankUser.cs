/*
 * Fills one row of an event ranking list from a Ranking: rank, name and score as text, and a user
 * icon requested by user ID.
 */
using UnityEngine;
using ST;

public class UI_EventRankUser : BRIMEVO_ScrollListItem {
	public BRIMEVO_Button[] SetUpButton;

    public SpriteText RankNo;
    public SpriteText Name;
    public SpriteText Score;

    public UI_FacebookIcon Icon;

    public void SetUp(ServerTypes.Ranking iRanking)
	{
		foreach (BRIMEVO_Button button in SetUpButton)
		{
			button.SetUp();
		}

        RankNo.Text = iRanking.GetIndex().ToString();
        Name.Text = iRanking.GetName();
        Score.Text = iRanking.GetScore().ToString();

        // SetUser ignores an ID equal to the current one, so a reused row does not restart the
        // icon load.
        Icon.SetUser(iRanking.GetUserID().ToString());
    }
}
