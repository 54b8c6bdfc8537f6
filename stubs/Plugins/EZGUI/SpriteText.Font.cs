// Stand-in for EZ GUI's SpriteText (continued): the font that OutlineText sets. Apart from the
// rest of SpriteText only because the engine stand-in has no Material yet (Plugins.csproj).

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
