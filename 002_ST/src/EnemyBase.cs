/*
 * Enemy behaviour built on WaveRider. On Awake it starts disabled and takes its model Transform
 * from the ST_ObjectLinker on the same object; SetUp then enables it. It also offers a random
 * attack interval drawn between two configurable bounds, checks on the layer-0 Animator state, and
 * a switch for every renderer under the model.
 */
using UnityEngine;

public class EnemyBase : WaveRider
{
	bool		mIsEnabled;
	Transform	mModel;
	float		mAttackIntervalMin;
	float		mAttackIntervalMax;

	public void SetAttackIntervalMin(float iInterval) { mAttackIntervalMin=iInterval; }
	public void SetAttackIntervalMax(float iInterval) { mAttackIntervalMax=iInterval; }
	/// <summary>
	/// Both bounds start at 0, so this returns 0 until the setters are called.
	/// </summary>
	public float GetAttackIntervalRandom() { return Random.Range(mAttackIntervalMin,mAttackIntervalMax); }

	public virtual void SetUp()
	{
		// The base SetUp(false) runs first, and only then is the enemy flagged as enabled.
		SetUp(false);
		mIsEnabled=true;
	}

	public bool IsEnabled() { return mIsEnabled; }
	public void SetEnabled(bool iIs)
	{
		if (iIs==mIsEnabled) return;

		mIsEnabled=iIs;
	}

	public bool IsPlaying(Animator iAnimator,int iNameHash)
	{
		AnimatorStateInfo	anInfo=iAnimator.GetCurrentAnimatorStateInfo(0);
		// During a transition this reports false even when the current state matches the hash.
		return	!iAnimator.IsInTransition(0) && anInfo.nameHash==iNameHash;
	}

	public float GetTime(Animator iAnimator,int iNameHash)
	{
		AnimatorStateInfo	anInfo=iAnimator.GetCurrentAnimatorStateInfo(0);
		// Normalized time passes 1 on looping states, so 2.5 means a third pass halfway through.
		return	IsPlaying(iAnimator,iNameHash) ? anInfo.normalizedTime : 0;
	}

	// -------------------------------------------------
	// モデル
	// -------------------------------------------------

	public Transform GetModel() { return mModel; }

	public void SetModelRender(bool iIs)
	{
		// GetComponentsInChildren skips inactive children by default, so their renderers keep
		// their current state.
		Renderer[]	anRenderers=mModel.GetComponentsInChildren<Renderer>();
		foreach(Renderer anRenderer in anRenderers)	anRenderer.enabled=iIs;
	}

	// -------------------------------------------------
	// ベース
	// -------------------------------------------------

	protected override void Awake()
	{
		base.Awake();
		// Enemies start disabled; SetUp is what enables them.
		mIsEnabled=false;

		ST_ObjectLinker	anLinker=GetComponent<ST_ObjectLinker>();
		mModel=anLinker.Create();
	}
}
