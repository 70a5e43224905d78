using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The store, VIP and paying, the exchange, the market and the rewards, run as a player runs them from the
// town, on the replies of stubs/GameServer/replies/15-shops.txt.
public class ShopsTests
{
    const string Goods = "panel_MallItem/scrollController_MallItem/Page0/Item";

    // The reply files changed for a role that has been playing a while: its town entry (50-login.txt) brings
    // the role's login days (kind 5: logged in 2 days, day 1's reward taken) and its achievements (kind 11:
    // progress PlayerLv 1, which reaches the limited reward 601). A paying role's login turns open beta on
    // (appFunctionSwitch flag 3: the payment pages); a role past the tutorial has common flag 28 (the scratch card
    // comes only then).
    internal static Func<string, string, string> Role(bool paying = false, bool pastTutorial = false)
    {
        return (file, text) =>
        {
            if (file == "50-login.txt")
            {
                if (paying)
                    text = text.Replace("str \"hero\" str \"secret1\" u8 0 date now", "str \"hero\" str \"secret1\" u8 4 date now");
                text = new Regex(@"\n\s*send 2 3 u8 (5|11) [^\n]*").Replace(text, string.Empty);
                text = text.Replace("    send 2 3 u8 0\n",
                    "    send 2 3 u8 5 u32 0 u8 0 u8 2 u8 1 u8 0 u8 0 u8*4 0\n" +
                    "    send 2 3 u8 11 u8 1 u8 1 u8 1 u32 1 u8*125 0 u8*125 0 u8 92 u8 0 u8 0 u8 " + (pastTutorial ? 8 : 0) + " u8*56 0 u8*13 0\n" +
                    "    send 2 3 u8 0\n");
            }
            return text;
        };
    }

