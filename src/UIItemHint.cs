/*
 * Shows an item tooltip and the actions and upgrade panels that go with it. OnOpenUI copies the
 * open parameters from a string-keyed dictionary into fields. UpdateUI then picks the item to show
 * from a reward, a bag slot, a gem bag slot or an equipped piece, finds an equipped item to
 * compare it with, and redraws every section. Each sub-panel is visible only while its have* flag
 * is set: an open handler sets the flag and calls UpdateUI, and a close handler clears it and
 * calls UpdateUI again. While any flag is set, the action buttons and the compare panel stay
 * hidden. Most action handlers send a request through Item, Bag or ClientSocket and then close the
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIItemHint : UIController
{
	/// <summary>
	/// Number of action button slots. label_subFuncs and event_subFuncs are both sized 8, and
	/// UpdateFunction hides exactly 8 labels, so these three must change together.
	/// </summary>
	private const int Num_FuncNum = 8;

	/// <summary>
	/// Tooltip background height with no detail lines. UpdateHint and UpdateCompareHint start from
	/// the same literal 190 and add one line height for each detail line.
	/// </summary>
	private const int Base_Height = 190;

	/// <summary>
	/// Upper limit on the main tooltip background height. The same literal 570 clamps the height in
	/// UpdateHint; the compare tooltip has no such limit.
	/// </summary>
	private const int HintHeightMax = 570;

	/// <summary>
	/// Slot i of this array and slot i of event_subFuncs form one button. UpdateFunction fills them
	/// from index 0 upward, in the order it reads the keys of subFuncs.
	/// </summary>
	public UILabel[] label_subFuncs = new UILabel[8];

	public UIEventTrigger[] event_subFuncs = new UIEventTrigger[8];

	/// <summary>
	/// Maps each button caption to its click handler. It is rebuilt on every UpdateFunction pass.
	/// Because the key is the caption text, two actions that share a caption cannot both be added
	/// in one pass; the second Add would throw.
	/// </summary>
	private Dictionary<string, EventDelegate> subFuncs = new Dictionary<string, EventDelegate>();

	/// <summary>
	/// Item id that IdentifyReverse_OnClick consumes and UpdateIdentify counts. Both write it as
	/// the literal 31119.
	/// </summary>
	private const ushort Identify2_ID = 31119;

	/// <summary>
	/// Item id counted in UpdateIdentify and consumed by Element_OnClick. Both write it as the
	/// literal 31013.
	/// </summary>
	private const ushort Element_ID = 31013;

	/// <summary>
	/// Item id consumed by Effect_OnClick for the first special effect row (isReverse 0). It
	/// appears as the literal 31014.
	/// </summary>
	private const ushort Effect1_ID = 31014;

	/// <summary>
	/// Item id consumed by Effect_OnClick for the second special effect row (isReverse 1). It
	/// appears as the literal 31120.
	/// </summary>
	private const ushort Effect2_ID = 31120;

	/// <summary>
	/// Index that means no choice. SetEvolutionChangeValueChoose is called with -1, and since no
	/// button index equals -1, every highlight is switched off.
	/// </summary>
	private const int CloseAllSelect = -1;

	/// <summary>
	/// Ids of the four evolution tables. OnOpenUI loads them once per open with the literals 61,
	/// 62, 63 and 64, which match these four constants.
	/// </summary>
	private const ushort evolution_Fixed = 61;

	private const ushort evolution_12Star = 62;

	private const ushort mosaic_Fixed = 63;

	private const ushort mosaic_12Star = 64;

	/// <summary>
	/// Root of the main tooltip. UpdateHint hides it first and shows it again only when there is
	/// something to draw.
	/// </summary>
	public UIPanel panel_Hint;

	public UIPanel panel_Compare;

	public UIPanel panel_GemLvUp;

	public UIPanel panel_MakeSuit;

	/// <summary>
	/// Action button area. It is active only while no sub-panel flag is set (see HaveSubFunc).
	/// </summary>
	public UIPanel panel_Func;

	public UIPanel panel_Identify;

	public UIPanel panel_GemDismantle;

	public UIPanel panel_EvolutionLvUp;

	public UIPanel panel_EvolutionTransform;

	public UIPanel panel_EvolutionChangeValue;

	/// <summary>
	/// Widgets of the main tooltip. UpdateFunction places the action buttons relative to
	/// hint.sprite_BG, so the size of this tooltip sets the button positions.
	/// </summary>
	public HintController hint;

	/// <summary>
	/// Widgets of the equipped-item tooltip drawn next to the main one. They are filled only by
	/// UpdateCompareHint.
	/// </summary>
	public HintController compareHint;

	/// <summary>
	/// Bag slot of the main item. It is also the source slot in bag-side requests such as sell,
	/// delete, mail, equip and use.
	/// </summary>
	private byte bagIndex;

	private byte itemIndex;

	/// <summary>
	/// Warrior whose gear, gems and levels are read and sent. In UseItems_OnClick, index 0 reads
	/// the role's gearLvDown instead of a warrior's.
	/// </summary>
	private ushort warriorIndex;

	/// <summary>
	/// Gear slot of the shown item. When it is nonzero, UpdateUI compares against the warrior's
	/// gear in this slot. The four cash kinds send cash-equip requests instead of normal equip
	/// requests.
	/// </summary>
	private EGear gearKind;

	/// <summary>
	/// Gem slot kind. When it is nonzero and gearKind is zero, UpdateUI compares against this
	/// equipped gem. gemKind - 10, masked to a byte, is the slot type sent in gem requests.
	/// </summary>
	private EGem gemKind;

	/// <summary>
	/// Mosaic slot number, counted from 1; 0 means no slot. Code reads mosaicEffects[mosaicKind -
	/// 1], so mosaicKind 2 reads array element 1.
	/// </summary>
	private EMosaic mosaicKind;

	/// <summary>
	/// Item id of the host item that carries the mosaic. Mosaic_Bag_Gear requests use it as the
	/// target in place of the main item.
	/// </summary>
	private ushort mosaic_ItemId;

	/// <summary>
	/// Bag position of the host item. UpdateUI reads the mosaic in that slot when hintFrom is
	/// Mosaic_Bag_Bag.
	/// </summary>
	private byte mosaic_BagIndex;

	private byte mosaic_ItemIndex;

	/// <summary>
	/// Gem bag kind and gem id. They locate the main item in the gem bag when both the reward
	/// lookup and the bag slot lookup fail.
	/// </summary>
	private EGemBag gemBagKind;

	private ushort gemId;

	private ushort gemIndex;

	/// <summary>
	/// Set of flags for the actions the caller allows. UpdateFunction tests each one with
	/// GUtil.Have before adding its button.
	/// </summary>
	private EHintFunc hintFunc;

	/// <summary>
	/// Where the tooltip was opened from. It decides which request variant each action sends, and
	/// whether comparison and gear level come from the local warrior or from gearPosLv.
	/// </summary>
	private EHintFrom hintFrom;

	/// <summary>
	/// Item being shown and acted on. UpdateUI and ReFreshMainItemSaveData resolve it again, and
	/// UpdateGemLvUp(item, index) replaces it.
	/// </summary>
	private ItemSaveData mainItemSaveData;

	/// <summary>
	/// Equipped item to compare with. It is default when there is nothing to compare, and
	/// UpdateCompareHint then keeps the compare panel hidden.
	/// </summary>
	private ItemSaveData compareItemSaveData;

	/// <summary>
	/// Reward passed in by the caller. Kind None means no reward was given.
	/// </summary>
	private RewardData rewardData;

	/// <summary>
	/// Gear slot level used in place of a local lookup when hintFrom is OtherPlayer.
	/// </summary>
	private ushort gearPosLv;

	/// <summary>
	/// When true, UpdateHint draws the item icon with UpdateWidgetForSkill instead of the normal
	/// item widget.
	/// </summary>
	private bool isSkill;

	/// <summary>
	/// Score pair filled by Gear.GetCompareInfo in UpdateHint. DrawText_CompareInfo reads it right
	/// after, so it holds the values of the last UpdateHint.
	/// </summary>
	private GearInfo gearInfo = default(GearInfo);

	private bool haveGemLvUp;

	private bool haveMakeSuit;

	private bool haveIdentify;

	/// <summary>
	/// Chooses the caption of the gem upgrade panel. UpdateGemLvUp(item, index) sets it to true
	/// unless the gem's lvPicture is 3010.
	/// </summary>
	private bool initGemLvUp;

	private bool haveGemDismantle;

	private bool haveEvolutionLvUp;

	private bool haveEvolutionTransform;

	private bool haveEvolutionChangeValue;

	/// <summary>
	/// Local position of the item icon when the item has no mosaic slots. position_HaveMosaic is 15
	/// units higher to make room for the slot row.
	/// </summary>
	private readonly Vector3 position_Original = new Vector3(61f, -112f, 0f);

	private readonly Vector3 position_HaveMosaic = new Vector3(61f, -97f, 0f);

	private bool haveMosaicLvUp;

	private bool haveMosaicTransform;

	public UILabel label_LevelUpCaption;

	public UISprite sprite_IdentifyElement;

	public UILabel label_DismantleGem_Detail_Title;

	public UILabel label_DismantleGem_Detail_GetGem;

	public UILabel label_DismantleGem_Detail_GetUpgradeProps;

	public UILabel label_DismantleGem_Note_Title;

	public UILabel label_DismantleGem_Note_NeedCash;

	public UILabel label_DismantleGem_Detail_GetGemNum;

	public UILabel label_DismantleGem_Detail_GetUpgradePropsNum;

	/// <summary>
	/// Dismantle yield and cost of the current main item. UpdateUI fills it and UpdateDismantleGem
	/// and DismantleGemBtn_OnClick read it.
	/// </summary>
	private DismantleGemData tempDismantleGemData;

	/// <summary>
	/// Quantity chosen in the sell count box. It is stored before the optional confirmation so that
	/// Handle_SellItem can still read it from the dialog callback.
	/// </summary>
	private ushort sellCount;

	public UILabel lable_Money;

	public UILabel lable_Gem;

	public UILabel lable_Special;

	public UILabel lable_Effect1;

	public UILabel lable_Effect2;

	public UILabel lable_SpecialName;

	public UILabel lable_GemName;

	/// <summary>
	/// Lock flags of identify rows 1 and 2. A locked row cannot reroll its element and makes an
	/// effect reroll cost 50 cash.
	/// </summary>
	private bool identifyLock;

	private bool identifyLock2;

	public UILabel label_IdentifyCost;

	public UIToggle toggle_Lock1;

	public UILabel label_ElementItemNum;

	public UISprite sprite_ElementIcon;

	public UILabel label_EffectItemNum;

	public UISprite sprite_EffectIcon;

	public UILabel label_ElementItemNum_Normal;

	public UISprite sprite_ElementIcon_Normal;

	public UILabel label_EffectItemNum_Assign;

	public UISprite sprite_EffectIcon_Assign;

	public ButtonController sprite_Element2;

	public ButtonController sprite_Effect2;

	public ButtonController sprite_Identify2;

	public UIToggle toggle_Lock2;

	public UILabel label_Title1;

	public UILabel label_Title2;

	public UILabel label_Evolution_Default;

	public UILabel label_Evolution_Item;

	public UILabel label_Evolution_Money;

	public UILabel label_Evolution_ItemNum;

	public UILabel label_Evolution_Rate;

	public UILabel label_Evolution_Title;

	public UILabel label_Evolution_MoneyKind;

	public UILabel label_Evolution_Note_Top;

	public UILabel label_Evolution_Note_Bottom;

	public UILabel label_Evolution_Title_ChooesStone;

	public UILabel label_Evolution_Btn;

	public UISprite[] sprite_Star;

	public UILabel label_EvolutionTransform_DefaultTransform;

	public UILabel label_EvolutionTransform_Num;

	public UILabel label_EvolutionTransform_ItemName;

	public UILabel label_EvolutionTransform_TitleNote;

	public UILabel label_EvolutionTransform_Title;

	public UILabel label_EvolutionTransform_DownNote;

	public UILabel label_EvolutionChangeValue_Num;

	public UILabel label_EvolutionChangeValue_ItemName;

	public UILabel label_EvolutionChangeValue_NeedItemName;

	public ButtonController[] btn_EvolutionChangeValue;

	public UISprite sprite_ChooesEvolutionLvUpStone;

	public ButtonController evolutionLvUpStone_Normal;

	public ButtonController evolutionLvUpStone_Fixed;

	public ButtonController evolutionLvUpStone_12Star;

	/// <summary>
	/// Stat chosen in the value-change panel. 0 means none. 1 to 3 select randomEffects and
	/// randomValues at index - 1, and 4 selects growValue.
	/// </summary>
	private int EvolutionChangeValue_ChooseIndex;

	/// <summary>
	/// Stone chosen for evolution or mosaic upgrade: 0 normal, 1 fixed, 2 twelve-star. These match
	/// the button indexes OnOpenUI assigns.
	/// </summary>
	private uint EvolutionLvUpChooesStoneIndex;

	/// <summary>
	/// The four evolution tables. Each one is indexed by the item's current evolutionLv to get the
	/// stone id, count, money and rate for the next step.
	/// </summary>
	private ItemEvolutionData itemEvolutionData_12Star;

	private ItemEvolutionData itemEvolutionData_Fixed;

	private ItemEvolutionData itemEvolutionData_12Star_Mosaic;

	private ItemEvolutionData itemEvolutionData_Fixed_Mosaic;

	/// <summary>
	/// Opens this window for the reward behind the UIEventTrigger that fired. It returns without
	/// doing anything when there is no current trigger, no triggerInfo, or triggerInfo is not a
	/// RewardData.
	/// </summary>
	public static void OpenRewardHint()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is RewardData))
		{
			return;
		}
		RewardData rewardData = (RewardData)UIEventTrigger.current.triggerInfo;
		// Both extra skill kinds add an "isSkill" entry. OnOpenUI only checks that the key exists,
		// so its value does not matter.
		switch (rewardData.kind)
		{
		case EReward.ExtraSkillWithNum:
		case EReward.ExtraSkillWithLv:
		{
			object[] paramList2 = new object[1]
			{
				new Dictionary<string, object>
				{
					{
						"rewardData",
						rewardData
					},
					{
						"isSkill",
						true
					}
				}
			};
			UIs.OpenUI<UIItemHint>(paramList2);
			break;
		}
		default:
		{
			// Other reward kinds pass only the reward. isSkill therefore starts false, though
			// UpdateUI may still set it for an extra skill.
			object[] paramList = new object[1]
			{
				new Dictionary<string, object>
				{
					{
						"rewardData",
						rewardData
					}
				}
			};
			UIs.OpenUI<UIItemHint>(paramList);
			break;
		}
		}
	}

	/// <summary>
	/// Copies the caller's parameters into fields, resets all sub-panel state, loads the evolution
	/// tables and redraws. Each value is unboxed to one fixed type (byte, ushort, uint or a
	/// struct), so a caller must box it as that exact type or the unbox throws.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		// With an empty paramList the dictionary is null. The position and kind fields then keep
		// their values from the previous open.
		Dictionary<string, object> dictionary = ((paramList.Length > 0) ? ((Dictionary<string, object>)paramList[0]) : null);
		if (dictionary != null)
		{
			bagIndex = (dictionary.ContainsKey("bagIndex") ? ((byte)dictionary["bagIndex"]) : ((byte)0));
			itemIndex = (dictionary.ContainsKey("itemIndex") ? ((byte)dictionary["itemIndex"]) : ((byte)0));
			warriorIndex = (dictionary.ContainsKey("warriorIndex") ? ((ushort)dictionary["warriorIndex"]) : ((ushort)0));
			gemBagKind = (EGemBag)(dictionary.ContainsKey("gemBagKind") ? ((byte)dictionary["gemBagKind"]) : 0);
			gemId = (dictionary.ContainsKey("gemId") ? ((ushort)dictionary["gemId"]) : ((ushort)0));
			gemIndex = (dictionary.ContainsKey("gemIndex") ? ((ushort)dictionary["gemIndex"]) : ((ushort)0));
			gearKind = (EGear)(dictionary.ContainsKey("gearKind") ? ((byte)dictionary["gearKind"]) : 0);
			gemKind = (EGem)(dictionary.ContainsKey("gemKind") ? ((byte)dictionary["gemKind"]) : 0);
			hintFunc = (EHintFunc)(dictionary.ContainsKey("hintFunc") ? ((uint)dictionary["hintFunc"]) : 0u);
			hintFrom = (EHintFrom)(dictionary.ContainsKey("hintFrom") ? ((byte)dictionary["hintFrom"]) : 0);
			mainItemSaveData = (dictionary.ContainsKey("itemSaveData") ? ((ItemSaveData)dictionary["itemSaveData"]) : default(ItemSaveData));
			// A missing key defaults to reward kind None, which makes UpdateUI skip the reward
			// path.
			rewardData = (dictionary.ContainsKey("rewardData") ? ((RewardData)dictionary["rewardData"]) : new RewardData(EReward.None));
			gearPosLv = (dictionary.ContainsKey("gearLv") ? ((ushort)dictionary["gearLv"]) : ((ushort)0));
			// Only the presence of the key counts, so a false value still turns skill mode on.
			isSkill = dictionary.ContainsKey("isSkill");
			mosaic_BagIndex = (dictionary.ContainsKey("mosaicBagIndex") ? ((byte)dictionary["mosaicBagIndex"]) : ((byte)0));
			mosaic_ItemIndex = (dictionary.ContainsKey("mosaicItemIndex") ? ((byte)dictionary["mosaicItemIndex"]) : ((byte)0));
			mosaic_ItemId = (dictionary.ContainsKey("mosaicItemId") ? ((ushort)dictionary["mosaicItemId"]) : ((ushort)0));
			mosaicKind = (EMosaic)(dictionary.ContainsKey("mosaicKind") ? ((byte)dictionary["mosaicKind"]) : 0);
		}
		base.OnOpenUI(callByPrevius, paramList);
		// Each open starts at the plain tooltip, with every sub-panel closed.
		haveGemLvUp = false;
		haveMakeSuit = false;
		haveIdentify = false;
		initGemLvUp = false;
		haveGemDismantle = false;
		haveEvolutionLvUp = false;
		haveEvolutionTransform = false;
		haveEvolutionChangeValue = false;
		haveMosaicLvUp = false;
		haveMosaicTransform = false;
		// Table ids 62, 61, 64 and 63 match the evolution_12Star, evolution_Fixed, mosaic_12Star
		// and mosaic_Fixed constants.
		itemEvolutionData_12Star = Singleton<Hint>.Inst.GetItemEvolutionData(62);
		itemEvolutionData_Fixed = Singleton<Hint>.Inst.GetItemEvolutionData(61);
		itemEvolutionData_12Star_Mosaic = Singleton<Hint>.Inst.GetItemEvolutionData(64);
		itemEvolutionData_Fixed_Mosaic = Singleton<Hint>.Inst.GetItemEvolutionData(63);
		EvolutionChangeValue_ChooseIndex = 0;
		EvolutionLvUpChooesStoneIndex = 0u;
		// These button indexes match the values of EvolutionLvUpChooesStoneIndex tested in
		// UpdateEvolutionLvUp and DoEvolutionLvUp.
		evolutionLvUpStone_Normal.index = 0u;
		evolutionLvUpStone_Fixed.index = 1u;
		evolutionLvUpStone_12Star.index = 2u;
		UpdateUI();
	}

	/// <summary>
	/// Resolves the main and compare items, then redraws every section. Each source for the main
	/// item is tried only when the one before it gave an id missing from itemData: reward, bag
	/// slot, gem bag slot, and last the compare item.
	/// </summary>
	public void UpdateUI()
	{
		// The reward is used only when no item was passed and the reward kind is not None. For an
		// extra skill, the skill id is mapped to a composite item id and isSkill is forced on.
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) && rewardData.kind != 0)
		{
			if (ItemUtil.IsExtraSkill(rewardData))
			{
				// stackCount is cast to ushort here, so only the low 16 bits of a larger reward
				// count are kept.
				mainItemSaveData = new ItemSaveData(Singleton<Item>.Inst.GetCompositeSkillId(rewardData.skillId), (ushort)rewardData.stackCount, 0);
				isSkill = true;
			}
			else
			{
				mainItemSaveData = new ItemSaveData(rewardData.itemId, (ushort)rewardData.stackCount, 0);
			}
		}
		// Falls back to the bag slot.
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			mainItemSaveData = Singleton<Bag>.Inst.GetBagItem(bagIndex, itemIndex);
		}
		// Falls back to the gem bag.
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			mainItemSaveData = Singleton<Bag>.Inst.GetGemBagItem(gemBagKind, gemId);
		}
		compareItemSaveData = default(ItemSaveData);
		// gearKind takes precedence over gemKind. Only one of the two decides the compare item.
		if (gearKind != 0)
		{
			compareItemSaveData = Gear.GetWarriorGear(warriorIndex, gearKind);
		}
		else if (gemKind != 0)
		{
			compareItemSaveData = Gear.GetWarriorGem(warriorIndex, gemKind);
		}
		// For mosaic sources, the compare item becomes the mosaic currently set in slot mosaicKind
		// of the host item. The host is the bag item at mosaic_BagIndex/mosaic_ItemIndex for
		// Mosaic_Bag_Bag, and the warrior gear for Mosaic_Gear_Bag.
		if (hintFrom == EHintFrom.Mosaic_Bag_Bag || hintFrom == EHintFrom.Mosaic_Gear_Bag)
		{
			if (hintFrom == EHintFrom.Mosaic_Bag_Bag)
			{
				if (mosaicKind != 0)
				{
					MosaicEffect[] mosaicEffects = Singleton<Bag>.Inst.GetBagItem(mosaic_BagIndex, mosaic_ItemIndex).mosaicEffects;
					int num = (byte)mosaicKind - 1;
					MosaicEffect[] mosaicEffects2 = Singleton<Bag>.Inst.GetBagItem(mosaic_BagIndex, mosaic_ItemIndex).mosaicEffects;
					int num2 = (byte)mosaicKind - 1;
					// The mosaic is rebuilt as a one-count item, with the slot's mosaic level as
					// the third constructor argument.
					compareItemSaveData = new ItemSaveData(mosaicEffects[num].mosaicId, 1, mosaicEffects2[num2].mosaicLv);
				}
				else
				{
					compareItemSaveData = default(ItemSaveData);
				}
			}
			else if (mosaicKind != 0)
			{
				// This reads the gear fetched by gearKind just above, so the gear lookup must stay
				// before this block.
				MosaicEffect[] mosaicEffects3 = compareItemSaveData.mosaicEffects;
				int num3 = (byte)mosaicKind - 1;
				MosaicEffect[] mosaicEffects4 = compareItemSaveData.mosaicEffects;
				int num4 = (byte)mosaicKind - 1;
				compareItemSaveData = new ItemSaveData(mosaicEffects3[num3].mosaicId, 1, mosaicEffects4[num4].mosaicLv);
			}
			else
			{
				compareItemSaveData = default(ItemSaveData);
			}
		}
		// No own item was found, so the equipped item is shown as the main item and nothing is
		// compared.
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			mainItemSaveData = compareItemSaveData;
			compareItemSaveData = default(ItemSaveData);
		}
		// A currency reward has no item, and nothing to dismantle.
		tempDismantleGemData = Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) ? Singleton<Hint>.Inst.GetDismantleGemData(mainItemSaveData.itemId) : default(DismantleGemData);
		// UpdateHint must run before UpdateFunction, because UpdateFunction places the buttons
		// from the background height and position that UpdateHint sets.
		UpdateHint();
		UpdateFunction();
		UpdateCompareHint();
		UpdateGemLvUp();
		UpdateMakeSuit();
		UpdateIdentify();
		UpdateDismantleGem();
		UpdateEvolutionLvUp();
		UpdateEvolutionTransform();
		UpdateEvolutionChangeValue();
	}

	/// <summary>
	/// Draws the equipped-item tooltip. The panel is hidden first, and shown only when the compare
	/// item exists, the origin is one of the four listed, and no sub-panel is open.
	/// </summary>
	private void UpdateCompareHint()
	{
		((Component)(object)panel_Compare).gameObject.SetActive(false);
		if (!Singleton<Data>.Inst.itemData.ContainsKey(compareItemSaveData.itemId))
		{
			return;
		}
		if (!GUtil.In<EHintFrom>(hintFrom, EHintFrom.Mosaic_Bag_Bag, EHintFrom.Mosaic_Gear_Bag, EHintFrom.Bag, EHintFrom.Auction))
		{
			return;
		}
		if (HaveSubFunc())
		{
			return;
		}
		((Component)(object)panel_Compare).gameObject.SetActive(true);
		// The compare widget is drawn with ECompare.None, so it never shows an upgrade or
		// downgrade arrow.
		compareHint.item.UpdateWidget(emptyHideBG: false, compareItemSaveData, ECompare.None);
		compareHint.label_Direction.text = Singleton<Hint>.Inst.Get_DirectionText(compareItemSaveData, true, warriorIndex);
		// All stars are hidden first. They are shown again below only for items that can evolve or
		// are mosaics.
		for (int i = 0; i < compareHint.sprite_Stars.Length; i++)
		{
			SetEvolutionHintStar(compareHint.sprite_Stars[i], Consts.Unity_Color_DarkerGeay, false);
		}
		HintInfo hintInfo = default(HintInfo);
		hintInfo.source = string.Empty;
		hintInfo.width = compareHint.label_Detail.width;
		hintInfo.size = compareHint.label_Detail.fontSize;
		hintInfo.lineCount = 0;
		// For OtherPlayer the level passed in by the caller is used, because the local warrior
		// data does not describe the other player.
		ushort warriorGearLv = ((hintFrom != EHintFrom.OtherPlayer) ? Gear.GetWarriorGearLv(warriorIndex, gearKind) : gearPosLv);
		hintInfo = Singleton<Hint>.Inst.Get_DetailText(hintInfo, compareItemSaveData, warriorIndex, warriorGearLv);
		compareHint.label_Detail.text = hintInfo.source;
		// Background height is the base plus one line height per detail line, with no upper limit.
		// Example: 3 lines, fontSize 20, spacingY 4 gives 190 + 3 × 24 = 262.
		int num = 190 + hintInfo.lineCount * (compareHint.label_Detail.fontSize + compareHint.label_Detail.spacingY);
		((UIWidget)compareHint.sprite_BG).height = num;
		((UIWidget)compareHint.sprite_BG).ResizeCollider();
		// The y position is 358 - (640 - height) / 2 using integer division. Example: height 262
		// gives 358 - 189 = 169, and height 190 gives 358 - 225 = 133.
		Vector3 localPosition = ((Component)compareHint.sprite_BG).transform.localPosition;
		((Component)compareHint.sprite_BG).transform.localPosition = new Vector3(localPosition.x, 358 - (640 - num) / 2, 0f);
		// Star j is lit when j <= evolutionLv - 1. Example: evolutionLv 3 lights stars 0, 1 and 2
		// and leaves the rest grey. Level 0 lights none.
		if (ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[compareItemSaveData.itemId]) || ItemUtil.IsMosaic(Singleton<Data>.Inst.itemData[compareItemSaveData.itemId]))
		{
			for (int j = 0; j < compareHint.sprite_Stars.Length; j++)
			{
				if (compareItemSaveData.evolutionLv != 0 && compareItemSaveData.evolutionLv - 1 >= j)
				{
					SetEvolutionHintStar(compareHint.sprite_Stars[j], Consts.Unity_Color_White, true);
				}
				else
				{
					SetEvolutionHintStar(compareHint.sprite_Stars[j], Consts.Unity_Color_DarkerGeay, true);
				}
			}
		}
		// When the item can take mosaics, the icon moves up and every slot is shown with its own
		// colour. The equip marker is hidden for a slot whose kind is nonzero but holds no mosaic.
		if (ItemUtil.IsCanMosaic(Singleton<Data>.Inst.itemData[compareItemSaveData.itemId]))
		{
			compareHint.item.transform.localPosition = position_HaveMosaic;
			for (int k = 0; k < compareHint.sprite_Mosaic.Length; k++)
			{
				((Component)compareHint.sprite_Mosaic[k]).gameObject.SetActive(true);
				((Component)compareHint.sprite_MosaicEquip[k]).gameObject.SetActive(true);
				((UIWidget)compareHint.sprite_Mosaic[k]).color = Singleton<Hint>.Inst.GetMosaicColor(compareItemSaveData.itemId, (byte)k);
				if (Singleton<Data>.Inst.itemData[compareItemSaveData.itemId].mosaicKind[k] != 0)
				{
					compareHint.sprite_MosaicEquip[k].spriteName = "login_icon03";
					if (compareItemSaveData.mosaicEffects[k].mosaicId == 0)
					{
						((Component)compareHint.sprite_MosaicEquip[k]).gameObject.SetActive(false);
					}
					else
					{
						((Component)compareHint.sprite_MosaicEquip[k]).gameObject.SetActive(true);
					}
				}
				else
				{
					((Component)compareHint.sprite_MosaicEquip[k]).gameObject.SetActive(true);
					compareHint.sprite_MosaicEquip[k].spriteName = "42013";
				}
			}
			// This return skips the reset below, which applies only to items without mosaic slots.
			return;
		}
		compareHint.item.transform.localPosition = position_Original;
		for (int l = 0; l < hint.sprite_Mosaic.Length; l++)
		{
			((Component)compareHint.sprite_Mosaic[l]).gameObject.SetActive(false);
			((Component)compareHint.sprite_MosaicEquip[l]).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Draws the main tooltip. The comparison widgets start hidden and only DrawText_CompareInfo
	/// turns them on again. Stars start hidden and are turned on only for items that can evolve or
	/// are mosaics.
	/// </summary>
	private void UpdateHint()
	{
		((Component)(object)panel_Hint).gameObject.SetActive(false);
		((Component)(object)hint.label_FightPointCaption).gameObject.SetActive(false);
		((Component)(object)hint.sprite_Line).gameObject.SetActive(false);
		((Component)(object)hint.sprite_CompareInfo).gameObject.SetActive(false);
		((Component)(object)hint.label_CompareInfo).gameObject.SetActive(false);
		for (int i = 0; i < hint.sprite_Stars.Length; i++)
		{
			SetEvolutionHintStar(hint.sprite_Stars[i], Consts.Unity_Color_DarkerGeay, false);
		}
		HintInfo hintInfo = default(HintInfo);
		hintInfo.source = string.Empty;
		hintInfo.width = hint.label_Detail.width;
		hintInfo.size = hint.label_Detail.fontSize;
		hintInfo.lineCount = 0;
		// An item-type reward whose id is unknown leaves the panel hidden. The method then returns
		// before it resizes the background.
		if (GUtil.In<EReward>(rewardData.kind, EReward.None, EReward.Item, EReward.ClientItem, EReward.ExtraSkillWithNum, EReward.ExtraSkillWithLv) && !Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		((Component)(object)panel_Hint).gameObject.SetActive(true);
		// Item rewards, extra skills and plain items take this branch. Every other reward kind is
		// explained through Get_DetailText.
		if (GUtil.In<EReward>(rewardData.kind, EReward.None, EReward.Item, EReward.ClientItem, EReward.ExtraSkillWithNum, EReward.ExtraSkillWithLv))
		{
			ECompare compare = ECompare.None;
			ushort warriorGearLv = ((hintFrom != EHintFrom.OtherPlayer) ? Gear.GetWarriorGearLv(warriorIndex, gearKind) : gearPosLv);
			hintInfo = Singleton<Hint>.Inst.Get_DetailText(hintInfo, mainItemSaveData, warriorIndex, warriorGearLv, hintFrom);
			// Comparison runs only for the local player. Otherwise compare stays None and
			// DrawText_CompareInfo adds no lines.
			if (hintFrom != EHintFrom.OtherPlayer)
			{
				compare = Gear.GetCompareInfo(warriorIndex, mainItemSaveData, out gearInfo);
			}
			if (!isSkill)
			{
				hint.item.UpdateWidget(emptyHideBG: false, mainItemSaveData, compare);
			}
			else
			{
				hint.item.UpdateWidgetForSkill(mainItemSaveData);
			}
			if (hintFrom != EHintFrom.OtherPlayer)
			{
				hint.label_Direction.text = Singleton<Hint>.Inst.Get_DirectionText(mainItemSaveData, false, warriorIndex);
			}
			else
			{
				hint.label_Direction.text = Singleton<Hint>.Inst.Get_DirectionText(mainItemSaveData, false, 0, EHintFrom.OtherPlayer);
			}
			// The detail text is set before DrawText_CompareInfo runs. The lines it adds therefore
			// only grow the background and do not change the text.
			hint.label_Detail.text = hintInfo.source;
			hintInfo = DrawText_CompareInfo(hintInfo, mainItemSaveData, compare);
			// Draws the mosaic slots in the same way as UpdateCompareHint, but for the main item.
			if (ItemUtil.IsCanMosaic(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]))
			{
				hint.item.transform.localPosition = position_HaveMosaic;
				for (int j = 0; j < hint.sprite_Mosaic.Length; j++)
				{
					((Component)hint.sprite_Mosaic[j]).gameObject.SetActive(true);
					((Component)hint.sprite_MosaicEquip[j]).gameObject.SetActive(true);
					((UIWidget)hint.sprite_Mosaic[j]).color = Singleton<Hint>.Inst.GetMosaicColor(mainItemSaveData.itemId, (byte)j);
					if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].mosaicKind[j] != 0)
					{
						hint.sprite_MosaicEquip[j].spriteName = "login_icon03";
						if (mainItemSaveData.mosaicEffects[j].mosaicId == 0)
						{
							((Component)hint.sprite_MosaicEquip[j]).gameObject.SetActive(false);
						}
						else
						{
							((Component)hint.sprite_MosaicEquip[j]).gameObject.SetActive(true);
						}
					}
					else
					{
						((Component)hint.sprite_MosaicEquip[j]).gameObject.SetActive(true);
						hint.sprite_MosaicEquip[j].spriteName = "42013";
					}
				}
			}
			else
			{
				hint.item.transform.localPosition = position_Original;
				for (int k = 0; k < hint.sprite_Mosaic.Length; k++)
				{
					((Component)hint.sprite_Mosaic[k]).gameObject.SetActive(false);
					((Component)hint.sprite_MosaicEquip[k]).gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Non-item rewards never have mosaic slots, so the icon goes back to its original
			// position and the slots are hidden.
			hintInfo = Get_DetailText(hintInfo, rewardData);
			hint.item.UpdateWidget(emptyHideBG: false, rewardData);
			hint.label_Direction.text = Singleton<Hint>.Inst.Get_DirectionText(rewardData);
			hint.label_Detail.text = hintInfo.source;
			hint.item.transform.localPosition = position_Original;
			for (int l = 0; l < hint.sprite_Mosaic.Length; l++)
			{
				((Component)hint.sprite_Mosaic[l]).gameObject.SetActive(false);
				((Component)hint.sprite_MosaicEquip[l]).gameObject.SetActive(false);
			}
		}
		// Same height rule as the compare tooltip, but clamped to 570. Example: fontSize 24,
		// spacingY 6 and 15 lines gives 190 + 450 = 640, which is clamped to 570.
		int num = 190 + hintInfo.lineCount * (hint.label_Detail.fontSize + hint.label_Detail.spacingY);
		((UIWidget)hint.sprite_BG).height = ((num > 570) ? 570 : num);
		((UIWidget)hint.sprite_BG).ResizeCollider();
		// The position uses the clamped height. Example: height 570 gives 358 - (640 - 570) / 2 =
		// 323.
		Vector3 localPosition = ((Component)hint.sprite_BG).transform.localPosition;
		((Component)hint.sprite_BG).transform.localPosition = new Vector3(localPosition.x, 358 - (640 - ((UIWidget)hint.sprite_BG).height) / 2, 0f);
		// A currency reward has no item, and no stars.
		if (Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) && (ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]) || ItemUtil.IsMosaic(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId])))
		{
			for (int m = 0; m < hint.sprite_Stars.Length; m++)
			{
				if (mainItemSaveData.evolutionLv != 0 && mainItemSaveData.evolutionLv - 1 >= m)
				{
					SetEvolutionHintStar(hint.sprite_Stars[m], Consts.Unity_Color_White, true);
				}
				else
				{
					SetEvolutionHintStar(hint.sprite_Stars[m], Consts.Unity_Color_DarkerGeay, true);
				}
			}
		}
	}

	/// <summary>
	/// Adds a score-change row under the detail text and returns hintInfo with a larger lineCount.
	/// It adds two lines for Upgrade or Degrade and none for any other value.
	/// </summary>
	public HintInfo DrawText_CompareInfo(HintInfo hintInfo, ItemSaveData itemSaveData, ECompare compare = ECompare.None)
	{
		if (GUtil.In<ECompare>(compare, ECompare.Degrade, ECompare.Upgrade))
		{
			// The first line is counted before the y offsets are computed, which leaves a gap line
			// for the separator.
			hintInfo.lineCount++;
			// Offsets are 175 or 185 plus lineCount × (fontSize + 0.5), truncated to int and
			// negated. Example: lineCount 4 and fontSize 20 put the line at y -257 and the caption
			// row at -267.
			int num = (int)(175f + (float)hintInfo.lineCount * ((float)hint.label_Detail.fontSize + 0.5f));
			Vector3 localPosition = ((Component)hint.sprite_Line).transform.localPosition;
			((Component)hint.sprite_Line).transform.localPosition = new Vector3(localPosition.x, -num, 0f);
			int num2 = (int)(185f + (float)hintInfo.lineCount * ((float)hint.label_Detail.fontSize + 0.5f));
			Vector3 localPosition2 = ((Component)hint.label_FightPointCaption).transform.localPosition;
			((Component)hint.label_FightPointCaption).transform.localPosition = new Vector3(localPosition2.x, -num2, 0f);
			Vector3 localPosition3 = ((Component)hint.sprite_CompareInfo).transform.localPosition;
			((Component)hint.sprite_CompareInfo).transform.localPosition = new Vector3(localPosition3.x, -num2, 0f);
			Vector3 localPosition4 = ((Component)hint.label_CompareInfo).transform.localPosition;
			((Component)hint.label_CompareInfo).transform.localPosition = new Vector3(localPosition4.x, -num2, 0f);
			switch (compare)
			{
			// Upgrade shows an unrotated green arrow with new minus current score, and Degrade
			// turns the arrow 180 degrees and shows current minus new in red. Each case subtracts
			// the smaller score from the larger one in its own case.
			case ECompare.Upgrade:
				hint.sprite_CompareInfo.spriteName = "status_pack1";
				((Component)hint.sprite_CompareInfo).transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				((UIWidget)hint.sprite_CompareInfo).color = Text.green;
				hint.label_CompareInfo.text = (gearInfo.newScore - gearInfo.currentScore).ToString();
				((UIWidget)hint.label_CompareInfo).color = Text.green;
				// This second increment counts the caption row itself, so the caller's height
				// covers both added lines.
				hintInfo.lineCount++;
				break;
			case ECompare.Degrade:
				hint.sprite_CompareInfo.spriteName = "status_pack1";
				((Component)hint.sprite_CompareInfo).transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
				((UIWidget)hint.sprite_CompareInfo).color = Text.red;
				hint.label_CompareInfo.text = (gearInfo.currentScore - gearInfo.newScore).ToString();
				((UIWidget)hint.label_CompareInfo).color = Text.red;
				hintInfo.lineCount++;
				break;
			}
			((Component)hint.label_FightPointCaption).gameObject.SetActive(true);
			((Component)hint.sprite_Line).gameObject.SetActive(true);
			((Component)hint.sprite_CompareInfo).gameObject.SetActive(true);
			((Component)hint.label_CompareInfo).gameObject.SetActive(true);
		}
		return hintInfo;
	}

	/// <summary>
	/// Wraps the shared explanation renderer for non-item rewards. It returns the updated source
	/// text and line count.
	/// </summary>
	public HintInfo Get_DetailText(HintInfo hintInfo, RewardData rewardData)
	{
		hintInfo = Singleton<Hint>.Inst.DrawText_Explanation(hintInfo, rewardData);
		return hintInfo;
	}

	/// <summary>
	/// Rebuilds the action buttons for the main item. Each button appears when its hintFunc flag is
	/// set and the item passes that action's checks. Labels are reused by index, so every label is
	/// hidden and subFuncs is cleared before the new list is built.
	/// </summary>
	private void UpdateFunction()
	{
		((Component)(object)panel_Func).gameObject.SetActive(!HaveSubFunc());
		subFuncs.Clear();
		for (int i = 0; i < 8; i++)
		{
			((Component)(object)label_subFuncs[i]).gameObject.SetActive(false);
		}
		// Buttons stay empty while a sub-panel is open or the main item is unknown.
		if (!((Component)(object)panel_Func).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		ItemData itemData = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId];
		// Sell adds both delete and sell. Each one is left out when its limitFlag bit is set (bit
		// 3 for delete, bit 4 for sell); bit 2 hides mail and bit 1 hides auction.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.Sell))
		{
			if (!Function.GetFlag(itemData.limitFlag, 3))
			{
				subFuncs.Add(Text.Get(159u), new EventDelegate(Delete_OnClick));
			}
			if (!Function.GetFlag(itemData.limitFlag, 4))
			{
				subFuncs.Add(Text.Get(155u), new EventDelegate(Sell_OnClick));
			}
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.MailItem) && !Function.GetFlag(itemData.limitFlag, 2))
		{
			subFuncs.Add(Text.Get(248u), new EventDelegate(Mail_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.Auction) && !Function.GetFlag(itemData.limitFlag, 1))
		{
			subFuncs.Add(Text.Get(156u), new EventDelegate(Auction_OnClick));
		}
		// Use needs a usable item kind, and the warrior must be allowed to use the item and meet
		// its level requirement.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.UseItem) && GUtil.In<EItem>(itemData.kind, EItem.Tonic, EItem.Key, EItem.Expand, EItem.LuckyBag, EItem.WarriorTonic, EItem.AllCanUseTonic, EItem.WarriorStatusConvert, EItem.SoulTonic) && ItemUtil.WarriorCanUse(mainItemSaveData, warriorIndex) && ItemUtil.WarriorRequireLv(mainItemSaveData, warriorIndex))
		{
			// Use-many needs at least 2 in the stack. For Tonic items it also needs the first
			// effect kind to be neither 1 nor 4, the two kinds that UseItems checks against energy
			// and bag limits.
			if (mainItemSaveData.stackCount >= 2 && (GUtil.In(itemData.kind, EItem.Key, EItem.LuckyBag, EItem.WarriorTonic, EItem.AllCanUseTonic, EItem.SoulTonic) || (GUtil.In(itemData.kind, EItem.Tonic) && !GUtil.In<ushort>(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind, 1, 4))))
			{
				subFuncs.Add(Text.Get(158u), new EventDelegate(UseItems_OnClick));
			}
			subFuncs.Add(Text.Get(157u), new EventDelegate(UseItem_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.LuckyBagView) && ItemUtil.IsLuckyBag(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(202u), new EventDelegate(LuckyBagView_OnClick));
		}
		// Gem upgrade needs gemId in gemData and a next gem id that exists in itemData, so a gem
		// at its last level gets no button.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.GemLevelUp) && ItemUtil.IsGem(mainItemSaveData) && Singleton<Data>.Inst.gemData.ContainsKey(gemId) && Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Data>.Inst.gemData[gemId].nextId))
		{
			subFuncs.Add(Text.Get(263u), new EventDelegate(GemLevelUp_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.OffGem) && ItemUtil.IsGem(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(174u), new EventDelegate(OffGem_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.EquipGem) && ItemUtil.IsGem(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(251u), new EventDelegate(EquipGem_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.MosaicLvUp) && ItemUtil.IsMosaicLvUp(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(53066u), new EventDelegate(MosaicLvUp_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.MosaicTransform) && ItemUtil.IsMosaicTransform(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(53072u), new EventDelegate(MosaicTransform_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.Mosaic) && ItemUtil.IsEquip(mainItemSaveData) && ItemUtil.IsCanMosaic(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(3114u), new EventDelegate(Mosaic_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.Evolution) && ItemUtil.IsCanEvolutionLvUp(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(52629u), new EventDelegate(Evolution_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.EvolutionTransform) && ItemUtil.IsEvolution(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(59263u), new EventDelegate(EvolutionTransform_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.EvolutionChangeValue) && ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]))
		{
			subFuncs.Add(Text.Get(52742u), new EventDelegate(EvolutionChangeValue_OnClick));
		}
		// Identify needs an item whose first special effect is set, colour purple or gold, and
		// requireLv of at least 71.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.Identify) && mainItemSaveData.specialEffects != null && mainItemSaveData.specialEffects[0].kind != 0 && GUtil.In<EItemColor>(itemData.color, EItemColor.purple, EItemColor.gold) && itemData.requireLv >= 71)
		{
			subFuncs.Add(Text.Get(172u), new EventDelegate(Identify_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.MakeSuit) && ItemUtil.IsEquip(mainItemSaveData) && GUtil.In<EItemColor>(itemData.color, EItemColor.blue, EItemColor.purple, EItemColor.gold) && ItemUtil.DressKind(mainItemSaveData) != 0)
		{
			subFuncs.Add(Text.Get(171u), new EventDelegate(MakeSuit_OnClick));
		}
		// A mosaic can only be removed when the tooltip came from one of the four mosaic origins.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.OffEquip) && (ItemUtil.IsEquip(mainItemSaveData) || ItemUtil.IsCashSuit(mainItemSaveData) || (ItemUtil.IsMosaic(mainItemSaveData) && GUtil.In<EHintFrom>(hintFrom, EHintFrom.Mosaic_Bag_Bag, EHintFrom.Mosaic_Bag_Gear, EHintFrom.Mosaic_Gear_Bag, EHintFrom.Mosaic_Gear_Gear))))
		{
			subFuncs.Add(Text.Get(174u), new EventDelegate(OffEquip_OnClick));
		}
		// Gear is offered only when CompareWeaponCanUse returns None. Cash suits need
		// WarriorCanUse, and mosaics need a matching slot kind on mosaic_ItemId and a mosaic
		// origin.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.Equip))
		{
			if (ItemUtil.IsEquip(mainItemSaveData))
			{
				ECompare eCompare = Gear.CompareWeaponCanUse(warriorIndex, mainItemSaveData);
				if (eCompare == ECompare.None)
				{
					subFuncs.Add(Text.Get(154u), new EventDelegate(Equip_OnClick));
				}
			}
			else if (ItemUtil.IsCashSuit(mainItemSaveData))
			{
				if (ItemUtil.WarriorCanUse(mainItemSaveData, warriorIndex))
				{
					subFuncs.Add(Text.Get(154u), new EventDelegate(Equip_OnClick));
				}
			}
			else if (ItemUtil.IsMosaic(mainItemSaveData) && ItemUtil.IsCanMosaicKind(mainItemSaveData, mosaic_ItemId) && GUtil.In<EHintFrom>(hintFrom, EHintFrom.Mosaic_Bag_Bag, EHintFrom.Mosaic_Bag_Gear, EHintFrom.Mosaic_Gear_Bag, EHintFrom.Mosaic_Gear_Gear))
			{
				subFuncs.Add(Text.Get(251u), new EventDelegate(Equip_OnClick));
			}
		}
		// Normal, SkillBook and Passive items with a nonzero tip get a go-to button. A Normal item
		// with tip 201 is left out because tip - 200 equals 1.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.ToUse) && GUtil.In<EItem>(itemData.kind, EItem.SkillBook, EItem.Normal, EItem.Passive) && itemData.tip != 0 && (itemData.kind != EItem.Normal || itemData.tip - 200 != 1))
		{
			subFuncs.Add(Text.Get(52229u), new EventDelegate(ToUseUI_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.TryOn) && ItemUtil.IsCashSuit(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(52398u), new EventDelegate(TryOn_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.MoveToCashPlace) && ItemUtil.IsCashSuit(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(52321u), new EventDelegate(MoveToCashPlace_OnClick));
		}
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.ReMoveTryOn) && ItemUtil.IsCashSuit(mainItemSaveData))
		{
			subFuncs.Add(Text.Get(174u), new EventDelegate(OffEquipTryOn_OnClick));
		}
		// Dismantle needs an item whose id plus 1000 exists. Example: gem 33005 requires item
		// 34005 in itemData.
		if (GUtil.Have<EHintFunc>(hintFunc, EHintFunc.GemDismantle) && ItemUtil.IsGem(mainItemSaveData) && Singleton<Data>.Inst.itemData.ContainsKey((ushort)(mainItemSaveData.itemId + 1000)))
		{
			subFuncs.Add(Text.Get(52506u), new EventDelegate(DismantleGem_OnClick));
		}
		// Slot 0 sits 25 units above the background's lower edge, at y = background y - height +
		// 25. Example: background y 169 and height 262 put slot 0 at -68.
		Vector3 localPosition = ((Component)(object)label_subFuncs[0]).transform.localPosition;
		((Component)(object)label_subFuncs[0]).transform.localPosition = new Vector3(localPosition.x, ((Component)(object)hint.sprite_BG).transform.localPosition.y - (float)((UIWidget)hint.sprite_BG).height + 25f, 0f);
		int num = 0;
		// Slot n goes 60 units above slot 0 for each step of n. Since only eight slots exist, no
		// more than eight actions can be active at once.
		foreach (string key in subFuncs.Keys)
		{
			((Component)(object)label_subFuncs[num]).gameObject.SetActive(true);
			label_subFuncs[num].text = key;
			// The click list is cleared first, so a reused slot fires only its current handler.
			event_subFuncs[num].onClick.Clear();
			event_subFuncs[num].onClick.Add(subFuncs[key]);
			((Component)(object)label_subFuncs[num]).transform.localPosition = ((Component)(object)label_subFuncs[0]).transform.localPosition + Vector3.up * num * 60;
			num++;
		}
	}

	/// <summary>
	/// The window closes first. The wardrobe preview is updated only when the wardrobe window
	/// exists and is visible.
	/// </summary>
	public void TryOn_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
		UIWardrobe uI = UIs.GetUI<UIWardrobe>();
		if (uI != null && uI.isVisible)
		{
			uI.TryOnUpdateRole(mainItemSaveData.itemId, ItemUtil.GearKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]));
		}
	}

	public void MoveToCashPlace_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
		// sendPacket is a shared buffer, so it is cleared before the bag index, item index and
		// item id are appended.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(bagIndex);
		ClientSocket.sendPacket.Add(itemIndex);
		ClientSocket.sendPacket.Add(mainItemSaveData.itemId);
		ClientSocket.Send(5, 67, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Closes the tooltip and opens the screen named by the item's tip value. A tip without a case
	/// only closes the window.
	/// </summary>
	public void ToUseUI_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
		switch (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].tip)
		{
		case 1:
			UIs.OpenUI<UISkill>();
			break;
		case 2:
		{
			UIWarrior uI4 = UIs.GetUI<UIWarrior>();
			// When the warrior window is already visible, the call goes to its Tag_OnClick instead
			// of opening a second window on the Enhance page.
			if ((bool)(UnityEngine.Object)uI4 && uI4.isVisible)
			{
				uI4.Tag_OnClick();
				break;
			}
			object[] paramList7 = new object[1]
			{
				UIWarrior.EUIWarriorFunction.Enhance
			};
			UIs.OpenUI<UIWarrior>(paramList7);
			break;
		}
		case 3:
			UIs.OpenUI<UIDeploy>();
			break;
		case 4:
		{
			object[] paramList6 = new object[1]
			{
				UISkill.eTab.Passive
			};
			UIs.OpenUI<UISkill>(paramList6);
			break;
		}
		case 5:
		{
			object[] paramList5 = new object[1]
			{
				UIExchange.EUIExchangeFunction.Tag3
			};
			UIs.OpenUI<UIExchange>(paramList5);
			break;
		}
		case 6:
			UIs.OpenUI<UIComposite>();
			break;
		case 7:
			UIActivity.OpenWithTag(EActivityTag.Daily);
			break;
		case 8:
			UIActivity.OpenWithTag(EActivityTag.Resource);
			break;
		case 9:
			UIActivity.OpenWithTag(EActivityTag.Limit);
			break;
		case 10:
			UIs.OpenUI<UISelectReincarnationCareer>();
			break;
		case 12:
		{
			UILittleMary uI3 = UIs.GetUI<UILittleMary>();
			if ((bool)(UnityEngine.Object)uI3)
			{
				uI3.OpenLittleMary();
			}
			break;
		}
		// Cases 11 and 13 close the warrior window and ask for confirmation. Their callbacks
		// reopen the warrior window if the player declines.
		case 11:
			UIs.CloseUI<UIWarrior>();
			UIs.OpenUI<UICheckBox>(Text.Get(53116u), Text.Get(53117u), Text.Get(818u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(ReincarnationCareer));
			break;
		case 13:
			UIs.CloseUI<UIWarrior>();
			UIs.OpenUI<UICheckBox>(Text.Get(40390u), Text.Get(40389u), Text.Get(818u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(OpenVoidState));
			break;
		}
	}

	/// <summary>
	/// Confirmation result for tip 13. On True it uses one item 43386 from the first bag entry
	/// found, or shows a message when none is owned.
	/// </summary>
	public void OpenVoidState(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result == UICheckBox.ECheckResult.True)
		{
			if (!Singleton<Bag>.Inst.Get_TryBagList(43386, 1, out List<TryItemData> tryBagList))
			{
				UIs.AddCenterMessage(Text.Get(50119u));
			}
			else
			{
				Singleton<Item>.Inst.Send_UseItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, tryBagList[0].itemIndex);
			}
		}
		else if (UIs.GetUI<UIWarrior>() != null && !UIs.GetUI<UIWarrior>().isVisible)
		{
			UIWarrior.EUIWarriorFunction eUIWarriorFunction = UIWarrior.EUIWarriorFunction.Bag;
			object[] paramList = new object[1]
			{
				eUIWarriorFunction
			};
			UIs.OpenUI<UIWarrior>(paramList);
		}
	}

	/// <summary>
	/// Confirmation result for tip 11. It follows the same pattern as OpenVoidState, with item
	/// 31139.
	/// </summary>
	public void ReincarnationCareer(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result == UICheckBox.ECheckResult.True)
		{
			if (!Singleton<Bag>.Inst.Get_TryBagList(31139, 1, out List<TryItemData> tryBagList))
			{
				UIs.AddCenterMessage(Text.Get(50119u));
			}
			else
			{
				Singleton<Item>.Inst.Send_UseItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, tryBagList[0].itemIndex);
			}
		}
		else if (UIs.GetUI<UIWarrior>() != null && !UIs.GetUI<UIWarrior>().isVisible)
		{
			UIWarrior.EUIWarriorFunction eUIWarriorFunction = UIWarrior.EUIWarriorFunction.Bag;
			object[] paramList = new object[1]
			{
				eUIWarriorFunction
			};
			UIs.OpenUI<UIWarrior>(paramList);
		}
	}

	/// <summary>
	/// Sends the equip request for the main item. Mosaics go to the host item, and Mosaic_Bag_Bag
	/// passes the host's bag slot in place of warrior data with npc 0. Cash gear kinds use the cash
	/// route, and everything else is equipped on warriorIndex.
	/// </summary>
	public void Equip_OnClick()
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		Audio.PlaySound(20007);
		if (ItemUtil.IsMosaic(mainItemSaveData))
		{
			// Mosaic origins other than these two send nothing, but the window still closes below.
			switch (hintFrom)
			{
			case EHintFrom.Mosaic_Bag_Bag:
				Singleton<Item>.Inst.Send_SetMosaic(bagIndex, itemIndex, mainItemSaveData.itemId, mosaic_BagIndex, 0, mosaic_ItemIndex, mosaicKind);
				break;
			case EHintFrom.Mosaic_Gear_Bag:
				Singleton<Item>.Inst.Send_SetMosaic(bagIndex, itemIndex, mainItemSaveData.itemId, warriorIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, (byte)gearKind, mosaicKind);
				break;
			}
		}
		else if (gearKind == EGear.CashWeapon || gearKind == EGear.CashClothes || gearKind == EGear.CashHear || gearKind == EGear.CashMask)
		{
			Singleton<Item>.Inst.Send_SetCashEquip(mainItemSaveData.itemId, gearKind);
		}
		else
		{
			Singleton<Item>.Inst.Send_SetEquip(bagIndex, itemIndex, mainItemSaveData.itemId, warriorIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, gearKind);
		}
		UIs.CloseUI<UIItemHint>();
	}

	/// <summary>
	/// Uses a single item. If CheckItemCanUse fails, a message is shown and the window closes
	/// without sending anything.
	/// </summary>
	public void UseItem_OnClick()
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if (!Singleton<Item>.Inst.CheckItemCanUse(mainItemSaveData.itemId))
		{
			UIs.AddCenterMessage(Text.Get(52433u));
			UIs.CloseUI<UIItemHint>();
			return;
		}
		UseItems(null, 1);
		UIs.CloseUI<UIItemHint>();
	}

	/// <summary>
	/// Uses count items of the main item. Its signature matches UICountBox.EndCallback, so the
	/// count box also calls it. Each item kind checks its own limits first, and may clamp count,
	/// ask for confirmation or stop before sending.
	/// </summary>
	private void UseItems(object data, int count)
	{
		EItem kind = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].kind;
		if (kind == EItem.LuckyBag)
		{
			ushort kind2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind;
			// Lucky bag: there must be room for at least one opening, otherwise nothing is sent.
			int needEmptySpase = Singleton<Bag>.Inst.Get_NeedEmptySpase(kind2);
			if (!Singleton<Bag>.Inst.CheckBag(needEmptySpase))
			{
				return;
			}
			int needEmptySpase2 = Singleton<Bag>.Inst.Get_NeedEmptySpase(kind2, count);
			if (!Singleton<Bag>.Inst.CheckBagForNumerous(needEmptySpase2))
			{
				// If count does not fit, it drops to free slots divided by the space one opening
				// needs. Example: limit 100, 90 used and 3 needed gives 10 / 3 = 3. The division
				// expects a one-opening need above zero.
				count = (Singleton<Bag>.Inst.bagLimit - Singleton<Bag>.Inst.GetBagItemCount()) / needEmptySpase;
			}
			// A nonzero first effect value names a key item. count is clamped to the keys owned.
			// Example: 5 bags and 3 keys sends 3.
			if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value != 0)
			{
				ushort value = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value;
				if (Singleton<Data>.Inst.itemData.ContainsKey(value))
				{
					int itemCount = Singleton<Bag>.Inst.GetItemCount(value);
					if (itemCount < count)
					{
						count = itemCount;
					}
					if (Singleton<Bag>.Inst.Get_TryBagList(value, (ushort)count, out List<TryItemData> _))
					{
						Send_UseItemForLoop(count, mainItemSaveData.itemId, bagIndex, itemIndex, (ushort)value);
					}
					else
					{
						string text = string.Format(Text.Get(954u), Function.GetItemName(value));
						UIs.AddCenterMessage(text);
					}
				}
				else
				{
					// A key id missing from itemData is ignored and the bags are opened without
					// keys.
					Send_UseItemForLoop(count, mainItemSaveData.itemId, bagIndex, itemIndex);
				}
			}
			else
			{
				Send_UseItemForLoop(count, mainItemSaveData.itemId, bagIndex, itemIndex);
			}
		}
		else if (kind == EItem.WarriorTonic || kind == EItem.AllCanUseTonic)
		{
			// Effect kind 1 adds experience to the warrior. At level 300 or more, the level is
			// folded as voidStateLv + 300 with the void exp. Example: level 300 and voidStateLv 5
			// give 305.
			if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind == 1)
			{
				WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
				LvUpInfo lvUpData = new LvUpInfo
				{
					level = ((warrior.level >= 300) ? (warrior.voidStateLv + 300) : warrior.level),
					exp = ((warrior.level >= 300) ? warrior.voidStateExp : warrior.exp)
				};
				// CheckLvExp returns true when no further level exists or the warrior is already
				// capped, so nothing is sent.
				if (CheckLvExp(lvUpData))
				{
					UIs.AddCenterMessage(Text.Get(50968u));
					return;
				}
				// Total exp is the per-item value times count. Example: 500 × 4 = 2000.
				uint addExp = (uint)(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[1].value * count);
				lvUpData = Get_NextLv(lvUpData, addExp);
				// If the projected level passes the warrior's void level (from 300 up) or the role
				// level (below 300) with exp left over, the player must confirm. Otherwise the
				// request goes out directly.
				if (lvUpData.level >= 300)
				{
					if (lvUpData.level > warrior.voidStateLv + 300 && lvUpData.exp > 0)
					{
						UseItemInfo datax = new UseItemInfo
						{
							count = count,
							itemId = mainItemSaveData.itemId,
							bagIndex = bagIndex,
							itemIndex = itemIndex,
							npcId = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId,
							warriorIndex = warriorIndex
						};
						UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(50967u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(UseItemCheckCallBack), datax);
						return;
					}
				}
				else if (lvUpData.level > Singleton<Role>.Inst.roleData.level && lvUpData.exp > 0)
				{
					UseItemInfo datax2 = new UseItemInfo
					{
						count = count,
						itemId = mainItemSaveData.itemId,
						bagIndex = bagIndex,
						itemIndex = itemIndex,
						npcId = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId,
						warriorIndex = warriorIndex
					};
					UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(50967u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(UseItemCheckCallBack), datax2);
					return;
				}
			}
			int npcId = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId;
			Send_UseItemForLoop(count, mainItemSaveData.itemId, bagIndex, itemIndex, npcId, warriorIndex);
		}
		else if (kind == EItem.Tonic)
		{
			if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind == 1)
			{
				// Effect kind 1 is refused when energy is already at its limit.
				if (Singleton<Role>.Inst.roleData.energy >= Singleton<Role>.Inst.roleData.energyLimit)
				{
					UIs.AddCenterMessage(Text.Get(971u));
					return;
				}
			}
			else if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind == 4)
			{
				// Effect kind 4 is refused once bagLimit has reached 230.
				if (Singleton<Bag>.Inst.bagLimit >= 230)
				{
					UIs.AddCenterMessage(Text.Get(255u));
					return;
				}
			}
			else if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind == 2)
			{
				// Effect kind 2 gives the role exp. It uses the same projection as warrior tonics,
				// but the limit below 300 is the career's maximum level, and CheckLvExp runs in
				// player mode.
				LvUpInfo lvUpData2 = new LvUpInfo
				{
					level = ((Singleton<Role>.Inst.roleData.level >= 300) ? (Singleton<Role>.Inst.voidStateLv + Singleton<Role>.Inst.roleData.level) : Singleton<Role>.Inst.roleData.level),
					exp = ((Singleton<Role>.Inst.roleData.level >= 300) ? Singleton<Role>.Inst.voidStateExp : Singleton<Role>.Inst.roleData.exp)
				};
				if (CheckLvExp(lvUpData2, true))
				{
					UIs.AddCenterMessage(Text.Get(286u));
					return;
				}
				uint addExp2 = (uint)(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[1].value * count);
				lvUpData2 = Get_NextLv(lvUpData2, addExp2);
				if (lvUpData2.level >= 300)
				{
					if (lvUpData2.level > Singleton<Role>.Inst.voidStateLv + 300 && lvUpData2.exp > 0)
					{
						UseItemInfo datax3 = new UseItemInfo
						{
							count = count,
							itemId = mainItemSaveData.itemId,
							bagIndex = bagIndex,
							itemIndex = itemIndex,
							npcId = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId,
							warriorIndex = warriorIndex
						};
						UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(50967u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(UseItemCheckCallBack), datax3);
						return;
					}
				}
				else if (lvUpData2.level > Singleton<Role>.Inst.GetReincarnationCareerMaxLv(Singleton<Role>.Inst.appearanceData.career) && lvUpData2.exp > 0)
				{
					UseItemInfo datax4 = new UseItemInfo
					{
						count = count,
						itemId = mainItemSaveData.itemId,
						bagIndex = bagIndex,
						itemIndex = itemIndex,
						npcId = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId,
						warriorIndex = warriorIndex
					};
					UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(50967u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(UseItemCheckCallBack), datax4);
					return;
				}
			}
			int npcId2 = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId;
			Send_UseItemForLoop(count, mainItemSaveData.itemId, bagIndex, itemIndex, npcId2, warriorIndex);
		}
		else if (kind == EItem.WarriorStatusConvert)
		{
			// Needs at least 10 free bag slots. Example: limit 100 with 91 used is refused, since
			// 91 + 10 > 100.
			if (Singleton<Bag>.Inst.GetBagItemCount() + 10 > Singleton<Bag>.Inst.bagLimit)
			{
				UIs.AddCenterMessage(Text.Get(52481u));
			}
			else
			{
				WarriorSaveData warrior2 = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
				UIs.OpenUI<UIPassPowerMed>(mainItemSaveData.itemId, bagIndex, itemIndex, warrior2.npcId);
			}
		}
		else if (kind == EItem.SoulTonic)
		{
			SoulpowerData soulPowerData = Singleton<Bag>.Inst.GetSoulPowerData(mainItemSaveData.itemId);
			// Result code: 0 sends at once, 1 means the use would go past a soul limit and asks
			// for confirmation, 2 means the limit is already reached and shows a message.
			int num = 0;
			if (soulPowerData.soul[0].kind != 0 && soulPowerData.soul[1].kind != 0)
			{
				// With two soul stats, either one going past its limit sets 1. Example: limit 50,
				// current 48, value 1 and count 5 gives 53 > 50.
				if (Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)soulPowerData.soul[0].kind) < Singleton<Bag>.Inst.souls[warriorIndex][(EAttribute)soulPowerData.soul[0].kind] + soulPowerData.soul[0].value * count || Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)soulPowerData.soul[1].kind) < Singleton<Bag>.Inst.souls[warriorIndex][(EAttribute)soulPowerData.soul[1].kind] + soulPowerData.soul[1].value * count)
				{
					num = 1;
				}
				// This check runs after the overflow test, so code 2 wins when both stats are
				// already exactly at their limits.
				if (Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)soulPowerData.soul[0].kind) == Singleton<Bag>.Inst.souls[warriorIndex][(EAttribute)soulPowerData.soul[0].kind] && Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)soulPowerData.soul[1].kind) == Singleton<Bag>.Inst.souls[warriorIndex][(EAttribute)soulPowerData.soul[1].kind])
				{
					num = 2;
				}
			}
			if (soulPowerData.soul[0].kind != 0 && soulPowerData.soul[1].kind == 0)
			{
				if (Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)soulPowerData.soul[0].kind) < Singleton<Bag>.Inst.souls[warriorIndex][(EAttribute)soulPowerData.soul[0].kind] + soulPowerData.soul[0].value * count)
				{
					num = 1;
				}
				if (Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)soulPowerData.soul[0].kind) == Singleton<Bag>.Inst.souls[warriorIndex][(EAttribute)soulPowerData.soul[0].kind])
				{
					num = 2;
				}
			}
			switch (num)
			{
			case 0:
			{
				int npcId3 = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId;
				// Soul tonics pass gemBagKind and gemId where the other kinds pass the bag slot.
				Send_UseItemForLoop(count, mainItemSaveData.itemId, (byte)gemBagKind, gemId, npcId3, warriorIndex);
				break;
			}
			case 2:
				UIs.AddCenterMessage(Text.Get(50966u));
				break;
			case 1:
			{
				UseItemInfo datax5 = new UseItemInfo
				{
					count = count,
					itemId = mainItemSaveData.itemId,
					bagIndex = (byte)gemBagKind,
					itemIndex = gemId,
					npcId = Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId,
					warriorIndex = warriorIndex
				};
				UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(52820u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(UseItemCheckCallBack), datax5);
				break;
			}
			}
		}
		else
		{
			Send_UseItemForLoop(count, mainItemSaveData.itemId, bagIndex, itemIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex);
		}
	}

	/// <summary>
	/// Sends a use request in batches of at most 10. Example: 23 items go out as 10, 10 and 3, and
	/// only the last batch carries flag 1. When keyId is nonzero, each batch first looks up that
	/// many keys, and a batch whose keys are not found is left out without any message.
	/// </summary>
	public static void Send_UseItemForLoop(int itemNum, int itemId, int bagIndex, int itemIndex, ushort keyId = 0)
	{
		if (itemNum > 10)
		{
			// Batch count rounds up: 20 gives 2 batches of 10, and 23 gives 3 batches.
			int num = itemNum / 10 + ((itemNum % 10 == 0) ? 0 : 1);
			for (int i = 0; i < num; i++)
			{
				if (keyId == 0)
				{
					if (i == num - 1 && itemNum % 10 != 0)
					{
						Singleton<Item>.Inst.Send_UseItem(itemNum % 10, itemId, bagIndex, itemIndex, 1);
					}
					else
					{
						Singleton<Item>.Inst.Send_UseItem(10, itemId, bagIndex, itemIndex, (i == num - 1) ? ((byte)1) : ((byte)0));
					}
				}
				else if (i == num - 1 && itemNum % 10 != 0)
				{
					if (Singleton<Bag>.Inst.Get_TryBagList(keyId, (ushort)(itemNum % 10), out List<TryItemData> tryBagList))
					{
						Singleton<Item>.Inst.Send_UseItem(itemNum % 10, itemId, bagIndex, itemIndex, tryBagList, 1);
					}
				}
				else if (Singleton<Bag>.Inst.Get_TryBagList(keyId, 10, out List<TryItemData> tryBagList2))
				{
					Singleton<Item>.Inst.Send_UseItem(10, itemId, bagIndex, itemIndex, tryBagList2, (i == num - 1) ? ((byte)1) : ((byte)0));
				}
			}
		}
		else if (keyId == 0)
		{
			// 10 or fewer items go in one request, marked as last.
			Singleton<Item>.Inst.Send_UseItem(itemNum, itemId, bagIndex, itemIndex, 1);
		}
		else if (Singleton<Bag>.Inst.Get_TryBagList(keyId, (ushort)itemNum, out List<TryItemData> tryBagList3))
		{
			Singleton<Item>.Inst.Send_UseItem(itemNum, itemId, bagIndex, itemIndex, tryBagList3, 1);
		}
	}

	/// <summary>
	/// Same batching as the static overload, for uses aimed at a warrior and with no key lookup.
	/// </summary>
	public void Send_UseItemForLoop(int itemNum, int itemId, int bagIndex, int itemIndex, int npcId, int warriorIndex)
	{
		if (itemNum > 10)
		{
			int num = itemNum / 10 + ((itemNum % 10 == 0) ? 0 : 1);
			for (int i = 0; i < num; i++)
			{
				if (i == num - 1 && itemNum % 10 != 0)
				{
					Singleton<Item>.Inst.Send_UseItem(itemNum % 10, itemId, bagIndex, itemIndex, npcId, warriorIndex, 1);
				}
				else
				{
					Singleton<Item>.Inst.Send_UseItem(10, itemId, bagIndex, itemIndex, npcId, warriorIndex, (i == num - 1) ? ((byte)1) : ((byte)0));
				}
			}
		}
		else
		{
			Singleton<Item>.Inst.Send_UseItem(itemNum, itemId, bagIndex, itemIndex, npcId, warriorIndex, 1);
		}
	}

	/// <summary>
	/// Callback of the use confirmation dialogs. param must be the UseItemInfo boxed by UseItems;
	/// only True sends.
	/// </summary>
	public void UseItemCheckCallBack(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result == UICheckBox.ECheckResult.True)
		{
			UseItemInfo useItemInfo = (UseItemInfo)param;
			Send_UseItemForLoop(useItemInfo.count, useItemInfo.itemId, useItemInfo.bagIndex, useItemInfo.itemIndex, useItemInfo.npcId, useItemInfo.warriorIndex);
		}
	}

	/// <summary>
	/// Returns true when the level cannot go further. From 300 up, that is when the void table is
	/// shorter than level + 1 - 300; example: level 305 with a table of length 5. Below 300, it is
	/// when lvData has no entry for level + 1.
	/// </summary>
	public bool CheckLvExp(LvUpInfo lvUpData, bool forPlayer = false)
	{
		if (lvUpData.level >= 300)
		{
			ushort num = (ushort)(lvUpData.level + 1 - 300);
			if (Singleton<Data>.Inst.voidStateData.Length < num)
			{
				return true;
			}
			return false;
		}
		ushort num2 = (ushort)(lvUpData.level + 1);
		if (!Singleton<Data>.Inst.lvData.ContainsKey(num2))
		{
			return true;
		}
		// Player mode returns true only when exp is exactly one below the next requirement and the
		// level is at least the career maximum.
		if (forPlayer)
		{
			if (lvUpData.exp != Singleton<Data>.Inst.lvData[num2].requireExp - 1 || lvUpData.level < Singleton<Role>.Inst.GetReincarnationCareerMaxLv(Singleton<Role>.Inst.appearanceData.career))
			{
				return false;
			}
		}
		else if (lvUpData.level < Singleton<Role>.Inst.roleData.level || lvUpData.exp < Singleton<Data>.Inst.lvData[num2].requireExp)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the level and exp after adding addExp, leaving the input unchanged since LvUpInfo is
	/// a struct. isMaxLevel is set when the next level is missing from the table.
	/// </summary>
	public LvUpInfo Get_NextLv(LvUpInfo lvUpData, uint addExp)
	{
		if (addExp <= 0)
		{
			return lvUpData;
		}
		// The exp is added before the tables are walked.
		lvUpData.exp += addExp;
		if (lvUpData.level >= 300)
		{
			ushort num = (ushort)(lvUpData.level + 1 - 300);
			for (int i = 0; i < Singleton<Data>.Inst.voidStateData.Length; i++)
			{
				if (Singleton<Data>.Inst.voidStateData.Length > num)
				{
					if (lvUpData.exp >= Singleton<Data>.Inst.voidStateData[num].needExp)
					{
						lvUpData.exp -= Singleton<Data>.Inst.voidStateData[num].needExp;
						lvUpData.level++;
						continue;
					}
					break;
				}
				lvUpData.isMaxLevel = true;
				break;
			}
		}
		// Consumes requireExp level by level, for at most 300 steps. Example: level 10, exp 50 and
		// add 200 gives 250. With requirements 100 and 180, that reaches level 11 with 150 left,
		// which is less than 180, so it stops.
		for (int j = 0; j < 300; j++)
		{
			ushort num3 = (ushort)(lvUpData.level + 1);
			if (Singleton<Data>.Inst.lvData.ContainsKey(num3))
			{
				if (lvUpData.exp >= Singleton<Data>.Inst.lvData[num3].requireExp)
				{
					lvUpData.exp -= Singleton<Data>.Inst.lvData[num3].requireExp;
					lvUpData.level++;
					continue;
				}
				break;
			}
			lvUpData.isMaxLevel = true;
			break;
		}
		return lvUpData;
	}

	/// <summary>
	/// Opens a count box for using several items, with a maximum of the stack size, capped at 100.
	/// Some tonics lower that maximum to the remaining allowance.
	/// </summary>
	public void UseItems_OnClick()
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if (!Singleton<Item>.Inst.CheckItemCanUse(mainItemSaveData.itemId))
		{
			UIs.AddCenterMessage(Text.Get(52433u));
			UIs.CloseUI<UIItemHint>();
			return;
		}
		ushort num = (ushort)Mathf.Min(mainItemSaveData.stackCount, 100);
		int num2 = 0;
		switch (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].kind)
		{
		case EItem.WarriorTonic:
			// Effect kind 2 warrior tonics: the allowance is the cap in effects[0].value minus the
			// warrior's current bonus for the attribute tied to this item id. Example: cap 50 and
			// current 47 allow 3.
			if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind == 2)
			{
				num2 = 0;
				switch (mainItemSaveData.itemId)
				{
				case 31038:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.PhysicalPowerAdd);
					break;
				case 31039:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.MagicPowerAdd);
					break;
				case 31040:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.DefenseAdd);
					break;
				case 31041:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.HpAdd);
					break;
				case 31069:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.BlockRateAdd);
					break;
				case 31070:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.AntiBlockRateAdd);
					break;
				case 31072:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.CriticalRateAdd);
					break;
				case 31073:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.AntiCriticalRateAdd);
					break;
				case 31067:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.HitRateAdd);
					break;
				case 31068:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.DodgeRateAdd);
					break;
				case 31071:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.BlockValueAdd);
					break;
				case 31074:
					num2 = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, EAttribute.CriticalValueAdd);
					break;
				}
				// An item id not listed above also leaves the allowance at 0 and shows the same
				// message.
				if (num2 == 0)
				{
					UIs.AddCenterMessage(Text.Get(50966u));
					return;
				}
				num = (ushort)Mathf.Min(num, num2);
			}
			break;
		case EItem.AllCanUseTonic:
			// If GearCostDownKind gives 0, the method returns and the tooltip stays open.
			if (ItemUtil.GearCostDownKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]) == 0)
			{
				return;
			}
			num2 = 0;
			// The allowance is 10 minus the gearLvDown entry for that kind, taken from the role
			// when warriorIndex is 0 and from the warrior otherwise. Example: gearLvDown 7 allows
			// 3.
			num2 = ((warriorIndex != 0) ? (10 - Singleton<Warrior>.Inst.warriors[warriorIndex].gearLvDown[(uint)(ItemUtil.GearCostDownKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]) - 1)]) : (10 - Singleton<Role>.Inst.roleData.gearLvDown[(uint)(ItemUtil.GearCostDownKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]) - 1)]));
			if (num2 == 0)
			{
				UIs.AddCenterMessage(Text.Get(50966u));
				return;
			}
			num = (ushort)Mathf.Min(num, num2);
			break;
		}
		RewardData rewardData = new RewardData(EReward.Item, mainItemSaveData.itemId);
		// The count box calls UseItems with the chosen count, from 0 up to num.
		UIs.OpenUI<UICountBox>(Text.Get(158u), Text.Get(157u), string.Empty, Text.Get(52593u), true, rewardData, 0, (int)num, new UICountBox.EndCallback(UseItems), new ItemSaveInfo(bagIndex, itemIndex, num), true);
		UIs.CloseUI<UIItemHint>();
	}

	/// <summary>
	/// Opens the market sell page. Gems are given by gem bag kind and an index derived from the
	/// item id; other items by bag slot.
	/// </summary>
	public void Auction_OnClick()
	{
		MyBagItem item = default(MyBagItem);
		UIMarket.SellType kind = UIMarket.SellType.None;
		if (ItemUtil.IsGem(mainItemSaveData))
		{
			item.bagIndex = (byte)gemBagKind;
			// Gem index is itemId minus 33000, cast to byte. Example: 33012 gives 12.
			item.itemIndex = (byte)(mainItemSaveData.itemId - 33000);
			item.item = mainItemSaveData;
			kind = UIMarket.SellType.Gem;
		}
		else
		{
			item.bagIndex = bagIndex;
			item.itemIndex = itemIndex;
			item.item = mainItemSaveData;
			kind = UIMarket.SellType.Gear;
		}
		UIs.OpenUI<UIMarket>(UIMarket.EUIMarketFunction.Sell, item, kind);
		UIs.CloseUI<UIItemHint>();
	}

	public void OffGem_OnClick()
	{
		// Slot type is gemKind minus 10, kept to the low byte. Example: gemKind 12 gives 2.
		byte pType = (byte)((uint)(gemKind - 10) & 0xFFu);
		Singleton<Item>.Inst.Send_OffGem(warriorIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, pType, gemIndex);
		UIs.CloseUI<UIItemHint>();
	}

	public void EquipGem_OnClick()
	{
		WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
		// Warriors below level 20 cannot equip gems. The window shows a message and closes.
		if (warrior.level < 20)
		{
			UIs.AddCenterMessage(Text.Get(968u));
			UIs.CloseUI<UIItemHint>();
			return;
		}
		byte pType = (byte)((uint)(gemKind - 10) & 0xFFu);
		Singleton<Item>.Inst.Send_EquipGem(gemIndex, gemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, pType);
		UIs.CloseUI<UIItemHint>();
	}

	public void DismantleGem_OnClick()
	{
		haveGemDismantle = true;
		UpdateUI();
	}

	/// <summary>
	/// Fills the dismantle panel from tempDismantleGemData, which UpdateUI loaded for the same
	/// item.
	/// </summary>
	public void UpdateDismantleGem()
	{
		((Component)(object)panel_GemDismantle).gameObject.SetActive(haveGemDismantle);
		if (!((Component)(object)panel_GemDismantle).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		label_DismantleGem_Detail_Title.text = GetDismantleGem_Detail_Title();
		label_DismantleGem_Detail_GetGem.text = Text.Get(996u) + Function.GetItemName(mainItemSaveData.itemId);
		label_DismantleGem_Detail_GetUpgradeProps.text = Function.GetItemName(tempDismantleGemData.UpgradePropsId);
		label_DismantleGem_Note_Title.text = Text.Get(52510u);
		label_DismantleGem_Note_NeedCash.text = Getlabel_DismantleGem_Note_NeedCash();
		label_DismantleGem_Detail_GetGemNum.text = string.Format(Text.Get(52509u), tempDismantleGemData.getGemNum);
		label_DismantleGem_Detail_GetUpgradePropsNum.text = string.Format(Text.Get(52509u), tempDismantleGemData.getUpgradePropsNum);
	}

	public void DismantleGemBtn_OnClick()
	{
		// When CheckPrice fails, the window only closes. Otherwise the item id is sent and the
		// window closes.
		if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (int)tempDismantleGemData.needCash, true))
		{
			UIs.CloseUI<UIItemHint>();
		}
		else
		{
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(mainItemSaveData.itemId);
			ClientSocket.Send(5, 79, ClientSocket.sendPacket, true);
			UIs.CloseUI<UIItemHint>();
		}
	}

	private string Getlabel_DismantleGem_Note_NeedCash()
	{
		// A free dismantle shows only the closing note. Otherwise the cash cost line comes first.
		if (tempDismantleGemData.needCash == 0)
		{
			return Text.Get(52512u);
		}
		return string.Format(Text.Get(52511u), string.Format(Text.Get(38315u), tempDismantleGemData.needCash)) + "\n" + Text.Get(52512u);
	}

	private string GetDismantleGem_Detail_Title()
	{
		return string.Format(Text.Get(52508u), GetGemLvString(), Function.GetItemName(mainItemSaveData.itemId, true));
	}

	/// <summary>
	/// Levels 2 to 10 each map to their own text. Level 1 and any other value give an empty string.
	/// </summary>
	private string GetGemLvString()
	{
		switch (Singleton<Hint>.Inst.GetGemLv(mainItemSaveData.itemId))
		{
		case 1:
			return string.Empty;
		case 2:
			return Text.Get(52515u);
		case 3:
			return Text.Get(52516u);
		case 4:
			return Text.Get(52517u);
		case 5:
			return Text.Get(52518u);
		case 6:
			return Text.Get(52519u);
		case 7:
			return Text.Get(52520u);
		case 8:
			return Text.Get(52521u);
		case 9:
			return Text.Get(52522u);
		case 10:
			return Text.Get(52523u);
		default:
			return string.Empty;
		}
	}

	public void CloseDismantleGem_OnClick()
	{
		haveGemDismantle = false;
		UpdateUI();
	}

	public void OffEquipTryOn_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
		if (gearKind == EGear.CashWeapon || gearKind == EGear.CashClothes || gearKind == EGear.CashHear || gearKind == EGear.CashMask)
		{
			Singleton<Item>.Inst.ReMoveTryOnItem(gearKind);
		}
	}

	/// <summary>
	/// The window closes first, then the unequip request is sent. Mosaic and normal gear need one
	/// free bag slot, and cash gear does not.
	/// </summary>
	public void OffEquip_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
		if (ItemUtil.IsMosaic(mainItemSaveData))
		{
			if (!Singleton<Bag>.Inst.CheckBag(1))
			{
				return;
			}
			// Only Mosaic_Bag_Gear and Mosaic_Gear_Gear send a removal. Other origins send
			// nothing.
			switch (hintFrom)
			{
			case EHintFrom.Mosaic_Bag_Gear:
				Singleton<Item>.Inst.Send_OffMosaic(mosaic_BagIndex, 0, mosaic_ItemIndex, mosaic_ItemId, (byte)mosaicKind);
				break;
			case EHintFrom.Mosaic_Gear_Gear:
				Singleton<Item>.Inst.Send_OffMosaic(warriorIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, (byte)gearKind, mosaic_ItemId, (byte)mosaicKind);
				break;
			}
		}
		else if (gearKind == EGear.CashWeapon || gearKind == EGear.CashClothes || gearKind == EGear.CashHear || gearKind == EGear.CashMask)
		{
			Singleton<Item>.Inst.Send_OffCashEquip(gearKind);
		}
		else
		{
			if (!Singleton<Bag>.Inst.CheckBag(1))
			{
				return;
			}
			Singleton<Item>.Inst.Send_OffEquip(warriorIndex, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, (byte)gearKind, mainItemSaveData.itemId);
		}
	}

	/// <summary>
	/// Stackable items offer the whole stack for deletion, and unstackable ones exactly 1. The
	/// count box later calls DeleteItem.
	/// </summary>
	public void Delete_OnClick()
	{
		if (Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			ushort stackCount;
			if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].stackLimit > 1)
			{
				stackCount = mainItemSaveData.stackCount;
			}
			else
			{
				stackCount = 1;
			}
			RewardData rewardData = new RewardData(EReward.Item, mainItemSaveData.itemId);
			UIs.OpenUI<UICountBox>(Text.Get(159u), Text.Get(159u), Text.Get(160u), string.Empty, false, rewardData, 0, (int)stackCount, new UICountBox.EndCallback(DeleteItem), new ItemSaveInfo(bagIndex, itemIndex, stackCount));
			UIs.CloseUI<UIItemHint>();
		}
	}

	public void Sell_OnClick()
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		RewardData rewardData = new RewardData(EReward.Item, mainItemSaveData.itemId);
		// Stackable items get a count box up to the stack size, priced per unit. Unstackable items
		// get a fixed count of 1.
		if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].stackLimit > 1)
		{
			UIs.OpenUI<UICountBox>(Text.Get(155u), Text.Get(155u), Text.Get(161u), Text.Get(163u), true, rewardData, (int)Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].price, (int)mainItemSaveData.stackCount, new UICountBox.EndCallback(SellItem), new ItemSaveInfo(bagIndex, itemIndex, mainItemSaveData.stackCount));
		}
		else
		{
			UIs.OpenUI<UICountBox>(Text.Get(155u), Text.Get(155u), string.Empty, Text.Get(163u), false, rewardData, (int)Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].price, 1, new UICountBox.EndCallback(SellItem), new ItemSaveInfo(bagIndex, itemIndex, 1));
		}
		UIs.CloseUI<UIItemHint>();
	}

	public void Mail_OnClick()
	{
		TryItemData data = default(TryItemData);
		data.bagIndex = bagIndex;
		data.itemIndex = itemIndex;
		data.itemId = mainItemSaveData.itemId;
		// Stacks of more than one go through a count box that calls DoSendMail. A single item goes
		// straight to the mail page with itemNum 1.
		if (mainItemSaveData.stackCount > 1)
		{
			UIs.CloseUI<UIItemHint>();
			UIs.OpenUI<UICountBox>(Text.Get(248u), Text.Get(248u), string.Empty, string.Empty, true, new RewardData(EReward.Item, mainItemSaveData.itemId, 1u), 0, (int)mainItemSaveData.stackCount, new UICountBox.EndCallback(DoSendMail), data);
		}
		else
		{
			data.itemNum = 1;
			UIs.CloseUI<UIItemHint>();
			UIs.OpenUI<UISocial>(UISocial.EFunction.SendMail, string.Empty, data);
			RenderTextureManager.ClearAll();
		}
	}

	private void DoSendMail(object data, int count)
	{
		// TryItemData is unboxed into a copy, so setting itemNum changes only the value passed on.
		TryItemData xData = (TryItemData)data;
		xData.itemNum = (ushort)count;
		UIs.OpenUI<UISocial>(UISocial.EFunction.SendMail, string.Empty, xData);
		RenderTextureManager.ClearAll();
	}

	public void LuckyBagView_OnClick()
	{
		if (Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) && Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects != null && Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects.Length != 0)
		{
			ushort kind = Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind;
			if (Singleton<Data>.Inst.luckyBagData.TryGetValue(kind, out LuckyBagData value))
			{
				// Roll and GetAll bags open the preview with different texts. Other bag kinds show
				// nothing, though the window still closes.
				if (value.kind == ELuckyBag.Roll)
				{
					UIs.OpenPushUI<UIGetItemBox>(Text.Get(202u), Text.Get(199u), value.rewards, false, true);
				}
				else if (value.kind == ELuckyBag.GetAll)
				{
					UIs.OpenPushUI<UIGetItemBox>(Text.Get(202u), Text.Get(200u), value.rewards, false, true);
				}
			}
			UIs.CloseUI<UIItemHint>();
		}
	}

	public void Mask_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
	}

	private void SellDoubleCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result == UICheckBox.ECheckResult.True)
		{
			Handle_SellItem();
		}
	}

	/// <summary>
	/// Sends the sale: gems by gem index and id, wardrobe items through the cash route, and
	/// everything else by bag slot. All of them use sellCount.
	/// </summary>
	private void Handle_SellItem()
	{
		if (ItemUtil.IsGem(mainItemSaveData))
		{
			Singleton<Bag>.Inst.Send_SellGemItem(gemIndex, gemId, sellCount);
		}
		else if (hintFrom == EHintFrom.Wardrobe)
		{
			Singleton<Item>.Inst.Send_SellCashEquip(mainItemSaveData.itemId);
		}
		else
		{
			Singleton<Bag>.Inst.Send_SellItem(bagIndex, itemIndex, mainItemSaveData.itemId, sellCount);
		}
	}

	/// <summary>
	/// Counts of 0 or less are ignored. Purple or gold items, and items priced at 10000 or more,
	/// need a second confirmation before Handle_SellItem runs.
	/// </summary>
	private void SellItem(object data, int count)
	{
		if (count <= 0)
		{
			return;
		}
		bool flag = false;
		if (GUtil.In(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].color, EItemColor.purple, EItemColor.gold))
		{
			flag = true;
		}
		if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].price >= 10000)
		{
			flag = true;
		}
		sellCount = (ushort)count;
		if (flag)
		{
			UIs.OpenUI<UICheckBox>(Text.Get(52295u), Text.Get(52296u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(SellDoubleCheck));
		}
		else
		{
			Handle_SellItem();
		}
	}

	private void DeleteItem(object data, int count)
	{
		Singleton<Bag>.Inst.Send_DeleteItem(bagIndex, itemIndex, mainItemSaveData.itemId, (ushort)count);
	}

	/// <summary>
	/// True while any sub-panel is open. UpdateFunction and UpdateCompareHint use it to hide the
	/// buttons and the compare panel.
	/// </summary>
	private bool HaveSubFunc()
	{
		return haveGemLvUp || haveMakeSuit || haveIdentify || haveGemDismantle || haveEvolutionLvUp || haveEvolutionTransform || haveEvolutionChangeValue || haveMosaicLvUp || haveMosaicTransform;
	}

	public void CloseGemLevelUp_OnClick()
	{
		haveGemLvUp = false;
		UpdateUI();
	}

	public void GemLevelUp_OnClick()
	{
		haveGemLvUp = true;
		UpdateUI();
	}

	/// <summary>
	/// Lets another window swap the gem shown after an upgrade. A gem whose lvPicture is 3010
	/// closes the upgrade panel. Any other gem keeps the panel state and switches the caption.
	/// </summary>
	public void UpdateGemLvUp(ItemSaveData item, ushort _gemIndex)
	{
		mainItemSaveData = item;
		gemId = item.itemId;
		gemIndex = _gemIndex;
		if (Singleton<Data>.Inst.gemData[gemId].lvPicture != 3010)
		{
			initGemLvUp = true;
		}
		else
		{
			haveGemLvUp = false;
			initGemLvUp = false;
		}
		UpdateUI();
	}

	/// <summary>
	/// Fills the gem upgrade costs from the current gem's entry. The special item row and the
	/// effect rows hide when their ids are missing.
	/// </summary>
	public void UpdateGemLvUp()
	{
		((Component)(object)panel_GemLvUp).gameObject.SetActive(haveGemLvUp);
		if (!((Component)(object)panel_GemLvUp).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.gemData.ContainsKey(gemId))
		{
			return;
		}
		ushort needGemId = Singleton<Data>.Inst.gemData[gemId].needGemId;
		if (Singleton<Data>.Inst.itemData.ContainsKey(needGemId))
		{
			lable_GemName.text = Text.Get(996u) + Function.GetItemName(needGemId);
			// gemBagKind is already an EGemBag field, so this cast changes nothing.
			int gemCount = Singleton<Bag>.Inst.GetGemCount((EGemBag)gemBagKind, needGemId);
			lable_Gem.text = Singleton<Item>.Inst.CompareNeedString(gemCount, Singleton<Data>.Inst.gemData[gemId].needGemValue);
		}
		else
		{
			lable_GemName.text = string.Empty;
			lable_Gem.text = string.Empty;
		}
		lable_Money.text = Singleton<Item>.Inst.CompareNeedString((int)Singleton<Role>.Inst.roleData.money, (int)Singleton<Data>.Inst.gemData[gemId].needMoney);
		ushort needSpecialId = Singleton<Data>.Inst.gemData[gemId].needSpecialId;
		if (Singleton<Data>.Inst.itemData.ContainsKey(needSpecialId))
		{
			((Component)(object)lable_SpecialName).gameObject.SetActive(true);
			((Component)(object)lable_Special).gameObject.SetActive(true);
			lable_SpecialName.text = Function.GetItemName(needSpecialId);
			int itemCount = Singleton<Bag>.Inst.GetItemCount(needSpecialId);
			lable_Special.text = Singleton<Item>.Inst.CompareNeedString(itemCount, Singleton<Data>.Inst.gemData[gemId].needSpecialValue);
		}
		else
		{
			((Component)(object)lable_SpecialName).gameObject.SetActive(false);
			((Component)(object)lable_Special).gameObject.SetActive(false);
		}
		ushort nextId = Singleton<Data>.Inst.gemData[gemId].nextId;
		if (Singleton<Data>.Inst.gemData.ContainsKey(nextId))
		{
			// Effects show the next gem's values with the current gem's effect ids, which gives a
			// preview of the result.
			if (Singleton<Data>.Inst.gemData[nextId].effectId1 != 0)
			{
				string text = Function.Get_EffectText(Singleton<Data>.Inst.gemData[gemId].effectId1, Singleton<Data>.Inst.gemData[nextId].value1);
				lable_Effect1.text = text;
				((UIWidget)(object)lable_Effect1).color = Text.blue;
				((Component)(object)lable_Effect1).gameObject.SetActive(true);
			}
			else
			{
				((Component)(object)lable_Effect1).gameObject.SetActive(false);
			}
			if (Singleton<Data>.Inst.gemData[nextId].effectId2 != 0)
			{
				string text2 = Function.Get_EffectText(Singleton<Data>.Inst.gemData[gemId].effectId2, Singleton<Data>.Inst.gemData[nextId].value2);
				lable_Effect2.text = text2;
				((UIWidget)(object)lable_Effect2).color = Text.blue;
				((Component)(object)lable_Effect2).gameObject.SetActive(true);
			}
			else
			{
				((Component)(object)lable_Effect2).gameObject.SetActive(false);
			}
		}
		else
		{
			((Component)(object)lable_Effect1).gameObject.SetActive(false);
			((Component)(object)lable_Effect2).gameObject.SetActive(false);
		}
		label_LevelUpCaption.text = (initGemLvUp ? Text.Get(264u) : Text.Get(263u));
	}

	/// <summary>
	/// Checks money, then the gems, then the special item, and shows a message at the first one
	/// missing. The two item lists are merged into one request.
	/// </summary>
	public void GemLvUp_OnClick()
	{
		if (!Singleton<Data>.Inst.gemData.ContainsKey(gemId))
		{
			return;
		}
		if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)Singleton<Data>.Inst.gemData[gemId].needMoney, true))
		{
			UIs.CloseUI<UIItemHint>();
		}
		else
		{
			if (!Singleton<Bag>.Inst.Get_TryGemBagList(Singleton<Data>.Inst.gemData[gemId].needGemId, Singleton<Data>.Inst.gemData[gemId].needGemValue, out List<TryItemData> data))
			{
				UIs.AddCenterMessage(string.Format(Text.Get(299u), Function.GetItemName(Singleton<Data>.Inst.gemData[gemId].needGemId)));
			}
			else
			{
				if (!Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.gemData[gemId].needSpecialId, Singleton<Data>.Inst.gemData[gemId].needSpecialValue, out List<TryItemData> data2))
				{
					UIs.AddCenterMessage(string.Format(Text.Get(299u), Function.GetItemName(Singleton<Data>.Inst.gemData[gemId].needSpecialId)));
					return;
				}
				data.AddRange(data2);
				// Only Gem (equipped) and Bag origins send. Other origins do nothing after the
				// checks.
				if (hintFrom == EHintFrom.Gem)
				{
					Singleton<Item>.Inst.Send_GemLvUp(gemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)((uint)(gemKind - 10) & 0xFFu), Singleton<Data>.Inst.gemData[gemId].needMoney, data);
				}
				else if (hintFrom == EHintFrom.Bag)
				{
					Singleton<Item>.Inst.Send_GemLvUp(gemId, 0, (byte)gemBagKind, gemIndex, Singleton<Data>.Inst.gemData[gemId].needMoney, data);
				}
			}
		}
	}

	/// <summary>
	/// Passes the slot data to the suit window and closes. gearKind and hintFrom are boxed as their
	/// enum types.
	/// </summary>
	public void AssignMakeSuit_OnClick()
	{
		object[] paramList = new object[1]
		{
			new Dictionary<string, object>
			{
				{
					"bagIndex",
					bagIndex
				},
				{
					"itemIndex",
					itemIndex
				},
				{
					"warriorIndex",
					warriorIndex
				},
				{
					"gearKind",
					gearKind
				},
				{
					"hintFrom",
					hintFrom
				}
			}
		};
		UIs.OpenUI<UISuit>(paramList);
		UIs.CloseUI<UIItemHint>();
	}

	public void CloseMakeSuit_OnClick()
	{
		haveMakeSuit = false;
		UpdateUI();
	}

	public void SuitView_OnClick()
	{
		UIs.CloseUI<UIItemHint>();
		object[] paramList = new object[1]
		{
			new Dictionary<string, object>
			{
				{
					"bagIndex",
					bagIndex
				},
				{
					"itemIndex",
					itemIndex
				},
				{
					"warriorIndex",
					warriorIndex
				},
				{
					"gearKind",
					gearKind
				}
			}
		};
		UIs.OpenUI<UISuitView>(paramList);
	}

	/// <summary>
	/// Uses the first bag entry of the suit item for this equipment. When none is owned, a dialog
	/// offers a way to get one, with the number 50 for item 30001 and 80 otherwise.
	/// </summary>
	public void NormalMakeSuit_OnClick(bool kind = false)
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		ushort makeSuitItem = ItemUtil.GetMakeSuitItem(mainItemSaveData);
		if (Singleton<Bag>.Inst.Get_TryBagList(makeSuitItem, 1, out List<TryItemData> tryBagList))
		{
			if (hintFrom == EHintFrom.Bag)
			{
				Singleton<Item>.Inst.Send_MakeSuit(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, 0, bagIndex, itemIndex);
			}
			else if (hintFrom == EHintFrom.Gear)
			{
				Singleton<Item>.Inst.Send_MakeSuit(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind);
			}
		}
		else
		{
			UIs.OpenWaitUI<UICheckBox>(Text.Get(204u), string.Format(Text.Get(219u), Function.GetItemName(makeSuitItem), (makeSuitItem != 30001) ? 80 : 50), Text.Get(222u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(NormalMakeSuitResult));
		}
		// This runs in both branches. kind true moves the new item to the old slot, and kind false
		// stores a copy of the current item.
		if (kind)
		{
			Singleton<Item>.Inst.Set_NewToOldItem();
		}
		else
		{
			Singleton<Item>.Inst.Set_OldItem(mainItemSaveData.Copy());
		}
		UIs.CloseUI<UIItemHint>();
	}

	/// <summary>
	/// True closes the tooltip, resets the activity id and left times, and opens the dungeon
	/// window. False only closes. The dialog closes in every case.
	/// </summary>
	public void NormalMakeSuitResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UIItemHint>();
			Singleton<Activity>.Inst.activityId = 0;
			Singleton<Activity>.Inst.leftTimes = 0;
			UIs.OpenUI<UIDungeon>();
			break;
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UIItemHint>();
			break;
		}
		UIs.CloseUI<UICheckBox>();
	}

	public void MakeSuit_OnClick()
	{
		haveMakeSuit = true;
		UpdateUI();
	}

	private void UpdateMakeSuit()
	{
		((Component)(object)panel_MakeSuit).gameObject.SetActive(haveMakeSuit);
		if (!((Component)(object)panel_MakeSuit).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		// Shows owned/needed counts for the level 1 and level 2 suit items; each needs exactly 1.
		ushort makeSuitItem = ItemUtil.GetMakeSuitItem(mainItemSaveData);
		ushort makeSuitItem2 = ItemUtil.GetMakeSuitItem(mainItemSaveData, 2);
		label_ElementItemNum_Normal.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(makeSuitItem), 1);
		sprite_ElementIcon_Normal.spriteName = Function.GetItemPicture(makeSuitItem);
		label_EffectItemNum_Assign.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(makeSuitItem2), 1);
		sprite_EffectIcon_Assign.spriteName = Function.GetItemPicture(makeSuitItem2);
	}

	/// <summary>
	/// Fills the identify panel. Row 1 is always shown; row 2 appears only when requireLv is above
	/// 90. When row 2 already has an effect, it shows reroll buttons and a lock; otherwise it shows
	/// the identify button and the possible effects.
	/// </summary>
	public void UpdateIdentify()
	{
		((Component)(object)panel_Identify).gameObject.SetActive(haveIdentify);
		if (!((Component)(object)panel_Identify).gameObject.activeSelf)
		{
			return;
		}
		// The 50 shown here matches the cash amount Effect_OnClick checks when a row is locked.
		label_IdentifyCost.text = string.Format(Text.Get(50916u), 50);
		((UIWidget)sprite_IdentifyElement).color = ((!identifyLock) ? Text.white : Text.gray);
		((Component)sprite_IdentifyElement).collider.enabled = !identifyLock;
		label_ElementItemNum.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(31013), 1);
		sprite_ElementIcon.spriteName = Function.GetItemPicture(31013);
		label_EffectItemNum.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(31014), 1);
		sprite_EffectIcon.spriteName = Function.GetItemPicture(31014);
		// Element needed by row 1. It is compared with the element on the gear in the linked slot,
		// which counts as 0 when that gear has no special effects.
		EFiveElement eFiveElement = ItemUtil.ToNeedElement((EFiveElement)mainItemSaveData.specialEffects[0].kind);
		EGear linkId = Singleton<Data>.Inst.fiveElements[ItemUtil.GearKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId])].linkId;
		int result;
		if (Gear.GetWarriorGear(warriorIndex, linkId).specialEffects != null)
		{
			result = Gear.GetWarriorGear(warriorIndex, linkId).specialEffects[0].kind;
		}
		else
		{
			result = 0;
		}
		EFiveElement eFiveElement2 = (EFiveElement)(byte)result;
		label_Title1.text = Text.Get(52973u) + "\n" + string.Format(Text.Get(52975u), Gear.ToCaption(linkId), (Gear.GetWarriorGear(warriorIndex, linkId).specialEffects == null || Gear.GetWarriorGear(warriorIndex, linkId).specialEffects[0].kind == 0) ? Text.Get(52397u) : ItemUtil.ToCaption((EFiveElement)Gear.GetWarriorGear(warriorIndex, linkId).specialEffects[0].kind)) + ((eFiveElement == eFiveElement2) ? Text.Get(52976u) : Text.Get(52977u));
		((Component)sprite_Element2).gameObject.SetActive(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].requireLv > 90 && mainItemSaveData.specialEffects[1].kind != 0);
		((Component)sprite_Effect2).gameObject.SetActive(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].requireLv > 90 && mainItemSaveData.specialEffects[1].kind != 0);
		((Component)sprite_Identify2).gameObject.SetActive(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].requireLv > 90 && mainItemSaveData.specialEffects[1].kind == 0);
		((Component)toggle_Lock2).gameObject.SetActive(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].requireLv > 90 && mainItemSaveData.specialEffects[1].kind != 0);
		((Component)label_Title2).gameObject.SetActive(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].requireLv > 90);
		((UIWidget)sprite_Element2.sprite_BG).color = ((!identifyLock2) ? Text.white : Text.gray);
		((Component)sprite_Element2.sprite_BG).collider.enabled = !identifyLock2;
		sprite_Element2.sprite_Tip.spriteName = Function.GetItemPicture(31013);
		sprite_Element2.label_Tip.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(31013), 1);
		sprite_Effect2.sprite_Tip.spriteName = Function.GetItemPicture(31120);
		sprite_Effect2.label_Tip.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(31120), 1);
		sprite_Element2.index = 1u;
		sprite_Effect2.index = 1u;
		sprite_Identify2.sprite_Tip.spriteName = Function.GetItemPicture(31119);
		sprite_Identify2.label_Tip.text = string.Format("{0}/{1}", Singleton<Bag>.Inst.GetItemCount(31119), 1);
		EFiveElement eFiveElement3 = (EFiveElement)mainItemSaveData.specialEffects[1].kind;
		EGear linkId2 = Singleton<Data>.Inst.fiveElements[ItemUtil.GearKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId])].linkId2;
		int result2;
		if (Gear.GetWarriorGear(warriorIndex, linkId2).specialEffects != null)
		{
			result2 = Gear.GetWarriorGear(warriorIndex, linkId2).specialEffects[0].kind;
		}
		else
		{
			result2 = 0;
		}
		EFiveElement eFiveElement4 = (EFiveElement)(byte)result2;
		// With a second effect, row 2 compares it with the second linked gear. Without one, it
		// lists the two random effects that identifying may give.
		if (mainItemSaveData.specialEffects[1].kind != 0)
		{
			label_Title2.text = Text.Get(52974u) + "\n" + string.Format(Text.Get(52975u), Gear.ToCaption(linkId2), (Gear.GetWarriorGear(warriorIndex, linkId2).specialEffects == null || Gear.GetWarriorGear(warriorIndex, linkId2).specialEffects[0].kind == 0) ? Text.Get(52397u) : ItemUtil.ToCaption((EFiveElement)Gear.GetWarriorGear(warriorIndex, linkId2).specialEffects[0].kind)) + ((eFiveElement3 == eFiveElement4) ? Text.Get(52976u) : Text.Get(52977u));
		}
		else
		{
			label_Title2.text = Text.Get(52974u) + "\n" + Text.Get(50903u) + "\n" + Text.Get(52978u) + "\n" + Function.Get_RandEffectText(Singleton<Data>.Inst.fiveElements[ItemUtil.GearKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId])].effects2[0]) + Text.Get(50906u) + Function.Get_RandEffectText(Singleton<Data>.Inst.fiveElements[ItemUtil.GearKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId])].effects2[1]);
		}
	}

	public void CloseIdentify_OnClick()
	{
		haveIdentify = false;
		UpdateUI();
	}

	public void Identify_OnClick()
	{
		haveIdentify = true;
		UpdateUI();
	}

	/// <summary>
	/// Rerolls the element of row 1, consuming one item 31013. A locked row 1 ignores the click.
	/// Only Bag and Gear origins send, but the old item is stored and the window closes in either
	/// case.
	/// </summary>
	public void Element_OnClick(uint isReverse = 0u)
	{
		if (identifyLock)
		{
			return;
		}
		if (Singleton<Bag>.Inst.Get_TryBagList(31013, 1, out List<TryItemData> tryBagList))
		{
			if (hintFrom == EHintFrom.Bag)
			{
				Singleton<Item>.Inst.Send_IdentifyItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, 0, bagIndex, itemIndex, 0, (byte)isReverse);
			}
			else if (hintFrom == EHintFrom.Gear)
			{
				Singleton<Item>.Inst.Send_IdentifyItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, 0, (byte)isReverse);
			}
			Singleton<Item>.Inst.Set_OldItem(mainItemSaveData.Copy(), 2);
			UIs.CloseUI<UIItemHint>();
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(50918u));
		}
	}

	/// <summary>
	/// Identifies row 2 by consuming one item 31119, with the row flag fixed at 1.
	/// </summary>
	public void IdentifyReverse_OnClick()
	{
		if (Singleton<Bag>.Inst.Get_TryBagList(31119, 1, out List<TryItemData> tryBagList))
		{
			if (hintFrom == EHintFrom.Bag)
			{
				Singleton<Item>.Inst.Send_IdentifyItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, 0, bagIndex, itemIndex, 0, 1);
			}
			else if (hintFrom == EHintFrom.Gear)
			{
				Singleton<Item>.Inst.Send_IdentifyItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, 0, 1);
			}
			Singleton<Item>.Inst.Set_OldItem(mainItemSaveData.Copy(), 2);
			UIs.CloseUI<UIItemHint>();
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(53038u));
		}
	}

	/// <summary>
	/// Rerolls the effect of row isReverse (0 or 1), consuming item 31014 or 31120. A locked row
	/// whose effect is already at its maximum is refused. A locked row also needs 50 cash, and the
	/// lock flag goes with the request.
	/// </summary>
	public void Effect_OnClick(uint isReverse = 0u)
	{
		if (((isReverse == 0) ? identifyLock : identifyLock2) && HintUtil.isMax(mainItemSaveData.specialEffects[isReverse], ItemUtil.GearKind(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]), (int)isReverse))
		{
			UIs.AddCenterMessage(Text.Get(50922u));
			return;
		}
		byte pLock = (byte)(((isReverse == 0) ? identifyLock : identifyLock2) ? 1u : 0u);
		if (Singleton<Bag>.Inst.Get_TryBagList((ushort)((isReverse != 0) ? 31120 : 31014), 1, out List<TryItemData> tryBagList))
		{
			if ((isReverse == 0) ? identifyLock : identifyLock2)
			{
				if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, 50, true))
				{
					UIs.CloseUI<UIItemHint>();
					return;
				}
			}
			if (hintFrom == EHintFrom.Bag)
			{
				Singleton<Item>.Inst.Send_IdentifyItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, 0, bagIndex, itemIndex, pLock, (byte)isReverse);
			}
			else if (hintFrom == EHintFrom.Gear)
			{
				Singleton<Item>.Inst.Send_IdentifyItem(tryBagList[0].itemNum, tryBagList[0].itemId, tryBagList[0].bagIndex, (byte)tryBagList[0].itemIndex, mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, pLock, (byte)isReverse);
			}
			Singleton<Item>.Inst.Set_OldItem(mainItemSaveData.Copy(), 2);
			UIs.CloseUI<UIItemHint>();
		}
		else
		{
			UIs.AddCenterMessage((isReverse == 0) ? Text.Get(50919u) : Text.Get(53039u));
		}
	}

	/// <summary>
	/// Opens the VIP window on True. The dialog closes for every result.
	/// </summary>
	public void OpenVipUI(UICheckBox.ECheckResult result, object param)
	{
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.OpenUI<UIVIP>();
			break;
		case UICheckBox.ECheckResult.False:
			break;
		}
		UIs.CloseUI<UICheckBox>();
	}

	/// <summary>
	/// Turning the lock on asks for confirmation. Turning it off unlocks at once. The panel redraws
	/// before the dialog is answered.
	/// </summary>
	public void EffectLock2_OnClick()
	{
		if (toggle_Lock2.value)
		{
			UIs.OpenUI<UICheckBox>(string.Format(Text.Get(50916u), 50), Text.Get(357u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(ChkBox_EffectLock2));
		}
		else
		{
			identifyLock2 = false;
		}
		UpdateIdentify();
	}

	/// <summary>
	/// True copies the toggle into identifyLock2 and forces the toggle on. False forces it off.
	/// Cancel flips it.
	/// </summary>
	public void ChkBox_EffectLock2(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			identifyLock2 = toggle_Lock2.value;
			toggle_Lock2.value = true;
			break;
		case UICheckBox.ECheckResult.False:
			toggle_Lock2.value = false;
			break;
		case UICheckBox.ECheckResult.Cancel:
			toggle_Lock2.value = !toggle_Lock2.value;
			break;
		}
		UpdateIdentify();
		UIs.CloseUI<UICheckBox>();
	}

	public void EffectLock_OnClick()
	{
		if (toggle_Lock1.value)
		{
			UIs.OpenUI<UICheckBox>(string.Format(Text.Get(50916u), 50), Text.Get(357u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(ChkBox_EffectLock));
		}
		else
		{
			identifyLock = false;
		}
		UpdateIdentify();
	}

	/// <summary>
	/// Same handling as ChkBox_EffectLock2, for row 1.
	/// </summary>
	public void ChkBox_EffectLock(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			identifyLock = toggle_Lock1.value;
			toggle_Lock1.value = true;
			break;
		case UICheckBox.ECheckResult.False:
			toggle_Lock1.value = false;
			break;
		case UICheckBox.ECheckResult.Cancel:
			toggle_Lock1.value = !toggle_Lock1.value;
			break;
		}
		UpdateIdentify();
		UIs.CloseUI<UICheckBox>();
	}

	public void Evolution_OnClick()
	{
		haveEvolutionLvUp = true;
		UpdateUI();
	}

	public void MosaicLvUp_OnClick()
	{
		haveMosaicLvUp = true;
		UpdateUI();
	}

	public void MosaicTransform_OnClick()
	{
		haveMosaicTransform = true;
		UpdateUI();
	}

	/// <summary>
	/// Closes a visible warrior window and this tooltip, then opens the mosaic window. The second
	/// argument is true only when the tooltip came from the bag.
	/// </summary>
	public void Mosaic_OnClick()
	{
		if (UIs.GetUI<UIWarrior>() != null && UIs.GetUI<UIWarrior>().isVisible)
		{
			UIs.CloseUI<UIWarrior>();
		}
		UIs.CloseUI<UIItemHint>();
		UIs.OpenUI<UIMosaic>(mainItemSaveData, hintFrom == EHintFrom.Bag, new ItemSaveInfo(bagIndex, itemIndex, 1), warriorIndex);
	}

	/// <summary>
	/// One close button serves both the evolution and the mosaic upgrade panels. It also sets the
	/// stone back to normal.
	/// </summary>
	public void CloseEvolution_OnClick()
	{
		haveEvolutionLvUp = false;
		haveMosaicLvUp = false;
		EvolutionLvUpChooesStoneIndex = 0u;
		UpdateUI();
	}

	public void EvolutionTransform_OnClick()
	{
		haveEvolutionTransform = true;
		UpdateUI();
	}

	public void CloseEvolutionTransform_OnClick()
	{
		haveEvolutionTransform = false;
		haveMosaicTransform = false;
		UpdateUI();
	}

	public void EvolutionChangeValue_OnClick()
	{
		haveEvolutionChangeValue = true;
		UpdateUI();
	}

	public void CloseEvolutionChangeValue_OnClick()
	{
		haveEvolutionChangeValue = false;
		EvolutionChangeValue_ChooseIndex = 0;
		UpdateUI();
	}

	/// <summary>
	/// Only the upgrade panel is redrawn, so the rest of the window keeps its state.
	/// </summary>
	public void ChangeEvolutionLvUpStone(uint kind)
	{
		EvolutionLvUpChooesStoneIndex = kind;
		UpdateEvolutionLvUp();
	}

	/// <summary>
	/// Fills the upgrade panel shared by evolution and mosaic upgrades. Texts switch on
	/// haveEvolutionLvUp. Every table is read at the item's current evolutionLv, so that level must
	/// be a valid index in all four tables.
	/// </summary>
	public void UpdateEvolutionLvUp()
	{
		((Component)(object)panel_EvolutionLvUp).gameObject.SetActive(haveEvolutionLvUp || haveMosaicLvUp);
		if (!((Component)(object)panel_EvolutionLvUp).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if ((!ItemUtil.IsCanEvolutionLvUp(mainItemSaveData) || !haveEvolutionLvUp) && !haveMosaicLvUp)
		{
			return;
		}
		// The sixth argument is -1 in evolution mode and 0 in mosaic mode. The eighth is true only
		// when the twelve-star stone is chosen.
		label_Evolution_Default.text = Singleton<Hint>.Inst.DrawText_ForEvolution(label_Evolution_Default, mainItemSaveData, true, 0, false, haveEvolutionLvUp ? (-1) : 0, false, EvolutionLvUpChooesStoneIndex == 2, haveMosaicLvUp);
		label_Evolution_Title.text = (haveEvolutionLvUp ? Text.Get(52629u) : Text.Get(53066u));
		label_Evolution_Title_ChooesStone.text = (haveEvolutionLvUp ? Text.Get(52907u) : Text.Get(53071u));
		label_Evolution_Note_Top.text = (haveEvolutionLvUp ? Text.Get(52739u) : Text.Get(53067u));
		label_Evolution_Note_Bottom.text = (haveEvolutionLvUp ? Text.Get(52630u) : Text.Get(53068u));
		label_Evolution_MoneyKind.text = (haveEvolutionLvUp ? Text.Get(581u) : Text.Get(581u));
		label_Evolution_Btn.text = (haveEvolutionLvUp ? Text.Get(52634u) : Text.Get(53070u));
		List<TryItemData> data = null;
		ItemEvolutionInfo itemEvolutionInfo = Singleton<Hint>.Inst.GetItemEvolutionInfo(mainItemSaveData);
		// The special stone choices appear only when the player owns enough twelve-star stones, or
		// failing that fixed stones, for the current level. The list filled here is not used after
		// this.
		bool flag = (haveEvolutionLvUp ? (Singleton<Bag>.Inst.Get_TryBagList(itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum, out data) || Singleton<Bag>.Inst.Get_TryBagList(itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum, out data)) : (Singleton<Bag>.Inst.Get_TryBagList(itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum, out data) || Singleton<Bag>.Inst.Get_TryBagList(itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum, out data)));
		((Component)sprite_ChooesEvolutionLvUpStone).gameObject.SetActive(flag);
		((Component)(object)evolutionLvUpStone_Fixed).gameObject.SetActive(flag);
		((Component)(object)evolutionLvUpStone_12Star).gameObject.SetActive(flag);
		((Component)(object)evolutionLvUpStone_Normal.sprite_Choice).gameObject.SetActive(EvolutionLvUpChooesStoneIndex == 0);
		((Component)(object)evolutionLvUpStone_Fixed.sprite_Choice).gameObject.SetActive(EvolutionLvUpChooesStoneIndex == 1);
		((Component)(object)evolutionLvUpStone_12Star.sprite_Choice).gameObject.SetActive(EvolutionLvUpChooesStoneIndex == 2);
		evolutionLvUpStone_Normal.label_Caption.text = (haveEvolutionLvUp ? Text.Get(1393u) : Text.Get(3120u));
		evolutionLvUpStone_Normal.label_Tip.text = (haveEvolutionLvUp ? Text.Get(52908u) : Text.Get(3123u));
		evolutionLvUpStone_Fixed.label_Caption.text = (haveEvolutionLvUp ? Text.Get(2872u) : Text.Get(3122u));
		evolutionLvUpStone_Fixed.label_Tip.text = (haveEvolutionLvUp ? Text.Get(52909u) : Text.Get(3124u));
		evolutionLvUpStone_12Star.label_Caption.text = (haveEvolutionLvUp ? Text.Get(2873u) : Text.Get(3121u));
		evolutionLvUpStone_12Star.label_Tip.text = (haveEvolutionLvUp ? Text.Get(52910u) : Text.Get(3125u));
		if (ItemUtil.IsCanEvolutionLvUp(mainItemSaveData) || haveMosaicLvUp)
		{
			for (int i = 0; i < sprite_Star.Length; i++)
			{
				SetEvolutionHintStar(sprite_Star[i], Consts.Unity_Color_DarkerGeay, true);
			}
			// The twelve-star stone lights every star. Otherwise stars up to evolutionLv are lit
			// as a preview of the next level. Example: level 3 lights stars 0 to 3.
			if (EvolutionLvUpChooesStoneIndex == 2)
			{
				for (int j = 0; j < sprite_Star.Length; j++)
				{
					SetEvolutionHintStar(sprite_Star[j], Consts.Unity_Color_White, true);
				}
			}
			else
			{
				for (int k = 0; k < sprite_Star.Length; k++)
				{
					if (mainItemSaveData.evolutionLv + 1 > k)
					{
						SetEvolutionHintStar(sprite_Star[k], Consts.Unity_Color_White, true);
					}
					else
					{
						SetEvolutionHintStar(sprite_Star[k], Consts.Unity_Color_DarkerGeay, true);
					}
				}
			}
		}
		int itemCount;
		// Item, owned count and money come from the chosen stone's table. The normal stone uses
		// the item's own evolution info.
		switch (EvolutionLvUpChooesStoneIndex)
		{
		case 0:
			label_Evolution_Item.text = Function.GetItemName(itemEvolutionInfo.itemId, true);
			itemCount = Singleton<Bag>.Inst.GetItemCount(itemEvolutionInfo.itemId);
			label_Evolution_ItemNum.text = SetColorText(itemCount, itemEvolutionInfo.itemNeedNum);
			label_Evolution_Money.text = SetColorText(Singleton<Role>.Inst.roleData.money, itemEvolutionInfo.money);
			break;
		case 1:
			label_Evolution_Item.text = (haveEvolutionLvUp ? Function.GetItemName(itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, true) : Function.GetItemName(itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, true));
			itemCount = ((!haveEvolutionLvUp) ? Singleton<Bag>.Inst.GetItemCount(itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId) : Singleton<Bag>.Inst.GetItemCount(itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId));
			label_Evolution_ItemNum.text = (haveEvolutionLvUp ? SetColorText(itemCount, itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum) : SetColorText(itemCount, itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum));
			label_Evolution_Money.text = (haveEvolutionLvUp ? SetColorText(Singleton<Role>.Inst.roleData.money, itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].money) : SetColorText(Singleton<Role>.Inst.roleData.money, itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].money));
			break;
		case 2:
			label_Evolution_Item.text = (haveEvolutionLvUp ? Function.GetItemName(itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, true) : Function.GetItemName(itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId, true));
			itemCount = ((!haveEvolutionLvUp) ? Singleton<Bag>.Inst.GetItemCount(itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId) : Singleton<Bag>.Inst.GetItemCount(itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId));
			label_Evolution_ItemNum.text = (haveEvolutionLvUp ? SetColorText(itemCount, itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum) : SetColorText(itemCount, itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum));
			label_Evolution_Money.text = (haveEvolutionLvUp ? SetColorText(Singleton<Role>.Inst.roleData.money, itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].money) : SetColorText(Singleton<Role>.Inst.roleData.money, itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].money));
			break;
		}
		// The normal stone shows its table rate, and both special stones always show 100.
		label_Evolution_Rate.text = string.Format(Text.Get(52633u), (EvolutionLvUpChooesStoneIndex == 0) ? itemEvolutionInfo.rate : ((ushort)100));
	}

	/// <summary>
	/// Sends an evolution or mosaic upgrade with the chosen stone. kind is true when called again
	/// from ReFreshMainItemSaveData; it then moves the new item to the old slot instead of storing
	/// the current one. Missing money closes the tooltip and the result window.
	/// </summary>
	public void DoEvolutionLvUp(bool kind = false)
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if (!ItemUtil.IsCanEvolutionLvUp(mainItemSaveData) && !haveMosaicLvUp)
		{
			return;
		}
		List<TryItemData> pTryBagList = null;
		ItemEvolutionInfo itemEvolutionInfo = Singleton<Hint>.Inst.GetItemEvolutionInfo(mainItemSaveData);
		uint num = 0u;
		ushort pItemId = 0;
		ushort pNeedNum = 0;
		if (haveEvolutionLvUp)
		{
			switch (EvolutionLvUpChooesStoneIndex)
			{
			case 0:
				num = itemEvolutionInfo.money;
				pItemId = itemEvolutionInfo.itemId;
				pNeedNum = itemEvolutionInfo.itemNeedNum;
				break;
			case 1:
				num = itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].money;
				pItemId = itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId;
				pNeedNum = itemEvolutionData_Fixed.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum;
				break;
			case 2:
				num = itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].money;
				pItemId = itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId;
				pNeedNum = itemEvolutionData_12Star.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum;
				break;
			}
		}
		else if (haveMosaicLvUp)
		{
			switch (EvolutionLvUpChooesStoneIndex)
			{
			case 0:
				num = itemEvolutionInfo.money;
				pItemId = itemEvolutionInfo.itemId;
				pNeedNum = itemEvolutionInfo.itemNeedNum;
				break;
			case 1:
				num = itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].money;
				pItemId = itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId;
				pNeedNum = itemEvolutionData_Fixed_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum;
				break;
			case 2:
				num = itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].money;
				pItemId = itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemId;
				pNeedNum = itemEvolutionData_12Star_Mosaic.itemEvolutionInfo[mainItemSaveData.evolutionLv].itemNeedNum;
				break;
			}
		}
		if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)num, true))
		{
			if (UIs.GetUI<UIItemHint>() != null && UIs.GetUI<UIItemHint>().isVisible)
			{
				UIs.CloseUI<UIItemHint>();
			}
			if (UIs.GetUI<UIResultItem>() != null && UIs.GetUI<UIResultItem>().isVisible)
			{
				UIs.CloseUI<UIResultItem>();
			}
		}
		else if (Singleton<Bag>.Inst.Get_TryBagList(pItemId, pNeedNum, out pTryBagList))
		{
			// The twelve-star stone waits for confirmation. The money and item list travel in
			// DoEvoLvUpCheck to the callback.
			if (EvolutionLvUpChooesStoneIndex == 2)
			{
				DoEvoLvUpCheck dataEx = new DoEvoLvUpCheck
				{
					tryItemData = pTryBagList,
					kind = kind,
					needMoney = num
				};
				UIs.OpenUI<UICheckBox>(Text.Get(52631u), string.Format(Text.Get(52911u), Function.GetItemName(mainItemSaveData.itemId, true)), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(DoEvolutionLvUpCheck), dataEx);
			}
			else
			{
				if (haveEvolutionLvUp)
				{
					switch (hintFrom)
					{
					case EHintFrom.Bag:
						Singleton<Item>.Inst.SendEvolutionLvUp(mainItemSaveData.itemId, 0, bagIndex, itemIndex, num, pTryBagList, (byte)EvolutionLvUpChooesStoneIndex);
						break;
					case EHintFrom.Gear:
						Singleton<Item>.Inst.SendEvolutionLvUp(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, num, pTryBagList, (byte)EvolutionLvUpChooesStoneIndex);
						break;
					}
				}
				else if (haveMosaicLvUp)
				{
					// Bag and the two mosaic-in-bag origins upgrade the item in its bag slot.
					// Mosaic_Gear_Gear upgrades the slot on the warrior's gear, and
					// Mosaic_Bag_Gear targets the host item in the bag.
					switch (hintFrom)
					{
					case EHintFrom.Bag:
					case EHintFrom.Mosaic_Bag_Bag:
					case EHintFrom.Mosaic_Gear_Bag:
						Singleton<Item>.Inst.SendMosaicLvUp(mainItemSaveData.itemId, 0, bagIndex, itemIndex, num, pTryBagList, (byte)EvolutionLvUpChooesStoneIndex, 0);
						break;
					case EHintFrom.Mosaic_Gear_Gear:
						Singleton<Item>.Inst.SendMosaicLvUp(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, num, pTryBagList, (byte)EvolutionLvUpChooesStoneIndex, (byte)mosaicKind);
						break;
					case EHintFrom.Mosaic_Bag_Gear:
						Singleton<Item>.Inst.SendMosaicLvUp(mosaic_ItemId, 0, mosaic_BagIndex, mosaic_ItemIndex, num, pTryBagList, (byte)EvolutionLvUpChooesStoneIndex, (byte)mosaicKind);
						break;
					}
				}
				if (kind)
				{
					Singleton<Item>.Inst.Set_NewToOldItem();
				}
				else
				{
					Singleton<Item>.Inst.Set_OldItem(mainItemSaveData);
				}
			}
		}
		else
		{
			UIs.AddCenterMessage(string.Format(Text.Get(52538u), Function.GetItemName(pItemId, true)));
		}
	}

	/// <summary>
	/// Confirmation result for the twelve-star stone. It sends the same request DoEvolutionLvUp
	/// would have sent, using the cost saved in param.
	/// </summary>
	private void DoEvolutionLvUpCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result == UICheckBox.ECheckResult.True)
		{
			DoEvoLvUpCheck doEvoLvUpCheck = (DoEvoLvUpCheck)param;
			if (haveEvolutionLvUp)
			{
				switch (hintFrom)
				{
				case EHintFrom.Bag:
					Singleton<Item>.Inst.SendEvolutionLvUp(mainItemSaveData.itemId, 0, bagIndex, itemIndex, doEvoLvUpCheck.needMoney, doEvoLvUpCheck.tryItemData, (byte)EvolutionLvUpChooesStoneIndex);
					break;
				case EHintFrom.Gear:
					Singleton<Item>.Inst.SendEvolutionLvUp(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, doEvoLvUpCheck.needMoney, doEvoLvUpCheck.tryItemData, (byte)EvolutionLvUpChooesStoneIndex);
					break;
				}
			}
			else if (haveMosaicLvUp)
			{
				switch (hintFrom)
				{
				case EHintFrom.Bag:
				case EHintFrom.Mosaic_Bag_Bag:
				case EHintFrom.Mosaic_Gear_Bag:
					Singleton<Item>.Inst.SendMosaicLvUp(mainItemSaveData.itemId, 0, bagIndex, itemIndex, doEvoLvUpCheck.needMoney, doEvoLvUpCheck.tryItemData, (byte)EvolutionLvUpChooesStoneIndex, 0);
					break;
				case EHintFrom.Mosaic_Gear_Gear:
					Singleton<Item>.Inst.SendMosaicLvUp(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, doEvoLvUpCheck.needMoney, doEvoLvUpCheck.tryItemData, (byte)EvolutionLvUpChooesStoneIndex, (byte)mosaicKind);
					break;
				case EHintFrom.Mosaic_Bag_Gear:
					Singleton<Item>.Inst.SendMosaicLvUp(mosaic_ItemId, 0, mosaic_BagIndex, mosaic_ItemIndex, doEvoLvUpCheck.needMoney, doEvoLvUpCheck.tryItemData, (byte)EvolutionLvUpChooesStoneIndex, (byte)mosaicKind);
					break;
				}
			}
			if (doEvoLvUpCheck.kind)
			{
				Singleton<Item>.Inst.Set_NewToOldItem();
			}
			else
			{
				Singleton<Item>.Inst.Set_OldItem(mainItemSaveData);
			}
		}
	}

	/// <summary>
	/// Resolves the main item again after a result and repeats the last action. LvUp and Mosaic
	/// stop with a message at evolutionLv 12. ChangeValue stops when the chosen stat is already at
	/// its maximum.
	/// </summary>
	public void ReFreshMainItemSaveData(EvolutionDoAngin kind)
	{
		mainItemSaveData = Singleton<Bag>.Inst.GetBagItem(bagIndex, itemIndex);
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			// When the bag slot is empty, the mosaic in slot mosaicKind of the host item becomes
			// the main item.
			mainItemSaveData = Singleton<Bag>.Inst.GetBagItem(mosaic_BagIndex, mosaic_ItemIndex);
			if (Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) && mosaicKind != 0)
			{
				mainItemSaveData = new ItemSaveData(mainItemSaveData.mosaicEffects[(byte)mosaicKind - 1].mosaicId, 1, mainItemSaveData.mosaicEffects[(byte)mosaicKind - 1].mosaicLv);
			}
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			mainItemSaveData = Singleton<Bag>.Inst.GetGemBagItem(gemBagKind, gemId);
		}
		compareItemSaveData = default(ItemSaveData);
		if (gearKind != 0)
		{
			compareItemSaveData = Gear.GetWarriorGear(warriorIndex, gearKind);
		}
		else if (gemKind != 0)
		{
			compareItemSaveData = Gear.GetWarriorGem(warriorIndex, gemKind);
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			mainItemSaveData = compareItemSaveData;
			compareItemSaveData = default(ItemSaveData);
		}
		// All bag indexes at zero, with gearKind set, means the mosaic sits on equipped gear, so
		// it is read from the gear's slot.
		if (Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) && bagIndex == 0 && itemIndex == 0 && mosaic_BagIndex == 0 && mosaic_ItemIndex == 0 && gearKind != 0 && kind == EvolutionDoAngin.Mosaic)
		{
			mainItemSaveData = new ItemSaveData(mainItemSaveData.mosaicEffects[(byte)mosaicKind - 1].mosaicId, 1, mainItemSaveData.mosaicEffects[(byte)mosaicKind - 1].mosaicLv);
		}
		switch (kind)
		{
		case EvolutionDoAngin.LvUp:
		case EvolutionDoAngin.Mosaic:
			if (mainItemSaveData.evolutionLv == 12)
			{
				UIs.AddCenterMessage(Text.Get(38645u));
			}
			else
			{
				DoEvolutionLvUp(true);
			}
			break;
		case EvolutionDoAngin.ChangeValue:
			if (EvolutionChangeValue_ChooseIndex != 4)
			{
				if ((int)Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].randomEffects[EvolutionChangeValue_ChooseIndex - 1].min + Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].randomEffects[EvolutionChangeValue_ChooseIndex - 1].maxAdd <= mainItemSaveData.randomValues[EvolutionChangeValue_ChooseIndex - 1])
				{
					UIs.AddCenterMessage(Text.Get(38645u));
					return;
				}
			}
			else if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[2].value * 10 <= mainItemSaveData.growValue)
			{
				UIs.AddCenterMessage(Text.Get(38645u));
				return;
			}
			DoEvolutionChangeValue(true);
			break;
		}
	}

	/// <summary>
	/// Previews an evolution or mosaic transform. The target item id is effects[0].kind and the
	/// cost row is changeNeedData[effects[0].value - 1]. The preview copies the random values, rank
	/// and grow value, and then lists each cost with owned against needed.
	/// </summary>
	public void UpdateEvolutionTransform()
	{
		((Component)(object)panel_EvolutionTransform).gameObject.SetActive(haveEvolutionTransform || haveMosaicTransform);
		if (!((Component)(object)panel_EvolutionTransform).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) || !Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId) || Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1 > Singleton<Data>.Inst.changeNeedData.Length || !Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind))
		{
			return;
		}
		ItemSaveData zero = new ItemSaveData(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind, 1, 0);
		for (int i = 0; i < mainItemSaveData.randomValues.Length; i++)
		{
			// The last random value uses the target's minimum when the source's third random
			// effect is 0. Otherwise it is copied unchanged.
			zero.randomValues[i] = ((i != mainItemSaveData.randomValues.Length - 1) ? mainItemSaveData.randomValues[i] : ((ushort)((Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].randomEffects[2].effect == 0) ? Singleton<Data>.Inst.itemData[zero.itemId].randomEffects[2].min : mainItemSaveData.randomValues[i])));
		}
		// When tranformSpecial is 1, growValue is set to the target's effects[2].value times 10.
		// Example: 8 gives 80.
		if (Singleton<Data>.Inst.itemData[zero.itemId].tranformSpecial == 1)
		{
			zero.rank = mainItemSaveData.rank;
			zero.growValue = (ushort)(Singleton<Data>.Inst.itemData[zero.itemId].effects[2].value * 10);
		}
		else
		{
			zero.rank = mainItemSaveData.rank;
			zero.growValue = mainItemSaveData.growValue;
		}
		label_EvolutionTransform_DefaultTransform.text = Singleton<Hint>.Inst.DrawText_ForEvolution(label_EvolutionTransform_DefaultTransform, zero, false, (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].randomEffects[2].effect == 0) ? Singleton<Data>.Inst.itemData[zero.itemId].randomEffects[2].maxAdd : ((ushort)0), false, haveEvolutionTransform ? (-1) : 0, Singleton<Data>.Inst.itemData[zero.itemId].tranformSpecial == 1, false, haveMosaicTransform);
		ChangeNeedData changeNeedData = Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1];
		string text = string.Empty;
		string text2 = string.Empty;
		// Cash and money lines are added only when nonzero. Item lines need both an id and a
		// count.
		if (changeNeedData.spend_Cash != 0)
		{
			text = text + Text.Get(846u) + "\n";
			text2 = text2 + SetColorText(Singleton<Role>.Inst.roleData.cash, changeNeedData.spend_Cash) + "\n";
		}
		if (changeNeedData.spend_Money != 0)
		{
			text = text + Text.Get(581u) + "\n";
			text2 = text2 + SetColorText(Singleton<Role>.Inst.roleData.money, changeNeedData.spend_Money) + "\n";
		}
		for (int j = 0; j < changeNeedData.spendItem.Length; j++)
		{
			if (changeNeedData.spendItem[j].itemId != 0 && changeNeedData.spendItem[j].value != 0)
			{
				text += Function.GetItemName(changeNeedData.spendItem[j].itemId, true);
				int itemCount = Singleton<Bag>.Inst.GetItemCount(changeNeedData.spendItem[j].itemId);
				text2 += SetColorText(itemCount, changeNeedData.spendItem[j].value);
				// Newlines are added after every item except the last array entry, so an empty
				// last entry can leave a trailing newline.
				if (changeNeedData.spendItem.Length - 1 != j)
				{
					text += "\n";
				}
			}
		}
		label_EvolutionTransform_Title.text = (haveEvolutionTransform ? Text.Get(59263u) : Text.Get(53072u));
		label_EvolutionTransform_DownNote.text = (haveEvolutionTransform ? Text.Get(59268u) : "");
		label_EvolutionTransform_ItemName.text = text;
		label_EvolutionTransform_Num.text = text2;
		// The mosaic title shows the level text for scale and for scale + 1.
		label_EvolutionTransform_TitleNote.text = (haveEvolutionTransform ? string.Format(Text.Get(52740u), Function.GetItemName(mainItemSaveData.itemId, true), Function.GetItemName(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].kind, true)) : string.Format(Text.Get(53073u), Function.GetItemName(mainItemSaveData.itemId, true), Singleton<Item>.Inst.GetMosaicLevelString(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].scale), Singleton<Item>.Inst.GetMosaicLevelString((ushort)(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].scale + 1))));
	}

	/// <summary>
	/// Sends the transform. The first cost item is required. The second is optional only when its
	/// id is 0, and only its first bag entry is added. Cash, then money, are checked. Gear-side
	/// transforms also need one free bag slot.
	/// </summary>
	public void DoEvolutionTransform()
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if (!ItemUtil.IsEvolution(mainItemSaveData) && !ItemUtil.IsMosaic(mainItemSaveData))
		{
			return;
		}
		if (!Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[0].itemId, Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[0].value, out List<TryItemData> tryBagList))
		{
			UIs.AddCenterMessage(string.Format(Text.Get(954u), Function.GetItemName(Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[0].itemId, true)));
			return;
		}
		if (!Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[1].itemId, Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[1].value, out List<TryItemData> tryBagList2))
		{
			if (Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[1].itemId != 0)
			{
				UIs.AddCenterMessage(string.Format(Text.Get(954u), Function.GetItemName(Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spendItem[1].itemId, true)));
				return;
			}
		}
		if (tryBagList2.Count != 0)
		{
			tryBagList.Add(tryBagList2[0]);
		}
		uint spend_Cash = Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spend_Cash;
		if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (int)spend_Cash, true))
		{
			if (UIs.GetUI<UIItemHint>() != null && UIs.GetUI<UIItemHint>().isVisible)
			{
				UIs.CloseUI<UIItemHint>();
			}
			if (UIs.GetUI<UIResultItem>() != null && UIs.GetUI<UIResultItem>().isVisible)
			{
				UIs.CloseUI<UIResultItem>();
			}
		}
		else
		{
			uint spend_Money = Singleton<Data>.Inst.changeNeedData[Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[0].value - 1].spend_Money;
			if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)spend_Money, true))
			{
				if (UIs.GetUI<UIItemHint>() != null && UIs.GetUI<UIItemHint>().isVisible)
				{
					UIs.CloseUI<UIItemHint>();
				}
				if (UIs.GetUI<UIResultItem>() != null && UIs.GetUI<UIResultItem>().isVisible)
				{
					UIs.CloseUI<UIResultItem>();
				}
			}
			else
			{
				if (haveEvolutionTransform)
				{
					switch (hintFrom)
					{
					case EHintFrom.Bag:
						Singleton<Item>.Inst.SendEvolution(mainItemSaveData.itemId, 0, bagIndex, itemIndex, spend_Money, spend_Cash, tryBagList);
						break;
					case EHintFrom.Gear:
						if (!Singleton<Bag>.Inst.CheckBag(1))
						{
							UIs.CloseUI<UIItemHint>();
							return;
						}
						Singleton<Item>.Inst.SendEvolution(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, spend_Money, spend_Cash, tryBagList);
						break;
					}
				}
				else if (haveMosaicTransform)
				{
					switch (hintFrom)
					{
					case EHintFrom.Mosaic_Gear_Gear:
						if (!Singleton<Bag>.Inst.CheckBag(1))
						{
							UIs.CloseUI<UIItemHint>();
							return;
						}
						Singleton<Item>.Inst.SendMosaicEvolution(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, spend_Money, spend_Cash, tryBagList, (byte)mosaicKind);
						break;
					case EHintFrom.Mosaic_Bag_Gear:
						Singleton<Item>.Inst.SendMosaicEvolution(mosaic_ItemId, 0, mosaic_BagIndex, mosaic_ItemIndex, spend_Money, spend_Cash, tryBagList, (byte)mosaicKind);
						break;
					case EHintFrom.Bag:
					case EHintFrom.Mosaic_Bag_Bag:
					case EHintFrom.Mosaic_Gear_Bag:
						Singleton<Item>.Inst.SendMosaicEvolution(mainItemSaveData.itemId, 0, bagIndex, itemIndex, spend_Money, spend_Cash, tryBagList);
						break;
					}
				}
				Singleton<Item>.Inst.Set_OldItem(mainItemSaveData);
			}
		}
	}

	/// <summary>
	/// Fills the value-change panel. Buttons are numbered from 1, no choice is highlighted, the
	/// last button shows the quality text, and the others show one evolution stat each.
	/// </summary>
	public void UpdateEvolutionChangeValue()
	{
		((Component)(object)panel_EvolutionChangeValue).gameObject.SetActive(haveEvolutionChangeValue);
		if (!((Component)(object)panel_EvolutionChangeValue).gameObject.activeSelf)
		{
			return;
		}
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if (!ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]))
		{
			return;
		}
		label_EvolutionChangeValue_ItemName.text = Function.GetItemName(mainItemSaveData.itemId, true);
		SetChooseBtnIndex();
		SetEvolutionChangeValueChoose(-1);
		for (int i = 0; i < btn_EvolutionChangeValue.Length; i++)
		{
			if (i == btn_EvolutionChangeValue.Length - 1)
			{
				btn_EvolutionChangeValue[i].label_Caption.text = Singleton<Hint>.Inst.DrawText_Quality(string.Empty, mainItemSaveData);
			}
			else
			{
				btn_EvolutionChangeValue[i].label_Caption.text = Singleton<Hint>.Inst.DrawText_ForEvolution(btn_EvolutionChangeValue[i].label_Caption, mainItemSaveData, false, 0, false, i);
			}
		}
		UpdateEvolutionChangeValueNeedLabel();
	}

	/// <summary>
	/// Choice 4 uses the grow cost row and the others use the value cost row. An index past the
	/// table blanks both labels.
	/// </summary>
	public void UpdateEvolutionChangeValueNeedLabel()
	{
		if (EvolutionChangeValue_ChooseIndex != 0)
		{
			ushort num = ((EvolutionChangeValue_ChooseIndex != 4) ? Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].evolution_ValueIndex : Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].evolution_GrowUpIndex);
			if (num > Singleton<Data>.Inst.changeNeedData.Length)
			{
				label_EvolutionChangeValue_NeedItemName.text = "";
				label_EvolutionChangeValue_Num.text = "";
				return;
			}
			ChangeNeedData changeNeedData = Singleton<Data>.Inst.changeNeedData[num - 1];
			string text = string.Empty;
			string text2 = string.Empty;
			if (changeNeedData.spend_Cash != 0)
			{
				text = text + Text.Get(846u) + "\n";
				text2 = text2 + SetColorText(Singleton<Role>.Inst.roleData.cash, changeNeedData.spend_Cash) + "\n";
			}
			if (changeNeedData.spend_Money != 0)
			{
				text = text + Text.Get(581u) + "\n";
				text2 = text2 + SetColorText(Singleton<Role>.Inst.roleData.money, changeNeedData.spend_Money) + "\n";
			}
			for (int i = 0; i < changeNeedData.spendItem.Length; i++)
			{
				if (changeNeedData.spendItem[i].itemId != 0 && changeNeedData.spendItem[i].value != 0)
				{
					text += Function.GetItemName(changeNeedData.spendItem[i].itemId, true);
					int itemCount = Singleton<Bag>.Inst.GetItemCount(changeNeedData.spendItem[i].itemId);
					text2 += SetColorText(itemCount, changeNeedData.spendItem[i].value);
					if (changeNeedData.spendItem.Length - 1 != i)
					{
						text += "\n";
					}
				}
			}
			label_EvolutionChangeValue_NeedItemName.text = text;
			label_EvolutionChangeValue_Num.text = text2;
		}
		else
		{
			label_EvolutionChangeValue_NeedItemName.text = string.Empty;
			label_EvolutionChangeValue_Num.text = string.Empty;
		}
	}

	/// <summary>
	/// Button indexes start at 1, so the highlight goes on index - 1.
	/// </summary>
	public void EvolutionChangeChoose_OnClick(uint index)
	{
		SetEvolutionChangeValueChoose((int)(index - 1));
		EvolutionChangeValue_ChooseIndex = (int)index;
		UpdateEvolutionChangeValueNeedLabel();
	}

	/// <summary>
	/// Sends a value change for the chosen stat. A stat is at its maximum when min plus maxAdd is
	/// at most the current value, for example min 10, maxAdd 5 and current 15. Grow is at its
	/// maximum when effects[2].value times 10 is at most growValue. Items, then cash, then money
	/// are checked.
	/// </summary>
	public void DoEvolutionChangeValue(bool kind = false)
	{
		if (!Singleton<Data>.Inst.itemData.ContainsKey(mainItemSaveData.itemId))
		{
			return;
		}
		if (!ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[mainItemSaveData.itemId]))
		{
			return;
		}
		if (EvolutionChangeValue_ChooseIndex != 0)
		{
			ushort num = ((EvolutionChangeValue_ChooseIndex != 4) ? Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].evolution_ValueIndex : Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].evolution_GrowUpIndex);
			if (num > Singleton<Data>.Inst.changeNeedData.Length)
			{
				return;
			}
			if (EvolutionChangeValue_ChooseIndex != 4)
			{
				if ((int)Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].randomEffects[EvolutionChangeValue_ChooseIndex - 1].min + Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].randomEffects[EvolutionChangeValue_ChooseIndex - 1].maxAdd <= mainItemSaveData.randomValues[EvolutionChangeValue_ChooseIndex - 1])
				{
					UIs.AddCenterMessage(Text.Get(38645u));
					return;
				}
			}
			else if (Singleton<Data>.Inst.itemData[mainItemSaveData.itemId].effects[2].value * 10 <= mainItemSaveData.growValue)
			{
				UIs.AddCenterMessage(Text.Get(38645u));
				return;
			}
			if (!Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[0].itemId, Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[0].value, out List<TryItemData> tryBagList))
			{
				UIs.AddCenterMessage(string.Format(Text.Get(954u), Function.GetItemName(Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[0].itemId, true)));
				return;
			}
			// The second cost item is skipped only when its id is 0; any other missing item stops
			// the request.
			if (!Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[1].itemId, Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[1].value, out List<TryItemData> tryBagList2) && Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[1].itemId != 0)
			{
				UIs.AddCenterMessage(string.Format(Text.Get(954u), Function.GetItemName(Singleton<Data>.Inst.changeNeedData[num - 1].spendItem[1].itemId, true)));
				return;
			}
			if (tryBagList2.Count != 0)
			{
				tryBagList.Add(tryBagList2[0]);
			}
			uint spend_Cash = Singleton<Data>.Inst.changeNeedData[num - 1].spend_Cash;
			if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (int)spend_Cash, true))
			{
				if (UIs.GetUI<UIItemHint>() != null && UIs.GetUI<UIItemHint>().isVisible)
				{
					UIs.CloseUI<UIItemHint>();
				}
				if (UIs.GetUI<UIResultItem>() != null && UIs.GetUI<UIResultItem>().isVisible)
				{
					UIs.CloseUI<UIResultItem>();
				}
			}
			else
			{
				uint spend_Money = Singleton<Data>.Inst.changeNeedData[num - 1].spend_Money;
				if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)spend_Money, true))
				{
					if (UIs.GetUI<UIItemHint>() != null && UIs.GetUI<UIItemHint>().isVisible)
					{
						UIs.CloseUI<UIItemHint>();
					}
					if (UIs.GetUI<UIResultItem>() != null && UIs.GetUI<UIResultItem>().isVisible)
					{
						UIs.CloseUI<UIResultItem>();
					}
				}
				else
				{
					switch (hintFrom)
					{
					case EHintFrom.Bag:
						Singleton<Item>.Inst.SendEvolutionChangeValue(mainItemSaveData.itemId, 0, bagIndex, itemIndex, spend_Money, spend_Cash, (byte)EvolutionChangeValue_ChooseIndex, 0, tryBagList);
						break;
					case EHintFrom.Gear:
						Singleton<Item>.Inst.SendEvolutionChangeValue(mainItemSaveData.itemId, Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId, warriorIndex, (byte)gearKind, spend_Money, spend_Cash, (byte)EvolutionChangeValue_ChooseIndex, 0, tryBagList);
						break;
					}
					if (kind)
					{
						Singleton<Item>.Inst.Set_NewToOldItem();
					}
					else
					{
						Singleton<Item>.Inst.Set_OldItem(mainItemSaveData);
					}
				}
			}
		}
	}

	/// <summary>
	/// Highlights only the button at index; -1 clears all of them.
	/// </summary>
	public void SetEvolutionChangeValueChoose(int index)
	{
		for (int i = 0; i < btn_EvolutionChangeValue.Length; i++)
		{
			if (i == index)
			{
				((Component)(object)btn_EvolutionChangeValue[i].sprite_Choice).gameObject.SetActive(true);
			}
			else
			{
				((Component)(object)btn_EvolutionChangeValue[i].sprite_Choice).gameObject.SetActive(false);
			}
		}
	}

	public void SetChooseBtnIndex()
	{
		for (int i = 0; i < btn_EvolutionChangeValue.Length; i++)
		{
			btn_EvolutionChangeValue[i].index = (uint)(i + 1);
		}
	}

	/// <summary>
	/// Shows or hides one star and sets its colour.
	/// </summary>
	public void SetEvolutionHintStar(UISprite spriteStar, Color color, bool enable)
	{
		((Component)(object)spriteStar).gameObject.SetActive(enable);
		((UIWidget)(object)spriteStar).color = color;
	}

	/// <summary>
	/// Formats owned/needed with the owned part red when short. Example: 3 owned and 5 needed gives
	/// a red "3" followed by "/5".
	/// </summary>
	public string SetColorText(int bagItemNum = 0, ushort needNum = 0)
	{
		if (bagItemNum >= needNum)
		{
			return $"{Text.ColorText(bagItemNum.ToString(), Text.white)}/{needNum}";
		}
		return $"{Text.ColorText(bagItemNum.ToString(), Text.red)}/{needNum}";
	}

	public string SetColorText(uint bagItemNum = 0u, uint needNum = 0u)
	{
		if (bagItemNum >= needNum)
		{
			return $"{Text.ColorText(bagItemNum.ToString(), Text.white)}/{needNum}";
		}
		return $"{Text.ColorText(bagItemNum.ToString(), Text.red)}/{needNum}";
	}

	public string SetColorText(uint bagItemNum = 0u, ushort needNum = 0)
	{
		if (bagItemNum < needNum)
		{
			return string.Format("{0}/{1}", Text.ColorText(bagItemNum.ToString(), Text.red), needNum);
		}
		return string.Format("{0}/{1}", Text.ColorText(bagItemNum.ToString(), Text.white), needNum);
	}

	/// <summary>
	/// Level and exp state passed through CheckLvExp and Get_NextLv. For level 300 and above, level
	/// already includes the 300 offset.
	/// </summary>
	public struct LvUpInfo
	{
		public int level;

		public uint exp;

		public bool isMaxLevel;
	}

	/// <summary>
	/// Payload boxed into the use confirmation dialog, so that UseItemCheckCallBack can send the
	/// same request later.
	/// </summary>
	public struct UseItemInfo
	{
		public int count;

		public int itemId;

		public int bagIndex;

		public int itemIndex;

		public int npcId;

		public int warriorIndex;
	}
}
