// Stand-in for EZ GUI's POINTER_INFO, the pointer event that EZ GUI's UIManager hands to the
// control under the finger (UIButton.OnInput). There is no raycast here, so the host hands it.

/// <summary>
/// One pointer event on a control.
/// </summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		TAP,
	}

	public INPUT_EVENT	evt;
}
