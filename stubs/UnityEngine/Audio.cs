// Stands in for the Unity engine: AudioSource and AudioListener as plain state; nothing is played. A source that
// is told to play reports isPlaying until its clip's length has passed (a clip of no length: until Stop).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float m_PlayStart = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float panStereo { get; set; }
		public int priority { get; set; } = 128;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float spatialBlend { get; set; }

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
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { m_PlayStart = -1f; }
		public void Pause() { m_PlayStart = -1f; }
		public void UnPause() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
