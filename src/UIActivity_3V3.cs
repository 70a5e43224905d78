/*
 * Drives a 3v3 activity screen whose layout follows the state field: a team panel of up to three
 * mates, a hire list shown only in HireChoose, and a six-player matchup panel shown only in
 * PairDone. The state, counters, team, hire and fight data are public fields that this class only
 * reads; UpdateUI redraws everything from them, and OnOpenUI calls it when the screen opens. Hire
 * list cells map through showHirePlayers to indexes in hirePlayers, and clicking a cell sets
 * chooseIndex and refreshes the list. Buttons and confirmation dialogs send requests through
 * ClientSocket, and Update refreshes the countdown to pairStartTime once a second.
 */
using System.Collections.Generic;

public class UIActivity_3V3 : UIController
{
    public UILabel label_Name;
    public UILabel label_Time;
    public UILabel label_Count;
    public UISprite sprite_ChatTip;
    public UITexture texture_BG;

    /// <summary>
    /// Team panel slots by team position; UpdateUI writes indexes 0 to 2 every time it draws a
    /// team.
    /// </summary>
    public UILabel[] label_MateName = new UILabel[3];
    public UILabel[] label_MateScore = new UILabel[3];
    public UISprite[] sprite_MateCareer = new UISprite[3];
    public UISprite[] sprite_MateWeapon = new UISprite[3];
    public UISprite[] sprite_MateReady = new UISprite[3];
    public UITexture texture_StateBG;
    public UITexture texture_State;
    public UILabel label_State;
    public UILabel label_TeamScore;

    public UIPanel panel_Hire;
    public UILabel label_Empty;
    public UIScrollController scrollController;
    private HirePlayerItem[,] hirePlayerItems;

    public UIPanel panel_Wait;
    public UILabel label_TeamScore1;
    public UILabel label_TeamScore2;

    /// <summary>
    /// Matchup panel slots; UpdateUI sums indexes 0 to 2 as the first team's score and 3 to 5 as
    /// the second's.
    /// </summary>
    public UILabel[] label_PVPName = new UILabel[6];
    public UISprite[] sprite_PVPCareer = new UISprite[6];
    public UISprite[] sprite_PVPWeapon = new UISprite[6];
    public UILabel[] label_PVPLv = new UILabel[6];
    public UISprite[] sprite_PVPWarrior1 = new UISprite[6];
    public UILabel[] label_PVPWarrior1Lv = new UILabel[6];
    public UISprite[] sprite_PVPWarrior2 = new UISprite[6];
    public UILabel[] label_PVPWarrior2Lv = new UILabel[6];

    /// <summary>
    /// UpdateUI shows the hire panel only in HireChoose and the matchup panel only in PairDone, and
    /// keeps the assistant panel open only in Pairing; UpdateTime shows a countdown only in None,
    /// Joined and Pairing.
    /// </summary>
    public enum EState : byte
    {
        None = 0,
        Joined,
        HireChoose,
        WaitingPair,
        Pairing,
        PairDone,
    }
    /// <summary>
    /// Shown together on label_Count, which stays blank until their sum is above zero; the bytes
    /// are added as ints, so the sum cannot wrap.
    /// </summary>
    public byte totalCount = 0;
    public byte winCount = 0;
    public List<TeamMate> teamMates = new List<TeamMate>();

    /// <summary>
    /// Time.time at which Update next redraws the countdown; starting at 0 means the first Update
    /// redraws at once.
    /// </summary>
    private float nextUpdateTime = 0f;
    private string timeTextNone = string.Empty;
    private string timeTextJoined = string.Empty;
    private string timeTextPairing = string.Empty;
    public EState state = EState.None;
    /// <summary>
    /// Countdown target, compared with the role's server time; at its default value it is never in
    /// the future, so label_Time stays blank.
    /// </summary>
    public System.DateTime pairStartTime;

    /// <summary>
    /// Index into hirePlayers of the picked hire player, or -1 for none; the cell showing that
    /// player shows sprite_State.
    /// </summary>
    private int chooseIndex = -1;
    public List<HirePlayerInfo> hirePlayers = new List<HirePlayerInfo>();
    /// <summary>
    /// Maps list positions to hirePlayers indexes; UpdateUI fills it in order, so three hire
    /// players give 0, 1, 2.
    /// </summary>
    public List<int> showHirePlayers = new List<int>();
    /// <summary>
    /// Entries with roleId 0 are drawn as empty slots, but their scores are still added to the team
    /// totals.
    /// </summary>
    public HirePlayerInfo[] fightPlayers = new HirePlayerInfo[6];

