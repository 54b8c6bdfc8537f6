/*
 * Assembles a player character under this object from numeric IDs: a surfer model, a wear
 * material, a board with an animator override controller (plus left and right fins for body
 * boards), a necklace and, on space stages, a helmet. Commit applies a Capability's IDs in the
 * order surfer, wear, board, necklace. Each setter skips an ID equal to the current one, rebuilds
 * its piece, reapplies visibility and raises OnUpdated. SetSurfer must run first, because it finds
 * the locators and wear parts the other setters use, and its surfer ID selects the board
 * controller and the wear material.
 */
using UnityEngine;


[RequireComponent(typeof(MotionController))]
public class PlayerBuilder : MonoBehaviour
{
	/// <summary>
	/// Starts with an empty handler, so Invoke needs no null check. It is raised at the end of each
	/// setter that completes.
	/// </summary>
	public      event           ST.Event<PlayerBuilder> OnUpdated   = ( PlayerBuilder a )=>{};

	//------------------------------------------------------------
	//------------------------------------------------------------

	public      const           int                     SPACE_NECKLACE_ID   = 41;
	public      const           int                     SPACE_WEAR_ID       = 17;

	//------------------------------------------------------------
	//------------------------------------------------------------

    private     const           string      WEAR            = "Wear";
	private     const			string		SPACE_WEAR_TOP	= "SpaceWearTop";
	private     const			string      SPACE_WEAR_UNDER= "SpaceWearUnder";

	private     const			string		LOCATOR_BOARD	= "BoardNode";
    private     const           string      LOCATOR_NECKLACE= "Necklace_Locator";
	private     const			string		LOCATOR_FIN_LEFT= "Fin_L";
	private     const			string		LOCATOR_FIN_RIGHT="Fin_R";
	private		const			string		LOCATOR_HELMET	= "Helmet";


	//------------------------------------------------------------
	//------------------------------------------------------------
	
    private                     Transform               mTransform			= null;
	
    private                     MotionController        mMotion             = null;
    private                     Capability              mCapability         = null;
    private                     bool                    mIsVisible          = true;

    /// <summary>
    /// Each ID stays 0 when nothing is set or a lookup failed. The setters compare against these
    /// IDs to skip repeats.
    /// </summary>
    private                     int                     mSurferID           = 0;
    private                     Transform               mSurferModel        = null;
    private                     Renderer                mWear               = null;
	private						GameObject				mSpaceWearTop		= null;
	private						GameObject				mSpaceWearUnder		= null;
	private						Transform				mBoardLocator		= null;
	private						Transform				mFinLocatorL		= null;
	private						Transform				mFinLocatorR		= null;
    private                     Transform               mNecklaceLocator    = null;
	private						Transform				mHelmetLocator		= null;

    private                     int                     mWearID             = 0;
    private                     Material                mWearMaterial       = null;
    
    private                     int                     mBoardID            = 0;
    private                     Transform               mBoard              = null;
    private                     AnimatorOverrideController  mController     = null;
	private						Transform				mFinL				= null;
	private						Transform				mFinR				= null;

    private                     int                     mNecklaceID         = 0;
    private                     Transform               mNecklace           = null;
	private						Transform				mHelmet				= null;


	//------------------------------------------------------------
	//------------------------------------------------------------
	
	public      Transform           GetTransform()      { return mTransform;        }
    public      MotionController    GetMotion()         { return mMotion;           }
    public      Capability          GetPlayer()         { return mCapability;       }
    public      Transform           GetSurferModel()    { return mSurferModel;      }
    public      Transform           GetBoardModel()     { return mBoard;            }

    public      void                Commit( Capability iCapability )
    {
        mCapability     = iCapability;

        // A null Capability is stored but leaves the built parts unchanged.
        if( mCapability != null )
        {
            SetSurfer(      iCapability.GetSurferID()       );
            SetWear(        iCapability.GetWearID()         );
            SetBoard(       iCapability.GetBoardID()        );
            SetNecklace(    iCapability.GetNecklaceID()     );
        }
    }

    /// <summary>
    /// The public overloads skip unchanged values. The private forced form lets rebuild code redo
    /// the work with the same value.
    /// </summary>
    public      void        SetVisible( bool iIs )      { SetVisible( iIs, false );   } 
    private     void        SetVisible( bool iIs, bool iForce )
	{
        if ( !iForce && ( iIs == mIsVisible ) )
        {
            return;
        }

        // Sets every renderer under this object, including the surfer, board and attached
        // accessories, so that renderers created by a rebuild match mIsVisible.
        foreach ( Renderer r in mTransform.GetComponentsInChildren< Renderer >() )
        {
            r.enabled = iIs;
        }
	
	    mIsVisible  = iIs;
	}

