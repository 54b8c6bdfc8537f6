// Stand-in for EZ GUI's UIPanelBase, the base of UIPanel: the panel a transition reports its end
// from (BRIMEVO_Menu.OnTransitionComplete).

using UnityEngine;

/// <summary>
/// Base of the panels.
/// </summary>
public abstract class UIPanelBase : MonoBehaviour
{
}
