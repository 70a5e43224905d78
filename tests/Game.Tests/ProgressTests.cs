using System.Collections.Generic;
using System.Linq;
using Xunit;

// The town, missions, achievements, teaching and hints, run as a player runs them from the town.
public class ProgressTests
{
    const string MissionRow = "sprite_TitleBG/scrollView_Mission/scrollController/Item0/";
    const string AchievementRow = "achievementObject/sprite_AchievementBG/scrollView_Achievement/scrollController_Achievement/Item0/";
    const string TitleSlot = "titleObject/scrollView_Title/scrollController_Title/Item0/";

    // Takes event mission 4001 on UIMission's Event tab and finishes it (11 2, then 11 4 after the confirmation).
    static void DoEventMission(GameRun run)
    {
        run.Do(GameRun.Menu(EUIFunction.Mission));
        run.WaitFor("[UIMission]");
        run.Do("click UIMission.EventTag_OnClick sprite_EventTag");
        run.WaitFor(MissionRow + "Label_Name: 江湖傳聞");
        run.WaitFor("sprite_TitleBG/label_Done: 進行中 0/5");
        // Its reward tapped: its hint (shops).
        run.Do("click UIMission.Reward_OnClick " + MissionRow + "ItemWidget_Reward_1");
        run.WaitFor("[UIItemHint]");
        run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
        Assert.DoesNotContain("scrollView_Activity/", run.Screen);
        run.Do("click UIMission.MissionGo_OnClick " + MissionRow + "Sprite_Go");
        run.WaitFor(MissionRow + "Label_Go: 進行中");
        Assert.Equal("0400A10F", run.WaitReceived(11, 2));
        run.WaitFor("sprite_TitleBG/label_Done: 進行中 1/5");
        run.Do("click UIMission.MissionDone_OnClick " + MissionRow + "Sprite_Done");
        run.WaitFor("label_Content: 確定完成此活動任務嗎？");
        run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
        run.WaitFor("label_NoMission: 目前沒有活動任務");
        Assert.Equal("0401A10F", run.WaitReceived(11, 4));
    }

