using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A press target. A press of an EZ GUI button on this object or below it (and not under another
/// press target) goes up to the nearest button group above, or else to the nearest controller at or
/// above this object, as OnButtonPressed(this).
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Controls/Button Action")]
public class BRIMEVO_ButtonAction : MonoBehaviour
{
	/// <summary>
	/// BACK and ESCAPE are handled by BRIMEVO_Menu itself; NONE leaves the press to the menu.
	/// </summary>
	public enum SystemType
	{
		NONE,
		BACK,
		ESCAPE,
	}

	public SystemType Type = SystemType.NONE;

	private object mParameter;
	private List<UIButton> mButtons = new List<UIButton>();

	/// <summary>
	/// One parameter of any type, replaced by the next call.
	/// </summary>
	public void SetParameter<T_TYPE>(T_TYPE iParameter)
	{
		mParameter = iParameter;
	}

	/// <summary>
	/// Null when no parameter is set or it is not a T_TYPE.
	/// </summary>
	public T_TYPE GetParameter<T_TYPE>() where T_TYPE : class
	{
		return mParameter as T_TYPE;
	}

	public bool IsParameter<T_TYPE>()
	{
		return mParameter is T_TYPE;
	}

	/// <summary>
	/// Listens to the EZ GUI buttons that belong to this object; buttons already heard are skipped,
	/// so it may run again after children are added or before Awake.
	/// </summary>
	public void SetUp()
	{
		foreach (UIButton aButton in GetComponentsInChildren<UIButton>(true))
		{
			if (mButtons.Contains(aButton) || GetOwner(aButton.transform) != this)
			{
				continue;
			}

			aButton.AddValueChangedDelegate(OnValueChanged);
			mButtons.Add(aButton);
		}
	}

	protected List<UIButton> GetButtons()
	{
		return mButtons;
	}

	protected virtual bool IsPressable()
	{
		return enabled;
	}

	/// <summary>
	/// Sends this object up as the pressed one; iCaller is the object whose EZ GUI button was
	/// pressed.
	/// </summary>
	protected virtual void OnPressed(BRIMEVO_ButtonAction iCaller)
	{
		for (Transform aTransform = transform; aTransform != null; aTransform = aTransform.parent)
		{
			BRIMEVO_ButtonGroup aGroup = aTransform.GetComponent<BRIMEVO_ButtonGroup>();
			if (aGroup != null && aGroup != this)
			{
				aGroup.OnPressed(this);
				return;
			}

			foreach (Component aComponent in aTransform.GetComponents<Component>())
			{
				BRIMEVO_IController aController = aComponent as BRIMEVO_IController;
				if (aController != null)
				{
					aController.OnButtonPressed(this);
					return;
				}
			}
		}
	}

	protected virtual void Awake()
	{
		SetUp();
	}

	protected virtual void OnDestroy()
	{
		foreach (UIButton aButton in mButtons)
		{
			// The button may already be gone when its object is destroyed with this one.
			if (aButton != null)
			{
				aButton.RemoveValueChangedDelegate(OnValueChanged);
			}
		}
		mButtons.Clear();
	}

	private void OnValueChanged(IUIObject iObject)
	{
		if (IsPressable() == false)
		{
			return;
		}

		// The pressed sound comes from a BRIMEVO_IButtonSound on this object, when there is one.
		foreach (Component aComponent in GetComponents<Component>())
		{
			BRIMEVO_IButtonSound aSound = aComponent as BRIMEVO_IButtonSound;
			if (aSound != null)
			{
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(aSound.GetPressedSE());
				break;
			}
		}

		OnPressed(this);
	}

	private static BRIMEVO_ButtonAction GetOwner(Transform iTransform)
	{
		for (Transform aTransform = iTransform; aTransform != null; aTransform = aTransform.parent)
		{
			BRIMEVO_ButtonAction aAction = aTransform.GetComponent<BRIMEVO_ButtonAction>();
			if (aAction != null)
			{
				return aAction;
			}
		}
		return null;
	}
}
