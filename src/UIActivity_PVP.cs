/*
 * Runs a PVP activity window in one of two modes. Info mode shows the player's ticket, score and
 * win/loss counts on one of five selectable pages. Wait mode shows a matchmaking timer and, once
 * an opponent arrives, that opponent's profile and warriors. The static entry points either
 * refresh the visible instance through UpdateUI or open the window with a positional parameter
 * list, which OnOpenUI unpacks into the same call. UpdateUI stores every value on the instance, so
 * page clicks and later calls re-render from that cached state, while start, cancel, ticket and
 * leaderboard actions are sent to the server through ClientSocket.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIActivity_PVP : UIController
{
    /// <summary>
    /// Chooses which title and content pair UpdateUI shows in info mode; only Info also shows the
    /// rank texture and the formatted status numbers.
    /// </summary>
    public enum EPage : byte
    {
        Info = 0,
        Rule,
        Guide,
        Duration,
        Reward,
    }

    /// <summary>
    /// Widget references for one cell of the enemy warrior grid, found once by child name so
    /// per-cell updates skip hierarchy searches.
    /// </summary>
    private class WarriorItem
    {
        public UILabel label_Name;
        public UILabel label_Kind;
        public UIWarriorController warriorWidget;
        /// <summary>
        /// Five slots, bound to children Sprite_Star_1 through Sprite_Star_5; the array length sets
        /// how many are looked up and colored.
        /// </summary>
        public UISprite[] sprite_Star = new UISprite[5];
        public UILabel label_Level;
        public UILabel label_FlyLevel;
        public UILabel label_Score;
    }

    private class RewardItem
    {
        public UILabel label_Rank;
        /// <summary>
        /// Ten slots bound to ItemWidget_1 through ItemWidget_10; slots past a lucky bag's reward
        /// count are cleared rather than hidden.
        /// </summary>
        public UIItemController[] itemWidgets = new UIItemController[10];
    }

    public UILabel label_Title;
    public UILabel label_Content;
    public UILabel label_Start;
    public UITexture texture_Rank;
    public UITexture texture_CcontentBG;
    public UISprite sprite_Content;
    public UISprite sprite_Info;
    public UISprite sprite_Rule;
    public UISprite sprite_Guide;
    public UISprite sprite_Duration;
    public UISprite sprite_Reward;
    public UISprite sprite_Honor;

    public UIPanel panel_Assistant;

    public UIPanel panel_Wait;
    public UILabel label_WaitTime;
    public UISprite sprite_Enemy;
    public UISprite sprite_EnemyCareer;
    public UISprite sprite_EnemyWeapon;
    public UISprite sprite_WaitClose;
    public UILabel label_EnemyName;
    public UILabel label_EnemyServer;
    public UILabel label_EnemyScore;
    public UILabel label_EnemyTotalScore;
    public UIScrollController scrollController;

    public UIPanel panel_Reward;
    public UIScrollController scrollController_Reward;

    /// <summary>
    /// True while the wait panel is up; it blocks Start and LeaderBoard and turns Close into a
    /// cancel request.
    /// </summary>
    public bool showWait { get; private set; }
    public bool haveTicket { get; private set; }
    public byte leftDays { get; private set; }
    public uint score { get; private set; }
    /// <summary>
    /// Together with the properties above, these make up the cached status that every UpdateUI call
    /// overwrites and the page handlers pass back in.
    /// </summary>
    public ushort winCount;
    public byte todayWinCount;
    public byte todayLoseCount;
    public byte winLimit;

    /// <summary>
    /// Parallel arrays: row i pairs rank text RewardRank[i] with lucky bag RewardLuckyBag[i]. The
    /// reward update checks bounds only against RewardRank, so both must keep the same length.
    /// </summary>
    private uint[] RewardRank = new uint[] { 75976, 75977, 75978, 75979, 75980, 75981, 75982 };
    private ushort[] RewardLuckyBag = new ushort[] { 12462, 12463, 12464, 12347, 12348, 12349, 12350 };

    /// <summary>
    /// Kept across UpdateUI calls and reopenings, so returning to info mode shows the last chosen
    /// page.
    /// </summary>
    private EPage currentPage = EPage.Info;
    /// <summary>
    /// Set from server time when waiting starts without an enemy; Update subtracts it to get the
    /// elapsed wait.
    /// </summary>
    private DateTime waitStartTime;
    /// <summary>
    /// Time.time of the last timer refresh, used by Update to limit label writes to about once a
    /// second.
    /// </summary>
    private float lastUpdateTime = 0.0f;

    /// <summary>
    /// Indexed [line, item] to match the scroll controller's grid; built by the OnInit callbacks
    /// and read by the OnUpdate callbacks.
    /// </summary>
    private WarriorItem[,] warriorItems;
    private RewardItem[,] rewardItems;

    #region LogicFuncs

    /// <summary>
    /// After UIMissMa closes, shows info mode (showWait false) from the existing instance's cached
    /// values. It refreshes in place when visible; otherwise it reopens with those values in the
    /// order OnOpenUI reads them.
    /// </summary>
    public static void MissMaCallback(UIMissMa.EResult result)
    {
        UIs.CloseUI<UIMissMa>();
        UIActivity_PVP ui = UIs.GetUI<UIActivity_PVP>();
        if (ui && ui.isVisible)
        {
            ui.UpdateUI(false, ui.haveTicket, ui.leftDays, ui.score, ui.winCount, ui.todayWinCount, ui.todayLoseCount, ui.winLimit, null);
        }
        else
        {
            UIs.OpenUI<UIActivity_PVP>(false, ui.haveTicket, ui.leftDays, ui.score, ui.winCount, ui.todayWinCount, ui.todayLoseCount, ui.winLimit);
        }        
    }

    /// <summary>
    /// Takes fresh status from the caller; the argument order matches paramList indices 1 to 7 in
    /// OnOpenUI, and index 0 being false selects info mode.
    /// </summary>
    public static void ShowInfo(bool haveTicket, byte leftDays, uint score, ushort winCount, byte todayWinCount, byte todayLoseCount, byte winLimit)
    {
        UIActivity_PVP ui = UIs.GetUI<UIActivity_PVP>();
        if (ui && ui.isVisible)
        {
            ui.UpdateUI(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit, null);
        }
        else
        {
            UIs.OpenUI<UIActivity_PVP>(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);
        }
    }

    /// <summary>
    /// Enters wait mode with no enemy, which starts the elapsed timer; opening with only true makes
    /// OnOpenUI reuse the instance's cached status.
    /// </summary>
    public static void ShowWait()
    {
        UIActivity_PVP ui = UIs.GetUI<UIActivity_PVP>();
        if (ui && ui.isVisible)
        {
            ui.UpdateUI(true, ui.haveTicket, ui.leftDays, ui.score, ui.winCount, ui.todayWinCount, ui.todayLoseCount, ui.winLimit, null);
        }
        else
        {
            UIs.OpenUI<UIActivity_PVP>(true);
        }
    }

    /// <summary>
    /// Opponent read by ShowEnemy, UpdateUI and the warrior scroll. ShowEnemy takes it from the
    /// instance, so it must be assigned before ShowEnemy runs; OnCloseUI clears it.
    /// </summary>
    public PVPEnemyInfo enemyInfo;
    /// <summary>
    /// Passing a non-null enemyInfo to UpdateUI in wait mode plays the opponent reveal instead of
    /// running the timer.
    /// </summary>
    public static void ShowEnemy()
    {
        UIActivity_PVP ui = UIs.GetUI<UIActivity_PVP>();
        if (ui && ui.isVisible)
        {
            ui.UpdateUI(true, ui.haveTicket, ui.leftDays, ui.score, ui.winCount, ui.todayWinCount, ui.todayLoseCount, ui.winLimit, ui.enemyInfo);
        }
        else
        {
            UIs.OpenUI<UIActivity_PVP>(true, ui.enemyInfo);
        }
    }

    /// <summary>
    /// Called by scrollController once its cell objects exist; builds a matching [y, x] WarriorItem
    /// array. Each named child must exist in every cell, since GetComponent is called on
    /// FindChild's result directly.
    /// </summary>
    private void ScrollController_OnInit(GameObject[,] items)
    {
        warriorItems = new WarriorItem[items.GetLength(0), items.GetLength(1)];
        for (int y = 0; y < items.GetLength(0); ++y)
        {
            for (int x = 0; x < items.GetLength(1); ++x)
            {
                warriorItems[y, x] = new WarriorItem();
                warriorItems[y, x].label_Name = items[y, x].transform.FindChild("Label_Name").GetComponent<UILabel>();
                warriorItems[y, x].label_Kind = items[y, x].transform.FindChild("Label_Kind").GetComponent<UILabel>();
                warriorItems[y, x].warriorWidget = items[y, x].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();

                for (int i = 0; i < warriorItems[y, x].sprite_Star.Length; ++i)
                {
                    warriorItems[y, x].sprite_Star[i] = items[y, x].transform.FindChild("Sprite_Star_" + (i + 1).ToString()).GetComponent<UISprite>();
                }

                warriorItems[y, x].label_Level = items[y, x].transform.FindChild("Label_Level").GetComponent<UILabel>();
                warriorItems[y, x].label_FlyLevel = items[y, x].transform.FindChild("Label_FlyLevel").GetComponent<UILabel>();
                warriorItems[y, x].label_Score = items[y, x].transform.FindChild("Label_Score").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Fills one grid cell: dataIndex picks the enemy warrior and lineIndex/itemIndex pick the
    /// cached cell. It returns false without touching the cell when there is no enemy, the index is
    /// out of range, or the npc id is not in the NPC table.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (enemyInfo == null) return false;
        if (dataIndex < 0 || dataIndex >= enemyInfo.warriors.Length) return false;

        NpcData npcData;
        if (!Singleton<Data>.Inst.npcData.TryGetValue(enemyInfo.warriors[dataIndex].npcId, out npcData)) return false;

        warriorItems[lineIndex, itemIndex].label_Name.text = Function.GetNpcName(npcData.Id);
        warriorItems[lineIndex, itemIndex].label_Kind.text = Text.Get(npcData.warriorDescription);
        warriorItems[lineIndex, itemIndex].warriorWidget.UpdateWidget(false, enemyInfo.warriors[dataIndex].npcId, enemyInfo.warriors[dataIndex].level);
        for (int i = 0; i < warriorItems[lineIndex, itemIndex].sprite_Star.Length; ++i)
        {
            // Stars below the warrior's star count are white and the rest gray; with star 3,
            // indices 0 to 2 are white and 3 to 4 are gray.
            warriorItems[lineIndex, itemIndex].sprite_Star[i].color = (i < enemyInfo.warriors[dataIndex].star) ? Consts.Unity_Color_White : Consts.Unity_Color_Gray;
        }
        warriorItems[lineIndex, itemIndex].label_Level.text = enemyInfo.warriors[dataIndex].level.ToString();
        // Shown with a leading plus sign, so a fly level of 2 reads "+2".
        warriorItems[lineIndex, itemIndex].label_FlyLevel.text = "+" + enemyInfo.warriors[dataIndex].flyLevel;
        warriorItems[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(enemyInfo.warriors[dataIndex].score);

        return true;
    }

    /// <summary>
    /// Same binding pattern as the warrior grid, here for the reward rows and their ten item slots.
    /// </summary>
    private void ScrollController_Reward_OnInit(GameObject[,] items)
    {
        rewardItems = new RewardItem[items.GetLength(0), items.GetLength(1)];
        for (int y = 0; y < items.GetLength(0); ++y)
        {
            for (int x = 0; x < items.GetLength(1); ++x)
            {
                rewardItems[y, x] = new RewardItem();
                rewardItems[y, x].label_Rank = items[y, x].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                for (int i = 0; i < rewardItems[y, x].itemWidgets.Length; ++i)
                {
                    rewardItems[y, x].itemWidgets[i] = items[y, x].transform.FindChild("ItemWidget_" + (i + 1).ToString()).GetComponent<UIItemController>();
                }
            }
        }
    }

    /// <summary>
    /// dataIndex selects a rank row; it returns false when the row is out of range or its lucky bag
    /// id is missing from the lucky bag table.
    /// </summary>
    private bool ScrollController_Reward_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= RewardRank.Length) return false;

        LuckyBagData data;
        if (!Singleton<Data>.Inst.luckyBagData.TryGetValue(RewardLuckyBag[dataIndex], out data)) return false;

        rewardItems[lineIndex, itemIndex].label_Rank.text = Text.Get(RewardRank[dataIndex]);
        for (byte i = 0; i < rewardItems[lineIndex, itemIndex].itemWidgets.Length; ++i)
        {
            // Slot i shows reward i only if it exists and its kind is not None; a bag with 3
            // rewards fills slots 0 to 2 and resets slots 3 to 9 with the argument-less
            // UpdateWidget.
            if (i < data.rewards.Length && data.rewards[i].kind != EPackageKind.None)
            {
                rewardItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(true, data.rewards[i]);
            }
            else
            {
                rewardItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(true);
            }
        }

        return true;
    }

    /// <summary>
    /// Callbacks are assigned before Initialize so that both are already set when each controller
    /// builds its cells.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();

        scrollController_Reward.OnInitializeEnd = ScrollController_Reward_OnInit;
        scrollController_Reward.OnItemUpdate = ScrollController_Reward_OnUpdate;
        scrollController_Reward.Initialize();

        base.OnLoadComplete();
    }

    /// <summary>
    /// When reopened via callByPrevius, the cached state is re-rendered as is, including showWait
    /// and enemyInfo. Otherwise paramList[0] picks wait mode (true) or info mode.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        if (callByPrevius)
        {
            UpdateUI(showWait, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit, enemyInfo);
        }
        else
        {
            if (paramList.Length >= 1 && (bool)paramList[0])
            {
                // Wait mode keeps the cached status and takes an optional enemy from paramList[1].
                UpdateUI(true, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit, (paramList.Length >= 2) ? (PVPEnemyInfo)paramList[1] : null);
            }
            else
            {
                // Info mode reads positions 1 to 7, with missing trailing entries defaulting to
                // false or 0. The casts are unboxing, so each element must be boxed as exactly
                // byte, uint or ushort, or an InvalidCastException is thrown.
                UpdateUI(false,
                    (paramList.Length >= 2) ? (bool)paramList[1] : false,
                    (paramList.Length >= 3) ? (byte)paramList[2] : (byte)0,
                    (paramList.Length >= 4) ? (uint)paramList[3] : (uint)0,
                    (paramList.Length >= 5) ? (ushort)paramList[4] : (ushort)0,
                    (paramList.Length >= 6) ? (byte)paramList[5] : (byte)0,
                    (paramList.Length >= 7) ? (byte)paramList[6] : (byte)0,
                    (paramList.Length >= 8) ? (byte)paramList[7] : (byte)0);
            }
        }

        // Hides the honor sprite when the HonorGift activity is not configured or is outside its
        // time window; nothing here turns it back on.
        ActivityData activityData;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.HonorGift), out activityData) ||
            !activityData.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime))
        {
            sprite_Honor.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing the enemy keeps a later callByPrevius reopen from replaying the reveal with a stale
    /// opponent.
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        enemyInfo = null;

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Runs every frame but does work only while waiting with the timer label active, and at most
    /// once per second. The label uses the TimeSpan Minutes and Seconds parts, so 75 seconds shows
    /// "01:15" and 1h 2m 5s shows "02:05".
    /// </summary>
    private void Update()
    {
        if (showWait == false) return;
        if (label_WaitTime.gameObject.activeInHierarchy == false) return;
        if (lastUpdateTime + 1.0f >= Time.time) return;

        lastUpdateTime = Time.time;
        TimeSpan ts = Singleton<Role>.Inst.serverDateTime - waitStartTime;

        label_WaitTime.text = Text.Get(38939) + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
    }

    /// <summary>
    /// Central render. It closes the assistant, stores every argument as the new cached state,
    /// hides all mode-specific widgets, then turns on those the current mode needs. Callers that
    /// omit enemyInfo clear it.
    /// </summary>
    public void UpdateUI(bool showWait, bool haveTicket, byte leftDays, uint score, ushort winCount, byte todayWinCount, byte todayLoseCount, byte winLimit, PVPEnemyInfo enemyInfo = null)
    {
        CloseAssistant_OnClick();

        this.showWait = showWait;
        this.haveTicket = haveTicket;
        this.leftDays = leftDays;
        this.score = score;
        this.winCount = winCount;
        this.todayWinCount = todayWinCount;
        this.todayLoseCount = todayLoseCount;
        this.winLimit = winLimit;
        this.enemyInfo = enemyInfo;

        // The start button text depends only on whether a ticket is held.
        label_Start.text = haveTicket ? Text.Get(38928) : Text.Get(38923);

        panel_Wait.gameObject.SetActive(showWait);
        // Everything optional starts hidden so that switching modes never leaves the previous
        // mode's widgets visible.
        sprite_Enemy.gameObject.SetActive(false);
        label_WaitTime.gameObject.SetActive(false);
        texture_Rank.gameObject.SetActive(false);
        panel_Reward.gameObject.SetActive(false);

        if (showWait)
        {
            // With no enemy, the close button and timer are shown; with an enemy, the enemy sprite
            // replaces them.
            sprite_WaitClose.gameObject.SetActive(enemyInfo == null);
            sprite_Enemy.gameObject.SetActive(enemyInfo != null);
            label_WaitTime.gameObject.SetActive(enemyInfo == null);

            if (enemyInfo != null)
            {
                Function.MobileVibrate();

                // When the reveal effect ends, ShowEnemyEnd sends ReadyEnemyEnd to the server.
                Effect.EndCallback callback = ShowEnemyEnd;
                Effect.Play(5135, false, 5, panel_Wait.transform, Vector3.zero, Vector3.zero, 1.0f, 1.0f,
                    0.0f, 0.0f, callback);

                // Total is the opponent's own score plus every warrior score; for example, 1000
                // plus warriors of 300 and 200 shows 1500.
                uint allScore = enemyInfo.score;
                for (int i = 0; i < enemyInfo.warriors.Length; ++i)
                {
                    allScore += enemyInfo.warriors[i].score;
                }

                label_EnemyTotalScore.text = Text.Get(38932) + " " + StringUtil.ToMoneyString(allScore);
                sprite_EnemyCareer.spriteName = Function.GetCareerPicture(enemyInfo.career);
                sprite_EnemyWeapon.spriteName = Function.GetWeaponSpriteName(enemyInfo.weapon);
                label_EnemyName.text = enemyInfo.name;
                // The server name is left empty when the enemy's server id is not in the server
                // table.
                label_EnemyServer.text = Singleton<Data>.Inst.serverData.ContainsKey((int)enemyInfo.serverId) ? Singleton<Data>.Inst.serverData[(int)enemyInfo.serverId].name : string.Empty;
                label_EnemyScore.text = StringUtil.ToMoneyString(enemyInfo.score);
                // Rewinds the warrior grid to the first row so the new opponent's warriors render
                // from the start.
                scrollController.UpdateTo(0, 0);
            }
            else
            {
                // Starting the timer here delays the first label refresh by one second, because
                // Update waits until Time.time passes lastUpdateTime + 1.
                lastUpdateTime = Time.time;
                waitStartTime = Singleton<Role>.Inst.serverDateTime;
            }
        }
        else
        {
            // Info mode reloads the content background on every render.
            TextureManager.Load("store_pap", texture_CcontentBG);

            switch (currentPage)
            {
                case EPage.Info:
                    label_Title.text = Text.Get(38926);
                    label_Content.text = string.Format(Text.Get(38938), leftDays, score, todayWinCount, todayLoseCount, winCount, winLimit);
                    texture_Rank.gameObject.SetActive(true);
                    // Cleared before loading so the previous rank image does not stay visible
                    // while the new one loads.
                    texture_Rank.mainTexture = null;

                    // Rank image bands: score 0–199, 200–599, 600–1499, and 1500 or more; a score
                    // of 600 falls in the third band.
                    if (score < 200)
                        TextureManager.Load("ActivityPVP_32209", texture_Rank);
                    else if (score < 600)
                        TextureManager.Load("ActivityPVP_32210", texture_Rank);
                    else if (score < 1500)
                        TextureManager.Load("ActivityPVP_32211", texture_Rank);
                    else
                        TextureManager.Load("ActivityPVP_32212", texture_Rank);
                    break;
                case EPage.Rule:
                    label_Title.text = Text.Get(38918);
                    label_Content.text = Text.Get(38944);
                    break;
                case EPage.Guide:
                    label_Title.text = Text.Get(38919);
                    label_Content.text = Text.Get(38945);
                    break;
                case EPage.Duration:
                    label_Title.text = Text.Get(38920);
                    label_Content.text = Text.Get(38947);
                    break;
                case EPage.Reward:
                    label_Title.text = Text.Get(38921);
                    label_Content.text = Text.Get(38948);
                    break;
            }
        }
    }

    /// <summary>
    /// Effect end callback registered in UpdateUI; it only notifies the server that the reveal has
    /// finished.
    /// </summary>
    private void ShowEnemyEnd()
    {
        ClientSocket.Send(EGT.PVPBattle, (byte)EPvPEvent.ReadyEnemyEnd, false);
    }
    
    /// <summary>
    /// Like the four page handlers after it, it ignores a click on the current page, then
    /// re-renders info mode with the cached status. Because enemyInfo is omitted, this also clears
    /// the opponent and leaves wait mode.
    /// </summary>
    public void Info_OnClick()
    {
        if (currentPage == EPage.Info) return;

        currentPage = EPage.Info;
        UpdateUI(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);
    }

    public void Rule_OnClick()
    {
        if (currentPage == EPage.Rule) return;

        currentPage = EPage.Rule;
        UpdateUI(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);
    }

    public void Guide_OnClick()
    {
        if (currentPage == EPage.Guide) return;

        currentPage = EPage.Guide;
        UpdateUI(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);
    }

    public void Duration_OnClick()
    {
        if (currentPage == EPage.Duration) return;

        currentPage = EPage.Duration;
        UpdateUI(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);
    }

    public void Reward_OnClick()
    {
        if (currentPage == EPage.Reward) return;

        currentPage = EPage.Reward;
        UpdateUI(false, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);
    }

    /// <summary>
    /// Toggles the reward panel; opening it rewinds the reward grid to row 0 to refill the cells.
    /// UpdateUI always hides it again.
    /// </summary>
    public void RewardSwtich_OnClick()
    {
        if (panel_Reward.isActiveAndEnabled)
        {
            panel_Reward.gameObject.SetActive(false);
        }
        else
        {
            panel_Reward.gameObject.SetActive(true);
            scrollController_Reward.UpdateTo(0, 0);
        }
    }

    /// <summary>
    /// Shows the local assistant panel and opens UIAssistant alongside it.
    /// </summary>
    public void Assistant_OnClick()
    {
        panel_Assistant.gameObject.SetActive(true);
        UIs.OpenUI<UIAssistant>(false, 1.0f);
    }

    /// <summary>
    /// Also called at the start of every UpdateUI, so any re-render dismisses the assistant.
    /// </summary>
    public void CloseAssistant_OnClick()
    {
        panel_Assistant.gameObject.SetActive(false);
        UIs.CloseUI<UIAssistant>();
    }

    /// <summary>
    /// Ignored while waiting. It sends a roll request only when the PVP activity and its
    /// leaderboard id both exist in the data tables.
    /// </summary>
    public void LeaderBoard_OnClick()
    {
        if (showWait) return;

        ActivityData data;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP), out data)) return;
        if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(data.leaderboardId)) return;

        // The shared send packet is cleared first so no values left from an earlier send go out.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(data.leaderboardId);
        ClientSocket.Send(EGT.Leaderboard, (byte)ELeaderboardEvent.Roll, ClientSocket.sendPacket);
    }

    /// <summary>
    /// True only when the activity id exists in the activity table and is inside its time window by
    /// server time.
    /// </summary>
    private bool CheckInTime(ushort activityId)
    {
        ActivityData activityData;
        if(!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData)
            || !activityData.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime)) return false;
        return true;
    }
    
    /// <summary>
    /// Returns the first PVP activity id that is in time. If none is, the loop leaves the last id
    /// in the list; an empty list gives 0. For the list [5, 6, 7] with only 6 in time, it returns
    /// 6; with none in time, it returns 7.
    /// </summary>
    private ushort GetProperActivityID()
    {
        List<ushort> list = Singleton<Activity>.Inst.GetGetActivityIds(EActivity.PVP);
        ushort activityId = 0;
        for (int i = 0; i < list.Count; i++)
        {
            activityId = list[i];
            if (CheckInTime(list[i])) break;
        }
        return activityId;
    }
    
    /// <summary>
    /// The activity check runs before the wait check. With a ticket, the window switches to wait
    /// mode locally before ReadyAsk is sent with the deploy index. Without one, a ticket price
    /// query starts the purchase flow.
    /// </summary>
    public void Start_OnClick()
    {
        List<TryItemData> needItems = null;
        ushort activityId = GetProperActivityID();
        if (!Singleton<Activity>.Inst.CheckActivity(activityId, false, out needItems, true)) return;

        if (showWait) return;

        if (haveTicket)
        {
            UpdateUI(true, haveTicket, leftDays, score, winCount, todayWinCount, todayLoseCount, winLimit);

            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
            ClientSocket.Send(EGT.PVPBattle, (byte)EPvPEvent.ReadyAsk, ClientSocket.sendPacket, true);
        }
        else
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.PVPTicket }, BuyTicketQueryCallback);
        }
    }

    /// <summary>
    /// On a successful query with a known price, it opens a confirmation dialog showing the
    /// ticket's next price; a failed query does nothing.
    /// </summary>
    private void BuyTicketQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.PVPTicket)) return;
            UIs.OpenWaitUI<UICheckBox>(Text.Get(38924), string.Format(Text.Get(38925), Singleton<Mall>.Inst.uiConsumer[EUISell.PVPTicket].nextPrice), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BuyTicketCheckCallback));
        }
    }

    /// <summary>
    /// True closes the dialog and sends the ticket purchase; False only closes it. Any other result
    /// leaves the dialog open.
    /// </summary>
    private void BuyTicketCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.PVPTicket, null, null, null);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the tutorial for the PVP activity only when both the activity and its tutorial id
    /// exist in data.
    /// </summary>
    public void Tutorial_OnClick()
    {
        ActivityData data;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(Singleton<Activity>.Inst.GetActivityId(EActivity.PVP), out data)) return;
        if (!Singleton<Data>.Inst.tutorialData.ContainsKey(data.tutorialId)) return;

        UIs.OpenUI<UITutorial>(data.tutorialId);
    }

    /// <summary>
    /// While waiting, Close sends a cancel request and keeps the window open; otherwise it closes
    /// the window.
    /// </summary>
    public void Close_OnClick()
    {
        if(showWait)
        {
            ClientSocket.Send(EGT.PVPBattle, (byte)EPvPEvent.ReadyCancel, true);
        }
        else
        {
            UIs.CloseUI<UIActivity_PVP>();
        }
    }

    /// <summary>
    /// Sends the FirstPVP open-function event to the server, with no local state change.
    /// </summary>
    public void Honor_OnClick()
    {
        ClientSocket.Send(EGT.OpenFunction, (byte)EOpenFunctionEvent.FirstPVP, true);
    }
    #endregion
}
