/*
 * Loads audio clips from Resources by numeric id and caches them through the AssetManager base
 * class, supplying it with a coroutine loader and a per-clip cost. Each clip costs 1, so the limit
 * Awake sets from the device memory level is a clip count. GetClip only reads clips already held
 * and returns null for any other id.
 */
using UnityEngine;
using System.Collections;
using ResourceManagement;

public class AudioClipManager : AssetManager<ushort, AudioClip> {
  //メモリの大きさごとにキャッシュ数を変更する。
  const int AUDIO_CLIP_CACHED_L = 48;
  const int AUDIO_CLIP_CACHED_M = 40;
  const int AUDIO_CLIP_CACHED_S = 32;

  public AudioClipManager() { }

  IEnumerator LoadAudioClip( ushort audioId, AssetLoadResult ldres) {
    // The id is zero-padded to five digits, so id 7 loads "Audio/00007".
    ResourceRequest req = Resources.LoadAsync<AudioClip>( "Audio/" + audioId.ToString( "00000"));
    yield return req;

    ldres.allocType = ResAllocType.Resource;

    if( req.isDone) {
      ldres.asset = req.asset as AudioClip;
      // A missing resource leaves a null asset, which is reported as a failed load.
      if( ldres.asset) {
        ldres.isOK = true;
      } else {
        ldres.isOK = false;
      }
    } else {
      ldres.asset = null;
      ldres.isOK = false;
    }
  }

  protected override IEnumerator GetAssetLoader( ushort audioId, AssetLoadResult ldres, object parameter) {
    return LoadAudioClip( audioId, ldres);
  }
  protected override int EstimateAssetCost( ushort key, AudioClip asset) {
    return 1;
  }

  void Awake() {
    maxAssetCost = GetClipCached();
  }

  int GetClipCached() {//メモリサイズに応じてキャッシュ数を変える
    var memSize512 = DeviceInfo.Inst.GetSystemMemoryLv();

    switch( memSize512) {
      case DeviceInfo.Level.HIGH:
        return AUDIO_CLIP_CACHED_L;
      case DeviceInfo.Level.MIDDLE:
        return AUDIO_CLIP_CACHED_M;
      case DeviceInfo.Level.LOW:
        return AUDIO_CLIP_CACHED_S;
    }

    // Any level outside the three cases gets the smallest cache.
    return AUDIO_CLIP_CACHED_S;
  }

  /// <summary>
  /// Hides the base Update with new and forwards to it.
  /// </summary>
  new void Update() {
    base.Update();
  }

  public AudioClip GetClip( ushort audioId) {
    AssetResource assetEntry;
    if( allocAssets.TryGetValue( audioId, out assetEntry)) {
      return assetEntry.asset;
    } else {
      return null;
    }
  }
}
