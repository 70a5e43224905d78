/*
 * Shows one line of a dialog sequence: a title picked by the entry's portrait kind, coloured
 * content text, and the entry's voice clip, which also sets the sequencer's auto-skip time.
 * Entries are looked up by dialogId in Data.dialogData and chained through nextDialog by
 * GoNextDialog. An id with no entry stops the voice, closes the UI and fires the callback passed
 * at open. The speaker's head-up talk marker is on while its line shows and is cleared before the
 * next line and on close.
 */
using UnityEngine;

public class UIDialog : UIController {
	public const float AutoSkipTime = 5f;

	public UILabel label_Title;
	public UILabel label_Content;
	public GameObject object_title;
	private ushort dialogId;
	private uint targetId;
	private UIDialogCallback callback;
	private RoleController talkingRole;
	private ushort lastAudioId;

	private readonly Color white = new Color(0.92156863f, 0.9019608f, 0.84313726f);
	private readonly Color yellow = new Color(0.8627451f, 0.7058824f, 0.1764706f);
	private readonly Color orange = new Color(0.92156863f, 0.54901963f, 0.1764706f);
	private readonly Color red = new Color(0.92156863f, 0.33333334f, 0.33333334f);
	private readonly Color brown = new Color(0.3529412f, 0.19607843f, 0.078431375f);
	private readonly Color deepBlue = new Color(0.14117648f, 0.23529412f, 0.43137255f);
	private readonly Color gray = new Color(0.5882353f, 0.5882353f, 0.5882353f);
	private readonly Color black = new Color(0.078431375f, 0.039215688f, 0.019607844f);

	public delegate void UIDialogCallback();

	protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
		// Parameters are positional: dialog id, target role id, completion callback; missing ones
		// default to 0 or null. The casts unbox, so each value must be boxed as exactly ushort,
		// uint and UIDialogCallback.
		dialogId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		targetId = paramList.Length >= 2 ? (uint)paramList[1] : 0;
		callback = paramList.Length >= 3 ? (UIDialogCallback)paramList[2] : null;
		UpdateUI();
		base.OnOpenUI(callByPrevius, paramList);
	}

	protected override bool OnCloseUI(object[] paramList) {
		dialogId = 0;

		// 取消头顶对话框显示
		if (talkingRole && talkingRole.hudController) {
			talkingRole.hudController.SetTalk(false);
		}

		return base.OnCloseUI(paramList);
	}

	public void UpdateUI() {
		// 取消头顶对话框显示
		if (talkingRole && talkingRole.hudController) {
			talkingRole.hudController.SetTalk(false);
		}

		DialogData data;

		if (Singleton<Data>.Inst.dialogData.TryGetValue(dialogId, out data)) {
			switch (data.portrait) {
				case EPortrait.CurrentTarget:
					if (Singleton<Stage>.Inst.roles.ContainsKey(targetId)) {
						object_title.SetActive(true);
						label_Title.text = Singleton<Stage>.Inst.roles[targetId].name;
						label_Title.color = Color.white;

						// 开启头顶对话框显示
						if (Singleton<Stage>.Inst.roles[targetId].hudController) {
							Singleton<Stage>.Inst.roles[targetId].hudController.SetTalk(true);
							talkingRole = Singleton<Stage>.Inst.roles[targetId];
						}
					} else {
						object_title.SetActive(false);
					}
					break;
				case EPortrait.Player:
					if (Singleton<Stage>.Inst.player) {
						object_title.SetActive(true);
						label_Title.text = Singleton<Stage>.Inst.player.name;
						label_Title.color = yellow;

						// 开启头顶对话框显示
						if (Singleton<Stage>.Inst.player.hudController) {
							Singleton<Stage>.Inst.player.hudController.SetTalk(true);
							talkingRole = Singleton<Stage>.Inst.player;
						}
					} else {
						object_title.SetActive(false);
					}
					break;
				case EPortrait.Designation:
					object_title.SetActive(true);
					label_Title.text = Text.Get(data.name);
					label_Title.color = Color.white;
					break;
				default:
					object_title.SetActive(false);
					break;
			}

			label_Content.color = GetDialogColor(data.color);
			label_Content.text = Text.Get(data.content);

			if (lastAudioId != 0) {
				Audio.StopSound(lastAudioId);
				lastAudioId = 0;
			}

			ushort curAudioId = data.audioId;
			AudioClip clip = Audio.GetClip(curAudioId);
			if (clip != null) {
				// Auto-skip waits for the longer of clip length and AutoSkipTime: a 7.2 s clip
				// gives 7.2 s, a 3 s clip gives 5 s.
				SquencerMgr.SetAutoSkipTime(Mathf.Max(clip.length, AutoSkipTime));
				Audio.PlaySound(curAudioId);
				lastAudioId = curAudioId;
			} else {
				SquencerMgr.SetAutoSkipTime(AutoSkipTime);
			}
		} else {
			if (lastAudioId != 0) {
				Audio.StopSound(lastAudioId);
				lastAudioId = 0;
			}

			UIs.CloseUI<UIDialog>();

			if (callback != null) {
				callback();
			}
		}
	}

	public bool GoNextDialog() {
		if (Singleton<Data>.Inst.dialogData.ContainsKey(dialogId)) {
			dialogId = Singleton<Data>.Inst.dialogData[dialogId].nextDialog;
		}

		UpdateUI();
		// Returns false once the advanced id has no entry, which is also when UpdateUI has just
		// closed the dialog.
		return Singleton<Data>.Inst.dialogData.ContainsKey(dialogId);
	}

	public void Mask_OnClick() {
		SquencerMgr.ContinueDialogSeq();
	}

	public void Skip_OnClick() {
		SquencerMgr.SkipToNextDiaglogPoint(CloseUI);
	}

	public void CloseUI() {
		// Resetting to 0 sends UpdateUI down its closing branch whenever 0 has no entry, so the
		// voice stops and the callback fires.
		dialogId = 0;
		UpdateUI();
	}

	public Color GetDialogColor(byte id) {
		// Ids outside 0..7 fall back to white, the same as id 0.
		switch (id) {
			case 0:
				return white;
			case 1:
				return yellow;
			case 2:
				return orange;
			case 3:
				return red;
			case 4:
				return brown;
			case 5:
				return deepBlue;
			case 6:
				return gray;
			case 7:
				return black;
			default:
				return white;
		}
	}
}
