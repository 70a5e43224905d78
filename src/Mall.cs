/*
 * Keeps the client's store state and exchanges it with the server. The state covers per-id
 * consumption entries (kind, next price, cooldown, count) in uiConsumer, black-market goods and
 * timers, and the purchase records that decide whether a mall row is sold out. Send_ methods fill
 * the shared ClientSocket.sendPacket and send it. Protocol_Rec methods read replies in a fixed
 * field order, update the fields here, then refresh whichever store UIs are open. A successful
 * consume reply re-queries its id, so Protocol_RecUIQuery replaces that entry;
 * Protocol_RecBuyRecords chains into the black-market open query, whose open reply requests the
 * goods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mall : Singleton<Mall>
{
    /// <summary>
    /// Emptied by Send_UIConsume before the batch warrior searches (Stealth10, Trace10,
    /// TopWarrior).
    /// </summary>
    public List<ushort> newWarriorList = new List<ushort>();

    /// <summary>
    /// Per-id consumption state, filled by SetUIConsumerTimes from query replies. Send_UIConsume
    /// refuses any id without an entry here, so an id has to be queried before it can be consumed.
    /// </summary>
    public Dictionary<EUISell, UIConsumerData> uiConsumer = new Dictionary<EUISell, UIConsumerData>(EUISellComparer.comparer);

    #region UI消費
    /// <summary>
    /// Appended to by Protocol_RecWarriorToWarriorCoin, one entry per packet.
    /// </summary>
    public List<warriorToCoin> warriorCoinList = new List<warriorToCoin>();

    /// <summary>
    /// Server-reported state of one consumable id. kind and nextPrice are sent back in the consume
    /// request, coolDownTime is an absolute server time built from a seconds offset, and count is
    /// what the warrior red-dot check compares with max_FreeCount.
    /// </summary>
    public class UIConsumerData
    {
        public EUISell consumerId;
        public ushort kind;
        public int nextPrice;
        /// <summary>
        /// MinValue until set, which compares as already elapsed against any server time.
        /// </summary>
        public DateTime coolDownTime = DateTime.MinValue;
        public byte count;
    }

    /// <summary>
    /// Set by Send_UIConsume before its price check, so CheckResult_NoMoney and CheckResult_NoCash
    /// can report this id to uiConsumerCallback if they run.
    /// </summary>
    public EUISell lastConsumerId;

    /// <summary>
    /// Set by Send_UIQueryAndConsume, and cleared by Send_UIQuery, by a successful consume reply
    /// and by the next query reply. Protocol_RecUIQuery invokes uiQueryCallBack only while it is
    /// set.
    /// </summary>
    public bool isUIConsumer = false;

    /// <summary>
    /// From Protocol_RecUIConsumer, a failed reply passes EUISell.None, because only a status-1
    /// reply carries the id.
    /// </summary>
    public delegate void UIConsumerCallback(bool success, EUISell id);
    /// <summary>
    /// Replaced on every Send_UIConsume call that passes its two guards, null included.
    /// </summary>
    public UIConsumerCallback uiConsumerCallback;

    /// <summary>
    /// Receives the ids a query reply updated; the array is empty when no entry in the reply
    /// succeeded.
    /// </summary>
    public delegate void UIQueryCallback(bool success, EUISell[] id);
    public UIQueryCallback uiQueryCallBack;

    /// <summary>
    /// Set by Send_UIConsume when the id is one of the warrior-search ids.
    /// </summary>
    public bool isSearchWarrior = false;

    /// <summary>
    /// HaveRedDot_Warrior considers FreeStealth only while its count is below this value.
    /// </summary>
    public const int max_FreeCount = 5;
    /// <summary>
    /// Minimum role level at which the black-market red dot can show.
    /// </summary>
    public const int Black_LimitLv = 33;

    /// <summary>
    /// MallData.limitKind: how the purchases of a row are limited (see Check_SoldOut).
    /// </summary>
    public enum ELimitKind : byte { None = 0, Count, Once, BlackMarket, Vip }

    /// <summary>
    /// Store requests of the Sender.Market group; the answers come back under the same numbers.
    /// </summary>
    public enum Market : byte { Buy = 80, QueryBlackGoods = 82, BlackIsOpen = 83 }
    #endregion

    #region Black
    /// <summary>
    /// While set, Send_QueryBlackIsOpen sends nothing; Protocol_RecBlackIsOpen clears it.
    /// </summary>
    public bool isQueryBlack = false;
    /// <summary>
    /// 1 means open. Protocol_RecBlackIsOpen compares the old and new values to detect a change.
    /// </summary>
    public byte BlackIsOpen = 0;

    /// <summary>
    /// Absolute server time: server time when the black goods or buy-record reply arrived, plus the
    /// seconds it carried.
    /// </summary>
    public DateTime nextRefreshTime = DateTime.MinValue;

    /// <summary>
    /// Set only when the market reports open: server time plus the remaining seconds.
    /// </summary>
    public DateTime leaveTime = DateTime.MinValue;

    /// <summary>
    /// Null until the first Protocol_RecBlackGoods.
    /// </summary>
    public ushort[] blackGoods;

    /// <summary>
    /// Flag byte read by Check_SoldOut for black-market rows, at flag number row index + 1.
    /// </summary>
    public byte blackRecord;
    /// <summary>
    /// Purchase counts for count-limited rows, indexed by limitFlag - 1. Replies send its length as
    /// a byte, so it holds at most 255 entries, matching the initial capacity.
    /// </summary>
    public List<ushort> buyRecords = new List<ushort>(255);

    /// <summary>
    /// Same layout as buyRecords, for VIP-limited rows.
    /// </summary>
    public List<ushort> vipBuyRecords = new List<ushort>(255);

    /// <summary>
    /// Raised when the market turns open; read by HaveRedDot_Black.
    /// </summary>
    public bool black_RedDot = false;

    /// <summary>
    /// Once-only rows keyed by store id. Replies upsert entries and no code here clears them, so an
    /// id absent from a later reply keeps its old state.
    /// </summary>
    public Dictionary<ushort, OneMallItem> oneMallItems = new Dictionary<ushort, OneMallItem>();

    /// <summary>
    /// haved == 1 marks the row as already bought (see Check_SoldOut).
    /// </summary>
    public struct OneMallItem
    {
        public ushort storeId;
        public byte haved;
    }
    #endregion

    #region UI消費

    /// <summary>
    /// Passed by Protocol_RecBuyRecords with its free-search query. On success it asks Role to
    /// recompute the store red dot.
    /// </summary>
    private void CallBackHaveRedDot(bool success, EUISell[] ids)
    {
        if (success)
            Role.Inst.UpdateRedDot(EUIFunction.Store);
    }

    /// <summary>
    /// Both conditions are needed: level at least Black_LimitLv and black_RedDot set. For example,
    /// level 32 with the flag set gives false.
    /// </summary>
    public bool HaveRedDot_Black()
    {
        if (Role.Inst.roleData.level >= Black_LimitLv)
        {
            if (black_RedDot)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when a free search is ready. FreeStealth counts only while its count is under
    /// max_FreeCount: VIP 4 and above qualify at once, while lower VIP levels also need the
    /// cooldown to have passed. FreeTrace needs only its cooldown. Example: count 2, VIP 1 and a
    /// cooldown ten minutes ahead fail the first branch, so the result depends on FreeTrace.
    /// </summary>
    public bool HaveRedDot_Warrior()
    {
        // The dictionary indexer needs a FreeStealth entry to exist; for a missing key it throws
        // KeyNotFoundException.
        if (uiConsumer[EUISell.FreeStealth].count < max_FreeCount)
        {
            if (Role.Inst.roleData.vip < 4)
            {
                if (GetUIConsumerTime(global::EUISell.FreeStealth) <= Role.Inst.serverDateTime)
                    return true;
            }
            else
                return true;
        }

        // GetUIConsumerTime returns the current server time for an id with no entry, so a
        // FreeTrace that was never queried counts as ready.
        if (GetUIConsumerTime(global::EUISell.FreeTrace) <= Role.Inst.serverDateTime)
            return true;

        return false;
    }

    /// <summary>
    /// The warrior check runs first, then the black market; either one alone is enough.
    /// </summary>
    public bool HaveRedDot()
    {
        if (HaveRedDot_Warrior())
            return true;

        if (HaveRedDot_Black())
            return true;

        return false;
    }

    /// <summary>
    /// Creates or updates the entry for consumerId. With replace, every field takes the passed
    /// value. Without it, a zero argument means keep the stored value, so in that mode a zero
    /// cannot overwrite anything. The cooldown is stored as server time plus betweemSec. Example: a
    /// merge call with (0, 0, 60, 3) keeps kind and price, sets the cooldown to now + 60 s and sets
    /// count to 3.
    /// </summary>
    public void SetUIConsumerTimes(EUISell consumerId, ushort kind, int nextPrice, int betweemSec, byte count, bool replace = false)
    {
        if (uiConsumer.ContainsKey(consumerId))
        {
            UIConsumerData consumer = uiConsumer[consumerId];
            if (replace)
            {
                consumer.kind = kind;
                consumer.nextPrice = nextPrice;
                consumer.coolDownTime = Role.Inst.serverDateTime.AddSeconds(betweemSec);
                consumer.count = count;
            }
            else
            {
                if (kind != 0)
                    consumer.kind = kind;

                if (nextPrice != 0)
                    consumer.nextPrice = nextPrice;

                if (betweemSec != 0)
                    consumer.coolDownTime = Role.Inst.serverDateTime.AddSeconds(betweemSec);

                if (count != 0)
                    consumer.count = count;
            }

            // Writes back the same object under its stored id; its fields were already changed in
            // place above.
            uiConsumer[consumer.consumerId] = consumer;
        }
        else
        {
            // A new entry takes every argument as given, zeros included. betweemSec 0 gives a
            // cooldown of now, which the red-dot checks treat as ready.
            UIConsumerData newConsumer = new UIConsumerData();
            newConsumer.consumerId = consumerId;
            newConsumer.kind = kind;
            newConsumer.nextPrice = nextPrice;
            newConsumer.coolDownTime = Role.Inst.serverDateTime.AddSeconds(betweemSec);
            newConsumer.count = count;

            uiConsumer.Add(newConsumer.consumerId, newConsumer);
        }
    }

    /// <summary>
    /// Zero for ids that have no entry.
    /// </summary>
    public byte GetUIConsumerCount(EUISell uiConsumerId)
    {
        if (uiConsumer.ContainsKey(uiConsumerId))
        {
            return uiConsumer[uiConsumerId].count;
        }

        return 0;
    }

    /// <summary>
    /// Unknown ids return the current server time, so a caller comparing with &lt;= serverDateTime
    /// treats them as ready rather than waiting.
    /// </summary>
    public DateTime GetUIConsumerTime(EUISell uiConsumerId)
    {
        if (uiConsumer.ContainsKey(uiConsumerId))
        {
            return uiConsumer[uiConsumerId].coolDownTime;
        }

        return Role.Inst.serverDateTime;
    }

    /// <summary>
    /// Zero for ids that have no entry.
    /// </summary>
    public int GetUIConsumerNextPrice(EUISell uiConsumerId)
    {
        if (uiConsumer.ContainsKey(uiConsumerId))
        {
            return uiConsumer[uiConsumerId].nextPrice;
        }

        return 0;
    }

    /// <summary>
    /// UICheckBox callback. True opens the login award UI on its money-tree tab; False reports a
    /// failed consume for lastConsumerId. Both then close the box, while any other result returns
    /// early and leaves it open.
    /// </summary>
    public void CheckResult_NoMoney(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    UIs.OpenUI<UILoginAward>(new object[] { UILoginAward.eTab.MoneyTree });
                }
                break;
            case UICheckBox.ECheckResult.False:
                {
                    if (uiConsumerCallback != null)
                        uiConsumerCallback.Invoke(false, lastConsumerId);
                }
                break;
            default:
                return;
        }

        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// Same shape as CheckResult_NoMoney, but True opens the VIP UI on its prepaid tab and forwards
    /// param to it.
    /// </summary>
    public void CheckResult_NoCash(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    UIs.OpenUI<UIVIP>(new object[] { global::VipSwitch.Perpaid_MyCard, param });
                }
                break;
            case UICheckBox.ECheckResult.False:
                {
                    if (uiConsumerCallback != null)
                        uiConsumerCallback.Invoke(false, lastConsumerId);
                }
                break;
            default:
                return;
        }

        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// 開起消費物品項目時，決定狀態是否為可被消費狀態。
    /// </summary>
    public void Send_UIQueryAndConsume(EUISell[] consumerIds, UIQueryCallback callback)
    {
        // Marks the query as part of a consume so Protocol_RecUIQuery invokes the callback. A
        // Send_UIQuery call before the reply clears the mark and replaces the callback.
        isUIConsumer = true;
        uiQueryCallBack = callback;

        // Request layout: one count byte, then one byte per id. The reply carries each id as a
        // ushort.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)consumerIds.Length);
        for (int i = 0; i < consumerIds.Length; i++)
        {
            ClientSocket.sendPacket.Add((byte)consumerIds[i]);
        }

        ClientSocket.Send((byte)Sender.SellAndGet, (byte)Sell.Query, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Single-id form; wraps the id in a one-element array.
    /// </summary>
    public void Send_UIQueryAndConsume(EUISell consumerId, UIQueryCallback callback)
    {
        Send_UIQueryAndConsume(new EUISell[] { consumerId }, callback);
    }

    /// <summary>
    /// 取得消費物品項目的資訊
    /// </summary>
    public void Send_UIQuery(EUISell[] consumerIds, UIQueryCallback callback = null)
    {
        // Uses the same request layout as Send_UIQueryAndConsume, but clears isUIConsumer and
        // overwrites uiQueryCallBack, replacing any callback still waiting from that method.
        isUIConsumer = false;
        uiQueryCallBack = callback;

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)consumerIds.Length);
        for (int i = 0; i < consumerIds.Length; i++)
        {
            ClientSocket.sendPacket.Add((byte)consumerIds[i]);
        }

        ClientSocket.Send((byte)Sender.SellAndGet, (byte)Sell.Query, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// 消費;進入UI消費流程
    /// </summary>
    public void Send_UIConsume(EUISell _consumerId, UIConsumerParams uiParams = null, UIConsumerCallback callback = null, CloseVIPCallback buyCashCallback = null, bool openAddPoint = true)
    {
        // Needs both the static sell data, which supplies the currency, and a queried entry, which
        // supplies kind and price. Without either, the call returns without sending and without
        // invoking any callback.
        if (false == Data.Inst.uiSellData.ContainsKey(_consumerId))
            return;

        if (false == uiConsumer.ContainsKey(_consumerId))
            return;

        // Stored before the price check, so they are already in place for CheckResult_NoMoney or
        // CheckResult_NoCash if those run.
        lastConsumerId = _consumerId;
        uiConsumerCallback = callback;

        // CheckPrice is given the entry's nextPrice in the id's currency. False stops here and
        // nothing is sent.
        if (Role.Inst.CheckPrice(Data.Inst.uiSellData[_consumerId].currency, uiConsumer[_consumerId].nextPrice, openAddPoint, buyCashCallback) == false)
            return;

        if (GUtil.In(lastConsumerId, EUISell.FreeStealth, EUISell.Stealth, EUISell.Stealth10, EUISell.Trace, EUISell.FreeTrace, EUISell.Trace10, EUISell.TopWarrior))
        {
            isSearchWarrior = true;
        }

        // The ten-pull and top-warrior searches start from an empty newWarriorList.
        if (GUtil.In(lastConsumerId, EUISell.Stealth10, EUISell.Trace10, EUISell.TopWarrior))
        {
            newWarriorList.Clear();
        }

        // Layout: id byte, kind byte, price as uint, then the two uiParams values only when
        // uiParams is given. The price sent is the one from the last query of this id.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)lastConsumerId);
        ClientSocket.sendPacket.Add((byte)uiConsumer[lastConsumerId].kind);
        ClientSocket.sendPacket.Add((uint)uiConsumer[lastConsumerId].nextPrice);
        if (null != uiParams)
        {
            ClientSocket.sendPacket.Add(uiParams.params1);
            ClientSocket.sendPacket.Add(uiParams.params2);
        }
        ClientSocket.Send((byte)Sender.SellAndGet, (byte)Sell.Consume, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Handles a consume reply. Only status 1 carries the id; every other status leaves consumerId
    /// at None. After the status-specific feedback, the callback runs for every status, with
    /// success true only for 1.
    /// </summary>
    public void Protocol_RecUIConsumer(Packet packet)
    {
        byte success = packet.Get<byte>();

        EUISell consumerId = EUISell.None;

        switch (success)
        {
            case 1:
                {
                    consumerId = (EUISell)packet.Get<ushort>();

                    isUIConsumer = false;

                    if (uiConsumer.ContainsKey(consumerId))
                    {
                        // Re-queries the consumed id so that Protocol_RecUIQuery replaces its
                        // price, cooldown and count with the server's new values.
                        Send_UIQuery(new EUISell[] { consumerId });
                    }

                    // Stops the OOXX activity's continue prompt while that UI is shown.
                    if (UIs.Visible<UIActivity_OOXX>())
                    {
                        UIs.GetUI<UIActivity_OOXX>().CancelUpdateContinue();
                        UIs.GetUI<UIActivity_OOXX>().mContinue.SetActive(false);
                    }

                    // Per-id feedback after a success; ids not listed get none.
                    switch (consumerId)
                    {
                        case global::EUISell.BuyBagSpace:
                            UIs.AddCenterMessage(Text.Get(170));
                            break;
                        case global::EUISell.OfflineEnergy:
                            UIs.CloseUI<UIMissMa>();
                            break;
                        case global::EUISell.PVPTicket:
                            UIs.AddCenterMessage(Text.Get(38994));
                            break;
                        case global::EUISell.BattleShipContinue:
                            UIs.AddCenterMessage( Text.Get(39163) );
                            break;
                        // The three honor-gift ids play the gift effect only when that UI exists,
                        // then show a center message (the gold variant uses a different one).
                        case global::EUISell.HonorGiftFree:
                            UIActivity_HonorGift gift = UIs.GetUI<UIActivity_HonorGift>();
                            if(gift)
                                gift.PlayHonorEffect();
                            UIs.AddCenterMessage(Text.Get(52833));
                            break;
                        case global::EUISell.HonorGiftMoney:
                            UIActivity_HonorGift gift2 = UIs.GetUI<UIActivity_HonorGift>();
                            if (gift2)
                                gift2.PlayHonorEffect();
                            UIs.AddCenterMessage(Text.Get(52833));
                            break;
                        case global::EUISell.HonorGiftGold:
                            UIActivity_HonorGift gift3 = UIs.GetUI<UIActivity_HonorGift>();
                            if (gift3)
                                gift3.PlayHonorEffect();
                            UIs.AddCenterMessage(Text.Get(52834));
                            break;
                    }

                    D.Log("消費成功");
                }
                break;
            case 2:
                {
                    // While the OOXX activity is shown, statuses 2 and 3 show their message
                    // through the message UI's ShowCenterMessage instead of AddCenterMessage.
                    if (UIs.Visible<UIActivity_OOXX>())
                    {
                        UIs.GetUI<UIMessage>().ShowCenterMessage(Text.Get(50524));
                    }
                    else
                    {
                        UIs.AddCenterMessage(Text.Get(50524));
                    }
                }
                break;
            case 3:
                {
                    if (UIs.Visible<UIActivity_OOXX>())
                    {
                        UIs.GetUI<UIMessage>().ShowCenterMessage(Text.Get(50525)); 
                    }
                    else
                    {
                        UIs.AddCenterMessage(Text.Get(50525));
                    }
                }
                break;
            case 4:
                D.Log("未符合標準");
                break;
            case 5:
                {
                    D.Log("無法再進行消費");
                    UIs.AddCenterMessage( Text.Get(75588) );
                }
                break;
            case 6:
                {
                    // Sets Role.buyEnergyShowDetail, then opens a confirm box whose answer goes to
                    // Role.BuyEnergy.
                    Role.Inst.buyEnergyShowDetail = true;
                    UIs.OpenWaitUI<UICheckBox>(new object[] { Text.Get(478), Text.Get(52257), Text.Get(801), string.Empty, string.Empty, new UICheckBox.CheckCallback(Role.Inst.BuyEnergy) });
                }
                break;
            case 7:
                {
                    UIs.AddCenterMessage(Text.Get(494));
                }
                break;
            case 8:
                {
                    UIs.AddCenterMessage(Text.Get(38897));
                }
                break;
            default:
                D.Log("失敗" + success);
                break;
        }

        // Runs after every status, unknown ones included, so a registered callback hears once per
        // reply.
        if (uiConsumerCallback != null)
            uiConsumerCallback.Invoke(success == 1, consumerId);
    }

    /// <summary>
    /// Reads a count byte, then a status byte per entry. Only status 1 is followed by data (id
    /// ushort, kind byte, price int, seconds int, count byte), so entries with another status carry
    /// no payload in this read order. Each status-1 entry fully replaces its uiConsumer state in
    /// replace mode.
    /// </summary>
    public void Protocol_RecUIQuery(Packet packet)
    {
        List<EUISell> uiIds = new List<EUISell>();

        byte n = packet.Get<byte>();
        for (int i = 0; i < n; i++)
        {
            byte success = packet.Get<byte>();

            switch (success)
            {
                case 1:
                    {
                        EUISell consumerId = (EUISell)packet.Get<ushort>();
                        byte kind = packet.Get<byte>();
                        int nextPrice = packet.Get<int>();
                        int betweemSec = packet.Get<int>();
                        byte count = packet.Get<byte>();

                        SetUIConsumerTimes(consumerId, kind, nextPrice, betweemSec, count, true);

                        uiIds.Add(consumerId);

                        // Only the free searches feed the store red dot, so only they trigger a
                        // recompute.
                        if (GUtil.In(consumerId, EUISell.FreeStealth, EUISell.FreeTrace))
                        {
                            Role.Inst.UpdateRedDot(EUIFunction.Store);
                        }
                    }
                    break;
                default:
                    D.Log("失敗" + success);
                    break;
            }
        }

        // UIs refresh once per reply, after every entry is stored. The guild, inn, login-award and
        // honor-gift UIs are told each updated id in turn.
        if (uiIds.Count > 0)
        {
            EUISell[] arrayIds = uiIds.ToArray();

            /// 更新UI
            UIStore store = UIs.GetUI<UIStore>();
            if (store && store.isVisible)
                store.UpdateUI(false);

            UIWarrior warrior = UIs.GetUI<UIWarrior>();
            if (warrior && warrior.isVisible)
                warrior.UpdateUI(true, false);

            UIGuild guild = UIs.GetUI<UIGuild>();
            if (guild)
            {
                for (int i = 0; i < arrayIds.Length; i++)
                {
                    guild.SetUiSell(arrayIds[i]);
                }
            }

            UIInn inn = UIs.GetUI<UIInn>();
            if (inn)
            {
                for (int i = 0; i < arrayIds.Length; i++)
                {
                    inn.SetUiSell(arrayIds[i]);
                }
            }

            UILoginAward loginAward = UIs.GetUI<UILoginAward>();
            if (loginAward)
            {
                for (int i = 0; i < arrayIds.Length; i++)
                {
                    loginAward.SetUiSell(arrayIds[i]);
                }
            }

            UIVIP vip = UIs.GetUI<UIVIP>();
            if (vip != null)
                vip.VipRedDotUpdate();

            UIActivity_HonorGift honorGift = UIs.GetUI<UIActivity_HonorGift>();
            if (honorGift)
            {
                for (int i = 0; i < arrayIds.Length; i++)
                {
                    honorGift.SetUiSell(arrayIds[i]);
                }
            }

            // The flag is cleared before the callback, so a callback that starts a new consume
            // query can set it again.
            if (isUIConsumer)
            {
                isUIConsumer = false;

                if (uiQueryCallBack != null)
                    uiQueryCallBack.Invoke(true, arrayIds);
            }

        }
        else
        {
            // With no successful entry, the consume flow is told false with an empty array.
            if (isUIConsumer)
            {
                isUIConsumer = false;

                if (uiQueryCallBack != null)
                    uiQueryCallBack.Invoke(false, new EUISell[] { });
            }
        }

        uiIds.Clear();
        uiIds = null;
    }

    // 儲存目前剩餘次數
    public void Protocol_RecUIConsumerCount(Packet packet)
    {
        // Merge mode with only the count set, so kind, price and cooldown keep their stored
        // values.
        ushort consumerId = packet.Get<ushort>();
        byte count = packet.Get<byte>();

        SetUIConsumerTimes((EUISell)consumerId, 0, 0, 0, count, false);
    }

    // 儲存UI中效期的時間
    public void Protocol_RecUIConsumerTime(Packet packet)
    {
        // Merge mode with only the seconds set, so the cooldown becomes now + betweemSec and the
        // other fields stay.
        ushort consumerId = packet.Get<ushort>();
        int betweemSec = packet.Get<int>();

        SetUIConsumerTimes((EUISell)consumerId, 0, 0, betweemSec, 0, false);
    }
    #endregion

    #region warrior to warriorCoin
    public struct warriorToCoin
    {
        public ushort npcId;
        public ushort power;
    }

    /// <summary>
    /// Read order is npcId, then power, each a ushort.
    /// </summary>
    public void Protocol_RecWarriorToWarriorCoin(Packet packet)
    {
        warriorToCoin wc = new warriorToCoin();
        wc.npcId = packet.Get<ushort>();
        wc.power = packet.Get<ushort>();
        warriorCoinList.Add(wc);
    }

    #endregion


    /// <summary>
    /// 判斷商城物品是否已售完
    /// </summary>
    public bool Check_SoldOut(MallData mallData, int index)
    {
        // limitKind 1 (ELimitKind.Count): limitFlag is a 1-based slot in buyRecords, and 0 means
        // no slot. The row is sold out once the bought count reaches limitNum. Example: limitFlag
        // 3 and limitNum 5 check buyRecords[2]; a value of 5 returns true and 4 returns false. A
        // slot past the end of buyRecords counts as not sold out.
        if (mallData.limitKind == 1)
        {
            if (mallData.limitFlag != 0)
            {
                int buyRecordsIndex = mallData.limitFlag - 1;
                if (GUtil.CheckIndex(buyRecords, buyRecordsIndex))
                {
                    if (buyRecords[buyRecordsIndex] < mallData.limitNum)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (mallData.limitKind == 2)
        {
            // ELimitKind.Once: sold out only when the store id is recorded with haved 1;
            // unrecorded ids can be bought.
            if (oneMallItems.ContainsKey(mallData.id))
            {
                if (oneMallItems[mallData.id].haved == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (mallData.limitKind == 3)
        {
            // ELimitKind.BlackMarket: the row's position picks flag index + 1 in blackRecord, so
            // index 0 reads flag 1.
            int recordIndex = index + 1;
            return Function.GetFlag(blackRecord, recordIndex);
        }
        else if (mallData.limitKind == 4)
        {
            // ELimitKind.Vip: like Count, but the limit is Function.GetFormulaResult of limitNum
            // and the role's VIP level, and counts come from vipBuyRecords.
            if (mallData.limitFlag != 0)
            {
                int buyRecordsIndex = mallData.limitFlag - 1;
                if (GUtil.CheckIndex(vipBuyRecords, buyRecordsIndex))
                {
                    if (vipBuyRecords[buyRecordsIndex] < Function.GetFormulaResult(mallData.limitNum, Role.Inst.roleData.vip))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        // ELimitKind.None and any unlisted kind are never sold out.
        return false;
    }

    /// <summary>
    /// 商城物品限制數量 0:沒有
    /// </summary>
    public int Get_CanBuyLimitNum(MallData mallData, int index)
    {
        // VIP rows resolve limitNum through the VIP formula; every other kind returns limitNum as
        // stored.
        if (mallData.limitKind == 4)
        {
            return Function.GetFormulaResult(mallData.limitNum, Role.Inst.roleData.vip);
        }
        else
        {
            return mallData.limitNum;
        }
    }

    /// <summary>
    /// 商城物品可購數量
    /// </summary>
    public int Get_CanBuyMaxNum(MallData mallData, int index)
    {
        // Stays 0 when Check_SoldOut reports the row sold out.
        int result = 0;

        if (Check_SoldOut(mallData, index) == false)
        {
            // Remaining = limit - bought for the slot. Example: limitNum 5 with buyRecords[slot]
            // at 2 gives 3. Check_SoldOut already returned false for the same slot, so bought is
            // below the limit and the result is at least 1. With no slot or an out-of-range slot,
            // the whole limitNum is returned.
            if (mallData.limitKind == 1)
            {
                if (mallData.limitFlag > 0)
                {
                    int buyRecordsIndex = mallData.limitFlag - 1;
                    if (GUtil.CheckIndex(buyRecords, buyRecordsIndex))
                    {
                        result = mallData.limitNum - buyRecords[buyRecordsIndex];
                    }
                    else
                    {
                        result = mallData.limitNum;
                    }
                }
                else
                {
                    result = mallData.limitNum;
                }
            }
            else if (mallData.limitKind == 2)
            {
                // Once and black-market rows allow a single purchase.
                result = 1;
            }
            else if (mallData.limitKind == 3)
            {
                result = 1;
            }
            else if (mallData.limitKind == 4)
            {
                // Same arithmetic as the Count branch, against the VIP-adjusted limit and
                // vipBuyRecords.
                if (mallData.limitFlag > 0)
                {
                    int buyRecordsIndex = mallData.limitFlag - 1;
                    if (GUtil.CheckIndex(vipBuyRecords, buyRecordsIndex))
                    {
                        result = Function.GetFormulaResult(mallData.limitNum, Role.Inst.roleData.vip) - vipBuyRecords[buyRecordsIndex];
                    }
                    else
                    {
                        result = Function.GetFormulaResult(mallData.limitNum, Role.Inst.roleData.vip);
                    }
                }
                else
                {
                    result = Function.GetFormulaResult(mallData.limitNum, Role.Inst.roleData.vip);
                }
            }
            else
            {
                // Unlimited kinds return limitNum as it is.
                result = mallData.limitNum;
            }
        }

        return result;
    }

    /// <summary>0x50
    ///  玩家請求購買道具
    /// </summary>
    public void Send_BuyItem(int storeId, int num, int kind, int totalmoney, byte itemCount = 0, List<TryItemData> itemList = null)
    {
        // Layout: store id ushort, quantity ushort, kind byte, total price uint, item count byte,
        // then one block per item. itemList must hold at least itemCount entries and may be null
        // only when itemCount is 0.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((ushort)storeId);
        ClientSocket.sendPacket.Add((ushort)num);
        ClientSocket.sendPacket.Add((byte)kind);
        ClientSocket.sendPacket.Add((uint)totalmoney);
        ClientSocket.sendPacket.Add(itemCount);

        for (int i = 0; i < itemCount; i++)
        {
            ClientSocket.sendPacket.Add(itemList[i].bagIndex);
            ClientSocket.sendPacket.Add((byte)itemList[i].itemIndex);
            ClientSocket.sendPacket.Add(itemList[i].itemId);
            ClientSocket.sendPacket.Add(itemList[i].itemNum);
        }

        ClientSocket.Send((byte)Sender.Market, (byte)Market.Buy, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Reads a store id and uses it directly as a key into itemData. For cash weapons and clothes,
    /// it finds that id in the owned list and picks one of two messages by the value at the same
    /// position in the matching data list; if the id is absent, no message shows. Other kinds
    /// always show the second message.
    /// </summary>
    public void Protocol_PreBuyItem(Packet packet)
    {
        ushort storeId = packet.Get<ushort>();
        switch (Data.Inst.itemData[storeId].kind)
        {
            case global::EItem.CashWeapon:
                int count = Item.Inst.cashWeaponAll.Count;
                for (int i = 0; i < count; i++)
                {
                    if (Item.Inst.cashWeaponAll[i].itemId == storeId)
                    {
                        if (Item.Inst.cashWeaponData[i] == 0)
                        {
                            UIs.AddCenterMessage(Text.Get(52322));
                        }
                        else
                        {
                            UIs.AddCenterMessage(Text.Get(913));
                        }
                        break;
                    }
                }
                break;
            case global::EItem.CashClothes:
                int clothesCount = Item.Inst.cashClothesAll.Count;
                for (int i = 0; i < clothesCount; i++)
                {
                    if (Item.Inst.cashClothesAll[i].itemId == storeId)
                    {
                        if (Item.Inst.cashClothesData[i] == 0)
                        {
                            UIs.AddCenterMessage(Text.Get(52322));
                        }
                        else
                        {
                            UIs.AddCenterMessage(Text.Get(913));
                        }
                        break;
                    }
                }
                break;
            default:
                UIs.AddCenterMessage(Text.Get(913));
                break;
        }
    }

    /// <summary>
    /// Status 1 carries the currency type and the new balance, which replaces the stored value
    /// rather than adding to it. Type 1 is cash, 2 money, 3 prestige and 4 guild contribution;
    /// other types change nothing. Status 2 opens the bag check.
    /// </summary>
    public void Protocol_RecBuyItem(Packet packet)
    {
        byte success = packet.Get<byte>();

        switch (success)
        {
            case 1:
                {

                    // Sent as a byte and widened to uint.
                    uint costType = packet.Get<byte>();
                    uint currency = packet.Get<uint>();
                    switch (costType)
                    {
                        case 1:
                            Role.Inst.roleData.cash = currency;
                            break;
                        case 2:
                            Role.Inst.roleData.money = currency;
                            break;
                        case 3:
                            Role.Inst.roleData.prestige = currency;
                            break;
                        case 4:
                            Guild.Inst.playerGuildData.GuildContribute = currency;
                            break;
                    }

                    UIStore store = UIs.GetUI<UIStore>();
                    if (store && store.isVisible)
                        store.UpdateUI(false);
                    UIExchange uiExchange = UIs.GetUI<UIExchange>();
                    if (uiExchange && uiExchange.isVisible)
                        uiExchange.UpdateUI(false, false);

                    // Cash purchases carry four more fields after the balance; only the store id
                    // is used, for logging.
                    if (costType == 1)
                    {
                        ushort storeId = packet.Get<ushort>();
                        ushort limitNum = packet.Get<ushort>();
                        byte nowTime = packet.Get<byte>();
                        uint buyCash = packet.Get<uint>();
                        D.Log(storeId.ToString());
                    }
                }
                break;
            case 2:
                Bag.Inst.OpenCheckBag();
                break;
            default:
                D.Log("失敗 " + success);
                break;
        }

    }
    #region black

    /// <summary>0x52 請求黑市強尼現在的物品
    /// </summary>
    public void Send_QueryBlackGoods()
    {
        // Sends the request with no payload.
        ClientSocket.Send((byte)Sender.Market, (byte)Market.QueryBlackGoods, true);
    }

    /// <summary>
    /// Counts come first, then seconds. Both free searches are stored in merge mode, so a zero
    /// count or zero seconds leaves that field unchanged.
    /// </summary>
    public void Protocol_RecBlackInfo(Packet packet)
    {
        byte freeCount = packet.Get<byte>();
        byte traceCount = packet.Get<byte>();
        int freeBetweenSec = packet.Get<int>();
        int traceBetweenSec = packet.Get<int>();

        SetUIConsumerTimes(global::EUISell.FreeStealth, 0, 0, freeBetweenSec, freeCount, false);
        SetUIConsumerTimes(global::EUISell.FreeTrace, 0, 0, traceBetweenSec, traceCount, false);
    }
    #endregion

    #region vipShop
    /// <summary>
    /// The status byte names which record set follows. Status 1 is the black-market flag byte; 2
    /// replaces buyRecords whole from a byte count; 3 upserts once-only rows from a ushort count
    /// without clearing; 4 replaces vipBuyRecords whole. Any other status reads nothing more, yet
    /// the store and exchange UIs are still refreshed.
    /// </summary>
    public void Protocol_RecBuyRecord(Packet packet)
    {
        byte success = packet.Get<byte>();

        switch (success)
        {
            case 1:
                blackRecord = packet.Get<byte>();
                break;
            case 2:
                {
                    buyRecords.Clear();
                    byte count = packet.Get<byte>();
                    for (int i = 0; i < count; i++)
                    {
                        buyRecords.Add(packet.Get<ushort>());
                    }
                }
                break;
            case 3:
                {
                    ushort count2 = packet.Get<ushort>();
                    for (int i = 0; i < count2; i++)
                    {
                        OneMallItem item = new OneMallItem();
                        item.storeId = packet.Get<ushort>();
                        item.haved = packet.Get<byte>();

                        if (oneMallItems.ContainsKey(item.storeId))
                            oneMallItems[item.storeId] = item;
                        else
                            oneMallItems.Add(item.storeId, item);
                    }
                }
                break;
            case 4:
                {
                    vipBuyRecords.Clear();
                    byte count = packet.Get<byte>();
                    for (int i = 0; i < count; i++)
                    {
                        vipBuyRecords.Add(packet.Get<ushort>());
                    }
                }
                break;
        }

        /// 更新UI
        UIStore store = UIs.GetUI<UIStore>();
        if (store && store.isVisible)
            store.UpdateUI(false);

        UIExchange uiExchange = UIs.GetUI<UIExchange>();
        if (uiExchange && uiExchange.isVisible)
            uiExchange.UpdateUI(false, false);
    }
    #endregion

    #region black
    /// <summary>
    /// The goods array comes first, then the seconds until the next refresh, stored as an absolute
    /// server time.
    /// </summary>
    public void Protocol_RecBlackGoods(Packet packet)
    {
        BlackGoods bgoods = packet.Get<BlackGoods>(new BlackGoods());
        blackGoods = bgoods.items;

        int betweemSec = packet.Get<int>();
        nextRefreshTime = Role.Inst.serverDateTime.AddSeconds(betweemSec);

        UIStore store = UIs.GetUI<UIStore>();
        if (store && store.isVisible)
            store.UpdateUI(false);
    }

    /// <summary>
    /// 進入購物頁面Retrive
    /// </summary>
    public void Protocol_RecBuyRecords(Packet packet)
    {
        // A full snapshot read in fixed order: black flag byte, refresh seconds, buyRecords with a
        // byte count, once-only rows with a ushort count, then vipBuyRecords with a byte count.
        blackRecord = packet.Get<byte>();
        int betweemSec = packet.Get<int>();
        nextRefreshTime = Role.Inst.serverDateTime.AddSeconds(betweemSec);

        buyRecords.Clear();
        byte count = packet.Get<byte>();
        for (int i = 0; i < count; i++)
        {
            buyRecords.Add(packet.Get<ushort>());
        }

        ushort count2 = packet.Get<ushort>();
        for (int i = 0; i < count2; i++)
        {
            OneMallItem item = new OneMallItem();
            item.storeId = packet.Get<ushort>();
            item.haved = packet.Get<byte>();

            // Entries with store id 0 are read but not stored.
            if (item.storeId != 0)
            {
                if (oneMallItems.ContainsKey(item.storeId))
                    oneMallItems[item.storeId] = item;
                else
                    oneMallItems.Add(item.storeId, item);
            }
        }

        vipBuyRecords.Clear();
        byte count3 = packet.Get<byte>();
        for (int i = 0; i < count3; i++)
        {
            vipBuyRecords.Add(packet.Get<ushort>());
        }

        UIStore store = UIs.GetUI<UIStore>();
        if (store && store.isVisible)
            store.UpdateUI(false);

        UIExchange uiExchange = UIs.GetUI<UIExchange>();
        if (uiExchange && uiExchange.isVisible)
            uiExchange.UpdateUI(false, false);

        // Once the records are in, asks whether the market is open and queries both free searches
        // with CallBackHaveRedDot.
        Send_QueryBlackIsOpen();
        Send_UIQuery(new EUISell[] { global::EUISell.FreeStealth, global::EUISell.FreeTrace }, CallBackHaveRedDot);
    }

    /// <summary>
    /// Returns at once while a request is still outstanding.
    /// </summary>
    public void Send_QueryBlackIsOpen()
    {
        if (isQueryBlack)
            return;

        isQueryBlack = true;

        ClientSocket.Send((byte)Sender.Market, (byte)Market.BlackIsOpen, false);
    }

    public void Protocol_RecBlackIsOpen(Packet packet)
    {
        // Cleared first so that the next query can be sent.
        isQueryBlack = false;

        // Kept to detect a change of state below.
        byte wasOpen = BlackIsOpen;

        BlackIsOpen = packet.Get<byte>();
        uint leaveSec = packet.Get<uint>();

        // An open reply brings the closing time, a goods request and a query of the refresh price.
        // These run on every open reply, not only on a change.
        if (BlackIsOpen == 1)
        {
            leaveTime = Role.Inst.serverDateTime.AddSeconds(leaveSec);
            Send_QueryBlackGoods();
            Mall.Inst.Send_UIQuery(new EUISell[] { EUISell.BlackMarketRefresh }, null);
        }

        // The red dot is raised only on a change into open; any change refreshes the store.
        if (wasOpen != BlackIsOpen)
        {
            if (BlackIsOpen == 1)
                black_RedDot = true;

            UIStore store = UIs.GetUI<UIStore>();
            if (store && store.isVisible)
                store.UpdateUI(false);
        }
    }
    #endregion
}