    [Fact]
    public void MissionsAreTakenAndHandedIn()
    {
        using (GameRun run = GameRun.InTown())
        {
            // Level 1 with no exp: the bar is empty (LVData_C's requireExp of level 2).
            run.WaitFor("label_Exp: 0%");
            // The main mission from UIMain's quest button: the role goes to the master, whose story sequence
            // shows two lines of UIDialog; then the mission is taken (11 2: Main, slot 1, 101) and is done.
            run.Do("click UIMain.GetQuest_OnClick sprite_Quest");
            run.WaitFor("Label_Content: 你來了。江湖險惡，先把基本功練好再說。");
            run.WaitFor("object_title/Label_Title: 師父");
            run.WaitFor("label_Quest: 拜見師父：前往接取");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("11 2 "));
            run.Do("click UIDialog.Mask_OnClick Mask");
            run.WaitFor("Label_Content: 是，師父！");
            run.Do("click UIDialog.Mask_OnClick Mask");
            Assert.Equal("00016500", run.WaitReceived(11, 2));
            Assert.DoesNotContain("[UIDialog]", run.Screen);
            // The quest notice's slide and fade end, and the next notice takes its place.
            run.WaitFor("label_Quest: 拜見師父：任務進行中");
            // Handed in to the master after his line (11 1) for its reward.
            run.Do("wait 10");
            run.Do("click UIMain.GetQuest_OnClick sprite_Quest");
            run.WaitFor("Label_Content: 不錯，有長進。這些盤纏你拿去吧。");
            run.Do("click UIDialog.Mask_OnClick Mask");
            Assert.Equal("00016500", run.WaitReceived(11, 1));
            run.WaitFor("label_Message: 完成任務：拜見師父");
            run.WaitFor("label_Title: 拜見師父");
            run.WaitFor("itemWidget/label_Name: 金幣");
            run.WaitFor("itemWidget/label_Stack: 500");
            run.WaitFor("itemWidget(Clone)/label_Name: 經驗");
            // The money shown is credited (3 0 field 5).
            run.WaitFor("label_Money: 1,500");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            // Its exp brings level 2, which opens the NPC guide.
            run.WaitFor("Label_CurLv: 2");
            run.WaitFor("Label_CurrentLevelOpen[0]: NPC導引");
            run.Do("wait 20");
            run.Do("click UILevelUp.Close_OnClick Group/BG");
            // Main mission 102 has no npc: the button takes it (11 2), then hands it in (11 1); level 3.
            run.Do("click UIMain.GetQuest_OnClick sprite_Quest");
            Assert.Equal("00016600", run.WaitReceived(11, 2));
            run.Do("wait 10");
            run.Do("click UIMain.GetQuest_OnClick sprite_Quest");
            Assert.Equal("00016600", run.WaitReceived(11, 1));
            run.WaitFor("label_Title: 初試身手");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            run.WaitFor("Label_CurLv: 3");
            run.WaitFor("Label_Hint: 等級提升，各項能力都增強了！");
            run.Do("wait 20");
            run.Do("click UILevelUp.Close_OnClick Group/BG");
            // The next main mission needs level 5: the button offers the stages and takes nothing.
            run.Do("click UIMain.GetQuest_OnClick sprite_Quest");
            run.WaitFor("label_Content: 主線任務需要等級5，是否前往關卡提升等級？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            Assert.DoesNotContain("[UICheckBox]", run.Screen);
            run.WaitCount("11 2", 2);

            // UIMission opens on its Activity tab: the activity missions and points that the town entry sent.
            run.Do(GameRun.Menu(EUIFunction.Mission));
            run.WaitFor("[UIMission]");
            run.WaitFor("sprite_ActivityBG/label_ActivityDone: 歷練值 20");
            run.WaitFor("Label_Name: 每日登入");
            run.WaitFor("Label_Progress: 1/1");
            run.WaitFor("Label_Reward: 歷練+15");
            Assert.DoesNotContain("scrollView_Mission/", run.Screen);
            // Daily missions wait for main mission 109, guild missions for level 23.
            run.Do("click UIMission.DailyTag_OnClick sprite_DailyTag");
            run.WaitFor("label_Message: 完成主線「步兵學校」後開放");
            run.Do("click UIMission.GuildTag_OnClick sprite_GuildTag");
            run.WaitFor("label_Message: 等級23開放");
            run.WaitFor("sprite_ActivityBG/label_ActivityDone: 歷練值 20");
            // The first chest (15 points) is claimed: 11 6 with its number; the second (40) is not reached and only
            // shows what it holds.
            run.Do("click UIMission.ActivityReward_OnClick progressBar_Activity/sprite_ActivityReward0");
            Assert.Equal("01", run.WaitReceived(11, 6));
            run.Do("click UIMission.ActivityReward_OnClick progressBar_Activity/sprite_ActivityReward1");
            run.WaitFor("label_Title: 任務獎勵");
            run.WaitFor("itemWidget/label_Stack: 2000");
            run.WaitFor("itemWidget(Clone)/label_Name: 淬體丹");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            run.WaitCount("11 6", 1);
            run.Do("click UIMission.Close_OnClick Sprite_Close");

            DoEventMission(run);
            run.WaitFor("label_Message: 完成任務：江湖傳聞");
            run.WaitFor("label_Title: 江湖傳聞");
        }
    }

