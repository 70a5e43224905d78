using System.Text.RegularExpressions;
using Xunit;

// Warriors, warrior stories, skills and suits, run as a player runs them, and the rules they rest on.
// The replies are stubs/GameServer/replies/30-warriors.txt; the role enters the town with warrior npc 1 (石敢當).
public class WarriorsTests
{
    /// <summary>The list item (of a scroll controller at prefix) whose label shows the text: its path.</summary>
    static string Item(GameRun run, string prefix, string label, string text)
    {
        Match item = Regex.Match(run.Screen, "(" + Regex.Escape(prefix) + @"Item\d+)/" + label + ": " + Regex.Escape(text));
        Assert.True(item.Success, text + " is not listed:\n" + run.Screen);
        return item.Groups[1].Value;
    }

    /// <summary>The item hint's function button that shows the text: its path.</summary>
    internal static string Func(GameRun run, string text)
    {
        Match func = Regex.Match(run.Screen, @"(panel_Func/Func\d): " + Regex.Escape(text) + "\n");
        Assert.True(func.Success, text + " is not offered:\n" + run.Screen);
        return func.Groups[1].Value;
    }

    /// <summary>A run started to the town with account captain (30-warriors.txt): warriors 石敢當 at level 10 and 柳如煙 at
    /// level 1; the bag holds five 淬體丹, the pass-power potion, the rebirth pill, the suit helm and the suit stone.</summary>
    static GameRun Captain()
    {
        return GameRun.InTown(account: "captain");
    }

    [Fact]
    public void WarriorScreenShowsTheRoleThenTheChosenWarrior()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.WaitFor("label_RoleId: ID：1001");
            // The role's base life 300, and 50 of the fashion collection (Collect: CollectData_C 1, one piece owned).
            run.WaitFor("label_Hp: 350");
            run.WaitFor("scrollController_Warrior/Item0/Label_Name: 石敢當");

            run.Do("click UIWarrior.Warrior_OnClick panel_Warrior/scrollController_Warrior/Item0");
            // npc 1 at star 1: NpcGrowData_C grow 1, star 1; a knife fighter at close range.
            run.WaitFor("label_PlayerName: 石敢當");
            run.WaitFor("label_Career: 類型  近戰 - 刀");
            run.WaitFor("label_Hp: 1200");
            run.WaitFor("label_Atk: 120");
            Assert.DoesNotContain("label_RoleId", run.Screen);

            // On the bag tab, the tonics the role took, against the most it may (CountTonicData_C, ItemData_C
            // effects.0.value).
            run.Do("click UIWarrior.PlayerCareer_OnClcik sprite_PlayerCareer");
            run.Do("click UIWarrior.BagTag_OnClick sprite_BagTag");
            run.Do("click UIWarrior.CountTonic_OnClick sprite_countTonic");
            run.WaitFor("[UICountTonic]");
            run.WaitFor("Page0/Item/lable_Title: 氣血丹服用數");
            run.WaitFor("Page0/Item/label_Detail: 0 / 20");
            run.WaitFor("Page0/Item(Clone)/lable_Title: 力氣丹服用數");
            run.Do("click UICountTonic.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UICountTonic]", run.Screen);
            run.WaitFor("[UIWarrior]");

            // The help shows the page of the tab shown (TutorialData_C 45, the bag).
            run.Do("click UIWarrior.QA_OnClick sprite_QA");
            run.WaitFor("label_Title: 背包");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");
            // All equip puts the bag's knife on 石敢當, a knife fighter: bag 1 slot 0, 61003, warrior 1 (npc 1), EGear 6.
            run.Do("click UIWarrior.Warrior_OnClick panel_Warrior/scrollController_Warrior/Item0");
            run.Do("click UIWarrior.AllEquip_OnClick sprite_AllEquip");
            Assert.Equal("01004BEE010001000601", run.WaitReceived(5, 55));
            run.WaitFor("gearItems5/label_Name: 青鋼刀");
            // Sell mode: one 淬體丹 chosen, then sold (one entry: bag 1, slot 1, 31042, 1).
            run.Do("click UIWarrior.BagSell_OnClick sprite_Sell");
            run.Do("click UIWarrior.BagItem_OnClick " + Item(run, "panel_Bag/scrollController_Bag/Page0/", "label_Name", "淬體丹"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.Do("click UIWarrior.BagSell_OnClick sprite_Sell");
            Assert.Equal("01010142790100", run.WaitReceived(5, 60));
            run.WaitFor("label_Money: 1010");

            // The empty fashion slot leads to the store's fashion clothes (MallPageData_C 22).
            run.Do("click UIWarrior.CashClothes_OnClick position_CashClothes");
            run.WaitFor("label_Content: 是否前往商城選購時裝？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitFor("Page0/Item/item/label_Name: 青衫");
            run.Do("click UIStore.Close_OnClick sprite_Close");
            // The empty fashion weapon slot, to the fashion weapons (MallPageData_C 21).
            run.Do("click UIWarrior.CashWeapon_OnClick position_CashWeapon");
            run.WaitFor("label_Content: 是否前往商城選購時裝？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitFor("Page0/Item/item/label_Name: 玉骨扇");
            run.Do("click UIStore.Close_OnClick sprite_Close");
            // The + beside the bag's count buys room (EUISell 32 BuyBagSpace, 20 cash): 40 to 45.
            run.Do("click UIWarrior.BagBuyBag_OnClick panel_Bag/sprite_Add");
            Assert.Equal("0120", run.WaitReceived(5, 98));
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("200114000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Bag: 3/45");
            run.Do("click UIWarrior.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIWarrior]", run.Screen);
        }
    }

    // The soul tab (SPlistData_C): the six souls of the one shown, each value / limit (hero's from the town entry, all
    // 0); its bag is the soul bag (hero's three attack soul jades), whose hint shows what a jade raises
    // (SoulpowerData_C 1). One used on the role (6 31: one 34001 of bag 4, npc 0, warrior 0) raises its attack soul.
    [Fact]
    public void SoulJadeRaisesTheSoulThatTheSoulTabShows()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.SoulTag_OnClick sprite_SoulTag");
            run.WaitFor("Page0/Item/lable_Title: 生命魂");
            run.WaitFor("Page0/Item/label_Detail: 0 / 500");
            run.WaitFor("Page0/Item(Clone)/lable_Title: 抗暴魂");
            run.WaitFor("Page0/Item0/label_Stack: 3");
            run.Do("click UIWarrior.BagItem_OnClick panel_Bag/scrollController_Bag/Page0/Item0");
            run.WaitFor("攻擊魂 10");
            run.WaitFor("每1點攻擊魂可增加1點攻擊");
            run.Do("click UIItemHint.UseItem_OnClick " + Func(run, "使用"));
            Assert.Equal("010100D18404D100000000", run.WaitReceived(6, 31));
            run.WaitFor("Page0/Item(Clone)/label_Detail: 10 / 100");
            run.WaitFor("Page0/Item0/label_Stack: 2");
            run.WaitFor("label_FightPointSoul: 戰力590");
        }
    }

