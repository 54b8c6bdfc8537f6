// Stand-in for EZ GUI's IUIObject, the control that a value-changed delegate is told about
// (BRIMEVO_ButtonAction listens to its UIButtons this way).

/// <summary>
/// A UI control.
/// </summary>
public interface IUIObject
{
}
