// Stand-in for EZ GUI's SpriteText, the text component that the menus, OutlineText and
// BRIMEVO_Color set. It keeps its text, colour, font and layout; nothing is drawn.

using UnityEngine;

/// <summary>
/// A text on the UI: keeps what is set on it.
/// </summary>
public partial class SpriteText : MonoBehaviour
{
	/// <summary>
	/// Which point of the text sits at its transform.
	/// </summary>
	public enum Anchor_Pos
	{
		Upper_Left,
	}

	/// <summary>
	/// How the lines line up.
	/// </summary>
	public enum Alignment_Type
	{
		Left,
	}

	public Color	color			= Color.white;
	public bool		multiline;
	public bool		dynamicLength;

	string			mText			= "";
	bool			mIsHidden;
	Anchor_Pos		mAnchor;
	Alignment_Type	mAlignment;
	float			mCharacterSize;
	float			mLineSpacing;

	/// <summary>
	/// The text shown.
	/// </summary>
	public string Text
	{
		get { return mText; }
		set { mText = value; }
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

	public void Hide( bool iIsHidden )
	{
		mIsHidden = iIsHidden;
	}

	public void SetAnchor( Anchor_Pos iAnchor )
	{
		mAnchor = iAnchor;
	}

	public void SetAlignment( Alignment_Type iAlignment )
	{
		mAlignment = iAlignment;
	}

	public void SetCharacterSize( float iSize )
	{
		mCharacterSize = iSize;
	}

	public void SetLineSpacing( float iSpacing )
	{
		mLineSpacing = iSpacing;
	}
}
