// Stand-in for EZ GUI's EZValueChangedDelegate: what a UIButton calls when it is tapped
// (BRIMEVO_ButtonAction.OnValueChanged).

/// <summary>
/// Told that iObject was used (a button: tapped).
/// </summary>
public delegate void EZValueChangedDelegate( IUIObject iObject );