    public      void        SetSurfer( int iID ) { SetSurfer( iID, false ); }
    private     void        SetSurfer( int iID, bool iForce )
    {
        if ( !iForce && ( iID == mSurferID ) )
        {
            return;
        }
        
        // Accessories are unparented before the old model is destroyed, so they survive and can be
        // reattached to the new model's locators below.
        if ( mSurferModel != null )
        {
            if ( mBoard != null )
            {
                mBoard.parent      = null;
            }

            if ( mFinL != null )
            {
				mFinL.parent        = null;
            }

            if ( mFinR != null )
            {
				mFinR.parent      = null;
            }

            if ( mNecklace != null )
            {
                mNecklace.parent    = null;
            }

			if ( mHelmet != null )
			{
				mHelmet.parent		= null;
			}
            
            Destroy( mSurferModel.gameObject );

            mSurferModel        = null;
            mWear               = null;
			mSpaceWearTop		= null;
			mSpaceWearUnder		= null;
			mBoardLocator		= null;
			mFinLocatorL		= null;
			mFinLocatorR		= null;
            mNecklaceLocator    = null;
			mHelmetLocator		= null;
        }
        
        // The ID is reset first, so a failed lookup leaves no surfer and ID 0.
        mSurferID           = 0;
        
        Surfer  lSurfer = ST_Singleton< Surfers >.GetInstance().GetSurfer( iID );
        
        if ( lSurfer == null )
        {
            return;
        }
        
        mSurferID           = lSurfer.ID;
        
        Transform   lSurferPrefab   = Surfers.GetResource< Transform >( mSurferID );

        mSurferModel        = ST_Singleton< ST_SceneManager >.GetInstance().Instantiate< Transform >( lSurferPrefab );
        lSurferPrefab       = null;
        // Points the motion controller at the new model's Animator.
        mMotion.SetUp( mSurferModel.GetComponentInChildren< Animator >() );
        // When a board is present, its controller is reloaded for the new surfer's Sex, because
        // the controller path depends on it.
        if ( mBoard != null )
        {
            Board   lCurrentBoard   = ST_Singleton< Boards >.GetInstance().GetBoard( mBoardID );
            mController             = ST.Resources.Get< AnimatorOverrideController >( lCurrentBoard.GetAnimatorControllerPath( lSurfer.Sex ) );
        }
        mMotion.SetAnimatorController( mController );
        
        AttachTransform( mTransform, mSurferModel );

        // Scans the whole hierarchy under this object, inactive objects included, because the
        // space-wear parts may be switched off. A later match of the same name replaces an earlier
        // one.
        foreach ( Transform lPartTransform in mTransform.GetComponentsInChildren< Transform >( true ) )
        {
            if ( lPartTransform.name == WEAR )
            {
                mWear           = lPartTransform.renderer;
                continue;
            }
            
			if ( lPartTransform.name == SPACE_WEAR_TOP )
			{
				mSpaceWearTop	= lPartTransform.gameObject;
				continue;
			}

			if ( lPartTransform.name == SPACE_WEAR_UNDER )
			{
				mSpaceWearUnder	= lPartTransform.gameObject;
				continue;
			}

			if ( lPartTransform.name == LOCATOR_BOARD )
            {
				mBoardLocator	= lPartTransform;
                continue;
            }

			if ( lPartTransform.name == LOCATOR_FIN_LEFT )
			{
				mFinLocatorL	= lPartTransform;
				continue;
			}

			if ( lPartTransform.name == LOCATOR_FIN_RIGHT )
			{
				mFinLocatorR	= lPartTransform;
				continue;
			}

            if ( IsSuffix( lPartTransform.name, LOCATOR_NECKLACE ) )
            {
                mNecklaceLocator    = lPartTransform;
                continue;
            }
			
			if ( lPartTransform.name == LOCATOR_HELMET )
			{
				mHelmetLocator = lPartTransform;
				continue;
			}
        }

		// Wear materials depend on both surfer and wear, so the current wear's material is
		// reloaded for the new surfer. With wear ID 0, the stored mWearMaterial is assigned as it
		// is.
		if ( mWearID != 0 )
		{
			mWearMaterial			= Wears.GetResource< Material >( mSurferID, mWearID );
		}
		mWear.material				= mWearMaterial;

		// The space parts follow the current IDs: necklace 41 shows the top and wear 17 shows the
		// under part.
		mSpaceWearTop.SetActive( mNecklaceID == SPACE_NECKLACE_ID );
        mSpaceWearUnder.SetActive( mWearID == SPACE_WEAR_ID );
        
        // The accessories detached above are attached to the new model's locators.
        if ( mBoard != null )
        {
			AttachTransform( mBoardLocator, mBoard );
        }

		if ( mFinL != null )
		{
			AttachTransform( mFinLocatorL, mFinL );
		}

		if ( mFinR != null )
		{
			AttachTransform( mFinLocatorR, mFinR );
		}
        
        if ( mNecklace != null )
        {
            AttachTransform( mNecklaceLocator, mNecklace );
        }

		if ( mHelmet != null )
		{
			AttachTransform( mHelmetLocator, mHelmet );
		}
        
        // A helmet exists only for the space splash type. Any old helmet is replaced by a fresh
        // SpaceHelmet instance on the Helmet locator; on other stages it is removed. This is the
        // only place a helmet is created.
        if ( IsSpace() )
        {
            ST.Unity.DestroyGameObject<Transform>( ref mHelmet );
            Transform   lGlassPrefab= ST.Resources.Get< Transform >( "Objects/SpaceHelmet" );
			mHelmet                 = ST_Singleton< ST_SceneManager >.GetInstance().Instantiate< Transform >( lGlassPrefab );
            lGlassPrefab            = null;
            AttachTransform( mHelmetLocator, mHelmet );
        }
        else
        {
			ST.Unity.DestroyGameObject<Transform>( ref mHelmet );
        }

        
        // Forced, because the new renderers must match mIsVisible even though the flag itself has
        // not changed.
        SetVisible( mIsVisible, true );

		OnUpdated.Invoke( this );
    }

