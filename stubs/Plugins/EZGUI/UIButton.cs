// Stand-in for EZ GUI's UIButton, the sprite button that the gauges, strings, scroll bars and
// BRIMEVO_Color size and tint, and that BRIMEVO_UIButton_NoState derives from. It keeps its size,
// UVs, colour and control state; nothing is drawn.

using UnityEngine;

/// <summary>
/// A sprite button on the UI: keeps what is set on it.
/// </summary>
public class UIButton : MonoBehaviour
{
	public Color	color	= Color.white;
	public float	width;
	public float	height;

	Rect			mUVs;
	CONTROL_STATE	mControlState;

	/// <summary>
	/// The colour, as color and SetColor.
	/// </summary>
	public Color Color
	{
		get { return color; }
		set { SetColor( value ); }
	}

	public void SetColor( Color iColor )
	{
		color = iColor;
	}

	public void SetSize( float iWidth, float iHeight )
	{
		width = iWidth;
		height = iHeight;
	}

	/// <summary>
	/// The part of the atlas the sprite shows.
	/// </summary>
	public Rect GetUVs()
	{
		return mUVs;
	}

	public void SetUVs( Rect iUVs )
	{
		mUVs = iUVs;
	}

	/// <summary>
	/// Puts the button in a state (pressed, disabled, ...).
	/// </summary>
	public virtual void SetControlState( CONTROL_STATE iState, bool iSuppressTransitions )
	{
		mControlState = iState;
	}
}