    [Fact]
    public void TheStoreSellsForTheRolesMoney()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.Store));
            run.WaitFor("[UIStore]");
            run.WaitFor("Tag0/label_Caption: 金幣商店");
            run.WaitFor("Tag1/label_Caption: 元寶商店");
            run.WaitFor(Goods + "/item/label_Name: 淬體丹");
            run.WaitFor(Goods + "/label_Prece2: 100");
            run.WaitFor("label_Time: 五顆淬體丹，每人限購兩次。\n    （可購買2/2）");
            // The goods tapped: their hint.
            run.Do("click UIStore.ItemHint_OnClick " + Goods + "/item");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");

            // One of goods 1 for 100 money: 5 80 (u16 id, u16 count, u8 money, u32 total, no items); the answer
            // leaves 900.
            run.Do("click UIStore.Buy_OnClick " + Goods + "/sprite_Buy");
            run.WaitFor("sprite_BG/label_Title: 購買數量");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("010001000264000000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyMoney: 900");
            run.WaitFor("label_Money: 900");

            // The limited goods: once bought, the buy record that the server sends leaves one of two.
            run.Do("click UIStore.Buy_OnClick " + Goods + "(Clone)/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("（可購買1/2）");
            run.WaitFor("label_MyMoney: 450");

            // The cash page, on its first sub page (熱銷, its own goods): three of goods 3 cost 150, more than the role's 100
            // cash; nothing is sent.
            run.Do("click UIStore.Tag_OnClick panel_Tags/scrollController_Tags/Tag1");
            run.WaitFor("SubTag1/label_Caption: 禮包");
            run.Do("click UIStore.SubTag_OnClick panel_SubTags/scrollController_SubTags/SubTag1");
            run.WaitFor(Goods + "/label_Time: 一個禮包。");
            run.Do("click UIStore.SubTag_OnClick panel_SubTags/scrollController_SubTags/SubTag0");
            run.WaitFor(Goods + "/label_Time: 十顆淬體丹。");
            int sent = run.Received.Count(r => r.StartsWith("5 80 "));
            run.Do("click UIStore.Buy_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Add_OnPress sprite_BG/sprite_AddBtn");
            run.Do("click UICountBox.Add_OnPress sprite_BG/sprite_AddBtn");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("label_Content: 元寶不足");
            Assert.Equal(sent, run.Received.Count(r => r.StartsWith("5 80 ")));

            // One of them (50 cash): 5 80 with cost kind 1; the answer leaves 50 cash.
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.Do("click UIStore.Buy_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("030001000132000000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 50");

            // The black market is for level 33 up.
            run.Do("click UIStore.Tag_OnClick panel_Tags/scrollController_Tags/Tag2");
            run.WaitFor("label_NoOpen: 需要等級33");
            // The warrior search's top warrior: its price asked (5 98, EUISell 44), 2000 cash confirmed, too much; closed.
            run.Do("click UIStore.Tag_OnClick panel_Tags/scrollController_Tags/Tag3");
            run.WaitFor("object_Warrior/label_TopWarriorPrice: 2000");
            run.Do("click UIStore.TopWarrior_OnClick object_Warrior/sprite_TopWarrior");
            run.WaitReceived("5 98 012C");
            run.WaitFor("label_Content: 花費2000元寶尋訪一次頂級名將？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitFor("label_Content: 元寶不足");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("5 90 "));
            run.Do("click UIStore.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIStore]", run.Screen);
        }
    }

    // shopper (level 35): the black market open, its goods as the server lists them, each bought once (5 80: u16 id,
    // u16 1, u8 cost kind, u32 price, no items) for what it costs; a refresh, confirmed, brings others.
    [Fact]
    public void TheBlackMarketShowsItsGoodsAndRefreshesThem()
    {
        using (GameRun run = GameRun.InTown(account: "shopper"))
        {
            run.Do(GameRun.Menu(EUIFunction.Store));
            run.WaitFor("Tag2/label_Caption: 黑市");
            run.Do("click UIStore.Tag_OnClick panel_Tags/scrollController_Tags/Tag2");
            run.WaitFor(Goods + "/item/label_Name: 淬體丹");
            run.WaitFor(Goods + "/label_Prece2: 1500");
            run.WaitFor(Goods + "(Clone)/item/label_Name: 青鋼刀");
            run.WaitFor("object_Black/label_BlackRefreshPrice: 20");
            run.WaitFor("object_Black/label_BlackLeaveTime: 00:59:");

            // Goods 8 for 1500 money, then the knife (goods 9) for 30 cash, which the quick equip offers: each sold out
            // once bought.
            run.Do("click UIStore.Buy_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("0800010002DC050000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyMoney: 18,500");
            run.WaitFor("二十顆淬體丹。\n    （可購買0/1）");
            run.Do("click UIStore.Buy_OnClick " + Goods + "(Clone)/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("09000100011E000000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 470");
            run.WaitFor("一把青鋼刀。\n    （可購買0/1）");
            run.WaitFor("二十顆淬體丹。\n    （可購買0/1）");
            run.WaitFor("[UIQuickEquip]\n  item/label_Name: 青鋼刀");
            run.Do("click UIQuickEquip.Close_OnClick sprite_Close");

            // Its refresh: the price asked (5 98, EUISell 13), 20 cash confirmed (5 90: u8 13, u8 kind, u32 20).
            run.Do("click UIStore.BlackRefresh_OnClick object_Black/sprite_Refresh");
            run.WaitFor("label_Content: 花費20元寶刷新黑市商品？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("0D0114000000", run.WaitReceived(5, 90));
            run.WaitFor(Goods + "/label_Time: 五個禮包。\n    （可購買1/1）");
            run.WaitFor("object_Black/label_BlackRefreshPrice: 40");
            run.WaitFor("label_MyCash: 450");
            Assert.DoesNotContain(Goods + "(Clone)/item/label_Name: 青鋼刀", run.Screen);

            // The lucky bags (goods 38) for 100 cash.
            run.Do("click UIStore.Buy_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("260001000164000000" + "00", run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 350");
            run.WaitFor("五個禮包。\n    （可購買0/1）");
        }
    }

    [Fact]
    public void VipLevelsShowAndSellTheirGoodsForCash()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.Vip));
            run.WaitFor("label_StoredValue: 再儲值350元寶即可成為VIP2");
            run.WaitFor("Page0/label_VipLv: VIP 1");
            run.WaitFor("Page0/goodsitem/label_Name: 淬體丹");
            run.WaitFor("Page1/label_NotBuy: VIP2可購買");
            // The level's goods tapped: their hint.
            run.Do("click UIVIP.ItemHint_OnClick panel_Vip/scrollController_Vip/Page0/goodsitem");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            // Outside open beta there are no payment pages.
            Assert.DoesNotContain("panel_Prepaid", run.Screen);

            // VIP 1's goods for 50 cash: 2 41 (u8 level, u8 1 buy, i32 price).
            run.Do("click UIVIP.Buy_OnClick panel_Vip/scrollController_Vip/Page0/BuyBtn");
            Assert.Equal("010132000000", run.WaitReceived(2, 41));
            run.WaitFor("label_Message: 購買成功");
            run.WaitFor("label_NowCashCount: 50");
            run.WaitFor("label_Chat: 獲得[url=Item]淬體丹[/url]×1");
            // Its free reward, taken already (2 41 kind 2; the answer u8 3).
            run.Do("click UIVIP.Get_OnClick panel_Vip/scrollController_Vip/Page0/GetBtn");
            run.WaitFor("sprite_BG/label_Title: 操作失敗");
            run.WaitFor("label_Content: 已領取");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");

            // The arrows: to VIP 2's page, where the left arrow shows (hidden on the first page), and back.
            run.Do("click UIVIP.Right_OnClick sprite_R");
            run.Do("click UIVIP.Left_OnClick sprite_L");

            // The market asks for VIP 2.
            run.Do("click UIVIP.Close_OnClick sprite_Close");
            run.Do(GameRun.Menu(EUIFunction.Market));
            run.WaitFor("[UIMarket]");
            run.Do("click UIMarket.Buy_OnClick panel_Buy/sprite_BuyGoods");
            run.WaitFor("label_Content: 需要VIP2才能使用，是否前往儲值？");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("16 7 "));
        }
    }

    [Fact]
    public void PayingThroughTheBillingStandInsIsNotPaid()
    {
        using (GameRun run = GameRun.InTown(change: Role(paying: true)))
        {
            run.Do(GameRun.Menu(EUIFunction.Vip));
            run.WaitFor("[UIVIP]");
            run.Do("click UIVIP.Tag_OnClick tag_Prepaid");
            string package = "panel_Prepaid_MyCard/scrollController_Prepaid_MyCard/Page0/Item";
            run.WaitFor(package + "/payNum: NT$ 150");
            run.WaitFor(package + "/getNum: 300");
            run.WaitFor("label_NowCashCount: 100");

            Func<string, string> kind = r => string.Join(" ", r.Split(' ').Take(2));
            List<string> before = run.Received.Select(kind).ToList();
            run.Do("click UIVIP.MCBuyBtn_OnClick " + package + "/button_Buy");
            run.Do("wait 30");
            Assert.Contains("[CashFlow] buy with MyCard: 300元寶 for 150", run.Log);
            // Nothing is credited and nothing of the purchase reaches the game server (only the town's usual queries).
            run.WaitFor("label_NowCashCount: 100");
            run.WaitFor("label_Cash: 100");
            Assert.All(run.Received.Skip(before.Count), r => Assert.Contains(kind(r), before));

            // The monthly card and the growth fund order their own packages (MCGold_C prePaidKind 1 and 3).
            run.Do("click UIVIP.Tag_OnClick tag_Monthly");
            run.WaitFor("Monthly_Left/label_Caption: NT$ 170");
            run.Do("click UIVIP.Tag_OnClick panel_Monthly/Monthly_Left");
            run.Do("wait 30");
            Assert.Contains("[CashFlow] buy with MyCard: 300元寶 for 170", run.Log);
            run.Do("click UIVIP.Tag_OnClick tag_Pinnacle");
            // The growth fund's stages and the cash that each gives (IAGold_C).
            run.WaitFor("stage0/label_PinnacleComplete_GetNum: 100元寶");
            run.WaitFor("stage6/label_PinnacleComplete_GetNum: 400元寶");
            run.Do("click UIVIP.Tag_OnClick panel_Pinnacle/pinnacle_Left");
            run.Do("wait 30");
            Assert.Contains("[CashFlow] buy with MyCard: 990元寶 for 990", run.Log);

            // The save-point activity (VNewsPageData_C 1), its tab chosen, leads to the packages.
            run.Do("click UIVIP.Tag_OnClick tag_SavePointActivity");
            string tab = "panel_SavePointActivity/panel_Tab/tabActivityController/Item0";
            run.WaitFor(tab + "/Label_ActivityName: 儲值活動");
            run.Do("click UIVIP.PaperTab_OnClick " + tab + "/Sprite_BG");
            run.WaitFor("label_Title: 儲值送好禮");
            run.WaitFor("button_Go/lable_btnText: 前往");
            // Its first tier (300 cash paid in, none yet) and the lucky bag's rewards; one tapped: its hint.
            string tier = "panel_SavePointActivity/panel_Reward/activityRewardController/0/";
            run.WaitFor("lable_TargetMoney: 0 / 300");
            run.WaitFor("lable_LuckyBag: 儲值300元寶禮包");
            run.WaitFor(tier + "ItemWidget_Reward_1/label_Name: 淬體丹");
            run.WaitFor(tier + "ItemWidget_Reward_3/label_Name: 體力丹");
            run.Do("click UIVIP.Reward_OnClick " + tier + "ItemWidget_Reward_1");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            Assert.DoesNotContain("NullReferenceException", run.Log);
            run.Do("click UIVIP.ButtonGo_OnClick panel_SavePointActivity/button_Go");
            run.WaitFor(package + "/payNum: NT$ 150");
            // The save-point tab's texts go with it.
            Assert.DoesNotContain("儲值送好禮", run.Screen);
            Assert.DoesNotContain("lable_TargetMoney", run.Screen);
            run.Do("click UIVIP.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIVIP]", run.Screen);
        }
    }

    [Fact]
    public void TheExchangeTradesItemsForGoods()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.Activity));
            run.WaitFor("[UIActivity]");
            run.Do("click UIActivity.Store_OnClick Store");
            run.Do("click UIActivity.ActivityStor_OnClick sprite_StoreBG/ActivityStore");
            run.WaitFor("[UIExchange]");
            // The prestige page opens at level 17.
            run.WaitFor("label_NoOpen: 等級達到17級開放");

            run.Do("click UIExchange.Tag_OnClick panel_Tags/scrollController_Tags/Tag1");
            run.WaitFor("label_MyCash: 5");
            run.WaitFor(Goods + "/item/label_Name: 青鋼刀");
            run.WaitFor(Goods + "/label_Prece2: 3[img=31042]");

            // Two knives need 6 pills, more than the 5 in the bag: refused, nothing sent.
            run.Do("click UIExchange.Exchange_OnClick " + Goods + "/sprite_Buy");
            run.WaitFor("label_Content: 需要3個淬體丹");
            run.Do("click UICountBox.Add_OnPress sprite_BG/sprite_AddBtn");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            run.WaitFor("label_Message: 淬體丹不足");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("5 80 "));

            // One knife: 5 80 with the pills it is paid with (bag 1 slot 1, item 31042, 3).
            run.Do("click UIExchange.Exchange_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal("0C00010005030000000101014279" + "0300", run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 2");
            run.Do("click UIExchange.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIExchange]", run.Screen);
        }
    }

    [Fact]
    public void TheExchangeEventExchangesWhatIsDue()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.Change));
            run.WaitFor("[UIChange]");
            run.WaitFor("changeController0/limitText: 5/3");
            run.WaitFor("changeController0/lotteryText: 已兌換0/1");
            run.WaitFor("changeController3/limitText: 淬體丹");
            // The event's rewards (ActivityData_C 10011); one tapped: its hint.
            run.WaitFor("itemController_Rewards0/label_Name: 金幣");
            run.WaitFor("itemController_Rewards2/label_Name: 經驗");
            run.Do("click UIChange.Reward_OnClick itemController_Rewards0");
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");

            // Not reached (1 of 3) and used up (1 of 1): refused on the client.
            run.Do("click UIChange.Lottery changeController1");
            run.WaitFor("label_Message: 關卡兌換的條件尚未達成");
            run.Do("click UIChange.Lottery changeController2");
            run.WaitFor("label_Message: 任務兌換的兌換次數已用完");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("20 55 "));

            run.Do("click UIChange.Lottery changeController0");
            Assert.Equal("01", run.WaitReceived(20, 55));
            run.WaitFor("changeController0/lotteryText: 已兌換1/1");

            // The item exchange, confirmed, sends the two pills it takes: 2 stacks (bag 1, slot 8, 31042, 1: the pill
            // just won; bag 1, slot 1, 31042, 1).
            run.Do("click UIChange.Lottery changeController3");
            run.WaitFor("label_Content: 是否花費2個淬體丹兌換？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("04" + "02" + "0108" + "4279" + "0100" + "0101" + "4279" + "0100", run.WaitReceived(20, 55));
            run.WaitFor("changeController3/lotteryText: 已兌換1/2");
            // Its counts asked for again (the plus): answered as they stand.
            run.Do("click UIChange.AddBtn sprite_Add");
            Assert.Equal("-", run.WaitReceived(20, 57));
            ActivitiesBTests.WaitGone(run, "[UIWaiting]");
            run.WaitFor("changeController3/lotteryText: 已兌換1/2");
            // Again: both pills from one stack (bag 1, slot 1, 31042, 2, of the 4 left).
            run.Do("click UIChange.Lottery changeController3");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("04" + "01" + "0101" + "4279" + "0200", run.WaitReceived(20, 55));
            run.WaitFor("changeController3/lotteryText: 已兌換2/2");

            // The warrior coins' exchange (10 of 石敢當's 60), confirmed.
            run.Do("click UIChange.Lottery changeController4");
            run.WaitFor("label_Content: 是否花費10個石敢當碎片兌換？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("05", run.WaitReceived(20, 55));
            run.WaitFor("changeController4/lotteryText: 已兌換1/1");

            // The item that exchange 4 takes and the warrior coins that exchange 5 takes: their hints; the event closed.
            run.Do("click UIChange.ItemHint_OnClick selectItem");
            run.WaitFor("[UIItemHint]");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIChange.WarriorHint_OnClick selectWarriroIcon");
            run.WaitFor("[UIItemHint]");
            run.WaitFor("hint/label_Detail: 集滿名將碎片可招募名將或提升星級。");
            run.Do("click UIChange.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIChange]", run.Screen);
        }
    }

    [Fact]
    public void TheMarketBuysAndListsGoods()
    {
        // trader: VIP 2 and 10000 money, what the market asks of a buyer and a seller.
        using (GameRun run = GameRun.InTown(account: "trader"))
        {
            run.Do(GameRun.Menu(EUIFunction.Market));
            run.WaitFor("[UIMarket]");
            run.WaitFor("panel_Buy/label_Tip: 目前沒有商品");
            // Weapons, then knives: 16 1 for main 1, sub 1, the level band of level 1.
            run.Do("click UIMarket.BuySubTag_OnClick panel_BuyTag/scrollController_BuySubTag/Tag0");
            run.WaitFor("Tag1/label_Caption: 刀");
            run.Do("click UIMarket.BuySubTag_OnClick panel_BuyTag/scrollController_BuySubTag/Tag1");
            Assert.Equal("010101", run.WaitReceived(16, 1));
            string goods = "panel_Buy/scrollController_Buy/Goods0";
            run.WaitFor(goods + "/label_Name: Smith");
            run.WaitFor(goods + "/item/label_Name: 青鋼刀");
            run.WaitFor(goods + "/label_Price: 300");

            // The search keeps the goods whose name holds the text; the level band asks for all of them again.
            run.Do("type UIMarket.panel_Buy/input_Search 鐵盔");
            run.Do("click UIMarket.Search_OnClick panel_Buy/sprite_Search");
            run.WaitFor("panel_Buy/label_Tip: 搜尋：刀查無商品");
            Assert.DoesNotContain(goods, run.Screen);
            run.Do("type UIMarket.panel_Buy/input_Search 青鋼");
            run.Do("click UIMarket.Search_OnClick panel_Buy/sprite_Search");
            run.WaitFor(goods + "/item/label_Name: 青鋼刀");
            run.Do("click UIMarket.BuySubTag_OnClick panel_BuyTag/scrollController_BuySubTag/Tag2");
            run.WaitCount("16 1", 2);
            run.WaitFor(goods + "/label_Name: Smith");

            run.Do("click UIMarket.MarketGoods_OnClick " + goods);
            run.Do("click UIMarket.Buy_OnClick panel_Buy/sprite_BuyGoods");
            Assert.Equal("010101" + "0100" + "4BEE" + "591B0000" + "2C010000", run.WaitReceived(16, 7));
            run.WaitFor("label_Message: 購買成功");
            run.WaitFor("label_Money: 9700");
            run.WaitFor("panel_Buy/label_Tip: 目前沒有商品");
            // The second level band's row asks for the knives of band 2, not the role's own band.
            run.WaitFor("Tag3/label_Caption: 31~60");
            run.Do("click UIMarket.BuySubTag_OnClick panel_BuyTag/scrollController_BuySubTag/Tag3");
            Assert.Equal("010102", run.WaitReceived(16, 1));

            // Selling one pill for 200: 16 5 (u16 item, u8 bag, u16 slot, u8 main 4, u8 sub 2, u8 band 1, u32 price,
            // u16 count).
            run.Do("click UIMarket.SellTag_OnClick sprite_Sell");
            run.Do("click UIMarket.SellSubTag_OnClick panel_SellTag/scrollController_SellSubTag/Line1/Item");
            run.WaitFor("BagItem0/item/label_Name: 淬體丹");
            run.Do("click UIMarket.BagItem_OnClick panel_Sell/scrollController_Bag/BagItem0");
            run.Do("type UIMarket.panel_SellInfo/marketSellInfo/input_Price 200");
            run.Do("click UIMarket.AddGoods_OnClick panel_SellInfo/sprite_AddGoods");
            Assert.Equal("4279" + "01" + "0100" + "040201" + "C8000000" + "0100", run.WaitReceived(16, 5));
            run.WaitFor("label_Message: 上架成功");
            // Its fee, 500, is taken from the money (UIMain's).
            run.WaitFor("label_Money: 9,200");

            run.Do("click UIMarket.SellingTag_OnClick sprite_Selling");
            run.WaitFor("MyGoods0/label_Caption: 淬體丹");
            run.WaitFor("MyGoods0/label_Price: 200");
            run.WaitFor("label_SellingCount: 1/20");

            // Taken down: 16 6 (u8 index 1, u32 item 31042, u32 serial 7101); the pill comes back to the bag.
            run.Do("click UIMarket.MyGoods_OnClick panel_Selling/scrollController_Selling/MyGoods0");
            run.Do("click UIMarket.Remove_OnClick panel_Selling/sprite_Remove");
            Assert.Equal("01" + "42790000" + "BD1B0000", run.WaitReceived(16, 6));
            run.WaitFor("label_Message: 下架成功");
            run.WaitFor("label_SellingCount: 0/20");
            Assert.DoesNotContain("MyGoods0/label_Caption", run.Screen);

            // The bag's items sorted by name (布陣令 before 淬體丹), one's hint; the market closed.
            string bag = "panel_Sell/scrollController_Bag/BagItem";
            run.Do("click UIMarket.SellTag_OnClick sprite_Sell");
            run.Do("click UIMarket.SellSubTag_OnClick panel_SellTag/scrollController_SellSubTag/Line1/Item");
            run.WaitFor(bag + "0/item/label_Name: 淬體丹");
            run.Do("click UIMarket.SellSortName_OnClick panel_Sell/sprite_SortName");
            run.WaitFor(bag + "0/item/label_Name: 布陣令");
            run.WaitFor(bag + "1/item/label_Name: 淬體丹");
            run.Do("click UIMarket.Hint_OnClick " + bag + "1/item");
            run.WaitFor("[UIItemHint]");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIMarket.Close_OnClick sprite_Close");
            Assert.Equal("-", run.WaitReceived(16, 8));
            Assert.DoesNotContain("[UIMarket]", run.Screen);
        }
    }

    // The buy tab's 其他 holds the market's pages (AuctionPageData_C): each asks for 其他's goods (16 1: main 4, sub 2,
    // band 1) and lists those of its group (the item's tip, 200 + the group): 材料 the iron ore, not the pill.
    [Fact]
    public void TheMarketsPagesListTheGoodsOfTheirGroup()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.Market));
            run.WaitFor("Tag3/label_Caption: 其他");
            run.Do("click UIMarket.BuySubTag_OnClick panel_BuyTag/scrollController_BuySubTag/Tag3");
            run.WaitFor("Tag4/label_Caption: 強化石");
            run.WaitFor("Tag5/label_Caption: 材料");
            run.Do("click UIMarket.BuySubTag_OnClick panel_BuyTag/scrollController_BuySubTag/Tag5");
            Assert.Equal("040201", run.WaitReceived(16, 1));
            run.WaitFor("Goods0/item/label_Name: 精鐵礦");
            run.WaitFor("Goods0/label_Name: Smith");
            Assert.DoesNotContain("Goods1/", run.Screen);
        }
    }

}