    // Account marshal (30-warriors.txt): a level-50 role that may change its name (common flag 8) and has the void state
    // (flag 357), its knife at +40, and 石敢當 at level 65, wearing a gem. What UIWarrior offers such a role, as a player
    // taps it.
    [Fact]
    public void MarshalRenamesEnhancesAllRaisesTheVoidStateAndAGemSlotsColour()
    {
        using (GameRun run = GameRun.InTown(account: "marshal"))
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            // The name's edit button: a name asked for, confirmed, sent (2 13: str 鐵血將軍) and taken.
            run.Do("click UIWarrior.EditName_OnClick sprite_EditName");
            run.WaitFor("[UIInputBox]");
            run.Do("type UIInputBox.sprite_BG/input_Value 鐵血將軍");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            run.WaitFor("label_Content: 確定要將名稱改為「鐵血將軍」嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("040035944088075CCD8E", run.WaitReceived(2, 13));
            run.WaitFor("label_Message: 設定成功");
            run.WaitFor("label_PlayerName: 鐵血將軍");

            // The void state: no warrior is at level 300, so the role's. 無極 at level 1 adds its own 30 to the defence
            // (85 + 30), 先天 its 100 to the life.
            run.WaitFor("label_Def: 115");
            run.WaitFor("label_Hp: 400");
            run.Do("click UIWarrior.VoidStateTag_OnClick sprite_VoidStateTag");
            run.WaitFor("controller_SkillInfo/label_LvEffect: 生命加成 100");
            Assert.Contains("controller_SkillItemInfo3/label_SkillLv: 等級 1", run.Screen);
            // 純陽 chosen, raised once: mode 1, the role, effect 2, its two 淬體丹 of bag 1 slot 1.
            run.Do("click UIWarrior.VoidStateEffect_OnClick panel_VoidState/controller_SkillItemInfo1");
            run.WaitFor("controller_SkillInfo/label_LvUpEffect: 攻擊加成 20");
            run.WaitFor("label_RequireQuantity[2]: 20 / 2");
            run.Do("click UIWarrior.VoidStateEffectOnce_OnClick panel_VoidState/controller_SkillItemInfo1/btn_LvUp");
            Assert.Equal("010000000002010042790101", run.WaitReceived(6, 62));
            run.WaitFor("controller_SkillItemInfo1/label_SkillLv: 等級 1");
            run.WaitFor("label_Atk: 225");
            // Reset, asked first: every effect back to 0.
            run.Do("click UIWarrior.ResetVoidStateEffect_OnClick panel_VoidState/sprite_Reset");
            run.WaitFor("label_Content: 確定要重置虛星潛能嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("00000000", run.WaitReceived(6, 63));
            run.WaitFor("controller_SkillItemInfo3/label_SkillLv: 等級 0");
            run.WaitFor("label_Def: 85");

            // Enhancing all (from role level 50): the knife from +40 to +50, with all the 淬體丹 (LVData_C 41-50), and its attack
            // with it (growValue 100: one a level).
            run.Do("click UIWarrior.Tag_OnClick Sprite_EnhanceTag");
            run.WaitFor("positions5/label_Caption: +40");
            run.WaitFor("label_CurrentEffect: 青鋼刀 攻擊 20 [e65555]+40[-]");
            run.Do("click UIWarrior.EnhanceAll_OnClick panel_Enhance/sprite_EnhanceAll");
            Assert.Equal("0300000000060142790101", run.WaitReceived(6, 21));
            run.WaitFor("[UIEnhanceResult]");
            run.WaitFor("Item0/label_Need: 淬體丹*10");
            run.Do("click UIEnhanceResult.Close_OnClick sprite_Close");
            run.WaitFor("positions5/label_Caption: +50");
            run.WaitFor("label_CurrentEffect: 青鋼刀 攻擊 20 [e65555]+50[-]");

            run.Do("click UIWarrior.AttributeTag_OnClick sprite_AttributeTag");
            run.WaitFor("label_Atk: 215");

            // 石敢當's gems: the body gem worn shows its hint; the mouth bag holds two 碧靈石; the think slots practise
            // (GemManasData_C: 150 exp is level 1, 一重, and 50 of level 2's 200).
            run.Do("click UIWarrior.Warrior_OnClick panel_Warrior/scrollController_Warrior/Item0");
            run.Do("click UIWarrior.GemTag_OnClick sprite_GemTag");
            run.WaitFor("gemItems0/label_Name: 紅寶石");
            run.Do("click UIWarrior.Gem_OnClick gemItems0/eventTrigger");
            run.WaitFor("hint/label_Detail: [5087ff]攻擊 20[-]");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIWarrior.GemKindMouth_OnClick btn_gemKindMouth");
            run.WaitFor("Page0/Item0/label_Name: 碧靈石");
            run.WaitFor("gemPostions0/label_Caption: 110級開放");
            run.Do("click UIWarrior.GemKindThink_OnClick btn_gemKindThink");
            run.WaitFor("label_ThinkLv: 一重");
            run.WaitFor("label_TkinkExp: 50 / 200");
            // Its first body slot's colour (from level 65): 0 to 1 for two of the five colour stones.
            run.Do("click UIWarrior.GemKindBody_OnClick btn_gemKindBody");
            run.Do("click UIWarrior.ColorUpMode_OnClick btn_ColorUp");
            run.Do("click UIWarrior.SelectGemIndex_OnClick gemPostions0");
            run.WaitFor("sprite_Color2/label_Tip: 效果110%");
            run.WaitFor("label_CostNum: 5/2");
            run.Do("click UIWarrior.ColorUp_OnClick panel_ColorUp/sprite_ColorUp");
            // npc 1, warrior 1, slot 1, one stack: 31001 of bag 1 slot 0, two.
            Assert.Equal("01000100010119790100000200", run.WaitReceived(6, 22));
            run.WaitFor("sprite_Color1/label_Tip: 效果110%");
            run.WaitFor("label_CostNum: [e65555]3[-]/4");
        }
    }

    [Fact]
    public void WarriorIsHiredAndRaisedAStar()
    {
        using (GameRun run = GameRun.InTown())
        {
            const string list = "scrollView_Warrior/scrollController_Warrior/";
            run.Menu("武將");
            run.WaitFor("[UIDeploy]");
            // The town entry's coins: npc 2 (30, its hire price), npc 1 (60 of 20 for its next star), npc 3 (400 of 330).
            string liu = Item(run, list, "Label_Name", "[be55cd]柳如煙[-]");
            run.WaitFor(liu + "/Label_MaxCoin: /30");
            run.Do("click UIDeploy.Hire_OnClick " + liu + "/Sprite_Hire");
            Assert.Equal("0200", run.WaitReceived(8, 1));
            run.WaitFor("[UINewWarrior]");
            run.WaitFor("label_Name: 柳如煙");
            // Her details, among the warriors with coins (npc 1, 2, 3): the next is 燕北飛, and how to get him.
            run.Do("click UINewWarrior.Submit_OnClick sprite_Submit");
            run.WaitFor("label_WarrionrName: 柳如煙");
            run.Do("click UIWarriorInfo.Next_OnClick sprite_Next");
            run.WaitFor("label_WarrionrName: 燕北飛");
            run.Do("click UIWarriorInfo.HowToGet_OnClick HowToGetButton");
            run.WaitFor("sourceItemController/Item0/Button_GoToGet/Label: 尋訪名將");
            run.Do("click UIWarriorInfo.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIWarriorInfo]", run.Screen);
            run.Do("click UINewWarrior.Exit_OnClick sprite_Exit");

            string shi = Item(run, list, "Label_Name", "[ebe6d7]石敢當[-]");
            run.WaitFor(shi + "/Label_Hire: 升星");
            run.Do("click UIDeploy.Hire_OnClick " + shi + "/Sprite_Hire");
            // warrior 1, no items (star 1 needs none).
            Assert.Equal("010000", run.WaitReceived(8, 4));
            run.WaitFor("[UIWarriorStarUp]");
            // Stars 1 and 2 of grow 1: attack 120, 150.
            run.WaitFor("label_PreAtk: 120");
            run.WaitFor("label_AfterAtk: 150");
            run.WaitFor("label_SkillName: 蠻牛衝撞");
            // The skill that the star opens, on the skills' warrior tab.
            run.Do("click UIWarriorStarUp.GoSkillLvUp_Onclick GoSkillButton");
            run.WaitFor("Label_PressSkill: 蠻牛衝撞");
            run.Do("click UISkill.Close_OnClick sprite_Close");
            run.Do("click UIWarriorStarUp.CloseUI_OnClick sprite_Close");
            run.WaitFor(Item(run, list, "Label_Name", "[ebe6d7]石敢當[-]") + "/Label_Coin:  40");
        }
    }

    [Fact]
    public void CaptainsFreeDrawIsDueAndAFiveStarWarriorFlies()
    {
        using (GameRun run = Captain())
        {
            // The town reads the black market's free counts (kind 21): the free draw is due, the store's red dot.
            Match store = Regex.Match(run.WaitFor("Label_Name: 商城"), @"(Grid/Item\d+)/Label_Name: 商城");
            run.WaitFor(store.Groups[1].Value + "/Sprite_Dot/Label_Dot: ●");

            // npc 3 has five stars: hired, it may fly (50 coins and one 淬體丹 a level, FormulaData_C 20078, 20079).
            const string list = "scrollView_Warrior/scrollController_Warrior/";
            run.Menu("武將");
            run.WaitFor("[UIDeploy]");
            run.Do("click UIDeploy.Hire_OnClick " + Item(run, list, "Label_Name", "[dcb42d]燕北飛[-]") + "/Sprite_Hire");
            run.WaitFor("[UINewWarrior]");
            run.Do("click UINewWarrior.Exit_OnClick sprite_Exit");
            string yan = Item(run, list, "Label_Name", "[dcb42d]燕北飛[-]");
            run.WaitFor(yan + "/Label_Hire: 飛升");
            run.Do("click UIDeploy.Hire_OnClick " + yan + "/Sprite_Hire");
            run.WaitFor("[UIWarriorFly]");
            run.WaitFor("label_Attack: 攻擊 +30");
            run.WaitFor("label_Life: 生命 +300");
            run.Do("click UIWarriorFly.Yes_OnClick sprite_Yes");
            // warrior 3, one item: bag 1, slot 1, 31042, 1.
            Assert.Equal("030001010142790100", run.WaitReceived(8, 16));
            run.WaitFor("label_Message: [dcb42d]燕北飛[-]飛升成功");
            run.WaitFor(yan + "/Label_FlyLevel: +1");
        }
    }

    [Fact]
    public void PotionPassesAWarriorsPowerWithinItsLevelAndPillChangesTheCareer()
    {
        using (GameRun run = Captain())
        {
            const string bag = "panel_Bag/scrollController_Bag/Page0/";
            const string warriors = "panel_Warrior/scrollController_Warrior/";
            // 燕北飛 (npc 3, level 1) hired first.
            run.Menu("武將");
            run.WaitFor("[UIDeploy]");
            run.Do("click UIDeploy.Hire_OnClick " + Item(run, "scrollView_Warrior/scrollController_Warrior/", "Label_Name", "[dcb42d]燕北飛[-]") + "/Sprite_Hire");
            run.WaitFor("[UINewWarrior]");
            run.Do("click UINewWarrior.Exit_OnClick sprite_Exit");
            run.Do("click UIDeploy.Close_OnClick Close");
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.BagTag_OnClick sprite_BagTag");

            // The potion used for a warrior passes its power to the warrior chosen, which may be at most at 80% of the
            // giver's level: 石敢當 (level 10) can't take 柳如煙's (level 1); refused before anything is sent.
            run.Do("click UIWarrior.Warrior_OnClick " + Item(run, warriors, "Label_Name", "柳如煙"));
            run.Do("click UIWarrior.BagItem_OnClick " + Item(run, bag, "label_Name", "普通傳功丹"));
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.UseItem_OnClick " + Func(run, "使用"));
            run.WaitFor("[UIPassPowerMed]");
            run.WaitFor("label_targetInfo: 選擇要將功力傳給[be55cd]柳如煙[-]的武將");
            run.Do("click UIPassPowerMed.Warrior_OnClick " + Item(run, "panel_WarriorSource/scrollController_Warrior/", "Label_Name", "[ebe6d7]石敢當[-]") + "/Sprite_BG");
            run.Do("click UIPassPowerMed.Confirm_OnClick group_Select/sprite_Confirm");
            run.WaitFor("label_Message: 傳功武將的等級過高");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("6 31 "));
            // 燕北飛 (level 1) may: sent (npc 3 for npc 2), the server refuses it.
            run.Do("click UIPassPowerMed.Warrior_OnClick " + Item(run, "panel_WarriorSource/scrollController_Warrior/", "Label_Name", "[dcb42d]燕北飛[-]") + "/Sprite_BG");
            run.Do("click UIPassPowerMed.Confirm_OnClick group_Select/sprite_Confirm");
            Assert.Equal("0101005679010A03000200", run.WaitReceived(6, 31));
            run.WaitFor("label_Message: 目前無法對此武將使用此道具");
            run.Do("click UIPassPowerMed.Cancel_OnClick sprite_Cancel");

            // 柳如煙 (level 1) may take 石敢當's (level 10: up to 8).
            run.Do("click UIWarrior.Warrior_OnClick " + Item(run, warriors, "Label_Name", "石敢當"));
            run.Do("click UIWarrior.BagItem_OnClick " + Item(run, bag, "label_Name", "普通傳功丹"));
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.UseItem_OnClick " + Func(run, "使用"));
            run.WaitFor("[UIPassPowerMed]");
            run.Do("click UIPassPowerMed.Warrior_OnClick " + Item(run, "panel_WarriorSource/scrollController_Warrior/", "Label_Name", "[be55cd]柳如煙[-]") + "/Sprite_BG");
            run.Do("click UIPassPowerMed.Confirm_OnClick group_Select/sprite_Confirm");
            // open 1, one potion 31062 of bag 1 slot 10, taken by npc 2 from npc 1.
            Assert.Equal("0101005679010A02000100", run.WaitReceived(6, 31));
            run.WaitFor("label_Message: 使用成功");
            run.WaitFor("warrior_nameLabel: 柳如煙");
            run.WaitFor("levelLabel: Lv.8");
            run.WaitFor("skillLabels[0]: Lv.1");
            // The result's arrows (their handlers do nothing).
            run.Do("click UIPassPowerMed.RightButton_OnClick group_Result/sprite_Right");
            run.Do("click UIPassPowerMed.LeftButton_OnClick group_Result/sprite_Left");
            run.Do("click UIPassPowerMed.Cancel_OnClick sprite_Cancel");
            Assert.DoesNotContain("label_Name: 普通傳功丹", run.Screen);

            run.Do("click UIWarrior.BagItem_OnClick " + Item(run, bag, "label_Name", "轉生丹"));
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.ToUseUI_OnClick " + Func(run, "前往"));
            run.WaitFor("[UISelectReincarnationCareer]");
            // Nothing chosen, or the role's own career (佛門): not taken.
            run.Do("click UISelectReincarnationCareer.OKButton_OnClick sprite_OKbutton");
            run.WaitFor("label_Message: 請選擇轉生後的門派");
            run.Do("click UISelectReincarnationCareer.BuddhismButton_OnClick sprite_ButtonBuddhism");
            run.Do("click UISelectReincarnationCareer.OKButton_OnClick sprite_OKbutton");
            Assert.DoesNotContain("[UICheckBox]", run.Screen);
            run.Do("click UISelectReincarnationCareer.TaoismButton_OnClick sprite_ButtonTaoism");
            run.Do("click UISelectReincarnationCareer.OKButton_OnClick sprite_OKbutton");
            run.WaitFor("label_Content: 確定轉生為道家嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // open 1, one pill 31091 of bag 1 slot 11, ECareer Taoism 2; the role is of 道家 then.
            Assert.Equal("0101007379010B02", run.WaitReceived(6, 31));
            run.Do("click UISelectReincarnationCareer.NOButton_OnClick sprite_NObutton");
            run.Do("click UIWarrior.PlayerCareer_OnClcik sprite_PlayerCareer");
            run.WaitFor("label_Career: 職業  道家");
        }
    }

    [Fact]
    public void StoryChapterIsWonAndCountsTowardsTheBook()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("名將傳");
            run.WaitFor("[UIWarriorStory]");
            Assert.Equal("1B00", run.WaitReceived(20, 70));
            run.WaitFor("warriorController/Item0/Label_Compelete: 1 / 8");
            run.Do("click UIWarriorStory.NewHand_OnClick sprite_NewHand");
            run.WaitFor("label_Title: 名將傳");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            run.Do("click UIWarriorStory.OpenWarriorBook_OnClick tag_warrior/panel_Warrior/warriorController/Item0/Sprite_Button");
            run.WaitFor("label_BookTitle: 石敢當傳·卷一（未完成）");
            run.WaitFor("Chapter2/Label_ChapterName: 第2章 追賊");
            run.WaitFor("label_LeftCount: 剩餘次數：3");
            // Chapter 1, done, may be skipped with skip tokens (31078); not taken.
            run.Do("click UIWarriorStory.PassStage_OnClick warriorBookWindow/passStageButton");
            run.WaitFor("sprite_BG/label_Title: 領取獎勵");
            run.WaitFor("label_Content: 是否消耗1個掃蕩令，直接領取獎勵？");
            run.WaitFor("sprite_BG/label_Hint: 擁有掃蕩令：0");
            run.Do("click UICheckBox.Button_3_OnClick sprite_BG/sprite_Button_3");

            // Chapters 2 to 4 won, one play each: each opens the next.
            string[] names = { "追賊", "破寨", "歸鄉" };
            for (int chapter = 2; chapter <= 4; chapter++)
            {
                run.Do("click UIWarriorStory.Chapter_OnClcik warriorBookWindow/chapterGroup/Chapter" + chapter + "/Sprite_ItemBG");
                run.Do("click UIWarriorStory.GoStage_OnClick warriorBookWindow/sprite_GoStage");
                // activity 27, no items, npc 1, the chapter (book 0 x 4 + chapter), not passed.
                run.WaitReceived("20 69 1B000001000" + chapter + "00");
                run.WaitFor("label_Content: 石敢當傳 第" + chapter + "章 " + names[chapter - 2] + " 已完成");
                run.WaitFor("label_LeftCount: " + (chapter < 4 ? "剩餘次數：" + (4 - chapter) : "今日次數已用完"));
                run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            }
            run.WaitFor("label_BookTitle: 石敢當傳·卷一（已完成）");

            // The second book, whose first chapter the first book's end opened; with no play left, one is bought (5 90:
            // EUISell 89, kind 1, 50 cash) for it: chapter 5 (book 1 x 4 + chapter 0 + 1).
            run.Do("click UIWarriorStory.Book_Onclick warriorBookWindow/bookGroup/Book2/Sprite_BG");
            run.WaitFor("label_BookTitle: 石敢當傳·卷二（未完成）");
            run.WaitFor("label_BookReward: 收藏獎勵：攻擊30");
            run.WaitFor("Chapter1/Label_ChapterName: 第1章 拜師");
            run.Do("click UIWarriorStory.Chapter_OnClcik warriorBookWindow/chapterGroup/Chapter1/Sprite_ItemBG");
            run.Do("click UIWarriorStory.GoStage_OnClick warriorBookWindow/sprite_GoStage");
            run.WaitFor("label_Content: 是否花費50元寶購買一次挑戰次數？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived("5 90 590132000000");
            run.WaitFor("label_LeftCount: 剩餘次數：1");
            run.Do("click UIWarriorStory.GoStage_OnClick warriorBookWindow/sprite_GoStage");
            run.WaitReceived("20 69 1B000001000500");
            run.WaitFor("label_Content: 石敢當傳 第1章 拜師 已完成");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.Do("click UIWarriorStory.CloseWarriorBook_OnClick warriorBookWindow/sprite_Close");
            run.WaitFor("warriorController/Item0/Label_Compelete: 5 / 8");

            // The collection: each book's reward, then the collection's own (CollectData_C 2: one book, attack +10), both
            // reached.
            run.Do("click UIWarriorStory.Tag_OnClick eventTrigger_Tag5");
            Assert.DoesNotContain("warriorController/Item0", run.Screen);
            run.WaitFor("collectController/Item0/Label_CollectTarget: 石敢當傳·卷一");
            run.WaitFor("collectController/Item1/Label_CollectTarget: 石敢當傳·卷二");
            run.WaitFor("collectController/Item3/Label_CollectTarget: 收藏名將傳1本");
            run.WaitFor("label_CollectedBookCount: 已收藏1本");
            run.WaitFor("label_CollectedReward: 生命100\n    攻擊10");
            run.Do("click UIWarriorStory.CloseUI_OnClcik sprite_Close");
            Assert.DoesNotContain("[UIWarriorStory]", run.Screen);
        }
    }

