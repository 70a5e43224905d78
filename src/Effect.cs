/*
 * Keeps pools of particle-effect instances per particle id, loads their prefabs on demand, plays
 * them in the world, under a transform or on model bones, and recycles them when they end. The
 * public Play overloads start a coroutine that gets the id's EffectGroup, loading the prefab
 * through ParticleSystemManager if needed. Concurrent loads of one id share a single event.
 * InstantiateParticle then takes an EffectData from the group, sets up its particle systems and
 * adds it to the manager's playingEffects. Each frame Update can pause off-screen effects and
 * effects over a pixel budget, then ends timed-out effects, fires their callbacks and returns them
 * to their group. When OnPrefabResign is called for a prefab, that group's instances are destroyed
 * and its records are freed at once or on the next update.
 */
using DG.Tweening;
using ResourceManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////
public class Effect : MonoBehaviourEx
{
    /// <summary>Particle ids that the screens play by name.</summary>
    public enum ID : ushort { Skill_LvUp = 5109 }

    //////////////////////////////////////////////////////////////////
    const int EFFECT_INIT_NUM = 128;
    const int EFFECT_POOL_CACHED = 128;
    const int EFFECT_GROW_ADD = 32;
    const float desire_fps = 30.0f;

    /////////////////////////////////////////////////////////
    static Effect _effMgr;
    /// <summary>
    /// Lets callers test whether the manager exists without creating it, which reading effManager
    /// would do.
    /// </summary>
    public static bool ObjExsist { get { return _effMgr != null; } }
    /// <summary>
    /// Created lazily on first access, so any static member that touches effManager (Stop,
    /// StopAllEffects, InstantiateParticle) also creates it.
    /// </summary>
    public static Effect effManager
    {
        get
        {
            if (_effMgr == null)
            {
                _effMgr = ManagerObject.AddManager<Effect>();
            }
            return _effMgr;
        }
    }

    static ParticleSystemManager _psMgr;
    /// <summary>
    /// Also created lazily; it supplies the prefab assets and the per-id psData records.
    /// </summary>
    public static ParticleSystemManager psManager
    {
        get
        {
            if (_psMgr == null)
            {
                _psMgr = ManagerObject.AddManager<ParticleSystemManager>();
            }
            return _psMgr;
        }
    }

    /////////////////////////////////////////////////////////
    public delegate void EndCallback();

    //////////////////////////////////////////////////////////////////
    public class EffectData : ICanIndex
    {
        const byte FLAG_PLAYING = 1;
        const byte FLAG_DEAD = 2;
        const byte FLAG_LOOP = 3;
        const byte FLAG_ATTACHED = 4;
        const byte FLAG_SCENE = 5;
        const byte FLAG_PAUSE = 6;

        /// <summary>
        /// Key into allEff's groups; RemoveUsed and Release use it to find the group that owns this
        /// record.
        /// </summary>
        public ushort particleId;
        public byte flag;
        /// <summary>
        /// Stays null when psDict has no entry for the id; CheckVisible then does nothing and
        /// EstPixelCount returns 0, so such effects are never culled or counted against the budget.
        /// </summary>
        public ParticleSysData psData;

        public EndCallback endCallback;

        public AttachedEffects owner;
        /// <summary>
        /// Zero means no owner. Play sets it only for a non-zero id, and Reset sets it back to
        /// zero.
        /// </summary>
        public uint ownerId;

        /// <summary>
        /// The pooled instance this record drives. It survives Reset so the instance can be reused,
        /// and it is dropped only by Clear.
        /// </summary>
        internal GameObject gameObject;
        internal Transform transform;
        internal ParticleSystem[] particles;
        internal ArcReactor_Arc rayArc;
        internal ArcReactor_Controller rayController;

        /// <summary>
        /// Set to Time.time by InstantiateParticle. With duration this gives the end time that
        /// Update and EffectCost use.
        /// </summary>
        internal float startTime;
        /// <summary>
        /// The effective lifeTime. Zero means Update never ends the effect, which is the case for a
        /// looping effect with no lifeTime; only a Stop call ends it then.
        /// </summary>
        internal float duration;

        public EffectData() { }
        public int AryIndex { get; set; }

        public bool IsPlaying
        {
            get { return Function.GetFlag(flag, FLAG_PLAYING); }
            set { flag = Function.SetFlag(flag, FLAG_PLAYING, value); }
        }

        public bool IsDead
        {
            get { return Function.GetFlag(flag, FLAG_DEAD); }
            set { flag = Function.SetFlag(flag, FLAG_DEAD, value); }
        }

        public bool IsLoop
        {
            get { return Function.GetFlag(flag, FLAG_LOOP); }
            set { flag = Function.SetFlag(flag, FLAG_LOOP, value); }
        }

        public bool IsAttached
        {
            get { return Function.GetFlag(flag, FLAG_ATTACHED); }
            set { flag = Function.SetFlag(flag, FLAG_ATTACHED, value); }
        }

        public bool IsInScene
        {
            get { return Function.GetFlag(flag, FLAG_SCENE); }
            set { flag = Function.SetFlag(flag, FLAG_SCENE, value); }
        }

        public bool IsPaused
        {
            get { return Function.GetFlag(flag, FLAG_PAUSE); }
            set { flag = Function.SetFlag(flag, FLAG_PAUSE, value); }
        }