// The rewards: the daily login, the limited rewards, the god of wealth, the little Mary wheel.
public class ShopsRewardsTests
{
    [Fact]
    public void TheDailyLoginRewardIsClaimedOnce()
    {
        using (GameRun run = GameRun.InTown(change: ShopsTests.Role()))
        {
            run.Do(GameRun.Menu(EUIFunction.LoginAward));
            run.WaitFor("[UILoginAward]");
            string award = "LoginAward/panel_Award/awardController/Award";
            run.WaitFor("tabButton1/tabLabel: 連續登入");
            run.WaitFor(award + "0/ItemWidget_Reward/Label_Name: 第1天");
            run.WaitFor(award + "0/Sprite_MonthGet/Label_Got: 已領取");
            run.WaitFor(award + "1/ItemWidget_Reward/label_ItemName: 淬體丹");
            run.WaitFor(award + "1/Sprite_Light/Label_Light: 領取");
            // Its reward tapped: its hint.
            run.Do("click UILoginAward.Item_OnClick " + award + "1/ItemWidget_Reward");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            // Day 3 is not reached yet.
            Assert.DoesNotContain(award + "2/Sprite_Light", run.Screen);

            // Day 2: 2 30 (u16 DailyLoginReward_C id, u8 1 daily, u8 day).
            int month = DateTime.Now.Month;
            run.Do("click UILoginAward.Award_OnClick " + award + "1/Sprite_Button");
            Assert.Equal(((ushort)(month * 10 + 2)).ToString("X2") + "00" + "0102", run.WaitReceived(2, 30));
            run.WaitFor("label_Message: 領取成功");
            run.WaitFor(award + "1/Sprite_MonthGet/Label_Got: 已領取");
            Assert.DoesNotContain("Sprite_Light/Label_Light", run.Screen);

            // The month's rewards: day 1, missed, bought back for 10 cash (its price asked, 5 98; 5 90: u8 51, u8 kind,
            // u32 10), then claimed (2 30: u16 id 1000 + month x 10 + 1, u8 2 month, u8 day 1).
            run.Do("click UILoginAward.Tab_OnClick tabButtonGrid/tabButton2");
            run.WaitFor("tabButton2/tabLabel: 每月登入獎勵");
            run.WaitFor(award + "0/ItemWidget_Reward/Label_Name: 第1天");
            run.WaitFor(award + "0/Button_ReActive/Price: 10");
            run.Do("click UILoginAward.Award_OnClick " + award + "0/Button_ReActive");
            Assert.Equal("33010A000000", run.WaitReceived(5, 90));
            ushort day1 = (ushort)(1000 + month * 10 + 1);
            Assert.Equal((day1 & 0xFF).ToString("X2") + (day1 >> 8).ToString("X2") + "0201", run.WaitReceived(2, 30));
            run.WaitFor("label_Message: 領取成功");
            run.WaitFor("label_Cash: 90");

            // Its money tree, from the ways to grow stronger (ImproveData_C 4): three free shakes and one for 20 cash.
            run.Do("click UILoginAward.Close_OnClick sprite_Close");
            run.Do("click UIMain.GearScore_OnClick label_Score");
            run.WaitFor("panel_List/scrollController/Item2/Label_Name: 搖錢樹");
            run.Do("click UIImprove.Function_OnClick panel_List/scrollController/Item2/Sprite_BG");
            run.WaitFor("tab4/label_GoldNum: 花費20元寶，獲得金幣：");
            run.WaitFor("tab4/label_freeNum: 3 / 3");
            run.WaitFor("tabButton4/tabLabel: 搖錢樹");
            // The free coin dragged down shakes it (5 90: u8 4, u8 kind, u32 0): 500 money, a free shake used.
            run.Do("drag UILoginAward.tab4/Texture_Free 0 -150");
            Assert.Equal("040100000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Message: 獲得金幣：500");
            run.WaitFor("tab4/label_freeNum: 2 / 3");
            // The cash coin, let go above the claim line (its release, in -390..-454): 20 cash for 1000 money; the next
            // shake costs 40.
            run.Do("drag UILoginAward.tab4/Texture_Money 0 -80");
            Assert.Equal("110114000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Message: 花費20元寶，獲得金幣：1000");
            run.WaitFor("label_Cash: 70");
            run.WaitFor("label_Money: 2,500");
            run.WaitFor("tab4/label_GoldNum: 花費40元寶，獲得金幣：");
            // The free coin let go there again: its release finds it cooling down (ten minutes), and nothing is sent.
            run.Do("drag UILoginAward.tab4/Texture_Free 0 -80");
            run.WaitFor("label_Message: 冷卻中，請稍後再試");
            Assert.Equal(3, run.Count("5 90"));
        }
    }

