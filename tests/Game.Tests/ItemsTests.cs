using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The bag and its items, improving gear, the composite and the furnace, run as a player runs them from
// the town, on the replies of stubs/GameServer/replies/10-items.txt.
public class ItemsTests
{
    const string Bag = "panel_Bag/scrollController_Bag/Page0/Item";

    // The bag's cell that shows the item of that name (the bag shows its items sorted, not by slot).
    static string Cell(GameRun run, string name)
    {
        Match cell = new Regex(Regex.Escape(Bag) + @"(\d+)/label_Name: " + Regex.Escape(name) + "\n").Match(run.Screen.Replace("\r", ""));
        Assert.True(cell.Success, name + " is not in the bag:\n" + run.Screen);
        return Bag + cell.Groups[1].Value;
    }

    // The item hint's function button that shows that name.
    // Account "smith" (50-login.txt) has a role of level 20 (enhancing needs 11) that wears gem 33001, with a bag of
    // the items these tests need: slot 0 the knife 61003, 1 five 31042, 2 two lucky bags 32001, 3 three energy
    // tonics 32002, 4 the wrist guard 62001 with two sockets, 5 two stones 64001, 6 the purple boots 62002 (level
    // 71), 7 three identify charms 31012, 8 three challenge tonics 31065.
    static GameRun InTownAsSmith()
    {
        return GameRun.InTown(account: "smith");
    }

    static void OpenBag(GameRun run)
    {
        run.Do(GameRun.Menu(EUIFunction.Bag));
        run.WaitFor("[UIWarrior]");
        run.WaitFor(Bag + "0/label_Name");
    }

