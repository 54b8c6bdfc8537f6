// Stands in for Unity's engine type UnityEngine.AudioSource: plays a clip (plain: nothing is heard).
namespace UnityEngine
{
	/// <summary>
	/// Keeps its clip and settings. A clip played is playing until Stop, or until its length has
	/// passed when it does not loop (the clips are silent and of no length).
	/// </summary>
	public class AudioSource : Behaviour
	{
		private bool mIsPlayed;
		private float mPlayTime;

		internal AudioSource()
		{
			volume = 1F;
			pitch = 1F;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return mIsPlayed && clip != null && (loop || (Time.time - mPlayTime) * pitch < clip.length); }
		}

		public void Play()
		{
			mIsPlayed = true;
			mPlayTime = Time.time;
		}

		public void Stop()
		{
			mIsPlayed = false;
		}
	}
}
