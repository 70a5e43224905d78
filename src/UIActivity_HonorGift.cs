/*
 * Runs a two-tab activity window: a gift tab that sells three limited gift purchases and shows the
 * previous winner, and a betting tab where the player picks one or three players from a
 * leaderboard list and stakes a fixed price. OnLoadComplete wires the scroll list and reads buy
 * limits and prices, and OnOpenUI asks the mall for consumed counts. Gift clicks pass limit and
 * winner checks, then call Send_UIConsume, directly for the free gift or after a confirmation
 * dialog otherwise; SetUiSell refreshes the counts afterwards. For betting, GroupTag2_OnClick
 * requests leaderboard data, and SetBetPage1 merges winners and losers into the static BetList
 * once both load flags are set. Row clicks fill Bet1SaveData or the Bet3SaveData slots, and a
 * price button opens a confirmation whose callback either sends the picks or restores the earlier
 * ones. The pageCursor, BetCursor and GiftCursor fields decide which branch each handler takes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIActivity_HonorGift : UIController
{
    #region 通用参数
    //签盒最大数量
    public const byte Honor_Bet_Max = 3;
    #endregion
    #region 荣誉礼物参数
    /// <summary>
    /// These three values are only displayed, with a leading plus sign, next to the free, money and
    /// gold gift buttons in OnLoadComplete. The money and gold costs charged come from uiSellData
    /// prices instead.
    /// </summary>
    public const uint HonorFreePrice = 10;
    public const uint HonorMoneyPrice = 10;
    public const uint HonorGoldPrice = 50;
    #endregion
    #region 头奖押注参数
    //魅力王签单价
    public const uint HonorBet1Price = 100;
    //天下第一签单价
    public const uint HonorBet2Price = 500;
    //天下三甲签单价
    public const uint HonorBet3Price = 1000;
    //管理礼物参数
    public const byte HonorBetListMax = 50;
    //修改签位参数
    public const byte HonorChangeBet = 50;
    //头奖押注排行榜ID
    public const byte LeaderboardID = 15;
    //签位公式
    public const ushort FormulaId = 20101;
    //签位公式中的最大天数值修改为10天
    public const byte MaxBetDay = 10;
    #endregion

    public enum PageType : byte
    {
        Honor = 0,
        Bet = 1,
        List = 2,
    }

    #region Title_FlgSprite_Flower
    public UISprite sprite_GroupTag1;
    public UILabel label_GroupTag1;
    #endregion
    #region Title_FlgSprite_Bit
    public UISprite sprite_GroupTag2;
    public UILabel label_GroupTag2;
    #endregion

    #region Panel_MainLook
    public UISprite Sprite_FlowerBG;
    public UISprite Sprite_BitBG;
    public UISprite Sprite_HonorShop;
    public UIPanel Panel_SelectBit;
    public UIPanel Panel_Wait;
    #endregion

    #region Panel_HonorShop
    #region Panel_Desc
    public UILabel label_LastWinnerName;
    public UILabel label_LastWinnerInfo;
    public UITexture texture_LastWinnerBase;
    public Transform transform_LastWinnerRole;
    public UITexture transform_LastWinnerTexture;
    public UITexture texture_WinnerBG;

    /// <summary>
    /// Rebuilt from LastWinner.appearance on every Honor-page refresh and passed to
    /// RenderTextureManager for model slot 0.
    /// </summary>
    private Appearance appearance_LastWinnerRole;
    #endregion
    #region PowerShopItem
    public UILabel Label_HonorFreePrice;
    public UILabel Label_HonorMoneyPrice;
    public UILabel Label_HonorGoldPrice;
    public UILabel Label_HonorNeedFree;
    public UILabel Label_HonorNeedMoney;
    public UILabel Label_HonorNeedGold;
    public UILabel Label_HonorFreeNum;
    public UILabel Label_HonorMoneyNum;
    public UILabel Label_HonorGoldNum;
    public UILabel Label_HaveHonorPrice;
    public GameObject HonorEffect;

    /// <summary>
    /// Buy limits read from uiSellData in OnLoadComplete. If a sell entry is missing, its limit
    /// stays 0, so the remaining count (limit minus consumed) is never positive and that gift's
    /// click shows the limit message.
    /// </summary>
    private byte SellData_HonorFreeMax, SellData_HonorMoneyMax, SellData_HonorGoldMax;
    /// <summary>
    /// Counts already consumed, taken from Mall.uiConsumer by HonorGiftQueryCallback and SetUiSell.
    /// Both operands are bytes and are promoted to int, so limit minus count can go negative
    /// without wrapping.
    /// </summary>
    private byte HonorFree_Num, HonorMoney_Num, HonorGold_Num;
    /// <summary>
    /// Costs shown on the money and gold buttons and inserted into their confirmation text.
    /// </summary>
    private int HonorMoney_price, HonorGold_price;
    /// <summary>
    /// Cached honor currency (ActivitiesCoins[0]). The bet price buttons compare against this
    /// cache, not the live value, so it must be refreshed by UpdateUI or Set_HaveHonorPrice before
    /// they are used.
    /// </summary>
    private uint HaveHonorPrice;
    #endregion

    #endregion

    #region Panel_Champion
    #region Bit1
    public UILabel Label_Bit1;
    public UISprite Sprite_Bit1Title;
    public UILabel Label_Bit1_Rank;
    public UILabel Label_Bit1_Name;
    public UILabel Label_Bit1_Info;
    public UISprite Sprite_Bit1ConutBG;
    public UILabel Label_Bit1ConutRate;
    public UILabel Label_Bit1ConutCoinPrice;

    //Bet1是否有签
    public bool IsBet1Set;

    //Bet1是否用加载数据
    public bool IsSelect13Load;
    /// <summary>
    /// When true, SetBetPage1 draws the saved single pick from Bet1SaveData. SendBitData clears it,
    /// so the slot shows as empty until it is set again.
    /// </summary>
    public bool IsBet1Load;
    /// <summary>
    /// True while a single pick is held in Bet1SaveData during selection. BetCheck refuses to
    /// continue without it, and LoserRole_OnClick accepts a new single pick only while it is false.
    /// </summary>
    public bool IsBet1Get;
    public byte Bet1Rank;
    /// <summary>
    /// Stake chosen by Bet1/2/3_OnClick, held across the confirmation dialog and written into the
    /// packet by SendBitData.
    /// </summary>
    private uint BetCoins;
    /// <summary>
    /// Stake shown for the saved single pick.
    /// </summary>
    public uint Bet1Coins;
    /// <summary>
    /// Day value passed to the rate formula by GetOldBetRateNum in place of today's day.
    /// </summary>
    public byte Bet1DateTime;
    /// <summary>
    /// Holds the saved single pick and also the pick being edited. LoserRole_OnClick overwrites it,
    /// and Bet1CallBack can restore the earlier value.
    /// </summary>
    public LeaderboardSaveData Bet1SaveData;

    //临时UI数据保存
    private System.Action Bet1CallBack;
    #endregion
    #region Bit3
    public UILabel Label_Bit3;
    public UISprite Sprite_Bit3Title;
    public UILabel Label_Bit31_Rank;
    public UILabel Label_Bit31_Name;
    public UILabel Label_Bit31_Info;
    public UILabel Label_Bit32_Rank;
    public UILabel Label_Bit32_Name;
    public UILabel Label_Bit32_Info;
    public UILabel Label_Bit33_Rank;
    public UILabel Label_Bit33_Name;
    public UILabel Label_Bit33_Info;
    public UISprite Sprite_Bit3ConutBG;
    public UILabel Label_Bit3ConutRate;
    public UILabel Label_Bit3ConutCoinPrice;

    //Bet3是否有签
    public bool IsBet3Set;

    //Bet3是否已加载完成
    public bool IsSelectOtherLoad;
    /// <summary>
    /// Three-pick counterpart of IsBet1Load: when true, SetBetPage1 draws whichever Bet3SaveData
    /// slots are non-null. SendBitData clears it.
    /// </summary>
    public bool IsBet3Load;
    /// <summary>
    /// Number of three-pick slots filled, from 0 to Honor_Bet_Max. The next slot written is the
    /// first freed slot below this value, or this value if none is freed.
    /// </summary>
    public int IsBet3Get;
    public byte[] Bet3Rank = new byte[3];
    /// <summary>
    /// Stake shown for the saved three-pick bet.
    /// </summary>
    public uint Bet3Coins;
    /// <summary>
    /// Day value used by GetOldBetRateNum for the three-pick rates.
    /// </summary>
    public byte Bet3DateTime;

    //临时UI数据保存
    public LeaderboardSaveData[] Bet3SaveData = new LeaderboardSaveData[3];
    /// <summary>
    /// Both callbacks hold a snapshot of the picks taken before editing began. BitCheckCallback
    /// runs and clears them when the player declines the bet, which puts the earlier selection
    /// back.
    /// </summary>
    private System.Action Bet3CallBack;
    #endregion
    #region Select
    public UIScrollController scrollController;

    public UILabel Label_SelectTitle;
    /// <summary>
    /// Top leaderboard entries. They come first in BetList and, by GetRankByRoleID, take indices 0,
    /// 1 and 2.
    /// </summary>
    public List<LeaderboardAppearanceData> winnerList = new List<LeaderboardAppearanceData>();
    /// <summary>
    /// Remaining leaderboard entries, appended after winnerList in BetList. GetRankByRoleID offsets
    /// their index by 3.
    /// </summary>
    public List<LeaderboardSaveData> loserList = new List<LeaderboardSaveData>();
    /// <summary>
    /// Static, so the merged list and its IsChack marks belong to the class rather than one window.
    /// Row indices from the scroll list index into it directly.
    /// </summary>
    public static List<BetData> BetList = new List<BetData>();
    #region ListSelect
    /// <summary>
    /// Widget lookups indexed [line, item], matching the indices the scroll controller passes to
    /// ScrollController_OnUpdate.
    /// </summary>
    private LeaderboardItem[,] leaderboardItems;
    #endregion
    #region RoleSelect
    public UISprite Sprite_Select1, Sprite_Select2, Sprite_Select3;
    public UISprite Sprite_Icon1, Sprite_Icon2, Sprite_Icon3;
    public UILabel label_SelectName1, label_SelectName2, label_SelectName3;
    #endregion
    #region Bit_Number&CoinPrice
    #region Panel_Warm
    public UILabel label_Bet1Price;
    public UILabel label_Bet2Price;
    public UILabel label_Bet3Price;
    #endregion
    #endregion
    #endregion

    #endregion

    /// <summary>
    /// Selects the tab: UpdateUI and GroupTagCursor branch on it.
    /// </summary>
    private PageType pageCursor = PageType.Honor;
    /// <summary>
    /// Remembers which gift is being bought across the confirmation dialog. GiftCheckCallback uses
    /// it to choose the consume id, and SetUiSell resets it to None.
    /// </summary>
    private EUISell GiftCursor = EUISell.None;
    /// <summary>
    /// None means the pick panel is closed. Bet1 and Bet3 decide which save data row clicks,
    /// cancels and bet buttons work on.
    /// </summary>
    private BetType BetCursor = BetType.None;
    /// <summary>
    /// Static previous winner. A roleId of 0 means there is none: the gift handlers refuse, and
    /// UpdateUI clears the winner display.
    /// </summary>
    public static LeaderboardAppearanceData LastWinner;

    public enum BetType : byte
    {
        None = 0,
        Bet1 = 1,
        Bet3 = 2,
    }

    #region ListWidget
    /// <summary>
    /// Cached child widgets of one pooled scroll row, so updates skip the FindChild lookups.
    /// </summary>
    private class LeaderboardItem
    {
        public UIEventTrigger eventTrigger;
        public UIEventTrigger eventTrigger2;
        public UILabel label_Rank;
        public UILabel label_Career;
        public UILabel label_Name;
        public UILabel label_Info;
        public UISprite Sprite_ItemSelectBG;
        public UISprite sprite_ItemSelectedBG;
    }

    /// <summary>
    /// Runs once after the scroll controller builds its row grid. It looks up each row's children
    /// by name and stores them at the same [i, j] position. Each row has two triggers, one on the
    /// background and one on the select background; both later receive the data index.
    /// </summary>
    private void ScrollController_OnInit(GameObject[,] items)
    {
        leaderboardItems = new LeaderboardItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                Transform itemTransform = items[i, j].transform;
                LeaderboardItem item = new LeaderboardItem();
                item.eventTrigger = itemTransform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                item.label_Rank = itemTransform.FindChild("Label_Rank").GetComponent<UILabel>();
                item.label_Career = itemTransform.FindChild("Label_Career").GetComponent<UILabel>();
                item.label_Name = itemTransform.FindChild("Label_Name").GetComponent<UILabel>();
                item.label_Info = itemTransform.FindChild("Label_Info").GetComponent<UILabel>();
                item.Sprite_ItemSelectBG = itemTransform.FindChild("Sprite_ItemSelectBG").GetComponent<UISprite>();
                item.eventTrigger2 = itemTransform.FindChild("Sprite_ItemSelectBG").GetComponent<UIEventTrigger>();
                item.sprite_ItemSelectedBG = itemTransform.FindChild("Sprite_ItemSelectedBG").GetComponent<UISprite>();
                leaderboardItems[i, j] = item;
            }
        }
    }

    /// <summary>
    /// Fills one pooled row from BetList[dataIndex] and returns false for any index outside the
    /// list. Both triggers get the index as triggerInfo, and LoserRole_OnClick reads it back to
    /// know which entry was clicked.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= BetList.Count)
            return false;

        LeaderboardItem item = leaderboardItems[lineIndex, itemIndex];
        BetData data = BetList[dataIndex];

        item.eventTrigger.triggerInfo = dataIndex;
        item.eventTrigger2.triggerInfo = dataIndex;
        // The shown rank is the list position plus one, so dataIndex 0 shows "1", whatever the
        // entry's Rank field holds.
        item.label_Rank.text = (dataIndex + 1).ToString();
        item.label_Career.text = Function.GetCareerText(data.career);
        // The name is built up from pieces: the player name only when roleId is non-zero, then " -
        // server" when the server id is known. A roleId 0 entry with a known server therefore
        // shows only the server suffix.
        item.label_Name.text = string.Empty;
        if (data.roleId != 0)
        {
            item.label_Name.text += data.name;
        }
        if (Singleton<Data>.Inst.serverData.ContainsKey((int)data.serverId))
        {
            item.label_Name.text += " - " + Singleton<Data>.Inst.serverData[(int)data.serverId].name;
        }
        item.label_Info.text = Text.Get(38409) + StringUtil.ToMoneyString(data.score);
        // Exactly one of the two select backgrounds is active. IsChack (picked) shows the
        // "selected" one.
        item.Sprite_ItemSelectBG.gameObject.SetActive(!data.IsChack);
        item.sprite_ItemSelectedBG.gameObject.SetActive(data.IsChack);
        return true;
    }
    #endregion

    #region RankData
    /// <summary>
    /// One merged leaderboard row as shown in the pick list, plus an IsChack mark. MergeRankData
    /// creates fresh instances, so a rebuild drops every mark.
    /// </summary>
    public class BetData
    {
        public byte Rank = new byte();
        public ECareer career = new ECareer();
        public ushort serverId = new ushort();
        public uint roleId = new uint();
        public string name = string.Empty;
        public uint score = new uint();

        /// <summary>
        /// Set while this entry is one of the current picks. LoserRole_OnClick uses it to stop the
        /// same entry from filling two three-pick slots.
        /// </summary>
        public bool IsChack;

        /// <summary>
        /// Copies the identity and score fields into a new LeaderboardSaveData with npcId and
        /// flyLevel set to 0. Rank and IsChack are not carried over.
        /// </summary>
        public LeaderboardSaveData DataConversion()
        {
            LeaderboardSaveData data = new LeaderboardSaveData();
            data.career = career;
            data.serverId = serverId;
            data.roleId = roleId;
            data.name = name;
            data.score = score;
            data.npcId = 0;
            data.flyLevel = 0;
            return data;
        }

    }
    #endregion

    #region Init&compoletes
    /// <summary>
    /// Attaches the row callbacks before calling Initialize, because initialization invokes
    /// OnInitializeEnd to build leaderboardItems. It then reads each gift's buy limit and price,
    /// showing a remaining count of 0 until HonorGiftQueryCallback reports the real counts.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();

        #region UISell
        // A sell id missing from uiSellData leaves its labels untouched and its limit and price at
        // 0.
        if (Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.HonorGiftFree))
        {
            SellData_HonorFreeMax = Singleton<Data>.Inst.uiSellData[EUISell.HonorGiftFree].buyLimit;

            Label_HonorFreeNum.text = string.Format(Text.Get(38568), 0);

            Label_HonorNeedFree.text = Text.Get(39194);
            Label_HonorFreePrice.text = "+" + HonorFreePrice.ToString();
        }

        if (Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.HonorGiftMoney))
        {
            SellData_HonorMoneyMax = Singleton<Data>.Inst.uiSellData[EUISell.HonorGiftMoney].buyLimit;

            Label_HonorMoneyNum.text = string.Format(Text.Get(38568), 0);
            HonorMoney_price = Singleton<Data>.Inst.uiSellData[EUISell.HonorGiftMoney].price;

            Label_HonorNeedMoney.text = HonorMoney_price.ToString();
            Label_HonorMoneyPrice.text = "+" + HonorMoneyPrice.ToString();
        }

        if (Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.HonorGiftGold))
        {
            SellData_HonorGoldMax = Singleton<Data>.Inst.uiSellData[EUISell.HonorGiftGold].buyLimit;

            Label_HonorGoldNum.text = string.Format(Text.Get(38568), 0);
            HonorGold_price = Singleton<Data>.Inst.uiSellData[EUISell.HonorGiftGold].price;

            Label_HonorNeedGold.text = HonorGold_price.ToString();
            Label_HonorGoldPrice.text = "+" + HonorGoldPrice.ToString();
        }
        #endregion

        #region HonorBitPrice
        label_Bet1Price.text = HonorBet1Price.ToString();
        label_Bet2Price.text = HonorBet2Price.ToString();
        label_Bet3Price.text = HonorBet3Price.ToString();
        #endregion

    }

    /// <summary>
    /// Every open resets to the Honor tab and starts the asynchronous count query first; labels
    /// show 0 remaining until HonorGiftQueryCallback fills them. UpdateUI reads the cached currency
    /// and draws the last winner.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.HonorGiftFree, EUISell.HonorGiftMoney, EUISell.HonorGiftGold }, HonorGiftQueryCallback);

        LoadTexture();

        pageCursor = PageType.Honor;

        GroupTagCursor();

        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);
    }

    private void LoadTexture()
    {
        TextureManager.Load("store_pap", BGCallBack, texture_WinnerBG);
    }
    /// <summary>
    /// Texture load callback: it ignores a null texture or a null target and otherwise assigns the
    /// texture to the UITexture passed as the parameter.
    /// </summary>
    void BGCallBack(Texture texture, object parameter)
    {
        if (texture == null) return;
        if (parameter == null) return;
        UITexture ui = (UITexture)parameter;
        ui.mainTexture = texture;
    }

    /// <summary>
    /// On success, sets each returned id's consumed count and shows limit minus count. Example:
    /// limit 3 and count 1 shows 2. On failure, nothing changes and the labels keep showing 0.
    /// </summary>
    private void HonorGiftQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                switch (ids[i])
                {
                    case EUISell.HonorGiftFree:
                        HonorFree_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.HonorGiftFree].count;
                        Label_HonorFreeNum.text = string.Format(Text.Get(38568), SellData_HonorFreeMax - HonorFree_Num);
                        break;
                    case EUISell.HonorGiftMoney:
                        HonorMoney_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.HonorGiftMoney].count;
                        Label_HonorMoneyNum.text = string.Format(Text.Get(38568), SellData_HonorMoneyMax - HonorMoney_Num);
                        break;
                    case EUISell.HonorGiftGold:
                        HonorGold_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.HonorGiftGold].count;
                        Label_HonorGoldNum.text = string.Format(Text.Get(38568), SellData_HonorGoldMax - HonorGold_Num);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Releases all rendered model textures, including the winner model started in UpdateUI, before
    /// the base close.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        RenderTextureManager.ClearAll();
        return base.OnCloseUI(paramList);
    }
    #endregion

    #region UpdateUI
    /// <summary>
    /// Redraws the current tab. Honor re-reads the currency and either renders the last winner's
    /// model or hides model slot 0. Bet drops the rendered models and delegates to SetBetPage1.
    /// </summary>
    public void UpdateUI()
    {
        if (pageCursor == PageType.Honor)
        {
            // Index 0 of ActivitiesCoins is the currency this window spends on bets.
            HaveHonorPrice = Singleton<Role>.Inst.roleData.ActivitiesCoins[0];
            Label_HaveHonorPrice.text = HaveHonorPrice.ToString();

            Sprite_FlowerBG.gameObject.SetActive(true);
            Sprite_BitBG.gameObject.SetActive(false);
            Sprite_HonorShop.gameObject.SetActive(true);

            //头奖说明
            if (LastWinner.roleId > 0)
            {
                label_LastWinnerName.text = string.Empty;
                if (LastWinner.roleId != 0)
                {
                    label_LastWinnerName.text += LastWinner.appearance.name;
                }
                if (Singleton<Data>.Inst.serverData.ContainsKey((int)LastWinner.serverId))
                {
                    // Unlike the list rows, the winner label puts the server name on a new line.
                    label_LastWinnerName.text += "\n" + Singleton<Data>.Inst.serverData[(int)LastWinner.serverId].name;
                }

                label_LastWinnerInfo.text = Text.Get(734) + StringUtil.ToMoneyString(LastWinner.score);

                // A new Appearance is built from the winner's data on every refresh, and the model
                // coroutine renders it into transform_LastWinnerTexture.
                appearance_LastWinnerRole = new Appearance(0, new AppearanceData(LastWinner.appearance));
                CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(0, transform_LastWinnerRole, appearance_LastWinnerRole, transform_LastWinnerTexture));
            }
            else
            {
                label_LastWinnerName.text = string.Empty;
                label_LastWinnerInfo.text = string.Empty;
                appearance_LastWinnerRole = new Appearance();
                RenderTextureManager.HideModel(0);
            }

            GroupTagCursor();
        }
        else if (pageCursor == PageType.Bet)
        {
            // Model render textures are not needed on the Bet page.
            RenderTextureManager.ClearAll();
            SetBetPage1();

            GroupTagCursor();
        }
    }

    private void LoadWinnerBaseEnd(Texture texture, object param)
    {
        texture_LastWinnerBase.mainTexture = texture;
    }

    /// <summary>
    /// Colors the two tab headers and toggles the background sprites for pageCursor. On the Bet
    /// page the pick panel stays open only while a pick mode (BetCursor) is active.
    /// </summary>
    private void GroupTagCursor()
    {
        //选项标签
        sprite_GroupTag1.color = pageCursor == PageType.Honor ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_GroupTag1.color = pageCursor == PageType.Honor ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_GroupTag2.color = pageCursor == PageType.Bet ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_GroupTag2.color = pageCursor == PageType.Bet ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        //选项背景
        switch (pageCursor)
        {
            case PageType.Honor:
                Sprite_FlowerBG.gameObject.SetActive(true);
                Sprite_BitBG.gameObject.SetActive(false);
                Sprite_HonorShop.gameObject.SetActive(true);
                Panel_SelectBit.gameObject.SetActive(false);
                break;
            case PageType.Bet:
                Sprite_FlowerBG.gameObject.SetActive(false);
                Sprite_BitBG.gameObject.SetActive(true);
                Sprite_HonorShop.gameObject.SetActive(true);
                //签选择界面
                if (BetCursor != BetType.None)
                    Panel_SelectBit.gameObject.SetActive(true);
                else
                    Panel_SelectBit.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Switches back to the gift tab by recoloring and swapping backgrounds only. It does not call
    /// UpdateUI, so the currency and winner display keep their last values.
    /// </summary>
    public void GroupTag1_OnClick()
    {
        pageCursor = PageType.Honor;

        GroupTagCursor();
    }
    #endregion

    #region HonorGiftHandle
    /// <summary>
    /// The free gift skips the confirmation dialog and consumes at once after its checks. The
    /// checks run in order: remaining count, player is the last winner, no last winner, consumer
    /// entry present.
    /// </summary>
    public void GiftFree_OnClick()
    {
        GiftCursor = EUISell.HonorGiftFree;

        // Example: limit 1 and count 1 gives 0, so the limit message appears and nothing is sent.
        if (SellData_HonorFreeMax - HonorFree_Num <= 0)
        {
            UIs.AddCenterMessage(Text.Get(38469));
            return;
        }

        // The player counts as the winner only when the role id matches and the winner's server id
        // equals the Id of the player's login server entry.
        if (LastWinner.roleId == Singleton<Role>.Inst.roleId && LastWinner.serverId == Singleton<Data>.Inst.serverData[(int)Singleton<Role>.Inst.loginServerId].Id)
        {
            UIs.AddCenterMessage(Text.Get(52843));
            return;
        }
        if (LastWinner.roleId == 0)
        {
            UIs.AddCenterMessage(Text.Get(52842));
            return;
        }
        if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.HonorGiftFree))
            return;

        // The count label is not changed here; SetUiSell refreshes it once the consume is
        // reported.
        Singleton<Mall>.Inst.Send_UIConsume(EUISell.HonorGiftFree, null, null, null, true);

    }

    /// <summary>
    /// Money and gold gifts check their remaining count here, then GiftCheck runs the winner checks
    /// and asks for confirmation.
    /// </summary>
    public void GiftMoney_OnClick()
    {
        GiftCursor = EUISell.HonorGiftMoney;

        if (SellData_HonorMoneyMax - HonorMoney_Num <= 0)
        {
            UIs.AddCenterMessage(Text.Get(38469));
            return;
        }

        GiftCheck();
    }

    public void GiftGold_OnClick()
    {
        GiftCursor = EUISell.HonorGiftGold;
        if (SellData_HonorGoldMax - HonorGold_Num <= 0)
        {
            UIs.AddCenterMessage(Text.Get(38472));
            return;
        }

        GiftCheck();
    }

    /// <summary>
    /// Shared checks for the paid gifts, keyed on GiftCursor. Unlike the free gift, the
    /// consumer-entry check comes first and returns silently. It then opens a confirmation whose
    /// text includes the cost.
    /// </summary>
    private void GiftCheck()
    {
        if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(GiftCursor))
            return;

        if (LastWinner.roleId == Singleton<Role>.Inst.roleId && LastWinner.serverId == Singleton<Data>.Inst.serverData[(int)Singleton<Role>.Inst.loginServerId].Id)
        {
            UIs.AddCenterMessage(Text.Get(52843));
            return;
        }
        if (LastWinner.roleId == 0)
        {
            UIs.AddCenterMessage(Text.Get(52842));
            return;
        }
        if (GiftCursor == EUISell.HonorGiftMoney)
        {
            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(817),
                string.Format(Text.Get(52830), HonorMoney_price),
                Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(GiftCheckCallback)
                );
        }
        else if (GiftCursor == EUISell.HonorGiftGold)
        {
            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(817),
                string.Format(Text.Get(52831), HonorGold_price),
                Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(GiftCheckCallback)
                );
        }
    }

    /// <summary>
    /// Yes sends the consume for GiftCursor and leaves the cursor set until SetUiSell clears it. No
    /// clears the cursor and closes the dialog.
    /// </summary>
    private void GiftCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    UIs.CloseUI<UICheckBox>();

                    if (GiftCursor == EUISell.HonorGiftMoney)
                    {
                        Singleton<Mall>.Inst.Send_UIConsume(EUISell.HonorGiftMoney, null, null, null, true);
                    }
                    else if (GiftCursor == EUISell.HonorGiftGold)
                    {
                        Singleton<Mall>.Inst.Send_UIConsume(EUISell.HonorGiftGold, null, null, null, true);
                    }
                }
                break;
            case UICheckBox.ECheckResult.False:
                GiftCursor = EUISell.None;
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    /// <summary>
    /// Refreshes one gift's consumed count and remaining label after a consume, then updates the
    /// currency display and clears GiftCursor. An id that is not a gift, or has no consumer entry,
    /// returns before either step.
    /// </summary>
    public void SetUiSell(EUISell consumerId)
    {
        if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(consumerId))
            return;

        switch (consumerId)
        {
            case EUISell.HonorGiftFree:
                HonorFree_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.HonorGiftFree].count;
                Label_HonorFreeNum.text = string.Format(Text.Get(38568), SellData_HonorFreeMax - HonorFree_Num);
                break;
            case EUISell.HonorGiftMoney:
                HonorMoney_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.HonorGiftMoney].count;
                Label_HonorMoneyNum.text = string.Format(Text.Get(38568), SellData_HonorMoneyMax - HonorMoney_Num);
                break;
            case EUISell.HonorGiftGold:
                HonorGold_Num = Singleton<Mall>.Inst.uiConsumer[EUISell.HonorGiftGold].count;
                Label_HonorGoldNum.text = string.Format(Text.Get(38568), SellData_HonorGoldMax - HonorGold_Num);
                break;
            default:
                return;
        }

        Set_HaveHonorPrice();

        // Cleared only after a handled gift id; the default branch returns with GiftCursor
        // unchanged.
        GiftCursor = EUISell.None;
    }

    /// <summary>
    /// Stopping the effect first makes repeated calls restart it rather than stack.
    /// </summary>
    public void PlayHonorEffect()
    {
        Effect.Stop(5136, HonorEffect.transform);
        Effect.Play(5136, false, SortingLayerDepth.UIMask_P3, HonorEffect.transform);
    }
    #endregion

    #region BetHandle
    /// <summary>
    /// Opens the bet tab by sending the page request and two leaderboard requests (winners and
    /// losers) for LeaderboardID. The load flags are cleared so MergeRankData will not rebuild
    /// BetList until both are true again. Only pageCursor changes here; nothing is redrawn.
    /// </summary>
    public void GroupTag2_OnClick()
    {
        ClientSocket.Send((byte)ServerPort.HonorGift, (byte)ERequest.HonorBet_Set1Page, true);

        #region 请求数据设置
        //读取15排行榜前三前名
        ClientSocket.sendPacket.Clear();
        // sendPacket is one shared buffer, so it is cleared before each request. Each request
        // carries the leaderboard id byte followed by the int 1.
        ClientSocket.sendPacket.Add((byte)(LeaderboardID));
        ClientSocket.sendPacket.Add((int)1);
        ClientSocket.Send((byte)ServerPort.PlayerData, (byte)Request.GetLeaderboardWinner, ClientSocket.sendPacket, true);

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(LeaderboardID));
        ClientSocket.sendPacket.Add((int)1);
        ClientSocket.Send((byte)ServerPort.PlayerData, (byte)Request.GetLeaderboardLoser, ClientSocket.sendPacket, true);
        #endregion

        IsSelect13Load = IsSelectOtherLoad = false;
        pageCursor = PageType.Bet;
    }

    //签位等级显示模块
    public void SetBetPage1()
    {
        // Without activity data for the PVP activity, the method returns before anything is
        // redrawn, including the final visibility toggles.
        ActivityData activityData;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP), out activityData))
        {
            return;
        }
        // After the activity's end day, both bet areas show the same closed text and both set
        // flags go false, so only the plain labels remain visible.
        if (Singleton<Role>.Inst.serverDateTime.Day > activityData.endDay)
        {
            Label_Bit1.text = Text.Get(38615);
            Label_Bit3.text = Text.Get(38615);
            IsBet1Set = IsBet3Set = false;
        }
        else
        {
            // Rebuilds BetList only once both leaderboards are loaded. MergeRankData already
            // scrolls to the top, and this call repeats that.
            if (MergeRankData())
            {
                scrollController.UpdateTo(0, 0);
            }

            #region Bet1模块
            //读取保存的等级
            if (IsBet1Load)
            {
                // If the save data is null while IsBet1Load is true, IsBet1Set keeps its previous
                // value.
                if (Bet1SaveData != null)
                {
                    Label_Bit1_Rank.text = GetRankStrByRoleID(Bet1SaveData.roleId);
                    Label_Bit1_Name.text = Bet1SaveData.name;
                    Label_Bit1_Info.text = Singleton<Data>.Inst.serverData[Bet1SaveData.serverId].name;

                    Label_Bit1ConutCoinPrice.text = Bet1Coins.ToString();

                    Label_Bit1ConutRate.text = GetOldBetRateStr(BetType.Bet1);

                    IsBet1Set = true;
                }
            }
            else
            {
                // Past MaxBetDay an unsaved slot shows the closed text. Example: on day 11 with
                // MaxBetDay 10, Label_Bit1 shows text 75504.
                if (Singleton<Role>.Inst.serverDateTime.Day > MaxBetDay)
                {
                    Label_Bit1.text = Text.Get(75504);
                }
                IsBet1Set = false;
            }
            #endregion
            #region Bet3模块
            if (IsBet3Load)
            {
                if (Bet3SaveData[0] != null)
                {
                    Label_Bit31_Rank.text = GetRankStrByRoleID(Bet3SaveData[0].roleId);
                    Label_Bit31_Name.text = Bet3SaveData[0].name;
                    Label_Bit31_Info.text = Singleton<Data>.Inst.serverData[Bet3SaveData[0].serverId].name;
                }
                if (Bet3SaveData[1] != null)
                {
                    Label_Bit32_Rank.text = GetRankStrByRoleID(Bet3SaveData[1].roleId);
                    Label_Bit32_Name.text = Bet3SaveData[1].name;
                    Label_Bit32_Info.text = Singleton<Data>.Inst.serverData[Bet3SaveData[1].serverId].name;
                }
                if (Bet3SaveData[2] != null)
                {
                    Label_Bit33_Rank.text = GetRankStrByRoleID(Bet3SaveData[2].roleId);
                    Label_Bit33_Name.text = Bet3SaveData[2].name;
                    Label_Bit33_Info.text = Singleton<Data>.Inst.serverData[Bet3SaveData[2].serverId].name;
                }

                Label_Bit3ConutCoinPrice.text = Bet3Coins.ToString();
                Label_Bit3ConutRate.text = GetOldBetRateStr(BetType.Bet3);

                Label_Bit3.text = Text.Get(75503);
                IsBet3Set = true;
            }
            else
            {
                if (Singleton<Role>.Inst.serverDateTime.Day > MaxBetDay)
                {
                    Label_Bit3.text = Text.Get(75504);
                }
                else
                {
                    Label_Bit1.text = Text.Get(75503);
                }
                IsBet3Set = false;
            }
            #endregion
        }


        // Each area shows either its title and stake block (bet set) or only its plain label (bet
        // not set), never both.
        Sprite_Bit1Title.gameObject.SetActive(IsBet1Set);
        Sprite_Bit1ConutBG.gameObject.SetActive(IsBet1Set);
        Label_Bit1.gameObject.SetActive(!IsBet1Set);

        Sprite_Bit3Title.gameObject.SetActive(IsBet3Set);
        Sprite_Bit3ConutBG.gameObject.SetActive(IsBet3Set);
        Label_Bit3.gameObject.SetActive(!IsBet3Set);

        GroupTagCursor();
    }

    //获取天赋等级倍率公式(current level)(currentSelect Bit count)
    private double GetNewBetRateNum(BetType eBetType, byte bBetCount, byte bBetWin)
    {
        // Rate for a new bet, using today's day. The formula result is scaled by 0.1 and rounded
        // to one decimal; for example, a result of 37 gives 3.7. Bet1 always passes 1, 1. Bet3
        // passes the varying bBetWin before bBetCount.
        double bDoubleValue = (double)0;
        if (eBetType == BetType.Bet1)
        {
            bDoubleValue = System.Math.Round(Function.GetFormulaResult(FormulaId, Singleton<Role>.Inst.serverDateTime.Day, 1, 1) * 0.1, 1);
        }
        else if (eBetType == BetType.Bet3)
        {
            bDoubleValue = System.Math.Round(Function.GetFormulaResult(FormulaId, Singleton<Role>.Inst.serverDateTime.Day, bBetWin, bBetCount) * 0.1, 1);
        }
        return bDoubleValue;
    }

    //获取已有天赋等级倍率公式(oldlevel)(currentSelect Bit count)
    private double GetOldBetRateNum(BetType eBetType, byte bBetCount)
    {
        // Same scaling as GetNewBetRateNum, but using the saved bet's day. For Bet3 the varying
        // count comes third and 3 fourth, matching the argument order BetCheck produces for new
        // bets.
        double bDoubleValue = (double)0;
        if (eBetType == BetType.Bet1)
        {
            bDoubleValue = System.Math.Round(Function.GetFormulaResult(FormulaId, Bet1DateTime, 1, 1) * 0.1, 1);
        }
        else if (eBetType == BetType.Bet3)
        {
            bDoubleValue = System.Math.Round(Function.GetFormulaResult(FormulaId, Bet3DateTime, bBetCount, 3) * 0.1, 1);
        }
        return bDoubleValue;
    }

    //获取已有天赋等级倍率---文字
    private string GetOldBetRateStr(BetType eBetType)
    {
        // The three-pick text takes three rates, built with 3, 2 and 1 in that order.
        string strValue = string.Empty;
        if (eBetType == BetType.Bet1)
        {
            strValue = string.Format(Text.Get(75507), GetOldBetRateNum(BetType.Bet1, 1));
        }
        else if (eBetType == BetType.Bet3)
        {
            strValue = string.Format(Text.Get(75508), GetOldBetRateNum(BetType.Bet3, 3), GetOldBetRateNum(BetType.Bet3, 2), GetOldBetRateNum(BetType.Bet3, 1));
        }
        return strValue;
    }

    #region 服务器获取中奖排行榜数据
    /// <summary>
    /// Maps a role id to a BetList position: its winnerList index, or its loserList index plus 3,
    /// or -1 when absent. Example: a role at loserList index 2 returns 5, shown as rank "6". The
    /// first match wins if a role id appears more than once.
    /// </summary>
    public int GetRankByRoleID(uint roleId)
    {
        int bValue = -1;

        bValue = winnerList.FindIndex(applyData => applyData.roleId == roleId);
        if (bValue > -1) return bValue;

        bValue = loserList.FindIndex(applyData => applyData.roleId == roleId);
        if (bValue > -1) return bValue + 3;

        return bValue;
    }

    /// <summary>
    /// Turns the zero-based position into a one-based rank string, or "--" when the role is in
    /// neither list.
    /// </summary>
    public string GetRankStrByRoleID(uint roleId)
    {
        int bValue = GetRankByRoleID(roleId);
        if (bValue > -1) return (bValue + 1).ToString();
        return "--";
    }
    #endregion

    /// <summary>
    /// Enters single-pick mode. After MaxBetDay it only shows a message; for example, day 11 is
    /// refused. Clicking while already in Bet1 does nothing, so the current pick is kept.
    /// </summary>
    public void BitTitle_OnClick()
    {
        if (Singleton<Role>.Inst.serverDateTime.Day > MaxBetDay)
        {
            UIs.AddCenterMessage(Text.Get(52845));
            return;
        }

        if (BetCursor != BetType.Bet1)
        {
            BetCursor = BetType.Bet1;
            // Clearing IsBet1Get lets LoserRole_OnClick accept a new pick. Bet1SaveData itself is
            // still present at this point.
            IsBet1Get = false;
            SetBetPage2();
        }
    }

    /// <summary>
    /// Enters three-pick mode with the counter at 0. It also stores a restore callback holding the
    /// three current slots, so declining the bet puts them back.
    /// </summary>
    public void BitThree_OnClick()
    {
        if (Singleton<Role>.Inst.serverDateTime.Day > MaxBetDay)
        {
            UIs.AddCenterMessage(Text.Get(52845));
            return;
        }

        if (BetCursor != BetType.Bet3)
        {
            BetCursor = BetType.Bet3;
            IsBet3Get = 0;

            // The locals capture the slot references as they are now. Later writes into
            // Bet3SaveData do not change what the callback restores.
            LeaderboardSaveData tempSaveData1 = Bet3SaveData[0];
            LeaderboardSaveData tempSaveData2 = Bet3SaveData[1];
            LeaderboardSaveData tempSaveData3 = Bet3SaveData[2];
            Bet3CallBack = delegate
            {
                ResetBet3SaveData(tempSaveData1, tempSaveData2, tempSaveData3);
            };

            SetBetPage2();
        }
    }

    /// <summary>
    /// Builds BetList as winners followed by losers, but only when both load flags are set;
    /// otherwise it returns false and leaves the list unchanged. Every rebuild makes new BetData
    /// objects, so all IsChack marks are lost.
    /// </summary>
    public bool MergeRankData()
    {
        if (!(IsSelect13Load && IsSelectOtherLoad)) return false;

        BetList.Clear();

        for (int i = 0; i < winnerList.Count; i++)
        {
            BetData imgData = new BetData();
            imgData.Rank = (byte)(i + 1);
            imgData.career = winnerList[i].appearance.career;
            imgData.serverId = winnerList[i].serverId;
            imgData.roleId = winnerList[i].roleId;
            imgData.name = winnerList[i].appearance.name;
            imgData.score = winnerList[i].score;
            BetList.Add(imgData);
        }
        // Loser ranks continue from the winner count, offset from the list position that
        // ScrollController_OnUpdate shows.
        int sign = winnerList.Count;
        for (int i = 0; i < loserList.Count; i++)
        {
            BetData imgData = new BetData();
            imgData.Rank = (byte)(i + sign);
            imgData.career = loserList[i].career;
            imgData.serverId = loserList[i].serverId;
            imgData.roleId = loserList[i].roleId;
            imgData.name = loserList[i].name;
            imgData.score = loserList[i].score;
            BetList.Add(imgData);
        }

        scrollController.UpdateTo(0, 0);

        return true;
    }

    /// <summary>
    /// Shows the pick panel in place of the shop for the current mode and clears all three icons
    /// and names before redrawing the filled ones. With BetCursor None it hides the panel and shows
    /// the shop again.
    /// </summary>
    public void SetBetPage2()
    {
        if (BetCursor != BetType.None)
        {
            Panel_SelectBit.gameObject.SetActive(true);
            Sprite_HonorShop.gameObject.SetActive(false);

            Sprite_Icon1.spriteName = string.Empty;
            Sprite_Icon2.spriteName = string.Empty;
            Sprite_Icon3.spriteName = string.Empty;

            label_SelectName1.text = string.Empty;
            label_SelectName2.text = string.Empty;
            label_SelectName3.text = string.Empty;

            switch (BetCursor)
            {
                case BetType.Bet1:
                    Sprite_Select2.gameObject.SetActive(false);
                    Sprite_Select3.gameObject.SetActive(false);

                    if (IsBet1Set)
                        Label_SelectTitle.text = Text.Get(75511);
                    else
                        Label_SelectTitle.text = Text.Get(75510);

                    if (IsBet1Get)
                    {
                        Sprite_Icon1.spriteName = Function.GetCareerPicture(Bet1SaveData.career);
                        label_SelectName1.text = Bet1SaveData.name;
                    }

                    break;
                case BetType.Bet3:
                    Sprite_Select2.gameObject.SetActive(true);
                    Sprite_Select3.gameObject.SetActive(true);

                    if (IsBet3Set)
                        Label_SelectTitle.text = Text.Get(75511);
                    else
                        Label_SelectTitle.text = Text.Get(75510);

                    // Slots are drawn by comparing the fill counter against each slot index, from
                    // 2 down to 0.
                    if (IsBet3Get > (int)2)
                    {
                        Sprite_Icon3.spriteName = Function.GetCareerPicture(Bet3SaveData[2].career);
                        label_SelectName3.text = Bet3SaveData[2].name;
                    }

                    if (IsBet3Get > (int)1)
                    {
                        Sprite_Icon2.spriteName = Function.GetCareerPicture(Bet3SaveData[1].career);
                        label_SelectName2.text = Bet3SaveData[1].name;
                    }

                    if (IsBet3Get > (int)0)
                    {
                        Sprite_Icon1.spriteName = Function.GetCareerPicture(Bet3SaveData[0].career);
                        label_SelectName1.text = Bet3SaveData[0].name;
                    }
                    break;
            }
        }
        else
        {
            Panel_SelectBit.gameObject.SetActive(false);
            Sprite_HonorShop.gameObject.SetActive(true);
        }
    }

    private void UpdateBetPage2()
    {
        if (BetCursor != BetType.None)
        {
            Panel_SelectBit.gameObject.SetActive(true);
            Sprite_HonorShop.gameObject.SetActive(false);
            //请求角色选择
            Sprite_Select1.spriteName = string.Empty;
            Sprite_Select2.spriteName = string.Empty;
            Sprite_Select3.spriteName = string.Empty;
        }
        switch (BetCursor)
        {
            case BetType.Bet1:
                Sprite_Select2.gameObject.SetActive(false);
                Sprite_Select3.gameObject.SetActive(false);

                if (IsBet1Get)
                {
                    Sprite_Select1.spriteName = Function.GetCareerPicture(Bet1SaveData.career);
                }
                break;
            case BetType.Bet3:
                Sprite_Select2.gameObject.SetActive(true);
                Sprite_Select3.gameObject.SetActive(true);

                if (IsBet3Get == (int)3)
                {
                    Sprite_Select1.spriteName = Function.GetCareerPicture(Bet3SaveData[2].career);
                }
                if (IsBet3Get == (int)2)
                {
                    Sprite_Select1.spriteName = Function.GetCareerPicture(Bet3SaveData[1].career);
                }
                if (IsBet3Get == (int)1)
                {
                    Sprite_Select1.spriteName = Function.GetCareerPicture(Bet3SaveData[0].career);
                }
                break;
            default:
                Panel_SelectBit.gameObject.SetActive(false);
                Sprite_HonorShop.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Leaves pick mode by unmarking every row and dropping the picks of the current mode (all
    /// three slots unless the mode was Bet1). The fill counters are not reset here;
    /// BitTitle_OnClick and BitThree_OnClick reset them when a mode is entered again.
    /// </summary>
    public void Close_Panel_SelectBit_OnClick()
    {
        for (int i = 0; i < BetList.Count; i++)
        {
            BetList[i].IsChack = false;
        }
        if (BetCursor == BetType.Bet1)
        {
            Bet1SaveData = null;
        }
        else
        {
            for (byte i = 0; i < (byte)3; i++)
            {
                Bet3SaveData[i] = null;
            }
        }
        BetCursor = BetType.None;
        scrollController.UpdateTo(0, 0);
        SetBetPage2();
    }

    //检查签选择
    private void BetCheck(uint BetCoin)
    {
        // Confirms a bet at the given price. Bet1 needs a held pick; Bet3 needs all Honor_Bet_Max
        // slots filled. The text id depends on whether a bet is already set, and the message
        // includes the stake and the new rate or rates.
        uint tempValue = (uint)0;
        if (BetCursor == BetType.Bet1)
        {
            if (!IsBet1Get)
            {
                UIs.AddCenterMessage(Text.Get(53000));
                return;
            }
            if (!IsBet1Set)
                tempValue = 75516;
            else
                tempValue = 75518;

            // Stored so SendBitData can send the stake after the dialog closes.
            BetCoins = BetCoin;

            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(817),
                string.Format(Text.Get(tempValue), BetCoin, GetNewBetRateNum(BetType.Bet1, 1, 1)),
                Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BitCheckCallback)
                );
        }
        else if (BetCursor == BetType.Bet3)
        {
            // Example: with two of three slots filled, message 52996 appears and no dialog opens.
            if (IsBet3Get < (int)Honor_Bet_Max)
            {
                UIs.AddCenterMessage(Text.Get(52996));
                return;
            }
            if (!IsBet3Set)
                tempValue = 75517;
            else
                tempValue = 75519;

            BetCoins = BetCoin;

            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(817),
                string.Format(Text.Get(tempValue), BetCoin, GetNewBetRateNum(BetType.Bet3, 3, 3), GetNewBetRateNum(BetType.Bet3, 3, 2), GetNewBetRateNum(BetType.Bet3, 3, 1)),
                Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BitCheckCallback)
                );
        }
    }
    /// <summary>
    /// The three price buttons differ only in the stake they pass. Each checks the cached
    /// HaveHonorPrice, so the cache must be current.
    /// </summary>
    public void Bet1_OnClick()
    {
        if (HaveHonorPrice >= HonorBet1Price)
        {
            BetCheck(HonorBet1Price);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(52844));
        }
    }

    public void Bet2_OnClick()
    {
        if (HaveHonorPrice >= HonorBet2Price)
        {
            BetCheck(HonorBet2Price);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(52844));
        }
    }

    public void Bet3_OnClick()
    {
        if (HaveHonorPrice >= HonorBet3Price)
        {
            BetCheck(HonorBet3Price);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(52844));
        }
    }

    //发送签选择
    private void SendBitData()
    {
        ClientSocket.sendPacket.Clear();
        if (BetCursor == BetType.Bet1)
        {
            // Clearing the set and load flags makes the following SetBetPage1 draw the slot as
            // empty until it is loaded again.
            IsBet1Set = IsBet1Load = false;

            ClientSocket.sendPacket.Add((byte)BetCursor);
            ClientSocket.sendPacket.Add(BetCoins);
            ClientSocket.sendPacket.Add((byte)1);
            ClientSocket.sendPacket.Add(Bet1SaveData.serverId);
            ClientSocket.sendPacket.Add(Bet1SaveData.roleId);
        }
        else if (BetCursor == BetType.Bet3)
        {
            IsBet3Set = IsBet3Load = false;

            // Three-pick packet layout: type byte (2), uint stake, count byte (3), then for each
            // slot a ushort server id and a uint role id. All three slots must be non-null, which
            // BetCheck ensures.
            ClientSocket.sendPacket.Add((byte)BetCursor);
            ClientSocket.sendPacket.Add(BetCoins);
            ClientSocket.sendPacket.Add(Honor_Bet_Max);
            for (byte i = 0; i < Honor_Bet_Max; i++)
            {
                ClientSocket.sendPacket.Add(Bet3SaveData[i].serverId);
                ClientSocket.sendPacket.Add(Bet3SaveData[i].roleId);
            }
        }

        ClientSocket.Send((byte)ServerPort.HonorGift, (byte)ERequest.HonorBet_SetFirstPage, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Yes sends the bet. No resets the cursor and runs the restore callbacks, scrolling back to
    /// the top when three-pick data was restored. Either way the pick panel is closed and the bet
    /// page is redrawn.
    /// </summary>
    private void BitCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    UIs.CloseUI<UICheckBox>();

                    SendBitData();
                }
                break;
            case UICheckBox.ECheckResult.False:
                {
                    BetCursor = BetType.None;
                    // Each callback runs at most once and is cleared afterward. The Yes path
                    // leaves them in place.
                    if (Bet1CallBack != null)
                    {
                        Bet1CallBack();
                        Bet1CallBack = null;
                    }
                    if (Bet3CallBack != null)
                    {
                        Bet3CallBack();
                        Bet3CallBack = null;

                        scrollController.UpdateTo(0, 0);
                    }

                    UIs.CloseUI<UICheckBox>();
                }
                break;
        }
        // SetBetPage2 runs first with the cursor None so the panel closes. SetBetPage1 then
        // redraws the bet areas and, through GroupTagCursor, the tab state.
        BetCursor = BetType.None;
        SetBetPage2();
        SetBetPage1();
    }

    /// <summary>
    /// Updates the cached currency to the stored value minus SubPrice, but only when the difference
    /// is positive. Example: with 100 stored and SubPrice 100 the difference is 0, so the cache and
    /// label keep their previous value.
    /// </summary>
    public void Set_HaveHonorPrice(uint SubPrice = (uint)0)
    {
        if (Singleton<Role>.Inst.roleData.ActivitiesCoins[0] - SubPrice > 0)
        {
            HaveHonorPrice = Singleton<Role>.Inst.roleData.ActivitiesCoins[0] - SubPrice;
        }

        Label_HaveHonorPrice.text = HaveHonorPrice.ToString();
    }

    /// <summary>
    /// Removes the pick in slot 1 of the current mode. The matching row is located through
    /// GetRankByRoleID and used as a BetList index. If the role cannot be found, nothing changes
    /// and the pick stays.
    /// </summary>
    public void Cancel_Select1()
    {
        if (BetCursor == BetType.Bet1 && IsBet1Get)
        {
            if (Bet1SaveData == null) return;
            int bValue = GetRankByRoleID(Bet1SaveData.roleId);
            if (bValue > -1)
            {
                BetList[bValue].IsChack = false;
                Bet1SaveData = null;
                IsBet1Get = false;
                Sprite_Icon1.spriteName = string.Empty;
                label_SelectName1.text = string.Empty;
                scrollController.UpdateTo(0, 0);
            }
        }
        else if (BetCursor == BetType.Bet3)
        {
            // Three-pick cancels do not check the fill counter. The null check on the slot is what
            // stops a second decrement.
            if (Bet3SaveData[0] == null) return;
            int bValue = GetRankByRoleID(Bet3SaveData[0].roleId);
            if (bValue > -1)
            {
                BetList[bValue].IsChack = false;
                Bet3SaveData[0] = null;
                Sprite_Icon1.spriteName = string.Empty;
                label_SelectName1.text = string.Empty;
                // Three-pick slots are freed independently. New picks fill the first freed slot
                // below IsBet3Get before index IsBet3Get.
                IsBet3Get--;
                scrollController.UpdateTo(0, 0);
            }
        }
    }
    /// <summary>
    /// Same as the slot-0 cancel, for slot 1 of three-pick mode only.
    /// </summary>
    public void Cancel_Select2()
    {
        if (BetCursor == BetType.Bet3)
        {
            if (Bet3SaveData[1] == null) return;
            int bValue = GetRankByRoleID(Bet3SaveData[1].roleId);
            if (bValue > -1)
            {
                BetList[bValue].IsChack = false;
                Bet3SaveData[1] = null;
                Sprite_Icon2.spriteName = string.Empty;
                label_SelectName2.text = string.Empty;
                IsBet3Get--;
                scrollController.UpdateTo(0, 0);
            }
        }
    }
    /// <summary>
    /// Same as the slot-0 cancel, for slot 2 of three-pick mode only.
    /// </summary>
    public void Cancel_Select3()
    {
        if (BetCursor == BetType.Bet3)
        {
            if (Bet3SaveData[2] == null) return;
            int bValue = GetRankByRoleID(Bet3SaveData[2].roleId);
            if (bValue > -1)
            {
                BetList[bValue].IsChack = false;
                Bet3SaveData[2] = null;
                Sprite_Icon3.spriteName = string.Empty;
                label_SelectName3.text = string.Empty;
                IsBet3Get--;
                scrollController.UpdateTo(0, 0);
            }
        }
    }

    /// <summary>
    /// Used by Bet1CallBack to put back the pick saved before editing.
    /// </summary>
    public void ResetBet1SaveData(LeaderboardSaveData data)
    {
        Bet1SaveData = data;
    }
    /// <summary>
    /// Used by Bet3CallBack to put back all three slots at once.
    /// </summary>
    public void ResetBet3SaveData(LeaderboardSaveData d1, LeaderboardSaveData d2, LeaderboardSaveData d3)
    {
        Bet3SaveData[0] = d1;
        Bet3SaveData[1] = d2;
        Bet3SaveData[2] = d3;
    }
    /// <summary>
    /// Handles a row click using the data index stored in the row trigger. It returns on a missing
    /// trigger or index, an index past the list, or a roleId 0 entry. In Bet1 mode it takes a pick
    /// only while none is held. In Bet3 mode it takes one while slots are free, rejecting rows
    /// already picked.
    /// </summary>
    public void LoserRole_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        int value;
        if (UIEventTrigger.current.triggerInfo != null)
        {
            value = (int)UIEventTrigger.current.triggerInfo;
        }
        else
        {
            return;
        }
        if (value >= BetList.Count)
            return;
        if (BetList[value].roleId == 0)
            return;

        if (BetCursor == BetType.Bet1 && !IsBet1Get)
        {
            BetList[value].IsChack = true;

            // Snapshot of the previous single pick for Bet1CallBack, so a declined bet restores
            // it.
            LeaderboardSaveData tempSaveData = Bet1SaveData;
            Bet1CallBack = delegate
            {
                ResetBet1SaveData(tempSaveData);
            };

            Bet1SaveData = BetList[value].DataConversion();

            IsBet1Get = true;
            SetBetPage2();
            scrollController.UpdateTo(0, 0);
        }
        else if (BetCursor == BetType.Bet3 && IsBet3Get < Honor_Bet_Max)
        {
            // This mark check stops one player from filling two slots. The Bet1 branch does not
            // need it, because it only accepts a pick when none is held.
            if (BetList[value].IsChack) return;

            BetList[value].IsChack = true;

            // Fills the first freed slot below the counter, else the slot at the counter. Example:
            // slots 0, 1, 2 filled, cancel 0 gives counter 2, and the next pick fills slot 0.
            // Cancel 2 instead, and no null is found below 2, so slot 2 is filled.
            int slot = IsBet3Get;
            for (int i = 0; i < IsBet3Get; i++)
            {
                if (Bet3SaveData[i] == null)
                {
                    slot = i;
                    break;
                }
            }
            Bet3SaveData[slot] = BetList[value].DataConversion();

            IsBet3Get++;
            SetBetPage2();
            scrollController.UpdateTo(0, 0);
        }
    }
    #endregion

    #region ButtonHandle
    /// <summary>
    /// Opens the exchange window on its Tag8 function.
    /// </summary>
    public void HonorShop_OnClick()
    {
        UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag8);
    }

    /// <summary>
    /// Closing goes through UIs, so OnCloseUI runs and clears the rendered model textures.
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivity_HonorGift>();
    }
    #endregion
}