    // Innkeeper is past main mission 109 with ten daily missions done today and one refresh left (his town entry). The daily
    // tab lists daily mission 1007 on stage 1001 (Normal), its rewards by FormulaData_C 20045 and 20058; taking it at ten
    // done asks the reset's price instead (5 98), which is paid (5 90: 33, kind, 20 cash) and brings the count back to 0.
    // A refresh (11 10) rolls the mission anew on stage 1002 (Nightmare: 20046, 20056); with none left the screen offers
    // VIP 2 (VipData_C dailyMissionResetLimit). The mission is taken (11 2). The guild tab shows his guild's missions
    // from his login on, guild stage mission 2007 among them (20048, 20041), whose development reward its hint names, ten
    // done with one guild refresh left: the guild refresh (11 11) rolls 2007 on stage 1002; taking it asks the guild reset
    // (5 98, 5 90: 35), which brings the count back to 0, and it is taken.
    [Fact]
    public void DailyMissionsAreResetRefreshedAndTaken()
    {
        using (GameRun run = GameRun.InTown(account: "innkeeper"))
        {
            run.Do(GameRun.Menu(EUIFunction.Mission));
            run.WaitFor("[UIMission]");
            run.Do("click UIMission.DailyTag_OnClick sprite_DailyTag");
            run.WaitFor(MissionRow + "Label_Name: 討伐青石小徑");
            run.WaitFor("sprite_TitleBG/label_Done: 已完成 10/10");
            run.WaitFor("label_RefreshChance: 剩餘刷新次數：1");
            run.WaitFor(MissionRow + "Label_Progress: 0/3");
            run.WaitFor(MissionRow + "ItemWidget_Reward_1/label_Stack: 1000");
            run.WaitFor(MissionRow + "ItemWidget_Reward_2/label_Stack: 500");

            run.Do("click UIMission.MissionGo_OnClick " + MissionRow + "Sprite_Go");
            Assert.Equal("0121", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費20元寶重置今日的任務次數？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("210114000000", run.WaitReceived(5, 90));
            run.WaitFor("sprite_TitleBG/label_Done: 已完成 0/10");
            run.WaitFor("label_Cash: 80");
            Assert.Equal(0, run.Count("11 2"));

            run.Do("click UIMission.Refresh_OnClick sprite_TitleBG/sprite_Refresh");
            run.WaitFor("label_Content: 確定要刷新任務嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(11, 10);
            run.WaitFor("label_RefreshChance: 剩餘刷新次數：0");
            run.WaitFor(MissionRow + "ItemWidget_Reward_1/label_Stack: 2000");
            run.Do("click UIMission.Refresh_OnClick sprite_TitleBG/sprite_Refresh");
            run.WaitFor("label_Content: 提升至VIP2可購買更多次數");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.WaitCount("11 10", 1);

            run.Do("click UIMission.MissionGo_OnClick " + MissionRow + "Sprite_Go");
            Assert.Equal("0101EF03", run.WaitReceived(11, 2));
            run.WaitFor(MissionRow + "Label_Go: 進行中");

            run.Do("click UIMission.GuildTag_OnClick sprite_GuildTag");
            run.WaitFor(MissionRow + "Label_Name: 家族巡邏");
            Assert.DoesNotContain("panel_HaveGuild", run.Screen);
            const string GuildStageRow = "sprite_TitleBG/scrollView_Mission/scrollController/Item2/";
            run.WaitFor(GuildStageRow + "Label_Name: 家族征討：青石小徑");
            run.WaitFor(GuildStageRow + "ItemWidget_Reward_1/label_Stack: 100");
            run.WaitFor(GuildStageRow + "ItemWidget_Reward_2/label_Stack: 10");
            run.Do("click UIMission.Reward_OnClick " + GuildStageRow + "ItemWidget_Reward_1");
            run.WaitFor("類型： 發展度");
            run.WaitFor("sprite_TitleBG/label_Done: 已完成 10/10");
            run.WaitFor("label_RefreshChance: 剩餘刷新次數：1");

            run.Do("click UIMission.Refresh_OnClick sprite_TitleBG/sprite_Refresh");
            run.WaitFor("label_Content: 確定要刷新任務嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(11, 11);
            run.WaitFor("label_RefreshChance: 剩餘刷新次數：0");
            run.WaitFor(GuildStageRow + "ItemWidget_Reward_1/label_Stack: 200");

            run.Do("click UIMission.MissionGo_OnClick " + GuildStageRow + "Sprite_Go");
            Assert.Equal("0123", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費20元寶重置今日的任務次數？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("230114000000", run.WaitReceived(5, 90));
            run.WaitFor("sprite_TitleBG/label_Done: 已完成 0/10");
            run.WaitFor("label_Cash: 60");
            Assert.Equal(1, run.Count("11 2"));
            run.Do("click UIMission.MissionGo_OnClick " + GuildStageRow + "Sprite_Go");
            Assert.Equal("0203D707", run.WaitReceived(11, 2));
            run.WaitFor(GuildStageRow + "Label_Go: 進行中");
        }
    }

    // shops: a random mission that the server gave (account shopper: MissionData_C 5008, kind Random). UIMain's button
    // takes it (11 2: u8 5 Random, u8 1, u16 5008), then hands it in (11 1) for its reward, and goes.
    [Fact]
    public void ARandomMissionIsTakenAndHandedInFromItsButton()
    {
        using (GameRun run = GameRun.InTown(account: "shopper"))
        {
            run.Do("click UIMain.RandomMission_OnClick sprite_RandomMission");
            Assert.Equal("0501" + "9013", run.WaitReceived(11, 2));
            run.Do("wait 10");
            run.Do("click UIMain.RandomMission_OnClick sprite_RandomMission");
            Assert.Equal("0501" + "9013", run.WaitReceived(11, 1));
            run.WaitFor("label_Title: 江湖奇遇");
            run.WaitFor("itemWidget/label_Stack: 200");
            run.WaitFor("label_Money: 20,200");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            Assert.Throws<Xunit.Sdk.XunitException>(() => run.Do("click UIMain.RandomMission_OnClick sprite_RandomMission"));
        }
    }

    // The carter at town 1's portal (npc stage 3102, rank Portal), reached from the NPC guide, offers the towns that
    // smith has been to (11 26: town 2); the one chosen is the change of stage (4 1: u16 stage 2, i32 0), and the
    // carter of town 2 offers the way back.
    [Fact]
    public void ThePortalTakesTheRoleToTheSecondTown()
    {
        using (GameRun run = GameRun.InTown(account: "smith"))
        {
            run.WaitFor("Top/Grid/Item0/Label_Name: NPC導引");
            run.Do("click UIMain.Function_OnClick Top/Grid/Item0/Sprite_BG");
            run.WaitFor("scrollView/Grid/Item1/Label_Name: 車夫");
            run.Do("click UIPortal.Town_OnClick scrollView/Grid/Item1/Sprite_BG");
            run.WaitFor("label_Content: 目前位於新手村，請選擇要前往的地點");
            run.WaitFor("label_Kind: 傳送");
            Assert.DoesNotContain("scrollView/Grid/Item1/Label_Name", run.Screen);
            run.Do("click UIPortal.Town_OnClick scrollView/Grid/Item0/Sprite_BG");
            Assert.Equal("020000000000", run.WaitReceived(4, 1));
            run.WaitReceived("4 12 020000");

            run.WaitFor("50104(Npc)_HUD/label_Name: 車夫");
            run.Do("click UIMain.Function_OnClick Top/Grid/Item0/Sprite_BG");
            run.Do("click UIPortal.Town_OnClick scrollView/Grid/Item0/Sprite_BG");
            run.WaitFor("label_Content: 目前位於洛陽城，請選擇要前往的地點");
            run.WaitFor("scrollView/Grid/Item0/Label_Name: 新手村");
        }
    }

    [Fact]
    public void AnAchievementIsReachedAndItsRewardClaimed()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.DoesNotContain("17 1 6500", run.Received);
            // Finishing event mission 4001 sets its flag (11 25): achievement 101 is reached (17 1), the server
            // confirms it (17 4) and the notice shows.
            DoEventMission(run);
            run.WaitReceived("17 1 6500");
            run.WaitFor("label_Achievement: 江湖百曉生");
            // ... and the server tells every player (17 7, the marquee).
            run.WaitFor("label_Marquee: 恭喜Hero達成「江湖百曉生」：完成活動任務「江湖傳聞」");
            run.Do("click UIMission.Close_OnClick Sprite_Close");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            // The event mission's money and cash are credited (3 0 fields 5 and 7).
            run.WaitFor("label_Money: 1,300");
            run.WaitFor("label_Cash: 110");

            // The menu opens the tab with the red dot: the row has its claim button and no state yet.
            run.Do(GameRun.Menu(EUIFunction.Achievement));
            run.WaitFor("[UIAchievement]");
            run.WaitFor("sprite_SpecialTag/sprite_SpecialRedDot/Label_Dot: ●");
            run.WaitFor(AchievementRow + "Label_Name: 江湖百曉生");
            run.WaitFor(AchievementRow + "Sprite_GetReward/Label: 領取");
            Assert.DoesNotContain(AchievementRow + "Label_State", run.Screen);
            run.Do("click UIAchievement.GetReward_OnClick " + AchievementRow + "Sprite_GetReward");
            Assert.Equal("650000", run.WaitReceived(17, 2));
            run.WaitFor(AchievementRow + "Label_State: 已領取");
            Assert.DoesNotContain("Sprite_GetReward/Label", run.Screen);
            Assert.DoesNotContain("sprite_SpecialRedDot", run.Screen);
            run.WaitFor("label_Title: 成就獎勵");
            run.WaitFor("itemWidget/label_Stack: 1000");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            run.WaitFor("label_Money: 2,300");
            run.WaitFor("label_Cash: 130");

            run.Do("click UIAchievement.OverviewTag_OnClick achievementObject/sprite_OverviewTag");
            run.WaitFor("achievementObject/label_Progress_Overview: 1/5");
            run.WaitFor("sprite_OverviewBG/label_Progress_Special: 1/1");
            run.WaitFor("sprite_OverviewBG/label_Progress_Social: 0/1");
            run.WaitFor("sprite_OverviewBG/label_AchievementProgress: 1/15");
            // Rank 1's reward (lucky bag 12012) is previewed.
            run.Do("click UIAchievement.RankReward_OnClick achievementObject/sprite_OverviewBG/sprite_AchievementRankReward");
            run.WaitFor("itemWidget/label_Stack: 5000");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            // The 副本, 挑戰 and 社交 tabs list theirs, not reached.
            run.Do("click UIAchievement.DungeonTag_OnClick achievementObject/sprite_DungeonTag");
            run.WaitFor(AchievementRow + "Label_Name: 副本探秘");
            run.Do("click UIAchievement.ChallengeTag_OnClick achievementObject/sprite_ChallengeTag");
            run.WaitFor(AchievementRow + "Label_Description: 英雄榜排名進入前10名");
            run.Do("click UIAchievement.SocialTag_OnClick achievementObject/sprite_SocialTag");
            run.WaitFor(AchievementRow + "Label_Progress: 0/5");
            run.WaitFor(AchievementRow + "Label_State: 未達成");

            // The title of 101, now his, is worn (17 3: its id); the server sets it on the role (4 20) and answers.
            // Worn, it is not sent again; no title is worn in its place (17 3: 0).
            run.Do("click UIAchievement.TitleTag_OnClick sprite_TitleTag");
            run.WaitFor("titleObject/label_TitleCount: 已獲得稱號 1/1");
            run.Do("click UIAchievement.Title_OnClick " + TitleSlot + "Sprite_BG(Clone)");
            run.WaitFor("titleObject/label_TitleAchievement: 稱號來源：江湖百曉生");
            run.Do("click UIAchievement.UseTitle_OnClick titleObject/sprite_UseTitle");
            Assert.Equal("6500", run.WaitReceived(17, 3));
            run.Do("wait 10");
            Assert.DoesNotContain("[UIWaiting]", run.Screen);
            run.Do("click UIAchievement.UseTitle_OnClick titleObject/sprite_UseTitle");
            run.Do("click UIAchievement.Title_OnClick " + TitleSlot + "Sprite_BG");
            run.Do("click UIAchievement.UseTitle_OnClick titleObject/sprite_UseTitle");
            Assert.Equal("0000", run.WaitReceived(17, 3));
            run.WaitCount("17 3", 2);
        }
    }

    [Fact]
    public void TheTutorialTeachesTheFirstMissionAndTheHelpPagesOpen()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.Login("pupil", "secret1");
            // The server's tutorial flag at login: the first new-hand lesson opens with its dialog.
            run.WaitFor("MissMaTeach_Title: 新手教學");
            run.WaitFor("MissMaTeach_Message: 少俠初入江湖，先去拜見師父吧！");
            run.Do("click UITeach.MissMaButton1_OnClick Show_Panel/MissMaTeachGroup/MissMaButton1");
            run.WaitFor("MaskTeach_Message: 點這裡接取主線任務");
            Assert.DoesNotContain("MissMaTeach_Title", run.Screen);
            Assert.DoesNotContain(run.Received, r => r.StartsWith("17 10 "));
            // Taking the mission ends the lesson: its flag goes to the server (17 10), which confirms it, and no
            // lesson is left.
            run.Do("click UIMain.GetQuest_OnClick sprite_Quest");
            run.WaitFor("[UIDialog]");
            run.Do("click UIDialog.Mask_OnClick Mask");
            run.Do("click UIDialog.Mask_OnClick Mask");
            Assert.Equal("0B00", run.WaitReceived(17, 10));
            run.Do("wait 10");
            Assert.DoesNotContain("[UITeach]", run.Screen);

            // The help pages, from the skill screen's help button.
            run.Do(GameRun.Menu(EUIFunction.Skill));
            run.WaitFor("[UISkill]");
            run.Do("click UISkill.Tutorial_OnClick sprite_Tutorial");
            run.WaitFor("[UITutorial]");
            run.WaitFor("label_Title: 技能");
            run.WaitFor("scrollView_Tag/scrollController/Item1/Label_Name: 連擊");
            run.Do("click UITutorial.Tutorial_OnClick scrollView_Tag/scrollController/Item1/Sprite_BG");
            run.WaitFor("label_Title: 連擊");
            run.WaitFor("label_Content: 連續攻擊敵人");
            run.Do("click UITutorial.SocialTag_OnClick sprite_SocialTag");
            run.WaitFor("label_Title: 好友");
            Assert.DoesNotContain("Label_Name: 連擊", run.Screen);
        }
    }

