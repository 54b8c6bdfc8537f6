/*
 * A UIButton whose SetControlState override does nothing, so state change requests are ignored.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Controls/No State Button")]
public class BRIMEVO_UIButton_NoState : UIButton
{
    public override void SetControlState(CONTROL_STATE s, bool suppressTransitions)
    {
    }
}
