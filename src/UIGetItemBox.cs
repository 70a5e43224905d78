/*
 * Shows a popup listing rewards. RecieveAndShowReward reads a reward count and that many
 * RewardData entries from a packet, then opens this window on the normal, town or wait layer.
 * OnOpenUI reads up to nine positional parameters and expands gem items by stack count. It then
 * builds the rewards list, replacing partner-group entries with a deduplicated partner list and,
 * when combine is set, merging stackable entries. UpdateUI lays out up to twenty rewards as a grid
 * of cloned widgets and uses a scrolling text list above twenty. Item clicks open an item hint or
 * a luck bag, and Submit_OnClick may reopen the window for a pending luck bag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGetItemBox : UIController
{
    public UISprite 
        sprite_BG,
        sprite_ContentBG;
    public UILabel
        label_Title,
        label_Detail,
        label_Bonus;
    public UIItemController itemWidget;
    public GameObject notOverTwenty;
    
    public UIPanel overTwenty;
    public UIScrollController scrollController_OverTwenty;
    
    /// <summary>
    /// Grid spacing used when placing widgets. The -50 step in UpdateUI is half of ItemWidth, which
    /// centers each row.
    /// </summary>
    const float ItemWidth = 100f;
    const float ItemHeight = 110f;

    Boolean combine, nextHint;
    UInt16 partnersListIndex = 0;
    public UInt16 luckBagId = 0;

    /// <summary>
    /// Holds one label per cell of the scroll controller's item grid, filled in
    /// OverTwentyController_OnInit and indexed [line, item].
    /// </summary>
    UILabel[,] overTwentyItem;

    /// <summary>
    /// rewards is the final list shown, and temp is scratch space for the gem expansion; both are
    /// cleared on every open.
    /// </summary>
    List<RewardData> rewards = new List<RewardData>();
    List<RewardData> temp = new List<RewardData>();

    /// <summary>
    /// Pool of item widgets. Element 0 is the itemWidget template itself; further clones are added
    /// in UpdateUI and kept for later opens.
    /// </summary>
    List<UIItemController> itemList = new List<UIItemController>();

    private CloseCallback callback;

    public static void RecieveAndShowReward(EOpenUI kind, string title, ref Packet packet)
    {
        Byte rewardCount = packet.Get<Byte>((Byte)0);
        // A count of zero opens nothing.
        if (rewardCount <= 0)
            return;

        RewardData[] rewards = new RewardData[rewardCount];
        for (int i = 0; i < rewardCount; i++)
            rewards[i] = packet.Get<RewardData>(rewards[i]);

        // Any other kind opens nothing. The window gets the title, an empty detail and the rewards
        // array as parameters 0 to 2.
        switch (kind)
        {
            case EOpenUI.UI:
                UIs.OpenUI<UIGetItemBox>(title, string.Empty, rewards);
                break;
            case EOpenUI.TownUI:
                UIs.OpenTownUI<UIGetItemBox>(title, string.Empty, rewards);
                break;
            case EOpenUI.WaitUI:
                UIs.OpenWaitUI<UIGetItemBox>(title, string.Empty, rewards);
                break;
        }
    }

    protected override void OnLoadComplete()
    {
        // The template widget becomes the first pooled widget. The scroll handlers are assigned
        // before Initialize runs.
        itemList.Clear();
        itemList.Add(itemWidget);
        scrollController_OverTwenty.OnInitializeEnd = new DragItemControllerInitEnd(OverTwentyController_OnInit);
        scrollController_OverTwenty.OnItemUpdate = new DragItemUpdateProc(OverTwentyController_OnUpdate);
        scrollController_OverTwenty.Initialize();
    }

    void OverTwentyController_OnInit(GameObject[,] items)
    {
        overTwentyItem = new UILabel[items.GetLength(0), items.GetLength(1)];
        for (int x = 0; x < items.GetLength(0); x++)
        {
            for (int y = 0; y < items.GetLength(1); y++)
            {
                overTwentyItem[x, y] = (items[x, y].transform.FindChild("Label_OverTwenty")).GetComponent<UILabel>();
            }
        }
    }

    bool OverTwentyController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Returns false without writing text for indices outside rewards.
        if (dataIndex < 0 || dataIndex >= rewards.Count)
            return false;

        UInt32 luckBagName = luckBagId != 0 ? Singleton<Data>.Inst.luckyBagData[luckBagId].name : 0;
        String luckBagMessage = string.Empty;
        if (luckBagName != 0)
            luckBagMessage = Text.Get(luckBagName);

        // Each line fills format text 52577 with the luck bag's name and the reward name. The name
        // is empty when luckBagId is 0. A colored suffix such as "*3" follows when stackCount is
        // 3, and nothing when it is 0.
        overTwentyItem[lineIndex, itemIndex].text = string.Format(Text.Get(52577), luckBagMessage, rewards[dataIndex].GetName(true) + (rewards[dataIndex].stackCount != 0 ? Text.ColorText("*" + rewards[dataIndex].stackCount.ToString(), rewards[dataIndex].GetColor()) : string.Empty));
        return true;
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Parameters by position: 0 title, 1 detail, 2 rewards, 3 combine, 4 nextHint, 5 partner
        // list index, 6 bonus text, 7 luck bag id, 8 close callback. Missing ones fall back to
        // empty, false, 0 or null, and the detail and bonus labels are hidden when empty.
        label_Title.text = paramList.Length >= 1 ? (String)paramList[0] : string.Empty;
        label_Detail.text = paramList.Length >= 2 ? (String)paramList[1] : string.Empty;

        label_Detail.gameObject.SetActive(string.IsNullOrEmpty(label_Detail.text) == false);

        RewardData[] rewardData = paramList.Length >= 3 ? (RewardData[])paramList[2] : null;
        combine = paramList.Length >= 4 ? (Boolean)paramList[3] : false;
        nextHint = paramList.Length >= 5 ? (Boolean)paramList[4] : false;
        partnersListIndex = paramList.Length >= 6 ? (UInt16)paramList[5] : (UInt16)0;
        label_Bonus.text = paramList.Length >= 7 ? (String)paramList[6] : string.Empty;
        
        label_Bonus.gameObject.SetActive(string.IsNullOrEmpty(label_Bonus.text) == false);

        luckBagId = paramList.Length >= 8 ? (UInt16)paramList[7] : (UInt16)0;

        callback = paramList.Length >= 9 ? (CloseCallback)paramList[8] : null;

        rewards.Clear();
        temp.Clear();
        for (int i = 0; i < rewardData.Length; i++)
        {
            // An entry whose item id is not in itemData is kept once, unexpanded.
            if (Singleton<Data>.Inst.itemData.ContainsKey(rewardData[i].itemId) == false)
            {
                temp.Add(rewardData[i]);
                continue;
            }

            // A Mosaic item with stackCount 3 is added three times as the same RewardData, so the
            // box shows one slot per gem.
            if (rewardData[i].kind != EReward.None && Singleton<Data>.Inst.itemData[rewardData[i].itemId].kind == EItem.Mosaic)    // 보석일 때
            {
                // 갯수의 보석을 넣어준다
                for (int stackIndex = 0; stackIndex < rewardData[i].stackCount; stackIndex++)
                {
                    temp.Add(rewardData[i]);
                }
            }
            else
            {
                temp.Add(rewardData[i]);
            }
        }

        rewardData = temp.ToArray();


        // The first entry of kind None ends the scan, so entries after it are dropped.
        for (int j = 0; j < rewardData.Length; j++)
        {
            if (rewardData[j].kind == EReward.None)
                break;

            // A WarriorGroup entry is not shown itself; it pulls in the partner list at
            // partnersListIndex. That list keeps one partner per parameters[0] value, then skips
            // any partner whose parameters[0] already matches an entry in rewards. This means
            // repeated group entries add nothing new.
            if (rewardData[j].kind == EReward.WarriorGroup)
            {
                //파트너의 경우 종족단위로 중복 제거 해준다.
                List<RewardData> tempPartners = new List<RewardData>();
                for (int i = 0; i < Singleton<Data>.Inst.partnersListData[partnersListIndex].Count; i++)
                {
                    bool contain = false;
                    for (int j1 = 0; j1 < tempPartners.Count; j1++)
                    {
                        if (tempPartners[j1].parameters[0] == Singleton<Data>.Inst.partnersListData[partnersListIndex][i].parameters[0])
                        {
                            contain = true;
                            break;
                        }
                    }
                    if (!contain)
                        tempPartners.Add(Singleton<Data>.Inst.partnersListData[partnersListIndex][i]);
                }

                for (int i = 0; i < tempPartners.Count; i++)
                {
                    bool contain = false;
                    for (int k = 0; k < rewards.Count; k++)
                    {
                        if (rewards[k].parameters[0] == tempPartners[i].parameters[0])
                        {
                            contain = true;
                            break;
                        }
                    }
                    if (!contain)
                        rewards.Add(tempPartners[i]);
                }
                tempPartners.Clear();
                tempPartners = null;
            }
            else if (rewardData[j].kind == EReward.ExtraSkillWithLv || rewardData[j].kind == EReward.ExtraSkillWithNum)
            {
                bool exist = false;
                // With combine set, a stackable skill reward whose skillId is already listed adds
                // its parameters[1] to that entry instead of taking a new slot: counts 2 and 3
                // become one entry of 5. Stackability is read from the skill's composite item.
                if (combine == true)
                {
                    for (int i = 0; i < rewards.Count; i++)
                    {
                        if (Singleton<Data>.Inst.itemData[Singleton<Item>.Inst.GetCompositeSkillId(rewardData[j].skillId)].stackLimit > 0)
                        {
                            if (rewards[i].skillId == rewardData[j].skillId)
                            {
                                rewards[i].parameters[1] += rewardData[j].parameters[1];
                                exist = true;
                                break;
                            }
                        }
                    }
                }
                if (exist == false)
                    rewards.Add(rewardData[j]);
            }
            else if (rewardData[j].kind == EReward.WarriorCoin)
            {
                // Coin rewards merge the same way, matched by npcId and checked against their own
                // item's stackLimit.
                bool exist = false;
                if (combine == true)
                {
                    for (int i = 0; i < rewards.Count; i++)
                    {
                        if (Singleton<Data>.Inst.itemData[rewardData[j].itemId].stackLimit > 0)
                        {
                            if (rewards[i].npcId == rewardData[j].npcId)
                            {
                                rewards[i].parameters[1] += rewardData[j].parameters[1];
                                exist = true;
                                break;
                            }
                        }
                    }
                }
                if (exist == false)
                    rewards.Add(rewardData[j]);
            }
            else if (rewardData[j].kind != EReward.None)
            {
                // Other rewards merge by itemId when the item exists in itemData and its
                // stackLimit is above zero.
                bool exist = false;
                if (combine == true)
                {
                    for (int i = 0; i < rewards.Count; i++)
                    {
                        if (Singleton<Data>.Inst.itemData.ContainsKey(rewardData[j].itemId) && Singleton<Data>.Inst.itemData[rewardData[j].itemId].stackLimit > 0)
                        {
                            if (rewards[i].itemId == rewardData[j].itemId)
                            {
                                rewards[i].parameters[1] += rewardData[j].parameters[1];
                                exist = true;
                                break;
                            }
                        }
                    }
                }
                if (exist == false)
                    rewards.Add(rewardData[j]);
            }
        }

        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);

        // If nothing is left to show after filtering, the window closes right after opening.
        if (rewards.Count == 0)
        {
            UIs.CloseUI<UIGetItemBox>();
        }
    }

    void UpdateUI()
    {
        if (rewards.Count == 0)
            return;

        // Counting pooled widgets too lets the loop below hide widgets left over from a larger
        // earlier list.
        int itemCount = Mathf.Max(rewards.Count, itemList.Count);

        notOverTwenty.gameObject.SetActive(itemCount <= 20);
        overTwenty.gameObject.SetActive(itemCount > 20);

        // More than twenty rewards are shown through the scroll controller instead of widgets.
        if (itemCount > 20)
        {
            scrollController_OverTwenty.UpdateTo(0, 0);             
        }
        else
        {
            // Clones the template under the same parent until the pool covers itemCount, and hides
            // widgets beyond the reward count.
            for (int i = 0; i < itemCount; i++)
            {
                if (i >= itemList.Count)//아이템이 부족하다
                {
                    UIItemController item = (UIItemController)Instantiate(itemWidget);
                    item.transform.parent = itemWidget.transform.parent;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localRotation = Quaternion.identity;
                    item.transform.localScale = Vector3.one;

                    itemList.Add(item);
                }

                if (i >= rewards.Count)
                {
                    itemList[i].gameObject.SetActive(false);
                    continue;
                }
            }

            //컨텐츠 Horizontal 재배치
            float startX = 0;
            float startY = 0;
            int countX = 1;
            //  1 ~ 4   =>  1줄
            //  5 ~ 14  =>  2줄   
            // 15 ~ 20  =>  3줄
            if (rewards.Count <= 4)
            {
                // Up to 4 rewards share one row: countX stays 4 and startX = -50 * (n - 1) centers
                // them, so 3 rewards sit at x -100, 0 and 100.
                countX = 4;
                startX = -50 * (rewards.Count - 1);
                startY = 0;
            }
            else if (rewards.Count <= 14)
            {
                // For 7 rewards, countX = 7 / 2 + 1 = 4, startX = -150 and startY = 55. This gives
                // x -150, -50, 50 and 150 and rows at y 55 and -55.
                countX = rewards.Count / 2;
                if (rewards.Count % 2 > 0)
                    countX++;

                startX = -50 * (countX - 1);
                startY = 55;
            }
            else
            {
                countX = rewards.Count / 3;
                if (rewards.Count % 3 > 0)
                    countX++;

                startX = -50 * (countX - 1);
                startY = 110;
            }

            // The background size follows the grid. For 7 rewards and no detail, width is (150 +
            // 125) * 2 = 550 and height is (55 + 125) * 2 = 360. A detail line raises the height
            // base from 125 to 145.
            sprite_ContentBG.topAnchor.Set(sprite_ContentBG.topAnchor.target, 1, string.IsNullOrEmpty(label_Detail.text) ? -40 : -68);
            sprite_BG.width = Mathf.FloorToInt((Mathf.Abs(startX) + 125) * 2);
            sprite_BG.height = Mathf.FloorToInt((Mathf.Abs(startY) + (string.IsNullOrEmpty(label_Detail.text) ? 125 : 145)) * 2);
            sprite_BG.transform.localPosition = new Vector3(0, string.IsNullOrEmpty(label_Detail.text) ? -25 : -15, 0);

            for (int i = 0; i < rewards.Count; i++)
            {
                // Column is i % countX and row is i / countX, stepping ItemWidth across and
                // ItemHeight down.
                itemList[i].transform.localPosition = new Vector3(startX + ItemWidth * (i % countX), startY - ItemHeight * (i / countX), 0);
                // rewards[i] is also passed to UpdateWidget as its last argument. Item_OnClick
                // expects a RewardData in UIEventTrigger.current.triggerInfo.
                itemList[i].UpdateWidget(false, rewards[i], new EventDelegate(Item_OnClick), rewards[i]);
                itemList[i].gameObject.SetActive(true);
            }
        }
    }

    public void Item_OnClick()
    {
        // Clicks do nothing unless the box was opened with nextHint set. They act only on a
        // RewardData whose item or skill id is known.
        if (!nextHint)
            return;

        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if ((UIEventTrigger.current.triggerInfo is RewardData) == false)
            return;
        RewardData item = (RewardData)UIEventTrigger.current.triggerInfo;
        if (item.itemId == 0 && item.skillId == 0)
            return;
        if (Singleton<Data>.Inst.itemData.ContainsKey(item.itemId) == false && Singleton<Data>.Inst.skillData.ContainsKey(item.skillId) == false)
            return;

        if (item.itemId != 0)
        {
            ItemData itemData = Singleton<Data>.Inst.itemData[item.itemId];
            // An item whose first random effect is 1000 closes the box and hands the item and
            // luckBagId to LuckBagOpenOnNoBtn instead of showing a hint. Skill-only rewards with
            // itemId 0 skip this check.
            if (itemData.randomEffects[0].effect == 1000)
            {
                UIs.CloseUI<UIGetItemBox>();
                Singleton<Item>.Inst.LuckBagOpenOnNoBtn(item.itemId, luckBagId);
                return;
            }
        }
        EHintFunc hintFunc = EHintFunc.LuckyBagView;
        // The hint window opens before this box closes, and it receives the reward and the
        // LuckyBagView mode in one dictionary.
        UIs.OpenPushUI<UIItemHint>(new object[] { new Dictionary<String, object>() { { "rewardData", item }, { "hintFunc", hintFunc } } });
        UIs.CloseUI<UIGetItemBox>();
    }

    public void Submit_OnClick()
    {
        // A pending preLuckBagId replaces this box with a new one listing that bag's rewards. Ids
        // 102, 104 and 106 select partner list 0, 1 and 2, and any other id selects 0.
        if (Singleton<Item>.Inst.preLuckBagId != 0)
        {
            UInt16 groupIndex = 0;
            switch (Singleton<Item>.Inst.preLuckBagId)
            {
                case 102:
                    groupIndex = 0;
                    break;
                case 104:
                    groupIndex = 1;
                    break;
                case 106:
                    groupIndex = 2;
                    break;
            }
            //닫고 연다.
            UIs.CloseUI<UIGetItemBox>();
            // Reopens with combine off, nextHint on, no bonus text and the bag id. No callback is
            // passed, and the current callback is not run on this path.
            UIs.OpenPushUI<UIGetItemBox>(Text.Get(202), Text.Get(199), Singleton<Data>.Inst.luckyBagData[Singleton<Item>.Inst.preLuckBagId].rewards, false, true, groupIndex, string.Empty, Singleton<Item>.Inst.preLuckBagId); 
            // Clearing the pending id makes the next Submit take the normal path.
            Singleton<Item>.Inst.Reset_PreLuckBagId();
            return;
        }

        // On the normal path, the close callback runs, if set, before the box closes.
        if (callback != null)
        {
            callback();
        }
        UIs.CloseUI<UIGetItemBox>();
    }

    /// <summary>
    /// Closes without running the callback or the pending luck bag check.
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UIGetItemBox>();
    }

    /// <summary>
    /// Type of the optional ninth open parameter, run by Submit_OnClick.
    /// </summary>
    public delegate void CloseCallback();
}
