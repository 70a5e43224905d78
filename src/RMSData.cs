/*
 * Keeps the game's asset bundles up to date and loads assets and scenes from them. LoadAllAssets
 * runs two passes, the patch list and then the resource list. Each pass fetches a server manifest
 * into AssetsInfoList and compares every entry's MD5, CRC and Size with a locally saved manifest.
 * Only changed bundles are downloaded, grouped by bundle name, and the saved manifest is rewritten
 * after each success. LoadResource, LoadAsync and LoadScene share a per-bundle cache, a per-bundle
 * count of pending requests and a lock set; a bundle is unloaded when its count drops to zero
 * unless it is locked. Failures are reported through RMS.VersionState, not through exceptions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

[System.Serializable]
public class RMSData
{
	/// <summary>
	/// Each download pass replaces this object, so after LoadAllAssets it holds the last manifest
	/// fetched. The load methods look up asset names in it to find their bundle name and path.
	/// </summary>
	public AssetInfoList AssetsInfoList = new AssetInfoList();
	/// <summary>
	/// Comes from the saved ResourceList, or from the server's LocalResourceList when the saved
	/// list is missing or its Version is empty.
	/// </summary>
	public AssetInfoList LocalInfoList = new AssetInfoList();

	/// <summary>
	/// LoadScene resets this to null and then sets it to the pending level load, so callers can
	/// poll its progress.
	/// </summary>
	public AsyncOperation loadSceneAsyncOperation = null;

	/// <summary>
	/// Together with mLoadFinished, this lets a second LoadAllAssets caller wait for a run that is
	/// already going instead of starting another. ClearLoad resets both flags.
	/// </summary>
	private bool mLoadStarted = false;
	public bool loadStarted { get { return mLoadStarted; } }

	private bool mLoadFinished = false;
	public bool loadFinished { get { return mLoadFinished; } }

	// 資料下載完成數
	private float downloadedAssetsCount = 0.0f;
	// 總需要下載資料個數
	private float totalAssetsCount = -1.0f;
	// 取得總進度
	public float totalProgress
	{
		get
		{
			// totalAssetsCount starts at -1, so progress reads 0 until a pass has counted its
			// bundles. A pass with nothing to download also reads 0. Both counts are reset at the
			// start of each pass, so progress restarts between the patch pass and the resource
			// pass. For example, 3 of 4 bundles done gives 0.75.
			return totalAssetsCount > 0 ? downloadedAssetsCount / totalAssetsCount : 0.0f;
		}
	}

	/// <summary>
	/// Holds bundle names that LoadResource, LoadAsync and LoadScene must not unload automatically.
	/// </summary>
	private HashSet<string> mLockAssetsList = new HashSet<string>();
	/// <summary>
	/// UnloadAssets disposes the WWW held here for a bundle and removes its entry.
	/// </summary>
	private Dictionary<string, UsingWWWInfo> mUsingWWWList = new Dictionary<string, UsingWWWInfo>();
	/// <summary>
	/// Keyed by bundle name (AssetName) and holds the loaded bundle and its load state. In Resource
	/// mode, LoadAsync instead indexes it by the asset name itself.
	/// </summary>
	private Dictionary<string, UsingAssetsInfo> mUsingAssetsList = new Dictionary<string, UsingAssetsInfo>();
	/// <summary>
	/// Counts the requests still using each bundle. Decrements are clamped at zero, and reaching
	/// zero allows an unload.
	/// </summary>
	private Dictionary<string, int> mWaitingAssetsList = new Dictionary<string, int>();

	/// <summary>
	/// Lets the next LoadAllAssets call run fully again.
	/// </summary>
	public void ClearLoad()
	{
		mLoadStarted = false;
		mLoadFinished = false;
	}

	/// <summary>
	/// Splits at the last occurrence of chkstr. A negative kind returns the part before it;
	/// otherwise the result starts kind characters after the match. For example, "a/b.txt" with "."
	/// gives "a/b" for kind -1 and "txt" for kind 1. Returns empty when chkstr is absent or found
	/// at index 0.
	/// </summary>
	public string GetSubString(string path, string chkstr, int kind)
	{
		int end = path.LastIndexOf(chkstr);
		if (end <= 0) return string.Empty;
		if (kind < 0) return path.Substring(0, end);
		return path.Substring(end + kind);
	}

	/// <summary>
	/// A duplicate key keeps the first entry and logs a warning. Any exception, such as from a null
	/// key, is logged and not rethrown.
	/// </summary>
	public void AddData(string key,AssetsInfo data)
	{
		try{
			if (!AssetsInfoList.Infos.ContainsKey(key))
			{
				AssetsInfoList.Infos.Add(key, data);
			}
			else
			{
				Debug.LogWarning("Repeat to add : " + data.Path);
			}
		}catch
		{
			Debug.LogError("Add Data Error : " + key);
		}
	}

	/// <summary>
	/// Does nothing when the key is not in the manifest.
	/// </summary>
	public void SetDataSize(string key , long size)
	{
		if(AssetsInfoList.Infos.ContainsKey(key))
		{
			AssetsInfoList.Infos[key].Size = size;
		}
	}

	/// <summary>
	/// Does nothing when the key is not in the manifest.
	/// </summary>
	public void SetDataCRC(string key, uint CRC)
	{
		if(AssetsInfoList.Infos.ContainsKey(key))
		{
			AssetsInfoList.Infos[key].CRC = CRC;
		}
	}

	/// <summary>
	/// 載入所有需要的遠端資料
	/// </summary>
	public IEnumerator LoadAllAssets()
	{
		// A call made while a run is in progress only waits for it to finish. Once a run has
		// finished, a new call starts a fresh run.
		if(mLoadStarted && !mLoadFinished)
		{
			while(!loadFinished)
				yield return null;
			yield break;
		}

		// Clears the manifest, so a failed first fetch in the patch pass leaves it empty and is
		// caught by that pass's count check.
		AssetsInfoList.Infos.Clear();

		mLoadStarted = true;
		// In the editor without USE_ASSETS_IN_UNITY_EDITOR nothing is downloaded; the manifest
		// stays empty and one frame passes.
		if (Application.isEditor)
		{
			if (RMSGlobal.USE_ASSETS_IN_UNITY_EDITOR)
			{
				// The patch pass runs to completion before the resource pass. Each pass replaces
				// AssetsInfoList, and each one stops at once if a SaveDataError was already set.
				yield return CoroutineMgr.StartCoroutineEx(LoadFromPatchData(RMSGlobal.PackageKind.All)).coroutine;
				yield return CoroutineMgr.StartCoroutineEx(LoadFromAssetsBundle(RMSGlobal.PackageKind.All)).coroutine;
			}
			else
			{
				yield return null;
			}

		}
		else
		{
			yield return CoroutineMgr.StartCoroutineEx(LoadFromPatchData(RMSGlobal.PackageKind.All)).coroutine;
			yield return CoroutineMgr.StartCoroutineEx(LoadFromAssetsBundle(RMSGlobal.PackageKind.All)).coroutine;
		}

		//// 判斷如果讀取失敗則開啟錯誤視窗
		if(RMS.VersionState == EVersionState.LoadCheckError )
		{	
			RMS.LoadCheckError();
		}

		// Both error checks run, against the state left by the passes or by SelectErrorState.
		if(RMS.VersionState == EVersionState.SaveDataError )
		{	
			RMS.SaveDataError();
		}

		// Set even after an error, so callers waiting in the loop above are always released.
		mLoadFinished = true;

	}

	/// <summary>
	/// Only waits one frame.
	/// </summary>
	public IEnumerator LoadLateAssets()
	{		
		yield return null;

	}
	/// <summary>
	/// Makes sure the "ogl" folder exists in the temporary cache, then fetches a file list. Each
	/// listed file is downloaded into that folder under the same name. An empty or failed list sets
	/// LoadCheckError and downloads nothing.
	/// </summary>
	IEnumerator LoadGo2PlayPic (){
		if(!Directory.Exists(Application.temporaryCachePath+"/ogl")){
			Directory.CreateDirectory(Application.temporaryCachePath+"/ogl");
		}
		WWW www = new WWW ("http://patch.example/HE/Go2Play/OglList.txt");
		yield return www;
		AssetInfoList oglList = new AssetInfoList();
		if(string.IsNullOrEmpty(www.error))
		{
			oglList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}
		www.Dispose(); www = null;
		if(oglList.Infos.Count==0)
		{
			Debug.LogError ("Download ogl List Error !!");
			RMS.VersionState = EVersionState.LoadCheckError;
			yield break;
		}
		string fileName;
		DownloaderResult results = new DownloaderResult (10.0f, 10.0f);

		foreach(AssetsInfo info in oglList.Infos.Values){
			int pos = info.Path.LastIndexOf("/"); 
			// Keeps the text after the last slash: "x/y/pic.png" has pos 3, so Substring(4, 7)
			// gives "pic.png". A path with no slash has pos -1 and is kept whole.
			fileName = info.Path.Substring(pos + 1, info.Path.Length - pos - 1);
			yield return CoroutineMgr.StartCoroutineEx(SaveDownloader.StartDownload(results, "http://patch.example/HE/Go2Play/"+fileName, Application.temporaryCachePath + "/ogl/" + fileName, false, 3)).coroutine;
		}
	}
	/// <summary>
	/// The resource pass: compares the server ResourceList with the saved ResourceList, downloads
	/// each changed .unity3d bundle into save data, and records progress in the saved list.
	/// </summary>
	private IEnumerator LoadFromAssetsBundle(RMSGlobal.PackageKind packageKind)
	{		
		if(RMS.VersionState == EVersionState.SaveDataError ) yield break;

		// 全部下載開始
		WWW www = new WWW(RMSGlobal.GetServerUrl ("ResourceList.txt"));
		yield return www;

		// A failed request leaves an empty list, which the count check below turns into
		// LoadCheckError.
		if(string.IsNullOrEmpty(www.error))
		{
			AssetsInfoList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}
		else
		{
			AssetsInfoList = new AssetInfoList();
		}

		www.Dispose(); www = null;

		www = new WWW(RMSGlobal.GetSaveDataUrl("ResourceList.txt"));
		yield return www;

		AssetInfoList localResourceList = null;
		if(string.IsNullOrEmpty(www.error))
		{
			localResourceList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}

		www.Dispose(); www = null;
			
		// An empty server manifest stops the pass before anything is downloaded or saved.
		if(AssetsInfoList.Infos.Count == 0)
		{
			Debug.LogError("Download ResourcesList Error !!");
			RMS.VersionState = EVersionState.LoadCheckError;
			yield break;
		}
		LocalInfoList = localResourceList;

		// With no usable saved list, the server's LocalResourceList becomes the baseline and is
		// saved at once. If that fetch also fails, an empty list is saved, so every bundle counts
		// as changed.
		if(localResourceList == null || localResourceList.Version == string.Empty)
		{
			AssetInfoList assetList = new AssetInfoList();

			www = new WWW(RMSGlobal.GetServerUrl("LocalResourceList.txt"));
			yield return www;

			if(string.IsNullOrEmpty(www.error))
			{
				assetList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
			}

			www.Dispose(); www = null;

			LocalInfoList = assetList;
			localResourceList = assetList;

			SaveResourceList("ResourceList", Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(assetList, Newtonsoft.Json.Formatting.Indented)));
		}

		long downloadTotalSize = 0;
		Dictionary<string,HashSet<string>> downloadAssets = new Dictionary<string,HashSet<string>>();

		foreach(var downloadAssetsInfo in AssetsInfoList.Infos.Values)
		{
			// With PackageKind.All, CheckNeedLoad returns the default true for every entry.
			if(!CheckNeedLoad(downloadAssetsInfo.Name, packageKind, true)) continue;

			// 檢查比對此AssetBundle檔案是否是最新的
			AssetsInfo localAssetInfo;
			// An entry is skipped only when a saved entry of the same name matches on all three of
			// MD5, CRC and Size. A missing saved entry means the bundle is downloaded.
			if(localResourceList != null && localResourceList.Infos.TryGetValue(downloadAssetsInfo.Name, out localAssetInfo)
			   && downloadAssetsInfo.MD5 == localAssetInfo.MD5
			   && downloadAssetsInfo.CRC == localAssetInfo.CRC
			   && downloadAssetsInfo.Size == localAssetInfo.Size)
			{
				continue;
			}

			// 加入到方陣中進行下載
			if(!downloadAssets.ContainsKey(downloadAssetsInfo.AssetName))
			{
				// Several entries can share one bundle. Grouping means each bundle is downloaded
				// once and its size counted once. For example, entries A and B with AssetName "ui"
				// become one key "ui" holding {A, B}.
				downloadAssets.Add(downloadAssetsInfo.AssetName, new HashSet<string>());
				downloadTotalSize += downloadAssetsInfo.Size;
			}
			downloadAssets[downloadAssetsInfo.AssetName].Add(downloadAssetsInfo.Name);
		}

		// 計算需要下載的數量
		totalAssetsCount = downloadAssets.Count;
		downloadedAssetsCount = 0;

		// 準備各項參數
		string errorMessage = string.Empty;
		// One result object is reused for every bundle and reset before each download.
		DownloaderResult results = new DownloaderResult (10.0f, 10.0f);

		foreach(var assetName in downloadAssets.Keys)
		{
			results.Reset();
			// Downloads the bundle from the server URL to its save-data path; 3 is passed as the
			// last argument.
			yield return CoroutineMgr.StartCoroutineEx(SaveDownloader.StartDownload(results, RMSGlobal.GetServerUrl(assetName + ".unity3d"), RMSGlobal.GetSaveDataPath(assetName + ".unity3d"), true, 3)).coroutine;

			// Errors are collected rather than stopping the loop, so the remaining bundles are
			// still tried.
			if(results.error!=null)
			{
				Debug.LogError(string.Format("Download {0} Error : {1} {2}",assetName, results.error, results.callStack));
				errorMessage += results.error;
			}else{
				// Saves the local list after each successful bundle, so finished bundles are not
				// fetched again if a later one fails. Version is left unchanged until every bundle
				// succeeds.
				UpdateLoaclResourcesList( ref localResourceList ,downloadAssets[assetName]);
				RMSGlobal.SaveFile(Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(localResourceList, Newtonsoft.Json.Formatting.Indented)), "ResourceList.txt", false, false);

				downloadedAssetsCount++;
			}
		}

		// 清除記憶體
		yield return Resources.UnloadUnusedAssets();
		// Runs after unused assets are released, to reclaim memory used by the downloads.
		System.GC.Collect();

		// With any error the state is set and the saved Version stays old, so the next run
		// compares again.
		if(!string.IsNullOrEmpty(errorMessage))
		{
			SelectErrorState(errorMessage);
			yield break;
		}

		// 資源都完成後，將網址列表寫入讀取清單中
		localResourceList.Version = AssetsInfoList.Version;

		// Runs only when every bundle succeeded, and marks the saved list with the server version.
		RMSGlobal.SaveFile(Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(localResourceList, Newtonsoft.Json.Formatting.Indented)), "ResourceList.txt", false, false);

		// 全部下載結束
	}
	/// <summary>
	/// 從PatchData中讀取資料
	/// </summary>
	private IEnumerator LoadFromPatchData(RMSGlobal.PackageKind packageKind)
	{
		// The patch pass follows the same steps as the resource pass but uses PatchDataList and
		// BasePackageList.txt. It downloads .zfp packs, which ZlibFilesPack unpacks into
		// persistentDataPath as unity3d files. A missing saved list is not seeded, so every entry
		// downloads.
		if(RMS.VersionState == EVersionState.SaveDataError ) yield break;

		WWW www = new WWW(RMSGlobal.GetPatchDataListUrl("PatchDataList.txt"));
		yield return www;

		// On failure AssetsInfoList is not reassigned; under LoadAllAssets it is already empty, so
		// the count check catches it.
		if(string.IsNullOrEmpty(www.error))
		{
			AssetsInfoList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}

		www.Dispose(); www = null;

		www = new WWW(RMSGlobal.GetSaveDataUrl("BasePackageList.txt"));
		yield return www;
		
		AssetInfoList localResourceList = null;
		if(string.IsNullOrEmpty(www.error))
		{
			localResourceList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}

		www.Dispose(); www = null;
				   
		if(AssetsInfoList.Infos.Count == 0)
		{
			Debug.LogError("Download PatchDataList Error !!");
			RMS.VersionState = EVersionState.LoadCheckError;
			yield break;
		}

		long downloadTotalSize = 0;
		Dictionary<string,HashSet<string>> downloadAssets = new Dictionary<string,HashSet<string>>();

		foreach(var downloadAssetsInfo in AssetsInfoList.Infos.Values)
		{
			if(!CheckNeedLoad(downloadAssetsInfo.Name, packageKind, true)) continue;
				
			// 檢查比對此AssetBundle檔案是否是最新的
			AssetsInfo localAssetInfo;
			if(localResourceList != null && localResourceList.Infos.TryGetValue(downloadAssetsInfo.Name, out localAssetInfo)
			   && downloadAssetsInfo.MD5 == localAssetInfo.MD5
			   && downloadAssetsInfo.CRC == localAssetInfo.CRC
			   && downloadAssetsInfo.Size == localAssetInfo.Size)
			{
				continue;
			}

			// 加入到方陣中進行下載
			if(!downloadAssets.ContainsKey(downloadAssetsInfo.AssetName))
			{
				downloadAssets.Add(downloadAssetsInfo.AssetName, new HashSet<string>());
				downloadTotalSize += downloadAssetsInfo.Size;
			}
			downloadAssets[downloadAssetsInfo.AssetName].Add(downloadAssetsInfo.Name);
		}

		// 計算需要下載的數量
		totalAssetsCount = downloadAssets.Count;
		downloadedAssetsCount = 0;

		// 準備各項參數
		string errorMessage = string.Empty;
		DownloaderResult results = new DownloaderResult (10.0f, 10.0f);

		foreach(var assetName in downloadAssets.Keys)
		{
			results.Reset();
			// Each pack comes from the patch data URL; 3 is passed as the last argument, as in the
			// other downloads.
			yield return CoroutineMgr.StartCoroutineEx(ZlibFilesPack.StartDownload(results, RMSGlobal.GetPatchDataUrl(assetName + ".zfp"), Application.persistentDataPath+"/", "unity3d", 3)).coroutine;
			if(results.error!=null)
			{
				Debug.LogError(string.Format("Download {0} Error : {1} {2}",assetName, results.error, results.callStack));
				errorMessage += results.error;
			}else{
				UpdateLoaclResourcesList( ref localResourceList ,downloadAssets[assetName]);
				// Progress is saved to BasePackageList.txt, not to ResourceList.txt.
				RMSGlobal.SaveFile(Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(localResourceList, Newtonsoft.Json.Formatting.Indented)), "BasePackageList.txt", false, false);

				downloadedAssetsCount++;
			}
		}

		// 清除記憶體
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();

		if(!string.IsNullOrEmpty(errorMessage))
		{
			SelectErrorState(errorMessage);
			yield break;
		}

		// 資源都完成後，將網址列表寫入讀取清單中
		localResourceList.Version = AssetsInfoList.Version;

		RMSGlobal.SaveFile(Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(localResourceList, Newtonsoft.Json.Formatting.Indented)), "BasePackageList.txt", false, false);
	}

	/// <summary>
	/// 檢查是否需要從資料夾中讀取
	/// </summary>
	private bool CheckNeedLoad(string fileName, RMSGlobal.PackageKind packageKind, bool defaltValue)
	{
		// ResourcesBuild drops Late entries, RecourcesLate keeps only Late ones, and every other
		// kind returns defaltValue. The lookup uses fileName, so manifest entries must be keyed by
		// their Name, or this throws.
		switch (packageKind)
		{
			case RMSGlobal.PackageKind.ResourcesBuild:
				if (AssetsInfoList.Infos[fileName].Late)
				{
					return false;
				}
				break;
			case RMSGlobal.PackageKind.RecourcesLate:
				if (!AssetsInfoList.Infos[fileName].Late)
				{
					return false;
				}
				break;
		}
		return defaltValue;
	}
	// 更新本地的檔案中的 dataBase 中資料與實際檔案夾中物件
	private void UpdateLoaclResourcesList( ref AssetInfoList assetInfoList,HashSet<string> fileNames)
	{
		// Creates the list when it is null; ref hands the new list back to the caller. Entries are
		// shared references from AssetsInfoList.
		if(assetInfoList== null) assetInfoList = new AssetInfoList();
		foreach( string key in fileNames)
		{
			if(!assetInfoList.Infos.ContainsKey(key))
			{
				assetInfoList.Infos.Add(key, AssetsInfoList.Infos[key]);
			}else{
				assetInfoList.Infos[key] = AssetsInfoList.Infos[key];
			}
		}
	}

	private bool SwitchDownLoadBasePackage(int dataCount, long totalsize)
	{
		// Returns true when at least 60 bundles are pending or the summed size reaches the fixed
		// threshold, in the same units as AssetsInfo.Size.
		return dataCount >= 60 || totalsize >= 73400320;
	}
	
	private void SelectErrorState(string errorStr)
	{
		// The check is case-sensitive and runs on all collected errors joined together, so one
		// "Disk full" or "Sharing violation" among several errors gives SaveDataError.
		if(errorStr.IndexOf("Disk full")<0 && errorStr.IndexOf("Sharing violation")<0)
		{
			RMS.VersionState = EVersionState.LoadCheckError;
		}else{
			RMS.VersionState = EVersionState.SaveDataError;
		}
	}

	/// <summary>
	/// Keeps a reference to the current manifest, then runs a pass over the base package list.
	/// AssetsInfoList ends up holding the base list. The final save writes assetsInfoListSave, the
	/// manifest held before this call, to BasePackageList.txt.
	/// </summary>
	private IEnumerator DownLoadBasePackage(RMSGlobal.PackageKind packageKind)
	{
		// 資源庫原始版本

		AssetInfoList assetsInfoListSave = AssetsInfoList;
		
		WWW www = new WWW(RMSGlobal.GetBasePackageUrl("BasePackageList.txt"));
		yield return www;

		if(string.IsNullOrEmpty(www.error))
		{
			AssetsInfoList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}

		www.Dispose(); www = null;

		// 讀取以下載的基礎資料庫

		www = new WWW(RMSGlobal.GetSaveDataUrl("BasePackageList.txt"));
		yield return www;
		
		// Starts as an empty list rather than null, so a missing saved file makes every entry
		// download.
		AssetInfoList localResourceList = new AssetInfoList();
		if(string.IsNullOrEmpty(www.error))
		{
			localResourceList = Newtonsoft.Json.JsonConvert.DeserializeObject<AssetInfoList>(www.text);
		}

		www.Dispose(); www = null;

	   
		// 讀取失敗則結束讀取
		if(AssetsInfoList.Infos.Count == 0)
		{
			Debug.LogError("Download BasePackageList Error !!");
			RMS.VersionState = EVersionState.LoadCheckError;
			yield break;
		}

		// 要更新的檔案列表的檔案大小
		long downloadTotalSize = 0;
		Dictionary<string,HashSet<string>> downloadAssets = new Dictionary<string,HashSet<string>>();

		foreach(var downloadAssetsInfo in AssetsInfoList.Infos.Values)
		{
			if(!CheckNeedLoad(downloadAssetsInfo.Name, packageKind, true)) continue;

			// 檢查比對此AssetBundle檔案是否是最新的
			AssetsInfo localAssetInfo;
			if(localResourceList != null && localResourceList.Infos.TryGetValue(downloadAssetsInfo.Name, out localAssetInfo)
			   && downloadAssetsInfo.MD5 == localAssetInfo.MD5
			   && downloadAssetsInfo.CRC == localAssetInfo.CRC
			   && downloadAssetsInfo.Size == localAssetInfo.Size)
			{
				continue;
			}

			// 加入到方陣中進行下載
			if(!downloadAssets.ContainsKey(downloadAssetsInfo.AssetName))
			{
				downloadAssets.Add(downloadAssetsInfo.AssetName, new HashSet<string>());
				downloadTotalSize += downloadAssetsInfo.Size;
			}
			downloadAssets[downloadAssetsInfo.AssetName].Add(downloadAssetsInfo.Name);
		}

		// 計算需要下載的數量
		totalAssetsCount = downloadAssets.Count;
		downloadedAssetsCount = 0;

		// 準備各項參數
		string errorMessage = string.Empty;
		DownloaderResult results = new DownloaderResult (10.0f, 10.0f);

		foreach(var assetName in downloadAssets.Keys)
		{
			results.Reset();
			yield return CoroutineMgr.StartCoroutineEx(ZlibFilesPack.StartDownload(results, RMSGlobal.GetBasePackageUrl(assetName + ".zfp"), Application.persistentDataPath+"/", "unity3d", 3)).coroutine;
			if(results.error!=null)
			{
				Debug.LogError(string.Format("Download {0} Error : {1} {2}",assetName, results.error, results.callStack));
				errorMessage += results.error;
			}else{
				UpdateLoaclResourcesList( ref localResourceList ,downloadAssets[assetName]);
				RMSGlobal.SaveFile(Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(localResourceList, Newtonsoft.Json.Formatting.Indented)), "BasePackageList.txt", false, false);

				downloadedAssetsCount++;
			}
		}

		// 清除記憶體
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();

		if(!string.IsNullOrEmpty(errorMessage))
		{
			SelectErrorState(errorMessage);
			yield break;
		}

		// 資源都完成後，將網址列表寫入讀取清單中
		localResourceList.Version = AssetsInfoList.Version;
		RMSGlobal.SaveFile(Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(assetsInfoListSave, Newtonsoft.Json.Formatting.Indented)), "BasePackageList.txt", false, false);

	}

	#region public functions

	// 不阻斷讀取
	public IEnumerator LoadAsync(string name, EndAsyncEvent endAsyncEvent, System.Action endload)
	{
		// In Resource mode, mUsingAssetsList must already hold a bundle under this asset name, or
		// the indexer throws. This path does no counting and no unloading.
		if (RMSGlobal.LoadType == ELoadType.Resource) /// selecy pc loadway in local or bundle.
		{
			yield return null;

			Object loadObj = null;
			AssetBundleRequest request = mUsingAssetsList[name].Asset.LoadAsync(name, typeof(Object));
			yield return request;
			loadObj = request.asset;

			if (endAsyncEvent != null)
				endAsyncEvent(name, loadObj);

			if (endload != null)
				endload();
		}
		else
		{
			// In bundle mode the count goes up before any waiting, so requests running at the same
			// time keep the bundle from being unloaded.
			string aAssetsName = AssetsInfoList.Infos[name].AssetName;

			if (!mWaitingAssetsList.ContainsKey(aAssetsName))
				mWaitingAssetsList.Add(aAssetsName, 0);
			
			mWaitingAssetsList[aAssetsName]++;

			// 判斷是否資源包是否已存在
			if (!mUsingAssetsList.ContainsKey(aAssetsName))
				mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());

			switch (mUsingAssetsList[aAssetsName].State)
			{
				case ELoadState.New:
					mUsingAssetsList[aAssetsName].State = ELoadState.Loading;

					WWW www = new WWW(RMSGlobal.GetUrlPath(aAssetsName));
					yield return www;

					// 記錄AsssetBundle名稱對應到 WWW 的關係
					mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
					mUsingAssetsList[aAssetsName].State = ELoadState.Ok;
					www.Dispose(); www = null;
					break;

				case ELoadState.Loading:
					// Waiters check once per frame until the bundle has been set.
					while (!mUsingAssetsList[aAssetsName].Asset)
						yield return null;
					break;

				case ELoadState.Ok:
					break;
			}

			AssetBundleRequest request = mUsingAssetsList[aAssetsName].Asset.LoadAsync(name, typeof(Object));

			yield return request;

			// 發送結束事件
			if (endAsyncEvent != null)
				endAsyncEvent(name, request.asset);

			// callback method
			if (endload != null)
				endload();

			// Runs after both callbacks, so the bundle stays loaded while they run. It is then
			// unloaded when no request remains, unless locked.
			mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);

			// 判斷是否要進行記憶體釋放
			if (!mLockAssetsList.Contains(aAssetsName))
			{
				if (mWaitingAssetsList[aAssetsName] <= 0)
					UnloadAssets(aAssetsName);
			}
		}
	}

	public IEnumerator LoadResource<T>(string name, RMSUnityObject resource)
	{
		// Cleared first, so any early exit leaves resource.data null.
		resource.data = null;

		// Names missing from the manifest return with data still null.
		if (!AssetsInfoList.Infos.ContainsKey(name))
		{
			yield break;
		}

		if( RMSGlobal.LoadType == ELoadType.Resource) //select pc loadway use local.
		{
			yield return null;

			// In Resource mode the manifest Path goes to Resources.Load, and the bundle cache is
			// not used.
			resource.data = Resources.Load(AssetsInfoList.Infos[name].Path, typeof(T));
		}
		else
		{
			string aAssetsName = AssetsInfoList.Infos[name].AssetName;

			if (!mWaitingAssetsList.ContainsKey(aAssetsName))
				mWaitingAssetsList.Add(aAssetsName, 0);
			mWaitingAssetsList[aAssetsName]++;

			// 判斷是否資源包是否已存在
			if (!mUsingAssetsList.ContainsKey(aAssetsName))
				mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());

			switch (mUsingAssetsList[aAssetsName].State)
			{
				case ELoadState.New:
					mUsingAssetsList[aAssetsName].State = ELoadState.Loading;

					string wwwPath;
					// In a player, or in the editor with the flag set, a bundle missing from save
					// data is downloaded first. It is then always read from the saved copy.
					if (RMSGlobal.USE_ASSETS_IN_UNITY_EDITOR || !Application.isEditor)
					{
						string checkFileName = aAssetsName + ".unity3d";

						if (!RMSGlobal.ChkSaveDataHaveAB(checkFileName))
						{
							DownloaderResult results = new DownloaderResult(10.0f, 10.0f);
							yield return CoroutineMgr.StartCoroutineEx(SaveDownloader.StartDownload(results, RMSGlobal.GetServerUrl(checkFileName), RMSGlobal.GetSaveDataPath(checkFileName), true, 3)).coroutine;
						}

						wwwPath = RMSGlobal.GetSaveDataUrl(checkFileName);
					}
					else
					{
						wwwPath = RMSGlobal.GetUrlPath(aAssetsName);
					}

					WWW www = new WWW(wwwPath);
					yield return www;

					// 記錄AsssetBundle名稱對應到 WWW 的關係
					mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
					// A bundle that fails to load has its entry removed, so the next request
					// starts again from New. Waiters in the Loading case stop once the key is
					// gone.
					if (mUsingAssetsList[aAssetsName].Asset)
						mUsingAssetsList[aAssetsName].State = ELoadState.Ok;
					else
						mUsingAssetsList.Remove(aAssetsName);
					
					www.Dispose(); www = null;
					break;

				case ELoadState.Loading:
					while (mUsingAssetsList.ContainsKey(aAssetsName) && !mUsingAssetsList[aAssetsName].Asset)
						yield return null;
					break;

				case ELoadState.Ok:
					break;
			}

			// On failure only the count is lowered; there is no bundle to unload.
			if (!mUsingAssetsList.ContainsKey(aAssetsName) || !mUsingAssetsList[aAssetsName].Asset)
			{
				mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
				yield break;
			}

			// Loads synchronously by asset name and type from the cached bundle.
			resource.data = mUsingAssetsList[aAssetsName].Asset.Load(name, typeof(T));

			// 調整容器中正再等待的物件數量 - 1
			mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);

			// 判斷是否要進行記憶體釋放
			if (!mLockAssetsList.Contains(aAssetsName))
			{
				if (mWaitingAssetsList[aAssetsName] <= 0)
					UnloadAssets(aAssetsName);
			}
		}
	}

	/// <summary>
	/// True only when save data already holds a bundle file with this exact name.
	/// </summary>
	public bool CheckLateScene(string name)
	{
		if (!RMSGlobal.ChkSaveDataHaveAB(name))
		{
			return false;
		}
		return true;
	}


	/// <summary>
	/// Loads a scene whose bundle is tracked with the same counting as LoadResource. The bundle
	/// stays loaded until the level load has finished.
	/// </summary>
	public IEnumerator LoadScene(string name)
	{
		loadSceneAsyncOperation = null;

		if (!AssetsInfoList.Infos.ContainsKey(name))
		{
			Debug.LogWarning("Asset Not Found : " + name);
			yield break;
		}

		string aAssetsName = AssetsInfoList.Infos[name].AssetName;
		if (!mWaitingAssetsList.ContainsKey(aAssetsName))
			mWaitingAssetsList.Add(aAssetsName, 0);
		mWaitingAssetsList[aAssetsName]++;

		// 判斷是否資源包是否已存在
		if (!mUsingAssetsList.ContainsKey(aAssetsName))
			mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());

		switch (mUsingAssetsList[aAssetsName].State)
		{
			case ELoadState.New:
				mUsingAssetsList[aAssetsName].State = ELoadState.Loading;

				string downloadPath = string.Empty;

				// In Resource mode a file URL is built from the data path: "Assets/Scenes/x"
				// becomes dataPath + "/Scenes/x". Replace removes every "Assets" in the path, not
				// only the first.
				if (RMSGlobal.LoadType == ELoadType.Resource)
					downloadPath = "file://" + Application.dataPath + AssetsInfoList.Infos[name].Path.Replace("Assets", string.Empty);
				else
					downloadPath = RMSGlobal.GetUrlPath(aAssetsName);

				string wwwPath;

				if (RMSGlobal.USE_ASSETS_IN_UNITY_EDITOR || !Application.isEditor)
				{
					string checkFileName = aAssetsName + ".unity3d";

					if (!RMSGlobal.ChkSaveDataHaveAB(checkFileName))
					{
						DownloaderResult results = new DownloaderResult(10.0f, 10.0f);
						yield return CoroutineMgr.StartCoroutineEx(SaveDownloader.StartDownload(results, RMSGlobal.GetServerUrl(checkFileName), RMSGlobal.GetSaveDataPath(checkFileName), true, 3)).coroutine;
					}

					wwwPath = RMSGlobal.GetSaveDataUrl(checkFileName);
				}
				else
				{
					wwwPath = downloadPath;
				}

				WWW www = new WWW(wwwPath);
				yield return www;

				// 記錄AsssetBundle名稱對應到 WWW 的關係
				mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
				if (mUsingAssetsList[aAssetsName].Asset)
					mUsingAssetsList[aAssetsName].State = ELoadState.Ok;
				else
					mUsingAssetsList.Remove(aAssetsName);
				
				www.Dispose(); www = null;
				break;

			case ELoadState.Loading:
				while (mUsingAssetsList.ContainsKey(aAssetsName) && !mUsingAssetsList[aAssetsName].Asset)
					yield return null;
				break;

			case ELoadState.Ok:
				break;
		}

		if (!mUsingAssetsList.ContainsKey(aAssetsName) || !mUsingAssetsList[aAssetsName].Asset)
		{
			mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
			yield break;
		}

		// 先讀取XXX.unity3d中的含綱，此部份將會加快動畫在場景中讀取會緩速的問題
		mUsingAssetsList[aAssetsName].Asset.LoadAll();

		// The count is lowered only after this operation completes.
		loadSceneAsyncOperation = Application.LoadLevelAsync(name);
		yield return loadSceneAsyncOperation;

		// 調整容器中正再等待的物件數量 - 1
		mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);

		// 判斷是否要進行記憶體釋放
		if (!mLockAssetsList.Contains(aAssetsName))
		{
			if (mWaitingAssetsList[aAssetsName] <= 0)
				UnloadAssets(aAssetsName);
		}
	}

	#endregion

	#region private function
	/// <summary>
	/// 保存DataBase資料到Persistent中
	/// </summary>
	private void SaveResourceList(string path, byte[] datas)
	{
		// Writes a manifest under the given name plus ".txt", with the same two false flags as the
		// other manifest saves.
		RMSGlobal.SaveFile(datas, path + ".txt", false ,false);
	}

	/// <summary>
	/// 保存已更新資料到Persistent中
	/// </summary>
	private bool SaveResourceData(string path, byte[] datas)
	{
		// Writes bundle bytes under the given name plus ".unity3d" and returns SaveFile's result.
		return RMSGlobal.SaveFile(datas, path + ".unity3d", true ,false);
	}

	/// <summary>
	/// 清除記憶體
	/// </summary>
	private void UnloadAssets(string assetsName)
	{
		// Unload(false) releases the bundle but leaves objects already loaded from it in place.
		// Removing the entry means the next request reloads from New. An entry still Loading has
		// no Asset yet, so it is left alone.
		if (mUsingAssetsList.ContainsKey(assetsName))
		{
			if (mUsingAssetsList[assetsName].Asset)
			{
				// 將此容器中所有資料清除
				mUsingAssetsList[assetsName].Asset.Unload(false);
				mUsingAssetsList.Remove(assetsName);
			}
		}

		if (mUsingWWWList.ContainsKey(assetsName))
		{
			if (mUsingWWWList[assetsName].www != null)
			{
				mUsingWWWList[assetsName].www.Dispose();
				mUsingWWWList.Remove(assetsName);
			}
		}
	}
	#endregion

	#region public function
	/// <summary>
	/// Stops the load methods from unloading this bundle when its count reaches zero.
	/// </summary>
	public void Lock(string assetsName)
	{
		if (!mLockAssetsList.Contains(assetsName))
			mLockAssetsList.Add(assetsName);
	}

	/// <summary>
	/// 解除鎖定
	/// </summary>
	public void UnLock(string assetsName)
	{
		// Unloads right away, whatever requests are still counted for the bundle.
		if (mLockAssetsList.Contains(assetsName))
		{
			mLockAssetsList.Remove(assetsName);

			UnloadAssets(assetsName);
		}
	}
	#endregion
}
