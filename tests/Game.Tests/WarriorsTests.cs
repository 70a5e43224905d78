using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 12-15 (warriors, warrior stories, skills, suits), run as a player runs them, and the rules they rest on.
// The replies are stubs/GameServer/replies/30-warriors.txt; the role enters the town with warrior npc 1 (石敢當).
public class WarriorsTests
{
    /// <summary>Taps the town's function menu item that shows the name (UIMain.Function_OnClick).</summary>
    static void Function(GameRun run, string name)
    {
        run.WaitFor("Label_Name: " + name);
        Match item = Regex.Match(run.Screen, @"(Function/scrollView_Function/Grid/Item\d+)/Label_Name: " + name);
        run.Do("click UIMain.Function_OnClick " + item.Groups[1].Value + "/Sprite_BG");
    }

    [Fact]
    public void WarriorScreenShowsTheRoleThenTheChosenWarrior()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do("click UIMain.Career_OnClick");
            run.WaitFor("[UIWarrior]");
            Assert.Contains("label_RoleId: ID：1001", run.Screen);
            Assert.Contains("label_Hp: 300", run.Screen);
            Assert.Contains("scrollController_Warrior/Item0/Label_Name: 石敢當", run.Screen);

            run.Do("click UIWarrior.Warrior_OnClick panel_Warrior/scrollController_Warrior/Item0");
            // npc 1 at star 1: NpcGrowData_C grow 1, star 1; a knife fighter at close range.
            Assert.Contains("label_PlayerName: 石敢當", run.Screen);
            Assert.Contains("label_Career: 類型  近戰 - 刀", run.Screen);
            Assert.Contains("label_Hp: 1200", run.Screen);
            Assert.Contains("label_Atk: 120", run.Screen);
            Assert.DoesNotContain("label_RoleId", run.Screen);
        }
    }

    [Fact]
    public void StoryChapterIsWonAndCountsTowardsTheBook()
    {
        using (GameRun run = GameRun.InTown())
        {
            Function(run, "名將傳");
            run.WaitFor("[UIWarriorStory]");
            Assert.Equal("1B00", run.WaitReceived(20, 70));
            Assert.Contains("warriorController/Item0/Label_Compelete: 1 / 2", run.Screen);

            run.Do("click UIWarriorStory.OpenWarriorBook_OnClick panel_Warrior/warriorController/Item0/Sprite_Button");
            Assert.Contains("label_BookTitle: 石敢當傳·卷一（未完成）", run.Screen);
            Assert.Contains("Chapter2/Label_ChapterName: 第2章 追賊", run.Screen);
            Assert.Contains("label_LeftCount: 剩餘次數：3", run.Screen);

            run.Do("click UIWarriorStory.Chapter_OnClcik chapterGroup/Chapter2/Sprite_ItemBG");
            run.Do("click UIWarriorStory.GoStage_OnClick");
            // activity 27, no items, npc 1, chapter 2 (book 0 x 4 + 1 + 1), not passed.
            Assert.Equal("1B000001000200", run.WaitReceived(20, 69));
            run.WaitFor("label_Content: 石敢當傳 第2章 追賊 已完成");
            Assert.Contains("label_LeftCount: 剩餘次數：2", run.Screen);
            run.Do("click UICheckBox.Button_1_OnClick");
            run.Do("click UIWarriorStory.CloseWarriorBook_OnClick");
            Assert.Contains("warriorController/Item0/Label_Compelete: （已完成）", run.Screen);
        }
    }

    [Fact]
    public void WarriorIsFoundByTheStoresSearchAndShown()
    {
        using (GameRun run = GameRun.InTown())
        {
            // A story's warrior that the role lacks leads to where it is found: the store's warrior search.
            Function(run, "名將傳");
            run.WaitFor("[UIWarriorStory]");
            run.Do("click UIWarriorStory.OpenWarriorBook_OnClick panel_Warrior/warriorController/Item1/Sprite_Button");
            run.WaitFor("label_Content: 尚未擁有此名將，是否前往尋訪？");
            run.Do("click UICheckBox.Button_1_OnClick");
            run.WaitFor("[UIWarriorInfo]");
            Assert.Contains("label_WarrionrName: 柳如煙", run.Screen);
            run.Do("click UIWarriorInfo.GoToGet_OnClick HoToGetGroup/panel_Source/sourceItemController/Item0/Button_GoToGet");
            run.WaitFor("[UIStore]");

            run.Do("click UIStore.Stealth_OnClick");
            run.WaitFor("label_Content: 花費100元寶尋訪一次名將？");
            run.Do("click UICheckBox.Button_1_OnClick");
            // EUISell Stealth 40, kind 1, price 100.
            Assert.Equal("280164000000", run.WaitReceived(5, 90));
            run.WaitFor("[UINewWarrior]");
            Assert.Contains("items2/label_Name: 柳如煙", run.Screen);
            Assert.Contains("label_Talk: 既然有緣相遇，如煙便陪你走一程。", run.Screen);
            Assert.Contains("label_Cash: 0", run.Screen);

            // The new warrior (star 2) previewed one star up: NpcGrowData_C grow 1, stars 2 and 3; star 3 opens its first
            // passive skill.
            run.Do("click UINewWarrior.Exit_OnClick");
            run.Do("click UIWarriorInfo.StarUp_OnClick");
            run.WaitFor("[UIWarriorStarUp]");
            Assert.Contains("label_PreHp: 1500", run.Screen);
            Assert.Contains("label_AfterHp: 1800", run.Screen);
            Assert.Contains("label_SkillName: 身輕如燕", run.Screen);
        }
    }

    [Fact]
    public void SkillIsRaisedWhenTheRoleMayAndHotKeysStopAtThree()
    {
        using (GameRun run = GameRun.InTown())
        {
            Function(run, "技能");
            run.WaitFor("[UISkill]");
            Assert.Contains("skillController/Item1/Sprite_Skill/label_SkillName: 旋風斬", run.Screen);
            Assert.Contains("skillController/Item1/Sprite_Skill/label_SkillLv: Lv: 0", run.Screen);

            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item1/Button_BG");
            run.Do("click UISkill.SkillLvUp_OnClick");
            Assert.Equal("020000", run.WaitReceived(6, 1));
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillLv: Lv: 1");

            // 破軍式 is learnt from level 5: refused at level 1, nothing sent.
            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item2/Button_BG");
            run.Do("click UISkill.SkillLvUp_OnClick");
            Assert.Contains("label_Message: 等級不足，無法升級", run.Screen);
            Assert.Single(run.Received, r => r.StartsWith("6 1 "));

            run.Do("click UISkill.Close_OnClick");
            run.Do("click UIMain.HotKeySetting_OnClick");
            run.WaitFor("[UIHotkeySetting]");
            for (int i = 0; i < 4; i++)
                run.Do("click UIHotkeySetting.Function_OnClick panel_Function/scrollController/Item" + i + "/Sprite_BG");
            Assert.Contains("label_Message: 最多只能設定三個快捷鍵", run.Screen);
        }
    }

    // A warrior's story: the first chapter is always open; a chapter opens when the server's step reaches it and may
    // be passed (skipped) once the step is past it. Four chapters a book.
    [Theory]
    [InlineData(0, 0, -1, true, false)]
    [InlineData(0, 1, 0, false, false)]
    [InlineData(0, 1, 1, true, false)]
    [InlineData(0, 1, 2, true, true)]
    [InlineData(1, 0, 4, true, false)]
    [InlineData(1, 0, 3, false, false)]
    public void StoryChapterOpensAtItsStep(int book, int chapter, int step, bool canPlay, bool canPass)
    {
        WarriorStory story = new WarriorStory();
        if (step >= 0)
            story.warriorStoryStateSaveData[1] = (byte)step;
        Assert.Equal(canPlay, story.IsChapterCanPlay(1, book, chapter));
        Assert.Equal(canPass, story.IsChapterCanPass(1, book, chapter));
    }
}
