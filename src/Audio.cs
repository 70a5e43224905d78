/*
 * Plays background music through a single long-lived currentMusic and sound effects through a pool
 * of at most 32 Audio components, loading clips through an AudioClipManager kept on a persistent
 * AudioCache object. PlayMusic and PlaySound only start coroutines. GetAudio adds pool entries
 * until the pool is full, then reuses a stopped entry that is not taken, then takes the least
 * recently used one. isTaken reserves an entry while its clip loads. OnDestroy releases the
 * entry's clip and removes it from the pool.
 */
using System.Collections;
using ResourceManagement;
using UnityEngine;

public class Audio : MonoBehaviourEx
{
	public ushort audioId;
	public AudioSource audioSource;
	private float lastUsedTime;
	private bool isTaken;
	private bool quitting;

	public static Audio currentMusic;

	#region 播放管理
	private const int MAX_AUDIO_PLAY = 32;
	static Audio[] playingAudios = new Audio[MAX_AUDIO_PLAY];
	static int audioNum = 0; // 正在使用的 audio 數量

	AssetManager<ushort, AudioClip>.OnAssetResign _onClipResign;

	void OnClipResign(AssetManager<ushort, AudioClip>.AssetResource asset)
	{
		// When the manager takes back the clip this entry holds, playback stops and the id resets
		// so the released clip is not used again.
		if (asset.key == audioId)
		{
			audioId = 0;
			audioSource.Stop();
			audioSource.clip = null;
		}
	}

	void Awake()
	{
		// Stored once so every AllocAsset and ReleaseAsset call for this entry passes the same
		// delegate instance.
		_onClipResign = OnClipResign;
	}

	void Update()
	{
		// 有時候并不想马上释放audio，所以每帧都设置isTaken
		if (audioSource.isPlaying && isTaken)
		{
			isTaken = false;
		}
	}

	void OnApplicationQuit()
	{
		quitting = true;
	}

	void OnDestroy()
	{
		// note that Unity also excute finalizer on exit, 
		// so instance or any singleton may already be null
		if (quitting) return;

		// The music entry's clip is released by PlayBGM when the track changes, not here.
		if (audioId > 0 && this != currentMusic)
		{
			clipManager.ReleaseAsset(audioId, _onClipResign);
		}

		if (audioNum <= 0) return;

		int index = -1;
		for (int i = 0; i < audioNum; i++)
		{
			if (playingAudios[i].Equals(this))
			{
				index = i;
				break;
			}
		}

		// Swap-remove keeps slots 0 to audioNum minus one filled: with audioNum 5, destroying
		// index 1 moves entry 4 into slot 1 and audioNum becomes 4.
		if (index == -1) return;

		Audio lastAudio = playingAudios[audioNum - 1];
		playingAudios[audioNum - 1] = null;
		playingAudios[index] = lastAudio;
		audioNum--;
	}

	#endregion



	// access instance

