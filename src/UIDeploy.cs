/*
 * UIDeploy is a panel with three tabs, chosen by currentFunction: a hire and upgrade list of
 * warriors, a team deploy list, and a paged grid of formation slots. OnLoadComplete connects the
 * three scroll controllers to their init and update callbacks. OnOpenUI resets the tab to Hire,
 * works out how many formation pages are open and calls UpdateUI, which recolours the tabs and
 * then rebuilds either warriorList or the formation page. Most click handlers read an id or slot
 * from UIEventTrigger.current.triggerInfo and check coins, money or bag items on the client. They
 * then send a packet through the shared ClientSocket.sendPacket buffer, or open a confirm box
 * whose callback sends it. warriorList, selectIndex, currentPage and canSelectNPCID are shared by
 * the row updaters, the sorts and the formation handlers, so each list must be rebuilt before the
 * scroll controller that reads it is refreshed.
 */
using UnityEngine;

public class UIDeploy : UIController {
    /// <summary>
    /// Formation slots per page. A slot's absolute index into formationData is page * 8 + position;
    /// CheckCanOpenPage, the page updater and OnClick_TeamFormatIcon all use this mapping.
    /// </summary>
    private const int MAX_COUNT_PER_PAGE = 8;
    /// <summary>
    /// Bag item id that OnClick_TeamFormatEnchase counts and SendUse consumes, in the amount
    /// CalculateCostItem gives for the selected slot.
    /// </summary>
    private const ushort ITEM_ID_ENCHANSE = 31099;
    /// <summary>
    /// Item consumed by a random formation change. SendChange picks it when npcId is 0;
    /// itemController_Random also displays it.
    /// </summary>
    private const ushort ITEM_ID_RANDOMCHANGE = 31100;
    /// <summary>
    /// Item consumed by a select formation change. SendChange picks it when an npc id is given;
    /// itemController_Select also displays it.
    /// </summary>
    private const ushort ITEM_ID_SELECTCHANGE = 31101;
    /// <summary>
    /// The colour of this sprite doubles as state. ScrollController_Warrior_OnUpdate treats the
    /// Hire tab as active when the colour equals Consts.Unity_Color_TagChoose, so UpdateUI must set
    /// the tag colours before the rows are refreshed.
    /// </summary>
    public UISprite sprite_HireTag;
    public UILabel label_HireTag;
    public UISprite sprite_TeamTag;
    public UILabel label_TeamTag;
    public UILabel label_SimpleSort;
    public UILabel label_UpgradeItem;
    public UILabel label_NoWarrior;
    public UIScrollView scrollView_Warrior;
    public UIScrollController scrollController_Warrior;

    public UISprite sprite_TeamFormat_Tag;
    public UILabel label_TeamFormat_Tag;
    public GameObject rootObj_TeamFormat;
    public UILabel label_TeamformatDetail;
    public UISprite sprite_DetailBg;
    public UISprite sprite_TeamFormat_Change;
    public UISprite sprite_TeamFormat_Enchase;
    public PagePointController pagePoint;
    public GameObject rootObj_TeamFormatChangeBtn;
    public UILabel label_TeamFormatChangeBtn_Ramdon;
    public UILabel label_TeamFormatChangeBtn_Select;
    public UITexture texture_Teamformat_Bk1;
    public UITexture texture_Teamformat_Bk2;
    public UITexture texture_Teamformat_Change_Bk;
    public UITexture texture_Teamformat_Select_Bk;

    public GameObject rootObj_TeamFormatChange_SelectWarrior;
    public UIItemController itemController_Select;
    public UIItemController itemController_Random;
    public UIScrollController scrollController_TeamFormat;
    public UIScrollController scrollController_TeamFormatWarrior;


    /// <summary>
    /// Widget references cached for each cell of scrollController_Warrior, indexed [line, item]
    /// exactly as the controller passes them to the update callback. Stays null until
    /// ScrollController_Warrior_OnInit runs.
    /// </summary>
    private UIDeploy.WarriorItem[,] warriorItems;
    /// <summary>
    /// Active tab. OnOpenUI sets it to Hire and the three tag handlers change it. It decides which
    /// ids warriorList holds and which parts of each row are shown.
    /// </summary>
    private UIDeploy.EUIDeployFunction currentFunction;

    /// <summary>
    /// One cell per visible formation page. Each cell holds MAX_COUNT_PER_PAGE slot widgets.
    /// </summary>
    private UIDeploy.TeamFormatItem[,] teamFormatItems;
    private UIDeploy.TeamFormatWarroirItem[,] teamFormatWarriorItems;

    /// <summary>
    /// Npc ids currently listed; a row's dataIndex indexes straight into it. The Team and
    /// TeamFormat tabs fill it with the npcId of every entry in warriors, and Hire fills it with
    /// the keys of warriorsCoin. The formation updater also uses it to grey the icon of any slot
    /// whose saved warrior is not in the list.
    /// </summary>
    private System.Collections.Generic.List<ushort> warriorList = new System.Collections.Generic.List<ushort>();
    /// <summary>
    /// Formation page last reported by ScrollController_TeamFormat_OnRootChange.
    /// OnClick_TeamFormatIcon adds the clicked slot position to it to get selectIndex.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Selected formation slot as an absolute index into formationData. -1 means no selection, and
    /// UpdateTeamFormatInfo shows its hint text in that case.
    /// </summary>
    private int selectIndex = -1;
    /// <summary>
    /// Number of formation pages the scroll may show. It starts at 3 and is replaced by
    /// CheckCanOpenPage each time the panel opens. The page updater and OnRootChange reject data
    /// indices at or beyond it.
    /// </summary>
    private int max_page = 3;
    /// <summary>
    /// Warrior picked in the select-change list. 0 means nothing is picked; OnClick_SelectConfirm
    /// then refuses to send.
    /// </summary>
    private ushort selectNpcId;
    /// <summary>
    /// Candidates for a select change, each with the attribute value it would give the selected
    /// slot. UpdateCanSelectWarrior fills and sorts it, and
    /// ScrollController_TeamFormatWarrior_OnUpdate reads it by dataIndex.
    /// </summary>
    private System.Collections.Generic.List<UIDeploy.CanSelectData> canSelectNPCID = new System.Collections.Generic.List<UIDeploy.CanSelectData>();

    /// <summary>
    /// Builds the warrior row cache by finding named children in each cell GameObject. If a prefab
    /// child is renamed, FindChild returns null and the GetComponent call on it throws. The cache
    /// array takes the controller's [line, item] dimensions.
    /// </summary>
    private void ScrollController_Warrior_OnInit(GameObject[,] items)
    {
        this.warriorItems = new UIDeploy.WarriorItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.warriorItems[i, j] = new UIDeploy.WarriorItem();
                // The Sprite_BG child supplies both the background sprite and the trigger whose
                // triggerInfo Warrior_OnClick reads.
                this.warriorItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                this.warriorItems[i, j].eventTrigger_Deploy = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                this.warriorItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.warriorItems[i, j].label_Kind = items[i, j].transform.FindChild("Label_Kind").GetComponent<UILabel>();
                this.warriorItems[i, j].warriorWidget = items[i, j].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();
                // Star sprites are looked up as Sprite_Star_1 upward, one for each slot of the
                // five-element sprite_Star array in WarriorItem.
                for (int k = 0; k < this.warriorItems[i, j].sprite_Star.Length; k++)
                {
                    this.warriorItems[i, j].sprite_Star[k] =
                        items[i, j].transform.FindChild("Sprite_Star_" + (k + 1).ToString()).GetComponent<UISprite>();
                }
                this.warriorItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                this.warriorItems[i, j].label_FlyLevel = items[i, j].transform.FindChild("Label_FlyLevel").GetComponent<UILabel>();
                this.warriorItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
                this.warriorItems[i, j].label_Coin = items[i, j].transform.FindChild("Label_Coin").GetComponent<UILabel>();
                this.warriorItems[i, j].label_CoinTitle = items[i, j].transform.FindChild("Label_CoinTitle").GetComponent<UILabel>();
                this.warriorItems[i, j].label_MaxCoin = items[i, j].transform.FindChild("Label_MaxCoin").GetComponent<UILabel>();
                this.warriorItems[i, j].label_UpgradeItem = items[i, j].transform.FindChild("Label_UpgradeItem").GetComponent<UILabel>();
                // The Sprite_Hire child supplies both the button sprite and the trigger whose
                // triggerInfo Hire_OnClick reads.
                this.warriorItems[i, j].sprite_Hire = items[i, j].transform.FindChild("Sprite_Hire").GetComponent<UISprite>();
                this.warriorItems[i, j].eventTrigger_Hire = items[i, j].transform.FindChild("Sprite_Hire").GetComponent<UIEventTrigger>();
                this.warriorItems[i, j].label_Hire = items[i, j].transform.FindChild("Label_Hire").GetComponent<UILabel>();
                this.warriorItems[i, j].sprite_InDeploy = items[i, j].transform.FindChild("Sprite_InDeploy").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Fills one visible cell from warriorList[dataIndex]. It returns false without touching the
    /// cell when the index is out of range or the npc id is missing from npcData. A warrior counts
    /// as owned when the save data fetched through GetWarriorIndex has the same npcId as the listed
    /// id. Owned rows show saved stars, level and fight score. Other rows are greyed and show the
    /// npc's base star and base fight point.
    /// </summary>
    private bool ScrollController_Warrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= this.warriorList.Count)
            return false;

