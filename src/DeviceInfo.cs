/*
 * Rates the running device's hardware from Unity's SystemInfo. CalScore adds up eighteen
 * per-feature scores, one from each Get* helper, and caches the total in deviceScore.
 * GetDeviecLevel maps that total to a Level, and GetDeviceSummary turns the level into a display
 * label. GetSystemMemoryLv and GetGraphicsMemoryLv grade a single memory reading on their own
 * thresholds and do not touch the cache. ShowDetail builds a readable multi-line dump of the raw
 * SystemInfo values. The class is reached as a singleton, so every caller shares the cached score.
 */
using UnityEngine;
using System.Text;

//負責顯示手機規格資訊
public class DeviceInfo : Singleton<DeviceInfo>
{
	// 分數
	private int deviceScore;
	
	// 等級
	public enum Level //設備等級
	{ 
		/// <summary>
		/// No method in this class returns NONE, because every grading method ends in HIGH, MIDDLE
		/// or LOW.
		/// </summary>
		NONE = 0, //未偵測
		LOW = 1, //低 
		MIDDLE = 2, //中 
		HIGH = 3 //高
	};
	
	/// <summary>
	/// These are the point values the per-feature helpers hand out. Changing one shifts every
	/// helper that uses it, and with it the totals that GetDeviecLevel compares against 50 and 60.
	/// </summary>
	private const int SCORE_8 = 8;
	private const int SCORE_7 = 7;
	private const int SCORE_6 = 6;
	private const int SCORE_5 = 5;
	private const int SCORE_4 = 4;
	private const int SCORE_3 = 3;
	private const int SCORE_2 = 2;
	private const int SCORE_1 = 1;
	
	/// <summary>
	/// 系統記憶體回傳大於等於 1800 則判斷為高，大於等於 900 則為中，小於 900 則為低
	/// </summary>
	public Level GetSystemMemoryLv ()
	{//設備系統記憶體
		// systemMemorySize is reported in megabytes, so 1024 falls into MIDDLE and 512 into LOW.
		// These thresholds differ from the scoring bands in GetSystemMemorySize.
		int memSize = SystemInfo.systemMemorySize;
		if (memSize >= 1800) {
			return Level.HIGH;
		} else if (memSize >= 900) {
			return Level.MIDDLE;
		} else {
			return Level.LOW;
		} 
	}

	/// <summary>
	/// 900 以上判斷為高，500 ~ 900 則為中，500 以下則為低
	/// </summary>
	/// <returns>The graphics memory lv.</returns>
	public Level GetGraphicsMemoryLv ()
	{//設備繪圖記憶體
		// graphicsMemorySize is also in megabytes. The 900 and 500 cut-offs match the top two
		// bands of GetGraphicsMemorySize, but this method has no separate band for 300 to 499.
		int memSize = SystemInfo.graphicsMemorySize;
		if (memSize >= 900) {
			return Level.HIGH;
		} else if (memSize >= 500) {
			return Level.MIDDLE;
		} else {
			return Level.LOW;
		} 
	}

	/// <returns>The deviec level.</returns>
	public Level GetDeviecLevel ()
	{
		// CalScore does the work and caches the result, so only the first call reads SystemInfo.
		// Later calls just log and classify the cached value.
		int score = 0;
		// 計算分數
		score = CalScore ();
		D.Log("System Score : " + score);
		// The total ranges from 17 to 70, because seventeen helpers return at least 1 and
		// GetGraphicsDeviceVersion returns 0. HIGH therefore needs 60 of at most 70 points; for
		// example, a score of 55 is MIDDLE and 49 is LOW.
		if (score >= 60) {
			return Level.HIGH;
		} else if (score >= 50 && score < 60) {
			return Level.MIDDLE;
		} else {
			return Level.LOW;
		}
	}

	/// <summary>
	/// 取得系統資訊摘要
	/// </summary>
	public string GetDeviceSummary ()
	{
		string str = string.Empty;
		// GetDeviecLevel only yields HIGH, MIDDLE or LOW, so str is always set here and the empty
		// default is never returned.
		switch (GetDeviecLevel ()) {
		case Level.HIGH:
			{
				str = "高端設備";
			}
			break;
		
		case Level.MIDDLE:
			{
				str = "中端設備";

			}
			break;
		
		case Level.LOW:
			{
				str = "低端設備";
			}
			break;
		}

		return str;
	}