        /// <summary>
        /// Binds a fresh instance. All child systems are found, inactive ones included, then
        /// stopped, cleared and set not to play on awake, so nothing runs until InstantiateParticle
        /// calls Play. An ArcReactor_Controller is added only when the root carries an
        /// ArcReactor_Arc.
        /// </summary>
        internal void Init(ushort id, GameObject gob)
        {
            particleId = id;
            psManager.psDict.TryGetValue(id, out psData);

            gameObject = gob;
            transform = gob.transform;
            particles = gob.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].Stop();
                particles[i].Clear(true);
                particles[i].playOnAwake = false;
            }
            rayArc = gob.GetComponent<ArcReactor_Arc>();
            if (rayArc)
                rayController = gob.AddComponent<ArcReactor_Controller>();
            else
                rayController = null;
        }

        /// <summary>
        /// Clears the per-use state only. The bound GameObject, particle list and psData stay, so a
        /// record taken from the group queue keeps working; InstantiateParticle overwrites
        /// startTime and duration.
        /// </summary>
        internal void Reset()
        {
            ownerId = 0;
            flag = 0;
            owner = null;
            AryIndex = -1;
            endCallback = null;
        }

        /// <summary>
        /// Hides a live instance before it goes back to its group. Reparenting under the manager
        /// means the idle instance no longer follows its former parent and is not destroyed along
        /// with it.
        /// </summary>
        internal void Deactivate()
        {
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    if (particles[i])
                    {
                        particles[i].Stop();
                        particles[i].Clear();
                    }
                }
            }
            if (transform)
            {
                transform.parent = effManager.transform;
            }
            if (gameObject)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Drops every reference, including the GameObject, before the record goes to effectPool.
        /// It does not destroy the GameObject; callers destroy it first or have already lost it.
        /// </summary>
        internal void Clear()
        {
            ownerId = 0;
            particleId = 0;
            psData = null;
            flag = 0;
            owner = null;
            AryIndex = -1;
            gameObject = null;
            transform = null;
            particles = null;
            rayArc = null;
            rayController = null;
            endCallback = null;
        }

        /// <summary>
        /// Destroyed systems are skipped because the Unity null check on each element fails for
        /// them.
        /// </summary>
        internal void Play()
        {
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    if (particles[i])
                    {
                        particles[i].Play();
                    }
                }
            }
        }

        /// <summary>
        /// Stopping and clearing makes the particles vanish at once. The effect stays in
        /// playingEffects with IsPlaying true, so Update still ends it, fires its callback and
        /// recycles it when its duration runs out.
        /// </summary>
        internal void Pause()
        {
            if (!this.IsPaused)
            {
                if (particles != null)
                {
                    for (int i = 0; i < particles.Length; i++)
                    {
                        if (particles[i])
                        {
                            particles[i].Stop();
                            particles[i].Clear();
                        }
                    }
                }
                this.IsPaused = true;
            }
        }

        /// <summary>
        /// Example: startTime 10 and duration 2.5 clear IsPlaying once Time.time reaches 12.5, and
        /// UpdateEffect then ends the effect. A duration of 0 never clears it.
        /// </summary>
        internal void Update()
        {
            if (this.duration > 0f && Time.time >= this.startTime + this.duration)
            {
                this.IsPlaying = false;
            }
        }

        /// <summary>
        /// Only unpaused, non-looping effects on layer 0 are tested. The test uses a sphere with
        /// psData.radius at psData.center, turned into world space by the instance's transform. A
        /// failed test pauses the effect, and nothing here unpauses it.
        /// </summary>
        internal void CheckVisible()
        {
            if (this.psData == null)
            {
                return;
            }

            if (this.IsInScene && !this.IsPaused && !this.IsLoop && transform)
            {
                if (!psChecker.IsVisible(this.transform.TransformPoint(this.psData.center), this.psData.radius))
                {
                    this.Pause();
                }
            }
        }

        /// <summary>
        /// Turns the elapsed time into a frame position at 30 fps and interpolates between
        /// per-frame pixel counts. Example: 0.05 s after start gives 1.5, so iTime is 1 and frac is
        /// 0.5, and the result is halfway between pixels[0] and pixels[1]. Positions below 1 rise
        /// from 0 toward pixels[0]. Once the position reaches frameCount, the last frame's count is
        /// returned.
        /// </summary>
        internal int EstPixelCount()
        {
            if (this.psData == null)
            {
                return 0;
            }

            float time = (Time.time - this.startTime) * Effect.desire_fps;
            time = Mathf.Clamp(time, 0, this.psData.frameCount);
            if (time <= 0f)
                return 0;
            else if (time >= this.psData.frameCount)
                return this.psData.pixels[this.psData.frameCount - 1];

            int iTime = Mathf.FloorToInt(time);
            float frac = time - iTime;
            float beg;
            if (iTime == 0)
                beg = 0;
            else
                beg = this.psData.pixels[iTime - 1];
            return (int)Mathf.Lerp(beg, this.psData.pixels[iTime], frac);
        }

        /// <summary>
        /// The callback is cleared after it runs, so a normal end fires it once. An exception is
        /// logged instead of being thrown, so the stop or update that called this still deactivates
        /// and recycles the effect.
        /// </summary>
        internal void DoEndCallback()
        {
            try
            {
                if (endCallback != null)
                {
                    endCallback();
                    endCallback = null;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    //////////////////////////////////////////////////////////////////
    internal class EffectGroup
    {
        /// <summary>
        /// One group per loaded particle id. It holds the prefab, the prefab's local pose, the
        /// instances now in use and a queue of idle instances.
        /// </summary>
        internal ushort effid;
        internal GameObject prefab;
        internal Vector3 lcPosition;
        internal Quaternion lcRotation;
        internal List<EffectData> used = new List<EffectData>();
        internal Queue<EffectData> pool = new Queue<EffectData>();

        /// <summary>
        /// Base start sizes and delays per particle system. They are read once from the first
        /// instance played, so each later play scales the prefab's values and not the values a
        /// previous play left on a reused instance.
        /// </summary>
        internal float[] psSize;
        internal float[] psDelayTime;

        /// <summary>
        /// Turning off playOnAwake on the prefab's systems means clones do not start when they are
        /// instantiated. The local pose is used when an effect is played with no parent and a zero
        /// position.
        /// </summary>
        internal EffectGroup(ushort id, GameObject aprefab)
        {
            effid = id;
            prefab = aprefab;
            ParticleSystem[] psAry = prefab.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem ps in psAry)
                ps.playOnAwake = false;
            lcPosition = prefab.transform.localPosition;
            lcRotation = prefab.transform.localRotation;
        }

        /// <summary>
        /// Instances in use are detached, destroyed and marked dead but stay in playingEffects; the
        /// next DoEffectsUpdate removes them and stores their records. Idle instances are destroyed
        /// and their records go back to effectPool at once.
        /// </summary>
        internal void OnPrefabResign()
        {
            for (int i = 0; i < used.Count; ++i)
            {
                EffectData data = used[i];
                if (data.IsAttached)
                    data.owner.Deattach(data);
                if (data.gameObject)
                {
                    EffectReferenceHelper eh = data.gameObject.GetComponent<EffectReferenceHelper>();
                    if (eh)
                        eh.isTrigger = false;
                    GameObject.Destroy(data.gameObject);
                }
                data.IsDead = true;
            }
            while (pool.Count > 0)
            {
                EffectData data = pool.Dequeue();
                if (data.gameObject)
                {
                    EffectReferenceHelper eh = data.gameObject.GetComponent<EffectReferenceHelper>();
                    if (eh)
                        eh.isTrigger = false;
                    GameObject.Destroy(data.gameObject);
                }
                data.Clear();
                effectPool.Store(data);
            }
        }
    }

    //////////////////////////////////////////////////////////////////
    internal class ExistsEffects
    {
        /// <summary>
        /// Keyed by particle id. NewUse uses Add, which throws on a duplicate id; Load guards
        /// against this through GetEffect and loadingEffects.
        /// </summary>
        Dictionary<ushort, EffectGroup> effects = new Dictionary<ushort, EffectGroup>();

        internal EffectGroup GetEffect(ushort id)
        {
            EffectGroup egp;
            if (effects.TryGetValue(id, out egp))
            {
                return egp;
            }
            return null;
        }

        /// <summary>
        /// Takes an idle instance from the queue when there is one. If that instance's GameObject
        /// has been destroyed, a new clone is bound to the same record. Otherwise a new clone and a
        /// new record from effectPool are made. Clones are kept across scene loads, and the helper
        /// component gets a back-reference to the record. The method returns null when the id has
        /// no group.
        /// </summary>
        internal EffectData Alloc(ushort id)
        {
            EffectGroup egp;
            if (effects.TryGetValue(id, out egp))
            {
                EffectData effUse = null;
                if (egp.pool.Count > 0)
                {
                    effUse = egp.pool.Dequeue();
                    if (effUse.gameObject == null)
                    {
                        GameObject egpUse = GameObject.Instantiate(egp.prefab) as GameObject;
                        GameObject.DontDestroyOnLoad(egpUse);
                        effUse.Init(id, egpUse);

                        EffectReferenceHelper reference = egpUse.AddComponent<EffectReferenceHelper>();
                        reference.data = effUse;
                    }
                }
                else
                {
                    GameObject egpUse = GameObject.Instantiate(egp.prefab) as GameObject;
                    GameObject.DontDestroyOnLoad(egpUse);
                    effUse = effectPool.New();
                    effUse.Init(id, egpUse);

                    EffectReferenceHelper reference = egpUse.AddComponent<EffectReferenceHelper>();
                    reference.data = effUse;
                }
                if (effUse != null)
                {
                    effUse.Reset();
                    egp.used.Add(effUse);
                }
                return effUse;
            }
            return null;
        }

        internal EffectGroup NewUse(ushort id, GameObject prefab)
        {
            EffectGroup egp = new EffectGroup(id, prefab);
            effects.Add(id, egp);
            return egp;
        }

        /// <summary>
        /// Only for records that will not be reused (dead or discarded): the record leaves the used
        /// list but does not join the idle queue.
        /// </summary>
        internal void RemoveUsed(EffectData effect)
        {
            EffectGroup egp = null;
            if (effects.TryGetValue(effect.particleId, out egp))
            {
                egp.used.Remove(effect);
            }
        }

        /// <summary>
        /// Returns a live record to its group's idle queue. If the group is gone, for example after
        /// Clear or Resign, the record goes to neither list and only a warning is logged.
        /// </summary>
        internal void Release(EffectData effect)
        {
            EffectGroup egp = null;
            if (effects.TryGetValue(effect.particleId, out egp))
            {
                egp.used.Remove(effect);
                egp.pool.Enqueue(effect);
            }
            else
            {
                Debug.LogWarning("release not used effect");
            }
        }

        /// <summary>
        /// Detaches and destroys the instances of every group, idle and in use, then forgets all
        /// groups. Records are not returned to effectPool, and playingEffects is not touched here.
        /// </summary>
        internal void Clear()
        {
            ushort[] particleIds = new ushort[effects.Keys.Count];
            effects.Keys.CopyTo(particleIds, 0);
            for (int i = 0; i < particleIds.Length; i++)
            {
                EffectGroup egp = effects[particleIds[i]];
                foreach (EffectData data in egp.pool)
                {
                    if (data.owner)
                        data.owner.Deattach(data);
                    if (data.gameObject)
                    {
                        EffectReferenceHelper eh = data.gameObject.GetComponent<EffectReferenceHelper>();
                        if (eh)
                            eh.isTrigger = false;
                        GameObject.Destroy(data.gameObject);
                    }
                }
                foreach (EffectData data in egp.used)
                {
                    if (data.owner)
                        data.owner.Deattach(data);
                    if (data.gameObject)
                    {
                        EffectReferenceHelper eh = data.gameObject.GetComponent<EffectReferenceHelper>();
                        if (eh)
                            eh.isTrigger = false;
                        GameObject.Destroy(data.gameObject);
                    }
                }
            }
            effects.Clear();
        }

        /// <summary>
        /// Acts only when the group still holds that exact prefab, so a call for an older prefab
        /// object does not tear down a group built from a newer one.
        /// </summary>
        internal void Resign(ushort psid, GameObject prefab)
        {
            EffectGroup egp;
            if (effects.TryGetValue(psid, out egp) && egp.prefab == prefab)
            {
                egp.OnPrefabResign();
                effects.Remove(psid);
            }
        }
    }

    //////////////////////////////////////////////////////////////////
    internal class LoadEffRes
    {
        /// <summary>
        /// Carries the id into the Load coroutine and the resulting group out of it, since the
        /// coroutine cannot return a value; effgp stays null when loading fails.
        /// </summary>
        internal ushort psid;
        internal EffectGroup effgp;
        internal LoadEffRes(ushort id) { psid = id; }
    }

    ////////////////////////////////////////////////////////
    static ObjectPool<EffectData> effectPool = new ObjectPool<EffectData>(EFFECT_INIT_NUM, EFFECT_POOL_CACHED, null, null);
    /// <summary>
    /// Receives its camera through SetCamera, which Start calls with the main controller's camera.
    /// </summary>
    internal static VisibleChecker psChecker = new VisibleChecker();

    /// <summary>
    /// Defaults to true, but UpdateQuality sets it to false for every quality level.
    /// </summary>
    public static bool isPixelsLimited = true;
    public static bool isVisibleLimited = true;
    /// <summary>
    /// 4 * 1024 * 1024 = 4,194,304 estimated pixels; DoCheckPixels pauses effects when the sum goes
    /// over this.
    /// </summary>
    public static int maxFilledPixels = 4 * 1024 * 1024;

    /// <summary>
    /// Shared by all callers. playingEffects, by contrast, belongs to the single manager instance
    /// that effManager returns.
    /// </summary>
    static ExistsEffects allEff = new ExistsEffects();
    /// <summary>
    /// Holds one event per id whose load is in progress; later Load calls for the same id wait on
    /// it instead of allocating the asset again.
    /// </summary>
    static Dictionary<ushort, CoroutineMgr.CoroutineEvent> loadingEffects = new Dictionary<ushort, CoroutineMgr.CoroutineEvent>();

    IndexArray<EffectData> playingEffects = new IndexArray<EffectData>(EFFECT_INIT_NUM, EFFECT_GROW_ADD);
    /// <summary>
    /// Scratch list of effects that UpdateEffect marks for removal; they are taken out after
    /// IterateAll finishes, so playingEffects is not changed during the walk.
    /// </summary>
    List<EffectData> effs = new List<EffectData>();
    /// <summary>
    /// The delegates are cached in Start, so Update does not make a new delegate from a method
    /// group each frame.
    /// </summary>
    IndexArray<EffectData>.IterateDo _updateEffect;

    IndexArray<EffectData>.IterateDo _checkVisible;

    /// <summary>
    /// deadTime is the effect's scheduled end, startTime + duration. Compare orders by ascending
    /// deadTime, so effects that would end soonest come first.
    /// </summary>
    internal class EffectCost
    {
        internal float deadTime;
        internal int pixelCost;
        internal EffectData data;
        internal EffectCost(float dt, int pxcost, EffectData eff) { deadTime = dt; pixelCost = pxcost; data = eff; }
        internal static int Compare(EffectCost a, EffectCost b)
        {
            if (a.deadTime < b.deadTime) return -1; else if (a.deadTime > b.deadTime) return 1; else return 0;
        }
    }
    List<EffectCost> effcost = new List<EffectCost>();
    IndexArray<EffectData>.IterateSum _checkPixels;

    ////////////////////////////////////////////////////////
    public static void SetCamera(Camera sceCam)
    {
        psChecker.Reset(sceCam);
    }

    /// <summary>
    /// Low and Medium turn on visibility culling, and every other level turns it off. The pixel
    /// budget is turned off in all cases.
    /// </summary>
    public static void UpdateQuality(EQuality quality)
    {
        switch (quality)
        {
            case EQuality.Low:
                isVisibleLimited = true;
                isPixelsLimited = false;
                break;
            case EQuality.Medium:
                isVisibleLimited = true;
                isPixelsLimited = false;
                break;
            default:
                isVisibleLimited = false;
                isPixelsLimited = false;
                break;
        }
    }

    /// <summary>
    /// Instances are destroyed first. StopAllEffects then still fires the end callbacks of effects
    /// that were playing and empties playingEffects, and finally every particle asset is unloaded.
    /// </summary>
    public static void ClearAllData()
    {
        allEff.Clear();
        StopAllEffects();
        psManager.UnloadAll();
    }

    ////////////////////////////////////////////////////
    static IEnumerator Load(LoadEffRes res)
    {
        res.effgp = allEff.GetEffect(res.psid);
        if (res.effgp != null)
        {
            psManager.UseAssetNow(res.psid);
            yield break;
        }

        CoroutineMgr.CoroutineEvent evt = null;
        if (loadingEffects.TryGetValue(res.psid, out evt))
        {
            yield return evt;
            res.effgp = allEff.GetEffect(res.psid);
            if (res.effgp != null)
            {
                psManager.UseAssetNow(res.psid);
            }
            yield break;
        }
        evt = CommonResources.eventPool.New();
        loadingEffects.Add(res.psid, evt);

        // Filled in by AllocAsset; the asset is read only after the allocation has been yielded
        // on.
        AssetManager<ushort, GameObject>.AllocAssetResult loadres = new AssetManager<ushort, GameObject>.AllocAssetResult();
        yield return psManager.AllocAsset(res.psid, ResAllocKind.OnDemand, loadres, OnPrefabResign, null);
        GameObject prefab = loadres.result.asset;
        if (prefab != null)
        {
            res.effgp = allEff.NewUse(res.psid, prefab);
        }

        loadingEffects.Remove(res.psid);

        yield return null;
        evt.TriggerAll();
        evt.Reset();
        CommonResources.eventPool.Store(evt);
    }

    /// <summary>
    /// Called by the asset manager with the key and prefab; it forwards them to allEff.Resign.
    /// </summary>
    static void OnPrefabResign(AssetManager<ushort, GameObject>.AssetResource res)
    {
        ushort psid = res.key;
        GameObject prefab = res.asset;
        allEff.Resign(psid, prefab);
    }

    #region public functions: Play
    /// <summary>
    /// With modelPart.flag 0 the effect plays once at the model's position, not attached. Otherwise
    /// one instance is placed on each bone that exists and is selected in modelPart, and each is
    /// attached to the model's effAttach.
    /// </summary>
    public static void Play(ushort particleId, bool loop, ModelController model, ParticlePart modelPart,
        float scale = 1.0f,
        float speed = 1.0f,
        float lifeTime = 0.0f,
        float startDelay = 0.0f,
        EndCallback callback = null,
        uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, 0, Vector3.zero, Vector3.zero, Vector3.one, scale, speed, lifeTime, startDelay, false, null, null, model, modelPart, callback, ownerId));
    }

    /// <summary>
    /// No parent. A zero position places the instance at the prefab's local pose and ignores
    /// rotation; any other position is used as the world position and rotation.
    /// </summary>
    public static void Play(ushort particleId, bool loop = false, int layer = 0, Vector3 position = default(Vector3), Vector3 rotation = default(Vector3),
        float scale = 1.0f,
        float speed = 1.0f,
        float lifeTime = 0.0f,
        float startDelay = 0.0f,
        EndCallback callback = null,
        uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, layer, position, rotation, Vector3.one, scale, speed, lifeTime, startDelay, false, null, null, null, default(ParticlePart), callback, ownerId));
    }

    /// <summary>
    /// Parented play. A null parent plays nothing, because needTransform is true with no
    /// belongTransform, and the callback fires at once.
    /// </summary>
    public static void Play(ushort particleId, bool loop, Transform parent,
        Vector3 position = default(Vector3),
        Vector3 rotation = default(Vector3),
        float scale = 1.0f,
        float speed = 1.0f,
        float lifeTime = 0.0f,
        float startDelay = 0.0f,
        EndCallback callback = null,
        uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, 0, position, rotation, Vector3.one, scale, speed, lifeTime, startDelay, true, parent, null, null, default(ParticlePart), callback, ownerId));
    }

    /// <summary>
    /// Drives an arc from one transform to the other. It is looping, so it runs until lifeTime
    /// passes or Stop is called; with lifeTime 0 only Stop ends it.
    /// </summary>
    public static void Play(ushort particleId, Transform from, Transform to, float lifeTime = 0f, float startDelay = 0f, uint ownerId = 0u)
    {
        if (from == null || to == null)
            return;
        CoroutineMgr.StartCoroutineEx(Play(particleId, true, 0, Vector3.zero, Vector3.zero, Vector3.one, 1.0f, 1.0f, lifeTime, startDelay, true, from, to, null, default(ParticlePart), null, ownerId));
    }

    public static void Play(ushort particleId, bool loop, int layer, Transform parent,
        Vector3 position,
        Vector3 rotation,
        float scale = 1.0f,
        float speed = 1.0f,
        float lifeTime = 0.0f,
        float startDelay = 0.0f,
        EndCallback callback = null,
        uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, layer, position, rotation, Vector3.one, scale, speed, lifeTime, startDelay, true, parent, null, null, default(ParticlePart), callback, ownerId));
    }

    public static void Play(ushort particleId, bool loop, int layer, Transform belongTransform, float scale = 1f, float startDelay = 0f, uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, layer, Vector3.zero, Vector3.zero, Vector3.one, scale, 1f, 0f, startDelay, true, belongTransform, null, null, default(ParticlePart), null, ownerId));
    }

    public static void Play(ushort particleId, bool loop, int layer, Transform belongTransform, Vector3 offsetPosition, uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, layer, offsetPosition, Vector3.zero, Vector3.one, 1f, 1f, 0f, 0f, true, belongTransform, null, null, default(ParticlePart), null, ownerId));
    }

    public static void Play(ushort particleId, bool loop, int layer, Vector3 transScale, Transform belongTransform, float scale = 1f, float startDelay = 0f, uint ownerId = 0u)
    {
        CoroutineMgr.StartCoroutineEx(Play(particleId, loop, layer, Vector3.zero, Vector3.zero, transScale, scale, 1f, 0f, startDelay, true, belongTransform, null, null, default(ParticlePart), null, ownerId));
    }

    /// <summary>
    /// Loads the prefab ahead of time so a later Play does not have to wait for it. Id 0 and failed
    /// loads are ignored.
    /// </summary>
    public static IEnumerator PreLoad(ushort particleId)
    {
        if (particleId == 0)
            yield break;
        EffectGroup egp = allEff.GetEffect(particleId);
        if (egp != null)
        {
            psManager.UseAssetNow(particleId);
        }
        else
        {
            LoadEffRes lres = new LoadEffRes(particleId);
            yield return Load(lres);
            if (lres.effgp == null)
                yield break;
            egp = lres.effgp;
        }
    }

    /// <summary>
    /// Returns null until the id has been loaded.
    /// </summary>
    public static GameObject GetPrefab(ushort particleId)
    {
        EffectGroup egp = allEff.GetEffect(particleId);
        return egp == null ? null : egp.prefab;
    }

    /// <summary>
    /// Id 0 and a failed load both fire the callback at once, so a caller waiting on it is not left
    /// hanging.
    /// </summary>
    static IEnumerator Play(ushort particleId, bool loop, int layer, Vector3 position, Vector3 rotation, Vector3 transScale,
        float scale,
        float speed,
        float lifeTime,
        float startDelay,
        bool needTransform,
        Transform belongTransform,
        Transform targetTransform,
        ModelController model, ParticlePart modelPart,
        EndCallback callback,
        uint ownerId)
    {
        if (particleId == 0)
        {
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        EffectGroup egp = allEff.GetEffect(particleId);
        if (egp != null)
        {
            psManager.UseAssetNow(particleId);
        }
        else
        {
            LoadEffRes lres = new LoadEffRes(particleId);
            yield return Load(lres);
            if (lres.effgp == null)
            {
                if (callback != null)
                {
                    callback();
                }
                yield break;
            }
            egp = lres.effgp;
        }

        // Stays null unless a branch plays something, in which case the callback below is called
        // at once.
        EffectData data = null;
        // When several bones are selected, each gets its own instance, and each instance carries
        // the same callback. data keeps only the last one, so only that instance receives ownerId.
        if (model != null)
        {
            if (modelPart.flag == 0)
            {
                data = InstantiateParticle(egp, particleId, null, null, model.transform.position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
            }
            else
            {
                if (model.bone_Body != null && modelPart.Body)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_Body, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_Head != null && modelPart.Head)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_Head, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_MainHandWeapon != null && modelPart.Weapon)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_MainHandWeapon, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_Floor != null && modelPart.Floor)
                {
                    // The floor instance ignores the requested rotation and always uses Euler(-90,
                    // 0, 0).
                    data = InstantiateParticle(egp, particleId, model.bone_Floor, null, position, loop, layer, Vector3.left * 90, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_LeftHand != null && modelPart.LeftHand)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_LeftHand, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_RightHand != null && modelPart.RightHand)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_RightHand, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_LeftFoot != null && modelPart.LeftFoot)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_LeftFoot, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
                if (model.bone_RightFoot != null && modelPart.RightFoot)
                {
                    data = InstantiateParticle(egp, particleId, model.bone_RightFoot, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
                    model.effAttach.Attach(data);
                }
            }
        }
        else if (belongTransform != null)
        {
            data = InstantiateParticle(egp, particleId, belongTransform, targetTransform, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
            // Adds an AttachedEffects component to the parent only if it has none, then registers
            // the instance with it.
            AttachedEffects attach = NGUITools.AddMissingComponent<AttachedEffects>(belongTransform.gameObject);
            attach.Attach(data);
        }
        else if (!needTransform)
        {
            data = InstantiateParticle(egp, particleId, null, null, position, loop, layer, rotation, transScale, scale, speed, lifeTime, startDelay, callback);
        }

        if (data != null)
        {
            if (data.gameObject && ownerId != 0)
            {
                data.ownerId = ownerId;
            }
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Returns null when the id has no group or the instance's GameObject is gone. Placement: with
    /// a parent, offset, rotation and transScale are local. With no parent, a non-zero offset is a
    /// world position. Otherwise the prefab's local pose is used, and transScale and rotation are
    /// ignored.
    /// </summary>
    static EffectData InstantiateParticle(EffectGroup egp, ushort particleId, Transform belongTransform, Transform targetTransform, Vector3 offsetPosition, bool loop, int layer, Vector3 rotation, Vector3 transScale, float scale, float speed, float lifeTime, float startDelay, EndCallback callback)
    {
        EffectData uniEff = allEff.Alloc(particleId);
        if (uniEff == null || uniEff.gameObject == null)
            return null;

        uniEff.startTime = Time.time;
        Transform tran = uniEff.transform;
        if (belongTransform)
        {
            tran.parent = belongTransform;
            tran.localPosition = offsetPosition;
            tran.localRotation = Quaternion.Euler(rotation);
            tran.localScale = transScale;
        }
        else if (offsetPosition != Vector3.zero)
        {
            tran.position = offsetPosition;
            tran.rotation = Quaternion.Euler(rotation);
        }
        else
        {
            tran.localPosition = egp.lcPosition;
            tran.localRotation = egp.lcRotation;
        }

        uniEff.gameObject.SetActive(true);

        ArcReactor_Arc rayArc = uniEff.rayArc;
        if (rayArc && belongTransform && targetTransform)
        {
            // The arc controller is driven only when the instance has an arc and both endpoints
            // were given.
            uniEff.rayController.Play(belongTransform.gameObject, targetTransform.gameObject);
        }

        ParticleSystem[] psAry = uniEff.particles;
        // Cached from the first instance played, whose values still match the prefab, because Init
        // does not change size or delay.
        if (egp.psSize == null)
        {
            egp.psSize = new float[psAry.Length];
            for (int i = 0; i < psAry.Length; ++i)
            {
                egp.psSize[i] = psAry[i].startSize;
            }
        }
        if (egp.psDelayTime == null)
        {
            egp.psDelayTime = new float[psAry.Length];
            for (int i = 0; i < psAry.Length; ++i)
            {
                egp.psDelayTime[i] = psAry[i].startDelay;
            }
        }
        // Example: base size 0.5 with scale 2 gives 1.0, and a base delay of 0.2 with startDelay 1
        // gives 1.2. Because the base arrays are used, repeated plays do not compound.
        for (int i = 0; i < psAry.Length; i++)
        {
            psAry[i].Stop();
            psAry[i].Clear(true);
            psAry[i].startSize = egp.psSize[i] * scale;
            psAry[i].playbackSpeed = speed;
            psAry[i].startDelay = egp.psDelayTime[i] + startDelay;
            psAry[i].gameObject.layer = layer;
        }
        // Only direct children of the root are set here; deeper objects get the layer only if they
        // hold one of the particle systems above.
        for (int i = 0; i < tran.childCount; ++i)
            tran.GetChild(i).gameObject.layer = layer;

        uniEff.IsLoop = loop;
        // Looping effects never get the callback. For one-shot effects, a lifeTime of 0 becomes
        // the longest startDelay + startLifetime over all systems. Example: systems with (1.2 + 2)
        // and (0 + 3) give 3.2 seconds. Neither speed nor scale is taken into account.
        if (!loop)
        {
            if (callback != null)
            {
                uniEff.endCallback += callback;
            }

            if (lifeTime == 0)
            {
                lifeTime = 0.0f;
                for (int i = 0; i < psAry.Length; i++)
                {
                    lifeTime = Mathf.Max(lifeTime, psAry[i].startDelay + psAry[i].startLifetime);
                }
            }
        }

        uniEff.duration = lifeTime;

        for (int i = 0; i < psAry.Length; i++)
        {
            psAry[i].loop = loop;
            psAry[i].Play();
        }

        uniEff.IsPlaying = true;
        // Only layer-0 effects are counted as in the scene, which makes them eligible for
        // visibility culling and budget pausing.
        uniEff.IsInScene = layer == 0;

        effManager.playingEffects.Add(uniEff);

        return uniEff;
    }
    #endregion

    #region public functions: Stop
    /// <summary>
    /// The caller must take the effect out of playingEffects itself. Dead records, whose instance
    /// was destroyed, go straight to effectPool without a callback. Live ones fire their callback,
    /// are hidden and go back to their group's idle queue.
    /// </summary>
    void InternalStop(EffectData effect)
    {
        if (effect.IsAttached)
        {
            effect.owner.Deattach(effect);
        }
        if (effect.IsDead)
        {
            allEff.RemoveUsed(effect);
            effect.Clear();
            effectPool.Store(effect);
        }
        else
        {
            effect.DoEndCallback();
            effect.Deactivate();
            allEff.Release(effect);
        }
    }

    /// <summary>
    /// Stops every effect first and then empties the array in one step, instead of removing effects
    /// one at a time during the iteration.
    /// </summary>
    public static void StopAllEffects()
    {
        effManager.playingEffects.IterateAll(effManager.InternalStop);
        effManager.playingEffects.Clear();
    }

    /// <summary>
    /// The InArray check makes a second Stop on the same record do nothing, so the record is not
    /// queued in its group twice.
    /// </summary>
    public static void Stop(EffectData effect)
    {
        if (effManager.playingEffects.InArray(effect))
        {
            effManager.playingEffects.Remove(effect);
            effManager.InternalStop(effect);
        }
    }

    /// <summary>
    /// Stops only the first matching effect. A null transform matches any parent; otherwise the
    /// instance's direct parent must be that transform.
    /// </summary>
    public static void Stop(ushort particleId, Transform beloneTransform = null)
    {
        EffectData theOne = null;
        for (int i = 0; i < effManager.playingEffects.Count; ++i)
        {
            if (effManager.playingEffects[i].particleId == particleId)
            {
                if (beloneTransform == null || effManager.playingEffects[i].transform.parent == beloneTransform)
                {
                    theOne = effManager.playingEffects[i];
                    break;
                }
            }
        }
        if (theOne != null)
        {
            effManager.playingEffects.Remove(theOne);
            effManager.InternalStop(theOne);
        }
    }
    #endregion

    /// <summary>
    /// For each live, playing effect whose ownerId equals any of the given ids, every particle
    /// system's GameObject is collected. The break stops an effect from being added twice when the
    /// ids repeat.
    /// </summary>
    public static GameObject[] GetEffectsByOwnerId(params uint[] onwerIdAy)
    {
        List<GameObject> gobs = new List<GameObject>();
        EffectData data;
        for (int i = 0; i < effManager.playingEffects.Count; ++i)
        {
            data = effManager.playingEffects[i];
            if (!data.IsPlaying || !data.gameObject)
                continue;
            for (int j = 0; j < onwerIdAy.Length; j++)
            {
                if (onwerIdAy[j] == data.ownerId)
                {
                    for (int k = 0; k < data.particles.Length; k++)
                    {
                        gobs.Add(data.particles[k].gameObject);
                    }
                    break;
                }
            }
        }
        return gobs.ToArray();
    }

    void CheckVisible(EffectData effect)
    {
        effect.CheckVisible();
    }

    /// <summary>
    /// Paused effects count for nothing. Of the rest, only non-looping layer-0 effects become pause
    /// candidates; looping and off-layer effects still add to the sum.
    /// </summary>
    int CheckPixels(EffectData data, int sum)
    {
        if (!data.IsPaused)
        {
            int p = data.EstPixelCount();
            sum += p;
            if (data.IsInScene && !data.IsLoop)
            {
                EffectCost ec = new EffectCost(data.startTime + data.duration, p, data);
                effcost.Add(ec);
            }
        }
        return sum;
    }

    /// <summary>
    /// Example: a sum of 5,000,000 is 805,696 over the budget. Candidates are paused in order of
    /// earliest end until their pixel costs cover that excess. If the candidates do not cover it,
    /// all of them are paused.
    /// </summary>
    void DoCheckPixels()
    {
        effcost.Clear();
        int sum = playingEffects.Sum(_checkPixels);
        if (sum > maxFilledPixels)
        {
            effcost.Sort(EffectCost.Compare);
            sum -= maxFilledPixels;
            for (int i = 0; i < effcost.Count; ++i)
            {
                EffectCost ec = effcost[i];
                ec.data.Pause();
                sum -= ec.pixelCost;
                if (sum <= 0)
                    break;
            }
        }
    }

    /// <summary>
    /// Callbacks and deactivation happen during the iteration, but removal from playingEffects
    /// waits until DoEffectsUpdate has finished the walk.
    /// </summary>
    void UpdateEffect(EffectData effect)
    {
        if (effect.IsDead)
        {
            effs.Add(effect);
        }
        else if (effect.IsPlaying)
        {
            effect.Update();
            if (effect.IsPlaying == false)
            {
                effect.DoEndCallback();
                effect.Deactivate();
                effs.Add(effect);
            }
        }
    }

    /// <summary>
    /// Dead records go to effectPool. Ended live ones go back to their group's idle queue after
    /// being detached from their owner.
    /// </summary>
    void DoEffectsUpdate()
    {
        effs.Clear();
        playingEffects.IterateAll(_updateEffect);
        for (int i = 0; i < effs.Count; ++i)
        {
            EffectData effect = effs[i];
            playingEffects.Remove(effect);
            if (effect.IsAttached)
            {
                effect.owner.Deattach(effect);
            }
            if (effect.IsDead)
            {
                allEff.RemoveUsed(effect);
                effect.Clear();
                effectPool.Store(effect);
            }
            else
            {
                allEff.Release(effect);
            }
        }
    }

    /// <summary>
    /// Visibility culling runs before the pixel budget, so effects that were just paused are left
    /// out of the sum. Ending and recycling run last.
    /// </summary>
    void Update()
    {
        if (isVisibleLimited)
        {
            playingEffects.IterateAll(_checkVisible);
        }
        if (isPixelsLimited)
        {
            DoCheckPixels();
        }
        DoEffectsUpdate();
    }

    /// <summary>
    /// Runs before this manager's first Update, so the cached delegates and the camera are set by
    /// the time Update uses them.
    /// </summary>
    void Start()
    {
        SetCamera(CameraController.Inst.camera);
        _checkVisible = CheckVisible;
        _updateEffect = UpdateEffect;
        _checkPixels = CheckPixels;
    }

    /// <summary>
    /// Returns a copy of the ids, so later changes to psDict do not affect it.
    /// </summary>
    public static ushort[] GetPSDKeys()
    {
        ushort[] psds = new ushort[psManager.psDict.Keys.Count];
        psManager.psDict.Keys.CopyTo(psds, 0);
        return psds;
    }


    /// <summary>
    /// Discards a record outright: it is detached, removed from the playing and used lists, cleared
    /// and stored. No callback fires, and the GameObject is neither hidden nor destroyed here.
    /// </summary>
    public static void RestoreData(EffectData data)
    {
        if (data == null)
        {
            return;
        }
        if (data.owner)
        {
            data.owner.Deattach(data);
        }
        Effect.effManager.playingEffects.Remove(data);
        Effect.allEff.RemoveUsed(data);
        data.Clear();
        Effect.effectPool.Store(data);
    }
}
