/*
 * Stores a surfer as the parameter of a selectable button group, and SetUp resets its selection to
 * false.
 */
using UnityEngine;

public class UI_Surfer : BRIMEVO_ButtonGroup, ISelectableItem
{
	public Transform IconLocator;
	public GameObject Equipped;
	public GameObject Selected;


	/// @name Functions
	/// @{
	public void SetUp( Surfer iSurfer )
	{
		base.SetUp();
		this.SetParameter( iSurfer );
		
		SetSelected( false );
	}
	/// @}


	/// @name ISelectableItem
	/// @{
	public void SetSelected( bool iIs )
	{
	}
	/// @}


	/// @name UI
	/// @{
	public void UpdateStatus()
	{
	}
	/// @}
}
