using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Friends, chat, guild, leaderboard, inn and plants, run as a player runs them, and the rules they
// rest on. The replies are stubs/GameServer/replies/25-people.txt: hero has friends LinYi and MeiLing,
// ZhaoYun on his black list and BaiLu's invitation; he is a member of LinYi's guild 青龍幫 (from his login on);
// "innkeeper" is a level-32 role with an inn and two guild missions (a member of 青龍幫 too), "founder" a role with
// no guild and 20000 money, "chief" the boss of 玄武門, "gifter" a role on a published server in open beta.
public class PeopleTests
{
    const string FriendRow = "friend/scrollView_Friend/Grid/Item";
    const string Beauty = "tab1/Illustrated/scrollView_Beauty/beautyItemController/Page0/0/Panel_Info/";
    const string BeautyPoint = "tab1/Illustrated/scrollView_Beauty/beautyItemController/Page0/0/Point";
    const string GuildRow = "GuildApply/scrollView_Guild/Grid/Item";
    const string Goods = "panel_MallItem/scrollController_MallItem/Page0/Item";

    /// <summary>A run started to the town with that account (password secret1).</summary>
    static GameRun InTownAs(string account)
    {
        return GameRun.InTown(account: account);
    }

    static string Hex(params object[] values)
    {
        Packet packet = new Packet();
        foreach (object value in values)
            packet.Add(value);
        return BitConverter.ToString(packet.GetData(), 0, packet.Length).Replace("-", string.Empty);
    }

    [Fact]
    public void FriendsAreInvitedSearchedAndLookedAt()
    {
        using (GameRun run = GameRun.InTown())
        {
            // BaiLu's invitation lights Social's red dot, so the screen opens on the invitations.
            run.Menu("社交");
            run.WaitFor("[UISocial]");
            run.WaitFor(FriendRow + "0/Label_Name: BaiLu");
            // 30 friends at the role's VIP 1 (VipData_C).
            run.WaitFor("friend/label_FriendLimit: 好友數量 2/30");

            run.Do("click UISocial.InviteYes_OnClick " + FriendRow + "0/Sprite_Yes");
            Assert.Equal(Hex((byte)1, (uint)2004), run.WaitReceived(15, 3));
            run.Do("wait 20");
            Assert.DoesNotContain(FriendRow + "0/Label_Name", run.Screen);

            // With no invitation left, Social asks for the friends (15 5) and opens on them, online
            // first: LinYi, BaiLu, then MeiLing with the day she left.
            run.Do("click UISocial.Close_OnClick sprite_Close");
            run.Menu("社交");
            run.WaitFor("friend/label_FriendLimit: 好友數量 3/30");
            run.WaitCount("15 5", 2);
            run.WaitFor(FriendRow + "0/Label_Name: LinYi");
            run.WaitFor(FriendRow + "0/Label_Level: 等級 12");
            run.WaitFor(FriendRow + "1/Label_Name: BaiLu");
            run.WaitFor(FriendRow + "2/Label_State: 3月5日離線");

            run.Do("type UISocial.friend/input_Search WuSong");
            run.Do("click UISocial.Search_OnClick friend/sprite_Search");
            Assert.Equal(Hex("WuSong"), run.WaitReceived(15, 7));
            run.WaitFor(FriendRow + "0/Label_Name: WuSong");
            run.WaitFor(FriendRow + "0/Label_Score: 9,100");
            Assert.DoesNotContain(FriendRow + "1/", run.Screen);

            // Back to the friends; a friend's card and his details.
            run.Do("click UISocial.FunctionTag1_OnClick FunctionTag1/sprite_FunctionTag1");
            run.Do("click UISocial.Friend_OnClick " + FriendRow + "0/Sprite_BG");
            run.WaitFor("[UIPlayerHint]");
            run.WaitFor("label_Name: LinYi");
            run.Do("click UIPlayerHint.Info_OnClick label_Info");
            Assert.Equal(Hex((ushort)1, (byte)0, (uint)2001), run.WaitReceived(15, 1));
            run.WaitFor("[UICheckOtherPlayer]");
            run.WaitFor("label_OtherPlayerLv: Lv.12");
            run.WaitFor("label_Power: 戰力3400");
            run.WaitFor("Cell0/Item/label_Lv: Lv.10");
            // The knife that he wears opens its hint.
            run.Do("click UICheckOtherPlayer.ItemHint_OnClick controller_COP/Item5");
            run.WaitFor("[UIItemHint]");
            run.WaitFor("以青鋼打造的長刀");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");

            // His warrior's tab (its NpcTabController takes the tap): the warrior's power (15 1 with his index).
            run.Do("click UICheckOtherPlayer.OnClick scrollView_Npc/scroll_npc/Cell0/Item");
            Assert.Equal(Hex((ushort)1, (byte)1, (uint)2001), run.WaitReceived(15, 1));
            run.WaitFor("label_Power: 戰力900");

            // The friends sorted by name (SortName_OnClick): BaiLu, LinYi, MeiLing.
            run.Do("click UISocial.SortName_OnClick friend/sprite_SortName");
            run.WaitFor(FriendRow + "0/Label_Name: BaiLu");
            run.WaitFor(FriendRow + "1/Label_Name: LinYi");
        }
    }

    // BaiLu's invitation is refused (拒絕: 15 4, the server drops it, 15 22), a recent player goes from his row (15 21:
    // the server drops him, 15 23, and answers the 15 21 that the client waits for) and a friend from his card
    // (UIPlayerHint's 刪除好友, confirmed: 15 4).
    [Fact]
    public void AnInvitationIsRefusedAndRecentPlayersAndFriendsAreRemoved()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("社交");
            run.WaitFor("[UISocial]");
            run.WaitFor(FriendRow + "0/Label_Name: BaiLu");
            run.Do("click UISocial.InviteNo_OnClick " + FriendRow + "0/Sprite_No");
            Assert.Equal(Hex((byte)1, (uint)2004), run.WaitReceived(15, 4));
            run.Do("wait 20");
            Assert.DoesNotContain(FriendRow + "0/Label_Name", run.Screen);

            run.Do("click UISocial.FunctionTag2_OnClick FunctionTag2/sprite_FunctionTag2");
            run.WaitFor(FriendRow + "0/Label_Name: ZhaoYun");
            run.Do("click UISocial.Delete_OnClick " + FriendRow + "0/Sprite_Delete");
            Assert.Equal(Hex((byte)1, (uint)2003), run.WaitReceived(15, 21));
            run.Do("wait 20");
            Assert.DoesNotContain(FriendRow + "0/Label_Name", run.Screen);
            Assert.DoesNotContain("[UIWaiting]", run.Screen);

