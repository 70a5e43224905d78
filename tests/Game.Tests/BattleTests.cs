using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The stage battle with its formation, the dungeon and the cut-scenes, run as a player runs them,
// and the rules they rest on. The replies are stubs/GameServer/replies/20-battle.txt; hero enters the town
// with one star on stage 1001 (town 1, puzzle 1), warrior npc 1 out of his formation, skill 16 on hot key 1.
public class BattleTests
{
    [Fact]
    public void StageIsFoughtFromThePuzzleMapToItsEndWithTheCutScene()
    {
        // The stage's exp brings level 2, which comes as the role leaves for the town.
        using (GameRun run = GameRun.InTown(entries: @"
on 10 9
    send 3 0 u16 4 u16 2
    send 4 1 u8 1 u16 1 u16 0 u16 0
"))
        {
            run.Menu("關卡");
            run.WaitFor("[UIPuzzle]");
            run.WaitFor("Town_1/Label_TownName: 新手村");
            run.WaitFor("Puzzle_1/Label_PuzzleName: 青石小徑");
            run.WaitFor("Puzzle_1/Label_PuzzleAchieve: 1/6");
            // The town's chest (3 stars) is not reached: a tap shows what it holds.
            run.Do("click UIPuzzle.Achieve_OnClick sprite_Achievement0");
            run.WaitFor("itemWidget/label_Stack: 1000");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");

            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIStageStart]");
            run.WaitFor("Item0/Label_Title: 第一章　山賊出沒");
            run.WaitFor("label_EnergyRequire: -5");
            // Sweeping waits for three stars; the screen closes and opens again.
            run.Do("click UIStageStart.MultiPass_OnClick sprite_MultiPass");
            run.WaitFor("label_Message: 三星通關後才能掃蕩");
            run.Do("click UIStageStart.Close_OnClick Sprite_Close");
            run.Do("wait 20");
            Assert.DoesNotContain("[UIStageStart]", run.Screen);
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");

            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            // stage 1001, no deploy, friend or assistant, EMission.Main, index 0.
            Assert.Equal("E9030100000000000000", run.WaitReceived(10, 1));
            run.WaitFor("label_EnemyLeft: 剩餘敵人：1");
            run.WaitFor("label_StageName: 青石小徑");
            run.WaitFor("label_PlayerHP: 100/100");
            run.WaitFor("50001(Npc)_HUD/label_Name: 山賊");
            run.Do("click UIBattle.EffectEnable_OnClick EffectEnable");
            run.WaitFor("label_Message: 特效設定已變更");

            // Skill 16 on hot key 1 at the bandit; a second tap within its 3 s cooldown sends nothing. His blow (15) bleeds
            // the role (StatusData_C 1): its tick takes 3 more.
            run.Do("click UIBattle.Skill_OnClick Skill1");
            Assert.StartsWith("E9030000100051C30000", run.WaitReceived(7, 1));
            run.WaitFor("label_PlayerHP: 82/100");
            run.Do("click UIBattle.Skill_OnClick Skill1");
            Assert.Single(run.Received, r => r.StartsWith("7 1 E90300001000"));

            // The attack (skill 13) kills him; the beaten bandit begs in the stage's sequence 1.
            run.Do("click UIBattle.Attack_OnClick Attack");
            run.WaitFor("Label_Content: 好漢饒命！小的再也不敢了！");
            run.WaitFor("label_EnemyLeft: 剩餘敵人：0");
            run.WaitFor("object_title/Label_Title: 山賊");
            run.Do("click UIDialog.Mask_OnClick Mask");
            run.WaitFor("Label_Content: 滾吧，別再讓我看見你作惡。");
            run.WaitFor("object_title/Label_Title: Hero");
            Assert.Equal(0, run.Count("10 3"));
            run.Do("click UIDialog.Mask_OnClick Mask");

            run.WaitFor("[UIStageEnd]");
            run.WaitCount("10 3", 1);
            run.WaitFor("label_Time: 00:35");
            run.WaitFor("label_Money: 120");
            run.WaitFor("label_Exp: 80");
            run.WaitFor("label_Hint: 請翻開3張卡牌（可得3張）");

            // Leaving waits for the three picks (the exit shows then, the mask does nothing); a fourth card stays shut.
            Assert.DoesNotContain("sprite_Exit/Label", run.Screen);
            run.Do("click UIStageEnd.Mask_OnClick Mask");
            Assert.Equal(0, run.Count("10 9"));
            run.Do("click UIStageEnd.RewardMask_OnClick sprite_RewardMask2");
            run.WaitFor("itemWidget_Reward2/label_Name: 金幣");
            run.WaitFor("itemWidget_Reward2/label_Stack: 200");
            run.Do("click UIStageEnd.RewardMask_OnClick sprite_RewardMask0");
            run.Do("click UIStageEnd.RewardMask_OnClick sprite_RewardMask4");
            run.Do("click UIStageEnd.RewardMask_OnClick sprite_RewardMask1");
            run.WaitCount("10 7", 3);
            run.WaitFor("label_CountDown: 翻牌完畢");
            run.Do("click UIStageEnd.Exit_OnClick sprite_Exit");
            run.WaitReceived(10, 9);

            run.WaitFor("[UIMain]");
            run.WaitFor("label_Money: 1,120");
            run.WaitFor("label_Energy: 95/100");
            // The level-up opens once the town has loaded, before the role appears in it.
            run.WaitFor("Label_CurLv: 2");
            run.Do("wait 20");
            run.Do("click UILevelUp.Close_OnClick Group/BG");

            // Three stars open the puzzle's Nightmare, which the stage list now shows first; at level 2
            // its level 10 turns the start away.
            run.Menu("關卡");
            run.WaitFor("Puzzle_1/Label_PuzzleAchieve: 3/6");
            // Now the chest is reached: claimed (10 6: town 1, chest 1), its money credited.
            run.Do("click UIPuzzle.Achieve_OnClick sprite_Achievement0");
            run.WaitReceived("10 6 0101");
            run.WaitFor("label_Money: 2,120");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("Item1/Label_Title: 第一章　山賊出沒·惡夢");
            run.WaitFor("label_EnergyRequire: -8");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            run.WaitFor("label_Message: 需要等級10才能進入");
            run.WaitCount("10 1", 1);
            // A finger's swipe to the right, most of a card's width, brings the Normal card back to the middle.
            run.Do("drag UIStageStart.panel_Stage/scrollController_Stage/Item1 300 0");
            run.WaitFor("label_EnergyRequire: -5");
            run.Do("click UIStageStart.Close_OnClick Sprite_Close");
            run.Do("click UIPuzzle.Close_OnClick Sprite_Close");
            run.Do("wait 20");
            Assert.DoesNotContain("[UIPuzzle]", run.Screen);

            // The money that the stage gave (the role's money sent at its end, outside the town) is a line of the
            // chat's system channel, before the chest's pill.
            run.Do("click UIMain.Chat_OnClick sprite_Chat");
            run.WaitFor("[UIChat]");
            run.Do("click UIChat.System_OnClick Tabs/sprite_System");
            run.WaitFor("Item1/Label_Message: 獲得 120 金幣");
        }
    }

    // At too little energy (3 of stage 1001's 5) the start offers energy for cash (5 98: EUISell 1, 50 cash); bought
    // (5 90: u8 1, u8 kind, u32 50), it is full and the stage starts. hero is past the tutorial: no lesson is skipped
    // for him (17 10).
    [Fact]
    public void AtTooLittleEnergyTheStageStartOffersEnergyToBuy()
    {
        using (GameRun run = GameRun.InTown(change: (file, text) => text.Replace("u16 100                                 # energy\n", "u16 3 # energy\n")))
        {
            run.Menu("關卡");
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIStageStart]");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            run.WaitReceived("5 98 0101");
            run.WaitFor("label_Content: 是否花費50元寶購買體力？");
            run.WaitFor("sprite_BG/label_Title: 購買體力");
            run.WaitFor("今日已購買次數：0/2");
            Assert.Equal(0, run.Count("10 1"));
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived("5 90 010132000000");
            run.WaitFor("label_Message: 購買體力成功");
            run.WaitFor("label_Energy: 100/100");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            Assert.Equal("E9030100000000000000", run.WaitReceived(10, 1));
            Assert.Equal(0, run.Count("17 10"));
        }
    }

