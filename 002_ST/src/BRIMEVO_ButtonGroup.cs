using UnityEngine;

/// <summary>
/// A press target holding other press targets: a press of one of them reaches the menu as a press
/// of the group, and GetCaller tells which one it was.
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Controls/Button Group")]
public class BRIMEVO_ButtonGroup : BRIMEVO_ButtonAction
{
	private BRIMEVO_ButtonAction mCaller;

	/// <summary>
	/// The target pressed last: a child, or the group itself when its own EZ GUI button was pressed.
	/// </summary>
	public BRIMEVO_ButtonAction GetCaller()
	{
		return mCaller;
	}

	protected override void OnPressed(BRIMEVO_ButtonAction iCaller)
	{
		mCaller = iCaller;
		base.OnPressed(iCaller);
	}
}
