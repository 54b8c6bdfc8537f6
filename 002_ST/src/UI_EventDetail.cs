/*
 * Holds the text fields for an event detail view. SetUp only initializes each button listed in
 * SetUpButton.
 */
using UnityEngine;
using ST;

public class UI_EventDetail : MonoBehaviour
{
	public BRIMEVO_Button[] SetUpButton;

	public SpriteText InfoText;
	public SpriteText TimeText;
	public SpriteText StageText;
	public SpriteText NeedBoardText;
	public SpriteText EntryFeeText;

	public void SetUp()
	{
		foreach (BRIMEVO_Button button in SetUpButton)
		{
			button.SetUp();
		}

	}

}
