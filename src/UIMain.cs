/*
 * Drives the main HUD: player stats, a quest-message ticker, a chat line, three hotkeys and four
 * scrolling panels of function buttons. OnLoadComplete hooks four UIScrollController instances to
 * init and update callbacks. The init callbacks cache each slot's child widgets into a 2D array.
 * The update callbacks fill a slot from Data.functionUIData, using the id lists that
 * UpdateFunction builds from each entry's group. Update polls Role data, redraws only values that
 * changed, and once a minute refreshes restricted functions and red dots. The function panel and
 * the left event panel are toggled with tweens so that only one stays open, and button clicks end
 * in the static UseFunction switch, which opens screens or sends packets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMain : UIController
{
	public Transform topAnchor;
    public Transform bottomAnchor;
    public UISprite sprite_Mail;
    public UILabel label_Level;
    public UILabel label_Exp;
    public UISprite sprite_Exp;
    public UISprite sprite_Career;
    public UILabel label_Score;
    public UILabel label_Energy;
    public UILabel label_EnergyRestoreTime;
    public UILabel label_Money;
    public UILabel label_Cash;
    public UILabel label_Quest;    
    public UISprite sprite_Quest;
    public UISprite sprite_QuestLight;
    public TweenPosition tweenPosition_Quest;
    public TweenAlpha tweenAlpha_Quest;
    public UISprite sprite_ChatTip;
    public UILabel label_Chat;
    public TweenAlpha tweenAlpha_Chat;
    public TweenPosition tweenPosition_Function;
    public TweenAlpha tweenAlpha_Function;
    public TweenScale tweenScale_Function;
    public UIScrollController scrollController_Function;
    public UIScrollController scrollController_Left;
    public UIScrollController scrollController_Top;
    public UIScrollController scrollController_Right;
    public UIWidget widget_FunctionSwitch;
    public UISprite sprite_FunctionDot;
    public UIScrollView scrollView_Function;    
    /// <summary>
    /// Exactly three hotkey slots; UpdateHotKey shows or hides the parent object of each icon, not
    /// just the icon.
    /// </summary>
    public UISprite[] sprite_HotKey = new UISprite[3];
    public UISprite[] sprite_HotKeyRedDot = new UISprite[3];
    public UISprite sprite_RandomMission;
    public UILabel label_QuestName;      

    /// <summary>
    /// Open state of the function panel and the left event panel; FunctionSwitch_OnClick and
    /// EventSwitch_OnClick keep at most one of them true.
    /// </summary>
    private bool functionShowing = false;
    private bool eventShowing = false;    
    /// <summary>
    /// Drag handlers under the left panel, gathered after that panel is initialized; they are
    /// disabled while the event tweens run and re-enabled in EventTweenFinished.
    /// </summary>
    private UIDragScrollView[] eventDragScrollView;
    /// <summary>
    /// Last values written to the labels; Update compares them with Role data so a label is rebuilt
    /// only when its value changes.
    /// </summary>
    private ushort showNowEnergy = 0;
    private ushort showMaxEnergy = 0;
    private uint showMoney = 0;
    private uint showCash = 0;
    /// <summary>
    /// Pending quest messages; ShowQuestMessage trims it so at most two wait at once.
    /// </summary>
    private Queue<string> questMessage = new Queue<string>();
    /// <summary>
    /// Time.time after which the shown quest message starts fading; 0 means no timed fade is
    /// pending.
    /// </summary>
    private float questMessageEndTime = 0f;

    /// <summary>
    /// Widgets of one slot, looked up once by child name at init so the per-slot update callbacks
    /// need no hierarchy search.
    /// </summary>
    private class FunctionItem
    {
        public UIEventTrigger eventTrigger;
        public UISprite sprite_Icon;
        public UILabel label_Name;
        public UISprite sprite_Dot;
        public UISprite sprite_Circling;
    }

    /// <summary>
    /// Same as FunctionItem, plus the TweenPosition on the slot root that slides left-panel slots
    /// in and out.
    /// </summary>
    private class EventItem
    {
        public TweenPosition tween_Event;        
        public UIEventTrigger eventTrigger;
        public UISprite sprite_Icon;
        public UILabel label_Name;
        public UISprite sprite_Dot;
        public UISprite sprite_Circling;
    }

    /// <summary>
    /// Function ids shown by each panel, rebuilt by UpdateFunction; the dataIndex passed to the
    /// update callbacks indexes these lists.
    /// </summary>
    private List<byte> functionUIList = new List<byte>();
    private List<byte> leftUIList = new List<byte>();
    private List<byte> topUIList = new List<byte>();
    private List<byte> rightUIList = new List<byte>();
    /// <summary>
    /// Slot caches indexed [line, item], sized to the GameObject grid each scroll controller hands
    /// to its init callback.
    /// </summary>
    private FunctionItem[,] functionItems;
    private FunctionItem[,] topItems;
    private FunctionItem[,] rightItems;
    private EventItem[,] leftItems;
    /// <summary>
    /// Time.time at which the once-a-minute refresh in Update runs next; OnOpenUI sets it to 0 so
    /// the refresh runs on the next Update.
    /// </summary>
    private float updateOneMinuteTime = 0f;

    #region Init

    /// <summary>
    /// Every slot object must have children named Sprite_BG, Sprite_Icon, Label_Name, Sprite_Dot
    /// and Sprite_Circling, or FindChild returns null and the GetComponent call fails.
    /// </summary>
    void ScrollController_Function_OnInit(GameObject[,] items)
    {
        functionItems = new FunctionItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                functionItems[i, j] = new FunctionItem();
                functionItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                functionItems[i, j].sprite_Icon = items[i, j].transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
                functionItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                functionItems[i, j].sprite_Dot = items[i, j].transform.FindChild("Sprite_Dot").GetComponent<UISprite>();
                functionItems[i, j].sprite_Circling = items[i, j].transform.FindChild("Sprite_Circling").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Fills one function-panel slot and returns false when the index is outside functionUIList or
    /// its id has no entry in functionUIData.
    /// </summary>
    bool ScorllController_Function_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // This runs before the range check, so the scroll view is re-enabled on every slot
        // refresh, including refreshes that find no data.
        scrollView_Function.enabled = true;

        if (dataIndex < 0 || dataIndex >= functionUIList.Count)
            return false;

        FunctionUIData functionData = default(FunctionUIData);

        if (!Singleton<Data>.Inst.functionUIData.TryGetValue(functionUIList[dataIndex], out functionData))
            return false;

        functionItems[lineIndex, itemIndex].eventTrigger.triggerInfo = functionData.kind;
        functionItems[lineIndex, itemIndex].sprite_Icon.spriteName = functionData.spriteName;
        functionItems[lineIndex, itemIndex].label_Name.text = Text.Get(functionData.name);

        // Red-dot kind 0 shows the white "Main_point" sprite; any other kind shows the green
        // "stage_arrow2".
        if (Singleton<Role>.Inst.functionRedDot.Contains(functionData.kind))
        {
            functionItems[lineIndex, itemIndex].sprite_Dot.gameObject.SetActive(true);
            functionItems[lineIndex, itemIndex].sprite_Dot.spriteName = functionData.redDotKind == 0 ? "Main_point" : "stage_arrow2";
            functionItems[lineIndex, itemIndex].sprite_Dot.color = functionData.redDotKind == 0 ? Consts.Unity_Color_White : Consts.Unity_Color_Green;

            // Any refreshed slot with a red dot lights the shared dot on the function switch.
            // UpdateFunction clears that dot first, so it reflects only the slots drawn since
            // then.
            sprite_FunctionDot.gameObject.SetActive(true);
        }
        else
        {
            functionItems[lineIndex, itemIndex].sprite_Dot.gameObject.SetActive(false);
        }

        functionItems[lineIndex, itemIndex].sprite_Circling.gameObject.SetActive(functionData.showCircling);

        return true;
    }

    /// <summary>
    /// Same caching as the function panel, plus each slot root's TweenPosition, which
    /// EventSwitch_OnClick plays forward and backward.
    /// </summary>
    void ScrollController_Left_OnInit(GameObject[,] items)
    {
        leftItems = new EventItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                leftItems[i, j] = new EventItem();
                leftItems[i, j].tween_Event = items[i, j].GetComponent<TweenPosition>();
                leftItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                leftItems[i, j].sprite_Icon = items[i, j].transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
                leftItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                leftItems[i, j].sprite_Dot = items[i, j].transform.FindChild("Sprite_Dot").GetComponent<UISprite>();
                leftItems[i, j].sprite_Circling = items[i, j].transform.FindChild("Sprite_Circling").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Fills one left-panel slot. False means the index is outside leftUIList or the id has no
    /// data.
    /// </summary>
    bool ScorllController_Left_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= leftUIList.Count)
            return false;

        FunctionUIData functionData = default(FunctionUIData);

        if (!Singleton<Data>.Inst.functionUIData.TryGetValue(leftUIList[dataIndex], out functionData))
            return false;

        // Both ends of the slot tween take the layout position the controller passes in, so the
        // tween's endpoints follow wherever the controller places the slot.
        leftItems[lineIndex, itemIndex].tween_Event.from = itemPosition;
        leftItems[lineIndex, itemIndex].tween_Event.to = itemPosition;
        leftItems[lineIndex, itemIndex].eventTrigger.triggerInfo = functionData.kind;
        leftItems[lineIndex, itemIndex].sprite_Icon.spriteName = functionData.spriteName;
        leftItems[lineIndex, itemIndex].label_Name.text = Text.Get(functionData.name);

        if (Singleton<Role>.Inst.functionRedDot.Contains(functionData.kind))
        {
            leftItems[lineIndex, itemIndex].sprite_Dot.gameObject.SetActive(true);
            leftItems[lineIndex, itemIndex].sprite_Dot.spriteName = functionData.redDotKind == 0 ? "Main_point" : "stage_arrow2";
            leftItems[lineIndex, itemIndex].sprite_Dot.color = functionData.redDotKind == 0 ? Consts.Unity_Color_White : Consts.Unity_Color_Green;
        }
        else
        {
            leftItems[lineIndex, itemIndex].sprite_Dot.gameObject.SetActive(false);
        }

        leftItems[lineIndex, itemIndex].sprite_Circling.gameObject.SetActive(functionData.showCircling);

        return true;
    }

    void ScrollController_Top_OnInit(GameObject[,] items)
    {
        topItems = new FunctionItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                topItems[i, j] = new FunctionItem();
                topItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                topItems[i, j].sprite_Icon = items[i, j].transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
                topItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                topItems[i, j].sprite_Dot = items[i, j].transform.FindChild("Sprite_Dot").GetComponent<UISprite>();
                topItems[i, j].sprite_Circling = items[i, j].transform.FindChild("Sprite_Circling").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Unlike the function and left panels, top slots only toggle the red dot and never change its
    /// sprite or colour by redDotKind.
    /// </summary>
    bool ScorllController_Top_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= topUIList.Count)
            return false;

        FunctionUIData functionData = default(FunctionUIData);

        if (!Singleton<Data>.Inst.functionUIData.TryGetValue(topUIList[dataIndex], out functionData))
            return false;

        topItems[lineIndex, itemIndex].eventTrigger.triggerInfo = functionData.kind;
        topItems[lineIndex, itemIndex].sprite_Icon.spriteName = functionData.spriteName;
        topItems[lineIndex, itemIndex].label_Name.text = Text.Get(functionData.name);
        topItems[lineIndex, itemIndex].sprite_Dot.gameObject.SetActive(Singleton<Role>.Inst.functionRedDot.Contains(functionData.kind));
        topItems[lineIndex, itemIndex].sprite_Circling.gameObject.SetActive(functionData.showCircling);

        return true;
    }

    void ScrollController_Right_OnInit(GameObject[,] items)
    {
        rightItems = new FunctionItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                rightItems[i, j] = new FunctionItem();
                rightItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                rightItems[i, j].sprite_Icon = items[i, j].transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
                rightItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                rightItems[i, j].sprite_Dot = items[i, j].transform.FindChild("Sprite_Dot").GetComponent<UISprite>();
                rightItems[i, j].sprite_Circling = items[i, j].transform.FindChild("Sprite_Circling").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Right-panel slots also toggle the red dot without setting its sprite or colour.
    /// </summary>
    bool ScorllController_Right_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= rightUIList.Count)
            return false;

        FunctionUIData functionData = default(FunctionUIData);

        if (!Singleton<Data>.Inst.functionUIData.TryGetValue(rightUIList[dataIndex], out functionData))
            return false;

        rightItems[lineIndex, itemIndex].eventTrigger.triggerInfo = functionData.kind;
        rightItems[lineIndex, itemIndex].sprite_Icon.spriteName = functionData.spriteName;
        rightItems[lineIndex, itemIndex].label_Name.text = Text.Get(functionData.name);
        rightItems[lineIndex, itemIndex].sprite_Dot.gameObject.SetActive(Singleton<Role>.Inst.functionRedDot.Contains(functionData.kind));
        rightItems[lineIndex, itemIndex].sprite_Circling.gameObject.SetActive(functionData.showCircling);

        return true;
    }

    /// <summary>
    /// Each controller gets its callbacks before Initialize is called, so they are set by the time
    /// it reports or refreshes its slots.
    /// </summary>
    protected override void OnLoadComplete()
    {
		scrollController_Function.OnInitializeEnd = ScrollController_Function_OnInit;
		scrollController_Function.OnItemUpdate = ScorllController_Function_OnUpdate;
        scrollController_Function.Initialize();
		scrollController_Left.OnInitializeEnd = ScrollController_Left_OnInit;
		scrollController_Left.OnItemUpdate = ScorllController_Left_OnUpdate;
        scrollController_Left.Initialize();
		scrollController_Top.OnInitializeEnd = ScrollController_Top_OnInit;
		scrollController_Top.OnItemUpdate = ScorllController_Top_OnUpdate;
        scrollController_Top.Initialize();
		scrollController_Right.OnInitializeEnd = ScrollController_Right_OnInit;
		scrollController_Right.OnItemUpdate = ScorllController_Right_OnUpdate;
        scrollController_Right.Initialize();
        // Gathered after the left panel is initialized so its slots are included; true also
        // collects components on inactive objects.
        eventDragScrollView = scrollController_Left.GetComponentsInChildren<UIDragScrollView>(true);
        label_Quest.text = string.Empty;
        label_Chat.text = string.Empty;
        // The chat line stays invisible until ShowChatMessage restarts its fade tween.
        label_Chat.alpha = 0;
        label_QuestName.text = string.Empty;
    }

    #endregion

    #region Update

    void Update()
    {
        // Redraws when either the current energy or the limit changed, e.g. the limit rising from
        // 100 to 120 with energy unchanged.
        if (showNowEnergy != Singleton<Role>.Inst.roleData.energy || showMaxEnergy != Singleton<Role>.Inst.roleData.energyLimit)
            UpdateEnergy();

        if (showMoney != Singleton<Role>.Inst.roleData.money)
            UpdateMoney();

        if (showCash != Singleton<Role>.Inst.roleData.cash)
            UpdateCash();

        // The quest ticker and the restore countdown are driven every Update call; only the block
        // below is throttled.
        UpdateQuest();
        UpdateEnergyRestoreTime();

        // Once-a-minute gate: if this block runs at Time.time 130, the next run is at 190 or
        // later.
        if (Time.time <= updateOneMinuteTime)
            return;

        updateOneMinuteTime = Time.time + 60;

        UpdateVNWarning();
        Singleton<PluginManager>.Inst.Check_PendingTransaction();
        // Re-evaluates the time-based function restrictions and the red dots of the listed
        // functions on the minute tick.
        Singleton<Role>.Inst.UpdateRestrictedFunctionUI(EFunctionUICondition.ServerStart);
        Singleton<Role>.Inst.UpdateRestrictedFunctionUI(EFunctionUICondition.RoleStart);
        Singleton<Role>.Inst.UpdateRestrictedFunctionUI(EFunctionUICondition.InActivity);
        Singleton<Role>.Inst.UpdateRestrictedFunctionUI(EFunctionUICondition.InActivityDay);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.EatCookie);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.LoginAward);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Inn);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Store);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Activity);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.TreasureYang);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.BattleShip);
    }

    public void UpdatePlayerInfo()
    {
        // Text 52789 is used as a format string with the level as its only argument.
        label_Level.text = string.Format(Text.Get(52789), Singleton<Role>.Inst.roleData.level.ToString());
        // expRate is a fraction: 0.456 becomes 45.6, is floored to 45 and shows as "45%"; the same
        // fraction sets the bar fill.
        label_Exp.text = (Mathf.FloorToInt(Singleton<Role>.Inst.expRate * 100f)).ToString() + "%"; ;
        sprite_Exp.fillAmount = Singleton<Role>.Inst.expRate;
        sprite_Career.spriteName = Function.GetCareerPicture(Singleton<Role>.Inst.appearanceData.career);
        // Shown score is the fight-point score for warrior index 0 plus
        // FightFormula.fiveWarriorFightPoint, after the text from id 733 and a space.
        label_Score.text = Text.Get(733) + " " + (Singleton<Warrior>.Inst.GetWarriorFightPoint(0, false).score + FightFormula.fiveWarriorFightPoint).ToString();
    }

    void UpdateEnergy()
    {
        showNowEnergy = Singleton<Role>.Inst.roleData.energy;
        showMaxEnergy = Singleton<Role>.Inst.roleData.energyLimit;
        // Shown as "current/limit", e.g. "30/120".
        label_Energy.text = showNowEnergy.ToString() + "/" + Singleton<Role>.Inst.roleData.energyLimit.ToString();
    }

    void UpdateEnergyRestoreTime()
    {
        // The countdown shows only while the restore time is still ahead of server time and energy
        // is below the limit; otherwise the label reads "00:00".
        if (Singleton<Role>.Inst.energyRestoreTime > Singleton<Role>.Inst.serverDateTime && Singleton<Role>.Inst.roleData.energy < Singleton<Role>.Inst.roleData.energyLimit)
        {
            // Only the Minutes and Seconds parts of the span are printed, two digits each: 3 min 7
            // s shows "03:07", and the hours part of a longer span is not shown.
            label_EnergyRestoreTime.text = string.Format("{0}:{1}", (Singleton<Role>.Inst.energyRestoreTime - Singleton<Role>.Inst.serverDateTime).Minutes.ToString("00")
                                                                  , (Singleton<Role>.Inst.energyRestoreTime - Singleton<Role>.Inst.serverDateTime).Seconds.ToString("00"));
        }
        else
        {
            label_EnergyRestoreTime.text = "00:00";
        }
    }

    void UpdateMoney()
    {
        showMoney = Singleton<Role>.Inst.roleData.money;
        // Zero prints as "0" directly; nonzero amounts go through StringUtil.ToMoneyString.
        label_Money.text = showMoney > 0 ? StringUtil.ToMoneyString(showMoney) : "0";
    }

    void UpdateCash()
    {
        showCash = Singleton<Role>.Inst.roleData.cash;
        label_Cash.text = showCash > 0 ? StringUtil.ToMoneyString(showCash) : "0";
    }

    /// <summary>
    /// Quest ticker. When the label is empty and a message waits, it shows the next one and starts
    /// the slide. QuestTweenPositionEnd then arms a 5-second hold or none. When the hold expires,
    /// or another message waits with both tweens idle, the fade starts. QuestTweenAlphaEnd empties
    /// the label, which lets the next message in. Example: a message shown at t=10 whose slide ends
    /// at 10.5 waits until 15.5 and then fades.
    /// </summary>
    void UpdateQuest()
    {
        if (questMessage.Count > 0)
        {
            if (string.IsNullOrEmpty(label_Quest.text))
            {
                // Clears any hold left from the previous message so it cannot trigger a fade of
                // the new one.
                questMessageEndTime = 0;
                label_Quest.text = questMessage.Dequeue();
                tweenPosition_Quest.ResetToBeginning();
                tweenPosition_Quest.PlayForward();
                // The fade is rewound but not played, so the new message starts from the fade
                // tween's initial alpha.
                tweenAlpha_Quest.ResetToBeginning();
            }
            else if (!tweenPosition_Quest.enabled && !tweenAlpha_Quest.enabled)
            {
                tweenAlpha_Quest.PlayForward();
            }
        }
        else if (questMessageEndTime != 0 && questMessageEndTime < Time.time)
        {
            questMessageEndTime = 0;
            tweenAlpha_Quest.PlayForward();
        }
    }

    public void UpdateQuestLight()
    {
        // The main mission's id is checked in missionData before the indexer runs; &&
        // short-circuits, so a missing id hides the light without a lookup.
        sprite_QuestLight.gameObject.SetActive(Singleton<Data>.Inst.missionData.ContainsKey(Singleton<Mission>.Inst.mainMission.Id) && Singleton<Role>.Inst.roleData.level >= Singleton<Data>.Inst.missionData[Singleton<Mission>.Inst.mainMission.Id].requireLv);
    }

    /// <summary>
    /// Older entries are dropped until one remains, then the new text is added: a queue of [A, B]
    /// receiving C becomes [B, C].
    /// </summary>
    public void ShowQuestMessage(string text)
    {
        while(questMessage.Count > 1)
        {
            questMessage.Dequeue();
        }

        questMessage.Enqueue(text);
    }

    public void QuestTweenPositionEnd()
    {
        // With another message waiting no hold is set, because UpdateQuest fades at once when the
        // tweens are idle; otherwise the message stays 5 seconds.
        questMessageEndTime = questMessage.Count > 0 ? 0 : Time.time + 5f;
    }

    public void QuestTweenAlphaEnd()
    {        
        // An empty label is the signal UpdateQuest uses to show the next queued message.
        label_Quest.text = string.Empty;
    }

    public void ShowChatMessage(string text, Color textColor)
    {
        label_Chat.text = text;
        label_Chat.color = textColor;
        // Rewinding before playing makes each new chat line restart the fade instead of continuing
        // the previous one.
        tweenAlpha_Chat.ResetToBeginning();
        tweenAlpha_Chat.PlayForward();
    }

    public void UpdateHotKey()
    {
        // CheckHotKey runs first so hotKeys is settled before the three slots are read.
        Singleton<Setting>.Inst.CheckHotKey();

        FunctionUIData functionData = default(FunctionUIData);

        for (int i = 0; i < 3; ++i)
        {
            // A slot is drawn only when the list reaches that index and its id exists in
            // functionUIData; even then it is visible only when hotKeyEnable is set.
            if (i < Singleton<Setting>.Inst.hotKeys.Count
                && Singleton<Data>.Inst.functionUIData.TryGetValue(Singleton<Setting>.Inst.hotKeys[i], out functionData))
            {
                sprite_HotKey[i].transform.parent.gameObject.SetActive(Singleton<Setting>.Inst.hotKeyEnable);
                sprite_HotKey[i].spriteName = functionData.spriteName;
                sprite_HotKeyRedDot[i].gameObject.SetActive(Singleton<Role>.Inst.functionRedDot.Contains(functionData.kind));
                // Red-dot style follows the same redDotKind rule as the function panel.
                sprite_HotKeyRedDot[i].spriteName = functionData.redDotKind == 0 ? "Main_point" : "stage_arrow2";
                sprite_HotKeyRedDot[i].color = functionData.redDotKind == 0 ? Consts.Unity_Color_White : Consts.Unity_Color_Green;
            }
            else
            {
                sprite_HotKey[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    public void UpdateRandomMission()
    {
        // ContainsKey is tested before the indexer, so a missing Random entry hides the icon
        // without a lookup.
        sprite_RandomMission.gameObject.SetActive(Singleton<Mission>.Inst.missions.ContainsKey(EMission.Random) && Singleton<Mission>.Inst.missions[EMission.Random].Count > 0);
    }

    public void UpdateVNWarning()
    {
    }
        
    #endregion

    #region Event

    /// <summary>
    /// Rewinds the minute timer, redraws every stat, and rebuilds the panels after the base open
    /// runs.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        updateOneMinuteTime = 0;
        UpdatePlayerInfo();
        UpdateEnergy();
        UpdateMoney();
        UpdateCash();
        UpdateQuest();
        UpdateHotKey();
        UpdateMail();
        UpdateRandomMission();
        base.OnOpenUI(callByPrevius, paramList);
        UpdateFunction();
        // PlayForward enables the tween, ResetToBeginning rewinds it, and disabling stops it at
        // its start. This leaves each tween idle at its first frame, which UpdateQuest relies on.
        tweenPosition_Quest.PlayForward();
        tweenPosition_Quest.ResetToBeginning();
        tweenPosition_Quest.enabled = false;
        tweenAlpha_Quest.PlayForward();
        tweenAlpha_Quest.ResetToBeginning();
        tweenAlpha_Quest.enabled = false;
        tweenAlpha_Chat.PlayForward();
        tweenAlpha_Chat.ResetToBeginning();
        tweenAlpha_Chat.enabled = false;
    }

    /// <summary>
    /// Rebuilds the four id lists from every non-restricted entry, by group: 0 left, 1 function
    /// panel, 2 top, 3 right; other groups appear nowhere. Order follows the dictionary's
    /// enumeration.
    /// </summary>
    public void UpdateFunction()
    {
        functionUIList.Clear();
        leftUIList.Clear();
        topUIList.Clear();
        rightUIList.Clear();

        foreach(var i in Singleton<Data>.Inst.functionUIData.Values)
        {
            if(Singleton<Role>.Inst.functionRestricted.Contains(i.Id))
                continue;

            switch(i.group)
            {
            case 0:
                leftUIList.Add(i.Id);
                break;
            case 1:
                functionUIList.Add(i.Id);
                break;
            case 2:
                topUIList.Add(i.Id);
                break;
            case 3:
                rightUIList.Add(i.Id);
                break;
            }
        }

        // Cleared before the redraw so the function-panel update callback can light it again only
        // for slots that still have red dots.
        sprite_FunctionDot.gameObject.SetActive(false);
        // Each panel is asked to redraw from position 0,0 with its new list.
        scrollController_Function.UpdateTo(0, 0);
        scrollController_Left.UpdateTo(0, 0);
        scrollController_Top.UpdateTo(0, 0);
        scrollController_Right.UpdateTo(0, 0);
        // Both panels are put back to closed, with their tweens rewound and stopped in the same
        // way as in OnOpenUI.
        functionShowing = false;
        tweenPosition_Function.PlayForward();
        tweenPosition_Function.ResetToBeginning();
        tweenPosition_Function.enabled = false;
        tweenAlpha_Function.PlayForward();
        tweenAlpha_Function.ResetToBeginning();
        tweenAlpha_Function.enabled = false;
        tweenScale_Function.PlayForward();
        tweenScale_Function.ResetToBeginning();
        tweenScale_Function.enabled = false;
        eventShowing = false;

        // leftItems must already exist, so this needs the left scroll controller's init callback
        // to have run.
        for (int i = 0; i < leftItems.GetLength(0); ++i)
        {
            for (int j = 0; j < leftItems.GetLength(1); ++j)
            {
                leftItems[i, j].tween_Event.PlayForward();
                leftItems[i, j].tween_Event.ResetToBeginning();
                leftItems[i, j].tween_Event.enabled = false;
            }
        }
    }

    /// <summary>
    /// Returns true while energy is below the limit; at the limit it shows centre message 952 and
    /// returns false.
    /// </summary>
    bool CheckBuyEnergy()
    {
        if (Singleton<Role>.Inst.roleData.energy < Singleton<Role>.Inst.roleData.energyLimit)
            return true;

        UIs.AddCenterMessage(Text.Get(952));
        return false;
    }

    public void BuyEnergy_OnClick()
    {
        // Every stat button closes an open panel before acting, so no slide panel stays over the
        // new screen.
        CloseTweenPanel();
        Singleton<Role>.Inst.buyEnergyShowDetail = true;
        Singleton<Role>.Inst.BuyEnergy(UICheckBox.ECheckResult.False, false, false);
    }

    public void GearScore_OnClick()
    {
        CloseTweenPanel();
        UIs.OpenUI<UIImprove>();
    }

    public void BuyMoney_OnClick()
    {
        CloseTweenPanel();        
        UIs.OpenUI<UILoginAward>(UILoginAward.eTab.MoneyTree);
    }

    public void BuyCash_OnClick()
    {
        CloseTweenPanel();

		// The open panels are closed even when appOpenBeta is false and nothing else happens.
		if (!Singleton<Role>.Inst.appOpenBeta)
			return;

		UIs.OpenUI<UIVIP>(VipSwitch.Perpaid_MyCard);
    }

    public void GetQuest_OnClick()
    {
        CloseTweenPanel();
        // Runs the current main mission with the Check mission type.
        Singleton<Mission>.Inst.DoMission(new MissionInfo(EMission.Main, (byte)EMissionType.Check, Singleton<Mission>.Inst.mainMission.Id), Singleton<Mission>.Inst.mainMission);
    }

    /// <summary>
    /// Toggles the function panel, with one sound id for closing and another for opening. Opening
    /// closes the event panel first; that call cannot come back here, because closing only plays
    /// the tweens in reverse.
    /// </summary>
    public void FunctionSwitch_OnClick()
    {
        if(functionShowing)
        {
            functionShowing = false;
            tweenPosition_Function.PlayReverse();
            tweenAlpha_Function.PlayReverse();
            tweenScale_Function.PlayReverse();
            Audio.PlaySound(20005, transform, 0);
        }
        else
        {
            if(eventShowing)
                EventSwitch_OnClick();

            functionShowing = true;
            tweenPosition_Function.PlayForward();
            tweenAlpha_Function.PlayForward();
            tweenScale_Function.PlayForward();
            Audio.PlaySound(20004, transform, 0);
        }
    }

    /// <summary>
    /// Toggles the left event panel after scrolling it back to the start. Dragging is switched off
    /// until EventTweenFinished turns it back on.
    /// </summary>
    public void EventSwitch_OnClick()
    {
        scrollController_Left.UpdateTo(0, 0);

        if (eventShowing)
        {
            for (int i = 0; i < leftItems.GetLength(0); ++i)
            {
                for (int j = 0; j < leftItems.GetLength(1); ++j)
                {
                    leftItems[i, j].tween_Event.PlayReverse();
                }
            }
            eventShowing = false;
            Audio.PlaySound(20005, transform, 0);
        }
        else
        {
            // Opening the event panel closes the function panel first, keeping the two panels
            // exclusive.
            if (functionShowing)
                FunctionSwitch_OnClick();

            for (int i = 0; i < leftItems.GetLength(0); ++i)
            {
                for (int j = 0; j < leftItems.GetLength(1); ++j)
                {
                    leftItems[i, j].tween_Event.PlayForward();
                }
            }
            eventShowing = true;
            Audio.PlaySound(20004, transform, 0);
        }

        // Dragging during the slide would move slots under a running tween, so it is blocked for
        // both directions.
        for (int i = 0; i < eventDragScrollView.Length; ++i)
            eventDragScrollView[i].enabled = false;
    }

    public void EventTweenFinished()
    {
        for (int i = 0; i < eventDragScrollView.Length; ++i)
            eventDragScrollView[i].enabled = true;
    }

    /// <summary>
    /// Opens the warrior attribute page for index 0 without closing an open panel.
    /// </summary>
    public void Career_OnClick()
    {
        UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Attribute, (ushort)0);
    }

    public void Chat_OnClick()
    {
        CloseTweenPanel();
        UIs.OpenUI<UIChat>();
    }

	/// <summary>
	/// Runs the first hotkey's function; an id missing from functionUIData does nothing, and no
	/// panel is closed here.
	/// </summary>
	public void HotKey_1_OnClick()
	{
        if (!Singleton<Data>.Inst.functionUIData.ContainsKey(Singleton<Setting>.Inst.hotKeys[0]))
            return;

		UseFunction(Singleton<Data>.Inst.functionUIData[Singleton<Setting>.Inst.hotKeys[0]].kind);
	}

	public void HotKey_2_OnClick()
	{
        if (!Singleton<Data>.Inst.functionUIData.ContainsKey(Singleton<Setting>.Inst.hotKeys[1]))
            return;

		UseFunction(Singleton<Data>.Inst.functionUIData[Singleton<Setting>.Inst.hotKeys[1]].kind);
	}

	public void HotKey_3_OnClick()
	{
        if (!Singleton<Data>.Inst.functionUIData.ContainsKey(Singleton<Setting>.Inst.hotKeys[2]))
            return;

		UseFunction(Singleton<Data>.Inst.functionUIData[Singleton<Setting>.Inst.hotKeys[2]].kind);
	}

	/// <summary>
	/// Each toggle is called only when its panel is open, so with both closed this does nothing.
	/// </summary>
	public void CloseTweenPanel()
	{
		if(functionShowing)
			FunctionSwitch_OnClick();

		if(eventShowing)
			EventSwitch_OnClick();
	}

	/// <summary>
	/// Reads the function kind that the slot update callbacks stored in the clicked trigger. Null,
	/// non-EUIFunction and zero values are ignored.
	/// </summary>
	public void Function_OnClick()
	{
		if(UIEventTrigger.current == null)
			return;

		if(UIEventTrigger.current.triggerInfo == null)
			return;	
		
		if(!(UIEventTrigger.current.triggerInfo is EUIFunction))
			return;

		// Unboxing to byte only works because EUIFunction's underlying type must then be byte, by
		// the language's unboxing rules.
		EUIFunction functionKind = (EUIFunction)(byte)UIEventTrigger.current.triggerInfo;

		if(functionKind == 0)
			return;

		CloseTweenPanel();
		UseFunction(functionKind);
	}

    public void UpdateMail()
    {
        // The mail icon shows only while Social reports a mail red dot.
        sprite_Mail.gameObject.SetActive(Singleton<Social>.Inst.MailHaveRedDot());
    }

    public void Mail_OnClick()
    {
        UIs.OpenUI<UISocial>(UISocial.EFunction.MailBox);
    }

    public void HotKeySetting_OnClick()
    {
        UIs.OpenUI<UIHotkeySetting>();
    }

	/// <summary>
	/// Maps a function kind to its action: opening a screen, calling a method on an existing UI or
	/// sending a packet. Kinds without a case do nothing.
	/// </summary>
	public static void UseFunction(EUIFunction functionKind)
    {
        switch(functionKind)
        {
        case EUIFunction.Store:
            UIs.OpenUI<UIStore>();
            break;

		case EUIFunction.Bag:
			UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Bag, (ushort)0);
			break;

		case EUIFunction.Warrior:
			UIs.OpenUI<UIDeploy>();
			break;

		case EUIFunction.Skill:
			UIs.OpenUI<UISkill>();
			break;

		case EUIFunction.Inn:       
			UIs.OpenUI<UIInn>();
			break;

        case EUIFunction.Dungeon:
            // Activity id and remaining times are reset to 0 before the dungeon screen opens.
            Singleton<Activity>.Inst.activityId = 0;
            Singleton<Activity>.Inst.leftTimes = 0;
			UIs.OpenUI<UIDungeon>((ushort)0);
			break;

        case EUIFunction.Guild:
            Singleton<Guild>.Inst.SendGetGuildInfo();
            break;

        case EUIFunction.Leaderboard:
            // The shared send buffer is cleared first so no bytes from an earlier packet go out
            // with the rank type.
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add((byte)ERankType.Total);
            ClientSocket.Send((byte)PacketType.LEADERBOARD_QUERY, 1, ClientSocket.sendPacket);
            break;		

		case EUIFunction.LoginAward:
            UIs.OpenUI<UILoginAward>();
			break;

        case EUIFunction.EatCookie:
            Singleton<Role>.Inst.EatCookie();
            break;

        case EUIFunction.Setting:
            UIs.OpenUI<UISetting>();
            break;

        case EUIFunction.Activity:
            UIActivity.OpenWithTag(EActivityTag.Fun);
            break;

        case EUIFunction.Achievement:
            // Opens the first achievement tab with a red dot, checking the rank overview, then
            // Normal, Dungeon, Challenge, Social and Special in that order. It falls back to
            // Overview.
            if (Singleton<Achievement>.Inst.AchieveRankHaveRedDot())
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Overview);
            else if (Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Normal))
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Normal);
            else if (Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Dungeon))
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Dungeon);
            else if (Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Challenge))
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Challenge);
            else if (Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Social))
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Social);
            else if (Singleton<Achievement>.Inst.redDotHash.Contains(EAchievementTag.Special))
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Special);
            else
                UIs.OpenUI<UIAchievement>((ushort)0, EAchievementTag.Overview);

            break;

        case EUIFunction.Mission:
            UIs.OpenUI<UIMission>();
            break;

        case EUIFunction.Social:
            // Mail red dots take priority over friend invites. Only the plain friend-list path
            // sends a player query first.
            if (Singleton<Social>.Inst.MailHaveRedDot())
                UIs.OpenUI<UISocial>(UISocial.EFunction.MailBox);
            else if (Singleton<Social>.Inst.FriendHaveRedDot())
                UIs.OpenUI<UISocial>(UISocial.EFunction.FriendInvite);
            else
            {
                ClientSocket.Send((byte)PacketType.PLAYER_QUERY, 5, false);
                UIs.OpenUI<UISocial>(UISocial.EFunction.FriendList);
            }

            break;

        case EUIFunction.Market:
            UIs.OpenUI<UIMarket>();
            break;

        case EUIFunction.Puzzle:
            UIs.OpenUI<UIPuzzle>();
            break;

        case EUIFunction.Vip:
            UIs.OpenUI<UIVIP>();
            break;

        case EUIFunction.NpcGuide:
            UIs.OpenUI<UIPortal>(UIPortal.EKind.NpcGuide);
            break;

        case EUIFunction.LimitReward:
            UIs.OpenUI<UILimitReward>();
            break;

        case EUIFunction.MoneyCome:
            // These functions act only when the UI instance exists; Unity's bool conversion is
            // false for a missing or destroyed object.
            UIMoneyCome ui1 = UIs.GetUI<UIMoneyCome>();
            if (ui1) ui1.SendQuery();   
            break;

        case EUIFunction.Composite:
            UIComposite ui2 = UIs.GetUI<UIComposite>();
            if (ui2) ui2.OpenComposite();
            break;

        case EUIFunction.BlackBoard:
            // Sends the id of the first activity of kind BlackBoard; the inner break leaves the
            // loop after one send, and with no such activity nothing is sent.
            foreach(ushort i in Singleton<Data>.Inst.activityData.Keys)
            {
                if(Singleton<Data>.Inst.activityData[i].activityKind == EActivity.BlackBoard)
                {
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(i);
                    ClientSocket.Send((byte)PacketType.ACTIVITY_TASK_INFO, 2, ClientSocket.sendPacket);
                    break;
                }
            }
            break;
        case EUIFunction.Beauty:
            UIs.OpenUI<UIInn>(UIInn.eTab.Illustrated);
            break;
        case EUIFunction.SavePointActivity:     
            UIs.OpenUI<UIVIP>(VipSwitch.SavePointActivity, null, (byte)0, false);
			break;
        case EUIFunction.ActivityItemGuide:        
            UIs.OpenUI<UIActivityItemGuide>();
            break;
        case EUIFunction.Change:    
            UIChange ui3 = UIs.GetUI<UIChange>();
            if (ui3) ui3.OpenChange();
            break;
        case EUIFunction.ActivityPVP:            
            // The activity id is looked up by kind, and the start request is sent with that id.
            UIActivity.SendStartActivity(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP));
            break;
        case EUIFunction.TreasureYang:            
            UIActivity.SendStartActivity(Singleton<Activity>.Inst.GetActivityId(EActivity.TreasureYang));
            break;
        case EUIFunction.LittleMary:
            UILittleMary ui4 = UIs.GetUI<UILittleMary>();
            if (ui4) ui4.OpenLittleMary();
            break;
        case EUIFunction.BattleShip:
            UIBattleShip ui5 = UIs.GetUI<UIBattleShip>();
            if (ui5) ui5.Open();
            break;
        case EUIFunction.Warriorstory:
            Singleton<WarriorStory>.Inst.SendQueryWarriorStory();
            break;
        case EUIFunction.Furnace:
            UIs.OpenUI<UIFurnace>();
            break;
        }
    }

    #endregion

    #region Client Function

    public void SetChatTip(bool visible, Color tipColor)
    {
        // The colour is only applied when the tip is shown; hiding leaves the previous colour in
        // place.
        sprite_ChatTip.gameObject.SetActive(visible);

        if (!visible)
            return;

        sprite_ChatTip.color = tipColor;
    }

    #endregion

    #region Test
    
    public void RandomMission_OnClick()
    {
        // Fetches the random mission of the named task type and runs it only if its id is known in
        // missionData.
        MissionSaveData randomMission = Singleton<Mission>.Inst.GetMission(EMission.Random, (byte)ERandomTask.named);

        if (!Singleton<Data>.Inst.missionData.ContainsKey(randomMission.Id))
            return;

        Singleton<Mission>.Inst.DoMission(new MissionInfo(EMission.Random, (byte)ERandomTask.named, randomMission.Id), randomMission);
    }

    #endregion
}
