/*
 * Sub-menu for choosing the current surfer's board position index. The Turn, Speed and OK buttons
 * can be toggled through TutorialManager, the BoardPosition button group moves mPositionIndex, and
 * UpdateStatus places the Cursor along a gauge of width GaugeSize from that index. BringIn loads
 * the index from the surfer, and OK writes it back. Both OK and back return to the character
 * select sub-menu.
 */
using UnityEngine;

public class Menu_BoardPosition : Menu_CustomChild
{
	private const string MENU_CHARACTERSELECT = "Menu_CharacterSelect";
	
	public GameObject Turn;
	public GameObject Speed;
	public GameObject OK;

	public UIButton PositionGauge;
	public Transform Cursor;
	public SpriteText Message;
	public float GaugeSize;

	/// <summary>
	/// Set when a press is handled and cleared in LateUpdate, so at most one button press is acted
	/// on per frame.
	/// </summary>
	private bool mIsPressedInFrame = false;
	
	private int mPositionIndex = 0;

	public void SetTurn( bool iIs ) { TutorialManager.SetButtons( Turn, iIs ); }
	public void SetSpeed( bool iIs ) { TutorialManager.SetButtons( Speed, iIs ); }
	public void SetOK( bool iIs ) { TutorialManager.SetButtons( OK, iIs ); }
	
	public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
    {
		ST_SceneManager lSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		if( lSceneManager.IsChangeScene() ) { return false; }
		
		if( IsTerminate() == true ) { return false; }
		
		if( IsEnable() == false ) { return false; }
		
		if( mIsPressedInFrame ) { return false; }
		
		if( OnCommonButtonPressed( iButton ) )
		{
			mIsPressedInFrame = true;
			
			return true;
		}
	
		BRIMEVO_ButtonGroup lGroup = iButton as BRIMEVO_ButtonGroup;
	
		if( lGroup != null && lGroup.name == "BoardPosition" )
		{
			int lSurferID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
			
			Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer( lSurferID );
			
			BRIMEVO_ButtonAction lButton = lGroup.GetCaller();
	
			// SpeedUp lowers the index and ControlUp raises it. The clamp keeps it between 0 and
			// the surfer's Positioning length minus one.
			if( lButton.name == "SpeedUp" )
			{
				mPositionIndex --;
			}
			else
			if( lButton.name == "ControlUp" )
			{
				mPositionIndex ++;
			}

			mPositionIndex = Mathf.Clamp( mPositionIndex, 0, lSurfer.Positioning.Length - 1 );

			UpdateStatus();
		}
		
		// A group press falls through to here. Its name is not OK, so it reaches the base handler
		// after the flag is set.
		if( iButton.name == "OK" )
		{
			int lSurferID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
			
			Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer( lSurferID );
			
			lSurfer.SetPositionIndex( mPositionIndex );
	
			mIsPressedInFrame = true;
		
			OnBack();
			
			return true;
		}

		mIsPressedInFrame = true;

		return base.OnButtonPressed( iButton );
    }
    
    protected override void OnBack()
    {
		GetParent().BootSubMenu( Menu_BoardPosition.MENU_CHARACTERSELECT, true );

		mIsPressedInFrame = true;
    }
	
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		
		int lSurferID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
		
		Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer( lSurferID );
		
		// Index 0 maps to the right end of the gauge and the last index to the left. Example: 5
		// positions, index 1 and GaugeSize 200 give value 0.75, so x = Lerp(-100, 100, 0.75) = 50.
		float lValue = 1.0f - (float)mPositionIndex / (float)( lSurfer.Positioning.Length - 1 );
		
		float lHalfSize = GaugeSize * 0.5f;
		
		float lXMin = -lHalfSize;
		float lXMax = lHalfSize;

		float lXPos = Mathf.Lerp( lXMin, lXMax, lValue );

		Vector3 lPosition = Cursor.localPosition;
		
		lPosition.x = lXPos;
		
		Cursor.localPosition = lPosition;
		
		Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString( "BoardSetting_Message" );
	}
	
	
	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		mIsPressedInFrame = false;
		
		int lSurferID = ST_Singleton<GamePlayer>.GetInstance().GetCurrentSurferID();
		
		Surfer lSurfer = ST_Singleton<Surfers>.GetInstance().GetSurfer( lSurferID );
		
		mPositionIndex = lSurfer.GetPositionIndex();

		UpdateStatus();
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mIsPressedInFrame = false;

		mPositionIndex = 0;
	}
	
	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