	public  int CalScore ()
	{
		// Zero doubles as "not yet computed". A computed total is at least 17, so after the first
		// call the cached value is always reused, and later SystemInfo changes are not picked up.
		if (deviceScore <= 0) {
			// Adding or reweighting a helper here changes the maximum of 70 and so shifts what the
			// fixed 50 and 60 thresholds in GetDeviecLevel mean.
			deviceScore = GetGraphicsDeviceVersion () +
			GetGraphicsMemorySize () +
			GetGraphicsPixelFillrate () +
			GetGraphicsShaderLevel () +
			GetMaxTextureSize () +
			GetNpotSupport () +
			GetProcessorCount () +
			GetSupportedRenderTargetCount () + 
			GetSystemMemorySize () +
			GetSupports3DTextures () +
			GetSupportsComputeShaders () +
			GetSupportsImageEffects () +
			GetSupportsInstancing () +
			GetSupportsRenderTextures() +
			GetSupportsRenderToCubemap () +
			GetSupportsShadows () +
			GetSupportsStencils () +
			GetSupportsVertexPrograms ();
		}
		return deviceScore;
	}

	/// <summary>
	/// 顯示詳細訊息
	/// </summary>
	public string ShowDetail ()
	{
		//系統詳細資訊
		StringBuilder sb = new StringBuilder ();
		// Each entry is a label and value followed by a line break, except the final system memory
		// entry, which ends the string without one. Values are read fresh on every call, and
		// nothing here is cached or scored.
		sb.Append ("deviceModel : " + SystemInfo.deviceModel);
		sb.AppendLine ();
		//當前使用者自定義手機名稱
		sb.Append ("deviceName : " + SystemInfo.deviceName);
		sb.AppendLine ();
		//硬體種類
		sb.Append ("deviceType : " + SystemInfo.deviceType.ToString ());
		sb.AppendLine ();
		//顯示晶片的 ID
		sb.Append ("graphicsDeviceID : " + SystemInfo.graphicsDeviceID.ToString ());
		sb.AppendLine ();
		//GPU名稱
		sb.Append ("graphicsDeviceName : " + SystemInfo.graphicsDeviceName);
		sb.AppendLine ();
		//顯卡供應商
		sb.Append ("graphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor);
		sb.AppendLine ();
		//display 供應商 ID
		sb.Append ("graphicsDeviceVendorID : " + SystemInfo.graphicsDeviceVendorID.ToString ());
		sb.AppendLine ();
		//顯卡記憶體 1.6G or 1600M
		sb.Append ("graphicsMemorySize 顯卡記憶體: " + SystemInfo.graphicsMemorySize.ToString ());
		sb.AppendLine ();
		//近似的圖形處理器的像素填充率
		sb.Append ("graphicsPixelFillrate 近似\u200B\u200B像素填充率: " + SystemInfo.graphicsPixelFillrate.ToString ());
		sb.AppendLine ();
		//該設備的著色能力水平
		sb.Append ("graphicsShaderLevel設備著色能力水平 : " + SystemInfo.graphicsShaderLevel.ToString ());
		sb.AppendLine ();
		//最大紋理尺寸
		sb.Append ("maxTextureSize 最大紋理尺寸: " + SystemInfo.maxTextureSize.ToString ());
		sb.AppendLine ();
		//是否支持npot
		//npotSupported Non-Power-of-Two (NPOT) textures support level.	
		sb.Append ("npotSupport 支持NPOT: " + SystemInfo.npotSupport.ToString ());
		sb.AppendLine ();
		//作業系統名稱及版本
		sb.Append ("operatingSystem 作業系統: " + SystemInfo.operatingSystem);
		sb.AppendLine ();
		//處理器數量
		sb.Append ("processorCount 處理器數量: " + SystemInfo.processorCount.ToString ());
		sb.AppendLine ();
		//處理器名稱
		sb.Append ("processorType 處理器名稱: " + SystemInfo.processorType);
		sb.AppendLine ();
		//有多少同時渲染目標
		sb.Append ("supportedRenderTargetCount 有多少同時渲染目標: " + SystemInfo.supportedRenderTargetCount.ToString ());
		sb.AppendLine ();
		//3D紋理
		sb.Append ("supports3DTextures 3D紋理: " + SystemInfo.supports3DTextures.ToString ());
		sb.AppendLine ();
		//支援加速度計
		sb.Append ("supportsAccelerometer 加速度計: " + SystemInfo.supportsAccelerometer.ToString ());
		sb.AppendLine ();
		//支援計算著色器
		sb.Append ("supportsComputeShaders 支持計算著色器: " + SystemInfo.supportsComputeShaders.ToString ());
		sb.AppendLine ();
		//支援圖像效果
		sb.Append ("supportsImageEffects 支持圖像效果: " + SystemInfo.supportsImageEffects.ToString ());
		sb.AppendLine ();
		//是否支援Gpu繪製調用實例化
		sb.Append ("supportsInstancing GPU繪製調用實例化: " + SystemInfo.supportsInstancing.ToString ());
		sb.AppendLine ();
		//設備是否能定位
		sb.Append ("supportsLocationService 設備能夠報告它的位置: " + SystemInfo.supportsLocationService.ToString ());
		sb.AppendLine ();
		//是否支持為每一個像素渲染一次並存到貼圖
		sb.Append ("supportsRenderTextures 渲染紋理: " + SystemInfo.supportsRenderTextures.ToString ());
		sb.AppendLine ();
		//立方體渲染紋理
		sb.Append ("supportsRenderToCubemap 立方體渲染紋理: " + SystemInfo.supportsRenderToCubemap.ToString ());
		sb.AppendLine ();
		//支持陰影
		sb.Append ("supportsShadows 陰影支持: " + SystemInfo.supportsShadows.ToString ());
		sb.AppendLine ();
		//稀疏紋理
		sb.Append ("supportsSparseTextures 稀疏紋理: " + SystemInfo.supportsSparseTextures.ToString ());
		sb.AppendLine ();
		//支援模板緩存
		sb.Append ("supportsStencil 模板緩存: " + SystemInfo.supportsStencil.ToString ());
		sb.AppendLine ();
		//頂點著色器
		sb.Append ("supportsVertexPrograms 頂點著色器: " + SystemInfo.supportsVertexPrograms.ToString ());
		sb.AppendLine ();
		sb.Append ("systemMemorySize 系統記憶體: " + SystemInfo.systemMemorySize);
		return sb.ToString ();
	}

	/// <summary>
	/// Always returns 0, so it adds nothing to the score.
	/// </summary>
	int GetGraphicsDeviceVersion ()
	{
		return 0;
	}
	
	/// <summary>
	/// 顯卡記憶體
	/// </summary>
	public int GetGraphicsMemorySize ()
	{
		int score = 1;
		int memSize = SystemInfo.graphicsMemorySize;
		// The bands are in megabytes: 900 or more gives 8, 500 to 899 gives 5, 300 to 499 gives 3,
		// and anything lower gives 1. For example, 512 MB earns 5.
		if (memSize >= 900) {
			score = SCORE_8;
		} else if (memSize >= 500 && memSize < 900) {
			score = SCORE_5;
		}else if (memSize >= 300 && memSize < 500) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		} 
		return score;
	}

