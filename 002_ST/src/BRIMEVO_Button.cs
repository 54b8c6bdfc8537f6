using UnityEngine;

/// <summary>
/// A press target that can be switched off: it reaches its menu only while it is enabled by
/// SetEnable and its menu lets it through by SetControl. The two are kept apart, so a menu that
/// comes back does not turn on a button that was switched off.
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Controls/Button")]
public class BRIMEVO_Button : BRIMEVO_ButtonAction
{
	/// <summary>
	/// Colours for BRIMEVO_Color.SetRGB: gray is the plain tint of the UI, half of it is dimmed.
	/// </summary>
	public static readonly Color USUALLY_COLOR = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	public static readonly Color DISABLE_COLOR = new Color(0.25f, 0.25f, 0.25f, 1.0f);

	private bool mIsEnable = true;
	private bool mIsControl = true;

	public void SetEnable(bool iIs)
	{
		mIsEnable = iIs;
	}

	public bool IsEnable()
	{
		return mIsEnable;
	}

	public void SetControl(bool iIs)
	{
		mIsControl = iIs;
	}

	protected override bool IsPressable()
	{
		return base.IsPressable() && mIsEnable && mIsControl;
	}

	/// <summary>
	/// The EZ GUI buttons follow the state each frame, since it may be set while this object is
	/// inactive.
	/// </summary>
	protected virtual void Update()
	{
		bool aIsPressable = IsPressable();
		foreach (UIButton aButton in GetButtons())
		{
			aButton.controlIsEnabled = aIsPressable;
		}
	}
}