	static GameObject instance;
	public static GameObject audioCache
	{
		get
		{
			// Unity's null check also treats a destroyed object as missing, so a new cache object
			// is made.
			if (!instance)
			{
				instance = new GameObject("AudioCache");
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}

	static AudioClipManager clipMgr;
	public static AudioClipManager clipManager
	{
		get
		{
			if (clipMgr == null)
			{
				clipMgr = audioCache.AddComponent<AudioClipManager>();
			}

			return clipMgr;
		}
	}


	// accessor

	public static bool IsPlaying(ushort audioId)
	{
		for (int i = 0; i < playingAudios.Length; i++)
		{
			// Scans all 32 slots and skips the empty ones; the result is true only for an entry
			// with this id that is playing now.
			if (playingAudios[i] != null && audioId == playingAudios[i].audioId && playingAudios[i].audioSource.isPlaying)
				return playingAudios[i].audioSource.isPlaying;
		}
		return false;
	}

	public static void StopSound(ushort audioId)
	{
		for (int i = 0; i < playingAudios.Length; i++)
		{
			if (playingAudios[i] != null && audioId == playingAudios[i].audioId && playingAudios[i].audioSource.isPlaying)
			{
				playingAudios[i].audioSource.Stop();
			}
		}
	}

	public static void StopMusic(ushort audioId)
	{
		if (currentMusic != null && currentMusic.audioId == audioId)
		{
			currentMusic.audioSource.Stop();
		}
	}

	// external command

	public static void PlayMusic(ushort audioId, float startTime = 0)
	{
		CoroutineMgr.StartCoroutineEx(PlayBGM(audioId, startTime));
	}

	public static void PlaySound(ushort audioId, Transform beloneTransform = null, float startDelay = 0)
	{
		UIWaiting w = UIs.GetUI<UIWaiting>();
		// Sound effects are dropped while the stage waiting screen is shown.
		if (w && w.isVisible && w.kind == UIWaiting.EWaiting.Stage) return;

		CoroutineMgr.StartCoroutineEx(PlayAudio(audioId, 0, startDelay, false, beloneTransform));
	}

	// global control
	public static void SwitchMusic(bool mute)
	{
		// use currentMusic
		if (currentMusic != null)
		{
			currentMusic.audioSource.mute = mute;
		}
	}

	public static void SwitchSound(bool mute)
	{
		for (int i = 0; i < audioNum; i++)
		{
			Audio audio = playingAudios[i];
			audio.audioSource.mute = mute;
		}
	}

	// helper / wrapper

	public static AudioClip GetClip(ushort audioId)
	{
		AudioClip audioClip = clipManager.GetClip(audioId);
		if (audioClip == null)
		{
			// Fallback path uses the id padded to five digits, so id 42 loads "Audio/00042".
			audioClip = Resources.Load<AudioClip>("Audio/" + audioId.ToString("00000"));
		}
		
		return audioClip;
	}

	static Audio GetAudio()
	{
		// use new audio
		if (audioNum < playingAudios.Length)
		{
			GameObject newInstance = new GameObject();
			AudioSource newAudioSource = newInstance.AddComponent<AudioSource>();

			newAudioSource.mute = true;
			newAudioSource.loop = false;
			newAudioSource.time = 0;
			newAudioSource.playOnAwake = false;
			newAudioSource.volume = 1;

			Audio audio2 = newInstance.AddComponent<Audio>();
			audio2.audioSource = newAudioSource;

			playingAudios[audioNum++] = audio2;
			return audio2;
		}

		// reuse non playing audio
		for (int i = 0; i < audioNum; ++i)
		{
			Audio audio = playingAudios[i];
			if (audio.isTaken)
			{
				continue;
			}
			if (!audio.audioSource.isPlaying)
			{
				audio.isTaken = true;
				return audio;
			}
		}

		// find out the oldest used
		Audio oldestUsedAudio = playingAudios[0];
		float minLastUsedTime = oldestUsedAudio.lastUsedTime;

		for (int i = 1; i < audioNum; ++i)
		{
			Audio audio = playingAudios[i];
			if (audio.lastUsedTime < minLastUsedTime)
			{
				minLastUsedTime = audio.lastUsedTime;
				oldestUsedAudio = audio;
			}
		}
		oldestUsedAudio.isTaken = true;
		oldestUsedAudio.lastUsedTime = Time.time;

		return oldestUsedAudio;
	}

	static Transform GetBGMParent()
	{
		return audioCache.transform;
	}

	// interlan work

	static IEnumerator PlayBGM(ushort audioId, float startTime)
	{
		if (audioId == 0) yield break;
		// Asking for the current track again does not restart it.
		if (currentMusic && currentMusic.audioId == audioId) yield break;

		AssetManager<ushort, AudioClip>.AllocAssetResult res = new AssetManager<ushort, AudioClip>.AllocAssetResult();
		// Music loads as OnDemand while sound effects use Disposable.
		yield return clipManager.AllocAsset(audioId, ResAllocKind.OnDemand, res);

		if (res.result.asset == null) yield break;

		AudioClip clip = res.result.asset;

		AudioSource audioSource;

		if (currentMusic != null)
		{
			audioSource = currentMusic.audioSource;

			// The old track fades out before it stops, and its clip is released only after
			// playback ends.
			if (audioSource.isPlaying)
			{
				// fade out
				yield return CoroutineMgr.StartCoroutineEx(FadeOut(audioSource)).coroutine;
				audioSource.Stop();
			}
			if (currentMusic.audioId > 0)
			{
				clipManager.ReleaseAsset(currentMusic.audioId);
			}
		}
		else
		{
			GameObject gob = new GameObject("Audio_" + audioId.ToString("00000"));
			audioSource = gob.AddComponent<AudioSource>();

			audioSource.loop = true;
			audioSource.playOnAwake = false;
			audioSource.volume = 1;

			currentMusic = gob.AddComponent<Audio>();
			currentMusic.audioSource = audioSource;
		}

		currentMusic.audioId = audioId;
		Transform tm = currentMusic.transform;
		tm.parent = GetBGMParent();
		tm.localPosition = Vector3.zero;
		tm.localScale = Vector3.one;
		tm.localRotation = Quaternion.identity;

		audioSource.mute = !Singleton<Setting>.Inst.musicEnable;
		audioSource.time = startTime;
		// Starts silent; FadeIn raises the volume to 0.5, and full volume is set only if no later
		// PlayBGM has changed the track during the fade.
		audioSource.volume = 0;
		audioSource.clip = clip;
		audioSource.Play();

		yield return CoroutineMgr.StartCoroutineEx(FadeIn(audioSource)).coroutine;

		if (currentMusic.audioId == audioId)
		{
			audioSource.volume = 1;
		}
	}

	static IEnumerator PlayAudio(ushort audioId, float startTime, float startDelay, bool loop, Transform beloneTransform)
	{
		if (audioId == 0) yield break;

		Audio audio = GetAudio();
		if (audio == null)
		{
			Debug.LogError("audio too little");
			yield break;
		}

		AudioSource audioSource = audio.audioSource;
		// A reused entry still holds its previous clip: it is marked taken, stopped and released
		// before the new load.
		if (audio.audioId > 0)
		{
			audio.isTaken = true;
			audioSource.Stop();

			clipManager.ReleaseAsset(audio.audioId, audio._onClipResign);

			audio.audioId = 0;
		}

		AssetManager<ushort, AudioClip>.AllocAssetResult res = new AssetManager<ushort, AudioClip>.AllocAssetResult();
		yield return clipManager.AllocAsset(audioId, ResAllocKind.Disposable, res, audio._onClipResign);

		if (res.result.asset == null)
		{
			audio.isTaken = false;
			Debug.LogError("load audio error " + audioId);
			yield break;
		}

		// Unity's null check catches an entry destroyed while its clip was loading.
		if (audio == null)
		{
			Debug.LogError("audio destroy");
			yield break;
		}

		if (startDelay > 0) yield return new WaitForSeconds(startDelay);

		AudioClip clip = res.result.asset;

		audio.isTaken = false;
		audio.name = "Audio_" + audioId.ToString("00000");
		audio.audioId = audioId;
		audio.lastUsedTime = Time.time;

		Transform tm = audio.transform;
		// Parented to an active owner so the sound follows it; otherwise it stays under the cache.
		if (beloneTransform && beloneTransform.gameObject.activeInHierarchy)
		{
			tm.parent = beloneTransform;
		}
		else
		{
			tm.parent = audioCache.transform;
		}
		tm.localPosition = Vector3.zero;
		tm.localScale = Vector3.one;
		tm.localRotation = Quaternion.identity;


		audioSource.clip = clip;
		audioSource.mute = !Singleton<Setting>.Inst.soundEnable;
		audioSource.loop = loop;
		audioSource.time = startTime;
		audioSource.Play();

		if (!loop)
		{
			// After the clip length it goes back under the cache, unless its transform is gone or
			// the entry now plays another id.
			yield return new WaitForSeconds(clip.length);

			// 可能在播放期间隐藏(CancelInvoke)掉音频播放的GameObject
			if (tm != null && audio.audioId == audioId)
			{
				tm.parent = audioCache.transform; // return to cache
			}
		}
	}

	static IEnumerator FadeIn(AudioSource audio)
	{
		float t = audio.volume;
		// Adds the frame time each frame, so a fade from 0 reaches 0.5 in about half a second;
		// FadeOut from 1 takes about a second.
		while (audio != null && t < 0.5f)
		{
			t += Time.deltaTime;
			audio.volume = t;
			yield return null;
		}
	}

	static IEnumerator FadeOut(AudioSource audio)
	{
		float t = audio.volume;
		while (audio != null && t > 0)
		{
			t -= Time.deltaTime;
			audio.volume = t;
			yield return null;
		}
	}
}
