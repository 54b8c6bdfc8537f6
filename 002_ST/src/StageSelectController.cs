/*
 * Drives the stage select scroll animation and the per-stage unlock effects. SetUp, which runs
 * once, places an unlock effect under each locked stage's locator and keeps its Animator.
 * UnlockStage plays that Animator and removes the effect when it ends. SetScroll maps a scroll
 * offset to a normalized time in the StageSelect animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ST;

//! ステージセレクトのコントローラ.
public class StageSelectController : MonoBehaviour
{
	private const float NORMALIZED_SPAN_SECONDS = 0.11111111f;
	
	//! セットアップ済か.
	private bool mIsSetUp;
	public Transform CameraLocator;
	public Transform[] StageEffectLocators;
	// アンロックアニメーション
	private Animator[] mUnlockAnimations;

	//! セットアップを行います.
	public void SetUp()
	{
		if (mIsSetUp == true) {
			return;
		}

		//ステージセレクトエフェクトのセットアップ
		SetUpStageEffect();
		
		//セットアップ済み
		mIsSetUp = true;
	}
		
	//! ステージアンロック
	public YieldInstruction UnlockStage(int iIndex)
	{
		// SetUp must have run first, because the coroutine reads mUnlockAnimations. Callers can
		// yield on the returned value until the effect is removed.
		return StartCoroutine( UnlockStage_Process(iIndex) );
	}

	//! ステージアンロック
	private IEnumerator UnlockStage_Process(int iIndex)
	{
		Transform aEffectLocator = StageEffectLocators[iIndex];
		Animator aAnimator = mUnlockAnimations[iIndex];
		// アニメーションスタート
		if (aAnimator != null) {
			aAnimator.Play("Unlock");
		}
		// After one second, the loops below wait for the Unlock state to be entered, then for it
		// to pass normalized time 1 or be left.
		yield return new WaitForSeconds(1.0f);
		
		// 終了を待つ
		while (!aAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Unlock")) {
			yield return null;
		}
		while (aAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Unlock") &&
		       aAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f) {
			yield return null;
		}
		// 解除
		ST.Unity.DestroyChildren(aEffectLocator);
	}

	
	
	//! ステージセレクトエフェクトのセットアップを行います.
	private void SetUpStageEffect()
	{
		Stages aStages = ST_Singleton<Stages>.GetInstance();
		Stage[] aAllStages = aStages.GetStages();
		mUnlockAnimations = new Animator[aAllStages.Length];
		// ステージ数分回す
		for (int aIndex = 0; aIndex < aAllStages.Length; aIndex++) {
			Stage aStage = aAllStages[aIndex];
			// Each stage's locator is cleared either way. StageEffectLocators needs an entry for
			// every stage, in GetStages order.
			if (aStage.IsUnlocked()) {
				// アンロック済みならエフェクト削除して終了
				ST.Unity.DestroyChildren(StageEffectLocators[aIndex]);
				continue;
			}
			// ステージのアンロック演出準備
			ST.Unity.DestroyChildren(StageEffectLocators[aIndex]);
			Transform aEffect = null;
			if (aStage.GetID() != 10) {
			aEffect = ST.Resources.Get<Transform>("StageSelectEffects/Unlock");
			}
			else {
				aEffect = ST.Resources.Get<Transform>("StageSelectEffects/Unlock_Space");
			}
			Transform aChild = ST.Unity.Instantiate(aEffect, StageEffectLocators[aIndex]);
			mUnlockAnimations[aIndex] = aChild.gameObject.GetComponentInChildren<Animator>();
			aEffect = null;
		}
	}
	public void SetScroll(float iSpan, float iScroll)
	{
		// The normalized time is -iScroll / iSpan times NORMALIZED_SPAN_SECONDS, so a scroll of
		// -200 over a span of 100 gives twice the constant.
		GetComponent<Animator>().Play("StageSelect", -1, (-iScroll / iSpan) * NORMALIZED_SPAN_SECONDS);
	}
	
	//! 初期化します.
	private void Awake()
	{
		mIsSetUp = false;
	}
}