    // veteran (20-battle.txt): three stars on stage 1001 and VIP 1's one sweep a day; his assistant HuYan (15 9), a backup
    // warrior (warrior 3, npc 3) and a full fury (50) for the battle screen's other buttons.
    [Fact]
    public void VeteranSweepsThenFightsWithBackupHelperAndTransform()
    {
        using (GameRun run = GameRun.InTown(account: "veteran"))
        {
            // The stage map's gear list leads to stage 1001 itself (its three stars would show the Nightmare first).
            run.Menu("關卡");
            run.WaitFor("Puzzle_1/Label_PuzzleAchieve: 3/6");
            run.Do("click UIPuzzle.EquipInfo_OnClick sprite_EquipInfo");
            run.Do("click UIDropEquipInfo.LinkTo_OnClick panel_SubTags/scrollController_SubTags/Item0/sprite_Btn");
            run.WaitFor("label_EnergyRequire: -5");
            run.WaitFor("label_VipRequire: 今日剩餘掃蕩次數：1");

            // The day's one sweep: stage 1001, formation 1, once; its rewards.
            run.Do("click UIStageStart.Pass_OnClick sprite_Pass");
            Assert.Equal("E9030101", run.WaitReceived(10, 10));
            run.WaitFor("itemWidget/label_Stack: 120");
            run.WaitFor("label_Money: 5,120");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            run.WaitFor("label_VipRequire: 今日剩餘掃蕩次數：0");
            // None left: VIP 2's three are offered instead.
            run.Do("click UIStageStart.Pass_OnClick sprite_Pass");
            run.WaitFor("label_Content: 提升至VIP2可購買更多次數");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.WaitCount("10 10", 1);

            // HuYan, listed after the friends, helps in the stage (10 1: his role id 2006).
            run.Do("click UIAssistant.Friend_OnClick sprite_Friend");
            run.WaitFor("scrollView/Grid/Item2/Label_Name: HuYan");
            run.Do("click UIChooseFriend.Choose_OnClick scrollView/Grid/Item2/Sprite_Choose");
            run.WaitFor("label_Friend: Lv.9");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            Assert.Equal("E9030100D60700000000", run.WaitReceived(10, 1));
            run.WaitFor("label_EnemyLeft: 剩餘敵人：1");

            // The backup warrior (7 3: slot 3, the first backup) comes to help: 燕北飛's pop-up; a second tap within his
            // cooldown (7 103) sends nothing.
            run.Do("click UIBattle.Warrior_OnClick Warrior1");
            Assert.Equal("03", run.WaitReceived(7, 3));
            run.WaitFor("Sprite_SupportBG(Clone)/Label_Name: 燕北飛");
            run.Do("click UIBattle.Warrior_OnClick Warrior1");
            Assert.Single(run.Received, r => r.StartsWith("7 3 "));
            // HuYan's help (7 4).
            run.Do("click UIBattle.Friend_OnClick Friend");
            run.WaitReceived(7, 4);
            run.WaitFor("Sprite_SupportBG(Clone)/Label_Name: HuYan");

            // The transform: its four numbers, tapped in order within the three seconds, send level 4 (7 5, one byte) as
            // the panel closes; the fury is spent and the button goes.
            run.Do("click UIBattle.Transform_OnClick sprite_Transform");
            for (int number = 1; number <= 4; number++)
            {
                string label = Regex.Match(run.Screen, @"panel_Transform/(label_TransformLv\d): " + number + "\n").Groups[1].Value;
                run.Do("click UIBattle.TransformLv_OnClick panel_Transform/" + label);
            }
            Assert.Equal("04", run.WaitReceived(7, 5));
            run.Do("wait 10");
            Assert.Contains("is hidden", Assert.ThrowsAny<Exception>(() => run.Do("click UIBattle.Transform_OnClick sprite_Transform")).Message);
        }
    }