    public      void        SetWear( int iID ) { SetWear( iID, false ); }
    private     void        SetWear( int iID, bool iForce )
    {
        if ( !iForce && ( iID == mWearID ) )
        {
            return;
        }

		// Old state is cleared first, so an unknown ID leaves no material and the under part
		// hidden. The renderer keeps its old material until a valid wear is set.
		mWearMaterial           = null;
        mSpaceWearUnder.SetActive( false );
        mWearID                 = 0;
        
        Wear    lWear   = ST_Singleton< Wears >.GetInstance().GetWear( iID );
        
        if ( lWear == null )
        {
            return;
        }
        
        mWearID                 = lWear.ID;
        // The material lookup uses the current surfer ID, so a surfer should already be set.
        mWearMaterial			= Wears.GetResource< Material >( mSurferID, iID );

		mWear.material			= mWearMaterial;
        mSpaceWearUnder.SetActive( mWearID == SPACE_WEAR_ID );
        SetVisible( mIsVisible, true );

		OnUpdated.Invoke( this );
    }
    
    public      void        SetBoard( int iID )         { SetBoard( iID, false );   }
    private     void        SetBoard( int iID, bool iForce )
    {
        if ( !iForce && ( iID == mBoardID ) )
        {
            return;
        }
        
        // The board and both fins are destroyed and the controller is dropped before any lookup. A
        // failure below therefore leaves no board, with ID 0, or with the board's ID but no model
        // when the prefab is missing.
        ST.Unity.DestroyGameObject< Transform >( ref mBoard );
        ST.Unity.DestroyGameObject< Transform >( ref mFinL );
        ST.Unity.DestroyGameObject< Transform >( ref mFinR );
        mController                     = null;
        mBoardID                        = 0;
        
        // The surfer's Sex selects the controller path, so no board is built without a surfer.
        Surfer  lSurfer     = ST_Singleton< Surfers >.GetInstance().GetSurfer( mSurferID );
        
        if ( lSurfer == null )
        {
            return;
        }
        
        Board   lBoard      = ST_Singleton< Boards >.GetInstance().GetBoard( iID );
        
        if ( lBoard == null )
        {
            return;
        }
        
        mBoardID            = lBoard.ID;
        Transform   lBoardPrefab    = lBoard.GetBoardResource< Transform >();

        if ( lBoardPrefab == null )
        {
            return;
        }
        
        mBoard              = ST_Singleton< ST_SceneManager >.GetInstance().Instantiate< Transform >( lBoardPrefab );
		AttachTransform( mBoardLocator, mBoard );

        string                      lControllerPath         = lBoard.GetAnimatorControllerPath( lSurfer.Sex );
        AnimatorOverrideController  lController             = ST.Resources.Get< AnimatorOverrideController >( lControllerPath );
        mController                                         = lController;
        mMotion.SetAnimatorController( mController );

        // Only body boards get fins, attached to the Fin_L and Fin_R locators.
        if ( lBoard.Type == BoardType.BODY_BOARD )
        {
            Transform   lFinLPrefab     = lBoard.GetLeftFinResource<Transform>();
            Transform   lFinRPrefab     = lBoard.GetRightFinResource< Transform >();
            mFinL                       = ST_Singleton< ST_SceneManager >.GetInstance().Instantiate< Transform >( lFinLPrefab );
            mFinR                       = ST_Singleton< ST_SceneManager >.GetInstance().Instantiate< Transform >( lFinRPrefab );
			lFinLPrefab                 = null;
			lFinRPrefab                 = null;
			AttachTransform( mFinLocatorL, mFinL );
			AttachTransform( mFinLocatorR, mFinR );
        }

        SetVisible( mIsVisible, true );

		OnUpdated.Invoke( this );
    }

