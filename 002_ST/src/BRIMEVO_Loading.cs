/*
 * A loading screen menu that ignores button input until SetFinish is called. It also holds a flag
 * that says whether the finish animation may play, which starts as FinishAutomatically on each
 * BringIn and is set once a press is accepted.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Controllers/Loading")]
public class BRIMEVO_Loading : BRIMEVO_Menu
{
	public bool FinishAutomatically;

	private bool mIsFinish;
	private bool mIsFinishAnimation;

	public void SetFinish()
	{
		mIsFinish = true;
		UpdateStatus();
	}

	public void SetFinishAnimation(bool iIs)
	{
		mIsFinishAnimation = iIs;
	}

	public bool IsFinishAnimation()
	{
		return mIsFinishAnimation;
	}

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// Presses are swallowed until loading has finished, so Back cannot close the screen early.
		if (mIsFinish == false)
		{
			return false;
		}

		mIsFinishAnimation = true;
		return base.OnButtonPressed(iButton);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		mIsFinish = false;
		mIsFinishAnimation = FinishAutomatically;
		UpdateStatus();
	}

	protected override void Awake()
	{
		base.Awake();

		mIsFinish = false;
		mIsFinishAnimation = false;
	}
}