    // veteran's daily farm mission (MissionData_C 5006: three bandits in town 2's outskirt, stage 1006): its go walks the
    // role to the outskirt's guide, whose list shows the outskirt's card, a swipe away from the town's own (whose start
    // does nothing); the outskirt's start (10 14) takes him there, where the battle screen lists the mission, a tap on it
    // walks the role to the bandits, and his attacks beat the three, to the mission's count.
    [Fact]
    public void FarmMissionLeadsToTheOutskirtAndItsFoes()
    {
        const string Row = "sprite_TitleBG/scrollView_Mission/scrollController/Item0/";
        using (GameRun run = GameRun.InTown(account: "veteran"))
        {
            run.Do(GameRun.Menu(EUIFunction.Mission));
            run.Do("click UIMission.DailyTag_OnClick sprite_DailyTag");
            run.WaitFor(Row + "Label_Name: 清剿郊野山賊");
            run.Do("click UIMission.MissionGo_OnClick " + Row + "Sprite_Go");
            run.WaitFor("[UIStageStart]");
            run.WaitFor("Outskirt/Label_Outskirt: 山賊在洛陽郊野出沒，擊退他們吧！");
            run.WaitFor("label_Name: 洛陽郊野");
            run.Do("drag UIStageStart.panel_Stage/scrollController_Stage/Item1 400 0");
            run.WaitFor("label_Name: 洛陽城");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            run.Do("drag UIStageStart.panel_Stage/scrollController_Stage/Item0 -400 0");
            run.WaitFor("label_Name: 洛陽郊野");
            Assert.Equal(0, run.Count("10 14"));
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            // stage 1006, formation 1.
            Assert.Equal("EE0301", run.WaitReceived(10, 14));
            run.WaitFor("label_StageName: 洛陽郊野");
            run.WaitFor("MissionInfo/Label: 擊敗山賊（0/3）");

            // The role walks (4 2: i32 x in hundredths) toward the bandits, 10 units on.
            run.Do("click UIBattle.MissionInfo_OnClick MissionInfo/Label");
            Assert.InRange(AccountTests.WalkEnd(run)[0], 500, 1000);

            // The attack beats the nearest bandit (7 1: role 1001, skill 13, bandit 50011), then the two behind him; each
            // blow is tapped till it is sent, past the last one's cooldown (7 102, 0.8 s).
            run.Do("click UIBattle.Attack_OnClick Attack");
            Assert.StartsWith("E90300000D005BC30000", run.WaitReceived(7, 1));
            run.WaitFor("MissionInfo/Label: 擊敗山賊（1/3）");
            run.WaitFor("label_EnemyLeft: 剩餘敵人：2");
            for (int blow = 2; blow <= 3; blow++)
            {
                for (int tap = 0; run.Count("7 1") < blow; tap++)
                {
                    Assert.True(tap < 30, "no attack sent");
                    run.Do("click UIBattle.Attack_OnClick Attack");
                    run.Do("wait 10");
                }
                run.WaitFor("label_EnemyLeft: 剩餘敵人：" + (3 - blow));
            }
            run.WaitFor("MissionInfo/Label: 擊敗山賊（3/3）（已完成）");
        }
    }

