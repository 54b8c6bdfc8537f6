/*
 * Drives the character-select scene: one SelectSurfer per surfer holds that surfer's menu model
 * and the board, wear and necklace shown on it, and mSurfers keys them by surfer ID. SetUp must
 * run before the public update methods, because each of them indexes mSurfers by ID and throws for
 * an ID that was never added. Each frame, Update turns a scroll value into the camera animation's
 * normalized time. While the character menu is booted, that value follows the menu's scroll list;
 * otherwise it eases toward the page of the player's current surfer. Runnaway and
 * CreateUpgradeEffect play one-off effects on the current surfer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラクターセレクトアニメーション用コントローラ
/// </summary>
public class CharacterSelectController : ST_Singleton<CharacterSelectController>
{
	/* 定数宣言 */
	// スクロール値
	private const float SCROLL_RANGE = 300;

	// スクロールの最大値
	private const float SCROLL_MAX = 1800;

	// スクロール速度補正
	private const float SCROLL_BACK = 10f;

	/* 参照 */
	// カメラの動作用
	public Animator			CameraMotion;

	// カメラの座標用
	public Transform		CameraLocator;

	// サーファーの座標用
	public Transform[]		CharacterLocators;

	/* 変数 */
	// スクロール値
	private float							mScroll;

	// 現在のサーファーを保持
	private int								mCurrentSurferID;

	// 再生サーファ
	private Dictionary<int, SelectSurfer>	mSurfers;

	/// <summary>
	/// 現在のサーファーIDを取得
	/// </summary>
	/// <returns></returns>
	public int GetCurrentSurferID()
	{
		return mCurrentSurferID;
	}

	/// <summary>
	/// セットアップ処理
	/// </summary>
	public void SetUp()
	{
		// Clearing first lets SetUp run again without a duplicate-key error from Add, and the loop
		// also empties each locator before it rebuilds that surfer's model.
		mSurfers.Clear();

		/* サーファー情報の取得 */
		Surfer[] aSurfers = Surfers.GetInstance().GetSurfers();
		// Index i pairs the i-th surfer with the i-th character locator, and the same index later
		// serves as its scroll page, so CharacterLocators needs at least as many entries as there
		// are surfers.
		for (int i = 0; i < aSurfers.Length; i++)
		{
			ST.Unity.DestroyChildren(CharacterLocators[i]);
			SelectSurfer aSelectSurfer = new SelectSurfer(i, aSurfers[i], CharacterLocators[i]);
			// The constructor has already applied this surfer's gear, so this call repeats it; the
			// ID checks in SetBoard, SetWear and SetNecklace make it do nothing while the IDs are
			// unchanged.
			aSelectSurfer.Update();

			// Keyed by surfer ID rather than by index, because every ID-taking method below looks
			// surfers up here.
			mSurfers.Add(aSurfers[i].ID, aSelectSurfer);
		}

		/* 再生時サーファーの取得 */
		mCurrentSurferID = GamePlayer.GetInstance().GetCurrentSurferID();
	}

	/// <summary>
	/// サーファーの表示を更新する（ID指定なしは再生時サーファーを対象）
	/// </summary>
	public void UpdateSurfer()
	{
		UpdateSurfer(GamePlayer.GetInstance().GetCurrentSurferID());
	}
	public void UpdateSurfer(int iSurferID)
	{
		mSurfers[iSurferID].Update();
	}

	/// <summary>
	/// 指定サーファーのボードを指定ID位置に更新
	/// </summary>
	/// <param name="iBoardID"></param>
	public void UpdateBoard(int iBoardID)
	{
		// The one-argument overloads target GamePlayer's current surfer, not mCurrentSurferID,
		// which follows the scroll list while the menu is browsed.
		UpdateBoard(GamePlayer.GetInstance().GetCurrentSurferID(), iBoardID);
	}
	public void UpdateBoard(int iSurferID, int iBoardID)
	{
		mSurfers[iSurferID].SetBoard(iBoardID);
	}

	/// <summary>
	/// 指定サーファーのウェアを指定ID位置に更新
	/// </summary>
	/// <param name="iWearID"></param>
	public void UpdateWear(int iWearID)
	{
		UpdateWear(GamePlayer.GetInstance().GetCurrentSurferID(), iWearID);
	}
	public void UpdateWear(int iSurferID, int iWearID)
	{
		mSurfers[iSurferID].SetWear(iWearID);
	}

	/// <summary>
	/// 指定サーファーのネックレスを指定ID位置に更新
	/// </summary>
	/// <param name="iNecklaceID"></param>
	public void UpdateNecklace(int iNecklaceID)
	{
		UpdateNecklace(GamePlayer.GetInstance().GetCurrentSurferID(), iNecklaceID);
	}
	public void UpdateNecklace(int iSurferID, int iNecklaceID)
	{
		mSurfers[iSurferID].SetNecklace(iNecklaceID);
	}

	/// <summary>
	/// 逃走
	/// </summary>
	/// <param name="iCallback"></param>
	public void Runnaway(ST.Event iCallback)
	{
		// Runs as a coroutine on this component, so it stops if the component is destroyed or its
		// GameObject is deactivated; iCallback fires only if the sequence runs to its end.
		StartCoroutine(Runnaway_Process(iCallback));
	}

	private IEnumerator Runnaway_Process(ST.Event iCallback)
	{
		SelectSurfer aSurfer = mSurfers[GamePlayer.GetInstance().GetCurrentSurferID()];
		aSurfer.Runnaway();

		Transform aLocator = CharacterLocators[aSurfer.GetIndex()];
		// The target is the locator's starting rotation turned a further -45 degrees about its own
		// up axis.
		Quaternion aTo = aLocator.rotation * Quaternion.Euler(0, -45, 0);

		// Time spent turning counts toward the one-second total that the second loop waits for.
		float aSeconds = 0;

		while (true)
		{
			float aDeltaTime = ST_Time.GetInstance().GetDeltaTime();
			float aAngle = Quaternion.Angle(aLocator.rotation, aTo);
			// Turns at 360 degrees per second and snaps to the target once the remaining angle is
			// smaller than one frame's step. At dt 0.02 the step is 7.2 degrees, so the 45-degree
			// turn takes about seven frames.
			if (aAngle < 360 * aDeltaTime)
			{
				aLocator.rotation = aTo;
				break;
			}

			// The lerp fraction is one frame's step divided by the remaining angle, which moves
			// the locator about 360 * dt degrees per frame.
			aLocator.rotation = Quaternion.Lerp(aLocator.rotation, aTo, 360 * aDeltaTime / aAngle);

			aSeconds += aDeltaTime;
			yield return null;
		}

		// Pads the whole sequence to at least one second; for example, 0.14 s of turning leaves
		// about 0.86 s of waiting before the callback.
		while (aSeconds < 1)
		{
			aSeconds += ST_Time.GetInstance().GetDeltaTime();
			yield return null;
		}

		if (iCallback != null)
		{
			iCallback();
		}
	}

	/// <summary>
	/// ページの移動（割り込み）
	/// </summary>
	/// <param name="iPage"></param>
	public void SetCurrentPage(int iPage)
	{
		ST_UIManager aUIManager = ST_UIManager.GetInstance();

		Menu_CharacterSelect aMenu = aUIManager.GetMenu<Menu_CharacterSelect>("Menu_CharacterSelect");
		// Without the character menu or its scroll list there is no page to move to, so nothing
		// changes.
		if ((aMenu == null) || (aMenu.Scroll == null))
		{
			return;
		}

		// This runs before the scroll list's SetCurrentPage below, so it reads the surfer on the
		// page being left; Update picks up the new page's surfer on later frames while the menu is
		// booted.
		Surfer aCurrentSurfer = this.GetCurrentFromList();
		if (aCurrentSurfer != null)
		{
			mCurrentSurferID = aCurrentSurfer.ID;
		}

		// Stored as a positive distance while the list's x goes negative. For example, page 3
		// gives mScroll 900 and a scroll of (-900, 0); Update reads the value back with the same
		// sign flip.
		mScroll = SCROLL_RANGE * iPage;
		aMenu.Scroll.SetScroll(Vector2.right * -mScroll);
		aMenu.Scroll.SetCurrentPage(iPage);
	}

	/// <summary>
	/// 移動中の現在ページからSurferを取得
	/// </summary>
	/// <returns></returns>
	public Surfer GetCurrentFromList()
	{
		ST_UIManager aUIManager = ST_UIManager.GetInstance();
		if (aUIManager == null)
		{
			return null;
		}

		Menu_CharacterSelect aMenu = aUIManager.GetMenu<Menu_CharacterSelect>("Menu_CharacterSelect");
		if ((aMenu == null) || (aMenu.Scroll == null))
		{
			return null;
		}

		// The current page number is used as the item index, which assumes one surfer item per
		// page.
		BRIMEVO_ScrollListItem aItem = aMenu.Scroll.GetItem(aMenu.Scroll.GetCurrentPage());
		UI_Surfer aSurfer = aItem.GetComponent<UI_Surfer>();
		if (aSurfer != null)
		{
			return aSurfer.GetParameter<Surfer>();
		}

		return null;
	}

	private void Update()
	{
		ST_UIManager aUIManager = ST_UIManager.GetInstance();
		if (aUIManager == null)
		{
			return;
		}

		Menu_CharacterSelect aMenu = aUIManager.GetMenu<Menu_CharacterSelect>("Menu_CharacterSelect");
		if ((aMenu == null) || (aMenu.Scroll == null))
		{
			return;
		}

		// While the menu is booted, the camera follows the user's scrolling and the highlighted
		// surfer; otherwise it glides to the surfer that GamePlayer has selected.
		if ((aMenu != null) && aMenu.IsBoot())
		{
			// With an empty list there is no current item, so the previous mScroll and surfer ID
			// are kept.
			if (aMenu.Scroll.GetItemCount() > 0)
			{
				Surfer aCurrentSurfer = this.GetCurrentFromList();
				if (aCurrentSurfer != null)
				{
					mCurrentSurferID = aCurrentSurfer.ID;
				}
				mScroll = -aMenu.Scroll.GetScroll().x;
			}
		}
		else
		{
			mCurrentSurferID = GamePlayer.GetInstance().GetCurrentSurferID();
			// The ID must be a key in mSurfers, so SetUp must have run.
			int aIndex = mSurfers[mCurrentSurferID].GetIndex();
			// Eases toward the selected surfer's page at rate 8 * dt. For example, index 2 aims at
			// 599, and from 0 with dt 0.02 the first frame covers 16% of the gap, reaching about
			// 95.8.
			mScroll = Mathf.Lerp(mScroll, (SCROLL_RANGE * aIndex) - 1, 8f * ST_Time.GetInstance().GetDeltaTime());
		}

		// The camera clip spans the whole scroll range, with normalized time = mScroll / 1800. So
		// 599 plays the clip at about 0.333, and one page is a sixth of the clip.
		CameraMotion.Play("Base Layer.Camera", 0, mScroll / SCROLL_MAX);
	}

	/// <summary>
	/// ボードアップグレード時のエフェクト出現
	/// </summary>
	public void CreateUpgradeEffect()
	{
		// The effect is placed under the current surfer's board, dropped to ground height y = 0,
		// and destroyed after 3 seconds.
		int aSurferID = GamePlayer.GetInstance().GetCurrentSurferID();

		Transform aBoardLocator = mSurfers[aSurferID].GetBoardLocator();

		Transform aResource = ST.Resources.Get<Transform>("Objects/BoardUpgrade");
		Transform aEffect = ST.Unity.Instantiate<Transform>(aResource, null);

		Vector3 aPosition = aBoardLocator.position;
		aPosition.y = 0;
		aEffect.position = aPosition;

		aResource = null;

		Destroy(aEffect.gameObject, 3);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Initialize()
	{
		mScroll = 0;
		// Surfer ID 1 is the default until SetUp reads the player's surfer, and mSurfers stays
		// empty until SetUp fills it.
		mCurrentSurferID = 1;
		mSurfers = new Dictionary<int, SelectSurfer>();
	}

	/// <summary>
	/// 選択中Surfer管理クラス
	/// </summary>
	private class SelectSurfer
	{
		/* 参照 */
		// インデックス値
		private int					mIndex;

		// Surfer本体
		private Surfer				mSurfer;

		/* 変数 */
		// アニメーションコントローラ
		private Animator			mAnimator;

		// ボードロケータ
		private Transform			mShortLocator;
		private Transform			mShortOffset;
		private Transform			mLongLocator;
		private Transform			mLongOffset;
		private Transform			mBodyLocator;
		private Transform			mBodyOffset;

		// ネックレスロケータ
		private Transform			mNecklaceLocator;

		// 表示中ボードID
		private int					mBoardID;

		// 表示中ウェアID
		private int					mWearID;

		// 表示中ネックレスID
		private int					mNecklaceID;

		// ウェア変更用レンダラ
		private SkinnedMeshRenderer	mWear;

		// スペースウェア
		GameObject mSpaceWearTop;
		GameObject mSpaceWearUnder;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="iIndex"></param>
		/// <param name="iSurfer"></param>
		/// <param name="aLocator"></param>
		public SelectSurfer(int iIndex, Surfer iSurfer, Transform aLocator)
		{
			// mIndex is the surfer's position in the Surfers array and picks both its locator and
			// its scroll page.
			mIndex = iIndex;

			mSurfer = iSurfer;

			mAnimator			= null;
			mShortLocator		= null;
			mShortOffset		= null;
			mLongLocator		= null;
			mLongOffset			= null;
			mBodyLocator		= null;
			mBodyOffset			= null;
			mNecklaceLocator	= null;
			mWear				= null;
			mSpaceWearTop		= null;
			mSpaceWearUnder		= null;

			mBoardID			= 0;
			mWearID				= 0;
			mNecklaceID			= 0;

			Transform aResource = Surfers.GetMenuResource<Transform>(mSurfer.ID);
			// Without a menu model, every reference stays null and no gear is applied.
			if (aResource == null)
			{
				return;
			}

			Transform aBase = ST.Unity.Instantiate<Transform>(aResource, aLocator);
			{
				aResource = null;

				mAnimator = aBase.GetComponentInChildren<Animator>();

				// The true argument includes inactive children, so hidden parts such as
				// SpaceWearTop are still found. If several children share a name, the last one
				// visited wins.
				foreach (Transform aChild in aBase.GetComponentsInChildren<Transform>(true))
				{
					if (aChild.name == "ShortBoardPosition")
					{
						mShortLocator = aChild;
					}
					else if (aChild.name == "ShortBoardOffset")
					{
						mShortOffset = aChild;
					}
					else if (aChild.name == "LongBoardPosition")
					{
						mLongLocator = aChild;
					}
					else if (aChild.name == "LongBoardOffset")
					{
						mLongOffset = aChild;
					}
					else if (aChild.name == "BodyBoardPosition")
					{
						mBodyLocator = aChild;
					}
					else if (aChild.name == "BodyBoardOffset")
					{
						mBodyOffset = aChild;
					}
					else if (aChild.name == "Necklace_Locator")
					{
						mNecklaceLocator = aChild;
					}
					else if (aChild.name == "Wear")
					{
						mWear = aChild.GetComponent<SkinnedMeshRenderer>();
					}
					else if (aChild.name == "SpaceWearTop")
					{
						mSpaceWearTop = aChild.gameObject;
					}
					else if (aChild.name == "SpaceWearUnder")
					{
						mSpaceWearUnder = aChild.gameObject;
					}
				}
			}

			// Gear IDs start at 1, so 0 stands for no gear shown yet; Update creates the surfer's gear.
			Update();
		}

		/// <summary>
		/// インデックス値を取得
		/// </summary>
		/// <returns></returns>
		public int GetIndex()
		{
			return mIndex;
		}

		/// <summary>
		/// 立ち位置のボードロケータを取得
		/// </summary>
		/// <returns></returns>
		public Transform GetBoardLocator()
		{
			// Uses the board ID last applied, so the result follows mBoardID rather than the
			// Surfer data.
			Board aBoard = Boards.GetInstance().GetBoard(mBoardID);
			if (aBoard == null)
			{
				return null;
			}

			Transform aReturn = null;
			// Each board type has its own hold position on the model; a type not listed here gives
			// null.
			switch (aBoard.Type)
			{
			case BoardType.SHORT_BOARD:
				aReturn = mShortLocator;
				break;
			case BoardType.LONG_BOARD:
				aReturn = mLongLocator;
				break;
			case BoardType.BODY_BOARD:
				aReturn = mBodyLocator;
				break;
			}

			return aReturn;
		}

		/// <summary>
		/// 逃走演出
		/// </summary>
		public void Runnaway()
		{
			// Plays the run animation and moves the board instances off the position locators onto
			// the matching offset transforms.
			mAnimator.Play("Run");

			SwitchParent(mShortLocator, mShortOffset);
			SwitchParent(mLongLocator, mLongOffset);
			SwitchParent(mBodyLocator, mBodyOffset);
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Update()
		{
			SetBoard(mSurfer.GetCurrentBoardID());
			SetWear(mSurfer.GetWearID());
			SetNecklace(mSurfer.GetNecklaceID());
		}

		/// <summary>
		/// ボードを指定ID位置に更新
		/// </summary>
		/// <param name="iID">ボードID</param>
		public void SetBoard(int iID)
		{
			// Same-ID calls return early, which keeps repeated Update calls from respawning the
			// board.
			if (mBoardID == iID)
			{
				return;
			}

			// All three locators are emptied because the old board may have been of any type.
			ST.Unity.DestroyChildren(mShortLocator);
			ST.Unity.DestroyChildren(mLongLocator);
			ST.Unity.DestroyChildren(mBodyLocator);

			// Set before the lookup because GetBoardLocator reads mBoardID. An ID with no board is
			// still recorded, so passing the same ID again is ignored.
			mBoardID = iID;

			Board aBoard = Boards.GetInstance().GetBoard(mBoardID);
			if (aBoard == null)
			{
				return;
			}

			Transform aLocator = GetBoardLocator();
			if (aLocator == null)
			{
				return;
			}

			// The new board becomes a child of its type's locator, where the next SetBoard will
			// destroy it.
			ST.Unity.Instantiate<Transform>(aBoard.GetBoardResource<Transform>(), aLocator);
		}

		/// <summary>
		/// ウェアを指定ID位置に更新
		/// </summary>
		/// <param name="iID">ウェアID</param>
		public void SetWear(int iID)
		{
			if (mWearID == iID)
			{
				return;
			}

			// Recorded even when no wear exists for the ID, so a repeat of that ID is skipped.
			mWearID = iID;

			Wear aWear = Wears.GetInstance().GetWear(mWearID);
			if (aWear == null)
			{
				return;
			}

			// Only the Wear renderer's material changes, and the material resource is chosen per
			// surfer ID.
			mWear.sharedMaterial = aWear.GetResource<Material>(mSurfer.ID);
			// The space wear also turns on the lower space-wear part.
			mSpaceWearUnder.SetActive(aWear.ID == PlayerBuilder.SPACE_WEAR_ID);
		}

		/// <summary>
		/// ネックレスを指定ID位置に更新
		/// </summary>
		/// <param name="iID">ネックレスID</param>
		public void SetNecklace(int iID)
		{
			if (mNecklaceID == iID)
			{
				return;
			}

			// The old necklace is removed before the catalog lookup, so an unknown ID leaves the
			// locator empty.
			ST.Unity.DestroyChildren(mNecklaceLocator);

			mNecklaceID = iID;

			Necklace aNecklace = Necklaces.GetInstance().GetNecklace(mNecklaceID);
			if (aNecklace == null)
			{
				return;
			}
			// The space necklace is shown by the upper space-wear part, not by a spawned necklace.
			if (aNecklace.ID == PlayerBuilder.SPACE_NECKLACE_ID)
			{
				mSpaceWearTop.SetActive(true);
			}
			else
			{
				ST.Unity.Instantiate<Transform>(aNecklace.GetResource<Transform>(), mNecklaceLocator);
				// Any other necklace hides the upper space-wear part again.
				mSpaceWearTop.SetActive(false);
			}
		}

		/// <summary>
		/// コンポーネントのすり替え
		/// </summary>
		/// <param name="iFrom"></param>
		/// <param name="iTo"></param>
		private void SwitchParent(Transform iFrom, Transform iTo)
		{
			// Null when the model lacked that board position.
			if (iFrom == null)
			{
				return;
			}

			foreach (Transform aItem in iFrom)
			{
				Vector3 position = aItem.localPosition;
				Quaternion rotation = aItem.localRotation;
				Vector3 scale = aItem.localScale;

				// Setting parent keeps the world pose, so the saved local position, rotation and
				// scale are reapplied to give the item the same offset under its new parent.
				aItem.parent		= iTo;
				aItem.localPosition	= position;
				aItem.localRotation	= rotation;
				aItem.localScale	= scale;
			}
		}
	}
}
