/*
 * Shows one reward part as an icon prefab under IconLocator plus a label: a board, wear, necklace,
 * coin amount, medal or material. Each setter returns early when its value matches the stored one.
 * Otherwise it calls Clear, which zeroes every field and destroys the old icon, and then stores
 * only its own kind. A slot therefore holds one kind at a time.
 */
using UnityEngine;

public class UI_RewardItem : MonoBehaviour
{
	public Transform IconLocator;
	public SpriteText Name;

	/// <summary>
	/// Only the field of the kind set last is non-null or nonzero; Clear zeroes all of them.
	/// </summary>
	private Board mBoard;
	private Wear mWear;
	private Necklace mNecklace;
	private int mCoin;
	private int mMedalID;
	private int mMedalCount;
	private int mMaterialID;
	private int mMaterialCount;


	public void Clear()
	{
		this.mBoard = null;
		this.mWear = null;
		this.mNecklace = null;
		this.mCoin = 0;
		this.mMedalID = 0;
		this.mMedalCount = 0;
		this.mMaterialID = 0;
		this.mMaterialCount = 0;
		ST.Unity.DestroyChildren( IconLocator );
		Name.Text = string.Empty;
	}

	public void SetBoard( Board iBoard )
	{
		// Clear zeroes the other kinds, so a slot switched from a coin to a board and back to that
		// coin rebuilds, while the same board set twice does not.
		if( iBoard == this.mBoard )
		{
			return;
		}

		Clear();
		this.mBoard = iBoard;
	
		if( this.mBoard != null )
		{
			string name = null;
			// A board type without a case leaves name null, so no icon is made but the name is
			// still shown.
			switch( this.mBoard.Type )
			{
			case BoardType.SHORT_BOARD:	name = "Board_Short";	break;
			case BoardType.LONG_BOARD:	name = "Board_Long";	break;
			case BoardType.BODY_BOARD:	name = "Board_Body";	break;
			}

			if( name != null )
			{
				SetIcon( name );
			}

			Name.Text = this.mBoard.GetName();
		}
		else
		{
			// A null board clears the slot and shows a dash placeholder.
			Name.Text = "--------";
		}
	}

	public void SetWear( Wear iWear )
	{
		if( iWear == this.mWear )
		{
			return;
		}

		Clear();
		this.mWear = iWear;
		
		if( this.mWear != null )
		{
			SetIcon( "Wear" );
			Name.Text = this.mWear.GetName();
		}
		else
		{
			Name.Text = "--------";
		}
	}

	public void SetNecklace( Necklace iNecklace )
	{
		if( iNecklace == this.mNecklace )
		{
			return;
		}
	
		Clear();
		this.mNecklace = iNecklace;
		
		if( this.mNecklace != null )
		{
			SetIcon( "Necklace" );
			Name.Text = this.mNecklace.GetName();
		}
		else
		{
			Name.Text = "--------";
		}
	}

	public void SetCoin( int iCoin )
	{
		// SetCoin(0) does nothing whenever the slot holds no coin amount, even if it shows another
		// kind.
		if( iCoin == this.mCoin )
		{
			return;
		}
	
		Clear();
		this.mCoin = iCoin;

		SetIcon( "Coin" );
		Name.Text = this.mCoin.ToString( "N0" );
	}

	public void SetMedal( int iID, int iCount )
	{
		if( iID == this.mMedalID && iCount == this.mMedalCount )
		{
			return;
		}
	
		Clear();
		this.mMedalID = iID;
		this.mMedalCount = iCount;

		// Three-digit padding, so medal 7 loads "RewardIcons/Medal_007".
		SetIcon( string.Format( "Medal_{0:000}", this.mMedalID ) );
		Name.Text = this.mMedalCount.ToString( "N0" );
	}

	public void SetMaterial( int iID, int iCount )
	{
		if( iID == this.mMaterialID && iCount == this.mMaterialCount )
		{
			return;
		}
	
		Clear();
		this.mMaterialID = iID;
		this.mMaterialCount = iCount;

		SetIcon( string.Format( "Material_{0:000}", this.mMaterialID ) );
		Name.Text = this.mMaterialCount.ToString( "N0" );
	}


	/// @name Functions
	/// @{
	private void SetIcon( string iName )
	{
		ST_UIManager uiManager = ST_Singleton< ST_UIManager >.GetInstance();
		uiManager.Create< Transform >( "RewardIcons/" + iName, IconLocator );
	}
	/// @}


	/// @name MonoBehaviour
	/// @{
	private void Awake()
	{
		// Starts cleared so the setters compare against zeroed fields.
		Clear();
	}
	/// @}
}
