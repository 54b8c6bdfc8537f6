/*
 * Base controller that relays button presses to its own object and keeps a list of registered
 * tweens it can trigger by action name. ExecuteTween and IsExecutingTween walk that list and skip
 * entries that have become null.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("ST Framework (EZ)/Controllers/Controller")]
public class BRIMEVO_Controller : MonoBehaviour, BRIMEVO_IController
{
	private bool mIsDispachMessage;
	private List<BRIMEVO_Tween> mTweens = new List<BRIMEVO_Tween>();

	public virtual bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		// SendMessage also reaches this very component on the same object, so the flag turns the
		// nested call into a no-op returning false instead of recursing without end.
		if (mIsDispachMessage == false)
		{
			mIsDispachMessage = true;
			gameObject.SendMessage("OnButtonPressed", iButton);
			mIsDispachMessage = false;
			return true;
		}
		return false;
	}

	public void AddTween(BRIMEVO_Tween iTween)
	{
		mTweens.Add(iTween);
	}

	public void RemoveTween(BRIMEVO_Tween iTween)
	{
		mTweens.Remove(iTween);
	}

	public void ExecuteTween(string iActionID)
	{
		ExecuteTween(iActionID, null);
	}

	public void ExecuteTween(string iActionID, object iParameter)
	{
		foreach (BRIMEVO_Tween tween in mTweens)
		{
			if (tween != null)
			{
				tween.OnAction(iActionID, iParameter);
			}
		}
	}

	public bool IsExecutingTween(string iActionID)
	{
		foreach (BRIMEVO_Tween tween in mTweens)
		{
			if (tween != null)
			{
				if (tween.IsInAction(iActionID))
				{
					return true;
				}
			}
		}
		return false;
	}

	protected virtual void Awake()
	{
		mIsDispachMessage = false;

		// Activating inactive objects that hold tweens lets Unity run their Awake before they are
		// needed.
		BRIMEVO_Tween[] tweens = GetComponentsInChildren<BRIMEVO_Tween>(true);
		foreach (BRIMEVO_Tween tween in tweens)
		{
			if (tween.gameObject.activeSelf == false)
			{
				tween.gameObject.SetActive(true);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		mTweens.Clear();
		mTweens = null;
	}
}
