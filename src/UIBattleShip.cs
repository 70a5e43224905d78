/*
 * Runs a timed ship-voyage activity screen. It has an intro panel with normal and hard entries, a
 * crew selection panel, and a voyage view with eight route spots, crew HP bars, rendered crew
 * models and a scrolling event log. Server replies come in through the public OnRecive handlers,
 * which fill shared state: stage ids, per-period event lists, crew HP and the voyage start time.
 * UpdateTime replays that state against server time, mapping elapsed minutes to a spot every 30
 * minutes and to an event period every 6 minutes, so a full run spans 240 minutes and 40 periods.
 * A two-second repeating invoke started on open and cancelled on close keeps the view moving, and
 * a result button appears once the derived end minute has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleShip : UIController
{
    /// <summary>
    /// OnOpenIntro and OnClick_Turtorial look up activityData with the literal 20027 rather than
    /// this constant, so both must change together with this value.
    /// </summary>
    public const ushort BATTLE_SHIP_ACTIVITY_ID = 20027;
    /// <summary>
    /// Crew cap for one voyage. The selection code compares against the literal 12, so that literal
    /// has to stay in step with this value.
    /// </summary>
    public const int MAX_BATTLESHIP_WARRIOR = 12;
    /// <summary>
    /// With eight spots, 8 × 30 = 240 minutes make a full route, which is the threshold CheckIsWin
    /// tests.
    /// </summary>
    public const int TIME_MINUTES_EACH_SPOT = 30;
    /// <summary>
    /// Gives five event periods per spot (30 / 6). UpdateTime divides elapsed minutes by 6.0 to get
    /// the period index.
    /// </summary>
    public const int TIME_MINUTES_EACH_EVENT = 6;
    private const int MAX_SPOT_POS = 8;
    /// <summary>
    /// 8 spots × 5 periods = 40 slots, the size OnReciveFullData allocates for events.
    /// </summary>
    private const int MAX_EVENT_COUNT = 40;
    /// <summary>
    /// Cap on infoList. UpdateInfoList removes entries past this from the end, where the oldest
    /// lines sit.
    /// </summary>
    private const int MAX_INFO_COUNT = 100;

    /// <summary>
    /// Index 0 is the starting spot. InitSpots writes each index into its trigger so
    /// OnClick_StageSpot can map spot i to stageInfoAy[i - 1].
    /// </summary>
    public UISprite[] shipSpots;
    /// <summary>
    /// One loot sprite per spot after the first, so loot i - 1 belongs to spot i. The last one is
    /// also switched by UpdateResult to show the outcome.
    /// </summary>
    public UISprite[] shipLoots;
    public Transform[] shipLines;
    /// <summary>
    /// Route segment i is tinted LineColor_Moving when i equals nowPos and LineColor_Else
    /// otherwise.
    /// </summary>
    public GameObject[] shipRouteLines;
    public Color SpotColor_Finished = Color.blue;
    public Color SpotColor_UnFin = Color.gray;
    public Color LineColor_Moving = Color.red;
    public Color LineColor_Else = Color.yellow;
    /// <summary>
    /// Tint for the background texture in hard mode. UpdateShipTexture also mirrors the texture 180
    /// degrees around Y in that mode.
    /// </summary>
    public Color HardMode_ShipColor = new Color(0.8666667f,0.27450982f,0.3019608f);
    string spriteName_LockTreasure = "stage_treasure_2";
    string spriteName_UnlockTreasure = "stage_treasure";
    public GameObject rootObj_Intro;
    public GameObject rootObj_ShipUpper;
    public GameObject rootObj_Warrior;
    public GameObject rootObj_ShipBase;
    public UISprite sprite_RouteBtn;
    public UILabel label_RouteBtn;
    /// <summary>
    /// Cell widgets for the crew strip, filled by ScrollController_Warrior_OnInit and indexed
    /// [line, item] like the scroll controller's item grid.
    /// </summary>
    private WarriorItem[,] warriorItems;
    public UIScrollController scrollController_Warrior;
    public UILabel label_Mode;
    public UITexture texture_BG;
    public UIItemController[] itemController_Rewards;
    public UILabel label_LeftCount;
    public UISprite sprite_EnterNormal;
    public UISprite sprite_EnterHard;
    /// <summary>
    /// Crew of the running voyage as read by OnReciveFullData, each with a 1-based idx in packet
    /// order. It is re-sorted by SortWarriorData whenever HP changes, so list position and idx
    /// differ once anyone falls.
    /// </summary>
    List<ShipWarriorData> warriorDataList = new List<ShipWarriorData>();

    /// <summary>
    /// True while the crew strip lists the pending selection instead of the voyage crew.
    /// ScrollController_Warrior_OnUpdate picks its data source by this flag.
    /// </summary>
    public bool IsSelecting = false;
    public GameObject rootObj_Select;
    public GameObject rootObj_SelectSkills;
    public UISprite[] sprite_SelectSkills;
    public UILabel label_SelectInfo;
    public UILabel label_SelectTitle;
    public UILabel label_WarriorCount;
    public UILabel label_SelectBtn;
    public UISprite sprite_SparkSelectBtn;
    public UISprite sprite_StartJournyBtn;
    public UISprite sprite_SparkStartJournyBtn;
    public UIScrollController scrollController_SelectWarrior;
    /// <summary>
    /// Warrior ids picked for the next voyage, held at no more than 12 by the click handlers.
    /// OnClick_StartJourny sends them and then clears the list.
    /// </summary>
    List<ushort> selectingWarriorIDList = new List<ushort>();
    private WarriorSelectItem[,] selectWarriorItems;
    public UIScrollController chatScrollController;
    private ChatItem[,] chatItems;
    public UILabel label_TimeProgressed;
    public UISprite[] sprite_Skills;
    public UITexture[] uiTexture_Models;
    public Transform[] Transform_Models;
    public GameObject rootObj_StageHint;
    public UISprite hint_Sprite_Icon;
    public UILabel hint_Label_Name;
    public UILabel hint_Label_Detail;
    public UILabel hint_Label_Type;
    public GameObject rootObj_SelectBtnGroup;
    public UILabel label_ResultBtn;
    public UIEventTrigger trigger_Result;
    public UISprite sprite_FallBack;
    //Datas
    private bool isInitData = false;
    /// <summary>
    /// Spot the ship has reached, from 0 to 8. It comes from elapsed minutes / 30, or from endPos
    /// once the run is over.
    /// </summary>
    private int nowPos = 0;
    /// <summary>
    /// Minute at which the replay stops, 6 × (vaildIndex + 1). For example, vaildIndex 39 gives
    /// 240.
    /// </summary>
    private double endMinites = 0;
    /// <summary>
    /// Spot shown once the run has ended, vaildIndex / 5 with integer division. For example, 39 / 5
    /// = 7.
    /// </summary>
    private int endPos = 0;
    /// <summary>
    /// Hard-mode layout set in the inspector. A Vector2.zero entry falls back to the captured
    /// normal position, and each list is indexed up to shipLines.Length or shipSpots.Length.
    /// </summary>
    public List<Vector2> hard_Line_PosAy = new List<Vector2>();
    public List<Vector2> hard_Spot_PosAy = new List<Vector2>();
    /// <summary>
    /// Normal-mode positions captured from the scene at load. UpdateSpotLinePos uses them to
    /// restore the layout after hard mode has moved it.
    /// </summary>
    List<Vector2> normal_Line_PosAy = new List<Vector2>();
    List<Vector2> normal_Spot_PosAy = new List<Vector2>();
    /// <summary>
    /// Stage event ids for spots 1 to 8, at index spot - 1. OnReciveAskStage replaces the array
    /// only with an 8-entry reply.
    /// </summary>
    ushort[] stageInfoAy = new ushort[MAX_SPOT_POS];
    /// <summary>
    /// Rendered log lines with the newest at index 0, capped at MAX_INFO_COUNT.
    /// </summary>
    public List<string> infoList = new List<string>();
    /// <summary>
    /// Current event period. It stays at -1 until the first 6 minutes have passed, and UpdateTime
    /// then shows only the start log.
    /// </summary>
    int nowEvent = -1;
    /// <summary>
    /// Voyage start in server time, computed as server time minus the elapsed seconds reported by
    /// the server.
    /// </summary>
    DateTime startTime = new DateTime();
    /// <summary>
    /// Event slots indexed by period - 1. The array is null until full data arrives, and UpdateTime
    /// and the log builders check for that.
    /// </summary>
    UIBattleShip.BattleShipEvent[] events;
    /// <summary>
    /// Events tagged with period 0. They are shown before the first period begins and at the head
    /// of every rebuilt log.
    /// </summary>
    UIBattleShip.BattleShipEvent startEvent = new UIBattleShip.BattleShipEvent();
    /// <summary>
    /// Blocks a second start request until OnReciveStartJourny reports failure or OnReciveFullData
    /// arrives.
    /// </summary>
    private bool isSendingMsg = false;
    private bool isStartJourny = false;
    /// <summary>
    /// Remaining runs, shown on label_LeftCount and decremented on a successful start.
    /// </summary>
    public byte leftCount = 0;
    /// <summary>
    /// Percent value filled into the %7% text placeholder.
    /// </summary>
    byte enemyHPRemain = 0;
    /// <summary>
    /// Zero-based period index of the most recently read in-range event. It determines endMinites
    /// and endPos.
    /// </summary>
    int vaildIndex = 0;
    bool isNormalDone = false;
    bool isHardDone = false;
    Mode mode = Mode.none;

	/// <summary>
	/// Extra minutes added to elapsed time by UpdateTime and CheckIsEnd. Only the OnGUI test
	/// buttons change it.
	/// </summary>
	int debugAddTime = 0;
    /// <summary>
    /// Set by the mall query callback. SendBuyContinue sends the consume request only when this is
    /// true.
    /// </summary>
    bool canContinue = false;
    /// <summary>
    /// Running model-render coroutine. It is stopped before a new one starts so that two runs never
    /// fill the same model slots.
    /// </summary>
    CoroutineMgr.CoroutineEx updateModelCor;
    /// <summary>
    /// Warriors that cannot be picked: they are shown greyed, sorted last, skipped by auto select
    /// and ignored on icon clicks.
    /// </summary>
    List<ushort> restingWarriorList = new List<ushort>();

    public bool GUITest = false;

    /// <summary>
    /// Values travel as one byte in the start, stage and reward requests and are cast back from a
    /// byte in the replies.
    /// </summary>
    public enum Mode : int
    {
        none = 0,
        normal = 1,
        hard = 2,
    }

    /// <summary>
    /// Shows the ship board in its selection state: route button hidden, spots drawn as if nothing
    /// is reached, and spot colliders on so stage hints open. IsSelecting is set so the crew strip
    /// lists pending picks, and texture, mode label and spot layout follow the mode that EnterMode
    /// set beforehand.
    /// </summary>
    public void OnOpenSelectUI()
    {
        rootObj_Intro.SetActive(false);
        rootObj_ShipBase.SetActive(true);
        rootObj_ShipUpper.SetActive(false);
        rootObj_Select.SetActive(true);
        this.sprite_RouteBtn.gameObject.SetActive(false);
        this.OnPrepare();
        this.IsSelecting = true;
        this.UpdateSpots(0);
        this.UpdateSpotsCollider(true);
        this.UpdateShipTexture();
        this.UpdateModeSpriteLabel();
        this.UpdateSpotLinePos();
    }

    /// <summary>
    /// Collapsed state of the selection panel. With no picks, the crew strip and start buttons are
    /// hidden and the select button sparks. With picks, the strip and start buttons show so the
    /// voyage can be launched.
    /// </summary>
    private void OnPrepare()
    {
        this.rootObj_SelectSkills.gameObject.SetActive(false);
        this.scrollController_SelectWarrior.gameObject.SetActive(false);
        this.label_WarriorCount.gameObject.SetActive(false);
        this.label_SelectInfo.gameObject.SetActive(true);
        this.label_SelectTitle.text = Text.Get(39039u);
        this.label_SelectBtn.text = Text.Get(39021u);
        if (this.selectingWarriorIDList.Count == 0)
        {
            this.rootObj_Warrior.SetActive(false);
            this.label_SelectInfo.text = Text.Get(39041u);
            this.sprite_StartJournyBtn.gameObject.SetActive(false);
            this.sprite_SparkStartJournyBtn.gameObject.SetActive(false);
            this.sprite_SparkSelectBtn.gameObject.SetActive(true);
        }
        else
        {
            this.rootObj_Warrior.SetActive(true);
            // Scrolls back to the first cell so the strip starts at the top after its contents
            // change.
            this.scrollController_Warrior.UpdateTo(0, 0);
            this.label_SelectInfo.text = Text.Get(39043u);
            this.sprite_StartJournyBtn.gameObject.SetActive(true);
            this.sprite_SparkStartJournyBtn.gameObject.SetActive(true);
            this.sprite_SparkSelectBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Expanded state of the selection panel: the roster list and the six class icons are visible
    /// and the select button is relabelled. The start button stays hidden until OnPrepare collapses
    /// the panel again.
    /// </summary>
    private void OnSelecting()
    {
        this.rootObj_SelectSkills.gameObject.SetActive(true);
        this.UpdateSelectSkillsIcon();
        this.scrollController_SelectWarrior.gameObject.SetActive(true);
        this.scrollController_SelectWarrior.UpdateTo(0, 0);
        this.label_WarriorCount.gameObject.SetActive(true);
        this.UpdateWarroirCountLabel();
        this.label_SelectTitle.text = Text.Get(39021u);
        this.label_SelectBtn.text = Text.Get(801u);
        // Sparks the select button once the crew is full, drawing the player back to close the
        // picker.
        this.sprite_SparkSelectBtn.gameObject.SetActive(this.selectingWarriorIDList.Count >= 12);
        this.rootObj_Warrior.SetActive(true);
        this.scrollController_Warrior.UpdateTo(0, 0);
        this.label_SelectInfo.gameObject.SetActive(false);
        this.sprite_StartJournyBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// The label reads "&lt;text&gt; n / 12" and turns red at exactly 12. The select button sparks
    /// from 12 picks upward.
    /// </summary>
    private void UpdateWarroirCountLabel()
    {
        this.sprite_SparkSelectBtn.gameObject.SetActive(this.selectingWarriorIDList.Count >= 12);
        this.label_WarriorCount.text = Text.Get(39042u) + " " + this.selectingWarriorIDList.Count.ToString() + " / " + 12.ToString();
        this.label_WarriorCount.color = (this.selectingWarriorIDList.Count != 12) ? Color.yellow : Color.red;
    }

    /// <summary>
    /// Toggles between the two panel states, using whether the roster list is currently visible as
    /// the current state.
    /// </summary>
    public void OnClick_SelectWarrioir()
    {
        bool flag = this.scrollController_SelectWarrior.gameObject.activeInHierarchy;
        if (flag)
        {
            this.OnPrepare();
        }
        else
        {
            this.OnSelecting();
        }
    }

    /// <summary>
    /// Packet layout: mode byte, crew count byte, then each warrior id as a ushort. The local picks
    /// are cleared right after sending, and isSendingMsg drops repeat clicks until a reply resets
    /// it.
    /// </summary>
    public void OnClick_StartJourny()
    {
        bool flag = this.isSendingMsg;
        if (!flag)
        {
            ClientSocket.sendPacket.Clear();
            byte value = (byte)this.mode;
            ClientSocket.sendPacket.Add(value);
            ClientSocket.sendPacket.Add((byte)this.selectingWarriorIDList.Count);
            for (int i = 0; i < this.selectingWarriorIDList.Count; i++)
            {
                ClientSocket.sendPacket.Add(this.selectingWarriorIDList[i]);
            }
            ClientSocket.Send(20, 82, ClientSocket.sendPacket, true);
            this.selectingWarriorIDList.Clear();
            this.isSendingMsg = true;
        }
    }

    /// <summary>
    /// The old picks are cleared first, so an empty auto result leaves no selection and only shows
    /// a centre message. Otherwise the result replaces the list and both lists, class icons and the
    /// count are refreshed.
    /// </summary>
    public void OnClick_AutoSelect()
    {
        this.selectingWarriorIDList.Clear();
        List<ushort> autoSelectWarroir = this.GetAutoSelectWarroir();
        bool flag = autoSelectWarroir.Count > 0;
        if (flag)
        {
            this.selectingWarriorIDList = autoSelectWarroir;
            this.scrollController_SelectWarrior.Refresh();
            this.scrollController_Warrior.Refresh();
            this.UpdateSelectSkillsIcon();
            this.UpdateWarroirCountLabel();
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(76236u));
        }
    }

    /// <summary>
    /// Reads one bool. On success it leaves selection mode, marks the voyage started, decrements
    /// leftCount and sends request 83, the same request OnOpenUI sends when no event data is held.
    /// On failure it only releases the send lock so the player can retry.
    /// </summary>
    public void OnReciveStartJourny(Packet packet)
    {
        bool flag = packet.Get<bool>(false);
        if (flag)
        {
            this.IsSelecting = false;
            this.isStartJourny = true;
            this.leftCount -= 1;
            this.label_LeftCount.text = Text.Get(486u) + this.leftCount.ToString();
            ClientSocket.Send(20, 83, true);
        }
        else
        {
            this.isSendingMsg = false;
        }
    }

    /// <summary>
    /// Looks up roster cell widgets by child name. Each cell needs Sprite_BG, Label_Kind,
    /// Label_Name, a WarriorWidget with a Sprite_Icon child, Sprite_Star_1 to Sprite_Star_5,
    /// Label_Level, Label_Score, Sprite_InDeploy and Label_Rest. FindChild returns null for a
    /// missing child, and the following GetComponent call then throws.
    /// </summary>
    private void ScrollController_SelectWarrior_OnInit(GameObject[,] items)
    {
        this.selectWarriorItems = new WarriorSelectItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.selectWarriorItems[i, j] = new WarriorSelectItem();
                this.selectWarriorItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                this.selectWarriorItems[i, j].eventTrigger_Click = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                this.selectWarriorItems[i, j].label_Kind = items[i, j].transform.FindChild("Label_Kind").GetComponent<UILabel>();
                this.selectWarriorItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.selectWarriorItems[i, j].warriorWidget = items[i, j].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();
                this.selectWarriorItems[i, j].eventTrigger_Deploy = this.selectWarriorItems[i, j].warriorWidget.transform.FindChild("Sprite_Icon").GetComponent<UIEventTrigger>();
                this.selectWarriorItems[i, j].sprite_Star = new UISprite[5];
                for (int k = 0; k < this.selectWarriorItems[i, j].sprite_Star.Length; k++)
                {
                    string name = "Sprite_Star_" + (k + 1).ToString();
                    Transform transform = items[i, j].transform.FindChild(name);
                    this.selectWarriorItems[i, j].sprite_Star[k] = transform.GetComponent<UISprite>();
                }
                this.selectWarriorItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                this.selectWarriorItems[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
                this.selectWarriorItems[i, j].sprite_InDeploy = items[i, j].transform.FindChild("Sprite_InDeploy").GetComponent<UISprite>();
                this.selectWarriorItems[i, j].label_Rest = items[i, j].transform.FindChild("Label_Rest").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Roster order. Non-resting warriors come before resting ones because false sorts before true.
    /// Within a group, b's score is compared to a's, so higher fight points come first: scores 500
    /// and 800 sort as 800 then 500.
    /// </summary>
    public int SortWarriorByFightPoint(ushort a, ushort b)
    {
        bool flag = this.restingWarriorList.Contains(a);
        bool flag2 = this.restingWarriorList.Contains(b);
        int result;
        if (flag == flag2)
        {
            ushort index = Singleton<Warrior>.Inst.GetWarriorIndex(b);
            FightPoint warriorFightPoint = Singleton<Warrior>.Inst.GetWarriorFightPoint(index, false);
            ushort index2 = Singleton<Warrior>.Inst.GetWarriorIndex(a);
            FightPoint warriorFightPoint2 = Singleton<Warrior>.Inst.GetWarriorFightPoint(index2, false);
            result = warriorFightPoint.score.CompareTo(warriorFightPoint2.score);
        }
        else
        {
            result = flag.CompareTo(flag2);
        }
        return result;
    }

    /// <summary>
    /// Rebuilds and sorts the whole roster on every cell update, so cells follow the same order
    /// GetAutoSelectWarroir uses. Returns false past the roster end or for an id missing from
    /// npcData, which ends the list there.
    /// </summary>
    private bool ScrollController_SelectWarrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        List<ushort> list = new List<ushort>();
        foreach (WarriorSaveData current in Singleton<Warrior>.Inst.warriors.Values)
        {
            list.Add(current.npcId);
        }
        list.Sort(new Comparison<ushort>(this.SortWarriorByFightPoint));
        bool flag = dataIndex < 0 || dataIndex >= list.Count;
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            bool flag2 = !Singleton<Data>.Inst.npcData.ContainsKey(list[dataIndex]);
            if (flag2)
            {
                result = false;
            }
            else
            {
                NpcData npcData = Singleton<Data>.Inst.npcData[list[dataIndex]];
                ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(list[dataIndex]);
                WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
                bool flag3 = this.restingWarriorList.Contains(npcData.Id);
                // A score of 0 falls back to the npc's base fight point, so the label still shows
                // a number.
                int num = Singleton<Warrior>.Inst.GetWarriorFightPoint(warriorIndex, false).score;
                bool flag4 = num == 0;
                if (flag4)
                {
                    num = FightFormula.GetBaseFightPoint(npcData.Id);
                }
                // Both triggers carry the warrior id. OnClick_WarriorIcon reads it back through
                // UIEventTrigger.current.
                this.selectWarriorItems[lineIndex, itemIndex].eventTrigger_Deploy.triggerInfo = list[dataIndex];
                this.selectWarriorItems[lineIndex, itemIndex].eventTrigger_Click.triggerInfo = list[dataIndex];
                this.selectWarriorItems[lineIndex, itemIndex].label_Name.text = Function.GetNpcName(npcData.Id, true);
                this.selectWarriorItems[lineIndex, itemIndex].label_Kind.text = Text.Get((uint)npcData.warriorDescription);
                this.selectWarriorItems[lineIndex, itemIndex].warriorWidget.UpdateWidget(false, list[dataIndex], 0, null);
                this.selectWarriorItems[lineIndex, itemIndex].warriorWidget.sprite_Icon.color = ((!flag3) ? Color.white : Consts.Unity_Color_Gray);
                this.selectWarriorItems[lineIndex, itemIndex].label_Rest.gameObject.SetActive(flag3);
                for (int i = 0; i < this.selectWarriorItems[lineIndex, itemIndex].sprite_Star.Length; i++)
                {
                    // Star count comes from the saved warrior when its npcId matches, otherwise
                    // from the npc table. Star i is white when i is below the count, so three
                    // stars light indices 0 to 2 and grey 3 and 4.
                    this.selectWarriorItems[lineIndex, itemIndex].sprite_Star[i].color = ((i >= ((warrior.npcId != npcData.Id) ? ((int)npcData.star) : ((int)warrior.star))) ? Color.gray : Color.white);
                }
                this.selectWarriorItems[lineIndex, itemIndex].sprite_BG.color = Consts.Unity_Color_White;
                this.selectWarriorItems[lineIndex, itemIndex].label_Level.text = "Lv." + warrior.level.ToString();
                this.selectWarriorItems[lineIndex, itemIndex].label_Level.color = Consts.Unity_Color_Orange;
                this.selectWarriorItems[lineIndex, itemIndex].label_Score.text = Text.Get(101u) + " " + num.ToString();
                // The deployed marker shows when this id is already among the pending picks.
                bool active = false;
                foreach (ushort current in this.selectingWarriorIDList)
                {
                    bool flag5 = current == list[dataIndex];
                    if (flag5)
                    {
                        active = true;
                        break;
                    }
                }
                this.selectWarriorItems[lineIndex, itemIndex].sprite_InDeploy.gameObject.SetActive(active);
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Makes two passes over the roster sorted by SortWarriorByFightPoint. The first takes the
    /// strongest non-resting warrior of each of six class descriptions, dropping a class once it is
    /// filled, so it adds at most six. The second fills the remaining slots with the strongest
    /// unpicked non-resting warriors up to 12. For example, 20 free warriors covering four classes
    /// give four class picks plus the next eight by score.
    /// </summary>
    private List<ushort> GetAutoSelectWarroir()
    {
        List<ushort> list = new List<ushort>();
        List<ushort> list2 = new List<ushort>();
        foreach (WarriorSaveData current in Singleton<Warrior>.Inst.warriors.Values)
        {
            list2.Add(current.npcId);
        }
        list2.Sort(new Comparison<ushort>(this.SortWarriorByFightPoint));
        // The six class description ids. UpdateSelectSkillsIcon and UpdateSkillsIcon map these
        // same ids, in this order, to icon slots 0 to 5.
        List<uint> list3 = new List<uint>();
        list3.Add(44043u);
        list3.Add(44044u);
        list3.Add(44045u);
        list3.Add(44046u);
        list3.Add(44047u);
        list3.Add(44049u);
        for (int i = 0; i < list2.Count; i++)
        {
            NpcData npcData = Singleton<Data>.Inst.npcData[list2[i]];
            bool flag = this.restingWarriorList.Contains(npcData.Id);
            if (!flag)
            {
                bool flag2 = list3.Contains(npcData.warriorDescription);
                if (flag2)
                {
                    list.Add(list2[i]);
                    list3.Remove(npcData.warriorDescription);
                }
            }
        }
        for (int j = 0; j < list2.Count; j++)
        {
            bool flag3 = list.Count >= 12;
            if (flag3)
            {
                break;
            }
            NpcData npcData2 = Singleton<Data>.Inst.npcData[list2[j]];
            bool flag4 = this.restingWarriorList.Contains(npcData2.Id);
            if (!flag4)
            {
                bool flag5 = !list.Contains(list2[j]);
                if (flag5)
                {
                    list.Add(list2[j]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Adds the clicked warrior unless it is resting, already picked, or the crew already holds 12.
    /// An ignored click changes nothing.
    /// </summary>
    public void OnClick_WarriorIcon()
    {
        ushort num = (ushort)UIEventTrigger.current.triggerInfo;
        bool flag = false;
        foreach (ushort current in this.selectingWarriorIDList)
        {
            bool flag2 = current == num;
            if (flag2)
            {
                flag = true;
                break;
            }
        }
        bool flag3 = this.restingWarriorList.Contains(num);
        if (flag3)
        {
            return;
        }
        else
        {
            bool flag4 = flag == true;
            if (flag4)
            {
                return;
            }
            else
            {
                bool flag5 = this.selectingWarriorIDList.Count >= 12;
                if (flag5)
                {
                    return;
                }
                else
                {
                    this.selectingWarriorIDList.Add(num);
                    this.scrollController_SelectWarrior.Refresh();
                    this.scrollController_Warrior.Refresh();
                    this.UpdateSelectSkillsIcon();
                    this.UpdateWarroirCountLabel();
                }
            }
        }
    }

    /// <summary>
    /// Greys each mode entry that is done for the day.
    /// </summary>
    private void UpdateEnterSprite()
    {
        this.SetEnterSprite(this.sprite_EnterHard, this.isHardDone);
        this.SetEnterSprite(this.sprite_EnterNormal, this.isNormalDone);
    }

    /// <summary>
    /// A finished mode gets a grey button and label and a disabled collider, so it can no longer be
    /// entered.
    /// </summary>
    private void SetEnterSprite(UISprite enterSprite, bool isStop)
    {
        UILabel componentInChildren = enterSprite.GetComponentInChildren<UILabel>();
        Color color = (!isStop) ? Color.white : Consts.Unity_Color_Gray;
        componentInChildren.color = color;
        Color color2 = (!isStop) ? Color.white : Consts.Unity_Color_Gray;
        enterSprite.color = color2;
        enterSprite.collider.enabled = !isStop;
    }

    /// <summary>
    /// Intro state: sends request 86, hides the ship and selection panels, greys finished modes and
    /// clears the mode so the background is drawn untinted and unrotated. The remaining-run count
    /// is rewritten every time.
    /// </summary>
    private void OnOpenIntro()
    {
        ClientSocket.Send(20,(byte)86, true);
        this.rootObj_Intro.SetActive(true);
        this.rootObj_ShipBase.SetActive(false);
        this.rootObj_Select.SetActive(false);
        this.rootObj_ShipUpper.SetActive(false);
        this.UpdateEnterSprite();
        this.mode = Mode.none;
        this.UpdateShipTexture();
        ActivityData activityData;
        bool flag = Singleton<Data>.Inst.activityData.TryGetValue(20027, out activityData);
        if (flag)
        {
            // Reward i comes from activityData.rewards[i], so the reward list needs at least as
            // many entries as itemController_Rewards.
            for (int i = 0; i < this.itemController_Rewards.Length; i++)
            {
                this.itemController_Rewards[i].UpdateWidget(true, activityData.rewards[i], new EventDelegate(new EventDelegate.Callback(this.Reward_OnClick)), activityData.rewards[i]);
            }
        }
        this.label_LeftCount.text = Text.Get(486u) + this.leftCount.ToString();
    }

    /// <summary>
    /// Sends the current mode byte as request 81. The mode has to be set before this call.
    /// </summary>
    private void AskStageData()
    {
        ClientSocket.sendPacket.Clear();
        byte value = (byte)this.mode;
        ClientSocket.sendPacket.Add(value);
        ClientSocket.Send(20, 81, ClientSocket.sendPacket, true);
    }

    public void OnClick_EnterNormal()
    {
        this.EnterMode(Mode.normal);
    }

    public void OnClick_EnterHard()
    {
        this.EnterMode(Mode.hard);
    }

    /// <summary>
    /// Order matters. The mode is set before AskStageData so the request carries it, and before
    /// OnOpenSelectUI so texture, label and layout use it.
    /// </summary>
    private void EnterMode(Mode m)
    {
        this.mode = m;
        this.AskStageData();
        this.UpdateSpots(this.nowPos);
        this.OnOpenSelectUI();
    }

    public void Reward_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    /// <summary>
    /// Clears only the init and daily-done flags. ResetData clears the voyage state.
    /// </summary>
    public void ResetDailyData()
    {
        this.isInitData = false;
        this.isNormalDone = false;
        this.isHardDone = false;
    }

    /// <summary>
    /// Returns the voyage state to its pre-start values. stageInfoAy becomes null until the next
    /// stage reply fills it again.
    /// </summary>
    public void ResetData()
    {
        this.vaildIndex = 0;
        this.stageInfoAy = null;
        this.isInitData = false;
        this.nowPos = 0;
        this.nowEvent = -1;
        this.infoList.Clear();
        this.warriorDataList.Clear();
        this.selectingWarriorIDList.Clear();
        this.endMinites = 0.0;
        this.startTime = default(DateTime);
        this.endPos = 0;
        this.events = null;
        this.isSendingMsg = false;
        this.isStartJourny = false;
        this.enemyHPRemain = 0;
        this.mode = Mode.none;
        this.IsSelecting = false;
    }

    /// <summary>
    /// Resets both voyage and daily state on the cached instance. The implicit Unity object bool
    /// check skips a missing or destroyed UI.
    /// </summary>
    public static void LoginReset()
    {
        UIBattleShip ui = UIs.GetUI<UIBattleShip>();
        bool flag = ui;
        if (flag)
        {
            ui.ResetData();
            ui.ResetDailyData();
        }
    }

    /// <summary>
    /// Reads a mode byte, a count byte and that many ushort stage ids. Only a list of exactly eight
    /// replaces stageInfoAy; any other count is logged and the previous ids stay.
    /// </summary>
    public void OnReciveAskStage(Packet packet)
    {
        this.mode = (Mode)packet.Get<byte>(0);
        byte b = packet.Get<byte>(0);
        List<ushort> list = new List<ushort>();
        for (int i = 0; i < (int)b; i++)
        {
            list.Add(packet.Get<ushort>(0));
        }
        bool flag = list.Count != 8;
        if (flag)
        {
            Debug.Log("Error Stage Count is Not 8");
        }
        else
        {
            this.stageInfoAy = list.ToArray();
        }
    }

    /// <summary>
    /// Packet order: ushort elapsed seconds and byte event count. Each event has a ushort id
    /// followed by bytes for period, current warrior idx, its HP and the remaining-crew HP. Then
    /// come a byte crew count with ushort ids, then an enemy HP byte. Reading out of this order
    /// shifts every later field.
    /// </summary>
    public void OnReciveFullData(Packet packet)
    {
        ushort num = packet.Get<ushort>(0);
        // Back-dates the start so elapsed time keeps counting locally from server time. For
        // example, 600 seconds puts the start ten minutes ago.
        this.startTime = Singleton<Role>.Inst.serverDateTime.AddSeconds((double)(-(double)num));
        this.nowEvent = 0;
        byte b = packet.Get<byte>(0);
        // A fresh 40-slot array per reply, so data from a previous voyage never carries over.
        this.events = new UIBattleShip.BattleShipEvent[40];
        for (int i = 0; i < this.events.Length; i++)
        {
            this.events[i] = new UIBattleShip.BattleShipEvent();
        }
        this.startEvent.eventDatas.Clear();
        for (int j = 0; j < (int)b; j++)
        {
            UIBattleShip.ShipEventData shipEventData = new UIBattleShip.ShipEventData();
            shipEventData.eventId = packet.Get<ushort>(0);
            byte b2 = packet.Get<byte>(0);
            shipEventData.currentWarriorIndex = packet.Get<byte>(0);
            shipEventData.currentWarriorHp = packet.Get<byte>(0);
            shipEventData.AllWarriorHp = packet.Get<byte>(0);
            // Period p from 1 to 40 goes to events[p - 1] and period 0 goes to startEvent; other
            // periods are dropped. Byte minus int is computed as int, so period 0 gives -1 instead
            // of wrapping.
            bool flag = (int)(b2 - 1) >= 0 && (int)(b2 - 1) < this.events.Length;
            if (flag)
            {
                this.events[(int)(b2 - 1)].eventDatas.Add(shipEventData);
                // Holds the period of the last in-range event read, not the largest period seen,
                // so the read order decides endMinites.
                this.vaildIndex = (int)(b2 - 1);
            }
            else
            {
                bool flag2 = b2 == 0;
                if (flag2)
                {
                    this.startEvent.eventDatas.Add(shipEventData);
                }
            }
        }
        byte b3 = packet.Get<byte>(0);
        this.warriorDataList.Clear();
        for (int k = 0; k < (int)b3; k++)
        {
            UIBattleShip.ShipWarriorData shipWarriorData = new UIBattleShip.ShipWarriorData();
            // Crew starts at full HP with a 1-based idx in packet order. Later updates assign
            // hpPercent by comparing against this idx.
            shipWarriorData.hpPercent = 1f;
            shipWarriorData.idx = k + 1;
            shipWarriorData.id = packet.Get<ushort>(0);
            this.warriorDataList.Add(shipWarriorData);
        }
        this.enemyHPRemain = packet.Get<byte>(0);
        Debug.Log("Peroid: " + this.vaildIndex);
        Debug.Log("enemyHPRemain:" + this.enemyHPRemain);
        // Integer maths: vaildIndex 12 gives 13 × 30 / 5 = 78 minutes and endPos 12 / 5 = 2.
        this.endMinites = (double)((this.vaildIndex + 1) * 30 / 5);
        this.endPos = this.vaildIndex / 5;
        // Releases the start lock and shows the voyage with a forced refresh, so spots and the log
        // are drawn regardless of previous values.
        this.isSendingMsg = false;
        this.OnOpenUpper(true);
    }

    /// <summary>
    /// Live HP update: ushort elapsed seconds, then the current warrior idx, its HP percent and the
    /// remaining-crew HP percent. Lower idx values drop to 0, the current one takes its own HP and
    /// higher ones take the shared value. For example, idx 3 with 40 and 100 leaves idx 1 and 2 at
    /// 0, idx 3 at 0.4 and the rest at 1.0.
    /// </summary>
    public void OnRecvieUpdateJourny(Packet packet)
    {
        ushort num = packet.Get<ushort>(0);
        this.startTime = Singleton<Role>.Inst.serverDateTime.AddSeconds((double)(-(double)num));
        byte b = packet.Get<byte>(0);
        byte b2 = packet.Get<byte>(0);
        ushort num2 = (ushort)packet.Get<byte>(0);
        for (int i = 0; i < this.warriorDataList.Count; i++)
        {
            bool flag = this.warriorDataList[i].idx > (int)b;
            if (flag)
            {
                this.warriorDataList[i].hpPercent = (float)num2 / 100f;
            }
            else
            {
                bool flag2 = this.warriorDataList[i].idx < (int)b;
                if (flag2)
                {
                    this.warriorDataList[i].hpPercent = 0f;
                }
                else
                {
                    this.warriorDataList[i].hpPercent = (float)b2 / 100f;
                }
            }
        }
        this.warriorDataList.Sort(new Comparison<ShipWarriorData>(this.SortWarriorData));
        this.UpdateUpperRelatedWarroir();
    }

    /// <summary>
    /// A zero result byte changes nothing. Any other value clears the voyage state and sends
    /// request 2 with the activity id again.
    /// </summary>
    public void OnReciveTakeReward(Packet packet)
    {
        byte b = packet.Get<byte>(0);
        bool flag = b == 0;
        if (!flag)
        {
            this.ResetData();
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.GetActivityId(EActivity.BattleShip));
            ClientSocket.Send(20, 2, ClientSocket.sendPacket, true);
        }
    }

    /// <summary>
    /// Replaces the resting list with a byte count followed by that many ushort ids.
    /// </summary>
    public void OnReciveAskRestWarrior(Packet packet)
    {
        this.restingWarriorList.Clear();
        byte b = packet.Get<byte>(0);
        for (int i = 0; i < (int)b; i++)
        {
            ushort item = packet.Get<ushort>(0);
            this.restingWarriorList.Add(item);
        }
    }

    /// <summary>
    /// Reads normal-done, hard-done and voyage-running flags, then a mode byte only when a voyage
    /// runs, and asks stage data for that mode. If the UI is closed, it is marked initialised and
    /// opened, which runs OnOpenUI. If the UI is already open, only the intro panel is refreshed.
    /// </summary>
    public void OnReciveIsInJounry(byte sleftCount, Packet packet)
    {
        this.leftCount = sleftCount;
        this.label_LeftCount.text = Text.Get(486u) + this.leftCount.ToString();
        this.isNormalDone = (packet.Get<byte>(0) == 1);
        this.isHardDone = (packet.Get<byte>(0) == 1);
        this.isStartJourny = (packet.Get<byte>(0) == 1);
        bool flag = this.isStartJourny;
        if (flag)
        {
            this.mode = (Mode)packet.Get<byte>(0);
            this.AskStageData();
        }
        else
        {
            this.mode = Mode.none;
        }
        bool flag2 = !UIs.Visible<UIBattleShip>();
        if (flag2)
        {
            this.isInitData = true;
            UIs.OpenUI<UIBattleShip>(new object[0]);
        }
        else
        {
            this.OnOpenIntro();
        }
    }

    /// <summary>
    /// Target of InvokeRepeating, referenced by its name string in InvokeTimeUpdate and
    /// OnCloseUpper, so renaming it breaks both.
    /// </summary>
    private void UnforcedUpdate()
    {
        this.UpdateTime(false);
    }

    /// <summary>
    /// Replays the voyage at current server time. Minutes are clamped to endMinites, spot = minutes
    /// / 30 capped at 8 (endPos once ended), and period = minutes / 6 - 1 capped at 39; 75 minutes
    /// gives spot 2 and period 11. Forced calls redraw spots and log unconditionally, while timed
    /// calls redraw only what changed. The start log is rebuilt every tick until the first period
    /// begins.
    /// </summary>
    private void UpdateTime(bool forceUpdate)
    {
        bool flag = !this.isStartJourny;
        if (!flag)
        {
            if (this.events != null)
            {
                TimeSpan timeSpan = Singleton<Role>.Inst.serverDateTime - this.startTime;
                double num = timeSpan.TotalMinutes + (double)this.debugAddTime;
                bool flag2 = this.endMinites <= num;
                num = ((!flag2) ? num : this.endMinites);
                this.UpdateTimeProgress(num);
                int num2 = this.nowPos;
                int num3 = this.nowEvent;
                this.nowPos = (flag2 ? this.endPos : ((int)(num / 30.0)));
                this.nowPos = Mathf.Min(this.nowPos, 8);
                this.nowEvent = (int)(num / 6.0) - 1;
                this.nowEvent = Mathf.Min(this.nowEvent, 39);
                if (forceUpdate)
                {
                    this.UpdateSpots(this.nowPos);
                    bool flag3 = this.nowEvent < 0;
                    if (flag3)
                    {
                        this.UpdateStartInfo();
                    }
                    else
                    {
                        this.UpdateToLastedEvent();
                        this.UpdateInfoList();
                    }
                }
                else
                {
                    bool flag4 = num2 != this.nowPos;
                    if (flag4)
                    {
                        this.UpdateSpots(this.nowPos);
                    }
                    bool flag5 = this.nowEvent < 0;
                    if (flag5)
                    {
                        this.UpdateStartInfo();
                    }
                    else
                    {
                        bool flag6 = num3 != this.nowEvent;
                        if (flag6)
                        {
                            this.UpdateToLastedEvent();
                            this.UpdateInfoList();
                        }
                    }
                }
                // Runs every pass, so the result buttons appear on the first tick after the end
                // minute.
                this.UpdateResult(this.CheckIsEnd());
            }
        }
    }

    /// <summary>
    /// Applies HP from the last entry of the current period using the same idx rule as
    /// OnRecvieUpdateJourny, then re-sorts the crew and refreshes the strip, class icons and
    /// models. A period with no events leaves HP unchanged.
    /// </summary>
    private void UpdateToLastedEvent()
    {
        bool flag = this.events == null;
        if (!flag)
        {
            bool flag2 = this.nowEvent < 0 || this.nowEvent >= this.events.Length;
            if (!flag2)
            {
                BattleShipEvent battleShipEvent = this.events[this.nowEvent];
                bool flag3 = battleShipEvent.eventDatas.Count <= 0;
                if (!flag3)
                {
                    List<ShipEventData> eventDatas = battleShipEvent.eventDatas;
                    ShipEventData shipEventData = eventDatas[eventDatas.Count - 1];
                    for (int i = 0; i < this.warriorDataList.Count; i++)
                    {
                        bool flag4 = this.warriorDataList[i].idx > (int)shipEventData.currentWarriorIndex;
                        if (flag4)
                        {
                            this.warriorDataList[i].hpPercent = (float)shipEventData.AllWarriorHp / 100f;
                        }
                        else
                        {
                            bool flag5 = this.warriorDataList[i].idx < (int)shipEventData.currentWarriorIndex;
                            if (flag5)
                            {
                                this.warriorDataList[i].hpPercent = 0f;
                            }
                            else
                            {
                                this.warriorDataList[i].hpPercent = (float)shipEventData.currentWarriorHp / 100f;
                            }
                        }
                    }
                    this.warriorDataList.Sort(new Comparison<ShipWarriorData>(this.SortWarriorData));
                    this.UpdateUpperRelatedWarroir();
                }
            }
        }
    }

    /// <summary>
    /// Looks up a text entry and fills its placeholders. An empty text table or a missing key logs
    /// a warning and gives an empty string.
    /// </summary>
    public string Get(uint key, byte stageInfoIdx, RandomEventData data, byte firstIdx)
    {
        bool flag = Singleton<Data>.Inst.textDictionary.Count <= 0;
        string result;
        if (flag)
        {
            Debug.LogWarning("Text is not loaded.");
            result = string.Empty;
        }
        else
        {
            bool flag2 = !Singleton<Data>.Inst.textDictionary.ContainsKey(key);
            if (flag2)
            {
                Debug.LogWarning("Text[" + key + "] is empty.");
                result = string.Empty;
            }
            else
            {
                string a = this.ParseText(Singleton<Data>.Inst.textDictionary[key], stageInfoIdx, data, firstIdx, -1, -1);
                bool flag3 = a == null;
                if (flag3)
                {
                    result = string.Empty;
                }
                else
                {
                    result = a;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Fills placeholders written %k% or %k=v%, one per call, left to right, recursing after each.
    /// Searching begins one past secondIndex, so outer calls pass -1 to start at 0. After a fill,
    /// secondIndex moves to the end of the inserted text: "A %3% B" with a three-letter name
    /// resumes at index 5. Replace swaps every copy of the same token at once.
    /// </summary>
    public string ParseText(string text, byte stageInfoIdx, RandomEventData data, byte firstIdx, int firstIndex = -1, int secondIndex = -1)
    {
        bool flag = secondIndex >= text.Length;
        string result;
        if (flag)
        {
            result = text;
        }
        else
        {
            firstIndex = text.IndexOf('%', secondIndex + 1);
            bool flag2 = firstIndex == -1;
            if (flag2)
            {
                result = text;
            }
            else
            {
                secondIndex = text.IndexOf('%', firstIndex + 1);
                bool flag3 = secondIndex == -1;
                if (flag3)
                {
                    result = text;
                }
                else
                {
                    // The '=' is looked for only between the two percent signs. Without it, the
                    // key is the whole token and the value is 0.
                    int num = text.IndexOf('=', firstIndex + 1, secondIndex - (firstIndex + 1));
                    int @int;
                    if (num != -1)
                    {
                        @int = StringUtil.ToInt(text.Substring(firstIndex + 1, num - (firstIndex + 1)));
                    }
                    else
                    {
                        @int = StringUtil.ToInt(text.Substring(firstIndex + 1, secondIndex - (firstIndex + 1)));
                    }
                    int int2;
                    if (num != -1)
                    {
                        int2 = StringUtil.ToInt(text.Substring(num + 1, secondIndex - (num + 1)));
                    }
                    else
                    {
                        int2 = 0;
                    }
                    string parseText = this.GetParseText(@int, int2, data, firstIdx, stageInfoIdx);
                    bool flag4 = string.IsNullOrEmpty(parseText);
                    // An empty fill returns the text with this placeholder and every later one
                    // left as written.
                    if (flag4)
                    {
                        result = text;
                    }
                    else
                    {
                        result = this.ParseText(text.Replace(text.Substring(firstIndex, secondIndex - firstIndex + 1), parseText), stageInfoIdx, data, firstIdx, firstIndex, firstIndex + parseText.Length - 1);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Maps placeholder keys 1 to 8 to fillers. Keys 3 and 6 use the event's warrior idx, 4 picks a
    /// random idx from it upward, and 8 names the stage for the period. Any other key gives an
    /// empty string.
    /// </summary>
    private string GetParseText(int parameter1, int parameter2, RandomEventData data, byte firstIdx, byte stageInfoIdx)
    {
        string result;
        switch (parameter1)
        {
            case 1:
                result = this.TimeHour();
                break;
            case 2:
                result = this.TimeMinitues();
                break;
            case 3:
                result = this.FirstWarroirName(firstIdx);
                break;
            case 4:
                result = this.RamdonWarriorName(firstIdx);
                break;
            case 5:
                result = Text.Get(data.strName);
                break;
            case 6:
                result = this.JustDeadWarriorName(firstIdx);
                break;
            case 7:
                result = this.EnemyHpRemain();
                break;
            case 8:
                result = this.StageEnemyName(stageInfoIdx);
                break;
            default:
                result = string.Empty;
                break;
        }
        return result;
    }

    /// <summary>
    /// TimeSpan.Hours is only the hours component, so a 25-hour span shows 1.
    /// </summary>
    private string TimeHour()
    {
        TimeSpan timeSpan = Singleton<Role>.Inst.serverDateTime - this.startTime;
        return timeSpan.Hours.ToString();
    }

    /// <summary>
    /// TimeSpan.Minutes is already within 0 to 59, so the modulo leaves it unchanged.
    /// </summary>
    private string TimeMinitues()
    {
        TimeSpan timeSpan = Singleton<Role>.Inst.serverDateTime - this.startTime;
        return (timeSpan.Minutes % 60).ToString();
    }

    /// <summary>
    /// Name of the crew member whose 1-based idx equals the event's warrior index, or empty when
    /// none matches or the npc id is unknown.
    /// </summary>
    private string FirstWarroirName(byte idx)
    {
        foreach (ShipWarriorData current in this.warriorDataList)
        {
            bool flag = current.idx == (int)idx;
            if (flag)
            {
                NpcData npcData;
                bool flag2 = Singleton<Data>.Inst.npcData.TryGetValue(current.id, out npcData);
                if (flag2)
                {
                    return Text.Get(npcData.name);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks an idx in the range [idx, crew count]. The upper bound is inclusive.
    /// </summary>
    private string RamdonWarriorName(byte idx)
    {
        System.Random random = new System.Random();
        // With idx 3 and 12 crew, this picks 3 to 12. An idx past the crew size, such as 13 with
        // 12 crew, can only pick 13, which matches nobody and yields an empty string.
        int n = random.Next((int)idx, Mathf.Max((int)idx, this.warriorDataList.Count) + 1);
        foreach (ShipWarriorData current in this.warriorDataList)
        {
            bool flag = current.idx == n;
            if (flag)
            {
                NpcData npcData;
                bool flag2 = Singleton<Data>.Inst.npcData.TryGetValue(current.id, out npcData);
                if (flag2)
                {
                    return Text.Get(npcData.name);
                }
            }
        }
        return string.Empty;
    }

    private string EnemyHpRemain()
    {
        // The enemy HP byte as text plus a percent sign, so 35 becomes "35%".
        return this.enemyHPRemain.ToString() + "%";
    }

    /// <summary>
    /// This looks up the fighter whose idx matches, so the HP re-sort of the list does not
    /// change the result.
    /// </summary>
    private string JustDeadWarriorName(byte idx)
    {
        int num = this.warriorDataList.FindIndex(w => w.idx == (int)idx);
        bool flag = num < 0 || num >= this.warriorDataList.Count;
        string result;
        if (flag)
        {
            result = string.Empty;
        }
        else
        {
            NpcData npcData;
            bool flag2 = Singleton<Data>.Inst.npcData.TryGetValue(this.warriorDataList[num].id, out npcData);
            if (flag2)
            {
                result = Text.Get(npcData.name);
            }
            else
            {
                result = string.Empty;
            }
        }
        return result;
    }

    /// <summary>
    /// Stage name for a spot index into stageInfoAy. Out-of-range indices, including 255 from the
    /// first periods, give an empty string.
    /// </summary>
    private string StageEnemyName(byte stageidx)
    {
        bool flag = (int)stageidx < 0 || (int)stageidx >= this.stageInfoAy.Length;
        string result;
        if (flag)
        {
            result = string.Empty;
        }
        else
        {
            RandomEventData randomEventData;
            bool flag2 = Singleton<Data>.Inst.randomEventData.TryGetValue(this.stageInfoAy[(int)stageidx], out randomEventData);
            if (flag2)
            {
                result = Text.Get(randomEventData.strName);
            }
            else
            {
                result = string.Empty;
            }
        }
        return result;
    }

    /// <summary>
    /// Adds up to three text lines per event at the front of infoList. The stage index is (period +
    /// 1) / 5 - 1, so period 4 gives 0 and period 9 gives 1. Periods 0 to 3 give -1, which the byte
    /// cast turns into 255.
    /// </summary>
    private void AddInfoToList(BattleShipEvent bevent, int period)
    {
        bool flag = bevent.eventDatas.Count <= 0;
        if (!flag)
        {
            RandomEventData randomEventData = new RandomEventData();
            byte stageInfoIdx = (byte)((period + 1) / 5 - 1);
            foreach (ShipEventData current in bevent.eventDatas)
            {
                ushort eventId = current.eventId;
                bool flag2 = !Singleton<Data>.Inst.randomEventData.TryGetValue(eventId, out randomEventData);
                if (!flag2)
                {
                    bool flag3 = randomEventData.eventString != 0u;
                    if (flag3)
                    {
                        // Each line is inserted at index 0, so within one event eventString3 ends
                        // up above eventString2, which sits above eventString.
                        this.infoList.Insert(0, this.Get(randomEventData.eventString, stageInfoIdx, randomEventData, current.currentWarriorIndex));
                    }
                    bool flag4 = randomEventData.eventString2 != 0u;
                    if (flag4)
                    {
                        this.infoList.Insert(0, this.Get(randomEventData.eventString2, stageInfoIdx, randomEventData, current.currentWarriorIndex));
                    }
                    bool flag5 = randomEventData.eventString3 != 0u;
                    if (flag5)
                    {
                        this.infoList.Insert(0, this.Get(randomEventData.eventString3, stageInfoIdx, randomEventData, current.currentWarriorIndex));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Log before the first period ends: only startEvent lines. The chat list scrolls to the top if
    /// it is visible.
    /// </summary>
    private void UpdateStartInfo()
    {
        bool flag = this.events == null;
        if (!flag)
        {
            this.infoList.Clear();
            this.AddInfoToList(this.startEvent, 0);
            bool activeInHierarchy = this.chatScrollController.gameObject.activeInHierarchy;
            if (activeInHierarchy)
            {
                this.chatScrollController.UpdateTo(0, 0);
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole log from startEvent and periods 0 to nowEvent, inserting at the front so
    /// the newest lines lead. Entries beyond 100 are then removed from the end, where the oldest
    /// lines sit.
    /// </summary>
    private void UpdateInfoList()
    {
        bool flag = this.nowEvent < 0 || this.events == null;
        if (!flag)
        {
            this.infoList.Clear();
            this.AddInfoToList(this.startEvent, 0);
            for (int i = 0; i <= this.nowEvent; i++)
            {
                bool flag2 = i >= this.events.Length;
                if (!flag2)
                {
                    bool flag3 = i == this.nowEvent - 1;
                    if (flag3)
                    {
                        this.AddInfoToList(this.events[i], i);
                    }
                    else
                    {
                        this.AddInfoToList(this.events[i], i);
                    }
                }
            }
            while (this.infoList.Count > 100)
            {
                this.infoList.RemoveAt(this.infoList.Count - 1);
            }
            bool activeInHierarchy = this.chatScrollController.gameObject.activeInHierarchy;
            if (activeInHierarchy)
            {
                this.chatScrollController.UpdateTo(0, 0);
            }
        }
    }

    /// <summary>
    /// Crew order: living members by idx first, then fallen members by idx. For example, idx 1 dead
    /// with 2 and 3 alive sorts as 2, 3, 1.
    /// </summary>
    public int SortWarriorData(ShipWarriorData a, ShipWarriorData b)
    {
        bool flag = (double)a.hpPercent <= 0.0;
        bool flag2 = (double)b.hpPercent <= 0.0;
        int result;
        if (flag && flag2)
        {
            result = a.idx.CompareTo(b.idx);
        }
        else
        {
            bool flag3 = flag;
            if (flag3)
            {
                result = 1;
            }
            else
            {
                bool flag4 = flag2;
                if (flag4)
                {
                    result = -1;
                }
                else
                {
                    result = a.idx.CompareTo(b.idx);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Looks up crew strip widgets by child name. Each cell needs Sprite_BG, Sprite_Hp,
    /// WarriorWidget, Sprite_HpBG, Sprite_Dead and Label_Kind.
    /// </summary>
    private void ScrollController_Warrior_OnInit(GameObject[,] items)
    {
        this.warriorItems = new WarriorItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.warriorItems[i, j] = new WarriorItem();
                this.warriorItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
                this.warriorItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                this.warriorItems[i, j].sprite_HP = items[i, j].transform.FindChild("Sprite_Hp").GetComponent<UISprite>();
                this.warriorItems[i, j].warriorWidget = items[i, j].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();
                this.warriorItems[i, j].sprite_HPBG = items[i, j].transform.FindChild("Sprite_HpBG").GetComponent<UISprite>();
                this.warriorItems[i, j].sprite_Dead = items[i, j].transform.FindChild("Sprite_Dead").GetComponent<UISprite>();
                this.warriorItems[i, j].label_Kind = items[i, j].transform.FindChild("Label_Kind").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Lists the pending picks while IsSelecting, otherwise warriorDataList in its current HP
    /// order. Class labels show while selecting or while the voyage panel is hidden. Otherwise the
    /// cell shows an HP bar filled to hpPercent, or a grey icon and dead marker at exactly 0.
    /// </summary>
    private bool ScrollController_Warrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        bool flag = dataIndex < 0;
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            if (this.IsSelecting)
            {
                bool flag2 = dataIndex >= this.selectingWarriorIDList.Count;
                if (flag2)
                {
                    return false;
                }
            }
            else
            {
                bool flag3 = dataIndex >= this.warriorDataList.Count;
                if (flag3)
                {
                    return false;
                }
            }
            ushort num = (ushort)(this.IsSelecting ? this.selectingWarriorIDList[dataIndex] : this.warriorDataList[dataIndex].id);
            bool flag4 = !Singleton<Data>.Inst.npcData.ContainsKey(num);
            if (flag4)
            {
                result = false;
            }
            else
            {
                NpcData npcData = Singleton<Data>.Inst.npcData[num];
                bool flag5 = !this.rootObj_ShipUpper.activeInHierarchy;
                bool flag6 = this.IsSelecting ? true : flag5;
                this.warriorItems[lineIndex, itemIndex].warriorWidget.UpdateWidget(false, (ushort)num, 0, null);
                this.warriorItems[lineIndex, itemIndex].eventTrigger.triggerInfo = num;
                this.warriorItems[lineIndex, itemIndex].label_Kind.gameObject.SetActive(flag6);
                this.warriorItems[lineIndex, itemIndex].sprite_HP.gameObject.SetActive(!flag6);
                this.warriorItems[lineIndex, itemIndex].sprite_HPBG.gameObject.SetActive(!flag6);
                this.warriorItems[lineIndex, itemIndex].sprite_Dead.gameObject.SetActive(!flag6);
                bool flag7 = flag6;
                if (flag7)
                {
                    this.warriorItems[lineIndex, itemIndex].warriorWidget.sprite_Icon.color = Color.white;
                    this.warriorItems[lineIndex, itemIndex].label_Kind.text = Text.Get((uint)npcData.warriorDescription);
                }
                else
                {
                    bool flag8 = this.warriorDataList[dataIndex].hpPercent != 0f;
                    this.warriorItems[lineIndex, itemIndex].sprite_HP.gameObject.SetActive(flag8);
                    this.warriorItems[lineIndex, itemIndex].sprite_HPBG.gameObject.SetActive(flag8);
                    this.warriorItems[lineIndex, itemIndex].sprite_Dead.gameObject.SetActive(!flag8);
                    bool flag9 = flag8;
                    if (flag9)
                    {
                        this.warriorItems[lineIndex, itemIndex].warriorWidget.sprite_Icon.color = Color.white;
                        this.warriorItems[lineIndex, itemIndex].sprite_HP.fillAmount = this.warriorDataList[dataIndex].hpPercent;
                    }
                    else
                    {
                        this.warriorItems[lineIndex, itemIndex].warriorWidget.sprite_Icon.color = Color.gray;
                    }
                }
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Removes a clicked crew-strip warrior from the selection, but only while the roster picker is
    /// open. Other clicks do nothing.
    /// </summary>
    public void OnClick_BaseWarriorIcon()
    {
        bool flag = !this.scrollController_SelectWarrior.gameObject.activeInHierarchy;
        if (!flag)
        {
            ushort num = (ushort)UIEventTrigger.current.triggerInfo;
            bool flag2 = !Singleton<Data>.Inst.npcData.ContainsKey(num);
            if (!flag2)
            {
                foreach (ushort current in this.selectingWarriorIDList)
                {
                    bool flag3 = current == num;
                    if (flag3)
                    {
                        // Breaking right after Remove stops the foreach from continuing over a
                        // list it has just changed.
                        this.selectingWarriorIDList.Remove(current);
                        break;
                    }
                }
                this.scrollController_SelectWarrior.Refresh();
                this.scrollController_Warrior.Refresh();
                this.UpdateSelectSkillsIcon();
                this.UpdateWarroirCountLabel();
            }
        }
    }

    /// <summary>
    /// Mall query callback. A success enables the paid continue offered after a lost voyage.
    /// </summary>
    public void MallCallBack(bool success, EUISell[] ids)
    {
        bool flag = success;
        if (flag)
        {
            this.canContinue = true;
        }
    }

    /// <summary>
    /// Shows or hides the Sprite_Spark child together with its TweenAlpha. A target without that
    /// child is left unchanged.
    /// </summary>
    private void SpriteSpark(GameObject sprite, bool isSpark)
    {
        bool flag = !sprite.transform.FindChild("Sprite_Spark");
        if (!flag)
        {
            UISprite component = sprite.transform.FindChild("Sprite_Spark").GetComponent<UISprite>();
            bool flag2 = component != null;
            if (flag2)
            {
                component.enabled = isSpark;
                component.GetComponent<TweenAlpha>().enabled = isSpark;
            }
        }
    }

    /// <summary>
    /// One-time setup. It sets trigger indices on spots and class icons and captures scene
    /// positions before any mode moves them. It also wires the three scroll lists to their init and
    /// update handlers before Initialize builds their cells.
    /// </summary>
    protected override void OnLoadComplete()
    {
        this.InitSpots();
        this.InitSpotLineNormalPos();
        this.InitSkillsEventTrigger();
        this.scrollController_Warrior.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_Warrior_OnInit);
        this.scrollController_Warrior.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_Warrior_OnUpdate);
        this.scrollController_Warrior.Initialize();
        this.chatScrollController.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_Chat_OnInit);
        this.chatScrollController.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_Chat_OnUpdate);
        this.chatScrollController.Initialize();
        this.scrollController_SelectWarrior.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_SelectWarrior_OnInit);
        this.scrollController_SelectWarrior.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_SelectWarrior_OnUpdate);
        this.scrollController_SelectWarrior.Initialize();
        this.label_LeftCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// With data already loaded, the UI opens directly. Otherwise it sends request 2 with the
    /// activity id instead of opening.
    /// </summary>
    public void Open()
    {
        bool flag = this.isInitData;
        if (flag)
        {
            UIs.OpenUI<UIBattleShip>(new object[0]);
        }
        else
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(Singleton<Activity>.Inst.GetActivityId(EActivity.BattleShip));
            ClientSocket.Send(20, 2, ClientSocket.sendPacket, true);
        }
    }

    private void LoadTexture()
    {
        TextureManager.Load("BattleShip_31024", new TextureManager.LoadEndCallback(this.BGCallBack), null);
    }

    /// <summary>
    /// A null texture or a missing target widget leaves the background as it is.
    /// </summary>
    private void BGCallBack(Texture texture, object parameter)
    {
        bool flag = texture == null;
        if (!flag)
        {
            bool flag2 = this.texture_BG == null;
            if (!flag2)
            {
                this.texture_BG.mainTexture = texture;
            }
        }
    }

    /// <summary>
    /// Starts the mall continue query, the background load and the two-second timers. A running
    /// voyage shows the ship panel, first sending request 83 when no event data is held; otherwise
    /// the intro is shown.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[]
        {
            EUISell.BattleShipContinue
        }, new Mall.UIQueryCallback(this.MallCallBack));
        this.LoadTexture();
        bool flag = this.isStartJourny;
        if (flag)
        {
            bool flag2 = this.events != null;
            if (flag2)
            {
                this.OnOpenUpper(false);
            }
            else
            {
                ClientSocket.Send(20, 83, true);
                this.OnOpenUpper(false);
            }
        }
        else
        {
            this.OnOpenIntro();
        }
        this.InvokeTimeUpdate();
    }

    /// <summary>
    /// Cancels both timers before the base close so nothing keeps updating a closed panel.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        this.OnCloseUpper();
        return base.OnCloseUI(paramList);
    }

    public void OnClick_Turtorial()
    {
        ActivityData activityData;
        bool flag = !Singleton<Data>.Inst.activityData.TryGetValue(20027, out activityData);
        if (!flag)
        {
            UIs.OpenUI<UITutorial>(new object[]
            {
                activityData.tutorialId
            });
        }
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIBattleShip>(new object[0]);
    }

    /// <summary>
    /// Toggles the voyage panel. The label is chosen from the state before the toggle, spot
    /// colliders are on only while the panel is hidden, and the strip is refreshed because its
    /// cells show HP or class by panel visibility.
    /// </summary>
    public void OnClick_GoRoute()
    {
        bool flag = this.rootObj_ShipUpper.activeInHierarchy;
        if (flag)
        {
            this.label_RouteBtn.text = Text.Get(805u);
        }
        else
        {
            this.label_RouteBtn.text = Text.Get(39022u);
        }
        this.rootObj_ShipUpper.SetActive(!flag);
        this.UpdateSpotsCollider(flag);
        this.UpdateTime(false);
        this.scrollController_Warrior.Refresh();
    }

    /// <summary>
    /// Hard mode tints the background and mirrors it around Y. Every other mode restores white and
    /// no rotation.
    /// </summary>
    private void UpdateShipTexture()
    {
        this.texture_BG.color = ((this.mode != Mode.hard) ? Color.white : this.HardMode_ShipColor);
        this.texture_BG.transform.localRotation = ((this.mode != Mode.hard) ? Quaternion.Euler(Vector3.zero) : Quaternion.Euler(new Vector3(0f, 180f, 0f)));
    }

    private void UpdateModeSpriteLabel()
    {
        // Mode none leaves whatever text the label already had.
        switch (this.mode)
        {
            case Mode.normal:
                this.label_Mode.text = Text.Get(52684u);
                break;
            case Mode.hard:
                this.label_Mode.text = Text.Get(52685u);
                break;
            default:
                break;
        }
    }

    private void InitSpots()
    {
        for (int i = 0; i < this.shipSpots.Length; i++)
        {
            UIEventTrigger component = this.shipSpots[i].GetComponent<UIEventTrigger>();
            bool flag = component != null;
            if (flag)
            {
                // The spot index stored here is read back by OnClick_StageSpot.
                component.triggerInfo = i;
            }
        }
    }

    /// <summary>
    /// Reads positions as laid out in the scene. It must run before UpdateSpotLinePos first moves
    /// anything, or hard positions would be captured as normal ones.
    /// </summary>
    private void InitSpotLineNormalPos()
    {
        Vector2 a = Vector2.zero;
        for (int i = 0; i < this.shipLines.Length; i++)
        {
            a = new Vector2(this.shipLines[i].localPosition.x, this.shipLines[i].localPosition.y);
            this.normal_Line_PosAy.Add(a);
        }
        a = Vector2.zero;
        for (int j = 0; j < this.shipSpots.Length; j++)
        {
            a = new Vector2(this.shipSpots[j].transform.localPosition.x, this.shipSpots[j].transform.localPosition.y);
            this.normal_Spot_PosAy.Add(a);
        }
    }

    /// <summary>
    /// Normal mode restores the captured positions. Hard mode uses the hard lists entry by entry
    /// with the zero fallback. Mode none leaves positions untouched. z is always kept.
    /// </summary>
    private void UpdateSpotLinePos()
    {
        bool flag = this.mode == Mode.normal;
        if (flag)
        {
            for (int i = 0; i < this.shipLines.Length; i++)
            {
                this.shipLines[i].transform.localPosition = new Vector3(this.normal_Line_PosAy[i].x, this.normal_Line_PosAy[i].y, this.shipLines[i].transform.localPosition.z);
            }
            for (int j = 0; j < this.shipSpots.Length; j++)
            {
                this.shipSpots[j].transform.localPosition = new Vector3(this.normal_Spot_PosAy[j].x, this.normal_Spot_PosAy[j].y, this.shipSpots[j].transform.localPosition.z);
            }
        }
        else
        {
            bool flag2 = this.mode == Mode.hard;
            if (flag2)
            {
                bool flag3 = this.hard_Line_PosAy != null;
                if (flag3)
                {
                    for (int k = 0; k < this.shipLines.Length; k++)
                    {
                        bool flag4 = this.hard_Line_PosAy[k] == Vector2.zero;
                        if (flag4)
                        {
                            this.shipLines[k].transform.localPosition = new Vector3(this.normal_Line_PosAy[k].x, this.normal_Line_PosAy[k].y, this.shipLines[k].transform.localPosition.z);
                        }
                        else
                        {
                            this.shipLines[k].transform.localPosition = new Vector3(this.hard_Line_PosAy[k].x, this.hard_Line_PosAy[k].y, this.shipLines[k].transform.localPosition.z);
                        }
                    }
                }
                bool flag5 = this.hard_Spot_PosAy != null;
                if (flag5)
                {
                    for (int l = 0; l < this.shipSpots.Length; l++)
                    {
                        bool flag6 = this.hard_Spot_PosAy[l] == Vector2.zero;
                        if (flag6)
                        {
                            this.shipSpots[l].transform.localPosition = new Vector3(this.normal_Spot_PosAy[l].x, this.normal_Spot_PosAy[l].y, this.shipSpots[l].transform.localPosition.z);
                        }
                        else
                        {
                            this.shipSpots[l].transform.localPosition = new Vector3(this.hard_Spot_PosAy[l].x, this.hard_Spot_PosAy[l].y, this.shipSpots[l].transform.localPosition.z);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spot 0 is the start and has no stage, so spot i maps to stageInfoAy[i - 1]. Spot 0 and
    /// indices past the array do nothing.
    /// </summary>
    public void OnClick_StageSpot()
    {
        int num = (int)UIEventTrigger.current.triggerInfo - 1;
        bool flag = num < 0 || num >= this.stageInfoAy.Length;
        if (!flag)
        {
            RandomEventData data;
            bool flag2 = Singleton<Data>.Inst.randomEventData.TryGetValue(this.stageInfoAy[num], out data);
            if (flag2)
            {
                this.UpdateStageHint(data);
            }
        }
    }

    /// <summary>
    /// With nowPos 2, spots 0 to 2 take the finished colour and loots 0 and 1 take
    /// spriteName_LockTreasure. Spot 3 pulses with loot 2 on spriteName_UnlockTreasure and keeps
    /// its previous colour, and spots 4 onward take the unfinished colour. Segment 2 is the moving
    /// line.
    /// </summary>
    private void UpdateSpots(int nowPos)
    {
        for (int i = 0; i < this.shipSpots.Length; i++)
        {
            bool flag = i <= nowPos;
            if (flag)
            {
                this.shipSpots[i].color = this.SpotColor_Finished;
                bool flag2 = i > 0;
                if (flag2)
                {
                    this.shipLoots[i - 1].spriteName = this.spriteName_LockTreasure;
                    this.shipSpots[i].GetComponent<UITweener>().enabled = false;
                }
            }
            else
            {
                bool flag3 = i == nowPos + 1;
                if (flag3)
                {
                    this.shipSpots[i].GetComponent<UITweener>().enabled = true;
                    bool flag4 = i > 0;
                    if (flag4)
                    {
                        this.shipLoots[i - 1].spriteName = this.spriteName_UnlockTreasure;
                    }
                }
                else
                {
                    this.shipSpots[i].color = this.SpotColor_UnFin;
                    bool flag5 = i > 0;
                    if (flag5)
                    {
                        this.shipLoots[i - 1].spriteName = this.spriteName_UnlockTreasure;
                        this.shipSpots[i].GetComponent<UITweener>().enabled = false;
                    }
                }
            }
        }
        for (int j = 0; j < this.shipRouteLines.Length; j++)
        {
            bool flag6 = j == nowPos;
            if (flag6)
            {
                this.SetLineColor(this.shipRouteLines[j], this.LineColor_Moving);
            }
            else
            {
                this.SetLineColor(this.shipRouteLines[j], this.LineColor_Else);
            }
        }
    }

    /// <summary>
    /// Tints every sprite under the line object, including nested children.
    /// </summary>
    private void SetLineColor(GameObject obj, Color c)
    {
        UISprite[] componentsInChildren = obj.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].color = c;
        }
    }

    private void UpdateSpotsCollider(bool value)
    {
        for (int i = 0; i < this.shipSpots.Length; i++)
        {
            this.shipSpots[i].collider.enabled = value;
        }
    }

    /// <summary>
    /// param1 values 1, 2 or 3 choose a type text; any other value leaves the type label with only
    /// its prefix. The icon sprite name is the icon number zero-padded to five digits, so 123
    /// becomes "00123".
    /// </summary>
    private void UpdateStageHint(RandomEventData data)
    {
        this.rootObj_StageHint.SetActive(true);
        this.hint_Label_Name.text = Text.Get(data.strName);
        string text = string.Empty;
        int param = data.param1;
        if (param != 1)
        {
            if (param != 2)
            {
                if (param == 3)
                {
                    text = Text.Get(39016u);
                }
            }
            else
            {
                text = Text.Get(39017u);
            }
        }
        else
        {
            text = Text.Get(39018u);
        }
        this.hint_Label_Type.text = Text.Get(39028u) + text;
        this.hint_Label_Detail.text = Text.Get(data.info);
        this.hint_Sprite_Icon.spriteName = data.icon.ToString("00000");
    }

    public void OnClick_HintBG()
    {
        this.rootObj_StageHint.SetActive(false);
    }

    /// <summary>
    /// Refreshes the strip and the live class icons, then restarts the model coroutine so models
    /// follow the new HP order.
    /// </summary>
    public void UpdateUpperRelatedWarroir()
    {
        this.scrollController_Warrior.Refresh();
        this.UpdateSkillsIcon();
        bool flag = this.updateModelCor != null && this.updateModelCor.IsRunning;
        if (flag)
        {
            this.updateModelCor.Stop();
        }
        this.updateModelCor = CoroutineMgr.StartCoroutineEx(this.UpdateModelTexture());
    }

    /// <summary>
    /// Voyage state. forceUpdate goes to UpdateTime, and UpdateSpots runs again with the resulting
    /// nowPos, so spots are drawn even when UpdateTime returns early without events.
    /// </summary>
    public void OnOpenUpper(bool forceUpdate)
    {
        this.rootObj_Intro.SetActive(false);
        this.rootObj_Select.SetActive(false);
        this.rootObj_ShipBase.SetActive(true);
        this.rootObj_ShipUpper.SetActive(true);
        this.IsSelecting = false;
        this.sprite_RouteBtn.gameObject.SetActive(true);
        this.label_RouteBtn.text = Text.Get(39022u);
        this.UpdateShipTexture();
        this.UpdateModeSpriteLabel();
        this.UpdateSpotLinePos();
        this.UpdateTime(forceUpdate);
        this.UpdateSpots(this.nowPos);
        this.UpdateUpperRelatedWarroir();
        this.scrollController_Warrior.Refresh();
        this.chatScrollController.UpdateTo(0, 0);
        this.scrollController_SelectWarrior.UpdateTo(0, 0);
    }

    /// <summary>
    /// Cancels both repeating calls by method name, matching the strings used in InvokeTimeUpdate.
    /// </summary>
    public void OnCloseUpper()
    {
        base.CancelInvoke("UnforcedUpdate");
        base.CancelInvoke("UpdateModelRun");
    }

    /// <summary>
    /// Each chat cell needs a Label_Message child.
    /// </summary>
    private void ScrollController_Chat_OnInit(GameObject[,] items)
    {
        this.chatItems = new ChatItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.chatItems[i, j] = new ChatItem();
                this.chatItems[i, j].label_Info = items[i, j].transform.FindChild("Label_Message").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// One log line per cell, with index 0 the newest line.
    /// </summary>
    private bool ScrollController_Chat_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        bool flag = dataIndex < 0 || dataIndex >= this.infoList.Count;
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            this.chatItems[lineIndex, itemIndex].label_Info.text = this.infoList[dataIndex];
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Writes elapsed time only while the voyage panel is visible. For example, 135.5 minutes fills
    /// the format with 2 and 15.
    /// </summary>
    private void UpdateTimeProgress(double minites)
    {
        bool flag = !this.rootObj_ShipUpper.activeInHierarchy;
        if (!flag)
        {
            string text = Text.Get(39010u);
            this.label_TimeProgressed.text = string.Format(text, (int)(minites / 60.0), (int)(minites % 60.0));
        }
    }

    /// <summary>
    /// Both calls start at once and repeat every two seconds until OnCloseUpper cancels them.
    /// </summary>
    public void InvokeTimeUpdate()
    {
        base.InvokeRepeating("UnforcedUpdate", 0f, 2f);
        base.InvokeRepeating("UpdateModelRun", 0f, 2f);
    }

    /// <summary>
    /// Replays the run animation in every model slot while the voyage panel is shown.
    /// </summary>
    public void UpdateModelRun()
    {
        bool flag = this.rootObj_ShipUpper.activeInHierarchy;
        if (flag)
        {
            for (int i = 0; i < this.uiTexture_Models.Length; i++)
            {
                RenderTextureManager.PlayRun(i);
            }
        }
    }

    /// <summary>
    /// Writes each icon's index into its trigger; OnClick_SkillIcon maps that index to a text key.
    /// </summary>
    private void InitSkillsEventTrigger()
    {
        for (int i = 0; i < this.sprite_Skills.Length; i++)
        {
            UIEventTrigger component = this.sprite_Skills[i].GetComponent<UIEventTrigger>();
            bool flag = component != null;
            if (flag)
            {
                component.triggerInfo = i;
            }
        }
        for (int j = 0; j < this.sprite_Skills.Length; j++)
        {
            UIEventTrigger component2 = this.sprite_SelectSkills[j].GetComponent<UIEventTrigger>();
            bool flag2 = component2 != null;
            if (flag2)
            {
                component2.triggerInfo = j;
            }
        }
    }

    /// <summary>
    /// Indices 0 to 5 pick a description text shown in a one-button dialog. Any other index opens
    /// nothing.
    /// </summary>
    public void OnClick_SkillIcon()
    {
        int num = (int)UIEventTrigger.current.triggerInfo;
        uint key = 0u;
        switch (num)
        {
            case 0:
                key = 39032u;
                break;
            case 1:
                key = 39033u;
                break;
            case 2:
                key = 39034u;
                break;
            case 3:
                key = 39035u;
                break;
            case 4:
                key = 39036u;
                break;
            case 5:
                key = 39037u;
                break;
        }
        bool flag = key == 0u;
        if (!flag)
        {
            UIs.OpenWaitUI<UICheckBox>(new object[]
            {
                string.Empty,
                Text.Get(key),
                Text.Get(801u),
                string.Empty,
                string.Empty,
                null
            });
        }
    }

    /// <summary>
    /// One flag per class description. Select icon k turns white when any pending pick has class k.
    /// </summary>
    public void UpdateSelectSkillsIcon()
    {
        bool[] array = new bool[6];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = false;
        }
        for (int j = 0; j < this.selectingWarriorIDList.Count; j++)
        {
            bool flag = !Singleton<Data>.Inst.npcData.ContainsKey(this.selectingWarriorIDList[j]);
            if (!flag)
            {
                NpcData npcData = Singleton<Data>.Inst.npcData[this.selectingWarriorIDList[j]];
                switch (npcData.warriorDescription)
                {
                    case 44043:
                        array[0] = true;
                        break;
                    case 44044:
                        array[1] = true;
                        break;
                    case 44045:
                        array[2] = true;
                        break;
                    case 44046:
                        array[3] = true;
                        break;
                    case 44047:
                        array[4] = true;
                        break;
                    case 44049:
                        array[5] = true;
                        break;
                }
            }
        }
        for (int k = 0; k < this.sprite_SelectSkills.Length; k++)
        {
            this.sprite_SelectSkills[k].color = ((!array[k]) ? Color.gray : Color.white);
        }
    }

    /// <summary>
    /// Same mapping as for the select icons, but only living crew count, so a class icon greys out
    /// once its last member falls.
    /// </summary>
    public void UpdateSkillsIcon()
    {
        bool[] array = new bool[6];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = false;
        }
        for (int j = 0; j < this.warriorDataList.Count; j++)
        {
            bool flag = (double)this.warriorDataList[j].hpPercent <= 0.0;
            if (!flag)
            {
                bool flag2 = !Singleton<Data>.Inst.npcData.ContainsKey(this.warriorDataList[j].id);
                if (!flag2)
                {
                    NpcData npcData = Singleton<Data>.Inst.npcData[this.warriorDataList[j].id];
                    switch (npcData.warriorDescription)
                    {
                        case 44043:
                            array[0] = true;
                            break;
                        case 44044:
                            array[1] = true;
                            break;
                        case 44045:
                            array[2] = true;
                            break;
                        case 44046:
                            array[3] = true;
                            break;
                        case 44047:
                            array[4] = true;
                            break;
                        case 44049:
                            array[5] = true;
                            break;
                    }
                }
            }
        }
        for (int k = 0; k < this.sprite_Skills.Length; k++)
        {
            this.sprite_Skills[k].color = ((!array[k]) ? Color.gray : Color.white);
        }
    }

    /// <summary>
    /// Hides every model slot, then fills slots in order with living crew in list order, skipping
    /// fallen members. Each model waits for ShowModel before the next starts. An unknown npc id
    /// ends the coroutine, and slots beyond the living crew stay hidden.
    /// </summary>
    private IEnumerator UpdateModelTexture()
    {
        int m = 0;
        bool end = false;
        int i = 0;
        while (i < this.uiTexture_Models.Length)
        {
            this.uiTexture_Models[i].gameObject.SetActive(false);
            i++;
        }
        bool flag = this.warriorDataList.Count <= 0;
        if (!flag)
        {
            i = 0;
            while (i < this.uiTexture_Models.Length)
            {
                // Skips fallen members. Reaching the list end sets end, which leaves the remaining
                // slots hidden.
                while (this.warriorDataList.Count > m && (double)this.warriorDataList[m].hpPercent <= 0.0)
                {
                    m++;
                    bool flag2 = m >= this.warriorDataList.Count;
                    if (flag2)
                    {
                        end = true;
                        break;
                    }
                }
                bool flag3 = !end;
                if (flag3)
                {
                    bool flag4 = m >= this.warriorDataList.Count;
                    if (flag4)
                    {
                        end = true;
                    }
                    else
                    {
                        NpcData npcData;
                        bool flag5 = !Singleton<Data>.Inst.npcData.TryGetValue(this.warriorDataList[m].id, out npcData);
                        if (flag5)
                        {
                            yield break;
                        }
                        this.uiTexture_Models[i].gameObject.SetActive(true);
                        Appearance app = new Appearance(0u, npcData.Id, false);
                        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(i, this.Transform_Models[i], app, this.uiTexture_Models[i])).coroutine;
                        RenderTextureManager.PlayRun(i);
                        m++;
                    }
                }
                i++;
            }
        }
        yield break;
    }

    /// <summary>
    /// Uses the same elapsed-minute measure as UpdateTime, debug offset included. The result is
    /// true once endMinites is reached.
    /// </summary>
    private bool CheckIsEnd()
    {
        TimeSpan timeSpan = Singleton<Role>.Inst.serverDateTime - this.startTime;
        double num = timeSpan.TotalMinutes + (double)this.debugAddTime;
        bool flag = this.endMinites <= num;
        return flag;
    }

    /// <summary>
    /// A win needs a full 240-minute run, which means vaildIndex 39, and a last event in that
    /// period whose warrior index is not 13. Shorter runs, missing events or index 13 count as a
    /// loss.
    /// </summary>
    private bool CheckIsWin()
    {
        bool flag = this.endMinites < 240.0;
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            bool flag2 = this.events == null || this.vaildIndex >= this.events.Length;
            if (flag2)
            {
                result = false;
            }
            else
            {
                bool flag3 = this.events[this.vaildIndex].eventDatas.Count <= 0;
                if (flag3)
                {
                    result = false;
                }
                else
                {
                    List<ShipEventData> eventDatas = this.events[this.vaildIndex].eventDatas;
                    ShipEventData shipEventData = eventDatas[eventDatas.Count - 1];
                    result = (shipEventData.currentWarriorIndex != 13);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// On a win: win label, spark, final loot on spriteName_LockTreasure and fallback hidden. On a
    /// loss: other label, no spark, unlock sprite and fallback shown. The outcome is stored in
    /// triggerInfo for OnClick_ResultBtn.
    /// </summary>
    private void UpdateResult(bool isEnd)
    {
        this.rootObj_SelectBtnGroup.SetActive(isEnd);
        bool flag = isEnd;
        if (flag)
        {
            bool flag2 = this.CheckIsWin();
            if (flag2)
            {
                this.label_ResultBtn.text = Text.Get(39007u);
                this.SpriteSpark(this.trigger_Result.gameObject, true);
            }
            else
            {
                this.label_ResultBtn.text = Text.Get(39009u);
                this.SpriteSpark(this.trigger_Result.gameObject, false);
            }
            this.shipLoots[this.shipLoots.Length - 1].spriteName = ((!flag2) ? this.spriteName_UnlockTreasure : this.spriteName_LockTreasure);
            this.sprite_FallBack.gameObject.SetActive(!flag2);
            this.trigger_Result.triggerInfo = flag2;
        }
    }

    /// <summary>
    /// A win sends request 85 with the mode, but only when the bag check for one slot passes. A
    /// loss opens a confirm dialog whose answer goes to SendBuyContinue.
    /// </summary>
    public void OnClick_ResultBtn()
    {
        bool flag = (bool)UIEventTrigger.current.triggerInfo;
        if (flag)
        {
            bool flag2 = Singleton<Bag>.Inst.CheckBag(1);
            if (flag2)
            {
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add((byte)this.mode);
                ClientSocket.Send(20, 85, ClientSocket.sendPacket, true);
            }
        }
        else
        {
            UIs.OpenWaitUI<UICheckBox>(new object[]
            {
                string.Empty,
                Text.Get(39011u),
                Text.Get(820u),
                Text.Get(821u),
                string.Empty,
                new UICheckBox.CheckCallback(this.SendBuyContinue)
            });
        }
    }

    /// <summary>
    /// Confirm dialog; the answer goes to SendFallBack.
    /// </summary>
    public void OnClick_FallBack()
    {
        UIs.OpenWaitUI<UICheckBox>(new object[]
        {
            string.Empty,
            Text.Get(39078u),
            Text.Get(820u),
            Text.Get(821u),
            string.Empty,
            new UICheckBox.CheckCallback(this.SendFallBack)
        });
    }

    /// <summary>
    /// Sends the continue purchase only when the dialog was confirmed and the earlier mall query
    /// succeeded.
    /// </summary>
    public void SendBuyContinue(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>(new object[0]);
        bool flag = result == UICheckBox.ECheckResult.Ok && this.canContinue;
        if (flag)
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.BattleShipContinue, null, null, null, true);
        }
    }

    /// <summary>
    /// Sends the same request 85 as a win claim, after the same one-slot bag check.
    /// </summary>
    public void SendFallBack(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>(new object[0]);
        bool flag = result == UICheckBox.ECheckResult.Ok;
        if (flag)
        {
            bool flag2 = Singleton<Bag>.Inst.CheckBag(1);
            if (flag2)
            {
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add((byte)this.mode);
                ClientSocket.Send(20, 85, ClientSocket.sendPacket, true);
            }
        }
    }

    /// <summary>
    /// Test buttons shown when GUITest is set. One adds 10 minutes to debugAddTime and forces an
    /// update; the other only forces an update.
    /// </summary>
    private void OnGUI()
    {
        bool flag = !this.GUITest;
        if (!flag)
        {
            bool flag2 = GUI.Button(new Rect(80f, 150f, 50f, 50f), "Add 10 Minites");
            if (flag2)
            {
				this.debugAddTime += 10;
                this.UpdateTime(true);
            }
            else
            {
                bool flag3 = GUI.Button(new Rect(80f, 200f, 50f, 50f), "UpdateTime");
                if (flag3)
                {
                    this.UpdateTime(true);
                }
            }
        }
    }

    /// <summary>
    /// Cached widgets for one crew strip cell.
    /// </summary>
    private class WarriorItem
    {
        public UISprite sprite_BG;
        public UIEventTrigger eventTrigger;
        public UIWarriorController warriorWidget;
        public UISprite sprite_HP;
        public UISprite sprite_HPBG;
        public UISprite sprite_Dead;
        public UILabel label_Kind;
    }

    /// <summary>
    /// Cached widgets for one roster cell, with five star sprites.
    /// </summary>
    private class WarriorSelectItem
    {
        public UISprite sprite_BG;
        public UISprite[] sprite_Star = new UISprite[5];
        public UIEventTrigger eventTrigger_Deploy;
        public UIEventTrigger eventTrigger_Click;
        public UILabel label_Name;
        public UILabel label_Kind;
        public UIWarriorController warriorWidget;
        public UILabel label_Level;
        public UILabel label_Score;
        public UISprite sprite_InDeploy;
        public UILabel label_Rest;
    }

    private class ChatItem
    {
        public UILabel label_Info;
    }

    /// <summary>
    /// Crew entry: npc id, HP fraction from 0 to 1, and 1-based idx in the server's crew order.
    /// </summary>
    public class ShipWarriorData
    {
        public ushort id;
        public float hpPercent;
        public int idx;
    }

    /// <summary>
    /// One server event: event id, the idx of the warrior currently fighting, its HP percent and
    /// the HP percent of the crew still waiting.
    /// </summary>
    public class ShipEventData
    {
        public ushort eventId;
        public byte currentWarriorIndex;
        public byte currentWarriorHp;
        public byte AllWarriorHp;
    }

    /// <summary>
    /// All events received for one 6-minute period, kept in packet order.
    /// </summary>
    public class BattleShipEvent
    {
        public List<ShipEventData> eventDatas = new List<ShipEventData>();
    }
}