    // LinYi (role 2001, a friend) stands in the town 3 units left of where the role appears and 3 ahead: a
    // player's appearance (Protocol_004_000 kind 2, read as the own role's 4 3) with the town's answer to 4 12.
    static string LinYiInTown(string file, string text)
    {
        return file != "50-login.txt" ? text : text.Replace("on 4 12\n", "on 4 12\n    send 4 0 u8 2 u16 1 u32 2001 str \"LinYi\" u8 2 u8 1 u8 0 u8 0"
            + " u16 12 u16*4 0 str \"\" u8 0 u8 0 u16 500 u32 100 u32 100 i32 -300 i32 0 i32 300 u8 0 u32 0\n");
    }

    [Fact]
    public void RedDotsFollowWhatIsLeftToDoAndAPlayerHintActsOnAFriend()
    {
        using (GameRun run = GameRun.InTown(change: LinYiInTown))
        {
            // The mission menu item has a dot: a chest is claimable and the event mission is open.
            string missionDot = "Grid/Item" + GameRun.MenuIndex(EUIFunction.Mission) + "/Sprite_Dot/Label_Dot: ●";
            run.WaitFor(missionDot);
            run.Do(GameRun.Menu(EUIFunction.Mission));
            run.WaitFor("[UIMission]");
            run.WaitFor("sprite_ActivityRedDot/Label_Dot: ●");
            run.WaitFor("sprite_EventRedDot/Label_Dot: ●");
            Assert.DoesNotContain("sprite_DailyRedDot", run.Screen);
            run.Do("click UIMission.ActivityReward_OnClick progressBar_Activity/sprite_ActivityReward0");
            run.WaitFor("[UIMission]");
            run.Do("wait 10");
            Assert.DoesNotContain("sprite_ActivityRedDot", run.Screen);
            run.WaitFor("sprite_EventRedDot/Label_Dot: ●");
            run.Do("click UIMission.Close_OnClick Sprite_Close");

            // A tap on a friend standing in the town, at the point that the screen shows beside his name, opens the
            // player hint: the rows for a friend, and Info asks for the player (15 1: u16 server 1, u8 0, u32 role 2001).
            run.WaitFor("(Player)_HUD/label_Name: LinYi @ ");
            string at = System.Text.RegularExpressions.Regex.Match(run.Screen, @"LinYi @ (\d+ \d+)").Groups[1].Value;
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick " + at);
            run.WaitFor("[UIPlayerHint]");
            string hint = run.Screen.Substring(run.Screen.IndexOf("[UIPlayerHint]"));
            Assert.Contains("label_Name: LinYi", hint);
            Assert.Contains("label_Whisper: 私聊", hint);
            Assert.Contains("label_Invite: 刪除好友", hint);
            Assert.Contains("label_Black: 加入黑名單", hint);
            run.Do("click UIPlayerHint.Info_OnClick label_Info");
            Assert.Equal("010000D1070000", run.WaitReceived(15, 1));
            run.WaitFor("[UICheckOtherPlayer]");
            Assert.DoesNotContain("[UIPlayerHint]", run.Screen);
        }
    }
}

