/*
 * Drives a five-tab reward panel: an activity calendar, daily continuous login plus
 * continuous-login achievements, monthly sign-in, online-time rewards, and a money tree.
 * InitLoginAwardData rebuilds static id lists from the reward table, filtered by the server date,
 * and the static counters below record how far the player has logged in and claimed. Opening the
 * panel builds the lists, picks a tab and calls OpenTab, which shows one tab and scrolls the
 * shared awardController; the controller then calls back into AwardController_OnUpdate to fill
 * each visible tile. Claims go out through ClientSocket or Mall, and Refresh redraws the panel and
 * replays the cached claim tween afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

class UILoginAward : UIController
{
    /// <summary>
    /// Size of every per-tab array and the number of eTab values; tab index n in those arrays
    /// matches eTab value n.
    /// </summary>
    private const byte MAX_TAB = 5;

    public enum eTab
    {
        Activity,
        Continuous,
        Month,
        Online,
        MoneyTree,
    }

    /// <summary>
    /// Cached widgets of one tile in the scroll grid, found by child name in AwardController_OnInit
    /// so that refilling a tile does no lookups.
    /// </summary>
    class AwardItem
    {
        public UIItemController itemWidget_Rewards;
        public BoxCollider ItemCollider;
        public UISprite Sprite_Get;
        public UISprite Sprite_MonthGet;
        public UIButton Button;
        public UISprite Sprite_BG;
        public UISprite Sprite_Light;
        public UIButton Button_ReActive;
        public UILabel Label_ReActivePrice;
        public UILabel Label_LoginDay;
        public GameObject FirstGet;
    }

    /// <summary>
    /// Selects which list AwardController_OnUpdate, GetRewardId, CanGetReward and the other per-tab
    /// helpers read, so it must be set before any of them run.
    /// </summary>
    private eTab currentTab = eTab.Continuous;

    public UIGrid tabButtonGrid;
    public UIButton[] tabButton = new UIButton[MAX_TAB];
    public GameObject[] tab = new GameObject[MAX_TAB];
    public UILabel[] tabLabel = new UILabel[MAX_TAB];

    public GameObject LoginAward;
    public UIScrollController awardController;
    /// <summary>
    /// Indexed [line, item] in the same shape as the GameObject grid passed to
    /// AwardController_OnInit; stays null until that callback runs.
    /// </summary>
    AwardItem[,] awardItem;

    public UISprite Sprite_ActivityHint;
    public UISprite Sprite_ContinuousHint;
    public UISprite Sprite_MonthHint;
    public UISprite Sprite_OnlineHint;
    public UISprite Sprite_MoneyTreeHint;
    public GameObject ButtomBar;
    /// <summary>
    /// Month entry whose login day is being bought, kept so that AddmonthLoginDay can claim that
    /// same entry once the purchase callback arrives.
    /// </summary>
    int pressBuyLoginDayIdx = 0;
    public UILabel label_Hint;
    /// <summary>
    /// Price shown on each re-activate button; it is filled by SetUiSell when the mall answers the
    /// BuyLoginDay query that UpdateUI sends on the Month tab.
    /// </summary>
    int buyLoginPrice;

    /// <summary>
    /// The claim animation of the last pressed tile, stored by Award_OnClick and played once by the
    /// next Refresh.
    /// </summary>
    TweenScale pressTweenScale;
    TweenAlpha pressTweenAlpha;

    protected override void OnLoadComplete()
    {
        // Both callbacks must be assigned before Initialize, because initialization fires
        // OnInitializeEnd.
        awardController.OnInitializeEnd = AwardController_OnInit;
        awardController.OnItemUpdate = AwardController_OnUpdate;
        awardController.Initialize();
        // Each tab button carries its own index so that Tab_OnClick can cast buttonInfo straight
        // back to eTab; this depends on tabButton being in enum order.
        for (int index = 0; index < MAX_TAB; index++) tabButton[index].buttonInfo = index;
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // A caller may pass a tab as the first parameter; without one the default is Activity,
        // which the checks below may change.
        currentTab = paramList.Length >= 1 ? (eTab)paramList[0] : eTab.Activity;
        // The lists must be rebuilt before the Activity fallback, SetNeedOpenTab and OpenTab,
        // because all of them read the list counts.
        InitLoginAwardData();
        InitAchAwardData();
        // An Activity tab with no entries for today's activity would be empty, so the panel falls
        // back to Continuous.
        if (currentTab == eTab.Activity && activityList.Count <= 0)
        {
            currentTab = eTab.Continuous;
        }
        // Only when no tab was requested does the panel jump to the first tab that has something
        // to claim; if none has, it keeps Activity or Continuous.
        if(paramList.Length <= 0)
        {
            SetNeedOpenTab();
        }
        OpenTab();
        CheckNeedGet();
        base.OnOpenUI(callByPrevius, paramList);
    }

    #region 共通
    /// <summary>
    /// Static so that HaveRedPoint and InitUIInLogin can fill and read them without an open panel;
    /// each call to InitLoginAwardData rebuilds them.
    /// </summary>
    static List<ushort> dailyList = new List<ushort>();
    static List<ushort> achList = new List<ushort>();
    static List<ushort> monthList = new List<ushort>();
    static List<ushort> onlineList = new List<ushort>();
    static List<ushort> tempActivityList = new List<ushort>();
    static List<ushort> activityList = new List<ushort>();
    static uint activityId = 0;
    /// <summary>
    /// Text ids for each tab's caption and hint, indexed by eTab; the MoneyTree slot is never
    /// written here and is not read by UpdateUI.
    /// </summary>
    static uint[] tabLabelId = new uint[MAX_TAB];
    static uint[] tabHintId = new uint[MAX_TAB];

    /// <summary>
    /// Daily, Month and Online entries are kept when their activityMonth equals the server month,
    /// whatever their year. Activity entries are first collected in full; the one dated exactly
    /// today supplies activityId, and the second pass keeps every Activity entry that shares that
    /// id. For example, if activity 3 has entries for the 1st to the 7th and today is the 4th, all
    /// seven are listed, but only the 4th passes the date test in CanGetReward. When several
    /// entries match, tabLabelId and tabHintId take the values of the last one visited.
    /// </summary>
    static void InitLoginAwardData()
    {
        dailyList.Clear();
        monthList.Clear();
        onlineList.Clear();
        tempActivityList.Clear();
        activityList.Clear();
        // Left at zero when no Activity entry is dated today, so only entries whose activityId is
        // zero pass the second loop.
        activityId = 0;
        for (int index = 0; index < MAX_TAB; index++)
        {
            tabLabelId[index] = 0;
            tabHintId[index] = 0;
        }
        foreach (KeyValuePair<ushort, LoginRewareData> item in Singleton<Data>.Inst.loginRewareData)
        {
            switch (item.Value.kind)
            {
                case ELoginreward.Daily:
                    if (item.Value.activityMonth == Singleton<Role>.Inst.serverDateTime.Month)
                    {
                        dailyList.Add(item.Value.Id);
                        tabLabelId[1] = item.Value.activityTab;
                        tabHintId[1] = item.Value.activityHint;
                    }
                    break;
                case ELoginreward.Month:
                    if (item.Value.activityMonth == Singleton<Role>.Inst.serverDateTime.Month)
                    {
                        monthList.Add(item.Value.Id);
                        tabLabelId[2] = item.Value.activityTab;
                        tabHintId[2] = item.Value.activityHint;
                    }
                    break;
                case ELoginreward.Online:
                    if (item.Value.activityMonth == Singleton<Role>.Inst.serverDateTime.Month)
                    {
                        onlineList.Add(item.Value.Id);
                        tabLabelId[3] = item.Value.activityTab;
                        tabHintId[3] = item.Value.activityHint;
                    }
                    break;
                case ELoginreward.Activity:
                    tempActivityList.Add(item.Value.Id);
                    if (item.Value.activityYear == Singleton<Role>.Inst.serverDateTime.Year)
                        if (item.Value.activityMonth == Singleton<Role>.Inst.serverDateTime.Month)
                            if (item.Value.activityDay == Singleton<Role>.Inst.serverDateTime.Day)
                            {
                                activityId = item.Value.activityId;
                                tabLabelId[0] = item.Value.activityTab;
                                tabHintId[0] = item.Value.activityHint;
                            }
                    break;
                default:
                    break;
            }
        }
        for (int index = 0; index < tempActivityList.Count; index++)
        {
            ushort Id = tempActivityList[index];
            LoginRewareData data = Singleton<Data>.Inst.loginRewareData[Id];
            if (data.activityId == activityId)
            {
                activityList.Add(Id);
            }
        }
        // Only the filtered activityList is kept; the temporary list is emptied so that it holds
        // nothing between rebuilds.
        tempActivityList.Clear();
    }

    /// <summary>
    /// Static, so the achievement list is built once for the life of the process; later panel
    /// openings skip the scan.
    /// </summary>
    static bool initAchData = false;

    /// <summary>
    /// Collects the ids of every achievement whose condition kind is ContinuosLogin. The Continuous
    /// tab shows these after the daily entries.
    /// </summary>
    void InitAchAwardData()
    {
        if (initAchData) return;
        achList.Clear();
        foreach (ushort id in Singleton<Data>.Inst.achievementData.Keys)
        {
            if (Singleton<Data>.Inst.achievementData[id].conditionKind != EAchievement.ContinuosLogin) continue;
            achList.Add(Singleton<Data>.Inst.achievementData[id].Id);
        }
        initAchData = true;
    }

    /// <summary>
    /// Chooses the first tab, in enum order, whose NeedGet check reports a reward ready to claim.
    /// Calling OnlineNeedGet here also adds elapsed time to onlineTime.
    /// </summary>
    void SetNeedOpenTab()
    {
        if (ActivityNeedGet())
        {
            currentTab = eTab.Activity;
        }
        else if(ContinuousNeedGet())
        {
            currentTab = eTab.Continuous;
        }
        else if(MonthNeedGet())
        {
            currentTab = eTab.Month;
        }
        else if(OnlineNeedGet())
        {
            currentTab = eTab.Online;
        }
        else if (MoneyTreeNeedGet())
        {
            currentTab = eTab.MoneyTree;
        }
    }

    void OpenTab()
    {
        OpenCurrenTab();
        UpdateUI();
    }

    /// <summary>
    /// The money tree has its own layout, so the shared scroll list is hidden on that tab. The
    /// Month tab scrolls to the next claimable day, and every other tab starts at the top.
    /// </summary>
    void UpdateUI()
    {
        if (currentTab == eTab.MoneyTree) { LoginAward.SetActive(false); }
        else
        {
            LoginAward.SetActive(true);
            if(currentTab == eTab.Month)
            {  
                UpdateToGotAeward();
            }
            else
            {
                awardController.UpdateTo(0, 0);
            }
        }
        // Captions are refreshed only for Activity through Online; the money tree tab label is
        // left unchanged.
        for (eTab tab = eTab.Activity; tab <= eTab.Online; tab++)
        {
            tabLabel[(byte)tab].text = Text.Get(tabLabelId[(int)tab]);
        }
        switch (currentTab)
        {
            case eTab.Activity:
                label_Hint.text = Text.Get(tabHintId[0]);
                break;
            case eTab.Continuous:
                label_Hint.text = Text.Get(tabHintId[1]);
                break;
            case eTab.Month:
                label_Hint.text = Text.Get(tabHintId[2]);
                // The mall reply goes to SetUiSell and fills buyLoginPrice, which the re-activate
                // buttons display.
                Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.BuyLoginDay }, null);
                break;
            case eTab.Online:
                label_Hint.text = Text.Get(tabHintId[3]);
                break;
            case eTab.MoneyTree:
                SetTexture();
                label_Hint.text = string.Empty;
                Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.FreeMoneyTree, EUISell.MoneyTree, EUISell.BuyLoginDay }, null);
                break;
        }
        // The bottom bar is hidden only on the money tree tab.
        ButtomBar.SetActive(currentTab != eTab.MoneyTree);
    }

    /// <summary>
    /// Works out the first argument for awardController.UpdateTo on the Month tab, in steps of five
    /// entries. It looks for the first entry that is claimable or can be re-activated. With 30
    /// entries, monthGetDay 12 and monthLoginDay 13, entry 12 is claimable, 12 is below 25, so ret
    /// = 12/5 = 2. When monthGetDay is 27 or more, ret = 29/5 - 1 = 4 whether or not an entry was
    /// found. With nothing to claim and monthGetDay 8, ret = 7/5 = 1; with monthGetDay 5 or less it
    /// stays 0.
    /// </summary>
    void UpdateToGotAeward()
    {
        int ret = 0;
        int gotAwardIndex = 0;
        bool hasGotAward = false;
        for (int i = 0; i < monthList.Count; i++)
        {
            ushort index = monthList[i];
            LoginRewareData data = Singleton<Data>.Inst.loginRewareData[index];
            if (CanGetReward(i, data))
            {
                gotAwardIndex = i;
                hasGotAward = true;
                break;
            }
            if (CanAddLogin(data))
            {
                gotAwardIndex = i;
                hasGotAward = true;
                break;
            }
        }

        if (hasGotAward)
        {
            if (monthGetDay >= monthList.Count - 5) { ret = (monthList.Count - 1) / 5 - 1; }
            else { ret = gotAwardIndex / 5; }
        }
        else
        {
            if (monthGetDay >= monthList.Count - 5) { ret = (monthGetDay - 1) / 5 - 1; }
            else if (monthGetDay > 5) { ret = (monthGetDay - 1) / 5; }
        }
        awardController.UpdateTo(ret, 0);
    }

    /// <summary>
    /// Holds the "LoginAward" resource lock until BaseCallBack has counted all three money tree
    /// textures.
    /// </summary>
    void SetTexture()
    {
        loadTexturecount = 0;
        RMS.AddRMSLock("LoginAward");
        TextureManager.Load("LoginAward_31013", BaseCallBack, Texture_BG);
        TextureManager.Load("LoginAward_06013", BaseCallBack, Texture_Free);
        TextureManager.Load("LoginAward_06012", BaseCallBack, Texture_Money);
    }

    /// <summary>
    /// The target UITexture arrives as the load parameter. Only non-null textures count toward the
    /// three that release the lock.
    /// </summary>
    void BaseCallBack(Texture texture, object parameter)
    {
        if (texture == null) { return; }
        UITexture thisTexture = (UITexture)parameter;
        thisTexture.mainTexture = texture;
        loadTexturecount++;
        if (loadTexturecount >= 3) { RMS.DelRMSLock("LoginAward"); }
    }

    public void QueryMoneyTree()
    {
        Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.FreeMoneyTree, EUISell.MoneyTree, EUISell.BuyLoginDay }, null);
    }

    /// <summary>
    /// Mirrors the controller's GameObject grid into AwardItem records. Each tile prefab must
    /// contain every child named here, because FindChild lookups are chained with GetComponent
    /// calls.
    /// </summary>
    void AwardController_OnInit(GameObject[,] items)
    {
        awardItem = new AwardItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                awardItem[i, j] = new AwardItem();
                awardItem[i, j].itemWidget_Rewards = items[i, j].transform.FindChild("ItemWidget_Reward").GetComponent<UIItemController>();
                awardItem[i, j].Label_LoginDay = items[i, j].transform.FindChild("ItemWidget_Reward").FindChild("Label_Name").GetComponent<UILabel>();
                awardItem[i, j].ItemCollider = items[i, j].transform.FindChild("ItemWidget_Reward").GetComponent<BoxCollider>();
                awardItem[i, j].Sprite_Get = items[i, j].transform.FindChild("Sprite_Get").GetComponent<UISprite>();
                awardItem[i, j].Sprite_MonthGet = items[i, j].transform.FindChild("Sprite_MonthGet").GetComponent<UISprite>();
                awardItem[i, j].Button = items[i, j].transform.FindChild("Sprite_Button").GetComponent<UIButton>();
                awardItem[i, j].Sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                awardItem[i, j].Sprite_Light = items[i, j].transform.FindChild("Sprite_Light").GetComponent<UISprite>();
                awardItem[i, j].Button_ReActive = items[i, j].transform.FindChild("Button_ReActive").GetComponent<UIButton>();
                awardItem[i, j].Label_ReActivePrice = items[i, j].transform.FindChild("Button_ReActive").FindChild("Price").GetComponent<UILabel>();
                awardItem[i, j].FirstGet = items[i, j].transform.FindChild("Sprite_FirstGet").gameObject;
            }
        }
    }

    /// <summary>
    /// Returning false for an index outside the current list tells the controller there is no data
    /// for that slot. On the Continuous tab, indices past the daily entries refer to achievements:
    /// with 7 daily entries and 3 achievements, index 8 shows achList[1].
    /// </summary>
    bool AwardController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (!HaveValidData(dataIndex)) return false;
        switch (currentTab)
        {
            case eTab.Continuous:
                if (dataIndex >= dailyList.Count) SetAchAward(dataIndex, lineIndex, itemIndex);
                else SetLoginAward(dataIndex, lineIndex, itemIndex);
                break;
            case eTab.Activity:
            case eTab.Month:
            case eTab.Online:
                SetLoginAward(dataIndex, lineIndex, itemIndex);
                break;
        }
        return true;
    }

    /// <summary>
    /// Bounds are checked against the current tab's list, or against daily plus achievement count
    /// on Continuous. The MoneyTree tab has no case and always passes.
    /// </summary>
    bool HaveValidData(int dataIndex)
    {
        switch (currentTab)
        {
            case eTab.Activity:
                if (dataIndex < 0 || dataIndex >= activityList.Count) return false;
                break;
            case eTab.Continuous:
                if (dataIndex < 0 || dataIndex >= dailyList.Count + achList.Count) return false;
                break;
            case eTab.Month:
                if (dataIndex < 0 || dataIndex >= monthList.Count) return false;
                break;
            case eTab.Online:
                if (dataIndex < 0 || dataIndex >= onlineList.Count) return false;
                break;
        }
        return true;
    }

    /// <summary>
    /// Fills one tile from a login-reward entry; the claim state comes from CanGetReward and the
    /// per-tab sprite helpers.
    /// </summary>
    void SetLoginAward(int dataIndex, int lineIndex, int itemIndex)
    {
        ushort Id = GetRewardId(dataIndex);
        LoginRewareData data = Singleton<Data>.Inst.loginRewareData[Id];
        awardItem[lineIndex, itemIndex].itemWidget_Rewards.UpdateWidget(true, data.rewardData, new EventDelegate(Item_OnClick), data.rewardData);
        awardItem[lineIndex, itemIndex].Label_LoginDay.text = GetTitleStr(data);
        awardItem[lineIndex, itemIndex].Label_LoginDay.color = Consts.Unity_Color_White;
        awardItem[lineIndex, itemIndex].Sprite_Get.gameObject.SetActive(OpenGetSprite(data));
        awardItem[lineIndex, itemIndex].Sprite_MonthGet.gameObject.SetActive(OpenMonthGetSprite(data));
        awardItem[lineIndex, itemIndex].Button_ReActive.gameObject.SetActive(CanAddLogin(data));
        awardItem[lineIndex, itemIndex].Label_ReActivePrice.text = buyLoginPrice.ToString();
        // The item widget's collider is turned off while the claim button is on, and back on
        // otherwise. A claimable tile therefore takes the claim press, and other tiles open the
        // item hint through Item_OnClick.
        bool canGetReward = CanGetReward(dataIndex,data);
        awardItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(canGetReward);
        awardItem[lineIndex, itemIndex].Button.isEnabled = canGetReward;
        awardItem[lineIndex, itemIndex].ItemCollider.enabled = !(canGetReward);
        if (!canGetReward)
        {
            awardItem[lineIndex, itemIndex].Sprite_BG.color = Consts.Unity_Color_Gray;
        }
        else
        {
            awardItem[lineIndex, itemIndex].Sprite_BG.color = Consts.Unity_Color_White;
        }
        awardItem[lineIndex, itemIndex].FirstGet.SetActive(false);
        // Both buttons carry the list index so that Award_OnClick and the re-activate path know
        // which entry was pressed.
        awardItem[lineIndex, itemIndex].Button.buttonInfo = dataIndex;
        awardItem[lineIndex, itemIndex].Button_ReActive.buttonInfo = dataIndex;
    }

    /// <summary>
    /// Fills a tile for a continuous-login achievement, stored after the daily entries. Its index
    /// is shifted back by dailyList.Count, and only the first reward and first parameter are shown.
    /// </summary>
    void SetAchAward(int dataIndex, int lineIndex, int itemIndex)
    {
        int awardIndex = dataIndex - dailyList.Count;
        ushort id = achList[awardIndex];
        AchievementData achievement = Singleton<Data>.Inst.achievementData[id];
        awardItem[lineIndex, itemIndex].itemWidget_Rewards.UpdateWidget(true, achievement.rewards[0], new EventDelegate(Item_OnClick), achievement.rewards[0]);
        awardItem[lineIndex, itemIndex].Label_LoginDay.text = string.Format(Text.Get(achievement.description), achievement.parameter[0]);
        awardItem[lineIndex, itemIndex].Label_LoginDay.color = Consts.Unity_Color_White;
        awardItem[lineIndex, itemIndex].Sprite_Get.gameObject.SetActive(false);
        awardItem[lineIndex, itemIndex].Sprite_MonthGet.gameObject.SetActive(Singleton<Achievement>.Inst.GetRewardFlag(id));
        awardItem[lineIndex, itemIndex].Button_ReActive.gameObject.SetActive(false);
        awardItem[lineIndex, itemIndex].Label_ReActivePrice.text = buyLoginPrice.ToString();
        // An achievement is claimable once it is done and its reward has not yet been taken; a
        // taken reward shows the Sprite_MonthGet mark instead.
        bool canGetReward = (Singleton<Achievement>.Inst.GetDoneFlag(id) && !Singleton<Achievement>.Inst.GetRewardFlag(id));
        awardItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(canGetReward);
        awardItem[lineIndex, itemIndex].Button.isEnabled = canGetReward;
        awardItem[lineIndex, itemIndex].ItemCollider.enabled = !canGetReward;
        if (!canGetReward)
        {
            awardItem[lineIndex, itemIndex].Sprite_BG.color = Consts.Unity_Color_Gray;
        }
        else
        {
            awardItem[lineIndex, itemIndex].Sprite_BG.color = Consts.Unity_Color_White;
        }
        awardItem[lineIndex, itemIndex].FirstGet.SetActive(true);
        awardItem[lineIndex, itemIndex].Button.buttonInfo = dataIndex;
        awardItem[lineIndex, itemIndex].Button_ReActive.buttonInfo = dataIndex;
    }

    /// <summary>
    /// Builds the tile caption from the current tab's text format and the entry's day or date.
    /// </summary>
    string GetTitleStr(LoginRewareData data)
    {
        string titleStr = string.Empty;
        switch (currentTab)
        {
            case eTab.Activity:
                titleStr = string.Format(Text.Get(50335), data.activityMonth, data.activityDay);
                break;
            case eTab.Continuous:
                // Every daily entry except those with day at least dailyList.Count gets a numbered
                // caption; with 7 entries on days 1 to 7, days 1 to 6 are numbered and day 7 takes
                // the fixed text.
                if (data.day <= dailyList.Count - 1)
                    titleStr = string.Format(Text.Get(50306), data.day);
                else
                    titleStr = Text.Get(50308);
                break;
            case eTab.Month:
                titleStr = string.Format(Text.Get(50306), data.day);
                break;
            case eTab.Online:
                titleStr = string.Format(Text.Get(50307), data.day);
                break;
        }
        return titleStr;
    }

    /// <summary>
    /// On Continuous this only indexes dailyList; SetLoginAward is called there only for indices
    /// below dailyList.Count.
    /// </summary>
    ushort GetRewardId(int dataIndex)
    {
        ushort index = 0;
        switch (currentTab)
        {
            case eTab.Activity:
                index = activityList[dataIndex];
                break;
            case eTab.Continuous:
                index = dailyList[dataIndex];
                break;
            case eTab.Month:
                index = monthList[dataIndex];
                break;
            case eTab.Online:
                index = onlineList[dataIndex];
                break;
        }
        return index;
    }

    /// <summary>
    /// The Sprite_Get mark is used only on the Month tab, for every day up to monthGetDay.
    /// </summary>
    bool OpenGetSprite(LoginRewareData data)
    {
        bool openFlag = false;
        switch (currentTab)
        {
            case eTab.Activity:
            case eTab.Continuous:
            case eTab.Online:
                openFlag = false;
                break;
            case eTab.Month:
                openFlag = data.day <= monthGetDay;
                break;
        }
        return openFlag;
    }

    /// <summary>
    /// The Sprite_MonthGet mark shows claimed state on the other tabs. Activity reads the per-day
    /// bit in getRewardFlag, Continuous compares with dailyGetDay, and Online compares with
    /// onlineGet.
    /// </summary>
    bool OpenMonthGetSprite(LoginRewareData data)
    {
        bool openFlag = false;
        switch (currentTab)
        {
            case eTab.Activity:
                openFlag = Function.GetFlag(getRewardFlag, (int)data.day);
                break;
            case eTab.Continuous:
                openFlag = data.day <= dailyGetDay;
                break;
            case eTab.Month:
                openFlag = false;
                break;
            case eTab.Online:
                openFlag = onlineGet >= data.day;
                break;
        }
        return openFlag;
    }

    /// <summary>
    /// Offers a paid re-activation on the Month tab. All claimed days must equal all logged days,
    /// the entry must be the next one, and today's day of the month must be past monthLoginDay. For
    /// example, with server day 10, monthLoginDay 6 and monthGetDay 6, the day-7 entry shows the
    /// re-activate button.
    /// </summary>
    bool CanAddLogin(LoginRewareData data)
    {
        if (currentTab != eTab.Month) { return false; }
        if ((Singleton<Role>.Inst.serverDateTime.Day > monthLoginDay) && (monthGetDay == (data.day - 1)) && (monthGetDay == monthLoginDay)) { return true; }
        return false;
    }

    /// <summary>
    /// Activity needs today's exact date and an unset day bit. Continuous and Month allow only the
    /// single entry right after the last claimed day, and only while claimed is below logged: with
    /// dailyGetDay 3 and dailyLoginDay 5, day 4 is claimable but day 5 is not.
    /// </summary>
    bool CanGetReward(int dataIndex,LoginRewareData data)
    {
        bool canGet = false;
        switch (currentTab)
        {
            case eTab.Activity:
                canGet = !Function.GetFlag(getRewardFlag, (int)data.day) && data.activityYear == Singleton<Role>.Inst.serverDateTime.Year && data.activityMonth == Singleton<Role>.Inst.serverDateTime.Month && data.activityDay == Singleton<Role>.Inst.serverDateTime.Day;
                break;
            case eTab.Continuous:
                if (dailyGetDay >= data.day) canGet = false;
                if (dailyGetDay == (data.day - 1))
                {
                    if (dailyGetDay < dailyLoginDay) canGet = true;
                }
                break;
            case eTab.Month:
                if (monthGetDay >= data.day) canGet = false;
                if (monthGetDay == (data.day - 1))
                {
                    if (monthGetDay < monthLoginDay) canGet = true;
                }
                break;
            case eTab.Online:
                // onlineTime is in seconds and data.day is compared with whole minutes. The
                // previous entry must already be claimed, so with 1900 s (31 min), onlineGet 15
                // and a previous entry on day 15, the day-30 entry is claimable.
                if (onlineTime / 60 >= data.day && data.day > onlineGet)
                {
                    if (dataIndex - 1 >= 0)
                    {
                        ushort lastDataId = onlineList[dataIndex - 1];
                        LoginRewareData lastData = Singleton<Data>.Inst.loginRewareData[lastDataId];
                        if (onlineGet >= lastData.day) canGet = true;
                    }
                    else
                    {
                        canGet = true;
                    }
                }
                break;
        }
        return canGet;
    }
    #endregion

    #region MoneyTree
    /// <summary>
    /// Each frame checks whether a dragged texture has been pulled to y -454 or lower and triggers
    /// its reward. It also pins a texture pushed above -325 back to -335, and redraws the free
    /// cooldown text.
    /// </summary>
    void Update()
    {
        // The flag is set while a texture is returning, which keeps one drag from triggering more
        // than once.
        if (freeBackPosition == false)
        {
            if (Texture_Free.transform.localPosition.y <= -454.0f)
            {
                GetFreeMoney();
            }
        }
        if (goldBackPosition == false)
        {
            if (Texture_Money.transform.localPosition.y <= -454.0f)
            {
                GetGoldMoney();
            }
        }

        if (Texture_Free.transform.localPosition.y > -325)
        {
            Texture_Free.transform.localPosition = new Vector3(Texture_Free.transform.localPosition.x, -335.0f, Texture_Free.transform.localPosition.z);
        }
        if (Texture_Money.transform.localPosition.y > -325)
        {
            Texture_Money.transform.localPosition = new Vector3(Texture_Money.transform.localPosition.x, -335.0f, Texture_Money.transform.localPosition.z);
        }

        // The arrow and empty text show when the free pull is available now: the VIP level allows
        // it, the cooldown has passed, or no free uses are left. Otherwise the text counts down
        // using the TimeSpan minute and second components, so 3 min 7 s remaining shows as 03:07.
        if (HaveVipFunction() || LoginAward_FreeMoneyTree - free_Num <= 0 || cdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0)
        {
            sprite_Arror.SetActive(true);
            label_freeCD.text = string.Empty;
        }
        else
        {
            sprite_Arror.SetActive(false);
            label_freeCD.text = Text.Get(50313) + ":" + cdTime.Subtract(Singleton<Role>.Inst.serverDateTime).Minutes.ToString("00") + ":" + cdTime.Subtract(Singleton<Role>.Inst.serverDateTime).Seconds.ToString("00");
        }
        // With no free uses left the arrow is hidden, even though the branch above turned it on.
        if (LoginAward_FreeMoneyTree - free_Num <= 0)
        {
            sprite_Arror.SetActive(false);
        }
    }

    /// <summary>
    /// Called after a claim or purchase result to redraw the hint marks, the money tree labels and,
    /// off the money tree tab, the scroll tiles. It then plays the tween cached by Award_OnClick
    /// once and clears it.
    /// </summary>
    public void Refresh()
    {
        CheckNeedGet();
        SetMoneyTree();
        if(currentTab != eTab.MoneyTree)
        {
            awardController.Refresh();
            if(pressTweenAlpha != null)
            {
                pressTweenAlpha.ResetToBeginning();
                pressTweenAlpha.PlayForward();
            }
            if(pressTweenScale != null)
            {
                pressTweenScale.ResetToBeginning();
                pressTweenScale.PlayForward();
            }
            pressTweenAlpha = null;
            pressTweenScale = null;
        }
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.LoginAward);
    }

   /// <summary>
   /// Update overwrites label_freeCD every frame, so the raw cdTime text set here is replaced at
   /// once.
   /// </summary>
   public void SetMoneyTree()
    {
        label_freeNum.text = (LoginAward_FreeMoneyTree - free_Num).ToString() + " / " + LoginAward_FreeMoneyTree.ToString();
        label_freeCD.text = cdTime.ToString();
        label_GoldNum.text = string.Format(Text.Get(50341), gold_Price);
    }
    #endregion

    #region 计费事件处理

    /// <summary>
    /// Handles mall query and consume results for the three sell ids this panel uses. Counts and
    /// prices are copied into fields and the dependent labels and red dots are redrawn.
    /// </summary>
    public void SetUiSell(EUISell consumerId)
    {
        switch (consumerId)
        {
            case EUISell.FreeMoneyTree:
                if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.FreeMoneyTree))
                {
                    return;
                }
                // free_Num is the number of free pulls already used; the remaining count
                // everywhere is LoginAward_FreeMoneyTree minus it.
                free_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.FreeMoneyTree].count;
                cdTime = Singleton<Mall>.Inst.uiConsumer[EUISell.FreeMoneyTree].coolDownTime;
                CheckNeedGet();
                SetMoneyTree();
                Singleton<Role>.Inst.UpdateRedDot(EUIFunction.LoginAward);
                break;
            case EUISell.MoneyTree:
                if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.MoneyTree))
                {
                    return;
                }
                gold_Price = Singleton<Mall>.Inst.uiConsumer[EUISell.MoneyTree].nextPrice;
                SetMoneyTree();
                break;
            case EUISell.BuyLoginDay:
                buyLoginPrice = Singleton<Mall>.Inst.uiConsumer[EUISell.BuyLoginDay].nextPrice;
                break;
            default:
                break;
        }
    }
    #endregion


    /// <summary>
    /// Static red-dot check used without an open panel. It rebuilds the lists and tests the tabs in
    /// the same order as SetNeedOpenTab, stopping at the first hit.
    /// </summary>
    public static bool HaveRedPoint()
    {
        InitLoginAwardData();
        if (ActivityNeedGet())
        {
            return true;
        }
        if (ContinuousNeedGet())
        {
            return true;
        }
        if (MonthNeedGet())
        {
            return true;
        }
        if (OnlineNeedGet())
        {
            return true;
        }
        if (MoneyTreeNeedGet())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each tab's hint sprite is toggled independently, so every NeedGet check runs, including the
    /// time accumulation in OnlineNeedGet.
    /// </summary>
    public void CheckNeedGet()
    {
        Sprite_ActivityHint.gameObject.SetActive(ActivityNeedGet());
        Sprite_ContinuousHint.gameObject.SetActive(ContinuousNeedGet());
        Sprite_MonthHint.gameObject.SetActive(MonthNeedGet());
        Sprite_OnlineHint.gameObject.SetActive(OnlineNeedGet());
        Sprite_MoneyTreeHint.gameObject.SetActive(MoneyTreeNeedGet());
    }

    /// <summary>
    /// Rebuilds the lists and reads the free money tree limit; in this class this is the only
    /// assignment to LoginAward_FreeMoneyTree. The panel then opens automatically only when bit 28
    /// of commonFlag is set and one of the four non-money-tree tabs has a reward. All four checks
    /// run before the flag test.
    /// </summary>
    public void InitUIInLogin()
    {
        InitLoginAwardData();
        if (Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.FreeMoneyTree))
        {
            LoginAward_FreeMoneyTree = Singleton<Data>.Inst.uiSellData[EUISell.FreeMoneyTree].buyLimit;
        }
        bool haveAAct = ActivityNeedGet();
        bool haveDaily = ContinuousNeedGet();
        bool haveMonth = MonthNeedGet();
        bool haveOnline = OnlineNeedGet();
        if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, 28))
        {
            if (haveAAct || haveDaily || haveMonth || haveOnline)
            {
                UIs.OpenTownUI<UILoginAward>();
            }
        }
    }

    /// <summary>
    /// True when an activity entry is dated exactly today and its day bit in getRewardFlag is
    /// clear; ids missing from the table are skipped.
    /// </summary>
    static bool ActivityNeedGet()
    {
        bool canGet = false;
        for (int index = 0; index < activityList.Count; index++)
        {
            LoginRewareData data;
            if (!Singleton<Data>.Inst.loginRewareData.TryGetValue(activityList[index], out data)) continue;
            if (data.activityYear == Singleton<Role>.Inst.serverDateTime.Year &&
                data.activityMonth == Singleton<Role>.Inst.serverDateTime.Month &&
                data.activityDay == Singleton<Role>.Inst.serverDateTime.Day &&
                !Function.GetFlag(getRewardFlag, (int)data.day))
            {
                canGet = true;
                break;
            }
        }
        return canGet;
    }

    static bool ContinuousNeedGet()
    {
        bool canGet = false;
        if (dailyGetDay < dailyLoginDay) canGet = true;
        return canGet;
    }

    static bool MonthNeedGet()
    {
        bool canGet = false;
        if (monthGetDay < monthLoginDay) canGet = true;
        return canGet;
    }

    /// <summary>
    /// Each call adds the seconds since roleLoginTime to onlineTime and moves roleLoginTime to now,
    /// so later calls do not count the same span twice. It then reports whether any online entry
    /// has reached its minute threshold and is still above onlineGet.
    /// </summary>
    static bool OnlineNeedGet()
    {
        bool canGet = false;
        onlineTime += (uint)Singleton<Role>.Inst.serverDateTime.Subtract(roleLoginTime).TotalSeconds;
        roleLoginTime = Singleton<Role>.Inst.serverDateTime;
        for (int index = 0; index < onlineList.Count; index++)
        {
            LoginRewareData data;
            if (!Singleton<Data>.Inst.loginRewareData.TryGetValue(onlineList[index], out data)) continue;
            if (onlineTime / 60 >= data.day && data.day > onlineGet)
            {
                canGet = true;
                break;
            }
        }
        return canGet;
    }

    /// <summary>
    /// Byte subtraction is done in int, so using more free pulls than the limit, such as 3 minus 5,
    /// gives -2 and counts as none left. With pulls left, VIP access or an expired cooldown makes a
    /// pull available.
    /// </summary>
    static bool MoneyTreeNeedGet()
    {
        bool canGet = false;
        if (LoginAward_FreeMoneyTree - free_Num > 0)
        {
            if (HaveVipFunction() || cdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0)
            {
                canGet = true;
            }
        }
        return canGet;
    }

    #region 每日登陆初始化
    /// <summary>
    /// Shared login state read by the static checks. dailyLoginDay/dailyGetDay and
    /// monthLoginDay/monthGetDay pair days logged with days claimed, onlineGet is the last online
    /// threshold claimed, and getRewardFlag holds per-day activity bits.
    /// </summary>
    public static bool isCri = false;
    public static uint getMoney = 0;
    public static byte dailyLoginDay = 0;
    public static byte dailyGetDay = 0;
    public static byte monthLoginDay = 0;
    public static byte monthGetDay = 0;
    public static uint onlineTime = 0;
    public static byte onlineGet = 0;
    public static byte[] getRewardFlag = new byte[4];
    public static System.DateTime roleLoginTime = new System.DateTime();

    static byte LoginAward_FreeMoneyTree;

    /// <summary>
    /// Clears the login and claim counters and the online timer; getRewardFlag, cdTime and free_Num
    /// are not touched.
    /// </summary>
    public static void LoginAwardDataReset()
    {
        dailyLoginDay = 0;
        dailyGetDay = 0;
        monthLoginDay = 0;
        monthGetDay = 0;
        onlineTime = 0;
        onlineGet = 0;
        roleLoginTime = new System.DateTime();
    }
    #endregion


    #region 摇钱树
    public GameObject MoneyEffect;
    public GameObject RightEyeEffect;
    public GameObject LeftEyeEffect;
    public UITexture Texture_BG;
    
    public UITexture Texture_Free;
    public UITexture Texture_Money;
    public UILabel label_freeNum;
    public UILabel label_freeCD;
    public UILabel label_GoldNum;

    /// <summary>
    /// Counts successful texture loads for BaseCallBack; SetTexture sets it back to zero before
    /// each batch.
    /// </summary>
    byte loadTexturecount = 0;
    int gold_Price = 0;
    static byte free_Num = 0;
    public static System.DateTime cdTime = new System.DateTime();
    bool freeBackPosition = false;
    public TweenPosition tweenPosition_Free;
    public UIDragObject dragObject_Free;
    public GameObject sprite_Arror;
    bool goldBackPosition = false;
    public TweenPosition tweenPosition_Gold;
    public UIDragObject dragObject_Gold;
    public static string speendGoldInMoneyTree;
    /// <summary>
    /// Stops the extra effect first so that a repeated pull restarts it. The base effect and sound
    /// always play, and the extra effect plays only when isCri is set.
    /// </summary>
    public void PlayMoneyEffect()
    {
        Effect.Stop(5127, MoneyEffect.transform);
        Effect.Play(5113, false, 5, MoneyEffect.transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, 0);
        if (isCri)
        {
            Effect.Play(5127, false, 5, MoneyEffect.transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, 0);
        }
        Audio.PlaySound(20016, null);
    }
    #endregion

    #region button_event
    /// <summary>
    /// Money tree effects are stopped on close and on every tab change so that none keeps running
    /// over the closed panel or another tab.
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UILoginAward>();
        MoneyTreeEffectStop();
    }

    public void Tab_OnClick()
    {
        currentTab = (eTab)UIButton.current.buttonInfo;
        MoneyTreeEffectStop();
        OpenTab();
    }

    /// <summary>
    /// The current tab's button is disabled so it cannot be pressed again, and only its content
    /// object is shown.
    /// </summary>
    void OpenCurrenTab()
    {
        for (eTab tab = eTab.Activity; tab <= eTab.MoneyTree; tab++)
        {
            if (currentTab == tab)
            {
                tabButton[(byte)tab].isEnabled = false;
                tabLabel[(byte)tab].color = Consts.Unity_Color_TextChoose;
                this.tab[(byte)tab].SetActive(true);
            }
            else
            {
                tabButton[(byte)tab].isEnabled = true;
                tabLabel[(byte)tab].color = Consts.Unity_Color_TextNotChoose;
                this.tab[(byte)tab].SetActive(false);
            }
        }
        // Visibility is driven by whether each list has rows. The Month list's count is used for
        // tabButton[2], not for tabButton[4], the MoneyTree slot.
        tabButton[0].gameObject.SetActive(activityList.Count > 0);
        tabButton[1].gameObject.SetActive(dailyList.Count > 0);
        tabButton[2].gameObject.SetActive(monthList.Count > 0);
        tabButton[3].gameObject.SetActive(onlineList.Count > 0);
        tabButtonGrid.enabled = true;
    }

    public void Item_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    /// <summary>
    /// First caches the claim tween of the pressed tile's status sprite, the one the next Refresh
    /// should animate, then sends the claim for the current tab. Activity, Continuous and Month
    /// send the list index plus one as the day, and Online sends the entry's own day value.
    /// </summary>
    public void Award_OnClick()
    {
        int dataIndex = (int)UIButton.current.buttonInfo;
        switch(currentTab)
        {
            case eTab.Continuous:
            case eTab.Online:
                pressTweenAlpha = UIButton.current.transform.parent.FindChild("Sprite_MonthGet").GetComponent<TweenAlpha>();
                pressTweenScale = UIButton.current.transform.parent.FindChild("Sprite_MonthGet").GetComponent<TweenScale>();
                break;
            case eTab.Month:
                pressTweenAlpha = UIButton.current.transform.parent.FindChild("Sprite_Get").GetComponent<TweenAlpha>();
                pressTweenScale = UIButton.current.transform.parent.FindChild("Sprite_Get").GetComponent<TweenScale>();
                break;
        }

        switch (currentTab)
        {
            case eTab.Activity:
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(activityList[dataIndex]);    // id
                ClientSocket.sendPacket.Add((byte)4);           // kind
                ClientSocket.sendPacket.Add((byte)(dataIndex + 1)); // day
                ClientSocket.Send((byte)2, (byte)30, ClientSocket.sendPacket);
                break;
            case eTab.Continuous:
                // Indices past the daily entries are achievements and are claimed with a different
                // message, given the achievement id.
                if (dataIndex >= dailyList.Count)
                {
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(achList[dataIndex - dailyList.Count]);
                    ClientSocket.sendPacket.Add(false);
                    ClientSocket.Send((byte)17, (byte)2, ClientSocket.sendPacket);
                }
                else
                {
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(dailyList[dataIndex]);    // id
                    ClientSocket.sendPacket.Add((byte)1);           // kind
                    ClientSocket.sendPacket.Add((byte)(dataIndex + 1)); // day
                    ClientSocket.Send((byte)2, (byte)30, ClientSocket.sendPacket);
                }
                break;
            case eTab.Month:
                // A month day beyond the logged days is bought first; the claim is sent from
                // AddmonthLoginDay after a successful purchase.
                if (dataIndex + 1 > monthLoginDay)
                {
                    pressBuyLoginDayIdx = dataIndex;
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyLoginDay, null, AddmonthLoginDay);
                }
                else
                {
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(monthList[dataIndex]);    // id
                    ClientSocket.sendPacket.Add((byte)2);           // kind
                    ClientSocket.sendPacket.Add((byte)(dataIndex + 1)); // day
                    ClientSocket.Send((byte)2, (byte)30, ClientSocket.sendPacket);
                }
                break;
            case eTab.Online:
                ushort Id = onlineList[dataIndex];
                LoginRewareData data = Singleton<Data>.Inst.loginRewareData[Id];
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(onlineList[dataIndex]);    // id
                ClientSocket.sendPacket.Add((byte)3);           // kind
                ClientSocket.sendPacket.Add(data.day);          // day
                ClientSocket.Send((byte)2, (byte)30, ClientSocket.sendPacket);
                break;
        }
    }

    /// <summary>
    /// On a successful BuyLoginDay purchase it raises monthLoginDay locally, then claims the entry
    /// stored in pressBuyLoginDayIdx with the same packet as a direct month claim.
    /// </summary>
    void AddmonthLoginDay(bool success, EUISell id)
    {
        if (success && id == EUISell.BuyLoginDay)
        {
            monthLoginDay++;
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(monthList[pressBuyLoginDayIdx]);    // id
            ClientSocket.sendPacket.Add((byte)2);           // kind
            ClientSocket.sendPacket.Add((byte)(pressBuyLoginDayIdx + 1)); // day
            ClientSocket.Send((byte)2, (byte)30, ClientSocket.sendPacket);
        }
    }

    /// <summary>
    /// Releasing the gold texture counts as a pull only between y -454 and -390. A release at -420
    /// triggers, one at -380 does not, and drags below -454 are caught by Update.
    /// </summary>
    public void GoldMoneyRelease()
    {
        if (goldBackPosition == false)
        {
            if (Texture_Money.transform.localPosition.y <= -390.0f && Texture_Money.transform.localPosition.y >= -454.0f)
            {
                GetGoldMoney();
            }
        }
    }

    /// <summary>
    /// The return tween starts from where the texture was let go and plays even when the pull is
    /// refused. goldBackPosition blocks further triggers until GoldBackFinish clears it.
    /// </summary>
    void GetGoldMoney()
    {
        goldBackPosition = true;
        dragObject_Gold.enabled = false;
        tweenPosition_Gold.from = new Vector3(Texture_Money.transform.localPosition.x, Texture_Money.transform.localPosition.y, Texture_Money.transform.localPosition.z);
        tweenPosition_Gold.ResetToBeginning();
        tweenPosition_Gold.PlayForward();
        // When the role's money is at or above the fixed limit here, a message is shown and no
        // purchase is sent.
        if (Singleton<Role>.Inst.roleData.money >= 900000000)
        {
            UIs.AddCenterMessage(Text.Get(50345));
            return;
        }
        // The gold price is recorded before the consume request; GetFreeMoney clears this same
        // field instead.
        speendGoldInMoneyTree = gold_Price.ToString();
        Singleton<Mall>.Inst.Send_UIConsume(EUISell.MoneyTree, null, null);
        PlayEyeLight();
    }

    public void GoldBackFinish()
    {
        goldBackPosition = false;
        dragObject_Gold.enabled = true;
    }

    public void PlayEyeLight()
    {
        Effect.Play(5018, false, 5, RightEyeEffect.transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, 0);
        Effect.Play(5018, false, 5, LeftEyeEffect.transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, null, 0);
    }

    void MoneyTreeEffectStop()
    {
        Effect.Stop(5018, RightEyeEffect.transform);
        Effect.Stop(5018, LeftEyeEffect.transform);
        Effect.Stop(5113, MoneyEffect.transform);
        Effect.Stop(5127, MoneyEffect.transform);
    }

    public void FreeMoneyRelease()
    {
        if (freeBackPosition == false)
        {
            if (Texture_Free.transform.localPosition.y <= -390f && Texture_Free.transform.localPosition.y >= -454f)
            {
                GetFreeMoney();
            }
        }
    }

    /// <summary>
    /// Same drag and return handling as GetGoldMoney, followed by checks that stop the request. The
    /// money limit comes first, then remaining free pulls, then the cooldown unless the VIP level
    /// allows pulls at any time.
    /// </summary>
    void GetFreeMoney()
    {
        freeBackPosition = true;
        dragObject_Free.enabled = false;
        tweenPosition_Free.from = new Vector3(Texture_Free.transform.localPosition.x, Texture_Free.transform.localPosition.y, Texture_Free.transform.localPosition.z);
        tweenPosition_Free.ResetToBeginning();
        tweenPosition_Free.PlayForward();
        if (Singleton<Role>.Inst.roleData.money >= 900000000)
        {
            UIs.AddCenterMessage(Text.Get(50345));
            return;
        }
        if(LoginAward_FreeMoneyTree - free_Num <= 0)
        {
            UIs.AddCenterMessage(Text.Get(50340));
            return;
        }
        if (!HaveVipFunction())
        {
            if (cdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0)
            {
                UIs.AddCenterMessage(Text.Get(50321));
                return;
            }
        }
        speendGoldInMoneyTree = string.Empty;
        Singleton<Mall>.Inst.Send_UIConsume(EUISell.FreeMoneyTree, null, null);
    }

    /// <summary>
    /// True only when the role's VIP level has an entry in vipData and that entry allows the money
    /// tree; unknown levels count as false.
    /// </summary>
    static bool HaveVipFunction()
    {
        if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
        {
            if (Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].moneyTreeVipCanUse)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Re-arms the free texture so that the next drag can trigger another pull.
    /// </summary>
    public void FreeMoneyBackFinish()
    {
        freeBackPosition = false;
        dragObject_Free.enabled = true;
    }



    #endregion

}
