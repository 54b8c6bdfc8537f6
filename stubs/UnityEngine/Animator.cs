// Stands in for Unity's engine type UnityEngine.Animator: plays a controller's states (plain: nothing moves; it keeps its parameters and its current state).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The controllers are not written: a state is current once it is played, lasts one second of
	/// game time, and no transition ever runs. Its normalized time counts on past 1, as in Unity.
	/// </summary>
	public class Animator : Behaviour
	{
		private const string BASE_LAYER = "Base Layer.";
		private const float STATE_LENGTH = 1F;

		private readonly Dictionary<string, object> mParameters = new Dictionary<string, object>();
		private int mStateHash;
		private float mStateStartTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		//! @brief A hash of the name: the same for the same name.
		public static int StringToHash(string iName)
		{
			return iName.GetHashCode();
		}

		//! @brief A name without a layer is a state of the base layer.
		public void Play(string iStateName)
		{
			Play(StringToHash(iStateName.Contains(".") ? iStateName : BASE_LAYER + iStateName));
		}

		public void Play(int iStateNameHash)
		{
			mStateHash = iStateNameHash;
			mStateStartTime = Time.time;
		}

		public void Play(string iStateName, int iLayer, float iNormalizedTime)
		{
			Play(iStateName);
			mStateStartTime -= iNormalizedTime * STATE_LENGTH;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int iLayerIndex)
		{
			return new AnimatorStateInfo(mStateHash, (Time.time - mStateStartTime) / STATE_LENGTH);
		}

		public bool IsInTransition(int iLayerIndex)
		{
			return false;
		}

		public void SetTrigger(string iName)
		{
			mParameters[iName] = true;
		}

		public void SetBool(string iName, bool iValue)
		{
			mParameters[iName] = iValue;
		}

		public bool GetBool(string iName)
		{
			object aValue;
			return mParameters.TryGetValue(iName, out aValue) && aValue is bool && (bool) aValue;
		}

		public void SetFloat(string iName, float iValue)
		{
			mParameters[iName] = iValue;
		}
	}
}
