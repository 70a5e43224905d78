/*
 * Pools textures through the AssetManager base class and hands them to callbacks or UITexture
 * widgets. Load and ResourcesLoad start coroutines that ask the lazily created manager to allocate
 * a texture on demand, tagging the request 1 or 2. LoadPic reads that tag to load through either
 * RMS.LoadEx or Resources.Load. Every texture handed out is recorded in textureAy, and on release
 * OnTextureResign swaps those entries for the placeholder base texture. LoadFromUrl bypasses the
 * pool entirely.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ResourceManagement;
using System;

/// <summary>
/// Texture Manager类
/// </summary>
public class TextureManager : AssetManager<string, Texture>
{
    //资源池需求
    public static List<Texture> textureAy;//缓存贴图列表
    static private TextureManager _Instance = null;

    static private Texture baseTexture = null;//底版初始化为空

    /// <summary>
    /// void Delegate for LoadEnd;
    /// </summary>
    /// <param name="texture">Texture object loaded</param>
    /// <param name="parameter">Use to transmit any object</param>
    public delegate void LoadEndCallback(Texture texture, object parameter);

    #region 静态部分
    //大小分级
    static int maxAssetSize_L = 1048576 * 5 + 100;
    /// <summary>
    /// Budgets use the units of EstimateAssetCost, which is a pixel count. The large budget of
    /// 5242980 holds five 1024x1024 textures (1048576 each) with 100 to spare, this one holds four,
    /// and the small one three.
    /// </summary>
    static int maxAssetSize_M = 1048576 * 4 + 100;
    static int maxAssetSize_S = 1048576 * 3 + 100;

    #endregion

    #region 核心功能
    //如果无引用，就创建新的对象
    static private TextureManager instance
    {
        get
        {
            if (_Instance == null)
            {
                // First access adds the manager and also reloads baseTexture from Resources,
                // replacing any texture set earlier through SetBaseTexture or BaseTexture.
                _Instance = ManagerObject.AddManager<TextureManager>();
                baseTexture = Resources.Load("Texture/BaseTexture") as Texture;
            }
            return _Instance;
        }
    }
    static public Texture BaseTexture
    {
        get
        {
            return baseTexture;
        }
        set
        {
            baseTexture = value;
        }
    }
    #endregion

    /// <summary>
    /// Core Loader, get Texture result.
    /// </summary>
    /// <param name="textureName">Texture's req name</param>
    /// <param name="ldres">Loader return result</param>
    /// <param name="parameter">Load kind (1: async resource, 2: Resources)</param>
    /// <returns>return Coroutine</returns>
    IEnumerator LoadPic(string textureName, AssetLoadResult ldres, object parameter)
    {
        //先设置默认值
        ldres.isOK = false;
        ldres.allocType = ResAllocType.Resource;                        //类型记为res，释放时用
        RMSUnityObject rmsUnityObject = new RMSUnityObject();
        //这里可以根据，parameter的类型，判断资源是哪里读取的
        int kind = 0;
        if( parameter != null )
        {
            // The tag arrives boxed, so only an int works here; any other type throws on the cast.
            kind = (int)parameter;
        }
        if (kind > 0)
        {
            switch (kind)
            {
                case 1:
                    //读取用异步资源放的texture
                    yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<Texture>(textureName, rmsUnityObject)).coroutine;
                    ldres.asset = rmsUnityObject.data as Texture;
                    break;
                case 2:
                    //读取用resources
                    ldres.asset = Resources.Load(textureName) as Texture;
                    break;
            }
            // This uses Unity's object truth test, so a missing or destroyed texture leaves isOK
            // false.
            if(ldres.asset )
                ldres.isOK = true;                                          //正常加载完后将加载情况置为true
        }
        //错误处理
        else
        {
            ldres.asset = null;
            ldres.isOK = false;
        }
    }

    /// <summary>
    /// 用于遵循AssetsMgr的基类虚函数
    /// 借口，用于下层调用，为了扩展在Mgr之外的贴图使用方式
    /// </summary>
    /// <param name="textureName">Texture's name</param>
    /// <param name="ldres">Result</param>
    /// <param name="parameter">Parameter</param>
    /// <returns>Loading</returns>
    override protected IEnumerator GetAssetLoader(string textureName, AssetLoadResult ldres, object parameter)
    {
        return LoadPic(textureName, ldres, parameter);
    }
    /// <summary>
    /// 用于遵循AssetsMgr的基类虚函数
    /// 借口，用于下层计算对象大小，为了扩展在Mgr之外的贴图使用方式
    /// </summary>
    /// <param name="key">Texture's name</param>
    /// <param name="asset">Texture object</param>
    /// <returns>Count consume size</returns>
    override protected int EstimateAssetCost(string key, Texture asset)
    {
        // Cost is the pixel count, so 512x256 gives 131072 regardless of format or mipmaps.
        return asset.width * asset.height;
    }

    /// <summary>
    /// Start 方法
    /// </summary>
    void Start()
    {
        textureAy = new List<Texture>();
        // textureAy is created here, so it only exists once this component's Start has run.
        maxAssetCost = GetAssetSize(); //通过配置文件(设备性能)读取
    }
    /// <summary>
    /// 获取内存大小
    /// </summary>
    /// <returns></returns>
    int GetAssetSize()
    {
        // An unrecognised level falls back to the smallest budget.
        switch (Singleton<DeviceInfo>.Inst.GetGraphicsMemoryLv())
        {
            case DeviceInfo.Level.HIGH:
                {
                    return maxAssetSize_L;
                }
            case DeviceInfo.Level.MIDDLE:
                {
                    return maxAssetSize_M;
                }
            case DeviceInfo.Level.LOW:
                {
                    return maxAssetSize_S;
                }
            default:
                return maxAssetSize_S;
        }
    }
    /// <summary>
    /// Update function
    /// </summary>
    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// For AssetManager asset release callback.
    /// </summary>
    /// <param name="res"></param>
    static void OnTextureResign(AssetResource res)
    {
        // Entries are replaced rather than removed, so the list keeps its length.
        for (int i = 0; i < textureAy.Count; i++)
        {
            if (textureAy[i] == res.asset)
            {
                textureAy[i] = baseTexture;
            }
        }
    }

    /// <summary>
    /// 以URL形式加载Texture
    /// </summary>
    /// <param name="url">URL path</param>
    /// <param name="uiTexture">Target UITexture</param>
    public static void LoadFromUrl(string url, UITexture uiTexture)
    {
        CoroutineMgr.StartCoroutineEx(LoadTextureFromUrl(url, LoadCallback, uiTexture));
    }
    /// <summary>
    /// 以URL形式加载Texture,核心加载器
    /// </summary>
    /// <param name="url">URL path</param>
    /// <param name="callback">Load end CallBack</param>
    /// <param name="parameter">Use to transmit any object</param>
    /// <returns>WWW Coroutine</returns>
    static IEnumerator LoadTextureFromUrl(string url, LoadEndCallback callback, object parameter)
    {
        // The texture goes straight to the callback once the request completes; it is not pooled
        // or added to textureAy.
        WWW www = new WWW(url);
        yield return www;
        if (callback != null)
            callback(www.texture, parameter);
        www.Dispose();
    }
    /// <summary>
    /// 加载异步资源
    /// </summary>
    /// <param name="textureName">Texture name</param>
    /// <param name="uiTexture">Target UITexture</param>
    public static void Load(string textureName, UITexture uiTexture)
    {
        Load(textureName, LoadCallback, uiTexture);
    }
    /// <summary>
    /// 内部使用，进一步加载
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="parameter"></param>
    static void LoadCallback(Texture texture, object parameter)
    {
        // Any parameter other than a UITexture is ignored, and the loaded texture is then simply
        // dropped.
        if (parameter == null) return;
        if (!(parameter is UITexture)) return;

        (parameter as UITexture).mainTexture = texture;
    }
    /// <summary>
    /// 新建协程加载Texture
    /// OnDemand加载
    /// 核心加载API
    /// </summary>
    /// <param name="textureName">Texture name</param>
    /// <param name="callback">Load end CallBack</param>
    /// <param name="parameter">Use to transmit any object</param>
    public static void Load(string textureName, LoadEndCallback callback = null, object parameter = null)
    {
        CoroutineMgr.StartCoroutineEx(LoadTexture(textureName, callback, parameter));
    }
    /// <summary>
    /// 加载异步资源的核心方法
    /// </summary>
    /// <param name="textureName">Texture name</param>
    /// <param name="callback">Callback for loaded end</param>
    /// <param name="parameter">Other data</param>
    /// <returns>return null</returns>
    static IEnumerator LoadTexture(string textureName, LoadEndCallback callback, object parameter)
    {
        AllocAssetResult res = new AllocAssetResult();
        RMSUnityObject rmsObject = new RMSUnityObject();
        // The trailing 1 is the tag LoadPic reads to load through RMS.LoadEx, and OnTextureResign
        // is registered for this allocation's release.
        yield return instance.AllocAsset(textureName, ResAllocKind.OnDemand, res, OnTextureResign, 1);
        if (res.result.isValid)
        {
            textureAy.Add(res.result.asset);
            rmsObject.data = res.result.asset;
        }
        // The callback runs even when allocation failed, and then receives a null texture.
        if (callback != null)
            callback(rmsObject.data as Texture, parameter);
    }
    /// <summary>
    /// 读取resources资源
    /// </summary>
    /// <param name="textureName">Texture name</param>
    /// <param name="uiTexture">Target UITexture</param>
    public static void ResourcesLoad(string textureName, UITexture uiTexture)
    {
        ResourcesLoad(textureName, LoadCallback, uiTexture);
    }
    /// <summary>
    /// 设置协程读取Resources,内部使用
    /// 资源池管理
    /// </summary>
    /// <param name="textureName">Texture name</param>
    /// <param name="callback">Load end CallBack</param>
    /// <param name="parameter">Use to transmit any object</param>
    public static void ResourcesLoad(string textureName, LoadEndCallback callback = null, object parameter = null)
    {
        CoroutineMgr.StartCoroutineEx(LoadResourcesTexture(textureName, callback, parameter));
    }
    /// <summary>
    /// 开始协程Resources读取,核心加载方法
    /// </summary>
    /// <param name="textureName">Texture name</param>
    /// <param name="callback">Load end callback</param>
    /// <param name="parameter">Other data</param>
    /// <returns>Null</returns>
    static IEnumerator LoadResourcesTexture(string textureName, LoadEndCallback callback, object parameter)
    {
        AllocAssetResult res = new AllocAssetResult();
        RMSUnityObject rmsObject = new RMSUnityObject();
        // Tag 2 makes LoadPic use Resources.Load instead.
        yield return instance.AllocAsset(textureName, ResAllocKind.OnDemand, res, OnTextureResign, 2);
        if (res.result.isValid)
        {
            textureAy.Add(res.result.asset);
            rmsObject.data = res.result.asset;
        }
        if (callback != null)
            callback(rmsObject.data as Texture, parameter);
    }
    /// <summary>
    /// 设置默认图
    /// </summary>
    /// <param name="texture">Texture object</param>
    public static void SetBaseTexture(Texture texture)
    {
        baseTexture = texture;
    }

    /// <summary>
    /// Clear pool's all textures data.If param not null, will not destroy named resource.
    /// </summary>
    /// <param name="excludeKey">If not null,will not destroy named resource</param>
    public static void UnloadAll(string excludeKey)
    {
        // Forwards to the base class, and also creates the manager first if it does not exist yet.
        instance.UnloadAllAssets(excludeKey);
    }
}
