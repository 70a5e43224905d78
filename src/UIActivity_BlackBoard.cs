/*
 * Runs an activity panel with two views: a rank-sorted list of opponents the player can challenge,
 * and a list of battle records. Each view is a recycling scroll grid; OnLoadComplete hooks an init
 * callback that caches each cell's widgets and an update callback that fills a cell from
 * challengeList or recordList. The class only reads those lists and the rank and cooldown fields;
 * redraws happen through UpdateChallenge, UpdateRecord and UpdateUI. Opponent and record requests
 * go to the server at most once per 4 seconds; within that window the cached lists are shown
 * instead. Starting a fight needs a selected opponent and a remaining attempt; with none left, the
 * player is offered an item or a purchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class UIActivity_BlackBoard : UIController {
    /// <summary>
    /// Widget references for one opponent cell, looked up once in ScrollController_Challenge_OnInit
    /// so that each scroll redraw only assigns values.
    /// </summary>
    class ChallengeItem
    {
        public UIEventTrigger eventTrigger;
        public UISprite sprite_State;
        public UILabel label_Rank;
        public UISprite sprite_Career;
        public UISprite sprite_Weapon;
        public UILabel label_Level;
        public UILabel label_Name;
        public UILabel label_Score;
        /// <summary>
        /// Both arrays have five slots, matching the fixed bound of 5 used when caching and when
        /// filling the warrior portraits.
        /// </summary>
        public UISprite[] sprite_Warrior = new UISprite[5];
        public UILabel[] label_WarriorLv = new UILabel[5];
    }
    /// <summary>
    /// Widget references for one battle-record cell, cached by ScrollController_Record_OnInit.
    /// </summary>
    class RecordItem
    {
        public UIEventTrigger eventTrigger;
        public UISprite sprite_State;
        public UILabel label_Kind;
        public UILabel label_Rank;
        public UILabel label_Career;
        public UILabel label_Name;
        public UILabel label_Enhance;
        public UILabel label_Level;
        public UILabel label_Score;
    }

    /// <summary>
    /// Bag item that Start_OnClick counts and UseAgainItemCheckCallback uses when no attempts are
    /// left.
    /// </summary>
    private const ushort BlackBoardItemId = 36003;

    public UILabel label_Name;
    public UISprite sprite_Choose;
    public UIScrollController scrollController_Challenge;
    public UILabel label_Start;
    public UILabel label_CurrentRank;
    public UILabel label_RankReward;
    public UILabel label_CDTime;
    public UILabel label_LeftTimes;
    public UISprite sprite_RecordRedDot;
    public UISprite sprite_RankRewardRedDot;
    public GameObject record;
    public UIScrollController scrollController_Record;

    /// <summary>
    /// Indexed [line, item], the same shape as the GameObject grid the scroll controller hands to
    /// the init callbacks; null until those callbacks have run.
    /// </summary>
    private ChallengeItem[,] challengeItems;
    private RecordItem[,] recordItems;

    /// <summary>
    /// Holds an index into challengeList, not into showList, so the selection still points at the
    /// same opponent after re-sorting; -1 means nothing is selected.
    /// </summary>
    private int chooseIndex = -1;
    /// <summary>
    /// Selects which view UpdateUI draws: true shows the record panel, false shows the opponent
    /// list.
    /// </summary>
    private bool showRecord = false;

    private ushort activityId;
    /// <summary>
    /// Changed only through UpdateTimes, which also redraws the remaining-attempts label.
    /// </summary>
    private byte leftTimes;

    /// <summary>
    /// Time.time values before which a new server request is suppressed; starting at 0 lets the
    /// first request go out.
    /// </summary>
    private float challengeRequestTime = 0;
    private float recordRequestTime = 0;

    public List<BlackBoardChallengeData> challengeList = new List<BlackBoardChallengeData>();
    /// <summary>
    /// Indices into challengeList in display order, rebuilt and sorted by UpdateUI; the challenge
    /// scroll's dataIndex is looked up here first.
    /// </summary>
    public List<int> showList = new List<int>();
    public List<BlackBoardRecordData> recordList = new List<BlackBoardRecordData>();
    /// <summary>
    /// Compared against the server clock, not the local clock, so the countdown follows server
    /// time.
    /// </summary>
    public DateTime cdEndTime;
    public uint currentRank;
    public uint currentRankReward;
    public uint currentRankRewardCount;
    public bool recordHaveRadDot;

    /// <summary>
    /// Redraws the countdown every frame; passing true keeps cdEndTime unchanged.
    /// </summary>
    void Update()
    {
        UpdateCDTime(true);
    }

    void ScrollController_Challenge_OnInit(GameObject[,] items)
    {
        // The cache grid takes the exact dimensions of the scroll controller's item grid, so any
        // [line, item] pair passed to OnUpdate is in range.
        challengeItems = new ChallengeItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                challengeItems[i, j] = new ChallengeItem();
                challengeItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                challengeItems[i, j].sprite_State = items[i, j].transform.FindChild("Sprite_State").GetComponent<UISprite>();
                challengeItems[i, j].label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                challengeItems[i, j].sprite_Career = items[i, j].transform.FindChild("Sprite_Career").GetComponent<UISprite>();
                challengeItems[i, j].sprite_Weapon = items[i, j].transform.FindChild("Sprite_Weapon").GetComponent<UISprite>();
                challengeItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                challengeItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                challengeItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
                for (int k = 0; k < 5; k++)
                {
                    // Child names are 1-based: k = 0 finds Sprite_Warrior_1 and Label_WarriorLv_1.
                    challengeItems[i, j].sprite_Warrior[k] = items[i, j].transform.FindChild("Sprite_Warrior_" + (k + 1).ToString()).GetComponent<UISprite>();
                    challengeItems[i, j].label_WarriorLv[k] = items[i, j].transform.FindChild("Label_WarriorLv_" + (k + 1).ToString()).GetComponent<UILabel>();
                }
            }
        }
    }

    /// <summary>
    /// Fills one cell by mapping dataIndex through showList to a challengeList entry, and returns
    /// false when either index is out of range, so no stale data is written.
    /// </summary>
    bool ScrollController_Challenge_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= showList.Count)
        {
            return false;
        }
        if (showList[dataIndex] < 0 || showList[dataIndex] >= challengeList.Count)
        {
            return false;
        }

        // The click handler reads this challengeList index back, so a click selects the right
        // opponent whatever the sorted position.
        challengeItems[lineIndex, itemIndex].eventTrigger.triggerInfo = showList[dataIndex];
        // Only the cell whose entry equals chooseIndex shows the selection marker; other cells
        // hide it, which clears markers left by recycled cells.
        challengeItems[lineIndex, itemIndex].sprite_State.gameObject.SetActive(showList[dataIndex] == chooseIndex);
        challengeItems[lineIndex, itemIndex].label_Rank.text = challengeList[showList[dataIndex]].rank.ToString();
        challengeItems[lineIndex, itemIndex].sprite_Career.spriteName = Function.GetCareerPicture(challengeList[showList[dataIndex]].career);
        challengeItems[lineIndex, itemIndex].sprite_Weapon.spriteName = Function.GetWeaponSpriteName(challengeList[showList[dataIndex]].weapon);
        challengeItems[lineIndex, itemIndex].label_Level.text = "Lv." + challengeList[showList[dataIndex]].level.ToString();
        challengeItems[lineIndex, itemIndex].label_Name.text = challengeList[showList[dataIndex]].name;
        challengeItems[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(challengeList[showList[dataIndex]].score);
        for (int i = 0; i < 5; i++)
        {
            // A warrior id missing from npcData hides that portrait and blanks its level, so
            // recycled cells show no leftover portraits.
            if (Singleton<Data>.Inst.npcData.ContainsKey(challengeList[showList[dataIndex]].warrior[i]))
            {
                challengeItems[lineIndex, itemIndex].sprite_Warrior[i].gameObject.SetActive(true);
                challengeItems[lineIndex, itemIndex].sprite_Warrior[i].spriteName = Function.GetNpcPicture(challengeList[showList[dataIndex]].warrior[i]);
                challengeItems[lineIndex, itemIndex].label_WarriorLv[i].text = "Lv." + challengeList[showList[dataIndex]].warriorLv[i].ToString();
            }
            else
            {
                challengeItems[lineIndex, itemIndex].sprite_Warrior[i].gameObject.SetActive(false);
                challengeItems[lineIndex, itemIndex].label_WarriorLv[i].text = string.Empty;
            }
        }

        return true;
    }

    void ScrollController_Record_OnInit(GameObject[,] items)
    {
        recordItems = new RecordItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                recordItems[i, j] = new RecordItem();
                recordItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                recordItems[i, j].sprite_State = items[i, j].transform.FindChild("Sprite_State").GetComponent<UISprite>();
                recordItems[i, j].label_Kind = items[i, j].transform.FindChild("Label_Kind").GetComponent<UILabel>();
                recordItems[i, j].label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                recordItems[i, j].label_Career = items[i, j].transform.FindChild("Label_Career").GetComponent<UILabel>();
                recordItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                recordItems[i, j].label_Enhance = items[i, j].transform.FindChild("Label_Enhance").GetComponent<UILabel>();
                recordItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                recordItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Fills one record cell directly from recordList[dataIndex]; there is no sorted index list for
    /// records.
    /// </summary>
    bool ScrollController_Record_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= recordList.Count)
        {
            return false;
        }

        recordItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
        // Rank 0 shows a neutral dash and resets the rotation, scale and color that a previous
        // ranked record may have left on this recycled sprite.
        if (recordList[dataIndex].rank == 0)
        {
            recordItems[lineIndex, itemIndex].sprite_State.spriteName = "common_-";
            recordItems[lineIndex, itemIndex].sprite_State.transform.localRotation = Quaternion.Euler(0, 0, 0);
            recordItems[lineIndex, itemIndex].sprite_State.transform.localScale = new Vector3(1, 1, 1);
            recordItems[lineIndex, itemIndex].sprite_State.color = Color.white;
        }
        else
        {
            recordItems[lineIndex, itemIndex].sprite_State.spriteName = "stage_arrow2";
            // One arrow sprite serves both outcomes: a win keeps x scale 1 and is green, a loss
            // mirrors it with x scale -1 and is red, so it points the other way.
            recordItems[lineIndex, itemIndex].sprite_State.transform.localRotation = Quaternion.Euler(0, 0, 90);
            if (recordList[dataIndex].win == true)
            {
                recordItems[lineIndex, itemIndex].sprite_State.transform.localScale = new Vector3(1, 1, 1);
                recordItems[lineIndex, itemIndex].sprite_State.color = Consts.Unity_Color_Green;
                recordItems[lineIndex, itemIndex].label_Rank.color = Consts.Unity_Color_Green;
            }
            else
            {
                recordItems[lineIndex, itemIndex].sprite_State.transform.localScale = new Vector3(-1, 1, 1);
                recordItems[lineIndex, itemIndex].sprite_State.color = Consts.Unity_Color_Red;
                recordItems[lineIndex, itemIndex].label_Rank.color = Consts.Unity_Color_Red;
            }
        }
        // Kind 0 gets text 38972 in gold; any other kind value gets text 38971 in orange.
        recordItems[lineIndex, itemIndex].label_Kind.text = recordList[dataIndex].kind == 0 ? Text.Get(38972) : Text.Get(38971);
        recordItems[lineIndex, itemIndex].label_Kind.color = recordList[dataIndex].kind == 0 ? Consts.Unity_Color_Gold : Consts.Unity_Color_Orange;
        // A rank of 0 leaves the rank label empty.
        recordItems[lineIndex, itemIndex].label_Rank.text = recordList[dataIndex].rank != 0 ? recordList[dataIndex].rank.ToString() : string.Empty;
        recordItems[lineIndex, itemIndex].label_Career.text = Function.GetCareerText(recordList[dataIndex].career);
        recordItems[lineIndex, itemIndex].label_Name.text = recordList[dataIndex].name;
        recordItems[lineIndex, itemIndex].label_Enhance.text = Function.GetCareerDescript(recordList[dataIndex].career);
        recordItems[lineIndex, itemIndex].label_Level.text = recordList[dataIndex].level.ToString();
        recordItems[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(recordList[dataIndex].score);


        return true;
    }

    /// <summary>
    /// The callbacks are assigned before Initialize so that the controllers can call the init
    /// callbacks, which build the widget caches the update callbacks depend on.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController_Challenge.OnInitializeEnd = ScrollController_Challenge_OnInit;
        scrollController_Challenge.OnItemUpdate = ScrollController_Challenge_OnUpdate;
        scrollController_Challenge.Initialize();
        scrollController_Record.OnInitializeEnd = ScrollController_Record_OnInit;
        scrollController_Record.OnItemUpdate = ScrollController_Record_OnUpdate;
        scrollController_Record.Initialize();
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Unboxing needs an exact boxed ushort in paramList[0], and an exact byte in paramList[1];
        // a boxed int would throw InvalidCastException. Missing parameters default to 0.
        activityId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
        UpdateTimes(paramList.Length >= 2 ? (byte)paramList[1] : (byte)0);
        // Clearing the selection and forcing the opponent view makes each opening start without a
        // chosen opponent.
        chooseIndex = -1;
        showRecord = false;
        UpdateUI();
        base.OnOpenUI(callByPrevius, paramList);
        // Passing false skips the cooldown message: within 4 seconds of a previous request it only
        // redraws the cached list, otherwise it asks the server for opponents.
        RefreshEnemy(false);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // Closes the UIAssistant that UpdateUI opens while the opponent view is shown.
        UIs.CloseUI<UIAssistant>();
        return base.OnCloseUI(paramList);
    }

    public void UpdateUI()
    {
        // An activityId missing from activityData leaves every widget as it was, including which
        // view is visible.
        if (!Singleton<Data>.Inst.activityData.ContainsKey(activityId))
        {
            return;
        }
        
        label_Name.text = Text.Get(Singleton<Data>.Inst.activityData[activityId].name);
        label_Start.text = string.Format(Text.Get(806), leftTimes);
        label_CurrentRank.text = string.Format(Text.Get(748), currentRank);
        label_RankReward.text = string.Format(Text.Get(38351), currentRankReward);
        sprite_RecordRedDot.gameObject.SetActive(recordHaveRadDot);

        // Record mode scrolls the record list to the top and closes the assistant; challenge mode
        // rebuilds the display order, scrolls to the top and opens the assistant.
        record.SetActive(showRecord);
        if (showRecord)
        {
            scrollController_Record.UpdateTo(0);
            UIs.CloseUI<UIAssistant>();
        }
        else
        {
            // Refills indices 0..n-1 and sorts them by rank; for example ranks [5, 2, 9] give
            // showList [1, 0, 2].
            showList.Clear();
            for (int i = 0; i < challengeList.Count; i++)
            {
                showList.Add(i);
            }
            // List.Sort is not stable, so opponents with equal rank can appear in any order.
            showList.Sort(SortChallenge);
            scrollController_Challenge.UpdateTo(0);
            UIs.OpenUI<UIAssistant>(false);
        }
    }

    public void UpdateTimes(byte leftTimes)
    {
        this.leftTimes = leftTimes;
        // A count above zero shows text 486 followed by the number; zero shows text 38528 alone.
        if (leftTimes > 0)
        {
            label_LeftTimes.text = Text.Get(486) + leftTimes.ToString();
        }
        else
        {
            label_LeftTimes.text = Text.Get(38528);
        }
    }

    /// <summary>
    /// Orders by ascending rank, so the lowest rank number comes first; equal ranks compare as 0.
    /// </summary>
    private int SortChallenge(int a, int b)
    {
        if (challengeList[a].rank < challengeList[b].rank)
        {
            return -1;
        }
        else if (challengeList[a].rank > challengeList[b].rank)
        {
            return 1;
        }

        return 0;
    }

    public void UpdateRankRewardCount()
    {
        // The reward red dot is shown whenever at least one rank reward is pending.
        sprite_RankRewardRedDot.gameObject.SetActive(currentRankRewardCount != 0);
    }

    // 更新挑战牌
    public void UpdateChallenge()
    {
        showRecord = false;
        UpdateUI();
    }

    // 更新CD时间
    public void UpdateCDTime(bool isUpdate, uint leftSeconds = 0)
    {
        // With isUpdate false, a new end time is set as server time plus leftSeconds; with true,
        // only the label is redrawn.
        if (!isUpdate)
        {
            cdEndTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(leftSeconds);
        }
        if (cdEndTime > Singleton<Role>.Inst.serverDateTime)
        {
			TimeSpan span = cdEndTime - Singleton<Role>.Inst.serverDateTime;
			// Shows minutes and two-digit seconds, so 125 seconds left is drawn as 2:05; once the
			// end time has passed the label is emptied.
			label_CDTime.text = Text.Get(38434) + span.Minutes.ToString() + ":" + span.Seconds.ToString("00");
        }
        else
        {
            label_CDTime.text = string.Empty;
        }
    }

    // 更新战报
    public void UpdateRecord()
    {
        showRecord = true;
        // Opening the records clears their red dot before UpdateUI reads it.
        recordHaveRadDot = false;
        UpdateUI();
    }

    // 挑战角色
    public void ChallengeRole_OnClick()
    {
        // Each guard returns without change unless the clicked trigger carries an int, which
        // ScrollController_Challenge_OnUpdate sets.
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
        
        // This is a challengeList index, checked again because the list may have been replaced
        // since the cell was drawn.
        int index = (int)UIEventTrigger.current.triggerInfo;
        if (index < 0 || index >= challengeList.Count)
        {
            return;
        }

        chooseIndex = index;
        // Refresh redraws the visible cells so the selection marker moves to the new opponent.
        scrollController_Challenge.Refresh();
    }

    public void RecordRole_OnClick()
    {
        
    }

    // 战报
    public void Record_OnClick()
    {
        // Acts as a toggle: from records it returns to opponents. From opponents it shows cached
        // records within the 4-second window, or else only sends a request; the view does not
        // switch until UpdateRecord is called.
        if (showRecord)
        {
            UpdateChallenge();
        }
        else
        {
            if (Time.time < recordRequestTime)
            {
                UpdateRecord();
            }
            else
            {
                // The timestamp is set before sending, so repeated clicks within 4 seconds fall
                // into the cached branch.
                recordRequestTime = Time.time + 4f;
                ClientSocket.Send((byte)20, (byte)BlackBoardHandleID.Record, false);
            }
        }
    }

    // 重置
    public void Reset_OnClick()
    {
        RefreshEnemy(true);
    }

    void RefreshEnemy(bool showMessage)
    {
        // Within the window no request is sent; the cached opponents are redrawn, with message
        // 38447 only when the player asked for the refresh.
        if (Time.time < challengeRequestTime)
        {
            if (showMessage)
            {
                UIs.AddCenterMessage(Text.Get(38447));
            }
            UpdateChallenge();
        }
        else
        {
            // Same 4-second throttle as the records request, but with its own timestamp.
            challengeRequestTime = Time.time + 4f;
            ClientSocket.Send((byte)20, (byte)BlackBoardHandleID.Challenge, false);
        }
    }

    // 开始战斗
    public void Start_OnClick()
    {
        // With no attempts left, an owned BlackBoardItemId leads to a use-item confirmation and no
        // item leads to a mall query; both return without starting a fight.
        if (leftTimes <= 0)
        {
            int itemCount = Singleton<Bag>.Inst.GetItemCount(BlackBoardItemId);
            if (itemCount > 0)
            {
                UIs.OpenWaitUI<UICheckBox>(Text.Get(38436), Text.Get(38357), Text.Get(801), Text.Get(802), string.Empty, (UICheckBox.CheckCallback)UseAgainItemCheckCallback);
            }
            else
            {
                Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.BlackBoard }, BuyBlackBoardQueryCallback);
            }
            return;
        }
        // A fight needs a selected opponent that is still inside challengeList.
        if (chooseIndex < 0 || chooseIndex >= challengeList.Count)
        {
            UIs.AddCenterMessage(Text.Get(38446));
            return;
        }
        List<TryItemData> tryItemDataList;
        // CheckActivity supplies the items the start request must carry; on failure nothing is
        // sent.
        if (!Singleton<Activity>.Inst.CheckActivity(activityId, true, out tryItemDataList))
        {
            return;
        }
        // The shared send buffer is cleared first. The layout is activityId, item count as a byte,
        // then bagIndex, itemIndex as a byte, itemId and itemNum for each item, then the opponent
        // position, roleId and deployIndex.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityId);
        ClientSocket.sendPacket.Add((byte)tryItemDataList.Count);
        for (int i = 0; i < tryItemDataList.Count; i++)
        {
            ClientSocket.sendPacket.Add(tryItemDataList[i].bagIndex);
            ClientSocket.sendPacket.Add((byte)tryItemDataList[i].itemIndex);
            ClientSocket.sendPacket.Add(tryItemDataList[i].itemId);
            ClientSocket.sendPacket.Add(tryItemDataList[i].itemNum);
        }
        // The position is sent 1-based, so chooseIndex 0 goes out as 1.
        ClientSocket.sendPacket.Add((byte)(chooseIndex + 1));
        ClientSocket.sendPacket.Add(challengeList[chooseIndex].roleId);
        ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
        ClientSocket.Send((byte)20, (byte)BlackBoardHandleID.Start, ClientSocket.sendPacket, true);
    }

    public void UseItemCallback(bool success, byte resultCode)
    {
        // If using the item fails, the flow falls back to the same mall purchase query as having
        // no item.
        if (!success)
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.BlackBoard }, BuyBlackBoardQueryCallback);
        }
    }

    void BuyBlackBoardQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            // The purchase confirmation opens only when the query succeeds and the mall has a
            // consumer entry for BlackBoard.
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.BlackBoard))
            {
                return;
            }
            UIs.OpenWaitUI<UICheckBox>(Text.Get(38421), Text.Get(38420), Text.Get(801), Text.Get(802), string.Empty, (UICheckBox.CheckCallback)BuyBlackBoardCheckCallback);
        }
    }

    void UseAgainItemCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // True uses one BlackBoardItemId from the bag, False switches to the purchase flow, and
        // any other result returns with the check box left open.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                List<TryItemData> tryItemDataList;
                // Asks the bag for one item and uses the first matching slot it returns.
                if (Singleton<Bag>.Inst.Get_TryBagList(BlackBoardItemId, 1, out tryItemDataList))
                {
                    Singleton<Item>.Inst.Send_UseItem((int)tryItemDataList[0].itemNum, (int)tryItemDataList[0].itemId, (int)tryItemDataList[0].bagIndex, (int)tryItemDataList[0].itemIndex, UseItemCallback);
                }
                break;
            case UICheckBox.ECheckResult.False:
                Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.BlackBoard }, BuyBlackBoardQueryCallback);
                break;
            default:
                return;
        }
        UIs.CloseUI<UICheckBox>();
    }

    void BuyBlackBoardCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                // The purchase carries activityId so the consumption is tied to this activity.
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.BlackBoard, new UIConsumerParams(activityId, 0), null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    // 获得奖励
    public void GetReward_OnClick()
    {
        // With no pending rank reward a message is shown and no request is sent.
        if (currentRankRewardCount == 0)
        {
            UIs.AddCenterMessage(Text.Get(38864));
        }
        else
        {
            ClientSocket.Send((byte)20, (byte)BlackBoardHandleID.GetRankReward, true);
        }
    }
    
    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivity_BlackBoard>();
    }
}
