/*
 * Drives the wardrobe screen, where the player browses owned cosmetic weapons and clothes, tries
 * them on a rendered model, views where an item can be obtained, and checks collection
 * achievements. Three recycled scroll views (bag pages, source buttons, achievements) each get an
 * init callback that caches widget references and an update callback that fills one cell from the
 * Item and Data singletons. TryOnSaveData holds the items currently tried on per slot and takes
 * precedence over the role's equipped items in the model, the gear widgets, the stat text and the
 * bag highlight. Nearly every user action changes tabKind or TryOnSaveData and then calls
 * UpdateUI, which rebuilds everything in a fixed order. Closing the screen clears the try-on
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWardrobe : UIController
{
    //新加的控制器
	private const byte itemPerRow = 5;
	private const byte itemPerColumn = 4;
	private const byte itemPerPage = 20;
	/// <summary>
	/// Tab buttons whose background and caption colors UpdateUI switches between the chosen and
	/// not-chosen colors.
	/// </summary>
	public ButtonController tag_Weapon;
	public ButtonController tag_Clothes;
	public ButtonController tag_ReWard;
	/// <summary>
	/// Content panels; UpdateUI shows the one that matches tabKind, and panel_Gear stays visible on
	/// every tab except Reward.
	/// </summary>
	public UIPanel panel_Bag;
	public UIPanel panel_Source;
	public UIPanel panel_Gear;
	public UIPanel panel_Reward;
	//上方信息
	public UILabel label_FightPoint;
	public UILabel label_PlayerName;
	public UILabel label_GearName;
	public UILabel label_GearAbility_Top;
	public UILabel label_GearAbility_Down;
	public UISprite sprite_Line;
	public UILabel label_ShowCashWeapon;
	public UILabel label_ShowCashClothes;
	/// <summary>
	/// Receives one line per attribute granted by completed achievements, built in UpdateReward.
	/// </summary>
	public UILabel label_GetBuff;
	public UILabel label_TotalWeapon;
	public UILabel label_TotalClothes;
	/// <summary>
	/// Shown in place of the source scroll view when the tried-on item has no source entries with a
	/// nonzero kind.
	/// </summary>
	public UILabel label_NoSource;
	public UILabel label_SourceBtn;

	//试穿区
	public UIItemController item_CashWeapon;
	public UIItemController item_CashClothes;
	public GameObject position_CashWeapon;
	public GameObject position_CashClothes;
	public UITexture showModel_Texture;
	public Transform showModel_Position;
	/// <summary>
	/// Toggles between the bag list and the source list; it is visible only while the matching slot
	/// has a try-on item.
	/// </summary>
	public ButtonController btn_GearSource;

	//背包
	private BagItem[,] bagItems;
	//成就
	private RewardSourceItem[,] rewardItem;
	//获得途径
	private CashItemSourceItem[,] sourceItem;
	public UIScrollController scrollController_ShowBag;//背包滑动控制器
	public UIScrollController scrollController_Source;//获得途径滑动
	public UIScrollController scrollController_Reward;//成就滑动
	/// <summary>
	/// Current view; every refresh method and click handler branches on it, so set it before
	/// calling UpdateUI.
	/// </summary>
	public WardrobeKind tabKind;
	//套装获得属性
	public Dictionary<EAttribute, ushort> abilityReward = new Dictionary<EAttribute, ushort>(EAttributeComparer.comparer);
	//所有试穿属性
	public Dictionary<EAttribute, ushort> abilityDetail = new Dictionary<EAttribute, ushort>(EAttributeComparer.comparer);
	//记录试穿时ITEM
	public Dictionary<EGear, ushort> TryOnSaveData = new Dictionary<EGear, ushort>(EGearComparer.comparer);

	/// <summary>
	/// Each callback pair is assigned before Initialize so the init callback can cache the widget
	/// grid that Initialize builds. The cash and collection data are then requested so later
	/// refreshes have lists to read.
	/// </summary>
	protected override void OnLoadComplete()
	{
		scrollController_ShowBag.OnInitializeEnd = ScrollController_ShowBag_OnInit;
		scrollController_ShowBag.OnItemUpdate = ScrollController_ShowBag_OnUpdate;
		scrollController_ShowBag.Initialize();
		
		scrollController_Source.OnInitializeEnd = ScrollController_Source_OnInit;
		scrollController_Source.OnItemUpdate = ScrollController_Source_OnUpdate;
		scrollController_Source.Initialize();

		scrollController_Reward.OnInitializeEnd = ScrollController_Reward_OnInit;
		scrollController_Reward.OnItemUpdate = ScrollController_Reward_OnUpdate;
		scrollController_Reward.Initialize();

		Singleton<Item>.Inst.GetCashDataAll ();
		Singleton<Item>.Inst.GetCollectData ();
	}
	//成就
	void ScrollController_Reward_OnInit(GameObject[,] items)
	{
		// Caches the title, detail and reward labels, background sprite and event trigger of each
		// achievement cell; every cell prefab needs an "Item" child with those named labels. The
		// array holds structs, so each field is written straight into its array slot.
		rewardItem = new RewardSourceItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				rewardItem[i,j].eventTrigger = items[i, j].transform.FindChild("Item").GetComponent<UIEventTrigger>();
				rewardItem[i,j].sprite_BG = items[i, j].transform.FindChild("Item").GetComponent<UISprite>();
				rewardItem[i,j].label_Title = items[i, j].transform.FindChild("Item").FindChild("Label_Title").GetComponent<UILabel>();
				rewardItem[i,j].label_Detail = items[i, j].transform.FindChild("Item").FindChild("Label_Detail").GetComponent<UILabel>();
				rewardItem[i,j].label_Reward = items[i, j].transform.FindChild("Item").FindChild("Label_Reward").GetComponent<UILabel>();
			}
		}
	}

	/// <summary>
	/// Fills one achievement cell from collectDataList[dataIndex]; returning false for out-of-range
	/// grid or data indexes tells the scroll view there is nothing to show there.
	/// </summary>
	bool ScrollController_Reward_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (lineIndex < 0 || lineIndex >= rewardItem.GetLength(0)) return false;
		if (itemIndex < 0 || itemIndex >= rewardItem.GetLength(1)) return false;
		if (Singleton<Item>.Inst.collectDataList.Count == 0) return false;
		if (Singleton<Item>.Inst.collectDataList.Count <= dataIndex) return false;
		if (dataIndex < 0) return false;

		rewardItem[lineIndex, itemIndex].label_Title.text = Text.Get(Singleton<Item>.Inst.collectDataList[dataIndex].targetTitle);
		rewardItem[lineIndex, itemIndex].label_Detail.text = Text.Get(Singleton<Item>.Inst.collectDataList[dataIndex].targetDectail);
		string reward = string.Empty;
		// Joins the reward text of every effect with a nonzero kind, adding a newline only when
		// the next effect also has a nonzero kind. For example, kinds [3, 5, 0] give "A\nB" with
		// no trailing newline.
		for (int i = 0; i < Singleton<Item>.Inst.collectDataList[dataIndex].effects.Length; i++) {
			if((byte)Singleton<Item>.Inst.collectDataList[dataIndex].effects[i].kind > 0)
			{
				reward += Function.GetAttributeText((EAttribute)(byte)Singleton<Item>.Inst.collectDataList[dataIndex].effects[i].kind, new int[]{(int)Singleton<Item>.Inst.collectDataList[dataIndex].effects[i].value});
				if(i != Singleton<Item>.Inst.collectDataList[dataIndex].effects.Length - 1)
				{
					if(Singleton<Item>.Inst.collectDataList[dataIndex].effects[i+1 > Singleton<Item>.Inst.collectDataList[dataIndex].effects.Length-1 ? Singleton<Item>.Inst.collectDataList[dataIndex].effects.Length-1 : i+1].kind > 0)
					{
						reward += "\n";
					}
				}
			}
		}
		rewardItem [lineIndex, itemIndex].label_Reward.text = reward;
		//当前已激活颜色
		switch (Singleton<Item>.Inst.collectDataList [dataIndex].kind) {
		case ECollectKind.WeaponNum:
			SetRewardColor (lineIndex, itemIndex, (Singleton<Item>.Inst.GetCashSuitCount (EGear.CashWeapon) >= Singleton<Item>.Inst.collectDataList [dataIndex].parameters [0]));
			break;
		case ECollectKind.ClothesNum:
			SetRewardColor (lineIndex, itemIndex, (Singleton<Item>.Inst.GetCashSuitCount (EGear.CashClothes) >= Singleton<Item>.Inst.collectDataList [dataIndex].parameters [0]));
			break;
		default:
			break;
		}
		return true;
	}
	//背包初始化
	void ScrollController_ShowBag_OnInit(GameObject[,] items)
	{
		// Each scroll cell becomes a whole page: the "Item" child is widget 0 and 19 clones are
		// placed under the same parent.
		bagItems = new BagItem[items.GetLength(0), items.GetLength(1)];
		int num = 0;
		string name = "Item";
		for (int i = 0; i < items.GetLength(0); i++)
		{
			// The name counter restarts for each grid row, so names are unique within a row but
			// repeat across rows.
			num = 0;
			for (int j = 0; j < items.GetLength(1); j++)
			{
				bagItems[i, j] = new BagItem();
				for (int k = 0; k < bagItems[i, j].itemWidgets.Length; k++)
				{
					if (k == 0)
					{
						bagItems[i, j].itemWidgets[k] = items[i, j].transform.FindChild("Item").GetComponent<UIItemController>();
					}
					else
					{
						GameObject itemClone = (GameObject)Instantiate(bagItems[i, j].itemWidgets[0].gameObject);
						itemClone.transform.parent = bagItems[i, j].itemWidgets[0].transform.parent;
						itemClone.transform.localScale = bagItems[i, j].itemWidgets[0].transform.localScale;
						bagItems[i, j].itemWidgets[k] = itemClone.GetComponent<UIItemController>();
					}
					bagItems[i, j].itemWidgets[k].name = name + (num++).ToString();
					// Lays widget k out at column k % 5 and row k / 5 from widget 0, in steps of
					// 74 local units. For example, k = 7 lands at column 2, row 1, offset (148,
					// -74).
					bagItems[i, j].itemWidgets[k].transform.localPosition = (bagItems[i, j].itemWidgets[0].transform.localPosition + new Vector3(74f * (k % itemPerRow), -74f * (Mathf.FloorToInt(k / itemPerRow)), 0f));
				}
			}
		}
	}
	//背包刷新
	bool ScrollController_ShowBag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		// dataIndex is a page number. A page is accepted while Count / 20 is not less than it:
		// with 45 items, pages 0 to 2 pass and page 3 returns false. The Reward and source tabs
		// skip this check.
		if (lineIndex < 0 || itemIndex < 0) return false;
		switch (tabKind)
		{
			case WardrobeKind.Weapon :
			if(Singleton<Item>.Inst.cashWeaponAll.Count / 20 < dataIndex) return false;
			break;
			case WardrobeKind.Clothes :
			if(Singleton<Item>.Inst.cashClothesAll.Count / 20 < dataIndex) return false;
			break;
		}
		for (int i = 0; i < bagItems[lineIndex, itemIndex].itemWidgets.Length; i++)
		{
			// Flat position in the owned list. For example, page 2, widget 3 gives 43.
			int itemBagIndex = dataIndex * 20 + i;
			switch (tabKind)
			{
				case WardrobeKind.Weapon :
					if (itemBagIndex < Singleton<Item>.Inst.cashWeaponAll.Count)
					{
						ItemSaveData itemSaveData = Singleton<Item>.Inst.cashWeaponAll[itemBagIndex];
						if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId) && Singleton<Item>.Inst.cashWeaponData.Length > 0)
						{
							// closet is a 1-based index into cashWeaponData: closet 3 reads
							// cashWeaponData[2]. That value goes into the ItemSaveInfo and, when
							// nonzero, sets the final flag. Entries with closet 0 or an unknown
							// itemId leave the widget as it was.
							if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet != 0)
							{
								bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, 1u, Gear.GetCompareInfo(0, itemSaveData, true), new EventDelegate(new EventDelegate.Callback(Item_OnClick)), new ItemSaveInfo((ushort)(i + dataIndex * 20), 0, Singleton<Item>.Inst.cashWeaponData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet - 1]), EGear.None, (Singleton<Item>.Inst.cashWeaponData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet - 1] != 0));
							}
						}
					}
					else
					{
						// Positions past the end of the list get an empty widget with item id 0
						// and no click callback.
						bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, (ushort)0, 1u, (ECompare)(byte)0, null, null, EGear.None, true);
					}
				break;
				case WardrobeKind.Clothes :
					if (itemBagIndex < Singleton<Item>.Inst.cashClothesAll.Count)
					{
						ItemSaveData itemSaveData = Singleton<Item>.Inst.cashClothesAll[itemBagIndex];
						// Same path as the weapon branch, but reading the clothes list and
						// cashClothesData.
						if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId) && Singleton<Item>.Inst.cashClothesData.Length > 0)
						{
							if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet != 0)
							{
								bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, 1u, Gear.GetCompareInfo(0, itemSaveData, true), new EventDelegate(new EventDelegate.Callback(Item_OnClick)), new ItemSaveInfo((ushort)(i + dataIndex * 20), 0, Singleton<Item>.Inst.cashClothesData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet - 1]), EGear.None, (Singleton<Item>.Inst.cashClothesData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet - 1] != 0));
							}
						}
					}
					else
					{
						bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, (ushort)0, 1u, (ECompare)(byte)0, null, null, EGear.None, true);
					}
				break;
			}
		}
		return true;
	}

	void ScrollController_Source_OnInit(GameObject[,] items)
	{
		// Caches the caption label, background sprite, collider and event trigger of each source
		// button cell; each needs an "Item" child with a "Label_Caption" child.
		sourceItem = new CashItemSourceItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				sourceItem[i,j].eventTrigger = items[i, j].transform.FindChild("Item").GetComponent<UIEventTrigger>();
				sourceItem[i,j].sprite_ButtonBG = items[i, j].transform.FindChild("Item").GetComponent<UISprite>();
				sourceItem[i,j].label_ButtonLable = items[i, j].transform.FindChild("Item").FindChild("Label_Caption").GetComponent<UILabel>();
				sourceItem[i,j].collider_Btn = items[i, j].transform.FindChild("Item").GetComponent<BoxCollider>();
			}
		}
	}

	bool ScrollController_Source_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (lineIndex < 0 || lineIndex >= sourceItem.GetLength(0)) return false;
		if (itemIndex < 0 || itemIndex >= sourceItem.GetLength(1)) return false;
		// At most nine source entries (dataIndex 0 to 8) are shown, whatever the item's data
		// holds.
		if (dataIndex >= 9 || dataIndex < 0) return false;
		switch(tabKind)
		{
		case WardrobeKind.Weapon:
		case WardrobeKind.Source_Weapon:
			// The Weapon list tab also comes here, so every refresh also sets the source button's
			// visibility from whether a weapon is being tried on.
			if(TryOnSaveData.ContainsKey(EGear.CashWeapon))
			{
				btn_GearSource.gameObject.SetActive(true);
				// The scroll view and the "no source" label are mutually exclusive, chosen by the
				// count of entries with a nonzero kind for the item's tip id.
				scrollController_Source.gameObject.SetActive (GetSourceDataCount (Singleton<Data>.Inst.itemData [TryOnSaveData [EGear.CashWeapon]].tip) != 0);
				label_NoSource.gameObject.SetActive (GetSourceDataCount (Singleton<Data>.Inst.itemData [TryOnSaveData [EGear.CashWeapon]].tip) == 0);
				if(GetSourceDataCount(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].tip) <= dataIndex)
					return false;
				Singleton<Source>.Inst.UpdateSourceLabel(sourceItem[lineIndex, itemIndex].label_ButtonLable, GetSourceData(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].tip, dataIndex));
				Singleton<Source>.Inst.UpdateSourceSprite(sourceItem[lineIndex, itemIndex].sprite_ButtonBG, sourceItem[lineIndex, itemIndex].collider_Btn, GetSourceData(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].tip, dataIndex));
				// Stores the WarriorSource on the trigger so SourceBtn_OnClick can cast it back
				// and open that source.
				sourceItem[lineIndex, itemIndex].eventTrigger.triggerInfo = GetSourceData(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].tip, dataIndex);
			}
			else
			{
				btn_GearSource.gameObject.SetActive(false);
			}
			break;
		case WardrobeKind.Clothes:
		case WardrobeKind.Source_Clothes:
			if(TryOnSaveData.ContainsKey(EGear.CashClothes))
			{
				btn_GearSource.gameObject.SetActive(true);
				// Mirror of the weapon branch for the clothes slot.
				scrollController_Source.gameObject.SetActive (GetSourceDataCount (Singleton<Data>.Inst.itemData [TryOnSaveData [EGear.CashClothes]].tip) != 0);
				label_NoSource.gameObject.SetActive (GetSourceDataCount (Singleton<Data>.Inst.itemData [TryOnSaveData [EGear.CashClothes]].tip) == 0);
				if(GetSourceDataCount(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].tip) <= dataIndex)
					return false;
				Singleton<Source>.Inst.UpdateSourceLabel(sourceItem[lineIndex, itemIndex].label_ButtonLable, GetSourceData(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].tip, dataIndex));
				Singleton<Source>.Inst.UpdateSourceSprite(sourceItem[lineIndex, itemIndex].sprite_ButtonBG, sourceItem[lineIndex, itemIndex].collider_Btn, GetSourceData(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].tip, dataIndex));
				sourceItem[lineIndex, itemIndex].eventTrigger.triggerInfo = GetSourceData(Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].tip, dataIndex);
			}
			else
			{
				btn_GearSource.gameObject.SetActive(false);
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// 刷新大部刷新信息
	/// </summary>
	public void UpdateUI(bool init = false, EGear kind = EGear.None)
	{
		// Full refresh. Panel visibility and tab colors come first. The achievement list is sorted
		// before UpdateReward and the reward scroll read it. Each scroll view is reset to its
		// start.
		panel_Gear.gameObject.SetActive(tabKind != WardrobeKind.Reward);
		panel_Bag.gameObject.SetActive(tabKind == WardrobeKind.Weapon || tabKind == WardrobeKind.Clothes);
		panel_Source.gameObject.SetActive(tabKind == WardrobeKind.Source_Weapon || tabKind == WardrobeKind.Source_Clothes);
		panel_Reward.gameObject.SetActive(tabKind == WardrobeKind.Reward);

		tag_Weapon.sprite_BG.color = tabKind == WardrobeKind.Weapon || tabKind == WardrobeKind.Source_Weapon ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		tag_Clothes.sprite_BG.color = tabKind == WardrobeKind.Clothes || tabKind == WardrobeKind.Source_Clothes ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		tag_ReWard.sprite_BG.color = tabKind == WardrobeKind.Reward ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;

		tag_Weapon.label_Caption.color = tabKind == WardrobeKind.Weapon || tabKind == WardrobeKind.Source_Weapon ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		tag_Clothes.label_Caption.color = tabKind == WardrobeKind.Clothes || tabKind == WardrobeKind.Source_Clothes ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		tag_ReWard.label_Caption.color = tabKind == WardrobeKind.Reward ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		//排序
		Singleton<Item>.Inst.collectDataList.Sort (SortCollectData);
		UpdateRole (init, kind);
		UpdateGear ();
		UpdateLabel ();
		UpdateReward ();

		scrollController_ShowBag.UpdateTo(0, 0);
		scrollController_Source.UpdateTo (0, 0);
		scrollController_Reward.UpdateTo(0, 0);
		// Runs after the scroll resets, since SetItemWidgets reads the icon names currently set on
		// the bag widgets.
		UpdateBag ();
	}

	/// <summary>
	/// Returns entry `source` of the first sourceData record whose id equals tipIndex, or a new
	/// default WarriorSource when no record matches. `source` must be below that record's
	/// warriorSource length.
	/// </summary>
	public SourceData.WarriorSource GetSourceData(uint tipIndex, int source)
	{
		for (int i = 0; i < Singleton<Data>.Inst.sourceData.Length; i++) {
			if(Singleton<Data>.Inst.sourceData[i].id == tipIndex)
			{
				return Singleton<Data>.Inst.sourceData[i].warriorSource[source];
			}
		}
		return new SourceData.WarriorSource ();
	}

	/// <summary>
	/// Counts the entries with a nonzero kind across every record with this id; zero when none
	/// matches. The source scroll uses this count to stop asking for cells.
	/// </summary>
	public int GetSourceDataCount(uint tipIndex)
	{
		int num = 0;
		for (int i = 0; i < Singleton<Data>.Inst.sourceData.Length; i++) {
			if(Singleton<Data>.Inst.sourceData[i].id == tipIndex)
			{
				for (int j = 0; j < Singleton<Data>.Inst.sourceData[i].warriorSource.Length; j++) {
					if((byte)Singleton<Data>.Inst.sourceData[i].warriorSource[j].kind > 0)
					{
						num++;
					}
				}
			}
		}
		return num;
	}
	//成就数据
	public void UpdateReward()
	{
		// Rebuilt from scratch on each call. Every achievement whose threshold parameters[0] is at
		// or below the owned count adds its effects per attribute. For example, two met
		// achievements each giving 10 to the same attribute store 20. Sums are cast to ushort, so
		// anything above 65535 wraps.
		abilityReward.Clear ();

		// Counts are read once and shared by both achievement kinds.
		int weapon = Singleton<Item>.Inst.GetCashSuitCount (EGear.CashWeapon);
		int clothes = Singleton<Item>.Inst.GetCashSuitCount (EGear.CashClothes);
		for (int i = 0; i < Singleton<Item>.Inst.collectDataList.Count; i++) {
			switch (Singleton<Item>.Inst.collectDataList [i].kind) {
			case ECollectKind.WeaponNum:
				if(Singleton<Item>.Inst.collectDataList [i].parameters [0] <= weapon)
				{
					for (int j = 0; j < Singleton<Item>.Inst.collectDataList [i].effects.Length; j++) {
						// Effects with kind 0 are empty slots and never create a dictionary key.
						if(Singleton<Item>.Inst.collectDataList[i].effects[j].kind == 0)
							continue;
						if(abilityReward.ContainsKey((EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind))
						{
							abilityReward[(EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind] = (ushort)(abilityReward[(EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind] + Singleton<Item>.Inst.collectDataList[i].effects[j].value);
						}
						else
						{
							abilityReward.Add((EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind, Singleton<Item>.Inst.collectDataList[i].effects[j].value);
						}
					}
				}
				break;
			case ECollectKind.ClothesNum:
				if(Singleton<Item>.Inst.collectDataList [i].parameters [0] <= clothes)
				{
					for (int j = 0; j < Singleton<Item>.Inst.collectDataList [i].effects.Length; j++) {
						if(Singleton<Item>.Inst.collectDataList[i].effects[j].kind == 0)
							continue;
						if(abilityReward.ContainsKey((EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind))
						{
							abilityReward[(EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind] = (ushort)(abilityReward[(EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind] + Singleton<Item>.Inst.collectDataList[i].effects[j].value);
						}
						else
						{
							abilityReward.Add((EAttribute)(byte)Singleton<Item>.Inst.collectDataList[i].effects[j].kind, Singleton<Item>.Inst.collectDataList[i].effects[j].value);
						}
					}
				}
				break;
			default:
				break;
			}
		}
		// One line per summed attribute, in dictionary enumeration order, each ending with a
		// newline.
		label_GetBuff.text = string.Empty;
		foreach (KeyValuePair<EAttribute, ushort> pair in abilityReward) {
			label_GetBuff.text += (Function.GetAttributeText(pair.Key, new int[]{pair.Value}) + "\n");
		}
	}
	/// <summary>
	/// TAG页刷新
	/// </summary>
	public void UpdateTag()
	{
		switch (tabKind)
		{
			case WardrobeKind.Weapon :
			break;
			case WardrobeKind.Clothes :
			break;
			case WardrobeKind.Reward :
			break;
		}
	}

	/// <summary>
	///背V包物品选中状态刷新 
	/// </summary>
	public void UpdateBag()
	{
		// Highlights the tried-on item if there is one, otherwise the equipped item if it exists
		// in itemData. Otherwise all highlights are cleared. The Reward and source tabs change
		// nothing.
		switch (tabKind)
		{
			case WardrobeKind.Weapon :
			if(TryOnSaveData.ContainsKey(EGear.CashWeapon))
			{
				SetItemWidgets(TryOnSaveData[EGear.CashWeapon]);
			}
			else if(Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Role>.Inst.roleData.cashWeapon))
			{
				SetItemWidgets(Singleton<Role>.Inst.roleData.cashWeapon);
			}
			else
			{
				SetItemWidgets(0, 1);
			}
			break;
			case WardrobeKind.Clothes :
			if(TryOnSaveData.ContainsKey(EGear.CashClothes))
			{
				SetItemWidgets(TryOnSaveData[EGear.CashClothes]);
			}
			else if(Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Role>.Inst.roleData.cashClothes))
			{
				SetItemWidgets(Singleton<Role>.Inst.roleData.cashClothes);
			}
			else
			{
				SetItemWidgets(0, 1);
			}
			break;
		}
	}
	
	/// <summary>
	/// With kind 0, turns on the choose marker of every bag widget whose icon sprite name equals
	/// the item's icon, so widgets sharing that icon all light up. Any nonzero kind clears every
	/// marker. The itemData lookup sits behind `kind == 0 &amp;&amp;`, so SetItemWidgets(0, 1)
	/// never looks up item 0.
	/// </summary>
	private void SetItemWidgets(ushort itemId, byte kind = 0)
	{
		foreach (BagItem bagItem in bagItems) {
			for (int j = 0; j < bagItem.itemWidgets.Length; j++)
			{
				if (kind == 0 && bagItem.itemWidgets [j].sprite_Icon.spriteName == Singleton<Data>.Inst.itemData [itemId].icon.ToString()) {
					bagItem.itemWidgets [j].sprite_Choose.gameObject.SetActive (true);
				} else {
					bagItem.itemWidgets [j].sprite_Choose.gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// 上方文字
	/// </summary>
	public void UpdateLabel()
	{
		// Refreshes the header: player name, fight point, equipped clothes and weapon names, and
		// owned counts. An id of 0 means nothing is equipped and shows fixed placeholder text
		// instead of an itemData lookup.
		label_PlayerName.text = Singleton<Stage>.Inst.player.appearance.name;
		label_FightPoint.text = Text.Get(101)+Singleton<Warrior>.Inst.GetWarriorFightPoint(0, false).score;
		if(Singleton<Role>.Inst.roleData.cashClothes != 0)
		{
			label_ShowCashClothes.text = Text.Get(52324) + Text.Get(Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].name);
		}
		else
		{
			label_ShowCashClothes.text = Text.Get(52324) + Text.Get(52397);
		}
		if(Singleton<Role>.Inst.roleData.cashWeapon != 0)
		{
			label_ShowCashWeapon.text = Text.Get(52325) + Text.Get(Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashWeapon].name);
		}
		else
		{
			label_ShowCashWeapon.text = Text.Get(52325) + Text.Get(52397);
		}
		label_TotalWeapon.text = Text.Get(52462)+Singleton<Item>.Inst.GetCashSuitCount(EGear.CashWeapon);
		label_TotalClothes.text = Text.Get(52461)+Singleton<Item>.Inst.GetCashSuitCount(EGear.CashClothes);
		label_GearName.text = Text.Get (52399);
		// Also rebuilds the tried-on stat text, so every UpdateLabel call refreshes both label
		// groups.
		TryOnAllAbility ();
		switch (tabKind) {
		case WardrobeKind.Weapon:
		case WardrobeKind.Clothes:
			// The source button caption shows one text on the list views and another on the source
			// views; the Reward tab leaves it unchanged.
			label_SourceBtn.text = Text.Get(320);
			break;
		case WardrobeKind.Source_Weapon :
		case WardrobeKind.Source_Clothes :
			label_SourceBtn.text = Text.Get(805);
			break;
		}
	}

	/// <summary>
	/// 试穿属性
	/// </summary>
	public void TryOnAllAbility()
	{
		// Per slot, a try-on item replaces the equipped one, and weapon effects are added before
		// clothes effects into one per-attribute total. For example, a weapon with +50 HP and
		// clothes with +30 HP give HpAdd 80. An equipped id of 0 adds nothing.
		abilityDetail.Clear ();
		
		if (TryOnSaveData.ContainsKey (EGear.CashWeapon)) {
			for (int i = 0; i < Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].effects.Length; i++) {
				abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].effects[i].kind] = (ushort)((abilityDetail.ContainsKey((EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].effects[i].kind) ? abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].effects[i].kind] : 0) + (ushort)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashWeapon]].effects[i].value);
			}
		} else if(Singleton<Role>.Inst.roleData.cashWeapon != 0)
		{
			for (int i = 0; i < Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashWeapon].effects.Length; i++) {
				abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashWeapon].effects[i].kind] = (ushort)((abilityDetail.ContainsKey((EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashWeapon].effects[i].kind) ? abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashWeapon].effects[i].kind] : 0) + (ushort)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashWeapon].effects[i].value);
			}
		}
		
		if (TryOnSaveData.ContainsKey(EGear.CashClothes)) {
			for (int i = 0; i < Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects.Length; i++) {
				if(abilityDetail.ContainsKey((EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects[i].kind))
				{
					abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects[i].kind] = (ushort)(abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects[i].kind] + (ushort)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects[i].value);
				}
				else
				{
					abilityDetail.Add((EAttribute)(byte)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects[i].kind, (ushort)Singleton<Data>.Inst.itemData[TryOnSaveData[EGear.CashClothes]].effects[i].value);
				}
			}
		} else if(Singleton<Role>.Inst.roleData.cashClothes != 0)
		{
			for (int i = 0; i < Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects.Length; i++) {
				if(abilityDetail.ContainsKey((EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects[i].kind))
				{
					abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects[i].kind] = (ushort)(abilityDetail[(EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects[i].kind] + (ushort)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects[i].value);
				}
				else
				{
					abilityDetail.Add((EAttribute)(byte)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects[i].kind, (ushort)Singleton<Data>.Inst.itemData[Singleton<Role>.Inst.roleData.cashClothes].effects[i].value);
				}
			}
		}
		string attuibuteTop = string.Empty;
		string attributeLow = string.Empty;
		// HP, physical power, magic power and defense go to the top label; the other listed
		// attributes go to the lower label. Attributes not named in the switch are left out of
		// both.
		foreach (KeyValuePair<EAttribute, ushort> pair in abilityDetail) {
			switch (pair.Key)
			{
				case EAttribute.HpAdd :
				attuibuteTop += (Text.Get(112)+pair.Value+"\n");
				break;
				case EAttribute.PhysicalPowerAdd:
				attuibuteTop += (Text.Get(113)+pair.Value+"\n");
				break;
				case EAttribute.MagicPowerAdd :
				attuibuteTop += (Text.Get(114)+pair.Value+"\n");
				break;
				case EAttribute.DefenseAdd :
				attuibuteTop +=  (Text.Get(115)+pair.Value+"\n");
				break;
				
				case EAttribute.HitRateAdd :
				attributeLow += (Text.Get(116)+pair.Value+"\n");
				break;
				case EAttribute.DodgeRateAdd :
				attributeLow += (Text.Get(117)+pair.Value+"\n");
				break;
				case EAttribute.BlockRateAdd :
				attributeLow +=  (Text.Get(118)+pair.Value+"\n");
				break;
				case EAttribute.AntiBlockRateAdd :
				attributeLow +=  (Text.Get(119)+pair.Value+"\n");
				break;
			    
				case EAttribute.BlockValueAdd :
				attributeLow +=  (Text.Get(123)+pair.Value+"\n");
				break;
				case EAttribute.CriticalRateAdd :
				attributeLow +=  (Text.Get(120)+pair.Value+"\n");
				break;
				case EAttribute.AntiCriticalRateAdd :
				attributeLow +=  (Text.Get(121)+pair.Value+"\n");
				break;
				case EAttribute.CriticalValueAdd :
				attributeLow +=  (Text.Get(122)+pair.Value+"\n");
				break;
			
				case EAttribute.MoveAccelerateAdd :
				attributeLow +=  (Text.Get(555)+pair.Value+"\n");
				break;
				case EAttribute.CastAccelerateAdd :
				attributeLow +=  (Text.Get(556)+pair.Value+"\n");
				break;
				case EAttribute.CastDelayAccelerateAdd :
				attributeLow +=  (Text.Get(557)+pair.Value+"\n");
				break;
				case EAttribute.CureAdd :
				attributeLow +=  (Text.Get(558)+pair.Value+"\n");
				break;
				case EAttribute.CureRateAdd :
				attributeLow +=  (Text.Get(559)+pair.Value+"\n");
				break;
			
				case EAttribute.PVPPowerAdd :
				attributeLow +=  (Text.Get(560)+pair.Value+"\n");
				break;
				case EAttribute.PVPDefenseAdd :
				attributeLow +=  (Text.Get(561)+pair.Value+"\n");
				break;
				case EAttribute.GeneralPowerAdd :
				attributeLow +=  (Text.Get(562)+pair.Value+"\n");
				break;
				case EAttribute.GeneralDefenseAdd :
				attributeLow +=  (Text.Get(563)+pair.Value+"\n");
				break;
				case EAttribute.StealHp:
				attributeLow +=  (Text.Get(50734)+pair.Value+"\n");
				break;
			}
		}

		// With no listed attribute, the divider is hidden and the top label shows a fixed
		// placeholder text.
		sprite_Line.gameObject.SetActive (attuibuteTop != string.Empty || attributeLow != string.Empty);

		if (attuibuteTop == string.Empty && attributeLow == string.Empty) {
			label_GearAbility_Top.text = Text.Get (52464);
			label_GearAbility_Down.text = string.Empty;
		} else {
			label_GearAbility_Top.text = attuibuteTop;
			label_GearAbility_Down.text = attributeLow;
		}
	}
	
	/// <summary>
	/// 时装刷新
	/// </summary>
	public void UpdateGear()
	{
		
		// A tried-on weapon gets TryOn_OnClick, an equipped one gets Gear_OnClick, and with
		// neither the widget is filled as empty with no callback. The loop recovers the item's
		// index in the owned list, and the click handlers read it back as bagIndex. If several
		// entries share the id, the last one fills the widget.
		if (TryOnSaveData.ContainsKey (EGear.CashWeapon)) {
			item_CashWeapon.gameObject.SetActive(true);
			for (int i = 0; i < Singleton<Item>.Inst.cashWeaponAll.Count; ++i) {
				ItemSaveData itemSaveData = Singleton<Item>.Inst.cashWeaponAll [i];
				if (itemSaveData.itemId == TryOnSaveData [EGear.CashWeapon] )
					item_CashWeapon.UpdateWidget (false, TryOnSaveData [EGear.CashWeapon], 1u, (ECompare)(byte)0, new EventDelegate (new EventDelegate.Callback (TryOn_OnClick)), new ItemSaveInfo ((ushort)i, (byte)EGear.CashWeapon, 1), EGear.None, true);
			}
		} else if(Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Role>.Inst.roleData.cashWeapon)) {
			item_CashWeapon.gameObject.SetActive(true);
			for (int i = 0; i < Singleton<Item>.Inst.cashWeaponAll.Count; ++i) {
				if (Singleton<Item>.Inst.cashWeaponAll [i].itemId == Singleton<Role>.Inst.roleData.cashWeapon)
					item_CashWeapon.UpdateWidget (false, Singleton<Role>.Inst.roleData.cashWeapon, 1u, (ECompare)0, new EventDelegate (new EventDelegate.Callback (Gear_OnClick)), new ItemSaveInfo ((ushort)i, (byte)EGear.CashWeapon, 1), EGear.None, true);
			}
		} else {
			item_CashWeapon.UpdateWidget(false, 0, 1u, (ECompare)(byte)0, null, null, EGear.None, true);
		}
		// Same choice for the clothes slot, using cashClothesAll.
		if (TryOnSaveData.ContainsKey (EGear.CashClothes)) {
			item_CashClothes.gameObject.SetActive(true);
			for (int i = 0; i < Singleton<Item>.Inst.cashClothesAll.Count; ++i) {
				if (Singleton<Item>.Inst.cashClothesAll [i].itemId == TryOnSaveData [EGear.CashClothes] )
					item_CashClothes.UpdateWidget (false, TryOnSaveData [EGear.CashClothes], 1u, (ECompare)(byte)0, new EventDelegate (new EventDelegate.Callback (TryOn_OnClick)), new ItemSaveInfo ((ushort)i, (byte)EGear.CashClothes, 1), EGear.None, true);
			}
		} else if(Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Role>.Inst.roleData.cashClothes)) {
			item_CashClothes.gameObject.SetActive(true);
			for (int i = 0; i < Singleton<Item>.Inst.cashClothesAll.Count; ++i) {
				if (Singleton<Item>.Inst.cashClothesAll [i].itemId == Singleton<Role>.Inst.roleData.cashClothes)
					item_CashClothes.UpdateWidget (false, Singleton<Role>.Inst.roleData.cashClothes, 1u, (ECompare)0, new EventDelegate (new EventDelegate.Callback (Gear_OnClick)), new ItemSaveInfo ((ushort)i, (byte)EGear.CashClothes, 1), EGear.None, true);
			}
		} else {
			item_CashClothes.UpdateWidget(false, 0, 1u, (ECompare)(byte)0, null, null, EGear.None, true);
		}
	}
	/// <summary>
	/// 角色模型刷新
	/// </summary>
	public void UpdateRole(bool init, EGear kind)
	{
		// With init, the slot named by kind is dropped from the try-on set before the model is
		// rebuilt, so that slot falls back to the equipped item. Without init, the try-on
		// appearance is built only when some slot is tried on. Otherwise the role's stored
		// appearance data is used as is.
		if (init) {
			switch (kind) {
			case EGear.CashWeapon :
				if(TryOnSaveData.ContainsKey (EGear.CashWeapon))
					TryOnSaveData.Remove (EGear.CashWeapon);
				break;
			case EGear.CashClothes :
				if(TryOnSaveData.ContainsKey (EGear.CashClothes))
					TryOnSaveData.Remove (EGear.CashClothes);
				break;
			}
			// Each slot uses its try-on id when present and the equipped id otherwise; the other
			// appearance fields come from the role.
			ushort clothes = TryOnSaveData.ContainsKey (EGear.CashClothes) ? TryOnSaveData [EGear.CashClothes] : Singleton<Role>.Inst.roleData.cashClothes;
			ushort weapon = TryOnSaveData.ContainsKey (EGear.CashWeapon) ? TryOnSaveData [EGear.CashWeapon] : Singleton<Role>.Inst.roleData.cashWeapon;
			Appearance appear = new Appearance (Singleton<Role>.Inst.appearanceData.hairStyle, Singleton<Role>.Inst.appearanceData.hairColor, clothes, Singleton<Role>.Inst.appearanceData.weaponId, weapon, (byte)Singleton<Role>.Inst.appearanceData.gender, (byte)Singleton<Role>.Inst.appearanceData.career, Singleton<Role>.Inst.appearanceData.enhanceLevel);
			CoroutineMgr.StartCoroutineEx (RenderTextureManager.ShowModel (0, showModel_Position, appear, showModel_Texture));
		} else {
			if(TryOnSaveData.ContainsKey (EGear.CashClothes) || TryOnSaveData.ContainsKey (EGear.CashWeapon))
			{
				ushort clothes = TryOnSaveData.ContainsKey (EGear.CashClothes) ? TryOnSaveData [EGear.CashClothes] : Singleton<Role>.Inst.roleData.cashClothes;
				ushort weapon = TryOnSaveData.ContainsKey (EGear.CashWeapon) ? TryOnSaveData [EGear.CashWeapon] : Singleton<Role>.Inst.roleData.cashWeapon;
				Appearance appear = new Appearance (Singleton<Role>.Inst.appearanceData.hairStyle, Singleton<Role>.Inst.appearanceData.hairColor, clothes, Singleton<Role>.Inst.appearanceData.weaponId, weapon, (byte)Singleton<Role>.Inst.appearanceData.gender, (byte)Singleton<Role>.Inst.appearanceData.career, Singleton<Role>.Inst.appearanceData.enhanceLevel);
				CoroutineMgr.StartCoroutineEx (RenderTextureManager.ShowModel (0, showModel_Position, appear, showModel_Texture));
			} else {
				Appearance appear = new Appearance (0, Singleton<Role>.Inst.appearanceData);
				CoroutineMgr.StartCoroutineEx (RenderTextureManager.ShowModel (0, showModel_Position, appear, showModel_Texture));
			}
		}
	}
	/// <summary>
	/// 试穿刷新
	/// </summary>
	public void TryOnUpdateRole(ushort itemId, EGear kind)
	{
		// Ignores ids missing from itemData. Otherwise it records the id for the slot, replacing
		// any earlier one, renders the model, and calls UpdateUI. Because the try-on set is then
		// non-empty, UpdateUI's UpdateRole renders the same appearance again. A kind other than
		// weapon or clothes changes no slot but still renders and refreshes.
		if (Singleton<Data>.Inst.itemData.ContainsKey(itemId)) {
			switch (kind) {
			case EGear.CashWeapon :
				if(TryOnSaveData.ContainsKey (EGear.CashWeapon))
				{
					TryOnSaveData.Remove (EGear.CashWeapon);
					TryOnSaveData.Add (EGear.CashWeapon, itemId);
				}
				else
				{
					TryOnSaveData.Add (EGear.CashWeapon, itemId);
				}
				break;
			case EGear.CashClothes :
				if(TryOnSaveData.ContainsKey (EGear.CashClothes))
				{
					TryOnSaveData.Remove (EGear.CashClothes);
					TryOnSaveData.Add (EGear.CashClothes, itemId);
				}
				else
				{
					TryOnSaveData.Add (EGear.CashClothes, itemId);
				}
				break;
			}
			ushort clothes = TryOnSaveData.ContainsKey (EGear.CashClothes) ? TryOnSaveData [EGear.CashClothes] : Singleton<Role>.Inst.roleData.cashClothes;
			ushort weapon = TryOnSaveData.ContainsKey (EGear.CashWeapon) ? TryOnSaveData [EGear.CashWeapon] : Singleton<Role>.Inst.roleData.cashWeapon;
			Appearance appear = new Appearance (Singleton<Role>.Inst.appearanceData.hairStyle, Singleton<Role>.Inst.appearanceData.hairColor, clothes, Singleton<Role>.Inst.appearanceData.weaponId, weapon, (byte)Singleton<Role>.Inst.appearanceData.gender, (byte)Singleton<Role>.Inst.appearanceData.career, Singleton<Role>.Inst.appearanceData.enhanceLevel);
			CoroutineMgr.StartCoroutineEx (RenderTextureManager.ShowModel (0, showModel_Position, appear, showModel_Texture));

			UpdateUI();

		}
	}

	/// <summary>
	/// true gives the completed look: the chosen background and text colors and the darker of the
	/// two orange reward colors listed first.
	/// </summary>
	public void SetRewardColor(int lineIndex, int itemIndex, bool kind)
	{
		rewardItem[lineIndex, itemIndex].sprite_BG.color = kind ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		rewardItem[lineIndex, itemIndex].label_Title.color = kind ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
		rewardItem[lineIndex, itemIndex].label_Detail.color = kind ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
		rewardItem[lineIndex, itemIndex].label_Reward.color = kind ? Consts.Unity_Color_DarkOrange : Consts.Unity_Color_DarkerOrange;
	}


	/// <summary>
	/// Every opening starts on the Clothes tab with the source button hidden, and refreshes before
	/// the base open logic runs.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		tabKind = WardrobeKind.Clothes;
		btn_GearSource.gameObject.SetActive (false);
		UpdateUI ();
		base.OnOpenUI(callByPrevius, paramList);
	}

	/// <summary>
	/// Opens the item hint for a clicked bag widget. The item is looked up by bagIndex in the list
	/// of the current tab. An item equipped in either slot offers OffEquip. Otherwise a zero
	/// stackCount offers TryOn, or ReMoveTryOn when that id is already tried on in either slot, and
	/// a nonzero stackCount offers OnEquip.
	/// </summary>
	public void Item_OnClick()
	{
		// Clicks with no current trigger, no trigger info, or info of another type are ignored.
		if (UIEventTrigger.current == null) {
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null) {
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo)) {
			return;
		}
		ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
		ItemSaveData itemSaveData = new ItemSaveData ();
		switch (tabKind) {
		case WardrobeKind.Weapon :
			itemSaveData = Singleton<Item>.Inst.cashWeaponAll [itemSaveInfo.bagIndex];
			break;
		case WardrobeKind.Clothes :
			itemSaveData = Singleton<Item>.Inst.cashClothesAll [itemSaveInfo.bagIndex];
			break;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey (itemSaveData.itemId))
			return;
		EHintFunc func = EHintFunc.None;
		// The equipped check comes first, so an equipped item is never offered TryOn even when its
		// stackCount is 0.
		if (Singleton<Role>.Inst.roleData.cashWeapon == itemSaveData.itemId || Singleton<Role>.Inst.roleData.cashClothes == itemSaveData.itemId) {
			func = EHintFunc.OffEquip;
		} else if(itemSaveInfo.stackCount == 0){
			func = EHintFunc.TryOn;
			if(TryOnSaveData.ContainsKey (EGear.CashWeapon) && TryOnSaveData[EGear.CashWeapon] == itemSaveData.itemId)
			{
				func = EHintFunc.ReMoveTryOn;
			}
			if(TryOnSaveData.ContainsKey (EGear.CashClothes) && TryOnSaveData[EGear.CashClothes] == itemSaveData.itemId)
			{
				func = EHintFunc.ReMoveTryOn;
			}
		} else {
			func = EHintFunc.OnEquip;
		}
		UIs.OpenPushUI<UIItemHint> (new Dictionary<string, object>(){
			{
				"itemSaveData",
				itemSaveData
			},
			{
				"gearKind",
				ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId])
			},
			{
				"hintFunc",
				func
			},
			{
				"hintFrom",
				EHintFrom.Wardrobe
			}
		});
	}

	/// <summary>
	/// Handler for the equipped-item widgets set up in UpdateGear. It casts the info's itemIndex to
	/// EGear to choose the list for bagIndex and always offers OffEquip; unlike Item_OnClick it
	/// passes no hintFrom.
	/// </summary>
	public void Gear_OnClick()
	{
		if (UIEventTrigger.current == null) {
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null) {
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo)) {
			return;
		}
		ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
		ItemSaveData itemSaveData = new ItemSaveData ();
		// Values other than CashWeapon or CashClothes leave itemSaveData as newly constructed, and
		// the itemData check decides whether the hint still opens.
		switch ((EGear)(byte)itemSaveInfo.itemIndex) {
		case EGear.CashWeapon :
			itemSaveData = Singleton<Item>.Inst.cashWeaponAll [itemSaveInfo.bagIndex];
			break;
		case EGear.CashClothes :
			itemSaveData = Singleton<Item>.Inst.cashClothesAll [itemSaveInfo.bagIndex];
			break;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey (itemSaveData.itemId))
			return;
		EHintFunc func = EHintFunc.None;
		func = EHintFunc.OffEquip;
		
		UIs.OpenPushUI<UIItemHint> (new Dictionary<string, object> () {
			{
				"itemSaveData",
				itemSaveData
			},
			{
				"gearKind",
				ItemUtil.GearKind (Singleton<Data>.Inst.itemData [itemSaveData.itemId])
			},
			{
				"hintFunc",
				func
			}
		});
	}

	/// <summary>
	/// Handler for the tried-on widgets. It resolves the item the same way as Gear_OnClick and
	/// always offers ReMoveTryOn.
	/// </summary>
	public void TryOn_OnClick()
	{
		if (UIEventTrigger.current == null) {
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null) {
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo)) {
			return;
		}
		ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
		ItemSaveData itemSaveData = new ItemSaveData ();
		switch ((EGear)(byte)itemSaveInfo.itemIndex) {
		case EGear.CashWeapon :
			itemSaveData = Singleton<Item>.Inst.cashWeaponAll [itemSaveInfo.bagIndex];
			break;
		case EGear.CashClothes :
			itemSaveData = Singleton<Item>.Inst.cashClothesAll [itemSaveInfo.bagIndex];
			break;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey (itemSaveData.itemId))
			return;
		EHintFunc func = EHintFunc.None;
		func = EHintFunc.ReMoveTryOn;
		
		UIs.OpenPushUI<UIItemHint> (new Dictionary<string, object> () {
			{
				"itemSaveData",
				itemSaveData
			},
			{
				"gearKind",
				ItemUtil.GearKind (Singleton<Data>.Inst.itemData [itemSaveData.itemId])
			},
			{
				"hintFunc",
				func
			}
		});
	}

	/// <summary>
	/// Flips between each list view and its source view. The Reward tab is left as it is but still
	/// refreshed.
	/// </summary>
	public void GearSource_OnClick()
	{
		switch (tabKind) {
		case WardrobeKind.Weapon :
			tabKind = WardrobeKind.Source_Weapon;
			break;
		case WardrobeKind.Clothes :
			tabKind = WardrobeKind.Source_Clothes;
			break;
		case WardrobeKind.Source_Weapon :
			tabKind = WardrobeKind.Weapon;
			break;
		case WardrobeKind.Source_Clothes :
			tabKind = WardrobeKind.Clothes;
			break;
		}
		UpdateUI ();
	}

	/// <summary>
	/// Opens the source stored on the clicked button's trigger by ScrollController_Source_OnUpdate.
	/// </summary>
	public void SourceBtn_OnClick()
	{
		SourceData.WarriorSource obj = (SourceData.WarriorSource)UIEventTrigger.current.triggerInfo;
		Singleton<Source>.Inst.GoSourceUI (obj);
	}

	/// <summary>
	/// Acts only when that slot is tried on. It also leaves a source view for its list view, since
	/// the source list is driven by the tried-on item.
	/// </summary>
	public void ReMoveTryOn(EGear kind)
	{
		if (TryOnSaveData.ContainsKey (kind)) {
			TryOnSaveData.Remove(kind);
			switch (tabKind) {
			case WardrobeKind.Source_Clothes :
				tabKind = WardrobeKind.Clothes;
				break;
			case WardrobeKind.Source_Weapon :
				tabKind = WardrobeKind.Weapon;
				break;
			}
			UpdateUI ();
		}
	}
	/// <summary>
	/// Clearing the try-on set here means the next opening shows only equipped items.
	/// </summary>
	protected override bool OnCloseUI(object[] paramList)
	{
		TryOnSaveData.Clear ();
		return base.OnCloseUI(paramList);
	}
	public void Close_OnClick()
	{
		UIs.CloseUI<UIWardrobe>();
	}

	/// <summary>
	/// Tab buttons only set tabKind; UpdateUI does all the visible work.
	/// </summary>
	public void CashWeapon_OnClick()
	{
		tabKind = WardrobeKind.Weapon;
		UpdateUI ();
	}

	public void CashClothes_OnClick()
	{
		tabKind = WardrobeKind.Clothes;
		UpdateUI ();
	}

	public void Reward_OnClick()
	{
		tabKind = WardrobeKind.Reward;
		UpdateUI ();
	}

	//成就排序规则
//	1：完成的排在前面
//	2：未完成摆在最后
//	3：完成的内容按成就ID的数字顺序排
//	4：未完成的内容按成就ID的数字顺序排
	int SortCollectData(CollectData x, CollectData y)
	{
		// Completed achievements sort before incomplete ones, and each group is in ascending Id
		// order. Equal completion and equal Id compare as 0, so the order stays consistent for
		// List.Sort.
		bool isRx = Singleton<Item>.Inst.CashSuitRewardDone (x.Id);
		bool isRy = Singleton<Item>.Inst.CashSuitRewardDone (y.Id);
		if (isRx && !isRy)
			return -1;
		else if (!isRx && isRy)
			return 1;
		else
		{
			if(x.Id < y.Id)
				return -1;
			else if(x.Id > y.Id)
				return 1;
			else
				return 0;
		}
	}

	//背包项
	private class BagItem
	{
		/// <summary>
		/// One bag page of widgets, cloned in ScrollController_ShowBag_OnInit. Its length of 20
		/// matches itemPerPage and the literal 20 in the bag page arithmetic.
		/// </summary>
		public UIItemController[] itemWidgets = new UIItemController[20];
	}
	//获得途径来源
	struct CashItemSourceItem
	{
		/// <summary>
		/// Widget references for one source button, filled once in ScrollController_Source_OnInit.
		/// </summary>
		public UIEventTrigger eventTrigger;
		public UISprite sprite_ButtonBG;
		public UILabel label_ButtonLable;
		public BoxCollider collider_Btn;
	}
	//成就结构
	struct RewardSourceItem
	{
		/// <summary>
		/// Widget references for one achievement cell, filled once in
		/// ScrollController_Reward_OnInit.
		/// </summary>
		public UIEventTrigger eventTrigger;
		public UILabel label_Title;
		public UILabel label_Detail;
		public UILabel label_Reward;
		public UISprite sprite_BG;
	}

	/// <summary>
	/// Weapon and Clothes show the bag. Source_Weapon and Source_Clothes show where the tried-on
	/// item is obtained, under the same tab highlight. Reward shows only the achievement panel.
	/// </summary>
	public enum WardrobeKind
	{
		Weapon,
		Clothes,
		Reward,
		Source_Weapon,
		Source_Clothes
	}
}