// The tests that set and read the game's singletons (Singleton<Data>, <Role>, <Mall> ...) in this process run one
// after another: Singleton<T>.Inst makes its instance without a lock.
[CollectionDefinition("The game's singletons")]
public class GameSingletonsCollection
{
}

// The rules that the mission screen's red dots rest on (Mission's *HaveRedDot), called directly.
[Collection("The game's singletons")]
public class ProgressRuleTests
{
    static Mission NewMission(byte level = 30)
    {
        Singleton<Role>.Inst.roleData.level = level;
        Mission mission = new Mission();
        mission.Reset();
        return mission;
    }

    // Activity points against the six chests (15, 40, 70, 110, 150, 200), chest n claimed when bit n-1 is set.
    [Theory]
    [InlineData(14, 0, false)]
    [InlineData(15, 0, true)]
    [InlineData(15, 1, false)]
    [InlineData(40, 1, true)]
    [InlineData(69, 3, false)]
    [InlineData(200, 63, false)]
    [InlineData(200, 31, true)]
    public void AnActivityChestReachedAndUnclaimedShowsADot(byte points, byte claimed, bool dot)
    {
        Mission mission = NewMission();
        mission.SetMissionCount(EMission.Activity, points, false);
        mission.activityRewardFlag = claimed;
        Assert.Equal(dot, mission.ActivityHaveRedDot());
    }

