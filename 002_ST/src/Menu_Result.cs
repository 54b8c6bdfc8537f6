/*
 * Shows the end-of-run result screen. Once the menu finishes booting, one coroutine reveals the
 * stat rows in a fixed, timed order, then the new-record effect, the collected material items and
 * finally the Retry and stage-select buttons. Each stat has its own coroutine that ramps a private
 * counter field from zero to the result value, and Update copies those counters into the text
 * labels every frame while mIsAnimation is set. The item layout and every counter read the stored
 * result, so SetMainResult has to come before the reveal begins. A flag that LateUpdate clears
 * limits button presses to one per frame.
 */
using UnityEngine;
using System.Collections;
using ST;
using RALRANOR;

public class Menu_Result : BRIMEVO_Menu
{
	public	BRIMEVO_String				Score			= null;
	public	BRIMEVO_String				Distance		= null;
	public	BRIMEVO_String				JumpHeight		= null;
	public	BRIMEVO_String				TurnAngle		= null;
	public	BRIMEVO_String				BonusCoin		= null;
	public	BRIMEVO_String				FloatCoin		= null;
	public	BRIMEVO_String				BestTrick		= null;
	public	BRIMEVO_String				TotalCoin		= null;

	public	GameObject				AnimScore		= null;
	public	GameObject				AnimDistance	= null;
	public	GameObject				AnimJumpHeight	= null;
	public	GameObject				AnimTurnAngle	= null;
	public	GameObject				AnimBonusCoin	= null;
	public	GameObject				AnimFloatCoin	= null;
	public	GameObject				AnimBestTrick	= null;
	public	GameObject				AnimTotalCoin	= null;

	/// <summary>
	/// Items, ItemCounts and ItemLocators are parallel arrays. Index i of Items and ItemCounts
	/// stands for material item type i + 1, and EffectProcess walks the first seven. ItemLocators
	/// is filled in order only by the items that were actually collected.
	/// </summary>
	public	GameObject[]			Items			= null;
	public	BRIMEVO_String[]			ItemCounts		= null;
	public	Transform[]				ItemLocators	= null;

	public	Animator				Replay			= null;
	public	Animator				Retry			= null;
	public	Animator				StageSelect		= null;

	public	Transform				NewRecordLocator= null;

	public	Transform[]				ButtonLocators_001		= null;
	/// <summary>
	/// These are the slots the buttons are reparented into: index 0 holds Retry and index 1 holds
	/// stage select.
	/// </summary>
	public	Transform[]				ButtonLocators_002		= null;

	public	BRIMEVO_LocalizeSwitch		Label			= null;

	private MainResult				mResult				= null;
	/// <summary>
	/// Set by a handled press or by back, and cleared in LateUpdate, so at most one button action
	/// is taken per frame.
	/// </summary>
	private	bool					mIsPressedInFrame	= false;
	private	int						mScore				= 0;
	private	float					mDistance			= 0;
	private	float					mJumpHeight			= 0;
	private	float					mTurnAngle			= 0;
	private	int						mBonusCoin			= 0;
	private	int						mFloatCoin			= 0;
	private	string					mBestTrickRank		= null;
    private int						mTotalCoin			= 0;

	/// <summary>
	/// Scales the pause after Retry appears. It starts at 1 and drops to 0.1 once Update sees any
	/// touch, which turns the 0.1 s wait into 0.01 s. Nothing in this class sets it back to 1.
	/// </summary>
	private	float					mSplitRate			= 1f;

	/// <summary>
	/// True from Awake and each BringIn until EffectProcess ends; while true, Update copies the counting values into
	/// the labels every frame.
	/// </summary>
	private	bool					mIsAnimation		= false;

	public void SetReplay(bool iIs) { TutorialManager.SetButtons( Replay, iIs ); }
	public void SetRetry(bool iIs) { TutorialManager.SetButtons( Retry, iIs ); }
	public void SetStage(bool iIs) { TutorialManager.SetButtons( StageSelect, iIs ); }

    public bool IsAnimation() { return mIsAnimation; }

    /// <summary>
    /// Stores the run result and immediately lays out the item slots from it, so the result must
    /// not be null here.
    /// </summary>
    public void SetMainResult(MainResult iResult)
    {
		mResult = iResult;
		UpdateItemPostion();
    }

    public override void UpdateStatus()
    {
		base.UpdateStatus();
		Label.UpdateStatus();
		{
			// Retry is hidden whenever an event is current. EffectProcess later checks
			// Retry.gameObject.activeSelf to decide whether to play Retry's appearance and its
			// delay.
			ServerTypes.Event aEvent = ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent();
			Retry.gameObject.SetActive( aEvent == null );
		}
	}

