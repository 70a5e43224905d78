/*
 * Shows a blocking overlay in one of two modes, chosen by the first open parameter: a progress
 * screen with a picture, title and tip (Data and Stage), or a dimmed mask whose spinner appears
 * after one second (the request and connect kinds). Update polls the loaders every frame, moves
 * the bar and label, and enforces the thirty-second timeout that forces a close and a fresh login.
 * OnCloseUI refuses any close whose kind, and for Protocol whose message numbers, differ from
 * those given at open, except Connect and ForceClose. Closing after a Data or Stage screen picks
 * the next picture.
 */
using UnityEngine;
using System;

public class UIWaiting : UIController {
	public enum EWaiting {
		None, Data, Protocol, Stage, Connect, AllowLogin, ExternalSDK, FacebookSDK, IxmetorURL, ForceClose, LoadUI
	}

	public GameObject waitMask;
	public UISprite sprite_Wait;
	
	public GameObject progressMask;
	public UITexture texture_Picture;
	public UILabel label_LoadingInfo;
	public UILabel label_Title;
	public UILabel label_LoadingTips;
	public UIProgressBar progressBar_Loading;
	
	/// <summary>
	/// Main.state from the previous frame, so a Data screen can tell when a new load phase begins.
	/// </summary>
	EGameState lastGameState;
	EWaiting waitingKind;
	/// <summary>
	/// Message numbers given when a Protocol wait opens; a Protocol close must pass the same pair.
	/// </summary>
	byte msgNo;
	byte subNo;
	float latestProgress;
	float currentProgress;
	float showWaitTime;
	float disconnectTime;
	/// <summary>
	/// Index into the data's picture list chosen at the last close; -1 means the fixed fallback id
	/// is used.
	/// </summary>
	int lastBeautyIndex = -1;
	string defaultTitle = string.Empty;
	
	public EWaiting kind { get { return waitingKind; } }
	
	void Update() {
		switch (waitingKind) {
		case EWaiting.Data:
			switch (Main.state) {
			case EGameState.LoadAssets:
				currentProgress = RMS.loadProgress;
				// latestProgress starts at -1 on open, so the first frame always writes the label
				// and bar.
				if (latestProgress != currentProgress) {
					if (string.Equals(RMS.loadText, "檢查資源中…")) {
						label_LoadingInfo.text = RMS.loadText;
					} else {
						label_LoadingInfo.text = string.Format("{0} {1}", RMS.loadText, RMS.loadProgress.ToString("P0"));
					}
					progressBar_Loading.value = currentProgress;
					latestProgress = currentProgress;
				}
				break;
			case EGameState.LoadData:
				currentProgress = Singleton<Data>.Inst.loadProgress;
				if (latestProgress != currentProgress) {
					label_LoadingInfo.text = string.Format("{0} {1}", Text.Get(50285), Mathf.Clamp(currentProgress * 0.25f, 0, 0.5f).ToString("P0"));
					// Data loading fills the first quarter of the bar; with progress 0.5 the bar
					// shows 0.125.
					progressBar_Loading.value = currentProgress * 0.25f;
					latestProgress = currentProgress;
				}
				// True on the first frame of LoadData, since lastGameState is only set after this
				// switch, so one random tip and picture are shown on entering this phase.
				if (lastGameState != Main.state) {
					Mask_OnClick();
				}
				break;
			case EGameState.LoadUI:
				currentProgress = UIs.loadProgress;
				if (latestProgress != currentProgress) {
					label_LoadingInfo.text = string.Format("{0} {1}", Text.Get(50285), Mathf.Clamp(0.25f + currentProgress * 0.75f, 0, 1).ToString("P0"));
					// UI loading fills the remaining three quarters; progress 0.4 gives 0.25 + 0.3
					// = 0.55, shown as 55%.
					progressBar_Loading.value = 0.25f + currentProgress * 0.75f;
					latestProgress = currentProgress;
				}
				break;
			}
			lastGameState = Main.state;
			break;
		case EWaiting.Stage:
			// Scene load counts for 20% and the other loader for 80%; scene 1.0 and loader 0.5
			// give 0.6.
			currentProgress = RMS.loadSceneProgress * 0.2f + PlantController.loadProgress * 0.8f;
			if (latestProgress != currentProgress) {
				label_LoadingInfo.text = string.Format("{0} {1}", Text.Get(50286), currentProgress.ToString("P0"));
				progressBar_Loading.value = currentProgress;
				latestProgress = currentProgress;
			}
			break;
		case EWaiting.Protocol:
		case EWaiting.AllowLogin:
		case EWaiting.LoadUI:
			if (showWaitTime > 0 && Time.time > showWaitTime) {
				showWaitTime = 0;
				sprite_Wait.gameObject.SetActive(true);
			}
			// Thirty seconds with no matching close: ForceClose passes the kind check in
			// OnCloseUI, then the login coroutine restarts.
			if (disconnectTime > 0 && Time.time > disconnectTime) {
				disconnectTime = 0;
				UIs.CloseUI<UIWaiting>(EWaiting.ForceClose);
				CoroutineMgr.StartCoroutineEx(Main.Login());
			}
			break;
		case EWaiting.Connect:
			if (showWaitTime > 0 && Time.time > showWaitTime) {
				showWaitTime = 0;
				sprite_Wait.gameObject.SetActive(true);
			}
			break;
		default:
			break;
		}
	}
	
