// Stands in for the Unity engine: ParticleSystem as plain state. Nothing is emitted or drawn; a played system
// (and the systems below it, as the engine does) reports isPlaying until it is stopped or paused, or until its
// duration and the particles' lifetime have passed when it does not loop.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		float m_PlayStart = -1f;
		bool m_Paused;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;

		public bool isPlaying
		{
			get
			{
				if (m_PlayStart < 0f || m_Paused) return false;
				return loop || Time.time - m_PlayStart < duration + startDelay + startLifetime;
			}
		}

		public void Play()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				p.m_PlayStart = Time.time;
				p.m_Paused = false;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				p.m_PlayStart = -1f;
				p.m_Paused = false;
			}
		}

		public void Pause()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Paused = true;
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}
}