    // Daily missions open after main mission 109 and show a dot until ten are done.
    [Theory]
    [InlineData(108, 0, false)]
    [InlineData(109, 9, true)]
    [InlineData(109, 10, false)]
    public void DailyMissionsShowADotOnceOpenUntilTenAreDone(ushort lastMain, byte done, bool dot)
    {
        Mission mission = NewMission();
        mission.lastMainMissionId = lastMain;
        mission.SetMissionCount(EMission.Daily, done, false);
        Assert.Equal(dot, mission.DailyHaveRedDot());
    }

    // An event mission shows a dot while its level is reached, its prerequisite's flag is set and its own is
    // not, and fewer than five events are done.
    [Theory]
    [InlineData(30, true, false, 0, true)]
    [InlineData(9, true, false, 0, false)]
    [InlineData(30, false, false, 0, false)]
    [InlineData(30, true, true, 0, false)]
    [InlineData(30, true, false, 5, false)]
    public void AnOpenEventMissionShowsADot(byte level, bool prerequisiteDone, bool ownDone, byte eventsDone, bool dot)
    {
        Mission mission = NewMission(level);
        Data data = Singleton<Data>.Inst;
        data.missionData = new Dictionary<ushort, MissionData>
        {
            { 4001, new MissionData { Id = 4001, kind = EMission.Event, isDailyFlag = true, flagId = 1 } },
            { 4002, new MissionData { Id = 4002, kind = EMission.Event, isDailyFlag = false, flagId = 3, requireLv = 10, requireMission = 4001 } },
        };
        data.eventMissionList = new List<ushort> { 4002 };
        if (prerequisiteDone)
            mission.eventDailyFlag = Function.SetFlag(mission.eventDailyFlag, 1, true);
        if (ownDone)
            mission.eventForeverFlag = Function.SetFlag(mission.eventForeverFlag, 3, true);
        mission.SetMissionCount(EMission.Event, eventsDone, false);
        Assert.Equal(dot, mission.EventHaveRedDot());
    }
}