    [Fact]
    public void WarriorIsFoundByTheStoresSearchAndShown()
    {
        using (GameRun run = GameRun.InTown())
        {
            // A story's warrior that the role lacks leads to where it is found: the store's warrior search.
            run.Menu("名將傳");
            run.WaitFor("[UIWarriorStory]");
            run.Do("click UIWarriorStory.OpenWarriorBook_OnClick tag_warrior/panel_Warrior/warriorController/Item1/Sprite_Button");
            run.WaitFor("label_Content: 尚未擁有此名將，是否前往尋訪？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitFor("[UIWarriorInfo]");
            run.WaitFor("label_WarrionrName: 柳如煙");
            run.WaitFor("sourceItemController/Item0/Button_GoToGet/Label: 尋訪名將");
            run.Do("click UIWarriorInfo.GoToGet_OnClick HoToGetGroup/panel_Source/sourceItemController/Item0/Button_GoToGet");
            // The store opens on its warrior search (MallPageData_C 4), with the draws' prices (5 98).
            run.WaitFor("object_Warrior/label_StealthPrice: 100");

            run.Do("click UIStore.Stealth_OnClick object_Warrior/sprite_Stealth");
            run.WaitFor("label_Content: 花費100元寶尋訪一次名將？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // EUISell Stealth 40, kind 1, price 100.
            Assert.Equal("280164000000", run.WaitReceived(5, 90));
            run.WaitFor("[UINewWarrior]");
            run.WaitFor("items2/label_Name: 柳如煙");
            run.WaitFor("label_Talk: 既然有緣相遇，如煙便陪你走一程。");
            run.WaitFor("label_Cash: 0");

            // The new warrior (star 2) previewed one star up: NpcGrowData_C grow 1, stars 2 and 3 (attack 150, 180); star 3
            // opens its first passive skill. The search's screen offers another draw, or leaves.
            run.Do("click UINewWarrior.Exit_OnClick sprite_Exit");
            run.WaitFor("againBtn/label_Caption: 再尋訪一次");
            run.Do("click UISearchWarrior.Exit_OnClick exitBtn");
            Assert.DoesNotContain("[UISearchWarrior]", run.Screen);
            run.Do("click UIWarriorInfo.StarUp_OnClick StartUpButton");
            run.WaitFor("[UIWarriorStarUp]");
            run.WaitFor("label_PreAtk: 150");
            run.WaitFor("label_AfterAtk: 180");
            run.WaitFor("label_SkillName: 身輕如燕");
        }
    }

    [Fact]
    public void SkillIsRaisedWhenTheRoleMayAndHotKeysStopAtThree()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("技能");
            run.WaitFor("[UISkill]");
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillName: 旋風斬");
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillLv: Lv: 0");

            // Its level-up button held down (a finger that stays on it): raised at once, then tried again every 0.3 s
            // until it is let go, refused before it is sent: its level 2 needs role level 2 (FormulaData_C 20080), hero is
            // level 1.
            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item1/Button_BG");
            run.Do("drag UISkill.panel_Skill/panel_SkillGrid/skillController/Item1/Button_LvUp 0 0");
            Assert.Equal("020000", run.WaitReceived(6, 1));
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillLv: Lv: 1");
            run.WaitFor("Label_LvUpLvNeed: /2");
            Assert.Contains("Label_LvUpLv: 角色等級 [E65555FF]1[-]", run.Screen);
            run.Do("wait 30");
            int raised = run.Count("6 1");
            Assert.Equal(1, raised);
            // Its icon (item 1 at -100 0) dragged onto the weapon tab's first hot key (at -150 -250): the knife's (1) keys.
            run.Do("drag UISkill.panel_Skill/panel_SkillGrid/skillController/Item1/Sprite_Skill -50 -250");
            Assert.Equal("010200000000000000", run.WaitReceived(6, 2));
            run.WaitFor("Label_RoleSkill[0]: 旋風斬");

            // 破軍式 is learnt from level 5: refused at level 1, nothing sent.
            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item2/Button_BG");
            run.Do("click UISkill.SkillLvUp_OnClick sprite_LvUp");
            run.WaitFor("label_Message: 條件不足，無法升級");
            Assert.Equal(raised, run.Count("6 1"));
            // The fist's list: 旋風掌 in 旋風斬's slot, raised with it; 破軍拳 not.
            run.Do("click UISkill.TabItemBtn_OnClick panel_Tab/weaponController/Item2/Button_BG");
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillName: 旋風掌");
            Assert.Contains("skillController/Item1/Sprite_Skill/label_SkillLv: Lv: 1", run.Screen);
            Assert.Contains("skillController/Item2/Sprite_Skill/label_SkillLv: Lv: 0", run.Screen);
            // 旋風掌 tapped: its effect reads the fist's own description, not the knife's.
            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item1/Button_BG");
            run.WaitFor("Label_Effect: 旋身出掌，傷及周圍的敵人。");

            // The sword's list (劍) and the stick's (棍): the weapon's attack first, then its two skills.
            run.Do("click UISkill.TabItemBtn_OnClick panel_Tab/weaponController/Item1/Button_BG");
            run.WaitFor("skillController/Item0/Sprite_Skill/label_SkillName: 劍法");
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillName: 迴風劍");
            Assert.Contains("skillController/Item2/Sprite_Skill/label_SkillName: 破軍劍", run.Screen);
            // The attack, as the fist's: a normal attack of no levels, its cooldown in tenths of a second (8: 0.8 s),
            // not raised (nothing sent).
            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item0/Button_BG");
            run.WaitFor("Label_EffectTitle: 普通攻擊");
            Assert.Contains("Label_CD: 冷卻時間：0.8\n", run.Screen);
            Assert.Contains("Label_LvUpLv: 技能已達最高等級", run.Screen);
            run.Do("click UISkill.SkillLvUp_OnClick sprite_LvUp");
            run.WaitFor("label_Message: 技能已達最高等級");
            Assert.Equal(raised, run.Count("6 1"));
            run.Do("click UISkill.TabItemBtn_OnClick panel_Tab/weaponController/Item3/Button_BG");
            run.WaitFor("skillController/Item0/Sprite_Skill/label_SkillName: 棍法");
            run.WaitFor("skillController/Item1/Sprite_Skill/label_SkillName: 旋風棍");
            Assert.Contains("skillController/Item2/Sprite_Skill/label_SkillName: 破軍棍", run.Screen);

            // The warriors' tab: 石敢當's seven skills (attack, backup, normal, three passives, the fly skill).
            run.Do("click UISkill.Tab_OnClick tabButton2");
            run.WaitFor("panel_Tab/weaponController/Item0/Label_Weapon: 石敢當");
            run.WaitFor("skillController/Item6/Sprite_Skill/label_SkillName: 力拔山河");
            run.Do("click UISkill.SkillItem_OnClick panel_Skill/panel_SkillGrid/skillController/Item0/Button_BG");
            run.Do("click UISkill.SkillLvUp_OnClick sprite_LvUp");
            // warrior 1, slot 1 (its attack), no items.
            Assert.Equal("01000100", run.WaitReceived(8, 5));
            run.WaitFor("skillController/Item0/Sprite_Skill/label_SkillLv: Lv: 1");
            // The warriors' extra skills: the bag (8 13, empty) of the second kind.
            run.Do("click UISkill.Tab_OnClick tabButton3");
            run.Do("click UISkill.WarriorExtraSkillTab_OnClick tab3/warriorExtraSkillTabButton1");
            run.WaitFor("Label_ExtraSkillRightHint: 目前沒有可裝備的技能");

            run.Do("click UISkill.Close_OnClick sprite_Close");
            run.Do("click UIMain.HotKeySetting_OnClick sprite_HotKeySetting");
            run.WaitFor("[UIHotkeySetting]");
            for (int i = 0; i < 4; i++)
                run.Do("click UIHotkeySetting.Function_OnClick panel_Function/scrollController/Item" + i + "/Sprite_BG");
            run.WaitFor("label_Message: 最多只能設定三個快捷鍵");
            run.Do("click UIHotkeySetting.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIHotkeySetting]", run.Screen);
        }
    }

