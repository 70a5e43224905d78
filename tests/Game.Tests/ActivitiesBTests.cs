using System;
using System.Linq;
using Xunit;

// The challenges (天下第一 PVP, 擂台約戰 PVPRoom, 全民公敵 PublicEnemy, 單人運鏢 SingleTransport, 過關斬將
// ThroughStage, 楊公寶藏 TreasureYang, 勇悍之戰 Warrior, 伏擊 Ambush, the war ships UIBattleShip and the dialog
// UIMissMa), run as a player runs them from the town, on the replies of stubs/GameServer/replies/36-activitiesB.txt
// and the activities of src/Tools/tables/ActivityData_C.txt (3201-3208 under the list's tag 挑戰, 20027). A test
// that needs other answers of the server puts them before the reply files (WithReplies).
public class ActivitiesBTests
{
    /// <summary>Opens the activity list from the town's menu on the tag 挑戰 and starts the activity of that name.</summary>
    static void Start(GameRun run, string activity)
    {
        ActivitiesATests.Open(run, "挑戰", activity);
        run.Do("click UIActivity.Start_OnClick sprite_Start");
    }

    /// <summary>Lets frames pass while the screen shows the text.</summary>
    internal static void WaitGone(GameRun run, string text)
    {
        for (int waited = 0; run.Screen.Contains(text); waited += 10)
        {
            Assert.True(waited < 300, "still \"" + text + "\" on the screen:\n" + run.Screen);
            run.Do("wait 10");
        }
    }

    /// <summary>A run in the town whose server answers first from the given entries, then from the reply files.</summary>
    static void WithReplies(string entries, Action<GameRun> test)
    {
        using (GameRun run = GameRun.InTown(entries: entries))
            test(run);
    }

    /// <summary>The fight's end screen: closed, it goes back to the town (10 9) and the list starts the activity again.</summary>
    static void EndAndBack(GameRun run, string content, string screen)
    {
        run.WaitFor("label_Content1: " + content);
        run.Do("click UIActivityEnd.Close_OnClick Close");
        run.WaitReceived(10, 9);
        run.WaitFor(screen);
    }

