// Stands in for Unity's engine type UnityEngine.AnimatorStateInfo: an Animator's current state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly int mNameHash;
		private readonly float mNormalizedTime;

		internal AnimatorStateInfo(int iNameHash, float iNormalizedTime)
		{
			mNameHash = iNameHash;
			mNormalizedTime = iNormalizedTime;
		}

		public int nameHash { get { return mNameHash; } }
		public float normalizedTime { get { return mNormalizedTime; } }

		//! @brief Whether this is the state of that full name ("Base Layer.Name").
		public bool IsName(string iName)
		{
			return Animator.StringToHash(iName) == mNameHash;
		}
	}
}