    [Fact]
    public void WarriorJoinsTheFormationAndTakesAFormationSlot()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("武將");
            run.WaitFor("[UIDeploy]");

            run.Do("click UIDeploy.DeployTag_OnClick sprite_TeamTag");
            run.WaitFor("scrollController_Warrior/Item0/Label_Name: [ebe6d7]石敢當[-]");
            run.Do("click UIDeploy.Warrior_OnClick scrollView_Warrior/scrollController_Warrior/Item0/Sprite_BG");
            // formation 1: warrior 1 on the first guard, no backups.
            Assert.Equal("0101000000000000000000", run.WaitReceived(8, 11));
            // Already in the formation: a second tap sends nothing.
            run.Do("click UIDeploy.Warrior_OnClick scrollView_Warrior/scrollController_Warrior/Item0/Sprite_BG");
            Assert.Single(run.Received, r => r.StartsWith("8 11 "));

            run.Do("click UIDeploy.TeamFormatTag_OnClick sprite_TeamFormat_Tag");
            string slots = "rootObj_TeamFormat/panel_TeamFormat/scrollController_TeamFormat/Item0/";
            run.WaitFor(slots + "WarriorWidget1/Label_Value: 天樞位 [dcb42d]攻擊[-]");
            run.WaitFor(slots + "WarriorWidget2/Label_RequireLv: Lv.10");
            run.WaitFor("rootObj_TeamFormat/Detail/Label: 請選擇陣位");