	protected override void OnLoadComplete() {
		TextureManager.ResourcesLoad("Loading/Loading_00018", LoadTextureCallback, null);
		// Saves the title set in the prefab so each open and default tip click can restore it.
		defaultTitle = label_Title.text;
		base.OnLoadComplete();
	}
	
	protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
		label_Title.text = defaultTitle;
		// With no parameters the kind is None, which matches no case below and leaves the masks as
		// they were.
		waitingKind = paramList.Length >= 1 ? (EWaiting)paramList[0] : EWaiting.None;
		latestProgress = -1;
		currentProgress = 0;
		
		if (GUtil.In(waitingKind, EWaiting.Stage)) {
			// Reuses the picture chosen at the last close; before any close, or when the list was
			// empty, the fallback id is loaded.
			TextureManager.Load(Function.GetBeautyPicture((lastBeautyIndex >= 0) ? Singleton<Data>.Inst.beautyPicture[lastBeautyIndex] : (ushort)30401), LoadTextureCallback, null);
		}
		
		switch (waitingKind) {
		case EWaiting.Data:
			waitMask.SetActive(false);
			progressMask.SetActive(true);
			label_LoadingTips.text = "若少俠您是首次進入江湖所需下載的檔案量較大，請您耐心等待";
			label_LoadingInfo.gameObject.SetActive(true);
			label_LoadingInfo.text = string.Empty;
			progressBar_Loading.gameObject.SetActive(true);
			progressBar_Loading.value = 0;
			break;
		case EWaiting.Stage:
			waitMask.SetActive(false);
			progressMask.SetActive(true);
			string loadingTip = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
			// Int Random.Range excludes its upper bound, so a tip id from 50251 to 50280 is used
			// when no tip text is passed.
			label_LoadingTips.text = string.IsNullOrEmpty(loadingTip) ? Text.Get((uint)UnityEngine.Random.Range(50251, 50281)) : loadingTip;
			label_LoadingInfo.text = string.Empty;
			progressBar_Loading.gameObject.SetActive(true);
			progressBar_Loading.value = 0;
			break;
		case EWaiting.Protocol:
			waitMask.SetActive(true);
			progressMask.SetActive(false);
			sprite_Wait.gameObject.SetActive(false);
			// The mask blocks input at once, but the spinner waits one second; Update shows it and
			// checks the thirty-second limit.
			showWaitTime = Time.time + 1;
			disconnectTime = Time.time + 30;
			msgNo = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
			subNo = paramList.Length >= 3 ? (byte)paramList[2] : (byte)0;
			break;
		// Connect sets no disconnect time, so only the spinner delay applies.
		case EWaiting.Connect:
			waitMask.SetActive(true);
			progressMask.SetActive(false);
			sprite_Wait.gameObject.SetActive(false);
			showWaitTime = Time.time + 1;
			break;
		case EWaiting.AllowLogin:
		case EWaiting.LoadUI:
			waitMask.SetActive(true);
			progressMask.SetActive(false);
			sprite_Wait.gameObject.SetActive(false);
			showWaitTime = Time.time + 1;
			disconnectTime = Time.time + 30;
			break;
		case EWaiting.ExternalSDK:
			waitMask.SetActive(true);
			progressMask.SetActive(false);
			sprite_Wait.gameObject.SetActive(true);
			break;
		case EWaiting.FacebookSDK:
			waitMask.SetActive(true);
			progressMask.SetActive(false);
			sprite_Wait.gameObject.SetActive(true);
			break;
		}
		
