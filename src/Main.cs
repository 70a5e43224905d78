/*
 * Boots the game and runs its startup flow. Awake keeps this object alive and sets frame and
 * screen options. Start optionally clears saved prefs, loads the local UI, plays the logo movie,
 * and one frame later launches Initialization. Initialization loads resource paths, assets, data,
 * UI and combine info in order, advancing the shared static state, then loads settings and the
 * stage and opens Login. Recoverable load failures restart Initialization from the top, while
 * version and full-error states stop it. Update refreshes server time, reverts temporary time
 * scales, and drives the stage only once state reaches ConnectServer.
 */
using UnityEngine;
using System;
using System.Collections;

//遊戲啟動類別。處理遊戲啟動前的事情，以及Update。
public class Main : MonoBehaviourEx
{
	/// <summary>
	/// When set, Start wipes every PlayerPrefs key before the local UI loads.
	/// </summary>
	public bool deletePrefs;

	public UITexture texture_Logo;

	public UITexture texture_LogoBG;

	void Awake()
	{
		// Kept across scene loads so Update and the coroutines it starts keep running.
		GameObject.DontDestroyOnLoad(this.gameObject);
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Singleton<Setting>.Inst.ReSetScreenOrientation();
	}

	IEnumerator Start()
	{
		state = EGameState.None;

		if (deletePrefs)
        {
            PlayerPrefs.DeleteAll();
        }

		state = EGameState.LoadFirstUI;
		UIs.LoadLocalUI();

		this.texture_LogoBG.gameObject.SetActive(false);
		this.texture_Logo.gameObject.SetActive(false);
		Handheld.PlayFullScreenMovie("TW/Logo.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);

		yield return null; //清掉，這幀後Logo就會開始播放
		CoroutineMgr.StartCoroutineEx(Initialization());
	}

	/// <summary>
	/// Seeded from the clock's tick count, truncated to int.
	/// </summary>
	public static System.Random randomSeed = new System.Random((int)System.DateTime.Now.Ticks);
	public static EGameState state = EGameState.None;

	/// <summary>
	/// Guards one-time setup (FB, plugins, loading data, StageTimer) so retries and Restart can
	/// re-enter Initialization without repeating it; cleared only after a run reaches the end.
	/// </summary>
	static bool isFirstLoad = true;

	/// <summary>
	/// True restarts Initialization and False quits; any other result returns before the dialog is
	/// closed. Initialization also calls it directly with True to retry after a load failure.
	/// </summary>
	static void RetryCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				CoroutineMgr.StartCoroutineEx(Initialization());
				break;
			case UICheckBox.ECheckResult.False:
				Application.Quit();
				break;
			default:
				return;
		}
		UIs.CloseUI<UICheckBox>();
	}

	static IEnumerator Initialization()
	{
		if (!Function.CheckInternetConnection())
        {
            // The retry button re-runs Initialization from its start, including this connection
            // check.
            UIs.OpenWaitUI<UICheckBox>(string.Empty, "目前偵測不到網路，請連接網路後再重試", "重試", string.Empty, string.Empty, new UICheckBox.CheckCallback(RetryCallback)); 
            yield break;
        }

		UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Data);

		if (isFirstLoad)
        {
			Singleton<FBs>.Inst.FBInit();
            Singleton<PluginManager>.Inst.InitPlugin();
            Singleton<Data>.Inst.LoadLoadingData();
        }
        
		RMSGlobal.ResetRMS();
		yield return CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;
        // Game or data version errors, or a full RMS error, end startup here without retrying; any
        // other incomplete state retries the whole sequence.
        if (RMS.VersionState != EVersionState.RequestComplete)
        {
            //如果是遊戲版本有問題與資料版本有問題
            if (RMS.VersionState == EVersionState.GameVersionError || RMS.VersionState == EVersionState.DataVersionError || RMS.IsErrorFull())
            {
                yield break;
            }
            RetryCallback(UICheckBox.ECheckResult.True, null, false); 
            yield break;
        }

		state = EGameState.LoadAssets;
		yield return CoroutineMgr.StartCoroutineEx(RMS.StartLoad()).coroutine;
        if (RMS.VersionState != EVersionState.InitializeComplete)
        {
            //如果是Assset下載不完全
            if (RMS.VersionState == EVersionState.SaveDataError || RMS.IsErrorFull())
            {
                yield break;
            }
            RetryCallback(UICheckBox.ECheckResult.True, null, false); 
            yield break;
        }

		state = EGameState.LoadData;
		yield return CoroutineMgr.StartCoroutineEx(Singleton<Data>.Inst.StartLoad()).coroutine;

        state = EGameState.LoadUI;
		yield return CoroutineMgr.StartCoroutineEx(UIs.StartLoad()).coroutine;

		state = EGameState.LoadCoimbineInfo;
		yield return CoroutineMgr.StartCoroutineEx(CombineManager.StartLoad()).coroutine;

		state = EGameState.Complete;

		// Runs after all loaders finish, releasing unused assets and collecting garbage before
		// settings load.
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();

		yield return CoroutineMgr.StartCoroutineEx(Singleton<Setting>.Inst.Load()).coroutine;

        Singleton<Stage>.Inst.Initialize();

        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Data);
        // Login runs as its own coroutine, so isFirstLoad is cleared without waiting for it.
        CoroutineMgr.StartCoroutineEx(Login());

		if (isFirstLoad)
		{
			StageTimer.StartTimer();
		}
		isFirstLoad = false;
	}

	/// <summary>
	/// A non-1 scale needs a positive duration or it is ignored; it records the stage and end time
	/// so Update can revert it. Example: SetTimeScale(0.5f, 3) lasts three seconds unless the stage
	/// changes first.
	/// </summary>
	public static void SetTimeScale(float timeScale, float duration = 0)
	{
		if (Time.timeScale == timeScale)
            return;

		if (timeScale != 1)
        {
			if (duration <= 0)
                return;

			timeScaleStageId = Singleton<Stage>.Inst.stageId;
			timeScaleEndTime = System.DateTime.Now.AddSeconds(duration);
		}
		else
		{
			timeScaleStageId = 0;
			timeScaleEndTime = System.DateTime.Now;
		}
		Time.timeScale = timeScale;
		// Keeps the physics step proportional: scale 0.5 gives 0.01, scale 2 gives 0.04.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
	static ushort timeScaleStageId = 0;
	static System.DateTime timeScaleEndTime = System.DateTime.Now;

	void Update()
	{
        Singleton<Role>.Inst.serverDateTime = System.DateTime.Now.Add(Singleton<Role>.Inst.serverTimeSpan);

		// The revert waits while a sequence plays and is checked every frame; at scale 1
		// SetTimeScale returns at once.
		if (System.DateTime.Now >= timeScaleEndTime || ((timeScaleStageId != 0) && (timeScaleStageId != Singleton<Stage>.Inst.stageId)))
        {
			if (!SquencerMgr.IsPlaying)
            {
				SetTimeScale(1);
			}
		}

		if (state < EGameState.ConnectServer)
			return;

		Singleton<Stage>.Inst.Update();

		if (Input.GetKeyUp(KeyCode.Escape))
        {
			UIs.OpenUI<UICheckBox>(Text.Get(794), Text.Get(795), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(QuitCheckCallback));
		}
	}

	void OnDestroy()
    {

    }

	void OnApplicationPause(bool pauseStatus)
	{
	}

    /// <summary>
    /// Closes the dialog on any answer but quits only on True.
    /// </summary>
    void QuitCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
        UIs.CloseUI<UICheckBox>();
		if (result != UICheckBox.ECheckResult.True)
			return;
        
		Application.Quit();
	}

	public static void DisconnectCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// Any other answer leaves the disconnect dialog open.
		if (result != UICheckBox.ECheckResult.True)
			return;
		UIs.CloseUI<UICheckBox>();
		CoroutineMgr.StartCoroutineEx(Login());
	}

	/// <summary>
	/// Preloads two login textures, switches to stage 0, polls each frame until it stops loading,
	/// then shows the login or contract screen.
	/// </summary>
	public static IEnumerator Login()
	{
		TextureManager.ResourcesLoad("LoginTexture/HEPLodingBG");
		TextureManager.ResourcesLoad("LoginTexture/logo_light");

		Singleton<Stage>.Inst.ChangeStage(0);
		while (Singleton<Stage>.Inst.state == EStageState.Loading)
		{
			yield return null;
		}
		ShowLogin();
	}

	static void ShowLogin()
	{
		// The contract screen is shown until the player has accepted it.
		if (Singleton<Setting>.Inst.acceptedContract == true)
		{
			UIs.OpenUI<UILogin>(true);
		}
		else
		{
			UIs.OpenUI<UIContract>();
		}
	}

	static void ShowVersion()
	{
		UIs.OpenUI<UICheckBox>(string.Empty, Text.Get(52988), Text.Get(801), string.Empty, string.Empty, new UICheckBox.CheckCallback(ShowVersionClose));
	}

	static void ShowVersionClose(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		UIs.OpenUI<UILogin>(true);
	}

	/// <summary>
	/// Returns to stage 0 and re-runs Initialization; after the first successful run the one-time
	/// setup is skipped.
	/// </summary>
	public static IEnumerator Restart()
    {
		Singleton<Stage>.Inst.ChangeStage(0);
		while (Singleton<Stage>.Inst.state == EStageState.Loading)
        {
            yield return null;
        }
		CoroutineMgr.StartCoroutineEx(Initialization());
	}

	void OnApplicationFocus()
	{
		// 從遊戲外面返回遊戲時主動關閉
		UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
	}
}
