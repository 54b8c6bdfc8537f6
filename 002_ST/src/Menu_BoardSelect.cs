/*
 * Menu for picking the current surfer's board type among short, long and body boards.
 * SelectBoardType stores the type, moves a cursor created on first use under the chosen button,
 * and writes the type to the surfer. UpdateStatus then shows the current board's type and name. OK
 * either enters the current event through Menu_Event or requests the surfing scene. A per-frame
 * flag, cleared in LateUpdate, limits handling to one press per frame.
 */
using UnityEngine;

public class Menu_BoardSelect : Menu_Base
{
	public SpriteText Message;
	public SpriteText BoardTypeName;
	public SpriteText BoardName;
	
	public Transform Short;
	public Transform Long;
	public Transform Body;
	public Transform OK;
	public Transform Cancel;

	private bool mIsPressedInFrame = false;
	
	private BoardType mSelectedType;
	
	private Transform mCursor;
	
	public void SetShortBoard( bool iIs ) { TutorialManager.SetButtons( Short, iIs ); }
	public void SetLongBoard( bool iIs ) { TutorialManager.SetButtons( Long, iIs ); }
	public void SetBodyBoard( bool iIs ) { TutorialManager.SetButtons( Body, iIs ); }
	public void SetCancel( bool iIs ) { TutorialManager.SetButtons( Cancel, iIs ); }
	public Vector3 GetOKPosition() { return OK.position; }
	
	public bool SelectBoardType( BoardType iType, bool iIsForce = false )
	{
		// Returns false without changes when the type is already selected, unless forced. Callers
		// use the result to decide whether to refresh the labels.
		if( !iIsForce && iType == mSelectedType ) { return false; }

		mSelectedType = iType;
		
		Transform lNewCursor = null;
		
		switch( mSelectedType )
		{
			case BoardType.SHORT_BOARD: lNewCursor = Short; break;
			case BoardType.LONG_BOARD : lNewCursor = Long ; break;
			case BoardType.BODY_BOARD : lNewCursor = Body ; break;
		}
		
		// A type outside the three buttons destroys the cursor. The surfer's board type is still
		// set below.
		if( lNewCursor == null )
		{
			ST.Unity.DestroyGameObject( ref mCursor );
		}
		else
		{
			if( mCursor == null )
			{
				// The cursor is created once and reused. Each selection only re-parents it and
				// resets it to a fixed offset, rotation and scale under the chosen button.
				mCursor = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>( "UI_Production_DifficultyCursor" );
			}
		    
		    mCursor.parent = lNewCursor;
		    mCursor.localPosition = Vector3.left * 1.0f + Vector3.up * 3.0f + Vector3.forward * 1.0f;
		    mCursor.localRotation = Quaternion.identity;
		    mCursor.localScale = new Vector3( 1.2f, 1.2f, 1.0f );
		}
		ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().SetBoardType( mSelectedType );
		
		return true;
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		
		Board lBoard = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().GetCurrentBoard();
		
		ST_GameStrings lGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		
		Message.Text = lGameStrings.GetString( "BoardSelect_Message" );

		// The string key is built by appending the board's Type to the prefix.
		BoardTypeName.Text = lGameStrings.GetString( "BoardType_" + lBoard.Type );
		BoardName.Text = lBoard.GetName();
	}

	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
    {
		ST_SceneManager lSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		if( lSceneManager.IsChangeScene() ) { return false; }
		
		if( IsTerminate() == true ) { return false; }
		
		if( IsEnable() == false ) { return false; }
		
		if( mIsPressedInFrame ) { return false; }
		
		if( iButton.name == "Short" )
		{
			if( SelectBoardType( BoardType.SHORT_BOARD ) )
			{
				UpdateStatus();
			}

			mIsPressedInFrame = true;
		
			return true;
		}
		else
		if( iButton.name == "Long" )
		{
			if( SelectBoardType( BoardType.LONG_BOARD ) )
			{
				UpdateStatus();
			}
			
			mIsPressedInFrame = true;
			
			return true;
		}
		else
		if( iButton.name == "Body" )
		{
			if( SelectBoardType( BoardType.BODY_BOARD ) )
			{
				UpdateStatus();
			}
			
			mIsPressedInFrame = true;
			
			return true;
		}
		else
		if( iButton.name == "OK" )
		{
			// With a current event, the event menu handles entry and this menu closes. Otherwise
			// the surfing scene is requested and TutorialManager is notified.
			ServerTypes.Event lEvent = ST_Singleton<RALRANOR.EventManager>.GetInstance().GetCurrentEvent();
			
			if( lEvent != null )
			{
				Menu_Event lMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Event>( "Menu_Event" );
				
				lMenu.TryEntryEvent( lEvent, true );
				
				Terminate();
			}
			else
			{
				ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>( Scene.SURFING, false );

				ST_Singleton<TutorialManager>.GetInstance().Feedback();
			}
			
			mIsPressedInFrame = true;
		
			return true;
		}
		
		return base.OnButtonPressed( iButton );
    }
    
    protected override void OnBack()
    {
		base.OnBack();
		
		mIsPressedInFrame = true;
    }
    
	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		mIsPressedInFrame = false;
		
		// Forced so the cursor is placed under the saved type's button even when mSelectedType
		// already matches.
		SelectBoardType( ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurfer().GetBoardType(), true );

		UpdateStatus();
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mIsPressedInFrame = false;

		// Default until BringIn replaces it with the surfer's saved type.
		mSelectedType = BoardType.SHORT_BOARD;
		
		mCursor = null;
	}
	
	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
