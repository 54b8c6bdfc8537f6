// Stands in for Unity's engine type UnityEngine.ParticleSystem: an effect of particles (plain: none is ever emitted).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float emissionRate { get; set; }
		public bool isPlaying { get { return false; } }
		public int particleCount { get { return 0; } }

		public void Stop()
		{
		}
	}
}
