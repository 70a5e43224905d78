// Stands in for the Unity engine: ParticleSystem as plain state. Nothing is emitted or drawn; a played system
// reports isPlaying until it is stopped, or until its duration has passed when it does not loop.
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
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;
		public int particleCount { get { return 0; } }
		public float time { get; set; }
		public int randomSeed { get; set; }
		public ParticleSystemSimulationSpace simulationSpace { get; set; }

		public bool isPlaying
		{
			get
			{
				if (m_PlayStart < 0f || m_Paused) return false;
				return loop || Time.time - m_PlayStart < duration + startDelay + startLifetime;
			}
		}

		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isEmitting { get { return isPlaying; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_PlayStart = Time.time;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_PlayStart = -1f;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			m_Paused = true;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { }

		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }

		ParticleSystem[] Children()
		{
			ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
			return System.Array.FindAll(all, p => p != this);
		}
	}

	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
