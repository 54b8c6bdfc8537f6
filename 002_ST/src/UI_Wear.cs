/*
 * Tile for one Wear in a selection list. SetUp stores the wear and refreshes the tile, and
 * UpdateStatus rebuilds the sample model for the current surfer and sets the background, equipped
 * and locked markers. The sample's material is applied in LateUpdate once a MeshRenderer is found,
 * so UpdateStatus clears mRenderer to get the material reapplied for each new sample.
 */
using UnityEngine;

public class UI_Wear : BRIMEVO_ButtonGroup , ISelectableItem
{
	public Transform WearLocator;
	public GameObject Background;
    public GameObject Background_Event;
	public GameObject Equipped;
	public GameObject Selected;
	public GameObject Locked;
    public GameObject Space;	// 個性化なしの時に表示するもの

    private GameObject mSampleWear;
	private MeshRenderer mRenderer;

	/// <summary>
	/// セットアップ
	/// </summary>
	public void SetUp( Wear iWear )
	{
		// 親クラスのセットアップ
		base.SetUp();

		// セットアップ対象の登録
        SetParameter<Wear>( iWear );

		SetSelected( false );
		UpdateStatus();
	}

	/// <summary>
	/// 選択状態の切り替え
	/// </summary>
	public void SetSelected( bool iIs )
	{
		Selected.SetActive( iIs );
	}

	/// <summary>
	/// 状態の更新
	/// </summary>
	public void UpdateStatus()
	{
		GamePlayer player = ST_Singleton <GamePlayer>.GetInstance();
		ST_UIManager uiManager = ST_Singleton <ST_UIManager>.GetInstance();
		ST.Unity.DestroyChildren( WearLocator );
		mRenderer = null;

		Wear wear = GetParameter <Wear>();

		Background.SetActive( !wear.IsEvent );
        Background_Event.SetActive( wear.IsEvent );

        // For the space wear no sample model is made and Space is shown instead. mSampleWear is left
        // as it was.
        if ( wear.ID != PlayerBuilder.SPACE_WEAR_ID )
        {
            int surferID = player.GetCurrentSurfer().ID;
            // The sample prefab key is zero-padded to three digits, so surfer 7 gives
            // WearSamples/UI_WearSample_007.
            string resourceKey = string.Format( "WearSamples/UI_WearSample_{0:000}", surferID );
            mSampleWear = uiManager.Create <Transform> ( resourceKey, WearLocator ).gameObject;
            Space.SetActive( false );
        }
        else
        {
            Space.SetActive( true );
        }
		
		Capability capability = player.GetCurrentSurfer().GetCapability();
		// Equipped shows only when the current surfer's capability wears this ID.
		Equipped.SetActive( ( capability.GetWearID() == wear.ID ) );
		Locked.SetActive( !wear.IsUnlocked() );
	}

	private void LateUpdate()
	{
		// Runs until a renderer is found and then stops, because mRenderer is set. The material
		// key pairs the surfer and wear IDs, so surfer 7 and wear 12 give Wears/Wear_007_012.
		if ( mSampleWear != null && mRenderer == null )
		{
			mRenderer = mSampleWear.GetComponentInChildren <MeshRenderer>();
			if ( mRenderer != null )
			{
				GamePlayer player = ST_Singleton <GamePlayer>.GetInstance();
				int surferID = player.GetCurrentSurfer().ID;
				string resourceKey = string.Format( "Wears/Wear_{0:000}_{1:000}", surferID, GetParameter <Wear>().ID );
				Material material = ST.Resources.Get <Material>( resourceKey );
				mRenderer.sharedMaterial = material;
				material = null;
			}
		}
	}
}