    [Fact]
    public void WarriorChallengeIsFoughtOnTheChosenStage()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "勇悍之戰");
            Assert.Equal("870C", run.WaitReceived(20, 2));
            run.WaitFor("[UIActivity_Warrior]");
            run.WaitFor("label_WarriorName: 石敢當");
            run.WaitFor("label_Stage[1]: 勇悍之戰·中");
            run.WaitFor("label_LeftTimes: 剩餘次數：3");

            run.Do("click UIActivity_Warrior.Stage_OnClick sprite_Stage1");
            run.Do("click UIActivity_Warrior.Start_OnClick Start");
            // 3207, no items, the second stage 3212, formation 1, no friend, no assistant.
            Assert.Equal("870C00028C0C010000000000", run.WaitReceived(20, 1));
            run.WaitFor("label_Content1: 勇闖第2關");
            run.WaitFor("label_Result: 勇悍之戰");
            run.WaitFor("label_Content2: 武將魂+10");
            run.WaitFor("itemWidget0/label_Stack: 300");
            EndAndBack(run, "勇闖第2關", "[UIActivity_Warrior]");
            run.WaitCount("20 2", 2);
        }
    }

    // With no plays left the start asks the price of one more (5 98, EUISell 3 Blows); at VIP 1, which may buy two a
    // day (VipData_C), none bought yet: it is bought after its confirmation, and the play is there.
    [Fact]
    public void WarriorChallengeWithNoPlaysLeftBuysOneWithinTheVipLimit()
    {
        WithReplies(@"
on 20 2 at 0 u16 3207
    send 20 2 u16 3207 u8 0
on 5 98 at 1 u8 3
    send 5 98 u8 1 u8 1 u16 3 u8 0 i32 20 i32 0 u8 0
", run =>
        {
            Start(run, "勇悍之戰");
            run.WaitFor("label_LeftTimes: 今日次數已用完");
            run.Do("click UIActivity_Warrior.Start_OnClick Start");
            run.WaitReceived("5 98 0103");
            run.WaitFor("label_Content: 是否購買一次挑戰？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // EUISell 3, kind 0, 20 cash, activity 3207, 0.
            Assert.Equal("030014000000870C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("label_LeftTimes: 剩餘次數：1");
            Assert.Equal(0, run.Count("20 1"));
        });
    }

    [Fact]
    public void AmbushFightsTheNextPointOfTheRoute()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "伏擊");
            run.WaitFor("[UIActivity_Ambush]");
            run.WaitFor("label_Point[3]: 伏擊·大營");
            run.WaitFor("label_LeftTimes: 剩餘次數：2");
            run.WaitFor("itemWidget_Rewards0/label_Stack: 400");

            run.Do("click UIActivity_Ambush.Start_OnClick Start");
            // The point reached (1) is the second: 2 and its stage 3222.
            Assert.Equal("880C0002960C010000000000", run.WaitReceived(20, 1));
            EndAndBack(run, "攻下第2個據點", "[UIActivity_Ambush]");
        }
    }

    // The route's end (all four points cleared): the start is refused.
    [Fact]
    public void AmbushPastTheLastPointIsOver()
    {
        WithReplies(@"
on 20 2 at 0 u16 3208
    send 20 2 u16 3208 u8 2 u8 4
", run =>
        {
            Start(run, "伏擊");
            run.WaitFor("[UIActivity_Ambush]");
            run.Do("click UIActivity_Ambush.Start_OnClick Start");
            run.WaitFor("label_Message: 活動已結束");
            Assert.Equal(0, run.Count("20 1"));
        });
    }

    [Fact]
    public void ThroughStageNeedsAnOpponentChosenThenFightsIt()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "過關斬將");
            run.WaitFor("[UIActivity_ThroughStage]");
            run.WaitFor("label_Progress: 目前進度：第2關");
            run.WaitFor("label_WeakWeapon: 弱敵（未知）");
            run.WaitFor("label_ResetTimes: 剩餘重置次數：1");

            run.Do("click UIActivity_ThroughStage.Start_OnClick sprite_Start");
            run.WaitFor("label_Message: 請先選擇對手");
            // The chest opens after the fifth stage only.
            run.Do("click UIActivity_ThroughStage.Reward_OnClick sprite_Reward");
            run.WaitFor("label_Content: 通過全部五關後才能領取寶箱");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(0, run.Count("20 1") + run.Count("20 5"));
            // A reset, confirmed, starts the five stages over.
            run.Do("click UIActivity_ThroughStage.Reset_OnClick sprite_Reset");
            run.WaitFor("label_Content: 確定要重置過關斬將嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(20, 6);
            run.WaitFor("label_Progress: 目前進度：第0關");
            run.WaitFor("label_ResetTimes: 剩餘重置次數：0");
            // Asked about for 10 cash (5 90: EUISell 63, kind, price, activity 3205), the opponents are known.
            run.Do("click UIActivity_ThroughStage.Ask_OnClick sprite_Ask");
            run.WaitFor("label_Content: 花費10元寶打聽對手的底細？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("3F000A000000850C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("label_WeakLv: ");
            run.WaitFor("Lv.12");
            Assert.DoesNotContain("弱敵（未知）", run.Screen);

            run.Do("click UIActivity_ThroughStage.Weak_OnClick sprite_Weak");
            run.Do("click UIActivity_ThroughStage.Start_OnClick sprite_Start");
            // 3205, no items, formation 1, the weak one.
            Assert.Equal("850C000101", run.WaitReceived(20, 1));
            run.WaitFor("label_Content1: 過關斬將第3關");
            run.WaitFor("label_Content2: 積分+12");
        }
    }

    [Fact]
    public void PublicEnemyShowsTheBossAndTheRankingAndIsFought()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "全民公敵");
            run.WaitFor("[UIActivity_PublicEnemy]");
            run.WaitFor("label_EnemyName: 山大王");
            run.WaitFor("label_EnemyHp: 37%");
            run.WaitFor("label_MyHurt: 我的傷害：1,200");
            run.WaitFor("label_Enhance: 鼓舞 2/10");
            run.WaitFor("Item0/Label_Name: Lin");
            run.WaitFor("Item0/Label_Hurt: 5,000");
            run.WaitFor("Item1/Label_Rank: 第2名");
            Assert.Matches(@"label_Time: 剩餘時間 9:\d\d", run.Screen);

            // A boost: its price (5 98, EUISell 19), then bought (19, kind 0, 10 cash, activity 3203, 0).
            run.Do("click UIActivity_PublicEnemy.Enhance_OnClick Enhance");
            run.WaitFor("label_Content: 花費10元寶鼓舞士氣，提升傷害？");
            Assert.Contains("0113", run.Received.Where(r => r.StartsWith("5 98 ")).Select(r => r.Substring(5)));
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("13000A000000830C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Enhance: 鼓舞 3/10");

            run.Do("click UIActivity_PublicEnemy.Start_OnClick Start");
            // 3203, no items, formation 1.
            Assert.Equal("830C0001", run.WaitReceived(20, 1));
            run.WaitFor("label_Content1: 對山大王造成800點傷害");
            EndAndBack(run, "對山大王造成800點傷害", "[UIActivity_PublicEnemy]");
        }
    }

    // At the boosts' cap a boost is refused; in the cooldown the start offers the paid reset (its price, 5 98 with
    // EUISell 65) instead of a fight: paid, the start fights. With no plays left the boss's screen does not open.
    [Fact]
    public void PublicEnemyRefusesBoostsAtTheCapAndFightsInTheCooldown()
    {
        WithReplies(@"
on 20 2 at 0 u16 3203
    send 20 2 u16 3203 u8 3 u16 600 u8 37 u8 10 u8 30 u32 1200 u8 0
", run =>
        {
            Start(run, "全民公敵");
            run.WaitFor("label_Enhance: 鼓舞 10/10");
            Assert.Matches(@"label_Start: 冷卻中（\d+秒）", run.Screen);
            run.Do("click UIActivity_PublicEnemy.Enhance_OnClick Enhance");
            run.WaitFor("label_Message: 鼓舞次數已達上限");

            run.Do("click UIActivity_PublicEnemy.Start_OnClick Start");
            run.WaitReceived("5 98 0141");
            run.WaitFor("label_Content: 花費10元寶立即重置冷卻？");
            Assert.Equal(0, run.Count("20 1"));
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // EUISell 65, kind 0, 10 cash, activity 3203, 0.
            Assert.Equal("41000A000000830C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Start: 挑戰");
            run.Do("click UIActivity_PublicEnemy.Start_OnClick Start");
            Assert.Equal("830C0001", run.WaitReceived(20, 1));
        });
        WithReplies(@"
on 20 2 at 0 u16 3203
    send 20 2 u16 3203 u8 0
", run =>
        {
            Start(run, "全民公敵");
            run.WaitFor("label_Message: 活動已結束");
            Assert.DoesNotContain("[UIActivity_PublicEnemy]", run.Screen);
        });
    }

    [Fact]
    public void PvpMatchesAnOpponentAndFightsHim()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "天下第一");
            run.WaitReceived(24, 1);
            run.WaitFor("[UIActivity_PVP]");
            run.WaitFor("label_Title: 我的戰績");
            run.WaitFor("積分：350");
            run.WaitFor("累計勝場：12（每日勝場上限10）");
            run.WaitFor("Start/label_Start: 開始配對");
            run.Do("click UIActivity_PVP.Rule_OnClick sprite_Rule");
            run.WaitFor("label_Title: 規則");
            run.Do("click UIActivity_PVP.Info_OnClick sprite_Info");
            // The season's board (15) in the leaderboard; the rewards by rank, shown and hidden; the assistant, opened
            // and closed; the last champion (20 38) in the honor gifts.
            run.Do("click UIActivity_PVP.LeaderBoard_OnClick LeaderBoard");
            Assert.Equal("0F", run.WaitReceived(19, 1));
            run.WaitFor("Winner0/label_WinnerName: Lin");
            run.Do("click UILeaderboard.Close_OnClick sprite_Close");
            run.Do("click UIActivity_PVP.RewardSwtich_OnClick RewardSwitch");
            run.WaitFor("scrollController_Reward/Item0/Label_Rank: 第1名");
            run.WaitFor("scrollController_Reward/Item1/ItemWidget_1/label_Stack: 800");
            run.Do("click UIActivity_PVP.RewardSwtich_OnClick RewardSwitch");
            Assert.DoesNotContain("Label_Rank", run.Screen);
            run.Do("click UIActivity_PVP.Assistant_OnClick Assistant");
            run.WaitFor("[UIAssistant]");
            run.Do("click UIActivity_PVP.CloseAssistant_OnClick panel_Assistant/CloseAssistant");
            Assert.DoesNotContain("[UIAssistant]", run.Screen);
            run.Do("click UIActivity_PVP.Honor_OnClick sprite_Honor");
            run.WaitReceived(20, 38);
            run.WaitFor("label_LastWinnerName: Lin");
            run.Do("click UIActivity_HonorGift.Close_OnClick Close");

            run.Do("click UIActivity_PVP.Start_OnClick Start");
            Assert.Equal("01", run.WaitReceived(24, 11));
            run.WaitFor("label_EnemyName: Lin");
            run.WaitFor("label_EnemyServer: 本機伺服器");
            run.WaitFor("label_EnemyTotalScore: 總戰力 2,300");
            run.WaitFor("Item0/Label_Name: 柳如煙");
            // The reveal over, the client is ready (24 17) and the server sends it to the arena.
            run.WaitReceived(24, 17);
            run.WaitFor("label_Content1: 今日勝2場");
            run.WaitFor("label_Result: 天下第一");
            run.WaitFor("itemWidget0/label_Name: 聲望");
            EndAndBack(run, "今日勝2場", "[UIActivity_PVP]");
        }
    }

    // Without this season's ticket the start offers one (its price: 5 98, EUISell 78) and buys it (5 90).
    [Fact]
    public void PvpWithoutATicketOffersToBuyOne()
    {
        WithReplies(@"
on 24 1
    send 24 1 bool false
on 5 98 at 1 u8 78
    send 5 98 u8 1 u8 1 u16 78 u8 0 i32 30 i32 0 u8 0
", run =>
        {
            Start(run, "天下第一");
            run.WaitFor("Start/label_Start: 購買門票");
            run.Do("click UIActivity_PVP.Start_OnClick Start");
            run.WaitFor("label_Content: 花費30元寶購買本賽季的門票？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // EUISell 78, kind 0, 30 cash. Bought, the start matches.
            Assert.Equal("4E001E000000", run.WaitReceived(5, 90));
            run.WaitFor("Start/label_Start: 開始配對");
            Assert.Equal(0, run.Count("24 11"));
        });
    }

    // Closing the screen while in the queue leaves the queue (24 13) and shows the info again.
    [Fact]
    public void PvpQueueIsLeftByClosing()
    {
        WithReplies(@"
on 24 11
    send 24 11 u8 1
    send 24 2 u8 1
", run =>
        {
            Start(run, "天下第一");
            run.WaitFor("Start/label_Start: 開始配對");
            run.Do("click UIActivity_PVP.Start_OnClick Start");
            run.WaitFor("panel_Wait/label_WaitTime: 配對中 00:0");
            run.Do("click UIActivity_PVP.Close_OnClick panel_Wait/sprite_WaitClose");
            run.WaitReceived(24, 13);
            run.WaitCount("24 1", 2);
            WaitGone(run, "label_WaitTime");
            run.WaitFor("label_Title: 我的戰績");
        });
    }

    [Fact]
    public void PvpRoomIsMadeAndItsFightStarted()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "擂台約戰");
            run.WaitFor("[UIActivity_PVPRoom]");
            string room = "gameObject_Room/panel_Room/scrollController/Item0/";
            run.WaitFor(room + "Label_OwnerName: Lin");
            run.WaitFor(room + "Player1/Label_Level: Lv.5");
            // The room number typed lists only that room: there is no room 8, room 7 is Lin's.
            run.Do("type UIActivity_PVPRoom.gameObject_Room/input_RoomId 8");
            Assert.DoesNotContain("Label_OwnerName", run.Screen);
            run.Do("type UIActivity_PVPRoom.gameObject_Room/input_RoomId 7");
            run.WaitFor(room + "Label_OwnerName: Lin");

            // Joining needs a room chosen; room 7 is full.
            run.Do("click UIActivity_PVPRoom.Join_OnClick Join");
            run.WaitFor("label_Message: 請先選擇房間");
            run.Do("click UIActivity_PVPRoom.Room_OnClick " + room + "Sprite_BG");
            run.Do("click UIActivity_PVPRoom.Join_OnClick Join");
            Assert.Equal("07", run.WaitReceived(20, 91));
            run.WaitFor("label_Message: 房間已滿");

            run.Do("click UIActivity_PVPRoom.Create_OnClick Create");
            run.WaitFor("[UIDungeonTeam]");
            run.WaitCount("20 91", 2);
            run.WaitFor("label_MateName[0]: Hero");
            run.WaitFor("label_EnemyName[0]: Lin");
            run.WaitFor("sprite_Ready/Label: 開始");
            Assert.Matches(@"label_RoomId: 房號\s+8", run.Screen);
            // The room list under the team screen asks no more (20 2) while the team screen stays.
            int polls = run.Count("20 2");
            run.Do("wait 400");
            Assert.Contains("[UIDungeonTeam]", run.Screen);
            Assert.Equal(polls, run.Count("20 2"));

            // An empty seat asks for players to invite: 英雄榜's board (16), then 天下第一's (15); one is chosen.
            run.Do("click UIDungeonTeam.Kick_OnClick MateKick2");
            Assert.Equal("10", run.WaitReceived(19, 3));
            string board = "gameObject_Leaderboard/panel_Leaderboard/scrollController_Leaderboard/";
            run.WaitFor(board + "Item0/Label_Name: Lin - 本機伺服器");
            run.WaitFor(board + "Item1/Label_Info: 排名積分：1,400");
            run.Do("click UIActivity_PVPRoom.Leaderboard1V1_OnClick gameObject_Leaderboard/sprite_1V1");
            Assert.Equal("0F", run.WaitReceived(19, 3));
            run.WaitFor(board + "Item0/Label_Name: Zhang - 本機伺服器");
            run.Do("click UIActivity_PVPRoom.Leaderboard_OnClick " + board + "Item0/Sprite_BG");
            run.Do("click UIActivity_PVPRoom.Choose_OnClick gameObject_Leaderboard/Choose");
            // Server 1, role 3002, on the own side.
            Assert.Equal("0100BA0B000000", run.WaitReceived(20, 97));
            run.WaitFor("[UIDungeonTeam]");
            Assert.DoesNotContain("[UIActivity_PVPRoom]", run.Screen);

            // The leader's stage switch (20 94) and a seat of the other side (20 95), answered.
            run.Do("click UIDungeonTeam.TextureDungeon_OnClick texture_Dungeon");
            run.WaitReceived(20, 94);
            run.Do("click UIDungeonTeam.SwitchForce_OnClick SwitchForce5");
            run.WaitReceived(20, 95);
            run.WaitFor("label_EnemyName[1]: Hero");

            run.Do("click UIDungeonTeam.ReadySwitch_OnClick sprite_Ready");
            // ready, formation 1.
            Assert.Equal("0101", run.WaitReceived(20, 92));
            run.WaitFor("label_Content1: 擂台勝出");
        }
    }

    [Fact]
    public void TreasureYangPuzzleIsPlayedFromTheMap()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "楊公寶藏");
            run.WaitFor("[UIActivity_TreasureYang]");
            run.WaitFor("Town_1/Puzzle_1/Label_PuzzleName: 藏寶洞");
            run.WaitFor("label_LeftTimes: 剩餘次數：2");
            run.Do("click UIActivity_TreasureYang.Tutorial_OnClick Tutorial");
            run.WaitFor("label_Content: 依照藏寶圖進入各城的藏寶洞");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            run.Do("click UIActivity_TreasureYang.Puzzle_OnClick Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIDungeon]");
            run.WaitFor("Item0/Label_Name: 藏寶洞");
            run.Do("click UIDungeon.Create_OnClick Create");
            // 3206, no items, stage 3206, formation 1.
            Assert.Equal("860C00860C01", run.WaitReceived(20, 1));
            run.WaitFor("label_Content1: 找到楊公的第1份寶藏");
            run.WaitFor("itemWidget0/label_Stack: 500");
        }
    }

    // A puzzle whose treasure is found (flag (1 - 1) * 3 + 1 of the server's flags) is not played again.
    [Fact]
    public void TreasureYangFoundPuzzleIsNotPlayedAgain()
    {
        WithReplies(@"
on 20 2 at 0 u16 3206
    send 20 2 u16 3206 u8 2 u8 1 u8 0
", run =>
        {
            Start(run, "楊公寶藏");
            run.WaitFor("[UIActivity_TreasureYang]");
            run.Do("click UIActivity_TreasureYang.Puzzle_OnClick Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("label_Message: 這裡的寶藏已經找到了");
            Assert.DoesNotContain("[UIDungeon]", run.Screen);
        });
    }

    [Fact]
    public void BattleShipSailsAndItsTreasureIsTaken()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("戰船遠征");
            Assert.Equal("3B4E", run.WaitReceived(20, 2));
            run.WaitFor("rootObj_Intro/EnterNormal/Label: 普通航線");
            run.WaitFor("rootObj_Intro/Reward0/label_Stack: 1000");
            run.Do("click UIBattleShip.OnClick_Turtorial Tutorial");
            run.WaitFor("label_Content: 選擇出航的武將");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            run.Do("click UIBattleShip.OnClick_EnterNormal rootObj_Intro/EnterNormal");
            Assert.Equal("01", run.WaitReceived(20, 81));
            run.WaitFor("label_SelectInfo: 請先選擇出航的武將");
            run.Do("click UIBattleShip.OnClick_SelectWarrioir rootObj_Select/Select");
            run.Do("click UIBattleShip.OnClick_AutoSelect rootObj_Select/AutoSelect");
            run.WaitFor("label_WarriorCount: 已選武將 1 / 12");
            run.WaitFor("Item0/Label_Name: [ebe6d7]石敢當[-]");
            // What a ship skill does.
            run.Do("click UIBattleShip.OnClick_SkillIcon rootObj_SelectSkills/Skill0");
            run.WaitFor("label_Content: 衝鋒：船上有衝鋒的武將");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.Do("click UIBattleShip.OnClick_SelectWarrioir rootObj_Select/Select");
            run.Do("click UIBattleShip.OnClick_StartJourny rootObj_Select/StartJourny");
            // the normal route, one warrior: npc 1.
            Assert.Equal("01010100", run.WaitReceived(20, 82));

            run.WaitFor("label_TimeProgressed: 已航行4小時0分");
            run.WaitFor("Item0/Label_Message: 戰船抵達寶島，擊退了海盜船，敵軍剩餘40%。");
            run.WaitFor("Item1/Label_Message: 戰船揚帆出港，石敢當站上船頭。");
            run.WaitFor("label_ResultBtn: 領取寶物");

            run.Do("click UIBattleShip.OnClick_ResultBtn rootObj_ShipUpper/rootObj_SelectBtnGroup/Result");
            Assert.Equal("01", run.WaitReceived(20, 85));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("itemWidget/label_Stack: 1000");
            // Taken, the screen asks for the state again and shows the intro.
            run.WaitCount("20 2", 2);
            run.WaitFor("rootObj_Intro/EnterNormal/Label: 普通航線");
        }
    }

    // A voyage on the hard route whose crew has fallen (the last event's front man past the twelve) is lost: the result
    // offers a paid continue and the fall back.
    [Fact]
    public void BattleShipLostVoyageOnTheHardRouteOffersToContinue()
    {
        WithReplies(@"
on 20 83
    send 20 83 u16 14400 u8 1 u16 2 u8 40 u8 13 u8 0 u8 0 u8 1 u16 1 u8 40
", run =>
        {
            run.Menu("戰船遠征");
            run.WaitFor("rootObj_Intro/EnterNormal/Label: 普通航線");
            run.Do("click UIBattleShip.OnClick_EnterHard rootObj_Intro/EnterHard");
            Assert.Equal("02", run.WaitReceived(20, 81));
            run.WaitFor("label_Mode: 困難航線");
            // Its stops (20 81's answer): the first stop's hint.
            run.Do("click UIBattleShip.OnClick_StageSpot rootObj_ShipBase/Spot1");
            run.WaitFor("hint_Label_Name: 海盜船");
            run.Do("click UIBattleShip.OnClick_HintBG rootObj_StageHint/HintBG");
            Assert.DoesNotContain("hint_Label_Name", run.Screen);
            run.Do("click UIBattleShip.OnClick_SelectWarrioir rootObj_Select/Select");
            run.Do("click UIBattleShip.OnClick_AutoSelect rootObj_Select/AutoSelect");
            run.Do("click UIBattleShip.OnClick_SelectWarrioir rootObj_Select/Select");
            run.Do("click UIBattleShip.OnClick_StartJourny rootObj_Select/StartJourny");
            Assert.Equal("02010100", run.WaitReceived(20, 82));
            run.WaitFor("label_ResultBtn: 航行失敗");
            run.Do("click UIBattleShip.OnClick_ResultBtn rootObj_ShipUpper/rootObj_SelectBtnGroup/Result");
            run.WaitFor("label_Content: 是否花費元寶繼續航行？");
            Assert.Equal(0, run.Count("20 85"));
            // Falling back instead takes what the hard route gave (20 85, the hard route).
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.Do("click UIBattleShip.OnClick_FallBack rootObj_ShipUpper/rootObj_SelectBtnGroup/FallBack");
            run.WaitFor("label_Content: 確定要返航嗎？將依目前進度領取寶物。");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("02", run.WaitReceived(20, 85));
            run.WaitFor("itemWidget/label_Stack: 2000");
            run.WaitCount("20 2", 2);
        });
    }

    [Fact]
    public void SingleTransportRefreshesItsGoodsAndNeedsALocationToSetOut()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "單人運鏢");
            run.WaitFor("[UIActivity_SingleTransport]");
            run.WaitFor("label_PlayCount: 今日剩餘運送次數：3");
            // 14 trips: rank 新手鏢師 (5), 9 of the next rank's 10.
            run.WaitFor("label_FinishCount: 升級進度：9/10");
            run.WaitFor("label_TransPortInfo: 新手鏢師");
            run.WaitFor("label_Target: 目的地：揚州（1000米）");
            run.WaitFor("label_GoodsId: 糧草");
            // The goods tapped: what they may bring (NpcLootData_C 3208), one of them.
            run.Do("click UIActivity_SingleTransport.Goods_OnClick sprite_GoodsIcon");
            run.WaitFor("送達後可獲得其中1項獎勵");
            run.WaitFor("itemWidget/label_Stack: 1000");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            // The rank tapped: the ranks' window, the goods of this rank and of the next; closed.
            run.Do("click UIActivity_SingleTransport.TransportInfo_OnClick label_TransPortInfo");
            run.WaitFor("transportWindow/label_CurrnetRank: 新手鏢師");
            run.WaitFor("transportWindow/nextGroup/label_NextRank: 老練鏢師");
            run.WaitFor("transportWindow/nextGroup/label_NextGoods: 糧草 絲綢");
            run.WaitFor("transportWindow/label_CurrnetTitle: 目前可運送");
            run.WaitFor("transportWindow/nextGroup/label_NextTitle: 升級後可運送");
            run.Do("click UIActivity_SingleTransport.TransportInfoClose_OnClick transportWindow/sprite_Close");
            Assert.DoesNotContain("transportWindow/", run.Screen);
            Assert.DoesNotContain("可運送", run.Screen);
            // The open asked the refresh's price (5 98, EUISell 68).
            run.WaitReceived("5 98 0144");
            WaitGone(run, "[UIWaiting]");

            run.Do("click UIActivity_SingleTransport.RefreshGood_OnClick button_RefreshGoodObj");
            run.WaitFor("label_Content: 花費20元寶刷新貨物？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // EUISell 68, kind 0, 20 cash, activity 3204, 0.
            Assert.Equal("440014000000840C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("label_GoodsId: 絲綢");
            run.WaitFor("label_Location: 0 / 3000");

            // The phone's location is off: the trip can't set out.
            run.Do("click UIActivity_SingleTransport.SingleTransport_OnClick sprite_transportButton");
            run.WaitFor("label_Message: 請先開啟定位服務");
            Assert.Equal(0, run.Count("20 1"));
        }
    }

    // A trip on the phone's location (the Player's `location`): the first fix sets out from there (activity 3204, no
    // items, longitude and latitude x 1000, 0 m), the road's event ends once its wait is over (20 20), and the second
    // fix arrives with the metres between the two, at most the goods' 1000: the 15th trip reaches the next rank.
    [Fact]
    public void SingleTransportSetsOutByOneFixAndArrivesByTheNext()
    {
        using (GameRun run = GameRun.InTown())
        {
            Start(run, "單人運鏢");
            run.WaitFor("[UIActivity_SingleTransport]");
            run.Do("location 25.03 121.56");
            run.Do("click UIActivity_SingleTransport.SingleTransport_OnClick sprite_transportButton");
            run.WaitFor("lable_GetGps: 正在取得出發點的位置…");
            Assert.Equal("840C00D8DA0100C661000000000000", run.WaitReceived(20, 1));
            run.WaitFor("label_RunHourse: 出發了！");
            run.WaitFor("label_Content: 路上遇到山賊攔路，還要等0分鐘才能繼續趕路。");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("840C", run.WaitReceived(20, 20));
            WaitGone(run, "[UIWaiting]");

            // 0.01 degree north and east: 1414 m, 1000 at most.
            run.Do("location 25.04 121.57");
            run.Do("click UIActivity_SingleTransport.SingleTransport_OnClick sprite_transportButton");
            run.WaitFor("label_Content: 這趟共走了1000米，確定結束運送嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitCount("20 1", 2);
            Assert.Equal("840C00D8DA0100C6610000E8030000", run.WaitReceived(20, 1));
            run.WaitFor("label_Content: 恭喜升級！能運送的貨物更多了。");
            run.WaitFor("label_RunHourse: 抵達了！");
            run.WaitFor("label_TransPortInfo: 老練鏢師");
            run.WaitFor("label_PlayCount: 今日剩餘運送次數：2");
        }
    }

    // UIMissMa, opened by the server's commands that account wanderer's login brings: the mysterious man of 天下第一
    // (24 1's last flag; 確定 opens the PVP's info), then in the town (2 3) the black board's challenge (kind 40; 前往
    // opens the list on 英雄榜 and starts it, 20 2) and the energy saved while away (kind 42): 不要了 asks first and is
    // taken back; 領取 (2 50) offers the ways to take it (UIUseItemBox), the one chosen is paid after its confirmation.
    [Fact]
    public void MissMaDialogsAnswerThroughTheirCallers()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.Login("wanderer", "secret1");
            run.WaitFor("label_Title: 神秘人");
            run.WaitFor("label_Button1: 確定");
            Assert.DoesNotContain("[UIActivity_PVP]", run.Screen);
            run.Do("click UIMissMa.MissMaButton1_OnClick label_Button1");
            run.WaitFor("[UIActivity_PVP]");
            run.WaitFor("積分：350");
            run.CloseLoginNotices();

            run.WaitFor("label_Title: 英雄榜");
            run.WaitFor("label_Message: 有人在英雄榜上向你挑戰，要去應戰嗎？");
            run.WaitFor("label_Button1: 前往");
            Assert.DoesNotContain("label_Button2", run.Screen);
            run.Do("click UIMissMa.MissMaButton1_OnClick label_Button1");
            Assert.Equal("1F0C", run.WaitReceived(20, 2));
            run.WaitFor("[UIActivity_BlackBoard]");

            run.WaitFor("label_Title: 離線體力");
            Assert.DoesNotContain("label_Button1", run.Screen);
            run.Do("click UIMissMa.MissMaButton3_OnClick label_Button3");
            run.WaitFor("label_Content: 放棄後這些體力就沒有了，確定不要嗎？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.Do("click UIMissMa.MissMaButton2_OnClick label_Button2");
            run.WaitReceived(2, 50);
            run.WaitFor("itemWidget/label_Stack: 60");
            run.WaitFor("itemWidget/label_Name: 離線體力");
            run.Do("click UIUseItemBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("label_Content: 是否花費10元寶領取60點體力？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // EUISell 79, kind 1, 10 cash, 60 energy, 0.
            Assert.Equal("4F010A0000003C00000000000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Energy: 160/100");
            WaitGone(run, "[UIMissMa]");
            Assert.Equal(0, run.Count("2 51"));
        }
    }
}