            run.Do("click UIDeploy.OnClick_TeamFormatIcon " + slots + "WarriorWidget1");
            // The server's slot 1 holds npc 2, whom hero doesn't have.
            run.WaitFor("rootObj_TeamFormat/Detail/Label: 柳如煙（未擁有）駐守天樞位，強化0%");
            run.Do("click UIDeploy.OnClick_TeamFormatChangeBtn rootObj_TeamFormat/Change");
            run.WaitFor("rootObj_TeamFormat/ChangeBtn/Random/Label: 1 / 1");
            run.Do("click UIDeploy.OnClick_RamdonChange rootObj_TeamFormat/ChangeBtn/Random");
            // random, slot 1, one item: bag 1, slot 2, 布陣令 31100, 1.
            Assert.Equal("01010101027C790100", run.WaitReceived(8, 22));
            run.WaitFor("rootObj_TeamFormat/Detail/Label: 石敢當駐守天樞位，強化0%");
            run.Do("click UIDeploy.Tutorial_OnClick sprite_Tutorial");
            run.WaitFor("label_Title: 布陣");
        }
        // At level 20 (smith) every slot is open: the formation tab still shows its page of slots, the second one too.
        using (GameRun run = GameRun.InTown(account: "smith"))
        {
            run.Menu("武將");
            run.WaitFor("[UIDeploy]");
            run.Do("click UIDeploy.TeamFormatTag_OnClick sprite_TeamFormat_Tag");
            run.WaitFor("scrollController_TeamFormat/Item0/WarriorWidget2/Label_Value: 天璇位 [dcb42d]攻擊[-]");
        }
    }

    [Fact]
    public void DungeonTeamIsMadeStartedAndItsEndShown()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("副本");
            run.WaitFor("[UIDungeon]");
            run.WaitFor("Item0/Label_Name: 山賊營寨");
            run.WaitFor("Item0/Label_Score: 推薦戰力 1500");
            run.WaitFor("label_Count: 今日剩餘次數 3");
            // The loot line shows what the dungeon's general drops.
            run.Do("click UIDungeon.Loot2_OnClick panel_Dungeon/scrollController_Dungeon/Item0/Label_Loot2");
            run.WaitFor("label_Title: 山賊營寨掉落");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            // Its rewards (StageData_C dungeonRewards.0, loot 3016): a tap shows one.
            string card = "panel_Dungeon/scrollController_Dungeon/Item0/";
            run.WaitFor(card + "ItemWidget_Reward_2/label_Stack: 500");
            run.Do("click UIDungeon.Reward_OnClick " + card + "ItemWidget_Reward_1/eventTrigger");
            run.WaitFor("hint/label_Detail: 淬鍊武將體魄的丹藥，武將突破時使用。");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            // The other difficulty: the camp's Nightmare (3006) and its rewards, from level 40; then back to Normal.
            run.Do("click UIDungeon.Difficulty_OnClick Difficulty");
            run.WaitFor(card + "Label_Name: 山賊營寨·惡夢");
            run.WaitFor(card + "ItemWidget_Reward_2/label_Stack: 2000");
            run.Do("click UIDungeon.Create_OnClick Create");
            run.WaitFor("label_Message: 需要等級40才能進入");
            run.Do("click UIDungeon.Difficulty_OnClick Difficulty");
            run.WaitFor(card + "Label_Name: 山賊營寨\n");

            run.Do("click UIDungeon.Create_OnClick Create");
            // no activity, stage 3001, 0, formation 1.
            Assert.Equal("0000B90B0000000001", run.WaitReceived(10, 41));
            run.WaitFor("[UIDungeonTeam]");
            run.WaitFor("Item0/Label_LeaderName: Hero");
            run.WaitFor("Item0/Label_Number: 2/3");
            run.WaitFor("label_MateName[1]: Lin");
            run.WaitFor("sprite_Ready/Label: 開始挑戰");

            run.Do("click UIDungeonTeam.ReadySwitch_OnClick sprite_Ready");
            Assert.Equal("0101", run.WaitReceived(10, 34));
            run.WaitFor("label_EnemyLeft: 第1階段");
            run.WaitFor("label_GeneralName: 山賊頭目");
            run.WaitFor("2001(Player)_HUD/label_Name: Lin");

            run.Do("click UIBattle.Attack_OnClick Attack");
            run.WaitFor("[UIStageEnd]");
            run.WaitFor("label_DungeonName: 山賊營寨");
            run.WaitFor("label_DungeonTime: 01:35");
            run.WaitFor("label_DungeonChance: 今日剩餘次數 2");
            run.WaitFor("label_MVPName: Hero");
            run.WaitFor("label_DonePhase: 擊敗山賊頭目");
            run.WaitFor("label_Achieve[0]: 擊敗山賊頭目");
            run.WaitFor("label_MateName[0]: Lin");
            // Lin (a girl) and the chief got their models.
            Assert.DoesNotContain("CombineManager", run.Log);
            // Ready for another round (10 34: bool ready): hero is ready and the team goes in again.
            run.WaitFor("sprite_Ready/label_Ready: 未準備");
            run.Do("click UIStageEnd.Ready_OnClick dungeon/sprite_Ready");
            run.WaitReceived("10 34 01");
            run.WaitCount("4 12", 3);
        }
    }

    // With no tries left, Join offers a reset for cash (5 98: EUISell 37, 20 cash; 5 90); then it lists the teams
    // (10 30), hero joins Lin's (10 45) and leaves it from his seat (10 43, TeamMsg.CSLeaveTeam: u32 role, u8 seat).
    // In a team of his own he kicks Lin (10 43 too), and closing the screen leaves it (10 43, then 10 35).
    [Fact]
    public void DungeonTeamIsJoinedFromTheListAndLeft()
    {
        using (GameRun run = GameRun.InTown(change: (file, text) => text.Replace("send 2 3 u8 25 u8 3", "send 2 3 u8 25 u8 0")))
        {
            run.Menu("副本");
            run.WaitFor("label_Count: 今日次數已用完");
            run.Do("click UIDungeon.Join_OnClick Join");
            run.WaitReceived("5 98 0125");
            run.WaitFor("label_Content: 是否花費20元寶重置副本次數？");
            run.WaitFor("sprite_BG/label_Title: 重置副本");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived("5 90 250114000000");
            run.WaitFor("label_Count: 今日剩餘次數 3");
            Assert.Equal(0, run.Count("10 30"));

            run.Do("click UIDungeon.Join_OnClick Join");
            Assert.Equal("0000", run.WaitReceived(10, 30));
            run.WaitFor("Item0/Label_LeaderName: Lin");
            run.WaitFor("Item0/Label_Number: 1/3");
            // A tap on the row (10 30 too: u32 team 7002) shows its mates, Lin alone, with no ready button for hero.
            run.Do("click UIDungeonTeam.Team_OnClick panel_Team/scrollController_Team/Item0/Sprite_BG");
            Assert.Equal("5A1B0000", run.WaitReceived(10, 30));
            run.WaitFor("label_MateName[0]: Lin");
            Assert.DoesNotContain("[UIWaiting]", run.Screen);
            Assert.DoesNotContain("sprite_Ready/Label", run.Screen);
            run.Do("click UIDungeonTeam.TeamFunction_OnClick panel_Team/scrollController_Team/Item0/Sprite_Function");
            // no activity, stage 3001, team 7002, formation 1.
            Assert.Equal("0000B90B5A1B000001", run.WaitReceived(10, 45));
            run.WaitFor("label_MateName[1]: Hero");
            run.WaitFor("MateKick2/Label: 離開");
            Assert.DoesNotContain("MateKick1/Label", run.Screen);
            run.Do("click UIDungeonTeam.Chat_OnClick sprite_Chat");
            run.WaitFor("[UIChat]");
            run.Do("click UIChat.Close_OnClick sprite_Close");
            run.Do("click UIDungeonTeam.Kick_OnClick MateKick2");
            Assert.Equal("E903000002", run.WaitReceived(10, 43));
            run.WaitFor("Item0/Label_Function: 加入");
            Assert.DoesNotContain("label_MateName", run.Screen);
            Assert.DoesNotContain("[UIWaiting]", run.Screen);

            run.Do("click UIDungeonTeam.Close_OnClick Sprite_Close");
            run.Do("click UIDungeon.Create_OnClick Create");
            run.WaitFor("label_MateName[1]: Lin");
            run.WaitFor("MateKick2/Label: 踢出");
            run.Do("click UIDungeonTeam.Kick_OnClick MateKick2");
            Assert.Equal("D107000002", run.WaitReceived(10, 43));
            run.WaitFor("Item0/Label_Number: 1/3");
            Assert.DoesNotContain("label_MateName[1]", run.Screen);
            run.Do("click UIDungeonTeam.Close_OnClick Sprite_Close");
            run.WaitReceived("10 43 E903000001");
            run.WaitCount("10 35", 2);
            Assert.DoesNotContain("[UIDungeonTeam]", run.Screen);
            run.Do("click UIDungeon.Close_OnClick Sprite_Close");
            Assert.DoesNotContain("[UIDungeon]", run.Screen);
        }
    }

    // Flags (the role's common flags behind the battle buttons, the dungeon achievements) are 1-based over
    // the whole array: bit (index - 1) % 8 of byte (index - 1) / 8.
    [Theory]
    [InlineData(1, 0, 0x01, true)]
    [InlineData(8, 0, 0x80, true)]
    [InlineData(10, 1, 0x02, true)]
    [InlineData(10, 1, 0x01, false)]
    [InlineData(0, 0, 0xFF, false)]
    [InlineData(17, 1, 0xFF, false)]
    public void FlagsAreOneBasedBitsOfTheArray(int index, int byteIndex, byte value, bool set)
    {
        byte[] flags = new byte[2];
        flags[byteIndex] = value;

        Assert.Equal(set, Function.GetFlag(flags, index));
    }
}

