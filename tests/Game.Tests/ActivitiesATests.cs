using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The activity list, its guide and end screen, and the activities (3V3, the stronghold contest and its defense,
// the black board, drawing lots, the cups, the endless tower, the feast, the honor gifts, the OX quiz), run as a player
// runs them from the town, on the replies of stubs/GameServer/replies/35-activitiesA.txt and the activities of
// src/Tools/tables/ActivityData_C.txt (3101-3199, 10000). Hero is level 1 with 1000 money, 100 cash (gold), 5 淬體丹
// and a 布陣令.
public class ActivitiesATests
{
    const string Tags = "panel_Tag/scrollController_Tag/";
    const string List = "scrollView_Activity/scrollController_Activity/";

    /// <summary>The path of the list item (under the prefix) that shows the name.</summary>
    internal static string Item(GameRun run, string prefix, string name)
    {
        Match item = Regex.Match(run.Screen, "(" + Regex.Escape(prefix) + @"Item\d+)/Label_Name: " + name + "\n");
        Assert.True(item.Success, "no " + name + " on the screen:\n" + run.Screen);
        return item.Groups[1].Value;
    }

    /// <summary>Opens the activity list from the town's menu, on the tag of that name, on the activity of that name.</summary>
    internal static void Open(GameRun run, string tag, string activity)
    {
        run.Menu("活動");
        run.WaitFor("[UIActivity]");
        run.Do("click UIActivity.Tag_OnClick " + Item(run, Tags, tag) + "/Sprite_BG");
        run.Do("click UIActivity.Activity_OnClick " + Item(run, List, activity) + "/Sprite_BG");
    }

    /// <summary>Opens the activity and taps Start; gives back the request that the start sent.</summary>
    static string Start(GameRun run, string tag, string activity, int main, int sub)
    {
        Open(run, tag, activity);
        run.Do("click UIActivity.Start_OnClick sprite_Start");
        return run.WaitReceived(main, sub);
    }

    [Fact]
    public void ActivityListShowsTheTagsActivitiesAndTheirRules()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("活動");
            run.WaitFor("[UIActivity]");
            // The tags in their enum's order, each with a dot while one of its activities has plays left.
            run.WaitFor(Tags + "Item0/Label_Name: 趣味");
            run.WaitFor(Tags + "Item1/Label_Name: 日常");
            run.WaitFor(Tags + "Item2/Label_Name: 限時");
            run.WaitFor(Tags + "Item0/Sprite_RedDot/Label_Dot: ●");
            // The Fun tag's activities by level, then id; the server's first day's event is over: not listed.
            string[] fun = { "宴席上菜", "擲筊問神", "求籤", "榮譽獻禮", "是非問答" };
            int[] places = fun.Select(name => run.Screen.IndexOf("/Label_Name: " + name + "\n")).ToArray();
            Assert.True(places.All(p => p > 0) && places.Zip(places.Skip(1), (a, b) => a < b).All(x => x), run.Screen);
            Assert.DoesNotContain("開服慶典", run.Screen);
            // The first with a dot is chosen: its condition, plays, hours, description and rewards.
            run.WaitFor("sprite_ActivityBG/label_Require: 參加條件：等級1以上");
            run.WaitFor("sprite_ActivityBG/label_Times: 參加次數：3 次");
            run.WaitFor("sprite_ActivityBG/label_Time: 開放時間：00:00~00:00");
            run.WaitFor("label_Description: 為客人端上想吃的菜，越快越好。");
            run.WaitFor("itemController_Rewards0/label_Stack: 300");
            // The honor gifts have no limit of plays, and so no dot.
            string gifts = Item(run, List, "榮譽獻禮");
            Assert.DoesNotContain(gifts + "/Sprite_RedDot", run.Screen);
            run.Do("click UIActivity.Activity_OnClick " + gifts + "/Sprite_BG");
            run.WaitFor("sprite_ActivityBG/label_Times: 參加次數：不限");

            // A level 30 activity is listed without a dot, and its start is refused at level 1: nothing is sent.
            run.Do("click UIActivity.Tag_OnClick " + Item(run, Tags, "限時") + "/Sprite_BG");
            string heroes = Item(run, List, "群英會");
            Assert.DoesNotContain(heroes + "/Sprite_RedDot", run.Screen);
            run.WaitFor(Item(run, List, "三人競技") + "/Sprite_RedDot/Label_Dot: ●");
            run.Do("click UIActivity.Activity_OnClick " + heroes + "/Sprite_BG");
            run.WaitFor("sprite_ActivityBG/label_Require: 參加條件：等級30以上");
            run.Do("click UIActivity.Start_OnClick sprite_Start");
            run.WaitFor("label_Message: 等級不足");
            Assert.Equal(0, run.Count("22 16"));

            // An activity's board (三人競技: 17) opens in the leaderboard, its help page (據點爭奪) in the help, its
            // reward hint (英雄榜) in a box.
            run.Do("click UIActivity.Activity_OnClick " + Item(run, List, "三人競技") + "/Sprite_BG");
            run.Do("click UIActivity.Leaderboard_OnClick sprite_Leaderboard");
            Assert.Equal("11", run.WaitReceived(19, 1));
            run.WaitFor("label_Description: 三人競技中積分最高的高手");
            run.WaitFor("Winner0/label_WinnerName: Guan");
            run.Do("click UILeaderboard.Close_OnClick sprite_Close");
            run.Do("click UIActivity.Activity_OnClick " + Item(run, List, "據點爭奪") + "/Sprite_BG");
            run.Do("click UIActivity.Tutorial_OnClick sprite_Tutorial");
            run.WaitFor("label_Title: 據點爭奪");
            run.WaitFor("label_Content: 家族報名據點爭奪後，可挑戰據點中的守軍");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");
            run.Do("click UIActivity.Tag_OnClick " + Item(run, Tags, "日常") + "/Sprite_BG");
            run.Do("click UIActivity.Activity_OnClick " + Item(run, List, "英雄榜") + "/Sprite_BG");
            run.Do("click UIActivity.RewardHint_OnClick sprite_RewardHint");
            run.WaitFor("label_Content: 每天依英雄榜的排名發放聲望與金幣");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.DoesNotContain("[UICheckBox]", run.Screen);

            // The store shows the coins in the activity's place.
            run.Do("click UIActivity.Store_OnClick Store");
            run.WaitFor("sprite_StoreBG/label_ActivityCoin: 0");
            Assert.DoesNotContain("sprite_ActivityBG/", run.Screen);
        }
    }

    [Fact]
    public void ActivityGuideLeadsToTheActivitiesOrSaysWhyNot()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("活動指南");
            run.WaitFor("[UIActivityItemGuide]");
            string rows = "panel_Guide/scrollController/";
            run.WaitFor(rows + "Item0/Label_Content: 宴席、擲筊、求籤、問答，輕鬆賺取經驗與金幣。");
            run.WaitFor(rows + "Item0/ItemWidget_Reward_2/label_Stack: 500");
            // A row locked below level 10, and one that leads nowhere yet.
            run.Do("click UIActivityItemGuide.GoUI_OnClick " + rows + "Item1/Sprite_Go");
            run.WaitFor("label_Message: 等級10開放");
            run.Do("click UIActivityItemGuide.GoUI_OnClick " + rows + "Item2/Sprite_Go");
            run.WaitFor("label_Message: 敬請期待");
            Assert.DoesNotContain("[UIActivity]", run.Screen);
            // The first leads to the list's Fun tag.
            run.Do("click UIActivityItemGuide.GoUI_OnClick " + rows + "Item0/Sprite_Go");
            run.WaitFor("[UIActivity]");
            run.WaitFor("label_Description: 為客人端上想吃的菜，越快越好。");
        }
    }

    [Fact]
    public void BlackBoardChallengeIsFoughtToTheEndScreenAndTheListStartsItAgain()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("1F0C", Start(run, "日常", "英雄榜", 20, 2));
            run.WaitFor("Item1/Label_Name: WuSong");
            // The challengers by rank; the own rank, its reward, the plays left.
            string rows = "panel_Challenge/scrollController_Challenge/";
            run.WaitFor(rows + "Item0/Label_Rank: 99");
            run.WaitFor(rows + "Item0/Label_Name: Lin");
            run.WaitFor("label_CurrentRank: 我的排名：120");
            run.WaitFor("label_RankReward: 排名獎勵：300");
            run.WaitFor("label_LeftTimes: 剩餘次數：5");
            // The record, and back to the challengers.
            run.Do("click UIActivity_BlackBoard.Record_OnClick Record");
            run.WaitFor("scrollController_Record/Item1/Label_Name: WuSong");
            run.WaitFor("scrollController_Record/Item0/Label_Kind: 挑戰");
            run.WaitFor("scrollController_Record/Item0/Label_Rank: 99");
            run.WaitFor("scrollController_Record/Item1/Label_Kind: 被挑戰");
            run.Do("click UIActivity_BlackBoard.RecordRole_OnClick record/panel_Record/scrollController_Record/Item0/Sprite_BG");
            run.Do("click UIActivity_BlackBoard.Record_OnClick Record");
            Assert.DoesNotContain("scrollController_Record/", run.Screen);

            // No challenger chosen: refused. A new list within 4 seconds: refused, none asked.
            run.Do("click UIActivity_BlackBoard.Start_OnClick Start");
            run.WaitFor("label_Message: 請選擇挑戰對象");
            run.Do("click UIActivity_BlackBoard.Reset_OnClick Reset");
            run.WaitFor("label_Message: 刷新太頻繁，請稍後再試");
            run.WaitCount("20 32", 1);
            Assert.Equal(0, run.Count("20 33"));

            // Lin, second in the server's list: activity, no items, place 2, role 2001, formation 1.
            run.Do("click UIActivity_BlackBoard.ChallengeRole_OnClick " + rows + "Item0/Sprite_BG");
            run.Do("click UIActivity_BlackBoard.Start_OnClick Start");
            Assert.Equal("1F0C0002D107000001", run.WaitReceived(20, 33));
            run.WaitFor("[UIActivityEnd]");
            run.WaitFor("label_Result: 英雄榜");
            run.WaitFor("label_Time: 01:35");
            run.WaitFor("label_Content1: 挑戰勝利");
            run.WaitFor("label_Content2: 排名升至第99名");
            run.WaitFor("itemWidget0/label_Stack: 500");
            run.WaitFor("itemWidget1/label_Name: 聲望");

            // Leaving goes back to the town, where the list opens on the black board and starts it again.
            run.Do("click UIActivityEnd.Close_OnClick Close");
            run.WaitReceived(10, 9);
            run.WaitFor("[UIActivity_BlackBoard]");
            run.WaitFor(Item(run, List, "英雄榜") + "/Sprite_RedDot/Label_Dot: ●");
            run.WaitCount("20 2", 2);
        }
    }

    [Fact]
    public void EndlessTowerIsClimbedWithTheNextWarriorAndClimbsByItselfFromItsBest()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("230C", Start(run, "日常", "無盡塔", 20, 2));
            run.WaitFor("[UIActivity_EndlessTower]");
            run.WaitFor("activity/label_HighestFloor: 最高層數 5");
            run.WaitFor("activity/label_LeftTimes: 剩餘次數：2");
            run.WaitFor("activity/label_RewardCount: 塔令：1");

            // The climb: activity, no items. The role's warrior falls in the tower: the next is chosen within five
            // seconds, or the strongest (warrior 1, the only one) goes.
            run.Do("click UIActivity_EndlessTower.Start_OnClick activity/sprite_Start");
            Assert.Equal("230C00", run.WaitReceived(20, 1));
            run.WaitFor("warrior/label_CountDown: 選擇下一位出戰武將");
            Assert.Equal(0, run.Count("20 41"));
            Assert.Equal("0100", run.WaitReceived(20, 41, 600));
            run.WaitFor("[UIActivityEnd]");
            run.WaitFor("label_Result: 無盡塔");
            run.WaitFor("label_Content2: 到達第6層");
            run.WaitFor("itemWidget0/label_Name: 布陣令");
            run.WaitFor("itemWidget0/label_Stack: 2");

            // Back in the town the tower opens again. A second climb starts with no warrior chosen: the pick
            // comes again, and the climb ends.
            run.Do("click UIActivityEnd.Close_OnClick Close");
            run.WaitFor("activity/label_HighestFloor: 最高層數 5");
            run.Do("click UIActivity_EndlessTower.Start_OnClick activity/sprite_Start");
            run.WaitFor("warrior/label_CountDown: 選擇下一位出戰武將");
            Assert.Equal("0100", run.WaitReceived(20, 41, 600));
            run.WaitFor("[UIActivityEnd]");

            // Climbing by itself runs up from floor 0, and while it runs neither a climb nor another start of it is
            // sent.
            run.Do("click UIActivityEnd.Close_OnClick Close");
            run.WaitFor("activity/label_HighestFloor: 最高層數 5");
            run.Do("click UIActivity_EndlessTower.Pass_OnClick activity/sprite_Pass");
            run.WaitFor("activity/label_Passing: 掃蕩中");
            run.WaitFor("activity/label_CurrentFloor: 目前層數 0");
            run.Do("click UIActivity_EndlessTower.Start_OnClick activity/sprite_Start");
            run.WaitFor("label_Message: 掃蕩中");
            run.Do("click UIActivity_EndlessTower.Pass_OnClick activity/sprite_Pass");
            run.WaitCount("20 1", 2);
            run.WaitCount("20 43", 1);
        }
    }

    [Fact]
    public void ThreeASideTeamHiresAMercenaryIsPairedAndFights()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("1D0C", Start(run, "限時", "三人競技", 20, 2));
            run.WaitFor("[UIActivity_3V3]");
            run.WaitFor("label_State: 尚未組隊，請組隊或以傭兵身分報名");

            // The teams of the activity; with none, the role asks for one (activity, stage 0, any team, formation 1).
            run.Do("click UIActivity_3V3.Team_OnClick Team");
            Assert.Equal("1D0C", run.WaitReceived(10, 30));
            run.WaitFor("label_ActivityName: 三人競技");
            run.Do("click UIDungeonTeam.ReadySwitch_OnClick sprite_Ready");
            Assert.Equal("1D0C00000000000001", run.WaitReceived(10, 45));
            run.WaitFor("label_MateName[0]: Hero");
            Assert.DoesNotContain("[UIDungeonTeam]", run.Screen);
            run.WaitFor("label_MateName[1]: 等待隊友");
            run.WaitFor("label_Count: 場次：3  勝場：2");
            run.WaitFor("label_Time: 配對倒數 00:");

            // A mercenary for the empty places: WuSong joins the team, then Lin for 300.
            run.Do("click UIActivity_3V3.Hire_OnClick Hire");
            run.Do("click UIActivity_3V3.HirePlayer_OnClick panel_Hire/scrollController/Item1/Sprite_BG");
            run.Do("click UIActivity_3V3.HireSubmit_OnClick panel_Hire/HireSubmit");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("1D0CD2070000", run.WaitReceived(24, 13));
            run.WaitFor("label_MateName[1]: WuSong");
            Assert.DoesNotContain("[UIActivity_PVP]", run.Screen);
            run.Do("click UIActivity_3V3.Hire_OnClick Hire");
            run.WaitFor("panel_Hire/scrollController/Item1/Label_Name: WuSong");
            run.Do("click UIActivity_3V3.HirePlayer_OnClick panel_Hire/scrollController/Item0/Sprite_BG");
            run.Do("click UIActivity_3V3.HireSubmit_OnClick panel_Hire/HireSubmit");
            run.WaitFor("label_Content: 確定花費300金幣僱用Lin嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("1D0CD1070000", run.WaitReceived(24, 13));

            // Paired: the fight is asked for once the pairing's effect has run, and lost.
            run.WaitReceived(24, 16);
            run.WaitFor("[UIActivityEnd]");
            run.WaitFor("label_Result: 三人競技");
            run.WaitFor("label_Content1: 三人競技落敗");
            run.WaitFor("label_Content2: 本隊積分3321");
            // Back in the town, the list starts it again: in no team, the fighters gone with their panel.
            run.Do("click UIActivityEnd.Close_OnClick Close");
            run.WaitReceived(10, 9);
            run.WaitFor("label_State: 尚未組隊");
            Assert.DoesNotContain("Guan", run.Screen);
        }
    }

    [Fact]
    public void StrongholdIsSignedUpForItsDefendersShownAndTaken()
    {
        using (GameRun run = GameRun.InTown())
        {
            Open(run, "限時", "據點爭奪");
            run.WaitFor("itemController_Rewards0/label_Name: 家族積分");
            run.Do("click UIActivity.Start_OnClick sprite_Start");
            Assert.Equal("1E0C", run.WaitReceived(20, 2));
            Assert.Equal("1E0C", run.WaitReceived(20, 71));
            string card = "panel_ArathiBasin/scrollController_ArathiBasin/Item0/";
            run.WaitFor(card + "Label_Name: 青石據點");
            run.WaitFor(card + "Label_Kind: 三人據點");
            run.WaitFor(card + "Label_InActivity: 爭奪中");
            run.WaitFor(card + "Label_Empty: 無人佔領");
            run.Do("click UIActivity_ArathiBasin.Chat_OnClick Chat");
            run.WaitFor("[UIChat]");
            run.Do("click UIChat.Close_OnClick sprite_Close");
            run.Do("click UIActivity_ArathiBasin.Tutorial_OnClick Tutorial");
            run.WaitFor("label_Content: 家族報名據點爭奪後");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            // Its record, by score, then guild score.
            run.Do("click UIActivity_ArathiBasin.Record_OnClick sprite_Record");
            Assert.Equal("1E0C01", run.WaitReceived(20, 72));
            string rows = "panel_Record/panel_List/scrollController_Record/";
            run.WaitFor(rows + "Item2/Label_GuildName: Pine");
            run.WaitFor("panel_Record/label_RecordName: 青石據點戰況");
            run.WaitFor(rows + "Item0/Label_GuildName: Iron");
            run.WaitFor(rows + "Item1/Label_GuildName: Jade");
            run.Do("click UIActivity_ArathiBasin.RecordClose_OnClick panel_Record/RecordClose");

            // Signing up: the stronghold's map, a flag on each stage.
            run.Do("click UIActivity_ArathiBasin.Submit_OnClick sprite_Submit");
            Assert.Equal("1E0C01", run.WaitReceived(20, 73));
            run.WaitFor("[UIPuzzle]");
            run.WaitFor("scrollView_Puzzle/Town_1/ArathiBasin_2/Label_Name: 青石西哨");

            // Stages 3121 and 3123 are held by no guild.
            run.Do("click UIPuzzle.ArathiBasin_OnClick scrollView_Puzzle/Town_1/ArathiBasin_1/Sprite_Flag");
            Assert.Equal("1E0C310C", run.WaitReceived(20, 74));
            run.WaitFor("label_arathiBasin_DefGuild: 青石東哨 - 無人佔領");
            run.WaitFor("Fight/label_arathiBasin_DefFight: 點擊出戰佔領據點");
            run.Do("click UIActivity_ArathiBasin_Defense.Close_OnClick Close");
            run.Do("click UIPuzzle.ArathiBasin_OnClick scrollView_Puzzle/Town_1/ArathiBasin_3/Sprite_Flag");
            Assert.Equal("1E0C330C", run.WaitReceived(20, 74));
            run.WaitFor("label_arathiBasin_DefGuild: 青石中營 - 無人佔領");
            run.Do("click UIActivity_ArathiBasin_Defense.Close_OnClick Close");

            // Stage 3122's defenders, held by another guild: attacked.
            run.Do("click UIPuzzle.ArathiBasin_OnClick scrollView_Puzzle/Town_1/ArathiBasin_2/Sprite_Flag");
            Assert.Equal("1E0C320C", run.WaitReceived(20, 74));
            run.WaitFor("[UIActivity_ArathiBasin_Defense]");
            run.WaitFor("label_arathiBasin_DefGuild: 青石西哨 - 松風");
            run.WaitFor("panel_Defense/scrollController/Item0/Label_Name: Lin");
            run.WaitFor("Fight/label_arathiBasin_DefFight: 挑戰");
            Assert.DoesNotContain("label_GiveUp", run.Screen);
            run.Do("click UIActivity_ArathiBasin_Defense.Fight_OnClick Fight");
            Assert.Equal("1E0C320C0000000001", run.WaitReceived(10, 41));
            run.WaitFor("[UIActivityEnd]");
            run.WaitFor("label_Result: 據點爭奪");
            run.WaitFor("label_Content1: 佔領成功");
        }
    }

    [Fact]
    public void LotIsDrawnForMoneyAfterItsConfirmation()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("02", Start(run, "趣味", "求籤", 22, 23));
            run.WaitFor("mTabGO0/mMoney: 擁有金幣：1000");
            run.WaitFor("mTabGO0/mLastPlayer: 上次求籤：WuSong");

            // The box asks first; cancelled, nothing is paid or drawn, and the box asks again.
            run.Do("click UIActivity_DrawLots.Box_OnClick mTabGO0/Box");
            run.WaitFor("mTabGO0/mCheckBox/mCheckContext: 是否花費100金幣求一支籤？");
            run.Do("click UIActivity_DrawLots.CheckClose_OnClick mTabGO0/mCheckBox/CheckClose");
            Assert.DoesNotContain("mCheckContext", run.Screen);
            run.Do("click UIActivity_DrawLots.Box_OnClick mTabGO0/Box");
            run.WaitFor("mCheckContext");

            // Confirmed: a second later the price (EUISell 72, money, 100) and the draw go out; lot 1 is shown.
            run.Do("click UIActivity_DrawLots.CheckOk_OnClick mTabGO0/mCheckBox/CheckOk");
            Assert.Equal("02", run.WaitReceived(22, 24));
            Assert.Equal("480264000000", run.WaitReceived(5, 90));
            run.WaitFor("mTabGO0/mLottory/mLotNo: 第一籤");
            run.WaitFor("mTabGO0/mLottory/mLotType: 上上籤");
            run.WaitFor("mTabGO0/mLottory/mLotText: 所求皆如意，出門遇貴人。");
            run.WaitFor("mTabGO0/mMoney: 擁有金幣：900");

            // The billboard, asked from its first entry's place.
            run.Do("click UIActivity_DrawLots.SubTab_OnClick tab_Billboard");
            Assert.Equal("0201000000", run.WaitReceived(22, 25));
            run.WaitFor("Item1/Item/label_th: 第2名 Hero");
            run.WaitFor("Item0/Item/label_Money: 5000金幣");
        }
    }

    [Fact]
    public void LotIsDrawnForGold()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("01", Start(run, "趣味", "元寶求籤", 22, 23));
            run.WaitFor("mTabGO0/mMoney: 擁有元寶：100");
            run.Do("click UIActivity_DrawLots.Box_OnClick mTabGO0/Box");
            run.WaitFor("mTabGO0/mCheckBox/mCheckContext: 是否花費10元寶求一支籤？");
            // The price (EUISell 71, gold, 10) and the draw; the box shakes out gold.
            run.Do("click UIActivity_DrawLots.CheckOk_OnClick mTabGO0/mCheckBox/CheckOk");
            Assert.Equal("01", run.WaitReceived(22, 24));
            Assert.Equal("47010A000000", run.WaitReceived(5, 90));
            run.WaitFor("mTabGO0/mMoney: 擁有元寶：90");
            run.WaitFor("mTabGO0/mLastPlayer: 上次求籤：Hero");
            run.Do("click UIActivity_DrawLots.SubTab_OnClick tab_Billboard");
            Assert.Equal("0101000000", run.WaitReceived(22, 25));
            run.WaitFor("Item1/Item/label_th: 第2名 Hero");
            run.WaitFor("Item0/Item/label_Money: 50元寶");
        }
    }

    [Fact]
    public void CupsEndTheStreakWithItsPrizeAndTheDayPlayTakesTheDot()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("210C", Start(run, "趣味", "擲筊問神", 22, 1));
            // The cups are drawn once their pictures have loaded: the last throw, a yes.
            run.WaitFor("Label_GameTypeText: 聖筊");
            run.WaitFor("Label_BoxMessage: 搖一搖手機或點擊擲筊");
            run.WaitFor("Label_RankNo: 最高連莊：3");
            run.WaitFor("Label_ContinuousCount: 1");

            // The streak kind shows no tags.
            Assert.DoesNotContain("Group_TagPage", run.Screen);

            // While a yes is shown (a second, in which the count's tween ends), a throw is not taken.
            run.Do("click UIActivity_DropCup.DoDropCup Cups");
            Assert.Equal(0, run.Count("22 3"));
            run.Do("wait 90");
            // The donation box shows its panel while the streak is on: a donation of money (10 MeritMoneyDonate,
            // kind 2, 100), then of gold (9, 10 cash), each raising the yes's chance; closed, the cups go on.
            run.Do("click UIActivity_DropCup.UseDonationBox Box");
            run.WaitFor("Panel_BoxInfo/Label_BoxInfoRemainNum: 剩餘捐獻次數：3");
            run.Do("click UIActivity_DropCup.DoDonationSilver Panel_BoxInfo/DonationSilver");
            Assert.Equal("0A0264000000", run.WaitReceived(5, 90));
            run.WaitFor("Label_BoxInfoAddMessage: 已捐獻一次，聖筊機率提升10%");
            run.WaitFor("Label_BoxInfoRemainNum: 剩餘捐獻次數：2");
            run.Do("click UIActivity_DropCup.DoDonationGlod Panel_BoxInfo/DonationGold");
            Assert.Equal("09010A000000", run.WaitReceived(5, 90));
            run.WaitFor("Label_BoxInfoAddMessage: 已捐獻兩次，聖筊機率提升20%");
            run.WaitFor("Label_BoxMessage: 聖筊機率提升20%");
            run.Do("click UIActivity_DropCup.CloseBoxInfo_OnClick Panel_BoxInfo/CloseBoxInfo");
            Assert.DoesNotContain("Panel_BoxInfo/", run.Screen);
            // A no ends the streak: the prize is asked for and shown.
            run.Do("click UIActivity_DropCup.DoDropCup Cups");
            Assert.Equal("210C", run.WaitReceived(22, 3));
            Assert.Equal("210C", run.WaitReceived(22, 2));
            run.WaitFor("label_Title: 擲筊獎勵");
            run.WaitFor("Label_GameTypeText: 陰筊");
            run.WaitFor("Label_EndGameText: 遊戲結束");
            run.WaitFor("itemWidget/label_Stack: 1000");

            // The day's one play is used: the list shows no dot on it any more; a throw sends nothing.
            run.Do("click UIActivity_DropCup.DoDropCup Cups");
            run.WaitCount("22 3", 1);
            // The box offers another game, bought (67 BuyDropCupTimes, 20 cash, the activity): a new streak.
            run.Do("click UIActivity_DropCup.UseDonationBox Box");
            run.WaitFor("label_Content: 是否再玩一次？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("430114000000210C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("Label_ContinuousCount: 0");
            run.WaitFor("Label_BoxMessage: 搖一搖手機或點擊擲筊");
            run.Do("click UIActivity_DropCup.Close_OnClick Close");
            run.Do("click UIActivity.Activity_OnClick " + Item(run, List, "求籤") + "/Sprite_BG");
            Assert.DoesNotContain(Item(run, List, "擲筊問神") + "/Sprite_RedDot", run.Screen);
            run.WaitFor(Item(run, List, "宴席上菜") + "/Sprite_RedDot/Label_Dot: ●");
        }
    }

    // The cumulative cups (擲筊集福, 3110): the throws add up, and a prize whose total is reached is taken from the
    // prize tag.
    [Fact]
    public void CumulativeCupsPrizeReachedIsTakenFromItsTag()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("260C", Start(run, "趣味", "擲筊集福", 20, 2));
            run.WaitFor("Label_RankNo: 最高積分：12");
            run.WaitFor("Label_EndGameText: 剩餘3次");
            run.WaitFor("Group_TagPage/Sprite_TagGame/Label_TagGame: 擲筊");
            // The box raises the yes's chance to 100% for gold (70 BuyDropCup100Percent, 30 cash, the activity).
            run.Do("click UIActivity_DropCup.UseDonationBox Box");
            run.WaitFor("label_Content: 是否花費元寶將聖筊機率提升至100%？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("46011E000000260C000000000000", run.WaitReceived(5, 90));
            run.WaitFor("Label_BoxMessage: 聖筊機率已提升");
            run.Do("click UIActivity_DropCup.DoTagExplain_OnClick Group_TagPage/Sprite_TagExplain");
            run.WaitFor("Label_TagMessage: 1. 每次擲筊依結果獲得積分");
            run.Do("click UIActivity_DropCup.DoTagPrize_OnClick Group_TagPage/Sprite_TagPrize");
            run.WaitFor("Group_TagPrize/Label_ShowNumber: 最高積分：12/50");
            run.WaitFor("Prize2/label_Name: 滿20分");
            // The first prize (10) is reached: taken (activity, prize 1), its button goes.
            string take = "click UIActivity_DropCup.DoTakePrize_OnClick Panel_TagPage/Group_TagPrize/Prize1/Prize_Get_1";
            run.Do(take);
            Assert.Equal("260C01000000", run.WaitReceived(22, 5));
            ActivitiesBTests.WaitGone(run, "[UIWaiting]");
            Assert.Throws<Xunit.Sdk.XunitException>(() => run.Do(take));
            run.Do("click UIActivity_DropCup.DoTagGame_OnClick Group_TagPage/Sprite_TagGame");
            Assert.DoesNotContain("Label_ShowNumber", run.Screen);
        }
    }

    [Fact]
    public void FeastRoundSendsItsScoreAndClosesFromItsResult()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("200C", Start(run, "趣味", "宴席上菜", 22, 16));
            run.WaitFor("[UIActivity_Feast]");
            // After its "ready, start" the round begins: 40 seconds of dishes sent left or right.
            run.WaitReceived(22, 17, 600);
            run.WaitFor("mMainGameUI/mSecLab: 3");
            run.Do("click UIActivity_Feast.Left_OnClick mMainGameUI/Left");
            run.Do("click UIActivity_Feast.Right_OnClick mMainGameUI/Right");
            // The score at the end (a right dish 250 on a combo of one, a wrong one -500, never below 0).
            uint score = BitConverter.ToUInt32(Convert.FromHexString(run.WaitReceived(22, 18, 4000)), 0);
            Assert.Contains(score, new uint[] { 0, 250, 503 });
            run.WaitFor("mContinue/mScoreLab: " + score + "\n");
            run.WaitFor("mContinue/mTopScoreLab: 5000");

            // The restart replays the intro and starts one new round: one start-game packet, then its score.
            int starts = run.Count("22 17");
            run.Do("click UIActivity_Feast.ReStart_OnClick mContinue/ReStart");
            run.WaitFor("mMainGameUI/mSecLab: 39", 300);
            Assert.Equal(starts + 1, run.Count("22 17"));
            run.WaitReceived(22, 18, 4000);
            run.WaitFor("mContinue/mScoreLab: 0\n");

            // The gift asks first; declined, the result closes the feast without it.
            run.Do("click UIActivity_Feast.GetGift_OnClick mContinue/GetGift");
            run.WaitFor("label_Content: 是否領取獎勵？領取後今日將無法再挑戰。");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.Do("click UIActivity_Feast.CloseFromContinum_OnClick mContinue/CloseFromContinum");
            Assert.DoesNotContain("[UIActivity_Feast]", run.Screen);
            Assert.Equal(0, run.Count("22 19"));
        }
    }

    [Fact]
    public void HonorGiftIsGivenToTheChampionOnceADay()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Equal("-", Start(run, "趣味", "榮譽獻禮", 20, 38));
            run.WaitFor("Sprite_FlowerBG/label_LastWinnerName: Lin");
            run.WaitFor("Sprite_FlowerBG/label_LastWinnerInfo: 積分：9,800");
            run.WaitFor("Sprite_HonorShop/GiftFree/Label_HonorFreeNum: 剩餘1次");
            run.WaitFor("Sprite_HonorShop/GiftMoney/Label_HonorMoneyNum: 剩餘3次");
            run.WaitFor("Sprite_HonorShop/Label_HaveHonorPrice: 0");

            // The free gift (EUISell 86, price 0): the honor comes, the day's gift is used.
            run.Do("click UIActivity_HonorGift.GiftFree_OnClick Sprite_HonorShop/GiftFree");
            Assert.Equal("560000000000", run.WaitReceived(5, 90));
            run.WaitFor("Sprite_HonorShop/GiftFree/Label_HonorFreeNum: 剩餘0次");
            run.WaitFor("Sprite_HonorShop/Label_HaveHonorPrice: 10");
            // A second is refused: nothing sent.
            run.Do("click UIActivity_HonorGift.GiftFree_OnClick Sprite_HonorShop/GiftFree");
            run.WaitFor("label_Message: 今日購買次數已達上限");
            run.WaitCount("5 90", 1);

            // The money gift (87, 100 money) and the gold one (88, 20 gold), each after its confirmation.
            run.Do("click UIActivity_HonorGift.GiftMoney_OnClick Sprite_HonorShop/GiftMoney");
            run.WaitFor("label_Content: 是否花費100金幣獻禮？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("570064000000", run.WaitReceived(5, 90));
            run.WaitFor("Sprite_HonorShop/GiftMoney/Label_HonorMoneyNum: 剩餘2次");
            run.Do("click UIActivity_HonorGift.GiftGold_OnClick Sprite_HonorShop/GiftGold");
            run.WaitFor("label_Content: 是否花費20元寶獻禮？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("580014000000", run.WaitReceived(5, 90));
            run.WaitFor("Sprite_HonorShop/GiftGold/Label_HonorGoldNum: 剩餘0次");
            run.WaitFor("Sprite_HonorShop/Label_HaveHonorPrice: 70");

            // The honor shop: the exchange's honor page, with the honor held.
            run.Do("click UIActivity_HonorGift.HonorShop_OnClick Sprite_HonorShop/HonorShop");
            run.WaitFor("[UIExchange]");
            run.WaitFor("label_Tip: 以榮譽兌換珍稀道具。");
            run.WaitFor("label_MyCash: 70");
        }
    }

    // Bets are taken in the first ten days of the month (the server's day 5 here, with 150 honor): one pick from the
    // champions of leaderboard 15 for 100 honor, after its confirmation.
    [Fact]
    public void HonorBetIsPlacedOnAChampionInTheMonthsFirstDays()
    {
        Regex login = new Regex(@"(str ""hero"" str ""secret1"" u8 0 )date now( date [^\n]*\n(    use [^\n]*\n)+)");
        using (GameRun run = GameRun.InTown(change: (file, text) => file != "50-login.txt" ? text : login.Replace(text,
            "$1date 2026-03-05T12:00:00$2    send 3 0 u16 36 u8 1 u32 150\n", 1)))
        {
            Start(run, "趣味", "榮譽獻禮", 20, 38);
            run.WaitFor("Sprite_HonorShop/Label_HaveHonorPrice: 150");
            run.Do("click UIActivity_HonorGift.GroupTag2_OnClick sprite_GroupTag2");
            Assert.Equal("0F01000000", run.WaitReceived(19, 2));
            run.WaitFor("Sprite_BitBG/BitTitle/Label_Bit1: 尚未押注");
            run.Do("click UIActivity_HonorGift.BitTitle_OnClick Sprite_BitBG/BitTitle");
            string rows = "Panel_SelectBit/panel_List/scrollController/";
            run.WaitFor(rows + "Item0/Label_Name: Lin - 本機伺服器");
            run.WaitFor(rows + "Item4/Label_Name: Zhao - 本機伺服器");

            // No pick yet: refused. WuSong picked, 100 honor staked at three times.
            run.Do("click UIActivity_HonorGift.Bet1_OnClick Panel_SelectBit/Bet1");
            run.WaitFor("label_Message: 請先選擇押注對象");
            run.Do("click UIActivity_HonorGift.LoserRole_OnClick " + rows + "Item1/Sprite_BG");
            run.WaitFor("Panel_SelectBit/Sprite_Select1/label_SelectName1: WuSong");
            run.Do("click UIActivity_HonorGift.Bet1_OnClick Panel_SelectBit/Bet1");
            run.WaitFor("label_Content: 押注100榮譽於所選對象，賠率3倍，確定嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // The single pick, 100, one: server 1, role 2002.
            Assert.Equal("0164000000010100D2070000", run.WaitReceived(24, 67));
            run.WaitFor("Sprite_Bit1Title/Label_Bit1_Name: WuSong");
            run.WaitFor("Sprite_Bit1ConutBG/Label_Bit1ConutRate: 賠率：3倍");
            run.WaitFor("Sprite_HonorShop/Label_HaveHonorPrice: 50");
            Assert.DoesNotContain("Label_Bit1: 尚未押注", run.Screen);
        }
    }

    [Fact]
    public void QuizForgivesTheFirstWrongAnswerAndEndsAtTheSecond()
    {
        using (GameRun run = GameRun.InTown())
        {
            // The quiz takes one 淬體丹: bag 1, slot 1, item 31042, 1.
            Assert.StartsWith("1027" + "01" + "0101" + "4279" + "0100", Start(run, "趣味", "是非問答", 20, 1));
            run.WaitFor("mQuestion: 太陽從東方升起。");
            run.WaitFor("mNo: 第1題");
            run.WaitFor("mGO0/mName: Hero");
            run.WaitFor("mGO1/mName: Lin");
            // A ready line over the role, then a face in its place, each as sent (line 3, face 4).
            run.Do("click UIActivity_OOXX.Msg_OnClick Msg");
            run.Do("click UIActivity_OOXX.Msg_3_OnClick defMessage/Msg_3");
            Assert.Equal("03", run.WaitReceived(23, 11));
            run.WaitFor("mGO0/mGhatGO/mChat: 我要贏回成本");
            run.Do("click UIActivity_OOXX.Emote_OnClick Emote");
            run.Do("click UIActivity_OOXX.Emote_4_Onclick defEmote/Emote_4");
            Assert.Equal("04", run.WaitReceived(23, 6));
            for (int i = 0; i < 10 && run.Screen.Contains("mChat: 我要贏回成本"); i++)
                run.Do("wait 2");
            Assert.DoesNotContain("mChat: 我要贏回成本", run.Screen);

            // Right: Lin, wrong, is out. Question 2 is judged as the role stands (O): wrong, forgiven.
            run.Do("click UIActivity_OOXX.O_Onclick mO");
            run.WaitReceived("23 5 0101");
            run.WaitFor("mNo: 第3題");
            Assert.DoesNotContain("mGO1/mName: Lin", run.Screen);
            run.WaitFor("label_Message: 答錯了！下一題答對可抵銷這一題");
            Assert.DoesNotContain("mContinue/", run.Screen);

            // The second wrong answer ends the role's game: its end counts down. A life bought with money (5 80: u8 2 Chip,
            // u8 2 money, u32 200) puts the role back (the end closes) and its answer ends the wait; leaving, confirmed,
            // tells the server.
            run.Do("click UIActivity_OOXX.X_OnClick mX");
            Assert.Equal("0300", run.WaitReceived(23, 5));
            run.WaitFor("mContinue/mContinueSec:");
            run.WaitFor("mContinue/Money/mMoneyLab: 200");
            run.Do("click UIActivity_OOXX.Money_OnClick mContinue/Money");
            Assert.Equal("0202C8000000", run.WaitReceived(5, 80));
            ActivitiesBTests.WaitGone(run, "mContinue/");
            ActivitiesBTests.WaitGone(run, "[UIWaiting]");
            run.Do("click UIActivity_OOXX.Close_OnClick Close");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("00", run.WaitReceived(23, 7));
            run.WaitFor("label_Message: 遊戲結束");
            for (int i = 0; i < 50 && run.Screen.Contains("[UIActivity_OOXX]"); i++)
                run.Do("wait 10");
            Assert.DoesNotContain("[UIActivity_OOXX]", run.Screen);
        }
    }

    // The questions after the fourth are the medium ones (QuestionBankMediumData_C, 5-7), from the eighth the hard
    // ones (QuestionBankHardData_C): here the server starts at question 5 (medium id 1) and, answered right (O), goes
    // on to question 8 (hard id 2).
    [Fact]
    public void QuizAsksMediumQuestionsFromTheFifthAndHardOnesFromTheEighth()
    {
        const string Entries = "on 20 1 at 0 u16 10000\n send 20 1 u8 0\n send 23 8\n send 23 9\n"
            + " send 23 4 u8 1 u32 1001 str \"Hero\" u8 1 u8 0 u8 0\n send 23 1 u8 5 u16 1 u32 10\n"
            + "on 23 5 at 0 u8 5 at 1 u8 1\n send 23 5 u32 1001 u8 0\n send 23 3 u8 1\n send 23 1 u8 8 u16 2 u32 10\n";
        using (GameRun run = GameRun.InTown(entries: Entries))
        {
            Start(run, "趣味", "是非問答", 20, 1);
            run.WaitFor("mNo: 第5題");
            run.WaitFor("mQuestion: 一週有七天。");
            run.Do("click UIActivity_OOXX.O_Onclick mO");
            run.WaitFor("mNo: 第8題");
            run.WaitFor("mQuestion: 鯨魚是魚類。");
            Assert.Contains("23 5 0501", run.Received);
        }
    }

    // 群英會 (level 30) at level 32 (account innkeeper): the feast opens on it, and its gift is taken.
    [Fact]
    public void HeroesFeastOpensFromLevelThirtyAndGivesItsGift()
    {
        using (GameRun run = GameRun.InTown(account: "innkeeper"))
        {
            Assert.Equal("7E0C", Start(run, "限時", "群英會", 22, 16));
            run.WaitFor("[UIActivity_Feast]");
            run.WaitReceived(22, 17, 600);
            run.WaitReceived(22, 18, 4000);
            run.WaitFor("mContinue/mTopScoreLab: 8000");
            run.Do("click UIActivity_Feast.GetGift_OnClick mContinue/GetGift");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("7E0C", run.WaitReceived(22, 19));
            ActivitiesBTests.WaitGone(run, "[UIWaiting]");
            Assert.DoesNotContain("[UIActivity_Feast]", run.Screen);
        }
    }
}
