/*
 * A menu that shows one to three choice buttons, records which one was pressed and reports back
 * when it closes. Call SetUp before Boot to set the message and place the chosen buttons on the
 * locator set for that count. BringIn shows only those buttons, a press ends the dialog, and
 * OnDialogFinish is sent to the resume object so it can read GetResult.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Controllers/Dialog")]
public class BRIMEVO_Dialog : BRIMEVO_Menu
{
	public const int RESULT_NONE = -1;

	private const string MESSAGE_ON_DIALOG_FINISH = "OnDialogFinish";

	public SpriteText Message;
	/// <summary>
	/// Indexed by the integer value of Button, so the order here must match that enum.
	/// </summary>
	public Transform[] Buttons;
	public Transform[] Locator_1;
	public Transform[] Locator_2;
	public Transform[] Locator_3;

	private Button[] mButtons;
	private Button mResult;

	public Button GetResult()
	{
		return mResult;
	}

	public bool SetUp(string iMessage, params Button[] iButtons)
	{
		// The layout cannot change while the dialog is already running.
		if (IsBoot())
		{
			return false;
		}

		Message.Text = iMessage;
	
		mButtons = iButtons;
		Transform[] locators = null;
		switch (iButtons.Length)
		{
		case 1:		locators = Locator_1;	break;
		case 2:		locators = Locator_2;	break;
		case 3:		locators = Locator_3;	break;
		}

		// Any count other than 1, 2 or 3 has no locator set and fails, though the message and
		// button list have already been stored.
		if (locators == null)
		{
			return false;
		}

		for (int i = 0 ; i < locators.Length ; i ++)
		{
			Transform button = Buttons[(int)mButtons[i]];

			// Local scale is saved and restored around the reparenting so each button keeps its
			// size under its locator.
			Vector3 localScale = button.localScale;
			button.parent = locators[i];
			button.localPosition = Vector3.zero;
			button.localRotation = Quaternion.identity;
			button.localScale = localScale;
		}
		return true;
	}

	public override void Boot(GameObject iResumeObject)
	{
		// Reset on each boot so a dialog closed by Back still reports CANCEL.
		mResult = Button.CANCEL;
		base.Boot(iResumeObject);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		for (int i = 0 ; i < Buttons.Length ; i ++)
		{
			bool isEnable = false;
			if (mButtons != null)
			{
				foreach (Button button in mButtons)
				{
					if ((int)button == i)
					{
						isEnable = true;
						break;
					}
				}
			}

			if (Buttons[i] != null)
			{
				Buttons[i].gameObject.SetActive(isEnable);
			}
		}
	}

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		for (int i = 0 ; i < Buttons.Length ; i ++)
		{
			if (Buttons[i] == null)
			{
				continue;
			}

			// Buttons are matched by object name, and the array index becomes the result.
			if (iButton.name == Buttons[i].name)
			{
				mResult = (Button)i;
				Terminate();
				return true;
			}
		}
		return base.OnButtonPressed(iButton);
	}

	protected override void OnTerminateFinish()
	{
		base.OnTerminateFinish();
		CallbackMessage(MESSAGE_ON_DIALOG_FINISH);
	}

	protected override void Awake()
	{
		base.Awake();
		mButtons = null;
		mResult = Button.CANCEL;
	}
}
