/*
 * Shows one shop product in a button group. SetUp stores the product, and UpdateStatus reads it
 * back. UpdateStatus rebuilds the icon and deal prefabs only when the product ID changes, and it
 * refreshes the name and the button states on every call. Movie products get the movie background
 * and a Watch button, which is enabled while no movie is playing. Other products get Buy, and a
 * null product blanks the whole row.
 */
using UnityEngine;

public class UI_Product : BRIMEVO_ButtonGroup
{
	public OutlineText Name;
	public Transform IconLocator;
	public Transform DealLocator;
	public GameObject Background;
	public GameObject Background_Movie;
	public BRIMEVO_Button Buy;
	public BRIMEVO_Button Watch;

	/// <summary>
	/// ID of the product whose icon and deal children are currently built; null forces a rebuild on
	/// the next non-null product.
	/// </summary>
	private string mCurrentID;


	public void SetUp( Product iProduct )
	{
		base.SetUp();
		this.SetParameter( iProduct );
	}

	public void UpdateStatus()
	{
		Product item = GetParameter<Product>();

		if( item == null )
		{
			// Clearing the ID means the same product, set again later, is rebuilt after its
			// children were destroyed here.
			mCurrentID = null;
			this.Name.Text = string.Empty;
			ST.Unity.DestroyChildren( this.IconLocator );
			ST.Unity.DestroyChildren( this.DealLocator );
			this.Background.SetActive( true );
			this.Background_Movie.SetActive( false );
			this.Buy.gameObject.SetActive( true );
			this.Watch.gameObject.SetActive( false );
			this.Buy.SetEnable( false );
			this.Watch.SetEnable( false );
			return;
		}

		if( item.ID != this.mCurrentID )
		{
			mCurrentID = item.ID;
			ST.Unity.DestroyChildren( this.IconLocator );
			ST.Unity.DestroyChildren( this.DealLocator );

			ST_UIManager uiManager = ST_Singleton< ST_UIManager >.GetInstance();
			uiManager.Create< Transform >( string.Format( "ProductIcons/ProductIcon_{0}", mCurrentID ), IconLocator );
			// Prefab paths are keyed by ID, so ID "A1" loads "ProductDeals/ProductDeal_A1"; a null
			// result skips the localize step.
			Transform deal = uiManager.Create< Transform >( string.Format( "ProductDeals/ProductDeal_{0}", mCurrentID ), DealLocator );
			if( deal != null )
			{
				BRIMEVO_LocalizeSwitch localize = deal.GetComponent< BRIMEVO_LocalizeSwitch >();
				if( localize != null )
				{
					// The new deal's localize switch is refreshed once, right after it is created.
					localize.UpdateStatus();
				}
			}
		}

		Name.Text = item.GetName();
		if( item.Type == ProductType.MOVIE )
		{
			MovieManager movie = ST_Singleton< MovieManager >.GetInstance();
			this.Background.SetActive( false );
			this.Background_Movie.SetActive( true );
			this.Buy.gameObject.SetActive( false );
			this.Watch.gameObject.SetActive( true );
			this.Buy.SetEnable( false );
			this.Watch.SetEnable( movie.IsPlaying() == false );
		}
		else
		{
			this.Background.SetActive( true );
			this.Background_Movie.SetActive( false );
			this.Buy.gameObject.SetActive( true );
			this.Watch.gameObject.SetActive( false );
			this.Buy.SetEnable( true );
			this.Watch.SetEnable( false );
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Reset so that the first UpdateStatus with a product always builds its icon and deal.
		mCurrentID = null;
	}
}
