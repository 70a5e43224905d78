// Stands in for the Unity engine: AudioSource as plain state; nothing is played. A source that is told to play
// reports isPlaying until its clip's length has passed (the clips here have no length: until Stop).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float m_PlayStart = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }

		public bool isPlaying
		{
			get
			{
				if (m_PlayStart < 0f) return false;
				if (loop || clip == null || clip.length <= 0f) return true;
				return Time.unscaledTime - m_PlayStart < clip.length;
			}
		}

		public void Play() { m_PlayStart = Time.unscaledTime; }
		public void Stop() { m_PlayStart = -1f; }
	}
}
