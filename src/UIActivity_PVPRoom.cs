/*
 * Runs a two-mode PVP screen: a browsable room list where the player picks a room to create or
 * join, and a leaderboard where the player picks an entry to send back to the server. OnOpenUI
 * chooses the mode and UpdateUI rebuilds the visible state, while two UIScrollControllers pull
 * each row's content through the OnInit and OnUpdate callbacks wired in OnLoadComplete. roomList
 * and leaderboardList are public and only read here. showList maps room rows to roomList indexes
 * after the room-id filter. Room selection is kept as a room id and leaderboard selection as a
 * list index, so both survive a refresh of their list.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIActivity_PVPRoom : UIController
{
    /// <summary>
    /// Widget references for one room row: its click target, two labels, a selection marker and six
    /// player slots.
    /// </summary>
    private class RoomItem
    {
        public UIEventTrigger trigger_Room;

        public UILabel label_RoomId;

        public UILabel label_OwnerName;

        public UISprite sprite_Choose;

        /// <summary>
        /// The three slot arrays are index-aligned: slot k uses career, weapon and level entry k,
        /// filled from the room's mate k.
        /// </summary>
        public UISprite[] sprite_Career = new UISprite[6];

        public UISprite[] sprite_Weapon = new UISprite[6];

        public UILabel[] label_Level = new UILabel[6];
    }

    private class LeaderboardItem
    {
        public UIEventTrigger eventTrigger;

        public UISprite sprite_Choose;

        public UILabel label_Rank;

        public UILabel label_Career;

        public UILabel label_Name;

        public UILabel label_Info;
    }

    public GameObject gameObject_Room;

    public UILabel label_Name;

    public UIInput input_RoomId;

    public UILabel label_Join;

    public UILabel label_Empty;

    public UIScrollController scrollController;

    /// <summary>
    /// Indexed by scroll line and item within the line, mirroring the GameObject grid passed to
    /// ScrollController_OnInit.
    /// </summary>
    private RoomItem[,] roomItems;

    public GameObject gameObject_Leaderboard;

    public UISprite sprite_Blackboard;

    public UISprite sprite_1V1;

    public UISprite sprite_3V3;

    public UIScrollController scrollController_Leaderboard;

    private LeaderboardItem[,] leaderboardItems;

    /// <summary>
    /// Holds a roomId, not a list index; 0 means nothing is selected, and UpdateUI resets it to 0
    /// once that room is gone from roomList.
    /// </summary>
    private byte choosedRoomId;

    public List<PVPRoomSimpleInfo> roomList = new List<PVPRoomSimpleInfo>();

    /// <summary>
    /// Display order of rooms: each entry is an index into roomList, so row dataIndex shows
    /// roomList[showList[dataIndex]].
    /// </summary>
    private List<int> showList = new List<int>();

    public List<LeaderboardSaveData> leaderboardList = new List<LeaderboardSaveData>();

    /// <summary>
    /// Compared against each activity's leaderboardId both to look up leaderboard data and to
    /// colour the three tab sprites.
    /// </summary>
    public byte leaderboardKind;

    /// <summary>
    /// Index into leaderboardList; -1 after a reset means no entry is chosen and Choose_OnClick
    /// does nothing.
    /// </summary>
    private int choosedLeaderboardIndex;

    private bool showRoom = true;

    /// <summary>
    /// Time.time after which Update sends its next periodic packet, kept 10 seconds apart.
    /// </summary>
    private float nextRefreshTime;

    /// <summary>
    /// Sent as the last field of the Choose_OnClick packet.
    /// </summary>
    public bool chooseEnemy;

    /// <summary>
    /// Caches the widgets of every pooled row once, so the per-row update only assigns values; a
    /// row prefab missing any named child fails here.
    /// </summary>
    private void ScrollController_OnInit(GameObject[,] items)
    {
        roomItems = new RoomItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                roomItems[i, j] = new RoomItem();
                roomItems[i, j].trigger_Room = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                roomItems[i, j].label_RoomId = items[i, j].transform.FindChild("Label_RoomId").GetComponent<UILabel>();
                roomItems[i, j].label_OwnerName = items[i, j].transform.FindChild("Label_OwnerName").GetComponent<UILabel>();
                roomItems[i, j].sprite_Choose = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();
                for (int k = 0; k < 6; k++)
                {
                    // Player slots are children named Player1 to Player6, hence k + 1.
                    Transform transform = items[i, j].transform.FindChild("Player" + (k + 1).ToString());
                    roomItems[i, j].sprite_Career[k] = transform.FindChild("Sprite_Career").GetComponent<UISprite>();
                    roomItems[i, j].sprite_Weapon[k] = transform.FindChild("Sprite_Weapon").GetComponent<UISprite>();
                    roomItems[i, j].label_Level[k] = transform.FindChild("Label_Level").GetComponent<UILabel>();
                }
            }
        }
    }

    /// <summary>
    /// Returning false tells the scroll controller there is no data for this row, both past the end
    /// of showList and when a stale index no longer fits roomList.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= showList.Count)
        {
            return false;
        }
        int num = showList[dataIndex];
        if (num < 0 || num >= roomList.Count)
        {
            return false;
        }
        // Stores the roomList index, not the display index, so Room_OnClick can read roomList
        // directly even while a filter is active.
        roomItems[lineIndex, itemIndex].trigger_Room.triggerInfo = num;
        roomItems[lineIndex, itemIndex].label_RoomId.text = Text.Get(75701u) + "\n" + roomList[num].roomId.ToString();
        roomItems[lineIndex, itemIndex].label_OwnerName.text = roomList[num].ownerName;
        roomItems[lineIndex, itemIndex].sprite_Choose.gameObject.SetActive((int)roomList[num].roomId == (int)choosedRoomId);
        // Rooms with fewer than six mates clear the remaining slots, because rows are reused and
        // would otherwise keep a previous room's players.
        for (int i = 0; i < 6; i++)
        {
            if (i < roomList[num].mates.Count)
            {
                roomItems[lineIndex, itemIndex].sprite_Career[i].spriteName = Function.GetCareerPicture(roomList[num].mates[i].career);
                roomItems[lineIndex, itemIndex].sprite_Weapon[i].spriteName = Function.GetWeaponSpriteName(roomList[num].mates[i].weapon);
                roomItems[lineIndex, itemIndex].label_Level[i].text = "Lv." + roomList[num].mates[i].level.ToString();
            }
            else
            {
                roomItems[lineIndex, itemIndex].sprite_Career[i].spriteName = string.Empty;
                roomItems[lineIndex, itemIndex].sprite_Weapon[i].spriteName = string.Empty;
                roomItems[lineIndex, itemIndex].label_Level[i].text = string.Empty;
            }
        }
        return true;
    }

    private void ScrollController_Leaderboard_OnInit(GameObject[,] items)
    {
        leaderboardItems = new LeaderboardItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                leaderboardItems[i, j] = new LeaderboardItem();
                leaderboardItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                leaderboardItems[i, j].sprite_Choose = items[i, j].transform.FindChild("Sprite_Choose").GetComponent<UISprite>();
                leaderboardItems[i, j].label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                leaderboardItems[i, j].label_Career = items[i, j].transform.FindChild("Label_Career").GetComponent<UILabel>();
                leaderboardItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                leaderboardItems[i, j].label_Info = items[i, j].transform.FindChild("Label_Info").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Fills one leaderboard row; rank is position plus one, so dataIndex 0 shows 1, and the row is
    /// skipped if leaderboardKind has no LeaderboardData.
    /// </summary>
    private bool ScrollController_Leaderboard_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= leaderboardList.Count)
        {
            return false;
        }
        if (!Singleton<Data>.Inst.leaderboardData.TryGetValue(leaderboardKind, out LeaderboardData value))
        {
            return false;
        }
        // Uses the list index as trigger info, matching the range check in Leaderboard_OnClick.
        leaderboardItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
        leaderboardItems[lineIndex, itemIndex].sprite_Choose.gameObject.SetActive(dataIndex == choosedLeaderboardIndex);
        leaderboardItems[lineIndex, itemIndex].label_Rank.text = (dataIndex + 1).ToString();
        leaderboardItems[lineIndex, itemIndex].label_Career.text = Function.GetCareerText(leaderboardList[dataIndex].career);
        // The name is built piece by piece: player name only when roleId is non-zero, then " - "
        // plus NPC name, then " - " plus server name, each only if its data exists; an entry with
        // roleId 0 therefore starts with " - ".
        leaderboardItems[lineIndex, itemIndex].label_Name.text = string.Empty;
        if (leaderboardList[dataIndex].roleId != 0)
        {
            leaderboardItems[lineIndex, itemIndex].label_Name.text += leaderboardList[dataIndex].name;
        }
        if (Singleton<Data>.Inst.npcData.ContainsKey(leaderboardList[dataIndex].npcId))
        {
            if (leaderboardList[dataIndex].flyLevel > 0)
            {
                UILabel uILabel = leaderboardItems[lineIndex, itemIndex].label_Name;
                // The NGUI colour tag shows the "+flyLevel" suffix in colour; [-] restores the
                // previous colour.
                uILabel.text = uILabel.text + " - " + Function.GetNpcName(leaderboardList[dataIndex].npcId, false) + "[E65555]+" + leaderboardList[dataIndex].flyLevel.ToString() + "[-]";
            }
            else
            {
                UILabel uILabel2 = leaderboardItems[lineIndex, itemIndex].label_Name;
                uILabel2.text = uILabel2.text + " - " + Function.GetNpcName(leaderboardList[dataIndex].npcId, false);
            }
        }
        if (Singleton<Data>.Inst.serverData.ContainsKey(leaderboardList[dataIndex].serverId))
        {
            UILabel uILabel3 = leaderboardItems[lineIndex, itemIndex].label_Name;
            uILabel3.text = uILabel3.text + " - " + Singleton<Data>.Inst.serverData[leaderboardList[dataIndex].serverId].name;
        }
        // Time scores are seconds shown as minutes and zero-padded seconds: a score of 125 passes
        // 2 and "05" to the condition format string.
        if (value.group == ELeaderboardGroup.Time)
        {
            leaderboardItems[lineIndex, itemIndex].label_Info.text = string.Format(Text.Get(value.condition), leaderboardList[dataIndex].score / 60, (leaderboardList[dataIndex].score % 60).ToString("00"));
        }
        else
        {
            // Other groups append the score as a money-style string after the condition text.
            leaderboardItems[lineIndex, itemIndex].label_Info.text = Text.Get(value.condition) + StringUtil.ToMoneyString(leaderboardList[dataIndex].score);
        }
        return true;
    }

    /// <summary>
    /// Callbacks must be assigned before Initialize, since Initialize ends by calling
    /// OnInitializeEnd to build the widget caches.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();
        scrollController_Leaderboard.OnInitializeEnd = ScrollController_Leaderboard_OnInit;
        scrollController_Leaderboard.OnItemUpdate = ScrollController_Leaderboard_OnUpdate;
        scrollController_Leaderboard.Initialize();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // With no parameters the screen opens in room mode; otherwise the first parameter must be
        // a bool, with true for rooms and false for the leaderboard.
        showRoom = ((paramList.Length < 1) || (bool)paramList[0]);
        // Delays the first periodic send by 10 seconds after opening.
        nextRefreshTime = Time.time + 10f;
        choosedRoomId = 0;
        // The title falls back to empty when the current activity has no ActivityData entry.
        label_Name.text = Singleton<Data>.Inst.activityData.ContainsKey(Singleton<Activity>.Inst.activityId) ? Text.Get(Singleton<Data>.Inst.activityData[Singleton<Activity>.Inst.activityId].name) : string.Empty;
        base.OnOpenUI(callByPrevius, paramList);
        UpdateUI(showRoom, true);
    }

    protected override void OnOpenTweenFinish()
    {
        base.OnOpenTweenFinish();
        if (showRoom)
        {
            UIs.OpenUI<UIAssistant>(false);
        }
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        UIs.CloseUI<UIAssistant>();
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// While in room mode, sends a packet with the current activity id every 10 seconds; in
    /// leaderboard mode the timer still advances but nothing is sent.
    /// </summary>
    private void Update()
    {
        if (!(Time.time < nextRefreshTime))
        {
            nextRefreshTime = Time.time + 10f;
            if (showRoom)
            {
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.activityId);
                ClientSocket.Send(20, 2, ClientSocket.sendPacket);
            }
        }
    }

    /// <summary>
    /// Switches modes and rebuilds the active one; reset scrolls back to the top (and clears the
    /// leaderboard choice), while false only redraws the rows in place.
    /// </summary>
    public void UpdateUI(bool showRoom, bool reset)
    {
        this.showRoom = showRoom;
        gameObject_Room.SetActive(showRoom);
        gameObject_Leaderboard.SetActive(!showRoom);
        if (showRoom)
        {
            showList.Clear();
            // An empty search box lists every room in order; otherwise only rooms whose id equals
            // the typed number, e.g. input "12" over room ids 5, 12, 7 gives showList [1].
            if (string.IsNullOrEmpty(input_RoomId.value))
            {
                for (int i = 0; i < roomList.Count; i++)
                {
                    showList.Add(i);
                }
            }
            else
            {
                int num = StringUtil.ToInt(input_RoomId.value);
                for (int j = 0; j < roomList.Count; j++)
                {
                    if (roomList[j].roomId == num)
                    {
                        showList.Add(j);
                    }
                }
            }
            label_Empty.gameObject.SetActive(showList.Count == 0);
            bool flag = false;
            bool flag2 = false;
            // Looks up the selected room to learn whether it still exists and whether it has
            // started.
            if (choosedRoomId > 0)
            {
                for (int k = 0; k < roomList.Count; k++)
                {
                    if (roomList[k].roomId == choosedRoomId)
                    {
                        flag2 = true;
                        flag = roomList[k].started;
                        break;
                    }
                }
            }
            if (!flag2)
            {
                choosedRoomId = 0;
            }
            // The join button text depends on whether the selected room has started; with nothing
            // selected, the not-started text is used.
            label_Join.text = (flag ? Text.Get(75702u) : Text.Get(75705u));
            if (reset)
            {
                scrollController.UpdateTo(0);
            }
            else
            {
                scrollController.Refresh();
            }
        }
        else
        {
            if (reset)
            {
                choosedLeaderboardIndex = -1;
            }
            // Each tab is white only when its activity's leaderboardId equals the leaderboard on
            // display and grey otherwise, including when the activity has no data.
            sprite_Blackboard.color = ((!Singleton<Data>.Inst.activityData.ContainsKey(Singleton<Activity>.Inst.GetActivityId(EActivity.BlackBoard)) || Singleton<Data>.Inst.activityData[Singleton<Activity>.Inst.GetActivityId(EActivity.BlackBoard)].leaderboardId != (int)leaderboardKind) ? Consts.Unity_Color_Gray : Consts.Unity_Color_White);
            sprite_1V1.color = ((!Singleton<Data>.Inst.activityData.ContainsKey(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP)) || Singleton<Data>.Inst.activityData[Singleton<Activity>.Inst.GetActivityId(EActivity.PVP)].leaderboardId != (int)leaderboardKind) ? Consts.Unity_Color_Gray : Consts.Unity_Color_White);
            sprite_3V3.color = ((!Singleton<Data>.Inst.activityData.ContainsKey(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP33)) || Singleton<Data>.Inst.activityData[Singleton<Activity>.Inst.GetActivityId(EActivity.PVP33)].leaderboardId != (int)leaderboardKind) ? Consts.Unity_Color_Gray : Consts.Unity_Color_White);
            if (reset)
            {
                scrollController_Leaderboard.UpdateTo(0);
            }
            else
            {
                scrollController_Leaderboard.Refresh();
            }
        }
    }

    /// <summary>
    /// Any edit to the search box refilters and scrolls back to the top.
    /// </summary>
    public void Input_OnChanged()
    {
        UpdateUI(true, true);
    }

    /// <summary>
    /// Clicking the selected room again clears the selection; clicking another selects it by
    /// roomId, then rows redraw without scrolling.
    /// </summary>
    public void Room_OnClick()
    {
        if (!(UIEventTrigger.current == null) && UIEventTrigger.current.triggerInfo != null && UIEventTrigger.current.triggerInfo is int)
        {
            int num = (int)UIEventTrigger.current.triggerInfo;
            if (num >= 0 && num < roomList.Count)
            {
                if (choosedRoomId == roomList[num].roomId)
                {
                    choosedRoomId = 0;
                }
                else
                {
                    choosedRoomId = roomList[num].roomId;
                }
                UpdateUI(true, false);
            }
        }
    }

    /// <summary>
    /// Create sends the same packet as Join but with room id 0 in place of a chosen room.
    /// </summary>
    public void Create_OnClick()
    {
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)0);
        ClientSocket.Send(20, 91, ClientSocket.sendPacket);
    }

    /// <summary>
    /// Joining needs a selected room; otherwise a centre message is shown and nothing is sent.
    /// </summary>
    public void Join_OnClick()
    {
        if (choosedRoomId == 0)
        {
            UIs.AddCenterMessage(Text.Get(75992u));
        }
        else
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(choosedRoomId);
            ClientSocket.Send(20, 91, ClientSocket.sendPacket);
        }
    }

    /// <summary>
    /// A tab click only sends a request when its sprite is not white, i.e. when that leaderboard is
    /// not already shown, and the activity has a non-zero leaderboardId.
    /// </summary>
    public void LeaderboardBB_OnClick()
    {
        if (!(sprite_Blackboard.color == Consts.Unity_Color_White) && Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.BlackBoard), out ActivityData value) && value.leaderboardId != 0)
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(value.leaderboardId);
            ClientSocket.Send(19, 3, ClientSocket.sendPacket, false);
        }
    }

    public void Leaderboard1V1_OnClick()
    {
        if (!(sprite_1V1.color == Consts.Unity_Color_White) && Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP), out ActivityData value) && value.leaderboardId != 0)
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(value.leaderboardId);
            ClientSocket.Send(19, 3, ClientSocket.sendPacket, false);
        }
    }

    public void Leaderboard3V3_OnClick()
    {
        if (!(sprite_3V3.color == Consts.Unity_Color_White) && Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP33), out ActivityData value) && value.leaderboardId != 0)
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(value.leaderboardId);
            ClientSocket.Send(19, 3, ClientSocket.sendPacket, false);
        }
    }

    /// <summary>
    /// Selects a leaderboard row by its list index and redraws without scrolling.
    /// </summary>
    public void Leaderboard_OnClick()
    {
        if (!(UIEventTrigger.current == null) && UIEventTrigger.current.triggerInfo != null && UIEventTrigger.current.triggerInfo is int)
        {
            int num = (int)UIEventTrigger.current.triggerInfo;
            if (num >= 0 && num < leaderboardList.Count)
            {
                choosedLeaderboardIndex = num;
                UpdateUI(false, false);
            }
        }
    }

    /// <summary>
    /// Sends the chosen entry's server id and role id plus chooseEnemy, then closes this screen;
    /// nothing happens without a valid choice.
    /// </summary>
    public void Choose_OnClick()
    {
        if (choosedLeaderboardIndex >= 0 && choosedLeaderboardIndex < leaderboardList.Count)
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(leaderboardList[choosedLeaderboardIndex].serverId);
            ClientSocket.sendPacket.Add(leaderboardList[choosedLeaderboardIndex].roleId);
            ClientSocket.sendPacket.Add(chooseEnemy);
            ClientSocket.Send(20, 97, ClientSocket.sendPacket);
            UIs.CloseUI<UIActivity_PVPRoom>();
        }
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivity_PVPRoom>();
    }
}
