// Stand-in for EZ GUI's CONTROL_STATE: the state of a control, the parameter of
// UIButton.SetControlState that BRIMEVO_UIButton_NoState overrides.

/// <summary>
/// State of a control (no caller names one).
/// </summary>
public enum CONTROL_STATE
{
}
