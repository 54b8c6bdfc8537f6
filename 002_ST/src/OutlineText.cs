/*
 * Draws text with an outline: one base SpriteText plus a ring of copies in the outline color, all
 * kept as hidden, unsaved child objects, and the component also runs in edit mode. Each frame,
 * Update first makes sure those children exist, then resizes the ring to Quality, then compares
 * every public setting with its mCache twin and pushes only the changed ones to the base and every
 * copy. Each Update* helper writes its setting to all children and then records it in its cache
 * field, which is what stops the push from repeating on the next frame.
 */
using UnityEngine;

[ ExecuteInEditMode ]
public class OutlineText : MonoBehaviour
{
    #region Property
    public SpriteText.Anchor_Pos        Anchor              = SpriteText.Anchor_Pos.Upper_Left;
    public SpriteText.Alignment_Type    Alignment           = SpriteText.Alignment_Type.Left;
    public bool                         Multiline           = false;

    public TextAsset                    Font                = null;
    public Material                     FontMaterial        = null;

    public SpriteText                   BaseText            = null;
    #endregion

    #region Variable
    /// <summary>
    /// Last values pushed to the children. Update compares each public field with its twin here,
    /// and Awake seeds them so that any setting that differs from its seed is pushed on the first
    /// frame.
    /// </summary>
    private string                      mCacheText          = null;
    private float                       mCacheCharacterSize = 0.0f;
    private float                       mCacheOutlineSize   = 0.0f;
    private float                       mCacheLineSpacing   = 0.0f;
    private SpriteText.Anchor_Pos       mCacheAnchor        = SpriteText.Anchor_Pos.Upper_Left;
    private SpriteText.Alignment_Type   mCacheAlignment     = SpriteText.Alignment_Type.Left;
    private bool                        mCacheMultiline     = false;
    private bool                        mCacheDynamicLength = false;
    private Color                       mCacheBaseColor     = Color.clear;
    private Color                       mCacheOutlineColor  = Color.clear;
    private TextAsset                   mCacheFont          = null;
    private Material                    mCacheMaterial      = null;
    private int                         mCacheLayer         = 0;
    #endregion

    #region Inspecter
    public string   Text            = "Outline Text";
    /// <summary>
    /// Number of outline copies. Only 0 to 8 is used, because UpdateQuality clamps it.
    /// </summary>
    public int      Quality         = 4;
    public float    CharacterSize   = 20.0f;
    public float    OutlineSize     = 1.0f;
    public float    LineSpacing     = 1.0f;

    public bool     DynamicLength   = true;

    public Color    BaseColor       = Color.white;
    public Color    OutlineColor    = Color.black;

    /// <summary>
    /// One copy per ring position. Its length is the live quality and changes only in
    /// UpdateQuality.
    /// </summary>
    public SpriteText[] OutlineTexts    = null;
    #endregion



    #region Function

    private SpriteText CreateSpriteText( string iName )
    {
        // Creates a named SpriteText through ST.Unity, passing this transform, and gives it the
        // current dynamicLength and multiline, the two settings that UpdateQuality's refresh does
        // not reapply to new copies.
        SpriteText  lText   = ST.Unity.CreateComponent< SpriteText >( iName, transform );

        lText.dynamicLength     = DynamicLength;
        lText.multiline         = Multiline;

        return lText;
    }


    /// <summary>
    /// Called in Awake and on every Update. It recreates the base or any outline slot that is null,
    /// but it never changes the array length.
    /// </summary>
    private void UpdateObjects()
    {
        //----------------------------------------------------
        // Base Object

        if ( BaseText == null )
        {
            BaseText    = CreateSpriteText( "Base" );
        }

        // HideAndDontSave keeps the children out of the hierarchy view and out of saved scenes,
        // and it is reapplied every frame.
        BaseText.gameObject.hideFlags   = HideFlags.HideAndDontSave;


        //----------------------------------------------------
        // Outline Object

        if ( OutlineTexts == null )
        {
            // An empty array here lets UpdateQuality grow it to Quality by creating every copy.
            OutlineTexts    = new SpriteText[ 0 ];
        }

        int lQuality    = OutlineTexts.Length;


        
        for( int i = 0; i < lQuality; ++i )
        {
            if ( OutlineTexts[ i ] == null )
            {
                // Names are zero-padded to three digits, e.g. index 7 gives Outline_007.
                OutlineTexts[ i ]   = CreateSpriteText( string.Format( "Outline_{0:000}", i ) );
            }

            OutlineTexts[ i ].gameObject.hideFlags  = HideFlags.HideAndDontSave;
        }
    }


