// Stand-in for EZ GUI's CONTROL_STATE: the state of a control, the parameter of
// UIButton.SetControlState that BRIMEVO_UIButton_NoState overrides.

/// <summary>
/// State of a control; a control starts NORMAL.
/// </summary>
public enum CONTROL_STATE
{
	NORMAL,
}
