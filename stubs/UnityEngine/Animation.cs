// Stands in for Unity's engine type UnityEngine.Animation: plays legacy clips (plain: nothing moves; it keeps which clips play).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The clips are not written: a state is made for each name asked for, and lasts one second
	/// (see AnimationState).
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string iName]
		{
			get
			{
				AnimationState aState;
				if (!mStates.TryGetValue(iName, out aState))
				{
					aState = new AnimationState();
					mStates.Add(iName, aState);
				}
				return aState;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState aState in mStates.Values)
				{
					if (aState.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string iName)
		{
			AnimationState aState;
			return mStates.TryGetValue(iName, out aState) && aState.enabled;
		}

		//! @brief Plays the default clip.
		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		//! @brief Plays the clip from its start and stops the others.
		public bool Play(string iName)
		{
			Stop();
			AnimationState aState = this[iName];
			aState.enabled = true;
			return true;
		}

		public void CrossFade(string iName, float iFadeLength)
		{
			Play(iName);
		}

		public void Stop()
		{
			foreach (AnimationState aState in mStates.Values)
			{
				aState.enabled = false;
				aState.time = 0F;
			}
		}

		//! @brief Nothing is posed: there is nothing to draw.
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(mStates.Values).GetEnumerator();
		}
	}
}
