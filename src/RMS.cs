/*
 * RMS is a static front end over one shared RMSData, and it runs RMSData's coroutines through
 * CoroutineMgr. StartLoad starts the full asset load once and then waits frame by frame for it to
 * finish. Scene loads, resource loads and async loads all run StartLoad first. Async resource
 * loads are capped at MaxAsyncLoadCount running at once, and extra names wait in a first-in
 * first-out queue. A shared errorCount lets repeated load or FTP failures raise a dialog once they
 * reach the limit. The small classes at the end hold loaded objects, asset metadata and download
 * progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

public class RMS
{
    /// <summary>
    /// Failure threshold shared by LoadCheckError, FTPCheckError and IsErrorFull.
    /// </summary>
    private const int MAX_ERROR_COUNT = 5;

	private static int errorCount = 0;

    public static bool IsErrorFull()
    {
        // A true result also resets the counter, so each time the threshold is reached it is
        // reported once.
        bool ret = errorCount >= MAX_ERROR_COUNT;

        if (ret)
        {
            errorCount = 0;
        }

        return ret;
    }

	#region Scene Loading
	public static bool loadingScene { get; private set; }
	public static ushort loadingSceneId { get; private set; }
	public static float loadSceneProgress
	{
		get
		{
            // Reports 0 when no scene load operation exists.
            return mRMSData.loadSceneAsyncOperation != null ? mRMSData.loadSceneAsyncOperation.progress : 0.0f;
		}
	}
    #endregion

	#region Loading

	/// <summary>
	/// Single shared loader state; every load path here goes through it.
	/// </summary>
	static RMSData mRMSData = new RMSData();

    public static string loadText
    {
        get
        {            
            // Shows the download text once totalProgress is nonzero, and the checking text before
            // that.
            return mRMSData.totalProgress != 0.0f ? "下載資源中…" : "檢查資源中…";
        }   
    }

    public static float loadProgress
    {
        get
        {
            return mRMSData.totalProgress;
        }
    }

    public static IEnumerator StartLoad()
    {
		// Only the first caller starts LoadAllAssets; later callers skip to the version check and
		// the wait loop.
		if(mRMSData.loadStarted == false)
		{			
            yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadAllAssets()).coroutine;
        }

		// On a non-Normal version state the load is cleared and the coroutine ends without waiting
		// for loadFinished.
		if(VersionState != EVersionState.Normal)
		{
            mRMSData.ClearLoad();
			yield break;
		}
        
		while(mRMSData.loadFinished == false)
		{
			// Yields one frame per check until RMSData reports the load finished.
			yield return null;
		}
    }

    public static void LoadLateBundle()
    {
		// The dialog result goes to LoadLateBundleCheckCallback.
		UIs.OpenUI<UICheckBox>(Text.Get(53163), Text.Get(53164), Text.Get(801), Text.Get(794), string.Empty, new UICheckBox.CheckCallback(LoadLateBundleCheckCallback));
    }

	private static void LoadLateBundleCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// True starts the late load and False quits the application; every result, handled or not,
		// closes the dialog.
		switch(result)
		{
		case UICheckBox.ECheckResult.True:
            CoroutineMgr.StartCoroutineEx(RMS.StartLoadLate());
			break;
		case UICheckBox.ECheckResult.False:
			Application.Quit();
			break;
		}
		
		UIs.CloseUI<UICheckBox>();
	}

    public static IEnumerator StartLoadLate()
    {
        // The game state and the waiting UI are set before the reset, so the screen shows loading
        // while the paths reload.
        Main.state = EGameState.LoadAssets;
        UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Data);

        RMSGlobal.ResetRMS();
        yield return CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;

        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadLateAssets()).coroutine;

        // On a non-Normal version state it stops after ClearLoad, before the state becomes
        // Complete and before the waiting UI closes.
        if (VersionState != EVersionState.Normal)
        {
            mRMSData.ClearLoad();
            yield break;
        }

        while (mRMSData.loadFinished == false)
        {
            yield return null;
        }

        Main.state = EGameState.Complete;
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Data);
    }

    public static void LoadEx<T>(string name, EndEvent endCallback)
    {
        // Returns at once; the loaded object, or null, arrives later through endCallback.
        RMSUnityObject temp = new RMSUnityObject();
        CoroutineMgr.StartCoroutineEx(LoadEx<T>(name, temp, endCallback));
    }

    public static IEnumerator LoadEx<T>(string name, RMSUnityObject resource)
    {
        // A local entry is used only if its saved bundle file exists on disk; otherwise the
        // lookups below decide.
        if(mRMSData.LocalInfoList != null && mRMSData.LocalInfoList.Infos.ContainsKey(name))
        {
                if (FileHelper.Exists(RMSGlobal.GetSaveDataPath(mRMSData.LocalInfoList.Infos[name].AssetName + ".unity3d")))
                {
                    yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;
                    yield break;
                }
        }

        // SEQ 先採用舊的讀取方式為了不想做一堆調整.
        if (mRMSData.AssetsInfoList.Infos.ContainsKey(name) == false)
        {
            yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;
        }
        else if (name.IndexOf("SEQ_") >= 0)
        {
            // IndexOf matches "SEQ_" anywhere in the name, not only at its start.
            yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;
        }
        else
        {
            // Maps the build path to a Resources path: "Assets/ResourcesBuild/UI/Icon.prefab"
            // becomes "UI/Icon".
            string path = mRMSData.AssetsInfoList.Infos[name].Path;
            path = path.Replace("Assets/ResourcesBuild/", string.Empty);
            path = path.Substring(0, path.LastIndexOf("."));

            resource.data = Resources.Load(path);

            yield return null;
        }
    }

	public static string GetSceneName(ushort sceneId)
	{		
		// Zero-padded to five digits; any ushort fits, so 42 gives "SCENE_00042".
		return "SCENE_" + sceneId.ToString("00000");
	}

	public static void LoadSceneAsync(ushort sceneId, object sender)
	{
		// The latest requested id is recorded first, so LoadScene can tell whether a newer request
		// has replaced it.
		loadingSceneId = sceneId;
		loadingScene = true;

        CoroutineMgr.StartCoroutineEx(LoadScene(sceneId), null, sender);
	}
    
    public static bool CheckResourcesScene(ushort stageId)
    {
        StageData stageData = (Singleton<Data>.Inst.stageData != null && Singleton<Data>.Inst.stageData.ContainsKey(stageId)) ?
            Singleton<Data>.Inst.stageData[stageId] : default(StageData);

        if (stageData.sceneId != 0)
        {
            // Returns false and prompts for the late bundle download only when the scene is
            // neither loadable from the build nor found by CheckLateScene.
            if (!Application.CanStreamedLevelBeLoaded(RMS.GetSceneName(stageData.sceneId)) && !mRMSData.CheckLateScene(RMS.GetSceneName(stageData.sceneId) + ".unity3d"))
            {
                RMS.LoadLateBundle();
                return false;
            }
        }

        return true;
    }

    public static IEnumerator LoadScene(ushort sceneId)
	{
		// A coroutine whose id no longer matches the latest request exits without loading.
		if(loadingSceneId != sceneId)
		{
			yield break;
		}

		if(sceneId != 0)
		{
            yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;

            if (Application.CanStreamedLevelBeLoaded(GetSceneName(sceneId)))
            {
                yield return Application.LoadLevelAsync(GetSceneName(sceneId));
            }
            else
            {
                yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadScene(GetSceneName(sceneId))).coroutine;
            }
        }
        else
        {
            // Scene id 0 loads the scene named "Empty" instead of a numbered scene.
            yield return Application.LoadLevelAsync("Empty");
		}

		// Clears the flag only if no newer request arrived during the load, so a newer load still
		// shows as in progress.
		if(loadingSceneId == sceneId)
		{
			loadingScene = false;
		}
	}
	#endregion

	#region Load
	private static IEnumerator LoadEx<T>(string name, RMSUnityObject resource, EndEvent endCallback)
	{
		Debug.Log(string.Format("Load <{0}> {1}",typeof(T).ToString(), name));

		// Cleared first, so the null check below reflects only this load; on failure the callback
		// receives null.
		resource.data = null;
		
		yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;

        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;
		
		if(resource.data == null)
		{
			Debug.LogWarning(string.Format("RMS.LoadEx({0}) Error : Resource Not Found", name));
		}
		
		if(endCallback != null)
		{
			endCallback(resource.data);
		}	
	}

	public static IEnumerator LoadAsyncResource(EndAsyncEvent endAsyncEvent, params string[] name)
	{
		yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;

		string loadName = string.Empty;
		for(int i=0;i<name.Length;i++)
		{
			loadName = name[i];
			// Names beyond the concurrency cap are queued with their callback instead of started.
			if(asyncLoadCount < MaxAsyncLoadCount)
			{
                // CheckAsyncLoad is passed to LoadAsync as its completion callback, which frees a
                // slot and may start a queued load.
                CoroutineMgr.StartCoroutineEx(mRMSData.LoadAsync(loadName, endAsyncEvent, CheckAsyncLoad));
				asyncLoadCount++;
			}
			else
			{
				asyncWaitingLoad.Add(new AsyncInfo(loadName, endAsyncEvent));
			}
		}
	}

	private static int asyncLoadCount = 0;
	private static int MaxAsyncLoadCount = 10;
	private static List<AsyncInfo> asyncWaitingLoad = new List<AsyncInfo>();

	private static void CheckAsyncLoad()
	{
		asyncLoadCount--;

		if(asyncWaitingLoad.Count > 0)
		{
            // Starts the oldest queued load, then removes it from the front of the queue.
            CoroutineMgr.StartCoroutineEx(mRMSData.LoadAsync(asyncWaitingLoad[0].name, asyncWaitingLoad[0].endAsyncEvent, CheckAsyncLoad));
			asyncWaitingLoad.RemoveAt(0);
        }		
	}

	private class AsyncInfo
	{		
		public string name;
		public EndAsyncEvent endAsyncEvent;

		public AsyncInfo(string asyncName, EndAsyncEvent asyncEndAsyncEvent)
		{			
			name = asyncName;
			endAsyncEvent = asyncEndAsyncEvent;
		}
	}

    public static void AddRMSLock(string assetsName)
    {
        mRMSData.Lock(assetsName);
    }

    public static void DelRMSLock(string assetsName)
    {
        mRMSData.UnLock(assetsName);
    }

    private static EVersionState versionState = EVersionState.Normal;

	public static EVersionState VersionState
	{
		get
		{		
			return versionState;
		}
		set
		{
			versionState = value;
		}
	}

	private static string dataVersion = string.Empty;
	public static string DataVersion
	{
		get {return dataVersion;}
		set {dataVersion = value;}
	}
    #endregion

    #region static
    static void DownloadGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
        string server = "http://download.example/";
		
		if(!string.IsNullOrEmpty(server))
		{
			Application.OpenURL(server);
		}
		
		Application.Quit();
	}

	static void ReLoadGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		CoroutineMgr.StartCoroutineEx(Main.Restart());
	}

	static void CloseGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		Application.Quit();
	}

	public static void GameVersionError(int kind = 0)
	{
        string str = string.Empty;
        // A positive kind is appended in brackets, so 3 adds "(3)"; zero or negative adds nothing.
        if (kind > 0)
            str = "(" + kind.ToString() + ")";
		UIs.OpenWaitUI<UICheckBox>(string.Empty, "遊戲版本不符，請重新下載" + str, "確定", string.Empty, string.Empty, new UICheckBox.CheckCallback(DownloadGame));
	}

	public static void DataVersionError()
	{
		UIs.OpenWaitUI<UICheckBox>(string.Empty, "遊戲資源更新，需重新下載", "確定", string.Empty, string.Empty, new UICheckBox.CheckCallback(ReLoadGame));
	}

	public static void SaveDataError()
	{
		UIs.OpenWaitUI<UICheckBox>(string.Empty, "容量不足，煩請整理手持裝置的容量後，再重新下載資源，感謝", "確定", string.Empty, string.Empty, new UICheckBox.CheckCallback(CloseGame));
	}

    public static void LoadCheckError()
    {
        // Shares its counter with FTPCheckError, so three load errors and then two FTP errors show
        // the dialog on the FTP error; the counter is not reset here.
        if ((++errorCount) < MAX_ERROR_COUNT)
        {
            return;
        }
		UIs.OpenWaitUI<UICheckBox>(string.Empty, "大俠~您的資源載入發生錯誤，請重新啟動遊戲！", "確定", string.Empty, string.Empty, new UICheckBox.CheckCallback(CloseGame));
    }

	public static void FTPCheckError()
	{
		// Counts toward the same threshold as LoadCheckError, but its dialog restarts the game
		// rather than closing it.
		if ((++errorCount) < MAX_ERROR_COUNT)
		{
			return;
		}
		UIs.OpenWaitUI<UICheckBox>(string.Empty, "FTP連接失敗，請確認網路狀況後，重新啟動遊戲！", "確定", string.Empty, string.Empty, new UICheckBox.CheckCallback(ReLoadGame));
	}
    #endregion
}

public class RMSUnityObject
{
    public UnityEngine.Object data
    {
        get;
        set;
    }
}

public class RMSSystemObject
{
    public System.Object data
    {
        get;
        set;
    }
}

public class RMSBytes
{
    public byte[] data
    {
        get;
        set;
    }
}

[Serializable]
public class AssetsInfo
{
    public AssetsInfo() { }

    public AssetsInfo(string name, string respath, string assetName, string md5, uint crc, long size, bool bLate)
    {
        Name = name;
        Path = respath;
        AssetName = assetName;
        MD5 = md5;
        CRC = crc;
        Size = size;
        Late = bLate;
    }

    public string Name
    {
        get;
        set;
    }

    public string Path
    {
        get;
        set;
    }

    public string AssetName
    {
        get;
        set;
    }

    public string MD5
    {
        get;
        set;
    }
    
    public uint CRC
    {
        get;
        set;
    }

    public long Size
    {
        get;
        set;
    }

    public bool Late
    {
        get;
        set;
    }
}

[Serializable]
public class AssetInfoList
{
    public string Version;
    public Dictionary<string, AssetsInfo> Infos;

    public AssetInfoList()
    {
        // Both members start non-null, so lookups can run before any data is filled in.
        Version = string.Empty;
        Infos = new Dictionary<string, AssetsInfo>();
    }
}

[Serializable]
public class UsingAssetsInfo
{
    public ELoadState State;
    public AssetBundle Asset;
}

[Serializable]
public class UsingWWWInfo
{
    public ELoadState State;
    public WWW www;
}

[Serializable]
public class GetData
{
    public GetData(int num, string name)
    {
        UseCount = num;
        AssetName = name;
    }

    public int UseCount
    {
        get;
        set;
    }

    public string AssetName
    {
        get;
        set;
    }
}

[Serializable]
public class LocalScene
{
    public Dictionary<string, string> scenes;

    public LocalScene()
    {
        scenes = new Dictionary<string,string>();
    }
}

public class TempData
{
    public string MainName;
    public string AstName;
    public EndEvent TempEvent;

    public TempData(string mName, string aName, EndEvent eEvent)
    {
        MainName = mName;
        AstName = aName;
        TempEvent = eEvent;
    }
}

public class LoadInfo
{
    private WWW mWWW;
    private string mName = string.Empty;
    public string Name
    {
        get
        {
            return mName;
        }
    }
    public float Progress
    {
        get
        {
            try
            {
                // Reports 0 while no WWW is set or after it has an error; the catch also turns any
                // exception from the WWW into 0.
                if (mWWW != null && string.IsNullOrEmpty(mWWW.error))
                {
                    return mWWW.progress;
                }
                return 0f;
            }
            catch
            {
                return 0f;
            }
        }
    }
    public LoadInfo()
    {
    }
    public void Clear()
    {
        this.mName = string.Empty;
        if (this.mWWW != null)
        {
            this.mWWW.Dispose();
        }
        this.mWWW = null;
    }
    public void SetInfo(string name, WWW www)
    {
        this.mName = name;
        // Disposes the previous WWW before replacing it, so this object owns only the latest
        // request.
        if (this.mWWW != null)
        {
            this.mWWW.Dispose();
        }
        this.mWWW = www;
    }
}
