/*
 * Supplies the Pressed sound effect, cast to int, through the button-sound interface.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour, BRIMEVO_IButtonSound
{
	public SE Pressed = SE.TAP_BUTTON;
	
	int BRIMEVO_IButtonSound.GetPressedSE()
	{
		return (int)Pressed;
	}
}