            run.Do("click UISocial.FunctionTag1_OnClick FunctionTag1/sprite_FunctionTag1");
            run.Do("click UISocial.Friend_OnClick " + FriendRow + "0/Sprite_BG");
            run.WaitFor("label_Invite: 刪除好友");
            run.Do("click UIPlayerHint.Invite_OnClick label_Invite");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)1, (uint)2001), run.WaitReceived(15, 4));
            run.WaitFor("friend/label_FriendLimit: 好友數量 1/30");
            run.WaitFor(FriendRow + "0/Label_Name: MeiLing");
        }
    }

    // On a published server in open beta Social shows its gifts: what a friend's code brings (lucky bag 12007), the
    // boxes for friends who used one's own code, and that code. A code must be six letters or digits; one that is
    // nobody's is sent (12 3) and refused; a good one is sent and its rewards shown.
    [Fact]
    public void AFriendsGiftCodeBringsHisGift()
    {
        using (GameRun run = InTownAs("gifter"))
        {
            run.Menu("社交");
            run.WaitFor("[UISocial]");
            run.Do("click UISocial.GiftTag_OnClick Tags/sprite_GiftTag");
            run.WaitFor("gift/itemWidget_GetGift0/label_Name: 淬體丹");
            run.WaitFor("gift/itemWidget_GetGift5/label_Name: 陣型石");
            run.WaitFor("gift/SendGift3/itemWidget_SendGift/label_Name: 贈禮禮盒·十");
            run.WaitFor("gift/label_GiftCode: 我的禮物碼： GIFT77");
            run.WaitFor("gift/label_SendGiftDone: 已贈送 0/10");

            run.Do("type UISocial.gift/input_GiftCode LIN8");
            run.Do("click UISocial.SendGiftCode_OnClick gift/sprite_SendGiftCode");
            run.WaitFor("label_Message: 無效的序號");
            run.Do("type UISocial.gift/input_GiftCode NOBODY");
            run.Do("click UISocial.SendGiftCode_OnClick gift/sprite_SendGiftCode");
            Assert.Equal(Hex((byte)0, "NOBODY"), run.WaitReceived(12, 3));
            run.Do("wait 20");
            Assert.DoesNotContain("[UIWaiting]", run.Screen);
            Assert.DoesNotContain("[UIGetItemBox]", run.Screen);
            run.Do("type UISocial.gift/input_GiftCode LINYI8");
            run.Do("click UISocial.SendGiftCode_OnClick gift/sprite_SendGiftCode");
            Assert.Equal(Hex((byte)0, "LINYI8"), run.WaitReceived(12, 3));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("label_Message: 領取成功");
        }
    }

    // "mailer" has mail (25-people.txt): UIMain's mail icon opens the inbox on the newest, MeiLing's, answered from the
    // write tab (12 7); the system's gift is read (12 2) and its attachment taken (12 13); the server's notice is read
    // (12 12) and taken with 領取全部 (12 13, slot 0); 全部刪除, confirmed, deletes the rest (12 6). The gift is in the bag.
    [Fact]
    public void MailIsReadAnsweredTakenAndDeleted()
    {
        using (GameRun run = InTownAs("mailer"))
        {
            const string Row = "mail/scrollView_Mail/Grid/Item";
            run.Do("click UIMain.Mail_OnClick sprite_Mail");
            run.WaitFor("[UISocial]");
            run.WaitFor("label_RecieveContent: 明晚一起打副本嗎？");
            run.WaitFor("label_RecieveName: 寄件人   MeiLing");
            run.WaitFor(Row + "1/Label_ContentInfo: 開服禮包");
            run.WaitFor("mail/label_MailCount: 系統信件：1");

            run.Do("click UISocial.Reply_OnClick mail/sprite_RecieveContentBG/sprite_Reply");
            run.WaitFor("input_SendName = \"MeiLing\"");
            run.Do("type UISocial.mail/sprite_SendContentBG/input_SendContent 好啊");
            run.Do("click UISocial.Send_OnClick mail/sprite_SendContentBG/sprite_Send");
            Assert.Equal(Hex("MeiLing", "好啊"), run.WaitReceived(12, 7));
            run.Do("wait 20");
            Assert.DoesNotContain("[UIWaiting]", run.Screen);

            run.Do("click UISocial.FunctionTag1_OnClick FunctionTag1/sprite_FunctionTag1");
            run.Do("click UISocial.Mail_OnClick " + Row + "1/Sprite_BG");
            run.WaitFor("label_RecieveContent: 恭喜開服，附上淬體丹五顆。");
            run.WaitFor("itemWidget_RecieveItem/label_Name: 淬體丹");
            run.WaitFor("label_TakeOne: 領取");
            run.Do("click UISocial.TakeOne_OnClick mail/sprite_RecieveContentBG/sprite_TakeOne");
            Assert.Equal(Hex((byte)1, (uint)501), run.WaitReceived(12, 13));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor(Row + "1/Label_ContentInfo: 維護補償");
            run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");

            run.Do("click UISocial.Mail_OnClick " + Row + "1/Sprite_BG");
            run.WaitFor("label_RecieveContent: 維護延長，補償全服玩家。");
            run.Do("click UISocial.TakeAll_OnClick mail/sprite_TakeAll");
            Assert.Equal(Hex((byte)0), run.WaitReceived(12, 13));
            run.WaitFor("label_Message: 信件已全部處理完畢");
            run.WaitFor("mail/label_MailCount: 系統信件：0");

            run.Do("click UISocial.DeleteAll_OnClick mail/sprite_DeleteAll");
            run.WaitFor("label_Content: 還有包裹尚未領取，確定要全部刪除嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(12, 6);
            run.Do("wait 20");
            Assert.DoesNotContain(Row + "0/", run.Screen);
            Assert.DoesNotContain("[UIWaiting]", run.Screen);

            // The gift's five 淬體丹 are in the bag.
            run.Do("click UISocial.Close_OnClick sprite_Close");
            run.Menu("背包");
            run.WaitFor("label_Bag: 1/40");
            run.WaitFor("panel_Bag/scrollController_Bag/Page0/Item0/label_Name: 淬體丹");
            run.WaitFor("panel_Bag/scrollController_Bag/Page0/Item0/label_Stack: 5");
        }
    }

    // "mailer"'s server notice, read (12 12), goes by its own 刪除 button: 12 13 with its key and mailId, and the inbox
    // has no server mail left (the read copy stays on the client alone).
    [Fact]
    public void AServerMailIsDeletedByItsOwnButton()
    {
        using (GameRun run = InTownAs("mailer"))
        {
            const string Row = "mail/scrollView_Mail/Grid/Item";
            run.Do("click UIMain.Mail_OnClick sprite_Mail");
            run.WaitFor(Row + "2/Label_ContentInfo: 維護補償");
            run.Do("click UISocial.Mail_OnClick " + Row + "2/Sprite_BG");
            run.WaitFor("label_RecieveContent: 維護延長，補償全服玩家。");
            run.Do("click UISocial.TakeOne_OnClick mail/sprite_RecieveContentBG/sprite_TakeOne");
            Assert.Equal(Hex((byte)1, (uint)601), run.WaitReceived(12, 13));
            run.WaitFor("mail/label_MailCount: 系統信件：0");
        }
    }

    // The stage start's assistant picks a friend to help (UIChooseFriend); the start names him.
    [Fact]
    public void AFriendIsChosenToHelpInTheNextStage()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("關卡");
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIAssistant]");
            run.Do("click UIAssistant.Friend_OnClick sprite_Friend");
            run.WaitFor("[UIChooseFriend]");
            run.WaitFor("scrollView/Grid/Item0/Label_Name: LinYi");
            run.WaitFor("scrollView/Grid/Item1/Label_Score: 戰力1,500");
            run.WaitFor("scrollView/Grid/Item0/Label_Choose: 選擇");

            run.Do("click UIChooseFriend.Choose_OnClick scrollView/Grid/Item0/Sprite_Choose");
            Assert.DoesNotContain("[UIChooseFriend]", run.Screen);
            run.WaitFor("label_Friend: Lv.12");
            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            // stage 1001, deploy 1, friend key 1, his role id, EMission.Main, index 0.
            Assert.Equal(Hex((ushort)1001, (byte)1, (byte)1, (uint)2001, (byte)0, (byte)0), run.WaitReceived(10, 1));
        }
    }

    // A warrior's bond (UIRelation, from the warrior screen): its bonus counts the linked warriors the role
    // has, by their stars (FormulaData_C 2901: 100 a one-star warrior + 200); npc 2 is not his.
    [Fact]
    public void WarriorBondCountsTheLinkedWarriorsHeHas()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do("click UIMain.Career_OnClick sprite_Career");
            run.WaitFor("[UIWarrior]");
            run.Do("click UIWarrior.Warrior_OnClick panel_Warrior/scrollController_Warrior/Item0");
            run.Do("click UIWarrior.Experence_OnClick button_Experence");
            run.WaitFor("[UIRelation]");
            run.WaitFor("label_warriorName: 石敢當");
            run.WaitFor("Group0/label_RelationName: 結義兄弟");
            run.WaitFor("Group0/label_RelationEffect: +生命300");
            run.WaitFor("Group0/spriteGroupOne/Warrior1/label_Name: 柳如煙");
            Assert.DoesNotContain("Group1/", run.Screen);
        }
    }

    // A team line with an emoji and one with an item, whose name comes back as a link to its hint; a guild line.
    [Fact]
    public void ChatSendsAnEmojiAndAnItemAndShowsTheChannel()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do("click UIMain.Chat_OnClick sprite_Chat");
            run.WaitFor("[UIChat]");
            run.Do("click UIChat.Team_OnClick Tabs/sprite_Team");
            run.Do("type UIChat.sprite_InputBG/input_Message Hello");
            run.Do("click UIChat.Emoji_OnClick sprite_InputBG/sprite_Emoji");
            run.Do("click UIChat.ChooseEmoji_OnClick panel_Emoji/Grid/Item0/Sprite_Emoji");
            run.WaitFor("input_Message = \"Hello[img=Emoji_Smile]\"");
            Assert.DoesNotContain("panel_Emoji/", run.Screen);

            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            Assert.Equal(Hex((byte)3, "Hello[img=Emoji_Smile]", false), run.WaitReceived(9, 1));
            // Newest first; the answer's dirty word is masked, and the main screen shows it too. ZhaoYun,
            // on the black list, is not heard.
            run.WaitFor("Item0/Label_Message: Hi **");
            run.WaitFor("Item0/Label_Name: [隊伍] LinYi:");
            run.WaitFor("Item1/Label_Name: [隊伍] Hero:");
            run.WaitFor("Item1/Label_Message: Hello[img=Emoji_Smile]");
            Assert.DoesNotContain("ZhaoYun", run.Screen);
            run.WaitFor("label_Chat: LinYi：Hi **");
            run.WaitFor("input_Message = \"\"");

            // The bag's knife, chosen (its hint opens) and put in the line (9 1 with the item).
            run.Do("click UIChat.Item_OnClick sprite_InputBG/sprite_Item");
            run.WaitFor("panel_Item/Grid/Item0/ItemWidget/label_Name: 青鋼刀");
            run.Do("click UIChat.ChooseItem_OnClick panel_Item/Grid/Item0/ItemWidget");
            run.WaitFor("[UIItemHint]");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");
            run.Do("click UIChat.Choose_OnClick panel_Item/sprite_Use");
            run.WaitFor("input_Message = \"青鋼刀\"");
            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            Assert.StartsWith(Hex((byte)3, "青鋼刀", true, (ushort)61003), run.WaitReceived(9, 1));
            run.WaitFor("Item0/Label_Message: [url=Item]青鋼刀[/url]");
            run.Do("click UIChat.Message_OnClick scrollView_Message/Grid/Item0/Label_Message");
            run.WaitFor("以青鋼打造的長刀");
            run.Do("click UIItemHint.Mask_OnClick sprite_Mask");

            // The guild channel knows hero's guild from his login, the guild screen unopened: the line goes out
            // (channel 4) and the boss's answer bears his rank.
            run.Do("click UIChat.Guild_OnClick Tabs/sprite_Guild");
            run.Do("type UIChat.sprite_InputBG/input_Message 今晚見");
            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            Assert.Equal(Hex((byte)4, "今晚見", false), run.WaitReceived(9, 1));
            run.WaitFor("Item0/Label_Name: [家族] LinYi-族長:");
            run.WaitFor("Item1/Label_Message: 今晚見");
        }
    }

    // World chat needs level 10 and a whisper a well-formed name; both refusals send nothing. A whisper to
    // nobody is answered by a notice in the whisper channel.
    [Fact]
    public void ChatRefusesLowLevelWorldAndBadWhisperNames()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Do("click UIMain.Chat_OnClick sprite_Chat");
            run.WaitFor("[UIChat]");
            run.Do("click UIChat.World_OnClick Tabs/sprite_World");
            run.Do("type UIChat.sprite_InputBG/input_Message Hi all");
            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            run.WaitFor("label_Message: 等級達到10級才能在世界頻道發言");

            run.Do("click UIChat.Whisper_OnClick Tabs/sprite_Whisper");
            run.Do("type UIChat.sprite_InputBG/input_Name Wu");
            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            run.WaitFor("label_Message: 名稱不正確或已被使用，名稱需為4到14個中文、英文字母、數字或底線");
            Assert.Equal(0, run.Count("9 1"));

            run.Do("type UIChat.sprite_InputBG/input_Name Nobody");
            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            Assert.Equal(Hex((byte)2, (uint)0, "Nobody", "Hi all", false), run.WaitReceived(9, 1));
            run.WaitFor("Item0/Label_Name: 找不到玩家Nobody");
        }
    }

    // World chat (level 10: smith) is confirmed and costs 100 money: the line (9 1, channel 1) comes back.
    [Fact]
    public void WorldChatTakesItsPriceAndShowsTheLine()
    {
        using (GameRun run = InTownAs("smith"))
        {
            run.Do("click UIMain.Chat_OnClick sprite_Chat");
            run.WaitFor("[UIChat]");
            run.Do("click UIChat.World_OnClick Tabs/sprite_World");
            run.Do("type UIChat.sprite_InputBG/input_Message 大家好");
            run.Do("click UIChat.Send_OnClick sprite_InputBG/sprite_Send");
            run.WaitFor("[UICheckBox]");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)1, "大家好", false), run.WaitReceived(9, 1));
            run.WaitFor("Item0/Label_Message: 大家好");
            run.WaitFor("label_Money: 900");
        }
    }

    // WuSong, no friend, stands in the town (50-login.txt's 4 12): a tap on him, at the point beside his name, opens
    // the player hint, whose Info asks for him (15 1) and shows him.
    [Fact]
    public void APlayerInTheTownIsTappedAndLookedAt()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.WaitFor("(Player)_HUD/label_Name: WuSong @ ");
            string at = Regex.Match(run.Screen, @"WuSong @ (\d+ \d+)").Groups[1].Value;
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick " + at);
            run.WaitFor("[UIPlayerHint]");
            run.WaitFor("label_Invite: 加為好友");
            run.Do("click UIPlayerHint.Info_OnClick label_Info");
            Assert.Equal(Hex((ushort)1, (byte)0, (uint)2005), run.WaitReceived(15, 1));
            run.WaitFor("label_OtherPlayerLv: Lv.30");
        }
    }

    [Fact]
    public void GuildShowsItsMembersTheServersGuildsAndTheHorseCars()
    {
        using (GameRun run = GameRun.InTown())
        {
            // Donations are left today (OrganizeData_C donateNum 2, none made), so the guild opens on its own tab
            // with the funds button's red dot.
            run.Menu("家族");
            run.WaitFor("TabGroup/tab0/label_GuildName: 青龍幫");
            run.WaitFor("sprite_GoldPluse/sprite_GuildMoneyPluseRedDot/Label_Dot: ●");
            run.WaitFor("label_GuildMenber: 3 / 20");
            run.WaitFor("Grid/Item0/Label_GuildJob: 族長");
            run.WaitFor("Grid/Item1/Label_Online: 2月10日離線");
            run.WaitFor("Grid/Item2/Label_Name: Hero");
            // A plain member may leave, and the applications' tab is the bosses'.
            run.WaitFor("label_BtnQuitGuild: 退出家族");
            Assert.DoesNotContain("Tabs/Tab3/", run.Screen);
            // His notice button views the notice (the window's edit buttons are the bosses'): nothing to type or send.
            run.WaitFor("sprite_Anncement/label_Anncement: 查看公告");
            run.Do("click UIGuild.AnnceEdit_OnClick TabGroup/tab0/sprite_Anncement");
            run.WaitFor("AnncementWindow/label_WindowAnnce: 每晚八點集合");
            Assert.DoesNotContain("[UIInputBox]", run.Screen);
            run.Do("click UIGuild.Mask_OnClick AnncementWindow/sprite_Close");

            // A donation of money: the window asks the prices and today's count (UISellData_C 11, 12), then pays 500.
            run.Do("click UIGuild.GoldPluse_OnClick TabGroup/tab0/sprite_GoldPluse");
            run.WaitFor("GoldPlusWindow/label_MoneyPrice: 花費：500");
            run.WaitFor("GoldPlusWindow/label_DonateMax: 今日捐獻次數：0/2");
            run.Do("click UIGuild.DonateMoney_OnClick GoldPlusWindow/sprite_DonateMoney");
            Assert.Equal(Hex((byte)12, (byte)1, (uint)500), run.WaitReceived(5, 90));
            run.WaitFor("label_DonateMax: 今日捐獻次數：1/2");
            run.WaitFor("label_Message: 捐獻成功");
            run.WaitFor("label_Money: 500");
            // Gold is donated for cash (kind 11: 20 of hero's 100).
            run.Do("click UIGuild.DonateGold_OnClick GoldPlusWindow/sprite_DonateGold");
            Assert.Equal(Hex((byte)11, (byte)1, (uint)20), run.WaitReceived(5, 90));
            run.WaitFor("label_Cash: 80");
            run.WaitFor("label_DonateMax: 今日捐獻次數：2/2");
            run.Do("click UIGuild.Mask_OnClick GoldPlusWindow/sprite_Close");

            // The message board (21 34), newest first; a message sent (21 33) goes on top.
            run.Do("click UIGuild.MessageBoard_OnClick TabGroup/tab0/sprite_MessageBoard");
            run.WaitFor("messageItemController/Item0/Label_Content: 明晚八點攻城");
            run.Do("type UIGuild.MessageBoardWindow/messageBoardInput 收到");
            run.Do("click UIGuild.MessageBoardSend_OnClick MessageBoardWindow/sprite_Send");
            Assert.Equal(Hex("收到"), run.WaitReceived(21, 33));
            run.WaitFor("messageItemController/Item0/Label_Name: Hero(成員)");
            run.Do("click UIGuild.Mask_OnClick MessageBoardWindow/sprite_Close");
            Assert.DoesNotContain("messageItemController/", run.Screen);

            run.Do("click UIGuild.GuildLook_OnClick TabGroup/tab0/sprite_GuildLook");
            run.WaitFor("GuildApply/scrollView_Guild/Grid/Item0/Label_GuildName: 白虎堂");
            run.WaitFor("Item1/Label_GuildMemberNum: 3 / 20");
            // A guild searched by name (21 10).
            run.Do("click UIGuild.OpenQueryGuildWindow_OnClick GuildApply/sprite_QueryGuild");
            run.Do("type UIGuild.queryGuildWindow/input_QueryGuildValue 白虎堂");
            run.Do("click UIGuild.QueryGuild_OnClick queryGuildWindow/sprite_Query");
            Assert.Equal(Hex("白虎堂"), run.WaitReceived(21, 10));
            run.WaitFor("queryGuildWindow/label_QueryGuildBoss: WuSong");
            run.Do("click UIGuild.CloseQueryGuildWindow_Onclick queryGuildWindow/sprite_Close");
            Assert.DoesNotContain("queryGuildWindow/", run.Screen);
            run.Do("click UIGuild.Close_OnClick sprite_Close");
            run.WaitFor("TabGroup/tab0/label_GuildName: 青龍幫");

            // The activity tab opens on the money activity (21 56).
            run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab1");
            run.WaitFor("label_DonateCount: 今日運鏢次數：0/3");
            run.Do("click UIGuild.ActivityButton_OnClick TabGroup/tab1/grid_GuildActivity/ActivityTab1");
            run.WaitFor("label_Self: 個人貢獻：[FFFFFF]300[-]/1000");
            run.Do("click UIGuild.RobTransport_OnClick TabGroup/tab1/activityLocation/button_RobTransport");
            Assert.Equal(Hex((ushort)2701), run.WaitReceived(20, 2));
            run.WaitFor("[UIGuildActivity_RobTransport]");
            run.WaitFor("Page0/Item0/Label_GuildName: 白虎堂");
            run.WaitFor("Page0/Item1/Label_GuildName: 朱雀門");
            Assert.DoesNotContain("Page0/Item2/", run.Screen);
            run.Do("click UIGuildActivity_RobTransport.NewHandBook_OnClick sprite_NewHandBook");
            run.WaitFor("label_Title: 劫鏢");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            // A robbed car is refused; the other shows its guard, and robbing it names car, guild and guard.
            run.Do("click UIGuildActivity_RobTransport.HourseCar_OnClick scrollView_Car/Grid/Page0/Item1/Sprite_HourseCar");
            run.WaitFor("label_Message: 這輛鏢車已經被劫走了");
            run.Do("click UIGuildActivity_RobTransport.HourseCar_OnClick scrollView_Car/Grid/Page0/Item0/Sprite_HourseCar");
            run.WaitFor("protectPeopleWindow/label_protectPeopleName: WuSong");
            run.WaitFor("protectPeopleWindow/label_GuildLv: 家族等級：2");
            run.Do("click UIGuildActivity_RobTransport.RobHourseCar_OnClick protectPeopleWindow/sprite_Rob");
            Assert.Equal(Hex((ushort)2701, (byte)0, (byte)1, (uint)3002, (uint)2005, (byte)1), run.WaitReceived(20, 1));
            // The fight on the road (stage 2701) is won; leaving it goes back to the town and the horse cars.
            run.WaitFor("[UIActivityEnd]");
            run.WaitFor("label_Content1: 劫鏢成功可獲得：家族資金500、個人貢獻50");
            run.Do("click UIActivityEnd.Close_OnClick Close");
            run.WaitReceived(10, 9);
            run.WaitFor("[UIGuildActivity_RobTransport]");
        }
    }

    // Founder has no guild (the server answers his 21 0 with u8 2) and 20000 money. The guild screen lists
    // the server's guilds; he applies to one (21 2), which bars founding, and takes it back (21 15); then he founds
    // his own (21 1: its name and short description), which opens with him its boss, and is his when the screen asks
    // again (21 0), with a member whom he makes second boss (21 11) and kicks (21 8). His bag takes what he buys.
    [Fact]
    public void AGuildIsAppliedToAndFounded()
    {
        using (GameRun run = InTownAs("founder"))
        {
            run.Menu("家族");
            run.WaitFor(GuildRow + "0/Label_GuildName: 白虎堂");
            run.WaitFor("GuildApply/label_ApplyNum: 0 / 5");
            run.Do("click UIGuild.Apply_OnClick " + GuildRow + "0/SpriteBG");
            Assert.Equal(Hex((ushort)2, (uint)3002), run.WaitReceived(21, 2));
            run.WaitFor("GuildApply/label_ApplyNum: 1 / 5");
            run.WaitFor(GuildRow + "0/Label_Apply: 已申請");
            run.Do("click UIGuild.CreatGuild_Onclick GuildApply/button_Creat");
            run.WaitFor("label_Message: 申請加入家族期間無法建立家族");
            run.Do("click UIGuild.Apply_OnClick " + GuildRow + "0/SpriteBG");
            Assert.Equal(Hex((uint)3002), run.WaitReceived(21, 15));
            run.WaitFor("GuildApply/label_ApplyNum: 0 / 5");

            run.Do("click UIGuild.CreatGuild_Onclick GuildApply/button_Creat");
            run.Do("type UIInputBox.sprite_BG/input_Value 飛鷹堡");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            // A description longer than a name (9 characters; its limit is 10) is taken.
            run.Do("type UIInputBox.sprite_BG/input_Value 鷹擊長空，同舟共濟");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            Assert.Equal(Hex("飛鷹堡", "鷹擊長空，同舟共濟"), run.WaitReceived(21, 1));
            run.WaitFor("TabGroup/tab0/label_GuildName: 飛鷹堡");
            run.WaitFor("Grid/Item0/Label_GuildJob: 族長");
            run.WaitFor("label_BtnQuitGuild: 解散家族");
            run.WaitFor("label_Money: 10,000");
            Assert.DoesNotContain("scrollView_Member/Grid/Item1/Label_Name", run.Screen);

            // Opened again, the guild's query (21 0) brings a member, ZhuQue (member 2), whose hint offers the boss's
            // career change (21 11) and kick (21 8, confirmed).
            run.Do("click UIGuild.Close_OnClick sprite_Close");
            run.Menu("家族");
            run.WaitReceived(21, 0);
            run.WaitFor("Grid/Item1/Label_Name: ZhuQue");
            run.Do("click UIGuild.Menber_OnClick TabGroup/tab0/scrollView_Member/Grid/Item1/SpriteBG");
            run.Do("click UIPlayerHint.Appointment_OnClick label_Appointment");
            Assert.Equal(Hex((byte)2, (byte)2, (uint)2006), run.WaitReceived(21, 11));
            run.WaitFor("Grid/Item1/Label_GuildJob: 副族長");
            run.Do("click UIGuild.Menber_OnClick TabGroup/tab0/scrollView_Member/Grid/Item1/SpriteBG");
            run.Do("click UIPlayerHint.Kick_OnClick label_Kick");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)2, (uint)2006), run.WaitReceived(21, 8));
            run.WaitFor("label_Message: 已將成員踢出家族");
            run.WaitFor("label_GuildMenber: 1 / 20");

            // Its boss edits the short description (21 7, in the notice window); a level-up that the guild's
            // development does not reach is refused; the applications' tab takes ZhuQue in (21 3).
            run.WaitFor("sprite_Anncement/label_Anncement: 編輯公告");
            run.Do("click UIGuild.AnnceEdit_OnClick TabGroup/tab0/sprite_Anncement");
            run.WaitFor("AnncementWindow/label_WindowShortInfo: 鷹擊長空");
            run.Do("click UIGuild.ShortDescribe_OnClick AnncementWindow/ShortInfoBtn");
            run.Do("type UIInputBox.sprite_BG/input_Value 同舟共濟");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            Assert.Equal(Hex("同舟共濟"), run.WaitReceived(21, 7));
            run.WaitFor("AnncementWindow/label_WindowShortInfo: 同舟共濟");
            run.Do("click UIGuild.Mask_OnClick AnncementWindow/sprite_Close");
            run.Do("click UIGuild.LvPluse_OnClick TabGroup/tab0/sprite_LvPluse");
            run.Do("click UIGuild.GuildLvUp_OnClick LvPlusWindow/Button_LvPlus");
            run.WaitFor("label_Message: 家族發展度不足");
            run.Do("click UIGuild.Mask_OnClick LvPlusWindow/sprite_Close");
            Assert.DoesNotContain("LvPlusWindow/", run.Screen);
            run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab3");
            run.WaitFor("applyItemController/Item0/Label_Name: ZhuQue");
            run.Do("click UIGuild.ButtonYes_OnClick TabGroup/tab3/scrollView_Apply/applyItemController/Item0/Button_Yes");
            Assert.Equal(Hex((byte)1, (uint)2006), run.WaitReceived(21, 3));
            run.WaitFor("label_Message: 已送出申請");
            Assert.DoesNotContain("applyItemController/Item0/Label_Name", run.Screen);

            // His bag (40 slots, two taken) has room for what he buys: the store's goods 1 is asked for (5 80).
            run.Do("click UIGuild.Close_OnClick sprite_Close");
            run.Do(GameRun.Menu(EUIFunction.Store));
            run.WaitFor(Goods + "/item/label_Name: 淬體丹");
            run.Do("click UIStore.Buy_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal(Hex((ushort)1, (ushort)1, (byte)2, 100u, (byte)0), run.WaitReceived(5, 80));
        }
    }

    // The activity tab's money car is sent for its price (5 90, kind 52, the car's index) and the cars refreshed for
    // cash; the fire is lit for money and worshipped (21 61); the ground's war opens the guild war. The skill tab
    // learns the guild skill 7001 (6 1) for 50 of his 100 guild contribution; its level 2 needs guild level 2
    // (learnFormula); its effect labels show the life of this level and the next, and its labels stay in the tab.
    // The help pages are the guild's.
    [Fact]
    public void GuildActivitiesAndSkillsAreTaken()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("家族");
            run.WaitFor("TabGroup/tab0/label_GuildName: 青龍幫");
            run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab1");
            run.WaitFor("label_DonateCount: 今日運鏢次數：0/3");
            run.Do("click UIGuild.Money_OnClick TabGroup/tab1/activityMoney/moneyButton0");
            run.WaitFor("label_Content: 花費300金幣運一趟鏢：個人貢獻+50，家族資金+500");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)52, (byte)1, (uint)300, (uint)1, (uint)0), run.WaitReceived(5, 90));
            run.WaitFor("label_DonateCount: 今日運鏢次數：1/3");
            run.WaitFor("label_Message: 運鏢成功，家族資金增加了");
            run.Do("click UIGuild.Refresh_OnClick TabGroup/tab1/activityMoney/sprite_Refresh");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)48, (byte)1, (uint)10), run.WaitReceived(5, 90));
            run.WaitFor("label_Cash: 90");
            run.Do("click UIGuild.New_OnClick sprite_New");
            run.WaitFor("label_Title: 家族運鏢");
            run.Do("click UITutorial.Close_OnClick Sprite_Close");

            run.Do("click UIGuild.ActivityButton_OnClick TabGroup/tab1/grid_GuildActivity/ActivityTab2");
            run.WaitFor("label_FireUseButton: 點火（0/1）");
            run.Do("click UIGuild.FireUse_OnClick TabGroup/tab1/activityFire/fireUseButton");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)49, (byte)1, (uint)200), run.WaitReceived(5, 90));
            run.WaitFor("label_UseName: 點火者：Hero");
            run.Do("click UIGuild.FireWorship_OnClick TabGroup/tab1/activityFire/fireWorshipButton");
            run.WaitReceived(21, 61);
            run.WaitFor("label_WorshipHint: 今天已經祭拜過了");

            const string Skill = "TabGroup/tab2/scrollView_Skill/skillItemController/Item0/";
            run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab2");
            run.WaitFor("TabGroup/tab2/Label_SkillName: 同心協力");
            run.WaitFor("TabGroup/tab2/Label_NeedContribute:  / 50");
            run.WaitFor("TabGroup/tab2/Label_SkillEffect: 家族同心，提升生命0點");
            run.WaitFor("TabGroup/tab2/Label_SkillNextEffect: 家族同心，提升生命100點");
            run.Do("click UIGuild.Skill_OnClick " + Skill + "Button_BG");
            run.Do("click UIGuild.LearnSkill_OnClick " + Skill + "Button_LvUp");
            Assert.Equal(Hex((ushort)7001, 0), run.WaitReceived(6, 1));
            run.WaitFor("label_Message: 同心協力 升級成功");
            run.WaitFor("TabGroup/tab2/Label_SkillLv: Lv : 1");
            run.WaitFor("TabGroup/tab2/Label_HaveContribute: 50");
            run.WaitFor("TabGroup/tab2/Label_NeedContribute:  / 100");
            run.WaitFor("TabGroup/tab2/Label_NeedLv: 2");
            run.WaitFor("TabGroup/tab2/Label_SkillEffect: 家族同心，提升生命100點");
            run.WaitFor("TabGroup/tab2/Label_SkillNextEffect: 家族同心，提升生命200點");
            run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab1");
            run.WaitFor("TabGroup/tab1/label_ActivityName: 家族篝火");
            foreach (string label in new[] { "Label_SkillTitleName", "Label_LvUpTitle", "Label_NeedLv", "Label_NeedTitle" })
                Assert.DoesNotContain(label, run.Screen);
            run.Do("click UIGuild.ActivityButton_OnClick TabGroup/tab1/grid_GuildActivity/ActivityTab3");
            run.Do("click UIGuild.GuildWar_OnClick TabGroup/tab1/activityGround/sprite_GuildWar");
            run.WaitFor("[UIActivity_ArathiBasin]");
        }
    }

    // Chief is the boss of 玄武門, whose name is to be changed (his login's guild data): the new name is sent (21 5) and
    // the button goes. In the location with his guild's 800 funds he doubles it (21 52, confirmed) and uses a location
    // token (6 31), which fills his own points; each of the four rewards shows its lucky bag; the ground lists the guild's
    // activities (UIActivity's 家族 tag), whose feast starts (22 16). The horse cars' history (21 65), a refresh (21 64)
    // and a car's guard changed for its price (5 98, then 5 90: 77, kind, 20 cash, the car's index and guild).
    [Fact]
    public void AGuildBossRenamesDoublesTheLocationAndChangesAGuard()
    {
        using (GameRun run = InTownAs("chief"))
        {
            run.Menu("家族");
            run.WaitFor("TabGroup/tab0/label_GuildName: 玄武門");
            run.WaitFor("ChangeGuildNameBtn/Label: 更改名稱");
            run.Do("click UIGuild.ChangeGuildName_OnClick TabGroup/tab0/ChangeGuildNameBtn");
            run.Do("type UIInputBox.sprite_BG/input_Value 玄武堂");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            run.WaitFor("label_Content: 確定要將名稱改為「玄武堂」嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex("玄武堂"), run.WaitReceived(21, 5));
            run.WaitFor("label_Message: 設定成功");
            run.WaitFor("TabGroup/tab0/label_GuildName: 玄武堂");
            Assert.DoesNotContain("ChangeGuildNameBtn", run.Screen);

            run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab1");
            run.WaitFor("label_DonateCount: ");
            run.Do("click UIGuild.ActivityButton_OnClick TabGroup/tab1/grid_GuildActivity/ActivityTab1");
            run.WaitFor("label_GPS: 已在據點中");
            run.Do("click UIGuild.GpsDouble_OnClick TabGroup/tab1/activityLocation/button_Double");
            run.WaitFor("label_Content: 確定花費500家族資金開啟雙倍嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(21, 52);
            run.WaitFor("label_Message: 成功開啟雙倍");
            run.WaitFor("label_doubleCD: Hero開啟了雙倍");
            run.Do("click UIGuild.MoneyGetLocation_OnClick TabGroup/tab1/activityLocation/button_MoneyGetLoaction");
            run.WaitFor("label_Content: 目前擁有2個，是否使用1個？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)1, (ushort)1, (ushort)31035, (byte)1, (byte)0, 1u, 0u), run.WaitReceived(6, 31));
            run.WaitFor("label_Self: 個人貢獻：[FF0000]1000[-]/1000");
            foreach (string reward in new[] { "0: 2", "1: 2000", "2: 3000", "3: 5000" })
            {
                run.Do("click UIGuild.LocationReward_OnClick TabGroup/tab1/activityLocation/locationReward" + reward.Substring(0, 1));
                run.WaitFor("itemWidget/label_Stack: " + reward.Substring(3) + "\n");
                run.Do("click UIGetItemBox.Close_OnClick sprite_BG/sprite_Close");
            }

            run.Do("click UIGuild.RobTransport_OnClick TabGroup/tab1/activityLocation/button_RobTransport");
            Assert.Equal(Hex((byte)1, (byte)77), run.WaitReceived(5, 98));
            run.WaitFor("Page0/Item1/Label_GuildName: 朱雀門");
            run.Do("click UIGuildActivity_RobTransport.HistoryRecord_OnClick sprite_HistoryRecord");
            run.WaitReceived(21, 65);
            run.WaitFor("Grid/Item1/Label_GuildName: <朱雀門>");
            run.WaitFor("Grid/Item1/Label_ResultExplain: 鏢車被劫走了");
            run.Do("click UIGuildActivity_RobTransport.CloseHistoryRecordWindow_OnClick historyRecordWindow/sprite_Close");
            run.Do("click UIGuildActivity_RobTransport.UpdateHourseCar_OnClick sprite_UpdateHourseCarButton");
            run.WaitReceived(21, 64);
            run.WaitFor("Page0/Item1/Label_GuildName: 玄武門");
            run.Do("click UIGuildActivity_RobTransport.HourseCar_OnClick scrollView_Car/Grid/Page0/Item1/Sprite_HourseCar");
            run.WaitFor("protectPeopleWindow/label_protectPeopleName: ZhaoYun");
            run.Do("click UIGuildActivity_RobTransport.UpdateProtectPeople_OnClick protectPeopleWindow/sprite_UpdateProtectPeople");
            run.WaitFor("label_Content: 是否花費元寶更換這輛鏢車的護衛？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)77, (byte)1, 20u, 3u, 3005u), run.WaitReceived(5, 90));
            run.WaitFor("protectPeopleWindow/label_protectPeopleName: BaiLu");
            run.WaitFor("label_Cash: 80");
            run.Do("click UIGuildActivity_RobTransport.Close_OnClick sprite_Close");

            run.Do("click UIGuild.ActivityButton_OnClick TabGroup/tab1/grid_GuildActivity/ActivityTab3");
            run.Do("click UIGuild.Ground_OnClick TabGroup/tab1/activityGround/sprite_Ground");
            run.WaitFor("[UIActivity]");
            run.WaitFor("Label_Name: 家族酒宴");
            run.Do("click UIActivity.Start_OnClick sprite_Start");
            Assert.Equal(Hex((ushort)2707), run.WaitReceived(22, 16));
            run.WaitFor("[UIActivity_Feast]");
        }
    }

    // A member of level 23 (innkeeper, in hero's guild with its 100 guild contribution): the guild's store opens the
    // exchange's guild page, whose five 淬體丹 cost 50 of the contribution (5 80); the guild's missions open UIMission's
    // guild tab on the two missions of his town entry, ten done today (reset: ResetDone_OnClick): one is taken (11 2),
    // done at once, and handed in to the master in the town (11 1) for its reward.
    [Fact]
    public void AGuildMemberOfLevel23BuysInTheGuildStoreAndTakesGuildMissions()
    {
        const string Mission = "sprite_TitleBG/scrollView_Mission/scrollController/Item";
        using (GameRun run = InTownAs("innkeeper"))
        {
            run.Menu("家族");
            run.WaitFor("TabGroup/tab0/label_GuildName: 青龍幫");
            run.Do("click UIGuild.GuildStore_OnClick TabGroup/tab0/sprite_GuildStore");
            run.WaitFor("label_Tip: 以家族貢獻兌換道具。");
            run.WaitFor("label_MyCash: 100");
            run.WaitFor(Goods + "/item/label_Name: 淬體丹");
            run.Do("click UIExchange.Exchange_OnClick " + Goods + "/sprite_Buy");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal(Hex((ushort)27, (ushort)1, (byte)4, 50u, (byte)0), run.WaitReceived(5, 80));
            run.WaitFor("label_MyCash: 50");
            run.Do("click UIExchange.Close_OnClick sprite_Close");

            run.Do("click UIGuild.GuildMission_OnClick TabGroup/tab0/sprite_GuildMission");
            run.WaitFor(Mission + "0/Label_Name: 家族巡邏");
            run.WaitFor(Mission + "1/Label_Name: 家族送信");
            // Ten done today: the reset, paid (5 98, 5 90: 35, kind, 20 cash), brings the count back to 0.
            run.WaitFor("sprite_TitleBG/label_Done: 已完成 10/10");
            run.Do("click UIMission.ResetDone_OnClick sprite_TitleBG/sprite_ResetDone");
            Assert.Equal("0123", run.WaitReceived(5, 98));
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("230114000000", run.WaitReceived(5, 90));
            run.WaitFor("sprite_TitleBG/label_Done: 已完成 0/10");
            run.Do("click UIMission.MissionGo_OnClick " + Mission + "0/Sprite_Go");
            Assert.Equal(Hex((byte)2, (byte)1, (ushort)2001), run.WaitReceived(11, 2));
            run.WaitFor(Mission + "0/Label_Name: 家族送信");
            run.Do("click UIMission.Close_OnClick Sprite_Close");
            run.Do("click UIGuild.Close_OnClick sprite_Close");
            run.WaitFor("(Npc)_HUD/label_Name: 師父 @ ");
            string at = Regex.Match(run.Screen, @"師父 @ (\d+ \d+)").Groups[1].Value;
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick " + at);
            Assert.Equal(Hex((byte)2, (byte)1, (ushort)2001), run.WaitReceived(11, 1));
            run.WaitFor("label_Message: 完成任務：家族巡邏");
            run.WaitFor("itemWidget/label_Stack: 1000");
            run.WaitFor("label_Money: 6,000");
        }
    }

    /// <summary>The guild's location activity (UIMain's 家族, the activity tab, its location tab).</summary>
    static void GuildLocation(GameRun run)
    {
        run.Menu("家族");
        run.WaitFor("TabGroup/tab0/label_GuildName: ");
        run.Do("click UIGuild.Tab_OnClick TabGroup/Tabs/Tab1");
        run.WaitFor("label_DonateCount: ");
        run.Do("click UIGuild.ActivityButton_OnClick TabGroup/tab1/grid_GuildActivity/ActivityTab1");
        run.WaitFor("label_GPS: 尚未進入據點");
    }

    const string StartGps = "click UIGuild.StartGPS_OnClick TabGroup/tab1/activityLocation/button_StartGPS";

    // The location activity on the phone's location (the Player's `location`): a fix enters the location (21 53, its
    // longitude and latitude x 1000); the next leaves it with the distance from the entry (21 54, x 1000000 and 400:
    // 0.004 degree north), which the server adds to the own points (300).
    [Fact]
    public void GuildLocationIsEnteredByOneFixAndLeftByTheNext()
    {
        using (GameRun run = GameRun.InTown())
        {
            GuildLocation(run);
            run.Do("location 25.03 121.56");
            run.Do(StartGps);
            run.WaitFor("lable_GetGps: 正在取得出發點的位置…");
            Assert.Equal(Hex(121560, 25030), run.WaitReceived(21, 53));
            run.WaitFor("label_GPS: 已在據點中");
            run.WaitFor("label_LocationGetGpsHint: 出發了！");

            run.Do("location 25.034 121.56");
            run.Do(StartGps);
            run.WaitFor("label_Content: 離開據點後個人貢獻為700，確定離開嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex(121560000, 25034000, (ushort)400), run.WaitReceived(21, 54));
            run.WaitFor("label_Self: 個人貢獻：[FFFFFF]700[-]/1000");
            run.WaitFor("label_GPS: 尚未進入據點");
            run.WaitFor("label_LocationGetGpsHint: 抵達了！");
        }
    }

    // With the phone's location off no fix is taken (the message to turn it on); a fix that fails (the location
    // turned off while it is taken) says so, stops waiting and sends nothing.
    [Fact]
    public void GuildLocationNeedsThePhonesLocationAndDropsAFailedFix()
    {
        using (GameRun run = GameRun.InTown())
        {
            GuildLocation(run);
            run.Do(StartGps);
            run.WaitFor("label_Message: 請先開啟定位服務");
            Assert.DoesNotContain("lable_GetGps: ", run.Screen);

            run.Do("location 25.03 121.56");
            run.Do(StartGps);
            run.WaitFor("lable_GetGps: 正在取得出發點的位置…");
            run.Do("location off");
            run.WaitFor("label_Message: 定位失敗，請稍後再試");
            Assert.DoesNotContain("lable_GetGps: ", run.Screen);
            Assert.Equal(0, run.Count("21 53"));
        }
    }

    [Fact]
    public void LeaderboardShowsTheWinnersTheOthersAndAnotherBoard()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.Menu("排行榜");
            Assert.Equal(Hex((byte)0), run.WaitReceived(19, 1));
            run.WaitFor("[UILeaderboard]");
            run.WaitFor("label_Description: 江湖中戰力最高的高手");
            run.WaitFor("label_CurrentRank: 我的排名： 4");
            run.WaitFor("Winner0/label_WinnerName: WuSong\n    本機伺服器");
            run.WaitFor("Winner2/label_WinnerInfo: 戰力：3,400");
            run.WaitFor("scrollView_Kind/Grid/Item1/Label_Name: 等級排行");

            // The others, from rank 4.
            run.Do("click UILeaderboard.Loser_OnClick sprite_WinnerBG/sprite_Loser");
            Assert.Equal(Hex((byte)1, (byte)0), run.WaitReceived(19, 2));
            run.WaitFor("Grid/Item1/Label_Rank: 5");
            run.WaitFor("Grid/Item1/Label_Name: MeiLing - 本機伺服器");
            run.WaitFor("Grid/Item1/Label_Info: 戰力：1,500");
            Assert.DoesNotContain("Winner0/", run.Screen);

            run.Do("click UILeaderboard.KindTag_OnClick scrollView_Kind/Grid/Item1/Sprite_BG");
            run.WaitFor("label_Description: 江湖中等級最高的高手");
            run.WaitFor("label_CurrentRank: 我的排名： ---");
            run.WaitFor("Winner0/label_WinnerInfo: 等級：30");
            run.WaitFor("Winner2/label_WinnerName: LinYi\n    本機伺服器");
            // Its others (19 2, board 2).
            run.Do("click UILeaderboard.Loser_OnClick sprite_WinnerBG/sprite_Loser");
            Assert.Equal(Hex((byte)2, (byte)0), run.WaitReceived(19, 2));
            run.WaitFor("scrollView_Loser/Grid/Item0/Label_Info: 等級：8");
            Assert.DoesNotContain("scrollView_Loser/Grid/Item1/", run.Screen);

            // A group without an open board asks nothing.
            run.Do("click UILeaderboard.GroupTag3_OnClick Groups/sprite_GroupTag3");
            run.WaitFor("label_Message: 目前沒有開放的排行榜");
            run.WaitCount("19 1", 2);
        }
    }

    [Fact]
    public void InnServesItsGuestsAndCallsNewOnes()
    {
        using (GameRun run = InTownAs("innkeeper"))
        {
            run.Menu("客棧");
            run.WaitFor("[UIInn]");
            run.Do("click UIInn.Tab_OnClick Tabs/Tab0");
            run.WaitFor("tab0/label_InnStar: 3");
            run.WaitFor("tab0/label_CustomGetNum: 今日招攬：2 / 3");
            run.WaitFor("Grid/Item0/Label_Function: 泡溫泉");
            run.WaitFor("Grid/Item1/Label_Hint: 想喝一杯好酒");
            Assert.Matches(@"HotSpring2/Label: \d+:\d\d", run.Screen);

            // The hot spring guest takes spring 1 (2 is in use), pays and leaves.
            run.Do("click UIInn.Costom_Onclick tab0/scrollView_Custom/Grid/Item0/Button_BG");
            Assert.Equal(Hex((byte)1, (byte)1), run.WaitReceived(18, 8));
            run.WaitFor("label_Message: 淬體丹2");
            run.WaitFor("Grid/Item0/Label_Function: 喝酒");
            Assert.Matches(@"HotSpring1/Label: \d+:\d\d", run.Screen);
            // A spring in use offers to be cleaned for cash at once; not taken.
            run.Do("click UIInn.HotSpring_OnClick tab0/HotSpringGroup/HotSpring2");
            run.WaitFor("sprite_BG/label_Title: 整理溫泉");
            run.Do("click UICheckBox.Button_3_OnClick sprite_BG/sprite_Button_3");

            // The wine guest gets the free wine.
            run.Do("click UIInn.Costom_Onclick tab0/scrollView_Custom/Grid/Item0/Button_BG");
            run.WaitFor("WineWindow/Wine1/Label: 免費");
            run.WaitFor("WineWindow/Wine2/Label: 剩餘2");
            run.Do("click UIInn.Wine_OnClcik tab0/WineWindow/Wine1");
            Assert.Equal(Hex((byte)2, (byte)0), run.WaitReceived(18, 10));
            run.WaitFor("label_Message: 淬體丹1");

            run.Do("click UIInn.GetComstom_OnClick tab0/OpenInMyInn/sprite_GetComstom");
            run.WaitFor("label_Message: 新的客人上門了");
            run.WaitFor("Grid/Item0/Label_Function: 打賞");
            run.WaitFor("tab0/label_CustomGetNum: 今日招攬：1 / 3");
            run.Do("wait 40");  // the wine guest's leaving (a tween of a second) takes no taps
            // The money guest is tipped (18 14, guest 3): 300 money, and he leaves; the inn's takings are tossed (18 12,
            // two coins heads up), shown in the coin window with the inn's money.
            run.Do("click UIInn.Costom_Onclick tab0/scrollView_Custom/Grid/Item0/Button_BG");
            Assert.Equal(Hex((byte)3), run.WaitReceived(18, 14));
            run.WaitFor("label_Message: 金幣300");
            run.WaitFor("tab0/Money/label_Money: 5300");
            run.WaitFor("MoneyWindow/DrawAgainButton/Label: 再擲一次");
            // Tossed again for 10 cash (5 90: InnGerMoneyAgain 58, kind 1, the price), confirmed: four heads up; the
            // takings taken (18 12): 100 money a coin heads up, and the window closes. The inn's own labels follow.
            run.Do("click UIInn.AgainMoney_OnClick tab0/MoneyWindow/DrawAgainButton");
            run.WaitFor("label_Content: 是否花費元寶再擲一次？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)58, (byte)1, 10u), run.WaitReceived(5, 90));
            run.WaitFor("label_Cash: 90");
            run.WaitFor("tab0/Gold/label_Gold: 90");
            run.Do("click UIInn.GetMoney_OnClick tab0/MoneyWindow/sprite_GetMoney");
            run.WaitReceived(18, 12);
            run.WaitFor("label_Message: 金幣400");
            run.WaitFor("tab0/Money/label_Money: 5700");
            Assert.DoesNotContain("MoneyWindow/", run.Screen);
            // The friends' visits (18 25), in their window, closed again.
            run.Do("click UIInn.FriendComeWindowOpen_OnClick tab0/OpenInMyInn/sprite_FriendCome");
            run.WaitReceived(18, 25);
            run.WaitFor("Item0/Label_Come: 3月4日　LinYi來客棧幫忙，發展度+20，金幣+100");
            run.Do("click UIInn.FriendComeWindowClose_OnClick tab0/FriendComeWindow/sprite_Close");
            Assert.DoesNotContain("Label_Come", run.Screen);

            // The beauties' window: 蘇小小's skill is the inn's (the hot springs' takings), so she is placed in slot 1
            // (18 21: her id, the slot) and taken off again (18 22).
            const string Slot1 = "tab0/EquipBeautyWindow/scrollView_Slot/beautySlotController/Item0/Button_Slot1/Sprite_BG";
            run.Do("click UIInn.Beauty_OnClick tab0/OpenInMyInn/beautyButton");
            run.WaitFor("EquipBeautyWindow/label_BeautyName: 蘇小小");
            run.WaitFor("EquipBeautyWindow/label_BeautySkillEffect: 溫泉收益10.0%");
            run.WaitFor("EquipBeautyWindow/label_BeautyEquipButton: 安排");
            run.Do("click UIInn.BeautySlot_OnClick " + Slot1);
            run.Do("click UIInn.EquipBeauty_OnClick tab0/EquipBeautyWindow/label_BeautyEquipButton");
            Assert.Equal(Hex((ushort)2902, (byte)1), run.WaitReceived(18, 21));
            run.WaitFor("EquipBeautyWindow/label_BeautyEquipButton: 撤下");
            run.Do("click UIInn.EquipBeauty_OnClick tab0/EquipBeautyWindow/label_BeautyEquipButton");
            Assert.Equal(Hex((ushort)2902, (byte)1), run.WaitReceived(18, 22));
            run.WaitFor("EquipBeautyWindow/label_BeautyEquipButton: 安排");
            run.Do("click UIInn.EquipBeautyWindowClose_OnClick tab0/EquipBeautyWindow/sprite_Close");
            run.Do("click UIInn.Tab_OnClick Tabs/Tab1");
            // The book: the beauty he has met (star 2, feel 300 of the 600 to star 3), and her page.
            run.WaitFor(Beauty + "Label_Name: 蘇小小");
            run.WaitFor(Beauty + "Label_Feel: 300 / 600");
            Assert.DoesNotContain(Beauty + "Label_NoGet", run.Screen);
            run.Do("click UIInn.IllustratedNpc_OnClick " + BeautyPoint);
            run.WaitFor("functionTab0/lable_NpcDescription: 江南名妓，琴藝無雙。");
            run.WaitFor("functionTab0/label_NextStar: 3 / 20");
            // A talk, free today (5 90: FreeBeautyTalk, kind, price 0, her id): her answer and her feel +5.
            run.Do("click UIInn.IllustratedFunction_OnClick tab1/Other/FunctionButtonGroup/FunctionTab1");
            run.Do("click UIInn.Talk_OnClick tab1/Other/functionTab1/scrollView_Talk/talkController/Item0/Button");
            Assert.Equal(Hex((byte)5, (byte)1, 0u, 2902u, 0u), run.WaitReceived(5, 90));
            run.WaitFor("label_Title: 蘇小小的回應");
            run.WaitFor("label_Message: 蘇小小的好感+5");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            // The first gift, for 1000 money (confirmed), brings 3 kisses; a kiss given brings her charm.
            run.Do("click UIInn.IllustratedFunction_OnClick tab1/Other/FunctionButtonGroup/FunctionTab2");
            run.Do("click UIInn.SendGift_OnClcik tab1/Other/functionTab2/scrollView_Gift/giftController/Item0/Sprite_GiftBG");
            run.WaitFor("label_Content: 是否花費1000金幣購買胭脂水粉送給蘇小小？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)50, (byte)1, 1000u, 2902u, 0u), run.WaitReceived(5, 90));
            run.WaitFor("functionTab2/label_KissNum: 擁有香吻：8");
            run.Do("click UIInn.KissUse_OnClick tab1/Other/functionTab2/sprite_KissUse");
            run.Do("click UICountBox.Submit_OnClick sprite_BG/sprite_Submit");
            Assert.Equal(Hex((ushort)2902, (ushort)1), run.WaitReceived(18, 3));
            run.WaitFor("label_Message: 蘇小小的親密+10");
            run.WaitFor("functionTab2/label_KissNum: 擁有香吻：4");
            run.Do("click UIInn.Illustrated_OnClick tab1/Other/sprite_Illustrated");
            Assert.DoesNotContain("functionTab2/", run.WaitFor(Beauty + "Label_Name: 蘇小小"));
            // The town's red dots read the black market's counts of his login (kind 21).
            Assert.DoesNotContain("KeyNotFoundException", run.Log);
        }
    }

    // Innkeeper's food guest (guest 4 of his login, kind Eat) is served the free dish (18 15: the guest, 1) and leaves; the
    // delegation's price (5 98, EUISell 59 InnVip) is paid (5 90, confirmed) and the innkeeper serves the guests left
    // (18 8, 18 10), whose rewards show together when the inn is synced (18 20).
    [Fact]
    public void InnFeedsTheFoodGuestAndDelegatesTheOthers()
    {
        using (GameRun run = InTownAs("innkeeper"))
        {
            run.Menu("客棧");
            run.WaitFor("[UIInn]");
            run.Do("click UIInn.Tab_OnClick Tabs/Tab0");
            run.WaitFor("Grid/Item2/Label_Function: 吃飯");
            run.Do("click UIInn.Costom_Onclick tab0/scrollView_Custom/Grid/Item2/Button_BG");
            run.WaitFor("EatWindow/Sprite_Eat1/Label: 免費");
            run.WaitFor("EatWindow/Sprite_Eat2/Label: 剩餘1");
            run.Do("click UIInn.EatNormal_OnClick tab0/EatWindow/sprite_EatNormal");
            Assert.Equal(Hex((byte)4, (byte)1), run.WaitReceived(18, 15));
            run.WaitFor("label_Message: 淬體丹1");
            run.Do("wait 100");  // the dish's tween closes the food window
            Assert.DoesNotContain("Item2/Label_Function", run.Screen);

            run.Do("click UIInn.Delegate_OnClick tab0/OpenInMyInn/sprite_Delegate");
            run.WaitFor("label_Content: 是否花費元寶委託掌櫃，自動接待所有客人？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal(Hex((byte)59, (byte)1, 30u), run.WaitReceived(5, 90));
            run.WaitFor("[UIGetItemBox]");
            run.WaitFor("itemWidget/label_Stack: 3\n");
            run.WaitFor("tab0/label_CustomNum: 客人：0 / 50");
            run.WaitFor("label_Cash: 70");
            Assert.DoesNotContain("Label_Function", run.Screen);
        }
    }

    // Town 1 stands on plant 1: its npc is placed as a role of the stage. The inn stays shut below level 32
    // (Inn.IsInnOpen): the book of beauties is all that opens, with the beauty he has not met.
    [Fact]
    public void TownPlantPlacesItsNpcAndTheInnWaitsForLevel32()
    {
        using (GameRun run = GameRun.InTown())
        {
            run.WaitFor("(Npc)_HUD/label_Name: 客棧掌櫃");
            run.Menu("客棧");
            run.WaitFor("[UIInn]");
            run.WaitFor("Tabs/Tab1/Label: 美人圖鑑");
            Assert.DoesNotContain("Tabs/Tab0/", run.Screen);
            Assert.DoesNotContain("tab0/", run.Screen);
            run.WaitFor(Beauty + "Label_NoGet: 未獲得");
            // Her page tells where she is met (UIWarriorInfo on its sources).
            run.Do("click UIInn.IllustratedNpc_OnClick " + BeautyPoint);
            run.WaitFor("functionTab0/label_NpcGetMethod: 尚未結識蘇小小");
            run.Do("click UIInn.WarriorSource_OnClick tab1/Other/functionTab0/label_NpcGetMethod");
            run.WaitFor("[UIWarriorInfo]");
            run.WaitFor("label_BigWarrionrName: 蘇小小");
        }
    }

    // Guild members: by career (boss, second boss, member), then online first, higher level, more
    // contribution.
    [Fact]
    public void GuildMembersAreSortedByCareerOnlineLevelAndContribution()
    {
        Guild guild = new Guild();
        Func<string, EGuildCareer, bool, ushort, uint, GuildMemberData> member = (name, career, online, level, contribute) =>
            new GuildMemberData { GuildCareer = career, CountContribute = contribute, FriendData = new FriendSaveData { name = name, isOnline = online, level = level } };
        guild.playerGuildData.GuildMemberList.AddRange(new[]
        {
            member("a", EGuildCareer.Normal, false, 30, 5),
            member("b", EGuildCareer.Normal, true, 10, 1),
            member("c", EGuildCareer.Normal, true, 10, 9),
            member("d", EGuildCareer.Boss, false, 1, 0),
            member("e", EGuildCareer.Normal, true, 20, 0),
            member("f", EGuildCareer.SecondBoss, true, 5, 0),
        });
        guild.SortGuildMember();
        Assert.Equal("dfecba", string.Concat(guild.playerGuildData.GuildMemberList.Select(m => m.FriendData.name)));
    }

    // A board is open only inside its dates (years from 2000, both ends counted) and, when durationDays is
    // set, on the days from startDays after the server's start.
    [Theory]
    [InlineData(0, 0, "2024-06-01 12:00", true)]
    [InlineData(0, 0, "2099-12-31 23:59", true)]
    [InlineData(0, 0, "2100-01-01 00:00", false)]
    [InlineData(2, 3, "2024-01-02 23:00", false)]
    [InlineData(2, 3, "2024-01-03 00:30", true)]
    [InlineData(2, 3, "2024-01-05 23:00", true)]
    [InlineData(2, 3, "2024-01-06 00:00", false)]
    public void LeaderboardIsOpenInsideItsWindow(byte startDays, byte durationDays, string now, bool open)
    {
        LeaderboardData board = new LeaderboardData
        {
            startYear = 0, startMonth = 1, startDay = 1,
            endYear = 99, endMonth = 12, endDay = 31, endHour = 23, endMinute = 59,
            startDays = startDays, durationDays = durationDays,
        };
        Assert.Equal(open, board.CheckInTime(new DateTime(2024, 1, 1, 20, 0, 0), DateTime.Parse(now)));
    }
}
