/*
 * Handles incoming server packets for guild activities, event mini-games, the quiz game and
 * PVP/3V3 matching. Each handler reads fields from the packet in sequence, often starting with a
 * result byte. It then updates shared state such as Guild.Inst activity lists and cooldowns,
 * Role.Inst red dots or static fields on UI classes, or it passes the rest of the packet to a UI
 * panel or manager that decodes it. Since every Get consumes the next field, the order of Get
 * calls must match the server's layout, and conditional reads depend on earlier values. After
 * changing state, handlers usually refresh the guild UI or red dots.
 */
using System;

/// <summary>
///   协议注册专用
/// </summary>
public partial class ProtocolController
{
    /// <summary>
    /// Every Protocol_* handler below has this signature: it takes one Packet and returns nothing.
    /// </summary>
    public delegate void ProtocolHandler(Packet packet);



    // Guild
    public void Protocol_021_032(Packet packet)
    {
        // The Guild singleton decodes the whole packet, so this handler reads nothing itself.
        Guild.Inst.UpdatePlayerGuildInfo(packet);
    }

    public void Protocol_021_033(Packet packet)
    {
        // Result byte: 1 is success and any other value is only logged. The rest of the packet is
        // read only on success.
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                {
                    // Guild reads the remaining message data first. Then the message list of the
                    // guild panel is refreshed, but only if that panel is found; the panel
                    // reference is tested with its bool conversion.
                    Guild.Inst.ReciveSendMessaggeSucess(packet);
                    UIGuild addGuildMessageView = UIs.GetUI<UIGuild>();
                    if (addGuildMessageView)
                    {
                        addGuildMessageView.messageItemController.UpdateTo(0, 0);
                    }
                }
                break;
            default:
                D.Log(res);
                break;
        }
    }

    public void Protocol_021_034(Packet packet)//同志留言板
    {
        Guild.Inst.ReciveMessaggeBoardData(packet);
    }

    public void Protocol_021_041(Packet packet)//工會本地圖 佔領成功
    {
        // Fields arrive as character ID, character name, guild ID, guild name. The two names fill
        // the placeholders of text 721 in that order.
        uint charactorID = packet.Get<uint>((uint)0);
        string charactorName = packet.Get<string>(string.Empty);
        uint guildID = packet.Get<uint>((uint)0);
        string guildName = packet.Get<string>(string.Empty);

        string str = string.Format(Text.Get(721), charactorName, guildName);
        UIs.AddMarqueeMessage(str);
    }

    public void Protocol_021_042(Packet packet)
    {
        string charactorName = packet.Get<string>(string.Empty);
        byte index = packet.Get<byte>((byte)0);
        // Text 723 takes the character name first and the index byte second.
        string str = string.Format(Text.Get(723), charactorName, index);

        UIs.AddMarqueeMessage(str);
    }






    public void Protocol_021_051(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                {
                    // On success the location data is parsed before the UI refresh, red dot update
                    // and tab opening, so those steps see the new state.
                    Guild.Inst.GetLocationActivity(packet);
                    Guild.Inst.RefreshGuildInfoUI();
                    Role.Inst.UpdateRedDot(EUIFunction.Guild);
                    Guild.Inst.OpenActivity(EGuildActivityTabKind.Location);
                }
                break;
            default:
                D.Log(res);
                break;
        }
    }




    public void Protocol_021_052(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                UIs.AddCenterMessage(Text.Get(50113));
                break;
            default:
                D.Log(res);
                break;
        }
    }

    public void Protocol_021_053(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                {
                    // Success shows GPS hint 50132 if the guild panel exists, plays sound 21021,
                    // sets IsInLocation and then refreshes the guild UI, which happens after the
                    // flag is set.
                    UIGuild UIGuild = UIs.GetUI<UIGuild>();
                    if (UIGuild)
                    {
                        UIGuild.PlayGpsHint(Text.Get(50132));
                    }
                    Audio.PlaySound(21021);
                    Guild.Inst.location.IsInLocation = true;
                    Guild.Inst.RefreshGuildInfoUI();
                }
                break;
            default:
                D.Log(res);
                // Any non-success code is logged and calls TweenGpsFinish on the open panel
                // instead of showing a hint.
                UIGuild UIGuildb = UIs.GetUI<UIGuild>();
                if (UIGuildb)
                {
                    UIGuildb.TweenGpsFinish();
                }
                break;
        }
    }

    public void Protocol_021_054(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
            {
                // Code 1 plays hint 50133 and sound 21022. Unlike the previous handler, it leaves
                // IsInLocation unchanged.
                UIGuild UIGuild = UIs.GetUI<UIGuild>();
                if (UIGuild)
                {
                    UIGuild.PlayGpsHint(Text.Get(50133));
                }
                Audio.PlaySound(21022);
                Guild.Inst.RefreshGuildInfoUI();
            }
                break;
            case 2:
                // Code 2 shows message 52228 and then finishes the GPS tween. The inner braces
                // scope UIGuildc so it does not collide with the names used in the other cases.
                UIs.AddCenterMessage(Text.Get(52228));

                {
                    UIGuild UIGuildc = UIs.GetUI<UIGuild>();
                    if (UIGuildc)
                    {
                        UIGuildc.TweenGpsFinish();
                    }
                }
                break;
            default:
                D.Log(res);
                UIGuild UIGuildb = UIs.GetUI<UIGuild>();
                if (UIGuildb)
                {
                    UIGuildb.TweenGpsFinish();
                }
                break;
        }
    }

    public void Protocol_021_055(Packet packet)
    {
        // Same steps as the success branch of Protocol_021_051, but there is no result byte and no
        // tab is opened.
        Guild.Inst.GetLocationActivity(packet);
        Guild.Inst.RefreshGuildInfoUI();
        Role.Inst.UpdateRedDot(EUIFunction.Guild);
    }

    public void Protocol_021_056(Packet packet)
    {
        byte numb = packet.Get<byte>((byte)0);
        // The money activity list is rebuilt from scratch. Each entry has three fields: Index,
        // NpcKind, HaveGet. For example, numb = 2 means six fields are read, followed by the
        // cooldown uint and the donate-count byte.
        Guild.Inst.moneyActivity.Clear();

        for (int i = 0; i < numb; i++)
        {
            GuildMoneyActivityData moneyData = new GuildMoneyActivityData();
            moneyData.Index = packet.Get<byte>((byte)0);
            moneyData.NpcKind = packet.Get<byte>((byte)0);
            moneyData.HaveGet = packet.Get<bool>(true);
            Guild.Inst.moneyActivity.Add(moneyData);
        }
        // The cooldown arrives as seconds and is turned into an absolute time from the current
        // server time. For example, 300 sets it five minutes after serverDateTime.
        Guild.Inst.moneyActivityCD = Role.Inst.serverDateTime.AddSeconds(packet.Get<uint>((uint)0));
        Guild.Inst.moneyDonateCount = packet.Get<byte>((byte)0);

        Guild.Inst.RefreshGuildInfoUI();
        Guild.Inst.OpenActivity(EGuildActivityTabKind.Money);
    }

    public void Protocol_021_057(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                UIs.AddCenterMessage(Text.Get(50957));
                break;
            default:
                break;

        }
    }

    public void Protocol_021_058(Packet packet)
    {
        byte index = packet.Get<byte>((byte)0);
        bool findDonate = false;

        // Updates one entry or adds it, keyed by Index. A match is replaced in place and the loop
        // stops at the first match. With no match, the entry is added to the end. For example, if
        // the list holds indexes 1 and 2 and index 3 arrives, 3 is appended.
        for (int i = 0; i < Guild.Inst.moneyActivity.Count; i++)
        {
            if(index == Guild.Inst.moneyActivity[i].Index)
            {
                GuildMoneyActivityData moneyData = new GuildMoneyActivityData();
                moneyData.Index = index;
                // NpcKind and HaveGet are read in only one of the two branches, so the packet is
                // consumed the same way whether or not a match is found.
                moneyData.NpcKind = packet.Get<byte>((byte)0);
                moneyData.HaveGet = packet.Get<bool>(true);

                Guild.Inst.moneyActivity[i] = moneyData;
                findDonate = true;

                break;
            }
        }
        if(findDonate == false)
        {
            GuildMoneyActivityData moneyData = new GuildMoneyActivityData();
            moneyData.Index = index;
            moneyData.NpcKind = packet.Get<byte>((byte)0);
            moneyData.HaveGet = packet.Get<bool>(true);
            Guild.Inst.moneyActivity.Add(moneyData);
        }

        // The donate count always comes last, after the one entry.
        Guild.Inst.moneyDonateCount = packet.Get<byte>((byte)0);
        Guild.Inst.RefreshGuildInfoUI();
    }

    public void Protocol_021_059(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                // Same flow as the location result handler, but for the fire activity and its tab.
                Guild.Inst.GetFireActivity(packet);
                Guild.Inst.RefreshGuildInfoUI();
                Role.Inst.UpdateRedDot(EUIFunction.Guild);
                Guild.Inst.OpenActivity(EGuildActivityTabKind.Fire);
                break;
            default:
                D.Log(res);
                break;
        }
    }

    public void Protocol_021_061(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);
        // The result is logged for every value, and only 1 shows a message.
        D.Log(res);


        switch (res)
        {
            case 1:
                UIs.AddCenterMessage(Text.Get(50112));
                break;
        }

    }

    public void Protocol_021_062(Packet packet)
    {
        // Pushed fire update: parse, refresh, red dot. It has no result byte and opens no tab.
        Guild.Inst.GetFireActivity(packet);
        Guild.Inst.RefreshGuildInfoUI();
        Role.Inst.UpdateRedDot(EUIFunction.Guild);
    }

    public void Protocol_021_063(Packet packet)
    {
        // The kind byte is compared with EGuildActivityTabKind values. It clears that tab's look
        // flag and reads any extra fields that kind carries.
        byte kind = packet.Get<byte>((byte)0);

        switch (kind)
        {
            case (byte)EGuildActivityTabKind.Location:
                Guild.Inst.isLocationLook = false;
                // Only Location, Fire and Money carry a cooldown in seconds. The other kinds read
                // nothing after the kind byte.
                Guild.Inst.location.CD = Role.Inst.serverDateTime.AddSeconds(packet.Get<uint>((uint)0));
                break;
            case (byte)EGuildActivityTabKind.Fire:
                Guild.Inst.isFireLook = false;
                Guild.Inst.fireActivity.CD = Role.Inst.serverDateTime.AddSeconds(packet.Get<uint>((uint)0));
                break;
            case (byte)EGuildActivityTabKind.SelfLocation:
                Guild.Inst.isSelfLocationLook = false;
                break;
            case (byte)EGuildActivityTabKind.Money:
                Guild.Inst.moneyActivityCD = Role.Inst.serverDateTime.AddSeconds(packet.Get<uint>((uint)0)); 
                // The bool read here is stored inverted as the money look flag, and then the
                // donate count follows.
                Guild.Inst.isMoneyActivityLook = !packet.Get<bool>(true);
                Guild.Inst.moneyDonateCount = packet.Get<byte>((byte)0);
                break;
            case (byte)EGuildActivityTabKind.RobHistory:
                Guild.Inst.isRobHistoryDataLook = false;
                break;
            case (byte)EGuildActivityTabKind.MessageBoard:
                Guild.Inst.isMessageBoardLook = false;
                break;
        }

        // Red dots are recalculated for any kind, including values that match no case.
        Role.Inst.UpdateRedDot(EUIFunction.Guild);
    }

    public void Protocol_021_064(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                UIs.AddCenterMessage(Text.Get(52555));
                break;
            default:
                D.Log(res);
                break;
        }
    }

    public void Protocol_021_065(Packet packet)
    {
        // Guild decodes the rob history from the packet.
        Guild.Inst.ReciveRobHistoryData(packet);
    }

    public void Protocol_021_066(Packet packet)
    {
        // Guild decodes the horse-car update from the packet.
        Guild.Inst.ReciveUpdateRobHorseCar(packet);
    }



    public void Protocol_022_001(Packet packet)
    {
        byte activityIndex = packet.Get<byte>((byte)0);
        // An activity index of 0 ends handling before any score fields are read.
        if (activityIndex == 0) return;

        DropCupData dropCupData = new DropCupData();
        // The five score bytes are read in this order, and they fill DropCupData field by field.
        dropCupData.nowScore = packet.Get<byte>((byte)0);
        dropCupData.gameType = packet.Get<byte>((byte)0);
        dropCupData.maxScore = packet.Get<byte>((byte)0);
        dropCupData.addProbability = packet.Get<byte>((byte)0);
        dropCupData.getPrize = packet.Get<byte>((byte)0);

        UIActivity_DropCup dropCupActivity = UIs.GetUI<UIActivity_DropCup>();
        if (dropCupActivity)
        {
            // The panel is opened if it is hidden, and then it receives the data. GetUI returns
            // the panel even when it is not visible.
            if (!dropCupActivity.isVisible) UIs.OpenUI<UIActivity_DropCup>();
            dropCupActivity.UpdateData(dropCupData);
        }
    }

    public void Protocol_022_002(Packet packet)
    {
        UIActivity_DropCup dropCupActivity = UIs.GetUI<UIActivity_DropCup>();
        // Rewards are shown only while the drop-cup panel is visible. RecieveAndShowReward takes
        // the packet by ref and reads the reward fields itself.
        if (!dropCupActivity.isVisible) return;
        UIGetItemBox.RecieveAndShowReward(EOpenUI.UI, Text.Get(38305), ref packet);
    }

    public void Protocol_022_003(Packet packet)
    {
        // Both bytes are read before the visibility check and are passed to DoFunction only when
        // the panel is shown.
        byte appointmentNumber = packet.Get<byte>((byte)0);
        byte winKind = packet.Get<byte>((byte)0);

        UIActivity_DropCup dropCupActivity = UIs.GetUI<UIActivity_DropCup>();
        if (dropCupActivity.isVisible)
            dropCupActivity.DoFunction(appointmentNumber, winKind);
    }

    public void Protocol_022_004(Packet packet)
    {
        // The result is only logged; 1 counts as success.
        byte result = packet.Get<byte>((byte)0);
        switch (result)
        {
            case 1:
                D.Log("22_4 Success");
                break;
            default:
                D.Log("22_4 Fail");
                break;
        }

    }

    public void Protocol_022_005(Packet packet)
    {
        byte result = packet.Get<byte>((byte)0);

        switch (result)
        {
            case 1:
                // On success the cost uint goes to DoFunction along with the literal 11, but only
                // while the panel is visible.
                uint cost = packet.Get<uint>((uint)0);
                UIActivity_DropCup dropCupActivity = UIs.GetUI<UIActivity_DropCup>();
                if (dropCupActivity.isVisible)
                    dropCupActivity.DoFunction(11, cost);
                D.Log("22_5 Success");
                break;
            default:
                D.Log("22_5 Fail " + result);
                break;
        }
    }

    public void Protocol_022_006(Packet packet)
    {
        byte type = packet.Get<byte>((byte)0);

        switch (type)
        {
            case 0:
                D.Log("22_6 Scratch Fail recive");
                break;
            case 1:
                // Type 1 carries one RewardData for the scratch panel. Type 0 only logs, and other
                // values are ignored.
                RewardData rewardData = packet.Get<RewardData>(default(RewardData));
                UIs.GetUI<UIScratch>().SetData(rewardData);
                break;
        }
    }

    public void Protocol_022_007(Packet packet)
    {
        // Both known results only log.
        byte result = packet.Get<byte>((byte)0);

        switch (result)
        {
            case 0:
                D.Log("22_7 Fail");
                break;
            case 1:
                D.Log("22_7 Success");
                break;
        }

    }

    public void Protocol_022_008(Packet packet)
    {
        byte num = packet.Get<byte>((byte)0);
        // 255 asks the existing scratch panel to call RandomTimeSend. Values from 5 to 254 set the
        // static isFull flag. Values from 0 to 4 open the scratch UI. For example, num = 5 marks
        // it full and does not open it.
        if (num == 255)
        {
            UIs.GetUI<UIScratch>().RandomTimeSend();
        }
        else if (num >= 5)
        {
            UIScratch.isFull = true;
        }
        else
        {
            UIScratch.OpenUI();
        }
    }

    // Cookie
    public void Protocol_022_011(Packet packet)
    {
        byte result = packet.Get<byte>((byte)0);
        // The cookie state is stored before the result is checked, so it updates on failure as
        // well.
        Role.Inst.eatCookieState = packet.Get<byte>((byte)0);

        switch (result)
        {
            case 1:
                Role.Inst.EatCookieSuccess();
                Role.Inst.UpdateRedDot(EUIFunction.EatCookie);
                break;
            default:
                Role.Inst.WarningEatCookie();
                break;
        }
    }



    public void Protocol_022_016(Packet packet)
    {
        byte state = packet.Get<byte>((byte)0);

        // State 0 shows message 38413 and reads no more fields. State 1 carries a uint top score
        // and a flag byte.
        switch (state)
        {
            case 0:
                UIs.AddCenterMessage(Text.Get(38413));
                break;
            case 1:

                // The top score is written into the Feast panel before the flag byte decides
                // whether to open the panel (0) or show message 38414 (non-zero).
                UIs.GetUI<UIActivity_Feast>().mTodayTopScore = packet.Get<uint>((uint)0);
                byte haveOldInfo = packet.Get<byte>((byte)0);

                if (haveOldInfo == 0)
                    UIs.OpenUI<UIActivity_Feast>();
                else
                    UIs.AddCenterMessage(Text.Get(38414));
                break;
        }
    }

    public void Protocol_022_017(Packet packet)
    {
        byte state = packet.Get<byte>((byte)0);

        switch (state)
        {
            case 0:
                // Only a failure state is logged; state 1 does nothing.
                D.Log("失敗");
                break;
            case 1:
                break;
        }
    }

    public void Protocol_022_018(Packet packet)
    {
        // Both states only log.
        byte state = packet.Get<byte>((byte)0);

        switch (state)
        {
            case 0:
                D.Log("失敗");
                break;
            case 1:
                D.Log("成功");
                break;
        }
    }

    public void Protocol_022_019(Packet packet)
    {
        byte state = packet.Get<byte>((byte)0);
        switch (state)
        {
            case 0:
                D.Log("失敗");
                break;
            case 1:
                // On success one byte is skipped. Then a count byte is read, followed by that many
                // RewardData entries. For example, a count of 3 reads three rewards before the red
                // dots for three functions are refreshed.
                packet.Get<byte>((byte)0);
                byte count = packet.Get<byte>((byte)0);
                RewardData[] rewards = new RewardData[count];
                for (int i = 0; i < count; i++)
                {
                    rewards[i] = packet.Get<RewardData>(default(RewardData));
                }
                Role.Inst.UpdateRedDot(EUIFunction.Activity);
                Role.Inst.UpdateRedDot(EUIFunction.TreasureYang);
                Role.Inst.UpdateRedDot(EUIFunction.BattleShip);
                break;
            case 2:
                break;
        }
    }

    public void Protocol_022_020(Packet packet)
    {
        // The fields are read in the order byte, ushort, ushort, byte. They are passed on only
        // while the drop-cup panel is visible.
        byte return1 = packet.Get<byte>((byte)0);
        ushort return2 = packet.Get<ushort>((ushort)0);
        ushort return3 = packet.Get<ushort>((ushort)0);
        byte return4 = packet.Get<byte>((byte)0);


        UIActivity_DropCup ui = UIs.GetUI<UIActivity_DropCup>();
        if (ui.isVisible)
        {
            ui.ReSetCumulativeGame(return1, return2, return3, return4);
        }
    }

    public void Protocol_022_021(Packet packet)
    {
        // The result is logged first. The panel is looked up once and used by both the cases and
        // the final call.
        byte re = packet.Get<byte>((byte)0);
        D.Log(re);

        UIMoneyCome moneyCome = UIs.GetUI<UIMoneyCome>();


        switch (re)
        {
            case 1:
                // Code 1 carries the amount as a ushort for text 38540. It also advances the
                // static money stage by one, and plays the effect if the panel exists.
                ushort getMoney = packet.Get<ushort>((ushort)0);
                string getGold = string.Format(Text.Get(38540), getMoney);
                UIs.AddCenterMessage(getGold);


                UIMoneyCome.moneyStage++;
                if (moneyCome)
                {
                    moneyCome.PlayMoneyEffect();
                }
                break;
            case 2:

                // Code 2 replaces the stage with the server's value instead of incrementing it.
                UIMoneyCome.moneyStage = packet.Get<byte>((byte)0);

                break;
        }

        // Whatever the code, an existing panel runs SetMoneyIsCanPlay at the end.
        if (moneyCome)
        {
            moneyCome.SetMoneyIsCanPlay();
        }
    }

    public void Protocol_022_022(Packet packet)
    {
        // The stage is stored in the static field before the panel is opened.
        UIMoneyCome.moneyStage = packet.Get<byte>((byte)0);
        UIs.OpenUI<UIMoneyCome>();
    }

    /// <summary>
    /// 抽签
    /// </summary>
    public void Protocol_022_023(Packet packet)
    {
        UIActivity_DrawLots UICtiDrawLots = UIs.GetUI<UIActivity_DrawLots>();
        // The draw-lots panel decodes the opening data from the packet.
        UICtiDrawLots.InitOpen(packet);
    }

    /// <summary>
    /// 抽签
    /// </summary>
    public void Protocol_022_024(Packet packet)
    {
        UIActivity_DrawLots UICtiDrawLots = UIs.GetUI<UIActivity_DrawLots>();
        UICtiDrawLots.LotteryResult(packet);
    }

    /// <summary>
    /// 抽签
    /// </summary>
    public void Protocol_022_025(Packet packet)
    {
        UIActivity_DrawLots UICtiDrawLots = UIs.GetUI<UIActivity_DrawLots>();
        UICtiDrawLots.UpdateBillBoard(packet);
    }



    /// <summary>
    /// 小瑪莉 啟動
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_022_031(Packet packet)
    {
        // The Little Mary panel decodes the packet in each of these handlers.
        UIs.GetUI<UILittleMary>().UpdateLittleMary(packet);
    }

    /// <summary>
    /// 小瑪莉 播放結果
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_022_032(Packet packet)
    {
        UIs.GetUI<UILittleMary>().PlayLittleMary(packet);

    }

    /// <summary>
    /// 小瑪莉 新增特效
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_022_033(Packet packet)
    {
        UIs.GetUI<UILittleMary>().UpdateEffect(packet);

    }

    /// <summary>
    /// 小瑪莉 新增戰報訊息
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_022_034(Packet packet)
    {
        UIs.GetUI<UILittleMary>().UpdateBillboard(packet);

    }

    /// <summary>
    /// 小瑪莉 領獎
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_022_035(Packet packet)
    {
        UIs.GetUI<UILittleMary>().UpdateReward(packet);

    }


    // OOXX

    public void Protocol_023_001(Packet packet)
    {
        // The quiz panel decodes each of these packets itself.
        UIs.GetUI<UIActivity_OOXX>().UpdateQuestion(packet);
    }

    public void Protocol_023_002(Packet packet)
    {
        UIs.GetUI<UIActivity_OOXX>().UpdateAnswer(packet);
    }

    public void Protocol_023_003(Packet packet)
    {
        UIs.GetUI<UIActivity_OOXX>().PublishAnswer(packet);
    }

    public void Protocol_023_004(Packet packet)
    {
        UIs.GetUI<UIActivity_OOXX>().UpdateGameState(packet);
    }

    public void Protocol_023_005(Packet packet)
    {
        UIs.GetUI<UIActivity_OOXX>().UpdateMsg(packet);
    }

    public void Protocol_023_006(Packet packet)
    {
        UIs.GetUI<UIActivity_OOXX>().UpdateEmote(packet);
    }

    public void Protocol_023_007(Packet packet)
    {
        // Result 0 exits with false, and any non-zero value exits with true.
        byte result = packet.Get<byte>((byte)0);

        if (result == 0)
            UIs.GetUI<UIActivity_OOXX>().ExitGame(false);
        else
            UIs.GetUI<UIActivity_OOXX>().ExitGame(true);
    }

    public void Protocol_023_008(Packet packet)
    {
        UIs.OpenUI<UIActivity_OOXX>();
    }

    public void Protocol_023_009(Packet packet)
    {
        // Only sets the panel's start flag; the packet is not read.
        UIs.GetUI<UIActivity_OOXX>().bStart = true;
    }



    public void Protocol_023_010(Packet packet)
    {
        ushort eventId = packet.Get<ushort>((ushort)0);
        // Event IDs missing from activityData are ignored. Known IDs show a message only for the
        // three kinds listed.
        if (!Singleton<Data>.Inst.activityData.ContainsKey(eventId)) return;

        switch (Singleton<Data>.Inst.activityData[eventId].activityKind)
        {
            case EActivity.OXGame:
                UIs.AddCenterMessage(Text.Get(38212));
                break;
            case EActivity.PublicEnemy:
                UIs.AddCenterMessage(Text.Get(38375));
                break;
            case EActivity.ArathiBasin:
                UIs.AddCenterMessage(Text.Get(38991));
                break;
        }
    }

    public void Protocol_023_011(Packet packet)
    {
        uint time = packet.Get<uint>((uint)0);

        // Up to 60 the value is shown as is with text 38224. Above 60 it uses integer minutes with
        // text 38223. For example, 150 becomes 2, because uint division truncates.
        if (time <= 60)
        {
            UIs.GetUI<UIMessage>().ShowCenterMessage(string.Format(Text.Get(38224), time));
        }
        else
        {
            UIs.GetUI<UIMessage>().ShowCenterMessage(string.Format(Text.Get(38223), time / 60));
        }
    }

    // PVP
    public void Protocol_024_001(Packet packet)//集結成功 進入戰鬥 
    {
        // The first bool selects the branch. When it is false, ShowInfo gets zeros and nothing
        // else is read.
        if (packet.Get<bool>(false))
        {
            // Arguments are evaluated left to right, so the six reads follow the packet order:
            // byte, uint, ushort, byte, byte, byte.
            UIActivity_PVP.ShowInfo(true,
                packet.Get<byte>((byte)0),
                packet.Get<uint>((uint)0),
                packet.Get<ushort>((ushort)0),
                packet.Get<byte>((byte)0),
                packet.Get<byte>((byte)0),
                packet.Get<byte>((byte)0));

            // A second bool, when true, closes the PVP panel and opens a UIMissMa dialog that
            // calls back into UIActivity_PVP.MissMaCallback.
            if (packet.Get<bool>(false))
            {
                UIs.CloseUI<UIActivity_PVP>();
                UIs.OpenUI<UIMissMa>(
                    Text.Get(38958),
                    Text.Get(38959),
                    Text.Get(801),
                    string.Empty,
                    string.Empty,
                    new UIMissMa.MissMaCallback(UIActivity_PVP.MissMaCallback));
            }
        }
        else
            UIActivity_PVP.ShowInfo(false, 0, 0, 0, 0, 0, 0);
    }

    public void Protocol_024_002(Packet packet)
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                // Code 1 shows the wait state and returns, so only this code skips the follow-up
                // send below.
                UIActivity_PVP.ShowWait();
                return;
            case 2:
                break;
            case 3:
                UIs.AddCenterMessage(Text.Get(38940));
                break;
            case 4:
                UIs.AddCenterMessage(Text.Get(38941));
                break;
        }

        // Codes 2, 3, 4 and unknown values all end by sending message 24/1. Codes 3 and 4 first
        // show their messages.
        ClientSocket.Send(24, (byte)1, true);	
    }

    public void Protocol_024_003(Packet packet)//取消
    {
        byte res = packet.Get<byte>((byte)0);

        switch (res)
        {
            case 1:
                break;
        }

        // Message 24/1 is sent no matter what the result is.
        ClientSocket.Send(24, (byte)1, true);	
    }

    public void Protocol_024_004(Packet packet)//神秘人招瑪莎
    {
        UIActivity_PVP UIActActivity_PVP = UIs.GetUI<UIActivity_PVP>();
        // Without the PVP panel, no enemy fields are read.
        if (!UIActActivity_PVP)
            return;

        UIActActivity_PVP.enemyInfo = new PVPEnemyInfo();
        UIActActivity_PVP.enemyInfo.serverId = packet.Get<ushort>((ushort)0);
        UIActActivity_PVP.enemyInfo.name = packet.Get<string>(string.Empty);
        UIActActivity_PVP.enemyInfo.level = packet.Get<ushort>((ushort)0);
        UIActActivity_PVP.enemyInfo.score = packet.Get<uint>((uint)0);
        UIActActivity_PVP.enemyInfo.career = packet.Get<ECareer>(default(ECareer));

        ushort weapon = packet.Get<ushort>((ushort)0);
        // The weapon item ID is mapped through itemData. An ID missing from the table gives
        // EWeapon.None.
        UIActActivity_PVP.enemyInfo.weapon = Singleton<Data>.Inst.itemData.ContainsKey(weapon) ?
            ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weapon]) : EWeapon.None;

        // Exactly five warrior entries are read into indexes 0 to 4, so the warriors array needs
        // at least five slots.
        for (int i = 0; i < 5; i++)
        {
            UIActActivity_PVP.enemyInfo.warriors[i] = packet.Get<PVPEnemyInfo.PVPEnemyWarriorInfo>(default(PVPEnemyInfo.PVPEnemyWarriorInfo));
        }

        UIActivity_PVP.ShowEnemy();
    }

    public void Protocol_024_011(Packet packet)
    {
        // Code 1 is silent and code 2 opens a check box. Every other value shows a generic error
        // message.
        switch (packet.Get<byte>((byte)0))
        {
            case 1:
                break;
            case 2:
                UIs.OpenUI<UICheckBox>(
                    Text.Get(75667),
                    Text.Get(75668),
                    Text.Get(801));
                break;
            default:
                UIs.AddCenterMessage("Error !! Unknow");
                break;
        }
    }

    public void Protocol_024_012(Packet packet)
    {
        UIActivity_3V3 ui = UIs.GetUI<UIActivity_3V3>();
        if (ui == null)
            return;

        // The hire list is rebuilt. A ushort count is followed by that many HirePlayerInfo
        // entries, and each entry reads its own fields from the packet by ref.
        ui.hirePlayers.Clear();
        ushort length = packet.Get<ushort>((ushort)0);
        for (int i = 0; i < length; ++i)
        {
            ui.hirePlayers.Add(new HirePlayerInfo(ref packet, true));
        }

        // The state is set before UpdateUI or OpenUI, so the panel shows the hire-choose screen.
        ui.state = UIActivity_3V3.EState.HireChoose;

        if (ui.isVisible)
            ui.UpdateUI();
        else
            UIs.OpenUI<UIActivity_3V3>();
    }

    public void Protocol_024_013(Packet packet)
    {
        // Codes 2 and 3 open different check boxes, and codes 4 and 5 show center messages.
        // Unknown values show a generic error.
        switch (packet.Get<byte>((byte)0))
        {
            case 1:
                break;
            case 2:
                UIs.OpenUI<UICheckBox>(
                    Text.Get(75667),
                    Text.Get(75668),
                    Text.Get(801));
                break;
            case 3:
                UIs.OpenUI<UICheckBox>(
                    Text.Get(75680),
                    Text.Get(75681),
                    Text.Get(801));
                break;
            case 4:
                UIs.AddCenterMessage(Text.Get(50524));
                break;
            case 5:
                UIs.AddCenterMessage(Text.Get(76239));
                break;
            default:
                UIs.AddCenterMessage("Error !! Unknow");
                break;
        }
    }    

    public void Protocol_024_014(Packet packet)   // Deprecated
    {
    }

    public void Protocol_024_015(Packet packet)
    {
        byte result = packet.Get<byte>((byte)0);
        switch (result)
        {
            case 0:
                UIActivity_3V3 ui = UIs.GetUI<UIActivity_3V3>();
                if (ui == null)
                    return;

                for (int i = 0; i < ui.fightPlayers.Length; ++i)
                {
                    ui.fightPlayers[i] = new HirePlayerInfo(ref packet, false);
                }

                ui.state = UIActivity_3V3.EState.PairDone;

                if (ui.isVisible)
                    ui.UpdateUI();
                else
                    UIs.OpenUI<UIActivity_3V3>();
                break;
            case 1:
                UIs.OpenUI<UICheckBox>(
                    Text.Get(75690),
                    Text.Get(75691),
                    Text.Get(801));
                break;
        }
    }

    public void Protocol_024_017(Packet packet)
    {
        // Closes the 3V3 panel without reading the packet.
        UIs.CloseUI<UIActivity_3V3>();
    }








    //金榜

    // Leaderboard
    public void Protocol_024_065(Packet packet)
    {
        uint bet = 0;
        UIActivity_HonorGift UIHonorGift = UIs.GetUI<UIActivity_HonorGift>();
        // Nothing is read unless the honor-gift panel exists.
        if (UIHonorGift != null)
        {
            // Kind 1 carries one saved leaderboard entry. Kind 2 carries a counted list of
            // entries. Other kinds read nothing more but still refresh the panel.
            byte betKind = packet.Get<byte>((byte)0);
            if (betKind == 1)
            {
                bet = packet.Get<uint>(0);
                UIHonorGift.Bet1Coins = bet;
                UIHonorGift.Bet1DateTime = packet.Get<byte>((byte)0);
                byte set = packet.Get<byte>((byte)0);
                // A zero set flag clears the coins, saved data and both flags. Otherwise one entry
                // (server ID, role ID, name) is stored and marked loaded. IsBet1Set ends false
                // either way.
                if (set == 0)
                {
                    bet = 0;
                    UIHonorGift.Bet1Coins = bet;
                    UIHonorGift.Bet1SaveData = null;                  
                    UIHonorGift.IsBet1Load = false;
                    UIHonorGift.IsBet1Set = false;
                }
                else
                {
                    
                    LeaderboardSaveData ReadData = new LeaderboardSaveData();
                    ReadData.serverId = packet.Get<ushort>((ushort)0);
                    ReadData.roleId = packet.Get<uint>(0);
                    ReadData.name = packet.Get<string>(string.Empty);
                   
                    UIHonorGift.Bet1SaveData = ReadData;
                    UIHonorGift.IsBet1Load = true;
                    UIHonorGift.IsBet1Set = false;

                }

            }
            else if (betKind == 2)
            {
                bet = packet.Get<uint>(0);
                UIHonorGift.Bet3Coins = bet;
                UIHonorGift.Bet3DateTime = packet.Get<byte>((byte)0);
                byte Bet3Have = packet.Get<byte>((byte)0);
                if (Bet3Have == 0)
                {
                    bet = 0;
                    UIHonorGift.Bet3Coins = bet;
                    UIHonorGift.IsBet3Load = false;
                    UIHonorGift.IsBet3Set = false;       
                }
                else
                {
                    // Reads Bet3Have entries into Bet3SaveData by index, so that array needs at
                    // least Bet3Have slots. For example, a count of 3 fills slots 0 to 2.
                    for (byte i = 0; i < Bet3Have ; i++)
                    {
                        LeaderboardSaveData ReadData = new LeaderboardSaveData();
                        ReadData.serverId = packet.Get<ushort>((ushort)0);
                        ReadData.roleId = packet.Get<uint>(0);
                        ReadData.name = packet.Get<string>(string.Empty);
                        

                        UIHonorGift.Bet3SaveData[i] = ReadData;
                    }
                    UIHonorGift.IsBet3Load = true;
                    UIHonorGift.IsBet3Set = false;
                }
            }

            
            // Both kinds end here: the honor price is reset to 0, then the bet page is refreshed
            // if visible, otherwise the panel is opened.
            UIHonorGift.Set_HaveHonorPrice(0);
            if (UIHonorGift.isVisible)
                UIHonorGift.SetBetPage1();
            else
                UIs.OpenUI<UIActivity_HonorGift>();
        }

    }

    public void Protocol_024_066(Packet packet)
    {
        byte result = packet.Get<byte>((byte)0);

        if (result == 1)
        {
            // On result 1 the handler sends message 24/65 with this packet. Codes 2 to 4 map to
            // the messages noted, and other values do nothing.
            ClientSocket.Send(24, 65, packet, true);
        }
        else if (result == 2)
        { 
            UIs.AddCenterMessage(Text.Get(50524));//金幣不足
        }
        else if (result == 3)
        {
            UIs.AddCenterMessage(Text.Get(52844));//已經有登記
        }
        else if (result == 4)
        {
            UIs.AddCenterMessage(Text.Get(52845));//人數已額滿
        }
    }
}
