/*
 * Keeps the client-side copy of a player's inventory and answers questions about it. It holds
 * three stores: slot bags (bag index → slot index → item data), gem bags (gem bag kind → gem id →
 * count), and per-warrior soul values (warrior index → attribute → value). Server packets handled
 * by the Protocol_* methods write into these stores through AddBagItem, ModifyBagItem and
 * AddGemBagItem. Those three also post a chat message for gains and refresh any open inventory UI,
 * unless lockUpdateUI, toggled by Protocol_RecLockBag, holds UI refreshes off. The Send_* methods
 * each clear the shared ClientSocket.sendPacket before writing their fields in a fixed order. The
 * query helpers count items, pick which slots to spend, estimate the free slots a reward needs and
 * check that against bagLimit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//============================================================
// 類別: 背包
//============================================================
public class Bag : Singleton<Bag>
{
	//============================================================
	// 變數宣告
	//============================================================

	//============================================================
	// 玩家一般背包相關
	//============================================================
	public ushort bagLimit;

	// 背包道具
	public Dictionary<byte, Dictionary<byte, ItemSaveData>> bags = new Dictionary<byte, Dictionary<byte, ItemSaveData>>();

	/// <summary>
	/// Set to true by AddBagItem after every item it stores; the early return for an unknown item
	/// id skips it.
	/// </summary>
	public bool allEquipFlag;

	public bool reFreshBag = true;

	/// <summary>
	/// When true, AddBagItem, ModifyBagItem, AddGemBagItem and Protocol_RecSellItem still update
	/// the stores but skip refreshing open UI windows.
	/// </summary>
	public bool lockUpdateUI;

	///////////////////////////////////////////////////////////////
	//  寶石背包
	///////////////////////////////////////////////////////////////
	public System.Collections.Generic.Dictionary<EGemBag, System.Collections.Generic.Dictionary<ushort, ushort>> gemBags = new Dictionary<EGemBag, System.Collections.Generic.Dictionary<ushort, ushort>>(EGemBagComparer.comparer);

	///////////////////////////////////////////////////////////////
	//  武將靈魂資訊
	///////////////////////////////////////////////////////////////
	public Dictionary<ushort, Dictionary<EAttribute, ushort>> souls = new Dictionary<ushort, Dictionary<EAttribute, ushort>>();
	public bool	isStartSetPlayerSoul = true;					// 是否初始設定過武將數值
	public List< SPlistData > tempSplistData = new List<SPlistData>();  // 暫存靈魂覺醒數值限制

	//============================================================
	// 建構
	//============================================================
	public Bag()
	{
	}

	//============================================================
	// 物件重置
	//============================================================
	public void Reset()
	{ 
		// Clears the slot limit, the slot bags and the gem bags only; souls, tempSplistData and
		// the flags keep their values (souls are cleared separately by ReSetSouls).
		bagLimit = 0;
		bags.Clear();
		gemBags.Clear();
	}

	//============================================================
	// 取得指定道具的個數
	//------------------------------------------------------------
	// ushort id:道具ID
	//------------------------------------------------------------
	// 傳回值:指定道具的個數
	//============================================================
	public int GetItemCount(ushort id)
	{
		// Adds up stackCount across every slot of every bag holding this item id, so stacks split
		// over several slots count together; an absent id gives 0.
		int count = 0;

		foreach(byte bagIndex in bags.Keys)
		{
			foreach(byte itemIndex in bags[bagIndex].Keys)
			{
				if(bags[bagIndex][itemIndex].itemId == id)
					count += bags[bagIndex][itemIndex].stackCount;
			}// End ForEach
		}// End ForEach

		return count;
	}

	//============================================================
	// 取得指定道具的個數
	//------------------------------------------------------------
	// byte kind:花費種類
	//------------------------------------------------------------
	// 傳回值:指定道具的個數
	//============================================================
	public int GetBuyKindItemCount(byte kind)
	{
		int count = 0;
		// Takes the first exchange entry, in dictionary enumeration order, whose costKind matches,
		// and returns how many of that entry's buyByItemId the bags hold; later entries with the
		// same kind are never looked at.
		foreach(ushort npcID in Singleton<Data>.Inst.exchangeData.Keys)
		{
			foreach(ushort shopItemIndex in Singleton<Data>.Inst.exchangeData[npcID].Keys)
			{
				MallData item = Singleton<Data>.Inst.exchangeData[npcID][shopItemIndex];
				if(item.costKind == kind)
				{
					MallData data = Singleton<Data>.Inst.exchangeData[npcID][shopItemIndex];
					count = GetItemCount((ushort)data.buyByItemId);
					return count;
				}
			}
		}
		// No exchange entry uses this cost kind.
		return count;
	}
	//============================================================
	// 取得玩家背包道具的個數
	//============================================================
	public int	GetBagItemCount()
	{
		// Counts occupied slots, not items: a slot holding a stack of 50 adds 1. CheckBag and
		// CheckBagForNumerous compare this figure with bagLimit.
		int	count = 0;
		foreach (byte bagIndex in bags.Keys)
		{
			count += bags[bagIndex].Count;
		}
		return	count;
	}

	//============================================================
	// 取得進化道具列表
	//------------------------------------------------------------
	// List<ItemSaveInfo> saveInfo	列表
	//============================================================
	public void GetEvolutionItemList(out List<ItemSaveInfo>	saveInfo)
	{
		// Collects every slot whose item passes ItemUtil.IsEvolution and fails
		// ItemUtil.IsCanEvolutionLvUp, recording its bag, slot and stack count; the list is always
		// created, so callers get an empty list rather than null.
		saveInfo = new List<ItemSaveInfo>();
		foreach(byte bagIndex in bags.Keys)
		{	
			foreach(byte itemIndex in bags[bagIndex].Keys)
			{
				if (ItemUtil.IsEvolution(bags[bagIndex][itemIndex]) && !ItemUtil.IsCanEvolutionLvUp(bags[bagIndex][itemIndex]))
				{
					saveInfo.Add(new ItemSaveInfo(bagIndex , itemIndex , bags[bagIndex][itemIndex].stackCount));
				}
			}
		}
	}

	//============================================================
	// 名稱: 是否為特殊的套裝
	//------------------------------------------------------------
	public bool IsSpecialSuit(ushort id)
	{
		// Membership test against a fixed set of item ids; any id outside the listed cases returns
		// false.
		switch(id)
		{
			case 12341:
			case 12342:
			case 12343:
			case 12344:
			case 12345:
			case 12346:
			case 12347:
			case 12348:
			case 12349:
			case 10134:
			case 10135:
			case 10136:
			case 10137:
				return true;
			default:
				return false;
		}
	}

	//============================================================
	// 名稱: 取得背包道具
	//============================================================
	public ItemSaveData GetBagItem(ushort bagIndex, ushort itemIndex)
	{ 
		// Narrows both indices to byte before the lookup, so in the default unchecked context only
		// the low byte is kept (257 looks up index 1).
		return GetBagItem((byte)bagIndex, (byte)itemIndex);
	}
	//------------------------------------------------------------
	public ItemSaveData GetBagItem(byte bagIndex, byte itemIndex)
	{ 
		// Both keys are checked before indexing, so a missing bag or slot falls through to the
		// default-constructed result instead of throwing.
		if (bags.ContainsKey(bagIndex))
		{
			if (bags[bagIndex].ContainsKey(itemIndex))
			{
				return bags[bagIndex][itemIndex];
			}
		}
		// Callers cannot tell "missing" from a real slot except by the default field values of
		// this fresh ItemSaveData.
		return new ItemSaveData();
	}

	//============================================================
	// 名稱: 寫入背包道具
	//============================================================
	public void AddBagItem(byte bagIndex, byte itemIndex, ItemSaveData itemSaveData, bool showMessage, bool refresh = false)
	{
		D.Log("AddBagItem");
		// An item id absent from the item table is treated as a removal: ModifyBagItem with count
		// 0 deletes the slot if it exists, and nothing is stored.
		if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
		{
			ModifyBagItem(bagIndex, itemIndex, 0, showMessage);
			return;
		}

		// The inner slot dictionary is created on first use of a bag index.
		if (!bags.ContainsKey(bagIndex))
			bags.Add(bagIndex, new Dictionary<byte, ItemSaveData>());

		// The gain shown in chat is computed from the difference: a new slot shows its whole
		// stack, while an existing slot going from 3 to 5 shows 2, and a drop shows nothing.
		int itemStackCount = 0;
		if (!bags[bagIndex].ContainsKey(itemIndex))
		{
			itemStackCount = itemSaveData.stackCount;
			bags[bagIndex].Add(itemIndex, itemSaveData);
		}
		else
		{
			itemStackCount = itemSaveData.stackCount - bags[bagIndex][itemIndex].stackCount;
			// The incoming data replaces the old slot entirely; it is not merged with it.
			bags[bagIndex][itemIndex] = itemSaveData;
		}

		if (showMessage && itemStackCount > 0)
		{
			ChatData chatData = new ChatData();
			chatData.channel = EChannel.System;
			chatData.message = string.Format(Text.Get(843), itemSaveData.name, itemStackCount);
			chatData.itemSaveData = itemSaveData;
			Singleton<Role>.Inst.AddMessage(chatData);
		}

		// 是否有打開
		if (lockUpdateUI == false)
		{
			// UI windows are refreshed only while the item system reports Open, and each window
			// only if it exists and is visible.
			if (Singleton<Item>.Inst.Open)
			{
				UIWarrior uiWarrior = UIs.GetUI<UIWarrior>();
				if (uiWarrior && uiWarrior.isVisible)
					uiWarrior.UpdateBagData(refresh);

				UIChat uiChat = UIs.GetUI<UIChat>();
				if (uiChat && uiChat.isVisible)
					uiChat.UpdateBagData();

				UIDeploy ui = UIs.GetUI<UIDeploy>();
				if (ui && ui.isVisible)
					ui.UpdateUpgradeItem();

				UIStageStart uiStageStart = UIs.GetUI<UIStageStart>();
				if (uiStageStart && uiStageStart.isVisible)
					uiStageStart.UpdatePassStage();
			}
		}

		allEquipFlag = true;
	}
	//============================================================
	public void Protocol_AddBagItem(Packet packet)
	{
		// Packet layout is bag index byte, slot index byte, then the item record; reads must stay
		// in this order.
		byte bagIndex = packet.Get<byte>();
		byte itemIndex = packet.Get<byte>();
		ItemSaveData itemSaveData = packet.Get<ItemSaveData>();
		// Server-sent additions always request the chat message; the store is written before
		// Compare_NewEquip runs, so that call sees the new item already in the bag.
		AddBagItem(bagIndex, itemIndex, itemSaveData, true);

		Singleton<Item>.Inst.Compare_NewEquip(bagIndex, itemIndex, itemSaveData);
	}

	//============================================================
	// 名稱: 修改背包道具數量
	//============================================================
	public void ModifyBagItem(byte bagIndex, byte itemIndex, ushort stackCount, bool showMessage)
	{
		D.Log("ModifyBagItem");
		// Unknown bag or slot is ignored silently, with no message and no UI refresh.
		if (!bags.ContainsKey(bagIndex))
			return;

		if (!bags[bagIndex].ContainsKey(itemIndex))
			return;

		ItemSaveData itemSaveData = bags[bagIndex][itemIndex];

		// Both counts are promoted to int, so the difference may be negative; e.g. 10 down to 4
		// gives -6 and no chat message.
		int itemStackCount = stackCount - itemSaveData.stackCount;
		// A count of 0 removes the slot, which also drops it from GetBagItemCount; any other count
		// is written back into the stored record.
		if (stackCount == 0)
			bags[bagIndex].Remove(itemIndex);
		else
		{
			itemSaveData.stackCount = stackCount;
			bags[bagIndex][itemIndex] = itemSaveData;
		}

		if (showMessage && itemStackCount > 0)
		{
			ChatData chatData = new ChatData();
			chatData.channel = EChannel.System;
			chatData.message = string.Format(Text.Get(843), itemSaveData.name, itemStackCount);
			chatData.itemSaveData = itemSaveData;
			Singleton<Role>.Inst.AddMessage(chatData);
		}

		// 是否有打開
		if (lockUpdateUI == false)
		{
			if (Singleton<Item>.Inst.Open)
			{
				UIWarrior uiWarrior = UIs.GetUI<UIWarrior>();
				if (uiWarrior && uiWarrior.isVisible)
					uiWarrior.UpdateBagData(false);

				UIChat uiChat = UIs.GetUI<UIChat>();
				if (uiChat && uiChat.isVisible)
					uiChat.UpdateBagData();

				UIDeploy ui = UIs.GetUI<UIDeploy>();
				if (ui && ui.isVisible)
					ui.UpdateUpgradeItem();

				// The use-item box is told whether the slot was emptied, through the stackCount ==
				// 0 argument.
				UIUseItemBox uiUse = UIs.GetUI<UIUseItemBox>();
				if (uiUse && uiUse.isVisible)
					uiUse.UpdateUI(stackCount == 0);

				UIStageStart uiStageStart = UIs.GetUI<UIStageStart>();
				if (uiStageStart && uiStageStart.isVisible)
					uiStageStart.UpdatePassStage();
			}
		}
	}
	//============================================================
	public void Protocol_ModifyBagItem(Packet packet)
	{
		// The first byte selects the operation; only type 1 (bag, slot, new count) is read
		// further, and any other type consumes nothing beyond that byte.
		byte modifyType = packet.Get<byte>();	D.Log(modifyType);
		switch (modifyType)
		{
		case 1:
		{
			byte bagIndex = packet.Get<byte>();
			byte itemIndex = packet.Get<byte>();
			ushort stackCount = packet.Get<ushort>();
			ModifyBagItem(bagIndex, itemIndex, stackCount, true);
		}
		break;
		}
	}

	//============================================================
	// 名稱:	Send_SellItem
	//------------------------------------------------------------
	// 說明:	出售裝備
	//============================================================
	public void Send_SellItem(List<TryItemData> tryBagList)
	{
		// The shared send buffer is cleared first so bytes from an earlier command are not resent.
		ClientSocket.sendPacket.Clear();
		// The entry count is written as one byte, so the list must stay under 256 entries to be
		// described correctly.
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			// Each entry is bag index, slot index narrowed to byte, item id, then amount, in this
			// order.
			ClientSocket.sendPacket.Add((byte)tryBagList[i].itemIndex);	// 【Protocol】
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.Send(CommandHeader.Bag, (byte)CommandBag.SellItem, ClientSocket.sendPacket);
	}

	//============================================================
	// 名稱:	Send_FurnaceItem
	//------------------------------------------------------------
	// 說明:	獲得熔爐碎片
	//============================================================
	public void Send_FurnaceItem(List<TryItemData> tryBagList, EReward pageCursor)
	{
		// The buffer is cleared before the page check, so an unsupported page leaves it empty and
		// sends nothing.
		ClientSocket.sendPacket.Clear();
		switch (pageCursor)
		{
		// Maps the reward page to the selector byte the furnace command expects: 1, 2, 4, 5 or 6.
		case EReward.GearSplinter:
			ClientSocket.sendPacket.Add((byte)1);
			break;
		case EReward.StoneSplinter:
			ClientSocket.sendPacket.Add((byte)2);
			break;
		case EReward.FurnaceCoin1:
			ClientSocket.sendPacket.Add((byte)4);
			break;
		case EReward.FurnaceCoin2:
			ClientSocket.sendPacket.Add((byte)5);
			break;
		case EReward.FurnaceCoin3:
			ClientSocket.sendPacket.Add((byte)6);
			break;
		// Any other page sends nothing.
		default:
			return;
		}
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryBagList[i].itemIndex);	// 【Protocol】
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.Send(CommandHeader.FurnaceBagItem, (byte)CommandFurnaceBagItem.Quest, ClientSocket.sendPacket);
	}

	//============================================================
	// 名稱:	Send_SellItem
	//------------------------------------------------------------
	// 說明:	出售裝備
	//============================================================
	public void Send_SellItem(byte bagIndex, byte itemIndex, ushort itemId, ushort count)
	{
		ClientSocket.sendPacket.Clear();
		// Same layout as the list overload with a leading count of 1, so the server reads it as a
		// one-entry sale.
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.sendPacket.Add(count);
		ClientSocket.Send(CommandHeader.Bag, (byte)CommandBag.SellItem, ClientSocket.sendPacket);
	}

	//============================================================
	// 名稱:   Protocol_RecLockBag
	//============================================================
	public void Protocol_RecLockBag(Packet packet)
	{
		// 0 locks UI refreshes and 1 unlocks them; any other value leaves lockUpdateUI unchanged.
		byte result = packet.Get<byte>();	//【Protocol】
		switch (result)
		{
			case 0:
				{
					lockUpdateUI = true;
					break;
				}
			case 1:
				{
					lockUpdateUI = false;
					break;
				}
		}
	}

	//============================================================
	// 名稱:   Protocol_RecSellItem
	//============================================================
	public void Protocol_RecSellItem(Packet packet)
	{
		// Only result 1 carries more data (the money amount); results 2 and above read nothing
		// further. The bag contents themselves are not changed here.
		byte result = packet.Get<byte>();	//【Protocol】
		switch (result)
		{
			case 1:
				{
					uint money = packet.Get<uint>();
					D.Log(money);

					if (lockUpdateUI == false)
					{
						UIWarrior ui = UIs.GetUI<UIWarrior>();
						if (ui && ui.isVisible)
							ui.UpdateBagData(false);
					}
				}
				break;
			case 2:
				break;
			default:
				break;
		}
	}

	//============================================================
	// 名稱:	Send_DeleteItem
	//------------------------------------------------------------
	// 說明:	刪除道具
	//============================================================
	public void Send_DeleteItem(byte bagIndex, byte itemIndex, ushort itemId, ushort count)
	{
		// Unlike the sell commands, there is no leading count byte: one slot per packet.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.sendPacket.Add(count);
		ClientSocket.Send(CommandHeader.Bag, (byte)CommandBag.DeleteItem, ClientSocket.sendPacket);
	}
	//============================================================
	// 名稱: 背包增加道具前,判斷數量是否足夠
	//============================================================
	public int Get_NeedEmptySpase(RewardData[] rewards, int count)
	{
		// Sums, over every item reward that ItemUtil.IsPutInBag accepts, the slots needed for
		// stackCount × count copies, rounded up by the item's stackLimit.
		int NeedEmptySpaseNum = 0;
		for (int i = 0; i < rewards.Length; i++)
		{
			if (rewards[i].kind == EReward.Item)
			{
				ushort ItemId = rewards[i].itemId;
				if (ItemId != 0)
				{
					if (ItemUtil.IsPutInBag(Singleton<Data>.Inst.itemData[ItemId].kind))
					{
						if (Singleton<Data>.Inst.itemData[ItemId].stackLimit > 0)
						{
							// Worked case: stackCount 5, count 3, stackLimit 10 gives 15 items, 15
							// / 10 = 1 with remainder 5, so 2 slots.
							int NeedNum = rewards[i].stackCount * count;
							int NeedEmptySpase = NeedNum / Singleton<Data>.Inst.itemData[ItemId].stackLimit;
							if (NeedNum % Singleton<Data>.Inst.itemData[ItemId].stackLimit > 0)
								NeedEmptySpase++;
							NeedEmptySpaseNum += NeedEmptySpase;

						}
						else
						{
							// A stackLimit of 0 or less is treated as one slot per copy of the
							// reward.
							NeedEmptySpaseNum += count;
						}
					}
				}
			}
		}
		return NeedEmptySpaseNum;
	}
	//------------------------------------------------------------
	public int Get_NeedEmptySpase(ushort luckyBagId, int count = 1)
	{
		// An id missing from the lucky-bag table needs no space.
		int NeedEmptySpaseNum = 0;
		if (Singleton<Data>.Inst.luckyBagData.ContainsKey(luckyBagId))
		{
			// Kind 0 gives one randomly chosen reward, so the estimate is count slots if any item
			// reward can go into the bag, and 0 otherwise.
			if ((byte)Singleton<Data>.Inst.luckyBagData[luckyBagId].kind == 0)
			{
				// A first reward with item id 0 marks a bag that needs no space.
				if (Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards[0].itemId == 0)
					return 0;
				for (int i = 0; i < Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards.Length; i++)
				{
					if (Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards[i].kind == EReward.Item)
					{
						if (ItemUtil.IsPutInBag(Singleton<Data>.Inst.itemData[Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards[i].itemId].kind))
						{
							// 因為是亂數再排入背包,不知道會排入那一個
							NeedEmptySpaseNum = count;
							return NeedEmptySpaseNum;
						}
					}
				}
			}
			else if (Singleton<Data>.Inst.luckyBagData[luckyBagId].kind == ELuckyBag.GetAll)
			{
				// Kind GetAll grants every reward, so the per-reward sum above is used; other
				// kinds fall through to 0.
				NeedEmptySpaseNum = Get_NeedEmptySpase(Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards, count);
			}
		}
		return NeedEmptySpaseNum;
	}

	//============================================================
	//跳出背包已滿提示訊息
	//============================================================
	public void OpenCheckBag()
	{
		// At bagLimit 230 or more, the dialog is opened without the Text.Get(168) button text;
		// below 230 that text is passed as well. Both use CheckResult_BagFull as the callback.
		if (bagLimit >= 230)
			UIs.OpenWaitUI<UICheckBox>(Text.Get(165), Text.Get(164), Text.Get(166), string.Empty, string.Empty, new UICheckBox.CheckCallback(this.CheckResult_BagFull));
		else
			UIs.OpenWaitUI<UICheckBox>(Text.Get(165), Text.Get(164), Text.Get(166), Text.Get(168), string.Empty, new UICheckBox.CheckCallback(this.CheckResult_BagFull));
	}

	/// <summary>
	/// Fails when occupied slots plus requireNum exceed bagLimit; e.g. 48 used, limit 50, require 3
	/// gives 51 &gt; 50, so false. It shows the dialog in town and a center message elsewhere.
	/// </summary>
	public bool CheckBag(int requireNum = 1)
	{
		if ((GetBagItemCount() + requireNum) > bagLimit)
		{
			if (Singleton<Stage>.Inst.kind == EStage.Town)
				OpenCheckBag();
			else
				UIs.AddCenterMessage(Text.Get(164));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same capacity test as CheckBag but silent, for callers that report the shortage themselves.
	/// </summary>
	public bool CheckBagForNumerous(int requireNum)
	{
		if ((GetBagItemCount() + requireNum) > bagLimit)
		{
			return false;
		}
		return true;
	}

	//============================================================
	//按下打開背包與否
	//============================================================
	public void CheckResult_BagFull(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// The dialog is closed for every result; only True and False trigger further action.
		UIs.CloseUI<UICheckBox>();

		if (result == UICheckBox.ECheckResult.True)
		{
			// 若背包UI未開啟則開啟
			if (!UIs.Visible<UIWarrior>())
				UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Bag);
		}
		else if(result == UICheckBox.ECheckResult.False)
		{
			// False starts the buy-space flow: a Mall query whose reply arrives in
			// BuyBagQueryCallBack.
			Singleton<Mall>.Inst.Send_UIQueryAndConsume( EUISell.BuyBagSpace,  BuyBagQueryCallBack);
		}
	}

	//============================================================
	//OpenWaitUI打開確認按鈕
	//============================================================
	public void BuyBagCheckCallBack(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		// param is the EUISell that BuyBagQueryCallBack passed when it opened this dialog.
		EUISell uiSelect = (EUISell)(int)param;

		if (result == UICheckBox.ECheckResult.True)
		{
			// Only a confirmed True consumes; any other result just closes the dialog.
			Singleton<Mall>.Inst.Send_UIConsume(uiSelect, null, null, null, true);
		}
	}

	//============================================================
	//伺服器回復訊息OpenWaitUI
	//============================================================
	public void BuyBagQueryCallBack(bool success, EUISell[] ids)
	{
		if (success)
		{
			// Only the first returned id is used, and it must be present in Mall.uiConsumer or no
			// dialog opens.
			EUISell uiSell = ids[0];
			if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(uiSell))
			{
				return;
			}

			string titleStr = string.Empty;
			string testStr = string.Empty;
			// Only BuyBagSpace fills in the title and body text; any other id opens the dialog
			// with empty strings.
			switch (uiSell)
			{
				case EUISell.BuyBagSpace:
					titleStr = Text.Get(168);
					testStr = Text.Get(169);
					break;
			}

			// uiSell travels as the dialog parameter so BuyBagCheckCallBack knows what to consume.
			UIs.OpenWaitUI<UICheckBox>(titleStr, testStr, Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(this.BuyBagCheckCallBack), uiSell);
		}
	}

	//============================================================
	// 名稱:	Get_TryBagList
	//------------------------------------------------------------
	// 說明:	依id 及 數量取得背包暫存資料(itemNum = 0代表全部)
	//============================================================
	public bool Get_TryBagList(ushort itemId, ushort itemNum, out List<TryItemData> tryBagList)
	{
		// tryBagList is always a new list, even on early return.
		tryBagList = new List<TryItemData>();

		List<TryItemData> sortBagList = new List<TryItemData>();

		// Item id 0 needs nothing, so it reports success with an empty list.
		if (itemId == 0)
			return true;

		TryItemData tryData;
		// itemNum 0 means "take everything": every slot with this id is listed at its full stack,
		// smallest first, and success means at least one slot was found.
		if (itemNum == 0)
		{
			foreach (byte bagIndex in bags.Keys)
			{
				foreach (byte itemIndex in bags[bagIndex].Keys)
				{
					ItemSaveData getItem = bags[bagIndex][itemIndex];
					if (getItem.itemId == itemId)
					{
						tryData = new TryItemData();
						tryData.itemId = itemId;
						tryData.bagIndex = bagIndex;
						tryData.itemIndex = itemIndex;
						tryData.itemNum = bags[bagIndex][itemIndex].stackCount;
						tryBagList.Add(tryData);
					}
				}// End ForEach
			}// End ForEach
			tryBagList.Sort(this.SortTempItemList);
			return (tryBagList.Count > 0);
		}

		// Otherwise, matching slots are collected without amounts so they can be sorted before any
		// quantity is assigned.
		foreach (byte bagIndex in bags.Keys)
		{
			foreach (byte itemIndex in bags[bagIndex].Keys)
			{
				if (itemNum <= 0)
					return true;

				if (bags[bagIndex][itemIndex].itemId == itemId)
				{
					tryData = new TryItemData();
					tryData.itemId = itemId;
					tryData.bagIndex = bagIndex;
					tryData.itemIndex = itemIndex;
					sortBagList.Add(tryData);
				}
			}// End ForEach
		}// End ForEach
		if (sortBagList.Count == 0)
			return false;

		// Ascending stack size, so the smallest stacks are spent first and large stacks are left
		// intact.
		sortBagList.Sort(this.SortTempItemList);

		// Greedy fill. Need 5 from slots of 3 and 8: take all 3 (2 still needed), then 2 from the
		// 8, and return true.
		for (int i = 0; i < sortBagList.Count; i++)
		{
			TryItemData tryItem = new TryItemData();
			if (bags[sortBagList[i].bagIndex][(byte)sortBagList[i].itemIndex].stackCount >= itemNum)
			{
				tryItem = sortBagList[i];
				tryItem.itemNum = itemNum;
				itemNum = 0;
			}
			else
			{
				tryItem = sortBagList[i];
				tryItem.itemNum = bags[sortBagList[i].bagIndex][(byte)sortBagList[i].itemIndex].stackCount;
				// This branch runs only when the stack is smaller than itemNum, so the ushort
				// subtraction stays positive.
				itemNum -= bags[sortBagList[i].bagIndex][(byte)sortBagList[i].itemIndex].stackCount;
			}

			tryBagList.Add(tryItem);
			if (itemNum <= 0)
				return true;
		}

		// All matching slots together held less than the request; the caller gets false plus a
		// list covering what was available.
		return false;
	}
	//============================================================
	public int SortTempItemList(TryItemData a, TryItemData b)
	{
		// Orders by the current stack count of the referenced slots, ascending; both slots must
		// exist in bags. List.Sort is not stable, so equal stacks may come out in any order.
		if (bags[a.bagIndex][(byte)a.itemIndex].stackCount == bags[b.bagIndex][(byte)b.itemIndex].stackCount)
			return 0;
		else if (bags[a.bagIndex][(byte)a.itemIndex].stackCount > bags[b.bagIndex][(byte)b.itemIndex].stackCount)
			return 1;
		else if (bags[a.bagIndex][(byte)a.itemIndex].stackCount < bags[b.bagIndex][(byte)b.itemIndex].stackCount)
			return -1;
		return 0;
	}

	//============================================================
	// 名稱:	取得道具List
	//============================================================
	public List<ItemSaveInfo> GetBagItem(EItem itemKind)
	{
		//-------------------------------------------------------------
		// 背包內所有道具
		//-------------------------------------------------------------
		List<ItemSaveInfo> itemList = new List<ItemSaveInfo>();
		// Builds one entry per slot whose item's kind matches itemKind; slots whose id is missing
		// from the item table are skipped.
		foreach (byte bagIndex in Singleton<Bag>.Inst.bags.Keys)
		{
			foreach (byte itemIndex in Singleton<Bag>.Inst.bags[bagIndex].Keys)
			{
				ItemSaveData itemSaveData = Singleton<Bag>.Inst.bags[bagIndex][itemIndex];

				ItemSaveInfo itemSaveInfo = new ItemSaveInfo(bagIndex, itemIndex, itemSaveData.stackCount);
				// Skips an entry that itemList.Contains already reports as present, so no equal
				// entry is added twice.
				if (itemList.Contains(itemSaveInfo))
					continue;

				ItemData item;
				if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveData.itemId, out item))
					continue;

				if(item.kind != itemKind)
					continue;

				itemList.Add(itemSaveInfo);
			}// End ForEach
		}// End ForEach
		return itemList;
	}

	//============================================================
	// 名稱:	取得道具List
	//============================================================
	public List<ushort> GetItemTable(EItem itemKind, ushort effectKind)
	{
		//-------------------------------------------------------------
		// 背包內所有道具
		//-------------------------------------------------------------
		List<ushort> itemList = new List<ushort>();
		// Returns distinct item ids, not slots: the Contains check keeps an id that fills several
		// slots from appearing twice.
		foreach (byte bagIndex in Singleton<Bag>.Inst.bags.Keys)
		{
			foreach (byte itemIndex in Singleton<Bag>.Inst.bags[bagIndex].Keys)
			{
				ItemSaveData itemSaveData = Singleton<Bag>.Inst.bags[bagIndex][itemIndex];

				if (itemList.Contains(itemSaveData.itemId))
					continue;

				ItemData item;
				if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveData.itemId, out item))
					continue;

				if (item.kind != itemKind)
					continue;

				// Only the first effect of the item is compared with effectKind.
				if (item.effects[0].kind != effectKind)
					continue;

				itemList.Add(itemSaveData.itemId);
			}// End ForEach
		}// End ForEach
		return itemList;
	}

	//============================================================
	// 名稱: 清除靈魂
	//============================================================
	public void ReSetSouls()
	{
		// Empties all per-warrior soul values; Reset does not do this.
		souls.Clear();
	}

	///////////////////////////////////////////////////////////////
	//  寶石背包
	///////////////////////////////////////////////////////////////
	public ItemSaveData GetGemBagItem(ushort gemBagIndex, ushort gemId)
	{ 
		// The ushort bag index is narrowed to byte before becoming an EGemBag.
		return GetGemBagItem((EGemBag)(byte)gemBagIndex, gemId);
	}

	/// <summary>
	/// Builds a record from the stored count: item id plus count when the gem is present, otherwise
	/// a default record.
	/// </summary>
	public ItemSaveData GetGemBagItem(EGemBag gemBagKind, ushort gemId)
	{ 
		ItemSaveData itemSaveData = new ItemSaveData();
		if (gemBags.ContainsKey(gemBagKind))
		{
			if (gemBags[gemBagKind].ContainsKey(gemId))
			{
				itemSaveData.itemId = gemId;
				itemSaveData.stackCount = gemBags[gemBagKind][gemId];
			}
		}
		return itemSaveData;
	}

	/// <summary>
	/// num is the new absolute count, not an increment: the stored value is overwritten, and the
	/// chat gain is num minus the old count.
	/// </summary>
	public void AddGemBagItem(EGemBag gemBagKind, ushort gemId, ushort num, bool showMessage = true)
	{ 
		// Gem ids missing from the item table are ignored without changing the store.
		if (!Singleton<Data>.Inst.itemData.ContainsKey(gemId))
			return;

		// This record exists only for the chat message; what is stored is just the count.
		ItemSaveData itemSaveData = new ItemSaveData(gemId, 1, 0);

		if (!gemBags.ContainsKey(gemBagKind))
			gemBags.Add(gemBagKind, new Dictionary<ushort, ushort>());

		ushort oldNum = 0;
		if (!gemBags[gemBagKind].ContainsKey(gemId))
		{
			gemBags[gemBagKind].Add(gemId, num);
		}
		else
		{
			oldNum = gemBags[gemBagKind][gemId];
			gemBags[gemBagKind][gemId] = num;
		}

		// Without a message the method also skips the UI refresh, so the bulk load in
		// Protocol_GetGemBags updates no UI.
		if (!showMessage)
			return;

		if (num > oldNum)
		{
			ChatData chatData = new ChatData();
			chatData.channel = EChannel.System;
			chatData.message = string.Format(Text.Get(843), itemSaveData.name, num - oldNum);
			chatData.itemSaveData = itemSaveData;
			Singleton<Role>.Inst.AddMessage(chatData);
		}

		// 是否有打開
		if (lockUpdateUI == false)
		{
			if (Singleton<Item>.Inst.Open)
			{
				UIWarrior uiWarrior = UIs.GetUI<UIWarrior>();
				if (uiWarrior && uiWarrior.isVisible)
				{
					uiWarrior.UpdateBagData(false);
					uiWarrior.UpdateGem();
				}

				UIChat uiChat = UIs.GetUI<UIChat>();
				if (uiChat && uiChat.isVisible)
					uiChat.UpdateBagData();
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////
	//  靈魂
	/////////////////////////////////////////////////////////////////////////
	//============================================================
	// 名稱: 取得靈魂覺醒上限
	//============================================================
	public ushort GetSoulKindLimit(EFightFormulaAttribute kind)
	{
		if(tempSplistData ==null)
			return 0;
		
		foreach (SPlistData soulLimitData in tempSplistData)
		{
			if(soulLimitData.effectIndex == (byte)kind)
				return soulLimitData.limit;
		}// End ForEach
		
		return 0;
	}
	//============================================================
	// 名稱: 取得靈魂資料
	//============================================================
	public SoulpowerData GetSoulPowerData(ushort itemId)
	{ 
		if (Singleton<Data>.Inst.soulPowerData == null)
			return new SoulpowerData();
		
		foreach (SoulpowerData soulData in Singleton<Data>.Inst.soulPowerData)
		{
			if(soulData.itemid == itemId)
				return soulData;
		}// End ForEach
		
		return new SoulpowerData();
	}
	
	/// <summary>
	/// Returns the stored count, or 0 when the bag kind or gem is absent.
	/// </summary>
	public int GetGemCount(EGemBag gemBagKind, ushort gemId)
	{ 
		if (gemBags.ContainsKey(gemBagKind))
		{
			if (gemBags[gemBagKind].ContainsKey(gemId))
			{
				return gemBags[gemBagKind][gemId];
			}
		}
		return 0;
	}

	/// <summary>
	/// Greedy pick over gem bags in dictionary order, with no sorting. It returns true when the
	/// requested amount was covered, and also when itemNum is 0.
	/// </summary>
	public bool Get_TryGemBagList(ushort itemId, ushort itemNum, out List<TryItemData> tryBagList)
	{
		tryBagList = new List<TryItemData>();
		TryItemData tryItem;
		foreach (EGemBag bagKind in gemBags.Keys)
		{
			foreach (ushort gemId in gemBags[bagKind].Keys)
			{
				// Checked before each gem key; after the need is met the next key returns true. A
				// need met on the last key is told after the loops.
				if (itemNum <= 0)
					return true;

				if (gemId == itemId)
				{
					tryItem = new TryItemData();
					tryItem.itemId = itemId;
					tryItem.bagIndex = (byte)bagKind;	// 寶石存放背包
					// The slot index sent back is the id minus its bag's base, as Protocol_ModifyGemNum
					// adds it: 33000 for Body (33005 is index 5), 34000 for Soul, none for Mouth.
					tryItem.itemIndex = (ushort)((bagKind == EGemBag.Body) ? (gemId - 33000) : (bagKind == EGemBag.Soul) ? (gemId - 34000) : gemId);	// 寶石
					if(gemBags[bagKind][gemId] >= itemNum)
					{
						tryItem.itemNum = itemNum;
						itemNum = 0;
					}
					else
					{
						tryItem.itemNum = gemBags[bagKind][gemId];
						itemNum -= gemBags[bagKind][gemId];
					}
					tryBagList.Add(tryItem);
				}
			}// End ForEach
		}// End ForEach
		return itemNum <= 0;
	}

	//============================================================
	// 名稱: 寶石背包指令
	//============================================================
	public void Send_GetGemBag(EGemBag gemBagKind)
	{ 
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(gemBagKind);
		ClientSocket.Send(CommandHeader.Bag, (byte)CommandBag.GetGemBag, ClientSocket.sendPacket);
	}

	public void Protocol_GetSoulData(Packet packet, int warriorIndex = -1, bool showMessage = true)
	{
		// With the default -1, the warrior's npc id is read from the packet; otherwise it is
		// looked up from the given warrior index and nothing is read here.
		ushort warriorNpcId = (warriorIndex == -1) ? packet.Get<ushort>() : Singleton<Warrior>.Inst.GetWarrior((ushort)warriorIndex).npcId;

		// souls is keyed by warrior index, while the filter below tests the npc id.
		if (souls.ContainsKey(Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId)))
		{
			// One ushort is read for each table row that passes the filter, in table order, so the
			// packet must list values in exactly that order. npc id 0 takes kinds 0 and 1; others
			// take kinds 0 and 2.
			for (int i = 0; i < Singleton<Data>.Inst.spListData.Length; i++)
			{
				if (warriorNpcId == 0)
				{
					if (Singleton<Data>.Inst.spListData[i].kind == 0 || Singleton<Data>.Inst.spListData[i].kind == 1)
						souls[Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId)][(EAttribute)(byte)Singleton<Data>.Inst.spListData[i].effectIndex] = packet.Get<ushort>();
				}
				else
				{
					if (Singleton<Data>.Inst.spListData[i].kind == 0 || Singleton<Data>.Inst.spListData[i].kind == 2)
						souls[Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId)][(EAttribute)(byte)Singleton<Data>.Inst.spListData[i].effectIndex] = packet.Get<ushort>();
				}
			}
		}
		else
		{
			// First data for this warrior: a new dictionary with the attribute comparer is filled
			// with Add, which throws if two accepted rows share an effect index.
			souls.Add(Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId), new Dictionary<EAttribute, ushort>(EAttributeComparer.comparer));
			for (int i = 0; i < Singleton<Data>.Inst.spListData.Length; i++)
			{
				if (warriorNpcId == 0)
				{
					if (Singleton<Data>.Inst.spListData[i].kind == 0 || Singleton<Data>.Inst.spListData[i].kind == 1)
						souls[Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId)].Add((EAttribute)(byte)Singleton<Data>.Inst.spListData[i].effectIndex, packet.Get<ushort>());
				}
				else
				{
					if (Singleton<Data>.Inst.spListData[i].kind == 0 || Singleton<Data>.Inst.spListData[i].kind == 2)
						souls[Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId)].Add((EAttribute)(byte)Singleton<Data>.Inst.spListData[i].effectIndex, packet.Get<ushort>());
				}
			}
		}

		// A trailing byte, when the packet's Length is nonzero, decides whether fight points are
		// recomputed (1 means yes); with no byte they always are.
		bool updateFightPoint = (packet.Length != 0) ? (packet.Get<byte>() == 1) : true;
		if (updateFightPoint)
		{
			// Warrior index 0 updates the player's fight point; any other index updates that
			// warrior's.
			if (Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId) == 0)
				FightFormula.UpdatePlayerFightPoint(showMessage);
			else
				FightFormula.UpdateWarriorFightPoint(Singleton<Warrior>.Inst.GetWarriorIndex(warriorNpcId), true);
		}

		UIWarrior ui = UIs.GetUI<UIWarrior>();
		if (ui != null && ui.isVisible)
			ui.UpdateSoul();

		// The UI is refreshed after the fight points, so it shows the recomputed values.
		UIPassPowerMed.OnShowSoulValue();
	}
	
	//============================================================
	// 名稱: 取得靈魂力
	//============================================================
	public int GetSoulData(ushort warriorIndex, EFightFormulaAttribute curAttr)
	{
		// Returns the raw stored value for the attribute code mapped from curAttr; a missing
		// warrior, code or attribute gives 0.
		if (!souls.ContainsKey(warriorIndex))
			return 0;
 
		ushort soulData = 0;
		switch (curAttr)
		{
			case EFightFormulaAttribute.Hp: { souls[warriorIndex].TryGetValue((EAttribute)(byte)1, out soulData); return soulData; }
			case EFightFormulaAttribute.Atk: { souls[warriorIndex].TryGetValue((EAttribute)(byte)3, out soulData); return soulData; }
			case EFightFormulaAttribute.Magic: { souls[warriorIndex].TryGetValue((EAttribute)(byte)5, out soulData); return soulData; }
			case EFightFormulaAttribute.Def: { souls[warriorIndex].TryGetValue((EAttribute)(byte)7, out soulData); return soulData; }
			case EFightFormulaAttribute.Cri: { souls[warriorIndex].TryGetValue((EAttribute)(byte)14, out soulData); return soulData; }
			case EFightFormulaAttribute.CriDef: { souls[warriorIndex].TryGetValue((EAttribute)(byte)15, out soulData); return soulData; }
			default: return soulData;
		}	
	}
	
	/// <summary>
	/// Combines each stat's gain code with the matching reduction code (code + 100), each divided
	/// by its table rate.
	/// </summary>
	public int GetSoulAttribute(ushort warriorIndex, EFightFormulaAttribute curAttr, bool isRate)
	{
		if (!souls.ContainsKey(warriorIndex))
			return 0;
		
		ushort soulAdd = 0;
		ushort soulDec = 0;
		switch (curAttr)
		{
			case EFightFormulaAttribute.Hp: 
			{ 
				souls[warriorIndex].TryGetValue((EAttribute)(byte)1, out soulAdd);
				souls[warriorIndex].TryGetValue((EAttribute)(byte)101, out soulDec);
				// Integer division: gain 250 at rate 100 gives 2, loss 50 at rate 100 gives 0, so
				// the result is 2.
				return soulAdd / (int)GetSoulFightPointRate(EAttribute.HpAdd) - soulDec / (int)GetSoulFightPointRate(EAttribute.HpDec);
			}
			case EFightFormulaAttribute.Atk:
			{
				souls[warriorIndex].TryGetValue((EAttribute)(byte)3, out soulAdd);
				souls[warriorIndex].TryGetValue((EAttribute)(byte)103, out soulDec);
				return soulAdd / (int)GetSoulFightPointRate(EAttribute.PhysicalPowerAdd) - soulDec / (int)GetSoulFightPointRate(EAttribute.PhysicalPowerDec);
			}
			case EFightFormulaAttribute.Magic: 
			{
				souls[warriorIndex].TryGetValue((EAttribute)(byte)5, out soulAdd);
				souls[warriorIndex].TryGetValue((EAttribute)(byte)105, out soulDec);
				return soulAdd / (int)GetSoulFightPointRate(EAttribute.MagicPowerAdd) - soulDec / (int)GetSoulFightPointRate(EAttribute.MagicPowerDec);
			}
			case EFightFormulaAttribute.Def: 
			{
				souls[warriorIndex].TryGetValue((EAttribute)(byte)7, out soulAdd);
				souls[warriorIndex].TryGetValue((EAttribute)(byte)107, out soulDec);
				return soulAdd / (int)GetSoulFightPointRate(EAttribute.DefenseAdd) - soulDec / (int)GetSoulFightPointRate(EAttribute.DefenseDec);
			}
			case EFightFormulaAttribute.Cri: 
			{
				souls[warriorIndex].TryGetValue((EAttribute)(byte)14, out soulAdd);
				souls[warriorIndex].TryGetValue((EAttribute)(byte)114, out soulDec);
				return soulAdd / (int)GetSoulFightPointRate(EAttribute.CriticalRateAdd) - soulDec / (int)GetSoulFightPointRate(EAttribute.CriticalRateDec);
			}
			case EFightFormulaAttribute.CriDef: 
			{
				souls[warriorIndex].TryGetValue((EAttribute)(byte)15, out soulAdd);
				souls[warriorIndex].TryGetValue((EAttribute)(byte)115, out soulDec);
				return soulAdd / (int)GetSoulFightPointRate(EAttribute.AntiCriticalRateAdd) - soulDec / (int)GetSoulFightPointRate(EAttribute.AntiCriticalRateDec);
			}
			default: return 0;
		}
	}

	//============================================================
	// 靈魂戰鬥力係數
	//============================================================
	public int GetSoulFightPointRate(EAttribute kind)
	{
		// Returns the rate of the first row whose effect index equals the attribute; with no table
		// or no match it returns 1, so the value is left unscaled.
		if (Singleton<Data>.Inst.spListData == null)
			return 1;
		
		foreach (SPlistData data in Singleton<Data>.Inst.spListData)
		{
			if (data.effectIndex == (byte)kind)
				return data.rate;
		}
		return 1;
	}

	public void Protocol_GetGemBags(Packet packet)
	{
		// The kind and the whole count array are read before the switch, so an unhandled kind
		// still consumes its data.
		EGemBag gemBags_kind =		packet.Get<EGemBag>();
		GemBag gemBags = packet.Get<GemBag>();
		switch (gemBags_kind)
		{
		case EGemBag.Body:
			// Array position i maps to gem id 33001 + i; Protocol_ModifyGemNum's offset of 33000
			// makes its index 1 the same gem as position 0 here.
			for (int i = 0; i < gemBags.gemNum.Length; i++)
			{
				ushort gemId = (ushort)(33001 + i);
				// Counts are written without messages; see AddGemBagItem for the UI consequence.
				AddGemBagItem(gemBags_kind, gemId, gemBags.gemNum[i], false);
			}
			break;

		case EGemBag.Mouth:
			for (int i = 0; i < gemBags.gemNum.Length; i++)
			{
				ushort gemId = (ushort)(1 + i);
				AddGemBagItem(gemBags_kind, gemId, gemBags.gemNum[i], false);
			}
			break;

		case EGemBag.Soul:
			for (int i = 0; i < gemBags.gemNum.Length; i++)
			{
				ushort gemId = (ushort)(34001 + i);
				AddGemBagItem(gemBags_kind, gemId, gemBags.gemNum[i], false);
			}
			break;
		}
	}
	public void Protocol_ModifyGemNum(Packet packet)
	{
		// Only result 1 carries bag kind, index and count; results 2 to 4 and any other code only
		// log.
		byte resultCode = packet.Get<byte>();
		switch (resultCode)
		{
		case 1:
		{
				EGemBag kind = packet.Get<EGemBag>();
				ushort gemIndex = packet.Get<ushort>();
				ushort num = packet.Get<ushort>();

				switch (kind)
				{
				case EGemBag.Body:
					// Turns the wire index into a gem id with the same bases as
					// Protocol_GetGemBags: +33000 for Body, +34000 for Soul, unchanged for Mouth.
					gemIndex += 33000;
					break;
				case EGemBag.Mouth:
					break;
				case EGemBag.Soul:
					gemIndex += 34000;
					break;
				}

			// Called with the message enabled, so an increase is announced and open UI refreshed.
			AddGemBagItem(kind, gemIndex, num);
		}
			break;
		case 2:
			D.Log("寶石不可刪除");
			break;
		case 3:
			D.Log("寶石數量不足刪除數量");
			break;
		case 4:
			D.Log("寶石堆疊數已滿");
			break;
		default:
			D.Log("失敗 " + resultCode);
			break;
		}
	}

	//============================================================
	// 名稱: 販賣寶石道具封包
	//============================================================
	public void Send_SellGemItem(
		ushort gemIndex, 
		ushort gemId, 
		ushort gemNum
		)
	{ 
		ClientSocket.sendPacket.Clear();
		// A constant leading 1, as the single-item Send_SellItem writes, followed by index, id and
		// amount.
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add(gemIndex);
		ClientSocket.sendPacket.Add(gemId);
		ClientSocket.sendPacket.Add(gemNum);
		ClientSocket.Send(CommandHeader.Bag, (byte)CommandBag.SellGem, ClientSocket.sendPacket);
	}
	
	//============================================================
	// 名稱:   Protocol_RecSellGem
	//============================================================
	public void Protocol_RecSellGem(Packet packet)
	{ 
		// Both outcomes are only logged; gem counts change through Protocol_ModifyGemNum instead.
		byte result = packet.Get<byte>();// 【Protocol】
		switch (result)
		{
		case 1:
			{ 
				uint money = packet.Get<uint>();
				D.Log(string.Format("money={0}", money));
			}
			break;
		case 2:
			{ 
				byte kind = packet.Get<byte>(); // 【Protocol】
				ushort gemIndex = packet.Get<ushort>();
				ushort gemId = packet.Get<ushort>();
				D.Log(string.Format("kind={0}, gemIndex={1}, gemId={2}", kind, gemIndex, gemId));
			}
			break;
		default:
			D.Log("失敗 " + result);
			break;
		}
	}

	/////////////////////////////////////////////////////////////////////////
	//  靈魂的求索
	/////////////////////////////////////////////////////////////////////////
	//============================================================
	// 名稱: 更新靈魂數值資料
	//============================================================
	public void UpdateSplistData(ushort warriorIndex)
	{
		// With no table, the method returns early and the previous filtered list is kept.
		if (Singleton<Data>.Inst.spListData == null)
			return;
		
		// Rebuilds the list GetSoulKindLimit searches, so this must run for the intended warrior
		// before limits are read. Index 0 keeps kinds 0 and 1; others keep 0 and 2.
		tempSplistData.Clear();
		for (int i = 0; i < Singleton<Data>.Inst.spListData.Length; i++)
		{
			if (warriorIndex == 0)
			{
				if (Singleton<Data>.Inst.spListData[i].kind == 0 || Singleton<Data>.Inst.spListData[i].kind == 1)
					tempSplistData.Add(Singleton<Data>.Inst.spListData[i]);
			}
			else
			{
				if (Singleton<Data>.Inst.spListData[i].kind == 0 || Singleton<Data>.Inst.spListData[i].kind == 2)
					tempSplistData.Add(Singleton<Data>.Inst.spListData[i]);
			}
		}
	}

	/// <summary>
	/// Same lookup as GetGemBagItem, reading the gem bag selected by soulBagIndex.
	/// </summary>
	public ItemSaveData GetSoulBagItem(ushort soulBagIndex, ushort soulId)
	{ 
		ItemSaveData itemSaveData = new ItemSaveData();
		if (gemBags.ContainsKey((EGemBag)(byte)soulBagIndex))
		{
			if (gemBags[(EGemBag)(byte)soulBagIndex].ContainsKey(soulId))
			{
				itemSaveData.itemId = soulId;
				itemSaveData.stackCount = gemBags[(EGemBag)(byte)soulBagIndex][soulId];
			}
		}
		return itemSaveData;
	}
	
	//============================================================
	// 名稱: 取得靈魂力
	//============================================================
	public SoulpowerData GetSoulpowerData(ushort itemId)
	{ 
		if (Singleton<Data>.Inst.soulPowerData == null)
			return new SoulpowerData();
		
		// Linear search by item id, returning the same result as GetSoulPowerData; no match gives
		// a default record.
		for (int i = 0; i < Singleton<Data>.Inst.soulPowerData.Length; i++)
		{
			if (Singleton<Data>.Inst.soulPowerData[i].itemid == itemId)
				return Singleton<Data>.Inst.soulPowerData[i];
		}
		return new SoulpowerData();
	}
}