	/// <summary>
	/// 像素填充率大於等於0則+3
	/// </summary>
	private int GetGraphicsPixelFillrate ()
	{
		int score = 1;
		int tmpSocre = SystemInfo.graphicsPixelFillrate;
		// Any non-negative reading earns 3, so only a negative value falls back to 1.
		if (tmpSocre >= 0) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		return score;
	}
	
	/// <summary>
	/// 設備著色能力水平 > SM 3.0則+3
	/// </summary>
	private int GetGraphicsShaderLevel ()
	{
		int score = 1;
		int tmpSocre = SystemInfo.graphicsShaderLevel;
		// Unity reports shader model as major times ten plus minor, so 30 is Shader Model 3.0. A
		// reading of 30 or higher gives 3, and a lower one gives 1.
		if (tmpSocre >= 30) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		return score;
	}

	/// <summary>
	/// 最大紋理尺寸8192以上+8,4096以上+5,2048以上+3,其餘+1
	/// </summary>
	private int GetMaxTextureSize ()
	{
		int score = 1;
		int tmpSocre = SystemInfo.maxTextureSize;
		// For example, 4096 scores 5, 2048 scores 3 and 1024 scores 1.
		if (tmpSocre >= 8192) {
			score = SCORE_8;
		} else if (tmpSocre >= 4096 && tmpSocre < 8192) {
			score = SCORE_5;
		} else if (tmpSocre >= 2048 && tmpSocre < 4096) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		return score;
	}

	/// <summary>
	/// 支持NPOT+3
	/// </summary>
	private int GetNpotSupport ()
	{
		int score = 1;
		NPOTSupport npotS = SystemInfo.npotSupport;
		// Full NPOT support gives 3, Restricted gives 2, and any other value gives 1.
		if (npotS == NPOTSupport.Full) {
			score = SCORE_3;
		} else if (npotS == NPOTSupport.Restricted) {
			score = SCORE_2;
		} else {
			score = SCORE_1;
		}
		return score;
	}
	
