/*
 * Caches loaded assets by key, counts the users of each one and evicts entries when an estimated
 * total cost exceeds maxAssetCost. AllocAsset either reuses a cached entry, waits for a load of
 * the same key that is already running, or runs the subclass's GetAssetLoader coroutine and files
 * the result in one of three lists by alloc kind. Each list is kept in recency order: use moves an
 * entry to the back, and a release down to zero users moves it to the front, so eviction scans
 * from the front. Every mean_fps frames, Update first drops entries with no users, then entries
 * that are stale by frame age. Pools recycle load results, entries and events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ResourceManagement
{

    public class AssetManager<TKey,TAsset> : MonoBehaviourEx where TAsset : Object
    {
        private const int init_load_res = 100;
        private const int max_load_cache = 200;
        private const int init_asset = 100;
        private const int max_asset_cache = 200;
        /// <summary>
        /// An entry must go unused for more than this many frames before CheckLastUsedAsset may
        /// evict it.
        /// </summary>
        private const int min_alive_frame = 30;
        /// <summary>
        /// Update runs the eviction check once every this many frames.
        /// </summary>
        private const int mean_fps = 30;

        /// <summary>
        /// Budget for totalcost. It defaults to 0, so until it is set, any cached cost makes Update
        /// try to evict.
        /// </summary>
        public int maxAssetCost {get;set;}

        /// <summary>
        /// One recency list per alloc kind. Each AssetResource sits in the list that matches its
        /// allocKind and keeps its own node, so moves and removals need no search.
        /// </summary>
        private DbLinkedList<AssetResource> fixedList = new DbLinkedList<AssetResource>();
        private DbLinkedList<AssetResource> ondemandList = new DbLinkedList<AssetResource>();
        private DbLinkedList<AssetResource> disposableList = new DbLinkedList<AssetResource>();

        /// <summary>
        /// Holds finished loads only; loadingAssets holds the event of each load still running, so
        /// a second caller for that key waits instead of loading it again.
        /// </summary>
        protected Dictionary<TKey, AssetResource> allocAssets = new Dictionary<TKey, AssetResource>();
        private Dictionary<TKey, CoroutineMgr.CoroutineEvent> loadingAssets = new Dictionary<TKey, CoroutineMgr.CoroutineEvent>();

        private ObjectPool<AssetLoadResult> poolLoadRes = new ObjectPool<AssetLoadResult>(init_load_res, max_load_cache);
        private ObjectPool<AssetResource> poolRes = new ObjectPool<AssetResource>(init_asset, max_asset_cache);

        /// <summary>
        /// nowframe counts Update calls and stamps lastUsedFrame; totalcost is the sum of
        /// EstimateAssetCost over cached entries; checktick counts frames up to mean_fps.
        /// </summary>
        private int nowframe = 0;
        private int totalcost = 0;
        private int checktick = 0;
        /// <summary>
        /// Taken from the shared event pool on first use; AllocAsset calls TriggerOne on it after
        /// each load ends.
        /// </summary>
        private CoroutineMgr.CoroutineEvent _asyncEvt;
        private CoroutineMgr.CoroutineEvent asyncEvt
        {
            get
            {
                if(_asyncEvt == null)
                {
                    _asyncEvt = CommonResources.eventPool.New();
                }
                return _asyncEvt;
            }
        }

        /// <summary>
        /// Shared entry with no asset, handed out whenever a load fails; its isValid is false.
        /// </summary>
        private AssetResource failedRes = new AssetResource();

        /// <summary>
        /// Subclasses return a coroutine that fills ldres with asset, allocType and isOK. Returning
        /// null makes AllocAsset report failure without waiting.
        /// </summary>
        protected virtual IEnumerator GetAssetLoader(TKey key, AssetLoadResult ldres, object parameter = null)
        {
            return null;
        }

        /// <summary>
        /// totalcost adds this value when an entry is loaded and subtracts it when the entry is
        /// evicted, so it must give the same result for the same key and asset both times. With the
        /// default of 1, maxAssetCost works as a maximum entry count.
        /// </summary>
        protected virtual int EstimateAssetCost(TKey key,TAsset asset)
        {
            return 1;
        }

        /// <summary>
        /// For a cached key, this may raise the entry's kind, adds one user, stamps the frame,
        /// registers the resign callback and moves the entry to the back of its list. It returns
        /// false when the key is not cached.
        /// </summary>
        protected bool UseLoadedAsset(TKey key, ResAllocKind allocKind, out AssetResource assetResource, OnAssetResign dlgResign)
        {
            if (allocAssets.TryGetValue(key, out assetResource))
            {
                // Kinds only move upward. A Fixed request always upgrades; an OnDemand request
                // upgrades only a Disposable entry; a Disposable request never changes the kind.
                // Example: an entry held as Fixed and requested as Disposable stays Fixed.
                if (allocKind != assetResource.allocKind)
                {
                    ResAllocKind oldKind = assetResource.allocKind;
                    switch (allocKind)
                    {
                        case ResAllocKind.Fixed:
                            assetResource.allocKind = allocKind;
                            break;
                        case ResAllocKind.OnDemand:
                            if (assetResource.allocKind == ResAllocKind.Disposable)
                            {
                                assetResource.allocKind = allocKind;
                            }
                            break;
                    }
                    // The node must move to the list of the new kind, or eviction would scan the
                    // entry under its old kind.
                    if (oldKind != assetResource.allocKind)
                    {
                        GetKindList(oldKind).Remove(assetResource.node);
                        assetResource.node = GetKindList(assetResource.allocKind).PushBack(assetResource);
                    }
                }

                // Each successful allocation adds a user; the caller is expected to balance it
                // with ReleaseAsset.
                assetResource.usedCount++;
                assetResource.lastUsedFrame = nowframe;
                if(dlgResign != null)
                {
                    assetResource.register(dlgResign);
                }
                switch (assetResource.allocKind)
                {
                    case ResAllocKind.Fixed:
                        fixedList.MoveBack(assetResource.node);
                        break;
                    case ResAllocKind.OnDemand:
                        ondemandList.MoveBack(assetResource.node);
                        break;
                    case ResAllocKind.Disposable:
                        disposableList.MoveBack(assetResource.node);
                        break;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Coroutine whose result arrives in allocRes.result; each path that finishes sets it to a
        /// cached entry or to failedRes.
        /// </summary>
        public IEnumerator AllocAsset(TKey key, ResAllocKind rkd, AllocAssetResult allocRes,OnAssetResign dlgResign = null, object parameter = null)
        {
            AssetResource assetResource = null;
            if (UseLoadedAsset(key, rkd, out assetResource,dlgResign))
            {
                allocRes.result = assetResource;
                yield break;
            }

            CoroutineMgr.CoroutineEvent evt = null;
            // Another AllocAsset is already loading this key, so this one waits for that load's
            // event and then reuses the entry, or gets failedRes if that load failed.
            if (loadingAssets.TryGetValue(key, out evt))
            {
                yield return evt;
                if (UseLoadedAsset(key, rkd, out assetResource,dlgResign))
                {
                    allocRes.result = assetResource;
                }
                else
                {
                    allocRes.result = failedRes;
                }
                yield break;
            }

            //异步加载
            AssetLoadResult ldres = poolLoadRes.New();
            // A null loader means the key cannot be loaded, and the unused load result goes
            // straight back to its pool.
            IEnumerator loader = GetAssetLoader(key, ldres,parameter);
            if (loader == null)
            {
                allocRes.result = failedRes;
                ldres.Reset();
                poolLoadRes.Store(ldres);
                yield break;
            }
            // The event is registered before the first yield, so concurrent callers for this key
            // find it at the loadingAssets check.
            evt = CommonResources.eventPool.New();
            loadingAssets.Add(key, evt);
            yield return loader;

            if (ldres.isOK)
            {
                assetResource = poolRes.New();
                assetResource.allocKind = rkd;
                assetResource.allocType = ldres.allocType;
                assetResource.usedCount = 1;
                assetResource.lastUsedFrame = nowframe;
                assetResource.key = key;
                assetResource.asset = ldres.asset;

                // Cost is counted once here, at load, and not again on reuse.
                totalcost += EstimateAssetCost(key, ldres.asset);
                
                if (dlgResign != null)
                {
                    assetResource.register(dlgResign);
                }

                switch (rkd)
                {
                    case ResAllocKind.Fixed:
                        assetResource.node = fixedList.PushBack(assetResource);
                        break;
                    case ResAllocKind.OnDemand:
                        assetResource.node = ondemandList.PushBack(assetResource);
                        break;
                    case ResAllocKind.Disposable:
                        assetResource.node = disposableList.PushBack(assetResource);
                        break;
                }
                allocAssets.Add(key, assetResource);
                allocRes.result = assetResource;
            }
            else
            {
                allocRes.result = failedRes;
            }
            // The key leaves loadingAssets before the waiters are released, so their
            // UseLoadedAsset call finds the new entry and any later caller goes straight to the
            // cache.
            loadingAssets.Remove(key);
            asyncEvt.TriggerOne();
            ldres.Reset();
            poolLoadRes.Store(ldres);

            // Waiters are released one frame after the result is cached; the event is then reset
            // and returned to the shared pool.
            yield return null;
            evt.TriggerAll();
            evt.Reset();
            CommonResources.eventPool.Store(evt);
        }
        

        /// <summary>
        /// Drops one user. At zero users the entry moves to the front of its list, where
        /// CheckUnusedAsset looks first, but it stays cached until evicted. An unknown key is
        /// ignored.
        /// </summary>
        public void ReleaseAsset(TKey key, OnAssetResign dlgResign = null)
        {
            AssetResource assetResource = null;

            if (allocAssets.TryGetValue(key, out assetResource))
            {
                assetResource.usedCount--;
                assetResource.lastUsedFrame = nowframe;
                if (dlgResign != null)
                {
                    assetResource.unregister(dlgResign);
                }
                if (assetResource.usedCount <= 0)
                {
                    switch (assetResource.allocKind)
                    {
                        case ResAllocKind.Fixed:
                            fixedList.MoveFront(assetResource.node);
                            break;
                        case ResAllocKind.OnDemand:
                            ondemandList.MoveFront(assetResource.node);
                            break;
                        case ResAllocKind.Disposable:
                            disposableList.MoveFront(assetResource.node);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Any kind other than Fixed or OnDemand, including None, maps to disposableList.
        /// </summary>
        private DbLinkedList<AssetResource> GetKindList(ResAllocKind kind)
        {
            switch (kind)
            {
                case ResAllocKind.Fixed:
                    return fixedList;
                case ResAllocKind.OnDemand:
                    return ondemandList;
                default:
                    return disposableList;
            }
        }

        /// <summary>
        /// Refreshes recency without changing usedCount, which delays eviction by frame age.
        /// </summary>
        public void UseAssetNow(TKey key)
        {
            AssetResource assetResource = null;
            if (allocAssets.TryGetValue(key, out assetResource))
            {
                assetResource.lastUsedFrame = nowframe;
                switch (assetResource.allocKind)
                {
                    case ResAllocKind.Fixed:
                        fixedList.MoveBack(assetResource.node);
                        break;
                    case ResAllocKind.OnDemand:
                        ondemandList.MoveBack(assetResource.node);
                        break;
                    case ResAllocKind.Disposable:
                        disposableList.MoveBack(assetResource.node);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Starting from the front, evicts entries with no users until totalcost is at most
        /// maxAssetCost. It stops at the first entry that still has users, because released entries
        /// gather at the front.
        /// </summary>
        void CheckUnusedAsset(DbLinkedList<AssetResource> list)
        {
            DbLinkedList<AssetResource>.ListNode n = list.First;
            while (list.IsValid(n) && totalcost > maxAssetCost)
            {
                AssetResource assetResource = n.data;
                if (assetResource.usedCount > 0)
                {
                    break;
                }
                
                // The next node is read before this one is removed from the list.
                DbLinkedList<AssetResource>.ListNode wn = n;
                n = n.next;
                allocAssets.Remove(assetResource.key);
                totalcost -= EstimateAssetCost(assetResource.key,assetResource.asset);
                // Clear runs the resign callbacks and unloads the asset before the entry returns
                // to the pool.
                assetResource.Clear();
                poolRes.Store(assetResource);
                list.Remove(wn);
            }
        }

        /// <summary>
        /// Starting from the front, evicts entries whatever their usedCount, until totalcost is at
        /// most maxCost, and stops at the first entry used within min_alive_frame frames. Example:
        /// at nowframe 100, an entry last used at frame 70 stops the scan (100 &lt;= 100), while
        /// one used at frame 69 is evicted.
        /// </summary>
        void CheckLastUsedAsset(DbLinkedList<AssetResource> list, int maxCost, TKey excludeKey = default(TKey))
        {
            DbLinkedList<AssetResource>.ListNode n = list.First;

            while (list.IsValid(n) && totalcost > maxCost)
            {
                AssetResource assetResource = n.data;
                if (nowframe <= assetResource.lastUsedFrame + min_alive_frame)
                {
                    break;
                }
                DbLinkedList<AssetResource>.ListNode wn = n;
                n = n.next;

                // The exclusion check runs only when default(TKey) is non-null, that is for
                // value-type keys; an excludeKey equal to the default then excludes nothing. A
                // skipped entry stays cached and the scan moves past it.
                if (default(TKey) != null)
                {
                    if (!excludeKey.Equals(default(TKey)) && assetResource.key.Equals(excludeKey))
                    {
                        Debug.LogError("Exclude " + excludeKey);
                        continue;
                    }
                }
                allocAssets.Remove(assetResource.key);
                totalcost -= EstimateAssetCost(assetResource.key, assetResource.asset);
                assetResource.Clear();
                poolRes.Store(assetResource);
                list.Remove(wn);
            }
        }
        

        /// <summary>
        /// Advances nowframe on every frame. Every mean_fps frames it runs the cascade: unused
        /// disposable, on-demand and then fixed entries, followed by stale disposable and then
        /// on-demand entries. It stops as soon as the cost fits, and the age pass never evicts
        /// fixed entries.
        /// </summary>
        protected void Update()
        {
            ++nowframe;

            ++checktick;
            if (checktick == mean_fps)
            {
                checktick = 0;

                if (totalcost > maxAssetCost)
                {
                    CheckUnusedAsset(disposableList);
                    if (totalcost > maxAssetCost)
                    {
                        CheckUnusedAsset(ondemandList);
                        if (totalcost > maxAssetCost)
                        {
                            CheckUnusedAsset(fixedList);
                            if (totalcost > maxAssetCost)
                            {
                                CheckLastUsedAsset(disposableList, maxAssetCost);
                                if (totalcost > maxAssetCost)
                                {
                                    CheckLastUsedAsset(ondemandList, maxAssetCost);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each pass stops once totalcost is at most maxAssetCost, so while the cache is within
        /// budget nothing is evicted.
        /// </summary>
        public void UnloadUnusedAssets()
        {
            CheckUnusedAsset(disposableList);
            CheckUnusedAsset(ondemandList);
            CheckUnusedAsset(fixedList);
        }

        /// <summary>
        /// A limit of -1 keeps cost from ending the scan while totalcost is zero or more. Entries
        /// used within min_alive_frame frames still stop the scan for their list, and usedCount is
        /// not checked.
        /// </summary>
        protected void UnloadAllAssets(TKey excludeKey = default(TKey))
        {
            CheckLastUsedAsset(disposableList, -1, excludeKey);
            CheckLastUsedAsset(ondemandList, -1, excludeKey);
            CheckLastUsedAsset(fixedList, -1, excludeKey);
        }

        /// <summary>
        /// Filled by the loader coroutine; AllocAsset resets it and returns it to the pool after
        /// each load.
        /// </summary>
        public class AssetLoadResult
        {
            public TAsset asset;
            public ResAllocType allocType;
            public bool isOK;

            internal void Reset()
            {
                asset = null;
                allocType = ResAllocType.None;
                isOK = false;
            }
        }

        /// <summary>
        /// Called from Clear when an entry is evicted, before its asset is unloaded.
        /// </summary>
        public delegate void OnAssetResign(AssetResource asset);
        public class AssetResource
        {
            internal int usedCount = 0;
            internal int lastUsedFrame = 0;
            internal ResAllocKind allocKind = ResAllocKind.None;
            internal ResAllocType allocType = ResAllocType.None;
            internal DbLinkedList<AssetResource>.ListNode node = null;
            
            internal event OnAssetResign onresign;

            public TKey key;
            public TAsset asset = null;

            public bool isValid
            {
                get { return asset != null; }
            }

            /// <summary>
            /// Runs the resign handlers first, then unloads by allocType: Resource through
            /// Resources.UnloadAsset, Bundle through DestroyImmediate with asset destruction
            /// allowed, and Prefab left alone. Finally it resets every field so the pool can reuse
            /// the entry.
            /// </summary>
            internal void Clear()
            {
                if(onresign!=null)
                {
                    onresign(this);
                }
                if(asset != null)
                {
                    switch(allocType)
                    {
                        case ResAllocType.Resource:
                            Resources.UnloadAsset(asset);
                            break;
                        case ResAllocType.Prefab:
                            break;
                        case ResAllocType.Bundle:
                            Component.DestroyImmediate(asset, true);
                            break;
                    }
                }

                usedCount = 0;
                lastUsedFrame = 0;
                allocKind = ResAllocKind.None;
                allocType = ResAllocType.None;
                node = null;
                onresign = null;
                key = default(TKey);
                asset = null;
            }
            internal void register(OnAssetResign dlg)
            {
                onresign += dlg;
            }
            internal void unregister(OnAssetResign dlg)
            {
                onresign -= dlg;
            }
        }

        public class AllocAssetResult
        {
            public AssetResource result;
        }
    }
}