    /// <summary>
    /// Resizes OutlineTexts to Quality clamped to 0..8 and keeps the copies at surviving indices.
    /// Example: with 4 copies, Quality 2 destroys indices 2 and 3 and keeps 0 and 1, while Quality
    /// 6 keeps 0..3 and creates 4 and 5.
    /// </summary>
    private void UpdateQuality()
    {
        if ( BaseText == null )
        {
            return;
        }

        //--------------------------------------------------------
        // Update Length

        int lLength     = Mathf.Clamp( Quality, 0, 8 );
        int lPrevLength = OutlineTexts.Length;

        // This return also covers Quality above 8: Update keeps calling this method because
        // Quality differs from the length, but the clamped length already matches.
        if ( lLength == lPrevLength )
        {
            return;
        }


        SpriteText[]    lPrevTexts  = OutlineTexts;

        if ( lLength < lPrevLength )
        {
            //----------------------------------------------------
            // Lengthが短くなる時 = 消す

            for ( int i = lLength; i < lPrevLength; ++i )
            {
				// Trailing copies are destroyed before the shorter array drops its references to
				// them.
				ST.Unity.DestroyGameObjectImmediate<SpriteText>( ref OutlineTexts[ i ] );
            }

            OutlineTexts    = new SpriteText[ lLength ];
            for( int i = 0; i < lLength; ++i )
            {
                OutlineTexts[ i ]   = lPrevTexts[ i ];
			}

        }
        else
        {
            //----------------------------------------------------
            // Lengthが長くなる時 = 足す

            OutlineTexts    = new SpriteText[ lLength ];
            for( int i = 0; i < lLength; ++i )
            {
                if ( i < lPrevLength )
                {
                    //------------------------------------
                    // 前の配列境界内

                    OutlineTexts[ i ]   = lPrevTexts[ i ];
                }
                else
                {
                    //------------------------------------
                    // 新規作成

                    OutlineTexts[ i ]   = CreateSpriteText( string.Format( "Outline_{0:000}", i ) );
                }
            }
        }


        //----------------------------------------------------

        UpdateFonts();
        // Together with UpdateFonts above, these calls give new and old copies alike the current
        // font, size, text and colors.
        UpdateCharacterSizes();
        // Ring angles depend on the copy count, and Update repositions only when OutlineSize
        // changes, so the ring must be recomputed here after every resize.
        UpdateOutlinePositions();
        UpdateText();
        UpdateBaseColor();
        UpdateOutlineColors();
    }

    /// <summary>
    /// outlineの位置をoutlinSize, Qualityで更新.
    /// </summary>
    private void UpdateOutlinePositions()
    {
        if ( BaseText == null )
        {
            return;
        }

        // Each copy sits OutlineSize from the centre in the XY plane and one unit along local +Z.
        Vector3     lOutPos     = Vector3.forward + ( Vector3.right * OutlineSize );

        int         lQuality    = OutlineTexts.Length;
        float       lQualityF   = lQuality;

        for ( int i = 0; i < lQuality; ++i )
        {
            Transform   lOutTransform   = OutlineTexts[ i ].transform;
            // Copy i is rotated 360*i/N degrees about Z. Example with N = 4 and OutlineSize 1:
            // (1,0,1), (0,1,1), (-1,0,1), (0,-1,1). With N = 0 the loop does nothing, so no
            // outline is drawn.
            lOutTransform.localPosition = Quaternion.Euler( 0, 0, 360 * ( i / lQualityF ) ) * ( lOutPos );
        }
        mCacheOutlineSize   = OutlineSize;
    }

    private void UpdateText()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.Text   = Text;

        foreach ( SpriteText lTextObj in OutlineTexts )
        {
            lTextObj.Text   = Text;
        }

