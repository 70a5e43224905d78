/*
 * Client cache and requests for the player auction market. Listings live in marketGoods, nested by
 * main category, sub category and level band, each keyed by listing index; the player's own
 * listings sit in myGoods by slot. Send_ methods fill the shared ClientSocket.sendPacket and send
 * it. Rec handlers upsert or remove cache entries, rebuild the flat lists the UI reads
 * (marketGoodList, myGoodList, myBagItemList) and refresh UIMarket. The current* fields name the
 * category shown, so updates for other categories only touch the cache, while the Compare_ methods
 * sort the flat lists in the direction their flag sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Market : Singleton<Market>
{
	public const int Max_MyGoods = 20;

	/// <summary>
	/// Own listings keyed by slot index; myGoodList is a copy made by Refresh_MyGoodList.
	/// </summary>
	public Dictionary<byte, MyGoods> myGoods = new Dictionary<byte, MyGoods>();
	/// <summary>
	/// Nested as mainNo, then subNo, then distribution, then listing index. Levels are created on
	/// first data and stay, possibly empty, until Reset.
	/// </summary>
	public Dictionary<byte, Dictionary<byte, Dictionary<byte, Dictionary<ushort, MarketGoods>>>> marketGoods = new Dictionary<byte, Dictionary<byte, Dictionary<byte, Dictionary<ushort, MarketGoods>>>>();
	public List<MarketGoods> marketGoodList = new List<MarketGoods>();
	public List<MyBagItem> myBagItemList = new List<MyBagItem>();
	public List<MyGoods> myGoodList = new List<MyGoods>();
	public Dictionary<byte, Dictionary<byte, MarketGoods>> datas = new Dictionary<byte, Dictionary<byte, MarketGoods>>();
	public bool Init_MyGoods = false;

	/// <summary>
	/// Tab that Protocol_RecAddMyGoods passes to Refresh_MyBagItemList.
	/// </summary>
	public byte currentSellNo = 0;
	/// <summary>
	/// The category shown. Update packets rebuild marketGoodList only when all three of
	/// currentMainNo, currentSubNo and currentDistribution match.
	/// </summary>
	public byte currentMainNo = 0;
	public byte currentSubNo = 0;
	public byte currentDistribution = 0;
	/// <summary>
	/// Sub-filter for the main 4, sub 2 category, compared with the item's tip minus 200.
	/// </summary>
	public byte current_Other = 0;

	/// <summary>
	/// Direction flags for the comparers: true sorts ascending, false descending. compareLevel and
	/// comparePrice are shared by the market and own-listing comparers, and compareName also
	/// switches case sensitivity.
	/// </summary>
	public bool compareColor = false;
	public bool compareLevel = false;
	public bool comparePrice = false;
	public bool compareName = false;
	public bool compareKind = false;

	/// <summary>
	/// Clears the caches and lists; the current selection and the compare flags keep their values.
	/// </summary>
	public void Reset()
	{
		myGoods.Clear();
		marketGoods.Clear();
		marketGoodList.Clear();
		myBagItemList.Clear();
		myGoodList.Clear();
	}

	/// <summary>
	/// Maps a required level to a band: 1-30 gives 1, 31-60 gives 2, 61-90 gives 3 and 91-100 gives
	/// 4. Level 0 and anything over 100 fall back to 1; for example, level 45 gives 2.
	/// </summary>
	public byte Distribution(ushort level)
	{
		if (level >= 1 && level <= 30)
		{
			return 1;
		}
		else if (level >= 31 && level <= 60)
		{
			return 2;
		}
		else if (level >= 61 && level <= 90)
		{
			return 3;
		}
		else if (level >= 91 && level <= 100)
		{
			return 4;
		}

		return 1;
	}

	/// <summary>
	/// Copies the myGoods values in the dictionary's enumeration order, unsorted.
	/// </summary>
	public void Refresh_MyGoodList()
	{
		myGoodList.Clear();
		myGoodList.AddRange(myGoods.Values);
	}

	#region --- Compare ---
	/// <summary>
	/// Comparison for List.Sort: with compareColor true, the higher color sorts later; with false,
	/// earlier. Equal colors compare 0, and List.Sort is unstable, so ties have no guaranteed
	/// order.
	/// </summary>
	public int Compare_MarketGoodList_Color(MarketGoods first, MarketGoods second)
	{
		EItemColor firstColor = Data.Inst.itemData[first.item.itemId].color;
		EItemColor secondColor = Data.Inst.itemData[second.item.itemId].color;

		if (firstColor > secondColor)
		{
			return compareColor ? 1 : -1;
		}
		else if (firstColor < secondColor)
		{
			return compareColor ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// Same pattern as the color comparer, on required level.
	/// </summary>
	public int Compare_MarketGoodList_Level(MarketGoods first, MarketGoods second)
	{
		int firstLevel = Data.Inst.itemData[first.item.itemId].requireLv;
		int secondLevel = Data.Inst.itemData[second.item.itemId].requireLv;

		if (firstLevel > secondLevel)
		{
			return compareLevel ? 1 : -1;
		}
		else if (firstLevel < secondLevel)
		{
			return compareLevel ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// Same pattern on listing price.
	/// </summary>
	public int Compare_MarketGoodList_Price(MarketGoods first, MarketGoods second)
	{
		uint firstPrice = first.price;
		uint secondPrice = second.price;

		if (firstPrice > secondPrice)
		{
			return comparePrice ? 1 : -1;
		}
		else if (firstPrice < secondPrice)
		{
			return comparePrice ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// With compareName true, sorts ascending with case-insensitive ordinal matching. With false,
	/// sorts descending with case-sensitive ordinal matching by swapping the arguments. So "apple"
	/// and "Apple" compare equal only in ascending mode.
	/// </summary>
	public int Compare_MyBagItemList_Name(MyBagItem first, MyBagItem second)
	{
        string firstName = Function.GetItemName(first.item.itemId, false);
        string secondName = Function.GetItemName(second.item.itemId, false);

        StringComparison compareMethod = compareName ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

		if (compareName)
			return string.Compare(firstName, secondName, compareMethod);

		return string.Compare(secondName, firstName, compareMethod);
	}

	/// <summary>
	/// Same pattern as the market level comparer, for bag items.
	/// </summary>
	public int Compare_MyBagItemList_Level(MyBagItem first, MyBagItem second)
	{
		int firstLevel = Data.Inst.itemData[first.item.itemId].requireLv;
		int secondLevel = Data.Inst.itemData[second.item.itemId].requireLv;

		if (firstLevel > secondLevel)
		{
			return compareLevel ? 1 : -1;
		}
		else if (firstLevel < secondLevel)
		{
			return compareLevel ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// Compares the kind enum values through their byte casts.
	/// </summary>
	public int Compare_MyBagItemList_Kind(MyBagItem first, MyBagItem second)
	{
		byte firstKind = (byte)Data.Inst.itemData[first.item.itemId].kind;
		byte secondKind = (byte)Data.Inst.itemData[second.item.itemId].kind;

		if (firstKind > secondKind)
		{
			return compareKind ? 1 : -1;
		}
		else if (firstKind < secondKind)
		{
			return compareKind ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// Same rules as the bag-item name comparer.
	/// </summary>
	public int Compare_MyGoodList_Name(MyGoods first, MyGoods second)
	{
        string firstName = Function.GetItemName(first.item.itemId, false);
        string secondName = Function.GetItemName(second.item.itemId, false);

        StringComparison compareMethod = compareName ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

		if (compareName)
			return string.Compare(firstName, secondName, compareMethod);

		return string.Compare(secondName, firstName, compareMethod);
	}

	/// <summary>
	/// Same pattern on required level, for own listings.
	/// </summary>
	public int Compare_MyGoodList_Level(MyGoods first, MyGoods second)
	{
		int firstLevel = Data.Inst.itemData[first.item.itemId].requireLv;
		int secondLevel = Data.Inst.itemData[second.item.itemId].requireLv;

		if (firstLevel > secondLevel)
		{
			return compareLevel ? 1 : -1;
		}
		else if (firstLevel < secondLevel)
		{
			return compareLevel ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// Same pattern on price, for own listings.
	/// </summary>
	public int Compare_MyGoodList_Price(MyGoods first, MyGoods second)
	{
		uint firstPrice = first.price;
		uint secondPrice = second.price;

		if (firstPrice > secondPrice)
		{
			return comparePrice ? 1 : -1;
		}
		else if (firstPrice < secondPrice)
		{
			return comparePrice ? -1 : 1;
		}

		return 0;
	}
	#endregion

    /// <summary>
    /// Rebuilds the sellable list for a tab. Tab 0 holds equipment and tab 1 everything else, both
    /// from the normal bags; tab 2 holds gems with a count above zero from the gem bags. Items
    /// whose limitFlag has flag 1 set are left out on every tab, and any other sellNo leaves the
    /// list empty.
    /// </summary>
    public void Refresh_MyBagItemList( byte sellNo )
	{
		myBagItemList.Clear();

        if (sellNo == 0 || sellNo == 1)
		{
			foreach (byte bagIndex in Bag.Inst.bags.Keys)
			{
				foreach (byte itemIndex in Bag.Inst.bags[bagIndex].Keys)
				{
					MyBagItem myBagItem = new MyBagItem();
					myBagItem.bagIndex = bagIndex;
					myBagItem.itemIndex = itemIndex;
					myBagItem.item = Bag.Inst.bags[bagIndex][itemIndex];

					if (Function.GetFlag(Data.Inst.itemData[myBagItem.item.itemId].limitFlag, 1) == true)
						continue;

					if (sellNo == 0)
					{
						if (!ItemUtil.IsEquip(myBagItem.item))
							continue;
					}
					else if (sellNo == 1)
					{
						if (ItemUtil.IsEquip(myBagItem.item))
							continue;
					}

					myBagItemList.Add(myBagItem);
				}
			}
		}
        else if (sellNo == 2)
		{
			foreach (EGemBag gemBagIndex in Bag.Inst.gemBags.Keys)
			{
				foreach (ushort itemIndex in Bag.Inst.gemBags[gemBagIndex].Keys)
				{
					// Gem bags store counts, so empty slots are skipped.
					if (Bag.Inst.gemBags[gemBagIndex][itemIndex] <= 0)
						continue;

					MyBagItem myBagItem = new MyBagItem();
					myBagItem.bagIndex = (byte)gemBagIndex;
					// The gem slot index is rebased by subtracting 33000 for the body gem bag and
					// 1 otherwise, then narrowed to a byte. For example, gem id 33005 in the body
					// bag gives slot 5. The choice follows the gemBagIndex being walked, so each
					// bag in the loop is rebased by its own offset.
					myBagItem.itemIndex = (gemBagIndex == EGemBag.Body) ? (byte)(itemIndex - 33000) : (byte)(itemIndex - 1);
					myBagItem.item = new ItemSaveData(itemIndex, Bag.Inst.gemBags[gemBagIndex][itemIndex], 0);

					if (Function.GetFlag(Data.Inst.itemData[myBagItem.item.itemId].limitFlag, 1) == true)
						continue;

					myBagItemList.Add(myBagItem);
				}
			}
		}
	}

	/// <summary>
	/// The list is cleared first, so a category that has not arrived yet gives an empty list. Only
	/// main 4, sub 2 is filtered further by current_Other; other categories copy every listing.
	/// </summary>
	public void Refresh_MarketGoodList( byte mainNo, byte subNo, byte distribution )
	{
		marketGoodList.Clear();

		if (!marketGoods.ContainsKey(mainNo))
			return;

		if (!marketGoods[mainNo].ContainsKey(subNo))
			return;

		if (!marketGoods[mainNo][subNo].ContainsKey(distribution))
			return;

        if ((mainNo == 4 && subNo == 2/*Other*/))
		{
			foreach (var item in marketGoods[mainNo][subNo][distribution])
			{
				if ((Data.Inst.itemData[item.Value.item.itemId].tip - 200) == Market.Inst.current_Other)
				{
					marketGoodList.Add(item.Value);
				}
			}
		}
		else
		{
			marketGoodList.AddRange(marketGoods[mainNo][subNo][distribution].Values);
		}
	}

	/// <summary>
	/// Applies the same category rules as Refresh_MarketGoodList, then keeps names that contain
	/// searchText. IndexOf(string) is culture-sensitive and case-sensitive, and an empty searchText
	/// matches every name.
	/// </summary>
	public void Search_MarketGoodList( byte mainNo, byte subNo, byte distribution, string searchText )
	{
		marketGoodList.Clear();

		if (!marketGoods.ContainsKey(mainNo))
			return;

		if (!marketGoods[mainNo].ContainsKey(subNo))
			return;

		if (!marketGoods[mainNo][subNo].ContainsKey(distribution))
			return;

		foreach (var data in marketGoods[mainNo][subNo][distribution])
		{
			ushort itemId = data.Value.item.itemId;

            if ((mainNo == 4 && subNo == 2/*Other*/))
			{
				if ((Data.Inst.itemData[itemId].tip - 200) != Market.Inst.current_Other)
				{
					continue;
				}
			}

			// Listings whose item id has no static data are skipped.
			if (Data.Inst.itemData.ContainsKey(itemId) == false)
				continue;

			string name = Function.GetItemName(itemId, false);
			int searchIndex = name.IndexOf(searchText);

			if (searchIndex < 0)
				continue;

			marketGoodList.Add(data.Value);
		}
	}

	/// <summary>
	/// Returns an empty AuctionPageData when the table is missing or the index is past its end.
	/// </summary>
	public AuctionPageData GetAuctionPageData( int index )
	{
		if (Data.Inst.auctionPageData == null)
			return new AuctionPageData();

		if (Data.Inst.auctionPageData.Length <= index)
			return new AuctionPageData();

		return Data.Inst.auctionPageData[index];
	}

	#region --- Send ---
	/// <summary>
	/// Payload: main, sub and distribution, as bytes.
	/// </summary>
	public void Send_OpenMarketGoods( int mainNo, int subNo, int distribution )
	{
        // 1.只有顯示
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)mainNo);
		ClientSocket.sendPacket.Add((byte)subNo);
		ClientSocket.sendPacket.Add((byte)distribution);
		ClientSocket.Send((byte)16, (byte)1, ClientSocket.sendPacket, true );
	}

	/// <summary>
	/// No payload.
	/// </summary>
	public void Send_GetMyGoods()
	{
        // 3.只有顯示
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Clear();
		ClientSocket.Send((byte)16, (byte)3, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Layout: item id ushort, bag index byte, item index ushort, main, sub and distribution bytes,
	/// price uint, quantity ushort.
	/// </summary>
	public void Send_AddMyGoods( int itemId, int bagIndex, int itemIndex, int mainNo, int subNo, int distribution, int price, int num )
	{
        // 5.伺服器要做確認
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((byte)bagIndex);
		ClientSocket.sendPacket.Add((ushort)itemIndex);
		ClientSocket.sendPacket.Add((byte)mainNo);
		ClientSocket.sendPacket.Add((byte)subNo);
		ClientSocket.sendPacket.Add((byte)distribution);
		ClientSocket.sendPacket.Add((uint)price);
		ClientSocket.sendPacket.Add((ushort)num);
		ClientSocket.Send((byte)16, (byte)5, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Layout: slot byte, item id uint, serial uint.
	/// </summary>
	public void Send_RemoveMyGoods( int index, int itemId, uint serialNo )
	{
        // 6.伺服器要做確認
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)index);
		ClientSocket.sendPacket.Add((uint)itemId);
		ClientSocket.sendPacket.Add((uint)serialNo);
		ClientSocket.Send((byte)16, (byte)6, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Layout: main, sub and distribution bytes, listing index and item id as ushort, serial and
	/// price as uint.
	/// </summary>
	public void Send_BuyGoods( int mainNo, int subNo, int distribution, int index, int itemId, uint serialNo, uint price )
	{
        // 7.伺服器要做確認
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add((byte)mainNo);
		ClientSocket.sendPacket.Add((byte)subNo);
		ClientSocket.sendPacket.Add((byte)distribution);
		ClientSocket.sendPacket.Add((ushort)index);
		ClientSocket.sendPacket.Add((ushort)itemId);
		ClientSocket.sendPacket.Add((uint)serialNo);
		ClientSocket.sendPacket.Add((uint)price);
		ClientSocket.Send((byte)16, (byte)7, ClientSocket.sendPacket, false);
	}

	public void Send_CloseMarket()
	{
        // 8.請求關閉拍賣場。
		ClientSocket.Send((byte)16, (byte)8, true);
	}
	#endregion

	#region --- Rec ---
	/// <summary>
	/// Type 1 is a batch for one category: its levels are created as needed, and each listing is
	/// upserted by index, so earlier entries are kept. Any other type ends the transfer; only then
	/// is marketGoodList rebuilt for the current selection and the buy view refreshed.
	/// </summary>
	public void Protocol_RecGetMarketGoods( Packet packet )
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
				{
					byte mainNo = packet.Get<byte>(0);
					byte subNo = packet.Get<byte>(0);
					byte distribution = packet.Get<byte>(0);

					if (!marketGoods.ContainsKey(mainNo))
						marketGoods.Add(mainNo, new Dictionary<byte, Dictionary<byte, Dictionary<ushort, MarketGoods>>>());

					if (!marketGoods[mainNo].ContainsKey(subNo))
						marketGoods[mainNo].Add(subNo, new Dictionary<byte, Dictionary<ushort, MarketGoods>>());

					if (!marketGoods[mainNo][subNo].ContainsKey(distribution))
						marketGoods[mainNo][subNo].Add(distribution, new Dictionary<ushort, MarketGoods>());

					byte num = packet.Get<byte>(0);

					for (int i = 0; i < num; i++)
					{
						MarketGoods marketGood = new MarketGoods();
						// Listing layout: index ushort, serial uint, seller name string, price
						// uint, then the item record.
						marketGood.index = packet.Get<ushort>(0);
						marketGood.serialNo = packet.Get<uint>(0);

						string salename = packet.Get<string>(string.Empty);
						marketGood.salename = salename;

						marketGood.price = packet.Get<uint>(0);
						marketGood.item = packet.Get<ItemSaveData>(new ItemSaveData());

						if (!marketGoods[mainNo][subNo][distribution].ContainsKey(marketGood.index))
						{
							marketGoods[mainNo][subNo][distribution].Add(marketGood.index, marketGood);
						}
						else
						{
							marketGoods[mainNo][subNo][distribution][marketGood.index] = marketGood;
						}
					}
				}
				break;
			default:
				{
					Refresh_MarketGoodList(currentMainNo, currentSubNo, currentDistribution);

					UIMarket ui = UIs.GetUI<UIMarket>();

					if (ui != null)
						ui.Update_ScollViewBuy();

					D.Log("結束傳輸");
				}
				break;
		}
	}

	/// <summary>
	/// Type 0 removes one listing and type 1 adds or replaces one. Either one rebuilds the list and
	/// refreshes the buy view only when the category is the one shown.
	/// </summary>
	public void Protocol_RecUpdateMarketGoods( Packet packet ) 
	{
		byte mainNo = 0, subNo = 0, distribution = 0;
		ushort index = 0;
		UIMarket ui = null;

		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 0:
				{
					mainNo = packet.Get<byte>(0);
					subNo = packet.Get<byte>(0);
					distribution = packet.Get<byte>(0);
					index = packet.Get<ushort>(0);

					// A removal for a category that was never loaded is ignored.
					if (!marketGoods.ContainsKey(mainNo))
						return;

					if (!marketGoods[mainNo].ContainsKey(subNo))
						return;

					if (!marketGoods[mainNo][subNo].ContainsKey(distribution))
						return;

					marketGoods[mainNo][subNo][distribution].Remove(index);

					if (currentMainNo != mainNo)
						return;

					if (currentSubNo != subNo)
						return;

					if (currentDistribution != distribution)
						return;

					Refresh_MarketGoodList(mainNo, subNo, distribution);

					ui = UIs.GetUI<UIMarket>();

					if (ui != null)
						ui.Update_ScollViewBuy();
				}
				break;
			case 1:
				{
					mainNo = packet.Get<byte>(0);
					subNo = packet.Get<byte>(0);
					distribution = packet.Get<byte>(0);
					MarketGoods marketGood = new MarketGoods();
					marketGood.index = packet.Get<ushort>(0);
					marketGood.serialNo = packet.Get<uint>(0);

					string salename = packet.Get<string>(string.Empty);
					marketGood.salename = salename;

					marketGood.price = packet.Get<uint>(0);
					marketGood.item = packet.Get<ItemSaveData>(new ItemSaveData());

					// An addition creates any missing levels, so the category exists for later
					// reads.
					if (!marketGoods.ContainsKey(mainNo))
						marketGoods.Add(mainNo, new Dictionary<byte, Dictionary<byte, Dictionary<ushort, MarketGoods>>>());

					if (!marketGoods[mainNo].ContainsKey(subNo))
						marketGoods[mainNo].Add(subNo, new Dictionary<byte, Dictionary<ushort, MarketGoods>>());

					if (!marketGoods[mainNo][subNo].ContainsKey(distribution))
						marketGoods[mainNo][subNo].Add(distribution, new Dictionary<ushort, MarketGoods>());

					if (!marketGoods[mainNo][subNo][distribution].ContainsKey(marketGood.index))
					{
						marketGoods[mainNo][subNo][distribution].Add(marketGood.index, marketGood);
					}
					else
					{
						marketGoods[mainNo][subNo][distribution][marketGood.index] = marketGood;
					}

					// As in the removal case, the list and view refresh only when the entry
					// belongs to the category now shown.
					if (currentMainNo != mainNo || currentSubNo != subNo || currentDistribution != distribution)
						return;

					Refresh_MarketGoodList(mainNo, subNo, distribution);

					ui = UIs.GetUI<UIMarket>();

					if (ui != null)
						ui.Update_ScollViewBuy();
				}
				break;
			default:
				D.Log("失敗" + type);
				break;
		}
	}

	/// <summary>
	/// Type 1 carries own listings, each with slot, serial, price, hour and item. Entries are
	/// upserted, so slots not in the packet keep their old data. The list and selling view are
	/// rebuilt after each entry, and not at all when the count is 0.
	/// </summary>
	public void Protocol_RecMyGoods( Packet packet )
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 0:
				D.Log("要求頻率太高");
				break;
			case 1:
				{
					byte num = packet.Get<byte>(0);

					for (int i = 0; i < num; i++)
					{
						byte index = packet.Get<byte>(0);
						uint serialNo = packet.Get<uint>(0);
						uint price = packet.Get<uint>(0);
						byte hour = packet.Get<byte>(0);
						ItemSaveData item = packet.Get<ItemSaveData>(new ItemSaveData());

						MyGoods myGood = new MyGoods();
						myGood.index = index;
						myGood.serialNo = serialNo;
						myGood.price = price;
						myGood.hour = hour;
						myGood.item = item;

						if (!myGoods.ContainsKey(index))
						{
							myGoods.Add(index, myGood);
						}
						else
						{
							myGoods[index] = myGood;
						}

						Refresh_MyGoodList();

						UIMarket ui = UIs.GetUI<UIMarket>();

						if (ui != null)
							ui.Update_ScollViewSelling();
					}
				}
				break;
			default:
				D.Log("失敗" + type);
				break;
		}
	}

	/// <summary>
	/// Type 0 removes a slot and rebuilds myGoodList. Type 1 upserts a slot in myGoods only, which
	/// reaches myGoodList at the next Refresh_MyGoodList. Neither type touches the UI.
	/// </summary>
	public void Protocol_RecUpdateMyGoods( Packet packet ) 
	{
		byte index = 0;
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 0:
				{
					index = packet.Get<byte>(0);
					myGoods.Remove(index);

					Refresh_MyGoodList();
				}
				break;
			case 1:
				{
					index = packet.Get<byte>(0);
					uint serialNo = packet.Get<uint>(0);
					uint price = packet.Get<uint>(0);
					byte hour = packet.Get<byte>(0);
					ItemSaveData item = packet.Get<ItemSaveData>(new ItemSaveData());

					MyGoods myGood = new MyGoods();
					myGood.index = index;
					myGood.serialNo = serialNo;
					myGood.price = price;
					myGood.hour = hour;
					myGood.item = item;

					if (!myGoods.ContainsKey(index))
					{
						myGoods.Add(index, myGood);
					}
					else
					{
						myGoods[index] = myGood;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Status 1 carries no listing data. It rebuilds myGoodList from myGoods as it stands and the
	/// bag list for currentSellNo, then refreshes the bag view.
	/// </summary>
	public void Protocol_RecAddMyGoods( Packet packet )
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
				Refresh_MyGoodList();
				Refresh_MyBagItemList( currentSellNo );

				UIMarket ui = UIs.GetUI<UIMarket>();

				if (ui != null)
				{
					ui.Update_ScollViewBag();
				}

				UIs.AddCenterMessage(Text.Get(50998));
				break;
			case 2:
				UIs.AddCenterMessage(Text.Get(917));
				break;
			default:
				UIs.AddCenterMessage(Text.Get(52240));
				break;
		}
	}

	/// <summary>
	/// Status 1 names no slot, so the rebuilt myGoodList reflects whatever myGoods holds at that
	/// moment.
	/// </summary>
	public void Protocol_RecRemoveMyGoods( Packet packet )
	{
		byte type = packet.Get<byte>(0);

		switch(type)
		{
			case 1:
				Refresh_MyGoodList();

				UIMarket ui = UIs.GetUI<UIMarket>();

				if (ui != null)
					ui.Update_ScollViewSelling();

				UIs.AddCenterMessage(Text.Get(52238));
				break;
			case 3:
				UIs.AddCenterMessage(Text.Get(915));
				break;
			// Status 4 shows no message of its own; it only runs the bag check with 1.
			case 4:
				// Caution : Ignore Error Massage.
				if (!Bag.Inst.CheckBag(1))
					return;
				break;
			default:
				UIs.AddCenterMessage(Text.Get(52239));
				break;
		}
	}

	/// <summary>
	/// Status 1 refreshes only the money display; the listing cache is not changed here.
	/// </summary>
	public void Protocol_RecBuyMarketGoods( Packet packet )
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
				UIMarket ui = UIs.GetUI<UIMarket>();

				if (ui != null)
					ui.Update_Money();

				UIs.AddCenterMessage(Text.Get(50964));
				break;
			case 2:
				UIs.AddCenterMessage(Text.Get(914));
				break;
			case 3:
				UIs.AddCenterMessage(Text.Get(915));
				break;
			case 4:
				UIs.AddCenterMessage(Text.Get(52568));
				break;
			case 5:
				UIs.AddCenterMessage(Text.Get(52569));
				break;
			default:
				D.Log("失敗" + type);
				break;
		}
	}
	#endregion
}