    /// <summary>
    /// Resets the screen for a new showing before the base class brings it in. It removes any
    /// new-record effect left under NewRecordLocator by an earlier run, hides every stat row and
    /// turns label copying on.
    /// </summary>
    protected override void BringIn(GameObject iResumeObject)
    {
		ST.Unity.DestroyChildren( NewRecordLocator );
		UpdateStatus();
		HideAllAnimations();
		mIsAnimation = true;
		base.BringIn( iResumeObject );
	}

	/// <summary>
	/// The reveal sequence starts only once booting has finished, not in BringIn.
	/// </summary>
	protected override void OnBootFinish()
	{
		base.OnBootFinish();
		StartCoroutine( EffectProcess() );
	}

	/// <summary>
	/// Back triggers no action here; it only blocks other presses for the rest of this frame.
	/// </summary>
	protected override void OnBack()
	{
        mIsPressedInFrame = true;
	}


    /// <summary>
    /// Five rows (distance, jump height, turn angle, bonus coin, float coin) share one pattern.
    /// Each is placed 32 units left and starts a 0.5 s slide home; after 0.1 s its 0.4 s counter
    /// and fade-in start and a count sound plays. Only that 0.1 s wait separates the rows, so each
    /// row begins while the previous one is still moving. Best trick and total coin slide in from
    /// 420 units right, with 0.4 s pauses before total coin and before the score.
    /// </summary>
    IEnumerator EffectProcess()
    {
        ST_UIManager aUIManager = ST_UIManager.GetInstance();

        {
            Transform aTransform = AnimDistance.GetComponent<Transform>();
            aTransform.localPosition = Vector3.left * 32f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationDistance( 0.4f ) );
            // The row is activated in the same frame its alpha is set to 0, so it fades in rather
            // than appearing at full opacity.
            AnimDistance.SetActive( true );

            BRIMEVO_Color aColor = AnimDistance.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
        }

        {
            Transform aTransform = AnimJumpHeight.GetComponent<Transform>();
            aTransform.localPosition = Vector3.left * 32f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationJumpHeight( 0.4f ) );
            AnimJumpHeight.SetActive( true );

