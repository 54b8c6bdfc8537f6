// Stand-in for EZ GUI's SpriteText, the text component that the menus, OutlineText and
// BRIMEVO_Color set. It keeps its colour; nothing is drawn, so its text, font and layout are
// not kept.

using UnityEngine;

/// <summary>
/// A text on the UI: keeps its colour.
/// </summary>
public class SpriteText : MonoBehaviour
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

	/// <summary>
	/// The text shown (nothing is drawn, and nothing reads it back).
	/// </summary>
	public string Text
	{
		set { }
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
	}

	public void SetAnchor( Anchor_Pos iAnchor )
	{
	}

	public void SetAlignment( Alignment_Type iAlignment )
	{
	}

	public void SetCharacterSize( float iSize )
	{
	}

	public void SetLineSpacing( float iSpacing )
	{
	}

	public void SetFont( TextAsset iFont, Material iMaterial )
	{
	}
}
