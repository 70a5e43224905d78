/*
 * Central configuration and path logic for the Android asset-bundle patch system. The constants
 * name server folders, local save folders and file extensions, and the static methods build
 * download and load locations from them. LoadResourcePath must run first: it fetches the server's
 * version list, fills RESOURCES_VERSION and RESOURCES_VERSION_PATH, and sets RMS.VersionState.
 * Every URL built later through GetRMSPath depends on those two fields. GetUrlPath resolves a
 * bundle name by checking the persistent save folder, then streaming assets, then the server,
 * while SaveFile and LoadFile store and read data under the persistent folder, optionally
 * inflating and encrypting it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using ComponentAce.Compression.Libs.zlib;
using Newtonsoft.Json;

public class RMSGlobal
{
    #region Constant.
	// 專案名稱大寫，如同Project Name	
	public const string PROJECT_NAME					= "HE";
    // ftp domain, 格式不需要輸入"ftp://"
	public const string PROJECT_FTP_ADDRESS				= "patch.example";
    // ftp 登錄帳號
	public const string PROJECT_FTP_USERNAME			= "FTP_USER";
    // ftp 登錄密碼
	public const string PROJECT_FTP_PASSWORD			= "FTP_PASSWORD";
    // Main場景的完整路徑，非常重要(用來打包用)
	public const string PROJECT_MAIN_SCENE				= "Assets/01.Scenes/Main.unity";

	/// <summary>
	/// SaveFile passes both of these to EncryptHelper.Encrypt, with the IV before the key.
	/// </summary>
	public const string PROJECT_ENCRYPT_KEY				= "YOUR_KEY";
	public const string PROJECT_ENCRYPT_IV				= "YOUR_IV_";
	/// <summary>
	/// Unlike its neighbours this is not const, so it can change at run time; GetRMSPath and
	/// LoadResourcePath read it afresh on every call.
	/// </summary>
	public static string HTTP_PATH						= "http://patch.example/HE/"; // the patch host; the Player sets it from --patch
	public const string FTP_PATH						= "ftp://patch.example//tw//";
	public const string PLATFORM_TEXT					= "Android";
	public const string RESOURCES_PATH_FILENAME			= "ResourcePath_ANDROID.txt";
	public const string DATA_COMPARE_FILENAME			= "DataCompare_ANDROID.txt";
	public const string RESOURCES_DIR					= "ResourcesAndroid";
	public const string RESOURCES_PATH					= "ResourcesAndroid/";
	public const string RESOURCES_LOCAL					= "ResourcesLocal/Resources";
    public const string FTP_LOCATION                    = "ftp://patch.example//tw//Resources//";
    public const string FTP_ANDROID_RES_LOCATION        = "ftp://patch.example//tw//ResourcesAndroid//";
	public const string FTP_IOS_RES_LOCATION            = "ftp://patch.example//tw//ResourcesIOS//";
	public const string FTP_DATA_DIR					= "ftp://patch.example//tw//Data//";
	public const string ASSETS_PATH						= "Assets/";

	public const string RESOURCES_LIST_FILENAME			= "ResourceList";
	public const string RESOURCES_EXTENSION				= ".unity3d";

	public const string UNITY_FILE						= ".u3d";
	public const string ALL_UNITY_FILE					= "*.u3d";

	public const string RMSDATA_SAVE 					= "Assets/Z_AssetsBundleData/";
	public const string RESOURCESBUILD_PATH 			= "Resources/";
    public const string RESOURCESBUILD_PATH_BASEPACKAGE = "ResourcesBuild/";//20150611==新做BasePackage包合んResourcesBuild文件夹这个文件区分
	public const string RESOURCES_LATE_PATH 			= "ResourcesLate";

	public const string ASSETBUNDLE_TEMP_PATH 			= "Resources_temp/";
	public const string RESOURCES_PATH_FOLDERNAME 		= "Resources";
	public const string RESOURCES_PATH_TEMP 			= "Resources_temp/";
	public const string SAVE_BUNBLE_PATH				= "Z_AssetsBundleData/";
	public const string SAVE_BUNBLE_PATH_DATA			= "Z_AssetsBundleData/Bundle/";			
	public const string SAVE_BUNBLE_PATH_INFO			= "Z_AssetsBundleData/Txt/";		
	public const string SAVE_BUNBLE_END_PATH_DATA		= "Z_AssetsBundleData/End/";			
	public const string SAVE_BUNBLE_END_PATH_INFO		= "Z_AssetsBundleData/EndTxt/";			

	public const int    ONE_MEGABYTES_TO_BYTES			= 1024 * 1024 * 1;		//1048576
	public const int    MEGABYTES						= 10;
	// -------------------------------------
    public const int SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_COUNT_LIMIT = 60;
    /// <summary>
    /// The product is computed in int arithmetic as 73400320 before being widened to long, which is
    /// well within int's range.
    /// </summary>
    public const long SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_SIZE_LIMIT = 1024 * 1024 * 70;//70M
	// -------------------------------------	
	public const string BYTES_FORMAT					= ".bytes";
	public const string ALL_BYTES_FORMAT				= "*.bytes";
	public const string TXT_FORMAT						= ".txt";
	public const string ALL_TXT_FORMAT					= "*.txt";
	public const string ALL_UNITY3D_FORMAT				= "*.unity3d";
	// -------------------------------------
	public const string ZFP_FORMA						= ".zfp";
	public const string ALL_ZFP_FORMA					= "*.zfp";
	// -------------------------------------
	public const string PATCHDATA_BACKUP 				= "Patchdata_Backup";

	public const string PATCHDATA_LIST_FILENAME 		= "PatchDataList";
	public const string PATCHDATA_FOLDERNAME 			= "PatchData";
    //BasePackage開始(20150531添加)
    public const string BASEPACKAGE_LIST_FILENAME       = "BasePackageList";
    public const string BASEPACKAGE_FOLDERNAME          = "BasePackage";
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH = "Z_BasePackageData/";
    /// <summary>
    /// The BasePackage save folders below are all built from this prefix, so changing it moves the
    /// Bundle, Txt and DetailLog folders together.
    /// </summary>
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DATA = SAVE_BASEPACKAGE_BUNBLE_PATH + "Bundle/";
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_INFO = SAVE_BASEPACKAGE_BUNBLE_PATH + "Txt/";
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DETAIL_LOG = SAVE_BASEPACKAGE_BUNBLE_PATH + "DetailLog/";
    public const string BASEPACKAGE_RMSDATA_SAVE                = "Assets/Z_BasePackageData/";
    //BasePackage结束
	public const string DIFFERENCE_ALL_INFO				= "Difference_All_Info";
	public const string DIFFERENCE_FILES				= "Difference_Files";
	public const string DIFFERENCE_MD5					= "Difference_Md5";
	public const string DIFFERENCE_SIZE					= "Difference_Size";
    public const string DIFFERENCE_CRC                  = "Difference_CRC";

	public const string DIFFERENCE_BASEPACKAGE_PRODUCE_FOLDERNAME = "DifferenceBasePackageProduce";
	public const string DIFFERENCE_RESOURES_PRODUCE_FOLDERNAME = "DifferenceResouresProduce";

	public const string DIFFERENCE_BASEPACKAGE_LOG_FOLDERNAME = "DifferenceBasePackage";
	public const string DIFFERENCE_RESOURES_LOG_FOLDERNAME = "DifferenceResoures";

	public const string LOG_PRODUCE_DIR					= "LogProduce";
	// -------------------------------------
	public static string RESOURCES_VERSION_PATH 		= string.Empty;
    public static string RESOURCES_VERSION              = string.Empty;
    /// <summary>
    /// Only LoadType reads this, and only inside the editor; built players ignore it.
    /// </summary>
    public static bool   USE_ASSETS_IN_UNITY_EDITOR     = true;

    public enum PackageKind : byte
    {
        All                     = 0,
        ResourcesBuild          = 1,
        RecourcesLate           = 2,
    }
    #endregion

    #region Variable.
    /// <summary>
    /// Derived on each read, so it is just "Product_" until RESOURCES_VERSION has been loaded; with
    /// version "12" it becomes "Product_12".
    /// </summary>
    static public string BASEPACKAGE_PRODUCT_FOLDERNAME
    {
        get
        {
            return string.Format("Product_{0}", RESOURCES_VERSION);
        }
    }
    static public string PATCHDATA_PATH
    {
        get
        {
            return PATCHDATA_FOLDERNAME + "/Android/";
        }
    }
    static public string PATCHDATA_LIST_PATH
    {
        get
        {
            return PATCHDATA_LIST_FILENAME + "/Android/";
        }

    }
    /// <summary>
    /// Uses the version twice, once through the product folder and once directly, so it is only
    /// meaningful after LoadResourcePath has set RESOURCES_VERSION.
    /// </summary>
    static public string BASEPACKAGE_FTP_RES_LOCATION
    {
        get
        {
            return RMSGlobal.FTP_PATH + RMSGlobal.BASEPACKAGE_PRODUCT_FOLDERNAME + "/Android/" + RESOURCES_VERSION + "/ResourcesAndroid//";
        }
    }
    static public string BASEPACKAGE_PATH
    {
        get
        {
            return BASEPACKAGE_FOLDERNAME + "/Android/";
        }
    }
    #endregion

    #region Function.
    /// <summary>
    /// Builds the base URL that every server download starts from; both branches end in a slash as
    /// long as HTTP_PATH does.
    /// </summary>
    static public string GetRMSPath()
    {
        string AbsoluteUrl = Application.absoluteURL;

        if(AbsoluteUrl != string.Empty)
        {
            // Keeps everything up to and including the last slash, so "a/b/player.html" becomes
            // "a/b/". A non-empty value with no slash gives LastIndexOf -1, and the result is then
            // an empty string.
            int iPos = AbsoluteUrl.LastIndexOf("/");
            AbsoluteUrl = AbsoluteUrl.Substring(0, iPos+1);
        }
        else
        {
            AbsoluteUrl = RMSGlobal.HTTP_PATH + RESOURCES_VERSION_PATH;
        }

        return AbsoluteUrl;

    }
    /// <summary>
    /// Looks in the persistent save folder, which is where SaveFile writes downloads.
    /// </summary>
    static public bool ChkSaveDataHaveAB( string name )
    {
        return FileHelper.Exists(GetSaveDataPath(name) );
    }
    /// <summary>
    /// iOS keeps streaming assets under dataPath/Raw, so that case builds its own path. These paths
    /// must stay in step with GetStreamingAssetsUrl.
    /// </summary>
    static public bool ChkStreamingAssetsHaveAB( string name )
    {
    	switch(Application.platform)
    	{
        	case RuntimePlatform.Android:
	            return FileHelper.Exists(Application.streamingAssetsPath + "/Bundle/" + name);
	        case RuntimePlatform.IPhonePlayer:
	            return FileHelper.Exists(Application.dataPath + "/Raw/Bundle/" + name);
        	default:
            	return FileHelper.Exists(Application.streamingAssetsPath + "/Bundle/" + name);
    	}
    }

    /// <summary>
    /// Inside the editor, USE_ASSETS_IN_UNITY_EDITOR picks Asset when true and Resource when false;
    /// outside the editor the result is always Asset.
    /// </summary>
    public static ELoadType LoadType
    {
        get
        {
            if (UnityEngine.Application.isEditor)
            {
                if (USE_ASSETS_IN_UNITY_EDITOR)
                {
                    return ELoadType.Asset;
                }
                return ELoadType.Resource;
            }
            return ELoadType.Asset;
        }
    }

    // 在修正Version BUG後Reset RMS
    static public void ResetRMS()
    {
		// Clearing RMS.DataVersion matters because, while it is empty, CheckVersionState accepts
		// whatever version the server reports next instead of raising DataVersionError.
		RMS.VersionState = EVersionState.Normal;
        RMS.DataVersion = string.Empty;
        RESOURCES_VERSION_PATH = string.Empty;
        RESOURCES_VERSION = string.Empty;
    }

    // Get Resource Path
    static public IEnumerator LoadResourcePath()
    {
		// The state is set to the error value first and is only replaced by CheckVersionState. A
		// failed download, unparsable JSON or any exception inside the try therefore leaves
		// FTPCheckError in place and reaches RMS.FTPCheckError below.
		RMS.VersionState = EVersionState.FTPCheckError;
        RESOURCES_VERSION_PATH = string.Empty;
        string path = string.Empty;
        WWW www = null;
		// 為確保每次讀取的值會不一樣，在URL後加上某字串
		path = RMSGlobal.HTTP_PATH + RMSGlobal.RESOURCES_PATH_FILENAME + "?" + DateTimeHelper.ToOADate(DateTime.Now).ToString();
		www = new WWW(path);

		// Retrieve file content
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
			// Expects a JSON array of TVersion entries. A JSON null yields a null array, the
			// Length read then throws, and the catch turns that into an FTP check error.
			TVersion[] version = JsonConvert.DeserializeObject<TVersion[]>(www.text);
            Dictionary<string, string> aResourcePaths = new Dictionary<string, string>();
            for (int i = 0; i < version.Length; i++)
            {
                // Add throws on a repeated ExeVer, so a list that names the same executable
                // version twice fails the whole check rather than picking one entry.
                aResourcePaths.Add(version[i].ExeVer, version[i].DataVer);
            }

            // If this build's VERSION is absent, both fields stay empty and CheckVersionState
            // reports the game version error.
            if (aResourcePaths.ContainsKey(VersionConfig.VERSION))
            {
                RESOURCES_VERSION_PATH = aResourcePaths[VersionConfig.VERSION] + "/";
                RESOURCES_VERSION = aResourcePaths[VersionConfig.VERSION];
            }

            CheckVersionState(aResourcePaths);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		if(RMS.VersionState == EVersionState.FTPCheckError)
		{
			RMS.FTPCheckError();
		}
		// Runs after both success and failure, releasing the request whichever branch was taken.
		www.Dispose();
		www = null;
   }

    /// <summary>
    /// Compares the server's data version with the one remembered in RMS.DataVersion. With VERSION
    /// "1.0": a list mapping "1.0" to "5" and no remembered version stores "5" and sets Normal. A
    /// later list mapping "1.0" to "6" raises DataVersionError, and a list without "1.0" raises
    /// GameVersionError(0).
    /// </summary>
    static private void CheckVersionState(Dictionary<string, string> aResourcePaths)
    {
        if (!aResourcePaths.ContainsKey(VersionConfig.VERSION))
        {
            RMS.VersionState = EVersionState.GameVersionError;
            RMS.GameVersionError(0);
            return;
        }
        string sDataVersion = aResourcePaths[VersionConfig.VERSION];
        if (string.IsNullOrEmpty(RMS.DataVersion))
        {
            RMS.VersionState = EVersionState.Normal;
            RMS.DataVersion = sDataVersion;
            return;
        }
        else
        {
            if (!string.Equals(RMS.DataVersion, sDataVersion))
            {
                RMS.VersionState = EVersionState.DataVersionError;
                RMS.DataVersionError();
                return;
            }
        }
        RMS.VersionState = EVersionState.Normal;
    }

    /// <summary>
    /// Appends RESOURCES_EXTENSION first, so "ui" is looked up as "ui.unity3d". A downloaded copy
    /// in the save folder wins over one in streaming assets, and the server is used only when
    /// neither exists locally.
    /// </summary>
    static public string GetUrlPath( string name )
    {
        name += RESOURCES_EXTENSION;
        if (RMSGlobal.ChkSaveDataHaveAB(name))
        {
            return RMSGlobal.GetSaveDataUrl(name);
        }
        else if (RMSGlobal.ChkStreamingAssetsHaveAB(name))
        {
            return RMSGlobal.GetStreamingAssetsUrl(name);
        }
        else
            return RMSGlobal.GetServerUrl(name);
    }

	static public string GetServerUrl(string name)
	{
        // The timestamp query differs on every call, so HTTP caches cannot serve an older bundle;
        // the other server URL builders below add the same suffix.
        return RMSGlobal.GetRMSPath() + RESOURCES_PATH + name + "?" + DateTimeHelper.ToOADate(DateTime.Now).ToString();
	}

	static public string GetSelectVersionServerUrl(string name, string Version)
	{
        return string.Format("{0}" + Version + "/{1}{2}?{3}[", RMSGlobal.GetRMSPath(), RESOURCES_PATH, name, DateTimeHelper.ToOADate(System.DateTime.Now).ToString());
	}

	static public string GetPatchDataListUrl( string name )
	{
        string sPath = RMSGlobal.GetRMSPath() + "/" + PATCHDATA_LIST_PATH;
        return sPath + name + "?" + DateTimeHelper.ToOADate(System.DateTime.Now).ToString();
	}

	static public string GetPatchDataUrl( string name )
	{
        return RMSGlobal.GetRMSPath() + PATCHDATA_PATH + name + "?" + DateTimeHelper.ToOADate(System.DateTime.Now).ToString();
	}

	static public string GetBasePackageUrl( string name )
	{ 
        return RMSGlobal.GetRMSPath() + BASEPACKAGE_PATH + name + "?" + DateTimeHelper.ToOADate(System.DateTime.Now).ToString(); 
	}

	static public string GetBaseServerUrl( string name )
	{ 
            return RMSGlobal.GetRMSPath() + name + "?" + DateTimeHelper.ToOADate(System.DateTime.Now).ToString(); 
	}

    static public string GetStreamingAssetsUrl(string name)
    {
    	switch(Application.platform)
    	{
    	case RuntimePlatform.Android:
			return Application.streamingAssetsPath + "/Bundle/" + name;
    	case RuntimePlatform.IPhonePlayer:
			return "file://" + Application.dataPath + "/Raw/Bundle/" + name;
    	default:
			return "file://"+Application.streamingAssetsPath + "/Bundle/" + name;
    	}
    }
    static public string GetSaveDataPath( string name )
    {
        return Application.persistentDataPath + "/" + name;
    }

    static public string GetSaveDataUrl( string name )
    {
    	switch(Application.platform)
    	{
    	case RuntimePlatform.IPhonePlayer:
    	case RuntimePlatform.Android:
			return "file://"+Application.persistentDataPath + "/" + name;

    	default:
			return "file:///"+Application.persistentDataPath + "/" + name;
    	}
    }

    /// <summary>
    /// Works in four modes. With deCompress alone, the data is streamed through DecompressThenSave
    /// straight to the file and that call's result is returned. With both flags, the data is
    /// inflated in memory, encrypted, then written. With enCrypt alone, the raw bytes are
    /// encrypted; with neither, they are written as given. Any exception is logged and returns
    /// false.
    /// </summary>
    static public bool SaveFile(Byte[] data, string name, bool deCompress = true, bool enCrypt = false)
    {
        try
        {
            string path = GetSaveDataPath(name);
            if (deCompress)
            {
                if (enCrypt)
                    data = zlibUtils.DeCompress(data, 0, data.Length);
                else
                {
                    if (zlibUtils.DecompressThenSave(path, data, 0, data.Length))
                        return true;
                	else
                		return false;
                }

            }

            if (enCrypt)
                data = EncryptHelper.Encrypt(data, RMSGlobal.PROJECT_ENCRYPT_IV, RMSGlobal.PROJECT_ENCRYPT_KEY);

            // The writer owns the stream from FileHelper.Create, and disposing the writer in
            // finally closes that stream even when Write throws.
            BinaryWriter bw = new BinaryWriter(FileHelper.Create(path));
            try
            {
                bw.Write(data);
            }
            finally
            {
                if (bw != null)
                    ((IDisposable)bw).Dispose();
            }
            data = null;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Save " + name + " failed. " + e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the whole file, named relative to the persistent folder. Any failure, such as a
    /// missing file, is logged and returns null, so callers must check for null.
    /// </summary>
    static public byte[] LoadFile(string name)
    {
        try
        {
            string path = GetSaveDataPath(name);
            using (Stream sr = FileHelper.Open(path))
            {
                using (BinaryReader br = new BinaryReader(sr))
                {
                    return br.ReadBytes((int)sr.Length);
                }

            }
        }
        catch (System.Exception e)
        {
            D.Log(string.Format("Load {0} No Found! {1}", name, e.Message));
        }
        return null;
    }

    /// <summary>
    /// Reads the whole file into memory before hashing it, so a large file costs its full size in
    /// memory.
    /// </summary>
    static public string GetFileMD5(string filePath)
    {
        return StringUtil.ToMD5(FileHelper.ReadAllBytes(filePath));
    }

    //補零加功能
    static public string PadLeftZero(int num, byte totalwidth)
    {
        // For example, (7, 3) gives "007". A number already wider than totalwidth is returned
        // unpadded, so (12345, 3) gives "12345".
        return num.ToString().PadLeft(totalwidth, '0');
    }
    #region 压缩解压缩
    /// <summary>
    /// Copies in 2048-byte chunks until Read returns 0, then flushes so that a wrapping zlib stream
    /// pushes out its buffered bytes.
    /// </summary>
    private static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[2048];
        int len;
        while ((len = input.Read(buffer, 0, 2048)) > 0)
        {
            output.Write(buffer, 0, len);
        }
        output.Flush();
    }

    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="inputPath">压缩文件路径</param>
    /// <param name="outputPath">输出文件</param>
    public static void CompressFile(string inputPath, string outputPath)
    {
        Stream outFile = FileHelper.Create(outputPath);
        // Given a compression level, ZOutputStream deflates whatever is written to it.
        ZOutputStream outZStream = new ZOutputStream(outFile, zlibConst.Z_BEST_COMPRESSION);
        Stream inFile = FileHelper.Open(inputPath);
        try
        {
            CopyStream(inFile, outZStream);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        finally
        {
            // The zlib stream is closed before outFile so its remaining compressed bytes reach the
            // file. Copy errors are only logged, which can leave a partial output file.
            outZStream.Close();
            outFile.Close();
            inFile.Close();
        }
    }

    /// <summary>  
    /// 解压缩一个文件  
    /// </summary>  
    /// <param name="inputPath">压缩文件路径 </param>  
    /// <param name="outputPath">输出文件 </param>  
    public static void DecompressFile(string inputPath, string outputPath)
    {
        Stream outFile = FileHelper.Create(outputPath);
        // Given no level, ZOutputStream inflates, so writing compressed input to it puts the
        // original bytes in outFile; the copy and close order is the same as in CompressFile.
        ZOutputStream outZStream = new ZOutputStream(outFile);
        Stream inFile = FileHelper.Open(inputPath);
        try
        {
            CopyStream(inFile, outZStream);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        finally
        {
            outZStream.Close();
            outFile.Close();
            inFile.Close();
        }
    }
    #endregion

    #endregion

}
