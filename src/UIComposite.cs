/*
 * Runs a crafting screen that works in one of two modes, chosen by the current tag. In fight mode,
 * each material slot is filled by beating challengers, and the server reports fragment counts per
 * recipe. In merge mode, bag materials and money are spent directly, optionally in batches. Three
 * linked scroll lists narrow the choice from tag to sub-page to recipe, and every selection change
 * runs UpdateUI, which rebuilds the lower lists and redraws the material slots and the product.
 * Packet handlers fill mServerClipData, challengeList and mCompositeRecord, which the scroll
 * callbacks read by index. OnLoadComplete must bind the scroll callbacks and record slot positions
 * before OnOpenUI starts the one-second timer and builds the lists.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lifecycle runs through the UIController overrides: OnLoadComplete runs once when the prefab
/// is ready, OnOpenUI runs on every open, and OnCloseUI runs when the screen closes.
/// </summary>
public class UIComposite : UIController
{
    /// <summary>
    /// Only sizes challengeList, giving 2 + 2 = 4 challenger slots.
    /// </summary>
    private const int SPEC_POS_2_IDX = 2;
    private const int SPEC_POS_IDX = 4;
    /// <summary>
    /// UpdateTime hides both page arrows when itemList has 9 or fewer entries; above that it uses
    /// Count - 9 as the last page.
    /// </summary>
    private const byte MAX_SCROLL_ITME_COUNT = 9;
    private const byte FIGHT_TEN = 10;
    /// <summary>
    /// Bag item that BuyFightTime offers to use before falling back to a mall purchase; its Money
    /// effect value is shown as the amount gained.
    /// </summary>
    private const ushort BlackBoardItemId = 31066;
    /// <summary>
    /// Sizes clipData; UpdateChip addresses clipData by material position.
    /// </summary>
    private const int CLIP_NUM = 6;
    /// <summary>
    /// Upper bound for a merge batch; ResetComAllCount keeps the batch count between 1 and this
    /// value.
    /// </summary>
    private const int MAX_COM_ALL = 50;
    /// <summary>
    /// Cached widget handles for list cells, built in each scroll's init callback with the same
    /// [line, item] shape as the scroll grid, so the update callbacks can index them directly.
    /// </summary>
    private CompositeColnum[,] tagItems;
    private CompositeColnum[,] equipItems;
    private CompositeColnum[,] itemItems;
    /// <summary>
    /// Text ids of open top-level pages. A tag's position in this list is the value stored in
    /// currentTag, and data rows belonging to that tag have kind equal to position + 1.
    /// </summary>
    private List<UInt32> tagList = new List<UInt32>();
    /// <summary>
    /// Indices into compositePageData for the open sub-pages of the current tag; InitEquipData
    /// rebuilds it on every UpdateUI.
    /// </summary>
    private List<UInt32> equipList = new List<UInt32>();
    /// <summary>
    /// Indices into compositeData for the recipes on show. currentItem is a position in this list,
    /// so recipe data is always read as compositeData[itemList[currentItem]].
    /// </summary>
    private List<UInt32> itemList = new List<UInt32>();
    public UIScrollController mTagScroll;
    public UIScrollController mEquipScroll;
    public UIScrollController mItemScroll;

    /// <summary>
    /// Selected positions in tagList, equipList and itemList; the click handlers reset the lower
    /// levels to 0 whenever a higher level changes.
    /// </summary>
    public int currentTag;
    private int currentEquip;
    private int currentItem;

    /// <summary>
    /// Copies of the three selections, written by SetLastValue.
    /// </summary>
    public int lastTag;
    private int lastEquip;
    private int lastItem;

    /// <summary>
    /// Set by DoSendFight and cleared by CloseUI. While it is set, InitUI keeps the current
    /// selection instead of zeroing it, so reopening after a fight lands on the same recipe.
    /// </summary>
    public bool bOpenLastPage;

    //受击区域
    private int currentClip;
    /// <summary>
    /// One widget group per material slot. Each UpdateUI first hides all of them, then UpdateChip
    /// reveals the slots whose material exists in itemData.
    /// </summary>
    public CompositeController[] clipData = new CompositeController[CLIP_NUM];
    /// <summary>
    /// Widgets showing the recipe's product; its name label also feeds the batch-merge confirmation
    /// text.
    /// </summary>
    public CompositeController endProduct;

    //战绩记录       
    public GameObject mRecord;
    public GameObject mFight;
    public GameObject mComposite;
    public UIScrollController mRecordScroll;
    /// <summary>
    /// Record cell controllers, taken from each cell's "Item" child by
    /// ScrollController_Record_OnInit.
    /// </summary>
    public CompositeRecordController[,] mRecordController;
    /// <summary>
    /// Replaced as a whole by UpdateRecord; the record scroll reads entries by data index.
    /// </summary>
    private CompositeRecord[] mCompositeRecord;
    public UITexture textureStorePap;

    public GameObject left;
    public GameObject right;

    /// <summary>
    /// Slot anchors that SetClipPosition moves onto other slots' original spots, depending on how
    /// many materials a recipe has.
    /// </summary>
    public Transform transformC1;
    public Transform transformC3;
    public Transform transformC4;
    public Transform transformC5;

    /// <summary>
    /// Positions captured once by InitClipPostion, so SetClipPosition can always restore or borrow
    /// the untouched layout.
    /// </summary>
    private Vector3 transformC1_org;
    private Vector3 transformC3_org;
    private Vector3 transformC4_org;
    private Vector3 transformC5_org;

    /// <summary>
    /// 挑战
    /// </summary>
    private class ChallengeItem
    {
        /// <summary>
        /// Handles for one challenger cell. eventTrigger carries the challengeList index that
        /// ChallengeRole_OnClick reads back. The five warrior sprites and labels match the five
        /// warrior id and level pairs read per challenger in OpenFight(Packet).
        /// </summary>
        public UIEventTrigger eventTrigger;
        public UISprite sprite_State;
        public UILabel label_Pro;
        public UISprite sprite_Career;
        public UISprite sprite_Weapon;
        public UILabel label_Level;
        public UILabel label_Name;
        public UILabel label_Score;
        public UISprite[] sprite_Warrior = new UISprite[5];
        public UILabel[] label_WarriorLv = new UILabel[5];
    }
    public UIScrollController scrollController_Challenge;
    ChallengeItem[,] challengeItems;
    /// <summary>
    /// Holds the first count entries of each challenger packet; slots beyond count stay null and
    /// the challenge scroll skips them.
    /// </summary>
    public BlackBoardChallengeData[] challengeList = new BlackBoardChallengeData[SPEC_POS_2_IDX + 2];
    /// <summary>
    /// Index of the selected challenger in challengeList. -1 means none, which SendFight rejects,
    /// and every new challenger list resets it to -1.
    /// </summary>
    private int chooseIndex = -1;

    /// <summary>
    /// Remaining fight count pushed by the server. At 0, GoFight and GoFightTen open the purchase
    /// flow instead of fighting; at 200 or more, purchases are refused.
    /// </summary>
    public byte mFightCount;
    public UILabel mFightLab;
    public UILabel mTimeLab;
    public UILabel mCompositeLab;
    public UILabel mFightLab2;
    public UILabel mTitleLab;
    public UILabel mDemandLab;
    public UILabel mDemandAllLab;
    public GameObject mFightObj;
    public GameObject mComAllObj;
    /// <summary>
    /// Static, so it survives between openings. It is set from OpenComposite(Packet), cleared when
    /// the record list is shown, and combined with bShowRedDot by HaveRedDot.
    /// </summary>
    private static byte bShowReadRedDot = (byte)RedDotState.Close;

    public GameObject mCompositeP;
    public GameObject mEmptyObj;
    public GameObject mComNeed;
    /// <summary>
    /// Texts cached in OnOpenUI for UpdateTime's once-a-second label refresh. OnOpenUI sets them in
    /// the same call that schedules the timer, and the first tick is delayed by 0.01 s, so they are
    /// in place before use.
    /// </summary>
    private string str_52363;
    private string str_52364;

    /// <summary>
    /// Fight-mode progress per recipe, keyed by recipe id - 1. GetServerClipData reads it with a
    /// compositeData index, and InitItemData lists a recipe only when the entry at that index
    /// carries the same id.
    /// </summary>
    public CompositeClipData[] mServerClipData = new CompositeClipData[100];

    /// <summary>
    /// Order in which challengeList entries appear in the challenge scroll; the values are
    /// challengeList indices.
    /// </summary>
    public List<int> showList = new List<int>();
    public GameObject RedDot;
    /// <summary>
    /// Clip id from the last fight result, forwarded to the fight-end window.
    /// </summary>
    private ushort fightAgainClipId;
    public GameObject mAddFightTimeBtn;
    /// <summary>
    /// GoFightTen sets it and GoFight clears it before SendFight. It picks mode byte 2 over 1 in
    /// the fight packet, and it requires the batch VIP right and an NPC opponent.
    /// </summary>
    public bool bFightTen;
    /// <summary>
    /// Recomputed each second by UpdateTime: it is true while peaceTime is still ahead of server
    /// time. While it is true, SendFight asks for confirmation before fighting a non-NPC.
    /// </summary>
    private bool bPeace = true;
    /// <summary>
    /// Absolute server time at which peace ends, built by adding server-sent seconds to
    /// serverDateTime.
    /// </summary>
    private DateTime peaceTime = new DateTime();

    /// <summary>
    /// Batches the current material alone allows (bag count / required quantity), computed inside
    /// UpdateChip's slot loop.
    /// </summary>
    private int mComAllCount = 1;
    /// <summary>
    /// Batch size used by DoAllComposite. UpdateChip resets it to 50, after which every material
    /// and the money check can only lower it.
    /// </summary>
    private int mComAllMaxCount = MAX_COM_ALL;
    /// <summary>
    /// Outcome of the last CheckMaterialQty; it turns false as soon as one material's bag count is
    /// below its per-batch quantity.
    /// </summary>
    private bool enough = true;
    /// <summary>
    /// Byte-sized flag values stored in bShowRedDot and bShowReadRedDot.
    /// </summary>
    enum RedDotState : int
    {
        Close = 0,
        Open = 1
    }

    /// <summary>
    /// Values line up with currentTag; Composite and Activity are the merge pages that IsMergePage
    /// tests for.
    /// </summary>
    enum TagKind : byte
    {
        Skill = 0,
        Item = 1,
        Composite = 2,
        Activity = 3,
    }

    /// <summary>
    /// Raised to Open by UpdateServerClipData and closed by InitUI whenever the screen opens.
    /// </summary>
    public static byte bShowRedDot = 0;

    /// <summary>
    /// Each scroll's callbacks are assigned before Initialize, so the init callback can cache cell
    /// widgets when initialization ends. The record scroll gets only its init callback here;
    /// UpdateRecord attaches the update callback once records have arrived.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mTagScroll.OnInitializeEnd = ScrollController_Tag_OnInit;
        mTagScroll.OnItemUpdate = ScrollController_Tag_OnUpdate;
        mTagScroll.Initialize();

        mEquipScroll.OnInitializeEnd = ScrollController_Equip_OnInit;
        mEquipScroll.OnItemUpdate = ScrollController_Equip_OnUpdate;
        mEquipScroll.Initialize();

        mItemScroll.OnInitializeEnd = ScrollController_Item_OnInit;
        mItemScroll.OnItemUpdate = ScrollController_Item_OnUpdate;
        mItemScroll.Initialize();

        mRecordScroll.OnInitializeEnd = ScrollController_Record_OnInit;
        mRecordScroll.Initialize();

        // Numbers the material slots and hides them before any recipe data is shown.
        SetClipIndex();

        scrollController_Challenge.OnInitializeEnd = ScrollController_Challenge_OnInit;
        scrollController_Challenge.OnItemUpdate = ScrollController_Challenge_OnUpdate;
        scrollController_Challenge.Initialize();

        // Must run before the first UpdateChip, because SetClipPosition restores slots from these
        // saved positions.
        InitClipPostion();
    }

    /// <summary>
    /// 每秒更新时间
    /// </summary>
    void UpdateTime()
    {
        // Runs once a second through InvokeRepeating from OnOpenUI until OnCloseUI cancels it.
        // Zero or negative remaining time means peace has ended: the label turns red, bPeace
        // becomes false and the buy-time button is shown.
        if (peaceTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0)
        {
            mTimeLab.color = Color.red;
            mTimeLab.text = str_52363;
            bPeace = false;
            mAddFightTimeBtn.SetActive(true);
        }
        else
        {
            mTimeLab.color = Color.white;
            // Example: 1 h 2 min 5 s remaining formats as 1, 2 and "05"; seconds are zero-padded,
            // while hours and minutes are not.
            mTimeLab.text = string.Format(str_52364, peaceTime.Subtract(Singleton<Role>.Inst.serverDateTime).Hours, peaceTime.Subtract(Singleton<Role>.Inst.serverDateTime).Minutes, peaceTime.Subtract(Singleton<Role>.Inst.serverDateTime).Seconds.ToString("00"));
            bPeace = true;
            mAddFightTimeBtn.SetActive(false);
        }

        // Page arrows. Example: 12 recipes give maxPage 3; with the scroll's first visible index
        // at 2, the right arrow shows (3 > 2) and the left arrow shows (2 > 1).
        if(itemList.Count <= MAX_SCROLL_ITME_COUNT)
        {
            if(right.activeSelf)
            {
                right.gameObject.SetActive(false);
            }
            if(left.activeSelf)
            {
                left.gameObject.SetActive(false);
            }
        }
        else
        {
            maxPage = itemList.Count - MAX_SCROLL_ITME_COUNT;
            nowPage = Mathf.RoundToInt(this.mItemScroll.dataIndex.x);

            right.gameObject.SetActive(maxPage > nowPage);
            left.SetActive(nowPage > 1);
        }
    }

    void SetNotFreeMode()
    {
        mTimeLab.color = Color.red;
        mTimeLab.text = str_52363;
        bPeace = false;
        mAddFightTimeBtn.SetActive(true);
    }

    /// <summary>
    /// 初始化碎片索引
    /// </summary>
    void SetClipIndex()
    {
        // Sets each slot's index to its array position and hides the slot; InitClipData repeats
        // this on every UpdateUI.
        for (int i = 0; i < clipData.Length; i++)
        {
            clipData[i].index = i;
            clipData[i].go.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化挑战角色查看列表
    /// </summary>
    /// <param name="items"></param>
    void ScrollController_Challenge_OnInit(GameObject[,] items)
    {
        // Allocates the cell cache in the scroll grid's shape and resolves each cell's children by
        // name. Warrior children are numbered from 1, so loop index k maps to "Sprite_Warrior_" +
        // (k + 1).
        challengeItems = new ChallengeItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                challengeItems[i, j] = new ChallengeItem();
                challengeItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();                
                challengeItems[i, j].sprite_State = items[i, j].transform.FindChild("Sprite_State").GetComponent<UISprite>();
                challengeItems[i, j].label_Pro = items[i, j].transform.FindChild("Label_Pro").GetComponent<UILabel>();
                challengeItems[i, j].sprite_Career = items[i, j].transform.FindChild("Sprite_Career").GetComponent<UISprite>();
                challengeItems[i, j].sprite_Weapon = items[i, j].transform.FindChild("Sprite_Weapon").GetComponent<UISprite>();
                challengeItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                challengeItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                challengeItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();

                for (int k = 0; k < 5; k++)
                {
                    challengeItems[i, j].sprite_Warrior[k] = items[i, j].transform.FindChild(string.Concat("Sprite_Warrior_", (k + 1).ToString())).GetComponent<UISprite>();
                    challengeItems[i, j].label_WarriorLv[k] = items[i, j].transform.FindChild(string.Concat("Label_WarriorLv_", (k + 1).ToString())).GetComponent<UILabel>();
                }
            }
        }
    }

    /// <summary>
    /// 更新挑战角色查看列表
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="lineIndex"></param>
    /// <param name="itemIndex"></param>
    /// <param name="itemPosition"></param>
    /// <returns></returns>
    bool ScrollController_Challenge_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Returns false for a cell whose data index is outside showList, whose mapped slot is
        // outside challengeList, or whose slot is empty because fewer than four challengers were
        // sent.
        if (dataIndex < 0 || dataIndex >= showList.Count)
        {
            return false;
        }

        if (showList[dataIndex] < 0 || showList[dataIndex] >= challengeList.Length)
        {
            return false;
        }

        if (challengeList[showList[dataIndex]] == null)
        {
            return false;
        }

        // The trigger stores the challengeList index rather than the scroll position, so
        // ChallengeRole_OnClick can index challengeList directly. The state sprite marks the slot
        // equal to chooseIndex.
        challengeItems[lineIndex, itemIndex].eventTrigger.triggerInfo = showList[dataIndex];
        challengeItems[lineIndex, itemIndex].sprite_State.gameObject.SetActive(showList[dataIndex] == chooseIndex);

        challengeItems[lineIndex, itemIndex].sprite_Career.spriteName = Function.GetCareerPicture(challengeList[showList[dataIndex]].career);
        challengeItems[lineIndex, itemIndex].sprite_Weapon.spriteName = Function.GetWeaponSpriteName(challengeList[showList[dataIndex]].weapon);
        challengeItems[lineIndex, itemIndex].label_Level.text = "Lv." + challengeList[showList[dataIndex]].level;
        challengeItems[lineIndex, itemIndex].label_Name.text = challengeList[showList[dataIndex]].name;

        // The first call passes an empty name only to test for null, since null depends solely on
        // the recipe and material lookups, not on the name. The later calls pass the real name so
        // IsNPC can pick the effect field.
        if (GetItemProText(challengeList[showList[dataIndex]].roleId, string.Empty) != null)
        {
            challengeItems[lineIndex, itemIndex].label_Pro.text = GetItemProText(challengeList[showList[dataIndex]].roleId, challengeList[showList[dataIndex]].name).str;
            challengeItems[lineIndex, itemIndex].label_Pro.effectColor = GetItemProText(challengeList[showList[dataIndex]].roleId, challengeList[showList[dataIndex]].name).outlineColor;
            challengeItems[lineIndex, itemIndex].label_Pro.color = GetItemProText(challengeList[showList[dataIndex]].roleId, challengeList[showList[dataIndex]].name).fontcolor;
        }
        else
        {
            challengeItems[lineIndex, itemIndex].label_Pro.text = string.Empty;
        }
        
        challengeItems[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(challengeList[showList[dataIndex]].score);
        for (int i = 0; i < 5; i++) 
        {
            // Warrior ids missing from npcData hide the sprite and blank the level, so unknown
            // warrior ids show nothing.
            if (Singleton<Data>.Inst.npcData.ContainsKey(challengeList[showList[dataIndex]].warrior[i]))
            {
                challengeItems[lineIndex, itemIndex].sprite_Warrior[i].gameObject.SetActive(true);
                challengeItems[lineIndex, itemIndex].sprite_Warrior[i].spriteName = Function.GetNpcPicture(challengeList[showList[dataIndex]].warrior[i]);
                challengeItems[lineIndex, itemIndex].label_WarriorLv[i].text = "Lv." + challengeList[showList[dataIndex]].warriorLv[i];
            }
            else 
            {
                challengeItems[lineIndex, itemIndex].sprite_Warrior[i].gameObject.SetActive(false);
                challengeItems[lineIndex, itemIndex].label_WarriorLv[i].text = string.Empty;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Text plus outline and fill colors for the label_Pro widget, produced by GetPro.
    /// </summary>
    class ProTextStyle
    {
        public string str; 
        public Color outlineColor;
        public Color fontcolor;
    }

    /// <summary>
    /// Reads the material at currentClip of the selected recipe and grades its third effect entry:
    /// NPC names use the effect's kind, and other names use its value. Returns null when
    /// currentItem is out of range or the material is missing from itemData.
    /// </summary>
    private ProTextStyle GetItemProText(UInt32 roleId, string pName)
    {
        if(!GUtil.CheckIndex(itemList, currentItem))
        {
            return null;
        }
        UInt16 itemId = 0;

        itemId = Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[this.currentClip].id;

        ItemData itemData = default(ItemData);
        if (Singleton<Data>.Inst.itemData.TryGetValue(itemId, out itemData))
        {
            if (IsNPC(pName))
            {
                return GetPro(itemData.effects[2].kind);
            }
            else
            {
                return GetPro(itemData.effects[2].value);
            }
        }

        return null;
    }

    /// <summary>
    /// Maps a value to one of five bands: 75 and up, 50–74, 30–49, 15–29, and everything below 15.
    /// Example: 60 falls in the second band and gets text 52377. Colors are given as 0–255 channel
    /// values divided by 255.
    /// </summary>
    private ProTextStyle GetPro(UInt16 val)
    {
        ProTextStyle proTextStyle = new ProTextStyle();

        if (val >= 75)
        {
            proTextStyle.str = Text.Get(52376);
            proTextStyle.fontcolor = new Color(60f / 255f, 170f / 255f, 70f / 255f);
            proTextStyle.outlineColor = new Color(30f / 255f, 80f / 255f, 45f / 255f);
        }
        else if (val >= 50 && val < 75)
        {
            proTextStyle.str = Text.Get(52377);
            proTextStyle.fontcolor = new Color(220f / 255f, 180f / 255f, 45f / 255f);
            proTextStyle.outlineColor = new Color(90f / 255f, 50f / 255f, 20f / 255f);
        }
        else if (val >= 30 && val < 50)
        {
            proTextStyle.str = Text.Get(52378);
            proTextStyle.fontcolor = new Color(235f / 255f, 140f / 255f, 45f / 255f);
            proTextStyle.outlineColor = new Color(90f / 255f, 50f / 255f, 20f / 255f);
        }
        else if (val >= 15 && val < 30)
        {
            proTextStyle.str = Text.Get(52379);
            proTextStyle.fontcolor = new Color(220f / 255f, 99f / 255f, 45f / 255f);
            proTextStyle.outlineColor = new Color(68f / 255f, 19f / 255f, 2f / 255f);
        }
        else
        {
            proTextStyle.str = Text.Get(52380);
            proTextStyle.fontcolor = new Color(230f / 255f, 85f / 255f, 85f / 255f);
            proTextStyle.outlineColor = new Color(130f / 255f, 25f / 255f, 25f / 255f);
        }

        return proTextStyle;
    }

    /// <summary>
    /// 加载Tag列表
    /// </summary>
    /// <param name="items"></param>
    void ScrollController_Tag_OnInit(GameObject[,] items)
    {
        // The Sprite_BG child carries both the background sprite and the click trigger.
        tagItems = new CompositeColnum[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                tagItems[i, j] = new CompositeColnum();
                tagItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                tagItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                tagItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
            }
        }
    }


    /// <summary>
    /// 更新Tag列表
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="lineIndex"></param>
    /// <param name="itemIndex"></param>
    /// <param name="itemPosition"></param>
    /// <returns></returns>
    bool ScrollController_Tag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Stores the list position as triggerInfo so Tag_OnClick can compare it with currentTag;
        // the selected row gets the chosen text and background colors.
        if (dataIndex < 0 || dataIndex >= tagList.Count)
        {
            return false;
        }
        if (GUtil.CheckIndex(tagList, dataIndex))
        {
            tagItems[lineIndex, itemIndex].label_Name.text = Text.Get(tagList[dataIndex]);      
        }
        tagItems[lineIndex, itemIndex].label_Name.color = currentTag == dataIndex ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tagItems[lineIndex, itemIndex].sprite_BG.color = currentTag == dataIndex ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        tagItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;

        return true;
    }

    /// <summary>
    /// 加载合成部位列表
    /// </summary>
    /// <param name="items"></param>
    void ScrollController_Equip_OnInit(GameObject[,] items)
    {
        // Same child layout as the tag cells.
        equipItems = new CompositeColnum[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                equipItems[i, j] = new CompositeColnum();
                equipItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                equipItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                equipItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
            }
        }
    }


    /// <summary>
    /// 更新合成部位列表
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="lineIndex"></param>
    /// <param name="itemIndex"></param>
    /// <param name="itemPosition"></param>
    /// <returns></returns>
    bool ScrollController_Equip_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Rows whose page kind differs from currentTag + 1 are not drawn, matching the filter in
        // InitEquipData. The stored triggerInfo is the equipList position that Equip_OnClick
        // writes to currentEquip.
        if (dataIndex < 0 || dataIndex >= equipList.Count)
        {
            return false;
        }
        if (Singleton<Data>.Inst.compositePageData[equipList[dataIndex]].kind != (currentTag + 1))
        {
            return false;
        }

        equipItems[lineIndex, itemIndex].label_Name.color = currentEquip == dataIndex ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        equipItems[lineIndex, itemIndex].label_Name.text = Text.Get(Singleton<Data>.Inst.compositePageData[equipList[dataIndex]].textNo);
        equipItems[lineIndex, itemIndex].sprite_BG.color = currentEquip == dataIndex ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        equipItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
        return true;
    }

    /// <summary>
    /// 更新战绩记录列表
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="lineIndex"></param>
    /// <param name="itemIndex"></param>
    /// <param name="itemPosition"></param>
    /// <returns></returns>
    bool ScrollController_Record_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // This callback is attached only by UpdateRecord, after mCompositeRecord has been filled.
        // A success value of 0 picks text 52468; any other value picks 52467.
        if (dataIndex < 0 || dataIndex >= mCompositeRecord.Length)
        {
            return false;
        }
        if (!GUtil.CheckIndex(mCompositeRecord, dataIndex))
        {
            return false;
        }

        mRecordController[lineIndex, itemIndex].label_Result.text = mCompositeRecord[dataIndex].success == 0 ? Text.Get(52468) : Text.Get(52467);
        mRecordController[lineIndex, itemIndex].label_Career.text = Function.GetCareerText(mCompositeRecord[dataIndex].career);
        mRecordController[lineIndex, itemIndex].label_Name.text = mCompositeRecord[dataIndex].pName;
        mRecordController[lineIndex, itemIndex].label_Enhance.text = Function.GetCareerDescript(mCompositeRecord[dataIndex].career);
        mRecordController[lineIndex, itemIndex].label_Lv.text = mCompositeRecord[dataIndex].lv.ToString();
        mRecordController[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(mCompositeRecord[dataIndex].score);
        mRecordController[lineIndex, itemIndex].label_Des.text = GetRecordDescription(dataIndex, mCompositeRecord[dataIndex].itemId);
        
        return true;
    }

    /// <summary>
    /// Turns three byte flags into one of six texts, each formatted with the item's name (empty
    /// when the id is unknown). Only a value of exactly 1 counts as set. Success with will set but
    /// active clear, and failure with both set, give an empty string. Example: success 1, grabKind
    /// 0, active 1 picks text 52371.
    /// </summary>
    string GetRecordDescription(int index, UInt16 itemId)
    {
        bool success = mCompositeRecord[index].success == 1 ? true : false;
        bool will = mCompositeRecord[index].grabKind == 1 ? true : false;
        bool active = mCompositeRecord[index].active == 1 ? true : false;
        string name = string.Empty;
        ItemData itemData = default(ItemData);
        if(Singleton<Data>.Inst.itemData.TryGetValue(itemId, out itemData))
        {
            name = Text.Get(itemData.name);
        }
        else
        {
            name = string.Empty;
        }

        if (success)
        {
            if (will && active)
            {
                return string.Format(Text.Get(52370), name);
            }
            else if (!will && !active)
            {
                return string.Format(Text.Get(52374), name);
            }
            else if (!will && active)
            {
                return string.Format(Text.Get(52371), name);
            }
            else
            {
                return string.Empty;
            }
        }
        else
        {
            if (!will && active)
            {
                return string.Format(Text.Get(52375), name);
            }
            else if (will && !active)
            {
                return string.Format(Text.Get(52372), name);
            }
            else if (!will && !active)
            {
                return string.Format(Text.Get(52373), name);
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 加载合成项目列表
    /// </summary>
    /// <param name="items"></param>
    void ScrollController_Item_OnInit(GameObject[,] items)
    {
        // Unlike the tag and page cells, these cells put the click trigger on Sprite_ICON, so only
        // the icon responds to clicks.
        itemItems = new CompositeColnum[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                itemItems[i, j] = new CompositeColnum();
                itemItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                itemItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                itemItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_ICON").GetComponent<UIEventTrigger>();
                itemItems[i, j].sprite_ICON = items[i, j].transform.FindChild("Sprite_ICON").GetComponent<UISprite>();
            }
        }
    }


	/// <summary>
	/// Each cell's record controller lives on its "Item" child.
	/// </summary>
	void ScrollController_Record_OnInit(UnityEngine.GameObject[,] item)
    {
        mRecordController = new CompositeRecordController[item.GetLength(0),item.GetLength(1)];
        for (int i = 0; i < item.GetLength(0); i++)
        {
            for (int j = 0; j < item.GetLength(1); j++)
            {
                mRecordController[i,j]=item[i,j].transform.FindChild("Item").GetComponent<CompositeRecordController>();
            }
            
        }
    }

    /// <summary>
    /// 更新合成项目列表
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="lineIndex"></param>
    /// <param name="itemIndex"></param>
    /// <param name="itemPosition"></param>
    /// <returns></returns>
    bool ScrollController_Item_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // The Skill tag resolves pid in skillData and draws from the skill atlas; every other tag
        // resolves pid in itemData and draws from the item atlas. The selected row gets the chosen
        // colors.
        if (dataIndex < 0 || dataIndex >= itemList.Count)
        {
            return false;
        }
        if (currentTag == (int)TagKind.Skill)
        {
            SkillData skillData;
            if (Singleton<Data>.Inst.skillData.TryGetValue(Singleton<Data>.Inst.compositeData[itemList[dataIndex]].pid, out skillData))
            {
                itemItems[lineIndex, itemIndex].label_Name.text = Text.Get(skillData.name);
                itemItems[lineIndex, itemIndex].label_Name.color = currentItem == dataIndex ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
                itemItems[lineIndex, itemIndex].sprite_BG.color = Function.GetSkillColor(skillData.Id);
                itemItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
                itemItems[lineIndex, itemIndex].sprite_ICON.atlas = UIs.GetAtlas(UIs.EAtlas.Skill);
                itemItems[lineIndex, itemIndex].sprite_ICON.spriteName = Function.GetSkillPicture(skillData.Id);
                itemItems[lineIndex, itemIndex].sprite_ICON.color = currentItem == dataIndex ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
            }
        }
        else
        {
            ItemData itemData;
            if (Singleton<Data>.Inst.itemData.TryGetValue(Singleton<Data>.Inst.compositeData[itemList[dataIndex]].pid, out itemData))
            {
                itemItems[lineIndex, itemIndex].label_Name.text = Text.Get(itemData.name);
                itemItems[lineIndex, itemIndex].label_Name.color = currentItem == dataIndex ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
                itemItems[lineIndex, itemIndex].sprite_BG.color = Function.GetItemColor(itemData.color);
                itemItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
                itemItems[lineIndex, itemIndex].sprite_ICON.atlas = UIs.GetAtlas(UIs.EAtlas.Item);
                itemItems[lineIndex, itemIndex].sprite_ICON.spriteName = Function.GetItemPicture(itemData.Id);
                itemItems[lineIndex, itemIndex].sprite_ICON.color = currentItem == dataIndex ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
            }
            
        }
        return true;
    }
  
    /// <summary>
    /// Merge pages open one tutorial id, fight pages another.
    /// </summary>
    public void Help_OnClick()
    {
        if(IsMergePage())
        {
            //合成&融合教学
            UIs.OpenUI<UITutorial>((ushort)69);
        }
        else
        {
            //道具教学
            UIs.OpenUI<UITutorial>((ushort)53);
        }
        
    }

    /// <summary>
    /// 增加疲劳
    /// </summary>
    public void AddFightCount()
    {
        // Requires the level gate and a fight count under 200, then starts BuyEnergy with param
        // true, which lets bag tonics be offered before a mall purchase.
        if (!CheckLevel())
        {
            return;
        }
        if (mFightCount >= 200)
        {
            UIs.AddCenterMessage(Text.Get(52433));
            return;
        }

        BuyEnergy(UICheckBox.ECheckResult.False, true, false);
    }

    /// <summary>
    /// 增加和平时间
    /// </summary>
    public void AddPraceTime()
    {
        // Passes result False so BuyFightTime does not try to close a confirmation box that was
        // never opened.
        if (!CheckLevel())
        {
            return;
        }
        BuyFightTime(UICheckBox.ECheckResult.False, true, false);
    }
    /// <summary>
    /// 点击修炼提示按钮
    /// </summary>
    public void Hint_OnClick()
    {
        // Checks both the list position and the recipe index before use. The Skill tag shows the
        // recipe's skillHint with an isSkill flag; other tags show the product pid as an item.
        if (!GUtil.CheckIndex(itemList, currentItem))
        {
            return;
        }
        if (!GUtil.CheckIndex(Singleton<Data>.Inst.compositeData, (int)itemList[currentItem]))
        {
            return;
        }
        ItemSaveData itemSaveData;
        object[] parameters;
        if (currentTag == 0)
        {
            itemSaveData = new ItemSaveData(Singleton<Data>.Inst.compositeData[itemList[currentItem]].skillHint, 1, 0);
            parameters = new object[] { new Dictionary<string, object> 
            { { "itemSaveData", itemSaveData }, { "isSkill", true } } };
        }
        else
        {
            itemSaveData = new ItemSaveData(Singleton<Data>.Inst.compositeData[itemList[currentItem]].pid,1,0);
            parameters = new object[] { new Dictionary<string, object> { { "itemSaveData", itemSaveData } } };
        }
        UIs.OpenUI<UIItemHint>(parameters);
    }

    /// <summary>
    /// 合成Tag切换
    /// </summary>
    public void Tag_OnClick()
    {
        // Clicking the tag that is already selected does nothing. A new tag resets the page and
        // recipe selections to the first entry before UpdateUI rebuilds both lists.
        if (UIEventTrigger.current == null || UIEventTrigger.current.triggerInfo == null || currentTag == (int)UIEventTrigger.current.triggerInfo)
        {
            return;
        }
        currentTag = (int)UIEventTrigger.current.triggerInfo;
        currentEquip = 0;
        currentItem = 0;
        UpdateUI();
    }

    /// <summary>
    /// 合成部位切换
    /// </summary>
    public void Equip_OnClick()
    {
        // Also scrolls the recipe list back to the top, because that list is about to be replaced.
        if (UIEventTrigger.current == null || UIEventTrigger.current.triggerInfo == null || currentEquip == (int)UIEventTrigger.current.triggerInfo)
        {
            return;
        }
        currentEquip = (int)UIEventTrigger.current.triggerInfo;
        currentItem = 0;
        this.mItemScroll.UpdateTo(0, 0);
        UpdateUI();
    }

    /// <summary>
    /// 合成项目切换
    /// </summary>
    public void Item_OnClick()
    {
        // Changing the recipe keeps the tag and page; UpdateUI rebuilds the lists, but the
        // selected positions stay.
        if (UIEventTrigger.current == null || UIEventTrigger.current.triggerInfo == null || currentItem == (int)UIEventTrigger.current.triggerInfo)
        {
            return;
        }
        currentItem = (int)UIEventTrigger.current.triggerInfo;
        UpdateUI();
    }

    /// <summary>
    /// The minimum level comes from formula 20105; below it, a message carrying that level is shown
    /// and false is returned.
    /// </summary>
    private bool CheckLevel()
    {
        if (Singleton<Role>.Inst.roleData.level < Function.GetFormulaResult(20105))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52553), Function.GetFormulaResult(20105)));
            return false;
        }
        return true;
    }

    /// <summary>
    /// 战斗
    /// </summary>
    /// <param name="index"></param>
    public void Clip_OnClick(int index)
    {
        // On merge pages a click only shows the material's item hint. In fight mode the slot
        // becomes currentClip, and a challenger request for that material is sent only when server
        // data exists for the recipe and the slot's fragment count is 0. Slots that already hold
        // fragments therefore start no fight.
        if (IsMergePage())
        {
            if (!GUtil.CheckIndex(itemList, currentItem))
            {
                return;
            }
            if (!GUtil.CheckIndex(Singleton<Data>.Inst.compositeData, (int)itemList[currentItem]))
            {
                return;
            }

            ItemSaveData itemSaveData = new ItemSaveData(Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[index].id, 1, 0);

            object[] parameters = new object[] { new Dictionary<string, object> { { "itemSaveData", itemSaveData } } };
            UIs.OpenUI<UIItemHint>(parameters);
        }
        else
        {
            if (!CheckLevel())
            {
                return;
            }
            currentClip = index;
            if (GetServerClipData(itemList[currentItem]) == null)
            {
                return;
            }
            if (GetServerClipData(itemList[currentItem]).clip[currentClip] > 0)
            {
                return;
            }
            OpenFight(Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[currentClip].id);
        }
    }
    /// <summary>
    /// 打开合成【GO！修炼】
    /// </summary>
    public void DoComposite()
    {
        // The Item tag (1) first needs free bag space. Merge pages send a single merge; fight
        // pages go through SendComposite's fragment checks.
        if (currentTag == 1 && !Singleton<Bag>.Inst.CheckBag())
        {
            return;
        }
        if (!CheckLevel())
        {
            return;
        }
        if(IsMergePage())
        {
            SendMerge(1);
        }
        else
        {
            SendComposite();
        }
    }

    /// <summary>
    /// Acts only on merge pages. UpdateChip has already reduced the batch size to what stock and
    /// money allow; CheckMaterialQty then confirms one batch's worth of every material before the
    /// confirmation box opens.
    /// </summary>
    public void DoAllComposite()
    {
        if (currentTag == 1 && !Singleton<Bag>.Inst.CheckBag())
        {
            return;
        }
        if (!CheckLevel())
        {
            return;
        }
        if (IsMergePage())
        {
            CheckMaterialQty((byte)mComAllMaxCount);
            if (!enough)
            {
                UIs.AddCenterMessage(Text.Get(52979));
            }
            else
            {
                UIs.OpenUI<UICheckBox>(Text.Get(53035), string.Format(Text.Get(53036), endProduct.name.text, mComAllMaxCount), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(DoAllCompositeCallback));
            }
        }
    }

    /// <summary>
    /// Confirming sends a merge of mComAllMaxCount batches; the box closes for either answer.
    /// </summary>
    void DoAllCompositeCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.False:
                {
                    break;
                }
            case UICheckBox.ECheckResult.True:
                {
                    SendMerge((byte)mComAllMaxCount);
                    break;
                }
        }
    }

    /// <summary>
    /// Refuses when the server shows no attempts left (num 0 or less). For a skill product, it
    /// refuses when GetExtraSkillCount is 255 or more. It also refuses when any slot with a nonzero
    /// required quantity still has 0 fragments. Only when all three checks pass is the commit sent.
    /// </summary>
    private void SendComposite()
    {
        CompositeClipData compositeData = GetServerClipData(itemList[currentItem]);
        if (compositeData != null && compositeData.num <= 0)
        {
            UIs.AddCenterMessage(Text.Get(52367));
            return;
        }
        if (currentTag == 0 && Singleton<Skill>.Inst.GetExtraSkillCount(Singleton<Data>.Inst.compositeData[itemList[currentItem]].pid, (int)EWarriorLineType.SelfMaster) >= 255) 
        {
            UIs.AddCenterMessage(Text.Get(52484));
            return;
        }
        bool bBoxContainsZeroValue = false;
        for (int i=0; i<compositeData.clip.Length; ++i)
        {
            if(compositeData.clip[i] == 0 && Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].qty != 0)
            {
                bBoxContainsZeroValue = true;
                break;
            }
        }
        if (bBoxContainsZeroValue)
        {
            UIs.AddCenterMessage(Text.Get(52367));
            return;
        }
        SendDoComposite();
    }

    /// <summary>
    /// 点击切换挑战随从
    /// </summary>
    public void ChallengeRole_OnClick()
    {
        // Ignores clicks with no trigger, with a payload that is not an int, or with an index
        // outside challengeList. Refresh redraws the cells so the selection marker moves.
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
        int index = (int)UIEventTrigger.current.triggerInfo;
        if (index < 0 || index >= challengeList.Length)
        {
            return;
        }

        chooseIndex = index;
        scrollController_Challenge.Refresh();
    }

    /// <summary>
    /// 点击关闭战斗按钮
    /// </summary>
    public void CloseFight_OnClick() 
    {
        // Leaves the fight panel and its assistant window and returns to the crafting panel.
        mFight.SetActive(false);
        UIs.CloseUI<UIAssistant>();
        mRecord.SetActive(false);
        mComposite.SetActive(true);
    }

    /// <summary>
    /// Order of steps: schedule the one-second timer, reset panels and selection, build the three
    /// lists, then redraw. UpdateUI rebuilds the page and recipe lists again, so the final lists
    /// match the final selection.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        UIs.ReOpenUIImprove();
        base.InvokeRepeating("UpdateTime", 0.01f, 1);
        InitUI();
        InitTagData();
        InitEquipData();
        InitItemData();
        UpdateUI();

        str_52363 = Text.Get(52363);
        str_52364 = Text.Get(52364);

        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// True while either red-dot flag is not Close; it is static so callers can query it without an
    /// instance.
    /// </summary>
    public static bool HaveRedDot()
    {
        return bShowRedDot != (byte)RedDotState.Close || bShowReadRedDot != (byte)RedDotState.Close;
    }

    /// <summary>
    /// When bOpenLastPage is set, the current selection is kept; otherwise all three selections go
    /// back to 0. Opening clears bShowRedDot and refreshes the role's red-dot state. The background
    /// texture is loaded only while mainTexture is still null.
    /// </summary>
    private void InitUI()
    {
        left.SetActive(false);
        right.SetActive(false);
        mComposite.SetActive(true);
        mRecord.SetActive(false);
        mFight.SetActive(false);
        UIs.CloseUI<UIAssistant>();
        if (bOpenLastPage)
        {
            SetLastValue();
        }
        else
        {
            SetCurrnetZero();
        }

        mFightLab.text = string.Format(Text.Get(52361), mFightCount);
        RedDot.SetActive(bShowReadRedDot != (byte)RedDotState.Close);
        bShowRedDot = (byte)RedDotState.Close;
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Composite);

        if(this.textureStorePap.mainTexture == null)
        {
            TextureManager.Load("store_pap", LoadtextureStorePapEnd);
        }
    }

    /// <summary>
    /// A null texture is ignored. The texture goes to this instance and also to whichever instance
    /// UIs.GetUI returns.
    /// </summary>
    private void LoadtextureStorePapEnd(Texture texture, object parameter)
    {
        if(texture == null)
        {
            return;
        }

        textureStorePap.mainTexture = texture;
        
        UIComposite uIComposite = UIs.GetUI<UIComposite>();

        if (uIComposite != null)
        {
            uIComposite.textureStorePap.mainTexture = texture;
        }
    }

    /// <summary>
    /// Copies the live selection into the last* fields.
    /// </summary>
    private void SetLastValue()
    {
        lastTag = currentTag;
        lastEquip = currentEquip;
        lastItem = currentItem;
    }

    private void SetCurrentValue()
    {
        currentTag = lastTag;
        currentEquip = lastEquip;
        currentItem = lastItem;
    }

    /// <summary>
    /// Resets the selection to the first tag, page and recipe.
    /// </summary>
    private void SetCurrnetZero()
    {
        currentTag = 0;
        currentEquip = 0;
        currentItem = 0;
    }

    /// <summary>
    /// 同步战斗积分
    /// </summary>
    /// <param name="count"></param>
    public void UpdateFightCount(byte count)
    {
        // Updates both the crafting-panel and fight-panel labels from the same count.
        mFightCount = count;
        mFightLab.text = string.Format(Text.Get(52361), mFightCount);
        mFightLab2.text = string.Format(Text.Get(52361), mFightCount);
    }

    /// <summary>
    /// 更新和平时间
    /// </summary>
    /// <param name="sec"></param>
    public void UpdateFightTime(uint sec)
    {
        // Converts a relative number of seconds into the absolute end time that UpdateTime counts
        // down to.
        peaceTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(sec);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // Stops the one-second timer started in OnOpenUI.
        CancelInvoke("UpdateTime");
        return base.OnCloseUI(paramList);
    }

    public void CloseUI()
    {
        // Clearing bOpenLastPage makes the next open start from the first tag.
        bOpenLastPage = false;
        UIs.CloseUI<UIAssistant>();
        UIs.CloseUI<UIComposite>();
    }

    public void Reset_OnClick()
    {
        // Asks again for challengers for the material at currentClip of the selected recipe.
        OpenFight(Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[currentClip].id);
    }

    public void CloseRecord_OnClick()
    {
        mRecord.SetActive(false);
        mFight.SetActive(false);
        mComposite.SetActive(true);
    }

    /// <summary>
    /// 黑科技实验室前进按钮点击回调
    /// </summary>
    public void GoFight()
    {
        // With no fights left, the purchase flow runs instead of a fight.
        if (mFightCount <= 0)
        {
            AddFightCount();
            return;
        }
        bFightTen = false;
        SendFight();
    }
    /// <summary>
    /// 黑科技实验室十连击按钮点击回调
    /// </summary>
    public void GoFightTen()
    {
        // Same as GoFight, but with bFightTen set.
        if (mFightCount <= 0)
        {
            AddFightCount();
            return;
        }
        bFightTen = true;
        SendFight();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void UpdateUI()
    {
        // The lists must be rebuilt before the scrolls refresh, and all slots must be hidden
        // before UpdateChip shows the ones in use.
        InitEquipData();
        InitItemData();
        InitClipData();

        mTagScroll.Refresh();
        mEquipScroll.Refresh();
        mItemScroll.Refresh();

        UpdateChip();
        DisplayMergePage();
    }

    /// <summary>
    /// Merge pages show the batch-merge controls; fight pages show the fight button and the
    /// fragment-requirement object.
    /// </summary>
    private void DisplayMergePage()
    {
        if (IsMergePage())
        {
            //合成融合
            mTitleLab.text = Text.Get(52366);
            mFightObj.SetActive(false);
            mComAllObj.SetActive(true);
        }
        else
        {
            //合成修炼
            mTitleLab.text = Text.Get(52349);
            mFightObj.SetActive(true);
            mComAllObj.SetActive(false);
        }

        mComNeed.SetActive(!IsMergePage());
    }

    /// <summary>
    /// Called once from OnLoadComplete, before any slot is moved.
    /// </summary>
    private void InitClipPostion()
    {
        transformC1_org = this.transformC1.localPosition;
        transformC3_org = this.transformC3.localPosition;
        transformC4_org = this.transformC4.localPosition;
        transformC5_org = this.transformC5.localPosition;
    }

    /// <summary>
    /// With 4 materials, C1 moves to C4's original spot and C4 moves to C5's; with 2, C1 moves to
    /// C3's; any other count puts C1, C4 and C5 back in place. Example: a recipe with 4 materials
    /// shows slot 1 where slot 4 normally sits.
    /// </summary>
    private void SetClipPosition(int count)
    {
        if (count == 4)
        {
            transformC1.localPosition = transformC4_org;
            transformC4.localPosition = transformC5_org;
        }
        else if (count == 2)
        {
            transformC1.localPosition = transformC3_org;
        }
        else
        {
            transformC1.localPosition = transformC1_org;
            transformC4.localPosition = transformC4_org;
            transformC5.localPosition = transformC5_org;
        }
    }

    /// <summary>
    /// 根据客户端数据刷新视图
    /// </summary>
    private void UpdateChip()
    {
        // With no recipes listed, the content object is hidden, the empty-state object is shown,
        // and the method returns.
        int itemCount = 0;
        int itemQty = 0;

        mCompositeP.SetActive(itemList.Count > 0);
        mEmptyObj.SetActive(itemList.Count <= 0);

        if (itemList.Count <= 0)
        {
            return;
        }
        // The slot layout follows the number of materials with a positive id.
        MaterialData[] materialDataArr = GetMaterialData();
        int count = materialDataArr.Length;
            
        SetClipPosition(count);
        ItemData itemData;
        CompositeClipData compositeData = GetServerClipData(itemList[currentItem]);
        // Reset before the loop so that each material can only lower the batch size.
        mComAllMaxCount = MAX_COM_ALL;
        for (int i = 0; i < count; i++)
        {
            if (!Singleton<Data>.Inst.itemData.TryGetValue(Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].id, out itemData))
            {
                continue;
            }
            clipData[i].go.SetActive(true);
            clipData[i].icon.atlas = UIs.GetAtlas(UIs.EAtlas.Item);
            clipData[i].name.text = Text.Get(itemData.name);
            clipData[i].bg.color = Function.GetItemColor(itemData.color);
            clipData[i].icon.spriteName = Function.GetItemPicture(itemData.Id);
            itemCount = Singleton<Bag>.Inst.GetItemCount(Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].id);
            itemQty = Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].qty;

            if (IsMergePage())
            {
                // Example: 23 in the bag with 5 required per batch gives 4 batches. The label
                // turns red when the bag holds less than one batch.
                mComAllCount = itemCount / itemQty;
                ResetComAllCount(itemQty);
                clipData[i].stack.text = (itemCount < itemQty) ?
                    Text.ColorText(string.Format("{0}/{1}", itemCount, itemQty), Text.red) : string.Format("{0}/{1}", itemCount, itemQty);
            }
            else
            {
                // Fight mode shows the server's fragment count for the slot, or nothing when no
                // server data exists.
                clipData[i].stack.text = null == compositeData ? string.Empty : compositeData.clip[i].ToString(); ;
            }
               

        }

        SkillData skillData;
        if (currentTag == 0)
        {

            if (Singleton<Data>.Inst.skillData.TryGetValue(Singleton<Data>.Inst.compositeData[itemList[currentItem]].pid, out skillData))
            {
                endProduct.name.text = Text.Get(skillData.name);
                endProduct.bg.color = Function.GetSkillColor(skillData.Id);
                endProduct.icon.atlas = UIs.GetAtlas(UIs.EAtlas.Skill);
                endProduct.icon.spriteName = Function.GetSkillPicture(skillData.Id);
            }
        }
        else
        {
            if (Singleton<Data>.Inst.itemData.TryGetValue(Singleton<Data>.Inst.compositeData[itemList[currentItem]].pid, out itemData))
            {
                endProduct.name.text = Text.Get(itemData.name);
                endProduct.bg.color = Function.GetItemColor(itemData.color);
                endProduct.icon.atlas = UIs.GetAtlas(UIs.EAtlas.Item);
                endProduct.icon.spriteName = Function.GetItemPicture(itemData.Id);
            }
        }

        mDemandLab.gameObject.SetActive(IsMergePage());
        this.mDemandAllLab.gameObject.SetActive(IsMergePage());
        // Money check: a single craft is compared against demand, a batch against demand * batch
        // size. Example: demand 1000 and batch size 4 show money / 4000, in red when money is
        // below 4000.
        if (IsMergePage())
        {
            //当前金额
            if (Singleton<Role>.Inst.roleData.money < Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand)
            {
                mCompositeLab.text = Text.ColorText(Text.Get(52961), Text.red);
                mDemandLab.text = Text.ColorText(string.Format("{0}/{1}", Singleton<Role>.Inst.roleData.money, Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand), Text.red);
            }
            else
            {
                mCompositeLab.text = string.Format(Text.Get(52961), Singleton<Role>.Inst.roleData.money, Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand);
                mDemandLab.text = string.Format("{0}/{1}", Singleton<Role>.Inst.roleData.money, Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand);
            }
            //需求金额
            if (Singleton<Role>.Inst.roleData.money < Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand * mComAllMaxCount)
            {
                mDemandAllLab.text = Text.ColorText(string.Format("{0}/{1}", Singleton<Role>.Inst.roleData.money, Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand * mComAllMaxCount), Text.red);
            }
            else
            {
                mDemandAllLab.text = string.Format("{0}/{1}", Singleton<Role>.Inst.roleData.money, Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand * mComAllMaxCount);
            }
        }
        else
        {
            // Fight mode shows the remaining attempts, or 0 when there is no server data.
            mCompositeLab.text = null == compositeData ? string.Format(Text.Get(52419), 0) : string.Format(Text.Get(52419), compositeData.num);
        }
        
    }

    /// <summary>
    /// Page state used by UpdateTime for the arrow buttons.
    /// </summary>
    private int maxPage = 0;
    private int nowPage;
    /// <summary>
    /// Clamps the current material's batch count into 1..50 and lowers the running maximum to it.
    /// It then lowers the maximum further to money / demand, never below 1. Example: maximum 50,
    /// stock allows 4, money 2500 with demand 1000 gives 2. Run once per material, the final value
    /// is the smallest across all materials and money.
    /// </summary>
    private void ResetComAllCount(int chipCount)
    {
        if (mComAllCount >= MAX_COM_ALL)
        {
            mComAllCount = MAX_COM_ALL;
        }
        if (mComAllCount <= 0)
        {
            mComAllCount = 1;
        }
        this.mComAllMaxCount = Mathf.Min(mComAllCount, mComAllMaxCount);
        int countByMoney = (int)(Singleton<Role>.Inst.roleData.money / Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand);
        mComAllMaxCount = Mathf.Min(countByMoney, mComAllMaxCount);
        if (mComAllMaxCount <= 0)
        {
            mComAllMaxCount = 1;
        }
    }

    private void InitClipData()
    {
        // Same numbering and hiding as SetClipIndex, repeated on every UpdateUI so slots left over
        // from a recipe with more materials do not stay visible.
        for (int i = 0; i < clipData.Length; i++)
        {
            clipData[i].index = i;
            clipData[i].go.SetActive(false);
        }
    }

    /// <summary>
    /// Makes two passes over the recipe's material array: the first counts entries with a positive
    /// id, the second copies them in order. Returns null when no recipe is listed or no entry has a
    /// positive id.
    /// </summary>
    private MaterialData[] GetMaterialData()
    {
        if (itemList.Count <= 0)
        {
            return null;
        }
        int count = 0;
        MaterialData[] array;
        for (int i = 0; i < Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData.Length; i++) 
        {
            if (Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].id > 0)
            {
                count++;
            }
        }
        if (count > 0)
        {
            array = new MaterialData[count];
            int writeIndex = 0;
            for (int i = 0; i < Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData.Length; i++) 
            {
                if (Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].id > 0)
                {
                    array[writeIndex++] = Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i];
                }
            }
        }
        else
        {
            return null;
        }

        return array;
    }

    private void InitTagData()
    {
        // The order of compositePageData defines tag positions; only open pages with secKind 0
        // become tags.
        tagList.Clear();
        foreach (CompositePageData pageData in Singleton<Data>.Inst.compositePageData)
        {
            if (pageData.secKind == 0 && pageData.open == 1)
            {
                tagList.Add(pageData.textNo);
            }
        }
    }

    private void InitEquipData()
    {
        // Stores the compositePageData indices of open pages with nonzero secKind whose kind
        // equals currentTag + 1.
        equipList.Clear();
        for (uint i = 0; i < Singleton<Data>.Inst.compositePageData.Length; i++)
        {
            if (Singleton<Data>.Inst.compositePageData[i].secKind != 0
                && Singleton<Data>.Inst.compositePageData[i].open == 1
                && Singleton<Data>.Inst.compositePageData[i].kind == currentTag + 1)
            {
                equipList.Add(i);
            }
        }
    }

    private bool IsMergePage()
    {
        // Tags 2 and 3 are the merge pages.
        return (currentTag == (int)TagKind.Composite || currentTag == (int)TagKind.Activity);
    }

    private void InitItemData()
    {
        // Merge pages list every recipe matching kind currentTag + 1 and secKind currentEquip + 1.
        // Fight pages also need server data at the same index, with the same id and num above 0,
        // so recipes without attempts left are not listed.
        itemList.Clear();
        if (IsMergePage())
        {
            for (uint index = 0; index < Singleton<Data>.Inst.compositeData.Length; index++)
            {
                if (Singleton<Data>.Inst.compositeData[index].kind == (currentTag + 1)
                    && Singleton<Data>.Inst.compositeData[index].secKind == (currentEquip + 1))
                {
                    itemList.Add(index);
                }
            }
        }
        else
        {
            for (uint itemIndex = 0; itemIndex < Singleton<Data>.Inst.compositeData.Length; itemIndex++)
            {
                if (Singleton<Data>.Inst.compositeData[itemIndex].kind == (currentTag + 1)
                    && Singleton<Data>.Inst.compositeData[itemIndex].secKind == (currentEquip + 1)
                    && GetServerClipData(itemIndex) != null && GetServerClipData(itemIndex).id == Singleton<Data>.Inst.compositeData[itemIndex].id
                    && GetServerClipData(itemIndex).num > 0)
                {
                    itemList.Add(itemIndex);
                }
            }
        }
    }

    private void InitShowList()
    {
        // Fills showList in identity order, 0 to Length - 1.
        showList.Clear();
        for (int i = 0; i < challengeList.Length; i++)
        {
            showList.Add(i);
        }
        showList.Sort();
    }

    public void Record_OnClick()
    {
        // The reply arrives in UpdateRecord.
        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_RECORD, true);
    }

    /// <summary>
    /// Checks run in this order: a valid selection, the batch VIP right for a ten-fight, a
    /// non-empty slot, and ten-fights only against NPCs. Fighting a non-NPC during peace first asks
    /// for confirmation, because PeaceCheckCallback ends peace before sending.
    /// </summary>
    public void SendFight()
    {
        if (chooseIndex < 0 || chooseIndex >= challengeList.Length)
        {
            UIs.AddCenterMessage(Text.Get(38446));
            return;
        }
        if (bFightTen)
        {
            if (!Singleton<Item>.Inst.CheckVipRights((int)VipKind.CompositBatch, true))
            {
                return;
            }
        }
        

        if (challengeList[chooseIndex] == null)
        {
            return;
        }
        if (bFightTen && !IsNPC(challengeList[chooseIndex].name))
        {
            UIs.AddCenterMessage(Text.Get(52382));
            return;
        }
        if (!IsNPC(challengeList[chooseIndex].name) && bPeace)
        {
            /*
             * 开始战斗会中断你的和平状态，无法获得奖品
             * 只有在合成或者战斗时才能获得奖品
                               确定   取消
             */
            UIs.OpenUI<UICheckBox>(Text.Get(52350), Text.Get(52386), 
                Text.Get(801), Text.Get(802), string.Empty,
                new UICheckBox.CheckCallback(PeaceCheckCallback),
                bFightTen);
        }
        else
        {
            DoSendFight();
        }
    }

    /// <summary>
    /// A name counts as an NPC only when it exactly matches one of three localized texts.
    /// </summary>
    private bool IsNPC(string str)
    {
        if (str.Equals(Text.Get(38352)) || str.Equals(Text.Get(38353)) || str.Equals(Text.Get(38354)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Confirming sets peaceTime to now, which ends peace at the next UpdateTime tick, and then
    /// sends the fight.
    /// </summary>
    private void PeaceCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.False:
                {
                    break;
                }
            case UICheckBox.ECheckResult.True:
                {
                    peaceTime = Singleton<Role>.Inst.serverDateTime;
                    DoSendFight();
                    break;
                }
        }
    }

    /// <summary>
    /// Remembers the selection so the screen can reopen on it. The packet carries, in order: the
    /// challenger slot as a 1-based byte, that challenger's roleId, mode byte 2 for a ten-fight or
    /// 1 otherwise, and the deployment index.
    /// </summary>
    private void DoSendFight()
    {
        bOpenLastPage = true;
        SetLastValue();
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(chooseIndex + 1));
        ClientSocket.sendPacket.Add(challengeList[chooseIndex].roleId);
        if (bFightTen)
        {
            ClientSocket.sendPacket.Add((byte)2);
        }
        else
        {
            ClientSocket.sendPacket.Add((byte)1);
        }
        ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_FIGHT, ClientSocket.sendPacket, true);
    }

    public void OpenComposite()
    {
        // The reply is handled by OpenComposite(Packet).
        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_COMPOSITE, true);
    }

    /// <summary>
    /// Sends the material id; the challenger list arrives in OpenFight(Packet).
    /// </summary>
    public void OpenFight(ushort id)
    {
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(id);
        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_OPEN_CHALLENGE, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// 发送再战一次消息
    /// </summary>
    public void SendFightAgain()
    {
        // Refuses locally with text 52388 when no fights are left.
        if (mFightCount <= 0)
        {
            UIs.AddCenterMessage(Text.Get(52388));
            return;
        }

        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_FIGHT_AGAIN, true);
    }

    /// <summary>
    /// 发送—修炼
    /// </summary>
    public void SendDoComposite()
    {
        // Sends only the recipe id; the fragment checks already ran in SendComposite.
        if (!GUtil.CheckIndex(itemList, currentItem))
        {
            return;
        }
        if (!GUtil.CheckIndex(Singleton<Data>.Inst.compositeData, (int)itemList[currentItem]))
        {
            return;
        }

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(Singleton<Data>.Inst.compositeData[itemList[currentItem]].id);
        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_COMPOSITE_COMMIT, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Result 1 with a nonzero success byte plays the success message, sound and effect. When local
    /// server data then shows every fragment slot of the recipe empty, the selection jumps back to
    /// the first recipe and the lists are rebuilt.
    /// </summary>
    public void DoCompositeResult(Packet p)
    {
        byte result = p.Get<byte>();
        switch (result)
        {
            case 0:
                {
                    break;
                }
            case 1:
                {
                    byte success = p.Get<byte>();
                    if (success != 0)
                    {
                        UIs.AddCenterMessage(Text.Get(52458));
                        Audio.PlaySound(20030);
                        Effect.Play((ushort)5109, false, 5, mCompositeP.transform);

                        if (IsServerClipAllEmpty())
                        {
                            currentItem = 0;
                            UpdateUI();
                        }
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// 发送融合消息
    /// </summary>
    public void SendMerge(byte comAllCount)
    {
        // Needs bag space, money of demand * batch, and enough materials. Packet: recipe id, batch
        // count, a byte entry count, then itemId, bagIndex, itemIndex and itemNum for each entry.
        if (!Singleton<Bag>.Inst.CheckBag())
        {
            return;
        }
        if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)Singleton<Data>.Inst.compositeData[itemList[currentItem]].demand * comAllCount))
        {
            return;
        }

        List<TryItemData>[] tryItemData = CheckMaterialQty(comAllCount);

        if (!enough)
        {
            UIs.AddCenterMessage(Text.Get(52979));
            return;
        }

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(Singleton<Data>.Inst.compositeData[itemList[currentItem]].id);
        ClientSocket.sendPacket.Add(comAllCount);

        // The count byte tallies the entries of each list up to the first one with itemId 0 or
        // less, capped at 255.
        int counter = 0;
        //尝试所需材料数量
        for (int idx1 = 0; idx1 < tryItemData.Length; idx1++)
        {
            if (tryItemData[idx1] != null)
            {
                for (int idx2 = 0; idx2 < tryItemData[idx1].Count; idx2++)
                {
                    if (tryItemData[idx1][idx2].itemId <= 0)
                    {
                        break;
                    }
                    counter++;
                    counter = Mathf.Min(counter, 255);
                }
            }
        }

        //添加道具数量
        ClientSocket.sendPacket.Add((byte)counter);

        //添加尝试数据
        for (int idx1 = 0; idx1 < tryItemData.Length; idx1++)
        {
            if (tryItemData[idx1] != null)
            {
                for (int idx2 = 0; idx2 < tryItemData[idx1].Count; idx2++)
                {
                    ClientSocket.sendPacket.Add(tryItemData[idx1][idx2].itemId);
                    ClientSocket.sendPacket.Add(tryItemData[idx1][idx2].bagIndex);
                    ClientSocket.sendPacket.Add(tryItemData[idx1][idx2].itemIndex);
                    ClientSocket.sendPacket.Add(tryItemData[idx1][idx2].itemNum);
                }
            }
        }
        ClientSocket.Send((byte)PKGType.COMPOSITE, (byte)CompositeProto.MSG_MERGE, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Returns a six-slot array with one list per material position; each list holds the bag
    /// entries that cover quantity * batch. Example: 5 per batch and 4 batches asks the bag for 20.
    /// The loop stops at the first material short of one batch, which leaves later lists null and
    /// enough false.
    /// </summary>
    private List<TryItemData> [] CheckMaterialQty(byte comAllCount)
    {
        enough = true;
        List<TryItemData>[] tryItemData = new List<TryItemData>[6];
        ushort itemId =0;
        ushort itemQty = 0;

        //检查材料数量
        for (int i = 0; i < Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData.Length; i++)
        {
            itemId = Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].id;
            itemQty = Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[i].qty;

            if (itemId > 0 && itemQty > Singleton<Bag>.Inst.GetItemCount(itemId))
            {
                enough = false;
                break;
            }

            if (itemId > 0)
            {
                //尝试项目显示的数量要与 共融 相对应， 故加 *comAllCount
                ushort tryItemNum = (ushort)(itemQty * comAllCount);
                Singleton<Bag>.Inst.Get_TryBagList(itemId, tryItemNum, out tryItemData[i]);
            }
        }

        return tryItemData;
    }

    /// <summary>
    /// 融合结果
    /// </summary>
    /// <param name="p"></param>
    public void MergeResult(Packet p)
    {
        // Result 1 redraws the slots with the new bag counts and plays the success feedback.
        byte result = p.Get<byte>();

        switch (result)
        {
            case 0:
                {
                    break;
                }
            case 1:
                {
                    UpdateChip();
                    UIs.AddCenterMessage(Text.Get(52458));
                    Audio.PlaySound(20030);
                    Effect.Play((ushort)5109, false, 5, mCompositeP.transform);
                    break;
                }
        }
    }

    /// <summary>
    /// Reads successCount, afterCount and a clip id, in that order. Any open fight-end window is
    /// closed first, so the new one opens with these values.
    /// </summary>
    public void UpdateFightResult(Packet p)
    {
        byte successCount = p.Get<byte>();
        byte afterCount = p.Get<byte>();
        ushort clipId = p.Get<ushort>();
        fightAgainClipId = clipId;

        if (UIs.Visible<UICompositeFightEnd>())
        {
            UIs.CloseUI<UICompositeFightEnd>();
        }

        object[] parameters = { successCount, afterCount, fightAgainClipId };
        UIs.OpenUI<UICompositeFightEnd>(parameters);
    }

    /// <summary>
    /// Result 0 lowers the local fight count by one, never below 0; result 2 shows text 52388.
    /// </summary>
    public void FightAgainResult(Packet p)
    {
        byte result = p.Get<byte>();
        switch (result)
        {
            case 0:
                {
                    UpdateFightCount((byte)Mathf.Max(mFightCount - 1, 0));
                    break;
                }
            case 1:
                {
                    break;
                }
            case 2:
                {
                    UIs.AddCenterMessage(Text.Get(52388));
                    break;
                }
        }
    }

    /// <summary>
    /// Replaces the whole record array. The update callback is attached only when records exist,
    /// and the scroll returns to the top. Showing records clears the record red dot.
    /// </summary>
    public void UpdateRecord(Packet packet)
    {
        byte count = packet.Get<byte>();
        mCompositeRecord = new CompositeRecord[count];
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                mCompositeRecord[i] = packet.Get<CompositeRecord>();
            }
            mRecordScroll.OnItemUpdate = ScrollController_Record_OnUpdate;
        }
        mRecordScroll.UpdateTo(0, 0);
        mRecordScroll.Refresh();

        mRecord.SetActive(true);
        mFight.SetActive(false);
        mComposite.SetActive(false);
        bShowReadRedDot = (byte)RedDotState.Close;
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Composite);
        RedDot.SetActive(false);
    }

    /// <summary>
    /// Result 1 reads win and clip bytes; win 2 opens the fight-end window with the material at
    /// currentClip. Result 6 reads only clip and opens the window with material id 0. Results 2, 3
    /// and 4 show a message; results 0 and 5 do nothing.
    /// </summary>
    public void FightResult(Packet p)
    {
        byte result = p.Get<byte>();
        switch (result) 
        {
            case 0:
                {
                    break;
                }
            case 1:
                {
                    byte win = p.Get<byte>();
                    byte clip = p.Get<byte>();

                    if (win == 2)
                    {
                        UIs.CloseUI<UIAssistant>();
                        object[] parameters = {(byte) 1, (byte) 1, Singleton<Data>.Inst.compositeData[itemList[currentItem]].materialData[currentClip].id, win, clip };
                        UIs.OpenUI<UICompositeFightEnd>(parameters);
                    }
                    mFightLab.text = string.Format(Text.Get(52361), mFightCount);

                    break;
                }
            case 2:
                {
                    UIs.AddCenterMessage(Text.Get(52388));
                    break;
                }
            case 3:
                {
                    UIs.AddCenterMessage(Text.Get(52382));
                    break;
                }
            case 4:
                {
                    UIs.AddCenterMessage(Text.Get(52457));
                    break;
                }
            case 5:
                {
                    break;
                }
            case 6:
                {
                    byte clip = p.Get<byte>();
                    UIs.CloseUI<UIAssistant>();
                    object[] parameters = { (byte)0, (byte)1, (ushort)0, (byte)2, clip };
                    UIs.OpenUI<UICompositeFightEnd>(parameters);
                    break;
                }
        }
    }

    /// <summary>
    /// Reads the peace seconds, the fight count and the record red-dot flag, in that order, before
    /// opening the screen. bShowReadRedDot is static, so InitUI sees its new value when the screen
    /// opens.
    /// </summary>
    public void OpenComposite(Packet p)
    {
        byte result = p.Get<byte>();
        switch (result)
        {
            case 0:
                {
                    break;
                }
            case 1:
                {
                    peaceTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(p.Get<uint>());
                    //是否允许查看战绩：0、关闭，1、打开
                    mFightCount = p.Get<byte>();
                    bShowReadRedDot = p.Get<byte>();
                    UIs.OpenUI<UIComposite>();
                    break;
                }
        }
    }

    /// <summary>
    /// Result 0 shows a message, but only while the fight panel is open. Result 1 with a count
    /// above 0 clears the four slots and fills the first count of them; a count of 0 leaves the
    /// list untouched.
    /// </summary>
    public void OpenFight(Packet p)
    {
        byte result = p.Get<byte>();
        switch (result)
        {
            case 0:
                {
                    if (mFight.activeSelf)
                    {
                        UIs.AddCenterMessage(Text.Get(38447));
                    }
                    break;
                }
            case 1:
                {
                    // Each challenger is read as roleId, name, level, score, career and weapon
                    // item id, then five warrior id/level pairs. The weapon id is mapped through
                    // itemData, or becomes EWeapon.None when unknown.
                    byte count = p.Get<byte>();
                    if (count > 0)
                    {
                        Array.Clear(challengeList, 0, challengeList.Length);
                        for (int i = 0; i < count; i++)
                        {
                            BlackBoardChallengeData blackBoardChallengeDate = new BlackBoardChallengeData();
                            blackBoardChallengeDate.roleId = p.Get<uint>();
                            blackBoardChallengeDate.name = p.Get<string>();
                            blackBoardChallengeDate.level = p.Get<ushort>();
                            blackBoardChallengeDate.score = p.Get<uint>();
                            blackBoardChallengeDate.career = p.Get<ECareer>();
                            ushort wpnId = p.Get<ushort>();
                            blackBoardChallengeDate.weapon = Singleton<Data>.Inst.itemData.ContainsKey(wpnId) ? ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[wpnId]) : EWeapon.None;
                            for (int j = 0; j < 5; j++)
                            {
                                blackBoardChallengeDate.warrior[j] = p.Get<ushort>();
                                blackBoardChallengeDate.warriorLv[j] = p.Get<ushort>();
                            }

                            NpcData npcData;
                            // An empty name marks an NPC: roleId is narrowed to ushort and looked
                            // up in npcData, and the name and weapon come from that entry.
                            if (string.IsNullOrEmpty(blackBoardChallengeDate.name) && Singleton<Data>.Inst.npcData.TryGetValue((ushort)blackBoardChallengeDate.roleId, out npcData))
                            {
                                blackBoardChallengeDate.name = Function.GetNpcName(npcData.Id);
                                blackBoardChallengeDate.weapon = npcData.weapon;
                            }
                            // Only the first count slots are filled. Slots past count are left
                            // empty.
                            challengeList[i] = blackBoardChallengeDate;
                        }
                        // After filling, the fight panel is shown, the display order is rebuilt,
                        // the selection is cleared and the scroll is reset to the top.
                        DisplayFightUI();
                        InitShowList();
                        chooseIndex = -1;
                        scrollController_Challenge.UpdateTo(0, 0);
                    }
                    break;
                }
        }
    }

    public void DisplayFightUI()
    {
        // Opens the assistant window only when it is not already visible, and hides the other two
        // panels.
        mFight.SetActive(true);
        if (!UIs.Visible<UIAssistant>())
        {
            UIs.OpenUI<UIAssistant>(false);
        }
        mRecord.SetActive(false);
        mComposite.SetActive(false);
        mFightLab2.text = string.Format(Text.Get(52432), mFightCount);
    }

    public void UpdateServerClipData(Packet packet)
    {
        // The key is id - 1, floored at 0, so ids 0 and 1 both land in slot 0; keys of 100 or more
        // are dropped. The new entry replaces the old one and raises the red dot.
        CompositeClipServerData serClipData = packet.Get <CompositeClipServerData>();
        ushort key = (ushort)Mathf.Max(serClipData.id - 1, 0);
        if (key >= 100)
        {
            return;
        }
        CompositeClipData lastData = new CompositeClipData();
        lastData.id = serClipData.id;
        lastData.num = serClipData.num;
        lastData.clip = serClipData.clip;
        mServerClipData[key] = lastData;
        //红点提示
        bShowRedDot = (byte) RedDotState.Open;
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Composite);
        // Redraws only while the screen is visible. When the item id is known, a system chat
        // message with the item's name and count is added.
        if (UIs.Visible<UIComposite>())
        {
            UpdateChip();
        }
        ItemData itemData;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(serClipData.itemId, out itemData))
        {
            return;
        }
        ItemSaveData itemSaveData = new ItemSaveData(serClipData.itemId, 1, 0);
        //合成获得提示跑馬燈的訊息
        ChatData chatData = new ChatData();
        chatData.channel = EChannel.System;
        chatData.message = string.Format(Text.Get(843), itemSaveData.name, serClipData.count);
        chatData.itemSaveData = itemSaveData;
        Singleton<Role>.Inst.AddMessage(chatData);
    }

    public void InitServerClipData(Packet packet)
    {
        // Replaces the whole table and skips entries whose key is 100 or more. The fight count
        // goes to the instance that UIs.GetUI returns.
        mServerClipData = new CompositeClipData[100];
        //剩余疲劳
        byte fightCount = packet.Get<byte>();
        //剩余次数
        byte haveCount = packet.Get<byte>();
        if (haveCount > 0)
        {
            CompositeClipData lastData;
            for (int i = 0; i < haveCount; i++)
            {
                lastData = packet.Get<CompositeClipData>();
                ushort key = (ushort)Mathf.Max(lastData.id - 1, 0);
                if (key >= 100)
                {
                    continue;
                }
                mServerClipData[key] = lastData;
            }
        }
        UIComposite uiComposite = UIs.GetUI<UIComposite>();
        uiComposite.UpdateFightCount(fightCount);
    }

    private CompositeClipData GetServerClipData(uint index)
    {
        // Merge pages always yield null, so fight-mode checks see no server data there. The index
        // is a compositeData index.
        if (IsMergePage())
        {
            return null;
        }

        if (mServerClipData[index] != null)
        {
            return mServerClipData[index];
        }
        return null;
    }

    private bool IsServerClipAllEmpty()
    {
        // True when there is no server data or every slot is 0 or less.
        CompositeClipData compositeData = GetServerClipData(itemList[currentItem]);
        if (compositeData != null)
        {
            for (int i = 0; i < compositeData.clip.Length; ++i)
            {
                if (compositeData.clip[i] > 0)
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 购买和平时间
    /// </summary>
    public void BuyFightTime(UICheckBox.ECheckResult result = UICheckBox.ECheckResult.False, 
        object param = null, 
        bool extraCheck = false)
    {
        // A result other than False means the method is running as a checkbox callback, so the box
        // is closed. When the bag holds the refill item, the player is asked to use it; otherwise
        // the mall is queried for a paid refill. The amount shown comes from the item's Money
        // effect value.
        if (result != UICheckBox.ECheckResult.False)
        {
            UIs.CloseUI<UICheckBox>();
        }

        int blackBoardItemCount = Singleton<Bag>.Inst.GetItemCount(BlackBoardItemId);
        ItemData refillItemData;
        ushort increaseCount = 0;
        if (Singleton<Data>.Inst.itemData.TryGetValue(BlackBoardItemId, out refillItemData))
        {
            increaseCount = refillItemData.effects[(int)EEffect.Money].value;
        }

        if (blackBoardItemCount > 0)
        {
            UIs.OpenUI<UICheckBox>(
                Text.Get(52449),
                string.Format(Text.Get(52450), increaseCount),
                Text.Get(801), Text.Get(802), string.Empty,
                new UICheckBox.CheckCallback(UseAgainItemCheckCallback));
        }
        else
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.CompositeTime }, BuyTimeQueryCallback);
        }
    }

    /// <summary>
    /// Confirming uses one unit from the first bag entry that Get_TryBagList returns; the box
    /// closes for either answer.
    /// </summary>
    private void UseAgainItemCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        List<TryItemData> tryItemData;
        switch (result)
        {
            case UICheckBox.ECheckResult.False:
                {
                    break;
                }
            case UICheckBox.ECheckResult.True:
                {
                    if (Singleton<Bag>.Inst.Get_TryBagList(BlackBoardItemId, 1, out tryItemData))
                    {
                        Singleton<Item>.Inst.Send_UseItem((int)tryItemData[0].itemNum, (int)tryItemData[0].itemId, (int)tryItemData[0].bagIndex, (int)tryItemData[0].itemIndex, UseItemCallback);
                    }
                    break;
                }
        }
        //关闭系统提示框
        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// When using the item fails, the flow falls back to a mall purchase.
    /// </summary>
    public void UseItemCallback(bool success, byte resultCode)
    {
        if (!success)
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.CompositeTime }, BuyBlackBoardQueryCallback);
        }
    }

    /// <summary>
    /// Spends directly, without another confirmation, provided the mall lists the entry.
    /// </summary>
    private void BuyBlackBoardQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.CompositeTime))
            {
                return;
            }
            UIs.CloseUI<UICheckBox>();
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.CompositeTime, null, null, null, true);

        }
    }

    /// <summary>
    /// A successful query leads to a confirmation box; a failed one shows text 50578.
    /// </summary>
    private void BuyTimeQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            UIs.OpenUI<UICheckBox>(
                Text.Get(52449),
                Text.Get(52451), 
                Text.Get(801), Text.Get(802), string.Empty,
                new UICheckBox.CheckCallback(TimeCheckCallback),
                null);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(50578));
        }
    }

    /// <summary>
    /// Confirming spends the mall entry; success shows text 50568.
    /// </summary>
    private void TimeCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.False:
                {
                    break;
                }
            case UICheckBox.ECheckResult.True:
                {
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.CompositeTime, null, TimeUIConsumerCallback, null, true);
                    break;
                }
        }
    }

    private void TimeUIConsumerCallback(bool success, EUISell id)
    {
        if (success)
        {
            UIs.AddCenterMessage( Text.Get(50568));
        }
    }

    /// <summary>
    /// Shared cap for fight purchases: 200 or more refuses with text 52433.
    /// </summary>
    private bool CheckBuy()
    {
        if (mFightCount >= 200)
        {
            UIs.AddCenterMessage(Text.Get(52433));
            return false;
        }

        return true;
    }
    /// <summary>
    /// 购买疲劳
    /// </summary>
    public void BuyEnergy(
        UICheckBox.ECheckResult result = UICheckBox.ECheckResult.False,
        object param = null,
        bool extraCheck = false)
    {
        // A bool param of false skips the tonic lookup and goes straight to the mall. Any other
        // param first checks the bag for Tonic items and opens the use-item box sorted by
        // SortItem.
        if (result != UICheckBox.ECheckResult.False)
        {
            UIs.CloseUI<UICheckBox>();
        }

        if (!CheckBuy())
        {
            return;
        }

        List<ushort> itemIds = (param != null && param is bool && false == (bool)param) ? null : Singleton<Bag>.Inst.GetItemTable(EItem.Tonic, 6);
        if (itemIds != null && itemIds.Count > 0)
        {
            UIs.OpenUI<UIUseItemBox>(Text.Get(52388), Text.Get(52389), true, true, EItem.Tonic, (ushort)6, new Comparison<ushort>(SortItem), true);
        }
        else
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.CompositeFight }, BuyEnergyQueryCallback);
        }
    }
    /// <summary>
    /// Orders tonics by ascending Money effect value; ids missing from itemData compare as equal.
    /// </summary>
    private int SortItem(ushort a, ushort b)
    {
        ItemData aa;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(a, out aa)) { return 0; }
        ItemData bb;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(b, out bb)) { return 0; }
        if (aa.effects[(int)EEffect.Money].value < bb.effects[(int)EEffect.Money].value) { return -1; }
        if (aa.effects[(int)EEffect.Money].value > bb.effects[(int)EEffect.Money].value) { return 1; }
        return 0;
    }
    /// <summary>
    /// Rechecks the cap after the round trip and requires the mall entry and vip data for the
    /// role's vip value. It then shows the entry's nextPrice for confirmation.
    /// </summary>
    private void BuyEnergyQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!CheckBuy())
            {
                return;
            }
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.CompositeFight))
            {
                return;
            }
            if (!Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
            {
                UIs.AddCenterMessage(Text.Get(961));
                return;
            }

            UIs.OpenUI<UICheckBox>(Text.Get(52393), string.Format(Text.Get(52390), Singleton<Mall>.Inst.uiConsumer[EUISell.CompositeFight].nextPrice),
                Text.Get(801), Text.Get(802), string.Empty,
                new UICheckBox.CheckCallback(EnergyCheckCallback),
                null,
                null);
        }
    }

    /// <summary>
    /// Rechecks the cap once more before spending.
    /// </summary>
    private void EnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.False:
                {
                    break;
                }
            case UICheckBox.ECheckResult.True:
                {
                    if (!CheckBuy())
                    {
                        return;
                    }
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.CompositeFight, null, EnergyUIConsumerCallback, null, true);
                    break;
                }
        }
    }

    /// <summary>
    /// Success shows text 52434.
    /// </summary>
    private void EnergyUIConsumerCallback(bool success, EUISell id)
    {
        if (success)
        {
            UIs.AddCenterMessage(Text.Get(52434));
        }
    }
}
