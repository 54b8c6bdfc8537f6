/*
 * Drives a UIPanel through boot (bring in) and terminate (dismiss), telling the resume object
 * OnBringIn, OnBringInFinish, OnDismiss and OnDismissFinish by SendMessage. A parent boots a child
 * with BootChild, passing its own object as resume object, so the child's messages reach the
 * parent's handlers here, which disable the parent's controls while the child is up and enable
 * them again once the child has gone. Back and Escape presses end the menu by default. With
 * IsFadeAnimation, Update moves alpha toward 1 or 0 through a sibling BRIMEVO_Color.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("ST Framework (EZ)/Controllers/Menu")]
public class BRIMEVO_Menu : BRIMEVO_Controller
{
	private const string MESSAGE_ON_BRING_IN = "OnBringIn";
	private const string MESSAGE_ON_BRING_IN_FINISH = "OnBringInFinish";
	private const string MESSAGE_ON_DISMISS = "OnDismiss";
	private const string MESSAGE_ON_DISMISS_FINISH = "OnDismissFinish";
	private const float FADE_SECONDS = 0.3f;

	public bool DismissOnStart = false;
	public bool IsFadeAnimation = false;

	private UIPanel mPanel;
	private EZTransition mBringIn;
	private EZTransition mDismiss;
	private bool mIsStart;
	private bool mIsBoot;
	private bool mIsTerminate;
	private GameObject mResumeObject;
	private BRIMEVO_Menu mChild;
	private bool mIsEscape;
	private bool mIsFadeIn;
	private float mAlpha;

	public virtual void Boot(GameObject iResumeObject)
	{
		if (IsBoot())
		{
			return;
		}

		mIsBoot = true;
		mResumeObject = iResumeObject;

		// Before Start has run, the panel is not yet set up, so Start brings the menu in instead.
		if (mIsStart)
		{
			BringIn(mResumeObject);
		}
	}

	protected virtual void BringIn(GameObject iResumeObject)
	{
		mResumeObject = iResumeObject;

		mPanel.BringIn();
		mPanel.AddTempTransitionDelegate(OnTransitionComplete);

		// Shows the blind when controls are disabled, without a tween so it snaps into place.
		SetBlind((IsEnable() == false), false);

		CallbackMessage(MESSAGE_ON_BRING_IN);
		// With no transition running, the delegate would never fire, so completion is reported at
		// once and the finish callbacks still happen.
		if (mBringIn.IsRunning() == false)
		{
			OnTransitionComplete(null, mBringIn);
		}

		if (IsFadeAnimation)
		{
			mIsFadeIn = true;
		}
	}

	public void Terminate(GameObject iResumeObject)
	{
		if (IsTerminate())
		{
			return;
		}

		mResumeObject = iResumeObject;
		Terminate();
	}

	public virtual void Terminate()
	{
		if (IsTerminate())
		{
			return;
		}

		mIsTerminate = true;

		// A child still open is closed first and this menu's controls are enabled again, since its
		// OnDismissFinish will not switch them back on after mChild is cleared.
		if (mChild != null)
		{
			mChild.Terminate();
			mChild = null;
			SetEnable(true, true);
		}

		mPanel.Dismiss();
		mPanel.AddTempTransitionDelegate(OnTransitionComplete);
		
		CallbackMessage(MESSAGE_ON_DISMISS);
		if (mDismiss.IsRunning() == false)
		{
			OnTransitionComplete(null, mDismiss);
		}

		if (IsFadeAnimation)
		{
			mIsFadeIn = false;
		}
	}

	public bool IsBoot()
	{
		return mIsBoot;
	}

	public bool IsTerminate()
	{
		return mIsTerminate;
	}

	public bool IsEnable()
	{
		return mPanel.controlIsEnabled;
	}

	public virtual void SetEnable(bool iEnable, bool iIsBlind)
	{
		mPanel.controlIsEnabled = iEnable;

		BRIMEVO_Button[] buttons = GetComponentsInChildren<BRIMEVO_Button>(true);
		for (int i = 0 ; i < buttons.Length ; i ++)
		{
			buttons[i].SetControl(iEnable);
		}

		if (iIsBlind)
		{
			SetBlind((iEnable == false), true);
		}
	}

	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		switch (iButton.Type)
		{
		case BRIMEVO_ButtonAction.SystemType.BACK:
			OnBack();
			return true;
		case BRIMEVO_ButtonAction.SystemType.ESCAPE:
			// With escape disabled the press is still consumed; OnEscape returning false falls
			// back to the Back behavior.
			if (mIsEscape)
			{
				if (OnEscape() == false)
				{
					OnBack();
				}
			}
			return true;
		}
        // Other press types are not handled, and the base relay is not called here.
        return false;
	}

	public void BootChild(BRIMEVO_Menu iMenu)
	{
		if (mChild != null)
		{
			// Only one child is kept: a child already open is closed before the new one boots.
			mChild.Terminate(null);
		}

		iMenu.Boot(gameObject);
		mChild = iMenu;
	}

	public virtual void UpdateStatus()
	{
	}

	public void SetEscape(bool iIs)
	{
		mIsEscape = iIs;
	}

	protected virtual void OnBack()
	{
		Terminate();
	}

	protected virtual bool OnEscape()
	{
		return false;
	}

	protected virtual void OnBootFinish()
	{
		mIsTerminate = false;
		CallbackMessage(MESSAGE_ON_BRING_IN_FINISH);
	}

	protected virtual void OnTerminateFinish()
	{
		mIsBoot = false;
		CallbackMessage(MESSAGE_ON_DISMISS_FINISH);
	}

	/// <summary>
	/// Received by SendMessage from a child that reports this object as its resume object: controls
	/// are disabled behind a tweened blind.
	/// </summary>
	protected virtual void OnBringIn(BRIMEVO_Menu iMenu)
	{
		SetEnable(false, true);
	}

	protected virtual void OnBringInFinish(BRIMEVO_Menu iMenu)
	{
	}

	protected virtual void OnDismiss(BRIMEVO_Menu iMenu)
	{
	}

	/// <summary>
	/// The child's dismiss completion enables this menu again and forgets the child if it is the
	/// current one.
	/// </summary>
	protected virtual void OnDismissFinish(BRIMEVO_Menu iMenu)
	{
		if (mChild == iMenu)
		{
			mChild = null;
		}
		SetEnable(true, true);
	}


	protected void CallbackMessage(string iFunction)
	{
		CallbackMessage(iFunction, this);
	}

	protected void CallbackMessage(string iFunction, object iParameter)
	{
		if (mResumeObject == null)
		{
			return;
		}

		mResumeObject.SendMessage(iFunction, iParameter, SendMessageOptions.DontRequireReceiver);
	}

	protected string GetValueFromPrefix(string iString, string iPrefix)
	{
		// The string must be strictly longer than the prefix: "Item_3" with "Item_" gives "3",
		// while "Item_" alone gives null.
		if (iString.Length > iPrefix.Length)
		{
			if (iString.Substring(0, iPrefix.Length) == iPrefix)
			{
				return (iString.Substring(iPrefix.Length));
			}
		}
		return null;
	}

	protected GameObject GetResumeObject()
	{
		return mResumeObject;
	}

	protected override void Awake()
	{
		mPanel = GetComponent<UIPanel>();
		mBringIn = mPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
		mDismiss = mPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);

		mIsStart = false;
		// A menu not dismissed on start counts as already booted and not terminated.
		mIsBoot = (DismissOnStart == false);
		mIsTerminate = (mIsBoot == false);
		mResumeObject = null;
		mChild = null;
		mIsEscape = true;
		mIsFadeIn = false;
		mAlpha = 0.0f;

		base.Awake();
	}

	protected virtual void Start()
	{
		GameObject resumeObject = mResumeObject;
		bool deactivate = mPanel.deactivateAllOnDismiss;

		if (DismissOnStart)
		{
			// Booted before Start: the start dismiss is made silent by clearing the resume object
			// and stopping the panel from deactivating its children, so the panel is not switched
			// off before the coming BringIn.
			if (mIsBoot)
			{
				mResumeObject = null;
				mPanel.deactivateAllOnDismiss = false;
			}

			mPanel.Dismiss();
			// Ends the dismiss at once so the panel starts hidden without animating.
			mDismiss.End();
		}

		mIsStart = true;

		if (DismissOnStart && mIsBoot)
		{
			StartCoroutine(StartOnBoot(resumeObject, deactivate)); 
		}

		if (IsFadeAnimation)
		{
			UpdateAlpha();
		}
	}

	IEnumerator StartOnBoot(GameObject iResumeObject, bool iDeactivateAllOnDismiss)
	{
		// Waiting one frame lets the instant dismiss settle before the menu is brought back in
		// with the saved resume object and flag.
		yield return null;

		mPanel.deactivateAllOnDismiss = iDeactivateAllOnDismiss;
		BringIn(iResumeObject);		
	}

	protected virtual void Update()
	{
		if (IsFadeAnimation)
		{
			if (mIsFadeIn)
			{
				if (mAlpha < 1.0f)
				{
					// Alpha covers 0 to 1 in FADE_SECONDS: at a real delta of about 0.0167 seconds
					// it rises about 0.056 per frame, so about 18 frames.
					mAlpha = Mathf.Min(mAlpha + ST_Time.GetInstance().GetRealDeltaTime() / FADE_SECONDS, 1.0f);
					UpdateAlpha();
				}
			}
			else
			{
				if (mAlpha > 0.0f)
				{
					mAlpha = Mathf.Max(mAlpha - ST_Time.GetInstance().GetRealDeltaTime() / FADE_SECONDS, 0.0f);
					UpdateAlpha();
				}
			}
		}
	}

	private void OnTransitionComplete(UIPanelBase iPanel, EZTransition iTransition)
	{
		if (iTransition == mBringIn)
		{
			OnBootFinish();
		}
		else if (iTransition == mDismiss)
		{
			OnTerminateFinish();
		}
	}

	private void SetBlind(bool iIsActive, bool iIsTween)
	{
		ExecuteTween(iIsActive ? "OnBlindActive" : "OnBlindDeactive", iIsTween);
	}

	protected bool IsBlindAnimation()
	{
		if (IsExecutingTween("OnBlindActive"))
		{
			return true;
		}
		if (IsExecutingTween("OnBlindDeactive"))
		{
			return true;
		}
		return false;
	}

	protected void UpdateAlpha()
	{
		BRIMEVO_Color color = GetComponent<BRIMEVO_Color>();
		color.SetAlpha(mAlpha);
	}
}
