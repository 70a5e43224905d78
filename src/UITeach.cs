/*
 * Runs a tutorial overlay in one of two modes, picked by the first open parameter. Dialog mode
 * shows a character panel with a title, a message and up to three buttons. Guided mode reads step
 * records from the Teach singleton and shows either that dialog or a mask with a message, an
 * animated finger and an optional frame. OnOpenUI strips the mode flag and passes the rest to
 * ShowMissMaUI or UpDateTeachUI, which store Teachinfo and TeachFingerinfo in the Teach singleton
 * before SetTeachInfo chooses the visible group. Click handlers act locally in dialog mode,
 * forward to the singleton in guided mode, and count miss-clicks so that repeated misses offer a
 * tutorial skip.
 */
using UnityEngine;

public class UITeach : UIController{
    public UIPanel Teach_Panel;
    public UIPanel Show_Panel;
    public GameObject MissMaTeachGroup;
    public UILabel MissMaTeach_Title;
    public UILabel MissMaTeach_Message;
    public UILabel MissMaButton1_Label;
    public UILabel MissMaButton2_Label;
    public UILabel MissMaButton3_Label;
    public UISprite MissMaTeach_Mask;
    public GameObject MissMaModel;
    public GameObject MaskTeachGroup;
    public UISprite MaskTeach_Finger;
    public TweenPosition MaskTeach_FingerTween;
    public Transform MaskTeach_Mask;
    public UILabel MaskTeach_Message;
    public UISprite MaskTeach_MessageBG;
    public UISprite MaskTeach_ClickMask;
    public UISprite MaskTeach_Frame;
    public GameObject Teach_BG;
    public GameObject Alpha_BG;
    public int MissMaTextureNo = 17;
    /// <summary>
    /// Euler rotations for the finger, indexed by the finger record's fingerDir; an index outside
    /// these eight entries falls back to no rotation in SetMaskTeach.
    /// </summary>
    readonly Vector3[] FingerDirValueAy = { new Vector3(0, 0, -45), new Vector3(0, 0, -90), new Vector3(0, 0, -130), new Vector3(0, 0, 180), new Vector3(0, 0, 136), new Vector3(0, 180, 180), new Vector3(0, 180, -130), new Vector3(0, 180, -90) };
    byte errorClick; // 教學點擊錯地方次數
    bool isUseTeach; // 是否使用教學
    /// <summary>
    /// Set when a dialog with a nonzero sound number is shown, and cleared once SetTeachAlpha plays
    /// that sound at full alpha, so the sound waits until the panel is fully opaque.
    /// </summary>
    bool playSound;

    /// <summary>
    /// Loads the mask texture only when the mask object carries a UITexture.
    /// </summary>
    protected override void OnLoadComplete() {
        var teach_Mask1 = MaskTeach_Mask.GetComponent<UITexture>();
        if (teach_Mask1)
            teach_Mask1.mainTexture = Resources.Load("Teach/TeachMask") as Texture;
    }