		base.OnOpenUI(callByPrevius, paramList );
	}
	
	void LoadTextureCallback(Texture texture, object parameter) {
		// A failed load leaves the previous picture in place.
		if (texture == null) {
			return;
		}
		texture_Picture.mainTexture = texture;
		// Names with these words get fixed sizes; any other texture is shown at its own pixel
		// size.
		if (texture.name.Contains("Warrior")) {
			texture_Picture.width = 512;
			texture_Picture.height = 512;
		} else if (texture.name.Contains("Beauty")) {
			texture_Picture.width = 700;
			texture_Picture.height = 585;
		}else {
			texture_Picture.width = texture.width;
			texture_Picture.height = texture.height;
		}
	}
	
	public void Mask_OnClick() {
		// Does nothing while the tip label is hidden, for example when the progress screen is not
		// showing.
		if (label_LoadingTips.gameObject.activeInHierarchy == false) {
			return;
		}
		switch (waitingKind) {
		case EWaiting.Data:
			if (Singleton<Data>.Inst.loadingData.Count == 0) {
				return;
			}
			LoadingData loadingData = Singleton<Data>.Inst.loadingData[UnityEngine.Random.Range(0, Singleton<Data>.Inst.loadingData.Count)];
			label_Title.text = loadingData.title;
			label_LoadingTips.text = loadingData.description;
			// The picture number is padded to five digits, so 18 gives "Loading/Loading_00018".
			string path = "Loading/Loading_" + loadingData.picture.ToString("00000");
			TextureManager.ResourcesLoad(path, LoadTextureCallback, null);
			break;
		default:
			label_Title.text = defaultTitle;
			string tip = Text.Get((uint)UnityEngine.Random.Range(50251, 50281));
			// An empty tip text keeps the current tip.
			if (string.IsNullOrEmpty(tip)) {
				return;
			}
			label_LoadingTips.text = tip;
			break;
		}
	}
	
	protected override bool OnCloseUI(params object[] paramList) {
		if (paramList == null) {
			return false;
		}
		EWaiting kind = paramList.Length >= 1 ? (EWaiting)paramList[0] : EWaiting.None;
		// Connect and ForceClose close any kind; every other close must name the kind this wait
		// was opened with.
		if (!GUtil.In(kind, EWaiting.Connect, EWaiting.ForceClose) && kind != waitingKind) {
			return false;
		}
		switch (kind) {
		case EWaiting.Protocol:
			byte messageNo = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
			byte subNo = paramList.Length >= 3 ? (byte)paramList[2] : (byte)0;
			if (this.msgNo != messageNo || this.subNo != subNo) {
				return false;
			}
			break;
		default:
			break;
		}

		if (GUtil.In(waitingKind, EWaiting.Stage, EWaiting.Data)) {
			if (Singleton<Data>.Inst.beautyPicture != null) {
				// An empty list gives -1, so the fallback picture is stored and loaded.
				lastBeautyIndex = Singleton<Data>.Inst.beautyPicture.Count > 0
					? UnityEngine.Random.Range(0, Singleton<Data>.Inst.beautyPicture.Count)
					: -1;
				Singleton<Stage>.Inst.loadingPicture = Function.GetBeautyPicture(
					(lastBeautyIndex >= 0) ? Singleton<Data>.Inst.beautyPicture[lastBeautyIndex] : (ushort)30401);
				TextureManager.Load(Singleton<Stage>.Inst.loadingPicture, LoadTextureCallback, null);
			}
		}
		
		// The base close runs only once every check above has passed.
		return base.OnCloseUI(paramList);
	}
}
