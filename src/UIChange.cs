/*
 * Drives an exchange screen with five slots described by server data. Slots 0–2 compare two server
 * counts, slot 3 spends bag items and slot 4 spends warrior coins. OpenUI(Packet) fills
 * mServerData and then opens the screen. OnOpenUI then lays out the reward row from activity data
 * and UpdateUI paints each slot. Button handlers use 1-based slot numbers and subtract one before
 * indexing mServerData. Slots 3 and 4 go through a confirm dialog whose Confirm path calls
 * SendChange. Each server reply to an exchange arrives at UpdateServerData, which either shows a
 * failure message or replaces that slot's data and repaints.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIChange : UIController
{
    /// <summary>
    /// Zero-based slot indices into mServerData and changeController. Their 1-based button numbers
    /// are 4 and 5.
    /// </summary>
    private const int CHANGE_ITME = 3;
    private const int CHANGE_WICON = 4;

    private const ushort ACTIVITY_ID = 10011;
    /// <summary>
    /// Text ids of slot names, indexed by zero-based slot and used in limit and shortage messages.
    /// </summary>
    private ushort[] ItemString = { 52530, 52531, 52532, 52533, 52534 };

    public UITexture textureStorePap;
    public UITexture textureBG;

    /// <summary>
    /// Horizontal spacing between neighbouring reward widgets, measured once from the first two
    /// widgets' positions.
    /// </summary>
    private float rewardWidth;
    public UIItemController[] itemController_Rewards = new UIItemController[5];
    public ChangeController[] changeController = new ChangeController[5];
    public UIWarriorController warriorWidget;
    public UILabel warriorCoinLab;
    /// <summary>
    /// One entry per slot, indexed 0–4. It stays null until OpenUI(Packet) reads it from the
    /// server.
    /// </summary>
    private ChangeServerData[] mServerData;

    public UIItemController selectItem;
    public UIItemController selectWarriroIcon;
    public UILabel warriorCoin;

    protected override void OnLoadComplete()
    {
        for (int i = 0; i < changeController.Length; ++i)
        {
            // Saves each button's original tween target before SetItemInfo sets it to null, so it
            // can be restored later.
            changeController[i].go = changeController[i].lotteryBtn.tweenTarget;
        }

        // Depends on itemController_Rewards having at least two entries at their designed
        // positions.
        rewardWidth = Mathf.Abs(itemController_Rewards[0].transform.localPosition.x - itemController_Rewards[1].transform.localPosition.x);

        base.OnLoadComplete();
    }

    protected override void OnOpenUI( bool callByPrevius, params object[] paramList ) {        
        if (textureStorePap.mainTexture == null)
        {
            TextureManager.Load("Warrior_21009", LoadtextureStorePapEnd);
        }

        if (textureBG.mainTexture == null)
        {
            TextureManager.Load("store_pap", LoadtextureBGEnd);
        }

        // Both calls run before base.OnOpenUI, so widgets are already filled when the base open
        // logic runs.
        ShowReward();
        UpdateUI();

        base.OnOpenUI( callByPrevius, paramList );
    }

    /// <summary>
    /// UI数据更新
    /// </summary>
    private void UpdateUI()
    {
        // Skipped when no server data has arrived yet. Otherwise every received entry is painted,
        // and the item id and count come from pra1 and qty.
        if (mServerData != null )
        {
            for (int i = 0; i < mServerData.Length; i++)
            {
                if (changeController[i] == null)
                    continue;
                SetItemInfo(i, (ushort)mServerData[i].pra1, (uint)mServerData[i].qty);
            }
        }    
    }
    /// <summary>
    /// Each call first reattaches every button's saved tween target and detaches all of them at the
    /// end. Colour changes therefore happen while the targets are attached.
    /// </summary>
    private void SetItemInfo(int idx, UInt16 item, uint qty)
    {
        for (int i = 0; i < changeController.Length;++i )
        {
            changeController[i].lotteryBtn.tweenTarget = changeController[i].go;
        }

        switch (idx)
        {
            // For the first three slots pra1 is the current amount and qty the required amount.
            // With pra1 = 3 and qty = 5 the label reads "3/5", and the button uses the not-chosen
            // colour.
            case 0: case 1: case 2:
                changeController[idx].limitText.text = string.Format("{0}/{1}", mServerData[idx].pra1, mServerData[idx].qty);

                // A convertLimit of 0 or less means no exchange cap. Only the amount check then
                // decides the button colour.
                if (mServerData[idx].convertLimit <= 0)
                {
                    changeController[idx].lotteryText.text = Text.Get(52536);
                    changeController[idx].lotteryBtn.defaultColor = mServerData[idx].pra1 >= mServerData[idx].qty ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
                }
                else
                {
                    changeController[idx].lotteryText.text = string.Format(Text.Get(52535), mServerData[idx].convertCount, mServerData[idx].convertLimit);
                    // When capped, the button is also dimmed once convertCount reaches
                    // convertLimit. For example, 2 uses out of 2 dims it even if the amount
                    // suffices.
                    changeController[idx].lotteryBtn.defaultColor = mServerData[idx].pra1 >= mServerData[idx].qty && mServerData[idx].convertCount < mServerData[idx].convertLimit ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
                }

                
                break;
            // For this slot pra1 is an item id. The button is highlighted only if uses remain and
            // the bag holds at least qty of that item.
            case CHANGE_ITME:
                selectItem.UpdateWidget(false, item, qty, ECompare.None, null, null, EGear.None);
                changeController[idx].lotteryBtn.defaultColor = (mServerData[idx].convertCount < mServerData[idx].convertLimit && Singleton<Bag>.Inst.GetItemCount((UInt16)mServerData[idx].pra1) >= (Int64)mServerData[idx].qty) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
                changeController[idx].limitText.text = Function.GetItemName((ushort)mServerData[idx].pra1, false);
                changeController[idx].lotteryText.text = string.Format(Text.Get(52535), mServerData[idx].convertCount, mServerData[idx].convertLimit);
                break;
            // For this slot pra1 is a warrior id. The warrior widget shows it and the coin label
            // shows qty.
            case CHANGE_WICON:
                warriorWidget.UpdateWidget(false, item, 1);
                warriorCoin.text = qty.ToString();
                changeController[idx].lotteryBtn.defaultColor = (mServerData[idx].convertCount < mServerData[idx].convertLimit && Singleton<Warrior>.Inst.GetWarriorCoin((UInt16)mServerData[idx].pra1) >= mServerData[idx].qty) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
                changeController[idx].limitText.text = Function.GetNpcName((ushort)mServerData[idx].pra1, false);
                changeController[idx].lotteryText.text = string.Format(Text.Get(52535), mServerData[idx].convertCount, mServerData[idx].convertLimit);
                break;
        }

        for (int i = 0; i < changeController.Length; ++i)
        {
            changeController[i].lotteryBtn.tweenTarget = null;
        }
    }

    /// <summary>
    /// Counts the non-empty rewards among the five, then shifts every widget so that the first
    /// rewardsCount of them are centred on x = 0.
    /// </summary>
    private void ShowReward()
    {
        //奖励数据更新
        ActivityData activityData = new ActivityData();
        int rewardsCount = 0;
        if (Singleton<Data>.Inst.activityData.TryGetValue(ACTIVITY_ID, out activityData))
        {
            for(int i=0;i<5;++i)
            {
                if (activityData.rewards != null && activityData.rewards[i].kind != EReward.None)
                    ++rewardsCount;
            }
            for (int i = 0; i < 5; ++i)
            {
                itemController_Rewards[i].UpdateWidget(true, activityData.rewards[i], new EventDelegate(Reward_OnClick), activityData.rewards[i]);
                // With 3 rewards and rewardWidth 100, the formula gives x = -100 + i·100, so
                // positions are -100, 0, 100 and widgets 3 and 4 land at 200 and 300.
                itemController_Rewards[i].transform.localPosition = new Vector3((rewardsCount - 1) * -0.5f * rewardWidth + i * rewardWidth, itemController_Rewards[i].transform.localPosition.y, 0);
            }
        }
    }

    public void Reward_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    /// <summary>
    /// Ignores a failed load. Otherwise it applies the texture here and also to the UIChange
    /// instance returned by UIs.GetUI.
    /// </summary>
    private void LoadtextureStorePapEnd(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }
        textureStorePap.mainTexture = texture;

        UIChange ui = UIs.GetUI<UIChange>();
        if (ui != null)
        {
            ui.textureStorePap.mainTexture = texture;
        }
    }


    private void LoadtextureBGEnd(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }
        textureBG.mainTexture = texture;

        UIChange ui = UIs.GetUI<UIChange>();
        if (ui != null)
        {
            ui.textureBG.mainTexture = texture;
        }
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIChange>();
    }

    /// <summary>
    /// If the exchange function is not open for the role, it shows a notice dialog and closes this
    /// screen instead of acting.
    /// </summary>
    public void Lottery(int index)
    {
        if (!Singleton<Role>.Inst.IsUIFunctionOpen(EUIFunction.Change))
        {
            UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(52592), Text.Get(801));
            UIs.CloseUI<UIChange>();
            return;
        }

        // index is the 1-based button number. Slots 1–3 send at once, while 4 and 5 first check
        // locally and ask for confirmation.
        switch (index)
        {
            case 1: case 2: case 3:
                SendChange(index);
                break;
            case 4: // item change
                LotteryItem(index);
                break;
            case 5: //warrior change
                LotteryWarriorIcon(index);
                break;
                
            default:
                break;
        }
    }

    /// <summary>
    /// Takes a 1-based index and writes it as the first packet byte, then converts it to zero-based
    /// for the checks. A failed check shows a centre message and returns without sending.
    /// </summary>
    private void SendChange(int index)
    {
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)index);
        index -= 1;

        // Rejects the request when a positive cap exists and convertCount has reached it.
        if (mServerData[index].convertLimit > 0 && mServerData[index].convertCount >= mServerData[index].convertLimit && ItemString.CheckIndex(index))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52539), Text.Get(ItemString[index])));
            return;
        }

        // This amount check applies to zero-based slots 0 through 3, not to the warrior slot.
        if (index <= CHANGE_ITME && mServerData[index].pra1 < mServerData[index].qty && ItemString.CheckIndex(index))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52540), Text.Get(ItemString[index])));
            return;
        }

        List<TryItemData> tryBagList;
        // For the item slot, the bag picks the stacks to spend. It appends their count, then per
        // stack the bag index, item index, item id and amount.
        if (index == CHANGE_ITME && Singleton<Bag>.Inst.Get_TryBagList((UInt16)mServerData[index].pra1, (ushort)mServerData[index].qty, out tryBagList))
        {
            ClientSocket.sendPacket.Add((byte)tryBagList.Count);
            for (int i = 0; i < tryBagList.Count; i++)
            {
                ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
                ClientSocket.sendPacket.Add((byte)tryBagList[i].itemIndex);
                ClientSocket.sendPacket.Add((UInt16)mServerData[index].pra1);
                ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
            }
        }

        ClientSocket.Send(Protocal.Activity, (byte)ActivityProtocal.ChangeItem, ClientSocket.sendPacket, true);
    }

    //英雄图标转化
    public void LotteryWarriorIcon(int index)
    {
        // Converts the 1-based button number to a slot index. Both checks run before the slot is
        // confirmed to be the warrior slot.
        index -= 1;

        if (mServerData[index].convertCount >= mServerData[index].convertLimit && ItemString.CheckIndex(index))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52539), Text.Get(ItemString[index])));
            return;
        }

        if (Singleton<Warrior>.Inst.GetWarriorCoin((UInt16)mServerData[index].pra1) < mServerData[index].qty && ItemString.CheckIndex(index))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52538), Function.GetNpcName((ushort)mServerData[index].pra1, false) + Text.Get (1016)));
            return;
        }

        // Only the warrior slot may proceed to the confirm dialog.
        if (index != CHANGE_WICON)
            return;

        if (mServerData == null || !mServerData.CheckIndex(index))
            return;
        // Falls back to an empty NpcData when the id is missing, so the dialog still opens.
        NpcData npcData = Singleton<Data>.Inst.npcData.ContainsKey((ushort)mServerData[index].pra1) ? Singleton<Data>.Inst.npcData[(ushort)mServerData[index].pra1] : new NpcData();
        
        UIs.OpenUI<UICheckBox>(Text.Get(52534), string.Format(Text.Get(52537), Text.Get(npcData.name) + Text.Get (1016), mServerData[index].qty), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(UseIconCheckCallback));
    }

    private void UseIconCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch(result)
        {
            case UICheckBox.ECheckResult.Confirm:
                // Passes the 1-based number, because SendChange subtracts one itself.
                SendChange(CHANGE_WICON + 1);
                break;
        }

        UIs.CloseUI<UICheckBox>();
    }

    public void LotteryItem(int index)
    {
        index -= 1;

        // Same cap and stock checks as the warrior path, but the stock is the bag count of item
        // pra1.
        if (mServerData[index].convertCount >= mServerData[index].convertLimit && ItemString.CheckIndex(index))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52539), Text.Get(ItemString[index])));
            return;
        }

        if (Singleton<Bag>.Inst.GetItemCount((UInt16)mServerData[index].pra1) < mServerData[index].qty && ItemString.CheckIndex(index))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(52538), Function.GetItemName((ushort)mServerData[index].pra1, false)));
            return;
        }
        // Only the item slot may proceed to its confirm dialog.
        if (index != CHANGE_ITME)
            return;
        
        if (mServerData == null || !mServerData.CheckIndex(index))
            return;

        UIs.OpenUI<UICheckBox>(Text.Get(52533), string.Format(Text.Get(52537), Function.GetItemName((ushort)mServerData[index].pra1, false), mServerData[index].qty), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(UseItemCheckCallback));
    }

    private void UseItemCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.Confirm:
                SendChange(CHANGE_ITME + 1);
                break;
        }
        UIs.CloseUI<UICheckBox>();
    }

    public void SetAllLotteryEnabledTrue()
    {
        for (int i = 0; i < changeController.Length; i++)
        {
            changeController[i].lotteryBtn.isEnabled = true;
        }
    }

    /// <summary>
    /// Asks the server to resend item counts instead of changing them locally.
    /// </summary>
    public void AddBtn()
    {
        SendRemovePlus();
    }

    #region Net Related
    /// <summary>
    ///打开换购活动
    /// </summary>
    public void OpenChange()
    {
        ClientSocket.Send(Protocal.Activity, (byte)ActivityProtocal.ChangeOpen, true);
    }

    /// <summary>
    /// 前端手动刷新物品数量用
    /// </summary>
    public void SendRemovePlus()
    {
        ClientSocket.Send(Protocal.Activity, (byte)ActivityProtocal.ChangeItemRemovePlus, true);
    }


    /// <summary>
    /// Reads a result byte, a 1-based slot byte and the slot's four fields, in that order. A result
    /// of 0 reports failure with a slot-specific message. Any other result stores the new entry and
    /// repaints.
    /// </summary>
    public void UpdateServerData(Packet packet)
    {
        byte result = packet.Get<byte>(0);
        byte index = packet.Get<byte>(0);

        // Converts to zero-based and clamps at 0. A slot byte of 0 becomes 0, and 5 becomes 4.
        index = (byte)Mathf.Max(index - 1, 0);

        ChangeServerData tempData = new ChangeServerData();
        tempData.pra1 = packet.Get<UInt32>((ushort)0);
        tempData.qty = packet.Get<UInt32>((ushort)0);
        tempData.convertCount = packet.Get<UInt16>((ushort)0);
        tempData.convertLimit = packet.Get<byte>((byte)0);


        // The failure messages for slots 3 and 4 read the stored mServerData, so they name the
        // item or warrior held before this reply.
        if (result == 0)
        {
            switch (index)
            {
                case 0: case 1: case 2:
                    if (ItemString.CheckIndex(index))
                        UIs.AddCenterMessage(string.Format(Text.Get(52540), Text.Get(ItemString[index])));
                    break;
                case CHANGE_ITME:
                    UIs.AddCenterMessage(string.Format(Text.Get(52538), Function.GetItemName((ushort)mServerData[index].pra1, false)));
                    break;
                case CHANGE_WICON:
                    UIs.AddCenterMessage(string.Format(Text.Get(52538), Function.GetNpcName((ushort)mServerData[index].pra1, false)));
                    break;
            }
        }
        else
        {
            // Replaces the entry only when the index lies within the current array, so a reply
            // cannot grow it.
            if (mServerData != null && mServerData.CheckIndex(index))
            {
                mServerData[index] = tempData;
            }

            UpdateUI();
        }
    }

    /// <summary>
    /// 打开换购界面
    /// </summary>
    public void OpenUI(Packet packet)
    {
        // Reads a count byte and then that many entries. A count of 0 leaves an empty array, so
        // UpdateUI paints nothing.
        byte count = packet.Get<byte>(0);
        mServerData = new ChangeServerData[count];
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                mServerData[i] = packet.Get<ChangeServerData>(new ChangeServerData());
            }
        }

        // Opening the screen runs OnOpenUI, which calls UpdateUI with the array just filled.
        UIs.OpenUI<UIChange>();
    }
    #endregion

    public void ItemHint_OnClick()
    {
        // Builds a hint for one unit of the item-slot item.
        ItemSaveData itemSaveData = new ItemSaveData((ushort)mServerData[CHANGE_ITME].pra1, 1, 0);

        UIs.OpenUI<UIItemHint>(new Dictionary<string, object>()
        {{"itemSaveData", itemSaveData}});
    }
    public void WarriorHint_OnClick()
    {
        ItemData itemData = new ItemData();
        RewardData rewardData = new RewardData();
        // Looks the warrior slot's id up in the item table. If it is not found, no hint opens.
        if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)mServerData[CHANGE_WICON].pra1, out itemData))
        {
            rewardData = new RewardData(EReward.WarriorCoin, itemData.Id, 1);

            UIs.OpenUI<UIItemHint>(new Dictionary<string, object>()
            {{"rewardData", rewardData}});
        }
    }
}