    [Fact]
    public void TheLittleMaryWheelSpinsForFreeThenForCash()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.LittleMary));
            run.WaitFor("[UILittleMary]");
            run.WaitFor("freeTimeLab: 免費次數：1");
            run.WaitFor("rewardItem1/label_Name: 淬體丹");
            run.WaitFor("rewardItem7/label_Name: 青鋼刀");
            // A prize tapped: its hint.
            run.Do("click UILittleMary.ChooseItem_OnClick rewardItem1");
            run.WaitFor("淬鍊武將體魄的丹藥");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");

            // The free spin: asked (5 98, EUISell 80), bought (5 90: u8 80, u8 kind, u32 price 0), the prize shown.
            run.Do("click UILittleMary.Start_OnClick sprite_Start");
            Assert.Equal("0150", run.WaitReceived(5, 98));
            Assert.Equal("500000000000", run.WaitReceived(5, 90));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("itemWidget/label_Name: 淬體丹");
            run.WaitFor("freeTimeLab: 免費次數：0");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");

            // No free spin left: the paid one (81) asks before spending 50 cash; declined, nothing is bought.
            run.Do("click UILittleMary.Start_OnClick sprite_Start");
            Assert.Equal("0151", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費50元寶轉一次？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            run.Do("wait 10");
            Assert.Single(run.Received, r => r.StartsWith("5 90 "));

            // Asked again and accepted: 5 90 (u8 81, u8 kind, u32 price 50); the knife is won for 50 of the 100 cash.
            run.Do("click UILittleMary.Start_OnClick sprite_Start");
            run.WaitFor("label_Content: 是否花費50元寶轉一次？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("510032000000", run.WaitReceived(5, 90));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("itemWidget/label_Name: 青鋼刀");
            run.WaitFor("label_Cash: 50");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");

            // Ten spins (82) cost 500: asked, confirmed, more than the role's cash; nothing bought.
            run.Do("click UILittleMary.StartTen_OnClick sprite_StartTen");
            Assert.Equal("0152", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費500元寶轉十次？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitFor("label_Content: 元寶不足");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(2, run.Count("5 90"));

            // A play effect from its dialog (22 33, effect 1 for 10 cash), which then bars ten spins; the dialog closes.
            run.Do("click UILittleMary.EffectOpen_OnClick sprite_Effect");
            run.WaitFor("mEffectDig/effectPriceLab0: 花費：10");
            run.Do("click UILittleMary.StartEffect_OnClick mEffectDig/effect1");
            run.WaitFor("label_Content: 是否花費10元寶開啟雙倍獎勵？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("01", run.WaitReceived(22, 33));
            run.WaitFor("label_Message: 已開啟雙倍獎勵");
            run.WaitFor("label_Cash: 40");
            Assert.DoesNotContain("mEffectDig/effectPriceLab0", run.Screen);
            run.Do("click UILittleMary.StartTen_OnClick sprite_StartTen");
            run.WaitFor("label_Message: 使用玩法效果時不能轉十次");
            run.Do("click UILittleMary.EffectOpen_OnClick sprite_Effect");
            run.Do("click UILittleMary.EffectClose_OnClick mEffectDig/sprite_Close");
            Assert.DoesNotContain("mEffectDig/effectPriceLab0", run.Screen);

            // The prizes refreshed, which ends the effect (asked first): the day's free refresh (5 98 and 5 90, EUISell 92),
            // then one for 10 cash (83, asked before paying); each brings twelve other prizes.
            run.Do("click UILittleMary.Refresh_OnClick sprite_Refresh");
            run.WaitFor("label_Content: 刷新獎品後雙倍獎勵將會結束，確定要刷新嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("015C", run.WaitReceived(5, 98));
            Assert.Equal("5C0000000000", run.WaitReceived(5, 90));
            run.WaitFor("rewardItem11/label_Name: 青鋼刀");
            run.WaitFor("label_Message: 雙倍獎勵已結束");
            run.Do("click UILittleMary.Refresh_OnClick sprite_Refresh");
            Assert.Equal("0153", run.WaitReceived(5, 98));
            run.WaitFor("label_Content: 是否花費10元寶刷新獎品？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("53000A000000", run.WaitReceived(5, 90));
            run.WaitFor("label_Cash: 30");

            // The prizes that the wheel may give, the help page; the wheel closed.
            run.Do("click UILittleMary.ViewReward_OnClick sprite_ViewReward");
            run.WaitFor("label_Title: 查看");
            run.WaitFor("itemWidget(Clone)/label_Stack: 3000");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            run.Do("click UILittleMary.Help_OnClick sprite_Help");
            run.WaitFor("[UITutorial]");
            run.WaitFor("小瑪莉每次轉動都能獲得獎勵");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");
            run.Do("click UILittleMary.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UILittleMary]", run.Screen);
        }
    }

    // The wheel's prizes (lucky bag 12376) hold a partner group: the prize list shows its partners (PartnersListData_C
    // group 2, as UILittleMary asks) in its place.
    [Fact]
    public void TheLittleMaryWheelsPrizesShowItsPartners()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.LittleMary));
            run.WaitFor("[UILittleMary]");
            run.Do("click UILittleMary.ViewReward_OnClick sprite_ViewReward");
            run.WaitFor("label_Title: 查看");
            run.WaitFor("label_Name: 柳如煙");
            run.WaitFor("label_Name: 燕北飛");
            Assert.DoesNotContain("label_Name: 石敢當", run.Screen);
        }
    }

    [Fact]
    public void TheGodOfWealthGivesMoneyForCash()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do(GameRun.Menu(EUIFunction.MoneyCome));
            run.WaitFor("tabPage0/label_Play: 拉下金幣：20元寶");
            run.WaitFor("tabPage0/label_Explain: 花費20元寶，最多可得300金幣");
            // The event lasts a week from the role's creation (today): 167 hours and some minutes are left.
            run.WaitFor("label_Hint: 活動剩餘 167:");

            // The coin dragged part way comes back by itself; dragged to the bottom it plays stage 1 (22 21).
            run.Do("drag UIMoneyCome.tabPage0/texture_Money 0 -50");
            run.Do("wait 10");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("22 21 "));
            run.Do("drag UIMoneyCome.tabPage0/texture_Money 0 -100");
            Assert.Equal("01", run.WaitReceived(22, 21));
            run.WaitFor("label_Message: 獲得250金幣");
            run.WaitFor("label_Cash: 80");
            run.WaitFor("tabPage0/label_Play: 拉下金幣：50元寶");
            run.Do("click UIMoneyCome.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UIMoneyCome]", run.Screen);
        }
    }

    [Fact]
    public void ALimitedRewardIsClaimedOnceReached()
    {
        using (GameRun run = GameRun.InTown(change: ShopsTests.Role()))
        {
            // Reaching it at town entry: 17 1 with its id (601).
            Assert.Equal("5902", run.WaitReceived(17, 1));
            run.Do(GameRun.Menu(EUIFunction.LimitReward));
            string row = "panel_Reward/scrollController_Reward/Row0/Item";
            run.WaitFor(row + "/label_Title: 等級1/1");
            run.WaitFor(row + "/reward_Item0/label_Name: 淬體丹");
            run.WaitFor(row + "/btn/label_Caption: 領取");

            run.Do("click UILimitReward.GetReward_OnClick " + row + "/btn");
            Assert.Equal("5902" + "00", run.WaitReceived(17, 2));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor(row + "/label_Complete: 已領取");
            Assert.DoesNotContain(row + "/btn/label_Caption", run.Screen);
            run.WaitFor("label_Money: 1,500");
            run.Do("click UILimitReward.SubTab_OnClick tab_Power");
            run.WaitFor(row + "/label_Title: 戰力0/100000");
            run.Do("click UILimitReward.SubTab_OnClick tab_Lv");
            run.WaitFor(row + "/label_Title: 等級1/1");
            run.Do("click UILimitReward.Close_OnClick sprite_Close");
            Assert.DoesNotContain("[UILimitReward]", run.Screen);
        }
    }
}

