// Stands in for Unity's engine type UnityEngine.AnimationState: one clip's play state in an Animation (plain: it keeps time, speed and length).
namespace UnityEngine
{
	/// <summary>
	/// The clips are not written: each lasts one second. While enabled its time runs with game
	/// time times speed; it stops at its end.
	/// </summary>
	public sealed class AnimationState
	{
		private bool mIsEnabled;
		private float mTime;
		private float mTimeStamp;
		private float mSpeed = 1F;

		internal AnimationState()
		{
		}

		public float length { get { return 1F; } }

		public bool enabled
		{
			get { Advance(); return mIsEnabled; }
			set { Advance(); mIsEnabled = value; }
		}

		public float time
		{
			get { Advance(); return mTime; }
			set { Advance(); mTime = value; }
		}

		public float speed
		{
			get { return mSpeed; }
			set { Advance(); mSpeed = value; }
		}

		//! @brief Brings time up to now; a state that has run past its end stops there.
		private void Advance()
		{
			if (mIsEnabled)
			{
				mTime += (Time.time - mTimeStamp) * mSpeed;
				if (mTime >= length)
				{
					mTime = length;
					mIsEnabled = false;
				}
			}
			mTimeStamp = Time.time;
		}
	}
}