        mCacheText          = Text;
        
    }

    private void UpdateBaseColor()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.SetColor( BaseColor );

        mCacheBaseColor     = BaseColor;
    }

    private void UpdateOutlineColors()
    {
        if ( BaseText == null )
        {
            return;
        }

        foreach ( SpriteText lTextObj in OutlineTexts )
        {
            lTextObj.SetColor( OutlineColor );
        }

        mCacheOutlineColor  = OutlineColor;
    }

    private void UpdateFonts()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.SetFont( Font, FontMaterial  );

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.SetFont( Font, FontMaterial  );
        }

        // Both caches are set together, so one call satisfies both the Font and the FontMaterial
        // checks in Update.
        mCacheFont          = Font;
        mCacheMaterial      = FontMaterial;
    }

    private void UpdateMultiline()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.multiline  = Multiline;

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.multiline  = Multiline;
        }

        mCacheMultiline     = Multiline;
    }

    private void UpdateDynamicLength()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.dynamicLength  = DynamicLength;

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.dynamicLength  = DynamicLength;
        }

        mCacheDynamicLength     = DynamicLength;
    }

    private void UpdateCharacterSizes()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.SetCharacterSize( CharacterSize );

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.SetCharacterSize( CharacterSize );
        }

        mCacheCharacterSize     = CharacterSize;
    }

    private void UpdateLineSpacing()
    {
        if ( BaseText == null )
        {
            return;
        }

        BaseText.SetLineSpacing( LineSpacing );

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.SetLineSpacing( LineSpacing );
        }

        mCacheLineSpacing       = LineSpacing;
    }

    private void UpdateAnchors()
    {
        // There is no BaseText null check here. Update calls this method, UpdateAlignments and
        // UpdateLayers only after UpdateObjects has created BaseText.
        BaseText.SetAnchor( Anchor );

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.SetAnchor( Anchor );
        }

        mCacheAnchor            = Anchor;
    }

    private void UpdateAlignments()
    {
        BaseText.SetAlignment( Alignment );

        foreach ( SpriteText lOutline in OutlineTexts )
        {
            lOutline.SetAlignment( Alignment );
        }

        mCacheAlignment         = Alignment;
    }

    /// <summary>
    /// 親のLayerが変更された時.
    /// </summary>
    private void UpdateLayers()
    {
        // The children follow this object's layer. Update calls this method only when the layer
        // differs from the last one copied.
        int lLayer  = gameObject.layer;

        BaseText.gameObject.layer   = lLayer;

        foreach ( SpriteText lText in OutlineTexts )
        {
            lText.gameObject.layer  = lLayer;
        }

        mCacheLayer                 = lLayer;
    }

    private void Awake()
    {
        //--------------------------------------------------------
        // Init Cache

        mCacheText          = null;
        mCacheOutlineSize   = 0.0f;
        // Seeds that differ from the inspector defaults make the first Update push those settings:
        // line spacing 1.1 against 1.0, multiline true against false, and the character-size
        // cache's 0 against 20. The anchor and alignment seeds equal their defaults, so those two
        // are pushed only once changed.
        mCacheLineSpacing   = 1.1f;
        mCacheAnchor        = SpriteText.Anchor_Pos.Upper_Left;
        mCacheAlignment     = SpriteText.Alignment_Type.Left;
        mCacheMultiline     = true;
        mCacheDynamicLength = false;
        mCacheBaseColor     = Color.white;
        mCacheOutlineColor  = Color.white;
        mCacheFont          = null;
        mCacheMaterial      = null;
        mCacheLayer         = 0;

        //--------------------------------------------------------



        if ( Font == null && UIManager.Exists() )
        {
            // A missing font or material falls back to the UIManager defaults when a UIManager
            // exists.
            Font            = UIManager.instance.defaultFont;
        }

        if ( FontMaterial == null && UIManager.Exists() )
        {
            FontMaterial    = UIManager.instance.defaultFontMaterial;
        }


        // Creates the children, sizes the ring and, if the size changes, pushes the full set of
        // settings. UpdateFonts runs again so the font is applied even when UpdateQuality returned
        // early because the serialized array already had the right length.
        UpdateObjects();
        UpdateQuality();
        UpdateFonts();
    }

    private void OnDestroy()
    {
        // Destroys the base and every outline copy when this component goes away.
        ST.Unity.DestroyGameObjectImmediate<SpriteText>( ref BaseText );

		for ( int i = 0; i < OutlineTexts.Length; ++i )
        {
			ST.Unity.DestroyGameObjectImmediate<SpriteText>( ref OutlineTexts[ i ] );
		}


    }

    private void Update()
    {
        // Runs first so that BaseText and every slot exist before any helper below touches them.
        UpdateObjects();

        int lLength     = OutlineTexts.Length;

        if ( Quality != lLength )
        {
            UpdateQuality();
        }

        //--------------------------------------------------------

        if ( Font != mCacheFont )
        {
            UpdateFonts();
        }

        // If Font and FontMaterial both changed in one frame, the UpdateFonts call above already
        // updated both caches, so this test is false.
        if ( FontMaterial != mCacheMaterial )
        {
            UpdateFonts();
        }

        if ( CharacterSize != mCacheCharacterSize )
        {
            UpdateCharacterSizes();
        }

        if ( LineSpacing != mCacheLineSpacing )
        {
            UpdateLineSpacing();
        }

        if ( OutlineSize != mCacheOutlineSize )
        {
            UpdateOutlinePositions();
        }

        if ( Anchor != mCacheAnchor )
        {
            UpdateAnchors();
        }

        if ( Alignment != mCacheAlignment )
        {
            UpdateAlignments();
        }

        if ( Multiline != mCacheMultiline )
        {
            UpdateMultiline();
        }

        if ( DynamicLength != mCacheDynamicLength )
        {
            UpdateDynamicLength();
        }

        if ( Text != mCacheText )
        {
            UpdateText();
        }

        if ( BaseColor != mCacheBaseColor )
        {
            UpdateBaseColor();
        }

        if ( OutlineColor != mCacheOutlineColor )
        {
            UpdateOutlineColors();
        }

        if ( gameObject.layer != mCacheLayer )
        {
            UpdateLayers();
        }
    }
    #endregion
}
