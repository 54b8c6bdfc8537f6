/*
 * Controls a collectible material item. Awake spawns its floating visual through ST_ObjectLinker
 * and starts it idling. The first player contact adds one item to the current result, plays the
 * get animation, sound and effect, and refreshes the menu. Update then destroys the object once
 * the get animation has finished. SetUp must supply the item data before any contact.
 */
using UnityEngine;

/// <summary>
/// マテリアルアイテム.
/// </summary>
public class MaterialItemController : MonoBehaviour
{
	private	int			mGoinGetState = Animator.StringToHash( "Base Layer.Get" );	// 獲得中.
	
	private	Animator		mAnimator;						// アニメーター.
	private	MaterialItem	mMaterialItem = null;			// マテリアルアイテム情報.
	/// <summary>
	/// Blocks a second collection, and also switches on the removal check in Update.
	/// </summary>
	private	bool			mIsGet = false;					// ゲット済み.

	/// <summary>
	/// マテリアルアイテム情報をセット.
	/// </summary>
	/// <param name="iMaterialItem">マテリアルアイテム情報.</param>
	public void SetUp( MaterialItem iMaterialItem ) {
		this.mMaterialItem = iMaterialItem;
	}

	/// <summary>
	/// 当たり判定.
	/// </summary>
	/// <param name="iCollider">「Collider」 AIが当たってきたコライダー情報.</param>
	private void OnTriggerEnter( Collider iCollider )
	{
		// すでに取得済みなら、無視.
		if ( this.mIsGet == true ) {
			return;
		}

		// プレイヤー以外は無視
		Rigidbody	aRigidbody = iCollider.attachedRigidbody;
		if ( aRigidbody == null ) {
			return;
		}
		PlayerController	aPlayer = aRigidbody.GetComponent<PlayerController>();
		if ( aPlayer == null ) {
			return;
		}

		// マテリアルアイテムを獲得数を追加.
		MainResult	aResult = SurfingManager.GetResult();
		if ( aResult != null ) {
			// Requires SetUp to have been called, since the item type is read from mMaterialItem.
			aResult.AddMaterialItem( this.mMaterialItem.MaterialItemType, 1 );
		}

		// コリジョンを消す.
		collider.enabled = false;
		// エフェクトを出す.
		mAnimator.Play( this.mGoinGetState );
		// SE.
		ST_SoundManager.GetInstance().PlaySE( SE.GET_OOPARTS );
		// マテリアルゲットのエフェクトを生成.
		Transform	aEffectResource = ST.Resources.Get<Transform>( "Objects/MaterialGet" );
		// The effect is parented to this object, so it is destroyed along with it.
		ST.Unity.Instantiate<Transform>( aEffectResource, transform );
		aEffectResource = null;
		// マテリアルアイテムの表示を更新.
		Menu_Main	aMainMenu = SurfingManager.GetMainMenu();
		if ( aMainMenu != null ) {
			aMainMenu.UpdateMaterialItems();
		}
		this.mIsGet = true;
	}

	/// <summary>
	/// 起動.
	/// </summary>
	private void Awake()
	{
		// マテリアルの浮遊オブジェクトを生成.
		mAnimator = null;
		mIsGet = false;
		ST_ObjectLinker aLinker = base.GetComponent<ST_ObjectLinker>();
		Transform aEffectTrans = aLinker.Create();
		mAnimator = aEffectTrans.GetComponent<Animator>();
		mAnimator.Play( "Idling" );
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if ( mIsGet == false ) {
			return;
		}
		
		// ゴーイン獲得アニメーション中ならば
		if ( mAnimator.IsInTransition( 0 ) == false &&
             GetTime( mAnimator, mGoinGetState ) >= 1.0f )
        {
            // 自分を削除する
            GameObject.Destroy( base.gameObject );
        }
    }
	
	/// <summary>
	/// アニメーション中かどうか.
	/// </summary>
	/// <param name="iAnimator">アニメーター.</param>
	/// <param name="iNameHash">名前識別番号.</param>
	/// <returns></returns>
	public bool IsPlaying( Animator iAnimator, int iNameHash ) {
		AnimatorStateInfo	aInfo = iAnimator.GetCurrentAnimatorStateInfo( 0 );
		// A state counts as playing only when layer 0 is not mid-transition and its hash matches.
		return ( ( iAnimator.IsInTransition( 0 ) == false ) && ( aInfo.nameHash == iNameHash ) );	// 現在のアニメーション中かどうか.
	}
	
	/// <summary>
	/// アニメーターの再生時間を取得.
	/// </summary>
	/// <param name="iAnimator">アニメーター.</param>
	/// <param name="iNameHash">名前識別番号.</param>
	/// <returns></returns>
	public float GetTime( Animator iAnimator, int iNameHash ) {
		AnimatorStateInfo	aInfo = iAnimator.GetCurrentAnimatorStateInfo( 0 );
		// Normalized time runs from 0 to 1 over one pass of the clip, for example 0.5 halfway. It
		// reads 0 while another state or a transition is active.
		return ( ( this.IsPlaying( iAnimator, iNameHash ) == true ) ? aInfo.normalizedTime : 0.0f );
	}
}