    /// <summary>
    /// paramList[0] must be a boxed bool mode flag, and the remaining entries are shifted down by
    /// one. For example, (true, (ushort)3, (ushort)7) passes (3, 7) to UpDateTeachUI. A null list
    /// opens without any setup, an empty one returns without opening, and guided mode opens only
    /// while the Teach singleton is in use.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList) {
        if (paramList == null) { base.OnOpenUI(callByPrevius, paramList); return; }
        if (paramList.Length <= 0) return;
        isUseTeach = (bool)paramList[0];
        object[] param = new object[paramList.Length - 1];
        for (int i = 1; i < paramList.Length; i++) param[i - 1] = paramList[i];
        if (!isUseTeach) {
            base.OnOpenUI(callByPrevius, paramList);
            ShowMissMaUI(param);
        } else {
            if (!Singleton<Teach>.Inst.isUse) return;
            base.OnOpenUI(callByPrevius, paramList);
            UpDateTeachUI(param);
        }
    }

    protected override bool OnCloseUI(params object[] paramList) {

        // Stops the effect that SetMissMaTeach starts on the dialog group for teachKind 5 before
        // the base close runs.
        Effect.Stop(5128, MissMaTeachGroup.transform);

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Drives the Teach singleton's per-frame update while this component is active and the
    /// tutorial is in use.
    /// </summary>
    private void Update() {
        if (!Singleton<Teach>.Inst.isUse) return;
        Singleton<Teach>.Inst.Update();
    }

    public delegate void MissMaCallback();
    /// <summary>
    /// Dialog-mode action that buttons 1 and 2 run instead of closing the overlay; ShowMissMaUI
    /// sets it from the fourth open parameter.
    /// </summary>
    MissMaCallback callback;

    /// <summary>
    /// 關卡教學(new)
    /// </summary>
    public void UpDateTeachUI(params object[] paramList) {
        // Each new step starts the miss-click count again.
        errorClick = 0;
        if (!Singleton<Teach>.Inst.isUse) return;
        if (paramList == null || paramList.Length < 1) { return; }
        // The parameters must be boxed ushort values; unboxing any other type throws.
        ushort teachNo = paramList.Length > 0 ? (ushort)paramList[0] : (ushort)0;
        // An index outside TeachAy gives a fresh TeachInfo instead of throwing.
        Singleton<Teach>.Inst.Teachinfo = Function.CheckAyIdx(Singleton<Teach>.Inst.TeachAy, teachNo) ? Singleton<Teach>.Inst.TeachAy[teachNo] : new TeachInfo();
        // When the step hides the dialog and no sub-step has started, the finger record comes from
        // the step's own fingerNo. Otherwise it comes from the second parameter, or from index 0
        // when there is no second parameter.
        if (Singleton<Teach>.Inst.Teachinfo.showMissMa == 0 && Singleton<Teach>.Inst.TeachStep == 0) { //shutMissMa
            teachNo = Singleton<Teach>.Inst.Teachinfo.fingerNo;
            Singleton<Teach>.Inst.TeachFingerinfo = Function.CheckAyIdx(Singleton<Teach>.Inst.TeachFingerAy, teachNo) ? Singleton<Teach>.Inst.TeachFingerAy[teachNo] : new TeachFingerInfo();
        } else {
            teachNo = paramList.Length > 1 ? (ushort)paramList[1] : (ushort)0;
            Singleton<Teach>.Inst.TeachFingerinfo = Function.CheckAyIdx(Singleton<Teach>.Inst.TeachFingerAy, teachNo) ? Singleton<Teach>.Inst.TeachFingerAy[teachNo] : new TeachFingerInfo();
        }
        // If neither record has a nonzero id there is nothing to show, so the overlay closes and
        // no layout runs.
        if (Singleton<Teach>.Inst.Teachinfo.id == 0 && Singleton<Teach>.Inst.TeachFingerinfo.id == 0) {
            UIs.CloseUI<UITeach>();
            return;
        }
        SetTeachInfo();
    }
    /// <summary>
    /// 教學UI點指引
    /// </summary>
    public void DoTeachFingerClick() {
        if (!Singleton<Teach>.Inst.isUse) return;
        Singleton<Teach>.Inst.DoTeachFingerClick();
    }
    /// <summary>
    /// MissMa點一下
    /// </summary>
    public void DoMissMaClick() {
        // In dialog mode any click closes the overlay. A finger step with conditionKind 11 also
        // handles the click as button 1.
        if (!isUseTeach)
            UIs.CloseUI<UITeach>();
        if (Singleton<Teach>.Inst.TeachFingerinfo.conditionKind == 11)
            MissMaButton1_OnClick();
    }
    /// <summary>
    /// 劇情教學UI點指引
    /// </summary>
    public void DoTeachUITagClick(ushort teachNO) {
        if (!Singleton<Teach>.Inst.isUse) return;
        Singleton<Teach>.Inst.DoTeachUITagClick(teachNO);
    }
    /// <summary>
    /// MissMa點一下按鈕1
    /// </summary>
    public void MissMaButton1_OnClick() {
        // In dialog mode a stored callback replaces closing, so the callback itself decides
        // whether the overlay closes. In guided mode the click goes to the Teach singleton.
        if (!isUseTeach) {
            if (callback != null)
                callback.Invoke();
            else
                UIs.CloseUI<UITeach>();
        } else {
            if (!Singleton<Teach>.Inst.isUse) return;
            Singleton<Teach>.Inst.DoMissMaClick();
        }
    }
    /// <summary>
    /// MissMa點一下按鈕2
    /// </summary>
    public void MissMaButton2_OnClick() {
        // Behaves the same as button 1.
        if (!isUseTeach) {
            if (callback != null)
                callback.Invoke();
            else
                UIs.CloseUI<UITeach>();
        } else {
            if (!Singleton<Teach>.Inst.isUse) return;
            Singleton<Teach>.Inst.DoMissMaClick();
        }
    }
    /// <summary>
    /// MissMa點一下按鈕3(按下背景)
    /// </summary>
    public void MissMaButton3_OnClick() {
        DoMissMaClick();
    }
    /// <summary>
    /// 有提示UI點一下
    /// </summary>
    public void DoTeachUIClickMaskPress() {
        if (!Singleton<Teach>.Inst.isUse) return;
        Singleton<Teach>.Inst.DoTeachUIClickMaskPress();
    }

    /// <summary>
    /// 防呆click
    /// </summary>
    public void DoErrorTouch_OnClick() {
        // Misses are counted only outside a tutorial stage and while the singleton reports a lock.
        // The eleventh counted miss opens a confirmation box with DoJump as its callback and
        // resets the count, so the next prompt needs eleven more misses.
        if (Singleton<Teach>.Inst.InTeachStage()) return;
        if (!Singleton<Teach>.Inst.IsTeachLock()) return;
        errorClick++;
        if (errorClick > 10) {
            UIs.OpenWaitUI<UICheckBox>(Text.Get(70502), Text.Get(70503), Text.Get(70501), string.Empty, string.Empty, new UICheckBox.CheckCallback(DoJump));
            errorClick = 0;
        }
    }

    /// <summary>
    /// Closes the box and the overlay whatever the result, then asks the Teach singleton to send
    /// the skip.
    /// </summary>
    void DoJump(UICheckBox.ECheckResult result, object param, bool extraCheck) {
        UIs.CloseUI<UICheckBox>();
        UIs.CloseUI<UITeach>();
        Singleton<Teach>.Inst.SendJumpTeach();
    }

    /// <summary>
    /// 設定遊戲
    /// </summary>
    void SetTeachInfo() {
        // When the battle screen is visible, the player's AI and the battle UI are refreshed
        // before the overlay is shown.
        UIBattle battle = UIs.GetUI<UIBattle>();
        if (battle && battle.isVisible) {
            Singleton<Stage>.Inst.player.UpdateAI();
            battle.UpdateUI(false);
        }
        // Uses the singleton's base depth; SetMaskTeach can raise it to ExBaseUIDepth for finger
        // ids 24 and 25.
        Show_Panel.depth = Singleton<Teach>.Inst.BaseUIDepth;
        SetVisible(true, false);
        Teach_BG.SetActive(false);
        // For showMissMa 0 or 1 the two groups are exclusive. Value 1 at step 0 shows the dialog,
        // while value 0 or any later step shows the mask; for example, showMissMa 1 with TeachStep
        // 2 shows the mask.
        MissMaTeachGroup.SetActive(Singleton<Teach>.Inst.Teachinfo.showMissMa == 1 && Singleton<Teach>.Inst.TeachStep == 0);
        MaskTeachGroup.SetActive(Singleton<Teach>.Inst.Teachinfo.showMissMa == 0 || Singleton<Teach>.Inst.TeachStep > 0);
        switch (Singleton<Teach>.Inst.Teachinfo.showMissMa) {
            case 0:
                // Moves step 0 to step 1 so that later calls take the mask path; a nonzero step is
                // kept.
                Singleton<Teach>.Inst.TeachStep = (Singleton<Teach>.Inst.TeachStep == 0) ? (byte)1 : Singleton<Teach>.Inst.TeachStep;
                SetMaskTeach();
                break; //shutMissMa
            case 1:
                if (Singleton<Teach>.Inst.TeachStep > 0)
                    SetMaskTeach();
                else
                    SetMissMaTeach(true, Singleton<Teach>.Inst.Teachinfo.titleNo, Singleton<Teach>.Inst.Teachinfo.messageNo, 70501);//checkMissMa
                break;
        }
        // Starts the panel almost transparent, which shows Alpha_BG and hides the model. Only a
        // SetTeachAlpha(1f) call plays a pending sound.
        SetTeachAlpha(0.05f);
    }

    /// <summary>
    /// 設定MissMa教學
    /// </summary>
    public void SetMissMaTeach(bool active, uint titleNo = 0, uint messageNo = 0, uint button1No = 0, uint button2No = 0, uint button3No = 0) {
        // Resolves each text number through Text.Get and treats 0 as no text. In the string
        // overload, an empty button text hides that button.
        SetMissMaTeach(active, titleNo != 0 ? Text.Get(titleNo) : string.Empty, messageNo != 0 ? Text.Get(messageNo) : string.Empty, button1No != 0 ? Text.Get(button1No) : string.Empty, button2No != 0 ? Text.Get(button2No) : string.Empty, button3No != 0 ? Text.Get(button3No) : string.Empty);
    }
    public void SetMissMaTeach(bool active, string title = "", string message = "", string button1 = "", string button2 = "", string button3 = "") {
        MissMaModel.SetActive(active);
        MissMaTeach_Title.gameObject.SetActive(active);
        MissMaTeach_Message.gameObject.SetActive(active);
        // Each button is shown only if its text is non-empty. The mask uses alpha 150 when active
        // and alpha 5 when inactive.
        MissMaButton1_Label.gameObject.SetActive(active && !string.IsNullOrEmpty(button1));
        MissMaButton2_Label.gameObject.SetActive(active && !string.IsNullOrEmpty(button2));
        MissMaButton3_Label.gameObject.SetActive(active && !string.IsNullOrEmpty(button3));
        MissMaTeach_Mask.color = active ? new Color32(0, 0, 0, 150) : new Color32(0, 0, 0, 5);
        if (active) {
            MissMaTeach_Title.text = title;
            MissMaTeach_Message.text = message;
            MissMaButton1_Label.text = button1;
            MissMaButton2_Label.text = button2;
            MissMaButton3_Label.text = button3;
            // Only arms the sound; SetTeachAlpha plays it once the panel reaches full alpha.
            if (Singleton<Teach>.Inst.Teachinfo.soundNo != 0)
                playSound = true;
        }
        if (Singleton<Teach>.Inst.Teachinfo.teachKind == 5 && active)
            Effect.Play(5128, false, 5, MissMaTeachGroup.transform, Vector3.zero, new Vector3(-90, 0, 0), 1f, 1f, 3f);
        // teachKind 6 stops the player's movement even when active is false.
        if (Singleton<Teach>.Inst.Teachinfo.teachKind == 6) {
            Singleton<Stage>.Inst.player.StopMove();
        }
    }

    /// <summary>
    /// 設定教學Alpha
    /// </summary>
    public void SetTeachAlpha(float v) {
        // Alpha_BG shows for any alpha other than exactly 1. The model shows only at full alpha
        // and only when the finger step's conditionKind is not 11, which overrides the model
        // visibility set by SetMissMaTeach.
        Show_Panel.alpha = v;
        if (playSound && v == 1f && Singleton<Teach>.Inst.Teachinfo.soundNo != 0) {
            Audio.PlaySound(Singleton<Teach>.Inst.Teachinfo.soundNo);
            playSound = false;
        }
        Alpha_BG.SetActive(v != 1f);
        MissMaModel.SetActive(Singleton<Teach>.Inst.TeachFingerinfo.conditionKind != 11 && v == 1f);
    }

    /// <summary>
    /// 顯示MissMaUI(舊)
    /// </summary>
    void ShowMissMaUI(params object[] paramList) {
        // Replaces the shared Teachinfo so that soundNo and teachKind come only from these
        // parameters. By position the parameters are title, message, button 1 text, callback,
        // sound number, effect flag, button 2 text and button 3 text. Missing trailing entries
        // default to empty, null, 0 or false, and an entry present with another type makes its
        // cast throw.
        Singleton<Teach>.Inst.Teachinfo = new TeachInfo();
        MissMaTeachGroup.SetActive(true);
        MaskTeachGroup.SetActive(false);
        Teach_BG.SetActive(false);
        string title = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        string message = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
        string button1 = paramList.Length >= 3 ? (string)paramList[2] : string.Empty;
        callback = paramList.Length >= 4 ? (MissMaCallback)paramList[3] : null;
        Singleton<Teach>.Inst.Teachinfo.soundNo = paramList.Length >= 5 ? (ushort)paramList[4] : (ushort)0;
        // A true sixth parameter sets teachKind 5, so SetMissMaTeach plays the dialog effect.
        Singleton<Teach>.Inst.Teachinfo.teachKind = paramList.Length >= 6 && (bool)paramList[5] ? (byte)5 : (byte)0;
        string button2 = paramList.Length >= 7 ? (string)paramList[6] : string.Empty;
        string button3 = paramList.Length >= 8 ? (string)paramList[7] : string.Empty;
        SetMissMaTeach(true, title, message, button1, button2, button3);
    }

    /// <summary>
    /// Lays out the mask widgets from the current finger record, shifted by the singleton's offset.
    /// If SetCondition returns false nothing is laid out, and the mask group is also hidden when
    /// the record has no nextID.
    /// </summary>
    void SetMaskTeach() {
        TeachFingerInfo finfo = Singleton<Teach>.Inst.TeachFingerinfo;
        float OffSetX = 0;
        if (!Singleton<Teach>.Inst.SetCondition()) {
            if (finfo.nextID == 0)
                MaskTeachGroup.SetActive(false);
            return;
        }
        // The press-catching mask appears only for conditionKind 14.
        MaskTeach_ClickMask.gameObject.SetActive(finfo.conditionKind == 14);
        Teach_BG.SetActive(Singleton<Teach>.Inst.IsUseTeach_BG());
        Vector3 OffSet = Singleton<Teach>.Inst.GetOffSetPos();
        // A message number of 0 hides the message, finger, mask and frame together.
        bool useTeachMessage = finfo.messageNo != 0;
        MaskTeach_Message.gameObject.SetActive(useTeachMessage);
        if (useTeachMessage) {
            MaskTeach_Message.text = Text.Get(finfo.messageNo);
            MaskTeach_Message.transform.localPosition = new Vector3(finfo.messageX + OffSetX, finfo.messageY) + OffSet;
            // The label is inset 20 by 15 from its background; for example, a 300 by 100
            // background holds a 280 by 85 label.
            MaskTeach_Message.SetDimensions(finfo.messageW - 20, finfo.messageH - 15);
            MaskTeach_MessageBG.SetDimensions(finfo.messageW, finfo.messageH);
        }
        MaskTeach_FingerTween.gameObject.SetActive(useTeachMessage);
        if (useTeachMessage) {
            MaskTeach_FingerTween.transform.eulerAngles = Function.CheckAyIdx(FingerDirValueAy, finfo.fingerDir) ? FingerDirValueAy[finfo.fingerDir] : Vector3.zero;
            MaskTeach_FingerTween.from = new Vector3(finfo.startFingerX + OffSetX, finfo.startFingerY) + OffSet;
            // With no end point the finger bobs straight down 25 units. For example, a start of
            // (100, 50) tweens to (100, 25) before the offset is added.
            if (finfo.endFingerX == 0 && finfo.endFingerY == 0) {
                MaskTeach_FingerTween.to = new Vector3(finfo.startFingerX + OffSetX, finfo.startFingerY - 25) + OffSet;
            } else {
                MaskTeach_FingerTween.to = new Vector3(finfo.endFingerX + OffSetX, finfo.endFingerY) + OffSet;
            }
        }

        MaskTeach_Mask.gameObject.SetActive(useTeachMessage);
        if (useTeachMessage) {
            MaskTeach_Mask.localPosition = new Vector3(finfo.maskX + OffSetX, finfo.maskY) + OffSet;
            // The mask's size is applied through localScale, not through widget dimensions.
            MaskTeach_Mask.localScale = new Vector3(finfo.maskW, finfo.maskH);
        }
        if (useTeachMessage && finfo.frameW != 0) {
            MaskTeach_Frame.gameObject.SetActive(true);
            MaskTeach_Frame.width = finfo.frameW;
            MaskTeach_Frame.height = finfo.frameH;
            // The frame is drawn only for a nonzero frameW and is centred on the mask.
            MaskTeach_Frame.transform.localPosition = MaskTeach_Mask.localPosition;
        } else {
            MaskTeach_Frame.gameObject.SetActive(false);
        }

        if (finfo.id == 1) {
            float scale = UIs.scale;
            // For id 1 the mask position divided by UIs.scale is added onto teachJoystick. For
            // example, a mask at (200, -100) with scale 2 adds (100, -50).
            Singleton<Teach>.Inst.teachJoystick = new Vector3(finfo.maskX / scale + Singleton<Teach>.Inst.teachJoystick.x, finfo.maskY / scale + Singleton<Teach>.Inst.teachJoystick.y);
        }
        if (finfo.id == 24 || finfo.id == 25) {
            // Ids 24 and 25 replace the base depth set in SetTeachInfo with ExBaseUIDepth.
            Show_Panel.depth = Singleton<Teach>.Inst.ExBaseUIDepth;
        }

        ///特定的UI封鎖背景滑動
        if (finfo.id == 22 || finfo.id == 47
            || finfo.id == 65 || finfo.id == 82
            || finfo.id == 107 || finfo.id == 179) {
            UIMain main = UIs.GetUI<UIMain>();
            if (main) main.scrollView_Function.enabled = false;
        }
        // Scroll views on other screens are locked in the same way, and each is skipped when its
        // UI does not exist.
        if (finfo.id == 31 || finfo.id == 91) {
            UIPuzzle Puzzle = UIs.GetUI<UIPuzzle>();
            if (Puzzle) Puzzle.scrollView_Puzzle.enabled = false;
        }
        if (finfo.id == 49 || finfo.id == 51 || finfo.id == 52 || finfo.id == 181) {
            UISkill skill = UIs.GetUI<UISkill>();
            if (skill) skill.scrollView_Skill.enabled = false;
        }
        if (finfo.id == 67) {
            UIDeploy deploy = UIs.GetUI<UIDeploy>();
            if (deploy) deploy.scrollView_Warrior.enabled = false;
        }
        if (finfo.id == 94) {
            UIChooseFriend chooseFriend = UIs.GetUI<UIChooseFriend>();
            if (chooseFriend) chooseFriend.scrollView.enabled = false;
        }
        if (finfo.id == 109) {
            UIAchievement achievement = UIs.GetUI<UIAchievement>();
            if (achievement) achievement.scrollView_Achievement.enabled = false;
        }
        if (finfo.id == 193 || finfo.id == 197) {
            UIActivity activity = UIs.GetUI<UIActivity>();
            if (activity) activity.scrollView_Activity.enabled = false;
        }
    }
}
