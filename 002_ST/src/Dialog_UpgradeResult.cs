/*
 * Shows the result of upgrading a board: its 3D model under ItemLocator and a localized message
 * with the level before and after. SetUp must run before the dialog is brought in, because BringIn
 * walks the renderers of mModel.
 */
using UnityEngine;

public class Dialog_UpgradeResult : BRIMEVO_Menu
{
	public SpriteText		Message		= null;
	public Transform		ItemLocator	= null;
	
	private Transform	mModel;
	
	
	
	
	public void
	SetUp( Board iBoard )
	{
		ST.Unity.DestroyChildren( this.ItemLocator );
		
		var resPath  = string.Format( "Boards/Board_{0:000}", iBoard.ID );
		var resource = ST.Resources.Get< Transform >( resPath );
		this.mModel	 = ST.Unity.Instantiate< Transform >( resource, this.ItemLocator );
		resource = null;
		
		// The message shows the board's current level index and that index plus one; for example,
		// index 2 shows 2 and 3.
		var oldLevel = iBoard.GetLevelIndex();
		var newLevel = oldLevel + 1;
		
		var str = ST_Singleton< ST_GameStrings >.GetInstance().GetString( "Custom_Upgrade_Done",
									 									  iBoard.GetName(),
									 									  oldLevel,
									 									  newLevel
									 									);
		
		this.Message.Text = str;
	}
	
	
	
	
	public override bool
	OnButtonPressed( BRIMEVO_ButtonAction iButton )
	{
		// OK closes the dialog; any other button goes to the base menu.
		if( iButton.name == "OK" )
		{
			this.Terminate();
			return ( true );
		}
		
		return ( base.OnButtonPressed( iButton ) );
	}
	
	
	public override void
	Terminate()
	{
		base.Terminate();
	}
	
	
	
	
	protected override void
	BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );
		
		var renderers = this.mModel.GetComponentsInChildren< Renderer >();
		foreach( var r in renderers )
		{
			r.gameObject.layer = 25;
		}
	}
	
	
	
	
	protected override void
	Awake()
	{
		base.Awake();
	}
}
