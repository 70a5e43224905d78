/*
 * Handles client-side item and equipment work. Send_ methods fill the shared
 * ClientSocket.sendPacket in a fixed field order and send it. Protocol_ methods read a server
 * reply field by field, update role, warrior gear, bag or gem data, and then refresh whichever
 * windows are visible. Several flows share state kept here: lucky bag rewards collect in
 * rewardLoopData until Reset_SendCount runs, the result window needs Set_OldItem before
 * Set_NewItem will open it, and Send_UseItem stores the callback that Protocol_RecUseItem later
 * invokes. currentGemBag decides which gem arrays and id offsets the gem handlers use.
 */
#define DEBUG_LEVEL_LOG

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Fields here persist between calls, so a Send_ method and the Protocol_ handler that reads its
/// reply can pass data through them, as uiUseItemCallback does. The other systems are reached the
/// same way, through Singleton&lt;Role&gt;, Singleton&lt;Bag&gt;, Singleton&lt;Warrior&gt; and
/// Singleton&lt;Data&gt;.
/// </summary>
public class Item : Singleton<Item>
{
	public bool Lock;
	/// <summary>
	/// Holds the Id from the last LuckBagOpenOnNoBtn call whose item passed the effect checks, even
	/// when no lucky bag entry matched. Reset_PreLuckBagId sets it back to zero.
	/// </summary>
	public ushort preLuckBagId;
	/// <summary>
	/// The callback-taking Send_UseItem overload stores this, and most other overloads clear it to
	/// null. The overload that takes a byte open flag leaves it as it was. Protocol_RecUseItem
	/// invokes it after a reply and does not clear it.
	/// </summary>
	private Item.UIUseItemCallback uiUseItemCallback;
	/// <summary>
	/// Gate for showing lucky bags. While it is false, Protocol_RecLuckyBag stores rewards but
	/// returns before showing them. Protocol_Check sets it from the server, and Reset_SendCount
	/// sets it back to true.
	/// </summary>
	private bool open;
	/// <summary>
	/// Number of filled entries at the front of rewardLoopData; the next packet's rewards are
	/// written starting at this index.
	/// </summary>
	private int nowCount;
	/// <summary>
	/// Fixed 2000-entry buffer that collects rewards across Protocol_RecLuckyBag packets. The
	/// reward windows receive the whole array, including the default entries past NowCount.
	/// </summary>
	private RewardData[] rewardLoopData = new RewardData[2000];
	/// <summary>
	/// Candidate gear for quick equipping, newest first. As Compare_NewEquip maintains it, the list
	/// holds at most one item per gear kind: the best-scoring one seen so far.
	/// </summary>
	public List<ItemSaveData> quickEquipList = new List<ItemSaveData>();
	/// <summary>
	/// Filled by GetCollectData with the collect entries whose kind byte is below 5.
	/// </summary>
	public List<CollectData> collectDataList = new List<CollectData>();
	/// <summary>
	/// Every available cash weapon item, each as a one-count ItemSaveData, sorted by closet value
	/// in GetCashDataAll. cashClothesAll is the clothes counterpart.
	/// </summary>
	public List<ItemSaveData> cashWeaponAll = new List<ItemSaveData>();
	public List<ItemSaveData> cashClothesAll = new List<ItemSaveData>();
	/// <summary>
	/// Ownership flags for 80 wardrobe slots, written by Protocol_SetUpWardrobeData from 10 bytes
	/// of 8 bits each. Every entry is 0 or 1, and GetCashSuitCount counts the 1s. cashClothesData
	/// has the same layout.
	/// </summary>
	public byte[] cashWeaponData = new byte[80];
	public byte[] cashClothesData = new byte[80];
	/// <summary>
	/// These three are read in order from the VIP info reply in Protocol_RecQueryVipInfo and kept
	/// as raw uints.
	/// </summary>
	public uint vipstoredValue;
	public uint vipfreeFlag;
	public uint vippointFlag;
	/// <summary>
	/// Selects the gem set the gem methods act on. It picks gemLv or gem2Lv in GetWarirorColorLv
	/// and the warrior attribute in SetWarirorColorLv. It also decides whether the gem handlers add
	/// 33000 to a received id.
	/// </summary>
	public EGemBag currentGemBag = EGemBag.Body;
	/// <summary>
	/// Stored together with the old item by Set_OldItem.
	/// </summary>
	public int fromUI;
	/// <summary>
	/// The gear kind that Init_dropEquipInfoList keeps when it is not in counting mode.
	/// </summary>
	public EGear selectGearKind;
	/// <summary>
	/// Level thresholds read by haveCanUseGem. Entry i gates gem position i, and only the first six
	/// entries are read. Example: a role at level 27 passes entry 0 (20) and entry 1 (25) but not
	/// entry 2 (30).
	/// </summary>
	public int[] Limit_GemPositions = new int[]
	{
		20,
		25,
		30,
		40,
		45,
		50,
		110,
		120,
		130,
		140,
		150,
		160,
		210,
		220,
		230,
		240,
		250,
		260
	};
	/// <summary>
	/// Per-step enhance results. Modes 2 and 3 of Protocol_RecEnhanceGearLv clear and rebuild this
	/// list before starting the enhance animation.
	/// </summary>
	public List<EnhanceResult> enhanceResultList = new List<EnhanceResult>();
	/// <summary>
	/// The item as it was before an upgrade, set by Set_OldItem or Set_NewToOldItem. Set_NewItem
	/// does nothing while this itemId is 0, so it must be set before any result window can open.
	/// </summary>
	private ItemSaveData _oldItem = default(ItemSaveData);
	/// <summary>
	/// The item after the latest upgrade. Only Set_NewItem writes it, and only when both it and
	/// _oldItem have a nonzero itemId.
	/// </summary>
	public ItemSaveData _newItem = default(ItemSaveData);
	/// <summary>
	/// Three values that ResetFilter sets back to zeros by replacing the array rather than clearing
	/// it.
	/// </summary>
	public uint[] filterSellItem = new uint[3];
	public const int Limit_Auction = 1;
	public const int Limit_MailItem = 2;
	public const int Limit_Del = 3;
	public const int Limit_Sell = 4;
	public const int Limit_GemLv = 20;
	public const int Identify_Lv = 71;
	/// <summary>
	/// Stage loot slots collected by Init_dropEquipInfoList. When forCount is true the _ForCount
	/// list is filled instead, so a counting pass leaves the displayed list alone.
	/// </summary>
	public List<DropEquipInfo> dropEquipInfoList = new List<DropEquipInfo>();
	public List<DropEquipInfo> dropEquipInfoList_ForCount = new List<DropEquipInfo>();
	public const int max_Distribution = 5;
	/// <summary>
	/// GetDistributionIndex sets these from stage dungeon scores. They use the same band units as
	/// the distributionIndex parameter of Init_dropEquipInfoList, where band n covers required
	/// levels n*10+1 to n*10+10.
	/// </summary>
	public int distributionIndex;
	public int distributionMaxIndex;
	public ButtonController[] distributions = new ButtonController[5];

	/// <summary>
	/// Rows of (lv, itemNum, effect) with lv rising from 0 to 90; the last row has itemNum -1.
	/// ColorUpDatas_Mouth and ColorUpDatas_Think below hold the same values as each other.
	/// </summary>
	public static Item.ColorUpData[] ColorUpDatas = new Item.ColorUpData[]
	{
		new Item.ColorUpData(0, 2, 100),
		new Item.ColorUpData(60, 4, 110),
		new Item.ColorUpData(70, 8, 120),
		new Item.ColorUpData(80, 12, 130),
		new Item.ColorUpData(90, -1, 150)
	};

	public static Item.ColorUpData[] ColorUpDatas_Mouth = new Item.ColorUpData[]
	{
		new Item.ColorUpData(0, 4, 100),
		new Item.ColorUpData(60, 8, 110),
		new Item.ColorUpData(70, 16, 125),
		new Item.ColorUpData(80, 32, 150),
		new Item.ColorUpData(90, -1, 200)
	};

	public static Item.ColorUpData[] ColorUpDatas_Think = new Item.ColorUpData[]
	{
		new Item.ColorUpData(0, 4, 100),
		new Item.ColorUpData(60, 8, 110),
		new Item.ColorUpData(70, 16, 125),
		new Item.ColorUpData(80, 32, 150),
		new Item.ColorUpData(90, -1, 200)
	};