	/// <summary>
	/// 處理器數量
	/// </summary>
	private int GetProcessorCount ()
	{
		int score = 1;
		int tmpSocre = SystemInfo.processorCount;
		// Four or more processors give 5, so a machine with 2 or 3 processors scores the same 1 as
		// a machine with one.
		if (tmpSocre >=4) {  //四核以上+5
			score = SCORE_5;
		} else {
			score = SCORE_1;
		}
		return score;
	}

	/// <summary>
	/// 一個以上+5
	/// </summary>
	private int GetSupportedRenderTargetCount ()
	{
		int score = 1;
		int tmpSocre = SystemInfo.supportedRenderTargetCount;
		// Any device reporting at least one render target gets 5; only a reading of 0 or less
		// gives 1.
		if (tmpSocre >= 1) {
			score = SCORE_5;
		} else {
			score = SCORE_1;
		}
		return score;
	}

	/// <summary>
	/// 系統記憶體
	/// </summary>
	public int GetSystemMemorySize ()
	{
		int score = 1;
		int tmpSocre = SystemInfo.systemMemorySize;
		// For example, 3000 MB falls into the 2000 to 3999 band and scores 5, while 1024 MB scores
		// 2. This is the only helper that uses SCORE_6.
		if (tmpSocre >= 8000) {  										// 大於8G記憶體+8
			score =SCORE_8;
		} else if (tmpSocre >= 4000 && tmpSocre < 8000) {				// 大於4G記憶體+6
			score =SCORE_6;
		} else if (tmpSocre >= 2000 && tmpSocre < 4000) {				// 大於2G記憶體+5
			score =SCORE_5;
		} else if (tmpSocre >= 1500 && tmpSocre < 2000) {  				// 大於1.5G記憶體+3
			score =SCORE_3;      
		} else if (tmpSocre >= 800 && tmpSocre < 1500) {     			// 大於800M記憶體+2
			score =SCORE_2;      
		} else {                                                        // 其餘+1
			score =SCORE_1;                                      
		}    
		return score;
	}
	
	/// <summary>
	/// 3D紋理
	/// </summary>
	private int GetSupports3DTextures ()
	{
		int score = 1;
		// This helper and the eight similar boolean helpers below give 3 when a feature is
		// supported and 1 when it is not, so together the nine add between 9 and 27 points.
		if (SystemInfo.supports3DTextures == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}
	
	/// <summary>
	/// 計算著色器
	/// </summary>
	/// <returns>The supports compute shaders.</returns>
	private int GetSupportsComputeShaders ()
	{
		int score = 1;
		if (SystemInfo.supportsComputeShaders == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}

	/// <summary>
	/// 支援圖像效果
	/// </summary>
	private int GetSupportsImageEffects ()
	{
		int score = 1;
		if (SystemInfo.supportsImageEffects == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}
	
	/// <summary>
	/// GPU繪製調用實例化
	/// </summary>
	private int GetSupportsInstancing ()
	{
		int score = 1;
		if (SystemInfo.supportsInstancing == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}


	/// <summary>
	/// 渲染紋理
	/// </summary>
	private int GetSupportsRenderTextures ()
	{
		int score = 1;
		if (SystemInfo.supportsRenderTextures == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}
	
	/// <summary>
	/// 立方體渲染紋理
	/// </summary>
	private int GetSupportsRenderToCubemap ()
	{
		int score = 1;
		if (SystemInfo.supportsRenderToCubemap == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}
	
	/// <summary>
	/// 陰影支持
	/// </summary>
	private int GetSupportsShadows ()
	{
		int score = 1;
		if (SystemInfo.supportsShadows == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		
		return score;
	}
	
	/// <summary>
	/// 模板緩存
	/// </summary>
	private int GetSupportsStencils ()
	{
		int score = 1;
		// supportsStencil is an int here, and any value of 1 or more counts as supported.
		int tmpSocre = SystemInfo.supportsStencil;
		if (tmpSocre >=1) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		return score;
	}
	
	/// <summary>
	/// 頂點著色器
	/// </summary>
	private int GetSupportsVertexPrograms ()
	{
		int score = 1;
		if (SystemInfo.supportsVertexPrograms == true) {
			score = SCORE_3;
		} else {
			score = SCORE_1;
		}
		return score;
	}
}
