/*
 * Shows a settings panel whose toggles mirror the Setting singleton and whose extra buttons are
 * shown or hidden by flags on Role. Each toggle handler flips or sets one Setting value and then
 * calls UpdateUI, which reads every value back. That keeps the toggles matching what is stored.
 * Other buttons open other windows or external pages, or build a request in the shared
 * ClientSocket.sendPacket: clear it, add fields in order, then send with a pair of byte codes.
 * Account binding runs as a chain of input boxes whose callbacks hand the entered account and
 * password along through the bindAccount and bindPassword fields.
 */
using System;
using UnityEngine;

public class UISetting : UIController {
	public UIToggle toggle_Music;
	public UIToggle toggle_Sound;
	public UIToggle toggle_Effect;
	public UIToggle toggle_ShowName;
	public UIToggle toggle_ShowGuild;
	public UIToggle toggle_ShowTitle;
	public UIToggle toggle_QualityLow;
	public UIToggle toggle_QualityMedium;
	public UIToggle toggle_QualityHigh;
	public UISprite sprite_AccountBind;
	public UISprite sprite_FBBind;
	public UISprite sprite_GiftCard;
	public UISprite sprite_OfficialSite;
	public UISprite sprite_FansClub;
	public UISprite sprite_Ixmetor;
	public UISprite sprite_9Card;
	public UISprite sprite_GV;
	public UISprite sprite_DL;
	/// <summary>
	/// Private and not assigned in the inspector: OnLoadComplete finds it as a sibling of sprite_DL
	/// named Sprite_BugReport, so that child must exist under the same parent.
	/// </summary>
	private UISprite sprite_BugReport;
	/// <summary>
	/// These hold the values accepted by ChangeAccount until DoubleCheckPassword compares and sends
	/// them.
	/// </summary>
	public string bindAccount = string.Empty;
	public string bindPassword = string.Empty;

	protected override void OnLoadComplete() {
		sprite_BugReport = sprite_DL.transform.parent.FindChild("Sprite_BugReport").gameObject.GetComponent<UISprite>();
	}

	protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
		UpdateUI();
		base.OnOpenUI(callByPrevius, paramList);
	}

	protected override bool OnCloseUI(object[] paramList) {
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Exactly one quality toggle ends up on, because each one compares against the single quality
	/// value. The gift card button needs both appPublished and appOpenBeta. The Ixmetor button
	/// needs appEnableSkyDragon and appOpenBeta. The 9Card, GV and DL sprites are always hidden
	/// here.
	/// </summary>
	public void UpdateUI() {
		toggle_Music.value = Singleton<Setting>.Inst.musicEnable;
		toggle_Sound.value = Singleton<Setting>.Inst.soundEnable;
		toggle_Effect.value = Singleton<Setting>.Inst.effectEnable;
		toggle_ShowName.value = Singleton<Setting>.Inst.showPlayerName;
		toggle_ShowGuild.value = Singleton<Setting>.Inst.showPlayerGuild;
		toggle_ShowTitle.value = Singleton<Setting>.Inst.showPlayerTitle;
		toggle_QualityLow.value = Singleton<Setting>.Inst.quality == EQuality.Low;
		toggle_QualityMedium.value = Singleton<Setting>.Inst.quality == EQuality.Medium;
		toggle_QualityHigh.value = Singleton<Setting>.Inst.quality == EQuality.High;
		sprite_GiftCard.gameObject.SetActive(Singleton<Role>.Inst.appPublished && Singleton<Role>.Inst.appOpenBeta);
		sprite_OfficialSite.gameObject.SetActive(Singleton<Role>.Inst.appPublished);
		sprite_FansClub.gameObject.SetActive(Singleton<Role>.Inst.appPublished);
		sprite_9Card.gameObject.SetActive(false);
		sprite_Ixmetor.gameObject.SetActive(Singleton<Role>.Inst.appEnableSkyDragon && Singleton<Role>.Inst.appOpenBeta);
		sprite_GV.gameObject.SetActive(false);
		sprite_DL.gameObject.SetActive(false);
		sprite_AccountBind.gameObject.SetActive(Singleton<Role>.Inst.appOpenBeta);
		sprite_FBBind.gameObject.SetActive(Singleton<Role>.Inst.appOpenBeta);
	}

	public void DLMember_OnClick() {
	}

	/// <summary>
	/// Each of these toggle handlers inverts the stored flag and then refreshes every toggle from
	/// Setting.
	/// </summary>
	public void Music_OnClick() {
		Singleton<Setting>.Inst.musicEnable = !Singleton<Setting>.Inst.musicEnable;
		UpdateUI();
	}

	public void Sound_OnClick() {
		Singleton<Setting>.Inst.soundEnable = !Singleton<Setting>.Inst.soundEnable;
		UpdateUI();
	}

	public void Effect_OnClick() {
		Singleton<Setting>.Inst.effectEnable = !Singleton<Setting>.Inst.effectEnable;
		UpdateUI();
	}

	public void Hotkey_OnClick() {
		Singleton<Setting>.Inst.hotKeyEnable = !Singleton<Setting>.Inst.hotKeyEnable;
		UpdateUI();
	}

	public void ShowName_OnClick() {
		Singleton<Setting>.Inst.showPlayerName = !Singleton<Setting>.Inst.showPlayerName;
		UpdateUI();
	}

	public void ShowGuild_OnClick() {
		Singleton<Setting>.Inst.showPlayerGuild = !Singleton<Setting>.Inst.showPlayerGuild;
		UpdateUI();
	}

	public void ShowTitle_OnClick() {
		Singleton<Setting>.Inst.showPlayerTitle = !Singleton<Setting>.Inst.showPlayerTitle;
		UpdateUI();
	}

	/// <summary>
	/// Clicking the level already set does nothing. Any manual choice also turns autoQuality off.
	/// Only the High handler adds a center message after the refresh.
	/// </summary>
	public void QualityLow_OnClick() {
		if (Singleton<Setting>.Inst.quality == EQuality.Low) {
			return;
		}
		Singleton<Setting>.Inst.quality = EQuality.Low;
		Singleton<Setting>.Inst.autoQuality = false;
		UpdateUI();
	}

	public void QualityMedium_OnClick() {
		if (Singleton<Setting>.Inst.quality == EQuality.Medium) {
			return;
		}
		Singleton<Setting>.Inst.quality = EQuality.Medium;
		Singleton<Setting>.Inst.autoQuality = false;
		UpdateUI();
	}

	public void QualityHigh_OnClick() {
		if (Singleton<Setting>.Inst.quality == EQuality.High) {
			return;
		}
		Singleton<Setting>.Inst.quality = EQuality.High;
		Singleton<Setting>.Inst.autoQuality = false;
		UpdateUI();
		UIs.AddCenterMessage(Text.Get(52262));
	}

	public void Tutorial_OnClick() {
		// Settings is closed before the tutorial opens, so the two windows do not stay open
		// together.
		UIs.CloseUI<UISetting>();
		UIs.OpenUI<UITutorial>();
	}

	public void Announcement_OnClick() {
		UIs.CloseUI<UISetting>();
		UIs.OpenUI<UIAnnouncement>();
	}

	public void OfficialSite_OnClick() {
		Application.OpenURL("http://www.portal.example/");
		UIs.CloseUI<UISetting>();
	}

	public void FansClub_OnClick() {
		// The current time is appended as an OLE Automation date number, so each opened address
		// differs from the one before.
		Application.OpenURL("http://patch.portal.example/HE/transfer.html?fburl=https://www.facebook.com/examplefanpage?" + DateTime.Now.ToOADate());
		UIs.CloseUI<UISetting>();
	}

	public void GiftCard_OnClick() {
		UIs.OpenUI<UIInputBox>(Text.Get(764), string.Empty, Text.Get(770), Text.Get(782), Text.Get(802), new InputBoxCallback(SendGiftCard));
	}

	/// <summary>
	/// The input box is closed first whatever the answer. An empty code shows a message and nothing
	/// is sent. Otherwise the packet is byte 1 followed by the code string, sent with codes 2 and
	/// 7.
	/// </summary>
	private void SendGiftCard(EInputResult result, string value, string checkValue) {
		UIs.CloseUI<UIInputBox>();
		if (result != EInputResult.OK) {
			return;
		}
		if (string.IsNullOrEmpty(value)) {
			UIs.AddCenterMessage(Text.Get(772));
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add(value);
		ClientSocket.Send((byte)2, (byte)7, ClientSocket.sendPacket, true);
	}

	public void StartPoint_OnClick() {
		UIs.OpenWaitUI<UICheckBox>(Text.Get(765), Text.Get(774), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(SendStartPoint));
	}

	/// <summary>
	/// Only a Yes answer sends the request, and it carries no payload.
	/// </summary>
	private void SendStartPoint(UICheckBox.ECheckResult result, object param, bool extraCheck) {
		UIs.CloseUI<UICheckBox>();
		if (result != UICheckBox.ECheckResult.Yes) {
			return;
		}
		ClientSocket.Send((byte)4, (byte)10, false);
	}

	public void BugReport_OnClick() {
		// The mail body is a localized template filled with the device model, operating system,
		// login account and role name, in that order.
		Function.SendEmail("support@mail.example", Text.Get(775), string.Format(Text.Get(776), SystemInfo.deviceModel, SystemInfo.operatingSystem, Singleton<Role>.Inst.loginAccount, Singleton<Role>.Inst.appearanceData.name));
	}

	/// <summary>
	/// Sends the current stage id with codes 4 and 9.
	/// </summary>
	public void SwitchZone_OnClick() {
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Singleton<Stage>.Inst.stageId);
		ClientSocket.Send((byte)4, (byte)9, ClientSocket.sendPacket, true);
	}

	public void AccountBinding_OnClick() {
		// The flags are tested in the order 201, 210, 209, and the first one set decides. Flags
		// 201 and 210 only show a message. Flag 209 opens a password-change box that shows the
		// login account. With none of them set, a new account and password box opens.
		if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 201)) {
			UIs.AddCenterMessage(Text.Get(52208));
		}
		else if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 210)) {
			UIs.AddCenterMessage(Text.Get(52209));
		}
		else if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 209)) {
			UIs.OpenWaitUI<UIInputBox>(Text.Get(767), Text.Get(52210) + Singleton<Role>.Inst.loginAccount, Text.Get(796), Text.Get(801), Text.Get(802), new InputBoxCallback(ChangePassward), true, UIInput.KeyboardType.Default, string.Empty, Text.Get(891), true);
		}
		else {
			UIs.OpenWaitUI<UIInputBox>(Text.Get(767), string.Empty, Text.Get(50764), Text.Get(801), Text.Get(802), new InputBoxCallback(ChangeAccount), false, UIInput.KeyboardType.Default, string.Empty, Text.Get(50762), true);
		}
	}

	/// <summary>
	/// Each field must match a word-character pattern, with bounds 4 and 10 for the account and 6
	/// and 20 for the password. A failure shows a message and leaves the box open for another try.
	/// The account is stored lowercased, and a second box then asks for the password again.
	/// </summary>
	private void ChangeAccount(EInputResult result, string account, string password) {
		if (result != EInputResult.OK) {
			UIs.CloseUI<UIInputBox>();
			return;
		}
		if (!TextChecker.Check(account, "^\\w*$", 4, 10)) {
			UIs.AddCenterMessage(Text.Get(892));
			return;
		}
		if (!TextChecker.Check(password, "^\\w*$", 6, 20)) {
			UIs.AddCenterMessage(Text.Get(876));
			return;
		}
		bindAccount = account.ToLower();
		bindPassword = password;
		UIs.CloseUI<UIInputBox>();
		UIs.OpenWaitUI<UIInputBox>(Text.Get(767), Text.Get(891), Text.Get(855), Text.Get(801), Text.Get(802), new InputBoxCallback(DoubleCheckPassword), true);
	}

	/// <summary>
	/// The re-entered password must equal the stored one under string.Compare. The request is mode
	/// byte 1, the current login password, the new account and the new password, sent with codes 2
	/// and 11.
	/// </summary>
	private void DoubleCheckPassword(EInputResult result, string password, string checkValue) {
		if (result != EInputResult.OK) {
			UIs.CloseUI<UIInputBox>();
			return;
		}
		if (string.Compare(password, bindPassword) != 0) {
			UIs.AddCenterMessage(Text.Get(895));
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add(Singleton<Role>.Inst.loginPassword);
		ClientSocket.sendPacket.Add(bindAccount);
		ClientSocket.sendPacket.Add(bindPassword);
		ClientSocket.Send((byte)2, (byte)11, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Uses the same codes 2 and 11 as account binding, but with mode byte 2 and only the old and
	/// new passwords. The new password must pass the same check as in ChangeAccount and equal the
	/// confirmation value.
	/// </summary>
	private void ChangePassward(EInputResult result, string password, string checkPassword) {
		if (result != EInputResult.OK) {
			UIs.CloseUI<UIInputBox>();
			return;
		}
		if (!TextChecker.Check(password, "^\\w*$", 6, 20)) {
			UIs.AddCenterMessage(Text.Get(876));
			return;
		}
		if (string.Compare(password, checkPassword) != 0) {
			UIs.AddCenterMessage(Text.Get(895));
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)2);
		ClientSocket.sendPacket.Add(Singleton<Role>.Inst.loginPassword);
		ClientSocket.sendPacket.Add(password);
		ClientSocket.Send((byte)2, (byte)11, ClientSocket.sendPacket, true);
	}

	public void FBBind_OnClick() {
		// Flag 201 shows a message. An account that already contains "@fb" returns silently.
		// Otherwise the login runs and reports back through FBLoginCallback.
		if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 201)) {
			UIs.AddCenterMessage(Text.Get(777));
			return;
		}
		if (Singleton<Role>.Inst.loginAccount.Contains("@fb")) {
			return;
		}
		Singleton<FBs>.Inst.Login(new FBs.FBCallback(FBLoginCallback));
	}

	/// <summary>
	/// A failed login sends nothing. On success the packet is byte 1 plus the access token, sent
	/// with codes 2 and 8.
	/// </summary>
	private void FBLoginCallback(bool result) {
		if (!result) {
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add(Singleton<FBs>.Inst.AccessToken);
		ClientSocket.Send((byte)2, (byte)8, ClientSocket.sendPacket, true);
	}

	public void Relogin_OnClick() {
		UIs.OpenWaitUI<UICheckBox>(Text.Get(769), Text.Get(780), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(SendLogout));
	}

	/// <summary>
	/// Only a Yes answer sends the logout request, with codes 1 and 12.
	/// </summary>
	private void SendLogout(UICheckBox.ECheckResult result, object param, bool extraCheck) {
		UIs.CloseUI<UICheckBox>();
		if (result != UICheckBox.ECheckResult.Yes) {
			return;
		}
		ClientSocket.Send((byte)1, (byte)12, true);
	}

	public void SetHotKey_OnClick() {
		UIs.OpenUI<UIHotkeySetting>();
	}

	public void Ixmetor_OnClick() {
		// The query carries the login account, role name, login server id and the fixed values 51
		// and 1, filled in by string.Format.
		string url = "http://203.0.113.10/portal/Html/registermobile.php" + string.Format("?Account={0}&Name={1}&GameClassID={2}&ServerID={3}&flow={4}", Singleton<Role>.Inst.loginAccount, Singleton<Role>.Inst.appearanceData.name, 51, Singleton<Role>.Inst.loginServerId, 1);
		Application.OpenURL(url);
	}

	public void NineCard_OnClick() {
		string url = string.Empty;
		url = "http://billing.portal.example/hep/hepPointCardHK/index.aspx";
		Application.OpenURL(url);
	}

	public void GV_OnClick() {
	}

	private void SendSMCard(EInputResult result, string value, string checkValue) {
	}

	public void Close_OnClick() {
		UIs.CloseUI<UISetting>();
	}
}
