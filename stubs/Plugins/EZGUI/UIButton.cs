// Stand-in for EZ GUI's UIButton, the sprite button that the gauges, strings, scroll bars and
// BRIMEVO_Color size and tint, that BRIMEVO_UIButton_NoState derives from, and whose taps
// BRIMEVO_ButtonAction hears. It keeps its size, UVs and colour, and tells its value-changed
// delegates of a tap while its control is enabled; nothing is drawn.

using UnityEngine;

/// <summary>
/// A sprite button on the UI: keeps its size, UVs, colour and whether it takes input.
/// </summary>
public class UIButton : MonoBehaviour, IUIObject
{
	public Color	color	= Color.white;
	public float	width;
	public float	height;

	Rect					mUVs;
	bool					mControlIsEnabled	= true;
	EZValueChangedDelegate	mValueChangedDelegates;

	/// <summary>
	/// Whether the button takes input.
	/// </summary>
	public bool controlIsEnabled
	{
		get { return mControlIsEnabled; }
		set { mControlIsEnabled = value; }
	}

	public void AddValueChangedDelegate( EZValueChangedDelegate iDelegate )
	{
		mValueChangedDelegates += iDelegate;
	}

	public void RemoveValueChangedDelegate( EZValueChangedDelegate iDelegate )
	{
		mValueChangedDelegates -= iDelegate;
	}

	/// <summary>
	/// A pointer event on this button: a tap tells the value-changed delegates, unless the
	/// control is disabled.
	/// </summary>
	public virtual void OnInput( ref POINTER_INFO iPointer )
	{
		if( iPointer.evt == POINTER_INFO.INPUT_EVENT.TAP && mControlIsEnabled && mValueChangedDelegates != null ) {
			mValueChangedDelegates( this );
		}
	}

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
	/// Puts the button in a state (pressed, disabled, ...): nothing is drawn, so none is kept.
	/// </summary>
	public virtual void SetControlState( CONTROL_STATE iState, bool iSuppressTransitions )
	{
	}
}
