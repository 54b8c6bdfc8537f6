/*
 * Every frame, in edit mode as well, applies Value through the sibling BRIMEVO_Color, sending the
 * full color, the RGB part or a single channel chosen by Mode, while NONE does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(BRIMEVO_Color))]
[AddComponentMenu("ST Framework (EZ)/Utitlities/Color Update")]
[ExecuteInEditMode]
public class BRIMEVO_ColorUpdate : MonoBehaviour
{
	public enum UpdateMode
	{
		NONE,
		FULL,
		RGB,
		ALPHA,
		RED,
		GREEN,
		BLUE,
	}

	public UpdateMode Mode;
	public Color Value = Color.white;

	private void Update()
	{
		// Fetched each frame; RequireComponent keeps the BRIMEVO_Color present.
		BRIMEVO_Color color = GetComponent<BRIMEVO_Color>();
		switch (Mode)
		{
		case UpdateMode.FULL:	color.SetColor(Value);		break;
		case UpdateMode.RGB:	color.SetRGB(Value);		break;
		case UpdateMode.ALPHA:	color.SetAlpha(Value.a);	break;
		case UpdateMode.RED:	color.SetRed(Value.r);		break;
		case UpdateMode.GREEN:	color.SetGreen(Value.g);	break;
		case UpdateMode.BLUE:	color.SetBlue(Value.b);		break;
		}
	}
}