// The scratch card: it comes by itself, after a minute in town.
public class ShopsScratchTests
{
    [Fact]
    public void TheScratchCardComesAfterAMinuteInTown()
    {
        using (GameRun run = GameRun.InTown(change: ShopsTests.Role(pastTutorial: true)))
        {
            // The card's timer (a minute) ends with 22 7; the server's 22 8 opens it, and its card swings in.
            run.WaitFor("[UIScratch]", 2400);
            run.WaitFor("swingCardRootObj/swinger/Label_Tap: 點一下卡片");
            run.Do("click UIScratch.OnClickSwingingCard swingCardRootObj/swinger");
            run.WaitReceived(22, 6);
            run.WaitFor("scratchRootObj/label_ResultMoney: ？？？");
            // The finger scratches the card clear (past 95% of its key boxes), which shows the prize.
            foreach (string stroke in new[] { "-103 -67", "0 -67", "103 -67", "-103 0", "103 0", "-103 67", "0 67", "103 67" })
                run.Do("drag UIScratch.scratchRootObj/scrachter " + stroke);
            run.WaitFor("scratchRootObj/label_ResultMoney: 淬體丹 5");
            run.WaitFor("scratchRootObj/label_ResultInfo: 恭喜獲得");
            Assert.Equal("-", run.WaitReceived(22, 8));
            // The card kept its size (UISpriteSwinger's textureSize) while it swung.
            Assert.DoesNotContain("Widget Size not Match", run.Log);
            run.Do("click UIScratch.OnExitButtonClick exitButton");
            Assert.DoesNotContain("[UIScratch]", run.Screen);
        }
    }
}