	/// <summary>
	/// Adds an equippable item to quickEquipList when putting it on warrior 0 would raise that
	/// warrior's fight score. It returns early for non-equipment, unknown ids, items whose
	/// requireLv exceeds the role level, and items whose trial score does not beat the current one.
	/// The trial score comes from FightFormula.GetFightPoint on the Copy() of warrior 0, with the
	/// item placed in its gear kind slot.
	/// </summary>
	public void Compare_NewEquip(byte bagIndex, byte itemIndex, ItemSaveData itemSaveData)
	{
		if (!ItemUtil.IsEquip(itemSaveData))
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
		{
			return;
		}
		if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].requireLv > Singleton<Role>.Inst.roleData.level)
		{
			return;
		}
		EGear gearKind = ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]);
		// The baseline is warrior 0's current score; everything after this scores the copy, with
		// one slot changed at a time.
		int currentScore = Singleton<Warrior>.Inst.GetWarriorFightPoint(0, false).score;
		WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(0).Copy();
		Gear.SetWarriorGear(warrior, gearKind, itemSaveData);
		int newScore = FightFormula.GetFightPoint(warrior, null, int.MaxValue).score;
		if (newScore <= currentScore)
		{
			return;
		}
		bool shouldInsert = true;
		// Walks backwards so RemoveAt(i) does not shift an unvisited entry into the current index.
		// Each listed item of the same gear kind is put into the copy's slot and scored. If the
		// new item scores at least as high, the listed one is dropped; otherwise the new item is
		// not inserted. Example: a listed score of 900 against a new 1000 removes the listed item
		// and inserts the new one at index 0. A listed 1100 leaves the list unchanged.
		for (int i = this.quickEquipList.Count - 1; i >= 0; i--)
		{
			ItemSaveData listedItem = this.quickEquipList[i];
			if (ItemUtil.GearKind(Singleton<Data>.Inst.itemData[listedItem.itemId]) == gearKind)
			{
				Gear.SetWarriorGear(warrior, gearKind, listedItem);
				int listedScore = FightFormula.GetFightPoint(warrior, null, int.MaxValue).score;
				if (newScore >= listedScore)
				{
					this.quickEquipList.RemoveAt(i);
				}
				else
				{
					shouldInsert = false;
				}
			}
		}
		if (shouldInsert)
		{
			this.quickEquipList.Insert(0, itemSaveData);
		}
	}

	/// <summary>
	/// Reads one state byte. 0 closes the lucky bag gate, 1 opens it, and any other value leaves
	/// Open unchanged.
	/// </summary>
	public void Protocol_Check(Packet packet)
	{
		byte state = packet.Get<byte>((byte)0);
		if (state != 0)
		{
			if (state == 1)
			{
				this.Open = true;
			}
		}
		else
		{
			this.Open = false;
		}
	}

	/// <summary>
	/// Appends this packet's rewards to rewardLoopData at NowCount and advances NowCount, so
	/// several packets build one list. If Open is false, the rewards stay buffered. Otherwise one
	/// window receives them and Reset_SendCount empties the buffer. Example: after a check reply of
	/// 0, packets with 3 and 4 rewards leave NowCount at 7. Once Open is true again, a packet with
	/// 2 rewards fills entries 7 and 8, and the window gets all nine.
	/// </summary>
	public void Protocol_RecLuckyBag(Packet packet)
	{
		ushort packetIndex = packet.Get<ushort>((ushort)0);
		// The byte after the packet index is read and discarded so the fields after it line up.
		packet.Get<byte>((byte)0);
		bool isPackaging = packet.Get<bool>(false);
		// Rewards are read one RewardData at a time. A count of 0 gives an empty array and leaves
		// NowCount unchanged.
		ushort rewardCount = packet.Get<ushort>((ushort)0);
		RewardData[] array = new RewardData[(int)rewardCount];
		for (int i = 0; i < (int)rewardCount; i++)
		{
			array[i] = packet.Get<RewardData>(default(RewardData));
		}
		for (int j = 0; j < array.Length; j++)
		{
			this.rewardLoopData[this.NowCount + j] = array[j];
		}
		this.NowCount += array.Length;
		if (!this.Open)
		{
			return;
		}
		// While the inn window is visible with its delegate or delayed-reward flag set, only this
		// packet's rewards go to the inn, not the whole buffer. The buffer is then reset.
		if (UIs.Visible<UIInn>() && (Singleton<Inn>.Inst.isDelegateOpen || Singleton<Inn>.Inst.isDelayOpenReward))
		{
			Singleton<Inn>.Inst.AddInnDelegeRewardData(array);
			this.Reset_SendCount();
			return;
		}
		// Packet indices 101 to 108 open UISearchWarrior with Mall's lastConsumerId and only this
		// packet's rewards.
		if (GUtil.In<ushort>(packetIndex, new ushort[]
		{
			101,
			102,
			103,
			104,
			105,
			106,
			107,
			108
		}))
		{
			UIs.OpenUI<UISearchWarrior>(new object[]
			{
				Singleton<Mall>.Inst.lastConsumerId,
				array
			});
		}
		else
		{
			// This branch and the final else pick the window the same way. isPackaging chooses
			// OpenTownUI over OpenUI, and the fourth argument is true only for a GetAll bag. Each
			// of these windows gets the full rewardLoopData buffer, with packetIndex as the last
			// argument.
			if (GUtil.In<ushort>(packetIndex, new ushort[]
			{
				12050,
				12051,
				12052,
				12053,
				12054,
				12055,
				12056,
				12057,
				12058,
				12059,
				12060,
				12061,
				12062,
				16063
			}))
			{
				if (isPackaging)
				{
					// luckyBagData is indexed directly here, so packetIndex must be a valid key in
					// it.
					if (Singleton<Data>.Inst.luckyBagData[packetIndex].kind == ELuckyBag.GetAll)
					{
						UIs.OpenTownUI<UIGetItemBox>(new object[]
						{
							Text.Get(807u),
							string.Empty,
							this.rewardLoopData,
							true,
							false,
							(ushort)0,
							string.Empty,
							packetIndex
						});
					}
					else
					{
						UIs.OpenTownUI<UIGetItemBox>(new object[]
						{
							Text.Get(807u),
							string.Empty,
							this.rewardLoopData,
							false,
							false,
							(ushort)0,
							string.Empty,
							packetIndex
						});
					}
				}
				else if (Singleton<Data>.Inst.luckyBagData[packetIndex].kind == ELuckyBag.GetAll)
				{
					UIs.OpenUI<UIGetItemBox>(new object[]
					{
						Text.Get(807u),
						string.Empty,
						this.rewardLoopData,
						true,
						false,
						(ushort)0,
						string.Empty,
						packetIndex
					});
				}
				else
				{
					UIs.OpenUI<UIGetItemBox>(new object[]
					{
						Text.Get(807u),
						string.Empty,
						this.rewardLoopData,
						false,
						false,
						(ushort)0,
						string.Empty,
						packetIndex
					});
				}
			}
			else if (isPackaging)
			{
				if (Singleton<Data>.Inst.luckyBagData[packetIndex].kind == ELuckyBag.GetAll)
				{
					UIs.OpenTownUI<UIGetItemBox>(new object[]
					{
						Text.Get(807u),
						string.Empty,
						this.rewardLoopData,
						true,
						false,
						(ushort)0,
						string.Empty,
						packetIndex
					});
				}
				else
				{
					UIs.OpenTownUI<UIGetItemBox>(new object[]
					{
						Text.Get(807u),
						string.Empty,
						this.rewardLoopData,
						false,
						false,
						(ushort)0,
						string.Empty,
						packetIndex
					});
				}
			}
			else if (Singleton<Data>.Inst.luckyBagData[packetIndex].kind == ELuckyBag.GetAll)
			{
				UIs.OpenUI<UIGetItemBox>(new object[]
				{
					Text.Get(807u),
					string.Empty,
					this.rewardLoopData,
					true,
					false,
					(ushort)0,
					string.Empty,
					packetIndex
				});
			}
			else
			{
				UIs.OpenUI<UIGetItemBox>(new object[]
				{
					Text.Get(807u),
					string.Empty,
					this.rewardLoopData,
					false,
					false,
					(ushort)0,
					string.Empty,
					packetIndex
				});
			}
		}
		// Reached after any of the windows above opens, so the buffer is emptied only after its
		// contents were handed over.
		this.Reset_SendCount();
	}

	public void Reset_PreLuckBagId()
	{
		this.preLuckBagId = 0;
	}

	/// <summary>
	/// Empties the reward buffer and reopens the gate. A new array is allocated instead of clearing
	/// the old one, so the array already passed to a reward window keeps its entries.
	/// </summary>
	public void Reset_SendCount()
	{
		this.NowCount = 0;
		this.Open = true;
		this.rewardLoopData = new RewardData[2000];
	}

	/// <summary>
	/// Shows the contents of a lucky bag item before it is opened. The item's first effect kind is
	/// the luckyBagData key. A ChooseOne bag uses prompt text 199 and a GetAll bag uses text 200.
	/// Any other bag kind, a missing key, or an item without effects opens nothing.
	/// </summary>
	public void LuckBagOpenOnNoBtn(ushort itemId, ushort Id)
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(itemId))
		{
			return;
		}
		if (Singleton<Data>.Inst.itemData[itemId].effects == null)
		{
			return;
		}
		if (Singleton<Data>.Inst.itemData[itemId].effects.Length == 0)
		{
			return;
		}
		this.preLuckBagId = Id;
		ushort kind = Singleton<Data>.Inst.itemData[itemId].effects[0].kind;
		if (Singleton<Data>.Inst.luckyBagData.ContainsKey(kind))
		{
			if (Singleton<Data>.Inst.luckyBagData[kind].kind == ELuckyBag.ChooseOne)
			{
				// Passes the bag's configured rewards, not rewardLoopData, with the bag key as the
				// last argument.
				UIs.OpenPushUI<UIGetItemBox>(new object[]
				{
					Text.Get(202u),
					Text.Get(199u),
					Singleton<Data>.Inst.luckyBagData[kind].rewards,
					false,
					true,
					kind
				});
			}
			else if (Singleton<Data>.Inst.luckyBagData[kind].kind == ELuckyBag.GetAll)
			{
				UIs.OpenPushUI<UIGetItemBox>(new object[]
				{
					Text.Get(202u),
					Text.Get(200u),
					Singleton<Data>.Inst.luckyBagData[kind].rewards,
					false,
					true,
					kind
				});
			}
		}
	}

	/// <summary>
	/// Every Send_ method shares ClientSocket.sendPacket, so each one clears it first. The order of
	/// the Add calls is the layout that goes out, and the two leading numbers of ClientSocket.Send
	/// differ per request. Here gearKind is narrowed to one byte and isEnd goes last.
	/// </summary>
	public void Send_SetEquip(byte bagIndex, byte itemIndex, ushort id, ushort warriorIndex, ushort npcId, EGear gearKind, bool isEnd = true)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add((byte)gearKind);
		ClientSocket.sendPacket.Add(isEnd);
		ClientSocket.Send(5, 55, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Unequip request: warrior, npc, gear kind byte, then the item id.
	/// </summary>
	public void Send_OffEquip(ushort warriorIndex, ushort npcId, byte gearKind, ushort itemId)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(gearKind);
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.Send(5, 56, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Mosaic requests carry the target mosaic slot as a byte after the gear kind.
	/// </summary>
	public void Send_SetMosaic(byte bagIndex, byte itemIndex, ushort id, ushort warriorIndex, ushort npcId, byte gearKind, EMosaic mosaic)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(gearKind);
		ClientSocket.sendPacket.Add((byte)mosaic);
		ClientSocket.Send(5, 54, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Removing a mosaic identifies it by gear kind, item id and a mosaic index byte.
	/// </summary>
	public void Send_OffMosaic(ushort warriorIndex, ushort npcId, byte gearKind, ushort itemId, byte mosaicIndex)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(gearKind);
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.sendPacket.Add(mosaicIndex);
		ClientSocket.Send(5, 53, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// On result 1 the reply carries the bag slot and its new content, then the warrior, gear kind
	/// and equipped item. The gear is set before the bag slot is rewritten. Any other result is
	/// only logged. UIQuickEquip closes in every case.
	/// </summary>
	public void Protocol_SetEquip(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		D.Log(result, new object[0]);
		if (result == 1)
		{
			byte bagIndex = packet.Get<byte>((byte)0);
			byte itemIndex = packet.Get<byte>((byte)0);
			ItemSaveData bagItemData = packet.Get<ItemSaveData>(default(ItemSaveData));
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			EGear key = packet.Get<EGear>(default(EGear));
			ItemSaveData gearItem = packet.Get<ItemSaveData>(default(ItemSaveData));
			byte weaponBreak = packet.Get<byte>((byte)0);
			// Any nonzero byte counts as the weapon-break flag.
			bool isWeaponBreak = weaponBreak != 0;
			Gear.SetWarriorGear(warriorIndex, key, gearItem, isWeaponBreak);
			Singleton<Bag>.Inst.AddBagItem(bagIndex, itemIndex, bagItemData, false, true);
		}
		UIs.CloseUI<UIQuickEquip>(new object[0]);
	}

	/// <summary>
	/// Counterpart of Protocol_SetEquip. On success the gear kind is removed from the warrior and
	/// the returned item is written to the bag slot. Failures are only logged.
	/// </summary>
	public void Protocol_OffEquip(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		D.Log(result, new object[0]);
		if (result == 1)
		{
			byte bagIndex = packet.Get<byte>((byte)0);
			byte itemIndex = packet.Get<byte>((byte)0);
			ItemSaveData bagItemData = packet.Get<ItemSaveData>(default(ItemSaveData));
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			EGear kind = packet.Get<EGear>(default(EGear));
			Gear.RemoveWarriorGear(warriorIndex, kind);
			Singleton<Bag>.Inst.AddBagItem(bagIndex, itemIndex, bagItemData, false, true);
		}
	}

	/// <summary>
	/// Reads the whole success layout first, then branches. When itemId is 0 and warriorIndex is
	/// nonzero, the target is a bag item, and warriorIndex and kind serve as the bag and item
	/// indices. Otherwise the worn gear gets the new mosaic. In both branches a keepBagItem of 0
	/// empties the source bag slot. A returned item lands in its slot only when both return indices
	/// are nonzero.
	/// </summary>
	public void Protocol_SetEquipMosaic(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		D.Log(result, new object[0]);
		if (result == 1)
		{
			byte bagIndex = packet.Get<byte>((byte)0);
			byte itemIndex = packet.Get<byte>((byte)0);
			byte keepBagItem = packet.Get<byte>((byte)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			EGear kind = packet.Get<EGear>(default(EGear));
			ItemSaveData gearItem = packet.Get<ItemSaveData>(default(ItemSaveData));
			ushort itemId = packet.Get<ushort>((ushort)0);
			byte returnBagIndex = packet.Get<byte>((byte)0);
			byte returnItemIndex = packet.Get<byte>((byte)0);
			ItemSaveData bagItemData = packet.Get<ItemSaveData>(default(ItemSaveData));
			if (itemId == 0 && warriorIndex != 0)
			{
				if (keepBagItem == 0)
				{
					Singleton<Bag>.Inst.AddBagItem(bagIndex, itemIndex, default(ItemSaveData), false, true);
				}
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, (byte)kind, gearItem, false, true);
			}
			else
			{
				Gear.SetWarriorGearMosaic(warriorIndex, kind, gearItem);
				if (keepBagItem == 0)
				{
					Singleton<Bag>.Inst.AddBagItem(bagIndex, itemIndex, default(ItemSaveData), false, true);
				}
			}
			if (returnBagIndex != 0 && returnItemIndex != 0)
			{
				Singleton<Bag>.Inst.AddBagItem(returnBagIndex, returnItemIndex, bagItemData, false, true);
			}
			// If the mosaic window is open, it reloads the updated gear item and points at
			// Mosaic_1.
			UIMosaic uI = UIs.GetUI<UIMosaic>();
			if (uI != null && uI.isVisible)
			{
				uI.ReSetItem(gearItem, EMosaic.Mosaic_1, true);
			}
		}
		UIs.CloseUI<UIQuickEquip>(new object[0]);
	}

	/// <summary>
	/// Uses the same itemId/warriorIndex split as Protocol_SetEquipMosaic, but only the worn-gear
	/// branch removes the mosaic; both branches write the returned item to its bag slot. A
	/// removeFlag of 0 becomes true for RemoveWarriorGearMosaic.
	/// </summary>
	public void Protocol_OffEquipMosaic(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		D.Log(result, new object[0]);
		if (result == 1)
		{
			byte bagIndex = packet.Get<byte>((byte)0);
			byte itemIndex = packet.Get<byte>((byte)0);
			ItemSaveData bagItemData = packet.Get<ItemSaveData>(default(ItemSaveData));
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			EGear key = packet.Get<EGear>(default(EGear));
			EMosaic eMosaic = packet.Get<EMosaic>(default(EMosaic));
			ushort itemId = packet.Get<ushort>((ushort)0);
			byte removeFlag = packet.Get<byte>((byte)0);
			if (itemId == 0 && warriorIndex != 0)
			{
				Singleton<Bag>.Inst.AddBagItem(bagIndex, itemIndex, bagItemData, false, true);
			}
			else
			{
				Gear.RemoveWarriorGearMosaic(warriorIndex, key, eMosaic, removeFlag == 0);
				Singleton<Bag>.Inst.AddBagItem(bagIndex, itemIndex, bagItemData, false, true);
			}
			UIMosaic uI = UIs.GetUI<UIMosaic>();
			if (uI != null && uI.isVisible)
			{
				uI.ReSetItem(eMosaic);
			}
		}
	}

	/// <summary>
	/// Cash wardrobe requests: set sends the item id and gear kind byte, off sends only the kind,
	/// and sell sends only the item id.
	/// </summary>
	public void Send_SetCashEquip(ushort itemId, EGear kind)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.sendPacket.Add((byte)kind);
		ClientSocket.Send(5, 57, ClientSocket.sendPacket, true);
	}

	public void Send_OffCashEquip(EGear kind)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)kind);
		ClientSocket.Send(5, 58, ClientSocket.sendPacket, true);
	}

	public void Send_SellCashEquip(ushort itemId)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.Send(5, 59, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Forwards to the wardrobe window only if it exists.
	/// </summary>
	public void ReMoveTryOnItem(EGear kind)
	{
		UIWardrobe uI = UIs.GetUI<UIWardrobe>();
		if (uI != null)
		{
			uI.ReMoveTryOn(kind);
		}
	}

	/// <summary>
	/// Splits collectData. Kinds whose byte value is below 5 go to this collectDataList,
	/// WarriorStory entries go to WarriorStory's list, and the rest are ignored. Neither list is
	/// cleared first, so a second call appends every entry again.
	/// </summary>
	public void GetCollectData()
	{
		for (int i = 0; i < Singleton<Data>.Inst.collectData.Length; i++)
		{
			if ((byte)Singleton<Data>.Inst.collectData[i].kind < 5)
			{
				this.collectDataList.Add(Singleton<Data>.Inst.collectData[i]);
			}
			else if (Singleton<Data>.Inst.collectData[i].kind == ECollectKind.WarriorStory)
			{
				Singleton<WarriorStory>.Inst.collectDataList.Add(Singleton<Data>.Inst.collectData[i]);
			}
		}
	}

	/// <summary>
	/// Collects items with Id above 10000 that are available and of kind CashWeapon or CashClothes,
	/// each as ItemSaveData(id, 1, 0), then sorts both lists by closet. The lists are not cleared
	/// first. With a null itemData, only the sorts run. List.Sort is not stable, so items with
	/// equal closet values can come out in any order.
	/// </summary>
	public void GetCashDataAll()
	{
		if (Singleton<Data>.Inst.itemData != null)
		{
			foreach (KeyValuePair<ushort, ItemData> current in Singleton<Data>.Inst.itemData)
			{
				if (current.Value.Id > 10000)
				{
					EItem kind = current.Value.kind;
					if (kind != EItem.CashWeapon)
					{
						if (kind == EItem.CashClothes)
						{
							if (current.Value.available)
							{
								this.cashClothesAll.Add(new ItemSaveData(current.Value.Id, 1, 0));
							}
						}
					}
					else if (current.Value.available)
					{
						this.cashWeaponAll.Add(new ItemSaveData(current.Value.Id, 1, 0));
					}
				}
			}
		}
		this.cashWeaponAll.Sort(new Comparison<ItemSaveData>(this.SortWardrobe));
		this.cashClothesAll.Sort(new Comparison<ItemSaveData>(this.SortWardrobe));
	}

	/// <summary>
	/// Sorts ascending by closet. Example: closets 5 and 3 return 1, so the closet-3 item sorts
	/// first. Both ids must be keys in itemData.
	/// </summary>
	private int SortWardrobe(ItemSaveData x, ItemSaveData y)
	{
		ushort closetX = Singleton<Data>.Inst.itemData[x.itemId].closet;
		ushort closetY = Singleton<Data>.Inst.itemData[y.itemId].closet;
		if (closetX > closetY)
		{
			return 1;
		}
		if (closetX < closetY)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Reads a kind byte and then ten flag bytes; bit j of byte i, lowest bit first, becomes entry
	/// i*8+j. Example: a second byte of 5 (binary 101) sets entries 8 and 10 to 1 and entry 9 to 0.
	/// For a kind that is neither CashWeapon nor CashClothes, the ten bytes are still read, so the
	/// packet position stays right, but nothing is stored.
	/// </summary>
	public void Protocol_SetUpWardrobeData(Packet packet)
	{
		byte itemKind = packet.Get<byte>((byte)0);
		for (int i = 0; i < 10; i++)
		{
			byte flags = packet.Get<byte>((byte)0);
			for (int j = 0; j < 8; j++)
			{
				int index = i * 8 + j;
				byte owned = 0;
				if (flags % 2 == 1)
				{
					owned = 1;
				}
				flags /= 2;
				switch ((EItem)itemKind)
				{
				case EItem.CashWeapon:
					this.cashWeaponData[index] = owned;
					break;
				case EItem.CashClothes:
					this.cashClothesData[index] = owned;
					break;
				}
			}
		}
	}

	/// <summary>
	/// index is 1-based into collectData, and an index past the array end gives false. WeaponNum
	/// and ClothesNum entries count as done once the owned count reaches parameters[0]; every other
	/// kind gives false. Example: parameters[0] of 10 with 12 owned weapons returns true.
	/// </summary>
	public bool CashSuitRewardDone(ushort index)
	{
		if ((int)Singleton<Data>.Inst.collectData.Length < (int)index)
		{
			return false;
		}
		switch (Singleton<Data>.Inst.collectData[(ushort)(index - 1)].kind)
		{
		case ECollectKind.WeaponNum:
			return (long)((ulong)Singleton<Data>.Inst.collectData[(ushort)(index - 1)].parameters[0]) <= this.GetCashSuitCount(EGear.CashWeapon);
		case ECollectKind.ClothesNum:
			return (long)((ulong)Singleton<Data>.Inst.collectData[(ushort)(index - 1)].parameters[0]) <= this.GetCashSuitCount(EGear.CashClothes);
		default:
			return false;
		}
	}

	/// <summary>
	/// Counts the entries equal to 1 in the flag array for the requested kind. Kinds other than
	/// CashWeapon and CashClothes give 0.
	/// </summary>
	public int GetCashSuitCount(EGear kind)
	{
		if (this.cashWeaponData.Length == 0 && this.cashClothesData.Length == 0)
		{
			return 0;
		}
		int result = 0;
		switch (kind)
		{
		case EGear.CashWeapon:
			for (int i = 0; i < this.cashWeaponData.Length; i++)
			{
				if (this.cashWeaponData[i] == 1)
				{
					result++;
				}
			}
			break;
		case EGear.CashClothes:
			for (int j = 0; j < this.cashClothesData.Length; j++)
			{
				if (this.cashClothesData[j] == 1)
				{
					result++;
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Looks up a gem slot level. warriorIndex 0 reads the role's arrays; any other index reads
	/// that warrior's. Body selects gemLv and Mouth selects gem2Lv. Any other bag, or an index that
	/// GUtil.CheckIndex does not accept, returns 0.
	/// </summary>
	public int GetWarirorColorLv(ushort warriorIndex, byte index)
	{
		if (warriorIndex == 0)
		{
			if (this.currentGemBag == EGemBag.Body)
			{
				if (GUtil.CheckIndex<byte>(Singleton<Role>.Inst.roleData.gemLv, (int)index))
				{
					return (int)Singleton<Role>.Inst.roleData.gemLv[(int)index];
				}
			}
			else if (this.currentGemBag == EGemBag.Mouth)
			{
				if (GUtil.CheckIndex<byte>(Singleton<Role>.Inst.roleData.gem2Lv, (int)index))
				{
					return (int)Singleton<Role>.Inst.roleData.gem2Lv[(int)index];
				}
			}
		}
		else if (this.currentGemBag == EGemBag.Body)
		{
			if (GUtil.CheckIndex<byte>(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).gemLv, (int)index))
			{
				return (int)Singleton<Warrior>.Inst.GetWarrior(warriorIndex).gemLv[(int)index];
			}
		}
		else if (this.currentGemBag == EGemBag.Mouth && GUtil.CheckIndex<byte>(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).gem2Lv, (int)index))
		{
			return (int)Singleton<Warrior>.Inst.GetWarrior(warriorIndex).gem2Lv[(int)index];
		}
		return 0;
	}

	/// <summary>
	/// Writes a gem slot level. When warriorIndex and npcId are both 0, it goes to Role.SetColorLv;
	/// otherwise the warrior attribute follows currentGemBag and defaults to GemLv. Fight points
	/// are then recalculated, for the player whenever warriorIndex is 0. If the warrior window is
	/// visible, its color-up and gem views refresh.
	/// </summary>
	public void SetWarirorColorLv(ushort warriorIndex, ushort npcId, byte index, byte colorLv)
	{
		if (warriorIndex == 0 && npcId == 0)
		{
			Singleton<Role>.Inst.SetColorLv(index, colorLv);
		}
		else
		{
			Warrior.EWarriorAttribute eWarriorAttribute = Warrior.EWarriorAttribute.GemLv;
			if (this.currentGemBag == EGemBag.Body)
			{
				eWarriorAttribute = Warrior.EWarriorAttribute.GemLv;
			}
			else if (this.currentGemBag == EGemBag.Mouth)
			{
				eWarriorAttribute = Warrior.EWarriorAttribute.Gem2Lv;
			}
			else if (this.currentGemBag == EGemBag.Think)
			{
				eWarriorAttribute = Warrior.EWarriorAttribute.Gem3Lv;
			}
			Singleton<Warrior>.Inst.SetWarriorAttribute(eWarriorAttribute, warriorIndex, new object[]
			{
				index,
				colorLv
			});
		}
		if (warriorIndex == 0)
		{
			FightFormula.UpdatePlayerFightPoint(true);
		}
		else
		{
			FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
		}
		UIWarrior uI = UIs.GetUI<UIWarrior>();
		if (uI.isVisible)
		{
			uI.UpdateColorUp();
			uI.UpdateGem(-1);
		}
	}

	/// <summary>
	/// Gem equip sends the gem's bag index and id ahead of the npc and warrior ids; gem removal
	/// sends the slot index ahead of the gem index.
	/// </summary>
	public void Send_EquipGem(ushort gemIndex, ushort gemId, ushort npcId, ushort warriorIndex, byte equipIndex)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(gemIndex);
		ClientSocket.sendPacket.Add(gemId);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.Send(5, 65, ClientSocket.sendPacket, true);
	}

	public void Send_OffGem(ushort warriorIndex, ushort npcId, byte equipIndex, ushort gemIndex)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(gemIndex);
		ClientSocket.Send(5, 66, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Think gem practice writes the entry count as one byte, then each UseThinkGemInfo.
	/// </summary>
	public void Send_ThinkGemPractice(ushort warriorId, ushort warriorIndex, byte index, UseThinkGemInfo[] useItemInfos)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warriorId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(index);
		ClientSocket.sendPacket.Add((byte)useItemInfos.Length);
		for (int i = 0; i < useItemInfos.Length; i++)
		{
			ClientSocket.sendPacket.Add(useItemInfos[i]);
		}
		ClientSocket.Send(5, 68, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Both gem upgrade requests end with a byte count, then itemId, bagIndex, itemIndex and
	/// itemNum for each material. Send_GemLvUp also carries the gem position and the money amount.
	/// </summary>
	public void Send_ColorUpGemPos(ushort warrorId, ushort warriorIndex, int index, List<TryItemData> tryBagList)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warrorId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add((byte)index);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.Send(6, 22, ClientSocket.sendPacket, true);
	}

	public void Send_GemLvUp(ushort gemId, ushort warrorId, ushort warriorIndex, ushort position, uint neeMoney, List<TryItemData> tryBagList)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(gemId);
		ClientSocket.sendPacket.Add(warrorId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(position);
		ClientSocket.sendPacket.Add(neeMoney);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.Send(6, 23, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Result 1 equips the gem, result 3 shows text 968, and result 2 and other codes are only
	/// logged. The slot key is equipIndex + 10 as EGem, and the item id gets 33000 added when
	/// currentGemBag is Body. Example: equipIndex 2 and gemIndex 5 under Body give key 12 and item
	/// 33005.
	/// </summary>
	public void Protocol_RecEquipGem(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			if (result != 2)
			{
				if (result != 3)
				{
					D.Log("失敗 " + result, new object[0]);
				}
				else
				{
					UIs.AddCenterMessage(Text.Get(968u));
					D.Log("等級不足", new object[0]);
				}
			}
			else
			{
				D.Log("寶石數量不足", new object[0]);
			}
		}
		else
		{
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			byte equipIndex = packet.Get<byte>((byte)0);
			ushort gemIndex = packet.Get<ushort>((ushort)0);
			EGem eGem = (EGem)(equipIndex + 10);
			ItemSaveData item = new ItemSaveData((ushort)((this.currentGemBag == EGemBag.Body) ? (gemIndex + 33000) : gemIndex), 1, 0);
			Gear.SetWarriorGem(warriorIndex, eGem, item);
			D.Log(string.Format("warriorIndex={0}, equipIndex={1}, gemIndex={2}", warriorIndex, equipIndex, gemIndex), new object[0]);
		}
	}

	/// <summary>
	/// On success, removes the gem at EGem equipIndex + 10; gemId is read only for the log line.
	/// Other results are only logged.
	/// </summary>
	public void Protocol_RecOffGem(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			if (result != 2)
			{
				D.Log("失敗 " + result, new object[0]);
			}
			else
			{
				D.Log("寶石堆疊數已滿", new object[0]);
			}
		}
		else
		{
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			byte equipIndex = packet.Get<byte>((byte)0);
			ushort gemId = packet.Get<ushort>((ushort)0);
			EGem key = (EGem)(equipIndex + 10);
			Gear.RemoveWarriorGem(warriorIndex, key);
			D.Log(string.Format("warriorIndex={0}, equipIndex={1}, gemId={2}", warriorIndex, equipIndex, gemId), new object[0]);
		}
	}

	/// <summary>
	/// Result 1 updates a slot level; codes 2 to 4 and unknown codes are only logged. The reply's
	/// index is 1-based and is shifted down before SetWarirorColorLv, so index 3 writes slot 2.
	/// npcId is read before warriorIndex in this reply.
	/// </summary>
	public void Protocol_RecGemColorUp(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			if (result != 2)
			{
				if (result != 3)
				{
					if (result != 4)
					{
						D.Log("失敗 " + result, new object[0]);
					}
					else
					{
						D.Log("道具數不足", new object[0]);
					}
				}
				else
				{
					D.Log("自身等級未達到可以強化寶石穴位", new object[0]);
				}
			}
			else
			{
				D.Log("已達到最大等級", new object[0]);
			}
		}
		else
		{
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			byte index = packet.Get<byte>((byte)0);
			byte colorLv = packet.Get<byte>((byte)0);
			this.SetWarirorColorLv(warriorIndex, npcId, (byte)(index - 1), colorLv);
			D.Log(string.Format("index={0}, colorLv={1}", index, colorLv), new object[0]);
		}
	}

	/// <summary>
	/// Only logs the outcome and changes no state.
	/// </summary>
	public void Protocol_MoveToCashPlace(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
			D.Log("成功", new object[0]);
			break;
		case 2:
			D.Log("時裝櫃已有此物品", new object[0]);
			break;
		case 3:
			D.Log("刪除失敗", new object[0]);
			break;
		}
	}

	/// <summary>
	/// Every failure code shows text 268. On success with a nonzero warriorIndex and npcId 0, only
	/// the item hint refreshes, with an item built from position. Otherwise the gem is set at EGem
	/// position + 10 with gemId (plus 33000 under Body), fight points are recalculated, and the
	/// hint refreshes. Success ends with text 267.
	/// </summary>
	public void Protocol_RecGemLvUp(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			if (result != 2)
			{
				if (result != 3)
				{
					if (result != 4)
					{
						if (result != 5)
						{
							UIs.AddCenterMessage(Text.Get(268u));
							D.Log("失敗 " + result, new object[0]);
						}
						else
						{
							UIs.AddCenterMessage(Text.Get(268u));
							D.Log("金錢不足", new object[0]);
						}
					}
					else
					{
						UIs.AddCenterMessage(Text.Get(268u));
						D.Log("進階失敗", new object[0]);
					}
				}
				else
				{
					UIs.AddCenterMessage(Text.Get(268u));
					D.Log("消耗物品數不足", new object[0]);
				}
			}
			else
			{
				UIs.AddCenterMessage(Text.Get(268u));
				D.Log("運氣不足", new object[0]);
			}
		}
		else
		{
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ushort position = packet.Get<ushort>((ushort)0);
			ushort gemId = packet.Get<ushort>((ushort)0);
			if (warriorIndex != 0 && npcId == 0)
			{
				ItemSaveData gemItem = new ItemSaveData((ushort)((this.currentGemBag == EGemBag.Body) ? (position + 33000) : position), 1, 0);
				UIItemHint uI = UIs.GetUI<UIItemHint>();
				if (uI && uI.isVisible)
				{
					uI.UpdateGemLvUp(gemItem, position);
				}
			}
			else
			{
				EGem key = (EGem)(position + 10);
				ItemSaveData itemSaveData = new ItemSaveData((ushort)((this.currentGemBag == EGemBag.Body) ? (gemId + 33000) : gemId), 1, 0);
				Gear.SetWarriorGem(warriorIndex, key, itemSaveData);
				if (warriorIndex == 0)
				{
					FightFormula.UpdatePlayerFightPoint(true);
				}
				else
				{
					FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
				}
				UIItemHint uI2 = UIs.GetUI<UIItemHint>();
				if (uI2 && uI2.isVisible)
				{
					uI2.UpdateGemLvUp(itemSaveData, gemId);
				}
			}
			UIs.AddCenterMessage(Text.Get(267u));
		}
	}

	/// <summary>
	/// Unlike the other handlers, success here is result 0. The returned ThinkExp goes to the role
	/// when both ids are 0, and to the warrior otherwise. Fight points and the gem view then
	/// refresh. UpdateThinkGem runs whatever the result.
	/// </summary>
	public void Protocol_ThinkGemPractice(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result == 0)
		{
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ThinkExp thinkExp = packet.Get<ThinkExp>(new ThinkExp());
			if (warriorIndex == 0 && npcId == 0)
			{
				Singleton<Role>.Inst.roleThinkExp = thinkExp;
			}
			else
			{
				Singleton<Warrior>.Inst.SetWarriorThinkExpData(warriorIndex, thinkExp);
			}
			if (warriorIndex == 0)
			{
				FightFormula.UpdatePlayerFightPoint(true);
			}
			else
			{
				FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
			}
			UIWarrior uI = UIs.GetUI<UIWarrior>();
			if (uI.isVisible)
			{
				uI.UpdateGem((int)warriorIndex);
			}
		}
		UIWarrior uI2 = UIs.GetUI<UIWarrior>();
		if (uI2 && uI2.isVisible)
		{
			uI2.UpdateThinkGem();
		}
	}

	/// <summary>
	/// Returns true if an unlocked gem position from 0 to 5 has a matching gem with a count above 0
	/// in the current gem bag. A position is unlocked when the role level reaches
	/// Limit_GemPositions at that index. A gem matches when its first effect kind equals the
	/// position. Example: at level 27, a gem with effects[0].kind 1 and count 2 gives true.
	/// </summary>
	public bool haveCanUseGem()
	{
		for (int i = 0; i < 6; i++)
		{
			if (Singleton<Role>.Inst.roleData.level >= this.Limit_GemPositions[i] && Singleton<Bag>.Inst.gemBags.ContainsKey(this.currentGemBag))
			{
				foreach (ushort gemId in Singleton<Bag>.Inst.gemBags[this.currentGemBag].Keys)
				{
					if (Singleton<Bag>.Inst.gemBags[this.currentGemBag][gemId] > 0)
					{
						int gemPosition = i;
						ItemData itemData = Singleton<Data>.Inst.itemData[gemId];
						if (gemPosition == (int)itemData.effects[0].kind)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Suit request: material count, id and bag slot, target item id, owner ids, gear slot, then
	/// suitId, which defaults to 0.
	/// </summary>
	public void Send_MakeSuit(ushort itemNum, ushort itemId, byte bagIndex, byte itemIndex, ushort tarItemId, ushort npcId, ushort warriorIndex, byte equipIndex, byte suitId = 0)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(itemNum);
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(tarItemId);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(suitId);
		ClientSocket.Send(6, 30, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Closes the result window and, if a hint window exists, repeats the suit action through it.
	/// </summary>
	public void MakeSuitAgain()
	{
		UIs.CloseUI<UIResultItem>(new object[0]);
		UIItemHint uI = UIs.GetUI<UIItemHint>();
		if (uI != null)
		{
			uI.NormalMakeSuit_OnClick(true);
		}
	}
	public int NowCount
	{
		get
		{
			return this.nowCount;
		}
		set
		{
			this.nowCount = value;
		}
	}
	public bool Open
	{
		get
		{
			return this.open;
		}
		set
		{
			this.open = value;
		}
	}

	/// <summary>
	/// Every Send_UseItem overload uses request (6, 31) and starts with the same five fields: an
	/// open byte, itemNum and itemId as ushorts, then bagIndex and itemIndex as bytes, narrowed
	/// from int by cast. This overload fixes the open byte at 1 and is the only one that registers
	/// a callback.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, Item.UIUseItemCallback callBack = null)
	{
		this.uiUseItemCallback = callBack;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Takes the open byte from the caller and leaves uiUseItemCallback unchanged.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, byte open)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(open);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Appends npcId and warriorIndex as ushorts after the common fields.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, int npcId, int warriorIndex, byte open = 1)
	{
		this.uiUseItemCallback = null;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(open);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.sendPacket.Add((ushort)npcId);
		ClientSocket.sendPacket.Add((ushort)warriorIndex);
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Appends a byte count, then itemId, bagIndex, and itemIndex and itemNum narrowed to bytes for
	/// each entry.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, List<TryItemData> tryItemList, byte open = 1)
	{
		this.uiUseItemCallback = null;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(open);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.sendPacket.Add((byte)tryItemList.Count);
		for (int i = 0; i < tryItemList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryItemList[i].itemId);
			ClientSocket.sendPacket.Add(tryItemList[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryItemList[i].itemIndex);
			ClientSocket.sendPacket.Add((byte)tryItemList[i].itemNum);
		}
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Fixes the open byte at 1 and appends stageId and deployIndex.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, ushort stageId, byte deployIndex)
	{
		this.uiUseItemCallback = null;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)1);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.sendPacket.Add(stageId);
		ClientSocket.sendPacket.Add(deployIndex);
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// The transport kind is taken as its byte value and widened to a uint before useId is added.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, ETransportKind transportKind, uint useId, byte open = 1)
	{
		this.uiUseItemCallback = null;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(open);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.sendPacket.Add((uint)((byte)transportKind));
		ClientSocket.sendPacket.Add(useId);
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// career is appended as its ECareer value after the common fields.
	/// </summary>
	public void Send_UseItem(int itemNum, int itemId, int bagIndex, int itemIndex, ECareer career, byte open = 1)
	{
		this.uiUseItemCallback = null;
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(open);
		ClientSocket.sendPacket.Add((ushort)itemNum);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((byte)itemIndex);
		ClientSocket.sendPacket.Add(career);
		ClientSocket.Send(6, 31, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Maps result codes to messages and window updates. Result 1 refreshes the warrior bag view
	/// unless Bag.lockUpdateUI is set. Result 5 opens or switches the warrior window to VoidState
	/// under the same lock. Result 6 resets the pass-power window's send flag. Result 3 and unknown
	/// codes are only logged. The stored callback then gets success true only for result 1, plus
	/// the raw code.
	/// </summary>
	public void Protocol_RecUseItem(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			if (!Singleton<Bag>.Inst.lockUpdateUI)
			{
				UIWarrior uI = UIs.GetUI<UIWarrior>();
				if (uI != null && uI.isVisible)
				{
					uI.UpdateBagData(true);
				}
			}
			UIs.AddCenterMessage(Text.Get(972u));
			break;
		}
		case 2:
			UIs.AddCenterMessage(Text.Get(50966u));
			break;
		case 3:
			D.Log("不符合需求", new object[0]);
			break;
		case 4:
			UIs.AddCenterMessage(Text.Get(971u));
			break;
		case 5:
			if (!Singleton<Bag>.Inst.lockUpdateUI)
			{
				UIWarrior uI2 = UIs.GetUI<UIWarrior>();
				if (uI2 != null && uI2.isVisible)
				{
					uI2.VoidStateTag_OnClick();
				}
				else
				{
					UIs.OpenUI<UIWarrior>(new object[]
					{
						UIWarrior.EUIWarriorFunction.VoidState
					});
				}
			}
			UIs.AddCenterMessage(Text.Get(40388u));
			break;
		case 6:
		{
			UIs.AddCenterMessage(Text.Get(40386u));
			UIPassPowerMed uI3 = UIs.GetUI<UIPassPowerMed>();
			if (uI3 != null && uI3.isVisible)
			{
				uI3.IsSendSetFalse();
			}
			break;
		}
		default:
			D.Log("失敗 " + result, new object[0]);
			break;
		}
		if (this.uiUseItemCallback != null)
		{
			this.uiUseItemCallback(result == 1, result);
		}
	}

	/// <summary>
	/// On success, npcId and warriorIndex both 0 or both nonzero mean a worn item: the gear is
	/// fetched, given suitId and stored back. A mixed pair means a bag item, with warriorIndex as
	/// the bag index and gearKind as the slot. Example: npcId 0, warriorIndex 3, gearKind 7 updates
	/// bag 3, slot 7. An endFlag of 0 sets the isMakeSuitAgain flag for the result window. itemId
	/// is only logged.
	/// </summary>
	public void Protocol_RecMakeSuit(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			if (result != 2)
			{
				if (result != 3)
				{
					D.Log("失敗 " + result, new object[0]);
				}
				else
				{
					D.Log("消耗的物品不符合裝備套裝的等級", new object[0]);
				}
			}
			else
			{
				D.Log("裝備或使用的物品不符合要求", new object[0]);
			}
		}
		else
		{
			ushort itemId = packet.Get<ushort>((ushort)0);
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			byte gearKind = packet.Get<byte>((byte)0);
			byte suitId = packet.Get<byte>((byte)0);
			byte endFlag = packet.Get<byte>((byte)0);
			ItemSaveData itemSaveData;
			if ((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0))
			{
				itemSaveData = Gear.GetWarriorGear(warriorIndex, (EGear)gearKind);
				itemSaveData.suit = suitId;
				Gear.SetWarriorGear(warriorIndex, (EGear)gearKind, itemSaveData, true);
			}
			else
			{
				itemSaveData = Singleton<Bag>.Inst.GetBagItem(warriorIndex, (ushort)gearKind);
				itemSaveData.suit = suitId;
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, gearKind, itemSaveData, true, false);
			}
			this.Set_NewItem(itemSaveData, endFlag == 0, false, false, false, npcId);
			D.Log(string.Format("itemId={0}, npcId={1}, warriorIndex={2}, gearKind={3}, suitId={4}", new object[]
			{
				itemId,
				npcId,
				warriorIndex,
				gearKind,
				suitId
			}), new object[0]);
		}
	}

	/// <summary>
	/// Sends request (2, 40) with no payload; Protocol_RecQueryVipInfo parses the VIP fields that
	/// come back.
	/// </summary>
	public void Send_QueryVipInfo()
	{
		ClientSocket.Send(2, 40, true);
	}

	/// <summary>
	/// vipLv and kind are narrowed to bytes; price goes out as an int.
	/// </summary>
	public void Send_GetVipAward(uint vipLv, int kind, int price)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)vipLv);
		ClientSocket.sendPacket.Add((byte)kind);
		ClientSocket.sendPacket.Add(price);
		ClientSocket.Send(2, 41, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Reads the VIP level into the role, then three uints, and refreshes the VIP and warrior
	/// enhance views if they are visible.
	/// </summary>
	public void Protocol_RecQueryVipInfo(Packet packet)
	{
		Singleton<Role>.Inst.roleData.vip = packet.Get<byte>((byte)0);
		this.vipstoredValue = packet.Get<uint>(0u);
		this.vipfreeFlag = packet.Get<uint>(0u);
		this.vippointFlag = packet.Get<uint>(0u);
		UIVIP uI = UIs.GetUI<UIVIP>();
		if (uI && uI.isVisible)
		{
			uI.UpdateUI(false);
		}
		UIWarrior uI2 = UIs.GetUI<UIWarrior>();
		if (uI2 && uI2.isVisible)
		{
			uI2.UpdateEnhance();
		}
		D.Log(string.Format("vipLv={0}, storedValue={1}, freeFlag={2}, pointFlag={3}", new object[]
		{
			Singleton<Role>.Inst.roleData.vip,
			this.vipstoredValue,
			this.vipfreeFlag,
			this.vippointFlag
		}), new object[0]);
	}

	/// <summary>
	/// Result 1 skips a byte and a uint, requests fresh VIP info plus request (2, 45), and shows
	/// text 913. Codes 2 and 3 open a wait dialog with different body texts, code 4 calls
	/// Bag.OpenCheckBag, and other codes are logged.
	/// </summary>
	public void Protocol_RecGetVipAward(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		if (result != 1)
		{
			if (result != 2)
			{
				if (result != 3)
				{
					if (result != 4)
					{
						D.Log("失敗" + result, new object[0]);
					}
					else
					{
						Singleton<Bag>.Inst.OpenCheckBag();
					}
				}
				else
				{
					UIs.OpenWaitUI<UICheckBox>(new object[]
					{
						Text.Get(50578u),
						Text.Get(50305u),
						Text.Get(801u)
					});
				}
			}
			else
			{
				UIs.OpenWaitUI<UICheckBox>(new object[]
				{
					Text.Get(50578u),
					Text.Get(50524u),
					Text.Get(801u)
				});
			}
		}
		else
		{
			packet.Get<byte>((byte)0);
			packet.Get<uint>(0u);
			this.Send_QueryVipInfo();
			ClientSocket.Send(2, 45, true);
			UIs.AddCenterMessage(Text.Get(913u));
		}
	}

	/// <summary>
	/// Averages the role's first ten gearLv values and compares the average with 80% of the role
	/// level. The level &gt; 11 test does not depend on i, so either all ten slots count or none
	/// do; at level 11 or below the result is false. Example: level 50 with gear levels summing to
	/// 380 averages 38, which is within 40, so the result is true.
	/// </summary>
	public bool isEnhanceLower()
	{
		int gearCount = 0;
		int totalLv = 0;
		for (int i = 0; i < 10; i++)
		{
			if ((int)Singleton<Role>.Inst.roleData.level > 11)
			{
				gearCount++;
				totalLv += (int)Singleton<Role>.Inst.roleData.gearLv[i];
			}
		}
		return gearCount > 0 && (float)totalLv / (float)gearCount <= (float)Singleton<Role>.Inst.roleData.level * 0.8f;
	}

	/// <summary>
	/// A null material list sends a count of zero and no entries. Each entry is itemId, bagIndex,
	/// and itemIndex as a byte, with no itemNum.
	/// </summary>
	public void Send_EnhanceGearLv(byte enhanceMode, ushort npcId, ushort warriorIndex, byte enhanceGear, List<TryItemData> tryBagList)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(enhanceMode);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(enhanceGear);
		ClientSocket.sendPacket.Add((byte)((tryBagList != null) ? tryBagList.Count : 0));
		for (int i = 0; i < ((tryBagList != null) ? tryBagList.Count : 0); i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryBagList[i].itemIndex);
		}
		ClientSocket.Send(6, 21, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Both list counts are written before either list, so the receiver knows both lengths first.
	/// Null lists count as 0.
	/// </summary>
	public void Send_VoidStateLvUp(byte lvUpMode, ushort npcId, ushort warriorIndex, byte effectKind, List<TryItemData> tryBagList01, List<TryItemData> tryBagList02)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(lvUpMode);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(effectKind);
		ClientSocket.sendPacket.Add((byte)((tryBagList01 != null) ? tryBagList01.Count : 0));
		ClientSocket.sendPacket.Add((byte)((tryBagList02 != null) ? tryBagList02.Count : 0));
		int i;
		for (i = 0; i < ((tryBagList01 != null) ? tryBagList01.Count : 0); i++)
		{
			ClientSocket.sendPacket.Add(tryBagList01[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList01[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryBagList01[i].itemIndex);
		}
		for (i = 0; i < ((tryBagList02 != null) ? tryBagList02.Count : 0); i++)
		{
			ClientSocket.sendPacket.Add(tryBagList02[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList02[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryBagList02[i].itemIndex);
		}
		ClientSocket.Send(6, 62, ClientSocket.sendPacket, false);
	}

	public void Send_VoidStateReset(ushort npcId, ushort warriorIndex)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.Send(6, 63, ClientSocket.sendPacket, true);
	}

	private void ResultEnhanceGearLv(byte result)
	{
	}

	/// <summary>
	/// Parses three reply modes. Mode 1 is a single enhancement. Mode 2 repeats single-gear steps,
	/// each with one cost item, and sums their levels. Mode 3 covers several gear kinds, each with
	/// its own cost list. In modes 2 and 3, beforeLv is read from the current gear before
	/// SetWarriorGearLv overwrites it. The fight point update uses the warriorIndex of the last
	/// entry, or 0 when the count is 0.
	/// </summary>
	public void Protocol_RecEnhanceGearLv(Packet packet)
	{
		byte mode = packet.Get<byte>((byte)0);
		switch (mode)
		{
		case 1:
		{
			byte enhanceResult = packet.Get<byte>((byte)0);
			this.ResultEnhanceGearLv(enhanceResult);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			EGear key = packet.Get<EGear>(default(EGear));
			byte enhanceLv = packet.Get<byte>((byte)0);
			ushort currentLv = packet.Get<ushort>((ushort)0);
			Gear.SetWarriorGearLv(warriorIndex, key, enhanceLv, currentLv);
			if (warriorIndex == 0)
			{
				FightFormula.UpdatePlayerFightPoint(true);
			}
			else
			{
				FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
			}
			UIWarrior uI = UIs.GetUI<UIWarrior>();
			if (uI != null && uI.isVisible)
			{
				CoroutineMgr.StartCoroutineEx(uI.RecEnhanceStart(UIWarrior.EEnhance.One, (int)enhanceLv));
			}
			break;
		}
		case 2:
		{
			this.enhanceResultList.Clear();
			ushort warriorIndex = 0;
			int totalEnhanceLv = 0;
			ushort resultCount = packet.Get<ushort>((ushort)0);
			for (int i = 0; i < (int)resultCount; i++)
			{
				byte stepResult = packet.Get<byte>((byte)0);
				this.ResultEnhanceGearLv(stepResult);
				EnhanceResult enhanceResult = new EnhanceResult();
				warriorIndex = packet.Get<ushort>((ushort)0);
				EGear kind = packet.Get<EGear>(default(EGear));
				// Step captions are numbered from 1, formatted into text 50992.
				enhanceResult.caption = string.Format(Text.Get(50992u), i + 1);
				enhanceResult.beforeLv = (int)Gear.GetWarriorGearLv(warriorIndex, kind);
				enhanceResult.enhanceLv = packet.Get<byte>((byte)0);
				enhanceResult.currentLv = packet.Get<ushort>((ushort)0);
				EnhanceResult.ItemInfo itemInfo = new EnhanceResult.ItemInfo();
				itemInfo.ItemId = packet.Get<ushort>((ushort)0);
				itemInfo.ItemNum = packet.Get<uint>(0u);
				enhanceResult.costItemList.Add(itemInfo);
				enhanceResult.costMoney = packet.Get<uint>(0u);
				Gear.SetWarriorGearLv(warriorIndex, kind, enhanceResult.enhanceLv, enhanceResult.currentLv);
				this.enhanceResultList.Add(enhanceResult);
				// Example: three steps with enhanceLv 1, 0 and 2 pass totalEnhanceLv 3 to the
				// animation.
				totalEnhanceLv += (int)enhanceResult.enhanceLv;
			}
			if (warriorIndex == 0)
			{
				FightFormula.UpdatePlayerFightPoint(true);
			}
			else
			{
				FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
			}
			UIWarrior uI2 = UIs.GetUI<UIWarrior>();
			if (uI2 != null && uI2.isVisible)
			{
				CoroutineMgr.StartCoroutineEx(uI2.RecEnhanceStart(UIWarrior.EEnhance.Ten, totalEnhanceLv));
			}
			break;
		}
		case 3:
		{
			this.enhanceResultList.Clear();
			ushort warriorIndex = 0;
			ushort resultCount = packet.Get<ushort>((ushort)0);
			for (int j = 0; j < (int)resultCount; j++)
			{
				EnhanceResult enhanceResult2 = new EnhanceResult();
				warriorIndex = packet.Get<ushort>((ushort)0);
				EGear kind2 = packet.Get<EGear>(default(EGear));
				enhanceResult2.gearKind = kind2;
				// Mode 3 captions come from the gear kind rather than a step number, and gearKind
				// is stored for the result list.
				enhanceResult2.caption = Gear.ToCaption(kind2);
				enhanceResult2.beforeLv = (int)Gear.GetWarriorGearLv(warriorIndex, kind2);
				enhanceResult2.enhanceLv = packet.Get<byte>((byte)0);
				enhanceResult2.currentLv = packet.Get<ushort>((ushort)0);
				enhanceResult2.costMoney = packet.Get<uint>(0u);
				ushort costCount = packet.Get<ushort>((ushort)0);
				for (int k = 0; k < (int)costCount; k++)
				{
					EnhanceResult.ItemInfo itemInfo2 = new EnhanceResult.ItemInfo();
					itemInfo2.ItemId = packet.Get<ushort>((ushort)0);
					itemInfo2.ItemNum = packet.Get<uint>(0u);
					enhanceResult2.costItemList.Add(itemInfo2);
				}
				Gear.SetWarriorGearLv(warriorIndex, kind2, enhanceResult2.enhanceLv, enhanceResult2.currentLv);
				this.enhanceResultList.Add(enhanceResult2);
			}
			if (warriorIndex == 0)
			{
				FightFormula.UpdatePlayerFightPoint(true);
			}
			else
			{
				FightFormula.UpdateWarriorFightPoint(warriorIndex, true);
			}
			UIWarrior uI3 = UIs.GetUI<UIWarrior>();
			if (uI3 != null && uI3.isVisible)
			{
				CoroutineMgr.StartCoroutineEx(uI3.RecEnhanceStart(UIWarrior.EEnhance.All, 0));
			}
			break;
		}
		}
	}

	/// <summary>
	/// Change-value request: money and cash amounts, kind and lock bytes, then the counted material
	/// list.
	/// </summary>
	public void SendEvolutionChangeValue(ushort id, ushort npcId, ushort warriorIndex, byte equipIndex, uint money, uint cash, byte kind, byte isLock, List<TryItemData> tryBagList)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(money);
		ClientSocket.sendPacket.Add(cash);
		ClientSocket.sendPacket.Add(kind);
		ClientSocket.sendPacket.Add(isLock);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.Send(6, 26, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// On success, closes a visible result window, then writes the returned item over the worn gear
	/// (ids both 0 or both nonzero) or over the bag slot addressed by warriorIndex and gearIndex.
	/// The result window opens with isEvolutionChangeValueAgain true, and the bag path passes npcId
	/// 0. Result 2 refreshes the hint and shows text 268; other codes do nothing.
	/// </summary>
	public void Protocol_RecEvolutionChangeValue(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			if (UIs.GetUI<UIResultItem>().isVisible)
			{
				UIs.CloseUI<UIResultItem>(new object[0]);
			}
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ushort gearIndex = packet.Get<ushort>((ushort)0);
			ItemSaveData changedItem = packet.Get<ItemSaveData>(default(ItemSaveData));
			if ((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0))
			{
				ItemSaveData gearItem = Gear.GetWarriorGear(warriorIndex, (EGear)((byte)gearIndex));
				gearItem = changedItem;
				Gear.SetWarriorGear(warriorIndex, (EGear)((byte)gearIndex), gearItem, true);
				this.Set_NewItem(gearItem, false, false, true, false, npcId);
				UIWarrior uI = UIs.GetUI<UIWarrior>();
				if (uI && uI.isVisible)
				{
					uI.UpdateBagData(true);
				}
			}
			else
			{
				ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(warriorIndex, gearIndex);
				bagItem = changedItem;
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, (byte)gearIndex, bagItem, true, false);
				this.Set_NewItem(bagItem, false, false, true, false, 0);
			}
			UIs.CloseUI<UIItemHint>(new object[0]);
			break;
		}
		case 2:
		{
			UIItemHint uI2 = UIs.GetUI<UIItemHint>();
			if (uI2 != null && uI2.isVisible)
			{
				uI2.UpdateUI();
			}
			UIs.AddCenterMessage(Text.Get(268u));
			break;
		}
		}
	}

	/// <summary>
	/// Unlike SendEvolution, this request appends kind after the material list.
	/// </summary>
	public void SendEvolutionLvUp(ushort id, ushort npcId, ushort warriorIndex, byte equipIndex, uint money, List<TryItemData> tryBagList, byte kind)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(money);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.sendPacket.Add(kind);
		ClientSocket.Send(6, 27, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Success sets only evolutionLv on the worn or bag item and stores the item back.
	/// isEvolutionLvUpAgain is true unless the new level equals 12. Example: level 11 passes true
	/// and level 12 passes false.
	/// </summary>
	public void Protocol_RecEvolutionLvUp(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			if (UIs.GetUI<UIResultItem>().isVisible)
			{
				UIs.CloseUI<UIResultItem>(new object[0]);
			}
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ushort gearIndex = packet.Get<ushort>((ushort)0);
			byte evolutionLv = packet.Get<byte>((byte)0);
			if ((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0))
			{
				ItemSaveData itemSaveData = Gear.GetWarriorGear(warriorIndex, (EGear)((byte)gearIndex));
				itemSaveData.evolutionLv = evolutionLv;
				Gear.SetWarriorGear(warriorIndex, (EGear)((byte)gearIndex), itemSaveData, true);
				this.Set_NewItem(itemSaveData, false, itemSaveData.evolutionLv != 12, false, false, npcId);
				UIWarrior uI = UIs.GetUI<UIWarrior>();
				if (uI && uI.isVisible)
				{
					uI.UpdateBagData(true);
				}
			}
			else
			{
				ItemSaveData itemSaveData2 = Singleton<Bag>.Inst.GetBagItem(warriorIndex, gearIndex);
				itemSaveData2.evolutionLv = evolutionLv;
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, (byte)gearIndex, itemSaveData2, true, false);
				this.Set_NewItem(itemSaveData2, false, itemSaveData2.evolutionLv != 12, false, false, npcId);
			}
			UIs.CloseUI<UIItemHint>(new object[0]);
			break;
		}
		case 2:
		{
			UIItemHint uI2 = UIs.GetUI<UIItemHint>();
			if (uI2 != null && uI2.isVisible)
			{
				uI2.UpdateUI();
			}
			UIs.AddCenterMessage(Text.Get(268u));
			break;
		}
		}
	}

	/// <summary>
	/// Evolution request: money and cash come before the material list, and nothing follows it.
	/// </summary>
	public void SendEvolution(ushort id, ushort npcId, ushort warriorIndex, byte equipIndex, uint money, uint cash, List<TryItemData> tryBagList)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(money);
		ClientSocket.sendPacket.Add(cash);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.Send(6, 28, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// On success, the returned item replaces the worn or bag item by the same npcId/warriorIndex
	/// rule as the other evolution handlers, and the result window opens with all "again" flags
	/// false.
	/// </summary>
	public void Protocol_RecMakeEvolution(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ushort gearIndex = packet.Get<ushort>((ushort)0);
			ItemSaveData evolvedItem = packet.Get<ItemSaveData>(default(ItemSaveData));
			if ((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0))
			{
				ItemSaveData gearItem = Gear.GetWarriorGear(warriorIndex, (EGear)((byte)gearIndex));
				gearItem = evolvedItem;
				Gear.SetWarriorGear(warriorIndex, (EGear)((byte)gearIndex), gearItem, true);
				this.Set_NewItem(gearItem, false, false, false, false, npcId);
				UIWarrior uI = UIs.GetUI<UIWarrior>();
				if (uI && uI.isVisible)
				{
					uI.UpdateBagData(true);
				}
			}
			else
			{
				ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(warriorIndex, gearIndex);
				bagItem = evolvedItem;
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, (byte)gearIndex, bagItem, true, false);
				this.Set_NewItem(bagItem, false, false, false, false, npcId);
			}
			// If the evolved worn item now requires a higher level than the role has, the handler
			// shows a message and asks the server to unequip it.
			if (((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0)) && Singleton<Data>.Inst.itemData.ContainsKey(evolvedItem.itemId))
			{
				if (Singleton<Data>.Inst.itemData[evolvedItem.itemId].requireLv > Singleton<Role>.Inst.roleData.level)
				{
					UIs.AddCenterMessage(Text.Get(52211u));
					this.Send_OffEquip(warriorIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, (byte)gearIndex, evolvedItem.itemId);
				}
			}
			UIs.CloseUI<UIItemHint>(new object[0]);
			break;
		}
		case 2:
		{
			UIItemHint uI2 = UIs.GetUI<UIItemHint>();
			if (uI2 != null && uI2.isVisible)
			{
				uI2.UpdateUI();
			}
			UIs.AddCenterMessage(Text.Get(268u));
			break;
		}
		}
	}

	/// <summary>
	/// The three Again methods reload the hint window's main item in the matching EvolutionDoAngin
	/// mode. Without a hint window they do nothing.
	/// </summary>
	public void MosaicLvUpAgain()
	{
		UIItemHint uI = UIs.GetUI<UIItemHint>();
		if (uI != null)
		{
			uI.ReFreshMainItemSaveData(EvolutionDoAngin.Mosaic);
		}
	}

	public void EvolutionLvUpAgain()
	{
		UIItemHint uI = UIs.GetUI<UIItemHint>();
		if (uI != null)
		{
			uI.ReFreshMainItemSaveData(EvolutionDoAngin.LvUp);
		}
	}

	public void EvolutionChangeValueAgain()
	{
		UIItemHint uI = UIs.GetUI<UIItemHint>();
		if (uI != null)
		{
			uI.ReFreshMainItemSaveData(EvolutionDoAngin.ChangeValue);
		}
	}

	/// <summary>
	/// kind and then mosaicKind follow the material list.
	/// </summary>
	public void SendMosaicLvUp(ushort id, ushort npcId, ushort warriorIndex, byte equipIndex, uint money, List<TryItemData> tryBagList, byte kind, byte mosaicKind)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(money);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.sendPacket.Add(kind);
		ClientSocket.sendPacket.Add(mosaicKind);
		ClientSocket.Send(6, 35, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Result 1 sets one level: index 0 means the item's evolutionLv, and index n means
	/// mosaicEffects[n-1].mosaicLv. This handler picks the bag branch when npcId is 0 and
	/// warriorIndex is nonzero. The result window shows the item itself for index 0; otherwise it
	/// shows a one-count item built from that mosaic's id and level. Example: index 2 at level 5
	/// sets mosaicEffects[1] to 5, shows ItemSaveData(mosaicId, 1, 5), and passes isMosaicLvUp true
	/// because 5 is not 12.
	/// </summary>
	public void Protocol_RecMosaicLvUp(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			if (UIs.GetUI<UIResultItem>().isVisible)
			{
				UIs.CloseUI<UIResultItem>(new object[0]);
			}
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ushort gearIndex = packet.Get<ushort>((ushort)0);
			byte index = packet.Get<byte>((byte)0);
			byte level = packet.Get<byte>((byte)0);
			if (npcId == 0 && warriorIndex != 0)
			{
				ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(warriorIndex, gearIndex);
				if (index == 0)
				{
					bagItem.evolutionLv = level;
				}
				else
				{
					bagItem.mosaicEffects[(int)(index - 1)].mosaicLv = level;
				}
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, (byte)gearIndex, bagItem, true, false);
				bool isMosaicLvUp = (index == 0) ? (bagItem.evolutionLv != 12) : (bagItem.mosaicEffects[(int)(index - 1)].mosaicLv != 12);
				ItemSaveData resultItem = (index == 0) ? bagItem : new ItemSaveData(bagItem.mosaicEffects[(int)(index - 1)].mosaicId, 1, bagItem.mosaicEffects[(int)(index - 1)].mosaicLv);
				this.Set_NewItem(resultItem, false, false, false, isMosaicLvUp, npcId);
				UIMosaic uI = UIs.GetUI<UIMosaic>();
				if (uI && uI.isVisible)
				{
					uI.ReSetItem(bagItem, (EMosaic)index, false);
				}
			}
			else
			{
				ItemSaveData gearItem = Gear.GetWarriorGear(warriorIndex, (EGear)((byte)gearIndex));
				gearItem.mosaicEffects[(int)(index - 1)].mosaicLv = level;
				Gear.SetWarriorGear(warriorIndex, (EGear)((byte)gearIndex), gearItem, true);
				bool isMosaicLvUp = gearItem.mosaicEffects[(int)(index - 1)].mosaicLv != 12;
				ItemSaveData resultItem = new ItemSaveData(gearItem.mosaicEffects[(int)(index - 1)].mosaicId, 1, gearItem.mosaicEffects[(int)(index - 1)].mosaicLv);
				this.Set_NewItem(resultItem, false, false, false, isMosaicLvUp, npcId);
				UIMosaic uI2 = UIs.GetUI<UIMosaic>();
				if (uI2 && uI2.isVisible)
				{
					uI2.ReSetItem(gearItem, (EMosaic)index, false);
				}
			}
			UIs.CloseUI<UIItemHint>(new object[0]);
			break;
		}
		case 2:
		{
			UIItemHint uI3 = UIs.GetUI<UIItemHint>();
			if (uI3 != null && uI3.isVisible)
			{
				uI3.UpdateUI();
			}
			UIs.AddCenterMessage(Text.Get(268u));
			break;
		}
		}
	}

	/// <summary>
	/// mosaicKind, which defaults to 0, is the last field.
	/// </summary>
	public void SendMosaicEvolution(ushort id, ushort npcId, ushort warriorIndex, byte equipIndex, uint money, uint cash, List<TryItemData> tryBagList, byte mosaicKind = 0)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(id);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(money);
		ClientSocket.sendPacket.Add(cash);
		ClientSocket.sendPacket.Add((byte)tryBagList.Count);
		for (int i = 0; i < tryBagList.Count; i++)
		{
			ClientSocket.sendPacket.Add(tryBagList[i].itemId);
			ClientSocket.sendPacket.Add(tryBagList[i].bagIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemIndex);
			ClientSocket.sendPacket.Add(tryBagList[i].itemNum);
		}
		ClientSocket.sendPacket.Add(mosaicKind);
		ClientSocket.Send(6, 36, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Splits worn and bag items like Protocol_RecMakeEvolution. Index 0 shows the whole item in
	/// the result window; other indices show a one-count item of the mosaic at index-1 with its
	/// level. The mosaic window then reloads at that slot.
	/// </summary>
	public void Protocol_RecMosaicEvolution(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			ushort gearIndex = packet.Get<ushort>((ushort)0);
			byte index = packet.Get<byte>((byte)0);
			ItemSaveData evolvedItem = packet.Get<ItemSaveData>(default(ItemSaveData));
			if ((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0))
			{
				ItemSaveData gearItem = Gear.GetWarriorGear(warriorIndex, (EGear)((byte)gearIndex));
				gearItem = evolvedItem;
				Gear.SetWarriorGear(warriorIndex, (EGear)((byte)gearIndex), gearItem, true);
				this.Set_NewItem((index == 0) ? gearItem : new ItemSaveData(gearItem.mosaicEffects[(int)(index - 1)].mosaicId, 1, gearItem.mosaicEffects[(int)(index - 1)].mosaicLv), false, false, false, false, npcId);
				UIMosaic uI = UIs.GetUI<UIMosaic>();
				if (uI && uI.isVisible)
				{
					uI.ReSetItem(gearItem, (EMosaic)index, false);
				}
			}
			else
			{
				ItemSaveData bagItem = Singleton<Bag>.Inst.GetBagItem(warriorIndex, gearIndex);
				bagItem = evolvedItem;
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, (byte)gearIndex, bagItem, true, false);
				this.Set_NewItem((index == 0) ? bagItem : new ItemSaveData(bagItem.mosaicEffects[(int)(index - 1)].mosaicId, 1, bagItem.mosaicEffects[(int)(index - 1)].mosaicLv), false, false, false, false, npcId);
				UIMosaic uI2 = UIs.GetUI<UIMosaic>();
				if (uI2 && uI2.isVisible)
				{
					uI2.ReSetItem(bagItem, (EMosaic)index, false);
				}
			}
			UIs.CloseUI<UIItemHint>(new object[0]);
			break;
		}
		case 2:
		{
			UIItemHint uI3 = UIs.GetUI<UIItemHint>();
			if (uI3 != null && uI3.isVisible)
			{
				uI3.UpdateUI();
			}
			UIs.AddCenterMessage(Text.Get(268u));
			break;
		}
		}
	}

	/// <summary>
	/// Builds a blue effect line for each of the first three random effects whose effect is above
	/// 0. The shown value is the effect's min times Hint.EvolutionCountRate for the given evolution
	/// level, truncated to int. Example: min 40 and a rate of 1.5 give 60.
	/// </summary>
	public string GetMosaicEffect(ushort mosaicId, byte evolutionLv)
	{
		string text = string.Empty;
		for (int i = 0; i < 3; i++)
		{
			if (Singleton<Data>.Inst.itemData[mosaicId].randomEffects[i].effect > 0)
			{
				RandomEffectData randomEffectData = Singleton<Data>.Inst.itemData[mosaicId].randomEffects[i];
				string str = Function.Get_EffectText(randomEffectData.effect, (int)((float)randomEffectData.min * Hint.EvolutionCountRate(new ItemSaveData(mosaicId, 1, evolutionLv))));
				text = Text.DrawText(text, str, Text.blue);
			}
		}
		return text;
	}

	/// <summary>
	/// Ids 1 to 7 map to consecutive text ids 53098 to 53104; any other id gives an empty string.
	/// </summary>
	public string GetMosaicEffectNum(ushort mosaicId)
	{
		string result = string.Empty;
		switch (mosaicId)
		{
		case 1:
			result = Text.Get(53098u);
			break;
		case 2:
			result = Text.Get(53099u);
			break;
		case 3:
			result = Text.Get(53100u);
			break;
		case 4:
			result = Text.Get(53101u);
			break;
		case 5:
			result = Text.Get(53102u);
			break;
		case 6:
			result = Text.Get(53103u);
			break;
		case 7:
			result = Text.Get(53104u);
			break;
		}
		return result;
	}

	/// <summary>
	/// Values 3001 to 3010 map to consecutive text ids 53075 to 53084; other values give an empty
	/// string.
	/// </summary>
	public string GetMosaicLevelString(ushort lv)
	{
		switch (lv)
		{
		case 3001:
			return Text.Get(53075u);
		case 3002:
			return Text.Get(53076u);
		case 3003:
			return Text.Get(53077u);
		case 3004:
			return Text.Get(53078u);
		case 3005:
			return Text.Get(53079u);
		case 3006:
			return Text.Get(53080u);
		case 3007:
			return Text.Get(53081u);
		case 3008:
			return Text.Get(53082u);
		case 3009:
			return Text.Get(53083u);
		case 3010:
			return Text.Get(53084u);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Same leading layout as Send_MakeSuit, ending with the isLock and kind bytes.
	/// </summary>
	public void Send_IdentifyItem(ushort itemNum, ushort itemId, byte bagIndex, byte itemIndex, ushort tarItemId, ushort npcId, ushort warriorIndex, byte equipIndex, byte isLock, byte kind = 0)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(itemNum);
		ClientSocket.sendPacket.Add(itemId);
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(tarItemId);
		ClientSocket.sendPacket.Add(npcId);
		ClientSocket.sendPacket.Add(warriorIndex);
		ClientSocket.sendPacket.Add(equipIndex);
		ClientSocket.sendPacket.Add(isLock);
		ClientSocket.sendPacket.Add(kind);
		ClientSocket.Send(6, 29, ClientSocket.sendPacket, false);
	}

	/// <summary>
	/// On success the first ushort is skipped. One special effect is then written into slot index
	/// of the worn or bag item, chosen by the same npcId/warriorIndex rule. A null specialEffects
	/// array is first replaced with two default entries, so in that case index must be 0 or 1. The
	/// hint refreshes before the result window opens.
	/// </summary>
	public void Protocol_IdentifyItem(Packet packet)
	{
		byte result = packet.Get<byte>((byte)0);
		switch (result)
		{
		case 1:
		{
			packet.Get<ushort>((ushort)0);
			ushort npcId = packet.Get<ushort>((ushort)0);
			ushort warriorIndex = packet.Get<ushort>((ushort)0);
			byte gearKind = packet.Get<byte>((byte)0);
			byte kind = packet.Get<byte>((byte)0);
			byte effect = packet.Get<byte>((byte)0);
			ushort value = packet.Get<ushort>((ushort)0);
			byte index = packet.Get<byte>((byte)0);
			ItemSaveData itemSaveData;
			if ((npcId == 0 && warriorIndex == 0) || (npcId != 0 && warriorIndex != 0))
			{
				itemSaveData = Gear.GetWarriorGear(warriorIndex, (EGear)gearKind);
				if (itemSaveData.specialEffects == null)
				{
					itemSaveData.specialEffects = new ItemSaveData.SpecialEffect[2];
					for (int i = 0; i < 2; i++)
					{
						itemSaveData.specialEffects[i] = default(ItemSaveData.SpecialEffect);
					}
				}
				itemSaveData.specialEffects[(int)index].kind = kind;
				itemSaveData.specialEffects[(int)index].effect = effect;
				itemSaveData.specialEffects[(int)index].value = value;
				Gear.SetWarriorGear(warriorIndex, (EGear)gearKind, itemSaveData, true);
			}
			else
			{
				itemSaveData = Singleton<Bag>.Inst.GetBagItem(warriorIndex, (ushort)gearKind);
				if (itemSaveData.specialEffects == null)
				{
					itemSaveData.specialEffects = new ItemSaveData.SpecialEffect[2];
					for (int j = 0; j < 2; j++)
					{
						itemSaveData.specialEffects[j] = default(ItemSaveData.SpecialEffect);
					}
				}
				itemSaveData.specialEffects[(int)index].kind = kind;
				itemSaveData.specialEffects[(int)index].effect = effect;
				itemSaveData.specialEffects[(int)index].value = value;
				Singleton<Bag>.Inst.AddBagItem((byte)warriorIndex, gearKind, itemSaveData, true, false);
			}
			UIItemHint uI = UIs.GetUI<UIItemHint>();
			if (uI && uI.isVisible)
			{
				uI.UpdateUI();
			}
			this.Set_NewItem(itemSaveData, false, false, false, false, npcId);
			break;
		}
		case 2:
			D.Log("不符合需求", new object[0]);
			break;
		case 3:
			D.Log("元寶不足", new object[0]);
			break;
		default:
			D.Log("失敗 " + result, new object[0]);
			break;
		}
	}

	/// <summary>
	/// Only item 31065 is restricted: it is usable only while the composite window's mFightCount is
	/// below 200. Every other id returns true.
	/// </summary>
	public bool CheckItemCanUse(ushort itemId)
	{
		return itemId != 31065 || UIs.GetUI<UIComposite>().mFightCount < 200;
	}

	/// <summary>
	/// The main hand reads modelInfo[0] and the off hand reads modelInfo[1]. Id 0 or an unknown id
	/// gives 0.
	/// </summary>
	public ushort GetMeshID(ushort itemId, bool isOffHand = false)
	{
		if (itemId != 0 && Singleton<Data>.Inst.itemData.ContainsKey(itemId))
		{
			if (isOffHand)
			{
				return Singleton<Data>.Inst.itemData[itemId].modelInfo[1].meshId;
			}
			return Singleton<Data>.Inst.itemData[itemId].modelInfo[0].meshId;
		}
		return 0;
	}

	/// <summary>
	/// Formats "have/need", with have drawn in red through Text.DrawSubText when it falls short.
	/// Example: 3 and 5 give a red 3 followed by "/5"; 5 and 5 give "5/5".
	/// </summary>
	public string CompareNeedString(int have, int need)
	{
		string text = string.Empty;
		if (have < need)
		{
			text = Text.DrawSubText(text, have.ToString(), Text.red, " ");
			text += "/";
			text += need;
		}
		else
		{
			text = string.Format("{0}/{1}", have, need);
		}
		return text;
	}

	/// <summary>
	/// Returns true when the role's VIP level is at least vipLv. Otherwise it returns false after
	/// either a confirm dialog (when openAdd is set) that calls RightsResult with vipLv as its
	/// parameter, or a short message.
	/// </summary>
	public bool CheckVipRights(byte vipLv, bool openAdd = true)
	{
		if (Singleton<Role>.Inst.roleData.vip < vipLv)
		{
			if (openAdd)
			{
				UIs.OpenUI<UICheckBox>(new object[]
				{
					Text.Get(50628u),
					string.Format(Text.Get(50629u), vipLv),
					Text.Get(52204u),
					Text.Get(802u),
					string.Empty,
					new UICheckBox.CheckCallback(this.RightsResult),
					vipLv
				});
			}
			else
			{
				UIs.AddCenterMessage(Text.Get(50535u));
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// param is unboxed with (byte), which works because CheckVipRights boxes vipLv as a byte; a
	/// boxed value of another type would throw InvalidCastException. On confirm, the VIP window
	/// opens at that level and a visible assistant window closes. The dialog closes for every
	/// result.
	/// </summary>
	public void RightsResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result == UICheckBox.ECheckResult.CONFIRM)
		{
			UIs.OpenUI<UIVIP>(new object[]
			{
				VipSwitch.Vip,
				null,
				(byte)param
			});
			if (UIs.Visible<UIAssistant>())
			{
				UIs.CloseUI<UIAssistant>(new object[0]);
			}
		}
	}

	public ItemSaveData oldItem
	{
		get
		{
			return this._oldItem;
		}
	}
	public ItemSaveData newItem
	{
		get
		{
			return this._newItem;
		}
	}
	/// <summary>
	/// Records the item before an operation and the calling window; this must run before
	/// Set_NewItem can open a result.
	/// </summary>
	public void Set_OldItem(ItemSaveData itemSaveData, int _fromUI = 0)
	{
		this._oldItem = itemSaveData;
		this.fromUI = _fromUI;
	}

	/// <summary>
	/// Lets a chained upgrade compare against the last result instead of the original item.
	/// </summary>
	public void Set_NewToOldItem()
	{
		this._oldItem = this._newItem;
	}

	/// <summary>
	/// Opens the result window for an upgraded item. Nothing happens unless _oldItem and the new
	/// item both have a nonzero itemId. The four flags and npcId are passed to UIResultItem in that
	/// order.
	/// </summary>
	public void Set_NewItem(ItemSaveData itemSaveData, bool isMakeSuitAgain = false, bool isEvolutionLvUpAgain = false, bool isEvolutionChangeValueAgain = false, bool isMosaicLvUp = false, ushort npcId = 0)
	{
        if (oldItem.itemId == 0)
        {
			return;
        }
		if (itemSaveData.itemId == 0)
        {
			return;
        }
		this._newItem = itemSaveData;
		UIs.OpenUI<UIResultItem>(new object[]
		{
			isMakeSuitAgain,
			isEvolutionLvUpAgain,
			isEvolutionChangeValueAgain,
			isMosaicLvUp,
			npcId
		});
	}

	public uint[] FilterSellItem
	{
		get
		{
			return this.filterSellItem;
		}
		set
		{
			this.filterSellItem = value;
		}
	}

	public void ResetFilter()
	{
		this.filterSellItem = new uint[3];
	}

	/// <summary>
	/// Refreshes the sell info list and the rest of the warrior window, only when it is visible.
	/// </summary>
	public void UpdateFilterSell()
	{
		UIWarrior uI = UIs.GetUI<UIWarrior>();
		if (uI != null && uI.isVisible)
		{
			uI.UpdateItemSellInfoList();
			uI.UpdateUI(true, false);
		}
	}

	/// <summary>
	/// Level labels cover 30-level ranges. Index n gives 30n-30 to 30n, with the low end raised to
	/// 1 and the high end capped at 300. Example: index 1 gives 1 to 30, and index 4 gives 90 to
	/// 120. Index 0 gives text 52770 for all three tags. Rank and Quality map 1 to 5 to colored
	/// texts, and anything else returns empty.
	/// </summary>
	public string GetNowLabelText(FilterTag kind, int index)
	{
		switch (kind)
		{
		case FilterTag.Level:
		{
			if (index == 0)
			{
				return Text.Get(52770u);
			}
			string minLv = ((30 * index - 30 <= 0) ? 1 : (30 * index - 30)).ToString();
			string maxLv = ((30 * index > 300) ? 300 : (30 * index)).ToString();
			return string.Format(Text.Get(52771u), minLv, maxLv);
		}
		case FilterTag.Rank:
			switch (index)
			{
			case 0:
				return Text.Get(52770u);
			case 1:
				return Text.ColorText(Text.Get(52776u), Text.white);
			case 2:
				return Text.ColorText(Text.Get(52777u), Text.green);
			case 3:
				return Text.ColorText(Text.Get(52778u), Text.blue);
			case 4:
				return Text.ColorText(Text.Get(52779u), Text.purple);
			case 5:
				return Text.ColorText(Text.Get(52780u), Text.yellow);
			}
			break;
		case FilterTag.Quality:
			switch (index)
			{
			case 0:
				return Text.Get(52770u);
			case 1:
				return Text.ColorText(Text.Get(176u), Text.white);
			case 2:
				return Text.ColorText(Text.Get(177u), Text.green);
			case 3:
				return Text.ColorText(Text.Get(178u), Text.blue);
			case 4:
				return Text.ColorText(Text.Get(179u), Text.purple);
			case 5:
				return Text.ColorText(Text.Get(180u), Text.yellow);
			}
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the skillHint of the first compositeData entry with pid equal to index and kind 1.
	/// It returns 0 when nothing matches or the data is null.
	/// </summary>
	public ushort GetCompositeSkillId(ushort index)
	{
		if (Singleton<Data>.Inst.compositeData == null)
		{
			return 0;
		}
		for (int i = 0; i < Singleton<Data>.Inst.compositeData.Length; i++)
		{
			if (Singleton<Data>.Inst.compositeData[i].pid == index && Singleton<Data>.Inst.compositeData[i].kind == 1)
			{
				return Singleton<Data>.Inst.compositeData[i].skillHint;
			}
		}
		return 0;
	}

	/// <summary>
	/// Rebuilds one drop list for a town. For each puzzle's Normal and Nightmare stages, it follows
	/// the stage id to its StageData and then to its generalRewardId loot. It keeps nonzero loot
	/// items whose requireLv lies from distributionIndex*10+1 to (distributionIndex+1)*10. Example:
	/// distributionIndex 3 keeps levels 31 to 40. Without forCount, the item must also match
	/// selectGearKind. The parameter, not the field, sets the band, and an unknown town leaves the
	/// list empty.
	/// </summary>
	public void Init_dropEquipInfoList(byte currentTownId, int distributionIndex, bool forCount = false)
	{
		if (!forCount)
		{
			this.dropEquipInfoList.Clear();
		}
		else
		{
			this.dropEquipInfoList_ForCount.Clear();
		}
		if (Singleton<Data>.Inst.townStages.ContainsKey(currentTownId))
		{
			foreach (byte current in Singleton<Data>.Inst.townStages[currentTownId].Keys)
			{
				foreach (EStageDifficulty current2 in Singleton<Data>.Inst.townStages[currentTownId][current].Keys)
				{
					if (GUtil.In<EStageDifficulty>(current2, new EStageDifficulty[]
					{
						EStageDifficulty.Normal,
						EStageDifficulty.Nightmare
					}))
					{
						ushort num = 0;
						StageData stageData;
						NpcLootData npcLootData;
						// Each of the three lookups must succeed; a stage without a StageData or
						// loot entry adds nothing.
						if (Singleton<Data>.Inst.townStages[currentTownId][current].TryGetValue(current2, out num) && Singleton<Data>.Inst.stageData.TryGetValue(num, out stageData) && Singleton<Data>.Inst.npcLootData.TryGetValue(stageData.generalRewardId, out npcLootData))
						{
							for (int i = 0; i < npcLootData.loot.Length; i++)
							{
								if (npcLootData.loot[i].itemId != 0)
								{
									ushort itemId = npcLootData.loot[i].itemId;
									if (ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemId]) == this.selectGearKind || forCount)
									{
										int num2 = distributionIndex;
										if (Singleton<Data>.Inst.itemData[itemId].requireLv >= num2 * 10 + 1)
										{
											if (Singleton<Data>.Inst.itemData[itemId].requireLv <= (num2 + 1) * 10)
											{
												DropEquipInfo item = new DropEquipInfo
												{
													rewardIndex = (byte)i,
													townId = currentTownId,
													puzzleId = current,
													difficulty = current2,
													stageId = num
												};
												if (forCount)
												{
													this.dropEquipInfoList_ForCount.Add(item);
												}
												else
												{
													this.dropEquipInfoList.Add(item);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public bool DropEquip()
	{
		return false;
	}

	/// <summary>
	/// With init true, scans the town's Normal and Nightmare stages for the smallest and largest
	/// nonzero dungeonScore. distributionIndex becomes min/10, and distributionMaxIndex becomes
	/// (max-1)/10, except that a max ending in 1 uses (max-2)/10. Example: min 35 and max 60 give 3
	/// and 5, and max 51 gives 4. With no scores both are 0, because -1 % 10 is -1 in C# and -1/10
	/// truncates to 0.
	/// </summary>
	public void GetDistributionIndex(bool init, byte currentTownId)
	{
		if (init)
		{
			int num = 0;
			int num2 = 0;
			if (Singleton<Data>.Inst.townStages.ContainsKey(currentTownId))
			{
				foreach (byte current in Singleton<Data>.Inst.townStages[currentTownId].Keys)
				{
					foreach (EStageDifficulty current2 in Singleton<Data>.Inst.townStages[currentTownId][current].Keys)
					{
						if (GUtil.In<EStageDifficulty>(current2, new EStageDifficulty[]
						{
							EStageDifficulty.Normal,
							EStageDifficulty.Nightmare
						}))
						{
							ushort num3 = 0;
							StageData stageData;
							if (Singleton<Data>.Inst.townStages[currentTownId][current].TryGetValue(current2, out num3) && Singleton<Data>.Inst.stageData.TryGetValue(num3, out stageData) && stageData.dungeonScore != 0u)
							{
								if (num == 0 || (long)((ulong)stageData.dungeonScore) < (long)num)
								{
									num = (int)stageData.dungeonScore;
								}
								if (num2 == 0 || (long)num2 < (long)((ulong)stageData.dungeonScore))
								{
									num2 = (int)stageData.dungeonScore;
								}
							}
						}
					}
				}
			}
			this.distributionIndex = num / 10;
			this.distributionMaxIndex = ((num2 - 1) % 10 == 0) ? ((num2 - 2) / 10) : ((num2 - 1) / 10);
		}
	}

	/// <summary>
	/// Row type for the color-up tables; the constructor sets all three fields.
	/// </summary>
	public struct ColorUpData
	{
		public int lv;
		public int itemNum;
		public int effect;
		public ColorUpData(int _lv, int _itemNum, int _effect)
		{
			this.lv = _lv;
			this.itemNum = _itemNum;
			this.effect = _effect;
		}
	}

	/// <summary>
	/// Signature for Send_UseItem callbacks. Protocol_RecUseItem passes result == 1 as success,
	/// along with the raw result code.
	/// </summary>
	public delegate void UIUseItemCallback(bool success, byte resultCode);
}
