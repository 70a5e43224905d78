/*
 * Runs a chat window with six channel tabs, plus an emoji picker and a bag-item picker. The
 * message list, the emoji grid and the item grid are each driven by a UIScrollController: its init
 * callback caches the widgets for every slot, and its update callback fills one slot from a data
 * index. OnLoadComplete wires those callbacks, and OnOpenUI resets the inputs, closes both
 * pickers, picks a channel and rebuilds the item list. currentChannel is the shared state that
 * message rendering, tab colours, unread counters and sending all branch on. Sending builds
 * ClientSocket.sendPacket from the channel byte, channel-specific fields, the text and an optional
 * attached item; world chat goes through a confirmation callback that calls Send_OnClick again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIChat : UIController
{
    private const byte itemPerRow = 5;//每行数量
    private const byte itemPerColumn = 4;//每列数量
    /// <summary>
    /// Each slot of the item scroll holds one whole page of 5 × 4 = 20 widgets, laid out itemPerRow
    /// to a row.
    /// </summary>
    private const byte itemPerPage = itemPerRow * itemPerColumn;//单页数量
    /// <summary>
    /// Each channel has a tab label and tab sprite; UpdateChannel recolours them together and
    /// UpdateTag rewrites the label text.
    /// </summary>
    public UILabel label_System;
    public UILabel label_World;
    public UILabel label_Whisper;
    public UILabel label_Team;
    public UILabel label_Guild;
    public UILabel label_Dungeon;
    public UISprite sprite_System;
    public UISprite sprite_World;
    public UISprite sprite_Whisper;
    public UISprite sprite_Team;
    public UISprite sprite_Guild;
    public UISprite sprite_Dungeon;
    public UISprite sprite_InputBG;
    /// <summary>
    /// Holds the recent whisper target names; Send_OnClick keeps at most three here, and
    /// Name_OnChange copies a picked one into input_Name.
    /// </summary>
    public UIPopupList popupList_Name;
    public UIInput input_Name;
    public UIInput input_Message;
    public UIScrollView scrollView_Message;
    public UIScrollController scrollController;
    /// <summary>
    /// Chooses which Role message list ScrollController_OnUpdate reads and which tab is
    /// highlighted; OnOpenUI replaces it only when given a first parameter, otherwise the last
    /// channel is kept.
    /// </summary>
    public EChannel currentChannel = EChannel.World;//当前频道
    /// <summary>
    /// Item picked in the item panel; Choose_OnClick appends its name to the message, and
    /// Send_OnClick attaches it only when its itemId is found in itemData, then resets it.
    /// </summary>
    private ItemSaveData chooseItem;//选中的物品
    /// <summary>
    /// Cached widget references for one recycled chat bubble, so slot updates avoid finding
    /// children by name each time.
    /// </summary>
    private class ChatItem
    {
        public UIEventTrigger eventTrigger;
        public UISprite sprite_BG;
        public UISprite sprite_Tail_Right;
        public UISprite sprite_Tail_Left;
        public UILabel label_Name;
        public UILabel label_Message;
        public UIEventTrigger eventTrigger_Message;
    }
    /// <summary>
    /// Indexed [lineIndex, itemIndex] to match the GameObject grid the scroll controller hands to
    /// its callbacks.
    /// </summary>
    private ChatItem[,] chatItems;
    /// <summary>
    /// Finds each bubble's children by name once; Sprite_BG and Label_Message each supply two
    /// components, an event trigger and the visible widget.
    /// </summary>
    private void ScrollController_OnInit(GameObject[,] items)//回收的时候只会调用一次
    {
        chatItems = new ChatItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                chatItems[i, j] = new ChatItem();
                chatItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                chatItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                chatItems[i, j].sprite_Tail_Right = items[i, j].transform.FindChild("Sprite_Tail_Right").GetComponent<UISprite>();
                chatItems[i, j].sprite_Tail_Left = items[i, j].transform.FindChild("Sprite_Tail_Left").GetComponent<UISprite>();
                chatItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                chatItems[i, j].label_Message = items[i, j].transform.FindChild("Label_Message").GetComponent<UILabel>();
                chatItems[i, j].eventTrigger_Message = items[i, j].transform.FindChild("Label_Message").GetComponent<UIEventTrigger>();
            }
        }
    }
    /// <summary>
    /// Fills the bubble at [lineIndex, itemIndex] with entry dataIndex of the current channel,
    /// returning false when the list is null or the index is negative or past its end. Indices are
    /// reversed, so dataIndex 0 shows the list's last element: with 10 system messages, dataIndex 0
    /// reads element 9 and dataIndex 9 reads element 0.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        ChatData chatData;
        switch (currentChannel)
        {
            case EChannel.System:
                if (Singleton<Role>.Inst.systemMessage == null || dataIndex < 0 ||
                    dataIndex >= Singleton<Role>.Inst.systemMessage.Count)
                {
                    return false;
                }
                dataIndex = Singleton<Role>.Inst.systemMessage.Count - (dataIndex + 1);
                chatData = Singleton<Role>.Inst.systemMessage[dataIndex];
                break;
            case EChannel.World:
                if (Singleton<Role>.Inst.worldMessage == null || dataIndex < 0 ||
                    dataIndex >= Singleton<Role>.Inst.worldMessage.Count)
                {
                    return false;
                }
                dataIndex = Singleton<Role>.Inst.worldMessage.Count - (dataIndex + 1);
                chatData = Singleton<Role>.Inst.worldMessage[dataIndex];
                break;
            case EChannel.Whisper:
                if (Singleton<Role>.Inst.whisperMessage == null || dataIndex < 0 ||
                    dataIndex >= Singleton<Role>.Inst.whisperMessage.Count)
                {
                    return false;
                }
                dataIndex = Singleton<Role>.Inst.whisperMessage.Count - (dataIndex + 1);
                chatData = Singleton<Role>.Inst.whisperMessage[dataIndex];
                break;
            case EChannel.Team:
                if (Singleton<Role>.Inst.teamMessage == null || dataIndex < 0 ||
                    dataIndex >= Singleton<Role>.Inst.teamMessage.Count)
                {
                    return false;
                }
                dataIndex = Singleton<Role>.Inst.teamMessage.Count - (dataIndex + 1);
                chatData = Singleton<Role>.Inst.teamMessage[dataIndex];
                break;
            case EChannel.Guild:
                if (Singleton<Role>.Inst.guildMessage == null || dataIndex < 0 ||
                    dataIndex >= Singleton<Role>.Inst.guildMessage.Count)
                {
                    return false;
                }
                dataIndex = Singleton<Role>.Inst.guildMessage.Count - (dataIndex + 1);
                chatData = Singleton<Role>.Inst.guildMessage[dataIndex];
                break;
            case EChannel.Dungeon:
                if (Singleton<Role>.Inst.dungeonMessage == null || dataIndex < 0 ||
                    dataIndex >= Singleton<Role>.Inst.dungeonMessage.Count)
                {
                    return false;
                }
                dataIndex = Singleton<Role>.Inst.dungeonMessage.Count - (dataIndex + 1);
                chatData = Singleton<Role>.Inst.dungeonMessage[dataIndex];
                break;
            // Any other channel value has no list and yields no data.
            default:
                return false;
        }

        // The name line is prefix + channelName + headText; headText defaults to a colon, and
        // prefix and channelName stay empty unless a case sets them.
        string prefix = string.Empty, channelName = string.Empty, headText = ":";
        switch (currentChannel)
        {
            case EChannel.System:
                prefix = "[" + Text.Get(52818) + "]";
                break;
            case EChannel.World:
                prefix = "[" + Text.Get(52813) + "]";
                // A leading space separates the bracketed channel tag from the sender's name; with
                // no name the label shows only the tag and the colon.
                channelName = string.IsNullOrEmpty(chatData.roleName) ? string.Empty : " " + chatData.roleName;
                break;
            case EChannel.Whisper:
                // Whisper lines have no tag. A roleId of 0 shows roleName as is with no colon;
                // otherwise one of two format strings is chosen by whether the sender is the local
                // role, and roleName fills its placeholder.
                if (chatData.roleId == 0)
                {
                    channelName = chatData.roleName;
                    headText = string.Empty;
                }
                else
                {
                    channelName = string.Format(chatData.roleId == Singleton<Role>.Inst.roleId ? Text.Get(616) : Text.Get(50969), chatData.roleName);
                }
                break;
            case EChannel.Team:
                prefix = "[" + Text.Get(52814) + "]";
                channelName = string.IsNullOrEmpty(chatData.roleName) ? string.Empty : " " + chatData.roleName;
                break;
            case EChannel.Guild:
                prefix = "[" + Text.Get(52815) + "]";
                // Guild lines add a hyphen and a localized suffix when the Guild singleton reports
                // the sender as boss or as second boss; the boss check runs first.
                if (Singleton<Guild>.Inst.IsBoss(chatData.roleId))
                {
                    channelName = string.IsNullOrEmpty(chatData.roleName) ? string.Empty : " " + chatData.roleName + "-" + Text.Get(50017);
                }
                else if (Singleton<Guild>.Inst.IsSecBoss(chatData.roleId))
                {
                    channelName = string.IsNullOrEmpty(chatData.roleName) ? string.Empty : " " + chatData.roleName + "-" + Text.Get(50062);
                }
                else
                {
                    channelName = string.IsNullOrEmpty(chatData.roleName) ? string.Empty : " " + chatData.roleName;
                }
                break;
            case EChannel.Dungeon:
                prefix = "[" + Text.Get(52817) + "]";
                channelName = string.IsNullOrEmpty(chatData.roleName) ? string.Empty : " " + chatData.roleName;
                break;
        }
        // Both triggers carry the ChatData; Name_OnClick and Message_OnClick read a ChatData back
        // from UIEventTrigger.current.triggerInfo. Messages whose roleId equals the local roleId
        // get the second bubble sprite and the right tail, all others the first sprite and the
        // left tail.
        chatItems[lineIndex, itemIndex].eventTrigger.triggerInfo = chatData;
        chatItems[lineIndex, itemIndex].sprite_BG.spriteName = chatData.roleId == Singleton<Role>.Inst.roleId ? "talk_bubble_base02" : "talk_bubble_base01";
        chatItems[lineIndex, itemIndex].sprite_Tail_Right.gameObject.SetActive(chatData.roleId == Singleton<Role>.Inst.roleId);
        chatItems[lineIndex, itemIndex].sprite_Tail_Left.gameObject.SetActive(chatData.roleId != Singleton<Role>.Inst.roleId);
        chatItems[lineIndex, itemIndex].label_Name.text = prefix + channelName + headText;
        chatItems[lineIndex, itemIndex].label_Message.text = chatData.message;
        chatItems[lineIndex, itemIndex].eventTrigger_Message.triggerInfo = chatData;
        return true;
    }
    public UIPanel panel_Emoji;
    public UIScrollView scrollView_Emoji;
    public UIScrollController scrollController_Emoji;
    private UISpriteAnimation[,] emojiItems;
    /// <summary>
    /// Caches the UISpriteAnimation under each emoji slot.
    /// </summary>
    private void ScrollController_Emoji_OnInit(GameObject[,] items)//回收的时候只会调用一次
    {
        emojiItems = new UISpriteAnimation[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                emojiItems[i, j] = items[i, j].transform.FindChild("Sprite_Emoji").GetComponent<UISpriteAnimation>();
            }
        }
    }
    /// <summary>
    /// emojiData is keyed from 1, so dataIndex 0 shows emoji 1 and the first missing key ends the
    /// grid. Only namePrefix changes per slot, and ChooseEmoji_OnClick later reads it back into an
    /// [img=...] tag.
    /// </summary>
    private bool ScrollController_Emoji_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (!Singleton<Data>.Inst.emojiData.ContainsKey(dataIndex + 1))
        {
            return false;
        }
        emojiItems[lineIndex, itemIndex].namePrefix = Singleton<Data>.Inst.emojiData[dataIndex + 1].name;
        return true;
    }
    public UIPanel panel_Item;
    public UISprite sprite_Item;
    public UISprite sprite_Choose;
    public UIScrollController scrollController_Item;
    /// <summary>
    /// One scroll slot is a whole page of itemPerPage widgets rather than a single item.
    /// </summary>
    private class BagItem
    {
        public UIItemController[] itemWidgets = new UIItemController[UIChat.itemPerPage];
    }
    private BagItem[,] bagItems;
    /// <summary>
    /// The prefab holds one ItemWidget; the other 19 are cloned from it under the same parent and
    /// scale. Then every widget, the first included, is offset from the first one's position on a
    /// 74-unit grid. For k = 7, the column is 7 % 5 = 2 and the row is 7 / 5 = 1, giving an offset
    /// of (148, -74, 0).
    /// </summary>
    private void ScrollController_Item_OnInit(GameObject[,] items)//回收的时候只会调用一次
    {
        bagItems = new BagItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                bagItems[i, j] = new BagItem();
                for (int k = 0; k < bagItems[i, j].itemWidgets.Length; k++)
                {
                    if (k == 0)
                    {
                        bagItems[i, j].itemWidgets[k] = items[i, j].transform.FindChild("ItemWidget").GetComponent<UIItemController>();
                    }
                    else
                    {
                        GameObject go = UnityEngine.Object.Instantiate(bagItems[i, j].itemWidgets[0].gameObject) as GameObject;
                        go.transform.parent = bagItems[i, j].itemWidgets[0].transform.parent;
                        go.transform.localScale = bagItems[i, j].itemWidgets[0].transform.localScale;
                        bagItems[i, j].itemWidgets[k] = go.GetComponent<UIItemController>();
                    }
                    bagItems[i, j].itemWidgets[k].transform.localPosition = bagItems[i, j].itemWidgets[0].transform.localPosition + new Vector3(74 * (k % itemPerRow), -74 * Mathf.FloorToInt(k / itemPerRow), 0);
                }
            }
        }
    }
    /// <summary>
    /// Flattened, sorted entries of the bag or the gem bags, rebuilt by UpdateBagData;
    /// ScrollController_Item_OnUpdate indexes it by page and position.
    /// </summary>
    private List<ItemSaveInfo> itemSaveInfoList = new List<ItemSaveInfo>();
    /// <summary>
    /// Chooses between the normal bag and the gem bags, both when the list is built and when items
    /// are looked up.
    /// </summary>
    private bool showGemBag;
    /// <summary>
    /// Widget i of page dataIndex shows list entry dataIndex × 20 + i. For the normal bag, the page
    /// count is the larger of bagLimit and the item count, rounded up to whole pages: bagLimit 45
    /// gives 45 / 20 = 2 plus one for the remainder 5, so 3 pages, and dataIndex 3 returns false.
    /// </summary>
    private bool ScrollController_Item_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (!showGemBag)
        {
            int length = Mathf.Max(Singleton<Bag>.Inst.bagLimit, Singleton<Bag>.Inst.GetBagItemCount());
            int count = Mathf.FloorToInt(length / itemPerPage) + (length % itemPerPage > 0 ? 1 : 0);
            if (dataIndex < 0 || dataIndex >= count)
            {
                return false;
            }
            for (int i = 0; i < bagItems[lineIndex, itemIndex].itemWidgets.Length; i++)
            {
                int index = dataIndex * itemPerPage + i;
                // Each widget ends in one of three states: a real item with ChooseItem_OnClick and
                // its ItemSaveInfo; a slot at or past bagLimit, passed true as the first argument;
                // or an empty slot. An entry whose itemId is missing from itemData falls through
                // to empty. With 30 entries and bagLimit 45, index 32 is empty and index 45 takes
                // the true state.
                if (index < itemSaveInfoList.Count)
                {
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfoList[index].bagIndex, itemSaveInfoList[index].itemIndex);
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, itemSaveInfoList[index].stackCount, ECompare.Null, new EventDelegate(ChooseItem_OnClick), itemSaveInfoList[index]);
                        continue;
                    }
                }
                else if (index >= Singleton<Bag>.Inst.bagLimit)
                {
                    bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(true, 0, 1, ECompare.Null, null, null);
                    continue;
                }
                bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, 0, 1, ECompare.Null, null, null);
            }
        }
        else
        {
            // The gem branch reads entries through GetGemBagItem, applies the same three widget
            // states and returns true for every dataIndex.
            for (int i = 0; i < bagItems[lineIndex, itemIndex].itemWidgets.Length; i++)
            {
                int index = dataIndex * itemPerPage + i;
                if (index < itemSaveInfoList.Count)
                {
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetGemBagItem(itemSaveInfoList[index].bagIndex, itemSaveInfoList[index].itemIndex);
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, itemSaveInfoList[index].stackCount, ECompare.Null, new EventDelegate(ChooseItem_OnClick), itemSaveInfoList[index]);
                        continue;
                    }
                }
                else if (index >= Singleton<Bag>.Inst.bagLimit)
                {
                    bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(true, 0, 1, ECompare.Null, null, null);
                    continue;
                }
                bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, 0, 1, ECompare.Null, null, null);
            }
        }
        return true;
    }
    /// <summary>
    /// Each controller gets its callbacks before its Initialize call, so the init callback that
    /// fills chatItems, emojiItems or bagItems is already in place. The whisper name history starts
    /// empty on every load.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();

        scrollController_Emoji.OnInitializeEnd = ScrollController_Emoji_OnInit;
        scrollController_Emoji.OnItemUpdate = ScrollController_Emoji_OnUpdate;
        scrollController_Emoji.Initialize();

        scrollController_Item.OnInitializeEnd = ScrollController_Item_OnInit;
        scrollController_Item.OnItemUpdate = ScrollController_Item_OnUpdate;
        scrollController_Item.Initialize();
        popupList_Name.Clear();
    }
    /// <summary>
    /// paramList[0], when present, is cast to EChannel and paramList[1] to string for the whisper
    /// target; an argument of any other type makes the cast throw. The system-channel chat tip is
    /// cleared on every open.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        Singleton<Role>.Inst.SetChatTip(false, EChannel.System);

        currentChannel = paramList.Length >= 1 ? (EChannel)paramList[0] : currentChannel;
        input_Name.value = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
        input_Message.value = string.Empty;
        // Drops any item chosen before the window was last closed.
        chooseItem = default(ItemSaveData);

        ItemCancel_OnClick();
        EmojiCancel_OnClick();

        // Resets the message list to its first entry and zeroes the current channel's unread
        // counter before base.OnOpenUI runs.
        UpdateChannel(true);
        UpdateBagData();

        base.OnOpenUI(callByPrevius, paramList);

        scrollView_Message.UpdatePosition();//不知道为什么反复打开界面滚动条和缓存的数据会出现错位
    }
    /// <summary>
    /// Only the whisper channel shows the name input and its history popup, and there the message
    /// input shrinks from 770 to 570 wide. The input background is hidden for System and Dungeon,
    /// the two channels from which Send_OnClick returns without sending.
    /// </summary>
    public void UpdateChannel(bool updateToTop = true)
    {
        popupList_Name.gameObject.SetActive(currentChannel == EChannel.Whisper);
        input_Name.gameObject.SetActive(currentChannel == EChannel.Whisper);
        input_Message.GetComponent<UISprite>().width = currentChannel == EChannel.Whisper ? 570 : 770;

        sprite_System.color = currentChannel == EChannel.System ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_System.color = currentChannel == EChannel.System ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_World.color = currentChannel == EChannel.World ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_World.color = currentChannel == EChannel.World ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_Whisper.color = currentChannel == EChannel.Whisper ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_Whisper.color = currentChannel == EChannel.Whisper ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_Team.color = currentChannel == EChannel.Team ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_Team.color = currentChannel == EChannel.Team ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_Guild.color = currentChannel == EChannel.Guild ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_Guild.color = currentChannel == EChannel.Guild ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_Dungeon.color = currentChannel == EChannel.Dungeon ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        label_Dungeon.color = currentChannel == EChannel.Dungeon ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

        sprite_InputBG.gameObject.SetActive(!GUtil.In(currentChannel, EChannel.System, EChannel.Dungeon));

        // true jumps back to dataIndex 0, which is the list's last element because of the reversed
        // indexing; false refreshes the visible slots in place.
        if (updateToTop)
        {
            scrollController.UpdateTo(0, 0);//正常情况下只有从顶部往底部滑动才进position_Changed
        }
        else
        {
            scrollController.Refresh();
        }
        scrollView_Message.UpdatePosition();
        UpdateTag();
    }
    /// <summary>
    /// Zeroes the unread count of the channel being viewed, then rewrites every tab label as its
    /// base text, plus the count formatted through one shared format string when that count is
    /// above zero.
    /// </summary>
    public void UpdateTag()
    {
        switch (currentChannel)
        {
            case EChannel.System:
                Singleton<Role>.Inst.systemMessageCount = 0;
                break;
            case EChannel.World:
                Singleton<Role>.Inst.worldMessageCount = 0;
                break;
            case EChannel.Whisper:
                Singleton<Role>.Inst.whisperMessageCount = 0;
                break;
            case EChannel.Team:
                Singleton<Role>.Inst.teamMessageCount = 0;
                break;
            case EChannel.Guild:
                Singleton<Role>.Inst.guildMessageCount = 0;
                break;
            case EChannel.Dungeon:
                Singleton<Role>.Inst.dungeonMessageCount = 0;
                break;
        }

        label_System.text = Text.Get(597) + (Singleton<Role>.Inst.systemMessageCount > 0 ? string.Format(Text.Get(52278), Singleton<Role>.Inst.systemMessageCount) : string.Empty);
        label_World.text = Text.Get(605) + (Singleton<Role>.Inst.worldMessageCount > 0 ? string.Format(Text.Get(52278), Singleton<Role>.Inst.worldMessageCount) : string.Empty);
        label_Whisper.text = Text.Get(606) + (Singleton<Role>.Inst.whisperMessageCount > 0 ? string.Format(Text.Get(52278), Singleton<Role>.Inst.whisperMessageCount) : string.Empty);
        label_Team.text = Text.Get(651) + (Singleton<Role>.Inst.teamMessageCount > 0 ? string.Format(Text.Get(52278), Singleton<Role>.Inst.teamMessageCount) : string.Empty);
        label_Guild.text = Text.Get(705) + (Singleton<Role>.Inst.guildMessageCount > 0 ? string.Format(Text.Get(52278), Singleton<Role>.Inst.guildMessageCount) : string.Empty);
        label_Dungeon.text = Text.Get(451) + (Singleton<Role>.Inst.dungeonMessageCount > 0 ? string.Format(Text.Get(52278), Singleton<Role>.Inst.dungeonMessageCount) : string.Empty);
    }
    /// <summary>
    /// Clicking the active tab again does nothing; switching tabs calls UpdateChannel with its
    /// default, so the new channel opens at its first entry.
    /// </summary>
    public void System_OnClick()
    {
        if (currentChannel == EChannel.System)
        {
            return;
        }
        currentChannel = EChannel.System;
        UpdateChannel();
    }
    public void World_OnClick()
    {
        if (currentChannel == EChannel.World)
        {
            return;
        }
        currentChannel = EChannel.World;
        UpdateChannel();
    }
    public void Whisper_OnClick()
    {
        if (currentChannel == EChannel.Whisper)
        {
            return;
        }
        currentChannel = EChannel.Whisper;
        UpdateChannel();
    }
    public void Team_OnClick()
    {
        if (currentChannel == EChannel.Team)
        {
            return;
        }
        currentChannel = EChannel.Team;
        UpdateChannel();
    }
    public void Guild_OnClick()
    {
        if (currentChannel == EChannel.Guild)
        {
            return;
        }
        currentChannel = EChannel.Guild;
        UpdateChannel();
    }
    public void Dungeon_OnClick()
    {
        if (currentChannel == EChannel.Dungeon)
        {
            return;
        }
        currentChannel = EChannel.Dungeon;
        UpdateChannel();
    }
    /// <summary>
    /// The normal bag contributes every slot of every bag with its stackCount. In the gem bags the
    /// inner key is the item id and the value the count, so ids missing from itemData and zero
    /// counts are skipped, and the EGemBag key is narrowed to byte. The list is then sorted with
    /// UIWarrior.SortItemList and the item scroll returns to page 0.
    /// </summary>
    public void UpdateBagData()
    {
        itemSaveInfoList.Clear();

        if (!showGemBag)
        {
            foreach (byte bagIndex in Singleton<Bag>.Inst.bags.Keys)
            {
                foreach (byte itemIndex in Singleton<Bag>.Inst.bags[bagIndex].Keys)
                {
                    itemSaveInfoList.Add(new ItemSaveInfo(bagIndex, itemIndex, Singleton<Bag>.Inst.bags[bagIndex][itemIndex].stackCount));
                }
            }
        }
        else
        {
            foreach (EGemBag bagIndex in Singleton<Bag>.Inst.gemBags.Keys)
            {
                foreach (ushort itemIndex in Singleton<Bag>.Inst.gemBags[bagIndex].Keys)
                {
                    if (!Singleton<Data>.Inst.itemData.ContainsKey(itemIndex))
                    {
                        continue;
                    }
                    if (Singleton<Bag>.Inst.gemBags[bagIndex][itemIndex] == 0)
                    {
                        continue;
                    }
                    itemSaveInfoList.Add(new ItemSaveInfo((byte)bagIndex, itemIndex, Singleton<Bag>.Inst.gemBags[bagIndex][itemIndex]));
                }
            }
        }
        itemSaveInfoList.Sort(UIWarrior.SortItemList);
        scrollController_Item.UpdateTo(0, 0);//正常情况下只有从顶部往底部滑动才进position_Changed
    }
    /// <summary>
    /// Refuses to toggle the picker while the chosen item's name is still in the message, and shows
    /// a centre message instead. Otherwise the selection marker is hidden and moved back under
    /// panel_Item from the widget that ChooseItem_OnClick placed it on.
    /// </summary>
    public void Item_OnClick()
    {
        string name = chooseItem.name;
        if (!string.IsNullOrEmpty(name) && input_Message.value.Contains(name))
        {
            UIs.AddCenterMessage(Text.Get(965));
            return;
        }

        sprite_Choose.gameObject.SetActive(false);
        sprite_Choose.transform.parent = panel_Item.transform;

        panel_Item.gameObject.SetActive(!panel_Item.gameObject.activeSelf);
        if (panel_Item.gameObject.activeSelf)
        {
            scrollController_Item.UpdateTo(0, 0);//正常情况下只有从顶部往底部滑动才进position_Changed
        }
    }
    /// <summary>
    /// The clicked trigger's triggerInfo must be an ItemSaveInfo, as ScrollController_Item_OnUpdate
    /// passes it to UpdateWidget. The item is read again from the same bag kind the list was built
    /// from, stored as chooseItem, marked by parenting sprite_Choose to the clicked widget at its
    /// origin, and shown in a UIItemHint.
    /// </summary>
    public void ChooseItem_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
        {
            return;
        }
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        ItemSaveData itemSaveData;
        if (showGemBag)
        {
            itemSaveData = Singleton<Bag>.Inst.GetGemBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
        }
        else
        {
            itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
        }
        if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
        {
            return;
        }
        chooseItem = itemSaveData;
        sprite_Choose.transform.parent = UIEventTrigger.current.transform;
        sprite_Choose.transform.localPosition = Vector3.zero;
        sprite_Choose.gameObject.SetActive(true);
        UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object>() { { "itemSaveData", itemSaveData } } });
    }
    /// <summary>
    /// Appends the chosen item's name to the message; while that name stays in the text,
    /// Message_OnChange greys sprite_Item and Item_OnClick will not reopen the picker.
    /// </summary>
    public void Choose_OnClick()
    {
        input_Message.value += chooseItem.name;
        panel_Item.gameObject.SetActive(false);
    }
    public void Emoji_OnClick()
    {
        // Toggles the emoji panel; only opening it resets the grid to its first row.
        panel_Emoji.gameObject.SetActive(!panel_Emoji.gameObject.activeSelf);
        if (panel_Emoji.gameObject.activeSelf)
        {
            scrollController_Emoji.UpdateTo(0, 0);//正常情况下只有从顶部往底部滑动才进position_Changed
            scrollView_Emoji.UpdatePosition();//首次点开面板发现面板没有更新，立刻调用则正常
        }
    }
    /// <summary>
    /// Inserts an [img=prefix] tag built from the clicked slot's animation prefix, then calls
    /// Emoji_OnClick, which closes the panel because it is open.
    /// </summary>
    public void ChooseEmoji_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        UISpriteAnimation sprite_Emoji = UIEventTrigger.current.GetComponent<UISpriteAnimation>();
        if (sprite_Emoji == null)
        {
            return;
        }
        input_Message.value += string.Format("[img={0}]", sprite_Emoji.namePrefix);
        Emoji_OnClick();
    }
    public void ItemCancel_OnClick()
    {
        panel_Item.gameObject.SetActive(false);
    }
    public void EmojiCancel_OnClick()
    {
        panel_Emoji.gameObject.SetActive(false);
    }
    /// <summary>
    /// Copies a name picked in the history popup into the whisper target, ignoring an empty popup
    /// or an empty selection.
    /// </summary>
    public void Name_OnChange()
    {
        if (popupList_Name.items.Count == 0)
        {
            return;
        }
        if (UIPopupList.current == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(UIPopupList.current.value))
        {
            return;
        }
        input_Name.value = UIPopupList.current.value;
    }
    /// <summary>
    /// Packet layout: the channel byte; for whisper, the target's role id and name; then the
    /// message text, a bool for an attached item, and the item itself when that bool is true. Empty
    /// text never reaches the packet.
    /// </summary>
    public void Send_OnClick(bool isChecked = false)
    {
        if (string.IsNullOrEmpty(input_Message.value))
        {
            return;
        }
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)currentChannel);
        switch (currentChannel)
        {
            case EChannel.System:
                return;
            case EChannel.World:
                // World chat needs level 10. The first pass (isChecked false) never sends
                // directly: it opens a confirmation box, or, when worldChennelCheck is off, calls
                // WorldChatCheckCallback with True, and that callback calls back in with isChecked
                // true.
                if (Singleton<Role>.Inst.roleData.level < 10)
                {
                    UIs.AddCenterMessage(Text.Get(608));
                    return;
                }
                if (!isChecked)
                {
                    if (Singleton<Setting>.Inst.worldChennelCheck)
                    {
                        UIs.OpenWaitUI<UICheckBox>(Text.Get(605), string.Format(Text.Get(607), (byte)100), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(WorldChatCheckCallback), null, Text.Get(52294), true);
                    }
                    else
                    {
                        WorldChatCheckCallback(UICheckBox.ECheckResult.True, null, false);
                    }
                    return;
                }
                break;
            case EChannel.Whisper:
                // The pattern allows CJK ideographs in U+4E00–U+9FA5, ASCII letters, digits and
                // underscore, and 4 and 14 are passed to TextChecker with it. Whispering the local
                // role's own name returns without a message.
                if (!TextChecker.Check(input_Name.value, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$", 4, 14))
                {
                    UIs.AddCenterMessage(Text.Get(889));
                    return;
                }
                if (input_Name.value.Equals(Singleton<Role>.Inst.appearanceData.name))
                {
                    return;
                }
                // Keeps up to three recent names: removing the target first moves a repeat to the
                // end, then the oldest goes if three remain. Sending to B from [A,B,C] gives
                // [A,C,B]; sending to D gives [B,C,D].
                popupList_Name.items.Remove(input_Name.value);
                if (popupList_Name.items.Count >= 3)
                {
                    popupList_Name.items.RemoveAt(0);
                }
                popupList_Name.AddItem(input_Name.value);
                ClientSocket.sendPacket.Add(Singleton<Social>.Inst.GetRoleId(input_Name.value));
                ClientSocket.sendPacket.Add(input_Name.value);
                break;
            case EChannel.Team:
                break;
            case EChannel.Guild:
                if (!Singleton<Guild>.Inst.haveGuild)
                {
                    UIs.AddCenterMessage(Text.Get(50973));
                    return;
                }
                break;
            case EChannel.Dungeon:
                return;
            default:
                return;
        }
        ClientSocket.sendPacket.Add(input_Message.value);
        // The attachment is sent only when chooseItem's itemId is found in itemData; otherwise
        // only the false flag follows the text.
        if (Singleton<Data>.Inst.itemData.ContainsKey(chooseItem.itemId))
        {
            ClientSocket.sendPacket.Add(true);
            ClientSocket.sendPacket.Add(chooseItem);
        }
        else
        {
            ClientSocket.sendPacket.Add(false);
        }
        ClientSocket.Send((byte)ECommand.Chat, (byte)EChat.SendInfo, ClientSocket.sendPacket, false);
        // Clears both the text and the attachment after a send, so the next message starts without
        // either.
        input_Message.value = string.Empty;
        chooseItem = default(ItemSaveData);
    }
    /// <summary>
    /// Closes the box whatever the answer; only True with at least 100 money goes on. A true
    /// extraCheck sets worldChennelCheck to false, so later world sends skip the box.
    /// </summary>
    private void WorldChatCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.True)
        {
            return;
        }
        if (Singleton<Role>.Inst.roleData.money < 100)
        {
            UIs.AddCenterMessage(Text.Get(914));
            return;
        }
        if (extraCheck)
        {
            Singleton<Setting>.Inst.worldChennelCheck = false;
        }
        Send_OnClick(true);//第二次发送绕过vip额外收费
    }
    /// <summary>
    /// Opens a player hint for the sender of the clicked bubble; messages with roleId 0 and the
    /// local role's own messages are ignored.
    /// </summary>
    public void Name_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is ChatData))
        {
            return;
        }
        ChatData chatData = (ChatData)UIEventTrigger.current.triggerInfo;
        if (chatData.roleId == 0 || chatData.roleId == Singleton<Role>.Inst.roleId)
        {
            return;
        }
        UIs.OpenUI<UIPlayerHint>(chatData.roleId, chatData.roleName);
    }
    /// <summary>
    /// Greys the item button while the chosen item's name appears in the message, and sets it white
    /// otherwise.
    /// </summary>
    public void Message_OnChange()
    {
        string name = chooseItem.name;
        sprite_Item.color = !string.IsNullOrEmpty(name) && input_Message.value.Contains(name) ? Color.gray : Color.white;
    }
    /// <summary>
    /// Reads the link under the last UICamera hit point in the clicked label. "Item" opens a hint
    /// for the item stored on that ChatData, and "Team" tries to join the team it advertises; any
    /// other link is ignored.
    /// </summary>
    public void Message_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if (!(UIEventTrigger.current.triggerInfo is ChatData))
        {
            return;
        }
        ChatData chatData = (ChatData)UIEventTrigger.current.triggerInfo;
        UILabel label_Message = UIEventTrigger.current.GetComponent<UILabel>();
        if (label_Message == null)
        {
            return;
        }
        string url = label_Message.GetUrlAtPosition(UICamera.lastHit.point);
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        switch (url)
        {
            case "Item":
                if (!Singleton<Data>.Inst.itemData.ContainsKey(chatData.itemSaveData.itemId))
                {
                    return;
                }
                UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object>() { { "itemSaveData", chatData.itemSaveData } } });
                break;
            // Joining needs a dungeonInfo with a known stage and a nonzero teamId, with the player
            // in town. If activityId is in activityData, CheckActivity must pass; otherwise
            // CheckDungeon on the stage must pass.
            case "Team":
                if (chatData.dungeonInfo == null)
                {
                    return;
                }
                if (!Singleton<Data>.Inst.stageData.ContainsKey(chatData.dungeonInfo.stageId))
                {
                    return;
                }
                if (chatData.dungeonInfo.teamId == 0)
                {
                    return;
                }
                if (Singleton<Stage>.Inst.kind != EStage.Town)
                {
                    UIs.AddCenterMessage(Text.Get(52288));
                    return;
                }
                ActivityData activityData;
                if (Singleton<Data>.Inst.activityData.TryGetValue(chatData.dungeonInfo.activityId, out activityData))
                {
                    List<TryItemData> tryItemList;
                    if (!Singleton<Activity>.Inst.CheckActivity(chatData.dungeonInfo.activityId, false, out tryItemList))
                    {
                        return;
                    }
                    switch (activityData.activityKind)
                    {
                        case EActivity.TowerDefense:
                            // saveIndex is 1-based into activityTimes; 0 or an out-of-range value
                            // skips the limit check, and reaching timesLimit refuses the join.
                            if (activityData.saveIndex > 0 && activityData.saveIndex <= Singleton<Activity>.Inst.activityTimes.Length &&
                               Singleton<Activity>.Inst.activityTimes[activityData.saveIndex - 1] >= activityData.timesLimit) //当日剩余次数
                            {
                                return;
                            }
                            break;
                    }
                }
                else
                {
                    if (!Singleton<Dungeon>.Inst.CheckDungeon(chatData.dungeonInfo.stageId))
                    {
                        return;
                    }
                }
                // The chat closes once the checks pass, even when the player is already in that
                // team and no request goes out.
                UIs.CloseUI<UIChat>();
                if (Singleton<Dungeon>.Inst.currentTeamId == chatData.dungeonInfo.teamId)
                {
                    return;
                }
                // Join request fields, in order: activityId, stageId, teamId, then the local
                // deploy index.
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(chatData.dungeonInfo.activityId);
                ClientSocket.sendPacket.Add(chatData.dungeonInfo.stageId);
                ClientSocket.sendPacket.Add(chatData.dungeonInfo.teamId);
                ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
                ClientSocket.Send((byte)ECommand.ActivityDungeon, (byte)EActivityDungeon.JoinTeam, ClientSocket.sendPacket, true);
                break;
        }
    }
    public void Close_OnClick()
    {
        UIs.CloseUI<UIChat>();
    }
}