// The mall's limited goods (Mall.Check_SoldOut, Get_CanBuyMaxNum), called directly on the game's Mall.
[Collection("The game's singletons")]
public class ShopsRuleTests
{
    [Theory]
    [InlineData(Mall.ELimitKind.Count, 0, false, 2)]
    [InlineData(Mall.ELimitKind.Count, 1, false, 1)]
    [InlineData(Mall.ELimitKind.Count, 2, true, 0)]
    [InlineData(Mall.ELimitKind.Once, 0, false, 1)]
    [InlineData(Mall.ELimitKind.Once, 1, true, 0)]
    public void LimitedGoodsSellOutAfterTheirLimit(Mall.ELimitKind limitKind, int bought, bool soldOut, int canBuy)
    {
        Mall mall = Singleton<Mall>.Inst;
        MallData mallData = new MallData { id = 901, limitKind = (byte)limitKind, limitNum = 2, limitFlag = 1 };
        mall.buyRecords.Clear();
        mall.oneMallItems.Clear();
        if (limitKind == Mall.ELimitKind.Count)
            mall.buyRecords.Add((ushort)bought);
        else
            mall.oneMallItems[901] = new Mall.OneMallItem { storeId = 901, haved = (byte)bought };

        Assert.Equal(soldOut, mall.Check_SoldOut(mallData, 0));
        Assert.Equal(canBuy, mall.Get_CanBuyMaxNum(mallData, 0));
    }
}