// The rules of the achievements' red dots (Achievement.AchieveRankHaveRedDot, AchieveHaveRedDot), called directly.
[Collection("The game's singletons")]
public class ProgressAchievementRuleTests
{
    // Sixteen Normal achievements (ids 1-16) and one limit reward (20), the first `done` of them done and
    // claimed, the limit reward done too.
    static Achievement WithDone(byte rank, int done)
    {
        Dictionary<ushort, AchievementData> table = new Dictionary<ushort, AchievementData>();
        for (ushort id = 1; id <= 16; id++)
            table.Add(id, new AchievementData { Id = id, tagKind = EAchievementTag.Normal, conditionKind = EAchievement.PlayerLv, parameter = new uint[4] });
        table.Add(20, new AchievementData { Id = 20, tagKind = EAchievementTag.LimitReward_Lv, conditionKind = EAchievement.PlayerLv, parameter = new uint[4] });
        Singleton<Data>.Inst.achievementData = table;
        byte[] flags = new byte[125];
        for (int id = 1; id <= done; id++)
            flags = Function.SetFlag(flags, id, true);
        flags = Function.SetFlag(flags, 20, true);
        Achievement achievement = new Achievement();
        achievement.rank = rank;
        achievement.SetDoneFlag((byte[])flags.Clone());
        achievement.SetRewardFlag((byte[])flags.Clone());
        return achievement;
    }