    // The warriors' extra skills (UISkill's tab 3) of account marshal, whose role is past level 40 (the hot keys' level) and
    // whose skill bag holds 裂地斬 at levels 2 and 1 and 凌波步: 石敢當's hot key's skill raised and taken off, a skill broken
    // down, one put on and one raised.
    [Fact]
    public void MarshalsWarriorTakesOffBreaksDownAndPutsOnExtraSkills()
    {
        using (GameRun run = GameRun.InTown(account: "marshal"))
        {
            const string bag = "panel_ExtraSkill/warriorExtraSkillController/";
            const string equip = "click UISkill.WarriorExtraSkillEquipt_OnClick Panel_ExtraSkillHint/HintGroup/EquiptButton";
            run.Menu("技能");
            run.WaitFor("[UISkill]");
            run.Do("click UISkill.Tab_OnClick tabButton3");
            run.WaitFor(bag + "Item0/Sprite_Skill/label_SkillLv: Lv: 2");
            run.WaitFor("Label_WarriorExtraSkill[0]: 裂地斬");
            // The hot key's skill raised for two copies of the bag's (8 15: warrior 1, 4635 at level 1): level 2, its hint closed.
            run.Do("click UISkill.WarriorExtraSkillHotKey_OnClick tab3/warriorExtraSkillTrigger0");
            run.WaitFor("Label_LvUpItemNum: /2");
            run.Do("click UISkill.SkillLvUp_OnClick sprite_LvUp");
            Assert.Equal("01001B1201", run.WaitReceived(8, 15));
            run.WaitFor("label_Message: 裂地斬 升級成功");
            run.WaitFor("Label_WarriorExtraSkillLv[0]: Lv.2");
            Assert.DoesNotContain("Label_ExtraSkillEquiptButton", run.Screen);
            // The hot key's skill, taken off (8 14: from a hot key, warrior 1, key 1, 4635 at level 2).
            run.Do("click UISkill.WarriorExtraSkillHotKey_OnClick tab3/warriorExtraSkillTrigger0");
            run.WaitFor("Label_ExtraSkillEquiptButton: 卸下");
            run.Do(equip);
            Assert.Equal("020100011B1202", run.WaitReceived(8, 14));
            run.WaitFor("Label_WarriorExtraSkillHint[0]: 技能欄一");
            // 裂地斬 at level 2, broken down once asked (8 17: 4635, level 2): level 1, with two more copies.
            run.Do("click UISkill.WarriorExtraSkill_OnClick " + bag + "Item0/Sprite_Skill");
            run.WaitFor("Label_ExtraSkillEquiptButton: 裝備");
            run.Do("click UISkill.ExtraSkillBreakDown_OnClick Panel_ExtraSkillHint/HintGroup/sprite_BreakDownButton");
            run.WaitFor("label_Content: 確定要將裂地斬（2級）分解嗎？將得到裂地斬（1級）2個。");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("1B1202", run.WaitReceived(8, 17));
            run.WaitFor("label_Message: 裂地斬分解成功，降為1級");
            run.WaitFor(bag + "Item0/Label_SkillStack: 6");
            // Put on from the bag (8 14: from the bag, warrior 1, key 1, 4635 at level 1).
            run.Do("click UISkill.WarriorExtraSkill_OnClick " + bag + "Item0/Sprite_Skill");
            run.Do(equip);
            Assert.Equal("010100011B1201", run.WaitReceived(8, 14));
            run.WaitFor("Label_WarriorExtraSkill[0]: 裂地斬");
            // Raised at level 1 for two copies of itself (8 15: a bag skill, 4635 at level 1): one of level 2 more.
            run.Do("click UISkill.WarriorExtraSkill_OnClick " + bag + "Item0/Sprite_Skill");
            run.WaitFor("Label_LvUpItem: 技能「裂地斬」");
            run.WaitFor("Label_LvUpItemNum: /2");
            run.Do("click UISkill.SkillLvUp_OnClick sprite_LvUp");
            Assert.Equal("00001B1201", run.WaitReceived(8, 15));
            run.WaitFor("label_Message: 裂地斬 升級成功");
            run.WaitFor(bag + "Item1/Label_SkillStack: 3");
            // The secret kind's bag: 凌波步, whose hint its mask closes.
            run.Do("click UISkill.WarriorExtraSkillTab_OnClick tab3/warriorExtraSkillTabButton1");
            run.WaitFor(bag + "Item0/Sprite_Skill/label_SkillName: 凌波步");
            run.Do("click UISkill.WarriorExtraSkill_OnClick " + bag + "Item0/Sprite_Skill");
            run.WaitFor("Label_ExtraSkillEquiptButton: 裝備");
            run.Do("click UISkill.CloseHint_OnClick Panel_ExtraSkillHint/sprite_Mask");
            Assert.DoesNotContain("Label_ExtraSkillEquiptButton", run.Screen);
        }
    }

