/*
 * Shows another player's profile, equipment, NPC companions and a rendered model, or the same
 * details for one of that player's NPCs. Selecting the player or an NPC sends a request (15, 1)
 * carrying the stored server id, a type byte and roleId, so SetRoleId must be called before any
 * request. The reply is passed to SetRole, which reads the packet in a fixed order into
 * Singleton<Warrior> otherPlayerData or otherPlayerData_Npc. SetRole then records the view in
 * tabNum and calls UpdateUI, which redraws the labels, the NPC scroll list, the equipment slots
 * and the model. subTagNum keeps the last requested selection, so clicking the same selection
 * again sends nothing.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>UI观察其它玩家信息控制器</summary>
public class UICheckOtherPlayer : UIController
{
    #region Transform
    /// <summary>豆腐块防装饰品区</summary>
    public UIScrollController scroll_npc;
    /// <summary>查看其它玩家装备区控制器</summary>
    public CheckOtherPlayerController controller_COP;
    /// <summary>npc按键</summary>
    NpcTabController[,] npcBtn;
    /// <summary>其他玩家等级</summary>
    public UILabel label_OtherPlayerLv;
    /// <summary>其他玩家职业</summary>
    public UISprite sprite_OtherPlayerIcon;
    /// <summary>名称</summary>
    public UILabel label_Name;
    /// <summary>战力</summary>
    public UILabel label_Power;
    /// <summary>翅膀强化等级</summary>
    public UILabel label_FlyLevel;
    /// <summary>伺服器</summary>
    public UILabel label_Server;

    /// <summary>玩家的roleId</summary>
    private uint roleId;
    /// <summary>其它装备服务器id</summary>
    private ushort otherPlayerServerId;
    /// <summary>装饰品 衣服 位置</summary>
    public GameObject cash_ClothesPos;
    /// <summary>装饰品 武器 位置</summary>
    public GameObject cash_WeaponPos;
    /// <summary>Tab分页</summary>
    private CheckOtherPlayerTab tabNum;
    /// <summary>衣服ID</summary>
    public ushort clothesId;
    #endregion

    #region Data
    /// <summary>连点判断</summary>
    byte subTagNum = 10;
    /// <summary>其它玩家的tab类型</summary>
    public enum CheckOtherPlayerTab
    {
        /// <summary>玩家本人</summary>
        Player,
        /// <summary>NPC</summary>
        Npc,
    }
    #endregion

    #region Actions
    #region Event
    protected override void OnLoadComplete()
    {
        // The callbacks are assigned before Initialize so that the init callback can build npcBtn.
        this.scroll_npc.OnInitializeEnd = ScrollController_Npc_OnInit;
        this.scroll_npc.OnItemUpdate = ScrollController_Npc_OnUpdate;
        this.scroll_npc.Initialize();
    }
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Marks the player as the current selection, so Player_OnClick sends nothing until an NPC
        // has been selected.
        subTagNum = 0;
        base.OnOpenUI(callByPrevius, paramList);
    }
    #endregion

    #region Method
    /// <summary>查看其它玩家npc防具初始化</summary>
    /// <param name="items">装饰品</param>
    private void ScrollController_Npc_OnInit(GameObject[,] items)
    {
        // Copies the scroll grid's size. Each cell must have a child named Item that carries
        // NpcTabController.
        this.npcBtn = new NpcTabController[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.npcBtn[i, j] = items[i, j].transform.FindChild("Item").GetComponent<NpcTabController>();
            }
        }
    }
    /// <summary>查看其它玩家npc防具更新</summary>
    /// <param name="dataIndex">索引</param>
    /// <param name="lineIndex">行</param>
    /// <param name="itemIndex">列</param>
    /// <param name="itemPosition">三维坐标</param>
    /// <returns>刷新成功则返回真，否则返回假</returns>
    private bool ScrollController_Npc_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Fills at most five cells and only up to npcNum. For example, with npcNum 3 the data
        // indices 0 to 2 are drawn and index 3 returns false.
        if (dataIndex >= 5 || lineIndex < 0 || dataIndex < 0 || dataIndex >= Singleton<Warrior>.Inst.otherPlayerData.npcNum)
            return false;

        // Stores the data index on the cell; it comes back as the index argument of Npc_OnClick.
        this.npcBtn[lineIndex, itemIndex].index = (uint)dataIndex;

        this.npcBtn[lineIndex, itemIndex].Sprite_Warrior.spriteName = Function.GetNpcPicture(Singleton<Warrior>.Inst.otherPlayerData.npcId[dataIndex]);
        this.npcBtn[lineIndex, itemIndex].label_Lv.text = "Lv." + Singleton<Warrior>.Inst.otherPlayerData.npcLv[dataIndex];
        this.npcBtn[lineIndex, itemIndex].label_Name.text = Function.GetNpcName(Singleton<Warrior>.Inst.otherPlayerData.npcId[dataIndex], true);
        return true;
    }

    /// <summary>查看其它玩家数据更新</summary>
    private void Player_Update()
    {
        // A level of 0 shows ??? instead of a number.
        this.label_OtherPlayerLv.text = Singleton<Warrior>.Inst.otherPlayerData.playerLv != 0 ? "Lv." + Singleton<Warrior>.Inst.otherPlayerData.playerLv.ToString() : "???";
        this.sprite_OtherPlayerIcon.spriteName = Function.GetCareerPicture((ECareer)Singleton<Warrior>.Inst.otherPlayerData.job);
    }
    /// <summary>查看其它玩家装备 更新</summary>
    private void Gear_Update()
    {
        // Both branches walk every slot of controller_COP.items. Slots past the data set's
        // itemData length are treated as extra slots.
        switch (tabNum)
        {
            case CheckOtherPlayerTab.Player:
                this.label_Name.text = Singleton<Warrior>.Inst.otherPlayerData.playerName;
                this.label_Name.color = Consts.Unity_Color_White;
                this.label_Power.text = Text.Get(101) + Singleton<Warrior>.Inst.otherPlayerData.power;
                // Empty when the other player is on the login server; otherwise shows that
                // server's name.
                this.label_Server.text = (otherPlayerServerId == Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].Id ? string.Empty : Singleton<Data>.Inst.serverData[otherPlayerServerId].name);
                this.label_FlyLevel.text = string.Empty;
                for (int i = 0; i < this.controller_COP.items.Length; i++)
                {
                    if (i < Singleton<Warrior>.Inst.otherPlayerData.itemData.Length)
                    {
                        ItemData itemData;
                        if (Singleton<Data>.Inst.itemData.TryGetValue(Singleton<Warrior>.Inst.otherPlayerData.itemData[i].itemId, out itemData))
                        {
                            // A slot with a known item builds triggerInfo as [0] source (0 for the
                            // player), [1] item id, [2] slot index, [3] slot level.
                            // ItemHint_OnClick decodes these values.
                            RewardData itemRewardData = new RewardData(EReward.Item, itemData.Id, 1);
                            int[] triggerInfo = new int[4];
                            for (int j = 0; j < 4; j++)
                            {
                                switch (j)
                                {
                                    case 0:
                                        triggerInfo[j] = 0;
                                        break;
                                    case 1:
                                        triggerInfo[j] = itemData.Id;
                                        break;
                                    case 2:
                                        triggerInfo[j] = i;
                                        break;
                                    case 3:
                                        triggerInfo[j] = Singleton<Warrior>.Inst.otherPlayerData.itemLv[i];
                                        break;
                                }
                            }
                            this.controller_COP.items[i].UpdateWidget(false, itemRewardData, new EventDelegate(ItemHint_OnClick), triggerInfo);
                            this.controller_COP.fieldLv[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            // When the item id is not found in the item table, an empty widget is
                            // drawn and the slot's fieldLv object is shown.
                            this.controller_COP.items[i].UpdateWidget(true, default(ushort), 1, default(ECompare), default(EventDelegate), default(ItemSaveInfo), default(EGear), true, 0);
                            this.controller_COP.fieldLv[i].gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        ItemData itemData;
                        // Extra slots map into itemData_Special by offset; for example, with 10
                        // gear entries, slot 11 reads itemData_Special[1]. Their trigger is the
                        // RewardData itself, so the hint opens with the reward only and no slot
                        // level.
                        if (Singleton<Data>.Inst.itemData.TryGetValue(Singleton<Warrior>.Inst.otherPlayerData.itemData_Special[i - Singleton<Warrior>.Inst.otherPlayerData.itemData.Length].itemId, out itemData))
                        {
                            SetCashItem(true);
                            this.controller_COP.items[i].gameObject.SetActive(true);
                            this.controller_COP.fieldLv[i].gameObject.SetActive(false);
                            RewardData itemRewardData = new RewardData(EReward.Item, itemData.Id, 1);
                            this.controller_COP.items[i].UpdateWidget(false, itemRewardData, new EventDelegate(ItemHint_OnClick), itemRewardData);
                        }
                        else
                        {
                            SetCashItem(true);
                            this.controller_COP.items[i].gameObject.SetActive(true);
                            this.controller_COP.items[i].UpdateWidget(true, default(ushort), 1, default(ECompare), default(EventDelegate), default(ItemSaveInfo), default(EGear), true, 0);
                            this.controller_COP.fieldLv[i].gameObject.SetActive(true);
                        }
                    }
                }
                break;
            case CheckOtherPlayerTab.Npc:
                // The NPC view leaves the server line unchanged and shows the fly level as +N only
                // when it is above 0.
                this.label_Name.text = Function.GetNpcName(Singleton<Warrior>.Inst.otherPlayerData_Npc.npcId_ForNpc, true);
                this.label_Power.text = Text.Get(101) + Singleton<Warrior>.Inst.otherPlayerData_Npc.power;
                this.label_FlyLevel.text = Singleton<Warrior>.Inst.otherPlayerData_Npc.flyLevel > 0 ? "+" + Singleton<Warrior>.Inst.otherPlayerData_Npc.flyLevel : string.Empty;
                for (int i = 0; i < this.controller_COP.items.Length; i++)
                {
                    if (i < Singleton<Warrior>.Inst.otherPlayerData_Npc.itemData.Length)
                    {
                        ItemData itemData;
                        if (Singleton<Data>.Inst.itemData.TryGetValue(Singleton<Warrior>.Inst.otherPlayerData_Npc.itemData[i].itemId, out itemData))
                        {
                            RewardData itemRewardData = new RewardData(EReward.Item, itemData.Id, 1);
                            int[] triggerInfo = new int[4];
                            for (int j = 0; j < 4; j++)
                            {
                                switch (j)
                                {
                                    case 0:
                                        triggerInfo[j] = 1;//只是做判断用的
                                        break;
                                    case 1:
                                        triggerInfo[j] = itemData.Id;
                                        break;
                                    case 2:
                                        triggerInfo[j] = i;
                                        break;
                                    case 3:
                                        triggerInfo[j] = Singleton<Warrior>.Inst.otherPlayerData_Npc.itemLv[i];
                                        break;
                                }
                            }
                            this.controller_COP.items[i].UpdateWidget(false, itemRewardData, new EventDelegate(ItemHint_OnClick), triggerInfo);
                            this.controller_COP.fieldLv[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            this.controller_COP.items[i].UpdateWidget(true, default(ushort), 1, default(ECompare), default(EventDelegate), default(ItemSaveInfo), default(EGear), true, 0);
                            this.controller_COP.fieldLv[i].gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        // Slots past the NPC's itemData are hidden, along with the decoration
                        // positions.
                        this.controller_COP.items[i].gameObject.SetActive(false);
                        SetCashItem(false);
                    }
                }
                break;
        }
    }
    /// <summary>查看其它玩家 装备切换新数据</summary>
    public ItemSaveData GetNewItemSaveData(ushort itemId, int num)
    {
        // Returns the stored save data for gear slot num of the viewed player.
        return Singleton<Warrior>.Inst.otherPlayerData.itemData[num];
    }
    /// <summary>查看其它玩家 装备切换新数据</summary>
    public ItemSaveData GetNewItemSaveData_Npc(ushort itemId, int num)
    {
        // NPC version of GetNewItemSaveData; it reads otherPlayerData_Npc.
        return Singleton<Warrior>.Inst.otherPlayerData_Npc.itemData[num];
    }
    /// <summary>查看其它玩家 接收数据</summary>
    public void SetRole(Packet packet)
    {
        // Fields are read one after another, so the reads below must keep the order in which the
        // packet was written.
        byte type = packet.Get<byte>();
        switch (type)
        {
            case 0://玩家
                // Type 0 starts a player request, which Player_OnClick sends only when an NPC is
                // currently selected.
                Player_OnClick();
                break;
            case 1://查看玩家数据
                this.otherPlayerServerId = packet.Get<ushort>();
                byte j;
                // Sub-type 0 carries the player's full data; sub-types 1 to 5 carry one NPC's
                // data.
                switch (j = packet.Get<byte>())
                {
                    case 0:
                        {
                            // Shows the window again if it exists but is hidden; this happens only
                            // for player data.
                            if (UIs.GetUI<UICheckOtherPlayer>() != null && !UIs.GetUI<UICheckOtherPlayer>().isVisible)
                                UIs.OpenUI<UICheckOtherPlayer>();
                            tabNum = CheckOtherPlayerTab.Player;
                            Singleton<Warrior>.Inst.otherPlayerData.index = j;
                            Singleton<Warrior>.Inst.otherPlayerData.job = packet.Get<byte>();
                            Singleton<Warrior>.Inst.otherPlayerData.sex = packet.Get<byte>();
                            Singleton<Warrior>.Inst.otherPlayerData.hairstyle = packet.Get<byte>();
                            Singleton<Warrior>.Inst.otherPlayerData.hairColor = packet.Get<byte>();
                            Singleton<Warrior>.Inst.otherPlayerData.playerLv = packet.Get<ushort>();
                            Singleton<Warrior>.Inst.otherPlayerData.power = packet.Get<uint>();
                            Singleton<Warrior>.Inst.otherPlayerData.playerName = packet.Get<string>();
                            // Fixed counts follow: 10 gear levels, 6 gem levels, 10 gear entries,
                            // 6 gems and 4 special item ids, then the NPC list.
                            for (int i = 0; i < 10; i++)
                                Singleton<Warrior>.Inst.otherPlayerData.itemLv[i] = packet.Get<ushort>();
                            for (int i = 0; i < 6; i++)
                                Singleton<Warrior>.Inst.otherPlayerData.gemLv[i] = packet.Get<byte>();
                            for (int i = 0; i < 10; i++)
                                Singleton<Warrior>.Inst.otherPlayerData.itemData[i] = packet.Get<ItemSaveData>();
                            for (int i = 0; i < 6; i++)
                                Singleton<Warrior>.Inst.otherPlayerData.gem[i] = packet.Get<ushort>();
                            for (int i = 0; i < 4; i++)
                                Singleton<Warrior>.Inst.otherPlayerData.itemData_Special[i] = new ItemSaveData(packet.Get<ushort>(), 1, 0);
                            Singleton<Warrior>.Inst.otherPlayerData.enhanceLevel = packet.Get<byte>();
                            // npcNum sets how many NPC entries follow and how many scroll cells
                            // are filled.
                            Singleton<Warrior>.Inst.otherPlayerData.npcNum = packet.Get<byte>();
                            for (int i = 0; i < (int)Singleton<Warrior>.Inst.otherPlayerData.npcNum; i++)
                            {
                                Singleton<Warrior>.Inst.otherPlayerData.npcIndex[i] = packet.Get<byte>();
                                Singleton<Warrior>.Inst.otherPlayerData.npcId[i] = packet.Get<ushort>();
                                Singleton<Warrior>.Inst.otherPlayerData.npcLv[i] = packet.Get<ushort>();
                            }
                            break;
                        }
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        {
                            // The NPC reply carries power, fly level and NPC id, then the same 10
                            // gear levels, 6 gem levels and 10 gear entries as the player reply.
                            // It has no special slots and no NPC list.
                            tabNum = CheckOtherPlayerTab.Npc;
                            Singleton<Warrior>.Inst.otherPlayerData_Npc.power = packet.Get<uint>();
                            Singleton<Warrior>.Inst.otherPlayerData_Npc.flyLevel = packet.Get<byte>();
                            Singleton<Warrior>.Inst.otherPlayerData_Npc.npcId_ForNpc = packet.Get<ushort>();
                            for (int i = 0; i < 10; i++)
                                Singleton<Warrior>.Inst.otherPlayerData_Npc.itemLv[i] = packet.Get<ushort>();
                            for (int i = 0; i < 6; i++)
                                Singleton<Warrior>.Inst.otherPlayerData_Npc.gemLv[i] = packet.Get<byte>();
                            for (int i = 0; i < 10; i++)
                                Singleton<Warrior>.Inst.otherPlayerData_Npc.itemData[i] = packet.Get<ItemSaveData>();
                            break;
                        }
                }
                // For a sub-type outside 0 to 5 no fields are read, and the redraw uses the data
                // already stored.
                UpdateUI();
                break;
            case 2://其他玩家信息未公开
                // Types 2 and 3 only show a centred message; the stored data and tabNum do not
                // change.
                UIs.AddCenterMessage(Text.Get(39174));
                break;
            case 3://其他玩家设置为隐身
                UIs.AddCenterMessage(Text.Get(39175));
                break;
        }
    }
    /// <summary>角色展示</summary>
    private void OpenRole()
    {
        switch (tabNum)
        {
            case CheckOtherPlayerTab.Player:
                // Clothes come from special slot 0; special slot 1 and gear slot 5 supply further
                // item ids for the appearance.
                this.clothesId = Singleton<Warrior>.Inst.otherPlayerData.itemData_Special[0].itemId != 0 ? Singleton<Warrior>.Inst.otherPlayerData.itemData_Special[0].itemId : (ushort)0;
                Appearance appearance = new Appearance(Singleton<Warrior>.Inst.otherPlayerData.hairstyle, Singleton<Warrior>.Inst.otherPlayerData.hairColor, clothesId, Singleton<Warrior>.Inst.otherPlayerData.itemData[5].itemId,
                        Singleton<Warrior>.Inst.otherPlayerData.itemData_Special[1].itemId, Singleton<Warrior>.Inst.otherPlayerData.sex
                        , Singleton<Warrior>.Inst.otherPlayerData.job, Singleton<Warrior>.Inst.otherPlayerData.enhanceLevel);
                CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(0, this.controller_COP.model_Position, appearance, this.controller_COP.model_Texture));
                break;
            case CheckOtherPlayerTab.Npc:
                // The NPC model is built from the NPC id alone.
                Appearance appearanceNpc = new Appearance(0, Singleton<Warrior>.Inst.otherPlayerData_Npc.npcId_ForNpc, false);
                CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(0, this.controller_COP.model_Position, appearanceNpc, this.controller_COP.model_Texture));
                break;
        }
    }
    /// <summary>查看其它玩家信息 界面更新</summary>
    public void UpdateUI()
    {
        // Clears the old render textures before OpenRole starts a new model coroutine. Refresh
        // runs the scroll update again using the current npcNum.
        RenderTextureManager.ClearAll();
        Player_Update();
        scroll_npc.Refresh();
        Gear_Update();
        OpenRole();
    }
    #endregion
    #endregion

    #region Buttons
    /// <summary>其他玩家选中</summary>
    public void Player_OnClick()
    {
        // Skips when the player is already the selection; otherwise it marks the player as
        // selected and then sends type 0.
        if (subTagNum == 0)
            return;
        subTagNum = 0;

        ClientSocket.sendPacket.Clear();//清除包
        ClientSocket.sendPacket.Add(otherPlayerServerId);//添加伺服器id
        ClientSocket.sendPacket.Add((byte)0);//类型
        ClientSocket.sendPacket.Add(roleId);//other的roleid
        ClientSocket.Send((byte)15, (byte)1, ClientSocket.sendPacket, true);//发送

    }
    /// <summary>npc点击选中</summary>
    /// <param name="index">npc的位置 比如第2个npc 则为 2</param>
    public void Npc_OnClick(uint index)
    {
        // index is the cell's data index. That NPC's npcIndex is used both for the repeat check
        // and as the type byte that is sent.
        if (subTagNum == Singleton<Warrior>.Inst.otherPlayerData.npcIndex[index])
            return;
        subTagNum = Singleton<Warrior>.Inst.otherPlayerData.npcIndex[index];
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(otherPlayerServerId);//添加伺服器id
        ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.otherPlayerData.npcIndex[index]);
        ClientSocket.sendPacket.Add(roleId);//other的roleid
        ClientSocket.Send(15, 1, ClientSocket.sendPacket, true);
    }
    /// <summary>附魔Item按键点击时</summary>
    public void ItemHint_OnClick()
    {
        // The current trigger must carry an int[] from a gear slot or a RewardData from an extra
        // slot; anything else is ignored.
        if (null == UIEventTrigger.current)
            return;
        if (null == UIEventTrigger.current.triggerInfo)
            return;
        if (!(UIEventTrigger.current.triggerInfo is int[]) && !(UIEventTrigger.current.triggerInfo is RewardData))
            return;
        if (UIEventTrigger.current.triggerInfo is int[])
        {
            int[] triggerInfo = (int[])UIEventTrigger.current.triggerInfo;
            // Decodes the array built in Gear_Update. gearKind is the slot index plus one; for
            // example, slot 5 gives EGear value 6.
            ushort itemLv = (ushort)triggerInfo[3];
            switch (triggerInfo[0])
            {
                // Source 0 reads the player's save data and source 1 reads the NPC's; the other
                // hint fields are the same for both.
                case 0://玩家查看
                    UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> 
                    {
                        { "itemSaveData", GetNewItemSaveData((ushort)triggerInfo[1], triggerInfo[2]) },
                        { "warriorIndex", (ushort)subTagNum },
                        { "gearLv", itemLv },
                        {"hintFrom",EHintFrom.OtherPlayer },
                        { "gearKind", (EGear)(byte)(triggerInfo[2] + 1) }
                    } });
                    break;
                case 1://NPC查看
                    UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> 
                    {
                        { "itemSaveData", GetNewItemSaveData_Npc((ushort)triggerInfo[1], triggerInfo[2]) },
                        { "warriorIndex", (ushort)subTagNum },
                        { "gearLv", itemLv },
                        { "hintFrom",EHintFrom.OtherPlayer},
                        { "gearKind", (EGear)(byte)(triggerInfo[2] + 1) }
                    } });
                    break;
            }
        }

        // A RewardData from an extra slot opens the hint with the reward only.
        if (UIEventTrigger.current.triggerInfo is RewardData)
        {
            RewardData rewardData = (RewardData)UIEventTrigger.current.triggerInfo;
            UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> 
            {
                { "rewardData", rewardData }
            }});
        }
    }
    /// <summary>装饰品显示</summary>
    void SetCashItem(bool value)
    {
        // The two decoration slot positions are always shown or hidden together.
        cash_ClothesPos.SetActive(value);
        cash_WeaponPos.SetActive(value);
    }
    #region Default
    /// <summary>设置玩家的其它装备的id</summary>
    public void SetRoleId(uint role_id)
    {
        roleId = role_id;
    }
    /// <summary>模特关闭后清空信息</summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        // Resets the selection to the player and clears the rendered model, so the next open
        // starts from the player.
        subTagNum = 0;
        RenderTextureManager.ClearAll();
        return base.OnCloseUI(paramList);
    }
    /// <summary>关闭界面</summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UICheckOtherPlayer>();
    }
    #endregion
    #endregion
}