    // The rank reward waits for the rank's count of done achievements (0, 15, 45, ...); limit rewards don't
    // count, and rank 11 has no reward left.
    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(1, 14, false)]
    [InlineData(1, 15, true)]
    [InlineData(2, 16, false)]
    [InlineData(11, 16, false)]
    public void TheRankRewardWaitsForEnoughAchievements(byte rank, int done, bool dot)
    {
        Assert.Equal(dot, WithDone(rank, done).AchieveRankHaveRedDot());
    }

    // A tab has a dot while one of its achievements is done and its reward not claimed.
    [Fact]
    public void ATabHasADotForADoneUnclaimedAchievement()
    {
        Achievement achievement = WithDone(1, 3);
        Assert.False(achievement.AchieveHaveRedDot());
        Assert.Empty(achievement.redDotHash);

        byte[] done = new byte[125];
        foreach (int id in new[] { 1, 2, 3, 4, 20 })
            done = Function.SetFlag(done, id, true);
        achievement.SetDoneFlag(done);
        Assert.True(achievement.AchieveHaveRedDot());
        Assert.Equal(new[] { EAchievementTag.Normal }, achievement.redDotHash);
        Assert.True(achievement.GetDoneFlag(4));
        Assert.False(achievement.GetRewardFlag(4));
        Assert.False(achievement.GetDoneFlag(30));
    }
}