    [Fact]
    public void WardrobeTriesOnAFashionAndAHelmIsMadeASuit()
    {
        using (GameRun run = Captain())
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.BagTag_OnClick sprite_BagTag");
            run.Do("click UIWarrior.Wardrobe_OnClick sprite_Wardrobe");
            run.WaitFor("[UIWardrobe]");
            // 錦衣 owned: one fashion piece, the collection's reward (CollectData_C 1: one piece, life +50).
            run.WaitFor("label_TotalClothes: 時裝收藏：1");
            run.WaitFor("label_GetBuff: 生命50");
            run.Do("click UIWardrobe.Item_OnClick " + Item(run, "panel_Bag/scrollController_ShowBag/Page0/", "label_Name", "青衫"));
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.TryOn_OnClick " + Func(run, "試穿"));
            run.WaitFor("item_CashClothes/label_Name: 青衫");
            run.WaitFor("label_GearAbility_Top: 攻擊20");
            // 錦衣, owned, is put on: item 15001, EGear CashClothes 11.
            run.Do("click UIWardrobe.Item_OnClick " + Item(run, "panel_Bag/scrollController_ShowBag/Page0/", "label_Name", "錦衣"));
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.Equip_OnClick " + Func(run, "裝備"));
            Assert.Equal("993A0B", run.WaitReceived(5, 57));
            run.WaitFor("label_ShowCashClothes: 目前時裝：錦衣");
            // Taken off (EGear 11), then 青衫 tried on again: its model (the MODEL bundle's body BODY_21002_slot) is made.
            run.Do("click UIWardrobe.Item_OnClick " + Item(run, "panel_Bag/scrollController_ShowBag/Page0/", "label_Name", "錦衣"));
            run.Do("click UIItemHint.OffEquip_OnClick " + Func(run, "卸下"));
            Assert.Equal("0B", run.WaitReceived(5, 58));
            run.WaitFor("label_ShowCashClothes: 目前時裝：無");
            run.Do("click UIWardrobe.Item_OnClick " + Item(run, "panel_Bag/scrollController_ShowBag/Page0/", "label_Name", "青衫"));
            run.Do("click UIItemHint.TryOn_OnClick " + Func(run, "試穿"));
            run.WaitFor("item_CashClothes/label_Name: 青衫");
            Assert.DoesNotContain("CombineManager", run.Log);
            run.Do("click UIWardrobe.Reward_OnClick tag_ReWard");
            run.WaitFor("scrollController_Reward/Row0/Item/Label_Title: 收集1件時裝");
            run.Do("click UIWardrobe.Close_OnClick sprite_Close");

            // The helm of dress group 1: its suit panel shows the suits it may become, then it becomes the second with
            // the suit stone.
            string helm = Item(run, "panel_Bag/scrollController_Bag/Page0/", "label_Name", "青銅盔");
            run.Do("click UIWarrior.BagItem_OnClick " + helm);
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.MakeSuit_OnClick " + Func(run, "打造套裝"));
            run.Do("click UIItemHint.SuitView_OnClick panel_MakeSuit/sprite_SuitView");
            run.WaitFor("[UISuitView]");
            run.WaitFor("label_suits[1]: 玄鐵套裝");
            run.WaitFor("label_effects[1]: 攻擊20");
            run.WaitFor("label_effects[9]: 內功20");
            run.Do("click UISuitView.Close_OnClick sprite_Close");
            run.Do("click UIWarrior.BagItem_OnClick " + helm);
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.MakeSuit_OnClick " + Func(run, "打造套裝"));
            run.WaitFor("panel_MakeSuit/label_EffectItemNum_Assign: 1/1");
            run.Do("click UIItemHint.AssignMakeSuit_OnClick panel_MakeSuit/sprite_AssignMakeSuit");
            run.WaitFor("[UISuit]");
            run.Do("click UISuit.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UISuit]", run.Screen);
            run.Do("click UIWarrior.BagItem_OnClick " + helm);
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.MakeSuit_OnClick " + Func(run, "打造套裝"));
            run.Do("click UIItemHint.AssignMakeSuit_OnClick panel_MakeSuit/sprite_AssignMakeSuit");
            run.WaitFor("[UISuit]");
            run.Do("click UISuit.MakeSuit_OnClick suitIndexs1");
            run.WaitFor("label_Content: 確定將青銅盔打造成玄鐵套裝嗎？將消耗一個鑄裝石。");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // one stone 31201 of bag 1 slot 13, the helm 63001 of bag 1 slot 12 (npc 0: in the bag), suit 2.
            Assert.Equal("0100E179010D19F6000001000C02", run.WaitReceived(6, 30));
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