    protected override void OnLoadComplete()
    {
        // Callbacks are set before Initialize: the init callback caches cell widgets and the
        // update callback fills them.
        scrollController.OnInitializeEnd = new DragItemControllerInitEnd(ScrollController_OnInit);
        scrollController.OnItemUpdate = new DragItemUpdateProc(ScrollController_OnUpdate);
        scrollController.Initialize();

        timeTextNone = Text.Get(75664);
        timeTextJoined = Text.Get(75682);
        timeTextPairing = Text.Get(75682);
    }

    private void ScrollController_OnInit(UnityEngine.GameObject[,] items)
    {
        hirePlayerItems = new HirePlayerItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                hirePlayerItems[i, j] = new HirePlayerItem();
                hirePlayerItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                hirePlayerItems[i, j].sprite_State = items[i, j].transform.FindChild("Sprite_State").GetComponent<UISprite>();
                hirePlayerItems[i, j].sprite_Career = items[i, j].transform.FindChild("Sprite_Career").GetComponent<UISprite>();
                hirePlayerItems[i, j].sprite_Weapon = items[i, j].transform.FindChild("Sprite_Weapon").GetComponent<UISprite>();
                hirePlayerItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                hirePlayerItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                hirePlayerItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
                // Two warrior slots per cell; the child names use suffixes 1 and 2 while the
                // arrays use indexes 0 and 1.
                for (int k = 0; k < 2; ++k)
                {
                    hirePlayerItems[i, j].sprite_Warrior[k] = items[i, j].transform.FindChild("Sprite_Warrior_" + (k + 1).ToString()).GetComponent<UISprite>();
                    hirePlayerItems[i, j].label_WarriorLv[k] = items[i, j].transform.FindChild("Label_WarriorLv_" + (k + 1).ToString()).GetComponent<UILabel>();
                }
            }
        }
    }

    /// <summary>
    /// Resolves the cell's hirePlayers index through showHirePlayers; if either index is out of
    /// range, the cell is left untouched and false is returned.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, UnityEngine.Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= showHirePlayers.Count)
        {
            return false;
        }
        if (showHirePlayers[dataIndex] < 0 || showHirePlayers[dataIndex] >= hirePlayers.Count)
        {
            return false;
        }

        // The hirePlayers index, not the list position, is stored, so HirePlayer_OnClick can
        // assign it straight to chooseIndex.
        hirePlayerItems[lineIndex, itemIndex].eventTrigger.triggerInfo = showHirePlayers[dataIndex];
        hirePlayerItems[lineIndex, itemIndex].sprite_State.gameObject.SetActive(showHirePlayers[dataIndex] == chooseIndex);
        hirePlayerItems[lineIndex, itemIndex].sprite_Career.spriteName = hirePlayers[showHirePlayers[dataIndex]].career.GetCareerPicture();
        hirePlayerItems[lineIndex, itemIndex].sprite_Weapon.spriteName = hirePlayers[showHirePlayers[dataIndex]].weapon.GetWeaponSpriteName();
        hirePlayerItems[lineIndex, itemIndex].label_Level.text = "Lv." + hirePlayers[showHirePlayers[dataIndex]].level.ToString();
        hirePlayerItems[lineIndex, itemIndex].label_Name.text = hirePlayers[showHirePlayers[dataIndex]].name;
        hirePlayerItems[lineIndex, itemIndex].label_Score.text = hirePlayers[showHirePlayers[dataIndex]].score.ToMoneyString();
        for (int i = 0; i < 2; ++i)
        {
            // A warrior slot is shown only when its id is a key in npcData; otherwise its sprite
            // is hidden and its level text cleared.
            if (Singleton<Data>.Inst.npcData.ContainsKey(hirePlayers[showHirePlayers[dataIndex]].warrior[i]))
            {
                hirePlayerItems[lineIndex, itemIndex].sprite_Warrior[i].gameObject.SetActive(true);
                hirePlayerItems[lineIndex, itemIndex].sprite_Warrior[i].spriteName = hirePlayers[showHirePlayers[dataIndex]].warrior[i].GetNpcPicture();
                hirePlayerItems[lineIndex, itemIndex].label_WarriorLv[i].text = "Lv." + hirePlayers[showHirePlayers[dataIndex]].warriorLv[i].ToString();
            }
            else
            {
                hirePlayerItems[lineIndex, itemIndex].sprite_Warrior[i].gameObject.SetActive(false);
                hirePlayerItems[lineIndex, itemIndex].label_WarriorLv[i].text = string.Empty;
            }
        }
        return true;
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        TextureManager.Load("store_pap", texture_BG);
        TextureManager.Load("store_pap", texture_StateBG);
        TextureManager.Load("Warriorposition_32213", texture_State);
        UpdateUI(true);
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// In Pairing the assistant panel is opened only here, after the open tween; the UpdateUI call
    /// from OnOpenUI passes byOpen true and skips opening it.
    /// </summary>
    protected override void OnOpenTweenFinish()
    {
        base.OnOpenTweenFinish();
        if (state == EState.Pairing)
        {
            UIs.OpenUI<UIAssistant>(false, -225f, new UIAssistant.OnRootChange(OnDeployChanged), false, true);
        }
    }

    /// <summary>
    /// The assistant panel is closed together with this screen.
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        UIs.CloseUI<UIAssistant>();
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Redraws the whole screen from the current fields and keeps the assistant panel in step with
    /// state: closed outside Pairing, and opened in Pairing except when called during opening.
    /// </summary>
    public void UpdateUI(bool byOpen = false)
    {
        if (state != EState.Pairing)
        {
            UIs.CloseUI<UIAssistant>();
        }
        else if (!byOpen)
        {
            UIs.OpenUI<UIAssistant>(false, -225f, new UIAssistant.OnRootChange(OnDeployChanged), false, true);
        }

        label_Name.text = Singleton<Data>.Inst.activityData.ContainsKey(Singleton<Activity>.Inst.activityId) ?
            Text.Get(Singleton<Data>.Inst.activityData[Singleton<Activity>.Inst.activityId].name) : string.Empty;
        // For example, totalCount 5 and winCount 2 show the two captions followed by 5 and 2; with
        // both at 0 the label is empty.
        label_Count.text = (totalCount + winCount) > 0 ? Text.Get(75984) + totalCount.ToString() + "  " + Text.Get(75985) + winCount.ToString() : string.Empty;
        UpdateTime();

        //Team
        if (teamMates.Count > 0)
        {
            // With a team, the state caption and its backdrop are hidden and all three slots are
            // drawn; positions past teamMates.Count get a placeholder name, and mates beyond the
            // third are neither shown nor summed.
            label_State.text = string.Empty;
            texture_StateBG.gameObject.SetActive(false);
            ulong teamScore = 0;
            for (int i = 0; i < 3; ++i)
            {
                if (i < teamMates.Count)
                {
                    label_MateName[i].text = teamMates[i].name;
                    // A filled slot moves the name up to y 16 to make room for the score, while an
                    // empty slot puts it back at y 0.
                    label_MateName[i].transform.localPosition = new UnityEngine.Vector3(label_MateName[i].transform.localPosition.x, 16f, 0f);
                    label_MateScore[i].text = teamMates[i].score.ToMoneyString();
                    sprite_MateCareer[i].spriteName = teamMates[i].career.GetCareerPicture();
                    sprite_MateWeapon[i].spriteName = teamMates[i].weapon.GetWeaponSpriteName();
                    // Slot 0 always gets its own icon; other slots get a different icon only when
                    // that mate is ready, and none otherwise.
                    sprite_MateReady[i].spriteName = i == 0 ? "instance_icon04" : teamMates[i].ready ? "instance_icon06" : string.Empty;
                    teamScore += teamMates[i].score;
                }
                else
                {
                    label_MateName[i].text = Text.Get(76031);
                    label_MateName[i].transform.localPosition = new UnityEngine.Vector3(label_MateName[i].transform.localPosition.x, 0f, 0f);
                    label_MateScore[i].text = string.Empty;
                    sprite_MateCareer[i].spriteName = string.Empty;
                    sprite_MateWeapon[i].spriteName = string.Empty;
                    sprite_MateReady[i].spriteName = string.Empty;
                }
            }
            label_TeamScore.transform.parent.gameObject.SetActive(true);
            label_TeamScore.text = teamScore.ToMoneyString();
        }
        else
        {
            // Without a team, the caption depends only on whether state is None, and the team
            // score row is hidden.
            label_State.text = state == EState.None ? Text.Get(76015) : Text.Get(76016);
            texture_StateBG.gameObject.SetActive(true);
            label_TeamScore.transform.parent.gameObject.SetActive(false);
        }

        panel_Hire.gameObject.SetActive(state == EState.HireChoose);
        if (state == EState.HireChoose)
        {
            panel_Hire.gameObject.SetActive(true);
            // Rebuilt on every UpdateUI call in HireChoose, so the list always shows every hire
            // player in order and scrolls back to its start.
            showHirePlayers.Clear();
            for (int i = 0; i < hirePlayers.Count; ++i)
            {
                showHirePlayers.Add(i);
            }
            scrollController.UpdateTo(0, 0);
            label_Empty.gameObject.SetActive(showHirePlayers.Count == 0);
        }

        panel_Wait.gameObject.SetActive(state.In(EState.PairDone));
        if (state == EState.PairDone)
        {
            // Vibrates the device and plays an effect under panel_Wait; when the effect ends,
            // ShowEnemyEnd sends a request. Each UpdateUI call in PairDone does this again.
            Function.MobileVibrate();
            Effect.EndCallback effectEndCallback = ShowEnemyEnd;
            Effect.Play(5135, false, 5, panel_Wait.transform, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero, 1f, 1f, 0f, 0f, effectEndCallback, 0);

            ulong teamScore1 = 0;
            ulong teamScore2 = 0;
            for (int i = 0; i < 6; ++i)
            {
                // roleId 0 marks an empty fighter slot, and all of its labels and sprites are
                // blanked.
                if (fightPlayers[i].roleId == 0)
                {
                    label_PVPName[i].text = string.Empty;
                    sprite_PVPCareer[i].spriteName = string.Empty;
                    sprite_PVPWeapon[i].spriteName = string.Empty;
                    label_PVPLv[i].text = string.Empty;
                    sprite_PVPWarrior1[i].spriteName = string.Empty;
                    label_PVPWarrior1Lv[i].text = string.Empty;
                    sprite_PVPWarrior2[i].spriteName = string.Empty;
                    label_PVPWarrior2Lv[i].text = string.Empty;
                }
                else
                {
                    label_PVPName[i].text = fightPlayers[i].name;
                    sprite_PVPCareer[i].spriteName = fightPlayers[i].career.GetCareerPicture();
                    sprite_PVPWeapon[i].spriteName = fightPlayers[i].weapon.GetWeaponSpriteName();
                    label_PVPLv[i].text = "Lv." + fightPlayers[i].level.ToString();
                    sprite_PVPWarrior1[i].spriteName = fightPlayers[i].warrior[0].GetNpcPicture();
                    label_PVPWarrior1Lv[i].text = "Lv." + fightPlayers[i].warriorLv[0].ToString();
                    sprite_PVPWarrior2[i].spriteName = fightPlayers[i].warrior[1].GetNpcPicture();
                    label_PVPWarrior2Lv[i].text = "Lv." + fightPlayers[i].warriorLv[1].ToString();
                }
                // Indexes 0 to 2 add to the first team's score and 3 to 5 to the second's, empty
                // slots included.
                if (i < 3)
                {
                    teamScore1 += fightPlayers[i].score;
                }
                else
                {
                    teamScore2 += fightPlayers[i].score;
                }
            }
            label_TeamScore1.text = teamScore1.ToMoneyString();
            label_TeamScore2.text = teamScore2.ToMoneyString();
        }
    }

    /// <summary>
    /// Only in Pairing, sends the current warrior deploy index whenever the assistant panel reports
    /// a change; sendPacket is a shared buffer, so it is cleared first.
    /// </summary>
    private void OnDeployChanged()
    {
        if (state != EState.Pairing)
        {
            return;
        }

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
        ClientSocket.Send(24, 18, ClientSocket.sendPacket, false);
    }

    /// <summary>
    /// Sent when the matchup effect started in UpdateUI finishes.
    /// </summary>
    private void ShowEnemyEnd()
    {
        ClientSocket.Send(24, 16, false);
    }

    /// <summary>
    /// Limits countdown redraws to once per second of game time.
    /// </summary>
    private void Update()
    {
        if (nextUpdateTime > UnityEngine.Time.time)
        {
            return;
        }
        nextUpdateTime = UnityEngine.Time.time + 1f;
        UpdateTime();
    }

    private void UpdateTime()
    {
        // If the target is at or before server time, the label is cleared; otherwise the remaining
        // span is shown as mm:ss. Only Minutes and Seconds are read, so 2 min 5 s and 1 h 2 min 5
        // s both read 02:05.
        if (pairStartTime <= Singleton<Role>.Inst.serverDateTime)
        {
            label_Time.text = string.Empty;
            return;
        }
        System.TimeSpan span = (pairStartTime - Singleton<Role>.Inst.serverDateTime);
        // Only None, Joined and Pairing show a countdown; every other state clears the label.
        switch (state)
        {
            case EState.None:
                label_Time.text = timeTextNone + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
                break;
            case EState.Joined:
                label_Time.text = timeTextJoined + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
                break;
            case EState.Pairing:
                label_Time.text = timeTextPairing + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
                break;
            default:
                label_Time.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// The colour is applied only when the tip is shown.
    /// </summary>
    public void SetChatTip(bool visible, UnityEngine.Color tipColor)
    {
        sprite_ChatTip.gameObject.SetActive(visible);
        if (!visible)
        {
            return;
        }
        sprite_ChatTip.color = tipColor;
    }

    /// <summary>
    /// In None, asks for confirmation before sending a hire request for the current activity. In
    /// Joined or Pairing, it needs a team with fewer than three mates before sending another
    /// request, and shows a message if there is no team. Other states do nothing.
    /// </summary>
    public void Hire_OnClick()
    {
        switch (state)
        {
            case EState.None:
                UIs.OpenUI<UICheckBox>(Text.Get(75665), Text.Get(75666), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(SelfHireCheckCallback));
                break;
            case EState.Joined:
            case EState.Pairing:
                if (teamMates.Count == 0)
                {
                    UIs.AddCenterMessage(Text.Get(75672));
                    return;
                }
                if (teamMates.Count >= 3)
                {
                    return;
                }
                ClientSocket.Send(24, 12, true);
                break;
        }
    }

    public void CloseHire_OnClick()
    {
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
        ClientSocket.Send(20, 2, ClientSocket.sendPacket, true);
    }

    private void SelfHireCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // The dialog is closed for every result, and only True sends the request.
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
                ClientSocket.Send(24, 11, ClientSocket.sendPacket, true);
                break;
        }
    }


    /// <summary>
    /// Sends a team request only in None; in other states it only shows a message when there is no
    /// team.
    /// </summary>
    public void Team_OnClick()
    {
        if (state != EState.None)
        {
            if (teamMates.Count == 0)
            {
                UIs.AddCenterMessage(Text.Get(75672));
                return;
            }
            return;
        }
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
        ClientSocket.Send(10, 30, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Chat cannot be opened once pairing is done.
    /// </summary>
    public void Chat_OnClick()
    {
        if (state.In(EState.PairDone))
        {
            return;
        }
        UIs.OpenUI<UIChat>();
    }

    /// <summary>
    /// Pairing asks for confirmation before quitting, PairDone ignores the button, and any other
    /// state closes the screen at once.
    /// </summary>
    public void Close_OnClick()
    {
        switch (state)
        {
            case EState.Pairing:
                UIs.OpenUI<UICheckBox>(Text.Get(76020), Text.Get(76021), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(QuitCheckCallback));
                break;
            case EState.PairDone:
                break;
            default:
                UIs.CloseUI<UIActivity_3V3>();
                break;
        }
    }

    private void QuitCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                ClientSocket.Send(24, 17, true);
                break;
        }
    }

    /// <summary>
    /// Stores the hirePlayers index from the clicked cell's trigger and refreshes the list so the
    /// state sprite moves to the new pick; invalid trigger info is ignored.
    /// </summary>
    public void HirePlayer_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }

        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }

        if (!(UIEventTrigger.current.triggerInfo is int))
        {
            return;
        }

        int refId = (int)UIEventTrigger.current.triggerInfo;
        if (refId < 0 || refId >= hirePlayers.Count)
        {
            return;
        }
        chooseIndex = refId;
        scrollController.Refresh();
    }

    /// <summary>
    /// Does nothing without a valid pick; the confirmation text includes the picked player's name
    /// and price.
    /// </summary>
    public void HireSubmit_OnClick()
    {
        if (chooseIndex < 0 || chooseIndex >= hirePlayers.Count)
        {
            return;
        }

        UIs.OpenUI<UICheckBox>(Text.Get(75678), string.Format(Text.Get(75679), hirePlayers[chooseIndex].name, hirePlayers[chooseIndex].price),
            Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(HireCheckCallback));
    }

    private void HireCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                // chooseIndex is checked again at confirmation, not only when the dialog opened.
                if (chooseIndex < 0 || chooseIndex >= hirePlayers.Count)
                {
                    return;
                }

                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
                // The request carries the activity id followed by the picked player's roleId.
                ClientSocket.sendPacket.Add(hirePlayers[chooseIndex].roleId);
                ClientSocket.Send(24, 13, ClientSocket.sendPacket, true);
                break;
        }
    }

    /// <summary>
    /// Cached widgets of one hire list cell; the two warrior arrays are created with each instance,
    /// so the init callback can fill their slots directly.
    /// </summary>
    private class HirePlayerItem
    {
        public UIEventTrigger eventTrigger;
        public UISprite sprite_State;
        public UISprite sprite_Career;
        public UISprite sprite_Weapon;
        public UILabel label_Level;
        public UILabel label_Name;
        public UILabel label_Score;
        public UISprite[] sprite_Warrior = new UISprite[2];
        public UILabel[] label_WarriorLv = new UILabel[2];
    }
}