// A stage's plant objects, met as the role walks, and the change of phase that a trigger asks.
// Stage 1001 stands on plant 1001 (stubs/GameServer/replies/22-plants.txt): each tap on the ground walks the role
// about 6.3 units on, past a trigger of phase 2, through a trigger of phase 1, into the one that changes the phase
// and then into phase 2's NpcLock.
public class BattlePlantTests
{
    [Fact]
    public void WalkingThroughTheStagesTriggersSendsTheirEventsAndChangesThePhase()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("關卡");
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIStageStart]");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            run.WaitFor("label_EnemyLeft: 剩餘敵人：1");

            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 0 0");
            run.Do("wait 60");
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 0 0");
            run.WaitFor("label_Message: 前方有山賊埋伏，小心！");
            run.WaitReceived(10, 24);
            run.Do("wait 10");

            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 0 0");
            run.WaitFor("label_Message: 山賊頭目現身了！");
            run.WaitFor("label_EnemyLeft: 剩餘敵人：2");
            run.WaitFor("50003(Npc)_HUD/label_Name: 山賊");
            // The change of phase (10 21, sent waiting) is answered: the stage goes on; the second bandit's model is a copy
            // of the first's (npc 2001's body).
            Assert.DoesNotContain("[UIWaiting]", run.Screen);
            Assert.DoesNotContain("CombineManager", run.Log);
            run.Do("wait 60");
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 0 0");
            run.WaitReceived("10 22 0400");

            // The trigger of phase 2 (object 1), met in phase 1 on the way in and out, sent nothing; object 2 its
            // entering and leaving, object 3 the change of phase, and the NpcLock of phase 2 its entering.
            Assert.Equal(new[] { "10 22 0200", "10 24 0200", "10 21 0300", "10 22 0400" },
                run.Received.Where(r => Regex.IsMatch(r, "^10 2[124] ")));
        }
    }
}