            BRIMEVO_Color aColor = AnimJumpHeight.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
        }

        {
            Transform aTransform = AnimTurnAngle.GetComponent<Transform>();
            aTransform.localPosition = Vector3.left * 32f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationTurnAngle( 0.4f ) );
            AnimTurnAngle.SetActive( true );

            BRIMEVO_Color aColor = AnimTurnAngle.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
        }

        {
            Transform aTransform = AnimBonusCoin.GetComponent<Transform>();
            aTransform.localPosition = Vector3.left * 32f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationBonusCoin( 0.4f ) );
            AnimBonusCoin.SetActive( true );

            BRIMEVO_Color aColor = AnimBonusCoin.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
        }

        {
            Transform aTransform = AnimFloatCoin.GetComponent<Transform>();
            aTransform.localPosition = Vector3.left * 32f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationFloatCoin( 0.4f ) );
            AnimFloatCoin.SetActive( true );

            BRIMEVO_Color aColor = AnimFloatCoin.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
        }

        {
            Transform aTransform = AnimBestTrick.GetComponent<Transform>();
            aTransform.localPosition = Vector3.right * 420f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationBestTrick( 0.4f ) );
            AnimBestTrick.SetActive( true );
            
            BRIMEVO_Color aColor = AnimBestTrick.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.TITLE_START );
        }

        yield return new WaitForSeconds( 0.4f );
        {
            Transform aTransform = AnimTotalCoin.GetComponent<Transform>();
            aTransform.localPosition = Vector3.right * 420f;
            StartCoroutine( AnimationMove( aTransform, 0.5f ) );
        }
        yield return new WaitForSeconds( 0.1f );
        {
            StartCoroutine( AnimationTotalCoin( 0.4f ) );
            AnimTotalCoin.SetActive( true );
            
            BRIMEVO_Color aColor = AnimTotalCoin.GetComponent<BRIMEVO_Color>();
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationAlpha( aColor, 0.4f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.TITLE_START );
        }

        yield return new WaitForSeconds( 0.4f );
        AnimScore.SetActive( true );
        {
            Transform aTransform = AnimScore.GetComponent<Transform>();
            BRIMEVO_Color aColor = AnimScore.GetComponent<BRIMEVO_Color>();

            // The score starts at scale (3, 3, 1), which is three on every axis minus 2 on z.
            // AnimationScale then shrinks x and y from 3 to 1 while z stays at 1.
            aTransform.localScale = Vector3.one * 3f - Vector3.forward * 2f;
            aColor.SetAlpha( 0f );
            StartCoroutine( AnimationScore( 0.5f ) );
            StartCoroutine( AnimationScale( aTransform, 0.5f ) );
            StartCoroutine( AnimationAlpha( aColor, 0.5f ) );
            // The count sounds land at 0.3, 0.35, 0.4 and 0.45 s. The flash starts at 0.5 s, when
            // the 0.5 s count, scale and fade have all ended.
            yield return new WaitForSeconds( 0.3f );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
            yield return new WaitForSeconds( 0.05f );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
            yield return new WaitForSeconds( 0.05f );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
            yield return new WaitForSeconds( 0.05f );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
            yield return new WaitForSeconds( 0.05f );

            StartCoroutine( AnimationFlush( aColor, 0.5f ) );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_SCOER_COUNT );
            yield return new WaitForSeconds( 0.3f );
        }

        // The new-record effect goes under NewRecordLocator, which BringIn clears on the next
        // showing. The extra 1 s hold happens only when the effect is shown.
        if ( mResult.IsHighScore() )
        {
            Transform aTransform = aUIManager.Create<Transform>( "UI_Production_NewRecord", NewRecordLocator );
            ST_SoundManager.GetInstance().PlaySE<SE>( SE.HIGH_SCORE );
            yield return new WaitForSeconds( 1f );
        }
		// This first pass only checks whether any of item types 1 to 7 has a count above zero.
		// When nothing was collected, the item loop and its trailing pause are skipped entirely.
		bool z_IsMaterial = false;
		for ( int i = 0; i < 7; i++ )
		{
			MaterialItemType z_ItemType = (MaterialItemType)(i + 1);
			if ( mResult.GetMaterialItem( z_ItemType ) > 0 )
			{
				z_IsMaterial = true;
				break;
			}
		}

        if ( z_IsMaterial )
        {
			// Each collected item gets an appearance effect, a sound and a count label 0.1 s
			// apart; a count of 3 shows as "x3". Index i maps to item type i + 1, the same mapping
			// UpdateItemPostion uses.
			for ( int i = 0; i < 7; i++ )
			{
				MaterialItemType z_ItemType = (MaterialItemType)(i + 1);
				int aItemCount = mResult.GetMaterialItem( z_ItemType );
				if ( aItemCount <= 0 )                                      { continue; }
				aUIManager.Create<Transform>( "UI_Production_ResultItemAppearance", Items[i].transform );
				ST_SoundManager.GetInstance().PlaySE<SE>( SE.RESULT_OPART_COUNT );
				Items[i].SetActive( true );
				ItemCounts[i].SetString( string.Format( "x{0}", aItemCount ) );
				yield return new WaitForSeconds( 0.1f );
			}

	        yield return null;
			yield return new WaitForSeconds( 0.3f );
		}

		// Retry always takes slot 0 and stage select slot 1, even when Retry is hidden, so a
		// hidden Retry leaves slot 0 empty.
		Transform[] z_ButtonLocators = ButtonLocators_002;
		int z_ButtonIndex = 0;
		{
			Retry.transform.parent = z_ButtonLocators[z_ButtonIndex];
			Retry.transform.localPosition = Vector3.zero;
			++z_ButtonIndex;

			// Retry is inactive while an event is current (see UpdateStatus), and then both its
			// appearance and the delay after it are skipped.
			if ( Retry.gameObject.activeSelf )
			{
				Retry.SetTrigger( "Apparition" );
				yield return new WaitForSeconds( 0.1f * mSplitRate );
			}
		}
		{
			StageSelect.transform.parent = z_ButtonLocators[z_ButtonIndex];
			StageSelect.transform.localPosition = Vector3.zero;

			StageSelect.SetTrigger( "Apparition" );
	        yield return null;
		}

		// By this point every counter coroutine has written its final value, so turning label
		// copying off leaves the labels showing the exact results.
		mIsAnimation = false;
    }

	private void SetAlpha( GameObject iGameObj, float iValue )
	{
		BRIMEVO_Color aColor = iGameObj.GetComponent<BRIMEVO_Color>();
		if ( aColor != null )
		{
			aColor.SetAlpha( iValue );
		}
	}

    /// <summary>
    /// Hides every item, then packs the items whose count is not zero into consecutive locators in
    /// type order. For example, with counts only for types 2 and 5, Items[1] goes to
    /// ItemLocators[0] and Items[4] to ItemLocators[1]. The items stay hidden until EffectProcess
    /// shows them.
    /// </summary>
    private void UpdateItemPostion()
    {
		int aPosCount = 0;
		for ( int i = 0; i < Items.Length; i++ )
		{
			Items[i].SetActive( false );
			MaterialItemType z_ItemType = (MaterialItemType)(i + 1);
			if ( mResult.GetMaterialItem( z_ItemType ) == 0 )           { continue; }
			Items[i].transform.parent = ItemLocators[aPosCount];
			Items[i].transform.localPosition = Vector3.zero;
			++aPosCount;
		}
	}

	/// <summary>
	/// Buttons are matched by GameObject name. Retry restarts the run; Stage exits to the home
	/// scene and reports to the tutorial manager. Both block further presses this frame, and any
	/// other button is passed to the base class.
	/// </summary>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
        if ( mIsPressedInFrame )                                            { return false; }

		if ( iButton.name == "Retry" )
		{
			SurfingManager.Restart();
            mIsPressedInFrame = true;
			return true;
		}
		if ( iButton.name == "Stage" )
		{
			SurfingManager.Exit( Scene.HOME );
			mIsPressedInFrame = true;
			TutorialManager.GetInstance().Feedback();
			return true;
		}

		return base.OnButtonPressed( iButton );
	}
	protected override void Update()
    {
		base.Update();
        if ( mIsAnimation )
        {
            UpdateParameters();
        }

        ST_InputManager aIM = ST_InputManager.GetInstance();

        int aTouchCount = aIM.GetTouchCount();

        // A touch at any time, not only during the reveal, lowers mSplitRate.
        if ( aTouchCount > 0 )
        {
            mSplitRate = 0.1f;
        }
    }

    /// <summary>
    /// Clearing here, after the frame's Update calls, limits the one-press guard to a single frame.
    /// </summary>
    private void LateUpdate()
    {
        mIsPressedInFrame = false;
    }

    protected override void Awake()
    {
        base.Awake();
        mIsAnimation = true;
    }

    private void HideAllAnimations()
    {
        AnimScore.SetActive( false );
        AnimDistance.SetActive( false );
        AnimJumpHeight.SetActive( false );
        AnimTurnAngle.SetActive( false );
        AnimBonusCoin.SetActive( false );
        AnimFloatCoin.SetActive( false );
        AnimBestTrick.SetActive( false );
        AnimTotalCoin.SetActive( false );
    }

    /// <summary>
    /// Counts up linearly from 0 to the total score over iSeconds, truncating to int each frame; a
    /// score of 1000 over 0.5 s reads 500 at 0.25 s. The last value inside the loop is still below
    /// the target, so the exact score is set after it.
    /// </summary>
    IEnumerator AnimationScore( float iSeconds )
    {
        int aScore = mResult.GetTotalScore();
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            mScore = (int)(aScore * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }

        mScore = aScore;
    }

    IEnumerator AnimationDistance( float iSeconds )
    {
        // Uses the same linear ramp but keeps the value as a float, and the label shows it with
        // two decimals.
        float aDistance = mResult.GetDistance();
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            mDistance = (aDistance * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }

        mDistance = aDistance;
    }

    IEnumerator AnimationJumpHeight( float iSeconds )
    {
        float aDistance = mResult.GetJumpHeight();
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            mJumpHeight = (aDistance * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }

        mJumpHeight = aDistance;
    }

    IEnumerator AnimationTurnAngle( float iSeconds )
    {
        // Ramps the same way; the label shows it with no decimals.
        float aTurnAngle = mResult.GetTurnAngle();
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            mTurnAngle = (aTurnAngle * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }

        mTurnAngle = aTurnAngle;
    }

    IEnumerator AnimationBonusCoin( float iSeconds )
    {
        int aCoin = mResult.GetBonusCoin();
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            mBonusCoin = (int)(aCoin * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }

        mBonusCoin = aCoin;
    }

    IEnumerator AnimationFloatCoin( float iSeconds )
    {
        int aCoin = mResult.GetFloatCoin();
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            mFloatCoin = (int)(aCoin * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }

        mFloatCoin = aCoin;
    }

    IEnumerator AnimationBestTrick( float iSeconds )
    {
        // There is no count-up here. The rank text is set at once, or left empty when there is no
        // best trick, and the coroutine only waits out iSeconds.
        AirTrick aTrick = mResult.GetBestTrick();
        mBestTrickRank = aTrick != null ? aTrick.TrickRank.ToString() : string.Empty;
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            aSeconds += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator AnimationTotalCoin( float iSeconds )
    {
        int aCoin = mResult.GetTotalCoin();
        float aSeconds = 0f;
        while ( aSeconds < iSeconds )
        {
            mTotalCoin = (int)(aCoin * (aSeconds / iSeconds));
            aSeconds += Time.deltaTime;
            yield return null;
        }
        mTotalCoin = aCoin;
    }

    /// <summary>
    /// Fades linearly from 0 to 1 over iSeconds and finishes at exactly 1.
    /// </summary>
    IEnumerator AnimationAlpha( BRIMEVO_Color iColor, float iSeconds )
    {
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            iColor.SetAlpha( (aSeconds / iSeconds) );
            aSeconds += Time.deltaTime;
            yield return null;
        }

        iColor.SetAlpha( 1f );
        yield return null;
    }

    /// <summary>
    /// Brightness follows 0.5 + 0.5 × sin(π × t), rising from half to full white at the midpoint
    /// and back to half. It ends at Color.gray, the same half brightness it started from.
    /// </summary>
    IEnumerator AnimationFlush( BRIMEVO_Color iColor, float iSeconds )
    {
        float aAngle = Mathf.PI;
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            float aSin = Mathf.Sin( aAngle * (aSeconds / iSeconds) );
            Color aColor = Color.white * (0.5f + 0.5f * aSin);
            iColor.SetRGB( aColor );
            aSeconds += Time.deltaTime;
            yield return null;
        }

        iColor.SetRGB( Color.gray );
        yield return null;
    }

    /// <summary>
    /// Eases the local position from its starting value toward zero by the factor 1 − sin(π/2 × t),
    /// fast at first and slowing near the end. At half time about 29% of the offset remains (1 −
    /// sin 45°). It ends exactly at zero, so a row's resting place is local position zero.
    /// </summary>
    IEnumerator AnimationMove( Transform iTransform, float iSeconds )
    {
        Vector3 aMove = iTransform.localPosition;
        float aAngle = Mathf.PI / 2f;
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            float aSin = Mathf.Sin( aAngle * (aSeconds / iSeconds) );
            iTransform.localPosition = aMove * (1f - aSin);
            aSeconds += Time.deltaTime;
            yield return null;
        }

        iTransform.localPosition = Vector3.zero;
        yield return null;
    }

    /// <summary>
    /// Applies the same ease as AnimationMove to a z rotation, going from iAngle degrees back to
    /// identity.
    /// </summary>
    IEnumerator AnimationRotate( Transform iTransform, float iAngle, float iSeconds )
    {
        float aMove = iAngle;
        float aAngle = Mathf.PI / 2f;
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            float aSin = Mathf.Sin( aAngle * (aSeconds / iSeconds) );
            iTransform.localRotation = Quaternion.Euler( 0, 0, aMove * (1f - aSin) );
            aSeconds += Time.deltaTime;
            yield return null;
        }

        iTransform.localRotation = Quaternion.identity;
        yield return null;
    }

    /// <summary>
    /// Eases the scale's offset from one down to zero and ends at exactly Vector3.one; an axis that
    /// starts at 1, such as z for the score, does not change.
    /// </summary>
    IEnumerator AnimationScale( Transform iTransform, float iSeconds )
    {
        Vector3 aMove = iTransform.localScale - Vector3.one;
        float aAngle = Mathf.PI / 2f;
        float aSeconds = 0;
        while ( aSeconds < iSeconds )
        {
            float aSin = Mathf.Sin( aAngle * (aSeconds / iSeconds) );
            iTransform.localScale = Vector3.one + aMove * (1f - aSin);
            aSeconds += Time.deltaTime;
            yield return null;
        }

        iTransform.localScale = Vector3.one;
        yield return null;
    }

    /// <summary>
    /// Distance and jump height are shown with two decimals (12.5 becomes "12.50"), turn angle with
    /// none, and the other counters as plain integers.
    /// </summary>
    private void UpdateParameters()
    {
        Score.SetString( mScore.ToString() );
        Distance.SetString( string.Format( "{0:F2}", mDistance ) );
        JumpHeight.SetString( string.Format( "{0:F2}", mJumpHeight ) );
        TurnAngle.SetString( string.Format( "{0:F0}", mTurnAngle ) );
        BonusCoin.SetString( mBonusCoin.ToString() );
        FloatCoin.SetString( mFloatCoin.ToString() );
        BestTrick.SetString( mBestTrickRank );
        TotalCoin.SetString( mTotalCoin.ToString() );
    }
}
