/*
 * Drives the VIP shop window: top-up package grids fed by the iaGoldData and mcGoldData tables,
 * per-level VIP reward pages, a growth card with seven level stages, two monthly cards, and timed
 * save-point activities with reward tiers. OnLoadComplete hooks up each scroll controller's init
 * and update callbacks, which cache widgets once and then fill them page by page. OnOpenUI picks
 * the starting tab in btnKind and calls UpdateUI, which refreshes every list, recomputes the card
 * panels and red dots, and then either shows the matching panel or, for action kinds, starts a
 * purchase or sends a claim packet and clears btnKind. Server replies arrive through SetVipStage,
 * GetProtocl2_46 and GetProtocol2_20, which store purchase and claim state or ask for it again, so
 * each one leads back into UpdateUI. A package counts as bought when bit buyFlag is set in
 * allPrepaid_flag, and bool_BuyPurchase holds back new purchases while an external payment is
 * pending.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System;
using System.Collections.Generic;

public class UIVIP : UIController
{
    /// <summary>
    /// Currency codes read from the package tables (GetIAGoldData kinds 12 and 13, GetMCGoldData
    /// kind 5). GetPayNumString switches on them to choose the price prefix text and to decide
    /// whether the stored price is divided by 100. A code not listed here makes GetPayNumString
    /// return an empty string, so the price label stays blank.
    /// </summary>
    public enum VipCurrencyKind
    {
        TWD = 1,
        /// <summary>
        /// USD prices are stored in hundredths: GetPayNumString shows a stored 499 as 4.99 after
        /// the prefix text.
        /// </summary>
        USD = 2,
        HKD = 3,
        /// <summary>
        /// MYCARD is only handled for mcGold rows; on an iaGold row the same code falls through and
        /// yields an empty price string.
        /// </summary>
        MYCARD = 4,
        RMB				= 5,
        RMB_SIGN		= 6,
        CNY				= 7,
    }

    public enum CustomPayKind
    {
        GOOGLEPLAY = 1,
        OTHER = 2,

        GOOGLEPLAY_EX = 3,
        OTHER_EX = 4
    }

    /// <summary>
    /// Selector for CountPerpaidKind_Normal and GetPrePaidFlag. "Without" counts only ordinary rows
    /// (prePaidKind 0), and "Include" counts every row of the table. Callers often pass the literal
    /// 1 or 2, which by declaration order stand for iaGoldWithout and mcGoldWithout.
    /// </summary>
    public enum PrepaidCount
    {
        None = 0,        
        iaGoldWithout,
        mcGoldWithout,
        mcGoldInclude,
        iaGoldInclude
    }

    /// <summary>
    /// One page of the save-point reward carousel: the root object, whose name
    /// activityRewardController_OnUpdate sets to the tier index so rewardOnCenter can parse it
    /// back, and the reward widgets filled from a lucky bag.
    /// </summary>
    public class ActivityRewardItem
    {
        public GameObject ItemObj;
        /// <summary>
        /// Sized by Max_RewardItem (4). activityRewardController_OnInit fills it from children
        /// named ItemWidget_Reward_1 to ItemWidget_Reward_4, so the prefab needs all four.
        /// </summary>
        public UIItemController[] itemWidget_Rewards = new UIItemController[Max_RewardItem];
    }

    /// <summary>
    /// Cached widgets of one activity tab. EventTrigger.triggerInfo receives the tab's index in
    /// showActivityTab, which PaperTab_OnClick casts back to int.
    /// </summary>
    private class TabActivityItem
    {
        public UIEventTrigger EventTrigger;
        public UILabel Label_ActivityName;
        public UISprite Sprite_BG;
    }


    /// <summary>
    /// Length of searchPics.
    /// </summary>
    public const int max_SearchPic = 3;
    /// <summary>
    /// Level of growth stage 0. Stage a opens at 30 + 10 * a, so the seven stages (a = 0..6) sit at
    /// levels 30, 40, ... 90, which is what Pinnacle_Init and Pinnacle_Update show.
    /// </summary>
    private const int Pinnacle_StartLV = 30;
    private const int itemPerRow1 = 3;
    private const byte itemPerColumn1 = 2;
    /// <summary>
    /// 3 columns times 2 rows gives 6 package slots per page. The literal 6 used for page counts
    /// and the "n / 6" label throughout the class matches this product.
    /// </summary>
    private const byte itemPerPage1 = itemPerRow1 * itemPerColumn1;
    private const int itemPerRow2 = 3;
    private const byte itemPerColumn2 = 2;
    private const byte itemPerPage2 = itemPerRow2 * itemPerColumn2;
    /// <summary>
    /// Number of reward widgets per carousel page, and the number of lucky-bag rewards read per
    /// tier.
    /// </summary>
    private const byte Max_RewardItem = 4;

    public UIPanel panel_SavePointActivity;
    public UIPanel panel_Vip;
    public UIPanel panel_Prepaid;
    public UIPanel panel_Prepaid_Sub;
    public UIPanel panel_Prepaid_MyCard;
    public UIPanel panel_Pinnacle;
    public UIPanel panel_Monthly;
    
    // Vip區塊
    public UIScrollController scrollController_Vip;
    public UIScrollController scrollController_Prepaid;
    public UIScrollController scrollController_Prepaid_Sub;
    public UIScrollController scrollController_Prepaid_MyCard;
    /// <summary>
    /// Widget cache for the VIP level pages, built by ScrollController_Vip_OnInit and indexed
    /// [line, item] in ScrollController_Vip_OnUpdate.
    /// </summary>
    private VipDataController[,] vipPages;
    public UISlider slider_StoredValue;
    public UILabel label_NowLv;
    public UILabel label_AtferLv;
    public UILabel label_StoredValue;
    public UISprite[] sprite_PinnacleComplete;
    public UILabel[] label_PinnacleComplete;
    public UILabel[] label_PinnacleComplete_GetNum;
    public UILabel label_SubCount;
    
    // Pinnacle區塊
    public UITexture texture_PinnacleBG;
    public UILabel label_PinnacleTop;
    public UILabel label_PinnacleMin;
    public ButtonController pinnacle_Left;
    private BoxCollider collider_pinnacle_Left;
    public ButtonController pinnacle_Right;
    private BoxCollider collider_pinnacle_Right;
    
    // Monthly區塊
    public ButtonController Monthly_Left;
    private BoxCollider collider_Monthly_Left;
    public UILabel label_Monthly_Left_Detail;
    public ButtonController Monthly_Right;
    private BoxCollider collider_Monthly_Right;
    public UILabel label_Monthly_Right_Detail;
    public UILabel label_MonthlyDeadLine;

    public UILabel label_NowCashCount;

    public UILabel label_ShowCanBuyPinnacle;
    
    public UISprite sprite_Bouns_Monthly;
    public UISprite sprite_Bouns_Thanks;

    // 紅點提示
    public UISprite sprite_RedDotPinnacle;
    public UISprite sprite_RedDotMonthly;
    public UISprite sprite_RedDotVipReward;

    public ButtonController tag_Prepaid;
    public ButtonController tag_Vip;
    public ButtonController tag_Monthly;
    public ButtonController tag_Pinnacle;
    public ButtonController tag_SavePointActivity;

    public PagePointController pagePoint_Vip;

    /// <summary>
    /// The red-dot flags are static so the static HaveRedDot can read them without an open window.
    /// They only change when an instance runs Pinnacle_Update, Monthly_Update or
    /// ScrollController_Vip_OnUpdate, so they reflect the last refresh.
    /// </summary>
    private static bool redDot_Pinnacle = false;

    private static bool redDot_Monthly = false;
    private static bool redDot_VipReward = false;
    /// <summary>
    /// Claim state of the cumulative monthly card from SetVipStage. Monthly_Update treats 1 as
    /// "reward ready to collect" and any other value as collected or not due.
    /// </summary>
    private byte monthly = 0;
    /// <summary>
    /// Same convention as monthly, for the thanks card; only 1 enables the collect button.
    /// </summary>
    private byte thanksCard = 0;
    /// <summary>
    /// Bit a set means growth stage a has been claimed. SetVipStage stores the server value shifted
    /// right by one so that bit 0 is stage 0.
    /// </summary>
    private ushort growUpFlag = 0x0000;

    private UnityEngine.Color unselectTagColor = Consts.Unity_Color_TagNotChoose;
    private UnityEngine.Color selectTagColor = Consts.Unity_Color_TagChoose;

    //要用Flag來判斷哪些是已購買
    private uint allPrepaid_flag = 0;

    /// <summary>
    /// Expiry date of the monthly card. The year is kept as an offset that Monthly_Update adds 2000
    /// to; month and day are shown padded to two digits.
    /// </summary>
    private ushort monthly_Year = 0;
    private ushort monthly_Month = 0;
    private ushort monthly_Day = 0;

    /// <summary>
    /// Six-slot widget groups per scroll cell for the ordinary iaGold packages, built by
    /// ScrollConutroller_Prepaid_OnInit.
    /// </summary>
    private PrepaidItem1[,] prePaidItem1s;
    /// <summary>
    /// Same layout for the mcGold packages of the current payment kind, built by
    /// ScrollConutroller_Prepaid_MyCard_OnInit.
    /// </summary>
    private PrepaidItem2[,] prePaidItem2s;

    /// <summary>
    /// Payment sub-tab buttons. TabSelect writes to [0,0] through [3,0], so the sub-tab scroll view
    /// needs at least four lines in its first column before UpdateUI runs.
    /// </summary>
    private ButtonController[,] subTags;
    /// <summary>
    /// Tab chosen by HaveRedDot through RedDot_First. OnOpenUI falls back to it when no tab
    /// parameter is passed.
    /// </summary>
    private static VipSwitch redDotIndex = VipSwitch.SavePointActivity;
    /// <summary>
    /// Current tab or pending action. Action kinds such as Pinnacle_Left or Monthly_Left_Get are
    /// consumed by one UpdateUI pass and then replaced by None or Perpaid_MyCard. The mcGold rows'
    /// kind field is compared against this value, so that field holds VipSwitch values.
    /// </summary>
    private VipSwitch btnKind;

    /// <summary>
    /// When true, OnOpenUI sends a player who owns neither monthly card to the Monthly tab instead
    /// of the save-point activity. The fourth open parameter can turn this off.
    /// </summary>
    private bool switchRule = true;

    private CloseVIPCallback closeCallback = null;

    /// <summary>
    /// VIP level whose page UpdateUI scrolls to after a refresh; 0 means no jump. Tag_OnClick and
    /// OnOpenUI reset it to the first level with an unclaimed free reward.
    /// </summary>
    private byte openToVipLv = 0; 

    public UISprite sprite_R;
    public UISprite sprite_L;

    /// <summary>
    /// Side output of GetPrePaidId_PaidKind and GetPrePaidId_Index: the price of the last matching
    /// row. Each call resets it to 0, so read it right after the call.
    /// </summary>
    private int amount;

    // 儲值活動區塊
    public UIScrollController tabActivityController;
    /// <summary>
    /// Widget cache for the activity tabs, built by TabController_OnInit.
    /// </summary>
    private TabActivityItem[,] tabActivityItem;
    public UIScrollController activityRewardController;
    public UICenterOnChild rewardOnChild;
    private ActivityRewardItem[,] activityRewardItem;
    public GameObject RewardGroup;
    public UITexture texture_SavePointBG;
    public UITexture texture_Adver;
    public UITexture texture_Title;
    public UILabel label_Title;
    public UILabel label_Progress;
    public UILabel label_Explain;
    public UILabel lable_TargetMoney;
    public UILabel lable_LuckyBag;
    public UILabel lable_btnText;
    public PagePointController pagePoint;
    public UISlider saveTargetSlider;
    public UISprite sprite_Compelete;
    /// <summary>
    /// Index into showActivityTab of the selected activity. Code that reads it guards against it
    /// being past the end, because the list is rebuilt from the activity time window.
    /// </summary>
    private int pressSubTabIdx;

    public UITexture[] searchPics = new UITexture[max_SearchPic];

    /// <summary>
    /// Activity pages whose time window contains the server time, rebuilt by SetShowActivityTab in
    /// the dictionary's enumeration order.
    /// </summary>
    private List<VNewsPageData> showActivityTab = new List<VNewsPageData>();
    /// <summary>
    /// Reward tiers of the selected activity with a non-zero lucky bag id, in slot order. Tier 0's
    /// target is used as the progress bar's goal in SetLuckyBag.
    /// </summary>
    private List<VNewsData.SavePointData> showLuckyBag = new List<VNewsData.SavePointData>();

    /// <summary>
    /// Purchase gate. IABuyBtn_OnClick and the gated branch of MCBuyBtn_OnClick clear it when they
    /// hand off to an external payment, and CloseWait, PrepaidErrorCallBack, Tag_OnClick,
    /// Close_OnClick and OnCloseUI set it again. The purchase branches of UpdateUI do nothing while
    /// it is false.
    /// </summary>
    private bool bool_BuyPurchase = true;

    /// <summary>
    /// Runs once after the prefab loads and wires everything UpdateUI depends on.
    /// </summary>
    protected override void OnLoadComplete()
    {        
        // Each scroll controller gets its callbacks before Initialize is called on it. The OnInit
        // callbacks build the widget caches that the OnUpdate callbacks and TabSelect later index
        // into.
        scrollController_Prepaid.OnInitializeEnd = ScrollConutroller_Prepaid_OnInit;
        scrollController_Prepaid.OnItemUpdate = ScrollConutroller_Prepaid_OnUpdate;
        scrollController_Prepaid.Initialize();
        
        scrollController_Prepaid_MyCard.OnInitializeEnd = ScrollConutroller_Prepaid_MyCard_OnInit;
        scrollController_Prepaid_MyCard.OnItemUpdate = ScrollConutroller_Prepaid_MyCard_OnUpdate;
        scrollController_Prepaid_MyCard.Initialize();

        scrollController_Prepaid_Sub.OnInitializeEnd = ScrollConutroller_Prepaid_Sub_OnInit;
        scrollController_Prepaid_Sub.OnItemUpdate = ScrollConutroller_Prepaid_Sub_OnUpdate;
        scrollController_Prepaid_Sub.Initialize();

        scrollController_Vip.OnInitializeEnd = ScrollController_Vip_OnInit;
        scrollController_Vip.OnItemUpdate = ScrollController_Vip_OnUpdate;
        scrollController_Vip.Initialize();

        tabActivityController.OnInitializeEnd = TabController_OnInit;
        tabActivityController.OnItemUpdate = TabController_OnUpdate;
        tabActivityController.Initialize();

        activityRewardController.OnInitializeEnd = activityRewardController_OnInit;
        activityRewardController.OnItemUpdate = activityRewardController_OnUpdate;
        activityRewardController.Initialize();

        // Centering a carousel page calls rewardOnCenter, which turns the centred object's name
        // back into a tier index.
        rewardOnChild.onCenter = rewardOnCenter;

        // Pinnacle_Init and Monthly_Init cache the button colliders that Pinnacle_Update and
        // Monthly_Update enable and disable, so they need to run before the first UpdateUI.
        Pinnacle_Init();

        Monthly_Init();

        // Tab buttons carry VipSwitch values as their index, and Tag_OnClick casts the index back
        // into btnKind. The prepaid tab opens the Perpaid_MyCard grid.
        tag_Prepaid.index = (uint)VipSwitch.Perpaid_MyCard;
        tag_Vip.index = (uint)VipSwitch.Vip;
        tag_Pinnacle.index = (uint)VipSwitch.Pinnacle;
        tag_Monthly.index = (uint)VipSwitch.Monthly;
        tag_SavePointActivity.index = (uint)VipSwitch.SavePointActivity;
    }

    //可購買數量計算
    public byte CountPerpaidKind_Normal(byte kind, VipSwitch prepaidKind = VipSwitch.None)
    {        
        // Counts rows for one PrepaidCount selector. An unlisted selector, including None, returns
        // 0.
        byte cnt = 0;
        switch (kind)
        {
            // Counts ordinary iaGold rows (prePaidKind 0); these are the packages shown on the
            // prepaid pages, where special cards are left out.
            case (byte)PrepaidCount.iaGoldWithout:
                foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                {
                    if (kvp.Value.prePaidKind == 0) cnt++;
                }
                break;
            case (byte)PrepaidCount.mcGoldWithout:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Value.prePaidKind == 0 && (byte)prepaidKind == (byte)VipSwitch.None ? true : kvp.Value.kind == (byte)prepaidKind && kvp.Value.prePaidKind == 0) cnt++;
                }
                break;
            // With no payment kind, the count comes from mcGoldList, so it reflects whatever
            // SetMcGoldList last filtered. With a kind, it counts mcGold rows whose kind equals
            // that VipSwitch value.
            case (byte)PrepaidCount.mcGoldInclude:
                if ((byte)prepaidKind == (byte)VipSwitch.None)
                {
                    cnt = (byte)mcGoldList.Count;
                }
                else
                {
                    foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                    {
                        if (kvp.Value.kind == (byte)prepaidKind) cnt++;
                    }
                }
                break;
            // Every iaGold row, special cards included.
            case (byte)PrepaidCount.iaGoldInclude:
                cnt = (byte)Singleton<Data>.Inst.iaGoldData.Count; 
                break;
        }
                
        return cnt;
    }

    /// <summary>
    /// Returns the buyFlag (bit position in allPrepaid_flag) of the first row whose prePaidKind
    /// equals index + 1, so index 0 asks for prePaidKind 1. Returns 0 for unlisted selectors or
    /// when no row matches.
    /// </summary>
    public byte GetPrePaidFlag(byte kind, int index)
    {        
        switch (kind)
        {
            case (byte)PrepaidCount.iaGoldWithout:
                foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                {
                    if (kvp.Value.prePaidKind == (byte)(index + 1)) return kvp.Value.buyFlag;
                }
                break;
            case (byte)PrepaidCount.mcGoldWithout:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Value.prePaidKind == (byte)(index + 1)) return kvp.Value.buyFlag;
                }
                break;
        }
        
        return 0;
    }

    /// <summary>
    /// Finds the table Id of the iaGold row with the given prePaidKind. UpdateUI sends this Id as
    /// the first byte of a claim packet. Returns 0 when no row has that prePaidKind.
    /// </summary>
    public byte GetPrePaidKindId(int index)
    {
        foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
        {
            if (kvp.Value.prePaidKind == index) return kvp.Value.Id;
        }
        return 0;
    }

    //可購買數量計算 END
    public byte GetPrePaidId_PaidKind(int kind, int index)
    {
        // Looks a row up by prePaidKind (kind 1 searches iaGold, kind 2 searches mcGold) and
        // returns its prePaidId, leaving its price in amount. The loop does not stop at a match,
        // so the last matching row in enumeration order wins; with no match both results stay 0.
        byte id = 0;
        amount = 0;
        switch (kind)
        {
            case 1:
                foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                {
                    if (kvp.Value.prePaidKind == index)
                    {
                        id = kvp.Value.prePaidId;
                        amount = (int)kvp.Value.price;
                    }
                }
                break;

            case 2:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Value.prePaidKind == index)
                    {
                        // An mcGold row only matches when its kind equals the current tab, unless
                        // the tab is one of the monthly or growth-card purchase actions, where any
                        // row with that prePaidKind counts.
                        if (kvp.Value.kind == (byte)btnKind || btnKind == VipSwitch.Monthly_Left || btnKind == VipSwitch.Monthly_Right || btnKind == VipSwitch.Pinnacle_Left)
                        {
                            id = kvp.Value.prePaidId;
                            amount = (int)kvp.Value.price;
                        }
                    }
                }
                break;

        }

        return id;
    }
    
    /// <summary>
    /// Same lookup as GetPrePaidId_PaidKind, but keyed on the zero-based position: index 0 matches
    /// the row with Id 1. Again the last match wins and amount holds its price.
    /// </summary>
    public byte GetPrePaidId_Index(int kind, int index)
    {
        byte id = 0; 
        amount = 0;
        switch (kind)
        {
            case 1:
                foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                {
                    if (kvp.Value.Id == index + 1)
                    {
                        id = kvp.Value.prePaidId;
                        amount = (int)kvp.Value.price;
                    }
                }
                break;

            case 2:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Value.Id == index + 1)
                    {
                        id = kvp.Value.prePaidId;
                        amount = (int)kvp.Value.price;
                    } 
                }
                break;

        }
        
        return id;
    }    

    /// <summary>
    /// Each scroll cell has one authored "Item" child. The other itemPerPage1 - 1 slots are clones
    /// of it under the same parent and scale, and each slot is then offset from slot 0 on a
    /// 3-column grid.
    /// </summary>
    private void ScrollConutroller_Prepaid_OnInit(GameObject[,] item)
    {
        prePaidItem1s = new PrepaidItem1[item.GetLength(0), item.GetLength(1)];
        for (int i = 0; i < item.GetLength(0); i++)
        {
            for (int j = 0; j < item.GetLength(1); j++)
            {
                prePaidItem1s[i, j] = new PrepaidItem1();
                for (int k = 0; k < prePaidItem1s[i, j].itemWidgets.Length; k++)
                {
                    if (k == 0)
                    {
                        prePaidItem1s[i, j].itemWidgets[k] = item[i, j].transform.FindChild("Item").GetComponent<PrepaidController>();
                    }
                    else
                    {
                        // Clones copy slot 0's whole object, so labels and sprites start with slot
                        // 0's state until ScrollConutroller_Prepaid_OnUpdate overwrites them.
                        GameObject dup = (GameObject)GameObject.Instantiate(prePaidItem1s[i, j].itemWidgets[0].gameObject);                        
                        dup.transform.parent = prePaidItem1s[i, j].itemWidgets[0].transform.parent;
                        dup.transform.localScale = prePaidItem1s[i, j].itemWidgets[0].transform.localScale;                        
                        prePaidItem1s[i, j].itemWidgets[k] = dup.GetComponent<PrepaidController>();
                    }

                    // Column k % 3 steps 235 units right and row k / 3 steps 190 down. For example
                    // k = 4 is placed 235 right and 190 below slot 0; k = 0 keeps its own
                    // position.
                    prePaidItem1s[i, j].itemWidgets[k].transform.localPosition = prePaidItem1s[i, j].itemWidgets[0].transform.localPosition + new Vector3(235 * (k % 3), -190 * Mathf.FloorToInt(k / 3), 0);
                }           
            }
        }
    }

    /// <summary>
    /// Fills one page of ordinary iaGold packages. Returning false tells the scroll controller
    /// there is no data for this cell.
    /// </summary>
    private bool ScrollConutroller_Prepaid_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (lineIndex < 0 || lineIndex >= prePaidItem1s.GetLength(0))
        {
            return false;
        }
        if (itemIndex < 0 || itemIndex >= prePaidItem1s.GetLength(1))
        {
            return false;
        }
        // Page count is the ordinary-package count divided by 6, rounded up, with at least one
        // page. For example 13 packages give 2 + 1 = 3 pages, and 0 packages still give one page
        // whose slots are all hidden.
        int maxColumns = Mathf.Max((int)(CountPerpaidKind_Normal(1) / 6 + (CountPerpaidKind_Normal(1) % 6 == 0 ? 0 : 1)), 1);
        if (dataIndex >= maxColumns)
        {
            return false;
        }
        for (int i = 0; i < prePaidItem1s[lineIndex, itemIndex].itemWidgets.Length; i++)
        {
            // Slot i on page p maps to the (p*6+i)-th ordinary package, counted in table order.
            byte thisIndex = GetNormalIAGoldIndex((dataIndex * 6) + i);
            // When GetNormalIAGoldIndex runs out it returns 255. The prePaidKind lookup then finds
            // no key 256 and gives 0, so the comparison with the table count is what hides the
            // slot.
            if (GetIAGoldData(3, thisIndex) == 0 && thisIndex < Singleton<Data>.Inst.iaGoldData.Count)
            {
                prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].payNum.text = GetPayNumString(thisIndex, 1);
                // A non-zero bonus tag shows "base + bonus" and the tag's text; without a tag only
                // the base amount shows and the bonus sprite is hidden.
                if (GetIAGoldTagData(thisIndex) != 0)
                {
                    prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].getNum.text = GetIAGoldData(2, thisIndex).ToString() + " + " + GetIAGoldData(4, thisIndex);
                    prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].label_Bonus.text = Text.Get(GetIAGoldTagData(thisIndex)); 
                }
                else
                {
                    prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].getNum.text = GetIAGoldData(2, thisIndex).ToString();
                    prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].sprite_Bonus.gameObject.SetActive(false); 
                }
                
                // The widget keeps the zero-based table position, which is the form every
                // GetIAGold* helper expects.
                prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].iagoldData.Id = thisIndex;
                // The icon sprite name is iconName padded to five digits; for example 42 becomes
                // "00042".
                prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].item.sprite_Icon.spriteName = GetIAGoldData_ICON(thisIndex).ToString("00000");

                // With iconForIA 0 the badge stays on until the row's buyFlag bit is set in
                // allPrepaid_flag. Otherwise the badge sprite becomes "cash_feed" plus the
                // two-digit iconForIA, and for iconForIA 10 it is hidden above role level 40.
                if (GetIAGoldIconForIA(thisIndex) == 0)
                    prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].getDouble.gameObject.SetActive(!GetFlag_Google(GetIAGoldBuyFlag(thisIndex)));
                else
                {
                    prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].getDouble.spriteName = "cash_feed" + GetIAGoldIconForIA(thisIndex).ToString("00");
                    if (GetIAGoldIconForIA(thisIndex) == 10 && Singleton<Role>.Inst.roleData.level > 40)
                        prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].getDouble.gameObject.SetActive(false);
                    else
                        prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].getDouble.gameObject.SetActive(!GetFlag_Google(GetIAGoldBuyFlag(thisIndex)));
                }
                
            }
            else
                prePaidItem1s[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
                      
        }
        
        return true;
    }

    /// <summary>
    /// Walks zero-based positions 0 to Count - 1, skips rows with a non-zero prePaidKind, and
    /// returns the position of the order-th ordinary row, or 255 if there are fewer. For example
    /// with prePaidKind values [0, 3, 0, 0], order 0 gives 0, order 1 gives 2, order 2 gives 3 and
    /// order 3 gives 255.
    /// </summary>
    private byte GetNormalIAGoldIndex(int order)
    {
        int cnt = 0;
        for (int k = 0; k < Singleton<Data>.Inst.iaGoldData.Count; k++)
        {
            if (GetIAGoldData(3, (byte)k) != 0) continue;
            if (cnt == order) return (byte)k;
            cnt++;
        }
        return byte.MaxValue;
    }

    /// <summary>
    /// Six widgets (itemPerPage1) per scroll cell.
    /// </summary>
    private class PrepaidItem1
    {
        public PrepaidController[] itemWidgets = new PrepaidController[itemPerPage1];
    }

    private class PrepaidItem2
    {
        public PrepaidController[] itemWidgets = new PrepaidController[itemPerPage2];
    }

    /// <summary>
    /// Same cloning and 235 by 190 grid layout as ScrollConutroller_Prepaid_OnInit, for the mcGold
    /// grid.
    /// </summary>
    private void ScrollConutroller_Prepaid_MyCard_OnInit(GameObject[,] item)
    {        
        prePaidItem2s = new PrepaidItem2[item.GetLength(0), item.GetLength(1)];
        for (int i = 0; i < item.GetLength(0); i++)
        {
            for (int j = 0; j < item.GetLength(1); j++)
            {
                prePaidItem2s[i, j] = new PrepaidItem2();
                for (int k = 0; k < prePaidItem2s[i, j].itemWidgets.Length; k++)
                {
                    if (k == 0)
                    {
                        prePaidItem2s[i, j].itemWidgets[k] = item[i, j].transform.FindChild("Item").GetComponent<PrepaidController>();
                    }
                    else
                    {
                        GameObject dup = (GameObject)GameObject.Instantiate(prePaidItem2s[i, j].itemWidgets[0].gameObject);
                        dup.transform.parent = prePaidItem2s[i, j].itemWidgets[0].transform.parent;
                        dup.transform.localScale = prePaidItem2s[i, j].itemWidgets[0].transform.localScale;
                        prePaidItem2s[i, j].itemWidgets[k] = dup.GetComponent<PrepaidController>();
                    }
                                        
                    prePaidItem2s[i, j].itemWidgets[k].transform.localPosition = prePaidItem2s[i, j].itemWidgets[0].transform.localPosition + new Vector3(235 * (k % 3), -190 * Mathf.FloorToInt(k / 3), 0);
                }
            }
        }        
    }

    /// <summary>
    /// Fills one page from mcGoldList, the mcGold rows whose kind matches btnKind, which UpdateUI
    /// rebuilds before refreshing this scroll view.
    /// </summary>
    private bool ScrollConutroller_Prepaid_MyCard_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (lineIndex < 0 || lineIndex >= prePaidItem2s.GetLength(0))
        {
            return false;
        }
        if (itemIndex < 0 || itemIndex >= prePaidItem2s.GetLength(1))
        {
            return false;
        }
        // Rounds the list length up to whole pages of 6 with no minimum, so an empty list produces
        // no page at all; for example 7 rows give 2 pages.
        int maxColumns = mcGoldList.Count % 6 == 0 ? mcGoldList.Count / 6 : mcGoldList.Count / 6 + 1;
        if (dataIndex >= maxColumns)
        {
            return false;
        }
        for (int i = 0; i < prePaidItem2s[lineIndex, itemIndex].itemWidgets.Length; i++)
        {            
            byte thisIndex = (byte)((dataIndex * 6) + i);
            if (thisIndex < mcGoldList.Count)
            {
                // Converts the row's Id into the zero-based position the GetMCGold* helpers use.
                // Those helpers look up key goldIndex + 1, so this relies on each row's Id
                // matching its dictionary key.
                byte goldIndex = (byte)(mcGoldList[thisIndex].Id - 1);
                prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);                
                prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].payNum.text = GetPayNumString(goldIndex, 2);
                if (GetMCGoldTagData(goldIndex) != 0)
                {
                    prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].getNum.text = GetMCGoldData(2, goldIndex).ToString() + " + " + GetMCGoldData(3, goldIndex);
                    prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].label_Bonus.text = Text.Get(GetMCGoldTagData(goldIndex));
                }
                else
                {
                    prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].getNum.text = GetMCGoldData(2, goldIndex).ToString();
                    prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].sprite_Bonus.gameObject.SetActive(false);
                }

                prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].mcgoldData.Id = goldIndex;
                prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].item.sprite_Icon.spriteName = GetMCGoldData_ICON(goldIndex).ToString("00000");

                // prePaidKind 0 keeps the badge until the row's buyFlag bit is set. Other kinds
                // show a "cash_feed" sprite numbered by iconForMC, and prePaidKind 3 hides it
                // above role level 40.
                if (GetMCGoldPrepaidKind(goldIndex) == 0)
                    prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].getDouble.gameObject.SetActive(!GetFlag_MyCard(GetMCGoldBuyFlag(goldIndex)));
                else
                {
                    prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].getDouble.spriteName = "cash_feed" + GetMCGoldIconForMc(goldIndex).ToString("00");
                    if (GetMCGoldPrepaidKind(goldIndex) == 3 && Singleton<Role>.Inst.roleData.level > 40)
                        prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].getDouble.gameObject.SetActive(false);
                    else
                        prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].getDouble.gameObject.SetActive(!GetFlag_MyCard(GetMCGoldBuyFlag(goldIndex)));
                }
            }
            else
                prePaidItem2s[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);

        }
        return true;
    }

    /// <summary>
    /// Caches the ButtonController under each sub-tab cell's "Item" child; TabSelect colours them
    /// by [line, 0].
    /// </summary>
    private void ScrollConutroller_Prepaid_Sub_OnInit(GameObject[,] item)
    {
        subTags = new ButtonController[item.GetLength(0), item.GetLength(1)];
        for (int i = 0; i < item.GetLength(0); i++)
        {
            for (int j = 0; j < item.GetLength(1); j++)
            {
                subTags[i, j] = item[i, j].transform.FindChild("Item").GetComponent<ButtonController>();                
            }
        }
    }

    /// <summary>
    /// Only data indices 0 to 3 count as sub-tab cells. Each update also recomputes the "bought n /
    /// 6" label for the current payment kind.
    /// </summary>
    private bool ScrollConutroller_Prepaid_Sub_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (lineIndex < 0 || lineIndex >= subTags.GetLength(0))
        {
            return false;
        }
        if (itemIndex < 0 || itemIndex >= subTags.GetLength(1))
        {
            return false;
        }

        // All four sub-tab cells are hidden whatever the index.
        if (dataIndex >= 0 && dataIndex < 4)
        {
            switch (dataIndex)
            {
                case 0:
                    subTags[lineIndex, itemIndex].gameObject.SetActive(false);
                    break;
                case 1:
                    subTags[lineIndex, itemIndex].gameObject.SetActive(false);
                    break;
                case 2:
                    subTags[lineIndex, itemIndex].gameObject.SetActive(false);
                    break;
                case 3:
                    subTags[lineIndex, itemIndex].gameObject.SetActive(false);
                    break;
            }

            // Each branch copies allPrepaid_flag, clears the bits of special packages (prePaidKind
            // 1 upward, read through GetPrePaidFlag) that are set, then counts table rows whose
            // buyFlag bit is still set in the copy. Mathf.Pow(2, n) stands for bit n throughout.
            uint prepaidCount = 0;
            switch (btnKind)
            {
                case VipSwitch.Perpaid_Android:
                case VipSwitch.Perpaid_IOS:
                case VipSwitch.perpaid_HK:
                    // The special-package loop runs once per special row, since the total row
                    // count minus the ordinary count leaves only the rows with a non-zero
                    // prePaidKind.
                    uint tempallPrepaid = allPrepaid_flag;
                    for (int m = 0; m < Singleton<Data>.Inst.iaGoldData.Count - CountPerpaidKind_Normal(1); m++)
                    {
                        if ((allPrepaid_flag | (ushort)Mathf.Pow(2, (float)GetPrePaidFlag(1, m))) == allPrepaid_flag)
                        {
                            tempallPrepaid -= (uint)Mathf.Pow(2, (float)GetPrePaidFlag(1, m));
                        }
                    }
                    for (int i = 0; i < Singleton<Data>.Inst.iaGoldData.Count; i++)
                    {
                        if (((uint)Mathf.Pow(2, (float)GetIAGoldBuyFlag((byte)i)) | tempallPrepaid) == tempallPrepaid)
                        {
                            prepaidCount++;
                        }
                    }
                    break;
                case VipSwitch.Perpaid_MyCard:
                    uint tempallPrepaid1 = allPrepaid_flag;
                    for (int n = 0; n < Singleton<Data>.Inst.mcGoldData.Count - CountPerpaidKind_Normal(2); n++)
                    {
                        if ((allPrepaid_flag | (ushort)Mathf.Pow(2, (float)GetPrePaidFlag(2, n))) == allPrepaid_flag)
                        {
                            tempallPrepaid1 -= (uint)Mathf.Pow(2, (float)GetPrePaidFlag(2, n));
                        }
                    }
                    for (int i = 0; i < GetCountMcGoldKind(btnKind); i++)
                    {
                        if (((uint)Mathf.Pow(2, (float)GetMCGoldBuyFlag((byte)i)) | tempallPrepaid1) == tempallPrepaid1)
                        {
                            prepaidCount++;
                        }
                    }
                    break;
                case VipSwitch.perpaid_Go2Play_MyCard:
                case VipSwitch.perpaid_Go2Play_PayPal:
                    uint tempallPrepaid2 = allPrepaid_flag;
                    for (int m = 0; m < Singleton<Data>.Inst.mcGoldData.Count - CountPerpaidKind_Normal(2, btnKind); m++)
                    {
                        if ((allPrepaid_flag | (ushort)Mathf.Pow(2, (float)GetPrePaidFlag(2, m))) == allPrepaid_flag)
                        {
                            tempallPrepaid2 -= (uint)Mathf.Pow(2, (float)GetPrePaidFlag(2, m));
                        }
                    }
                    for (int i = 0; i < GetCountMcGoldKind(btnKind); i++)
                    {
                        if (((uint)Mathf.Pow(2, (float)GetMCGoldBuyFlag((byte)i)) | tempallPrepaid2) == tempallPrepaid2)
                        {
                            prepaidCount++;
                        }
                    }
                    break;
                case VipSwitch.perpaid_PubGame:
                    uint tempallPrepaid3 = allPrepaid_flag;
                    for (int m = 0; m < Singleton<Data>.Inst.mcGoldData.Count - CountPerpaidKind_Normal(2, btnKind); m++)
                    {
                        if ((allPrepaid_flag | (ushort)Mathf.Pow(2, (float)GetPrePaidFlag(2, m))) == allPrepaid_flag)
                        {
                            tempallPrepaid3 -= (uint)Mathf.Pow(2, (float)GetPrePaidFlag(2, m));
                        }
                    }
                    for (int i = 0; i < GetCountMcGoldKind(btnKind); i++)
                    {
                        if (((uint)Mathf.Pow(2, (float)GetMCGoldBuyFlag((byte)i)) | tempallPrepaid3) == tempallPrepaid3)
                        {
                            prepaidCount++;
                        }
                    }
                    break;
                case VipSwitch.perpaid_CN_MI:
                case VipSwitch.perpaid_CN_IS:
                case VipSwitch.perpaid_CN_DL:
                case VipSwitch.perpaid_CN_360:
                case VipSwitch.perpaid_CN_UC:
                case VipSwitch.perpaid_CN_TYSX:
                case VipSwitch.perpaid_CN_ANFENG:
                case VipSwitch.perpaid_CN_BAIDU:
                case VipSwitch.perpaid_CN_EGAME:
                case VipSwitch.perpaid_CN_TENCENT:
                case VipSwitch.perpaid_CN_07073:
                case VipSwitch.perpaid_CN_LONGYU:
                case VipSwitch.perpaid_CN_HUAWEI:
                    uint tempallPrepaid4 = allPrepaid_flag;
                    for (int m = 0; m < Singleton<Data>.Inst.mcGoldData.Count - CountPerpaidKind_Normal(2, btnKind); m++)
                    {
                        if ((allPrepaid_flag | (ushort)Mathf.Pow(2, (float)GetPrePaidFlag(2, m))) == allPrepaid_flag)
                        {
                            tempallPrepaid4 -= (uint)Mathf.Pow(2, (float)GetPrePaidFlag(2, m));
                        }
                    }
                    for (int i = 0; i < GetCountMcGoldKind(btnKind); i++)
                    {
                        if (((uint)Mathf.Pow(2, (float)GetMCGoldBuyFlag((byte)i)) | tempallPrepaid4) == tempallPrepaid4)
                        {
                            prepaidCount++;
                        }
                    }
                    break;
            }

            // Capped at 6 to match the page size shown after the slash.
            if (prepaidCount > 6)
                prepaidCount = 6;

            // The label is rewritten on every cell update, so the last of the four cell refreshes
            // sets it; with btnKind None it keeps its old text.
            if ((byte)btnKind != (byte)VipSwitch.None) label_SubCount.text = Text.Get(50559u) + string.Format("{0} / 6", prepaidCount);

            return true;
        }        
        
        return false;
    }

    /// <summary>
    /// Caches the VipDataController on each VIP page cell.
    /// </summary>
    private void ScrollController_Vip_OnInit(GameObject[,] items)
    {
        vipPages = new VipDataController[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                vipPages[i, j] = items[i, j].GetComponent<VipDataController>();
            }
        }
    }

    /// <summary>
    /// Page dataIndex shows VIP level dataIndex + 1, so level 0 has no page, and paging stops at
    /// the first level missing from vipData. Bit i of vipfreeFlag marks the free reward of level i
    /// as claimed, and bit i of vippointFlag marks that level's exclusive item as bought.
    /// </summary>
    private bool ScrollController_Vip_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (lineIndex < 0 || lineIndex >= vipPages.GetLength(0))
        {
            return false;
        }
        if (itemIndex < 0 || itemIndex >= vipPages.GetLength(1))
        {
            return false;
        }
        // For example dataIndex 0 shows level 1 and dataIndex 4 shows level 5.
        ushort i = (ushort)(dataIndex + 1);
        if (!Singleton<Data>.Inst.vipData.ContainsKey(i))
        {
            return false;
        }
        vipPages[lineIndex, itemIndex].label_VipLv.text = string.Format(Text.Get(400u), i.ToString());
        vipPages[lineIndex, itemIndex].label_VipBuyReward.text = Text.Get(50502u);
        vipPages[lineIndex, itemIndex].label_VipGetReward.text = Text.Get(50501u);
        vipPages[lineIndex, itemIndex].label_Detail.text = Text.Get(Singleton<Data>.Inst.vipData[i].description);
        vipPages[lineIndex, itemIndex].label_Buy.text = Singleton<Data>.Inst.vipData[i].uniqueGoodsprice.ToString();
        vipPages[lineIndex, itemIndex].label_BuyUnForSell.text = Singleton<Data>.Inst.vipData[i].uniqueGoodspriceForShow.ToString();
        vipPages[lineIndex, itemIndex].label_Get.text = Text.Get(636u);
        vipPages[lineIndex, itemIndex].label_NotBuy.text = string.Format(Text.Get(398u), i.ToString());
        vipPages[lineIndex, itemIndex].label_NotGet.text = string.Format(Text.Get(399u), i.ToString());
        vipPages[lineIndex, itemIndex].GetBtn.index = i;
        vipPages[lineIndex, itemIndex].BuyBtn.index = i;

        // Rescans every level from 1 to Count - 1 on each page update. The dot is on if any level
        // the player has reached still has its vipfreeFlag bit clear; for example VIP 3 with bits
        // 1 and 2 set turns it on for level 3.
        redDot_VipReward = false;
        for (int j = 1; j < Singleton<Data>.Inst.vipData.Count; j++)
        {
            if (Singleton<Role>.Inst.roleData.vip >= j && (Singleton<Item>.Inst.vipfreeFlag | (uint)Mathf.Pow(2, j)) != Singleton<Item>.Inst.vipfreeFlag)
            {
                redDot_VipReward = true;
            }
        }
        // Levels above the player's VIP show both "not reached" labels and no buttons. At reached
        // levels each button shows only while its flag bit is clear.
        if (Singleton<Role>.Inst.roleData.vip >= i)
        {
            //可領獎
            if ((Singleton<Item>.Inst.vipfreeFlag | (uint)Mathf.Pow(2, (i))) != Singleton<Item>.Inst.vipfreeFlag)
            {
                vipPages[lineIndex, itemIndex].GetBtn.gameObject.SetActive(true);
                vipPages[lineIndex, itemIndex].label_NotGet.gameObject.SetActive(false);
            }
            //已領獎
            else
            {
                vipPages[lineIndex, itemIndex].GetBtn.gameObject.SetActive(false);
                vipPages[lineIndex, itemIndex].label_NotGet.gameObject.SetActive(true);
                vipPages[lineIndex, itemIndex].label_NotGet.text = Text.Get(50305u);
            }
            //未解鎖
            if ((Singleton<Item>.Inst.vippointFlag | (uint)Mathf.Pow(2, (i))) != Singleton<Item>.Inst.vippointFlag)
            {
                // Exclusive item not bought yet, so the buy button is offered and the notice label
                // hidden.
                vipPages[lineIndex, itemIndex].BuyBtn.gameObject.SetActive(true);
                vipPages[lineIndex, itemIndex].label_NotBuy.gameObject.SetActive(false);                
            }
            //已解鎖
            else
            {
                vipPages[lineIndex, itemIndex].BuyBtn.gameObject.SetActive(false);
                vipPages[lineIndex, itemIndex].label_NotBuy.gameObject.SetActive(true);
                vipPages[lineIndex, itemIndex].label_NotBuy.text = Text.Get(50577u);
            }
        }
        else
        {
            vipPages[lineIndex, itemIndex].GetBtn.gameObject.SetActive(false);
            vipPages[lineIndex, itemIndex].BuyBtn.gameObject.SetActive(false);
            vipPages[lineIndex, itemIndex].label_NotBuy.gameObject.SetActive(true);
            vipPages[lineIndex, itemIndex].label_NotGet.gameObject.SetActive(true);
        }
        ushort num;
        
        //獨家販售
        num = Singleton<Data>.Inst.vipData[i].uniqueGoods;
        ItemData item;
        // The exclusive item goes through itemData; a missing table or id leaves the widget in its
        // empty state.
        if (Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.TryGetValue(num, out item))
        {
            RewardData reward2 = new RewardData(EReward.Item, item.Id, 1u);
            vipPages[lineIndex, itemIndex].goodsitem.UpdateWidget(false, reward2, new EventDelegate(this.ItemHint_OnClick), reward2);
        }
        else
        {
            vipPages[lineIndex, itemIndex].goodsitem.UpdateWidget(true);
        }
        
        //VIP獎勵
        num = Singleton<Data>.Inst.vipData[i].uniqueReward;
        LuckyBagData luckybag;
        // The reward item's first effect kind is read as a luckyBagData key, and that bag's first
        // four rewards fill the page. When the bag is missing all four widgets are emptied.
        if (Singleton<Data>.Inst.itemData != null && Singleton<Data>.Inst.itemData.TryGetValue(num, out item))
        {
            if (Singleton<Data>.Inst.luckyBagData != null && Singleton<Data>.Inst.luckyBagData.TryGetValue(item.effects[0].kind, out luckybag))
            {
                for (int k = 0; k < 4; k++)
                {
                    vipPages[lineIndex, itemIndex].items[k].UpdateWidget(false, luckybag.rewards[k], new EventDelegate(this.ItemHint_OnClick), luckybag.rewards[k]);
                }
            }
            else
            {
                for (int k = 0; k < 4; k++)
                {
                    vipPages[lineIndex, itemIndex].items[k].UpdateWidget(true);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Sets up the growth-card buttons and stage labels once. Each stage label shows its level, i *
    /// 10 + 30, so label 0 reads 30 and label 3 reads 60.
    /// </summary>
    private void Pinnacle_Init()
    {
        pinnacle_Left.index = (uint)VipSwitch.Pinnacle_Left;
        pinnacle_Right.index = (uint)VipSwitch.Pinnacle_Right;

        collider_pinnacle_Left = pinnacle_Left.gameObject.GetComponent<BoxCollider>();
        collider_pinnacle_Right = pinnacle_Right.gameObject.GetComponent<BoxCollider>();

        for (int i = 0; i < label_PinnacleComplete.Length; i++)
        {
            label_PinnacleComplete[i].text = (i * 10 + Pinnacle_StartLV).ToString();
        }
        
        for (int i = 0; i < label_PinnacleComplete_GetNum.Length; i++)
        {
            // Gold per stage comes from GetIAGoldData kind 5, which picks the i-th stage field of
            // the eternal card row.
            label_PinnacleComplete_GetNum[i].text = string.Format(Text.Get(50563u), GetIAGoldData(5, (byte)i));
        }
    }

    /// <summary>
    /// Caches each tab's trigger, name label and background sprite by child name. The trigger and
    /// the sprite both sit on "Sprite_BG".
    /// </summary>
    private void TabController_OnInit(GameObject[,] items)
    {
        tabActivityItem = new TabActivityItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                tabActivityItem[i, j] = new TabActivityItem();
                tabActivityItem[i, j].EventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                tabActivityItem[i, j].Label_ActivityName = items[i, j].transform.FindChild("Label_ActivityName").GetComponent<UILabel>();
                tabActivityItem[i, j].Sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Shows tab dataIndex, using the chosen colours when it is pressSubTabIdx, and stores the
    /// index in triggerInfo for PaperTab_OnClick.
    /// </summary>
    private bool TabController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= showActivityTab.Count)
        {
            return false;
        }
        VNewsPageData pageData = showActivityTab[dataIndex];
        tabActivityItem[lineIndex, itemIndex].Label_ActivityName.text = Text.Get(pageData.tabName);
        if (dataIndex == pressSubTabIdx)
        {
            tabActivityItem[lineIndex, itemIndex].Label_ActivityName.color = Consts.Unity_Color_TextChoose;
            tabActivityItem[lineIndex, itemIndex].Sprite_BG.color = Consts.Unity_Color_TagChoose;
        }
        else
        {
            tabActivityItem[lineIndex, itemIndex].Label_ActivityName.color = Consts.Unity_Color_TextNotChoose;
            tabActivityItem[lineIndex, itemIndex].Sprite_BG.color = Consts.Unity_Color_TagNotChoose;
        }
        // Boxed as an int; PaperTab_OnClick unboxes it with an int cast, so the type has to stay
        // int.
        tabActivityItem[lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
        return true;
    }

    /// <summary>
    /// Caches each carousel page and its four reward widgets.
    /// </summary>
    private void activityRewardController_OnInit(GameObject[,] items)
    {
        activityRewardItem = new ActivityRewardItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                activityRewardItem[i, j] = new ActivityRewardItem();
                activityRewardItem[i, j].ItemObj = items[i, j];
                for (int k = 0; k < activityRewardItem[i, j].itemWidget_Rewards.Length; k++)
                {
                    activityRewardItem[i, j].itemWidget_Rewards[k] = items[i, j].transform.FindChild("ItemWidget_Reward_" + (k + 1).ToString()).GetComponent<UIItemController>();
                }
            }
        }
    }

    /// <summary>
    /// Fills tier dataIndex from its lucky bag; if the bag id is not in luckyBagData the widgets
    /// keep their previous content.
    /// </summary>
    private bool activityRewardController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= showLuckyBag.Count)
        {
            return false;
        }
        VNewsData.SavePointData saveData = showLuckyBag[dataIndex];
        if (Singleton<Data>.Inst.luckyBagData.ContainsKey(saveData.luckyBadId))
        {
            LuckyBagData luckybag = Singleton<Data>.Inst.luckyBagData[saveData.luckyBadId];
            for (int k = 0; k < activityRewardItem[lineIndex, itemIndex].itemWidget_Rewards.Length; k++)
            {
                activityRewardItem[lineIndex, itemIndex].itemWidget_Rewards[k].UpdateWidget(true, luckybag.rewards[k], new EventDelegate(this.Reward_OnClick), luckybag.rewards[k]);
            }
        }
        // Tagging the page object with its tier index is how rewardOnCenter knows which tier is
        // centred.
        activityRewardItem[lineIndex, itemIndex].ItemObj.name = dataIndex.ToString();
        return true;
    }

    /// <summary>
    /// Parses the centred page's name back into a tier index and shows that tier. Empty,
    /// non-numeric, negative or out-of-range names are ignored.
    /// </summary>
    private void rewardOnCenter(GameObject centeredObject)
    {
        int idx = 0;
        if (string.IsNullOrEmpty(centeredObject.name) || !int.TryParse(centeredObject.name, out idx) || idx < 0)
        {
            return;
        }
        if (idx >= showLuckyBag.Count)
        {
            return;
        }
        SetLuckyBag(idx);
    }

    /// <summary>
    /// Rebuilds the growth-card panel from the eternal-card mcGold row and the redDot_Pinnacle
    /// flag. All stage ticks are hidden first and then re-shown for claimed stages.
    /// </summary>
    private void Pinnacle_Update()
    {
        for (int k = 0; k < sprite_PinnacleComplete.Length; k++)
        {
            sprite_PinnacleComplete[k].gameObject.SetActive(false);
        }
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            // Only mcGold rows whose kind is 4 or 27 are considered.
            if (kvp.Value.kind != 4 && kvp.Value.kind != 27) continue;                

            if (kvp.Value.prePaidKind == (byte)PrepaidKind.EternalCard)
            {
                //觀看的Flag==付過的Flag才會是已購買                
                pinnacle_Left.gameObject.SetActive(true);
                label_ShowCanBuyPinnacle.gameObject.SetActive(true);
                redDot_Pinnacle = false;
            
                // Bought when the row's buyFlag bit is set in allPrepaid_flag: the claim button
                // replaces the buy button.
                if ((allPrepaid_flag | (uint)Mathf.Pow(2, kvp.Value.buyFlag)) == allPrepaid_flag)
                {
                    pinnacle_Right.gameObject.SetActive(true);
                    pinnacle_Left.gameObject.SetActive(false);
                    label_ShowCanBuyPinnacle.gameObject.SetActive(false);

                    //領取獎勵
                    for (int a = 0; a < 7; a++)
                    {
                        // The loop stops at the first unclaimed stage. It writes that stage's
                        // level into the caption and enables the button with index Pinnacle_Get,
                        // unless the player is below that level. For example with stages 0 and 1
                        // claimed and role level 45, stages 0 and 1 get ticks and stage 2 (level
                        // 50) shows greyed out with no red dot.
                        pinnacle_Right.sprite_BG.color = Color.gray;
                        collider_pinnacle_Right.enabled = false;
                        if ((growUpFlag | (uint)Mathf.Pow(2, a)) != growUpFlag)
                        {
                            pinnacle_Right.label_Caption.text = string.Format(Text.Get(50564u), Pinnacle_StartLV + 10 * a);
                            collider_pinnacle_Right.enabled = true;
                            pinnacle_Right.sprite_BG.color = Color.white;
                            pinnacle_Right.index = (uint)VipSwitch.Pinnacle_Get;
                            redDot_Pinnacle = true;

                            if (Singleton<Role>.Inst.roleData.level < (Pinnacle_StartLV + 10 * a))
                            {
                                collider_pinnacle_Right.enabled = false;
                                pinnacle_Right.sprite_BG.color = Color.gray;
                                redDot_Pinnacle = false;
                            }
                            
                            break;
                        }
                        // Reached only for claimed stages, so each claimed stage before the first
                        // gap gets its tick.
                        sprite_PinnacleComplete[a].gameObject.SetActive(true);
                        //達階級七
                        if ((growUpFlag | (uint)Mathf.Pow(2, 6)) == growUpFlag)
                        {
                            pinnacle_Right.label_Caption.text = Text.Get(50566u);
                            pinnacle_Right.sprite_BG.color = Color.red;
                        }
                    }
                }
                //未購買(領取獎售價)
                else
                {
                    // Not bought: players at level 40 or below see the price on the buy button and
                    // a greyed claim button, while higher levels see neither button.
                    if (Singleton<Role>.Inst.roleData.level <= 40)
                    {
                        pinnacle_Left.label_Caption.text = Text.Get(50618u) + " " + kvp.Value.price;
                        collider_pinnacle_Left.enabled = true;
                        pinnacle_Left.sprite_BG.color = Color.white;
                        pinnacle_Right.label_Caption.text = Text.Get(50565u);
                        pinnacle_Right.sprite_BG.color = Color.gray;
                        collider_pinnacle_Right.enabled = false;
                    }
                    else
                    {
                        pinnacle_Left.gameObject.SetActive(false);
                        pinnacle_Right.gameObject.SetActive(false);
                    }
                }                
            }
        }

        // The heading text is fixed and the secondary label is always hidden.
        label_PinnacleTop.text = Text.Get(59060u);
        label_PinnacleMin.gameObject.SetActive(false);
    }

    private void Monthly_Init()
    {
        Monthly_Left.index = (uint)VipSwitch.Monthly_Left;
        Monthly_Right.index = (uint)VipSwitch.Monthly_Right;

        collider_Monthly_Left = Monthly_Left.gameObject.GetComponent<BoxCollider>();
        collider_Monthly_Right = Monthly_Right.gameObject.GetComponent<BoxCollider>();        
    }

    /// <summary>
    /// Rebuilds both monthly-card buttons from allPrepaid_flag and the monthly and thanksCard claim
    /// states. redDot_Monthly is cleared first and set again by either card with a reward waiting.
    /// </summary>
    private void Monthly_Update()
    {
        redDot_Monthly = false;
        sprite_Bouns_Monthly.gameObject.SetActive(true);
        sprite_Bouns_Thanks.gameObject.SetActive(true);
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Value.kind != 4 && kvp.Value.kind != 27) continue;

            // Rows are told apart by prePaidKind, so each card's button state comes from its own
            // row.
            if (kvp.Value.prePaidKind == (byte)(int)MonthlyType.cumulativeCard)
            {
                //觀看的Flag==付過的Flag才會是已購買
                if ((allPrepaid_flag | (ushort)Mathf.Pow(2, kvp.Value.buyFlag)) == allPrepaid_flag)
                {
                    // Only a bought card shows its expiry date, built from the stored year offset
                    // plus 2000.
                    label_MonthlyDeadLine.gameObject.SetActive(true);
                    label_MonthlyDeadLine.text = string.Format(Text.Get(50627u), (monthly_Year + 2000), monthly_Month.ToString("00"), monthly_Day.ToString("00"));

                    //獎勵未領取
                    if (monthly == 1)
                    {
                        // Ready to collect: the button turns into a claim with index
                        // Monthly_Left_Get, which UpdateUI sends as a claim packet.
                        Monthly_Left.label_Caption.text = Text.Get(636u);
                        Monthly_Left.sprite_BG.color = Color.white;
                        collider_Monthly_Left.enabled = true;
                        Monthly_Left.index = (uint)VipSwitch.Monthly_Left_Get;

                        redDot_Monthly = true;
                    }
                    //df值、已領取
                    else
                    {
                        Monthly_Left.label_Caption.text = Text.Get(50305u);
                        Monthly_Left.sprite_BG.color = Color.gray;
                        collider_Monthly_Left.enabled = false;
                    }
                }
                else
                {
                    label_MonthlyDeadLine.gameObject.SetActive(false);
                    Monthly_Left.index = (uint)VipSwitch.Monthly_Left;
                    Monthly_Left.label_Caption.text = Text.Get(50618u) + " " + kvp.Value.price;
                    collider_Monthly_Left.enabled = true;
                    Monthly_Left.sprite_BG.color = Color.white;
                }
            }
            else if (kvp.Value.prePaidKind == (byte)(int)MonthlyType.thankFortheCard)
            {
                //觀看的Flag==付過的Flag才會是已購買
                if ((allPrepaid_flag | (ushort)Mathf.Pow(2, kvp.Value.buyFlag)) == allPrepaid_flag)
                {
                    //獎勵未領取
                    if (thanksCard == 1)
                    {
                        Monthly_Right.label_Caption.text = Text.Get(636u);
                        Monthly_Right.sprite_BG.color = Color.white;
                        collider_Monthly_Right.enabled = true;
                        Monthly_Right.index = (uint)VipSwitch.Monthly_Right_Get;

                        redDot_Monthly = true;
                    }
                    //df值、已領取
                    else
                    {
                        Monthly_Right.label_Caption.text = Text.Get(50305u);
                        Monthly_Right.sprite_BG.color = Color.gray;
                        collider_Monthly_Right.enabled = false;
                    }
                }
                else
                {
                    Monthly_Right.index = (uint)VipSwitch.Monthly_Right;
                    Monthly_Right.label_Caption.text = Text.Get(50618u) + " " + kvp.Value.price;
                    collider_Monthly_Right.enabled = true;
                    Monthly_Right.sprite_BG.color = Color.white;
                }
            }
        }
        
        //月卡每日
        label_Monthly_Left_Detail.text = Text.Get(59059u);
        //enjoykit套組
        label_Monthly_Right_Detail.text = Text.Get(59058u);
    }
        
    /// <summary>
    /// Optional parameters in order: starting tab as a boxed byte (default is the red-dot tab), a
    /// CloseVIPCallback, the VIP level to open as a boxed byte (default is the first claimable
    /// level), and switchRule as a bool. These are unboxed with exact casts, so a boxed int in a
    /// byte position throws InvalidCastException.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {        
        TextureManager.Load("Cash_31012", texture_PinnacleBG);

        // Asks the server for the prepaid state; the answer reaches SetVipStage, which refreshes
        // the window again.
        ClientSocket.Send((byte)2, (byte)45, true);
        Singleton<PluginManager>.Inst.InitCashFlow();

        btnKind = (VipSwitch)(paramList.Length >= 1 ? (byte)paramList[0] : (byte)GetRedDotIndex);
        closeCallback = (paramList.Length >= 2) ? (CloseVIPCallback)paramList[1] : null;
        openToVipLv = (paramList.Length >= 3) ? (byte)paramList[2] : GetFreeRewardVip();
        switchRule = paramList.Length >= 4 ? (bool)paramList[3] : true;

        // A player with neither monthly card and no higher-priority red dot is sent to the Monthly
        // tab, as long as switchRule allows it.
        if (!IsBuyMonthlyOrThankCard() && GetRedDotIndex == VipSwitch.SavePointActivity && switchRule) btnKind = VipSwitch.Monthly;

        // Outside open beta only the VIP pages are reachable: btnKind is forced to Vip and every
        // tab button is hidden.
        if(!Singleton<Role>.Inst.appOpenBeta)
        {
            btnKind = VipSwitch.Vip;
            tag_Prepaid.gameObject.SetActive(false);
            tag_Vip.gameObject.SetActive(false);
            tag_Monthly.gameObject.SetActive(false);
            tag_Pinnacle.gameObject.SetActive(false);
            tag_SavePointActivity.gameObject.SetActive(false);
        }

        // The first refresh runs with the cached flags; the queries sent here and below update
        // them when the replies arrive.
        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);

        Singleton<Item>.Inst.Send_QueryVipInfo();
    }

    /// <summary>
    /// Every frame, updates the page dots and the left and right arrows for the active tab; tabs
    /// without arrows hide both.
    /// </summary>
    private void Update()
    {
        if (pagePoint.gameObject.activeSelf)
        {
            int totalPointCount = 0;
            switch(btnKind)
            {
                case VipSwitch.SavePointActivity:
                    totalPointCount = showLuckyBag.Count;
                    pagePoint.Set_Info(totalPointCount, (int)activityRewardController.dataIndex.x);
                    break;
            }
        }

        // VIP has one page per level above 0, hence Count - 1 dots.
        if (pagePoint_Vip.gameObject.activeSelf)
        {
            switch (btnKind)
            {
                case VipSwitch.Vip:
                    pagePoint_Vip.Set_Info(Singleton<Data>.Inst.vipData.Count - 1, (int)scrollController_Vip.dataIndex.x);
                    break;
            }
        }

        if (btnKind == VipSwitch.Vip ||
            btnKind == VipSwitch.Perpaid_Android ||
            btnKind == VipSwitch.perpaid_HK ||
            btnKind == VipSwitch.Perpaid_IOS ||
            btnKind == VipSwitch.Perpaid_MyCard)
        {
            int maxLine = 0; 
            switch (btnKind)
            {
                case VipSwitch.Vip:                
                    maxLine = Singleton<Data>.Inst.vipData.Count;
                    // Page p shows level p + 1, so the right arrow shows until the last level's
                    // page is reached.
                    sprite_R.gameObject.SetActive((int)(scrollController_Vip.dataIndex.x + 1) < maxLine - 1);
                    sprite_L.gameObject.SetActive((int)scrollController_Vip.dataIndex.x > 0);
                    break;
                case VipSwitch.Perpaid_Android:
                case VipSwitch.Perpaid_IOS:
                case VipSwitch.perpaid_HK:
                    // Pages are the ordinary package count divided by 6, rounded up. For example 8
                    // packages give 2 pages, with the right arrow only on page 0 and the left
                    // arrow only on page 1.
                    maxLine = CountPerpaidKind_Normal((byte)PrepaidCount.iaGoldWithout) / 6 + (CountPerpaidKind_Normal((byte)PrepaidCount.iaGoldWithout) % 6 == 0 ? 0 : 1);//預付款:6是每頁限制
                    sprite_R.gameObject.SetActive((int)scrollController_Prepaid.dataIndex.x < maxLine - 1);
                    sprite_L.gameObject.SetActive((int)scrollController_Prepaid.dataIndex.x > 0);
                    break;
                case VipSwitch.Perpaid_MyCard:
                    maxLine = CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude) / 6 + (CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude) % 6 == 0 ? 0 : 1);//預付款:6是每頁限制                
                    sprite_R.gameObject.SetActive((int)scrollController_Prepaid_MyCard.dataIndex.x < maxLine - 1);
                    sprite_L.gameObject.SetActive((int)scrollController_Prepaid_MyCard.dataIndex.x > 0);
                    break;
                case VipSwitch.perpaid_Go2Play_MyCard:
                case VipSwitch.perpaid_Go2Play_PayPal:
                    maxLine = CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude) / 6 + (CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude, btnKind) % 6 == 0 ? 0 : 1);//預付款:6是每頁限制                
                    sprite_R.gameObject.SetActive((int)scrollController_Prepaid_MyCard.dataIndex.x < maxLine - 1);
                    sprite_L.gameObject.SetActive((int)scrollController_Prepaid_MyCard.dataIndex.x > 0);
                    break;
            }
        }
        else
        {
            sprite_R.gameObject.SetActive(false);
            sprite_L.gameObject.SetActive(false);
        }
    }
        
    /// <summary>
    /// Works out the target and moves the active scroll view one page right.
    /// </summary>
    public void Right_OnClick()
    {
        int idx = 0;
        switch (btnKind)
        {
            case VipSwitch.Vip:                
                // ChangeOpenVipLv(lv) opens page lv - 1, and the current page p shows level p + 1.
                // So asking for level p + 2 moves to page p + 1, and on the last page the level
                // stays p + 1 and the view does not move.
                idx = (int)scrollController_Vip.dataIndex.x + 1;
                if ((int)scrollController_Vip.dataIndex.x + 1 < Singleton<Data>.Inst.vipData.Count)
                {
                    idx += 1;
                }
                break;
            case VipSwitch.Perpaid_Android:
            case VipSwitch.Perpaid_IOS:
            case VipSwitch.perpaid_HK:
                idx = (int)scrollController_Prepaid.dataIndex.x;
                if ((int)scrollController_Prepaid.dataIndex.x < CountPerpaidKind_Normal((byte)PrepaidCount.iaGoldWithout) / 6 + (CountPerpaidKind_Normal((byte)PrepaidCount.iaGoldWithout) % 6 == 0 ? 0 : 1))//預付款:6是每頁限制
                    idx += 1;
                break;
            case VipSwitch.Perpaid_MyCard:
                idx = (int)scrollController_Prepaid_MyCard.dataIndex.x;
                if ((int)scrollController_Prepaid_MyCard.dataIndex.x < CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude) / 6 + (CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude) % 6 == 0 ? 0 : 1))//預付款:6是每頁限制
                    idx += 1;
                break;
            case VipSwitch.perpaid_Go2Play_MyCard:
            case VipSwitch.perpaid_Go2Play_PayPal:
                idx = (int)scrollController_Prepaid_MyCard.dataIndex.x;
                if ((int)scrollController_Prepaid_MyCard.dataIndex.x < CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude, btnKind) / 6 + (CountPerpaidKind_Normal((byte)PrepaidCount.mcGoldInclude, btnKind) % 6 == 0 ? 0 : 1))//預付款:6是每頁限制
                    idx += 1;
                break;
        }

        switch (btnKind)
        {
            case VipSwitch.Vip:                
                ChangeOpenVipLv((byte)idx);
                break;
            case VipSwitch.Perpaid_Android:
            case VipSwitch.Perpaid_IOS:
            case VipSwitch.perpaid_HK:
                ChangePerpaid(btnKind, (byte)idx);
                break;
            case VipSwitch.Perpaid_MyCard:
                ChangePerpaid(btnKind, (byte)idx);
                break;
        }
    }

    /// <summary>
    /// Moves the active scroll view one page left.
    /// </summary>
    public void Left_OnClick()
    {
        int idx = 0;
        switch (btnKind)
        {
            case VipSwitch.Vip:                
                // Asking for level p opens page p - 1. On page 0 the level is 0, which
                // ChangeOpenVipLv ignores, so the view stays put.
                idx = Mathf.Max(0, (int)scrollController_Vip.dataIndex.x);
                break;
            case VipSwitch.Perpaid_Android:
            case VipSwitch.Perpaid_IOS:
            case VipSwitch.perpaid_HK:
                idx = Mathf.Max(0, (int)scrollController_Prepaid.dataIndex.x - 1);
                break;
            case VipSwitch.Perpaid_MyCard:
                idx = Mathf.Max(0, (int)scrollController_Prepaid_MyCard.dataIndex.x - 1);
                break;
        }

        switch (btnKind)
        {
            case VipSwitch.Vip:                
                ChangeOpenVipLv((byte)idx);
                break;
            case VipSwitch.Perpaid_Android:
            case VipSwitch.Perpaid_IOS:
            case VipSwitch.perpaid_HK:
                ChangePerpaid(btnKind, (byte)idx);
                break;
            case VipSwitch.Perpaid_MyCard:
                ChangePerpaid(btnKind, (byte)idx);
                break;
        }
    }

    /// <summary>
    /// True if either monthly card row in either table has its purchase bit set in allPrepaid_flag.
    /// </summary>
    private bool IsBuyMonthlyOrThankCard()
    {
        for (int i = 0; i < Singleton<Data>.Inst.iaGoldData.Count; i++)
        {
            // Rows are read as keys 1 to Count, so the table keys need to be contiguous from 1; a
            // gap makes the dictionary indexer throw KeyNotFoundException.
            if (Singleton<Data>.Inst.iaGoldData[(byte)(i + 1)].prePaidKind != (byte)PrepaidKind.CumulativeCard &&
                Singleton<Data>.Inst.iaGoldData[(byte)(i + 1)].prePaidKind != (byte)PrepaidKind.ThanksCard)
            {
                continue;
            }

            if ((allPrepaid_flag | (ushort)Mathf.Pow(2, Singleton<Data>.Inst.iaGoldData[(byte)(i + 1)].buyFlag)) == allPrepaid_flag)
            {
                return true;
            }
        }

        for (int i = 0; i < Singleton<Data>.Inst.mcGoldData.Count; i++)
        {
            if (Singleton<Data>.Inst.mcGoldData[(byte)(i + 1)].prePaidKind != (byte)PrepaidKind.CumulativeCard &&
                Singleton<Data>.Inst.mcGoldData[(byte)(i + 1)].prePaidKind != (byte)PrepaidKind.ThanksCard)
            {
                continue;
            }

            if ((allPrepaid_flag | (ushort)Mathf.Pow(2, i)) == allPrepaid_flag)
            {
                return true;
            }
        }

        return false;
    }
        
    /// <summary>
    /// Central refresh. Every scroll list and both card panels are rebuilt before the btnKind
    /// switch, so panels that are not active are also current. The refresh argument only decides
    /// whether the VIP page jumps to openToVipLv.
    /// </summary>
    public void UpdateUI(bool refresh = true)
    {        
        // Must come first: the MyCard grid refresh, the Update arrows and the mcGoldInclude counts
        // all read mcGoldList.
        SetMcGoldList(btnKind);

        scrollController_Vip.Refresh();
        scrollController_Prepaid.Refresh();
        scrollController_Prepaid_MyCard.Refresh();

        scrollController_Prepaid_Sub.Refresh();

        // Both card updates run before the red-dot sprites are set further down, because they
        // recompute redDot_Monthly and redDot_Pinnacle.
        Monthly_Update();

        Pinnacle_Update();

        pagePoint.gameObject.SetActive(false);
        pagePoint_Vip.gameObject.SetActive(false);

        label_NowCashCount.text = Singleton<Role>.Inst.roleData.cash.ToString();

        // Colours the tabs from btnKind before action kinds are cleared, so a purchase or claim
        // click still highlights its own tab.
        TabSelect(btnKind);

        // View kinds switch panels. Action kinds do not switch panels; they start a purchase or
        // send a claim and leave the current panels as they are.
        switch (btnKind)
        {
            case VipSwitch.Perpaid_Android:
            case VipSwitch.Perpaid_IOS:
            case VipSwitch.perpaid_HK:
                panel_Vip.gameObject.SetActive(false);
                panel_Prepaid_Sub.gameObject.SetActive(true);
                panel_Prepaid.gameObject.SetActive(true);
                panel_Prepaid_MyCard.gameObject.SetActive(false);
                panel_Pinnacle.gameObject.SetActive(false);
                panel_Monthly.gameObject.SetActive(false);
                panel_SavePointActivity.gameObject.SetActive(false);
                break;
            case VipSwitch.Perpaid_MyCard:
            case VipSwitch.perpaid_HK_Weixin:
            case VipSwitch.perpaid_Go2Play_MyCard:  
            case VipSwitch.perpaid_Go2Play_PayPal:
            case VipSwitch.perpaid_PubGame:
            case VipSwitch.perpaid_CN_MI:
            case VipSwitch.perpaid_CN_IS:
            case VipSwitch.perpaid_CN_DL:
            case VipSwitch.perpaid_CN_360:
            case VipSwitch.perpaid_CN_UC:
            case VipSwitch.perpaid_CN_TYSX:
            case VipSwitch.perpaid_CN_ANFENG:
            case VipSwitch.perpaid_CN_BAIDU:
            case VipSwitch.perpaid_CN_EGAME:
            case VipSwitch.perpaid_CN_TENCENT:
            case VipSwitch.perpaid_CN_07073:
            case VipSwitch.perpaid_CN_LONGYU:
            case VipSwitch.perpaid_CN_HUAWEI:
                panel_Vip.gameObject.SetActive(false);
                panel_Prepaid_Sub.gameObject.SetActive(true);
                panel_Prepaid.gameObject.SetActive(false);
                panel_Prepaid_MyCard.gameObject.SetActive(true);
                panel_Pinnacle.gameObject.SetActive(false);
                panel_Monthly.gameObject.SetActive(false);
                panel_SavePointActivity.gameObject.SetActive(false);
                break;
            case VipSwitch.Vip:
                panel_Vip.gameObject.SetActive(true);
                panel_Prepaid_Sub.gameObject.SetActive(false);
                panel_Prepaid.gameObject.SetActive(false);
                panel_Prepaid_MyCard.gameObject.SetActive(false);
                panel_Pinnacle.gameObject.SetActive(false);
                panel_Monthly.gameObject.SetActive(false);
                panel_SavePointActivity.gameObject.SetActive(false);
                pagePoint_Vip.gameObject.SetActive(true);
                break;
            case VipSwitch.Pinnacle:
                panel_Vip.gameObject.SetActive(false);
                panel_Prepaid_Sub.gameObject.SetActive(false);
                panel_Prepaid.gameObject.SetActive(false);
                panel_Prepaid_MyCard.gameObject.SetActive(false);
                panel_Pinnacle.gameObject.SetActive(true);
                panel_Monthly.gameObject.SetActive(false);
                panel_SavePointActivity.gameObject.SetActive(false);
                break;
            // Starts the growth-card purchase when the role level is 50 or below and no payment is
            // pending. btnKind then becomes Perpaid_MyCard, which the reset below leaves alone, so
            // the next refresh opens that grid.
            case VipSwitch.Pinnacle_Left:
                if (Singleton<Role>.Inst.roleData.level <= 50 && bool_BuyPurchase)
                {
                    // Arguments are the price, the gold amount followed by a text suffix, and the
                    // name of the server the player logged in to.
                    CashFlowManage.BuyMyCardItem(GetMCGoldPrice(GetMCGoldId((byte)PrepaidKind.EternalCard)).ToString(), GetMCGoldData(4, GetMCGoldId((byte)PrepaidKind.EternalCard)).ToString() + Text.Get(846u), Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].name);
                    btnKind = VipSwitch.Perpaid_MyCard;
                }
                break;
            case VipSwitch.Pinnacle_Get:
                // Claims the first unclaimed growth stage, but only when bit 9 of allPrepaid_flag
                // is set and GetFirstStage_GrowUp is not 0. The packet is [eternal card Id, stage
                // number from 1 to 7] on message 2/46, answered by GetProtocl2_46. For example
                // growUpFlag 0b11 sends stage 3.
                if (GetFlag_GrowUp(9) && GetFirstStage_GrowUp != 0)//升級禮包
                {
                    ClientSocket.sendPacket.Clear();
                    byte kind = GetPrePaidKindId((byte)PrepaidKind.EternalCard);
                    byte step = (byte)GetFirstStage_GrowUp;
                    ClientSocket.sendPacket.Add(kind);
                    ClientSocket.sendPacket.Add(step);
                    ClientSocket.Send((byte)2, (byte)46, ClientSocket.sendPacket, true);
                }
                break;
            case VipSwitch.Monthly:
                panel_Vip.gameObject.SetActive(false);
                panel_Prepaid_Sub.gameObject.SetActive(false);
                panel_Prepaid.gameObject.SetActive(false);
                panel_Prepaid_MyCard.gameObject.SetActive(false);
                panel_Pinnacle.gameObject.SetActive(false);
                panel_Monthly.gameObject.SetActive(true);
                panel_SavePointActivity.gameObject.SetActive(false);
                break;
            case VipSwitch.Monthly_Left:
                if(bool_BuyPurchase)
                {
                    CashFlowManage.BuyMyCardItem(GetMCGoldPrice(GetMCGoldId((byte)PrepaidKind.CumulativeCard)).ToString(), GetMCGoldData(4, GetMCGoldId((byte)PrepaidKind.CumulativeCard)).ToString() + Text.Get(846u), Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].name);
                    btnKind = VipSwitch.Perpaid_MyCard;
                }
                break;
            case VipSwitch.Monthly_Right:
                if(bool_BuyPurchase)
                {
                    CashFlowManage.BuyMyCardItem(GetMCGoldPrice(GetMCGoldId((byte)PrepaidKind.ThanksCard)).ToString(), GetMCGoldData(4, GetMCGoldId((byte)PrepaidKind.ThanksCard)).ToString() + Text.Get(846u), Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].name);
                    btnKind = VipSwitch.Perpaid_MyCard;
                }
                break;
            // Claims the monthly card reward: card Id plus a fixed step of 1, sent on the same
            // message as the growth-stage claim.
            case VipSwitch.Monthly_Left_Get:
                ClientSocket.sendPacket.Clear();

                byte kind1 = GetPrePaidKindId((byte)PrepaidKind.CumulativeCard);
                byte step1 = (byte)1;
                ClientSocket.sendPacket.Add(kind1);
                ClientSocket.sendPacket.Add(step1);
                ClientSocket.Send((byte)2, (byte)46, ClientSocket.sendPacket, true);
                break;
            case VipSwitch.Monthly_Right_Get:
                ClientSocket.sendPacket.Clear();

                byte kind2 = GetPrePaidKindId((byte)PrepaidKind.ThanksCard);
                byte step2 = (byte)1;
                ClientSocket.sendPacket.Add(kind2);
                ClientSocket.sendPacket.Add(step2);
                ClientSocket.Send((byte)2, (byte)46, ClientSocket.sendPacket, true);
                break;
            // Opens the activity view on its first tab: clear the selection, rebuild the in-window
            // tab list, fill that tab's tiers and scroll the tab list back to the start.
            case VipSwitch.SavePointActivity:
                panel_Vip.gameObject.SetActive(false);
                panel_Prepaid_Sub.gameObject.SetActive(false);
                panel_Prepaid.gameObject.SetActive(false);
                panel_Prepaid_MyCard.gameObject.SetActive(false);
                panel_Pinnacle.gameObject.SetActive(false);
                panel_Monthly.gameObject.SetActive(false);
                panel_SavePointActivity.gameObject.SetActive(true);
                pagePoint.gameObject.SetActive(true);
                pressSubTabIdx = 0;

                TextureManager.Load("store_pap", texture_SavePointBG);
                SetShowActivityTab();
                SetActivityTabInfo();
                tabActivityController.UpdateTo(0, 0);

                break;
        }

        // Action kinds act only once, so a later UpdateUI (for example the one from SetVipStage)
        // does not send the packet or purchase again.
        if (btnKind == VipSwitch.Pinnacle_Left || btnKind == VipSwitch.Pinnacle_Get ||
            btnKind == VipSwitch.Monthly_Left || btnKind == VipSwitch.Monthly_Left_Get ||
            btnKind == VipSwitch.Monthly_Right || btnKind == VipSwitch.Monthly_Right_Get)
            btnKind = VipSwitch.None;
        
        SetVipSilderBar();

        // SetVipStage passes refresh = false so that a server update does not pull the VIP view
        // back to openToVipLv.
        if (openToVipLv != 0 && refresh) ChangeOpenVipLv(openToVipLv);

        sprite_RedDotPinnacle.gameObject.SetActive(redDot_Pinnacle);
        sprite_RedDotMonthly.gameObject.SetActive(redDot_Monthly);
        sprite_RedDotVipReward.gameObject.SetActive(redDot_VipReward);

        // The red-dot sprites are set from the static flags that this refresh has just recomputed,
        // then the shared red-dot state for the VIP function is updated.
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Vip);
    }

    /// <summary>
    /// Highlights the tab and payment sub-tab that match kind. Action kinds highlight the tab of
    /// the card they belong to.
    /// </summary>
    private void TabSelect(VipSwitch kind)
    {
        tag_Prepaid.sprite_BG.color = ((kind == VipSwitch.Perpaid_Android || kind == VipSwitch.Perpaid_IOS || kind == VipSwitch.perpaid_HK || kind == VipSwitch.Perpaid_MyCard || (kind == VipSwitch.perpaid_Go2Play_MyCard || kind == VipSwitch.perpaid_Go2Play_PayPal || kind == VipSwitch.perpaid_HK_Alipay || kind == VipSwitch.perpaid_HK_Weixin || kind == VipSwitch.perpaid_PubGame || kind == VipSwitch.perpaid_CN_MI || kind == VipSwitch.perpaid_CN_IS || kind == VipSwitch.perpaid_CN_DL || kind == VipSwitch.perpaid_CN_360 || kind == VipSwitch.perpaid_CN_UC || kind == VipSwitch.perpaid_CN_TENCENT || kind == VipSwitch.perpaid_CN_LONGYU || kind == VipSwitch.perpaid_CN_07073 || kind == VipSwitch.perpaid_CN_EGAME || kind == VipSwitch.perpaid_CN_BAIDU || kind == VipSwitch.perpaid_CN_ANFENG || kind == VipSwitch.perpaid_CN_TYSX || kind == VipSwitch.perpaid_CN_HUAWEI))) ? selectTagColor : unselectTagColor;
        tag_Pinnacle.sprite_BG.color = (kind == VipSwitch.Pinnacle || kind == VipSwitch.Pinnacle_Get || kind == VipSwitch.Pinnacle_Left || kind == VipSwitch.Pinnacle_Right) ? selectTagColor : unselectTagColor;
        tag_Monthly.sprite_BG.color = (kind == VipSwitch.Monthly || kind == VipSwitch.Monthly_Left || kind == VipSwitch.Monthly_Left_Get || kind == VipSwitch.Monthly_Right || kind == VipSwitch.Monthly_Right_Get) ? selectTagColor : unselectTagColor;
        tag_Vip.sprite_BG.color = (kind == VipSwitch.Vip) ? selectTagColor : unselectTagColor;
        tag_SavePointActivity.sprite_BG.color = (kind == VipSwitch.SavePointActivity) ? selectTagColor : unselectTagColor;

        // Fixed sub-tab slots: 0 is the MyCard kinds, 1 is PayPal or HK 9Card, 2 is Alipay, 3 is
        // Weixin.
        subTags[0, 0].sprite_BG.color = (kind == VipSwitch.perpaid_Go2Play_MyCard || kind == VipSwitch.Perpaid_MyCard) ? selectTagColor : unselectTagColor;
        subTags[1, 0].sprite_BG.color = (kind == VipSwitch.perpaid_Go2Play_PayPal || kind == VipSwitch.Perpaid_HK_9Card) ? selectTagColor : unselectTagColor;
        subTags[2, 0].sprite_BG.color = (kind == VipSwitch.perpaid_HK_Alipay) ? selectTagColor : unselectTagColor;
        subTags[3, 0].sprite_BG.color = (kind == VipSwitch.perpaid_HK_Weixin) ? selectTagColor : unselectTagColor; 

        tag_Prepaid.label_Caption.color = (kind == VipSwitch.Perpaid_Android || kind == VipSwitch.Perpaid_IOS || kind == VipSwitch.perpaid_HK || kind == VipSwitch.Perpaid_MyCard || (kind == VipSwitch.perpaid_Go2Play_MyCard || kind == VipSwitch.perpaid_Go2Play_PayPal || kind == VipSwitch.perpaid_HK_Alipay || kind == VipSwitch.perpaid_HK_Weixin || kind == VipSwitch.perpaid_PubGame || kind == VipSwitch.perpaid_CN_MI || kind == VipSwitch.perpaid_CN_IS || kind == VipSwitch.perpaid_CN_DL || kind == VipSwitch.perpaid_CN_360 || kind == VipSwitch.perpaid_CN_UC || kind == VipSwitch.perpaid_CN_TENCENT || kind == VipSwitch.perpaid_CN_07073 || kind == VipSwitch.perpaid_CN_EGAME || kind == VipSwitch.perpaid_CN_BAIDU || kind == VipSwitch.perpaid_CN_ANFENG || kind == VipSwitch.perpaid_CN_TYSX || kind == VipSwitch.perpaid_CN_LONGYU || kind == VipSwitch.perpaid_CN_HUAWEI)) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tag_Pinnacle.label_Caption.color = (kind == VipSwitch.Pinnacle || kind == VipSwitch.Pinnacle_Get || kind == VipSwitch.Pinnacle_Left || kind == VipSwitch.Pinnacle_Right) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tag_Monthly.label_Caption.color = (kind == VipSwitch.Monthly || kind == VipSwitch.Monthly_Left || kind == VipSwitch.Monthly_Left_Get || kind == VipSwitch.Monthly_Right || kind == VipSwitch.Monthly_Right_Get) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tag_Vip.label_Caption.color = (kind == VipSwitch.Vip) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tag_SavePointActivity.label_Caption.color = (kind == VipSwitch.SavePointActivity) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

        subTags[0, 0].label_Caption.color = (kind == VipSwitch.perpaid_Go2Play_MyCard || kind == VipSwitch.Perpaid_MyCard) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        subTags[1, 0].label_Caption.color = (kind == VipSwitch.perpaid_Go2Play_PayPal || kind == VipSwitch.Perpaid_HK_9Card) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        subTags[2, 0].label_Caption.color = (kind == VipSwitch.perpaid_HK_Alipay) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        subTags[3, 0].label_Caption.color = (kind == VipSwitch.perpaid_HK_Weixin) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose; 
    }

    /// <summary>
    /// Returns the lowest level from 1 up that the player has reached and whose free reward bit is
    /// clear, or the player's VIP level when every reached level is claimed. For example VIP 4 with
    /// bits 1 and 2 set returns 3.
    /// </summary>
    private byte GetFreeRewardVip()
    {
        for (int i = 1; i < Singleton<Data>.Inst.vipData.Count; i++)
        {
            // 小於自己的VIP值(可領獎)
            if (Singleton<Role>.Inst.roleData.vip >= i && (Singleton<Item>.Inst.vipfreeFlag | (uint)Mathf.Pow(2, i)) != Singleton<Item>.Inst.vipfreeFlag)
            {                            
                return (byte)i;
            }
        }

        return Singleton<Role>.Inst.roleData.vip;
    }

    /// <summary>
    /// Instance access to the static tab picked by the last HaveRedDot call.
    /// </summary>
    public VipSwitch GetRedDotIndex
    {
        get
        {
            return redDotIndex;
        }
    }

    /// <summary>
    /// Besides reporting whether any red dot is on, stores the tab to open by default in
    /// redDotIndex, which OnOpenUI reads.
    /// </summary>
    public static bool HaveRedDot()
    {
        redDotIndex = RedDot_First(redDot_VipReward, redDot_Monthly, redDot_Pinnacle);              
        return redDot_Pinnacle || redDot_Monthly || redDot_VipReward;
    }

    /// <summary>
    /// Priority order: VIP reward, then monthly card, then growth card, with the activity tab when
    /// none is set.
    /// </summary>
    public static VipSwitch RedDot_First(bool vipReward, bool monthly, bool pinnacle)
    {
        if (vipReward) return VipSwitch.Vip;
        else if (monthly) return VipSwitch.Monthly;
        else if (pinnacle) return VipSwitch.Pinnacle;
        return VipSwitch.SavePointActivity;
    }

    /// <summary>
    /// Levels 1 to Count - 1 map to pages lv - 1; 0 and values past the last level are ignored.
    /// </summary>
    public void ChangeOpenVipLv(byte lv)
    {
        if (lv > 0 && lv <= Singleton<Data>.Inst.vipData.Count - 1)
        {
            scrollController_Vip.UpdateTo(0, lv - 1);
        }        
    }

    public void ChangePerpaid(VipSwitch kind, byte page)
    {
        // Kinds not listed keep PrepaidCount.None, which counts 0 and matches neither scroll view,
        // so the call has no effect.
        PrepaidCount count = PrepaidCount.None;
        switch (kind)
        {
            case VipSwitch.Perpaid_Android:
            case VipSwitch.Perpaid_IOS:
            case VipSwitch.perpaid_HK:
                count = PrepaidCount.iaGoldWithout;
                break;
            case VipSwitch.Perpaid_MyCard:
            case VipSwitch.perpaid_Go2Play_MyCard:
            case VipSwitch.perpaid_Go2Play_PayPal:
                count = PrepaidCount.mcGoldInclude;
                break;
        }

        if (page >= 0 && page <= CountPerpaidKind_Normal((byte)count, kind) / 6 + (CountPerpaidKind_Normal((byte)count, kind) % 6 == 0 ? 0 : 1))//預付款:6是每頁限制
        {
            switch (kind)
            {
                case VipSwitch.Perpaid_Android:
                case VipSwitch.Perpaid_IOS:
                case VipSwitch.perpaid_HK:
                    scrollController_Prepaid.UpdateTo(0, page);
                    break;
                case VipSwitch.Perpaid_MyCard:
                case VipSwitch.perpaid_Go2Play_MyCard:
                case VipSwitch.perpaid_Go2Play_PayPal:
                    scrollController_Prepaid_MyCard.UpdateTo(0, page);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the prepaid state in this order: purchase bitmask (uint), monthly claim (byte),
    /// thanks-card claim (byte), growth flags (ushort), then expiry year, month and day (ushort
    /// each).
    /// </summary>
    public void SetVipStage(Packet packet)
    {        
        uint kind = packet.Get<uint>(0);
        byte monthly = packet.Get<byte>(0);
        byte thanksCard = packet.Get<byte>(0);
        // The server's bit 0 is dropped so that stage a sits at bit a. For example 0b0110 becomes
        // 0b011, which means stages 0 and 1 are claimed.
        ushort stageFlag = (ushort)(packet.Get<ushort>(0) >> 1);

        // The expiry date is stored right away, whether or not the other fields changed.
        monthly_Year = packet.Get<ushort>(0);
        monthly_Month = packet.Get<ushort>(0);
        monthly_Day = packet.Get<ushort>(0);

        // The four state fields are only rewritten when one of them differs, but the window is
        // refreshed either way.
        if (kind != allPrepaid_flag || monthly != this.monthly || thanksCard != this.thanksCard || stageFlag != growUpFlag)
        {        
            allPrepaid_flag = kind;
            this.monthly = monthly;
            this.thanksCard = thanksCard;
            this.growUpFlag = stageFlag;      
        }
        // refresh = false keeps the VIP page where the player left it.
        UpdateUI(false);
    }
    
    /// <summary>
    /// Reply to a 2/46 claim. The first byte is the result: 1 is success, 2 means already claimed,
    /// anything else is logged as an error.
    /// </summary>
    public void GetProtocl2_46(Packet packet)
    {
        byte rewardErrCode = packet.Get<byte>(0);
        switch (rewardErrCode)
        {
            case 1:                
                ushort itemType = packet.Get<ushort>(0);
                UIs.AddCenterMessage(Text.Get(807u) + itemType.ToString() + Text.Get(846u));
                // On success both the VIP info and the prepaid state are requested again; the
                // prepaid reply goes through SetVipStage, which updates the buttons.
                Singleton<Item>.Inst.Send_QueryVipInfo();
                ClientSocket.Send((byte)2, (byte)45, true);
                D.Log("Success Get : " + itemType);
                break;
            // Already claimed: only logged, with no message to the player.
            case 2:
                D.Log("Has already received");
                break;
            default:
                D.Log("Error");
                break;
        }
    }

    /// <summary>
    /// Purchase result. Only result 0 (purchase finished) is handled: it shows the order serial
    /// number and asks for new VIP and prepaid state. Other results are ignored.
    /// </summary>
    public void GetProtocol2_20(Packet packet)
    {
        byte rewardErrCode = packet.Get<byte>(0);
        switch (rewardErrCode)
        {
            //0:購買完成
            case 0:
                {
                    uint serialNum = packet.Get<uint>(0);
                    UIs.OpenWaitUI<UICheckBox>(Text.Get(50568u), string.Format(Text.Get(50569u), serialNum), Text.Get(801u));                
                    Singleton<Item>.Inst.Send_QueryVipInfo();
                    ClientSocket.Send((byte)2, (byte)45, true);                
                }
                break;
        }
    }

    /// <summary>
    /// Called when an external payment flow ends: removes the waiting overlay and lets purchases
    /// start again.
    /// </summary>
    public void CloseWait()
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.ExternalSDK);
        bool_BuyPurchase = true;
    }

    /// <summary>
    /// Payment error callback: always reopens the gate. Codes "1", "2" and "3" show a dialog with
    /// the code and its text; other strings only close the overlay.
    /// </summary>
    public void PrepaidErrorCallBack(string results)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.ExternalSDK);
        bool_BuyPurchase = true;
        switch (results)
        {
            case "1":
                UIs.OpenWaitUI<UICheckBox>(Text.Get(50578u), "Error Code : 1 "+Text.Get(50580u), Text.Get(801u));
                break;
            case "2":
                UIs.OpenWaitUI<UICheckBox>(Text.Get(50578u), "Error Code : 2 " + Text.Get(50582u), Text.Get(801u));
                break;
            case "3":
                UIs.OpenWaitUI<UICheckBox>(Text.Get(50578u), "Error Code : 3 " + Text.Get(50584u), Text.Get(801u));
                break;
        }
        
    }
    
    /// <summary>
    /// Builds the price label. kind 1 uses an iaGold row's currency and price, kind 2 an mcGold
    /// row's, and kind 3 an iaGold row's second currency and second price. An unknown kind or
    /// currency returns an empty string.
    /// </summary>
    private string GetPayNumString(byte index, byte kind)
    {
        string resultStr = string.Empty;
        switch (kind)
        {
            case 1://iagold
                {
                    switch ((VipCurrencyKind)GetIAGoldData(12, index))
                    {
                        case VipCurrencyKind.TWD:
                            resultStr = Text.Get(50618u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                        case VipCurrencyKind.USD:
                            // A USD price is divided by 100 as a float; for example 1999 becomes
                            // 19.99.
                            resultStr = Text.Get(50558u) + " " + ((float)GetIAGoldPrice(1, index) / 100).ToString();
                            break;
                        case VipCurrencyKind.HKD:
                            resultStr = Text.Get(50643u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                        case VipCurrencyKind.RMB:
                            resultStr = Text.Get(53118u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                        case VipCurrencyKind.RMB_SIGN:
                            resultStr = Text.Get(53138u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                        case VipCurrencyKind.CNY:
                            resultStr = Text.Get(53168u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                    }
                }
                break;
            case 2://mcgold
                {
                    switch ((VipCurrencyKind)GetMCGoldData(5, index))
                    {
                        case VipCurrencyKind.TWD:
                            resultStr = Text.Get(50618u) + " " + GetMCGoldPrice(index).ToString();
                            break;
                        case VipCurrencyKind.USD:
                            resultStr = Text.Get(50558u) + " " + ((float)GetMCGoldPrice(index) / 100).ToString();
                            break;
                        case VipCurrencyKind.HKD:
                            resultStr = Text.Get(50643u) + " " + GetMCGoldPrice(index).ToString();
                            break;
                        case VipCurrencyKind.MYCARD:
                            resultStr = Text.Get(50548u) + " " + GetMCGoldPrice(index).ToString();
                            break;
                        case VipCurrencyKind.RMB:
                            resultStr = Text.Get(53118u) + " " + GetMCGoldPrice(index).ToString();
                            break;
                        case VipCurrencyKind.RMB_SIGN:
                            resultStr = Text.Get(53138u) + " " + GetMCGoldPrice(index).ToString();
                            break;
                        case VipCurrencyKind.CNY:
                            resultStr = Text.Get(53168u) + " " + GetMCGoldPrice(index).ToString();
                            break;
                    }
                }
                break;
            case 3://google特殊商品
                {
                    switch ((VipCurrencyKind)GetIAGoldData(13, index))
                    {
                        case VipCurrencyKind.TWD:
                            resultStr = Text.Get(50618u) + " " + GetIAGoldPrice(14, index).ToString();
                            break;
                        case VipCurrencyKind.USD:
                            resultStr = Text.Get(50558u) + " " + ((float)GetIAGoldPrice(14, index) / 100).ToString();
                            break;
                        case VipCurrencyKind.HKD:
                            resultStr = Text.Get(50643u) + " " + GetIAGoldPrice(14, index).ToString();
                            break;
                        case VipCurrencyKind.RMB:
                            resultStr = Text.Get(50618u) + " " + GetIAGoldPrice(14, index).ToString();
                            break;
                        case VipCurrencyKind.RMB_SIGN:
                            resultStr = Text.Get(53138u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                        case VipCurrencyKind.CNY:
                            resultStr = Text.Get(53168u) + " " + GetIAGoldPrice(1, index).ToString();
                            break;
                    }
                }
                break;
        }
        return resultStr;
    }

    /// <summary>
    /// Returns the first level, counting from 0, whose requirement is above the stored value, or
    /// the top level when the stored value meets them all; levels missing from vipData are skipped.
    /// For example requirements 0, 100 and 500 with a stored 300 give 2.
    /// </summary>
    public ushort Get_VipLv()
    {
        ushort maxVip = (ushort)(Singleton<Data>.Inst.vipData.Count - 1);
        for (ushort vipLv = 0; vipLv < maxVip + 1; vipLv++)
        {
            if (Singleton<Data>.Inst.vipData.ContainsKey(vipLv))
            {
                if (Singleton<Item>.Inst.vipstoredValue < Singleton<Data>.Inst.vipData[vipLv].require)
                {
                    return vipLv;
                }
            }
        }
        return maxVip;
    }

    /// <summary>
    /// btn.index is the VIP level written by ScrollController_Vip_OnUpdate. Mode 2 with price 0
    /// claims the free reward; level 0 and unknown levels send nothing.
    /// </summary>
    public void Get_OnClick(ButtonController btn)
    {        
        if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)btn.index) && btn.index != 0)
        {
            Singleton<Item>.Inst.Send_GetVipAward(btn.index, 2, 0);
        }
    }

    /// <summary>
    /// Opens the item hint in lucky-bag view for the RewardData attached to the clicked widget.
    /// Clicks without a current trigger or without RewardData do nothing.
    /// </summary>
    public void ItemHint_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is RewardData))
        {
            return;
        }
        RewardData reward = (RewardData)UIEventTrigger.current.triggerInfo;
        EHintFunc hintFunc = EHintFunc.LuckyBagView;
        
        UIs.OpenUI<UIItemHint>(new object[]
        {
            new Dictionary<string, object>
            {
                {
                    "rewardData", 
                    reward
                }, 
                {
                    "hintFunc", 
                    hintFunc
                }
            }
        });
    }

    /// <summary>
    /// Mode 1 buys the level's exclusive item at its listed price, after CheckPrice has confirmed
    /// the player has enough cash.
    /// </summary>
    public void Buy_OnClick(ButtonController btn)
    {
        if (!this.CheckPrice(Singleton<Data>.Inst.vipData[(ushort)btn.index].uniqueGoodsprice)){
            return;
        }
        if (Singleton<Data>.Inst.vipData.ContainsKey((ushort)btn.index) && btn.index != 0)
        {
            Singleton<Item>.Inst.Send_GetVipAward(btn.index, 1, Singleton<Data>.Inst.vipData[(ushort)btn.index].uniqueGoodsprice);
        }
    }

    /// <summary>
    /// Returns false and opens a dialog when cash is below price. Outside open beta the dialog only
    /// informs; in open beta it offers to top up through BuyCashOrNot. Callers stop on false.
    /// </summary>
    public bool CheckPrice(ushort price)
    {
        if (Singleton<Role>.Inst.roleData.cash < price)
        {
            if(!Singleton<Role>.Inst.appOpenBeta)
            {
                UIs.OpenUI<UICheckBox>(new object[]
                {
					Text.Get(50524u),
					Text.Get(50524u),
					Text.Get(801u)
                });
                return false;
            }

            // The check box gets title, message, confirm and cancel texts, an empty extra field
            // and the callback that handles the answer.
            UIs.OpenWaitUI<UICheckBox>(new object[]
            {
                Text.Get(50524u),
                Text.Get(812u),
                Text.Get(801u),
                Text.Get(802u),
                string.Empty,
                new UICheckBox.CheckCallback(this.BuyCashOrNot)
            });
            return false;
        }
        return true;
    }

    /// <summary>
    /// True switches the window to the MyCard top-up grid; False only closes the dialog; any other
    /// result returns without closing it.
    /// </summary>
    public void BuyCashOrNot(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                btnKind = VipSwitch.Perpaid_MyCard;
                UpdateUI(true);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            default:
                return;
        }
        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// All the single-field helpers below take a zero-based position, look for dictionary key id +
    /// 1 by linear scan, and return 0 when it is absent. A real field value of 0 therefore reads
    /// the same as a missing row.
    /// </summary>
    public uint GetIAGoldTagData(byte id)
    {        
        foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
        {            
            if (kvp.Key == id + 1) return kvp.Value.bonusTag;
        }
        return 0;
    }

    public uint GetMCGoldTagData(byte id)
    {
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.bonusTag;
        }
        return 0;
    }
       
    public uint GetIAGoldData_ICON(byte id)
    {
        foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.iconName;
        }
        return 0;
    }

    public byte GetIAGoldBuyFlag(byte id)
    {
        foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.buyFlag;
        }
        return 0;
    }

    /// <summary>
    /// kind 1 returns price by position, kind 6 price by prePaidKind, and kind 14 the second price
    /// by position; any other kind returns 0.
    /// </summary>
    public uint GetIAGoldPrice(int kind, byte id)
    {
        switch (kind)
        {
            case 1:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Key == id + 1) return kvp.Value.price;
                    }
                }
                break;
            case 6:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Value.prePaidKind == id) return kvp.Value.price;
                    }
                }
                break;
            case 14:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Key == id + 1) return kvp.Value.price2;
                    }
                }
                break;
        }    
        return 0;
    }

    /// <summary>
    /// iagold資料讀取
    /// </summary>
    /// <param name="kind">
    /// 2:showPrice
    /// 3:prePaidKind
    /// 4:bonusPrice
    /// 5:etARNAL值
    /// 12:currency
    /// 13:currency2,google特殊購買
    /// 15:依prePaidKind取showPrice
    /// </param>
    /// <param name="id"></param>
    /// <returns></returns>
    public ushort GetIAGoldData(int kind, byte id)
    {
        // Dispatches on kind as listed in the summary. Every kind except 5 and 15 looks up key id
        // + 1.
        switch (kind)
        {
            case 2:
                foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                {
                    if (kvp.Key == id + 1) return kvp.Value.showPrice;
                }
                break;
            case 3:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Key == id + 1) return kvp.Value.prePaidKind;
                    }
                }
                break;
            case 4:
                foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                {
                    if (kvp.Key == id + 1) return kvp.Value.bonusPrice;
                }
                break;

            // Here id is a stage number, not a position: 0 to 6 pick the eternal card row's gold
            // for the seven stages, and higher values fall through to 0.
            case 5://etARNAL值
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Value.prePaidKind == (byte)PrepaidKind.EternalCard)
                        {
                            switch (id)
                            {
                                case 0: return kvp.Value.gold_Lv40;
                                case 1: return kvp.Value.gold_Lv50;
                                case 2: return kvp.Value.gold_Lv60;
                                case 3: return kvp.Value.gold_Lv70;
                                case 4: return kvp.Value.gold_Lv80;
                                case 5: return kvp.Value.gold_Lv90;
                                case 6: return kvp.Value.gold_Lv100;
                            }
                        }
                    }
                }
                break;
            case 12:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Key == id + 1) return kvp.Value.currency;
                    }
                }
                break;
            case 13:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Key == id + 1) return kvp.Value.currency2;
                    }
                }
                break;
            // Here id is a prePaidKind value, and the first row in enumeration order with that
            // kind wins.
            case 15:
                {
                    foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
                    {
                        if (kvp.Value.prePaidKind == id) return kvp.Value.showPrice;
                    }
                }
                break;
        }        
        return 0;
    }

    /// <summary>
    /// mcGold counterpart of GetIAGoldData_ICON; Monthly and MyCard pages pad the result to five
    /// digits for the sprite name.
    /// </summary>
    public uint GetMCGoldData_ICON(byte id)
    {
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.iconName;
        }
        return 0;
    }

    public byte GetMCGoldBuyFlag(byte id)
    {
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.buyFlag;
        }
        return 0;
    }

    public byte GetMCGoldPrepaidKind(byte id)
    {
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.prePaidKind;
        }
        return 0;
    }

    /// <summary>
    /// Returns the zero-based position (Id - 1) of the first mcGold row with that prePaidKind,
    /// which is the form GetMCGoldPrice and GetMCGoldData take. Returns 0 when no row matches.
    /// </summary>
    public byte GetMCGoldId(byte index)
    {        
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Value.prePaidKind == index) return (byte)(kvp.Value.Id - 1);
        }
        return 0;
    }

    public uint GetMCGoldIconForMc(byte id)
    {
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.iconForMC;
        }
        return 0;
    }

    public uint GetIAGoldIconForIA(byte id)
    {
        foreach (KeyValuePair<byte, IAGoldData> kvp in Singleton<Data>.Inst.iaGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.iconForIA;
        }
        return 0;
    }

    public uint GetMCGoldPrice(byte id)
    {
        foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
        {
            if (kvp.Key == id + 1) return kvp.Value.price;
        }
        return 0;
    }

    /// <summary>
    /// Finds the price of the first row whose showGetGold equals the parsed number; text that does
    /// not parse as an int returns 0.
    /// </summary>
    public uint GetMCGoldPrice(string showGetGold)
    {
        int num;
        if (int.TryParse(showGetGold, out num))
        {
            foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
            {
                if (kvp.Value.showGetGold == num) return kvp.Value.price;
            }
        }        
        return 0;
    }

    /// <summary>
    /// kind 2 gives showGetGold, 3 bonusPrice, 4 getGold and 5 currency, all by position; kind 6
    /// gives getGold by prePaidKind.
    /// </summary>
    public uint GetMCGoldData(int kind, byte id)
    {
        switch (kind)
        {
            case 2:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Key == id + 1) return kvp.Value.showGetGold;
                }
                break;
            case 3:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Key == id + 1) return kvp.Value.bonusPrice;
                }
                break;
            case 4:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Key == id + 1) return kvp.Value.getGold;
                }
                break;
            case 5:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Key == id + 1) return kvp.Value.currency;
                }
                break;

            case 6:
                foreach (KeyValuePair<byte, MCGoldData> kvp in Singleton<Data>.Inst.mcGoldData)
                {
                    if (kvp.Value.prePaidKind == id) return kvp.Value.getGold;
                }
                break;
        }
        return 0;
    }

    /// <summary>
    /// Lookups into valuePageData by zero-based position, with 0 when absent.
    /// </summary>
    public byte GetValuePageId(byte id)
    {
        foreach (KeyValuePair<byte, ValuePageData> kvp in Singleton<Data>.Inst.valuePageData)
        {
            if (kvp.Key == id + 1) return kvp.Value.Id;
        }
        return 0;
    }

    public ushort GetValuePageName(byte id)
    {
        foreach (KeyValuePair<byte, ValuePageData> kvp in Singleton<Data>.Inst.valuePageData)
        {
            if (kvp.Key == id + 1) return kvp.Value.pageName;
        }
        return 0;
    }

    /// <summary>
    /// Builds a new list on each access with the valuePageData rows whose layer is 2.
    /// </summary>
    public List<ValuePageData> GetSubPage
    {
        get
        {
            List<ValuePageData> list = new List<ValuePageData>();
            if (list.Count == 0)
            {
                foreach (KeyValuePair<byte, ValuePageData> kvp in Singleton<Data>.Inst.valuePageData)
                {
                    if (kvp.Value.layer == 2)
                    {
                        list.Add(kvp.Value);
                    }
                }
            }
            return list;
        }
    }
    
    /// <summary>
    /// Counts mcGold rows whose kind equals the VipSwitch value; a missing table counts 0.
    /// </summary>
    public int GetCountMcGoldKind(VipSwitch kind)
    {
        int count = 0;

        if (Singleton<Data>.Inst.mcGoldData == null)  return count;

        foreach (KeyValuePair<byte, MCGoldData> mcPair in Singleton<Data>.Inst.mcGoldData)
        {
            if (mcPair.Value.kind == (byte)kind) count++;
        }
        return count;
    }
    
    /// <summary>
    /// mcGold rows of one payment kind in table enumeration order. The MyCard pages index it
    /// directly, so it has to be rebuilt (SetMcGoldList) whenever btnKind changes.
    /// </summary>
    public List<MCGoldData> mcGoldList = new List<MCGoldData>();
    public void SetMcGoldList(VipSwitch kind)
    {
        // With no table loaded the list keeps whatever it held before.
        if (Singleton<Data>.Inst.mcGoldData == null) return;

        mcGoldList.Clear();

        foreach (KeyValuePair<byte, MCGoldData> mcPair in Singleton<Data>.Inst.mcGoldData)
        {
            if (mcPair.Value.kind == (byte)kind) mcGoldList.Add(mcPair.Value);
        }
    }
        
    /// <summary>
    /// Bit test on allPrepaid_flag: ORing bit index in leaves the mask unchanged only if that bit
    /// was already set. For example a mask of 0b1010 gives true for index 3 and false for index 2.
    /// </summary>
    private bool GetFlag_Google(byte index)
    {
        if ((allPrepaid_flag | (uint)Mathf.Pow(2, index)) == allPrepaid_flag)
        {
            return true;
        }
        return false;
    }

    private bool GetFlag_MyCard(byte index)
    {
        if ((allPrepaid_flag | (uint)Mathf.Pow(2, index)) == allPrepaid_flag)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same bit test as GetFlag_Google; UpdateUI uses it with bit 9 before claiming a growth stage.
    /// </summary>
    private bool GetFlag_GrowUp(byte index)
    {
        if ((allPrepaid_flag | (uint)Mathf.Pow(2, index)) != allPrepaid_flag)
        {
            return false;
        }
        return true;
    }    

    /// <summary>
    /// One-based number of the first unclaimed stage among seven, or 0 when all are claimed. For
    /// example growUpFlag 0b0000111 gives 4 and 0b1111111 gives 0, and UpdateUI sends no claim for
    /// 0.
    /// </summary>
    private int GetFirstStage_GrowUp
    {
        get
        {
            for (int i = 0; i < 7; i++)
            {
                if ((growUpFlag | (uint)Mathf.Pow(2, i)) != growUpFlag)
                {
                    return i+1;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The perpaid_HK_Weixin tab is gated: it closes bool_BuyPurchase, shows the waiting overlay
    /// and passes the price times 100 as a string. Other tabs start the card purchase directly,
    /// without the gate.
    /// </summary>
    public void MCBuyBtn_OnClick(MCGoldData data)
    {
        switch (btnKind)
        {
            case VipSwitch.perpaid_HK_Weixin:                
                if (bool_BuyPurchase)
                {
                    bool_BuyPurchase = false;
                    UIs.OpenUI<UIWaiting>(new object[]
                    {
                        UIWaiting.EWaiting.ExternalSDK
                    });
                    CashFlowManage.BuyWeixinItem((GetMCGoldPrice(data.Id) * 100).ToString(), GetMCGoldPrice(data.Id).ToString() + "GOLD");
                }
                break;
            default:
                CashFlowManage.BuyMyCardItem(GetMCGoldPrice(data.Id).ToString(), GetMCGoldData(4, data.Id).ToString() + Text.Get(846u), Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].name);
                break;
        }
    }    

    public void Go2PlayCharge(int kind, int index)
    {
    }

    public void PubgamePurchase(int kind, int index)
    {
    }

    public void CN_ISPurchase(int kind, int index)
    {
    }

    public void CNPurchase(int kind, int index)
    {
    }

    public void CN_DLPurchase(int kind, int index)
    {
    }

    public void CN_360Purchase(int kind, int index)
    {
    }

    public void CN_UCPurchase(int kind, int index)
    {
    }

    public void CN_TYSXPurchase(int kind, int index)
    {
    }

    public void CN_ANFENGPurchase(int kind, int index)
    {
    }

    public void CN_BAIDUPurchase(int kind, int index)
    {
    }

    public void CN_TENCENTPurchase(int kind, int index)
    {
    }

    public void CN_07073Purchase(int kind, int index)
    {
    }

    public void CN_LONGYUPurchase(int kind, int index)
    {
    }

    private string GetChargeId(int kind, int index)
    {
        string str;
        if (kind == 4 || kind == 3)
        {            
            str = GetPrePaidId_PaidKind(kind == 3 ? 1 : 2, index).ToString();
        }
        else
        {
            str = GetPrePaidId_Index(kind == 1 ? 1 : 2, index).ToString();
        }
        return str;
    }

    public void CN_LENOVOPurchase(int kind, int index)
    {
    }

    public void CN_OPPOPurchase(int kind, int index)
    {
    }

    public void CN_910Purchase(int kind, int index)
    {
    }

    public void CN_HUAWEIPurchase(int kind, int index)
    {
    }

    public void CN_EGAMEPurchase(int kind, int index)
    {
    }

    /// <summary>
    /// Starts an in-app purchase for the cash-flow item at data.Id, then blocks further purchases
    /// and shows the waiting overlay until CloseWait or PrepaidErrorCallBack reopens the gate.
    /// </summary>
    public void IABuyBtn_OnClick(IAGoldData data)
    {
        if (bool_BuyPurchase)
        {
            // PluginManager's item list is indexed with the row Id, so it has to be filled
            // (OnOpenUI calls InitCashFlow) and reach that index.
            CashFlowManage.BuyMobileItem(Singleton<PluginManager>.Inst.mCashFlowItem[(int)data.Id]);
            btnKind = VipSwitch.Perpaid_MyCard;
            bool_BuyPurchase = false;
            UIs.OpenUI<UIWaiting>(new object[]
            {
                UIWaiting.EWaiting.ExternalSDK
            });
        }
    }    
 
    /// <summary>
    /// Handles every tab and sub-tab button. It reopens the purchase gate, points the VIP view back
    /// at the first claimable level and refreshes the window.
    /// </summary>
    public void Tag_OnClick(uint index)
    {
        openToVipLv = GetFreeRewardVip();

        bool_BuyPurchase = true;
        string HK_WebURL;
        // The index is cut down to a byte before it is read as a VipSwitch, so only its low 8 bits
        // count.
        switch ((VipSwitch)(byte)index)
        {
            // This sub-tab opens an external web page in the system browser and leaves btnKind and
            // the panels as they were.
            case VipSwitch.Perpaid_HK_9Card:
                HK_WebURL = "http://pointcard-billing.example/hep/hepPointCardHK/index.aspx";
                Application.OpenURL(HK_WebURL);
                break;
            default:
                btnKind = (VipSwitch)(byte)index;
                break;
        }
        UpdateUI();
    }

    /// <summary>
    /// Fills the progress bar toward the next VIP level; nothing changes when the player's level
    /// has no vipData entry.
    /// </summary>
    private void SetVipSilderBar()
    {
        if (Singleton<Data>.Inst.vipData.ContainsKey(Singleton<Role>.Inst.roleData.vip))
        {
            // The next level is capped at the top level, so a player at the top compares against
            // the top level's requirement.
            byte vipNext = Singleton<Role>.Inst.roleData.vip + 1> Singleton<Data>.Inst.vipData.Count - 1 ? (byte)(Singleton<Data>.Inst.vipData.Count - 1) : (byte)(Singleton<Role>.Inst.roleData.vip + 1);
            ushort maxVip = (ushort)(Singleton<Data>.Inst.vipData.Count - 1);
            // The stored value is capped at the top requirement. For example next requirement 1000
            // with 400 stored shows 600 still needed and a 0.4 bar; at the top level it shows 0
            // needed and a full bar.
            uint vipsValve = Singleton<Item>.Inst.vipstoredValue > Singleton<Data>.Inst.vipData[maxVip].require ? Singleton<Data>.Inst.vipData[maxVip].require : Singleton<Item>.Inst.vipstoredValue;
            label_StoredValue.text = string.Format(Text.Get(397u), Singleton<Data>.Inst.vipData[(ushort)vipNext].require - vipsValve, vipNext);
            label_NowLv.text = Singleton<Role>.Inst.roleData.vip.ToString();
            label_AtferLv.text = vipNext.ToString();
            slider_StoredValue.value = (float)vipsValve / (float)Singleton<Data>.Inst.vipData[(ushort)vipNext].require;
        }
    }

    /// <summary>
    /// Appends ".00" to an integer price; for example 150 becomes "150.00".
    /// </summary>
    public string TwoDecimalPlaces(int price)
    {
        return price.ToString() + ".00"; 
    }

    /// <summary>
    /// Reopens the purchase gate and closes the window; OnCloseUI then runs the close callback.
    /// </summary>
    public void Close_OnClick()
    {
		bool_BuyPurchase = true;
		UIs.CloseUI<UIVIP>();
    }
    /// <summary>
    /// Keeps the activity pages whose time window contains the server time, in dictionary
    /// enumeration order.
    /// </summary>
    private void SetShowActivityTab() {

        showActivityTab.Clear();
        foreach (VNewsPageData pageData in Singleton<Data>.Inst.vNewsPageData.Values) {
            if (!InActivityTime(pageData)) continue;
            showActivityTab.Add(pageData);
        }
    }

    /// <summary>
    /// Shows the selected activity: texts, title and banner textures, and its reward tiers. It
    /// stops early when the selection is past the tab list or the activity has no vNewsData entry.
    /// </summary>
    private void SetActivityTabInfo()
    {
        if(pressSubTabIdx >= showActivityTab.Count) return;

        VNewsData newsData;
        if (!Singleton<Data>.Inst.vNewsData.TryGetValue((ushort)showActivityTab[pressSubTabIdx].parallelismAvtivity, out newsData)) return;
        
        label_Title.text = Text.Get(newsData.title); 
        label_Explain.text = Text.Get(newsData.explain);
        label_Progress.text = Text.Get(newsData.progressText);
        lable_btnText.text = Text.Get(newsData.btnText);

        // Texture names are a prefix plus the id; the banner id is padded to five digits, so 7
        // becomes "Warrior_00007".
        string title = "CadhPreferential_" + newsData.titleId.ToString();
        TextureManager.Load(title, texture_Title);

        string adver = "Warrior_" + newsData.textureId.ToString("00000");
        TextureManager.Load(adver, texture_Adver);

        // Reads the ten tier slots and keeps, in slot order, those with a non-zero lucky bag id,
        // copying the three fields into a new entry.
        showLuckyBag.Clear();
        for (int i = 0; i < 10; i++)
        {
            if (newsData.savePointData[i].luckyBadId != 0) {
                VNewsData.SavePointData saveData;
                saveData = new VNewsData.SavePointData();
                saveData.targetMoney = newsData.savePointData[i].targetMoney;
                saveData.luckyBadId = newsData.savePointData[i].luckyBadId;
                saveData.getRewardLimitCount = newsData.savePointData[i].getRewardLimitCount;
                showLuckyBag.Add(saveData); 
            }
        }

        activityRewardController.UpdateTo(0, 0);
        // With no tiers the reward group is hidden and SetLuckyBag is not called, because
        // SetLuckyBag reads tier 0.
        RewardGroup.SetActive(showLuckyBag.Count == 0 ? false : true);
        if(showLuckyBag.Count != 0) {
            SetLuckyBag(0);
        }
    }
    /// <summary>
    /// Shows tier showLuckyIdx's bag name, completion mark and progress. Tier 0's target is the
    /// bar's goal (targetCount), while the selected tier's target decides cycle wrap and completion
    /// (luckyBagCount).
    /// </summary>
    private void SetLuckyBag(int showLuckyIdx)
    {
        if(pressSubTabIdx >= showActivityTab.Count) return;

        VNewsData newsData;
        if (!Singleton<Data>.Inst.vNewsData.TryGetValue((ushort)showActivityTab[pressSubTabIdx].parallelismAvtivity, out newsData)) return;

        double targetCount = 0;
        double nowSavePoint = 0;

        double luckyBagCount = 0;
        targetCount = showLuckyBag[0].targetMoney;
        luckyBagCount = showLuckyBag[showLuckyIdx].targetMoney;

        // Plain kinds read the role counter as it is. Cycle kinds take the counter modulo the
        // selected tier's target; for example 2350 with a 1000 target gives 350.
        switch (newsData.kind) {
            case ESavePointActivityKind.SavePoint:
            nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySavePoint;
            break;
            case ESavePointActivityKind.SpendPoint:
            nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySpendPoint;
            break;
            case ESavePointActivityKind.CycleSavePoint:
            nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySavePoint % luckyBagCount);
            break;
            case ESavePointActivityKind.CycleSpendPoint:
            nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySpendPoint % luckyBagCount);
            break;
            // Top-cycle kinds use the raw counter when tier 0's target is above the selected
            // tier's, and the counter modulo tier 0's target otherwise.
            case ESavePointActivityKind.TopCycleSavePoint:
            if (targetCount > luckyBagCount) {
                nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySavePoint;
            } else {
                nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySavePoint % targetCount);
            }                                                                                                
            break;
            case ESavePointActivityKind.TopCycleSpendPoint:
            if (targetCount > luckyBagCount) {
                nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySpendPoint;
            } else {
                nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySpendPoint % targetCount);
            }
            break;
            case ESavePointActivityKind.SavePointPart2:
            nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySavePointPart2;
            break;
            case ESavePointActivityKind.SpendPointPart2:
            nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySpendPointPart2;
            break;
            case ESavePointActivityKind.CycleSavePointPart2:
            nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySavePointPart2 % luckyBagCount);
            break;
            case ESavePointActivityKind.CycleSpendPointPart2:
            nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySpendPointPart2 % luckyBagCount);
            break;
            case ESavePointActivityKind.TopCycleSavePointPart2:
            if (targetCount > luckyBagCount) {
               nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySavePointPart2;
            } else {
               nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySavePointPart2 % targetCount);
            }                                                                                                
            break;
            case ESavePointActivityKind.TopCycleSpendPointPart2:
            if (targetCount > luckyBagCount) {
                nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySpendPointPart2;
            } else {
                nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySpendPointPart2 % targetCount);
            }
            break;
                               
            case ESavePointActivityKind.SavePointPart3:
            nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySavePointPart3;
            break;
            case ESavePointActivityKind.CycleSavePointPart3:
            nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySavePointPart3 % luckyBagCount);
            break;
            case ESavePointActivityKind.TopCycleSavePointPart3:
            if (targetCount > luckyBagCount) {
               nowSavePoint = (double)Singleton<Role>.Inst.roleData.activitySavePointPart3;
            } else {
               nowSavePoint = ((double)Singleton<Role>.Inst.roleData.activitySavePointPart3 % targetCount);
            }
            break;
        }
            
        VNewsData.SavePointData luckybagSaveData = showLuckyBag[showLuckyIdx];
        // The role's claim counts are indexed by position in showLuckyBag, the same position as
        // the tier.
        byte getRewardCount = Singleton<Role>.Inst.roleData.savePoiteGetRewardCount[showLuckyIdx];

        if (Singleton<Data>.Inst.luckyBagData.ContainsKey(luckybagSaveData.luckyBadId)) {

            switch(newsData.kind) {
            case ESavePointActivityKind.SavePointGetRewardLimitCount:
            case ESavePointActivityKind.SavePointGetRewardNoneLimit:
                // For the reward-count kinds the shown count is clamped to the tier's limit, so
                // the label never reads more than "limit / limit".
                if(getRewardCount > luckybagSaveData.getRewardLimitCount) { getRewardCount = luckybagSaveData.getRewardLimitCount;                     }
                    lable_LuckyBag.text = Text.Get(Singleton<Data>.Inst.luckyBagData[luckybagSaveData.luckyBadId].name) + "\n" + string.Format(Text.Get(59103u), getRewardCount, luckybagSaveData.getRewardLimitCount) ;
                break;
            default:
                    lable_LuckyBag.text = Text.Get(Singleton<Data>.Inst.luckyBagData[luckybagSaveData.luckyBadId].name);
                break;
            }
            }

        // The completion mark uses the first-save flag, progress against the selected tier's
        // target, or claim count against the limit, depending on the activity kind; any other kind
        // hides it.
        switch(newsData.kind) {
            case ESavePointActivityKind.FirstSavePoint:
                sprite_Compelete.gameObject.SetActive(Singleton<Role>.Inst.roleData.firstSavePoint);
            break;
            case ESavePointActivityKind.SavePoint:
            case ESavePointActivityKind.SpendPoint:
            case ESavePointActivityKind.CycleSavePoint:
            case ESavePointActivityKind.CycleSpendPoint:
            case ESavePointActivityKind.TopCycleSavePoint:
            case ESavePointActivityKind.TopCycleSpendPoint:
            case ESavePointActivityKind.SavePointPart2:
            case ESavePointActivityKind.SpendPointPart2:
            case ESavePointActivityKind.CycleSavePointPart2:
            case ESavePointActivityKind.CycleSpendPointPart2:
            case ESavePointActivityKind.TopCycleSavePointPart2:
            case ESavePointActivityKind.TopCycleSpendPointPart2:
            case ESavePointActivityKind.SavePointPart3:
            case ESavePointActivityKind.CycleSavePointPart3:
            case ESavePointActivityKind.TopCycleSavePointPart3:
                sprite_Compelete.gameObject.SetActive(nowSavePoint >= luckyBagCount);
            break;                                    
                                                    
            case ESavePointActivityKind.SavePointGetRewardLimitCount:
            case ESavePointActivityKind.SavePointGetRewardNoneLimit:
                sprite_Compelete.gameObject.SetActive(getRewardCount >= luckybagSaveData.getRewardLimitCount);
            break;                                    
                                                      
            default:
                sprite_Compelete.gameObject.SetActive(false);
            break;
        }
        switch(newsData.kind) {
        case ESavePointActivityKind.FirstSavePoint:
        case ESavePointActivityKind.SavePoint:
        case ESavePointActivityKind.SpendPoint:
        case ESavePointActivityKind.CycleSavePoint:
        case ESavePointActivityKind.CycleSpendPoint:
        case ESavePointActivityKind.TopCycleSavePoint:
        case ESavePointActivityKind.TopCycleSpendPoint:
        case ESavePointActivityKind.SavePointPart2:
        case ESavePointActivityKind.SpendPointPart2:
        case ESavePointActivityKind.CycleSavePointPart2:
        case ESavePointActivityKind.CycleSpendPointPart2:
        case ESavePointActivityKind.TopCycleSavePointPart2:
        case ESavePointActivityKind.TopCycleSpendPointPart2:
        case ESavePointActivityKind.SavePointPart3:
        case ESavePointActivityKind.CycleSavePointPart3:
        case ESavePointActivityKind.TopCycleSavePointPart3:
            // Progress is clamped to tier 0's target. For example 350 of 1000 shows "350 / 1000"
            // and a 0.35 bar; a target of 0 hides the bar and clears the text.
            saveTargetSlider.gameObject.SetActive(targetCount != 0);
            if(targetCount != 0) {
                if(nowSavePoint > targetCount) { nowSavePoint = targetCount; }
                lable_TargetMoney.text = nowSavePoint.ToString() + " / " + targetCount;
                saveTargetSlider.value = (float)(nowSavePoint / targetCount);
            }else{
                lable_TargetMoney.text = string.Empty;
                saveTargetSlider.value = 0f;
            }
        break;
                    
        default:
            saveTargetSlider.gameObject.SetActive(false);
            lable_TargetMoney.text = string.Empty;
            saveTargetSlider.value = 0f;
        break;
    }
    }

    /// <summary>
    /// Pages with open equal to VipSwitch.None's value are never shown. Pages with every date and
    /// hour field equal to it are always shown. Otherwise the server time must fall in the
    /// half-open range from the open time to the close time.
    /// </summary>
    private bool InActivityTime(VNewsPageData pageData)
    {
        if( pageData.open == (int)VipSwitch.None) return false;

        if (pageData.openYear == (int)VipSwitch.None && pageData.closeYear == (int)VipSwitch.None && pageData.openMonth == (int)VipSwitch.None && pageData.closeMonth == (int)VipSwitch.None && pageData.openDay == (int)VipSwitch.None && pageData.closeDay == (int)VipSwitch.None && pageData.openHour == (int)VipSwitch.None && pageData.closeHour == (int)VipSwitch.None) return true;

        //活動日期限制
        byte tempHours = 0;
                    
        DateTime openTime;
        // An hour of 24 or more means midnight of the next day; for example openHour 24 on day 5
        // opens at 00:00 on day 6. The fields have to form a valid date, or the DateTime
        // constructor throws.
        if(pageData.openHour >= 24) {
            tempHours = (byte)VipSwitch.None;
            openTime = new DateTime(pageData.openYear, pageData.openMonth, pageData.openDay, tempHours, (byte)VipSwitch.None, (byte)VipSwitch.None);
            openTime = openTime.AddDays(1);
        } else {
            openTime = new DateTime(pageData.openYear, pageData.openMonth, pageData.openDay, pageData.openHour, (byte)VipSwitch.None, (byte)VipSwitch.None);
        }
        
        DateTime closeTime;
        if(pageData.closeHour >= 24) {
            tempHours = (byte)VipSwitch.None;
            closeTime = new DateTime(pageData.closeYear, pageData.closeMonth, pageData.closeDay, tempHours, (byte)VipSwitch.None, (byte)VipSwitch.None);
            closeTime = closeTime.AddDays(1);
        } else {
            closeTime = new DateTime(pageData.closeYear, pageData.closeMonth, pageData.closeDay, pageData.closeHour, (byte)VipSwitch.None, (byte)VipSwitch.None);
        }

        // The close time itself already counts as closed.
        if(Singleton<Role>.Inst.serverDateTime < openTime ||
          Singleton<Role>.Inst.serverDateTime >= closeTime) return false;
                    
                    
      return true;
    }
  

    /// <summary>
    /// Selects the clicked activity tab using the index that TabController_OnUpdate stored in
    /// triggerInfo, redraws the highlight and sends the reward carousel back to its first page.
    /// </summary>
    public void PaperTab_OnClick() {
        pressSubTabIdx = (int)UIEventTrigger.current.triggerInfo;
        SetActivityTabInfo();
        tabActivityController.Refresh();
        activityRewardController.UpdateTo(0, 0);
    }
    /// <summary>
    /// Reward widgets in the carousel open the shared reward hint.
    /// </summary>
    public void Reward_OnClick() {
        UIItemHint.OpenRewardHint();
    }
    /// <summary>
    /// The activity's openUiId chooses the destination: 0 opens the store, 1 to 4 switch to the
    /// MyCard, VIP, Monthly or growth-card tab. Other values do nothing.
    /// </summary>
    public void ButtonGo_OnClick()
    {
        if (pressSubTabIdx >= showActivityTab.Count) return;
        VNewsData newsData;
        if (!Singleton<Data>.Inst.vNewsData.TryGetValue((ushort)showActivityTab[pressSubTabIdx].parallelismAvtivity, out newsData)) return;

        switch (newsData.openUiId)
        {
            case 0:
                UIs.OpenUI<UIStore>(new object[] { UIStore.EUIStoreFunction.Tag1 });
                break;
            case 1:
                Tag_OnClick((uint)VipSwitch.Perpaid_MyCard);
                break;
            case 2:
                Tag_OnClick((uint)VipSwitch.Vip);
                break;
            case 3:
                Tag_OnClick((uint)VipSwitch.Monthly);
                break;
            case 4:
                Tag_OnClick((uint)VipSwitch.Pinnacle);
                break;
        }        
    }

    /// <summary>
    /// Rebuilds the activity view from the first tab without touching the panels.
    /// </summary>
    public void ReSetSavePointActivity()
    {
        pressSubTabIdx = 0;
        SetShowActivityTab();
        SetActivityTabInfo();
        tabActivityController.UpdateTo(0, 0);
    }

    /// <summary>
    /// Reopens the purchase gate and runs the caller's close callback before the base close.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
		bool_BuyPurchase = true;
        if (closeCallback != null) closeCallback();
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Sends the same two queries as OnOpenUI; their replies refresh the flags and red dots through
    /// SetVipStage.
    /// </summary>
    public void VipRedDotUpdate()
    {
        ClientSocket.Send((byte)2, (byte)45, true);
        Singleton<Item>.Inst.Send_QueryVipInfo();
    }

    public void BeginSavePoint(object data)
    {
        GooglePurchase purchaseData = (GooglePurchase)data;        
    }

    public void TalkingDataSaveSucess()
    {
    }

    private string refreshOrderId()
    {
        return System.DateTime.Now.ToString("yyyyMMddHHmmss");
    }
}