[Collection("The game's singletons")]
public class BattleRuleTests
{
    // A puzzle's achieve counts the stars of its Normal, Nightmare and Hell stages in turn, three each.
    [Theory]
    [InlineData(2, EStageDifficulty.Normal, 2)]
    [InlineData(5, EStageDifficulty.Normal, 3)]
    [InlineData(5, EStageDifficulty.Nightmare, 2)]
    [InlineData(5, EStageDifficulty.Hell, 0)]
    [InlineData(9, EStageDifficulty.Hell, 3)]
    public void StageStarsComeFromThePuzzleAchieve(byte achieve, EStageDifficulty difficulty, byte stars)
    {
        if (Data.Inst.stageData == null)
            Data.Inst.stageData = new Dictionary<ushort, StageData>();
        ushort stageId = (ushort)(65000 + (int)difficulty);
        StageData stage = new StageData();
        stage.Id = stageId;
        stage.kind = EStage.Quest;
        stage.townId = 1;
        stage.puzzleId = 7;
        stage.difficulty = difficulty;
        lock (Data.Inst.stageData)
            Data.Inst.stageData[stageId] = stage;

        TownSaveData town = new TownSaveData();
        town.AddPuzzleAchieve(7, achieve);

        Assert.Equal(stars, town.GetStageAchieve(stageId));
    }
}
