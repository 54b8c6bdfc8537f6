// Stand-in for EZ GUI's SpriteText (continued): the font that OutlineText sets.

using UnityEngine;

public partial class SpriteText
{
	TextAsset	mFont;
	Material	mFontMaterial;

	public void SetFont( TextAsset iFont, Material iMaterial )
	{
		mFont = iFont;
		mFontMaterial = iMaterial;
	}
}