    public      void        SetNecklace( int iID ) { SetNecklace( iID, false ); }
    private     void        SetNecklace( int iID, bool iForce )
    {
        if ( !iForce && ( iID == mNecklaceID ) )
        {
            return;
        }

        ST.Unity.DestroyGameObject<Transform>( ref mNecklace );
        mSpaceWearTop.SetActive( false );
        mNecklaceID         = 0;
        
        Necklace    lNecklace   = ST_Singleton< Necklaces >.GetInstance().GetNecklace( iID );
        
        if ( lNecklace == null )
        {
            return;
        }
        
        mNecklaceID         = lNecklace.ID;

		// Necklace 41 has no prefab of its own and only shows the SpaceWearTop part.
		if ( mNecklaceID != SPACE_NECKLACE_ID )
	    {

			Transform   lNecklacePrefab = lNecklace.GetResource< Transform >();
	        
			if ( lNecklacePrefab == null )
	        {
	            // A missing prefab returns before the visibility refresh and OnUpdated, but the
	            // necklace ID is kept.
	            return;
	        }
	        
			mNecklace                   = ST_Singleton< ST_SceneManager >.GetInstance().Instantiate< Transform >( lNecklacePrefab );
			AttachTransform( mNecklaceLocator, mNecklace );
	    }
        else
        {
            mSpaceWearTop.SetActive( true );
        }

        SetVisible( mIsVisible, true );

		OnUpdated.Invoke( this );
    }

	/// <summary>
	/// Parents iChild under iParent with an identity local transform, so it sits exactly on the
	/// locator. A null child does nothing, and a null parent leaves the child at the scene root.
	/// </summary>
	private     void        AttachTransform( Transform iParent, Transform iChild )
	{
		if ( iChild == null )
		{
			return;
		}
		
		iChild.parent           = iParent;
		iChild.localPosition    = Vector3.zero;
		iChild.localRotation    = Quaternion.identity;
		iChild.localScale       = Vector3.one;
		
		// The parent's layer, or this object's layer when there is no parent, is copied to the
		// child and all its descendants.
		int lLayer  = ( iParent != null ) ? iParent.gameObject.layer : gameObject.layer;
		foreach ( Transform lObjectTransform in iChild.GetComponentsInChildren< Transform >() )
		{
			lObjectTransform.gameObject.layer   = lLayer;
		}
	}

    /// <summary>
    /// RequireComponent ensures a MotionController is present for GetComponent. All other state
    /// starts empty, with IDs at 0.
    /// </summary>
    private     void                Awake()
    {
        mTransform					= transform;
		
        mMotion                     = GetComponent< MotionController >();
        mCapability                 = null;
        mIsVisible					= true;

        mSurferID                   = 0;
        mSurferModel                = null;
        mWear                       = null;
		mSpaceWearTop				= null;
		mSpaceWearUnder				= null;
		mBoardLocator				= null;
		mFinLocatorL				= null;
		mFinLocatorR				= null;
        mNecklaceLocator            = null;
		mHelmetLocator				= null;
        
        mWearID                     = 0;
        mWearMaterial               = null;
        
        mBoardID                    = 0;
        mBoard                      = null;
        mController                 = null;
		mFinL						= null;
		mFinR						= null;

        mNecklaceID                 = 0;
        mNecklace                   = null;
		mHelmet						= null;
    }
    

    
    //----------------------------------------------------------------
    //----------------------------------------------------------------

	private     static  bool        IsSuffix( string iName, string iSuffix )
	{
		// Compares the last iSuffix.Length characters, e.g. Spine_Necklace_Locator matches
		// Necklace_Locator. A name shorter than the suffix never matches.
		int lLength     = iName.Length;
		int lSuffixLen  = iSuffix.Length;
		
		if ( lLength < lSuffixLen )
		{
			return  false;
		}
		
		return  iName.Substring( lLength - lSuffixLen ) == iSuffix;
	}
	
	private     static  bool        IsSpace()
	{
		// Space mode is read from the splash type reported by SurfingManager.
		return SurfingManager.GetSplashType() == Stage.SplashType.SPACE;
	}
	
}