        if( !Singleton<Data>.Inst.npcData.ContainsKey(this.warriorList[dataIndex]) )
            return false;

        // Hire mode is read from the tag colour rather than from currentFunction. The two agree
        // after UpdateUI, because only the Hire tab gets Unity_Color_TagChoose.
        bool showHireInfo = (this.sprite_HireTag.color == Consts.Unity_Color_TagChoose);

        NpcData npcData = Singleton<Data>.Inst.npcData[this.warriorList[dataIndex]];

        ushort warriorCoin = Singleton<Warrior>.Inst.GetWarriorCoin(this.warriorList[dataIndex]);

        ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(this.warriorList[dataIndex]);

        // This lookup runs even for unowned ids, whose index may be 0. Ownership below is decided
        // by comparing npcId, not by testing the index.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

        ushort nextCoin = Singleton<Warrior>.Inst.GetWarriorNextCoin(this.warriorList[dataIndex]);

        // Coins and items needed for the next fly level, used by the MaxCoin label, the upgrade
        // item line and the fly button.
        int flyCoin = warriorSaveData.flyRequireCoin;
        int flyItem = warriorSaveData.flyRequireItem;

        // The score falls back to FightFormula.GetBaseFightPoint when the warrior is unowned
        // (index 0) or its fight point comes back as 0.
        int score = 0;
        if (warriorIndex > 0)
        {
            score = Singleton<Warrior>.Inst.GetWarriorFightPoint(warriorIndex, false).score;
        }
        if ( score == 0)
        {
            score = FightFormula.GetBaseFightPoint(npcData.Id);
        }

        // Rows are drawn 280 high in the Hire tab, which shows the coin and upgrade item lines,
        // and 235 otherwise.
        this.warriorItems[lineIndex, itemIndex].sprite_BG.height = showHireInfo ? 280 : 235;
        this.warriorItems[lineIndex, itemIndex].sprite_BG.color = 
            (warriorSaveData.npcId == npcData.Id) ? Consts.Unity_Color_White : Consts.Unity_Color_Gray;
        // The npc id is stored on the deploy trigger so Warrior_OnClick knows which row was
        // clicked.
        this.warriorItems[lineIndex, itemIndex].eventTrigger_Deploy.triggerInfo = this.warriorList[dataIndex];
        this.warriorItems[lineIndex, itemIndex].label_Name.text =
            Function.GetNpcName(npcData.Id, true);
        this.warriorItems[lineIndex, itemIndex].label_Kind.text =
            Text.Get(npcData.warriorDescription);
        this.warriorItems[lineIndex, itemIndex].warriorWidget.UpdateWidget(false, this.warriorList[dataIndex], 0, null);
        this.warriorItems[lineIndex, itemIndex].warriorWidget.sprite_Icon.color =
            (warriorSaveData.npcId == npcData.Id) ? Color.white : Color.gray;

        // Owned rows light stars up to the saved star, other rows up to the npc's base star.
        // Example: star 3 lights sprites 0 to 2 white and leaves 3 and 4 gray.
        for (int i = 0; i < this.warriorItems[lineIndex, itemIndex].sprite_Star.Length; i++)
        {
            this.warriorItems[lineIndex, itemIndex].sprite_Star[i].color =
                (i < ((warriorSaveData.npcId == npcData.Id) ? warriorSaveData.star : npcData.star)) ? Color.white : Color.gray;
        }

        // Three cases for the level label: owned shows "Lv." and the level in orange; unowned with
        // coins at or above nextCoin shows text 305 in sky blue; otherwise text 311 in text white.
        if (warriorSaveData.npcId == npcData.Id)
        {
            this.warriorItems[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_White;
            this.warriorItems[lineIndex, itemIndex].label_Level.text = "Lv." + warriorSaveData.level.ToString();
            this.warriorItems[lineIndex, itemIndex].label_Level.color = Consts.Unity_Color_Orange;
        }
        else if (warriorCoin >= nextCoin)
        {
            this.warriorItems[lineIndex, itemIndex].label_Level.text =
                Text.Get(305);
            this.warriorItems[lineIndex, itemIndex].label_Level.color = Consts.Unity_Color_SkyBlue;
        }
        else
        {
            this.warriorItems[lineIndex, itemIndex].label_Level.text =
                Text.Get(311);
            this.warriorItems[lineIndex, itemIndex].label_Level.color = Consts.Unity_Color_TextWhite;
        }

        // The fly level appears as "+N" only when it is above 0. Example: flyLevel 2 gives "+2".
        this.warriorItems[lineIndex, itemIndex].label_FlyLevel.text =
            (warriorSaveData.flyLevel > 0) ? ("+" + warriorSaveData.flyLevel.ToString()) : string.Empty;
        this.warriorItems[lineIndex, itemIndex].label_Score.text = Text.Get(101) + " " + score.ToString();

        // Coin labels appear only in the Hire tab. The coin count turns red when it is below
        // nextCoin; otherwise it copies the colour of label_MaxCoin.
        this.warriorItems[lineIndex, itemIndex].label_CoinTitle.gameObject.SetActive( this.currentFunction == UIDeploy.EUIDeployFunction.Hire );
        this.warriorItems[lineIndex, itemIndex].label_Coin.gameObject.SetActive(this.currentFunction == UIDeploy.EUIDeployFunction.Hire);
        this.warriorItems[lineIndex, itemIndex].label_Coin.text = " " + warriorCoin.ToString();
        this.warriorItems[lineIndex, itemIndex].label_Coin.color = 
            (warriorCoin >= nextCoin) ? this.warriorItems[lineIndex, itemIndex].label_MaxCoin.color : Consts.Unity_Color_Red;
        this.warriorItems[lineIndex, itemIndex].label_MaxCoin.gameObject.SetActive(this.currentFunction == UIDeploy.EUIDeployFunction.Hire);
        // Denominator of the coin display. From 5 stars up it is flyRequireCoin, or empty once the
        // maximum fly level is reached; below 5 stars it is nextCoin. Example: star 3 with
        // nextCoin 50 and 30 coins shows " 30" in red and "/50".
        if (warriorSaveData.star >= 5)
        {
            if( warriorSaveData.flyLevel < Warrior.GetMaxFlyLevel() )
            {
                this.warriorItems[lineIndex, itemIndex].label_MaxCoin.text = "/" + flyCoin.ToString();
            }
            else
            {
                this.warriorItems[lineIndex, itemIndex].label_MaxCoin.text = string.Empty;
            }
        } 
        else
        {
            this.warriorItems[lineIndex, itemIndex].label_MaxCoin.text = "/" + nextCoin.ToString();
        }
        

        // In the Hire tab, a 5-star warrior below maximum fly level shows its count of item 31042
        // against flyRequireItem. A 4-star warrior shows the count against a fixed 5, the same
        // amount canUpgrade requires when WarriorNextNeedItem is true. Every other case clears the
        // line.
        if (showHireInfo &&
            warriorSaveData.star >= 5 && warriorSaveData.flyLevel < Warrior.GetMaxFlyLevel())
        {
                this.warriorItems[lineIndex, itemIndex].label_UpgradeItem.text =
                    Function.GetItemName(31042) + " " + Singleton<Bag>.Inst.GetItemCount(31042).ToString() + "/" + flyItem.ToString();
        } 
        else if (showHireInfo && warriorSaveData.star == 4)
        {
            this.warriorItems[lineIndex, itemIndex].label_UpgradeItem.text =
                    Function.GetItemName(31042) + " " + Singleton<Bag>.Inst.GetItemCount(31042).ToString() + "/" + ((byte)5).ToString();
        } 
        else
        {
            this.warriorItems[lineIndex, itemIndex].label_UpgradeItem.text = string.Empty;
        }

        // The button and its label are hidden first, then shown again only when a case below
        // qualifies. Cells are reused for different data indices, so this stops a previous row's
        // button from staying visible.
        this.warriorItems[lineIndex, itemIndex].eventTrigger_Hire.gameObject.SetActive(false);
        this.warriorItems[lineIndex, itemIndex].label_Hire.gameObject.SetActive(false);
        if( showHireInfo )
        {
            // A star upgrade or hire is possible when there is a next star cost (nextCoin above
            // 0), enough coins, and at least 5 of item 31042 if the next star needs items.
            // Example: 60 coins, nextCoin 50, no item needed gives true. The label is text 304 for
            // an owned warrior and text 305 for an unowned one.
            bool canUpgrade = nextCoin > 0 && warriorCoin >= nextCoin &&
                (!Singleton<Warrior>.Inst.WarriorNextNeedItem(this.warriorList[dataIndex]) || Singleton<Bag>.Inst.GetItemCount(31042) >= 5);
            if (canUpgrade)
            {
                this.warriorItems[lineIndex, itemIndex].eventTrigger_Hire.gameObject.SetActive(true);
                this.warriorItems[lineIndex, itemIndex].label_Hire.gameObject.SetActive(true);
                this.warriorItems[lineIndex, itemIndex].eventTrigger_Hire.triggerInfo = this.warriorList[dataIndex];

                // 可以升星
                this.warriorItems[lineIndex, itemIndex].label_Hire.text =
                    (warriorSaveData.npcId == npcData.Id) ? Text.Get(304) : Text.Get(305);
            }
            else if (warriorSaveData.star >= 5 && warriorSaveData.flyLevel < Warrior.GetMaxFlyLevel() )
            {
                // Reached when no star upgrade is possible but the warrior is 5-star and below
                // maximum fly level. The button appears only when both the fly coin cost and the
                // fly item cost are met, and the npc id goes into triggerInfo for Hire_OnClick.
                if (warriorCoin >= flyCoin && Singleton<Bag>.Inst.GetItemCount(31042) >= flyItem)
                {
                    this.warriorItems[lineIndex, itemIndex].eventTrigger_Hire.gameObject.SetActive(true);
                    this.warriorItems[lineIndex, itemIndex].label_Hire.gameObject.SetActive(true);
                    this.warriorItems[lineIndex, itemIndex].eventTrigger_Hire.triggerInfo = this.warriorList[dataIndex];
                    // 可以飞升
                    this.warriorItems[lineIndex, itemIndex].label_Hire.text = Text.Get(52524);
                }
            }
        }

        // The in-deploy marker shows only in the Team tab, for warriors that IsDeployWarrior
        // reports as part of the current deployIndex.
        this.warriorItems[lineIndex, itemIndex].sprite_InDeploy.gameObject.SetActive(
            this.currentFunction == UIDeploy.EUIDeployFunction.Team && Singleton<Warrior>.Inst.IsDeployWarrior(Singleton<Warrior>.Inst.deployIndex, warriorIndex) );

        return true;
    }

