/*
 * Makes a collectible coin. On its first touch by the player, it credits CoinCount to the run's
 * result, plays its pickup animation, sound and effect, and shows a popup with the amount; once
 * the pickup animation has played through, Update destroys the coin. The last popup is kept in a
 * static field shared by all coins, so each new popup is placed relative to the previous one.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
	// 表示用コイン数
	public int CoinCount;

	/* 参照 */
	private Animator mAnimator;

	/* 変数 */
	private bool mIsGet;

	/* アニメーション参照用ID */
	private int mGoinGetState = Animator.StringToHash("Base Layer.CoinGet");

	/* エフェクトのリソース */
	static private Transform sCoinGet = null;

	/// <summary>
	/// 判定付き
	/// </summary>
	/// <param name="iCollider"></param>
	void OnTriggerEnter(Collider iCollider)
	{
		// 二重判定回避
		if (mIsGet)
		{
			return;
		}

		// Only colliders attached to a rigidbody that carries a PlayerController count.
		Rigidbody aRigidbody = iCollider.attachedRigidbody;
		if (aRigidbody == null)
		{
			return;
		}

		PlayerController aPlayerController = aRigidbody.GetComponent<PlayerController>();
		if (aPlayerController == null)
		{
			return;
		}

		// 結果に記録
		MainResult aMainResult = SurfingManager.GetResult();
		if (aMainResult != null)
		{
			aMainResult.AddFloatCoin(CoinCount);
		}

		// コライダを消して
		this.GetComponent<Collider>().enabled = false;
		mAnimator.Play("CoinGet");

		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.GET_COIN);

		// プレハブを追加
		Transform aResource = ST.Resources.Get<Transform>("Objects/CoinGet");
		ST.Unity.Instantiate<Transform>(aResource, this.transform);

		// 一旦解放
		aResource = null;

		// 保存しておいたものを取得
		Transform aCoinGet = sCoinGet;

		// 次回用のリソースを取得
		sCoinGet = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_Coin");
		// Each popup after the first is shifted 20 right and 22 up from the previous one, and
		// above half the screen height minus 100 it wraps down. For example, on a 1080-pixel
		// screen the limit is 440, so 430 becomes 452 and wraps to 12.
		if (aCoinGet != null)
		{
			Vector3 aPosition = aCoinGet.position;

			aPosition.x += 20;
			aPosition.y += 22;

			float aHeight = (Screen.height / 2f) - 100;

			if (aPosition.y > aHeight)
			{
				aPosition.y -= aHeight;
			}

			sCoinGet.position = aPosition;
		}

		BRIMEVO_String aString = sCoinGet.GetComponentInChildren<BRIMEVO_String>();

		aString.SetString(CoinCount.ToString());

		mIsGet = true;
	}

	/// <summary>
	/// アウェイク
	/// </summary>
	void Awake()
	{
		mAnimator = null;
		mIsGet = false;

		ST_ObjectLinker aLinker = GetComponent<ST_ObjectLinker>();
		Transform aInstance = aLinker.Create();

		mAnimator = aInstance.GetComponent<Animator>();
		mAnimator.Play("CoinIdling");
	}

	/// <summary>
	/// アップデート
	/// </summary>
	void Update()
	{
		// 取得済みならアニメーションをチェックして１回したらけして
		if (mIsGet)
		{
			// The coin is destroyed once the CoinGet state, outside any transition, reaches
			// normalized time 1, meaning one full play.
			if (IsPlaying(mAnimator, mGoinGetState))
			{
				if (GetTime(mAnimator, mGoinGetState) >= 1f)
				{
					Destroy(this.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// 再生中かのチェック
	/// </summary>
	/// <param name="iAnimator"></param>
	/// <param name="iNameHash"></param>
	/// <returns></returns>
	public bool IsPlaying(Animator iAnimator, int iNameHash)
	{
		var aState = iAnimator.GetCurrentAnimatorStateInfo(0);

		return
			(!iAnimator.IsInTransition(0)) &&
			(aState.nameHash == iNameHash);
	}

	/// <summary>
	/// 経過時間を取得
	/// </summary>
	/// <param name="iAnimator"></param>
	/// <param name="iNameHash"></param>
	/// <returns></returns>
	public float GetTime(Animator iAnimator, int iNameHash)
	{
		var aState = iAnimator.GetCurrentAnimatorStateInfo(0);

		// Returns zero whenever CoinGet is not the current state or a transition is running, so
		// Update never destroys the coin mid-transition.
		return IsPlaying(iAnimator, iNameHash) ? aState.normalizedTime : 0;
	}
}