    [Fact]
    public void TheBagsItemsAreEquippedSoldAndTakenOff()
    {
        using (GameRun run = GameRun.InTown())
        {
            OpenBag(run);
            run.WaitFor("label_Bag: 4/40");
            run.WaitFor(Cell(run, "淬體丹") + "/label_Stack: 5");

            // The knife's hint offers what a bag's gear allows; its mask closes it. Equipping sends 5 55 (bag 1, slot 0,
            // item 61003, warrior 0, npc 0, EGear 6 the weapon, last), and the answer moves it to the weapon slot and,
            // the last change, counts its attack in the 戰力.
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "青鋼刀"));
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            Assert.DoesNotContain("[UIItemHint]", run.Screen);
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "青鋼刀"));
            run.WaitFor("攻擊 20");
            Assert.Contains("panel_Func/Func0: 刪除\n  panel_Func/Func1: 出售\n  panel_Func/Func2: 裝備", run.Screen.Replace("\r", ""));
            run.WaitFor("label_FightPoint: 戰力550");
            run.Do("click UIItemHint.Equip_OnClick " + WarriorsTests.Func(run, "裝備"));
            Assert.Equal("01004BEE000000000601", run.WaitReceived(5, 55));
            run.WaitFor("label_Bag: 3/40");
            run.WaitFor("gearItems5/label_Name: 青鋼刀");
            run.WaitFor("label_FightPoint: 戰力630");

            // Selling two of the five 31042 (price 10) through UICountBox: 5 60 (1 entry: bag 1, slot 1, item, 2).
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "淬體丹"));
            run.Do("click UIItemHint.Sell_OnClick " + WarriorsTests.Func(run, "出售"));
            run.WaitFor("sprite_BG/label_Content: 可獲得金幣：10");
            run.Do("click UICountBox.Add_OnPress sprite_BG/sprite_AddBtn");
            run.WaitFor("sprite_BG/label_Content: 可獲得金幣：20");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("01010142790200", run.WaitReceived(5, 60));
            run.WaitFor("label_Money: 1,020");
            run.WaitFor(Cell(run, "淬體丹") + "/label_Stack: 3");

            // The worn knife's hint offers to take it off (5 56: warrior 0, npc 0, EGear 6, item 61003); it comes
            // back to the bag.
            run.Do("click UIWarrior.Gear_OnClick gearItems5/eventTrigger");
            run.WaitFor("panel_Func/Func2: 卸下");
            run.Do("click UIItemHint.OffEquip_OnClick " + WarriorsTests.Func(run, "卸下"));
            Assert.Equal("00000000064BEE", run.WaitReceived(5, 56));
            run.WaitFor("label_Bag: 4/40");
            Assert.DoesNotContain("gearItems5/label_Name", run.Screen);
        }
    }

    [Fact]
    public void UsingALuckyBagShowsWhatItGaveAndOffersTheBetterHelm()
    {
        using (GameRun run = InTownAsSmith())
        {
            OpenBag(run);

            // An energy tonic is refused while the energy is full (100/100): a message, nothing sent.
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "體力丹"));
            run.WaitFor("panel_Func/Func2: 使用");
            run.Do("click UIItemHint.UseItem_OnClick " + WarriorsTests.Func(run, "使用"));
            run.WaitFor("體力已滿");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("6 31 "));

            // One lucky bag (6 31: last, 1, item 32001, bag 1, slot 2): the server's rewards open UIGetItemBox.
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "如意福袋"));
            run.Do("click UIItemHint.UseItem_OnClick " + WarriorsTests.Func(run, "使用"));
            Assert.Equal("010100017D0102", run.WaitReceived(6, 31));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("label_Name: 鐵盔");
            run.WaitFor("label_Name: 體力丹");
            run.WaitFor(Cell(run, "體力丹") + "/label_Stack: 5");

            // The helm beats the empty head slot: UIQuickEquip offers it, and equipping sends 5 55 for bag 1 slot 9.
            run.Do("click UIGetItemBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("[UIQuickEquip]");
            run.WaitFor("item/label_Name: 鐵盔");
            run.Do("click UIQuickEquip.Equip_OnClick sprite_Equip");
            Assert.Equal("010933F2000000000101", run.WaitReceived(5, 55));
            run.WaitFor("gearItems0/label_Name: 鐵盔");
            Assert.DoesNotContain("[UIQuickEquip]", run.Screen);
        }
    }

    [Fact]
    public void StonesAreSetInAGearsSocketsAndTakenOff()
    {
        using (GameRun run = InTownAsSmith())
        {
            OpenBag(run);
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "玄鐵護腕"));
            run.Do("click UIItemHint.Mosaic_OnClick " + WarriorsTests.Func(run, "鑲孔"));
            run.WaitFor("[UIMosaic]");
            run.WaitFor("mosaicGear/label_Title: 玄鐵護腕");

            // The bag's stone, set in socket 2 of the guard in bag 1 slot 4: 5 54 (stone: bag 1, slot 5, item
            // 64001; gear: bag 1, npc 0, slot 4; socket 2): that socket alone, one stone left.
            run.Do("click UIMosaic.MosaicKind2_OnClick mosaic2/sprite_BG");
            run.Do("click UIMosaic.BagItem_OnClick " + Bag + "0");
            run.WaitFor("panel_Func/Func0: 鑲嵌");
            run.Do("click UIItemHint.Equip_OnClick " + WarriorsTests.Func(run, "鑲嵌"));
            Assert.Equal("010501FA010000000402", run.WaitReceived(5, 54));
            run.WaitFor("mosaic2/label_Title: 赤血石");
            Assert.DoesNotContain("mosaic1/label_Title: 赤血石", run.Screen);
            Assert.DoesNotContain(Bag + "0/label_Stack", run.Screen);
            run.WaitFor(Bag + "0/label_Name: 赤血石");

            // The other stone in socket 1: the answer's gear holds both, and both show at once.
            run.Do("click UIMosaic.MosaicKind1_OnClick mosaic1/sprite_BG");
            run.Do("click UIMosaic.BagItem_OnClick " + Bag + "0");
            run.Do("click UIItemHint.Equip_OnClick " + WarriorsTests.Func(run, "鑲嵌"));
            Assert.Equal("010501FA010000000401", run.WaitReceived(5, 54));
            run.WaitFor("mosaic1/label_Title: 赤血石");
            run.WaitFor("mosaic2/label_Title: 赤血石");
            Assert.DoesNotContain(Bag + "0/label_Name", run.Screen);

            // The set stone's hint takes it off: 5 53 (gear's bag 1, npc 0, slot 4, item 62001, socket 1).
            run.Do("click UIMosaic.GearItem_OnClick mosaic1/item");
            run.WaitFor("卸下");
            run.Do("click UIItemHint.OffEquip_OnClick " + WarriorsTests.Func(run, "卸下"));
            Assert.Equal("010000000431F201", run.WaitReceived(5, 53));
            run.WaitFor(Bag + "0/label_Name: 赤血石");
            Assert.DoesNotContain("mosaic1/label_Title: 赤血石", run.Screen);
            run.WaitFor("mosaic2/label_Title: 赤血石");

            // The help (UITutorial page 76), then the close button, back to the bag.
            run.Do("click UIMosaic.QA_OnClick sprite_QA");
            run.WaitFor("label_Content: 將寶石鑲嵌在裝備的孔上");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");
            run.Do("click UIMosaic.Close_OnClick sprite_Close");
            run.WaitFor("[UIWarrior]");
            Assert.DoesNotContain("[UIMosaic]", run.Screen);
        }
    }

    // A set stone's star (account smith): the stone in the guard's socket 1 (level 1) shows what star 2 takes
    // (ItemEvolutionData_C row 10: 200 and the other 赤血石); 6 35 (the guard 62001, npc 0, bag 1, slot 4, 200, one
    // 赤血石 of bag 1 slot 5, no star stone, socket 1) makes it level 2, which UIResultItem shows beside level 1.
    [Fact]
    public void ASetStonesStarTakesTheOtherStone()
    {
        using (GameRun run = InTownAsSmith())
        {
            OpenBag(run);
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "玄鐵護腕"));
            run.Do("click UIItemHint.Mosaic_OnClick " + WarriorsTests.Func(run, "鑲孔"));
            run.WaitFor("[UIMosaic]");
            run.Do("click UIMosaic.BagItem_OnClick " + Bag + "0");
            run.Do("click UIItemHint.Equip_OnClick " + WarriorsTests.Func(run, "鑲嵌"));
            run.WaitFor("mosaic1/label_Title: 赤血石");
            run.Do("click UIMosaic.GearItem_OnClick mosaic1/item");
            run.Do("click UIItemHint.MosaicLvUp_OnClick " + WarriorsTests.Func(run, "寶石升星"));
            run.WaitFor("panel_EvolutionLvUp/label_Evolution_Item: [5087ff]赤血石[-]");
            run.WaitFor("panel_EvolutionLvUp/label_Evolution_ItemNum: [ebe6d7]1[-]/1");
            run.WaitFor("panel_EvolutionLvUp/label_Evolution_Money: [ebe6d7]1000[-]/200");
            run.Do("click UIItemHint.DoEvolutionLvUp panel_EvolutionLvUp/label_Evolution_Btn");
            Assert.Equal("31F20000010004C80000000101FA01050001000001", run.WaitReceived(6, 35));
            run.WaitFor("hint/label_Detail: [5087ff]攻擊 12[-]");
            run.WaitFor("compareHint/label_Detail: [5087ff]攻擊 11[-]");
            run.WaitFor("mosaic1/label_Detail: [5087ff]攻擊 12[-]");
            run.WaitFor("label_Money: 800");
        }
    }

    // The wardrobe (account captain owns 錦衣): a piece's hint, which the wardrobe keeps reopening until it is closed,
    // closes on its mask; the owned piece is put on (5 57, 30-warriors.txt) and taken off (5 58: EGear 11). Where an
    // item comes from: the wardrobe's 前往 lists the sources of the fashion piece tried on (ItemData_C tip,
    // SourceData_C), and a source leads there.
    [Fact]
    public void TheWardrobePutsAPieceOnAndOffAndListsWhereAPieceComesFrom()
    {
        using (GameRun run = GameRun.InTown(account: "captain"))
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.BagTag_OnClick sprite_BagTag");
            run.Do("click UIWarrior.Wardrobe_OnClick sprite_Wardrobe");
            run.WaitFor("[UIWardrobe]");
            run.Do("click UIWardrobe.Item_OnClick panel_Bag/scrollController_ShowBag/Page0/Item1");
            run.WaitFor("文士的青衫。");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("wait 30");
            Assert.DoesNotContain("[UIItemHint]", run.Screen);

            run.Do("click UIWardrobe.Item_OnClick panel_Bag/scrollController_ShowBag/Page0/Item0");
            run.Do("click UIItemHint.Equip_OnClick " + WarriorsTests.Func(run, "裝備"));
            run.WaitFor("label_ShowCashClothes: 目前時裝：錦衣");
            run.Do("click UIWardrobe.Item_OnClick panel_Bag/scrollController_ShowBag/Page0/Item0");
            run.Do("click UIItemHint.OffEquip_OnClick " + WarriorsTests.Func(run, "卸下"));
            Assert.Equal("0B", run.WaitReceived(5, 58));
            run.WaitFor("label_ShowCashClothes: 目前時裝：無");

            // A fashion weapon tried on lists its attack (its other effects are empty).
            run.Do("click UIWardrobe.CashWeapon_OnClick tag_Weapon");
            run.Do("click UIWardrobe.Item_OnClick panel_Bag/scrollController_ShowBag/Page0/Item0");
            run.Do("click UIItemHint.TryOn_OnClick " + WarriorsTests.Func(run, "試穿"));
            run.WaitFor("item_CashWeapon/label_Name: 玉骨扇");
            run.WaitFor("label_GearAbility_Top: 攻擊20");
            run.Do("click UIWardrobe.CashClothes_OnClick tag_Clothes");

            run.Do("click UIWardrobe.Item_OnClick panel_Bag/scrollController_ShowBag/Page0/Item1");
            run.WaitFor("文士的青衫。");
            run.Do("click UIItemHint.TryOn_OnClick " + WarriorsTests.Func(run, "試穿"));
            run.Do("click UIWardrobe.GearSource_OnClick btn_GearSource");
            string source = "panel_Source/scrollController_Source/Row";
            run.WaitFor(source + "0/Item/Label_Caption: 元寶商店");
            run.WaitFor(source + "1/Item/Label_Caption: 每月登入獎勵");

            run.Do("click UIWardrobe.SourceBtn_OnClick " + source + "0/Item");
            run.WaitFor("[UIStore]");
            run.WaitFor("label_Time: 十顆淬體丹。");
        }
    }

    [Fact]
    public void GearAboveTheLevelCannotBeWornIsConfirmedBeforeASaleAndIsDeleted()
    {
        using (GameRun run = InTownAsSmith())
        {
            OpenBag(run);

            // The purple boots need level 71 (the role is 20): the hint offers no 裝備.
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "龍紋戰靴"));
            run.WaitFor("需要等級：71");
            run.WaitFor("panel_Func/Func1: 出售");
            Assert.DoesNotContain("裝備", run.Screen.Substring(run.Screen.IndexOf("[UIItemHint]")));

            // Selling a purple item asks again; saying no sends nothing.
            run.Do("click UIItemHint.Sell_OnClick " + WarriorsTests.Func(run, "出售"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("這件物品很珍貴，確定要出售嗎？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.Do("wait 10");
            Assert.DoesNotContain("[UICheckBox]", run.Screen);
            Assert.DoesNotContain(run.Received, r => r.StartsWith("5 60 "));

            // Deleting them instead: 5 51 (bag 1, slot 6, item 62002, one); the slot empties.
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "龍紋戰靴"));
            run.Do("click UIItemHint.Delete_OnClick " + WarriorsTests.Func(run, "刪除"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("010632F20100", run.WaitReceived(5, 51));
            run.WaitFor("label_Bag: 8/40");
            Assert.DoesNotContain("龍紋戰靴", run.Screen);
        }
    }

    [Fact]
    public void EnhancingWaitsForLevel11()
    {
        using (GameRun run = GameRun.InTown())
        {
            // At level 1 UIImprove does not offer enhancing, and the enhance tab refuses with a message.
            run.Do("click UIMain.GearScore_OnClick label_Score");
            run.WaitFor("[UIImprove]");
            run.WaitFor("Label_Name: 更換裝備");
            Assert.DoesNotContain("強化裝備", run.Screen);
            // Its help (UITutorial) and its close button.
            run.Do("click UIImprove.Hint_OnClick sprite_Hint");
            run.WaitFor("[UITutorial]");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");
            run.Do("click UIImprove.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIImprove]", run.Screen);
            run.Do("click UIMain.GearScore_OnClick label_Score");
            run.WaitFor("Label_Name: 更換裝備");
            run.Do("click UIImprove.Function_OnClick panel_List/scrollController/Item0/Sprite_BG");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.Tag_OnClick Sprite_EnhanceTag");
            run.Do("click UIWarrior.EnhanceOne_OnClick panel_Enhance/sprite_EnhanceOne");
            run.WaitFor("label_Message: 等級不足，尚未開放");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("6 21 "));
        }
    }

    [Fact]
    public void TheStageMapListsTheGearItsStagesDrop()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.Puzzle));
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.EquipInfo_OnClick sprite_EquipInfo");
            run.WaitFor("[UIDropEquipInfo]");
            // Town 1's stages of levels 1-10 that drop a helm (the first kind): 青石小徑's general drops 鐵盔.
            run.WaitFor("equips0/label_Caption: 頭盔");
            run.WaitFor("distributions0/label_Caption: LV.1~10");
            run.WaitFor("scrollController_SubTags/Item0/item/label_Name: 鐵盔");
            run.WaitFor("scrollController_SubTags/Item0/sprite_Btn/label_Caption: 青石小徑");

            // The wrist guards (the seventh kind) that the same stage drops.
            run.Do("click UIDropEquipInfo.Equip_OnClick equips6");
            run.WaitFor("scrollController_SubTags/Item0/item/label_Name: 玄鐵護腕");
            Assert.DoesNotContain("label_Name: 鐵盔", run.Screen);

            // The gear's item opens its hint; the close button leaves.
            run.Do("click UIDropEquipInfo.Hint_OnClick panel_SubTags/scrollController_SubTags/Item0/item");
            run.WaitFor("[UIItemHint]");
            run.WaitFor("內功 10");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIDropEquipInfo.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIDropEquipInfo]", run.Screen);
        }
    }

    // The stage map of account smith, who has reached towns 1 and 2. A currency reward's card (the stage's 金幣) opens a
    // hint of that currency, which is no item. The drops screen has a tab for each town reached (its Normal stage of
    // puzzle 0); town 2 has no stage that drops a helm, town 1's 青石小徑 does.
    [Fact]
    public void TheStageMapShowsACurrencyRewardAndTheDropsOfEachTownReached()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do(GameRun.Menu(EUIFunction.Puzzle));
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("Item0/Quest/ItemWidget_AchieveReward/label_Name: 金幣");
            run.WaitFor("Item0/Quest/ItemWidget_AchieveReward/label_Stack: 500");
            run.Do("click UIStageStart.Reward_OnClick panel_Stage/scrollController_Stage/Item0/Quest/ItemWidget_AchieveReward/eventTrigger");
            run.WaitFor("hint/label_Direction: 類型： 金幣");
            Assert.DoesNotContain("KeyNotFoundException", run.Log);
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIStageStart.Close_OnClick Sprite_Close");

            run.Do("click UIPuzzle.EquipInfo_OnClick sprite_EquipInfo");
            run.WaitFor("scrollController_Tags/Item0/label_Caption: 新手村");
            run.WaitFor("scrollController_Tags/Item1/label_Caption: 洛陽城");
            run.WaitFor("scrollController_SubTags/Item0/item/label_Name: 鐵盔");
            run.Do("click UIDropEquipInfo.Tag_OnClick panel_Tags/scrollController_Tags/Item1");
            Assert.DoesNotContain("scrollController_SubTags/Item0/item/label_Name", run.Screen);
            run.Do("click UIDropEquipInfo.Tag_OnClick panel_Tags/scrollController_Tags/Item0");
            run.WaitFor("scrollController_SubTags/Item0/sprite_Btn/label_Caption: 青石小徑");
        }
    }

    // The furnace (account smith): the knife, then the wrist guard, smelted into gear splinters; its other buttons.
    [Fact]
    public void TheFurnaceSmeltsTheKnifeAndTheWristGuardIntoGearSplinters()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do(GameRun.Menu(EUIFunction.Furnace));
            run.WaitFor("[UIFurnace]");
            run.WaitFor("Tab0/Label_Caption: 裝備熔煉");
            run.WaitFor("label_HavePrice: 0");

            run.Do("click UIFurnace.BagItem_OnClick " + Cell(run, "青鋼刀"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("label_SellMoney: 可獲得5裝備碎片");

            // Tapped in the sell list, the knife goes back to the bag; chosen again, the sell list is emptied at once.
            run.WaitFor("panel_Sell/ItemWidget/label_Name: 青鋼刀");
            run.Do("click UIFurnace.SellItem_OnClick panel_Sell/ItemWidget");
            run.WaitFor("label_SellMoney: 可獲得0裝備碎片");
            Assert.DoesNotContain("panel_Sell/ItemWidget/label_Name", run.Screen);
            run.Do("click UIFurnace.BagItem_OnClick " + Cell(run, "青鋼刀"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("panel_Sell/ItemWidget/label_Name: 青鋼刀");
            run.Do("click UIFurnace.SellSubmit_OnClick sprite_SellSubmit");
            run.WaitFor("label_SellMoney: 可獲得0裝備碎片");
            Assert.DoesNotContain("panel_Sell/ItemWidget/label_Name", run.Screen);

            // Chosen again, it is smelted: 6 61: gear page (1), 1 entry: bag 1, slot 0, item 61003, 1.
            run.Do("click UIFurnace.BagItem_OnClick " + Cell(run, "青鋼刀"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("label_SellMoney: 可獲得5裝備碎片");
            run.Do("click UIFurnace.BagSell_OnClick sprite_Sell");
            run.WaitFor("[UICheckBox]");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("010101004BEE0100", run.WaitReceived(6, 61));
            run.WaitFor("label_HavePrice: 5");
            Assert.DoesNotContain("label_Name: 青鋼刀", run.Screen);

            // Then the wrist guard of slot 4.
            run.Do("click UIFurnace.BagItem_OnClick " + Cell(run, "玄鐵護腕"));
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.Do("click UIFurnace.BagSell_OnClick sprite_Sell");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("0101010431F20100", run.WaitReceived(6, 61));
            run.WaitFor("label_HavePrice: 10");
            Assert.DoesNotContain("label_Name: 玄鐵護腕", run.Screen);

            // More bag space: its price (5 98) is asked about, then bought (5 90: EUISell 32).
            run.Do("click UIFurnace.BagBuyBag_OnClick sprite_BagBuyBag");
            run.WaitFor("是否花費元寶擴充背包空間？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("2001", run.WaitReceived(5, 90).Substring(0, 4));
            run.WaitFor("背包擴充成功");

            // The comparison marks go off at once and are asked about before they come back on; the help (UITutorial
            // page 70); the coin shop, where the 10 splinters buy its lucky bag (5 80: goods 372, 1, costKind 15, 10, no
            // items); the close.
            run.Do("click UIFurnace.ShowCompareInfo_OnClick sprite_ShowCompareInfo");
            Assert.DoesNotContain("[UICheckBox]", run.Screen);
            run.Do("click UIFurnace.ShowCompareInfo_OnClick sprite_ShowCompareInfo");
            run.WaitFor("[UICheckBox]");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.Do("click UIFurnace.QA_OnClick sprite_QA");
            run.WaitFor("label_Content: 將不需要的裝備放入熔爐熔煉");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");
            run.Do("click UIFurnace.FurnaceShop_OnClick sprite_FurnaceShop");
            run.WaitFor("label_MyCash: 10");
            run.Do("click UIExchange.Exchange_OnClick panel_MallItem/scrollController_MallItem/Page0/Item/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("740101000F0A000000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 0");
            run.Do("click UIExchange.Close_OnClick sprite_Close");
            run.Do("click UIFurnace.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIFurnace]", run.Screen);
        }
    }

    // The furnace's coin shop (account smith; the gear splinters' exchange page) sells a lucky bag, whose hint shows
    // what it holds. The warriors' page lists 燕北飛's 400 coins (every town entry's; his furnaceValue is 10): one is
    // chosen, taken back, chosen again and smelted (6 61: warriors (3), 1 entry: npc 3, 1); the page's coin shop sells
    // a pass-power potion for the 10 splinters (5 80: goods 373, 1, costKind 17, 10, no items).
    [Fact]
    public void TheFurnaceShopShowsALuckyBagAndAWarriorsCoinIsSmelted()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do(GameRun.Menu(EUIFunction.Furnace));
            run.WaitFor("[UIFurnace]");
            run.Do("click UIFurnace.FurnaceShop_OnClick sprite_FurnaceShop");
            run.WaitFor("Page0/Item/item/label_Name: 如意福袋");
            run.WaitFor("label_Tip: 以裝備碎片兌換珍稀道具。");
            run.Do("click UIExchange.ItemHint_OnClick panel_MallItem/scrollController_MallItem/Page0/Item/item/eventTrigger");
            run.Do("click UIItemHint.LuckyBagView_OnClick " + WarriorsTests.Func(run, "查看"));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("itemWidget/label_Name: 體力丹");
            run.WaitFor("itemWidget(Clone)/label_Name: 鐵盔");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            run.Do("click UIExchange.Close_OnClick sprite_Close");

            run.Do("click UIFurnace.Function_OnClick panel_PageTab/scrollController_PageTab/Tab1/Sprite_TagItem");
            string coins = "panel_Bag/scrollController_Bag/Page0/Item20";
            run.WaitFor(coins + "/label_Stack: 400");
            run.Do("click UIFurnace.BagNpc_OnClick " + coins);
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("label_SellMoney: 可獲得10武將碎片");
            run.Do("click UIFurnace.SellNpc_OnClick panel_Sell/NpcWidget");
            run.WaitFor("label_SellMoney: 可獲得0武將碎片");
            run.Do("click UIFurnace.BagNpc_OnClick " + coins);
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.Do("click UIFurnace.BagSell_OnClick sprite_Sell");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("030103000100", run.WaitReceived(6, 61));
            run.WaitFor("label_HavePrice: 10");
            run.WaitFor(coins + "/label_Stack: 399");
            run.Do("click UIFurnace.FurnaceShop_OnClick sprite_FurnaceShop");
            run.WaitFor("Page0/Item/item/label_Name: 普通傳功丹");
            run.WaitFor("label_MyCash: 10");
            run.Do("click UIExchange.Exchange_OnClick panel_MallItem/scrollController_MallItem/Page0/Item/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("75010100110A000000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 0");
        }
    }

    [Fact]
    public void TheCompositeFusesALuckyBagAndWinsAPieceInAChallenge()
    {
        using (GameRun run = GameRun.InTown())
        {
            // Opening asks the server (6 52), which sends the pieces held (5 72) and opens the screen.
            run.Do(GameRun.Menu(EUIFunction.Composite));
            run.WaitFor("[UIComposite]");
            Assert.Equal("-", run.WaitReceived(6, 52));

            // The composite tag fuses the bag's materials: 2 of 31042 and 100 money make a lucky bag. All at once, asked
            // first: twice, as the five allow (6 60: composite 1, twice, 1 material: 31042 of bag 1 slot 1, 4); then
            // the one left is too few for once.
            run.Do("click UIComposite.Tag_OnClick panel_Tag/mTagScroll/Tag2/Sprite_BG");
            run.WaitFor("mTitleLab: 合成融合");
            run.WaitFor("clipData0/stack: 5/2");
            run.WaitFor("mDemandLab: 1000/100");
            run.Do("click UIComposite.DoAllComposite mComAllObj/sprite_ComAll");
            run.WaitFor("label_Content: 確定要合成2個如意福袋嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("0100020142790101000400", run.WaitReceived(6, 60));
            run.WaitFor("合成成功");
            run.WaitFor("mDemandLab: 800/100");
            run.Do("click UIComposite.DoComposite mCompositeP/sprite_Composite");
            run.WaitFor("label_Message: 材料不足");

            // The items tag makes 體力丹 of pieces. With no peace (0 seconds left) its buy button shows: peace is bought
            // (5 98 for EUISell 75, then 5 90) and the time left shown.
            run.Do("click UIComposite.Tag_OnClick panel_Tag/mTagScroll/Tag1/Sprite_BG");
            run.WaitFor("panel_Item/mItemScroll/Item0/Label_Name: 體力丹");
            run.WaitFor("clipData1/stack: 0");
            run.WaitFor("mFightObj/mTimeLab: 目前沒有免戰保護");
            run.Do("click UIComposite.AddPraceTime mFightObj/mAddFightTimeBtn");
            Assert.Equal("014B", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費元寶購買免戰保護？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("4B0114000000", run.WaitReceived(5, 90));
            run.WaitFor("mFightObj/mTimeLab: 免戰剩餘 ");
            run.Do("click UIComposite.DoComposite mCompositeP/sprite_Composite");
            run.WaitFor("label_Message: 碎片不足，無法合成");

            // The missing piece (64001) is won by challenging npc 1 (6 53 for the material, then 6 51: challenger 1,
            // role 1, once, formation 1); UICompositeFightEnd shows the win.
            run.Do("click UIComposite.Clip_OnClick clipData1/go");
            Assert.Equal("01FA", run.WaitReceived(6, 53));
            run.WaitFor("Role0/Label_Name: 石敢當");
            // Other challengers are asked for again (6 53); the challenge page closes back to the pieces.
            run.Do("click UIComposite.Reset_OnClick mFight/sprite_Reset");
            run.WaitCount("6 53", 2);
            run.Do("click UIComposite.CloseFight_OnClick mFight/sprite_CloseFight");
            Assert.DoesNotContain("Role0/Label_Name", run.Screen);
            run.Do("click UIComposite.Clip_OnClick clipData1/go");
            run.WaitFor("Role0/Label_Name: 石敢當");
            run.Do("click UIComposite.ChallengeRole_OnClick mFight/panel_Challenge/scrollController_Challenge/Role0/Sprite_BG");
            // hero has no challenges left: the fight buys one first (5 98 for EUISell 74, then 5 90).
            run.WaitFor("mFightLab2: 剩餘挑戰次數：0");
            run.Do("click UIComposite.GoFight mFight/sprite_Fight");
            Assert.Equal("014A", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費10元寶購買一次挑戰次數？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("4A010A000000", run.WaitReceived(5, 90));
            run.WaitFor("購買成功，挑戰次數增加了");
            run.WaitFor("mFightLab2: 剩餘挑戰次數：1");
            // Ten at once needs VIP 2 (hero is VIP 1): asked to go and pay, declined, nothing sent.
            run.Do("click UIComposite.GoFightTen mFight/sprite_FightTen");
            run.WaitFor("label_Content: 需要VIP2才能使用，是否前往儲值？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("6 51 "));
            // Once: 石敢當 is not one of the server's NPCs, so fighting him ends the peace, when confirmed.
            run.Do("click UIComposite.GoFight mFight/sprite_Fight");
            run.WaitFor("label_Content: 挑戰其他玩家會中斷你的免戰保護，確定要挑戰嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("01010000000101", run.WaitReceived(6, 51));
            run.WaitFor("[UICompositeFightEnd]");
            run.WaitFor("label_Result: 第1場挑戰勝利");
            run.WaitFor("itemName: 赤血石");

            // Left (10 9), the role is back in the town, where the composite opens again with the piece won counted.
            run.Do("click UICompositeFightEnd.Close_OnClick sprite_BG");
            run.WaitReceived(10, 9);
            run.WaitFor("clipData1/stack: 1");
            Assert.DoesNotContain("[UICompositeFightEnd]", run.Screen);

            // The record (6 50) lists who challenged the role; its page closes back to the pieces.
            run.Do("click UIComposite.Record_OnClick mComposite/sprite_Record");
            run.WaitReceived(6, 50);
            run.WaitFor("Record0/Item/label_Name: 李逍遙");
            run.Do("click UIComposite.CloseRecord_OnClick mRecord/sprite_CloseRecord");
            Assert.DoesNotContain("Record0/Item/label_Name", run.Screen);

            // The product's hint, the help on the pieces, and the screen's close.
            run.Do("click UIComposite.Hint_OnClick endProduct");
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIComposite.Help_OnClick sprite_Help");
            run.WaitFor("label_Content: 挑戰其他玩家或武將奪取碎片");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            // With both pieces held, 體力丹 is made (6 55: composite 2); its pieces are spent and it leaves the list.
            run.Do("click UIComposite.DoComposite mCompositeP/sprite_Composite");
            Assert.Equal("0200", run.WaitReceived(6, 55));
            run.WaitFor("label_Message: 合成成功");
            Assert.DoesNotContain("mItemScroll/Item0/Label_Name", run.Screen);
            run.Do("click UIComposite.CloseUI sprite_Close");
            Assert.DoesNotContain("[UIComposite]", run.Screen);
        }

        // trader (VIP 2, five challenges) fights ten at once, only against one of the server's NPCs: 蒙面刀客 (6 51:
        // challenger 2, role 2, ten times, formation 1), who loses the piece in the third; the result only closes itself.
        using (GameRun run = GameRun.InTown(account: "trader"))
        {
            run.Do(GameRun.Menu(EUIFunction.Composite));
            run.WaitFor("[UIComposite]");
            run.Do("click UIComposite.Tag_OnClick panel_Tag/mTagScroll/Tag1/Sprite_BG");
            run.WaitFor("clipData1/stack: 0");
            run.Do("click UIComposite.Clip_OnClick clipData1/go");
            run.WaitFor("Role1/Label_Name: 蒙面刀客");
            run.Do("click UIComposite.ChallengeRole_OnClick mFight/panel_Challenge/scrollController_Challenge/Role0/Sprite_BG");
            run.Do("click UIComposite.GoFightTen mFight/sprite_FightTen");
            run.WaitFor("label_Message: 十連戰只能挑戰NPC");
            run.Do("click UIComposite.ChallengeRole_OnClick mFight/panel_Challenge/scrollController_Challenge/Role1/Sprite_BG");
            run.Do("click UIComposite.GoFightTen mFight/sprite_FightTen");
            Assert.Equal("02020000000201", run.WaitReceived(6, 51));
            run.WaitFor("label_Result: 第3場挑戰勝利");
            run.Do("click UICompositeFightEnd.Close_OnClick sprite_BG");
            run.Do("click UIComposite.CloseFight_OnClick mFight/sprite_CloseFight");
            run.WaitFor("clipData1/stack: 1");
            Assert.DoesNotContain("[UICompositeFightEnd]", run.Screen);
        }
    }

    [Fact]
    public void ChallengeTonicsAreOfferedAndUsedToAddChallenges()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do(GameRun.Menu(EUIFunction.Composite));
            run.WaitFor("[UIComposite]");

            // Adding challenges offers the bag's challenge tonics (UIUseItemBox); using one sends 6 31 (last, 1,
            // item 31065, bag 1, slot 8) and the server raises the challenges left to 10.
            run.Do("click UIComposite.AddFightCount mFightObj/sprite_AddFightCount");
            run.WaitFor("[UIUseItemBox]");
            run.Do("click UIUseItemBox.Close_OnClick closeCorner");
            Assert.DoesNotContain("[UIUseItemBox]", run.Screen);
            run.Do("click UIComposite.AddFightCount mFightObj/sprite_AddFightCount");
            run.WaitFor("itemWidget/label_Name: 挑戰令");
            run.WaitFor("itemWidget/label_Stack: 3");
            run.Do("click UIUseItemBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("01010059790108", run.WaitReceived(6, 31));
            run.WaitFor("itemWidget/label_Stack: 2");
            run.WaitFor("mFightLab2: 剩餘挑戰次數：10");

            // The other two at once (UICountBox starts at all): 6 31 with the two tonics of slot 8 taken; none are
            // left, and the box closes.
            run.Do("click UIUseItemBox.LotUse_OnClick lotUseBtn");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("01020059790108015979010802", run.WaitReceived(6, 31));
            run.WaitFor("mFightLab2: 剩餘挑戰次數：20");
            Assert.DoesNotContain("[UIUseItemBox]", run.Screen);
        }

        // founder's tonics lie in two slots (4: two, 5: three). Four of the five at once: each slot is asked for only what
        // it gives of the four, 6 31 for two of slot 4, then two of slot 5.
        using (GameRun run = GameRun.InTown(account: "founder"))
        {
            run.Menu("合成");
            run.WaitFor("[UIComposite]");
            run.Do("click UIComposite.AddFightCount mFightObj/sprite_AddFightCount");
            run.WaitFor("[UIUseItemBox]");
            run.Do("click UIUseItemBox.LotUse_OnClick lotUseBtn");
            run.Do("click UICountBox.Dec_OnPress sprite_BG/sprite_DecBtn");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitCount("6 31", 2);
            string[] uses = run.Received.Where(r => r.StartsWith("6 31 ")).ToArray();
            Assert.StartsWith("6 31 01020059790104", uses[0]);
            Assert.StartsWith("6 31 01020059790105", uses[1]);
        }
    }

    [Fact]
    public void AStarOnTheWristGuardShowsItBeforeAndAfter()
    {
        using (GameRun run = InTownAsSmith())
        {
            OpenBag(run);
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "玄鐵護腕"));
            // The value change panel: a value is chosen; its close button leaves it.
            run.Do("click UIItemHint.EvolutionChangeValue_OnClick " + WarriorsTests.Func(run, "洗練"));
            run.WaitFor("label_EvolutionChangeValue_ItemName: ");
            run.Do("click UIItemHint.EvolutionChangeChoose_OnClick panel_EvolutionChangeValue/btn_EvolutionChangeValue0");
            run.Do("click UIItemHint.CloseEvolutionChangeValue_OnClick panel_EvolutionChangeValue/sprite_Close");
            Assert.DoesNotContain("label_EvolutionChangeValue_", run.Screen);
            run.Do("click UIItemHint.Evolution_OnClick " + WarriorsTests.Func(run, "升星"));
            run.WaitFor("panel_EvolutionLvUp/label_Evolution_Money: [ebe6d7]1000[-]/50");
            run.WaitFor("panel_EvolutionLvUp/label_Evolution_Rate: 成功率：100%");
            Assert.DoesNotContain("panel_Func/", run.Screen);

            // Left, the panel takes its labels with it and the functions come back.
            run.Do("click UIItemHint.CloseEvolution_OnClick panel_EvolutionLvUp/sprite_Close");
            run.WaitFor("panel_Func/Func0: ");
            Assert.DoesNotContain("label_Evolution_", run.Screen);
            run.Do("click UIItemHint.Evolution_OnClick " + WarriorsTests.Func(run, "升星"));

            // 6 27: item 62001, npc 0, bag 1, slot 4, 50 money, no materials, no stone; star 1 makes it 10% stronger.
            run.Do("click UIItemHint.DoEvolutionLvUp panel_EvolutionLvUp/label_Evolution_Btn");
            Assert.Equal("31F20000010004320000000000", run.WaitReceived(6, 27));
            run.WaitFor("[UIResultItem]");
            run.WaitFor("compareHint/label_Detail: 內功 10");
            run.WaitFor("hint/label_Detail: 內功 11");
            run.WaitFor("label_Money: 950");

            // Again, from the result: star 2 for 100 makes it 20% stronger.
            run.Do("click UIResultItem.EvolutionLvUp_OnClick btn_EvolutionLvUpAgain");
            Assert.Equal("31F20000010004640000000000", run.WaitReceived(6, 27));
            run.WaitFor("hint/label_Detail: 內功 12");
            run.WaitFor("compareHint/label_Detail: 內功 11");
            run.WaitFor("label_Money: 850");
        }
    }

    // Account artisan (10-items.txt): what improving a gear does last, on its 12-star gold boots (level 91) and its 12-star
    // stone. The value change (洗練: ChangeNeedData_C row 1, 100 money and a 淬體丹) raises the chosen value, life 120 to 135,
    // and again from the result to 150, the highest. A rewash of a special effect takes a charm (31014 the first line,
    // 31120 the second, whose lock costs 50 cash when confirmed). 轉換 (row 2, 500 money and two 淬體丹) makes the boots
    // 天龍戰靴, with a third value, and the stone the next rank.
    [Fact]
    public void TheTwelveStarBootsChangeAValueRewashTheirEffectsAndTransformAsTheStoneDoes()
    {
        using (GameRun run = GameRun.InTown(account: "artisan"))
        {
            OpenBag(run);
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "玄龍戰靴(金)"));
            run.Do("click UIItemHint.EvolutionChangeValue_OnClick " + WarriorsTests.Func(run, "洗練"));
            run.Do("click UIItemHint.EvolutionChangeChoose_OnClick panel_EvolutionChangeValue/btn_EvolutionChangeValue0");
            run.WaitFor("label_EvolutionChangeValue_Num: [ebe6d7]5000[-]/100");
            // 6 26: item 62013, npc 0, bag 1, slot 0, 100 money, no cash, value 1, no lock, 淬體丹 of bag 1 slot 1.
            run.Do("click UIItemHint.DoEvolutionChangeValue panel_EvolutionChangeValue/sprite_Do");
            Assert.Equal("3DF20000010000640000000000000001000142790101000100", run.WaitReceived(6, 26));
            run.WaitFor("[UIResultItem]");
            run.WaitFor("[5087ff]生命 135[-]");
            run.Do("click UIResultItem.EvolutionChangeValue_OnClick btn_EvolutionChangeValueAgain");
            Assert.Equal("3DF20000010000640000000000000001000142790101000100", run.WaitReceived(6, 26));
            run.WaitFor("生命 150[eb8c2d] (MAX)");
            run.WaitFor("label_Money: 4800");
            run.Do("click UIResultItem.Close_OnClick sprite_Close");

            // The first line with a 31014 of bag 1 slot 2 (6 29: no lock, line 0): Metal life 120 becomes Water defence 25;
            // the result closes back to the identify panel.
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "玄龍戰靴(金)"));
            run.Do("click UIItemHint.Identify_OnClick " + WarriorsTests.Func(run, "鑑定"));
            run.WaitFor("panel_Identify/label_EffectItemNum: 2/1");
            run.Do("click UIItemHint.Effect_OnClick panel_Identify/sprite_Effect");
            Assert.Equal("0100267901023DF200000100000000", run.WaitReceived(6, 29));
            run.WaitFor("hint/label_Name: 玄龍戰靴(水)");
            run.Do("click UIResultItem.Close_OnClick sprite_Close");
            run.WaitFor("panel_Identify/label_EffectItemNum: 1/1");
            // The second line, locked (asked first), with the 31120 of slot 3 (6 29: lock, line 1): defence 15 becomes 18.
            run.Do("click UIItemHint.EffectLock2_OnClick panel_Identify/toggle_Lock2");
            run.WaitFor("label_Title: 鎖定特技需花費50元寶");
            run.WaitFor("label_Content: 鎖定五行屬性後");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.Do("click UIItemHint.Effect_OnClick panel_Identify/sprite_Effect2/sprite_BG");
            Assert.Equal("0100907901033DF200000100000101", run.WaitReceived(6, 29));
            run.WaitFor("[969696]防禦 18[-]");
            run.WaitFor("label_Cash: 50");
            run.Do("click UIResultItem.Close_OnClick sprite_Close");
            run.Do("click UIItemHint.CloseIdentify_OnClick panel_Identify/sprite_Close");

            // 轉換 shows what the boots become and cost; 6 28: item 62013, npc 0, bag 1, slot 0, 500 money, no cash, two
            // 淬體丹 of slot 1.
            run.Do("click UIItemHint.EvolutionTransform_OnClick " + WarriorsTests.Func(run, "轉換"));
            run.WaitFor("label_EvolutionTransform_TitleNote: 將[dcb42d]玄龍戰靴[-]轉換為[dcb42d]天龍戰靴[-]");
            run.WaitFor("[5087ff]攻擊 20~30[-]");
            run.WaitFor("label_EvolutionTransform_Num: [ebe6d7]4800[-]/500");
            run.Do("click UIItemHint.DoEvolutionTransform panel_EvolutionTransform/sprite_Do");
            Assert.Equal("3DF20000010000F4010000000000000142790101000200", run.WaitReceived(6, 28));
            run.WaitFor("hint/label_Name: 天龍戰靴(水)");
            run.WaitFor("[5087ff]攻擊 20[-]");
            run.Do("click UIResultItem.Close_OnClick sprite_Close");

            // The stone's 寶石轉換 (6 36: item 64003, npc 0, bag 1, slot 4, 500 money, no cash, two 淬體丹, socket 0).
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "烈焰石"));
            run.Do("click UIItemHint.MosaicTransform_OnClick " + WarriorsTests.Func(run, "寶石轉換"));
            run.WaitFor("label_EvolutionTransform_TitleNote: 將[5087ff]烈焰石[-]從一階轉換為二階");
            run.Do("click UIItemHint.DoEvolutionTransform panel_EvolutionTransform/sprite_Do");
            Assert.Equal("03FA0000010004F401000000000000014279010100020000", run.WaitReceived(6, 36));
            run.WaitFor("hint/label_Name: 烈焰晶");
            run.Do("click UIResultItem.Close_OnClick sprite_Close");
            run.WaitFor("label_Name: 烈焰晶");
            Assert.DoesNotContain("[UIResultItem]", run.Screen);
        }
    }

    // The normal suit (account captain's helm 青銅盔 and suit stone): 6 30 with suit 0, the one the server picks (the
    // stone 31201 of bag 1 slot 13, the helm of bag 1 slot 12, npc 0), answered with suit 1 and end flag 0: UIResultItem
    // offers to make it again, which, the stone spent, offers the dungeon where more are found.
    [Fact]
    public void TheNormalSuitIsMadeAndOffersToMakeItAgain()
    {
        using (GameRun run = GameRun.InTown(account: "captain"))
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.BagTag_OnClick sprite_BagTag");
            run.WaitFor("label_Name: 青銅盔");
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "青銅盔"));
            run.Do("click UIItemHint.MakeSuit_OnClick " + WarriorsTests.Func(run, "打造套裝"));
            run.WaitFor("panel_MakeSuit/label_ElementItemNum_Normal: 1/1");
            run.Do("click UIItemHint.NormalMakeSuit_OnClick panel_MakeSuit/sprite_NormalMakeSuit");
            Assert.Equal("0100E179010D19F6000001000C00", run.WaitReceived(6, 30));
            run.WaitFor("[UIResultItem]");
            run.WaitFor("---青銅套裝(0/2)---");
            run.Do("click UIResultItem.MakeSuitAgain_OnClick btn_MakeSuitAgain");
            run.WaitFor("label_Content: 缺少鑄裝石，可在80級的副本中取得，是否前往副本？");
            Assert.Equal(1, run.Count("6 30"));
        }
    }

    [Fact]
    public void ImprovingLeadsToEnhancingTheWeaponOnceAndTenTimes()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do("click UIMain.GearScore_OnClick label_Score");
            run.WaitFor("[UIImprove]");
            Match enhance = new Regex(@"scrollController/Item(\d+)/Label_Name: 強化裝備").Match(run.Screen);
            Assert.True(enhance.Success, run.Screen);
            run.Do("click UIImprove.Function_OnClick panel_List/scrollController/Item" + enhance.Groups[1].Value + "/Sprite_BG");
            run.WaitFor("[UIWarrior]");
            run.WaitFor("label_RequireMoneyNumber: 1000/10");

            // Once, the weapon slot (6 21: mode 1, npc 0, warrior 0, EGear 6, no materials): level 1 for 10.
            run.Do("click UIWarrior.EnhanceOne_OnClick panel_Enhance/sprite_EnhanceOne");
            Assert.Equal("01000000000600", run.WaitReceived(6, 21));
            run.WaitFor("label_Action: 強化成功");
            run.WaitFor("label_RequireMoneyNumber: 990/20");

            // Ten times (the role is VIP 1; VipData_C flag 11): mode 2; the server
            // managed three levels for 10, 20 and 30, which UIEnhanceResult lists.
            run.Do("click UIWarrior.EnhanceTen_OnClick panel_Enhance/sprite_EnhanceTen");
            Assert.Equal("02000000000600", run.WaitReceived(6, 21));
            run.WaitFor("[UIEnhanceResult]");
            run.WaitFor("Item0/label_Caption: 第1次");
            run.WaitFor("Item2/label_Caption: 第3次");
            run.WaitFor("Item2/label_Level2: 3");
            run.WaitFor("Item2/label_Need2: 30");
            run.WaitFor("label_Money: 940");
            run.Do("click UIEnhanceResult.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIEnhanceResult]", run.Screen);
        }
    }

    [Fact]
    public void TheGemEffectListsTheWornGems()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.GemTag_OnClick sprite_GemTag");
            run.Do("click UIWarrior.GemEffect_OnClick panel_Gem/sprite_GemEffect");
            run.WaitFor("[UIGemEffect]");
            run.WaitFor("label_Description: 攻擊 20");
            run.Do("click UIGemEffect.Submit_OnClick sprite_Submit");
            Assert.DoesNotContain("[UIGemEffect]", run.Screen);
        }
    }

    // A gem of the gem bag above level 1 levels up (account artisan: four blue gems 33013 of level 3; GemData_C: three and
    // 100 money make a 33014). 6 23: gem 33013, npc 0, the body gem bag 1, its index 13, 100 money, the three gems; the
    // panel goes on with the new gem, whose next level asks for three of it (one held: not sent). The gem bag lists the
    // gems by level: its three 33019 (level 9) make the last level, 33020 (lvPicture 3010), which ends the panel.
    [Fact]
    public void AGemOfTheGemBagLevelsUp()
    {
        using (GameRun run = GameRun.InTown(account: "artisan"))
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.GemTag_OnClick sprite_GemTag");
            run.WaitFor(Bag + "0/label_Stack: 4");
            run.Do("click UIWarrior.BagItem_OnClick " + Bag + "0");
            run.Do("click UIItemHint.GemLevelUp_OnClick " + WarriorsTests.Func(run, "升級"));
            run.WaitFor("panel_GemLvUp/lable_Gem: 4/3");
            run.WaitFor("panel_GemLvUp/lable_Effect1: 防禦 40");
            run.Do("click UIItemHint.GemLvUp_OnClick panel_GemLvUp/sprite_GemLvUp");
            Assert.Equal("F580000001000D006400000001F580010D000300", run.WaitReceived(6, 23));
            run.WaitFor("label_Message: 寶石升級成功");
            run.WaitFor("panel_GemLvUp/label_LevelUpCaption: 繼續升級");
            run.WaitFor("panel_GemLvUp/lable_Gem: [e65555]1[-]/3");
            run.WaitFor("panel_GemLvUp/lable_Money: 4900/200");
            run.WaitFor("panel_GemLvUp/lable_Effect1: 防禦 50");
            run.Do("click UIItemHint.GemLvUp_OnClick panel_GemLvUp/sprite_GemLvUp");
            run.WaitFor("label_Message: 藍寶石不足");
            Assert.Equal(1, run.Count("6 23"));
            run.Do("click UIItemHint.CloseGemLevelUp_OnClick panel_GemLvUp/sprite_Close");
            run.WaitFor("panel_Func/Func0: ");
            Assert.DoesNotContain("panel_GemLvUp/", run.Screen);

            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.WaitFor(Bag + "2/label_Stack: 3");
            run.Do("click UIWarrior.BagItem_OnClick " + Bag + "2");
            run.Do("click UIItemHint.GemLevelUp_OnClick " + WarriorsTests.Func(run, "升級"));
            run.WaitFor("panel_GemLvUp/lable_Money: 4900/700");
            run.WaitFor("panel_GemLvUp/lable_Effect1: 防禦 100");
            run.Do("click UIItemHint.GemLvUp_OnClick panel_GemLvUp/sprite_GemLvUp");
            Assert.Equal("FB80000001001300BC02000001FB800113000300", run.WaitReceived(6, 23));
            run.WaitFor("label_Money: 4200");
            ActivitiesBTests.WaitGone(run, "panel_GemLvUp/");
            run.WaitFor("panel_Func/Func0: ");
        }
    }

    // A gem of the gem bag above level 1 is dismantled (account artisan's 33013, level 3, whose id + 1000 is an item): the
    // panel shows DismantleGemData_C's row of level 3 (two gems, two upgrade props 31300, 20 cash); 5 79 sends the gem's
    // id, and the answer leaves three of it and gives two of level 2 and the props for the cash.
    [Fact]
    public void AGemOfTheGemBagIsDismantled()
    {
        using (GameRun run = GameRun.InTown(account: "artisan"))
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.GemTag_OnClick sprite_GemTag");
            run.WaitFor(Bag + "0/label_Stack: 4");
            run.Do("click UIWarrior.BagItem_OnClick " + Bag + "0");
            run.Do("click UIItemHint.DismantleGem_OnClick " + WarriorsTests.Func(run, "拆解"));
            run.WaitFor("label_DismantleGem_Detail_Title: 拆解三級[3caa46]藍寶石[-]");
            run.WaitFor("label_DismantleGem_Detail_GetGem: 寶石：藍寶石\n");
            run.WaitFor("label_DismantleGem_Detail_GetGemNum: ×2");
            run.WaitFor("label_DismantleGem_Detail_GetUpgradeProps: 寶石精華");
            run.WaitFor("label_DismantleGem_Detail_GetUpgradePropsNum: ×2");
            run.WaitFor("label_DismantleGem_Note_NeedCash: 拆解需花費20元寶");
            run.Do("click UIItemHint.DismantleGemBtn_OnClick panel_GemDismantle/sprite_Dismantle");
            Assert.Equal("F580", run.WaitReceived(5, 79));
            run.WaitFor("label_Chat: 獲得[url=Item]寶石精華[/url]×2");
            run.WaitFor(Bag + "0/label_Stack: 2");
            run.WaitFor(Bag + "1/label_Stack: 3");
            run.WaitFor("label_Cash: 80");
            Assert.DoesNotContain("[UIWaiting]", run.Screen);
        }
    }

    // The worn gem's hint (account smith's 紅寶石): 鑲嵌 sets it again where it is (5 65: gem 1, item 33001, npc 0, the
    // role, slot 1); 卸下 (5 66: the role, npc 0, slot 1, gem 1) puts it in the gem bag, whose 紅寶石 is set again. The
    // second slot opens at level 25 (Item.Limit_GemPositions): the role, at 20, is told so.
    [Fact]
    public void TheWornGemIsTakenOffAndSetFromTheGemBag()
    {
        using (GameRun run = InTownAsSmith())
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.GemTag_OnClick sprite_GemTag");
            run.Do("click UIWarrior.Gem_OnClick gemItems0/eventTrigger");
            run.Do("click UIItemHint.EquipGem_OnClick " + WarriorsTests.Func(run, "鑲嵌"));
            Assert.Equal("0100E9800000000001", run.WaitReceived(5, 65));
            ActivitiesBTests.WaitGone(run, "[UIWaiting]");

            run.Do("click UIWarrior.Gem_OnClick gemItems0/eventTrigger");
            run.Do("click UIItemHint.OffGem_OnClick " + WarriorsTests.Func(run, "卸下"));
            Assert.Equal("00000000010100", run.WaitReceived(5, 66));
            run.WaitFor("gemPostions0/label_Caption: 頭部");
            run.WaitFor("label_FightPoint: 戰力550");
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "紅寶石"));
            run.Do("click UIItemHint.EquipGem_OnClick " + WarriorsTests.Func(run, "鑲嵌"));
            Assert.Equal("0100E9800000000001", run.WaitReceived(5, 65));
            run.WaitFor("gemItems0/label_Name: 紅寶石");
            run.WaitFor("label_FightPoint: 戰力630");
            Assert.DoesNotContain(Bag + "0/label_Name", run.Screen);
            run.Do("click UIWarrior.SelectGemIndex_OnClick gemPostions1");
            run.WaitFor("label_Message: 等級不足，尚未開放");
        }
    }

    // UIAppraiser, opened by walking to the appraiser in the town (12-triggers.txt): it lists only the bag's
    // purple or gold gear of level 71 and up that is not identified yet (the boots; not the white knife or the blue
    // wrist guard), and counts the identify charms. Identifying sends 6 29; the server's answer gives the boots an
    // element and a special effect, which UIResultItem shows beside the boots as they were. Back on the list the
    // boots are gone and a charm is used.
    [Fact]
    public void TheAppraiserIdentifiesThePurpleBootsWithACharm()
    {
        const string Cells = "panel_BagItem/bagitem_scrollview/scrollController_BagItem/Item";
        using (GameRun run = InTownAsSmith())
        {
            run.Do("click UIMain.Function_OnClick Top/Grid/Item0/Sprite_BG");
            run.Do("click UIPortal.Town_OnClick scrollView/Grid/Item0/Sprite_BG");
            run.WaitFor("[UIAppraiser]");
            run.WaitFor(Cells + "0/label_Caption: 龍紋戰靴");
            Assert.DoesNotContain(Cells + "1/", run.Screen);
            Assert.DoesNotContain("Label_LimitCaption", run.Screen);
            run.WaitFor("label_ItemNum: 3/1");

            // A cell's item shows the gear's hint. Chosen, the boots show what identifying them can give
            // (FiveElements_C's row of the boots); Ok goes back to the list.
            run.Do("click UIAppraiser.Hint_OnClick " + Cells + "0/item");
            run.WaitFor("需要等級：71");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIAppraiser.ChoiceItem_OnClick " + Cells + "0/sprite_BG");
            run.WaitFor("生命 100 ~ 150和防禦 20 ~ 30");
            run.Do("click UIAppraiser.Ok_OnClick panel_Identify/sprite_Ok");
            run.WaitFor(Cells + "0/label_Caption: 龍紋戰靴");
            run.Do("click UIAppraiser.ChoiceItem_OnClick " + Cells + "0/sprite_BG");

            // 6 29: one charm 31012 of bag 1 slot 7 on the boots 62002 of bag 1 slot 6.
            run.Do("click UIAppraiser.Identify_OnClick panel_Identify/sprite_Identify");
            Assert.Equal("01002479010732F200000100060000", run.WaitReceived(6, 29));
            run.WaitFor("[UIResultItem]");
            string screen = run.Screen.Replace("\r", "");
            Assert.Contains("hint/label_Name: 龍紋戰靴(金)\n", screen);
            Assert.Contains("特技一：需搭配 武器 (水)[-]\n    [969696]生命 120[-]", screen);
            Assert.Contains("compareHint/label_Name: 龍紋戰靴\n", screen);

            run.Do("click UIResultItem.Close_OnClick sprite_Close");
            run.WaitFor("Label_LimitCaption: 沒有可鑑定的裝備");
            Assert.DoesNotContain(Cells + "0/", run.Screen);
            run.WaitFor("label_ItemNum: 2/1");

            // In the bag, the identified boots offer 鑑定 again: its panel wants the element stone (31013), which the
            // bag lacks; the panel closes back to the functions.
            run.Do("click UIAppraiser.Close_OnClick sprite_Close");
            OpenBag(run);
            run.Do("click UIWarrior.BagItem_OnClick " + Cell(run, "龍紋戰靴(金)"));
            run.Do("click UIItemHint.Identify_OnClick " + WarriorsTests.Func(run, "鑑定"));
            run.WaitFor("panel_Identify/label_ElementItemNum: 0/1");
            run.Do("click UIItemHint.Element_OnClick panel_Identify/sprite_IdentifyElement");
            run.WaitFor("label_Message: 重鑑五行所需的道具不足");
            Assert.Equal(1, run.Count("6 29"));
            run.Do("click UIItemHint.CloseIdentify_OnClick panel_Identify/sprite_Close");
            run.WaitFor("panel_Func/Func0: ");
            Assert.DoesNotContain("panel_Identify/", run.Screen);
        }
    }
}