    /// <summary>
    /// Callbacks are assigned before each Initialize call so they are in place when the controller
    /// sets up its cells. InitTeamFormat does the same for the two formation scroll controllers.
    /// </summary>
    protected override void OnLoadComplete()
    {
        this.scrollController_Warrior.OnInitializeEnd = ScrollController_Warrior_OnInit;
        this.scrollController_Warrior.OnItemUpdate = ScrollController_Warrior_OnUpdate;
        this.scrollController_Warrior.Initialize();

        InitTeamFormat();

        base.OnLoadComplete();
    }

    /// <summary>
    /// max_page is computed before UpdateUI because the formation updater bounds pages by it. The
    /// Hire reset means the panel opens on the hire list every time.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        this.currentFunction = EUIDeployFunction.Hire;
        max_page = CheckCanOpenPage();
        CheckTeamFormatOpen();
        this.UpdateUI();
        base.OnOpenUI(callByPrevius, paramList);

        this.LoadTeamFormatTexture();
    }

    /// <summary>
    /// UpdateUI opens UIAssistant while the Team tab is active, so closing this panel closes it
    /// too.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        UIs.CloseUI<UIAssistant>();
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Recolours the three tag sprites and labels for currentFunction, then rebuilds the content of
    /// the active tab. Passing false below scrolls the rebuilt list back to its start.
    /// </summary>
    public void UpdateUI()
    {
        this.scrollView_Warrior.enabled = true;
        

        this.sprite_HireTag.color = 
            (this.currentFunction == EUIDeployFunction.Hire) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        this.label_HireTag.color =
            (this.currentFunction == EUIDeployFunction.Hire) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        this.sprite_TeamTag.color =
            (this.currentFunction == EUIDeployFunction.Team) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        this.label_TeamTag.color =
            (this.currentFunction == EUIDeployFunction.Team) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        this.sprite_TeamFormat_Tag.color =
            (this.currentFunction == EUIDeployFunction.TeamFormat) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        this.label_TeamFormat_Tag.color =
            (this.currentFunction == EUIDeployFunction.TeamFormat) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        // The sort switch, found through the parent of label_SimpleSort, is shown only in the Team
        // and Hire tabs.
        this.label_SimpleSort.transform.parent.gameObject.SetActive(
            GUtil.In(currentFunction, EUIDeployFunction.Team, EUIDeployFunction.Hire) );

        if (this.currentFunction == EUIDeployFunction.Team)
        {
            // UIAssistant receives OnRootChange, which refreshes the warrior rows when the
            // assistant reports a change.
            UIs.OpenUI<UIAssistant>(false, 0.0f, new UIAssistant.OnRootChange(this.OnRootChange));
        }
        else
        {
            UIs.CloseUI<UIAssistant>();
        }

        if (currentFunction == EUIDeployFunction.TeamFormat)
        {
            this.UpdateTeamFormatInfo(false);
        }
        else
        {
            this.UpdateWarrior(false);
        }
    }

    /// <summary>
    /// Redraws the visible rows, for example after bag counts change, without rebuilding or
    /// re-sorting warriorList.
    /// </summary>
    public void UpdateUpgradeItem()
    {
        this.scrollController_Warrior.Refresh();
    }

    /// <summary>
    /// Shows the warrior scroll, hides the formation root, rebuilds warriorList for the current tab
    /// and sorts it. refresh true calls Refresh on the controller; false calls UpdateTo(0, 0).
    /// </summary>
    public void UpdateWarrior(bool refresh = true)
    {
        this.scrollController_Warrior.gameObject.SetActive(true);
        rootObj_TeamFormat.SetActive(false);


        // Team lists owned warriors by their saved npcId. Hire lists every id that has a coin
        // entry, which can include warriors that are not owned.
        this.warriorList.Clear();
        if (this.currentFunction == EUIDeployFunction.Team)
        {
            foreach (var i in Singleton<Warrior>.Inst.warriors.Values)
            {
                this.warriorList.Add(i.npcId);
            }
        }
        else
        {
            this.warriorList.AddRange(Singleton<Warrior>.Inst.warriorsCoin.Keys);
        }
        // While UITeach is visible, simple sort is switched off in Setting, and it stays off after
        // UITeach closes.
        if ( UIs.Visible<UITeach>() )
        {
            Singleton<Setting>.Inst.warriorSimpleSort = false;
        }
        // Simple sort orders by SortWarriorByExp; the default orders by SortWarrior. The switch
        // label shows which order is active.
        if ( Singleton<Setting>.Inst.warriorSimpleSort )
        {
            this.label_SimpleSort.text = Text.Get(52839);
            this.warriorList.Sort(SortWarriorByExp);
        }
        else
        {
            this.label_SimpleSort.text = Text.Get(52840);
            this.warriorList.Sort(SortWarrior);
        }
        // The empty-list label appears when no ids were collected.
        this.label_NoWarrior.gameObject.SetActive(this.warriorList.Count == 0);

        if (refresh)
        {
            this.scrollController_Warrior.Refresh();
        }
        else
        {
            this.scrollController_Warrior.UpdateTo(0, 0);
        }
    }

    private void OnRootChange()
    {
        this.scrollController_Warrior.Refresh();
    }

    /// <summary>
    /// Orders warriors that have save data (npcId not 0) first, then by higher level, then higher
    /// exp, then higher npc id. The final id test gives distinct ids a fixed order. Example: A
    /// level 10 and B level 8, both owned, returns -1, so A comes first.
    /// </summary>
    private int SortWarriorByExp(ushort a, ushort b)
    {
        ushort indexA = Singleton<Warrior>.Inst.GetWarriorIndex(a);
        ushort indexB = Singleton<Warrior>.Inst.GetWarriorIndex(b);

        WarriorSaveData dataA = Singleton<Warrior>.Inst.GetWarrior(indexA);
        WarriorSaveData dataB = Singleton<Warrior>.Inst.GetWarrior(indexB);

        if (dataA.npcId != 0 && dataB.npcId == 0) return -1;
        if (dataA.npcId == 0 && dataB.npcId != 0) return 1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.level > dataB.level) return -1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.level < dataB.level) return 1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.exp > dataB.exp) return -1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.exp < dataB.exp) return 1;
        if ( a > b) return -1;
        if ( a < b) return 1;
        return 0;
    }

    /// <summary>
    /// Default Hire and Team order. Unowned warriors that can be hired come first, then owned
    /// warriors that can gain a star, then those ready to fly. After that come owned before
    /// unowned, higher level, higher exp and higher npc id. The bag count of item 31042 is read
    /// once per comparison and used by both the star and fly tests.
    /// </summary>
    private int SortWarrior(ushort a, ushort b)
    {
        int bagItemCount = Singleton<Bag>.Inst.GetItemCount(31042);

        ushort coinA = Singleton<Warrior>.Inst.GetWarriorCoin(a);
        ushort coinB = Singleton<Warrior>.Inst.GetWarriorCoin(b);

        ushort nextCoinA = Singleton<Warrior>.Inst.GetWarriorNextCoin(a);
        ushort nextCoinB = Singleton<Warrior>.Inst.GetWarriorNextCoin(b);

        // The same rule as canUpgrade in the row updater, so the sort order matches the buttons
        // shown.
        bool upgradeInfoA = (nextCoinA != 0 && coinA >= nextCoinA) &&
            (!Singleton<Warrior>.Inst.WarriorNextNeedItem(a) || bagItemCount >= 5);
        bool upgradeInfoB = (nextCoinB != 0 && coinB >= nextCoinB) &&
            (!Singleton<Warrior>.Inst.WarriorNextNeedItem(b) || bagItemCount >= 5);

        ushort warriorIndexA = Singleton<Warrior>.Inst.GetWarriorIndex(a);
        ushort warriorIndexB = Singleton<Warrior>.Inst.GetWarriorIndex(b);

        WarriorSaveData dataA = Singleton<Warrior>.Inst.GetWarrior(warriorIndexA);
        WarriorSaveData dataB = Singleton<Warrior>.Inst.GetWarrior(warriorIndexB);

        bool flyUpgradeInfoA = dataA.star >= 5 && dataA.flyLevel < Warrior.GetMaxFlyLevel() &&
            coinA >= dataA.flyRequireCoin && bagItemCount >= dataA.flyRequireItem;
        bool flyUpgradeInfoB = dataB.star >= 5 && dataB.flyLevel < Warrior.GetMaxFlyLevel() &&
            coinB >= dataB.flyRequireCoin && bagItemCount >= dataB.flyRequireItem;

        // Example: A unowned and upgradeable, B owned and upgradeable. The first rule returns -1,
        // so the hireable A comes before B.
        if ( warriorIndexA == 0 && upgradeInfoA && !(warriorIndexB == 0 && upgradeInfoB) ) return -1;
        if ( !(warriorIndexA == 0 && upgradeInfoA) && (warriorIndexB == 0 && upgradeInfoB) ) return 1;
        if (warriorIndexA != 0 && upgradeInfoA && !(warriorIndexB != 0 && upgradeInfoB)) return -1;
        if (!(warriorIndexA != 0 && upgradeInfoA) && (warriorIndexB != 0 && upgradeInfoB)) return 1;

        if (upgradeInfoA && !upgradeInfoB) return -1;
        if (!upgradeInfoA && upgradeInfoB) return 1;

        // Fly readiness mirrors the fly button condition in the row updater: 5 stars or more,
        // below maximum fly level, and enough fly coins and items.
        if (flyUpgradeInfoA && !flyUpgradeInfoB) return -1;
        if (!flyUpgradeInfoA && flyUpgradeInfoB) return 1;

        if (warriorIndexA != 0 && warriorIndexB == 0) return -1;
        if (warriorIndexA == 0 && warriorIndexB != 0) return 1;

        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.level > dataB.level) return -1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.level < dataB.level) return 1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.exp > dataB.exp) return -1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.exp < dataB.exp) return 1;
        if (a > b) return -1;
        if (a < b) return 1;
        return 0;
    }

    /// <summary>
    /// Clicking the tab that is already active returns early, so the list is not rebuilt and
    /// scrolled back to its start.
    /// </summary>
    public void HireTag_OnClick()
    {
        if (this.currentFunction == UIDeploy.EUIDeployFunction.Hire)
            return;

        this.currentFunction = UIDeploy.EUIDeployFunction.Hire;
        this.UpdateUI();
    }

    public void DeployTag_OnClick()
    {
        if (this.currentFunction == UIDeploy.EUIDeployFunction.Team)
            return;

        this.currentFunction = UIDeploy.EUIDeployFunction.Team;
        this.UpdateUI();
    }

    public void TeamFormatTag_OnClick()
    {
        if (this.currentFunction == UIDeploy.EUIDeployFunction.TeamFormat)
            return;

        this.currentFunction = UIDeploy.EUIDeployFunction.TeamFormat;
        this.UpdateUI();
    }

    /// <summary>
    /// Handles the row button in the Hire tab using the npc id from triggerInfo. An unowned warrior
    /// is hired with an E_HIRE packet carrying the id. An owned 5-star warrior opens UIWarriorFly
    /// after coin and item checks. An owned warrior below 5 stars either opens a confirm box when
    /// items are needed or sends E_SOCIAL_UPGRADE directly.
    /// </summary>
    public void Hire_OnClick()
    {
        if (this.currentFunction != UIDeploy.EUIDeployFunction.Hire)
            return;

        if (UIEventTrigger.current == null)
            return;

        if (UIEventTrigger.current.triggerInfo == null)
            return;

        if (!(UIEventTrigger.current.triggerInfo is ushort) )
            return;

        ushort id = (ushort)UIEventTrigger.current.triggerInfo;
        ushort warriorCoin = Singleton<Warrior>.Inst.GetWarriorCoin(id);
        ushort nextCoin = Singleton<Warrior>.Inst.GetWarriorNextCoin(id);
        ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(id);


        // This coin check covers every branch below. The fly branch then checks flyRequireCoin
        // separately.
        if (warriorCoin < nextCoin)
        {
            UIs.AddCenterMessage( Text.Get(307) );
            return;
        }

        if (warriorIndex != 0)
        {
            WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

            if (warriorData.star >= 5)
            {
                // At maximum fly level the click does nothing and shows no message.
                if (warriorData.flyLevel >= Warrior.GetMaxFlyLevel())
                    return;

                if (Singleton<Warrior>.Inst.GetWarriorCoin(warriorData.npcId) < warriorData.flyRequireCoin)
                {
                    UIs.AddCenterMessage(Text.Get(307));
                    return;
                }

                if (Singleton<Bag>.Inst.GetItemCount(31042) < warriorData.flyRequireItem)
                {
                    UIs.AddCenterMessage("Need Item");
                    return;
                }

                UIs.OpenUI<UIWarriorFly>(warriorIndex);

            }
            else
            {
                if (Singleton<Warrior>.Inst.WarriorNextNeedItem(id))
                {
                    // The npc id is passed as the check box parameter, and CheckUpgradeCallback
                    // casts it back to ushort.
                    UIs.OpenUI<UICheckBox>(Text.Get(333), Text.Get(332),
                        Text.Get(801), Text.Get(802), string.Empty,
                        new UICheckBox.CheckCallback(this.CheckUpgradeCallback),
                        id, string.Format(Text.Get(334), Singleton<Bag>.Inst.GetItemCount(31042)));
                }
                else
                {
                    // Packet layout: warrior index, then a byte count of item entries, which is 0
                    // here because no items are spent.
                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(warriorIndex);
                    ClientSocket.sendPacket.Add((byte)0);
                    ClientSocket.Send(
                        (byte)ClientSocket.EPacketType.E_PT_WARRIOR,
                        (byte)ClientSocket.EWarrior.E_SOCIAL_UPGRADE,
                        ClientSocket.sendPacket);
                }
            }
        }
        else
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(id);
            ClientSocket.Send(
                (byte)ClientSocket.EPacketType.E_PT_WARRIOR,
                (byte)ClientSocket.EWarrior.E_HIRE,
                ClientSocket.sendPacket);
        }
    }

    /// <summary>
    /// Confirm box result for an item-costing star upgrade. True collects 5 of item 31042 from the
    /// bag with Get_TryBagList and sends E_SOCIAL_UPGRADE with the warrior index, the entry count
    /// and the bag index, item index, id and amount of each entry. False just closes the box.
    /// </summary>
    public void CheckUpgradeCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                 
                // param is the ushort npc id boxed by Hire_OnClick. Any other type would make this
                // cast throw.
                ushort warriorId = (ushort)param;
                ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(warriorId);

                System.Collections.Generic.List<TryItemData> itemList = new System.Collections.Generic.List<TryItemData>();
                // If WarriorNextNeedItem is false, the && skips Get_TryBagList, itemList stays the
                // empty list created above, and the packet is sent with 0 entries.
                if (Singleton<Warrior>.Inst.WarriorNextNeedItem(warriorId) &&
                    Singleton<Bag>.Inst.Get_TryBagList(31042, 5, out itemList) == false)
                {
                    UIs.AddCenterMessage(Text.Get(312));
                    return;
                }

                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(warriorIndex);
                ClientSocket.sendPacket.Add((byte)itemList.Count);
                for (int i = 0; i < itemList.Count; i++)
                {
                    ClientSocket.sendPacket.Add(itemList[i].bagIndex);
                    ClientSocket.sendPacket.Add((byte)itemList[i].itemIndex);
                    ClientSocket.sendPacket.Add(itemList[i].itemId);
                    ClientSocket.sendPacket.Add(itemList[i].itemNum);
                }
                ClientSocket.Send(
                    (byte)ClientSocket.EPacketType.E_PT_WARRIOR,
                    (byte)ClientSocket.EWarrior.E_SOCIAL_UPGRADE,
                    ClientSocket.sendPacket);
                break;

            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    /// <summary>
    /// Handles a click on a row's background. The Hire tab opens UIWarriorInfo with the whole list
    /// and the clicked id. The Team tab adds the warrior to the current deploy slot and sends that
    /// slot's deploy data with E_DEPLOY. Unowned warriors (index 0) and rejected additions send
    /// nothing.
    /// </summary>
    public void Warrior_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;

        if (UIEventTrigger.current.triggerInfo == null)
            return;

        if (!(UIEventTrigger.current.triggerInfo is ushort) )
            return;

        ushort triggerInfo = (ushort)UIEventTrigger.current.triggerInfo;

        switch (this.currentFunction)
        {
            case UIDeploy.EUIDeployFunction.Hire:
                UIs.OpenUI<UIWarriorInfo>(this.warriorList, triggerInfo);
                break;
            case UIDeploy.EUIDeployFunction.Team:
                {
                    ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(triggerInfo);

                    if (warriorIndex == 0)
                        return;
                    if (!Singleton<Warrior>.Inst.AddDeployWarrior(Singleton<Warrior>.Inst.deployIndex, warriorIndex))
                        return;

                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
                    ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.GetDeploy(Singleton<Warrior>.Inst.deployIndex));
                    ClientSocket.Send(
                        (byte)ClientSocket.EPacketType.E_PT_WARRIOR,
                        (byte)ClientSocket.EWarrior.E_DEPLOY,
                        ClientSocket.sendPacket, false);
                }
                break;
        }
    }

    public void Tutorial_OnClick()
    {
        UIs.OpenUI<UITutorial>((ushort)29);
    }

    /// <summary>
    /// Toggles the stored sort mode and rebuilds the list using Refresh rather than scrolling to
    /// the start.
    /// </summary>
    public void SimpleSortSwitch_OnClick()
    {
        Singleton<Setting>.Inst.warriorSimpleSort = !Singleton<Setting>.Inst.warriorSimpleSort;
        this.UpdateWarrior();
    }
    
    #region TEAM FORMAT FUNCTION
    /// <summary>
    /// Loads four backgrounds by name; each request passes its target UITexture as the callback
    /// parameter.
    /// </summary>
    private void LoadTeamFormatTexture()
    {
        TextureManager.Load("Warriorposition_32213", BGCallBack, texture_Teamformat_Bk1);
        TextureManager.Load("store_pap", BGCallBack, texture_Teamformat_Bk2);
        TextureManager.Load("store_pap", BGCallBack, texture_Teamformat_Change_Bk);
        TextureManager.Load("store_pap", BGCallBack, texture_Teamformat_Select_Bk);
    }

    /// <summary>
    /// Assigns a loaded texture to the UITexture passed as parameter. A null texture or null
    /// parameter is ignored. Any other parameter type would make the cast throw.
    /// </summary>
    private void BGCallBack(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }

        if (parameter == null)
        {
            return;
        }

        UITexture uiTex = (UITexture)parameter;
        uiTex.mainTexture = texture;
    }

    /// <summary>
    /// Clears the formation selection: no slot selected, first page, no chosen npc and an empty
    /// candidate list.
    /// </summary>
    private void Reset()
    {
        selectIndex = -1;
        currentPage = 0;
        selectNpcId = 0;
        canSelectNPCID.Clear();
    }

    /// <summary>
    /// Shows the formation tab only when the first formationData entry's openLv is at most the role
    /// level. formationData must have at least one entry, or the [0] index throws.
    /// </summary>
    private void CheckTeamFormatOpen()
    {
        sprite_TeamFormat_Tag.gameObject.SetActive(Singleton<Data>.Inst.formationData[0].openLv <= Singleton<Role>.Inst.roleData.level);
    }

    private int CheckCanOpenPage()
    {
        // count ends as the number of consecutive open entries counted from index 0. An open entry
        // that comes after a locked one is not counted.
        int count = 0;
        for(count = 0; count < Singleton<Data>.Inst.formationData.Count; count++)
        {            
            if (Singleton<Data>.Inst.formationData[count].openLv > Singleton<Role>.Inst.roleData.level)
            {
                break;
            }
        }
        // Returns the number of pages to show. When every slot is open, count / 8 rounded up pages
        // are enough. When the loop stops early, one more page is added so the first locked slot
        // appears. Example: 10 entries with the first 5 open gives 5 / 8 + 1 = 1 page. 10 entries
        // all open gives 2 pages, so slots 8 and 9 are shown on the second page.
        return ((count == Singleton<Data>.Inst.formationData.Count) ? (count + MAX_COUNT_PER_PAGE - 1)/MAX_COUNT_PER_PAGE : count/MAX_COUNT_PER_PAGE + 1);
    }

    /// <summary>
    /// Shows the select and random change items with an amount of 1. Clicking either one calls
    /// CostItem_OnClick.
    /// </summary>
    private void InitItemWidget()
    {
        // Set Item Icon
        itemController_Select.UpdateWidget(false, ITEM_ID_SELECTCHANGE, 1, ECompare.None, 
            new EventDelegate(this.CostItem_OnClick), null);
        itemController_Random.UpdateWidget(false, ITEM_ID_RANDOMCHANGE, 1, ECompare.None, 
            new EventDelegate(this.CostItem_OnClick), null);
    }

    public void CostItem_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    /// <summary>
    /// Each cell is one page whose slot children are named WarriorWidget1 to WarriorWidget8. Each
    /// slot's trigger stores its position k (0 to 7) within the page, not its absolute index;
    /// OnClick_TeamFormatIcon adds the page offset.
    /// </summary>
    private void ScrollController_TeamFormat_OnInit(GameObject[,] items)
    {
        this.teamFormatItems = new UIDeploy.TeamFormatItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.teamFormatItems[i, j] = new UIDeploy.TeamFormatItem();
                this.teamFormatItems[i, j].teamFormatWarriorAy = new UIDeploy.TeamFormatWarrior[MAX_COUNT_PER_PAGE];

                for (int k = 0; k < MAX_COUNT_PER_PAGE; k++)
                {
                    Transform tempTrans = items[i, j].transform.FindChild("WarriorWidget" + (k + 1).ToString());
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k] = new UIDeploy.TeamFormatWarrior();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].icon = tempTrans.FindChild("Sprite_Icon").GetComponent<UISprite>();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].bgSprite = tempTrans.FindChild("Sprite_BG").GetComponent<UISprite>();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].value = tempTrans.FindChild("Label_Value").GetComponent<UILabel>();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].requireLv = tempTrans.FindChild("Label_RequireLv").GetComponent<UILabel>();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].selectSprite = tempTrans.FindChild("Sprite_Select").GetComponent<UISprite>();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].trigger = tempTrans.gameObject.GetComponent<UIEventTrigger>();
                    this.teamFormatItems[i, j].teamFormatWarriorAy[k].trigger.triggerInfo = k;
                }
            }
        }
    }

    /// <summary>
    /// Draws one page. Each of the 8 slots maps to npcIndex = dataIndex * 8 + i; for example page
    /// 1, slot 2 is index 10. A slot beyond formationData shows text 52788. A slot whose openLv is
    /// above the role level shows the required level. An open slot shows the saved warrior's
    /// picture, the slot name with its attribute and a background coloured by saved level.
    /// </summary>
    private bool ScrollController_TeamFormat_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= max_page)
            return false;

        for (int i = 0; i < MAX_COUNT_PER_PAGE; i++)
        {
            int npcIndex = dataIndex * MAX_COUNT_PER_PAGE + i;
            // The highlight compares absolute indices, so it follows the selection across pages.
            teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].selectSprite.gameObject.SetActive(selectIndex == npcIndex);

            if (npcIndex < 0 || npcIndex >= Singleton<Data>.Inst.formationData.Count)
            {
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].requireLv.gameObject.SetActive(true);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].requireLv.text = Text.Get(52788);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].value.gameObject.SetActive(false);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].bgSprite.color = Color.white;
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].icon.gameObject.SetActive(false);
            }
            else if (Singleton<Data>.Inst.formationData[npcIndex].openLv > Singleton<Role>.Inst.roleData.level)
            {
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].icon.gameObject.SetActive(false);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].requireLv.gameObject.SetActive(true);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].requireLv.text = string.Format(Text.Get(52789), Singleton<Data>.Inst.formationData[npcIndex].openLv);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].value.gameObject.SetActive(false);
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].bgSprite.color = Color.white;
            }
            else
            {
                teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].icon.gameObject.SetActive(true);

                TeamFormatSaveData teamFormatSaveData = Singleton<TeamFormat>.Inst.GetTeamFormat(npcIndex);
                if (teamFormatSaveData != null)
                {
                    teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].icon.spriteName = Function.GetNpcPicture(teamFormatSaveData.npcId);
                    // The icon is greyed when the saved warrior is not in warriorList.
                    // UpdateTeamFormatInfo fills warriorList with owned warriors before refreshing
                    // the pages.
                    bool hasWarrior = warriorList.Contains(teamFormatSaveData.npcId);
                    teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].icon.color = hasWarrior?Color.white: Color.gray;
                    teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].requireLv.gameObject.SetActive(false);
                    teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].value.gameObject.SetActive(true);
                    teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].value.text = Text.Get(Singleton<Data>.Inst.formationData[npcIndex].nameStr)
                    + " " + ColorUtil.WithColor(GetValueStr(npcIndex), Text.yellow);
                    teamFormatItems[lineIndex, itemIndex].teamFormatWarriorAy[i].bgSprite.color = GetFomationColor(teamFormatSaveData.level);
                }               
            }
        }
        return true;
    }

    /// <summary>
    /// Stores the page the controller now reports as current and moves the page dots. Out-of-range
    /// pages are ignored.
    /// </summary>
    private void ScrollController_TeamFormat_OnRootChange(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= max_page)
        {
            return;
        }
        currentPage = dataIndex;
        pagePoint.Set_Info(max_page, dataIndex);
    }

    /// <summary>
    /// Caches the widgets of the candidate list. The highlight sprite comes from the Sprite_Select
    /// child and the click trigger from the Sprite_BG child.
    /// </summary>
    private void ScrollController_TeamFormatWarrior_OnInit(GameObject[,] items)
    {
        this.teamFormatWarriorItems = new UIDeploy.TeamFormatWarroirItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.teamFormatWarriorItems[i, j] = new UIDeploy.TeamFormatWarroirItem();
                this.teamFormatWarriorItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_Select").GetComponent<UISprite>();
                this.teamFormatWarriorItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                this.teamFormatWarriorItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.teamFormatWarriorItems[i, j].warriorWidget = items[i, j].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();
                this.teamFormatWarriorItems[i, j].label_Value = items[i, j].transform.FindChild("Label_Value").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Draws one candidate from canSelectNPCID. The background is white for the warrior whose saved
    /// npcId equals selectNpcId and gray otherwise. The value label shows "+" and the second part
    /// of the attribute text for the selected slot's effect and the candidate's values. triggerInfo
    /// gets the saved npcId, which OnClick_TeamWarriorSelectWarrior copies into selectNpcId.
    /// </summary>
    private bool ScrollController_TeamFormatWarrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= this.canSelectNPCID.Count)
            return false;

        if (!Singleton<Data>.Inst.npcData.ContainsKey(canSelectNPCID[dataIndex].npcID))
            return false;

        NpcData npcData = Singleton<Data>.Inst.npcData[canSelectNPCID[dataIndex].npcID];

        ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(canSelectNPCID[dataIndex].npcID);

        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

        this.teamFormatWarriorItems[lineIndex, itemIndex].sprite_BG.color =
            (warriorSaveData.npcId == this.selectNpcId) ? Color.white : Consts.Unity_Color_Gray;
        this.teamFormatWarriorItems[lineIndex, itemIndex].label_Name.text =
            Function.GetNpcName(npcData.Id, true);

        // The value label is written only while selectIndex points into formationData; otherwise
        // it keeps its previous text.
        if (selectIndex >= 0 && selectIndex < Singleton<Data>.Inst.formationData.Count)
        {
            FormationData data = Singleton<Data>.Inst.formationData[selectIndex];

            string[] attr = Function.GetAttributeTextSeperate((EAttribute)data.effect, canSelectNPCID[dataIndex].values);
            this.teamFormatWarriorItems[lineIndex, itemIndex].label_Value.text = "+" + attr[1];
        }

        this.teamFormatWarriorItems[lineIndex, itemIndex].warriorWidget.UpdateWidget(false, this.canSelectNPCID[dataIndex].npcID, 0, null);
        this.teamFormatWarriorItems[lineIndex, itemIndex].eventTrigger.triggerInfo = warriorSaveData.npcId;

        return true;
    }

    private void InitTeamFormat()
    {
        InitItemWidget();
        this.scrollController_TeamFormat.OnInitializeEnd = ScrollController_TeamFormat_OnInit;
        this.scrollController_TeamFormat.OnItemUpdate = ScrollController_TeamFormat_OnUpdate;
        this.scrollController_TeamFormat.OnRootChange = ScrollController_TeamFormat_OnRootChange;
        this.scrollController_TeamFormat.Initialize();

        this.scrollController_TeamFormatWarrior.OnInitializeEnd = ScrollController_TeamFormatWarrior_OnInit;
        this.scrollController_TeamFormatWarrior.OnItemUpdate = ScrollController_TeamFormatWarrior_OnUpdate;
        this.scrollController_TeamFormatWarrior.Initialize();
    }

    /// <summary>
    /// Records the clicked candidate and redraws the list so the highlight moves. The cast expects
    /// the ushort set by the candidate updater.
    /// </summary>
    public void OnClick_TeamWarriorSelectWarrior()
    {
        this.selectNpcId = (ushort)UIEventTrigger.current.triggerInfo;
        this.scrollController_TeamFormatWarrior.Refresh();
    }

    /// <summary>
    /// Collects every owned warrior that CheckWarroirInSave reports as not already saved in a
    /// formation. Each gets the attribute value GetPreCountAttribute computes for selectIndex, and
    /// the list is then sorted.
    /// </summary>
    private void UpdateCanSelectWarrior()
    {
        canSelectNPCID.Clear();
        foreach (var warrior in Singleton<Warrior>.Inst.warriors.Values)
        {
            if (!Singleton<TeamFormat>.Inst.CheckWarroirInSave(warrior.npcId))
            {
                CanSelectData data;
                data = new CanSelectData();
                data.npcID = warrior.npcId;

                data.values = Singleton<TeamFormat>.Inst.GetPreCountAttribute(selectIndex, warrior);
                canSelectNPCID.Add(data);
            }
        }

        canSelectNPCID.Sort(SortWarrior);
    }

    /// <summary>
    /// Candidate order: owned before unowned, then higher values, higher level, higher exp and
    /// higher npc id. Example: values 120 against 80 returns -1, so the 120 candidate is listed
    /// first.
    /// </summary>
    private int SortWarrior(CanSelectData a, CanSelectData b)
    {
        ushort indexA = Singleton<Warrior>.Inst.GetWarriorIndex(a.npcID);
        ushort indexB = Singleton<Warrior>.Inst.GetWarriorIndex(b.npcID);

        WarriorSaveData dataA = Singleton<Warrior>.Inst.GetWarrior(indexA);
        WarriorSaveData dataB = Singleton<Warrior>.Inst.GetWarrior(indexB);

        if (indexA != 0 && indexB == 0) return -1;
        if (indexA == 0 && indexB != 0) return 1;
        if (a.values > b.values) return -1;
        if (a.values < b.values) return 1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.level > dataB.level) return -1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.level < dataB.level) return 1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.exp > dataB.exp) return -1;
        if (dataA.npcId != 0 && dataB.npcId != 0 && dataA.exp < dataB.exp) return 1;
        if (a.npcID > b.npcID) return -1;
        if (a.npcID < b.npcID) return 1;
        return 0;
    }

    /// <summary>
    /// Maps a formation level to a colour band: 0 white, 1 to 5 green, 6 to 10 blue, 11 to 15
    /// purple, 16 to 20 yellow, above 20 red. Example: level 7 gives blue. Used for slot
    /// backgrounds and the detail background.
    /// </summary>
    private Color GetFomationColor(byte level)
    {
        if (level == 0)
        {
            return Color.white;
        }
        if (level >= 1 && level <= 5)
        {
            return Text.green;
        }
        if (level >= 6 && level <= 10)
        {
            return Text.blue;
        }
        if (level >= 11 && level <= 15)
        {
            return Text.purple;
        }
        if (level >= 16 && level <= 20)
        {
            return Text.yellow;
        }
        return Text.red;
    }

    /// <summary>
    /// Shows the formation view and closes both change popups. It rebuilds warriorList from owned
    /// warriors, then refreshes the pages (true) or scrolls back to the first one (false). Finally
    /// it writes the detail text for selectIndex and enables or greys the change and enchase
    /// buttons.
    /// </summary>
    public void UpdateTeamFormatInfo(bool refresh = true)
    {
        scrollController_Warrior.gameObject.SetActive(false);
        rootObj_TeamFormat.SetActive(true);
        rootObj_TeamFormatChange_SelectWarrior.SetActive(false);
        rootObj_TeamFormatChangeBtn.SetActive(false);

        this.warriorList.Clear();
        foreach (var i in Singleton<Warrior>.Inst.warriors.Values)
        {
            this.warriorList.Add(i.npcId);
        }

        if (refresh)
        {
            this.scrollController_TeamFormat.Refresh();
        }
        else
        {
            this.scrollController_TeamFormat.UpdateTo(0, 0);
        }

        // canChange becomes true only for an open selected slot that has save data. Enchase
        // additionally needs the saved level below maxEnchase.
        bool canChange = false;
        bool enchanseMax = false;
        if (selectIndex == -1)
        {
            label_TeamformatDetail.text = Text.Get(52790);
            sprite_DetailBg.color = Color.white;
        }
        else if (selectIndex < 0 || selectIndex >= Singleton<Data>.Inst.formationData.Count)
        {
            // Reached for a selectIndex beyond formationData, which OnClick_TeamFormatIcon
            // produces when a placeholder slot is clicked.
            label_TeamformatDetail.text = Text.Get(52788);
            sprite_DetailBg.color = Color.white;
        }
        else
        {
            TeamFormatSaveData saveData = Singleton<TeamFormat>.Inst.GetTeamFormat(selectIndex);
            string[] attr = Function.GetAttributeTextSeperate((EAttribute)Singleton<Data>.Inst.formationData[selectIndex].effect,
                Singleton<TeamFormat>.Inst.GetTeamFormatAttributeSpecific(selectIndex));

            enchanseMax = saveData != null && saveData.level >= Singleton<Data>.Inst.formationData[selectIndex].maxEnchanse;

            // A locked slot shows text 52793 with the attribute name and openLv, and neither
            // button is enabled.
            if (Singleton<Data>.Inst.formationData[selectIndex].openLv > Singleton<Role>.Inst.roleData.level)
            {
                label_TeamformatDetail.text = string.Format(Text.Get(52793), attr[0], Singleton<Data>.Inst.formationData[selectIndex].openLv);
                sprite_DetailBg.color = Color.white;
            }
            else if (saveData != null && !this.warriorList.Contains(saveData.npcId))
            {
                // The saved warrior is not owned, so the text is 52792 instead of 52791. The
                // percentage is level * 5; for example level 4 shows "20%".
                canChange = true;
                NpcData data;
                if (Singleton<Data>.Inst.npcData.TryGetValue(saveData.npcId, out data))
                {
                    label_TeamformatDetail.text = string.Format(Text.Get(52792), Text.Get(data.name),
                    Text.Get(Singleton<Data>.Inst.formationData[selectIndex].nameStr), (saveData.level * 5) + "%",
                    attr[0], attr[1]);
                    sprite_DetailBg.color = GetFomationColor(saveData.level);
                }
                else
                {
                    // The saved npc id is missing from npcData, so a fixed message appears on a
                    // white (level 0) background while the buttons stay enabled.
                    label_TeamformatDetail.text = "No Warrior Data";
                    sprite_DetailBg.color = GetFomationColor(0);
                }
            }
            else if (saveData != null)
            {
                canChange = true;
                NpcData data;
                if (Singleton<Data>.Inst.npcData.TryGetValue(saveData.npcId, out data))
                {
                    label_TeamformatDetail.text = string.Format(Text.Get(52791), Text.Get(data.name),
                    Text.Get(Singleton<Data>.Inst.formationData[selectIndex].nameStr), (saveData.level * 5) + "%",
                    attr[0], attr[1]);
                    sprite_DetailBg.color = GetFomationColor(saveData.level);
                }
            }
        }

        // Greyed buttons also have their colliders disabled so they ignore clicks.
        sprite_TeamFormat_Change.color = canChange ? Color.white : Color.gray;
        sprite_TeamFormat_Change.collider.enabled = canChange;
        sprite_TeamFormat_Enchase.color = (canChange && !enchanseMax) ? Color.white : Color.gray;
        sprite_TeamFormat_Enchase.collider.enabled = (canChange && !enchanseMax) ? true : false;

    }

    /// <summary>
    /// Attribute name for the effect of formation entry dataIdx. The index must be inside
    /// formationData.
    /// </summary>
    public string GetValueStr(int dataIdx)
    {
        return Function.GetAttributeText((EAttribute)Singleton<Data>.Inst.formationData[dataIdx].effect);
    }

    public void OnClick_TeamFormatIcon()
    {
        // Converts the page-relative slot into an absolute index. Example: page 2, slot 3 gives 2
        // * 8 + 3 = 19. Locked and placeholder slots can be selected too; the detail text then
        // explains them.
        this.selectIndex = this.currentPage * MAX_COUNT_PER_PAGE + (int)UIEventTrigger.current.triggerInfo; 
        this.UpdateTeamFormatInfo();
    }

    /// <summary>
    /// Opens the change popup and refreshes its item counts.
    /// </summary>
    public void OnClick_TeamFormatChangeBtn()
    {
        this.rootObj_TeamFormatChangeBtn.gameObject.SetActive(true);
        this.UpdateSelectItemCount();
    }

    /// <summary>
    /// Shows a confirm box with the enchase item count and current money, each against what the
    /// selected slot needs; amounts that fall short are coloured red. The checks are made again in
    /// SendUse on confirm.
    /// </summary>
    public void OnClick_TeamFormatEnchase()
    {
        // check money and item check;
        int itemCount = Singleton<Bag>.Inst.GetItemCount(ITEM_ID_ENCHANSE);
        ushort reqItem = Singleton<TeamFormat>.Inst.CalculateCostItem(selectIndex);
        uint currentMoney = Singleton<Role>.Inst.roleData.money;
        int reqMoney = Singleton<TeamFormat>.Inst.CalculateMoney(selectIndex);
        string itemCountStr = ( currentMoney >= reqMoney ) ? currentMoney.ToString() : ColorUtil.WithColor(currentMoney.ToString(), Color.red);
        string moneyStr = (itemCount >= reqItem) ? itemCount.ToString() : ColorUtil.WithColor(itemCount.ToString(), Color.red);

        UIs.OpenWaitUI<UICheckBox>(Text.Get(52787),
                string.Format(Text.Get(52797), (moneyStr + "/" + reqItem), (itemCountStr + "/" + reqMoney)),
                Text.Get(801), Text.Get(802), string.Empty,
                new UICheckBox.CheckCallback(this.SendUse));
    }

    /// <summary>
    /// Closes the check box for any result. On True it checks money again, then gathers the enchase
    /// items with Get_TryBagList. Either shortage shows a message and sends nothing.
    /// </summary>
    public void SendUse(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                // check money
                int reqMoney = Singleton<TeamFormat>.Inst.CalculateMoney(selectIndex);
                if (Singleton<Role>.Inst.roleData.money < reqMoney)
                {
                    UIs.AddCenterMessage(Text.Get(52808));
                    return;
                }

                // check item
                System.Collections.Generic.List<TryItemData> itemList = new System.Collections.Generic.List<TryItemData>();
                if (Singleton<Bag>.Inst.Get_TryBagList(ITEM_ID_ENCHANSE, Singleton<TeamFormat>.Inst.CalculateCostItem(selectIndex), out itemList))
                {
                    ClientSocket.sendPacket.Clear();
                    // The slot is sent as a 1-based byte; for example selectIndex 0 is sent as 1.
                    // Then come the entry count and each entry's bag index, item index, id and
                    // amount.
                    ClientSocket.sendPacket.Add((byte)(selectIndex + 1));
                    ClientSocket.sendPacket.Add((byte)itemList.Count);
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        ClientSocket.sendPacket.Add(itemList[i].bagIndex);
                        ClientSocket.sendPacket.Add((byte)itemList[i].itemIndex);
                        ClientSocket.sendPacket.Add(itemList[i].itemId);
                        ClientSocket.sendPacket.Add(itemList[i].itemNum);
                    }
                    ClientSocket.Send(
                        (byte)ClientSocket.EPacketType.E_PT_WARRIOR,
                        (byte)ClientSocket.EWarrior.E_TEAM_ENCHANSE,
                        ClientSocket.sendPacket);
                }
                else
                {
                    UIs.AddCenterMessage(Text.Get(52809));
                    return;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// npcId 0 means a random change: it uses ITEM_ID_RANDOMCHANGE and mode byte 1. Any other id
    /// means a select change: it uses ITEM_ID_SELECTCHANGE, mode byte 2 and then the id. Both are
    /// followed by the 1-based slot and the item entries. If Get_TryBagList fails, nothing is sent
    /// and no message is shown.
    /// </summary>
    public void SendChange(ushort npcId = 0)
    {
        ushort reqItemId = (npcId == 0) ? ITEM_ID_RANDOMCHANGE : ITEM_ID_SELECTCHANGE;
        System.Collections.Generic.List<TryItemData> itemList = new System.Collections.Generic.List<TryItemData>();
        if (Singleton<Bag>.Inst.Get_TryBagList(reqItemId, 1, out itemList))
        {
            ClientSocket.sendPacket.Clear();
            if (npcId == 0)
            {
                ClientSocket.sendPacket.Add((byte)1);
            }
            else
            {
                ClientSocket.sendPacket.Add((byte)2);
                ClientSocket.sendPacket.Add(npcId);
            }
            ClientSocket.sendPacket.Add((byte)(selectIndex + 1));
            ClientSocket.sendPacket.Add((byte)itemList.Count);
            for (int i = 0; i < itemList.Count; i++)
            {
                ClientSocket.sendPacket.Add(itemList[i].bagIndex);
                ClientSocket.sendPacket.Add((byte)itemList[i].itemIndex);
                ClientSocket.sendPacket.Add(itemList[i].itemId);
                ClientSocket.sendPacket.Add(itemList[i].itemNum);
            }
            ClientSocket.Send(
                (byte)ClientSocket.EPacketType.E_PT_WARRIOR,
                (byte)ClientSocket.EWarrior.E_TEAM_CHANGE,
                ClientSocket.sendPacket);
        }
    }

    private void UpdateSelectItemCount()
    {
        // random change
        ushort reqItemId = ITEM_ID_RANDOMCHANGE;
        // Each label reads "count / 1"; the count turns red when it is below the 1 item needed.
        int itemCount = Singleton<Bag>.Inst.GetItemCount(reqItemId);
        string itemCountStr = (itemCount >= 1) ? itemCount.ToString() : ColorUtil.WithColor(itemCount.ToString(), Color.red);
        label_TeamFormatChangeBtn_Ramdon.text = itemCountStr + " / " + 1 ;

        // select change
        reqItemId = ITEM_ID_SELECTCHANGE;
        itemCount = Singleton<Bag>.Inst.GetItemCount(reqItemId);
        itemCountStr = (itemCount >= 1) ? itemCount.ToString() : ColorUtil.WithColor(itemCount.ToString(), Color.red);
        label_TeamFormatChangeBtn_Select.text = itemCountStr + " / " + 1;
    }

    /// <summary>
    /// Checks that one random change item is held before sending. SendChange then gathers the item
    /// from the bag itself.
    /// </summary>
    public void OnClick_RamdonChange()
    {
        // check item
        ushort reqItemId = ITEM_ID_RANDOMCHANGE;
        if (Singleton<Bag>.Inst.GetItemCount(reqItemId) < 1)
        {
            UIs.AddCenterMessage(Text.Get(52809));
            return;
        }

        SendChange();
    }

    /// <summary>
    /// Clears any earlier pick, checks for a select change item and builds the candidate list. If
    /// the list is empty it shows text 52810. Otherwise it replaces the change popup with the
    /// selection popup.
    /// </summary>
    public void OnClick_SelectChange()
    {
        selectNpcId = 0;
        // check item
        ushort reqItemId = ITEM_ID_SELECTCHANGE;
        if (Singleton<Bag>.Inst.GetItemCount(reqItemId) < 1)
        {
            UIs.AddCenterMessage(Text.Get(52809));
            return;
        }

        UpdateCanSelectWarrior();
        if (canSelectNPCID.Count == 0)
        {
            UIs.AddCenterMessage(Text.Get(52810));
            return;
        }

        scrollController_TeamFormatWarrior.Refresh();
        rootObj_TeamFormatChange_SelectWarrior.SetActive(true);
        rootObj_TeamFormatChangeBtn.SetActive(false);
    }

    /// <summary>
    /// Tapping the mask closes the change popup without sending anything.
    /// </summary>
    public void OnClick_ChangeMask()
    {
        rootObj_TeamFormatChangeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the select change for the picked warrior. Without a pick it shows text 52848 instead.
    /// </summary>
    public void OnClick_SelectConfirm()
    {
        if (selectNpcId == 0)
        {
            UIs.AddCenterMessage(Text.Get(52848));
            return;
        }

        SendChange(selectNpcId);
    }

    /// <summary>
    /// Returns from the selection popup to the change popup, keeping the current pick.
    /// </summary>
    public void OnClick_SelectCancel()
    {
        rootObj_TeamFormatChange_SelectWarrior.SetActive(false);
        rootObj_TeamFormatChangeBtn.SetActive(true);
    }

    /// <summary>
    /// Same as OnClick_SelectCancel: tapping the mask returns to the change popup.
    /// </summary>
    public void OnClick_SelectMask()
    {
        rootObj_TeamFormatChange_SelectWarrior.SetActive(false);
        rootObj_TeamFormatChangeBtn.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Closes this panel through UIs, which also triggers OnCloseUI.
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UIDeploy>();
    }

    /// <summary>
    /// Widget references for one warrior row, filled by ScrollController_Warrior_OnInit.
    /// </summary>
    private class WarriorItem
    {
        public UISprite sprite_BG;
        public UIEventTrigger eventTrigger_Deploy;
        public UILabel label_Name;
        public UILabel label_Kind;
        public UIWarriorController warriorWidget;
        public UILabel label_Level;
        public UILabel label_FlyLevel;
        public UILabel label_Score;
        public UILabel label_CoinTitle;
        public UILabel label_Coin;
        public UILabel label_MaxCoin;
        public UILabel label_UpgradeItem;
        public UISprite sprite_Hire;
        public UIEventTrigger eventTrigger_Hire;
        public UILabel label_Hire;
        public UISprite sprite_InDeploy;
        /// <summary>
        /// Five star sprites, matching the Sprite_Star_1 to Sprite_Star_5 children.
        /// </summary>
        public UISprite[] sprite_Star = new UISprite[5];
    }

    /// <summary>
    /// Widgets of one formation slot inside a page. The trigger carries the slot's position within
    /// the page.
    /// </summary>
    public class TeamFormatWarrior
    {
        public UIEventTrigger trigger;
        public UISprite icon;
        public UISprite bgSprite;
        public UILabel value;
        public UILabel requireLv;
        public UISprite selectSprite;
    }

    /// <summary>
    /// One formation page; its array always has MAX_COUNT_PER_PAGE slots.
    /// </summary>
    public class TeamFormatItem
    {
        public UIDeploy.TeamFormatWarrior[] teamFormatWarriorAy;
    }

    /// <summary>
    /// Widgets of one candidate row in the select-change list.
    /// </summary>
    public class TeamFormatWarroirItem
    {
        public UISprite sprite_BG;
        public UIEventTrigger eventTrigger;
        public UILabel label_Name;
        public UILabel label_Value;
        public UIWarriorController warriorWidget;
    }
    /// <summary>
    /// A select-change candidate. values is the attribute amount from GetPreCountAttribute for the
    /// selected slot; it drives the candidate sort and the value label.
    /// </summary>
    public struct CanSelectData
    {
        public ushort npcID;
        public int values;
    }
    /// <summary>
    /// Tab ids stored in currentFunction; Hire is the tab set on each open.
    /// </summary>
    public enum EUIDeployFunction : int
    {
        Hire = 0,
        Team = 1,
        TeamFormat = 2,
    }
}
