/*
 * Drives the character page for the main role and partners. It switches among attribute, bag,
 * sell, enhance, gem, soul and void-state panels through two fields: currentFunction, and
 * currentWarriorIndex, where 0 means the main role. OnLoadComplete wires three scroll lists and
 * builds the sell grid once. OnOpenUI reads the requested function and partner, rebuilds the
 * partner and item lists, then calls UpdateUI, which toggles panels and tab colours and then calls
 * every section update, several of which return at once when their panel is hidden. Tab and button
 * handlers change the function or selection, rebuild itemSaveInfoList through
 * UpdateItemSellInfoList, and call UpdateUI again. Sales and think-gem feeding are collected in
 * itemSellInfoList and itemGemUseInfoList before requests go out through the Bag and Item
 * singletons. RecEnhanceStart animates an enhancement result and then redraws the enhance and gear
 * views.
 */
#define DEBUG_LEVEL_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides three UIController hooks: OnLoadComplete for one-time wiring, OnOpenUI for each
/// opening, and OnCloseUI for cleanup. Unity's per-frame Update, near the end of the class, keeps
/// the page indicator and the partner scroll arrow in step with the scroll lists, so those two
/// widgets need no manual refresh from the handlers.
/// </summary>
public class UIWarrior : UIController {
	#region Consts
	/// <summary>
	/// 每行物件數。
	/// </summary>
	const byte itemPerRow = 5;
	/// <summary>
	/// 每列物件數。
	/// </summary>
	const byte itemPerColumn = 4;
	/// <summary>
	/// 每頁物件數。
	/// </summary>
	const byte itemPerPage = 20;
	/// <summary>
	/// 強化動畫的圖片數。
	/// </summary>
	const int max_Action = 2;
	/// <summary>
	/// 靈魂物件數。
	/// </summary>
	const int soulItem = 6;
	/// <summary>
	/// 只升一次。
	/// </summary>
	const byte isLvUp = 1;
	/// <summary>
	/// 一次升級到最高。
	/// </summary>
	const byte isMaxLvUp = 2;
	/// <summary>
	/// 強化等級限制。
	/// </summary>
	const int Limit_EnhanceLv = 11;
	/// <summary>
	/// 提升顏色用道具。
	/// </summary>
	const ushort ColorUp_ItemId = 31001;
	/// <summary>
	/// 提升思考顏色用道具。
	/// </summary>
	const ushort ThinkColorUp_ItemId = 43385;
	#endregion

	#region 介面物件 - Inspector屬性
	/// <summary>
	/// 人物屬性。
	/// </summary>
	public ButtonController sprite_AttributeTag = null;
	/// <summary>
	/// 背包。
	/// </summary>
	public ButtonController sprite_BagTag = null;
	/// <summary>
	/// 強化。
	/// </summary>
	public ButtonController Sprite_EnhanceTag = null;
	/// <summary>
	/// 養育。
	/// </summary>
	public ButtonController sprite_GemTag = null;
	/// <summary>
	/// 靈魂。
	/// </summary>
	public ButtonController sprite_SoulTag = null;
	/// <summary>
	/// 虛星潛能。
	/// </summary>
	public ButtonController sprite_VoidStateTag = null;
	/// <summary>
	/// 背包控制項。
	/// </summary>
	public UIScrollController scrollController_Bag = null;
	/// <summary>
	/// 夥伴清單控制項。
	/// </summary>
	public UIScrollController scrollController_Warrior = null;
	/// <summary>
	/// 主角等級。
	/// </summary>
	public UILabel label_PlayerLv = null;
	/// <summary>
	/// 主角職業。
	/// </summary>
	public UISprite sprite_PlayerCareer = null;
	/// <summary>
	/// 主角提示。
	/// </summary>
	public UISprite sprite_PlayerHint = null;
	/// <summary>
	/// 上、下提示箭號。
	/// </summary>
	public UISprite sprite_Arrow = null;
	/// <summary>
	/// 裝備控制項。
	/// </summary>
	public UIPanel panel_Gear = null;
	/// <summary>
	/// 服飾項圖片。
	/// </summary>
	public UIItemController cashWeaponItem = null;
	/// <summary>
	/// 飾品圖片。
	/// </summary>
	public UIItemController cashClothesItem = null;
	/// <summary>
	/// 角色顯示紋理。
	/// </summary>
	public UITexture showModel_Texture = null;
	/// <summary>
	/// 角色顯示位置。
	/// </summary>
	public Transform showModel_Position = null;
	/// <summary>
	/// 服飾項空位置。
	/// </summary>
	public GameObject position_CashWeapon = null;
	/// <summary>
	/// 飾品項空位置。
	/// </summary>
	public GameObject position_CashClothes = null;
	/// <summary>
	/// 戰鬥力。
	/// </summary>
	public UILabel label_FightPoint = null;
	/// <summary>
	/// 姓名。
	/// </summary>
	public UILabel label_PlayerName = null;
	/// <summary>
	/// 修改姓名小圖片。
	/// </summary>
	public UISprite sprite_EditName = null;
	/// <summary>
	/// 一鍵裝備小圖片。
	/// </summary>
	public UISprite sprite_AllEquip = null;
	/// <summary>
	/// 開啟衣櫃小圖示。
	/// </summary>
	public UISprite sprite_Wardrobe = null;
	/// <summary>
	/// 飛升等級。
	/// </summary>
	public UILabel label_FlyLevel = null;
	/// <summary>
	/// 屬性控制項。
	/// </summary>
	public UIPanel panel_Attribute = null;
	/// <summary>
	/// 關係鑑。
	/// </summary>
	public UIButton button_Experence = null;
	/// <summary>
	/// 等級。
	/// </summary>
	public UILabel label_Lv = null;
	/// <summary>
	/// 職業名稱。
	/// </summary>
	public UILabel label_Career = null;
	/// <summary>
	/// ID編號。
	/// </summary>
	public UILabel label_RoleId = null;
	/// <summary>
	/// 經驗。
	/// </summary>
	public UILabel label_Exp = null;
	/// <summary>
	/// 生命。
	/// </summary>
	public UILabel label_Hp = null;
	/// <summary>
	/// 攻擊。
	/// </summary>
	public UILabel label_Atk = null;
	/// <summary>
	/// 魔法。
	/// </summary>
	public UILabel label_Matk = null;
	/// <summary>
	/// 防禦。
	/// </summary>
	public UILabel label_Def = null;
	/// <summary>
	/// Hit and avoid labels receive FightFormula.GetAttribute results for
	/// EFightFormulaAttribute.Hit and Avoid. Both UpdatePlayerAttribute and
	/// UpdatePressWarriorAttribute write them, so they always show whichever character is selected.
	/// </summary>
	public UILabel label_Hit = null;
	public UILabel label_Avoid = null;
	/// <summary>
	/// 物理格檔率。
	/// </summary>
	public UILabel label_AtkDef = null;
	/// <summary>
	/// 魔法格檔率。
	/// </summary>
	public UILabel label_MatkDef = null;
	/// <summary>
	/// Critical, critical-defence and savvy labels are filled the same way from
	/// EFightFormulaAttribute.Cri, CriDef and Savvy. UpdatePlayerAttribute computes them for
	/// warrior slot 0, and UpdatePressWarriorAttribute computes them for the selected partner.
	/// </summary>
	public UILabel label_Cri = null;
	public UILabel label_CriDef = null;
	public UILabel label_Savvy = null;
	/// <summary>
	/// 爆擊攻擊。
	/// </summary>
	public UILabel label_CriAtk = null;
	/// <summary>
	/// 職業說明。
	/// </summary>
	public UILabel label_Star = null;
	/// <summary>
	/// 經驗條。
	/// </summary>
	public UISlider slider_Exp = null;
	/// <summary>
	/// 左邊＜＜。
	/// </summary>
	public UISprite sprite_Left = null;
	/// <summary>
	/// 右邊＞＞。
	/// </summary>
	public UISprite sprite_Right = null;
	/// <summary>
	/// 背包控制項。
	/// </summary>
	public UIPanel panel_Bag = null;
	/// <summary>
	/// 背包數量。
	/// </summary>
	public UILabel label_Bag = null;
	/// <summary>
	/// 銅板數量。
	/// </summary>
	public UILabel label_Money = null;
	/// <summary>
	/// 金元寶數量。
	/// </summary>
	public UILabel label_Cash = null;
	/// <summary>
	/// 背包出售按鈕。
	/// </summary>
	public ButtonController sprite_Sell = null;
	/// <summary>
	/// 增加背包說明提示。
	/// </summary>
	public UIWidget widget_BagInfo = null;
	/// <summary>
	/// 做晶球說明。
	/// </summary>
	public UIWidget widget_GemInfo = null;

	/// <summary>
	/// 頁數指示控制項。
	/// </summary>
	public PagePointController pagePoint = null;
	/// <summary>
	/// 重設頁數指示控制項。
	/// </summary>
	private bool Reset_PagePoint = false;
	/// <summary>
	/// 個人能力小藥水量圖片。
	/// </summary>
	public UISprite sprite_countTonic = null;
	/// <summary>
	/// 增加背包小圖片。
	/// </summary>
	public UISprite sprite_Add = null;
	/// <summary>
	/// 顯示比較小圖片。
	/// </summary>
	public ButtonController sprite_CompareInfo = null;
	/// <summary>
	/// 增加背包說明提示。
	/// </summary>
	public UILabel label_BagInfo1 = null;
	/// <summary>
	/// 背包說明提示。
	/// </summary>
	public UILabel label_BagInfo2 = null;
	/// <summary>
	/// UpdateGem toggles only the sprite_Choice child of these three buttons, lighting the one
	/// whose bag matches Singleton&lt;Item&gt;.Inst.currentGemBag (Body, Mouth or Think). Nothing
	/// else on them is changed by this class.
	/// </summary>
	public ButtonController btn_gemKindBody = null;
	public ButtonController btn_gemKindMouth = null;
	public ButtonController btn_gemKindThink = null;

	/// <summary>
	/// 出售功能控制項。
	/// </summary>
	public UIPanel panel_Sell = null;
	/// <summary>
	/// 出售功能出售數量。
	/// </summary>
	public UILabel label_SellTitle = null;
	/// <summary>
	/// 出售功能價格。
	/// </summary>
	public UILabel label_SellMoney = null;
	/// <summary>
	/// 出售限制過濾按鈕。
	/// </summary>
	public ButtonController btn_Filter = null;

	/// <summary>
	/// 養育功能控制項。
	/// </summary>
	public UIPanel panel_Gem = null;
	/// <summary>
	/// 戰鬥力標題。
	/// </summary>
	public UILabel label_FightingCaption = null;
	/// <summary>
	/// 戰鬥力。
	/// </summary>
	public UILabel label_Fighting = null;
	/// <summary>
	/// 名稱。
	/// </summary>
	public UILabel label_Name = null;
	/// <summary>
	/// 提升晶球顏色標題。
	/// </summary>
	public UILabel label_ColorUpCaption = null;
	/// <summary>
	/// 晶球紋理。
	/// </summary>
	public UITexture texture_Gem = null;

	/// <summary>
	/// 提升顏色控制項。
	/// </summary>
	public UIPanel panel_ColorUp = null;
	/// <summary>
	/// 箭頭圖。
	/// </summary>
	public UISprite sprite_Dir = null;
	/// <summary>
	/// 升級條件小圖片。
	/// </summary>
	public UISprite sprite_ColorUpNeed = null;
	/// <summary>
	/// 原本晶球色號圖片。
	/// </summary>
	public ButtonController sprite_Color1 = null;
	/// <summary>
	/// 提升後晶球色號圖片。
	/// </summary>
	public ButtonController sprite_Color2 = null;
	/// <summary>
	/// 消耗道具名稱。
	/// </summary>
	public UILabel label_CostName = null;
	/// <summary>
	/// 消耗道具數量。
	/// </summary>
	public UILabel label_CostNum = null;
	/// <summary>
	/// 提升一級按鈕。
	/// </summary>
	public ButtonController btn_ColorUp = null;
	/// <summary>
	/// 是否提升晶球顏色。
	/// </summary>
	private bool colorUp = false;
	/// <summary>
	/// 提升晶球顏色標題。
	/// </summary>
	public UILabel label_ShowRate = null;

	/// <summary>
	/// 升丹強化控制項。
	/// </summary>
	public UIPanel panel_Enhance = null;
	/// <summary>
	/// 裝備圖片。
	/// </summary>
	public UISprite sprite_Gear = null;
	/// <summary>
	/// 強化中圖片。
	/// </summary>
	public UISprite sprite_ActionEnhance = null;
	/// <summary>
	/// 裝備名稱與等級。
	/// </summary>
	public UILabel label_GearLv = null;
	/// <summary>
	/// 目前效果說明。
	/// </summary>
	public UILabel label_CurrentEffect = null;
	/// <summary>
	/// 下一等級效果說明。
	/// </summary>
	public UILabel label_NextEffect = null;

	/// <summary>
	/// 需求等級。
	/// </summary>
	public UILabel label_RequireLv = null;
	/// <summary>
	/// 需求銅板。
	/// </summary>
	public UILabel label_RequireMoney = null;
	/// <summary>
	/// 需求材料。
	/// </summary>
	public UILabel label_RequireMaterial = null;
	/// <summary>
	/// 需求銅板數量。
	/// </summary>
	public UILabel label_RequireMoneyNumber = null;
	/// <summary>
	/// 需求材料數量。
	/// </summary>
	public UILabel label_RequireMaterialNumber = null;
	/// <summary>
	/// 成功或失敗。
	/// </summary>
	public UILabel label_Action;
	/// <summary>
	/// +1、+2。
	/// </summary>
	public UILabel label_AddLv;
	/// <summary>
	/// 強化成功率。
	/// </summary>
	public UILabel label_RandomRate;
	/// <summary>
	/// 全部強化按鈕圖片。
	/// </summary>
	public UISprite sprite_EnhanceAll;

	/// <summary>
	/// 靈魂功能控制項。
	/// </summary>
	public UIPanel panel_Soul = null;
	/// <summary>
	/// 靈魂功能分頁。
	/// </summary>
	public PagePointController pagePoint_Soul = null;
	/// <summary>
	/// 靈魂列表。
	/// </summary>
	public UIScrollController scrollController_Soul = null;
	/// <summary>
	/// 戰鬥力。
	/// </summary>
	public UILabel label_FightPointSoul;
	/// <summary>
	/// 姓名。
	/// </summary>
	public UILabel label_PlayerNameSoul;
	/// <summary>
	/// 思考等級。
	/// </summary>
	public UILabel label_ThinkLv;
	/// <summary>
	/// 目前效果。
	/// </summary>
	public UILabel label_Effect;
	/// <summary>
	/// 升級後效果。
	/// </summary>
	public UILabel label_EffectLvUp;
	/// <summary>
	/// 思考度標題。
	/// </summary>
	public UILabel label_ThinkExpTitle;
	/// <summary>
	/// 思考度。
	/// </summary>
	public UILabel label_TkinkExp;
	/// <summary>
	/// 思考度條。
	/// </summary>
	public UISlider slider_ThinkExp;
	/// <summary>
	/// 獲得思考度自身道具使用數量。
	/// </summary>
	public UILabel label_ThinkInfo = null;
	/// <summary>
	/// 靈魂物件陣列。
	/// </summary>
	CountTonicItem[,] soulItems = null;
	/// <summary>
	/// 目前功能。
	/// </summary>
	private EUIWarriorFunction currentFunction = EUIWarriorFunction.Attribute;
	/// <summary>
	/// 目前夥伴。
	/// </summary>
	private ushort currentWarriorIndex = 0;
	/// <summary>
	/// 靈魂角色圖。
	/// </summary>
	public UITexture texture_SoulBG;

	/// <summary>
	/// 虛星潛能控制項
	/// </summary>
	public UIPanel panel_VoidState = null;
	/// <summary>
	/// 效果說明項
	/// </summary>
	public VoidStateController controller_SkillInfo = null;
	/// <summary>
	/// 虛星潛能項目
	/// </summary>
	public VoidStateItemController[] controller_SkillItemInfo = new VoidStateItemController[4];
	/// <summary>
	/// 虛星潛能等級
	/// </summary>
	public UILabel label_VoidStateLv = null;
	/// <summary>
	/// 虛星潛能經驗值
	/// </summary>
	public UILabel label_VoidStateExp = null;
	/// <summary>
	/// 虛星潛能精力值
	/// </summary>
	public UILabel label_VoidStatePower = null;
	/// <summary>
	/// 虛星潛能進度條
	/// </summary>
	public UISlider slider_VoidStateExp = null;
	/// <summary>
	/// 玩家姓名
	/// </summary>
	public UILabel label_VoidStatePlayerName = null;

	/// <summary>
	/// 目前選擇升級的虛星潛能
	/// </summary>
	private EVoidState currentVoidState = EVoidState.ShianTian;
	#endregion 介面物件 - Inspector屬性
	#region 資料變數
	#region 介面物件 - 移動容器元件
	/// <summary>
	/// 夥伴資料結構。
	/// </summary>
	class WarriorItem {
		/// <summary>
		/// ScrollController_Warrior_OnInit fills every field of this wrapper from the cell's own
		/// components and from its children named Sprite_Warrior, Label_Lv, Label_Name and
		/// Sprite_Hint. A renamed child in the prefab therefore breaks initialisation.
		/// </summary>
		public UIWarriorController warriorWidget;
		/// <summary>
		/// triggerInfo on this trigger holds the boxed int list position written by
		/// ScrollController_Warrior_OnUpdate. Warrior_OnClick reads it back and maps it to a
		/// partner key through warriorSaveInfoList.
		/// </summary>
		public UIEventTrigger eventTrigger;
		public UISprite sprite_Warrior;
		public UILabel label_Lv;
		public UILabel label_Name;
		/// <summary>
		/// Starts hidden, and is shown only on the Enhance tab for list positions present in
		/// hintList. Switching tabs or redrawing cells hides it again for every other function.
		/// </summary>
		public UISprite sprite_Hint;
	}
	/// <summary>
	/// 夥伴,座標。
	/// </summary>
	WarriorItem[,] warriorItems = null;
	/// <summary>
	/// 背包資料結構。
	/// </summary>
	class BagItem {
		/// <summary>
		/// Each bag cell carries one page of itemPerPage (20) widgets. Only element 0 exists in the
		/// prefab, as the child named Item. ScrollController_Bag_OnInit clones elements 1–19 from
		/// it and lays them out in rows of itemPerRow.
		/// </summary>
		public UIItemController[] itemWidgets = new UIItemController[itemPerPage];
	}
	/// <summary>
	/// 背包,座標。
	/// </summary>
	BagItem[,] bagItems = null;
	/// <summary>
	/// 靈魂資料結構。
	/// </summary>
	class CountTonicItem {
		/// <summary>
		/// Each soul cell carries soulItem (6) rows. Row 0 is the prefab child Item, and
		/// ScrollController_Soul_OnInit clones rows 1–5 and stacks them vertically beneath it.
		/// </summary>
		public CountTonicController[] itemWidgets = new CountTonicController[soulItem];
	}
	#endregion 介面物件 - 移動容器元件

	#region 介面物件 - 功能選單
	/// <summary>
	/// 裝備道具陣列。
	/// </summary>
	public UIItemController[] gearItems = new UIItemController[10];
	/// <summary>
	/// 穿戴項按鈕。
	/// </summary>
	public ButtonController[] positions = new ButtonController[10];
	/// <summary>
	/// 夥伴星星數圖片陣列。
	/// </summary>
	public UISprite[] sprite_Star = new UISprite[5];
	/// <summary>
	/// 拍賣物品格子陣列。
	/// </summary>
	public UIItemController[] sellItems = new UIItemController[itemPerPage];

	/// <summary>
	/// 晶球資料結構陣列。
	/// </summary>
	public UIItemController[] gemItems = new UIItemController[6];
	/// <summary>
	/// 晶球按鈕陣列。
	/// </summary>
	public ButtonController[] gemPostions = new ButtonController[6];
	/// <summary>
	/// 強化動畫紋理陣列。
	/// </summary>
	public UITexture[] texture_Actions = new UITexture[max_Action];

	/// <summary>
	/// 目前強化的裝備欄位。
	/// </summary>
	private EGear currentEnhanceGear = EGear.Weapon;

	#endregion 介面物件 - 功能選單

	#region 身分管理變數
	/// <summary>
	/// 夥伴索引清單。
	/// </summary>
	private List<ushort> warriorSaveInfoList = new List<ushort>();
	/// <summary>
	/// 背包索引清單。
	/// </summary>
	private List<ItemSaveInfo> itemSaveInfoList = new List<ItemSaveInfo>();
	/// <summary>
	/// 拍賣，物品索引清單。
	/// </summary>
	private List<ItemSaveInfo> itemSellInfoList = new List<ItemSaveInfo>();
	/// <summary>
	/// 養育本身，道具使用清單。
	/// </summary>
	public List<ItemGemUseInfo> itemGemUseInfoList = new List<ItemGemUseInfo>();
	/// <summary>
	/// 拍賣，揀物品到拍賣列表之中。使用客戶端傳送至伺服器之結構。
	/// </summary>
	private List<TryItemData> SellBagList = new List<TryItemData>();
	/// <summary>
	/// 提示索引清單。
	/// </summary>
	private List<int> hintList = new List<int>();
	#endregion 身分管理變數

	#region 介面使用變數
	/// <summary>
	/// 強化方式。
	/// </summary>
	public enum EEnhance : byte {
		/// <summary>
		/// 閒置狀態。
		/// </summary>
		None	= 0,
		/// <summary>
		/// 一次強化。
		/// </summary>
		One		= 1,
		/// <summary>
		/// 十次強化。
		/// </summary>
		Ten		= 2,
		/// <summary>
		/// 強化所有裝備。
		/// </summary>
		All		= 3,
	}
	/// <summary>
	/// 夥伴功能編碼。
	/// </summary>
	public enum EUIWarriorFunction : byte {
		/// <summary>
		/// 屬性功能。
		/// </summary>
		Attribute,
		/// <summary>
		/// 裝備功能。
		/// </summary>
		Bag,
		/// <summary>
		/// 強化功能。
		/// </summary>
		Enhance,
		/// <summary>
		/// 晶球功能。
		/// </summary>
		Gem,
		/// <summary>
		/// 拍賣功能。
		/// </summary>
		Sell,
		/// <summary>
		/// 靈魂功能。
		/// </summary>
		Soul,
		/// <summary>
		/// 虛星潛能功能。
		/// </summary>
		VoidState,
	}
	/// <summary>
	/// 目前選擇的晶球編號。
	/// </summary>
	private int currentGemIndex = 0;
	/// <summary>
	/// 主角是否有強化提示。
	/// </summary>
	private bool playerHint = false;
	/// <summary>
	/// 夥伴清單一次顯示的數量。
	/// </summary>
	private int maxWarrior = 4;
	#endregion 介面使用變數
	#endregion 資料變數

	#region Extensions - UI Controller
	/// <summary>
	/// Runs once when the UI finishes loading. Each scroll controller gets its OnInitializeEnd and
	/// OnItemUpdate callbacks before its Initialize is called. The method then hides the main role
	/// hint and the enhance tab tip, builds the sell grid, and numbers the gear position buttons.
	/// </summary>
	protected override void OnLoadComplete()
    {
        scrollController_Warrior.OnInitializeEnd = new DragItemControllerInitEnd(ScrollController_Warrior_OnInit);
        scrollController_Warrior.OnItemUpdate = new DragItemUpdateProc(ScrollController_Warrior_OnUpdate);
        scrollController_Warrior.Initialize();

        scrollController_Bag.OnInitializeEnd = new DragItemControllerInitEnd(ScrollController_Bag_OnInit);
        scrollController_Bag.OnItemUpdate = new DragItemUpdateProc(ScrollController_Bag_OnUpdate);
        scrollController_Bag.Initialize();

        scrollController_Soul.OnInitializeEnd = new DragItemControllerInitEnd(ScrollController_Soul_OnInit);
        scrollController_Soul.OnItemUpdate = new DragItemUpdateProc(ScrollController_Soul_OnUpdate);
        scrollController_Soul.Initialize();

        sprite_PlayerHint.gameObject.SetActive(false);
        Sprite_EnhanceTag.sprite_Tip.gameObject.SetActive(false);

        // Builds the sell grid. Slot 0 is the ItemWidget child of panel_Sell, and every other slot
        // is a clone given the same parent and scale, so all twenty share one coordinate space.
        for (int i = 0; i < sellItems.Length; i++)
        {
            if (i == 0) sellItems[i] = panel_Sell.transform.FindChild("ItemWidget").GetComponent<UIItemController>();
            else
            {
                GameObject source = (GameObject)Instantiate(sellItems[0].gameObject);
                source.transform.parent = sellItems[0].transform.parent;
                source.transform.localScale = sellItems[0].transform.localScale;
                sellItems[i] = source.GetComponent<UIItemController>();
            }

            // The layout is 5 slots per row on a 74-unit step, measured from slot 0. Slot 7 lands
            // in column 2, row 1, at offset (148, -74); slot 19 lands at (296, -222).
            sellItems[i].transform.localPosition = sellItems[0].transform.localPosition + new Vector3(74 * (i % 5), -74 * Mathf.FloorToInt(i / 5), 0);
            // Each slot is first drawn with item id 0 and no click handler, so the grid starts
            // blank until UpdateSell fills it from itemSellInfoList.
            sellItems[i].UpdateWidget(false, 0, 1, 0, null, null, 0, true, 0);
        }

        // Gives each gear position button its array position as index. Position_OnClick adds
        // EGear.Helm to a uint index to get the gear kind, and UpdateGear uses the same offset
        // when it addresses these buttons.
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].index = (uint)i;
        }
    }

    /// <summary>
    /// Runs on every opening. paramList[0], when present, is unboxed as a byte function code and
    /// paramList[1] as a ushort partner index. A boxed value of another numeric type makes the cast
    /// throw. Missing values fall back to Attribute and to the partner shown last time.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Mirrors the saved compare-info setting on the toggle, because the setting can change
        // while the page is closed.
        sprite_CompareInfo.sprite_Choice.gameObject.SetActive(Singleton<Setting>.Inst.showCompareInfoEnable);

        // 強化動畫紋理
        TextureManager.Load("status_train1", texture_Actions[0]);
        TextureManager.Load("status_train2", texture_Actions[1]);

        TextureManager.Load("Soul_32219", texture_SoulBG);//靈魂BG

        // The byte is cast straight to EUIWarriorFunction, so 4 opens Sell and 6 opens VoidState.
        // VoidState is re-checked a few lines below against the role flag.
        currentFunction = (EUIWarriorFunction)(paramList.Length >= 1 ? (byte)paramList[0] : (byte)0);
        currentWarriorIndex = paramList.Length >= 2 ? (ushort)paramList[1] : currentWarriorIndex;

        // 有滿足條件的虛星潛能角色才開啟
        sprite_VoidStateTag.gameObject.SetActive(CheckVoidStateMark());
        // A request to open directly on VoidState falls back to Attribute when CheckVoidStateMark
        // is false. This keeps the opening tab consistent with the tab button that was just
        // hidden.
        if (currentFunction == EUIWarriorFunction.VoidState)
        {
            currentFunction = CheckVoidStateMark() ? currentFunction : EUIWarriorFunction.Attribute;
        }

        //虛星潛能
        currentVoidState = EVoidState.ShianTian;

        // Colour-up mode and the enhance selection are reset on each opening, so a previous
        // visit's mode or slot does not carry over. The weapon slot is the default enhance target.
        colorUp = false;
        currentEnhanceGear = EGear.Weapon;

        // Clears the main UI hint flag and the sell filter, then rebuilds the split data for the
        // chosen character before any panel reads it. ScrollController_Soul_OnUpdate reads that
        // split data through tempSplistData.
        Singleton<Warrior>.Inst.HintForMainUI = false;
        Singleton<Item>.Inst.ResetFilter();
        Singleton<Bag>.Inst.UpdateSplistData(currentWarriorIndex);

        // 初始化
        UpdateWarrior(true);
        // The order matters. UpdateWarrior fills warriorSaveInfoList, which UpdateUI checks for
        // VoidState. UpdateItemSellInfoList fills itemSaveInfoList, which the bag list reads while
        // UpdateUI redraws it.
        UpdateItemSellInfoList();
        UpdateUI();

        // Uses the property rather than the field, so the enhancing sprite is hidden as well.
        startAction = false;

        // 查詢VIP資訊
        Singleton<Item>.Inst.Send_QueryVipInfo();

        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Bag);

        base.OnOpenUI(callByPrevius, paramList);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // Frees the render textures used by the model preview and resets the item filter, so the
        // next opening starts from a clean preview and an unfiltered bag.
        RenderTextureManager.ClearAll();

        Singleton<Item>.Inst.ResetFilter();

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// 依照目前功能更新整個介面。
    /// </summary>
    /// <param name="init">是否重設列表位置。</param>
    /// <param name="refresh">是否強制刷新背包。</param>
    public void UpdateUI(bool init = true, bool refresh = false)
    {
        // 虛星潛能列表中沒有目前夥伴時，改為主角
        if (currentFunction == EUIWarriorFunction.VoidState && !warriorSaveInfoList.Contains(currentWarriorIndex))
        {
            // The VoidState list holds only partners at level 300 or above. If the selected
            // partner is not in it, the selection falls back to index 0, the main role, before any
            // section reads currentWarriorIndex.
            currentWarriorIndex = 0;
        }
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        // Colour-up mode survives only at level 65 or above; below that it is forced off. This
        // matches UpdateGem, which hides btn_ColorUp under level 65, so the mode cannot remain on
        // without its toggle.
        colorUp = colorUp && !(warriorSaveData.level < 65);

        // 面板顯示
        panel_Gear.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Attribute, EUIWarriorFunction.Bag, EUIWarriorFunction.Enhance }));
        panel_Attribute.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Attribute }));
        // The bag list doubles as the picker for gems and souls. It shows for Bag, Sell and Soul,
        // and for Gem only while colour-up mode is off, when panel_ColorUp does not take its
        // place. The && binds tighter than ||, so the Gem condition is evaluated as one unit.
        panel_Bag.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag, EUIWarriorFunction.Sell, EUIWarriorFunction.Soul }) || currentFunction == EUIWarriorFunction.Gem && !colorUp);
        panel_Sell.gameObject.SetActive(currentFunction == EUIWarriorFunction.Sell);
        panel_Gem.gameObject.SetActive(currentFunction == EUIWarriorFunction.Gem);
        panel_Soul.gameObject.SetActive(currentFunction == EUIWarriorFunction.Soul);
        pagePoint_Soul.gameObject.SetActive(currentFunction == EUIWarriorFunction.Soul);
        panel_ColorUp.gameObject.SetActive(currentFunction == EUIWarriorFunction.Gem && colorUp);
        panel_Enhance.gameObject.SetActive(currentFunction == EUIWarriorFunction.Enhance);
        panel_VoidState.gameObject.SetActive(currentFunction == EUIWarriorFunction.VoidState);
        // The page indicator follows the same rule as the bag list, since it pages through that
        // list. Update then feeds it a page count and the current page every frame.
        pagePoint.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag, EUIWarriorFunction.Sell, EUIWarriorFunction.Soul }) || currentFunction == EUIWarriorFunction.Gem && !colorUp);
        sprite_AllEquip.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag }));
        // The wardrobe icon appears only on Bag and only for the main role, index 0.
        sprite_Wardrobe.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag }) && currentWarriorIndex == 0);
        sprite_CompareInfo.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag }));
        // Passed as the reset flag to pagePoint.Set_Info in Update. Nothing in this class sets it
        // back to false.
        Reset_PagePoint = true;

        // 分頁顏色
        sprite_AttributeTag.sprite_BG.color = currentFunction == EUIWarriorFunction.Attribute ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        // The bag tab stays highlighted while in Sell, because Sell is entered from the bag's sell
        // button rather than from its own tab.
        sprite_BagTag.sprite_BG.color = GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag, EUIWarriorFunction.Sell }) ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        Sprite_EnhanceTag.sprite_BG.color = currentFunction == EUIWarriorFunction.Enhance ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        sprite_GemTag.sprite_BG.color = currentFunction == EUIWarriorFunction.Gem ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        sprite_SoulTag.sprite_BG.color = currentFunction == EUIWarriorFunction.Soul ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        sprite_VoidStateTag.sprite_BG.color = currentFunction == EUIWarriorFunction.VoidState ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        sprite_AttributeTag.label_Caption.color = currentFunction == EUIWarriorFunction.Attribute ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_BagTag.label_Caption.color = GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag, EUIWarriorFunction.Sell }) ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        Sprite_EnhanceTag.label_Caption.color = currentFunction == EUIWarriorFunction.Enhance ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_GemTag.label_Caption.color = currentFunction == EUIWarriorFunction.Gem ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_SoulTag.label_Caption.color = currentFunction == EUIWarriorFunction.Soul ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        sprite_VoidStateTag.label_Caption.color = currentFunction == EUIWarriorFunction.VoidState ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

        // 更新各功能
        UpdateAttribute();
        // Every section update runs whatever the function is. Several return immediately when
        // their panel has just been hidden, so the visibility toggles above must come first or the
        // sections would draw against stale panel states.
        UpdateGear();
        UpdateGem();
        UpdateColorUp();
        UpdateBag(init, refresh);
        UpdateEnhance();
        UpdateRole();
        UpdateSoul();
        UpdateVoidState();
        UpdateThinkGem();
        // UpdateSell is a coroutine that waits one fixed update before checking panel_Sell. It
        // starts it through CoroutineMgr, as all sell-grid redraws in this class do.
        CoroutineMgr.StartCoroutineEx(UpdateSell());
    }

    #endregion Extensions - UI Controller

    #region Extensions - 移動容器

    /// <summary>
    /// 拜訪,夥伴,列表控制項初始化。
    /// </summary>
    /// <param name="items">移動列表物件集合。</param>
    private void ScrollController_Warrior_OnInit(GameObject[,] items)
    {
        // items is indexed [line, item]. The wrapper array copies its shape so
        // ScrollController_Warrior_OnUpdate can address a cell with the same lineIndex and
        // itemIndex the controller passes in.
        warriorItems = new WarriorItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                warriorItems[i, j] = new WarriorItem();
                warriorItems[i, j].warriorWidget = items[i, j].GetComponent<UIWarriorController>();
                warriorItems[i, j].eventTrigger = items[i, j].GetComponent<UIEventTrigger>();
                warriorItems[i, j].sprite_Warrior = items[i, j].transform.FindChild("Sprite_Warrior").GetComponent<UISprite>();
                warriorItems[i, j].label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                warriorItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                warriorItems[i, j].sprite_Hint = items[i, j].transform.FindChild("Sprite_Hint").GetComponent<UISprite>();
                // Hints start hidden here. Whether one shows is decided per redraw in
                // ScrollController_Warrior_OnUpdate.
                warriorItems[i, j].sprite_Hint.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 拜訪,夥伴清單,位置更新處理
    /// </summary>
    /// <param name="dataIndex">資料索引。</param>
    /// <param name="lineIndex">X座標更新中索引。</param>
    /// <param name="itemIndex">Y座標更新中索引。</param>
    private bool ScrollController_Warrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // A data index below 0 or past the end of warriorSaveInfoList gets no content; the method
        // returns false and leaves the cell untouched.
        if (dataIndex < 0 || dataIndex >= warriorSaveInfoList.Count)
        {
            return false;
        }

        // dataIndex is a position in the sorted list, not a partner key. The key is looked up here
        // and used to fetch the save data.
        ushort warriorIdex = warriorSaveInfoList[dataIndex];
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIdex);

        // Stores the list position rather than the partner key. Warrior_OnClick converts it back,
        // so any re-sort of warriorSaveInfoList must be followed by a redraw to keep the triggers
        // valid.
        warriorItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
        warriorItems[lineIndex, itemIndex].sprite_Warrior.spriteName = Function.GetNpcPicture(warriorSaveData.npcId);
        warriorItems[lineIndex, itemIndex].label_Lv.text = warriorSaveData.level.ToString();
        warriorItems[lineIndex, itemIndex].label_Name.text = WarriorUtil.NpcName(warriorSaveData);
        // Indexes npcData directly, so the partner's npcId must be present.
        // Init_warriorSaveInfoList admits only partners whose npcId has an entry.
        warriorItems[lineIndex, itemIndex].label_Name.color = Function.GetNpcColor(Singleton<Data>.Inst.npcData[warriorSaveData.npcId].color);

        // Hints show only on Enhance, for positions in hintList. HintUpdate fills hintList and
        // CheckHint removes entries from it. Every other tab hides the hint.
        if (currentFunction == EUIWarriorFunction.Enhance)
        {
            warriorItems[lineIndex, itemIndex].sprite_Hint.gameObject.SetActive(hintList.Contains(dataIndex));
        }
        else
        {
            warriorItems[lineIndex, itemIndex].sprite_Hint.gameObject.SetActive(false);
        }

        return true;
    }

    /// <summary>
    /// 主角提示，處理。
    /// </summary>
    private void Update_PlayerHint()
    {
        // Draws the main role's level and career icon in the partner strip. The main role's hint
        // follows playerHint, which HintUpdate sets and CheckHint clears, and it shows only on the
        // Enhance tab.
        label_PlayerLv.text = Singleton<Role>.Inst.roleData.level.ToString();
        sprite_PlayerCareer.spriteName = Function.GetCareerPicture(Singleton<Role>.Inst.appearanceData.career);

        if (currentFunction == EUIWarriorFunction.Enhance)
        {
            sprite_PlayerHint.gameObject.SetActive(this.playerHint);
        }
        else
        {
            sprite_PlayerHint.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 背包列表控制項初始化。
    /// </summary>
    /// <param name="items">移動列表物件集合。</param>
    private void ScrollController_Bag_OnInit(GameObject[,] items)
    {
        // Builds the twenty widgets of each bag page. page is reset only at the start of each
        // line, so widget names keep counting across the cells of that line. With two cells per
        // line they run from Item0 to Item39.
        bagItems = new BagItem[items.GetLength(0), items.GetLength(1)];
        int page = 0;
        string originalName = "Item";
        for (int i = 0; i < items.GetLength(0); i++)
        {
            page = 0;
            for (int j = 0; j < items.GetLength(1); j++)
            {
                bagItems[i, j] = new BagItem();
                for (int itemIndex = 0; itemIndex < bagItems[i, j].itemWidgets.Length; itemIndex++)
                {
                    if (itemIndex == 0)
                    {
                        // The prefab child Item is slot 0. Slots 1–19 are clones sharing its
                        // parent and scale, so every position below is relative to slot 0.
                        bagItems[i, j].itemWidgets[itemIndex] = items[i, j].transform.FindChild("Item").GetComponent<UIItemController>();
                    }
                    else
                    {
                        GameObject clone = (GameObject)Instantiate(bagItems[i, j].itemWidgets[0].gameObject);
                        clone.transform.parent = bagItems[i, j].itemWidgets[0].transform.parent;
                        clone.transform.localScale = bagItems[i, j].itemWidgets[0].transform.localScale;
                        bagItems[i, j].itemWidgets[itemIndex] = clone.GetComponent<UIItemController>();
                    }
                    bagItems[i, j].itemWidgets[itemIndex].name = originalName + page++;
                    // The grid has itemPerRow (5) columns on a 74-unit step. Slot 13 sits in
                    // column 3, row 2, at offset (222, -148); slot 19 sits at (296, -222).
                    bagItems[i, j].itemWidgets[itemIndex].transform.localPosition = bagItems[i, j].itemWidgets[0].transform.localPosition +
                        new Vector3(74 * (itemIndex % itemPerRow), -74 * Mathf.FloorToInt(itemIndex / itemPerRow), 0);
                }
            }
        }
    }
    /// <summary>
    /// 拜訪,背包,座標更新處理
    /// </summary>
    /// <param name="dataIndex">資料索引。</param>
    /// <param name="lineIndex">X座標更新中索引。</param>
    /// <param name="itemIndex">Y座標更新中索引。</param>
    private bool ScrollController_Bag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // In Bag and Sell each data index is one page of twenty slots. The page count uses the
        // larger of bagLimit and the real item count, so items beyond the limit still get a page.
        if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag, EUIWarriorFunction.Sell }))
        {
            int totalCount = Mathf.Max(Singleton<Bag>.Inst.bagLimit, Singleton<Bag>.Inst.GetBagItemCount());
            // Ceiling division by 20. For 45 slots, 45/20 is 2 with remainder 5, so there are 3
            // rows, and a data index of 3 or more is rejected.
            int totalRow = Mathf.FloorToInt(totalCount / itemPerPage) + ((totalCount % itemPerPage) > 0 ? 1 : 0);
            if (dataIndex < 0 || dataIndex >= totalRow)
            {
                return false;
            }

            // Same value as totalCount. Slots at or past it are hidden; slots below it without an
            // item are drawn empty.
            int rawCount = Mathf.Max(Singleton<Bag>.Inst.GetBagItemCount(), Singleton<Bag>.Inst.bagLimit);

            for (int i = 0; i < bagItems[lineIndex, itemIndex].itemWidgets.Length; i++)
            {
                // Flat position in itemSaveInfoList. Page 2, slot 4 gives index 2*20+4 = 44.
                int index = dataIndex * itemPerPage + i;

                if (index < itemSaveInfoList.Count)
                {
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfoList[index].bagIndex, itemSaveInfoList[index].itemIndex);
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                        bool isUsed = false;
                        // A pick for sale is matched to this slot by bag index and item index. A
                        // match marks the slot as used, so the default redraw further down is
                        // skipped.
                        for (int j = 0; j < itemSellInfoList.Count; j++)
                        {
                            if (itemSellInfoList[j].bagIndex == itemSaveInfoList[index].bagIndex
                                && itemSellInfoList[j].itemIndex == itemSaveInfoList[index].itemIndex)
                            {
                                isUsed = true;
                                // If the whole stack is picked, the widget is only kept active and
                                // otherwise left as drawn. Otherwise it is redrawn with the
                                // remainder: a stack of 10 with 3 picked shows 7.
                                if (itemSellInfoList[j].stackCount >= itemSaveInfoList[index].stackCount)
                                {
                                    bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                                }
                                else
                                {
                                    bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveInfoList[index].stackCount - (uint)itemSellInfoList[j].stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, Singleton<Setting>.Inst.showCompareInfoEnable),
                                        new EventDelegate(BagItem_OnClick), itemSaveInfoList[index], 0, true, 0);
                                }
                                break;
                            }
                        }

                        if (!isUsed)
                        {
                            // Unpicked items are redrawn only in three cases: Bag.reFreshBag
                            // forces it, the widget holds different save data, or the widget was
                            // drawn for another character. The last case matters because the
                            // compare marker from Gear.GetCompareInfo depends on
                            // currentWarriorIndex.
                            if (Singleton<Bag>.Inst.reFreshBag || !(bagItems[lineIndex, itemIndex].itemWidgets[i].itemSave.Equals(itemSaveData)) || bagItems[lineIndex, itemIndex].itemWidgets[i].warriorIndex != currentWarriorIndex)
                            {
                                bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, Singleton<Setting>.Inst.showCompareInfoEnable),
                                    new EventDelegate(BagItem_OnClick), itemSaveInfoList[index], 0, true, currentWarriorIndex, 0);
                            }
                        }//!isUsed
                        // A drawn item skips the empty-slot code below. An entry whose item id has
                        // no itemData falls through and is drawn as an empty slot.
                        continue;
                    }
                }
                else if (index >= rawCount)
                {
                    // A slot past both the bag limit and the item count is hidden. A slot below
                    // that bound without an item falls to the empty drawing after this block.
                    bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
                    continue;
                }

                bagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, 0, 1, 0, null, null, 0, true, 0);
            }
        }
        else if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Gem, EUIWarriorFunction.Soul }))
        {
            // Gem and Soul always have at least one page. Max with itemPerPage turns 0 entries
            // into totalCount 20, which gives totalRow 1, so the page draws as twenty empty slots.
            int totalCount = Mathf.Max(itemSaveInfoList.Count, itemPerPage);
            int totalRow = Mathf.FloorToInt(totalCount / itemPerPage) + ((totalCount % itemPerPage) > 0 ? 1 : 0);
            if (dataIndex < 0 || dataIndex >= totalRow)
            {
                return false;
            }

            for (int i = 0; i < bagItems[lineIndex, itemIndex].itemWidgets.Length; i++)
            {
                int index = dataIndex * itemPerPage + i;
                if (index < itemSaveInfoList.Count)
                {
                    // Entries here come from the gem bags. bagIndex holds the gem bag kind and
                    // itemIndex the gem id, exactly as UpdateItemSellInfoList built them.
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetGemBagItem(itemSaveInfoList[index].bagIndex, itemSaveInfoList[index].itemIndex);
                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        // In Think mode, the last UpdateWidget argument carries how many of this
                        // gem are queued in itemGemUseInfoList. Body, Mouth and Soul entries
                        // always pass 0 there.
                        if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
                        {
                            bool isUsed = false;
                            for (int j = 0; j < itemGemUseInfoList.Count; j++)
                            {
                                // ItemEqual also compares stack count, so the queued count is
                                // found only while the stack is the same as when it was queued.
                                if (itemGemUseInfoList[j].ItemEqual(itemSaveInfoList[index]))
                                {
                                    isUsed = true;
                                    int useCount = itemGemUseInfoList[j].useCount;
                                    bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveInfoList[index].stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, true),
                                        new EventDelegate(BagItem_OnClick), itemSaveInfoList[index], 0, true, useCount);
                                    break;
                                }
                            }
                            if (!isUsed)
                            {
                                bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveInfoList[index].stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, true),
                                      new EventDelegate(BagItem_OnClick), itemSaveInfoList[index], 0, true, 0);
                            }
                        }
                        else
                        {
                            bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveInfoList[index].stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, true),
                                                       new EventDelegate(BagItem_OnClick), itemSaveInfoList[index], 0, true, 0);
                        }
                        continue;
                    }
                }
                // Unknown ids and slots past the list are drawn empty. Unlike Bag mode, nothing is
                // hidden here, so the page always shows twenty slots.
                bagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, 0, 1, 0, null, null, 0, true, 0);
            }
        }
        // Functions other than Bag, Sell, Gem and Soul leave the widgets as they were but still
        // return true.
        return true;
    }
    /// <summary>
    /// 靈魂列表控制項初始化。
    /// </summary>
    /// <param name="items">移動列表物件集合。</param>
    private void ScrollController_Soul_OnInit(GameObject[,] items)
    {
        // Soul cells stack their six rows 35 units apart, starting from the prefab child Item. Row
        // 4 sits 140 units below row 0.
        soulItems = new CountTonicItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                soulItems[i, j] = new CountTonicItem();
                for (int itemIndex = 0; itemIndex < soulItems[i, j].itemWidgets.Length; itemIndex++)
                {
                    if (itemIndex == 0)
                    {
                        soulItems[i, j].itemWidgets[itemIndex] = items[i, j].transform.FindChild("Item").GetComponent<CountTonicController>();
                    }
                    else
                    {
                        GameObject clone = (GameObject)Instantiate(soulItems[i, j].itemWidgets[0].gameObject);
                        clone.transform.parent = soulItems[i, j].itemWidgets[0].transform.parent;
                        clone.transform.localScale = soulItems[i, j].itemWidgets[0].transform.localScale;
                        soulItems[i, j].itemWidgets[itemIndex] = clone.GetComponent<CountTonicController>();
                    }
                    soulItems[i, j].itemWidgets[itemIndex].transform.localPosition = soulItems[i, j].itemWidgets[0].transform.localPosition +
                        new Vector3(0, -35 * (itemIndex % soulItem), 0);
                }
            }
        }
    }
    /// <summary>
    /// 拜訪,靈魂,座標更新處理
    /// </summary>
    /// <param name="dataIndex">資料索引。</param>
    /// <param name="lineIndex">X座標更新中索引。</param>
    /// <param name="itemIndex">Y座標更新中索引。</param>
    private bool ScrollController_Soul_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Rejects cell coordinates outside the soulItems array, and any function other than Soul,
        // before touching the rows.
        if (lineIndex < 0 || lineIndex >= soulItems.GetLength(0))
        {
            return false;
        }
        if (itemIndex < 0 || itemIndex >= soulItems.GetLength(1))
        {
            return false;
        }
        if (!GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Soul }))
        {
            return false;
        }

        //計算總和
        int totalCount = 1 + Mathf.Min(1, 0);
        // totalCount is always 1, because Mathf.Min(1, 0) is 0. Only data index 0 is filled, so
        // the soul list is one page of six rows.
        if (dataIndex >= totalCount)
        {
            return false;
        }

        for (int i = 0; i < soulItems[lineIndex, itemIndex].itemWidgets.Length; i++)
        {
            // With data index 0, row i reads entry i of Bag.tempSplistData, so rows 0–5 map to the
            // first six split entries.
            if ((dataIndex * soulItem + i) < soulItem)
            {
                // With no soul record for the current character, the row is skipped and keeps
                // whatever title and detail it showed before.
                if (!Singleton<Bag>.Inst.souls.ContainsKey(currentWarriorIndex))
                {
                    continue;
                }
                else
                {
                    // The row title comes from the entry's soulNameId. Bag.UpdateSplistData
                    // rebuilds tempSplistData for the current character, which happens in
                    // UpdateSoul and in the selection handlers.
                    soulItems[lineIndex, itemIndex].itemWidgets[i].lable_Title.text =
                        Text.Get(Singleton<Bag>.Inst.tempSplistData[dataIndex * soulItem + i].soulNameId);

                    // The current value comes from souls[character], keyed by the entry's
                    // effectIndex cast to EAttribute. The detail then reads value / limit, with
                    // the limit from GetSoulKindLimit for the same effectIndex as an
                    // EFightFormulaAttribute.
                    string str = Singleton<Bag>.Inst.souls.Count == 0 ? "0" :
                        Singleton<Bag>.Inst.souls[currentWarriorIndex][(EAttribute)(byte)Singleton<Bag>.Inst.tempSplistData[dataIndex * soulItem + i].effectIndex].ToString();

                    soulItems[lineIndex, itemIndex].itemWidgets[i].label_Detail.text =
                        str + " / " + Singleton<Bag>.Inst.GetSoulKindLimit((EFightFormulaAttribute)Singleton<Bag>.Inst.tempSplistData[dataIndex * soulItem + i].effectIndex);
                }
            }
            else
            {
                soulItems[lineIndex, itemIndex].itemWidgets[i].lable_Title.text = string.Empty;
                soulItems[lineIndex, itemIndex].itemWidgets[i].label_Detail.text = string.Empty;
            }
        }
        return true;
    }
    #endregion Extensions - 移動容器

    /// <summary>
    /// 開啟關係鑑。
    /// </summary>
    public void Experence_OnClick()
    {
        // 開啟關係鑑。
        ushort npcId = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).npcId;
        // Opens the relation view for the current partner's npcId. UpdatePressWarriorAttribute
        // shows the button for partners, and UpdatePlayerAttribute hides it for the main role.
        UIs.OpenUI<UIRelation>(new object[] { npcId });
    }
    /// <summary>
    /// 更新屬性界面。
    /// </summary>
    public void UpdateAttribute()
    {
        // Index 0 is the main role, drawn mostly from Role data. Any other index is a partner,
        // drawn from Warrior data.
        if (currentWarriorIndex == 0)
        {
            UpdatePlayerAttribute();
        }
        else
        {
            UpdatePressWarriorAttribute();
        }
    }
    /// <summary>
    /// 更新主角色屬性介面。
    /// </summary>
    private void UpdatePlayerAttribute()
    {
        // Fight attributes for the main role still come from warrior slot 0 through FightFormula.
        // Level, experience, career and role id come from Role.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(0);

        button_Experence.gameObject.SetActive(false);
        label_Star.gameObject.SetActive(true);
        sprite_Left.gameObject.SetActive(true);
        sprite_Right.gameObject.SetActive(true);

        // The main role has no star rating, so all five star sprites are hidden. In their place,
        // the career description label and the left and right arrows are shown.
        for (int i = 0; i < 5; i++)
        {
            sprite_Star[i].gameObject.SetActive(false);
        }

        label_Star.text = Function.GetCareerDescript(Singleton<Role>.Inst.appearanceData.career);
        label_Lv.text = GetPlayerLv().ToString();
        label_Career.text = Text.Get(627) + "  " + Function.GetCareerText(Singleton<Role>.Inst.appearanceData.career);
        label_Career.color = Function.GetCareerTextColor(Singleton<Role>.Inst.appearanceData.career);
        label_RoleId.text = "ID：" + Singleton<Role>.Inst.roleId.ToString();
        // When GetPlayerLevelUpExp finds no next level it returns 0, and the string with id 50987
        // replaces the exp / next text.
        label_Exp.text = GetPlayerLevelUpExp() != 0 ? GetPlayerExp().ToString() + " / " + GetPlayerLevelUpExp().ToString() : Text.Get(50987);

        // The ratio is taken in double before narrowing to float. For example, 300 exp against
        // 1200 needed puts the slider at 0.25.
        double expPercent = (double)GetPlayerExp() / (double)GetPlayerLevelUpExp();
        slider_Exp.value = (float)expPercent;

        label_Hp.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Hp).ToString();
        label_Atk.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Atk).ToString();
        label_Matk.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Magic).ToString();
        label_Def.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Def).ToString();
        label_Hit.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Hit).ToString().ToString();
        label_Avoid.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Avoid).ToString().ToString();
        label_AtkDef.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Block).ToString().ToString();
        label_MatkDef.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.AntiBlockRateAdd).ToString().ToString();
        label_Cri.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Cri).ToString().ToString();
        label_CriDef.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.CriDef).ToString().ToString();
        label_Savvy.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Savvy).ToString().ToString();
        label_CriAtk.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.CriAtk).ToString().ToString();
    }
    /// <summary>
    /// 取得主角等級。
    /// </summary>
    private uint GetPlayerLv()
    {
        return Singleton<Role>.Inst.roleData.level;
    }
    /// <summary>
    /// 取得主角經驗。
    /// </summary>
    private uint GetPlayerExp()
    {
        return Singleton<Role>.Inst.roleData.exp;
    }
    /// <summary>
    /// 取得主角下一個經驗值限制。
    /// </summary>
    private uint GetPlayerLevelUpExp()
    {
        // Looks up the requirement of the level after the current one. At level 49 it reads
        // lvData[50].requireExp; a missing entry yields 0, which callers treat as no next level.
        ushort level = (ushort)(Singleton<Role>.Inst.roleData.level + 1);
        return Singleton<Data>.Inst.lvData.ContainsKey(level) ? Singleton<Data>.Inst.lvData[level].requireExp : 0;
    }
    /// <summary>
    /// 更新夥伴屬性介面。
    /// </summary>
    private void UpdatePressWarriorAttribute()
    {
        // Shows the relation button and hides the main-role-only label and arrows. The role id is
        // cleared because partners show none.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);

        button_Experence.gameObject.SetActive(true);
        label_Star.gameObject.SetActive(false);
        sprite_Left.gameObject.SetActive(false);
        sprite_Right.gameObject.SetActive(false);

        for (int i = 0; i < 5; i++)
        {
            // Lights as many stars as the partner's star value, so star 3 lights sprites 0–2 and
            // hides 3 and 4.
            sprite_Star[i].gameObject.SetActive(i < GetWarriorStar());
        }

        label_Lv.text = GetWarriorLv().ToString();
        // The career line joins text 144 with the attack kind and the weapon kind, and takes its
        // colour from the same ranger flag that chooses the attack kind.
        label_Career.text = Text.Get(144) + "  " + GetWarriorAttackKind() + " - " + GetWarriorWeapon();
        label_Career.color = GetWarriorAttackColor();
        label_RoleId.text = string.Empty;
        label_Exp.text = GetWarriorLevelUpExp() != 0 ? GetWarriorExp().ToString() + " / " + GetWarriorLevelUpExp().ToString() : Text.Get(50987);

        // Same slider ratio as for the main role, using the partner's exp and the requirement of
        // its next level.
        double expPercent = (double)GetWarriorExp() / (double)GetWarriorLevelUpExp();
        slider_Exp.value = (float)expPercent;

        label_Hp.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Hp).ToString();
        label_Atk.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Atk).ToString();
        label_Matk.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Magic).ToString();
        label_Def.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Def).ToString();
        label_Hit.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Hit).ToString();
        label_Avoid.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Avoid).ToString();
        label_AtkDef.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Block).ToString();
        label_MatkDef.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.AntiBlockRateAdd).ToString();
        label_Cri.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Cri).ToString();
        label_CriDef.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.CriDef).ToString();
        label_Savvy.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.Savvy).ToString();
        label_CriAtk.text = FightFormula.GetAttribute(warriorSaveData, EFightFormulaAttribute.CriAtk).ToString();
    }
    /// <summary>
    /// 取得夥伴星星。
    /// </summary>
    private uint GetWarriorStar()
    {
        return Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).star;
    }
    /// <summary>
    /// 取得夥伴等級。
    /// </summary>
    private uint GetWarriorLv()
    {
        return Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).level;
    }
    /// <summary>
    /// 取得夥伴攻擊型態。
    /// </summary>
    private string GetWarriorAttackKind()
    {
        bool male = true;

        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        NpcData npcData;
        // Returns empty text when the partner's npcId has no npcData entry. Otherwise, a set
        // ranger flag gives text 145 and a clear one gives text 146.
        if (!Singleton<Data>.Inst.npcData.TryGetValue(warriorSaveData.npcId, out npcData))
        {
            return string.Empty;
        }
        bool isRanger = npcData.flag.ranger;
        if (!isRanger)
        { // 不遠程者，即近戰
            return Text.Get(146);
        }
        else if (isRanger == male)
        { // 遠程
            return Text.Get(145);
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 取得夥伴武器類型。
    /// </summary>
    private string GetWarriorWeapon()
    {
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        NpcData npcData;
        if (!Singleton<Data>.Inst.npcData.TryGetValue(warriorSaveData.npcId, out npcData))
        {
            return string.Empty;
        }
        // Maps the four known weapon kinds to text ids 566–569. Any other kind yields empty text,
        // so the career line may end with a dash and nothing after it.
        switch (npcData.weapon)
        {
            case EWeapon.Knife:
                return Text.Get(566);
            case EWeapon.Sword:
                return Text.Get(567);
            case EWeapon.Fist:
                return Text.Get(568);
            case EWeapon.Stick:
                return Text.Get(569);
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// 取得夥伴攻擊類型顏色。
    /// </summary>
    private Color GetWarriorAttackColor()
    {
        bool male = true;

        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        NpcData npcData;
        // Uses the same ranger test as GetWarriorAttackKind: a clear flag gives orange (235, 140,
        // 45) and a set flag gives blue (80, 135, 255). Missing npc data gives white.
        if (!Singleton<Data>.Inst.npcData.TryGetValue(warriorSaveData.npcId, out npcData))
        {
            return Color.white;
        }
        bool isRanger = npcData.flag.ranger;
        if (!isRanger)
        { // 不遠程者，即近戰
            return new Color32(235, 140, 45, 255);
        }
        else if (isRanger == male)
        { // 遠程
            return new Color32(80, 135, 255, 255);
        }
        else
        {
            return Color.white;
        }
    }
    /// <summary>
    /// 取得夥伴經驗值。
    /// </summary>
    private uint GetWarriorExp()
    {
        return Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).exp;
    }
    /// <summary>
    /// 取得夥伴經驗值最大值。
    /// </summary>
    private uint GetWarriorLevelUpExp()
    {
        // Same lookup as for the main role but keyed from the partner's level: a level 80 partner
        // reads lvData[81].requireExp, and a missing entry gives 0.
        ushort level = (ushort)(Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).level + 1);
        return Singleton<Data>.Inst.lvData.ContainsKey(level) ? Singleton<Data>.Inst.lvData[level].requireExp : 0;
    }
    /// <summary>
    /// 初始化。
    /// </summary>
    public void Init_warriorSaveInfoList()
    {
        // Rebuilds the partner keys from Warrior.warriors, skipping any key whose npcId is missing
        // from npcData. VoidState mode also drops characters below level 300.
        warriorSaveInfoList.Clear();
        if (currentFunction != EUIWarriorFunction.VoidState)
        {
            foreach (ushort key in Singleton<Warrior>.Inst.warriors.Keys)
            {
                if (Singleton<Data>.Inst.npcData.ContainsKey(Singleton<Warrior>.Inst.warriors[key].npcId))
                {
                    warriorSaveInfoList.Add(key);
                }
            }
        }
        else // 若為虛星潛能篩選只有等級達300的
        {
            foreach (ushort key in Singleton<Warrior>.Inst.warriors.Keys)
            {
                if (Singleton<Data>.Inst.npcData.ContainsKey(Singleton<Warrior>.Inst.warriors[key].npcId))
                {
                    if (Singleton<Warrior>.Inst.warriors[key].level >= 300)
                    {
                        warriorSaveInfoList.Add(key);
                    }
                }
            }
        }
        // Sorted with Warrior.SortWarriorList. hintList and the cell triggers hold positions in
        // this order, so they refer to the wrong characters if the list changes without a redraw
        // and a HintUpdate.
        warriorSaveInfoList.Sort(Singleton<Warrior>.Inst.SortWarriorList);
    }
    /// <summary>
    /// 更新夥伴清單。
    /// </summary>
    /// <param name="init">是否重設列表位置。</param>
    public void UpdateWarrior(bool init = false)
    {
        // The main role's strip entry is refreshed first, then the list is rebuilt.
        Update_PlayerHint();

        Init_warriorSaveInfoList();

        // init scrolls back to the first entry. Otherwise Refresh redraws the visible cells and
        // keeps the scroll position.
        if (init)
        {
            scrollController_Warrior.UpdateTo(0, 0);
        }
        else
        {
            scrollController_Warrior.Refresh();
        }
    }
    /// <summary>
    /// 更新主角紋理。
    /// </summary>
    public void UpdateRole()
    {
        // The 3D model preview belongs to Attribute, Bag and Enhance, the tabs that also show
        // panel_Gear. Other tabs free the render textures instead.
        if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Attribute, EUIWarriorFunction.Bag, EUIWarriorFunction.Enhance }))
        {
            OpenRole();
        }
        else
        {
            RenderTextureManager.ClearAll();
        }
    }
    /// <summary>
    /// 開啟主角紋理。
    /// </summary>
    private void OpenRole()
    {
        // The main role is rendered from its appearance data and a partner from its npcId. Both
        // use preview slot 0 with the same position and texture targets.
        var appearance = currentWarriorIndex == 0 ? new Appearance(0, Singleton<Role>.Inst.appearanceData) : new Appearance(0, Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).npcId, false);
        CoroutineMgr.StartCoroutineEx(
            RenderTextureManager.ShowModel(0, showModel_Position, appearance, showModel_Texture));
    }

    /// <summary>
    /// Clicking the tab that is already open does nothing. Otherwise the partner list is refreshed
    /// in place and the whole page is redrawn with list positions reset.
    /// </summary>
    public void AttributeTag_OnClick()
    {
        if (currentFunction == EUIWarriorFunction.Attribute)
            return;
        currentFunction = EUIWarriorFunction.Attribute;
        UpdateWarrior(false);
        UpdateUI(true, false);
    }
    /// <summary>
    /// Besides switching tabs, this resets the item filter and rebuilds itemSaveInfoList, because
    /// the list still holds whatever the previous tab collected, such as gems or filtered sale
    /// items.
    /// </summary>
    public void BagTag_OnClick()
    {
        if (currentFunction == EUIWarriorFunction.Bag)
            return;
        currentFunction = EUIWarriorFunction.Bag;
        UpdateWarrior(false);

        Singleton<Item>.Inst.ResetFilter();
        UpdateItemSellInfoList();

        UpdateUI(true, false);
    }

    public void CashWeapon_OnClick()
    {
        // Both cash slots ask for confirmation before leaving for the store. The store tab travels
        // through the UICheckBox parameter list and reaches MoveToMallCheck as param.
        UIs.OpenUI<UICheckBox>(new object[] { Text.Get(52308), Text.Get(52307), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(MoveToMallCheck),
            UIStore.EUIStoreFunction.Tag21 });
    }

    public void CashClothes_OnClick()
    {
        UIs.OpenUI<UICheckBox>(new object[] { Text.Get(52308), Text.Get(52307), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(MoveToMallCheck),
            UIStore.EUIStoreFunction.Tag22 });
    }

    private void MoveToMallCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Closes the dialog first, whatever the answer. Only a True result opens the store, on the
        // tab passed as param.
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.True)
        {
            UIs.OpenUI<UIStore>((UIStore.EUIStoreFunction)(ushort)param);
        }
    }
    public void Tag_OnClick()
    {
        // Switches to the Enhance tab. Like the other tabs, it returns early if Enhance is already
        // current, so a repeat click keeps the scroll position.
        if (currentFunction == EUIWarriorFunction.Enhance)
            return;
        currentFunction = EUIWarriorFunction.Enhance;
        UpdateWarrior(false);
        UpdateUI(true, false);
    }
    /// <summary>
    /// 身體宣告按鈕。
    /// </summary>
    public void GemKindBody_OnClick()
    {
        Singleton<Item>.Inst.currentGemBag = EGemBag.Body;
        // Moves currentGemIndex to the first slot of the chosen bag. Elsewhere Mouth slots are
        // read as currentGemIndex - 6 and Think slots as currentGemIndex - 12, so this formula
        // must yield 0, 6 and 12 for the three bags.
        currentGemIndex = 0 + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6;
        UpdateItemSellInfoList();
        // refresh=true forces every bag widget to redraw, because the same widgets now show
        // another bag's gems.
        UpdateUI(true, true);
    }
    /// <summary>
    /// 口宣告按鈕。
    /// </summary>
    public void GemKindMouth_OnClick()
    {
        Singleton<Item>.Inst.currentGemBag = EGemBag.Mouth;
        currentGemIndex = 0 + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6;
        UpdateItemSellInfoList();
        UpdateUI(true, true);
    }
    /// <summary>
    /// 思考宣告按鈕。
    /// </summary>
    public void GemKindThink_OnClick()
    {
        Singleton<Item>.Inst.currentGemBag = EGemBag.Think;
        currentGemIndex = 0 + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6;
        UpdateItemSellInfoList();
        UpdateUI(true, true);
    }
    /// <summary>
    /// 晶球類型選項。
    /// </summary>
    public void GemTag_OnClick()
    {
        // Entering Gem always starts on the Body bag with colour-up mode off, and rebuilds the
        // list from that bag before the page is drawn.
        if (currentFunction == EUIWarriorFunction.Gem)
            return;
        currentFunction = EUIWarriorFunction.Gem;
        UpdateWarrior(false);
        Singleton<Item>.Inst.currentGemBag = EGemBag.Body;
        colorUp = false;
        UpdateItemSellInfoList();
        UpdateUI(true, false);
    }
    /// <summary>
    /// 切換到夥伴靈魂功能。
    /// </summary>
    public void SoulTag_OnClick()
    {
        if (currentFunction == EUIWarriorFunction.Soul)
            return;
        currentFunction = EUIWarriorFunction.Soul;
        // currentGemBag is set to Soul before the list is rebuilt, because the Soul branch of
        // UpdateItemSellInfoList reads the gem bag named by currentGemBag.
        Singleton<Item>.Inst.currentGemBag = EGemBag.Soul;
        UpdateWarrior(false);
        UpdateItemSellInfoList();
        UpdateUI(true, false);
    }
    /// <summary>
    /// 關閉該頁面。
    /// </summary>
    public void Close_OnClick()
    {
        UIs.CloseUI<UIWarrior>();
    }
    /// <summary>
    /// 主角頭像。
    /// </summary>
    public void PlayerCareer_OnClcik()
    {
        // Selects the main role. On Enhance, CheckHint clears its marker. The split data is
        // rebuilt for index 0, and allEquipFlag is re-armed so one-click equip can run once for
        // this selection.
        currentWarriorIndex = 0;
        if (currentFunction == EUIWarriorFunction.Enhance)
        {
            CheckHint(EUIWarriorKind.Player, 0);
        }

        Singleton<Bag>.Inst.UpdateSplistData(currentWarriorIndex);

        Singleton<Bag>.Inst.allEquipFlag = true;
        // init=false keeps the scroll positions while every section is redrawn for the new
        // character.
        UpdateUI(false, false);
    }
    /// <summary>
    /// 已選夥伴。
    /// </summary>
    public void Warrior_OnClick()
    {
        // triggerInfo must be the boxed int list position set by
        // ScrollController_Warrior_OnUpdate. A missing trigger, a null value, a non-int value or
        // an out-of-range position is ignored.
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is int))
            return;
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        if (dataIndex < 0 || dataIndex >= warriorSaveInfoList.Count)
            return;
        currentWarriorIndex = warriorSaveInfoList[dataIndex];
        // The split data is rebuilt before UpdateUI, so the soul rows and the other sections read
        // the newly selected partner's entries.
        Singleton<Bag>.Inst.UpdateSplistData(currentWarriorIndex);

        if (currentFunction == EUIWarriorFunction.Enhance)
        {
            CheckHint(EUIWarriorKind.Warrior, dataIndex);
        }

        Singleton<Bag>.Inst.allEquipFlag = true;
        UpdateUI(false, false);
    }

    /// <summary>
    /// 檢查人物紅點訊息。
    /// </summary>
    public void CheckHint(EUIWarriorKind kind, int index)
    {
        // Does nothing unless the level-up hint is active. It clears the clicked character's own
        // marker and redraws the list. The enhance tab tip and the global flag are turned off only
        // if no marker remains.
        if (!Singleton<Warrior>.Inst.HintForLvUp) return;
        switch (kind)
        {
            case EUIWarriorKind.Player:
                playerHint = false;
                break;
            case EUIWarriorKind.Warrior:
                hintList.Remove(index);
                break;
        }
        UpdateWarrior(false);
        // 有其中一個有值退回(伙伴有紅點或是玩家有紅點)。
        for (int i = 1; i < warriorSaveInfoList.Count + 1; i++)
        {
            if (hintList.Contains(i) || sprite_PlayerHint.gameObject.activeSelf)
            {
                return;
            }
        }
        Sprite_EnhanceTag.sprite_Tip.gameObject.SetActive(false);
        Singleton<Warrior>.Inst.HintForLvUp = false;
    }
    /// <summary>
    /// 更新裝備和養育欄資訊
    /// </summary>
    /// <param name="gearKind">裝備欄位種類</param>
    /// <param name="updateIndex">角色索引</param>
    public void UpdateGear(EGear gearKind = EGear.None, int updateIndex = -1)
    {
        // The name-edit icon is refreshed before any early return, so it follows the selection
        // even while the gear panel is hidden.
        UpdateEditName();

        // updateIndex lets callers refresh one character. A value other than the one on screen is
        // ignored, and the default -1 always refreshes.
        if (updateIndex >= 0 && updateIndex != currentWarriorIndex)
            return;

        // When the gear panel is hidden, the render textures are freed and nothing else is drawn.
        if (!panel_Gear.gameObject.activeSelf)
        {
            RenderTextureManager.ClearAll();
            return;
        }

        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);

        // A positive fly level shows as +N, for example +3; zero leaves the label empty.
        label_FlyLevel.text = warriorSaveData.flyLevel > 0 ? "+" + warriorSaveData.flyLevel.ToString() : string.Empty;
        // Fight points are recomputed only on a full refresh, when gearKind equals 0. A
        // single-slot update leaves the label as it was, including any value written by
        // ChangeFightFormula.
        if (gearKind == 0)
        {
            label_FightPoint.text = Text.Get(101) + Singleton<Warrior>.Inst.GetWarriorFightPoint(currentWarriorIndex, false).score.ToString();
        }
        if (currentWarriorIndex == 0)
        {
            label_PlayerName.text = Singleton<Stage>.Inst.player.appearance.name;
            label_PlayerName.color = Text.white;
        }
        else
        {
            label_PlayerName.text = Function.GetNpcName(warriorSaveData.npcId, false);
            label_PlayerName.color = Function.GetNpcColor(Singleton<Data>.Inst.npcData[warriorSaveData.npcId].color);
        }

        //穿脫
        if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Attribute, EUIWarriorFunction.Bag }))
        {
            // With a single gear kind, only that slot is redrawn. Otherwise all ten slots from
            // EGear.Helm onward are redrawn and their enhance tips are cleared.
            if (gearKind != EGear.None)
            {
                ItemSaveData itemSaveData = Gear.GetWarriorGear(currentWarriorIndex, gearKind);

                if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                {
                    // Gear slots start at EGear.Helm, so the array index is the gear kind minus
                    // Helm. That gives 0–9 for the ten slots.
                    gearItems[(byte)gearKind - (byte)EGear.Helm].gameObject.SetActive(true);
                    positions[(byte)gearKind - (byte)EGear.Helm].gameObject.SetActive(false);
                    // A filled slot hides its position button. Its ItemSaveInfo stores the gear
                    // kind in itemIndex, and Gear_OnClick casts that back to EGear.
                    gearItems[(byte)gearKind - (byte)EGear.Helm].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveData.stackCount, ItemUtil.IsLinkFiveElement(itemSaveData, currentWarriorIndex),
                        new EventDelegate(Gear_OnClick), new ItemSaveInfo(currentWarriorIndex, (byte)gearKind, itemSaveData.stackCount),
                        currentFunction == EUIWarriorFunction.Enhance ? gearKind : EGear.None, true, 0);
                }
                else
                {
                    // An empty slot shows its position button with a dark gold background, no
                    // selection mark and no caption.
                    gearItems[(byte)gearKind - (byte)EGear.Helm].gameObject.SetActive(false);
                    positions[(byte)gearKind - (byte)EGear.Helm].gameObject.SetActive(true);
                    positions[(byte)gearKind - (byte)EGear.Helm].sprite_Choice.gameObject.SetActive(false);
                    positions[(byte)gearKind - (byte)EGear.Helm].sprite_BG.color = Text.darkgold;
                    positions[(byte)gearKind - (byte)EGear.Helm].label_Caption.gameObject.SetActive(false);
                }
            }
            else
            {
                for (byte i = 0; i < 10; i++)
                {
                    ItemSaveData itemSaveData = Gear.GetWarriorGear(currentWarriorIndex, (EGear)(byte)(i + (byte)EGear.Helm));

                    if (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
                    {
                        gearItems[i].gameObject.SetActive(true);
                        positions[i].gameObject.SetActive(false);
                        gearItems[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveData.stackCount, ItemUtil.IsLinkFiveElement(itemSaveData, currentWarriorIndex),
                            new EventDelegate(Gear_OnClick), new ItemSaveInfo(currentWarriorIndex, (byte)(i + (byte)EGear.Helm), itemSaveData.stackCount),
                            currentFunction == EUIWarriorFunction.Enhance ? (EGear)(byte)(i + (byte)EGear.Helm) : 0, true, 0);
                    }
                    else
                    {
                        gearItems[i].gameObject.SetActive(false);
                        positions[i].gameObject.SetActive(true);
                        positions[i].sprite_Choice.gameObject.SetActive(false);
                        positions[i].sprite_BG.color = Text.darkgold;
                        positions[i].label_Caption.gameObject.SetActive(false);
                    }

                    // Enhance tips are cleared on Attribute and Bag, because they only make sense
                    // on the Enhance tab.
                    positions[i].sprite_Tip.gameObject.SetActive(false);
                }
            }
        }
        else if (currentFunction == EUIWarriorFunction.Enhance)
        {
            // On Enhance the item icons give way to the position buttons. Each shows its enhance
            // level, its tip and whether it is the selected slot.
            for (byte i = 0; i < 10; i++)
            {
                gearItems[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < 10; i++)
            {
                positions[i].gameObject.SetActive(true);
                positions[i].sprite_Choice.gameObject.SetActive(true);
                positions[i].label_Caption.gameObject.SetActive(true);
                positions[i].sprite_BG.color = Text.darkgold;
                // This compares i+1 with the gear kind, which holds because EGear.Helm is 1 (see
                // the EGear-starts-at-1 note in RecEnhanceStart).
                positions[i].sprite_Choice.gameObject.SetActive((byte)(i + 1) == (byte)currentEnhanceGear);

                // Enhancement opens at Limit_EnhanceLv (11). A character below that level sees the
                // requirement text, in red, on every slot.
                ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, (EGear)(byte)(i + (byte)EGear.Helm));
                if (warriorSaveData.level >= Limit_EnhanceLv)
                {
                    if (gearLv > 0)
                    {
                        // The caption shows +N for a level above 0, for example +12, and stays
                        // empty for level 0.
                        positions[i].label_Caption.text = string.Format("+{0}", gearLv);
                    }
                    else
                    {
                        positions[i].label_Caption.text = string.Empty;
                    }
                    positions[i].label_Caption.color = Text.white;
                    if (warriorSaveData.gear[i].itemId != 0)
                    {
                        // The tip appears on an equipped slot whose enhance level is below the
                        // character level. For example, +20 gear on a level 35 character shows it,
                        // but +35 does not.
                        positions[i].sprite_Tip.gameObject.SetActive((gearLv < warriorSaveData.level));
                    }
                    else
                    {
                        positions[i].sprite_Tip.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Text 289 is formatted with the required level, 11, as a byte.
                    positions[i].label_Caption.text = string.Format(Text.Get(289), (byte)Limit_EnhanceLv);
                    positions[i].label_Caption.color = Text.red;
                    positions[i].sprite_Tip.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Other tabs hide the gear icons and clear the position buttons' marks, captions and
            // tips. The buttons' own visibility is left unchanged.
            for (byte i = 0; i < 10; i++)
            {
                gearItems[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < 10; i++)
            {
                positions[i].sprite_Choice.gameObject.SetActive(false);
                positions[i].label_Caption.gameObject.SetActive(false);
                positions[i].sprite_Tip.gameObject.SetActive(false);
            }
        }

        //個人能力小藥水圖呈現
        sprite_countTonic.gameObject.SetActive(currentFunction == EUIWarriorFunction.Bag);
    }

    public void ChangeFightFormula(int index)
    {
        // Writes a value supplied by the caller straight into the fight point label, with text 101
        // as prefix and no recomputation. A later full UpdateGear overwrites it.
        label_FightPoint.text = Text.Get(101) + index.ToString();
    }

    /// <summary>
    /// 更新主角名稱旁的編輯圖示
    /// </summary>
    public void UpdateEditName()
    {
        // The edit icon shows only for the main role, and only while the CanChangePlayerName bit
        // is set in Role.commonFlag.
        sprite_EditName.gameObject.SetActive(currentWarriorIndex == 0 && Function.GetFlag(Singleton<Role>.Inst.commonFlag, (byte)EVariableFlag.CanChangePlayerName));
    }

    public void AllEquip_OnClick()
    {
        // allEquipFlag allows one run per selection. It is cleared here and set again when a
        // character is picked in PlayerCareer_OnClcik or Warrior_OnClick. A second press in
        // between only shows message 52279.
        if (!Singleton<Bag>.Inst.allEquipFlag)
        {
            UIs.AddCenterMessage(Text.Get(52279));
            return;
        }
        Singleton<Bag>.Inst.allEquipFlag = false;

        // A greedy pass over the bag list. Each usable equip is tried on the running preview and
        // kept only if it raises the fight score above the best so far. A later pick for the same
        // slot replaces the earlier one.
        Dictionary<EGear, ItemSaveInfo> itemInfoList = new Dictionary<EGear, ItemSaveInfo>(EGearComparer.comparer);
        WarriorSaveData previewWarriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        FightPoint previewFightPoint = Singleton<Warrior>.Inst.GetWarriorFightPoint(currentWarriorIndex, false);
        for (int i = 0; i < itemSaveInfoList.Count; i++)
        {
            ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfoList[i].bagIndex, itemSaveInfoList[i].itemIndex);
            ItemData itemData;
            if (!Singleton<Data>.Inst.itemData.TryGetValue(itemSaveData.itemId, out itemData))
            {
                continue;
            }
            EGear gearKind = ItemUtil.GearKind(itemData);
            // Items whose gear kind is 0 are not wearable and are skipped.
            if (gearKind == 0)
            {
                continue;
            }
            // Only items for which CompareWeaponCanUse returns 0 are tried.
            ECompare roleIdentify = Gear.CompareWeaponCanUse(currentWarriorIndex, itemSaveData);
            if (roleIdentify != 0) {
                continue;
            }
            WarriorSaveData tempSaveData = previewWarriorSaveData.Copy();
            Gear.SetWarriorGear(tempSaveData, gearKind, itemSaveData);
            FightPoint fightPoint = FightFormula.GetFightPoint(tempSaveData, null, int.MaxValue);

            // For example, with a preview score of 1000, an item scoring 1050 is kept and becomes
            // the new baseline. A second item for the same slot must then beat 1050.
            if (fightPoint.score <= previewFightPoint.score)
            {
                continue;
            }

            if (!itemInfoList.ContainsKey(gearKind))
            {
                itemInfoList.Add(gearKind, itemSaveInfoList[i]);
            }
            else
            {
                itemInfoList[gearKind] = itemSaveInfoList[i];
            }

            previewWarriorSaveData = tempSaveData.Copy();
            previewFightPoint = fightPoint;
        }
        if (itemInfoList.Count == 0)
        {
            UIs.AddCenterMessage(Text.Get(52279));
        }
        // The keys are copied into an array so the last request can be flagged: the final
        // Send_SetEquip gets true as its last argument, and every earlier one gets false.
        EGear[] keyList = new EGear[itemInfoList.Count];
        itemInfoList.Keys.CopyTo(keyList, 0);

        for (int j = 0; j < keyList.Length; j++)
        {
            ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemInfoList[keyList[j]].bagIndex, itemInfoList[keyList[j]].itemIndex);
            Singleton<Item>.Inst.Send_SetEquip((byte)itemInfoList[keyList[j]].bagIndex, (byte)itemInfoList[keyList[j]].itemIndex, itemSaveData.itemId, currentWarriorIndex,
                Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).npcId, ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]),
                j == keyList.Length - 1);
        }
    }
    public void Position_OnClick(uint index)
    {
        // Works only on Enhance and only for characters at Limit_EnhanceLv or above. Index 0
        // selects EGear.Helm and index 3 selects Helm plus 3. The enhance panel and gear buttons
        // are then redrawn for that slot.
        if (currentFunction != EUIWarriorFunction.Enhance)
            return;
        if (Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).level < Limit_EnhanceLv)
            return;
        currentEnhanceGear = (EGear)(byte)(index + (byte)EGear.Helm);
        UpdateEnhance();
        UpdateGear();
    }

    public void Gear_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
            return;
        // The itemIndex of the ItemSaveInfo built in UpdateGear carries the gear kind, so it is
        // cast back to EGear here. The equipped item is then reread from the character's gear.
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        EGear gearKind = (EGear)(byte)itemSaveInfo.itemIndex;
        Dictionary<ushort, ItemData> itemData = Singleton<Data>.Inst.itemData;
        ItemSaveData itemSaveData = Gear.GetWarriorGear(currentWarriorIndex, gearKind);
        if (!itemData.ContainsKey(itemSaveData.itemId)) return;
        EHintFunc hintFunc;
        // From Attribute the hint opens with no actions. From other tabs it offers sell, equip,
        // bag-in, enhance and both gem actions.
        if (currentFunction == EUIWarriorFunction.Attribute)
        {
            hintFunc = EHintFunc.None;
        }
        else
        {
            hintFunc = EHintFunc.Sell | EHintFunc.GearUp | EHintFunc.BagIn | EHintFunc.BagEnhance |
                EHintFunc.BagGemMouth | EHintFunc.BagGemThink;
        }
        object[] args = new object[] { 
                    new Dictionary<string, object> { 
            { "warriorIndex", currentWarriorIndex },
            { "gearKind", gearKind },
            { "hintFunc", hintFunc },
            { "hintFrom", EHintFrom.Gear },
            }
        };

        UIs.OpenUI<UIItemHint>(args);
    }
    /// <summary>
    /// 更新背包[道具]與拍賣格子資訊
    /// </summary>
    public void UpdateItemSellInfoList()
    {
        // Rebuilding the list drops every pending sale and redraws the sell grid. The clear and
        // redraw are skipped when nothing was picked.
        if (itemSellInfoList.Count > 0)
        {
            itemSellInfoList.Clear();

            CoroutineMgr.StartCoroutineEx(UpdateSell());
        }

        // UpdateThinkGem returns at once unless the Gem tab with the Think bag is current.
        UpdateThinkGem();

        itemSaveInfoList.Clear();
        // Bag lists every slot of every bag with its stack count, sorted by SortItemList.
        if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag }))
        {
            foreach (byte bagIndex in Singleton<Bag>.Inst.bags.Keys)
            {
                foreach (byte itemIndex in Singleton<Bag>.Inst.bags[bagIndex].Keys)
                {
                    itemSaveInfoList.Add(new ItemSaveInfo(bagIndex, itemIndex, Singleton<Bag>.Inst.bags[bagIndex][itemIndex].stackCount));
                }
            }
            itemSaveInfoList.Sort(new System.Comparison<ItemSaveInfo>(SortItemList));
        }
        else if (currentFunction == EUIWarriorFunction.Sell)
        {
            foreach (byte bagIndex in Singleton<Bag>.Inst.bags.Keys)
            {
                foreach (byte itemIndex in Singleton<Bag>.Inst.bags[bagIndex].Keys)
                {
                    ushort itemId = Singleton<Bag>.Inst.bags[bagIndex][itemIndex].itemId;
                    // Sell lists only items whose Trade bit in limitFlag is clear and that pass
                    // FilterSell. The direct itemData lookup requires every bag item id to exist
                    // in itemData.
                    if (Function.GetFlag(Singleton<Data>.Inst.itemData[itemId].limitFlag, (byte)EItemMove.Trade)) continue;
                    if (FilterSell(Singleton<Bag>.Inst.bags[bagIndex][itemIndex]))
                    {
                        itemSaveInfoList.Add(new ItemSaveInfo(bagIndex, itemIndex, Singleton<Bag>.Inst.bags[bagIndex][itemIndex].stackCount));
                    }
                }
            }
            itemSaveInfoList.Sort(new System.Comparison<ItemSaveInfo>(SortItemList));
        }
        else if (currentFunction == EUIWarriorFunction.Gem)
        {
            // Think slots are fed from Body and Mouth gem stock. A gem is listed only if its count
            // is non-zero, it has gem data, and its gemPart minus 1 equals currentGemIndex mod 6.
            // For slot 14, 14 mod 6 is 2, so only gemPart 3 qualifies.
            if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
            {
                EGemBag[] typeArray = new EGemBag[2] { EGemBag.Body, EGemBag.Mouth };
                foreach (EGemBag gemKind in typeArray)
                {
                    foreach (ushort gemId in Singleton<Bag>.Inst.gemBags[gemKind].Keys)
                    {
                        if (!Singleton<Data>.Inst.itemData.ContainsKey(gemId))
                        {
                            continue;
                        }
                        if (Singleton<Bag>.Inst.gemBags[gemKind][gemId] == 0)
                        {
                            continue;
                        }
                        GemData gemData;
                        if (!Singleton<Data>.Inst.gemData.TryGetValue(gemId, out gemData))
                        {
                            continue;
                        }
                        if (gemData.gemPart - 1 != currentGemIndex % 6)
                        {
                            continue;
                        }
                        // In gem entries, bagIndex holds the gem bag kind and itemIndex the gem id
                        // rather than a bag slot. Every gem handler reads them that way.
                        itemSaveInfoList.Add(new ItemSaveInfo((byte)gemKind, gemId, Singleton<Bag>.Inst.gemBags[gemKind][gemId]));
                    }
                }
            }
            else
            {
                // Body and Mouth list only the current bag's gems that have item data and a
                // non-zero count.
                foreach (EGemBag gemKind in Singleton<Bag>.Inst.gemBags.Keys)
                {
                    if (gemKind != Singleton<Item>.Inst.currentGemBag)
                    {
                        continue;
                    }
                    foreach (ushort gemId in Singleton<Bag>.Inst.gemBags[gemKind].Keys)
                    {
                        if (!Singleton<Data>.Inst.itemData.ContainsKey(gemId))
                        {
                            continue;
                        }
                        if (Singleton<Bag>.Inst.gemBags[gemKind][gemId] == 0)
                        {
                            continue;
                        }
                        itemSaveInfoList.Add(new ItemSaveInfo((byte)gemKind, gemId, Singleton<Bag>.Inst.gemBags[gemKind][gemId]));
                    }
                }
            }

            // Gem lists, Think included, are ordered by gemData.index through SortGemList.
            itemSaveInfoList.Sort(new System.Comparison<ItemSaveInfo>(SortGemList));
        }
        else if (currentFunction == EUIWarriorFunction.Soul)
        {
            // Soul lists the gem bag named by currentGemBag, which SoulTag_OnClick sets to Soul.
            // An absent bag leaves the list empty.
            if (Singleton<Bag>.Inst.gemBags.ContainsKey(Singleton<Item>.Inst.currentGemBag))
            {
                foreach (ushort gemId in Singleton<Bag>.Inst.gemBags[Singleton<Item>.Inst.currentGemBag].Keys)
                {
                    if (!Singleton<Data>.Inst.itemData.ContainsKey(gemId))
                    {
                        continue;
                    }
                    if (Singleton<Bag>.Inst.gemBags[Singleton<Item>.Inst.currentGemBag][gemId] == 0)
                    {
                        continue;
                    }
                    itemSaveInfoList.Add(new ItemSaveInfo((byte)Singleton<Item>.Inst.currentGemBag, gemId, Singleton<Bag>.Inst.gemBags[Singleton<Item>.Inst.currentGemBag][gemId]));
                }
            }

            itemSaveInfoList.Sort(new System.Comparison<ItemSaveInfo>(SortSoulList));
        }
    }
    /// <summary>
    /// 背包限制出售條件過濾。
    /// </summary>
    /// <param name="itemSaveData"></param>
    public bool FilterSell(ItemSaveData itemSaveData)
    {
        // Items missing from itemData never pass. Items that are not equipment always pass.
        // Equipment must match every non-zero filter in FilterSellItem.
        if (Singleton<Data>.Inst.itemData != null && !Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
        {
            return false;
        }
        if (!ItemUtil.IsEquip(itemSaveData))
        {
            return true;
        }
        for (int i = 0; i < Singleton<Item>.Inst.FilterSellItem.Length; i++)
        {
            switch (i)
            {
                case 0:
                    // 限制等級為0時略過
                    if (Singleton<Item>.Inst.FilterSellItem[0] == 0) break;
                    // 每一級篩選涵蓋30個等級，例如 一級:1~30  二級:31~60 以此類推，最高300
                    if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].requireLv > (Singleton<Item>.Inst.filterSellItem[0] * 30 > 300 ? 300 : Singleton<Item>.Inst.filterSellItem[0] * 30)
                        || Singleton<Data>.Inst.itemData[itemSaveData.itemId].requireLv <= Singleton<Item>.Inst.filterSellItem[0] * 30 - 30)
                    {
                        // For example, filter 2 keeps requireLv 31 to 60: an item needing 60
                        // passes, while 30 or 61 fails.
                        return false;
                    }
                    break;
                case 1:
                    // 品質等級為0時略過
                    if (Singleton<Item>.Inst.filterSellItem[1] == 0) break;
                    // 篩選值減1即為物品顏色
                    if ((byte)Singleton<Data>.Inst.itemData[itemSaveData.itemId].color != (byte)(Singleton<Item>.Inst.FilterSellItem[1] - 1))
                    {
                        return false;
                    }
                    break;
                case 2:
                    if (Singleton<Item>.Inst.FilterSellItem[2] == 0) break;
                    // The rank filter works like the quality one: a filter value of 3 keeps only
                    // items of rank 2.
                    if (itemSaveData.rank != Singleton<Item>.Inst.FilterSellItem[2] - 1)
                    {
                        return false;
                    }
                    break;
            }
        }
        return true;
    }
    /// <summary>
    /// 從UserDatas從Refresh，必須在有刷新其餘Data後刷新背包。
    /// </summary>
    public void UpdateBagData(bool refresh = false)
    {
        // Refreshes only while the bag panel is visible. When it is hidden, the next UpdateUI
        // rebuilds the list anyway.
        if (!panel_Bag.gameObject.activeSelf)
        {
            return;
        }
        else
        {
            D.Log("UpdateBagData");
            UpdateItemSellInfoList();
            UpdateBag(false, refresh);
        }
    }
    /// <summary>
    /// 顯示比較小圖片。
    /// </summary>
    public void ShowCompareInfo_OnClick()
    {
        // Turning the markers off happens at once. Turning them on first asks for confirmation,
        // and CompareInfoCheck applies the change.
        if (Singleton<Setting>.Inst.showCompareInfoEnable)
        {
            Singleton<Setting>.Inst.showCompareInfoEnable = !Singleton<Setting>.Inst.showCompareInfoEnable;
            sprite_CompareInfo.sprite_Choice.gameObject.SetActive(Singleton<Setting>.Inst.showCompareInfoEnable);
            // reFreshBag is set to the new setting. Turning the markers on therefore forces every
            // bag widget to redraw in the Refresh that follows, while turning them off redraws
            // only widgets that changed.
            Singleton<Bag>.Inst.reFreshBag = Singleton<Setting>.Inst.showCompareInfoEnable;
            scrollController_Bag.Refresh();
        }
        else
        {
            UIs.OpenUI<UICheckBox>(new object[] { Text.Get(52575), Text.Get(52576), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(CompareInfoCheck) });
        }
    }

    private void CompareInfoCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.True)
        {
            Singleton<Setting>.Inst.showCompareInfoEnable = !Singleton<Setting>.Inst.showCompareInfoEnable;
            sprite_CompareInfo.sprite_Choice.gameObject.SetActive(Singleton<Setting>.Inst.showCompareInfoEnable);
            Singleton<Bag>.Inst.reFreshBag = Singleton<Setting>.Inst.showCompareInfoEnable;
            scrollController_Bag.Refresh();
        }
    }
    /// <summary>
    /// 依照晶球索引排序，升冪排列。
    /// </summary>
    public static int SortGemList(ItemSaveInfo a, ItemSaveInfo b)
    {
        // Orders gem entries by gemData.index, ascending. A pair where either side has no gem data
        // compares equal and keeps no defined order.
        ItemSaveData itemSaveDataA = Singleton<Bag>.Inst.GetGemBagItem(a.bagIndex, a.itemIndex);
        ItemSaveData itemSaveDataB = Singleton<Bag>.Inst.GetGemBagItem(b.bagIndex, b.itemIndex);
        if (!Singleton<Data>.Inst.gemData.ContainsKey(itemSaveDataA.itemId))
        {
            return 0;
        }
        if (!Singleton<Data>.Inst.gemData.ContainsKey(itemSaveDataB.itemId))
        {
            return 0;
        }
        if (Singleton<Data>.Inst.gemData[itemSaveDataA.itemId].index < Singleton<Data>.Inst.gemData[itemSaveDataB.itemId].index)
        {
            return -1;
        }
        if (Singleton<Data>.Inst.gemData[itemSaveDataA.itemId].index > Singleton<Data>.Inst.gemData[itemSaveDataB.itemId].index)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// 依照靈魂索引排序。
    /// </summary>
    public static int SortSoulList(ItemSaveInfo a, ItemSaveInfo b)
    {
        // Returns 0 for every pair when soul power data is absent or either item's soul power
        // entry has itemid 0. Otherwise it orders by soul index, ascending.
        if (Singleton<Data>.Inst.soulPowerData == null)
        {
            return 0;
        }
        ItemSaveData itemSaveDataA = Singleton<Bag>.Inst.GetSoulBagItem(a.bagIndex, a.itemIndex);
        ItemSaveData itemSaveDataB = Singleton<Bag>.Inst.GetSoulBagItem(b.bagIndex, b.itemIndex);

        SoulpowerData soulDataA = Singleton<Bag>.Inst.GetSoulpowerData(itemSaveDataA.itemId);
        SoulpowerData soulDataB = Singleton<Bag>.Inst.GetSoulpowerData(itemSaveDataB.itemId);

        if (soulDataA.itemid == 0 || soulDataB.itemid == 0)
        {
            return 0;
        }

        if (soulDataA.index < soulDataB.index)
        {
            return -1;
        }
        if (soulDataA.index > soulDataB.index)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// 按照物品品階編號排序。
    /// </summary>
    public static int SortItemList(ItemSaveInfo a, ItemSaveInfo b)
    {
        // Sort keys, in order: ItemUtil.Order and kind ascending, then requireLv, colour, rank and
        // growValue descending, and finally id ascending. Two items of equal order and kind
        // therefore list the level 60 one before the level 40 one.
        ItemSaveData itemSaveDataA = Singleton<Bag>.Inst.GetBagItem(a.bagIndex, a.itemIndex);
        ItemSaveData itemSaveDataB = Singleton<Bag>.Inst.GetBagItem(b.bagIndex, b.itemIndex);
        if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveDataA.itemId))
        {
            return 0;
        }
        if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveDataB.itemId))
        {
            return 0;
        }
        ItemData itemDataA = Singleton<Data>.Inst.itemData[itemSaveDataA.itemId];
        ItemData itemDataB = Singleton<Data>.Inst.itemData[itemSaveDataB.itemId];
        //以品質order排序
        if (ItemUtil.Order(itemDataA) < ItemUtil.Order(itemDataB))
        {
            return -1;
        }
        if (ItemUtil.Order(itemDataA) > ItemUtil.Order(itemDataB))
        {
            return 1;
        }
        //以kind排序
        if (itemDataA.kind < itemDataB.kind)
        {
            return -1;
        }
        if (itemDataA.kind > itemDataB.kind)
        {
            return 1;
        }
        //以等級排序
        if (itemDataA.requireLv > itemDataB.requireLv)
        {
            return -1;
        }
        if (itemDataA.requireLv < itemDataB.requireLv)
        {
            return 1;
        }
        //以品質排序
        if (itemDataA.color > itemDataB.color)
        {
            return -1;
        }
        if (itemDataA.color < itemDataB.color)
        {
            return 1;
        }
        //以rank排序
        if (itemSaveDataA.rank > itemSaveDataB.rank)
        {
            return -1;
        }
        if (itemSaveDataA.rank < itemSaveDataB.rank)
        {
            return 1;
        }
        //以生長值排序
        if (itemSaveDataA.growValue > itemSaveDataB.growValue)
        {
            return -1;
        }
        if (itemSaveDataA.growValue < itemSaveDataB.growValue)
        {
            return 1;
        }
        //以item Id排序
        if (itemDataA.Id < itemDataB.Id)
        {
            return -1;
        }
        if (itemDataA.Id > itemDataB.Id)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// 更新背包格子資訊。
    /// </summary>
    private void UpdateBag(bool init, bool refreshBag = false)
    {
        // Returns while the bag panel is hidden, so it depends on UpdateUI having already set
        // panel visibility.
        if (!panel_Bag.gameObject.activeSelf)
        {
            return;
        }

        // The add-space icon shows while bagLimit is below 230, the same cap that
        // BagBuyBag_OnClick enforces.
        sprite_Add.gameObject.SetActive(Singleton<Bag>.Inst.bagLimit < 230);
        label_ThinkLv.gameObject.SetActive(Singleton<Item>.Inst.currentGemBag == EGemBag.Think);
        label_ThinkInfo.gameObject.SetActive(Singleton<Item>.Inst.currentGemBag == EGemBag.Think);

        D.Log(string.Format("UpdateBag({0})", init));

        int count = Singleton<Bag>.Inst.GetBagItemCount();
        // The counter reads count/limit and turns red when the count exceeds the limit, for
        // example 62/60.
        label_Bag.text = string.Format("{0}/{1}", count, Singleton<Bag>.Inst.bagLimit);
        label_Bag.color = count > Singleton<Bag>.Inst.bagLimit ? Color.red : Color.white;
        label_Money.text = Singleton<Role>.Inst.roleData.money.ToString();
        label_Cash.text = Singleton<Role>.Inst.roleData.cash.ToString();
        // Think mode shows fixed help texts. Other bags format texts 256 and 257 with a bag name:
        // text 252 for Body and text 1527 for every other bag.
        if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
        {
            label_BagInfo1.text = Text.Get(53222);
            label_BagInfo2.text = Text.Get(53223);
        }
        else
        {
            label_BagInfo1.text = string.Format(Text.Get(256), (Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? Text.Get(252) : Text.Get(1527)));
            label_BagInfo2.text = string.Format(Text.Get(257), (Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? Text.Get(252) : Text.Get(1527)));
        }
        // ScrollController_Bag_OnUpdate reads reFreshBag to decide whether to force redraws, so it
        // is set here before the list is asked to redraw.
        Singleton<Bag>.Inst.reFreshBag = refreshBag;
        if (init)
        {
            scrollController_Bag.UpdateTo(0, 0);
        }
        else
        {
            scrollController_Bag.Refresh();
        }

        // The sell button doubles as the feed button for Think gems. Its caption is text 53229 on
        // the Gem tab and text 153 elsewhere.
        sprite_Sell.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag, EUIWarriorFunction.Sell }) || currentFunction == EUIWarriorFunction.Gem && Singleton<Item>.Inst.currentGemBag == EGemBag.Think);
        sprite_Sell.label_Caption.text = currentFunction == EUIWarriorFunction.Gem ? Text.Get(53229) : Text.Get(153);
        widget_BagInfo.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag }));
        widget_GemInfo.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Gem }));
        btn_Filter.gameObject.SetActive(GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Sell }));

        // 設置分頁座標(依照顯示的功能)
        if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Bag })) {
            // Moves the page indicator to x 24 for Bag and x 20 for Gem. Other functions keep
            // whatever position was set last.
            Vector3 temp = pagePoint.transform.localPosition;
            pagePoint.transform.localPosition = new Vector3(24, temp.y, temp.z);
        } else if (GUtil.In(currentFunction, new EUIWarriorFunction[] { EUIWarriorFunction.Gem })) {
            Vector3 temp = pagePoint.transform.localPosition;
            pagePoint.transform.localPosition = new Vector3(20, temp.y, temp.z);
        }
    }
    /// <summary>
    /// 開啟增加背包首頁。
    /// </summary>
    public void BagBuyBag_OnClick()
    {
        // Refuses at a bag limit of 230 or more. Otherwise it asks the mall for the BuyBagSpace
        // offer, and Bag.BuyBagQueryCallBack handles the reply.
        if (Singleton<Bag>.Inst.bagLimit >= 230)
        {
            UIs.AddCenterMessage(Text.Get(255));
            return;
        }
        Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.BuyBagSpace }, new Mall.UIQueryCallback(Singleton<Bag>.Inst.BuyBagQueryCallBack));
    }
    /// <summary>
    /// One button with three roles. From Bag it enters Sell mode. In Sell it sends the picked
    /// items, or just redraws when nothing is picked. In Gem it sends the queued Think feeding.
    /// </summary>
    public void BagSell_OnClick()
    {
        if (currentFunction == EUIWarriorFunction.Bag)
        {
            currentFunction = EUIWarriorFunction.Sell;
            itemSellInfoList.Clear();
            UpdateItemSellInfoList();
            UpdateUI();
        }
        else if (currentFunction == EUIWarriorFunction.Sell)
        {
            if (itemSellInfoList.Count == 0)
            {
                // 取消選擇
                itemSellInfoList.Clear();
                UpdateItemSellInfoList();
                UpdateUI();
                return;
            }
            // Turns each pick into a TryItemData with its bag slot, item id and picked count.
            // SellBagList holds them until Handle_SellItem sends and clears it.
            SellBagList.Clear();
            bool hintForJade = false; // 金色、紫色或高價
            for (int i = 0; i < itemSellInfoList.Count; i++)
            {
                TryItemData itemData = new TryItemData();
                itemData.bagIndex = (byte)itemSellInfoList[i].bagIndex;
                itemData.itemIndex = (byte)itemSellInfoList[i].itemIndex;
                itemData.itemId = Singleton<Bag>.Inst.GetBagItem(itemSellInfoList[i].bagIndex, itemSellInfoList[i].itemIndex).itemId;
                itemData.itemNum = itemSellInfoList[i].stackCount;
                SellBagList.Add(itemData);

                // Purple or gold items, or any item priced at 10000 or more, require confirmation
                // through SellDoubleCheck before the list is sent.
                if ((Singleton<Data>.Inst.itemData[itemData.itemId].color == EItemColor.purple || Singleton<Data>.Inst.itemData[itemData.itemId].color == EItemColor.gold))
                {
                    hintForJade = true;
                }
                if (Singleton<Data>.Inst.itemData[itemData.itemId].price >= 10000)
                {
                    hintForJade = true;
                }
            }
            if (hintForJade)
            {
                UIs.OpenUI<UICheckBox>(new object[] { Text.Get(52295), Text.Get(52296), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(SellDoubleCheck) });
            }
            else
            {
                // 送出
                Handle_SellItem();
            }
        }
        else if (currentFunction == EUIWarriorFunction.Gem)
        {
            // 檢查position的等級限制
            WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
            // If the character is below the selected slot's level requirement, the queue is
            // discarded with message 968 and the page is redrawn.
            if (warriorSaveData.level < Singleton<Item>.Inst.Limit_GemPositions[currentGemIndex])
            {
                UIs.AddCenterMessage(Text.Get(968));
                itemGemUseInfoList.Clear();
                UpdateUI();
                return;
            }

            if (itemGemUseInfoList.Count == 0)
            {
                UIs.AddCenterMessage(Text.Get(53227));
                return;
            }

            // currentGemIndex - 12 is the Think slot, 0 to 5, which indexes the character's think
            // exp data.
            ThinkExpInfo thinkGemLvInfo = this.GetThinkGemLvFromIndex(currentGemIndex - 12);
            // 最大等級時，解除選取不做動作
            if (!thinkGemLvInfo.hasNextLv)
            {
                // At the slot's top level the queue is dropped and nothing is sent.
                itemGemUseInfoList.Clear();
                UpdateUI();
                return;
            }

            UseThinkGemInfo[] sendInfos = new UseThinkGemInfo[itemGemUseInfoList.Count];
            bool hintForJade = false; // 金色或紫色
            for (int i = 0; i < itemGemUseInfoList.Count; i++)
            {
                // itemInfo.itemIndex holds the gem id, so it indexes itemData directly. Gold or
                // better gems require confirmation.
                ItemData itemData = Singleton<Data>.Inst.itemData[itemGemUseInfoList[i].itemInfo.itemIndex];
                if (itemData.color >= EItemColor.gold) hintForJade = true;

                EItem itemKind = itemData.kind;

                // 轉換封包格式資料
                sendInfos[i] = new UseThinkGemInfo();
                sendInfos[i].useCount = itemGemUseInfoList[i].useCount;
                sendInfos[i].gemId = itemGemUseInfoList[i].itemInfo.itemIndex;
                // For kind Gem2 the gem id is sent as it is. Any other kind has 33000 subtracted
                // from the gem id before sending.
                sendInfos[i].gemBagIndex = itemKind == EItem.Gem2 ? (ushort)itemGemUseInfoList[i].itemInfo.itemIndex : (ushort)(itemGemUseInfoList[i].itemInfo.itemIndex - 33000);
            }

            // The queue is cleared before the confirmation dialog opens. sendInfos travels as the
            // dialog parameter to PracticeThinkDoubleCheck, so cancelling throws the picks away.
            itemGemUseInfoList.Clear();
            if (hintForJade)
            {
                UIs.OpenUI<UICheckBox>(new object[] { string.Empty, Text.Get(53231), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(PracticeThinkDoubleCheck), sendInfos });
            }
            else
            {
                // 送出
                Handle_PracticeThinkItem(sendInfos);
            }

            UpdateUI();
        }
    }
    /// <summary>
    /// 道具出售雙重確定。
    /// </summary>
    private void SellDoubleCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.True)
        {
            Handle_SellItem();
        }
    }
    /// <summary>
    /// 養育本身，雙重確定是否送出封包。
    /// </summary>
    private void PracticeThinkDoubleCheck(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // param is the UseThinkGemInfo array passed when the dialog opened. It is cast before the
        // dialog closes, and only a True result sends it.
        UseThinkGemInfo[] sendInfos = (UseThinkGemInfo[])param;
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.True)
        {
            Handle_PracticeThinkItem(sendInfos);
        }
    }
    /// <summary>
    /// 處理道具出售銷毀。
    /// </summary>
    private void Handle_SellItem()
    {
        // Sends the prepared SellBagList and then clears it. itemSellInfoList is left alone until
        // the bag list is rebuilt.
        Singleton<Bag>.Inst.Send_SellItem(SellBagList);
        SellBagList.Clear();
    }
    /// <summary>
    /// 處理道具提升思考度。
    /// </summary>
    private void Handle_PracticeThinkItem(UseThinkGemInfo[] infos)
    {
        // The Think slot is sent 1-based: currentGemIndex 14 goes out as 3.
        Singleton<Item>.Inst.Send_ThinkGemPractice(Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex).npcId, currentWarriorIndex, (byte)(currentGemIndex - 12 + 1), infos);
    }

    /// <summary>
    /// 點選背包道具時，依照目前功能處理。
    /// </summary>
    public void BagItem_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
            return;
        ItemSaveInfo itemInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        ItemSaveData itemSaveData = default(ItemSaveData);
        // Bag-type functions, the default included, read the regular bag. Gem and Soul read gem
        // bags, because their entries store a gem bag kind and a gem id.
        switch (currentFunction)
        {
            case EUIWarriorFunction.Bag:
            case EUIWarriorFunction.Enhance:
            default:
                itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemInfo.bagIndex, itemInfo.itemIndex); break;
            case EUIWarriorFunction.Gem:
            case EUIWarriorFunction.Soul:
                itemSaveData = Singleton<Bag>.Inst.GetGemBagItem(itemInfo.bagIndex, itemInfo.itemIndex); break;
        }

        if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
        {
            return;
        }

        EHintFunc hintFunc = EHintFunc.None;
        switch (currentFunction)
        {
            case EUIWarriorFunction.Bag:
                // Cash weapons and clothes can only be sold, plus equipped when the wardrobe entry
                // at the item's closet value minus 1 is 0. A closet value past the array length
                // ends the click.
                if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind == EItem.CashWeapon ||
                    Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind == EItem.CashClothes)
                {
                    hintFunc = EHintFunc.Sell;
                    switch (Singleton<Data>.Inst.itemData[itemSaveData.itemId].kind)
                    {
                        case EItem.CashWeapon:
                            if (Singleton<Item>.Inst.cashWeaponData.Length < Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet) return;
                            if (Singleton<Item>.Inst.cashWeaponData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet - 1] == 0)
                            {
                                hintFunc |= EHintFunc.GearUp;
                            }
                            break;
                        case EItem.CashClothes:
                            if (Singleton<Item>.Inst.cashClothesData.Length < Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet) return;
                            if (Singleton<Item>.Inst.cashClothesData[Singleton<Data>.Inst.itemData[itemSaveData.itemId].closet - 1] == 0)
                            {
                                hintFunc |= EHintFunc.GearUp;
                            }
                            break;
                    }
                }
                else
                {
                    // Other bag items get sell, equip, enhance and both gem actions. BagIn is not
                    // offered from the bag.
                    hintFunc = EHintFunc.Sell |
                        EHintFunc.GearUp |
                        EHintFunc.BagEnhance |
                        EHintFunc.BagGemMouth |
                        EHintFunc.BagGemThink;
                }

                // 開啟背包物品盒子
                UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> { 
                                                            { "bagIndex", (byte)itemInfo.bagIndex },
                                                            { "itemIndex", (byte)itemInfo.itemIndex },
                                                            { "warriorIndex", currentWarriorIndex },
                                                            { "gearKind", ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]) },
                                                            { "hintFunc", hintFunc },
                                                            { "hintFrom", EHintFrom.Bag },
                                                        } });
                break;
            case EUIWarriorFunction.Sell:
                // An item with no price cannot be picked for sale.
                if (Singleton<Data>.Inst.itemData[itemSaveData.itemId].price <= 0) return;
                // A second click on a picked item removes it. A stack opens UICountBox, which
                // calls AddSellItem with itemInfo and the chosen count. A single item is added
                // directly.
                if (FindSellItem(itemInfo.bagIndex, itemInfo.itemIndex) < 0)
                {
                    RewardData reward = new RewardData(EReward.Item, itemSaveData.itemId, itemSaveData.stackCount);
                    if (reward.stackCount > 1)
                    {
                        UIs.OpenUI<UICountBox>(new object[] { Text.Get(155), Text.Get(155), Text.Get(161), Text.Get(163), true, reward, (int)Singleton<Data>.Inst.itemData[reward.itemId].price, (int)reward.stackCount,
                            new UICountBox.EndCallback(AddSellItem), itemInfo });
                    }
                    else
                    {
                        AddSellItem(itemInfo, 1);
                    }
                }
                else
                {
                    RemoveSellItem(itemInfo.bagIndex, itemInfo.itemIndex);
                }
                break;
            case EUIWarriorFunction.Gem:
                if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
                {
                    ItemGemUseInfo itemGemUseInfo = FindGemUseItem(itemInfo);
                    if (itemGemUseInfo == null)
                    {
                        // 最大等級時顯示訊息而非CountBox
                        int idx = currentGemIndex - 12;
                        // At the slot's top level a message replaces the count box, so nothing can
                        // be queued.
                        ThinkExpInfo thinkGemLvInfo = this.GetThinkGemLvFromIndex(idx);
                        if (!thinkGemLvInfo.hasNextLv)
                        {
                            UIs.AddCenterMessage(Text.Get(53284));
                            return;
                        }

                        GemData gemData;
                        if (!Singleton<Data>.Inst.gemData.TryGetValue(itemSaveData.itemId, out gemData))
                        {
                            return;
                        }
                        // The gem must fit the selected Think slot. gemPart 2 fits only when
                        // currentGemIndex mod 6 is 1, for example slot 13.
                        if (gemData.gemPart - 1 != currentGemIndex % 6)
                        {
                            return;
                        }
                        RewardData reward = new RewardData(EReward.Item, itemSaveData.itemId, itemSaveData.stackCount);
                        if (reward.stackCount > 1)
                        {
                            // The count box shows the gem's thinkExp per unit and lets the player
                            // choose up to the full stack. AddGemUseItem receives the choice.
                            UIs.OpenUI<UICountBox>(new object[] { Text.Get(53229), Text.Get(53229), Text.Get(53232), Text.Get(53233), true, reward, (int)gemData.thinkExp, (int)reward.stackCount,
                            new UICountBox.EndCallback(AddGemUseItem), itemInfo });
                        }
                        else
                        {
                            AddGemUseItem(itemInfo, 1);
                        }
                    }
                    else
                    {
                        RemoveGemUseItem(itemGemUseInfo);
                    }
                }
                else
                {
                    // Body and Mouth gems whose GetGemLv is 1 offer learn, plug-out and sell. Any
                    // other level offers plug-out, sell and BagGemLearn instead.
                    if (Singleton<Hint>.Inst.GetGemLv(itemInfo.itemIndex) == 1)
                    {
                        hintFunc = EHintFunc.Learn | EHintFunc.PlugOut | EHintFunc.Sell;
                    }
                    else
                    {
                        hintFunc = EHintFunc.PlugOut | EHintFunc.Sell | EHintFunc.BagGemLearn;
                    }

                    UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> { 
                                                            { "gemBagKind", (EGemBag)itemInfo.bagIndex },
                                                            { "gemId", itemInfo.itemIndex },
                                                            { "gemIndex", (ushort)(Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? itemInfo.itemIndex - 33000 : itemInfo.itemIndex) },
                                                            { "warriorIndex", currentWarriorIndex },
                                                            { "gemKind", ItemUtil.GemKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]) },
                                                            { "hintFunc", hintFunc },
                                                            { "hintFrom", EHintFrom.Bag },
                                                        } });
                }
                break;
			case EUIWarriorFunction.Soul:
					// Soul entries offer only Learn, with the gem bag kind and gem id taken from
					// the entry.
					hintFunc = EHintFunc.Learn;
					UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> { 
							{ "gemBagKind", (EGemBag)itemInfo.bagIndex },
                    		{ "gemId", itemInfo.itemIndex },
							{ "gemIndex", (ushort)(Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? itemInfo.itemIndex - 34000 : itemInfo.itemIndex) },
							{ "warriorIndex", currentWarriorIndex },
							{ "gemKind", ItemUtil.GemKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]) },
                    		{ "hintFunc", hintFunc },
							{ "hintFrom", EHintFrom.Bag },
						} });	
                break;
        }
    }
    /// <summary>
    /// 更新拍賣格子資訊。
    /// </summary>
    public IEnumerator UpdateSell()
    {
        // Waits one fixed update before checking the panel. If the sell panel is hidden, nothing
        // is drawn.
        yield return new WaitForFixedUpdate();
        if (!panel_Sell.gameObject.activeSelf)
        {
            yield break;
        }

        long totalPrice = 0;
        // Fills up to twenty slots from itemSellInfoList and totals price times picked count. For
        // example, 3 picks of an item priced 50 add 150 to the total.
        for (byte i = 0; i < sellItems.Length; i++)
        {
            if (i < itemSellInfoList.Count)
            {
                ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSellInfoList[i].bagIndex, itemSellInfoList[i].itemIndex);
                // The picked count replaces the bag stack count before pricing, so a partial pick
                // is priced by what was picked.
                itemSaveData.stackCount = itemSellInfoList[i].stackCount;
                totalPrice = totalPrice + (Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId) ? Singleton<Data>.Inst.itemData[itemSaveData.itemId].price * itemSaveData.stackCount : 0);

                sellItems[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSellInfoList[i].stackCount, 0, new EventDelegate(SellItem_OnClick),
                    itemSellInfoList[i], 0, true, 0);
            }
            else
            {
                sellItems[i].UpdateWidget(false, 0, 1, 0, null, null, 0, true, 0);
            }
        }

        string tmp = string.Empty;
        // At twenty picks the counter is drawn in red.
        if (itemSellInfoList.Count >= itemPerPage)
        {
            tmp = Text.DrawSubText(Text.Get(162), string.Format("({0}/{1})", itemSellInfoList.Count, (byte)itemPerPage), Text.red, " ");
        }
        else
        {
            tmp = Text.Get(162) + string.Format("({0}/{1})", itemSellInfoList.Count, (byte)itemPerPage);
        }
        label_SellTitle.text = tmp;
        label_SellMoney.text = string.Format(Text.Get(163), totalPrice);
        btn_Filter.label_Caption.text = Singleton<Item>.Inst.GetNowLabelText(FilterTag.Quality, (int)Singleton<Item>.Inst.FilterSellItem[2]);
    }
    /// <summary>
    /// 拍賣限制過濾。
    /// </summary>
    public void FilterSell_OnClick()
    {
        // Cycles the quality filter 0, 1, 2, 3, 4, 5, then back to 0. The list and page are then
        // rebuilt with the new filter.
        switch (Singleton<Item>.Inst.FilterSellItem[2])
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                Singleton<Item>.Inst.FilterSellItem[2] += 1;
                break;
            case 5:
                Singleton<Item>.Inst.FilterSellItem[2] = 0;
                break;
        }
        btn_Filter.label_Caption.text = Singleton<Item>.Inst.GetNowLabelText(FilterTag.Quality, (int)Singleton<Item>.Inst.FilterSellItem[2]);
        UpdateItemSellInfoList();
        UpdateUI();
    }

    private int FindSellItem(ushort bagIndex, ushort itemIndex)
    {
        // Linear search by bag index and item index. Returns -1 when the item has not been picked.
        for (int i = 0; i < itemSellInfoList.Count; i++)
        {
            if (itemSellInfoList[i].bagIndex == bagIndex && itemSellInfoList[i].itemIndex == itemIndex)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// 輸入道具與數量(<= 當前擁有)到拍賣列表之中。
    /// </summary>
    /// <param name="data"></param>
    /// <param name="count"></param>
    private void AddSellItem(object data, int count)
    {
        // Ignores a non-positive count, data that is not an ItemSaveInfo, a full list of twenty,
        // and an item already picked.
        if (count <= 0)
        {
            return;
        }
        if (!(data is ItemSaveInfo))
        {
            return;
        }
        if (itemSellInfoList.Count >= itemPerPage)
        {
            UIs.AddCenterMessage(Text.Get(254));
            return;
        }
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)data;
        if (FindSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex) >= 0)
        {
            return;
        }
        // Stores a new ItemSaveInfo holding the picked count rather than the bag stack.
        itemSellInfoList.Add(new ItemSaveInfo(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex, (ushort)count));

        CoroutineMgr.StartCoroutineEx(UpdateSell());
        // Updates the bag widget showing this item to the remaining stack: a stack of 10 with 4
        // picked shows 6. An item picked in full becomes an empty widget that still keeps its
        // ItemSaveInfo.
        for (int i = 0; i < bagItems.GetLength(0); i++)
        {
            for (int j = 0; j < bagItems.GetLength(1); j++)
            {
                for (int itemIndex = 0; itemIndex < bagItems[i, j].itemWidgets.Length; itemIndex++)
                {
                    if (bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo == null)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.bagIndex != itemSaveInfo.bagIndex)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.itemIndex != itemSaveInfo.itemIndex)
                    {
                        continue;
                    }
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
                    // Max with 0 keeps the remainder from going negative before the ushort cast.
                    ushort totalCount = (ushort)Mathf.Max(itemSaveData.stackCount - count, 0);

                    if (totalCount > 0)
                    {
                        bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.stackCount = totalCount;
                        bagItems[i, j].itemWidgets[itemIndex].UpdateWidget(false, itemSaveData.itemId, (uint)bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, true),
                            null, bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo, 0, true, 0);
                    }
                    else
                    {
                        bagItems[i, j].itemWidgets[itemIndex].UpdateWidget(false, 0, 0, 0, null, bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo, 0, true, 0); // 拿掉
                    }
                }
            }
        }
    }
    /// <summary>
    /// 從拍賣列表之中刪除道具。
    /// </summary>
    /// <param name="bagIndex"></param>
    /// <param name="itemIndex"></param>
    private void RemoveSellItem(ushort bagIndex, ushort itemIndex)
    {
        // Removes the pick and redraws the sell grid. The matching bag widget gets its full stack
        // and its click handler back.
        int index = FindSellItem(bagIndex, itemIndex);
        if (index < 0)
        {
            return;
        }
        ItemSaveInfo itemSaveInfo = itemSellInfoList[index];

        itemSellInfoList.RemoveAt(index);

        CoroutineMgr.StartCoroutineEx(UpdateSell());

        for (int i = 0; i < bagItems.GetLength(0); i++)
        {
            for (int j = 0; j < bagItems.GetLength(1); j++)
            {
                for (int itemIndexOfIndex = 0; itemIndexOfIndex < bagItems[i, j].itemWidgets.Length; itemIndexOfIndex++)
                {
                    if (bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo == null)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo.bagIndex != itemSaveInfo.bagIndex)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo.itemIndex != itemSaveInfo.itemIndex)
                    {
                        continue;
                    }
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
                    // The widget's stack count is reread from the bag, undoing the reduction made
                    // by AddSellItem.
                    bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo.stackCount = itemSaveData.stackCount;

                    bagItems[i, j].itemWidgets[itemIndexOfIndex].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveData.stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, Singleton<Setting>.Inst.showCompareInfoEnable),
                        new EventDelegate(BagItem_OnClick), bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo, 0, true, 0);
                }
            }
        }
    }
    /// <summary>
    /// 按下道具圖示時，從拍賣列表之中刪除此道具。
    /// </summary>
    public void SellItem_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
            return;
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        RemoveSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);
    }
    /// <summary>
    /// 跳回背包功能並清除拍賣列表資訊。
    /// </summary>
    public void SellSubmit_OnClick()
    {
        // Returns to Bag. The filter is reset before the list is rebuilt, so the bag shows
        // everything again.
        currentFunction = EUIWarriorFunction.Bag;

        itemSellInfoList.Clear();

        Singleton<Item>.Inst.ResetFilter();
        UpdateItemSellInfoList();
        UpdateUI();
    }
    /// <summary>
    /// 更新提升顏色介面資訊。
    /// </summary>
    public void UpdateColorUp()
    {
        // Runs only while panel_ColorUp is visible, which is the Gem tab in colour-up mode.
        if (!panel_ColorUp.gameObject.activeSelf)
        {
            return;
        }

        switch (Singleton<Item>.Inst.currentGemBag)
        {
            case EGemBag.Body:
                label_ShowRate.text = Text.Get(259);
                break;
            case EGemBag.Mouth:
                label_ShowRate.text = Text.Get(52849);
                break;
            case EGemBag.Think:
                label_ShowRate.text = Text.Get(53228);
                break;
        }

        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        // Body checks currentGemIndex against gemLv. Every other bag checks currentGemIndex - 6
        // against gem2Lv. Think passes the next test regardless.
        bool isValid = Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? (currentGemIndex >= byte.MinValue && currentGemIndex <= byte.MaxValue && currentGemIndex < warriorSaveData.gemLv.Length) :
           (currentGemIndex - 6 >= byte.MinValue && currentGemIndex - 6 <= byte.MaxValue && currentGemIndex - 6 < warriorSaveData.gem2Lv.Length);
        if (isValid || Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
        {
            // index is the slot's current colour level, read from gemLv, gem2Lv or
            // GetWarriorGem3Lv depending on the bag.
            int index = 0;
            if (Singleton<Item>.Inst.currentGemBag == EGemBag.Body)
            {
                index = warriorSaveData.gemLv[currentGemIndex];
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth)
            {
                index = warriorSaveData.gem2Lv[currentGemIndex - 6];
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
            {
                index = Singleton<Warrior>.Inst.GetWarriorGem3Lv(warriorSaveData, currentGemIndex - 12);
            }
            // isFind says whether the bag's ColorUpDatas table has a next level. It controls the
            // arrow, the next-colour sprite and the cost line.
            bool isFind = false;
            if (Singleton<Item>.Inst.currentGemBag == EGemBag.Body)
            {
                isFind = (index + 1) >= byte.MinValue && (index + 1) <= byte.MaxValue && (index + 1) < Item.ColorUpDatas.Length;
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth)
            {
                isFind = (index + 1) >= byte.MinValue && (index + 1) <= byte.MaxValue && (index + 1) < Item.ColorUpDatas_Mouth.Length;
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
            {
                isFind = (index + 1) >= byte.MinValue && (index + 1) <= byte.MaxValue && (index + 1) < Item.ColorUpDatas_Think.Length;
            }
            sprite_ColorUpNeed.gameObject.SetActive(isFind);
            sprite_Dir.gameObject.SetActive(isFind);
            sprite_Color2.gameObject.SetActive(isFind);

            if (Singleton<Item>.Inst.currentGemBag == EGemBag.Body)
            {
                if (index >= byte.MinValue && index <= byte.MaxValue && index < Item.ColorUpDatas.Length)
                {
                    sprite_Color1.label_Tip.text = string.Format(Text.Get(260), Item.ColorUpDatas[index].effect);
                    // The cost line is filled only when a next level exists. It compares the owned
                    // count of ColorUp_ItemId with the current level's itemNum.
                    if (sprite_ColorUpNeed.gameObject.activeSelf)
                    {
                        if (Singleton<Data>.Inst.itemData.ContainsKey(ColorUp_ItemId))
                        {
                            label_CostName.text = Function.GetItemName(ColorUp_ItemId);
                        }
                        else
                        {
                            label_CostName.text = string.Empty;
                        }
                        int totalCount = Singleton<Bag>.Inst.GetItemCount(ColorUp_ItemId);
                        label_CostNum.text = Singleton<Item>.Inst.CompareNeedString(totalCount, Item.ColorUpDatas[index].itemNum);
                    }
                }
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth)
            {
                if (index >= byte.MinValue && index <= byte.MaxValue && index < Item.ColorUpDatas_Mouth.Length)
                {
                    sprite_Color1.label_Tip.text = string.Format(Text.Get(260), Item.ColorUpDatas_Mouth[index].effect);
                    if (sprite_ColorUpNeed.gameObject.activeSelf)
                    {
                        if (Singleton<Data>.Inst.itemData.ContainsKey(ColorUp_ItemId))
                        {
                            label_CostName.text = Function.GetItemName(ColorUp_ItemId);
                        }
                        else
                        {
                            label_CostName.text = string.Empty;
                        }
                        int totalCount = Singleton<Bag>.Inst.GetItemCount(ColorUp_ItemId);
                        label_CostNum.text = Singleton<Item>.Inst.CompareNeedString(totalCount, Item.ColorUpDatas_Mouth[index].itemNum);
                    }
                }
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
            {
                if (index >= byte.MinValue && index <= byte.MaxValue && index < Item.ColorUpDatas_Think.Length)
                {
                    sprite_Color1.label_Tip.text = string.Format(Text.Get(260), Item.ColorUpDatas_Think[index].effect);
                    if (sprite_ColorUpNeed.gameObject.activeSelf)
                    {
                        // Think pays with ThinkColorUp_ItemId instead, and compares against the
                        // Think table's itemNum.
                        if (Singleton<Data>.Inst.itemData.ContainsKey(ThinkColorUp_ItemId))
                        {
                            label_CostName.text = Function.GetItemName(ThinkColorUp_ItemId);
                        }
                        else
                        {
                            label_CostName.text = string.Empty;
                        }
                        int totalCount = Singleton<Bag>.Inst.GetItemCount(ThinkColorUp_ItemId);
                        label_CostNum.text = Singleton<Item>.Inst.CompareNeedString(totalCount, Item.ColorUpDatas_Think[index].itemNum);
                    }
                }
            }

            // With no next level the current-colour sprite centres at x 12. Otherwise it sits at x
            // -76, beside the arrow and the next colour.
            sprite_Color1.transform.localPosition = isFind ? new Vector3(-76, -3.1f, 0) : new Vector3(12, -3.1f, 0);
            if (sprite_Color2.gameObject.activeSelf)
            {
                // This first assignment is replaced by the bag-specific branch just below for
                // Body, Mouth and Think.
                sprite_Color2.label_Tip.text = string.Format(Text.Get(260), Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? Item.ColorUpDatas[index + 1].effect : Item.ColorUpDatas_Mouth[index + 1].effect);
                if (Singleton<Item>.Inst.currentGemBag == EGemBag.Body)
                {
                    sprite_Color2.label_Tip.text = string.Format(Text.Get(260), Item.ColorUpDatas[index + 1].effect);
                }
                else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth)
                {
                    sprite_Color2.label_Tip.text = string.Format(Text.Get(260), Item.ColorUpDatas_Mouth[index + 1].effect);
                }
                else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
                {
                    sprite_Color2.label_Tip.text = string.Format(Text.Get(260), Item.ColorUpDatas_Think[index + 1].effect);
                }
            }
            // Both sprites share the slot caption. Their backgrounds use the colour for level
            // index and for level index + 1.
            string postionStr = Get_GemPostionCaption(currentGemIndex);
            sprite_Color1.label_Caption.text = postionStr;
            sprite_Color1.sprite_BG.color = ItemUtil.Get_GemLvColor(index);
            sprite_Color2.label_Caption.text = postionStr;
            sprite_Color2.sprite_BG.color = ItemUtil.Get_GemLvColor(index + 1);
        }
    }
    /// <summary>
    /// 取得晶球部位名稱。
    /// </summary>
    public string Get_GemPostionCaption(int index)
    {
        // Captions by global gem index: 0 to 5 for the first bag, 6 to 11 for the second and 12 to
        // 17 for the third, matching the offsets used elsewhere. Any other index gives empty text.
        switch (index)
        {
            case 0:
                return Text.Get(270);
            case 1:
                return Text.Get(271);
            case 2:
                return Text.Get(272);
            case 3:
                return Text.Get(273);
            case 4:
                return Text.Get(274);
            case 5:
                return Text.Get(275);

            case 6:
                return Text.Get(52802);
            case 7:
                return Text.Get(52803);
            case 8:
                return Text.Get(52804);
            case 9:
                return Text.Get(52805);
            case 10:
                return Text.Get(52806);
            case 11:
                return Text.Get(52807);

            case 12:
                return Text.Get(53216);
            case 13:
                return Text.Get(53217);
            case 14:
                return Text.Get(53218);
            case 15:
                return Text.Get(53219);
            case 16:
                return Text.Get(53220);
            case 17:
                return Text.Get(53221);
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// 更新養育資訊。
    /// </summary>
    public void UpdateGem(int updateIndex = -1)
    {
        // The gem texture loads before any early return, so it is ready whenever the panel
        // appears.
        TextureManager.Load("Gem_31019", texture_Gem);
        if (updateIndex >= 0 && updateIndex != currentWarriorIndex)
            return;

        if (!panel_Gem.gameObject.activeSelf)
        {
            return;
        }

        btn_gemKindBody.sprite_Choice.gameObject.SetActive(Singleton<Item>.Inst.currentGemBag == EGemBag.Body);
        btn_gemKindMouth.sprite_Choice.gameObject.SetActive(Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth);
        btn_gemKindThink.sprite_Choice.gameObject.SetActive(Singleton<Item>.Inst.currentGemBag == EGemBag.Think);

        label_FightingCaption.text = Text.Get(101);
        label_Fighting.text = Singleton<Warrior>.Inst.GetWarriorFightPoint(currentWarriorIndex, false).score.ToString();
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        if (currentWarriorIndex == 0)
        {
            label_Name.text = Singleton<Stage>.Inst.player.appearance.name;
            label_Name.color = Text.white;
        }
        else
        {
            label_Name.text = WarriorUtil.NpcName(warriorSaveData);
            label_Name.color = Function.GetNpcColor(Singleton<Data>.Inst.npcData[warriorSaveData.npcId].color);
        }
        label_ColorUpCaption.text = Text.Get(262);

        // Colour-up requires level 65. While the mode is on, the button caption switches from text
        // 262 to text 805.
        btn_ColorUp.gameObject.SetActive(warriorSaveData.level >= 65);
        if (btn_ColorUp.gameObject.activeSelf)
        {
            btn_ColorUp.label_Caption.text = colorUp ? Text.Get(805) : Text.Get(262);
        }

        for (int i = 0; i < 6; i++)
        {
            if (Singleton<Item>.Inst.currentGemBag == EGemBag.Body)
            {
                // Each slot's background shows its colour level, read from gemLv, gem2Lv or the
                // Think levels.
                gemPostions[i].sprite_BG.color = ItemUtil.Get_GemLvColor(warriorSaveData.gemLv[i]);
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth)
            {
                gemPostions[i].sprite_BG.color = ItemUtil.Get_GemLvColor(warriorSaveData.gem2Lv[i]);
            }
            else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
            {
                gemPostions[i].sprite_BG.color = ItemUtil.Get_GemLvColor(Singleton<Warrior>.Inst.GetWarriorGem3Lv(warriorSaveData, i));
            }

            if (!colorUp)
            {
                gemPostions[i].index = (uint)i;
                // Outside colour-up mode only Think marks a selected slot, because only Think
                // slots are picked for feeding.
                gemPostions[i].sprite_Choice.gameObject.SetActive(Singleton<Item>.Inst.currentGemBag == EGemBag.Think && currentGemIndex - ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6 == i);

                // Limit_GemPositions is indexed by global slot, so the second bag's slot 2 reads
                // entry 8.
                if (warriorSaveData.level >= Singleton<Item>.Inst.Limit_GemPositions[i + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6])
                {
                    // The gem kind is slot plus Limit_EnhanceLv plus the bag offset: slot 0 gives
                    // EGem 11 with offset 0 and EGem 17 with offset 6. Gem_OnClick reverses this.
                    ItemSaveData itemSaveData = Gear.GetWarriorGem(warriorSaveData, (EGem)(byte)(i + Limit_EnhanceLv + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6));
                    if (itemSaveData.itemId != 0)
                    {
                        gemPostions[i].label_Caption.gameObject.SetActive(false);
                        gemItems[i].gameObject.SetActive(true);
                        // The ItemSaveInfo's itemIndex carries that gem kind for Gem_OnClick.
                        gemItems[i].UpdateWidget(false, itemSaveData.itemId, (uint)itemSaveData.stackCount, 0, new EventDelegate(Gem_OnClick),
                            new ItemSaveInfo(currentWarriorIndex, (byte)(i + Limit_EnhanceLv + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6), itemSaveData.stackCount), 0, true, 0);
                    }
                    else
                    {
                        gemPostions[i].label_Caption.gameObject.SetActive(true);
                        gemPostions[i].label_Caption.text = Get_GemPostionCaption(i + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6);
                        gemPostions[i].label_Caption.color = Text.lightyellow;
                        gemItems[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    gemPostions[i].label_Caption.gameObject.SetActive(true);
                    gemPostions[i].label_Caption.text = string.Format(Text.Get(289), Singleton<Item>.Inst.Limit_GemPositions[i + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6]);
                    gemPostions[i].label_Caption.color = Text.red;
                    gemItems[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // In colour-up mode every slot shows its caption and the picked slot is marked.
                // Gem icons are hidden so the colours stay visible.
                gemPostions[i].index = (uint)i;
                gemPostions[i].sprite_Choice.gameObject.SetActive(currentGemIndex - ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6 == i);
                gemPostions[i].label_Caption.gameObject.SetActive(true);
                if (warriorSaveData.level >= Singleton<Item>.Inst.Limit_GemPositions[i + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6])
                {
                    gemPostions[i].label_Caption.text = Get_GemPostionCaption(i + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6);
                    gemPostions[i].label_Caption.color = Text.lightyellow;
                    gemItems[i].gameObject.SetActive(false);
                }
                else
                {
                    gemPostions[i].label_Caption.text = string.Format(Text.Get(289), Singleton<Item>.Inst.Limit_GemPositions[i + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6]);
                    gemPostions[i].label_Caption.color = Text.red;
                    gemItems[i].gameObject.SetActive(false);
                }
            }
        }
    }
    public void GemEffect_OnClick()
    {
        UIs.OpenUI<UIGemEffect>(new object[] { currentWarriorIndex });
    }
    public void SelectGemIndex_OnClick(uint index)
    {
        // index is the slot within the current bag. Body and Mouth bounds come from the roleData
        // gem arrays, and Think uses a fixed 6.
        int idx = (int)index;
        switch (Singleton<Item>.Inst.currentGemBag)
        {
            case EGemBag.Body:
                if (!(idx >= byte.MinValue && idx <= byte.MaxValue && idx < Singleton<Role>.Inst.roleData.gemLv.Length)) return;
                break;
            case EGemBag.Mouth:
                if (!(idx >= byte.MinValue && idx <= byte.MaxValue && idx < Singleton<Role>.Inst.roleData.gem2Lv.Length)) return;
                break;
            case EGemBag.Think:
                if (idx >= 6 || idx < 0) return;
                break;
        }

        // Converts to the global index: slot 2 of the second bag becomes 8.
        idx = ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6 + idx;

        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        if (warriorSaveData.level < Singleton<Item>.Inst.Limit_GemPositions[idx])
        {
            UIs.AddCenterMessage(Text.Get(968));
            return;
        }

        // Body and Mouth slots can be picked only in colour-up mode. Think slots can also be
        // picked in feed mode.
        if (!colorUp && Singleton<Item>.Inst.currentGemBag != EGemBag.Think)
        {
            return;
        }
        int oldGemIndex = currentGemIndex;
        currentGemIndex = idx;
        UpdateGem();
        UpdateColorUp();

        // Changing the Think slot discards the queued gems and rebuilds the list, since the list
        // shows only gems for the selected slot.
        if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think && oldGemIndex != currentGemIndex)
        {
            itemGemUseInfoList.Clear();
            this.UpdateItemSellInfoList();
            this.UpdateUI();
        }
    }
    public void ColorUp_OnClick()
    {
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        // Requires level 20 and the slot's own level limit. The slot's colour level must lie in
        // the table checked for its bag, and index + 1 in ColorUpDatas; otherwise message 50922 is
        // shown.
        if (warriorSaveData.level < 20)
        {
            return;
        }
        if (Singleton<Item>.Inst.Limit_GemPositions[currentGemIndex] > warriorSaveData.level)
        {
            UIs.AddCenterMessage(Text.Get(968));
            return;
        }
        int index = 0;
        switch (Singleton<Item>.Inst.currentGemBag)
        {
            case EGemBag.Body:
                if (!(currentGemIndex >= byte.MinValue && currentGemIndex <= byte.MaxValue && currentGemIndex < warriorSaveData.gemLv.Length)) return;
                index = warriorSaveData.gemLv[currentGemIndex];
                if (!(index >= byte.MinValue && index <= byte.MaxValue && index < Item.ColorUpDatas.Length)) return;
                break;
            case EGemBag.Mouth:
                if (!(currentGemIndex - 6 >= byte.MinValue && currentGemIndex - 6 <= byte.MaxValue && currentGemIndex - 6 < warriorSaveData.gem2Lv.Length)) return;
                index = warriorSaveData.gem2Lv[currentGemIndex - 6];
                if (!(index >= byte.MinValue && index <= byte.MaxValue && index < Item.ColorUpDatas_Mouth.Length)) return;
                break;
            case EGemBag.Think://思考寶石升級
                index = Singleton<Warrior>.Inst.GetWarriorGem3Lv(warriorSaveData, currentGemIndex - 12);
                if (!(index >= byte.MinValue && index <= byte.MaxValue && index < Item.ColorUpDatas_Mouth.Length)) return;
                break;
        }
        int nextIndex = index + 1;
        bool isValid = nextIndex >= byte.MinValue && nextIndex <= byte.MaxValue && nextIndex < Item.ColorUpDatas.Length;
        if (!isValid)
        {
            UIs.AddCenterMessage(Text.Get(50922));
            return;
        }

        // requireNum is the current level's itemNum. Get_TryBagList gathers bag entries covering
        // it; if it cannot, the missing item is named in message 299.
        List<TryItemData> itemList = null;
        ushort requireNum = 0;
        if (Singleton<Item>.Inst.currentGemBag == EGemBag.Body)
        {
            requireNum = (ushort)Item.ColorUpDatas[index].itemNum;
        }
        else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Mouth)
        {
            requireNum = (ushort)Item.ColorUpDatas_Mouth[index].itemNum;
        }
        else if (Singleton<Item>.Inst.currentGemBag == EGemBag.Think)
        {
            requireNum = (ushort)Item.ColorUpDatas_Think[index].itemNum;
        }
        ushort itemId = Singleton<Item>.Inst.currentGemBag == EGemBag.Think ? ThinkColorUp_ItemId : ColorUp_ItemId;
        if (!Singleton<Bag>.Inst.Get_TryBagList(itemId, requireNum, out itemList))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(itemId)));
            return;
        }
        else
        {
            // The global slot is sent 1-based: currentGemIndex 7 goes out as 8.
            Singleton<Item>.Inst.Send_ColorUpGemPos(warriorSaveData.npcId, currentWarriorIndex, currentGemIndex + 1, itemList);
        }
    }

    public void ColorUpMode_OnClick()
    {
        // Toggles the mode and moves to the bag's first slot. It then reuses that bag's click
        // handler to rebuild the list and redraw.
        this.colorUp = !this.colorUp;
        this.currentGemIndex = 0 + ((byte)Singleton<Item>.Inst.currentGemBag - 1) * 6;
        switch (Singleton<Item>.Inst.currentGemBag)
        {
            case EGemBag.Body:
                GemKindBody_OnClick(); break;
            case EGemBag.Mouth:
                GemKindMouth_OnClick(); break;
            case EGemBag.Think:
                GemKindThink_OnClick(); break;
        }
    }
    /// <summary>
    /// 按下晶球圖示時。
    /// </summary>
    public void Gem_OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is ItemSaveInfo))
            return;
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)UIEventTrigger.current.triggerInfo;
        // itemIndex holds the EGem kind set in UpdateGem, which picks the equipped gem to show.
        EGem gemKind = (EGem)(byte)itemSaveInfo.itemIndex;
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        ItemSaveData itemSaveData = Gear.GetWarriorGem(warriorSaveData, gemKind);
        if (!Singleton<Data>.Inst.itemData.ContainsKey(itemSaveData.itemId))
        {
            return;
        }
        // Slot index for the gem arrays: Body subtracts Limit_EnhanceLv (11) and other bags
        // subtract 17, so EGem 19 becomes slot 2.
        int gemIndex = Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? itemSaveInfo.itemIndex - Limit_EnhanceLv : itemSaveInfo.itemIndex - 17;


        EHintFunc hintFunc = EHintFunc.Sell |
            EHintFunc.PlugOut |
            EHintFunc.Learn;


        // 開啟晶球物品盒子
        UIs.OpenUI<UIItemHint>(new object[] { new Dictionary<string, object> { 
            { "gemBagKind", Singleton<Item>.Inst.currentGemBag },
            { "gemId", itemSaveData.itemId },
            { "gemIndex", Singleton<Item>.Inst.currentGemBag == EGemBag.Body ? warriorSaveData.gem[gemIndex] : warriorSaveData.gem2[gemIndex] },
            { "warriorIndex", currentWarriorIndex },
            { "gemKind", gemKind },
            { "hintFunc", hintFunc },
            { "hintFrom", EHintFrom.Gem },
            } });
    }
    public void AddGemUseItem(object data, int count)
    {
        if (count <= 0)
        {
            return;
        }
        if (!(data is ItemSaveInfo))
        {
            return;
        }
        if (itemSellInfoList.Count >= itemPerPage)
        {
            UIs.AddCenterMessage(Text.Get(254));
            return;
        }
        ItemSaveInfo itemSaveInfo = (ItemSaveInfo)data;
        if (FindSellItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex) >= 0)
        {
            return;
        }
        // Queues the gem with its current stack and the chosen count, then recomputes the think
        // exp preview.
        itemGemUseInfoList.Add(new ItemGemUseInfo(new ItemSaveInfo(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex, itemSaveInfo.stackCount), (ushort)count));
        this.UpdateThinkGem();

        for (int i = 0; i < bagItems.GetLength(0); i++)
        {
            for (int j = 0; j < bagItems.GetLength(1); j++)
            {
                for (int itemIndex = 0; itemIndex < bagItems[i, j].itemWidgets.Length; itemIndex++)
                {
                    if (bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo == null)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.bagIndex != itemSaveInfo.bagIndex)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.itemIndex != itemSaveInfo.itemIndex)
                    {
                        continue;
                    }
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetGemBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);

                    // The matching bag widget's last UpdateWidget argument now shows the queued
                    // count.
                    bagItems[i, j].itemWidgets[itemIndex].UpdateWidget(false, itemSaveData.itemId, (uint)bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo.stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, true),
                        null, bagItems[i, j].itemWidgets[itemIndex].itemSaveInfo, 0, true, count);
                }
            }
        }
    }
    public void RemoveGemUseItem(ItemGemUseInfo itemGemUseInfo)
    {
        // Returns if the entry is not queued. Otherwise it removes it, recomputes the preview and
        // redraws the matching widget with a queued count of 0.
        if (this.FindGemUseItem(itemGemUseInfo.itemInfo) == null)
        {
            return;
        }
        itemGemUseInfoList.Remove(itemGemUseInfo);
        ItemSaveInfo itemSaveInfo = itemGemUseInfo.itemInfo;

        this.UpdateThinkGem();

        for (int i = 0; i < bagItems.GetLength(0); i++)
        {
            for (int j = 0; j < bagItems.GetLength(1); j++)
            {
                for (int itemIndexOfIndex = 0; itemIndexOfIndex < bagItems[i, j].itemWidgets.Length; itemIndexOfIndex++)
                {
                    if (bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo == null)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo.bagIndex != itemSaveInfo.bagIndex)
                    {
                        continue;
                    }
                    if (bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo.itemIndex != itemSaveInfo.itemIndex)
                    {
                        continue;
                    }
                    ItemSaveData itemSaveData = Singleton<Bag>.Inst.GetGemBagItem(itemSaveInfo.bagIndex, itemSaveInfo.itemIndex);

                    bagItems[i, j].itemWidgets[itemIndexOfIndex].UpdateWidget(false, itemSaveData.itemId, (uint)bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo.stackCount, Gear.GetCompareInfo(currentWarriorIndex, itemSaveData, true),
                        null, bagItems[i, j].itemWidgets[itemIndexOfIndex].itemSaveInfo, 0, true, 0);
                }
            }
        }
    }
    public ItemGemUseInfo FindGemUseItem(ItemSaveInfo itemSaveInfo)
    {
        // ItemEqual also compares stack count, so an entry matches only while the bag stack is
        // unchanged.
        for (int i = 0; i < itemGemUseInfoList.Count; i++)
        {
            if (itemGemUseInfoList[i].ItemEqual(itemSaveInfo))
                return itemGemUseInfoList[i];
        }
        return null;
    }

    /// <summary>
    /// 養育本身思考度的資訊讀取結果
    /// </summary>
    private class ThinkExpInfo
    {
        /// <summary>
        /// 思考等級
        /// </summary>
        public int lv = 0;
        /// <summary>
        /// 目前思考等級的資訊
        /// </summary>
        public GemManasData currentManas;
        /// <summary>
        /// 下一思考等級的資訊
        /// </summary>
        public GemManasData nextManas;
        /// <summary>
        /// 是否有下一思考等級
        /// </summary>
        public bool hasNextLv = false;
        /// <summary>
        /// 從0級到目前思考等級所獲得的經驗總和
        /// </summary>
        public uint expStackOfLv = 0;
        /// <summary>
        /// 目前思考等級所包含的思考度，
        /// </summary>
        public uint expRemaining;
        /// <summary>
        /// 距離下一思考等級所需的思考度
        /// </summary>
        public uint nextLvExpRequired;
    }

    /// <summary>
    /// 克隆一個ItemSaveInfo放到陣列中存放，
    /// </summary>
    public class ItemGemUseInfo
    {
        /// <summary>
        /// Holds the ItemSaveInfo as given, with gem bag kind and gem id. useCount is how many of
        /// it are queued.
        /// </summary>
        public ItemSaveInfo itemInfo;
        public ushort useCount;
        public ItemGemUseInfo(ItemSaveInfo itemInfo, ushort useCount)
        {
            this.itemInfo = itemInfo;
            this.useCount = useCount;
        }
        /// <summary>
        /// Matches on bag index, item index and stack count together.
        /// </summary>
        public bool ItemEqual(ItemSaveInfo item)
        {
            return this.itemInfo.bagIndex == item.bagIndex && this.itemInfo.itemIndex == item.itemIndex && this.itemInfo.stackCount == item.stackCount;
        }
    }
    /// <summary>
    /// 按照思考等級資訊，重新整理其逐項道具。
    /// </summary>
    public void UpdateThinkGem()
    {
        // Only the Gem tab with the Think bag has a preview to draw.
        if (currentFunction != EUIWarriorFunction.Gem || Singleton<Item>.Inst.currentGemBag != EGemBag.Think)
        {
            return;
        }

        int index = currentGemIndex - 12;
        ThinkExpInfo thinkGemLvInfo = this.GetThinkGemLvFromIndex(index);

        // 計算要更新的思考度
        uint curThinkExp = 0;
        // Sums the queued think exp for the selected slot. Three gems with thinkExp 50 add 150.
        // Gems for other slots or without gem data are skipped.
        for (int i = 0; i < itemGemUseInfoList.Count; i++)
        {
            GemData gemData;
            if (!Singleton<Data>.Inst.gemData.TryGetValue(itemGemUseInfoList[i].itemInfo.itemIndex, out gemData))
            {
                continue;
            }
            if (gemData.gemPart - 1 != currentGemIndex % 6)
            {
                continue;
            }
            curThinkExp += (uint)gemData.thinkExp * (uint)itemGemUseInfoList[i].useCount;
        }
        // 更新思考度條，假設已達最高等級則設為1，

        slider_ThinkExp.value = (thinkGemLvInfo.hasNextLv ? (float)(curThinkExp + thinkGemLvInfo.expRemaining) / (float)thinkGemLvInfo.nextLvExpRequired : 1f);
        // At level 0 fixed texts are shown. Otherwise the label shows the name and two effects
        // from the current manas data, indexed by the Think slot.
        label_ThinkLv.text = thinkGemLvInfo.lv == 0 ? Text.Get(53215) : Text.Get(thinkGemLvInfo.currentManas.ManasName);
        label_Effect.text = thinkGemLvInfo.lv == 0 ? Text.Get(53225) : Function.Get_EffectText(thinkGemLvInfo.currentManas.effects[index].effectId1, thinkGemLvInfo.currentManas.effects[index].effectValue1) + "\n"
            + Function.Get_EffectText(thinkGemLvInfo.currentManas.effects[index].effectId2, thinkGemLvInfo.currentManas.effects[index].effectValue2);
        // The upgrade line shows the next level's two effects, or text 50987 at the top level.
        label_EffectLvUp.text = thinkGemLvInfo.hasNextLv ? Function.Get_EffectText(thinkGemLvInfo.nextManas.effects[index].effectId1, thinkGemLvInfo.nextManas.effects[index].effectValue1) + "\n"
            + Function.Get_EffectText(thinkGemLvInfo.nextManas.effects[index].effectId2, thinkGemLvInfo.nextManas.effects[index].effectValue2) : Text.Get(50987);

        // If held plus queued exp reaches the requirement, text 50463 shows the overflow: 80 + 150
        // against 200 gives 30. Otherwise the label reads, for example, 80 + 50 / 200.
        if (curThinkExp + thinkGemLvInfo.expRemaining >= thinkGemLvInfo.nextLvExpRequired)
        {
            label_TkinkExp.text = string.Format(Text.Get(50463), curThinkExp + thinkGemLvInfo.expRemaining - thinkGemLvInfo.nextLvExpRequired);
        }
        else
        {
            label_TkinkExp.text = (curThinkExp > 0 ? thinkGemLvInfo.expRemaining + " + " + curThinkExp : thinkGemLvInfo.expRemaining.ToString())
                + " / " + thinkGemLvInfo.nextLvExpRequired;
        }
    }
    /// <summary>
    /// Walks gemManasData, adding up ThinkExp_Require until the running total reaches exp. With
    /// requirements 100, 200, 300 and exp 250, the walk stops at entry 1: lv is that entry's
    /// ManasLv minus 1, expRemaining is 150 and nextLvExpRequired is 200.
    /// </summary>
    private ThinkExpInfo GetThinkGemLv(uint exp)
    {
        uint expStackOfLv = 0;
        for (int i = 0; i < Singleton<Data>.Inst.gemManasData.Length; i++)
        {
            // The test is >=, so an exact total does not yet level up. With exp 100, the result
            // stays on entry 0 with 100 of 100.
            if (expStackOfLv + Singleton<Data>.Inst.gemManasData[i].ThinkExp_Require >= exp)
            {
                return new ThinkExpInfo
                {
                    hasNextLv = true,
                    lv = Singleton<Data>.Inst.gemManasData[i].ManasLv - 1,
                    currentManas = i > 0 ? Singleton<Data>.Inst.gemManasData[i - 1] : new GemManasData(),
                    nextManas = Singleton<Data>.Inst.gemManasData[i],
                    expStackOfLv = expStackOfLv,
                    expRemaining = exp - expStackOfLv,
                    nextLvExpRequired = Singleton<Data>.Inst.gemManasData[i].ThinkExp_Require
                };
            }
            expStackOfLv += Singleton<Data>.Inst.gemManasData[i].ThinkExp_Require;
        }
        // Past the last entry the top level is returned with hasNextLv false and the surplus in
        // expRemaining. nextLvExpRequired stays 0.
        ThinkExpInfo result = new ThinkExpInfo();
        result.lv = Singleton<Data>.Inst.gemManasData[Singleton<Data>.Inst.gemManasData.Length - 1].ManasLv;
        result.currentManas = Singleton<Data>.Inst.gemManasData[Singleton<Data>.Inst.gemManasData.Length - 1];
        result.expRemaining = exp - expStackOfLv;
        result.hasNextLv = false;
        return result;
    }
    /// <summary>
    /// 依照養育的晶球位置取得思考度經驗資訊。
    /// </summary>
    private ThinkExpInfo GetThinkGemLvFromIndex(int index)
    {
        // 當前等級及經驗值
        ThinkExp data = Singleton<Warrior>.Inst.GetWarriorThinkData(currentWarriorIndex);
        // index is the Think slot, 0 to 5, into the current character's think exp array.
        return GetThinkGemLv(data.exp[index]);
    }

    #region 強化介面
    /// <summary>
    /// 設定裝備強化 - Key裝備欄位, Value穿戴裝備。
    /// </summary>
    /// <remarks>
    /// <para>00 不具有裝備。</para>
    /// <para>01 已有裝備。</para>
    /// </remarks>
    Dictionary<EGear, byte> equipGear = new Dictionary<EGear, byte>(EGearComparer.comparer);
    /// <summary>
    /// 設定裝備強化 - Key裝備欄位, Value強化是否到頂。
    /// </summary>
    /// <remarks>
    /// <para>00 不具有強化物 或 強化 非最高等級。</para>
    /// <para>01 已有強化物 且 強化 為最高等級。</para>
    /// </remarks>
    Dictionary<EGear, byte> enhanceMaxGear = new Dictionary<EGear, byte>(EGearComparer.comparer);
    /// <summary>
    /// 強化開關。
    /// </summary>
    private bool _startAction = false;
    /// <summary>
    /// 強化是否執行。
    /// </summary>
    public bool startAction
    {
        // Reads the backing field without side effects.
        get
        {
            return _startAction;
        }
        // Setting the value also shows or hides sprite_ActionEnhance, so callers use the property
        // to keep the sprite in step.
        set
        {
            _startAction = value;
            sprite_ActionEnhance.gameObject.SetActive(_startAction);
        }
    }
    /// <summary>
    /// 更新強化資訊。
    /// </summary>
    public void UpdateEnhance()
    {
        // 是否顯示
        if (!panel_Enhance.gameObject.activeSelf)
        {
            return;
        }

        // Reads the selected slot's enhance level. The sprite name is status_equip plus the gear
        // kind in two digits, for example status_equip03.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, currentEnhanceGear);

        sprite_Gear.spriteName = string.Format("status_equip{0:D2}", (int)currentEnhanceGear);
        label_GearLv.text = string.Format(Text.Get(300), gearLv);

        ItemSaveData itemSaveData = Gear.GetWarriorGear(warriorSaveData, currentEnhanceGear);
        // With an item equipped, both lines show its name, base attack and growth at the current
        // and next level. An empty slot shows text 292 with the slot caption and level.
        if (itemSaveData.itemId != 0)
        {
            string str = string.Empty;
            Color nameColor = Function.GetItemColor(Singleton<Data>.Inst.itemData[itemSaveData.itemId].color);
            str = Text.DrawSubText(str, Function.GetItemName(itemSaveData.itemId, false), nameColor, " ");
            str = Text.DrawSubText(str, Singleton<Hint>.Inst.Get_BaseAtk(itemSaveData), Text.white, " ");
            label_CurrentEffect.text = Text.DrawSubText(str, Singleton<Hint>.Inst.Get_GrowAtk(itemSaveData, gearLv), Text.red, " ");
            label_NextEffect.text = Text.DrawSubText(str, Singleton<Hint>.Inst.Get_GrowAtk(itemSaveData, gearLv + 1), Text.red, " ");
        }
        else
        {
            label_CurrentEffect.text = string.Format(Text.Get(292), Gear.ToCaption(currentEnhanceGear), gearLv);
            label_NextEffect.text = string.Format(Text.Get(292), Gear.ToCaption(currentEnhanceGear), gearLv + 1);
        }

        LVData lvData;
        // Requirements are those of gearLv + 1 in lvData. The required level is red when the
        // character is below it, and the money and material counts use CompareNeedString.
        ushort nextGearLv = (ushort)(gearLv + 1);
        if (Singleton<Data>.Inst.lvData.TryGetValue(nextGearLv, out lvData))
        {
            label_RequireLv.text = nextGearLv.ToString();
            label_RequireLv.color = warriorSaveData.level < nextGearLv ? Text.red : Text.lightyellow;
            label_RequireMoneyNumber.text = Singleton<Item>.Inst.CompareNeedString((int)Singleton<Role>.Inst.roleData.money, (int)lvData.enhanceMoney);
            if (Singleton<Data>.Inst.itemData.ContainsKey(lvData.enhanceItem))
            {
                label_RequireMaterial.text = Function.GetItemName(lvData.enhanceItem);
                label_RequireMaterial.color = Function.GetItemColor(Singleton<Data>.Inst.itemData[lvData.enhanceItem].color);
                int totalCount = Singleton<Bag>.Inst.GetItemCount(lvData.enhanceItem);
                label_RequireMaterialNumber.text = Singleton<Item>.Inst.CompareNeedString(totalCount, lvData.enhanceCount);
            }
            else
            {
                label_RequireMaterial.text = string.Empty;
                label_RequireMaterialNumber.text = string.Empty;
            }
        }
        else
        {
            label_RequireLv.text = string.Empty;
            label_RequireMoneyNumber.text = string.Empty;
            label_RequireMaterial.text = string.Empty;
            label_RequireMaterialNumber.text = string.Empty;
        }

        label_RandomRate.text = Text.Get(50954) + lvData.enhanceRate + "%";
        //一鍵全部強化限制
        sprite_EnhanceAll.gameObject.SetActive((Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip) && Function.GetFlag(Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].flag, (byte)EVipEnhabceAll.EnhabceAll)) ? true : (Singleton<Role>.Inst.roleData.level >= 50) ? true : false);
    }
    public void HintUpdate()
    {
        // Runs only when the main role is at level 11 or above and the level-up hint is on. It
        // rebuilds the partner list first, so the hint positions match the current order.
        if (Singleton<Role>.Inst.roleData.level < Limit_EnhanceLv)
        {
            return;
        }
        if (!Singleton<Warrior>.Inst.HintForLvUp)
        {
            return;
        }
        Init_warriorSaveInfoList();
        hintList.Clear();
        for (int i = 0; i < warriorSaveInfoList.Count; i++)
        {
            ushort warriorIndex = warriorSaveInfoList[i];
            WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
            if (warriorSaveData.level < Limit_EnhanceLv)
            {
                continue;
            }
            for (int j = 0; j < 10; j++)
            {
                ItemSaveData itemSaveData = warriorSaveData.gear[j];
                if (itemSaveData.itemId == 0)
                {
                    continue;
                }
                ushort gearLv = warriorSaveData.gearLv[j];
                if (gearLv < warriorSaveData.level)
                {
                    // Stores the list position of each partner with an equipped slot below its
                    // level, matching the dataIndex tested in ScrollController_Warrior_OnUpdate.
                    hintList.Add(i);
                    break;
                }
            }
        }
        for (int i = 0; i < 10; i++)
        {
            ItemSaveData itemSaveData = Singleton<Role>.Inst.roleData.gear[i];
            if (itemSaveData.itemId == 0)
            {
                continue;
            }
            // The main role is marked when any equipped slot's enhance level is below the role
            // level.
            if (Singleton<Role>.Inst.roleData.level > Singleton<Role>.Inst.roleData.gearLv[i])
            {
                playerHint = true;
                break;
            }
        }

        // Redraws the list so the new markers appear. The enhance tab tip then follows
        // Warrior.EnhanceHaveRedDot.
        UpdateWarrior(false);
        bool isRedDot = Singleton<Warrior>.Inst.EnhanceHaveRedDot();
        Sprite_EnhanceTag.sprite_Tip.gameObject.SetActive(isRedDot);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Bag);
    }
    // 強化數值到頂用
    public void EnhanceHintUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        // Uses the same gating as HintUpdate, but writes markers straight into warriorItems[i, 0]
        // by list position. Every slot is counted, whether or not it has an item.
        if (Singleton<Role>.Inst.roleData.level < Limit_EnhanceLv)
        {
            return;
        }
        if (!Singleton<Warrior>.Inst.HintForLvUp)
        {
            return;
        }
        for (int i = 0; i < warriorSaveInfoList.Count; i++)
        {
            ushort warriorIndex = warriorSaveInfoList[i];
            WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
            if (warriorSaveData.level < Limit_EnhanceLv)
            {
                continue;
            }
            bool redDot = false;
            for (int j = 0; j < 10; j++)
            {
                ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, (EGear)(byte)(j + (byte)EGear.Helm));
                if (gearLv < warriorSaveData.level)
                {
                    redDot = true;
                    break;
                }
            }
            warriorItems[i, 0].sprite_Hint.gameObject.SetActive(redDot);
        }
    }
    public void EnhanceOne_OnClick()
    {
        StartEnhance(EEnhance.One);
    }
    public void EnhanceTen_OnClick()
    {
        // Requires a vipData entry for the role's vip level with the EnhabceTen bit set. A missing
        // entry returns silently, and a cleared bit shows message 295.
        if (!Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
        {
            return;
        }
        if (!Function.GetFlag(Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].flag, (byte)EVipUnluckyDeny.EnhabceTen))
        {
            UIs.AddCenterMessage(Text.Get(295));
            return;
        }
        StartEnhance(EEnhance.Ten);
    }
    public void EnhanceAll_OnClick()
    {
        // Allowed with the VIP EnhabceAll bit or at main role level 50 and above, the same rule
        // that UpdateEnhance uses to show sprite_EnhanceAll.
        if (!Singleton<Data>.Inst.vipData.ContainsKey((ushort)Singleton<Role>.Inst.roleData.vip))
        {
            return;
        }
        if (!Function.GetFlag(Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].flag, (byte)EVipEnhabceAll.EnhabceAll))
        {
            if (Singleton<Role>.Inst.roleData.level < 50)
            {
                return;
            }
        }
        StartEnhance(EEnhance.All);
    }
    /// <summary>
    /// A coroutine in three half-second steps. First it colours the labels and animation and shows
    /// the animation, then refreshes fight points. Next it hides the animation and plays effect
    /// 5109 with sound 20022. Finally it opens UIEnhanceResult for Ten and All and redraws.
    /// </summary>
    public IEnumerator RecEnhanceStart(EEnhance enhanceMode, int enhanceLv)
    {
        switch (enhanceMode)
        {
            case EEnhance.One:
                // For a single enhance, enhanceLv is the gain: 0 is grey, 1 green and 2 red. Any
                // other value clears the labels and leaves the colours unchanged.
                switch (enhanceLv)
                {
                    case 0:
                        // 失敗
                        label_Action.text = Text.Get(296);
                        label_Action.color = Text.gray;
                        label_AddLv.text = string.Format(Text.Get(300), "+" + enhanceLv);
                        for (int i = 0; i < texture_Actions.Length; i++)
                        {
                            texture_Actions[i].color = Text.gray;
                        }
                        break;
                    case 1:
                        // 成功
                        label_Action.text = Text.Get(297);
                        label_Action.color = Text.green;
                        label_AddLv.text = string.Format(Text.Get(300), "+" + enhanceLv);
                        for (int i = 0; i < texture_Actions.Length; i++)
                        {
                            texture_Actions[i].color = Text.green;
                        }
                        break;
                    case 2:
                        // 爆發
                        label_Action.text = Text.Get(298);
                        label_Action.color = Text.red;
                        label_AddLv.text = string.Format(Text.Get(300), "+" + enhanceLv);
                        for (int i = 0; i < texture_Actions.Length; i++)
                        {
                            texture_Actions[i].color = Text.red;
                        }
                        break;
                    default:
                        label_Action.text = string.Empty;
                        label_AddLv.text = string.Empty;
                        break;
                }
                break;
            case EEnhance.Ten:
                label_Action.color = Text.green;
                label_Action.text = string.Empty;
                label_AddLv.text = string.Empty;
                for (int i = 0; i < texture_Actions.Length; i++)
                {
                    texture_Actions[i].color = Text.green;
                }
                break;
            case EEnhance.All:
                label_Action.color = Text.red;
                label_Action.text = string.Empty;
                label_AddLv.text = string.Empty;
                for (int i = 0; i < texture_Actions.Length; i++)
                {
                    texture_Actions[i].color = Text.green;
                }
                break;
        }

        startAction = true;
        yield return new WaitForSeconds(0.5f);

        // 確認數據。
        if (enhanceMode == EEnhance.One)
        {
            // A failed single try, 0, skips the fight point refresh. Ten and All always refresh.
            if (enhanceLv != 0)
            {
                // 更新戰鬥力。
                if (currentWarriorIndex == 0)
                {
                    FightFormula.UpdatePlayerFightPoint(true);
                }
                else
                {
                    FightFormula.UpdateWarriorFightPoint(currentWarriorIndex, true);
                }
            }
        }
        else
        {
            // 更新戰鬥力。
            if (currentWarriorIndex == 0)
            {
                FightFormula.UpdatePlayerFightPoint(true);
            }
            else
            {
                FightFormula.UpdateWarriorFightPoint(currentWarriorIndex, true);
            }
        }
        yield return new WaitForSeconds(0.5f);

        startAction = false;
        if (enhanceMode == EEnhance.One || enhanceMode == EEnhance.Ten)
        {
            if (enhanceLv != 0)
            {
                // EGear starts at 1, so Helm maps to position 0.
                int enhanceIndex = (byte)currentEnhanceGear - 1;//EGear從1開始
                // CheckIndex guards the positions array before the effect is attached to the
                // slot's transform.
                if (GUtil.CheckIndex(positions, enhanceIndex))
                {
                    // 特效使用。
                    Effect.Play(5109, false, 5, positions[enhanceIndex].transform, 1.0f, 0, 0);
                    Audio.PlaySound(20022);
                }
            }
        }
        else
        {
            //強化特效
            for (byte i = 0; i < Singleton<Item>.Inst.enhanceResultList.Count; i++)
            {
                // All mode plays the effect on every slot in Item.enhanceResultList with a gain
                // above 0, but plays the sound only once.
                if (Singleton<Item>.Inst.enhanceResultList[i].enhanceLv > 0)
                {
                    EGear gearKind = (EGear)Singleton<Item>.Inst.enhanceResultList[i].gearKind;
                    int enhanceIndex =(byte)gearKind - 1;
   
                    if (GUtil.CheckIndex(positions, enhanceIndex))
                    {
                        Effect.Play(5109, false, 5, positions[enhanceIndex].transform, 1.0f, 0, 0);
                    }
                }
            }
            Audio.PlaySound(20022);
        }

        yield return new WaitForSeconds(0.5f);
        if (enhanceMode == EEnhance.Ten || enhanceMode == EEnhance.All)
        {
            UIs.OpenUI<UIEnhanceResult>();
        }

        // Redraws last, after the half-second waits, so the panel shows the levels as they stand
        // at that point.
        UpdateEnhance();
        UpdateGear();
    }
    /// <summary>
    /// 開始強化
    /// </summary>
    public void StartEnhance_One(WarriorSaveData warriorSaveData)
    {
        // Guards, in order: level 11, a next lvData entry, gear level below the character level
        // (level 40 with +40 gear is refused), and money through CheckPrice. Material is checked
        // only for a known item with a non-zero count; otherwise itemList stays null and is sent
        // that way.
        if (warriorSaveData.level < Limit_EnhanceLv)
        {
            UIs.AddCenterMessage(Text.Get(968));
            return;
        }

        ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, currentEnhanceGear);
        LVData lvData;
        if (!Singleton<Data>.Inst.lvData.TryGetValue((ushort)(gearLv + 1), out lvData))
        {
            UIs.AddCenterMessage(Text.Get(286));
            return;
        }
        if (warriorSaveData.level <= gearLv)
        {
            UIs.AddCenterMessage(Text.Get(286));
            return;
        }
        if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)lvData.enhanceMoney))
        {
            return;
        }
        List<TryItemData> itemList = null;
        if (Singleton<Data>.Inst.itemData.ContainsKey(lvData.enhanceItem) && lvData.enhanceCount != 0 && !Singleton<Bag>.Inst.Get_TryBagList(lvData.enhanceItem, lvData.enhanceCount, out itemList))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(lvData.enhanceItem)));
            return;
        }
        else
        {
            Singleton<Item>.Inst.Send_EnhanceGearLv(1, warriorSaveData.npcId, currentWarriorIndex, (byte)currentEnhanceGear, itemList);
        }
    }

    /// <summary>
    /// 開始強化 - 十次
    /// </summary>
    public void StartEnhance_Ten(WarriorSaveData warriorSaveData)
    {
        // Checks only the next level's cost, then collects distinct material ids over up to ten
        // levels. Each id is requested from Get_TryBagList with count 0, and everything gathered
        // is sent with mode 2.
        if (warriorSaveData.level < Limit_EnhanceLv)
        {
            UIs.AddCenterMessage(Text.Get(968));
            return;
        }

        ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, currentEnhanceGear);
        if (warriorSaveData.level <= gearLv)
        {
            UIs.AddCenterMessage(Text.Get(286));
            return;
        }
        // 檢查下一等級的金額和所需道具是否足夠。
        {
            LVData lvData;
            if (Singleton<Data>.Inst.lvData.TryGetValue((ushort)(gearLv + 1), out lvData))
            {
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)lvData.enhanceMoney))
                {
                    return;
                }
                if (Singleton<Data>.Inst.itemData.ContainsKey(lvData.enhanceItem))
                {
                    List<TryItemData> itemList = null;
                    bool isFine = Singleton<Bag>.Inst.Get_TryBagList(lvData.enhanceItem, lvData.enhanceCount, out itemList);
                    itemList.Clear();
                    itemList = null;
                    if (!isFine)
                    {
                        UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(lvData.enhanceItem)));
                        return;
                    }
                }
            }
        }
        // 存取10個等級的需求道具到list中
        List<ushort> itemArr = new List<ushort>();
		{
			// Covers at most ten levels: a level 50 character with +45 gear covers levels 46 to
			// 50.
			int totalLv = Mathf.Min(warriorSaveData.level - gearLv, 10);
			for (int i = 0; i < totalLv; i++)
			{
				LVData lvData;
				if (Singleton<Data>.Inst.lvData.TryGetValue((ushort)(gearLv + 1 + i), out lvData))
				{
					if (Singleton<Data>.Inst.itemData.ContainsKey(lvData.enhanceItem) && lvData.enhanceCount != 0 && !itemArr.Contains(lvData.enhanceItem))
					{
						itemArr.Add(lvData.enhanceItem);
					}
				}
			}
		}
        List<TryItemData> tempItemList = new List<TryItemData>();
        for (int i = 0; i < itemArr.Count; i++)
        {
            ushort itemId = itemArr[i];
            List<TryItemData> swapItemList = null;
            if (Singleton<Bag>.Inst.Get_TryBagList(itemId, 0, out swapItemList))
            {
                tempItemList.AddRange(swapItemList);
            }
            swapItemList.Clear();
            swapItemList = null;
        }

        Singleton<Item>.Inst.Send_EnhanceGearLv(2, warriorSaveData.npcId, currentWarriorIndex, (byte)currentEnhanceGear, tempItemList);

        tempItemList.Clear();
        tempItemList = null;
    }

    /// <summary>
    /// 開始強化 - 全部強化
    /// </summary>
    public void StartEnhance_All(WarriorSaveData warriorSaveData)
    {
        // For ten slots, builds equipGear (1 means an item is present) and enhanceMaxGear (1 means
        // the level is at the cap). The first slot below the cap becomes bestGearKind, and the
        // lowest such level becomes playerLv, starting from 300.
        EGear bestGearKind = EGear.None;

        equipGear.Clear();
        enhanceMaxGear.Clear();
        bool enhanceMax = false;
        bool haveGear = false;
        bool isUnEqual = false;
        int playerLv = 300;
        // 檢查是否到頂 - 10個欄位為限
        for (int i = 0; i < 10; i++)
        {
            // Below Limit_EnhanceLv no slot is recorded, so both dictionaries stay empty.
            if (warriorSaveData.level >= Limit_EnhanceLv)
            {
                ItemSaveData itemSaveData = warriorSaveData.gear[i];
                if (itemSaveData.itemId != 0)
                {
                    equipGear.Add((EGear)(byte)(i + (byte)EGear.Helm), 1);
                    ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, (EGear)(byte)(i + (byte)EGear.Helm));
                    if (gearLv < warriorSaveData.level)
                    {
                        enhanceMaxGear.Add((EGear)(byte)(i + (byte)EGear.Helm), 0);
                        if (bestGearKind == 0)
                        {
                            bestGearKind = (EGear)(byte)(i + (byte)EGear.Helm);
                        }
                        // 查最低等級
                        playerLv = gearLv < playerLv ? gearLv : playerLv;
                    }
                    else
                    {
                        enhanceMaxGear.Add((EGear)(byte)(i + (byte)EGear.Helm), 1);
                    }
                }
                else
                {
                    equipGear.Add((EGear)(byte)(i + (byte)EGear.Helm), 0);
                    enhanceMaxGear.Add((EGear)(byte)(i + (byte)EGear.Helm), 0);
                }
            }
        }
        // 檢查裝備強化是否已到了等級上限。
        foreach (KeyValuePair<EGear, byte> enhanceGear in enhanceMaxGear)
        {
            if (enhanceGear.Value == 0)
            {
                enhanceMax = false;
                break;
            }
            enhanceMax = true;
        }
        if (enhanceMax)
        {
            UIs.AddCenterMessage(Text.Get(286));
            return;
        }
        // haveGear ends true only if every slot is empty (all values 0), which shows message
        // 52445.
        foreach (KeyValuePair<EGear, byte> gear in equipGear)
        {
            if (gear.Value == 1)
            {
                haveGear = false;
                break;
            }
            haveGear = true;
        }
        if (haveGear)
        {
            UIs.AddCenterMessage(Text.Get(52445));
            return;
        }
        // isUnEqual ends true when every slot is either empty or capped, which shows message
        // 52470. The first equipped slot below the cap stops the scan with false.
        foreach (KeyValuePair<EGear, byte> itemEnhanceGear in enhanceMaxGear)
        {
            foreach (KeyValuePair<EGear, byte> itemGear in equipGear)
            {
                if (itemEnhanceGear.Key == itemGear.Key)
                {
                    if (itemGear.Value == 1 && itemEnhanceGear.Value == 0)
                    {
                        isUnEqual = false;
                        break;
                    }
                    else if (itemGear.Value == 1 && itemEnhanceGear.Value == 1 || itemGear.Value == 0)
                    {
                        isUnEqual = true;
                    }
                    else
                    {
                        isUnEqual = false;
                    }
                }
            }
            if (!isUnEqual)
            {
                break;
            }
        }
        if (isUnEqual)
        {
            UIs.AddCenterMessage(Text.Get(52470));
            return;
        }
        LVData nextLv;
        // Money is checked against the cost of playerLv + 1, the lowest slot's next level.
        if (Singleton<Data>.Inst.lvData.TryGetValue((ushort)(playerLv + 1), out nextLv))
        {
            if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)nextLv.enhanceMoney))
            {
                return;
            }
        }
        List<TryItemData> itemList = new List<TryItemData>();
        // Gathers material for each equipped slot's next level. If nothing was gathered and lvData
        // has playerLv + 1, the next block names that level's material and stops.
        for (int i = 0; i < equipGear.Count; i++)
        {
            //验证道具
            LVData lvData;
            ItemSaveData itemSaveData = warriorSaveData.gear[i];
            if (itemSaveData.itemId != 0)
            {
                ushort gearLv = Gear.GetWarriorGearLv(warriorSaveData, (EGear)(byte)(i + (byte)EGear.Helm));
                if (Singleton<Data>.Inst.lvData.TryGetValue((ushort)(gearLv + 1), out lvData) && Singleton<Data>.Inst.itemData.ContainsKey(lvData.enhanceItem))
                {
                    List<TryItemData> swapItemList = null;
                    if (Singleton<Bag>.Inst.Get_TryBagList(lvData.enhanceItem, lvData.enhanceCount, out swapItemList))
                    {
                        itemList.AddRange(swapItemList);
                    }
                }
            }
        }
        // 檢查道具，以最低強化等級的下一級為準。
        {
            LVData oriNextLvData;
            if (itemList.Count == 0 && Singleton<Data>.Inst.lvData.TryGetValue((ushort)(playerLv + 1), out oriNextLvData))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(oriNextLvData.enhanceItem)));
                return;
            }
        }
        // 收集各等級所需的強化道具
        List<ushort> itemArr = new List<ushort>();
        // Distinct material ids for the levels from playerLv + 1 up to the character level: level
        // 60 with lowest gear +55 covers levels 56 to 60. Money is checked again for the first of
        // these levels.
        int totalLv = warriorSaveData.level - playerLv;
        for (int i = 0; i < totalLv; i++)
        {
            LVData lvData;
            if (Singleton<Data>.Inst.lvData.TryGetValue((ushort)(playerLv + 1 + i), out lvData))
            {
                if (i == 0 && !Singleton<Role>.Inst.CheckPrice(ECurrency.Money, (int)lvData.enhanceMoney))
                {
                    return;
                }
                if (Singleton<Data>.Inst.itemData.ContainsKey(lvData.enhanceItem) && lvData.enhanceCount != 0 && !itemArr.Contains(lvData.enhanceItem))
                {
                    itemArr.Add(lvData.enhanceItem);
                }
            }
        }
        // 加入送出道具
        List<TryItemData> tempItemList = new List<TryItemData>();
        for (int i = 0; i < itemArr.Count; i++)
        {
            ushort itemId = itemArr[i];
            List<TryItemData> swapItemList = null;
            if (Singleton<Bag>.Inst.Get_TryBagList(itemId, 0, out swapItemList))
            {
                tempItemList.AddRange(swapItemList);
            }
            swapItemList.Clear();
            swapItemList = null;
        }
        if (tempItemList.Count == 0)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(Singleton<Data>.Inst.lvData[(ushort)(playerLv + 1)].enhanceItem)));
        }
        // Sends mode 3 with the first slot below the cap as the gear kind, together with every
        // stack gathered for the collected material ids.
        Singleton<Item>.Inst.Send_EnhanceGearLv(3, warriorSaveData.npcId, currentWarriorIndex, (byte)bestGearKind, tempItemList);

        tempItemList.Clear();
        tempItemList = null;
    }

    /// <summary>
    /// 強化裝備。
    /// </summary>
    public void StartEnhance(EEnhance enhanceMode)
    {
        // Shared level gate before dispatching to the chosen mode. Each mode method repeats its
        // own checks, since it can also be called directly.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        if (warriorSaveData.level < Limit_EnhanceLv)
        {
            UIs.AddCenterMessage(Text.Get(968));
            return;
        }
        switch (enhanceMode)
        {
            case EEnhance.One:
                StartEnhance_One(warriorSaveData);
                break;
            case EEnhance.Ten:
                StartEnhance_Ten(warriorSaveData);
                break;
            case EEnhance.All:
                StartEnhance_All(warriorSaveData);
                break;
        }
    }
    #endregion 強化介面

    #region 靈魂介面
    /// <summary>
    /// 更新靈魂資訊。
    /// </summary>
    public void UpdateSoul()
    {
        // Each call rebuilds the split data and scrolls the soul list back to the top, then shows
        // the fight score and name for the current character.
        if (!panel_Soul.gameObject.activeSelf)
        {
            return;
        }

        Singleton<Bag>.Inst.UpdateSplistData(currentWarriorIndex);
        scrollController_Soul.UpdateTo(0, 0);

        // 戰鬥力
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
        label_FightPointSoul.text = Text.Get(101) + Singleton<Warrior>.Inst.GetWarriorFightPoint(currentWarriorIndex, false).score.ToString();

        if (currentWarriorIndex == 0)
        {
            label_PlayerNameSoul.text = Singleton<Stage>.Inst.player.appearance.name;
            label_PlayerNameSoul.color = Text.white;
        }
        else
        {
            label_PlayerNameSoul.text = Function.GetNpcName(warriorSaveData.npcId, false);
            label_PlayerNameSoul.color = Function.GetNpcColor(Singleton<Data>.Inst.npcData[warriorSaveData.npcId].color);
        }
    }
    #endregion
    #region 虛星潛能
    /// <summary>
    /// 虛星潛能效果種類：東、南、西、北。
    /// </summary>
    public enum EVoidState : byte {
        /// <summary>
        /// Values 0 to 3 index the voidStateEffect arrays and the voidState array inside each
        /// voidStateData entry.
        /// </summary>
        ShianTian = 0,
        ChuenYang,
        ChuenYin,
        WuJi,
    }

    /// <summary>
    /// 切換到虛星潛能功能。
    /// </summary>
    public void VoidStateTag_OnClick()
    {
        // UpdateWarrior(true) reruns Init_warriorSaveInfoList, which now keeps only characters at
        // level 300 and above, and scrolls the list to the top.
        if (currentFunction == EUIWarriorFunction.VoidState)
            return;
        currentFunction = EUIWarriorFunction.VoidState;
        UpdateWarrior(true);
        UpdateUI(true, false);
    }

    /// <summary>
    /// 是否開放虛星潛能。
    /// </summary>
    public bool CheckVoidStateMark()
    {
        // The same flag decides whether OnOpenUI shows the tab and whether a request to open on
        // VoidState is honoured.
        return Function.GetFlag(Singleton<Role>.Inst.commonFlag, 357);
    }

    /// <summary>
    /// 更新虛星潛能資訊。
    /// </summary>
    public void UpdateVoidState()
    {
        // The main role's values come from Role. A partner's come from
        // Warrior.warriors[currentWarriorIndex], which must contain that key.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);

        // 玩家姓名
        if (currentWarriorIndex == 0)
        {
            label_VoidStatePlayerName.text = Singleton<Stage>.Inst.player.appearance.name;
            label_VoidStatePlayerName.color = Text.white;
        }
        else
        {
            label_VoidStatePlayerName.text = Function.GetNpcName(warriorSaveData.npcId, false);
            label_VoidStatePlayerName.color = Function.GetNpcColor(Singleton<Data>.Inst.npcData[warriorSaveData.npcId].color);
        }

        // 虛星潛能 等級 經驗 精力
        ushort voidStateLv = currentWarriorIndex == 0 ? Singleton<Role>.Inst.voidStateLv : Singleton<Warrior>.Inst.warriors[currentWarriorIndex].voidStateLv;
        ushort voidStateEffectLv = currentWarriorIndex == 0 ? Singleton<Role>.Inst.voidStateEffect[(byte)currentVoidState] : Singleton<Warrior>.Inst.warriors[currentWarriorIndex].voidStateEffect[(byte)currentVoidState];
        ushort voidStatePower = currentWarriorIndex == 0 ? Singleton<Role>.Inst.voidStatePower : Singleton<Warrior>.Inst.warriors[currentWarriorIndex].voidStatePower;
        uint voidStateExp = 0;
        uint needVoidStateExp = 0;
        label_VoidStateLv.text = Text.Get(111) + " " + voidStateLv;
        // Between 1 and the table length, the exp line reads exp / needExp from entry voidStateLv
        // - 1. At or past the table length text 50987 is shown, and level 0 leaves the line blank.
        if (voidStateLv > 0 && voidStateLv < Singleton<Data>.Inst.voidStateData.Length)
        {
            voidStateExp = currentWarriorIndex == 0 ? Singleton<Role>.Inst.voidStateExp : Singleton<Warrior>.Inst.warriors[currentWarriorIndex].voidStateExp;
            needVoidStateExp = currentWarriorIndex == 0 ? Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateLv - 1].needExp : Singleton<Data>.Inst.voidStateData[Singleton<Warrior>.Inst.warriors[currentWarriorIndex].voidStateLv - 1].needExp;
            label_VoidStateExp.text = voidStateExp + " / " + needVoidStateExp;
        }
        else if (voidStateLv >= Singleton<Data>.Inst.voidStateData.Length)
        {
            label_VoidStateExp.text = Text.Get(50987);
        }
        else
        {
            label_VoidStateExp.text = string.Empty;
        }
        // 200 of 800 gives 0.25. Outside the range above, both values stay 0.
        slider_VoidStateExp.value = (float)voidStateExp / needVoidStateExp;
        label_VoidStatePower.text = voidStatePower.ToString();

        // 資訊
        for (int i = 0; i < 4; i++)
        {
            // Each of the four effect rows gets its index. The highlight and both level-up buttons
            // show only on the selected row, and both buttons carry the character index.
            controller_SkillItemInfo[i].index = i;

            // 潛能效果
            controller_SkillItemInfo[i].label_SkillLv.text = currentWarriorIndex == 0 ? Text.Get(111) + " " + Singleton<Role>.Inst.voidStateEffect[i] : Text.Get(111) + " " + Singleton<Warrior>.Inst.warriors[currentWarriorIndex].voidStateEffect[i];
            controller_SkillItemInfo[i].sprite_Light.gameObject.SetActive((byte)currentVoidState == (byte)i);
            controller_SkillItemInfo[i].btn_LvUp.gameObject.SetActive((byte)currentVoidState == (byte)i);
            controller_SkillItemInfo[i].btn_LvUpMax.gameObject.SetActive((byte)currentVoidState == (byte)i);
            controller_SkillItemInfo[i].btn_LvUp.index = currentWarriorIndex;
            controller_SkillItemInfo[i].btn_LvUpMax.index = currentWarriorIndex;

            // An existing SubTagInfo is reset field by field rather than replaced, then given
            // mainNo for the row and subNo 1 for once or 2 for maximum.
            if (controller_SkillItemInfo[i].btn_LvUp.subTagInfo == null)
            {
                controller_SkillItemInfo[i].btn_LvUp.subTagInfo = new SubTagInfo();
            }
            else
            {
                controller_SkillItemInfo[i].btn_LvUp.subTagInfo.mainNo = 0;
                controller_SkillItemInfo[i].btn_LvUp.subTagInfo.subNo = 0;
                controller_SkillItemInfo[i].btn_LvUp.subTagInfo.distribution = 0;
            }

            if (controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo == null)
            {
                controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo = new SubTagInfo();
            }
            else
            {
                controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo.mainNo = 0;
                controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo.subNo = 0;
                controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo.distribution = 0;
            }

            controller_SkillItemInfo[i].btn_LvUp.subTagInfo.mainNo = (byte)i;
            controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo.mainNo = (byte)i;
            // subNo 1 = 單次提升, 2 = 完全提升
            controller_SkillItemInfo[i].btn_LvUp.subTagInfo.subNo = 1;
            controller_SkillItemInfo[i].btn_LvUpMax.subTagInfo.subNo = 2;
        }

        // Fills the requirement panel for the selected effect from the values read above.
        SetVoidStateSkillInfo(voidStateLv, voidStateEffectLv, voidStatePower);
    }

    /// <summary>
    /// 設定虛星潛能升級資訊
    /// </summary>
    /// <param name="voidStateLv">虛星潛能等級</param>
    /// <param name="effectLv">虛星潛能效果等級</param>
    /// <param name="power">虛星潛能精力值</param>
    public void SetVoidStateSkillInfo(ushort voidStateLv, ushort effectLv, ushort power)
    {
        // The current effect is table entry effectLv - 1, or none at 0. The upgrade effect is
        // entry effectLv while below the table length; beyond that, upgradeEffect stays a fresh
        // VoidStateEffect.
        List<TryItemData> itemList01 = null;
        List<TryItemData> itemList02 = null;
        string itemNamaAppend = string.Empty;
        string descriptionNamaAppend = string.Empty;
        VoidStateEffect effect;
        effect = new VoidStateEffect();
        VoidStateEffect upgradeEffect;
        upgradeEffect = new VoidStateEffect();
        switch (currentVoidState)
        {
            case EVoidState.ShianTian:
                itemNamaAppend = Text.Get(40380);
                descriptionNamaAppend = Text.Get(40369);
                break;
            case EVoidState.ChuenYang:
                itemNamaAppend = Text.Get(40381);
                descriptionNamaAppend = Text.Get(40370);
                break;
            case EVoidState.ChuenYin:
                itemNamaAppend = Text.Get(40382);
                descriptionNamaAppend = Text.Get(40371);
                break;
            case EVoidState.WuJi:
                itemNamaAppend = Text.Get(40383);
                descriptionNamaAppend = Text.Get(40372);
                break;
        }
        if (effectLv != 0)
        {
            effect = Singleton<Data>.Inst.voidStateData[effectLv - 1].voidState[(int)currentVoidState];
        }
        if (effectLv < Singleton<Data>.Inst.voidStateData.Length)
        {
            upgradeEffect = Singleton<Data>.Inst.voidStateData[effectLv].voidState[(int)currentVoidState];
        }
        controller_SkillInfo.label_SkillTitle.text = itemNamaAppend;
        controller_SkillInfo.label_SkillLv.text = Text.Get(111) + " " + effectLv;
        controller_SkillInfo.label_LvEffect.text = effectLv == 0 ? Text.Get(52397) : descriptionNamaAppend + " " + effect.upgradeIndex.ToString();
        controller_SkillInfo.label_LvUpEffect.text = effectLv >= Singleton<Data>.Inst.voidStateData.Length ? Text.Get(52397) : descriptionNamaAppend + " " + upgradeEffect.upgradeIndex.ToString();
        // A requirement item id of 0 hides that item's name and quantity rows.
        bool useItem01 = upgradeEffect.upgradeRequireItemId01 == 0 ? false : true;
        bool useItem02 = upgradeEffect.upgradeRequireItemId02 == 0 ? false : true;
        // Rows 0 and 1 compare level and power against the upgrade needs, white when met and red
        // when not: power 40 / 50 is red.
        controller_SkillInfo.label_RequireQuantity[0].text = voidStateLv + " / " + upgradeEffect.upgradeRequireLv;
        controller_SkillInfo.label_RequireQuantity[0].color = voidStateLv >= upgradeEffect.upgradeRequireLv ? Color.white : Color.red;
        controller_SkillInfo.label_RequireQuantity[1].text = power + " / " + upgradeEffect.upgradeRequirePower;
        controller_SkillInfo.label_RequireQuantity[1].color = power >= upgradeEffect.upgradeRequirePower ? Color.white : Color.red;
        controller_SkillInfo.label_RequireName[2].gameObject.SetActive(useItem01);
        controller_SkillInfo.label_RequireQuantity[2].gameObject.SetActive(useItem01);
        controller_SkillInfo.label_RequireName[3].gameObject.SetActive(useItem02);
        controller_SkillInfo.label_RequireQuantity[3].gameObject.SetActive(useItem02);
        if (useItem01)
        {
            // The owned count is the sum of itemNum over the list Get_TryBagList returns for count
            // 0. Stacks of 5 and 3 show 8 against the need.
            Singleton<Bag>.Inst.Get_TryBagList(upgradeEffect.upgradeRequireItemId01, 0, out itemList01);
            controller_SkillInfo.label_RequireName[2].text = Function.GetItemName(upgradeEffect.upgradeRequireItemId01);
            int item01Quantity = 0;
            if (itemList01 != null && itemList01.Count >= 1)
            {
                for (int i = 0; i < itemList01.Count; i++)
                {
                    item01Quantity += itemList01[i].itemNum;
                }
            }
            controller_SkillInfo.label_RequireQuantity[2].text = item01Quantity + " / " + upgradeEffect.upgradeRequireItemNum01;
            controller_SkillInfo.label_RequireQuantity[2].color = item01Quantity >= upgradeEffect.upgradeRequireItemNum01 ? Color.white : Color.red;
        }
        if (useItem02)
        {
            Singleton<Bag>.Inst.Get_TryBagList(upgradeEffect.upgradeRequireItemId02, 0, out itemList02);
            controller_SkillInfo.label_RequireName[3].text = Function.GetItemName(upgradeEffect.upgradeRequireItemId02);
            int item02Quantity = 0;

            if (itemList02 != null && itemList02.Count >= 1)
            {
                for (int i = 0; i < itemList02.Count; i++)
                {
                    item02Quantity += itemList02[i].itemNum;
                }
            }
            controller_SkillInfo.label_RequireQuantity[3].text = item02Quantity + " / " + upgradeEffect.upgradeRequireItemNum02;
            controller_SkillInfo.label_RequireQuantity[3].color = item02Quantity >= upgradeEffect.upgradeRequireItemNum02 ? Color.white : Color.red;
        }
    }

    /// <summary>
    /// 虛星潛能效果點按。
    /// </summary>
    /// <param name="index">0 ~ 3 東、南、西、北</param>
    public void VoidStateEffect_OnClick(int index)
    {
        // Rejects indices outside 0 to 3 before casting to EVoidState, then redraws for the new
        // selection.
        if (index < 0 || index >= 4)
        {
            return;
        }
        currentVoidState = (EVoidState)(byte)index;
        UpdateVoidState();
    }
    /// <summary>
    /// 虛星潛能效果提升。
    /// </summary>
    /// <param name="index">0 = 主角, 其他 = 夥伴。</param>
    /// <param name="info">點選的按鈕info</param>
    public void VoidStateEffectOnce_OnClick(uint index, SubTagInfo info)
    {
        // index is the character index carried by the buttons, 0 for the main role. info.mainNo is
        // the effect row, and subNo is 1 or 2 as set in UpdateVoidState.
        WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);

        // 技能提升檢查：技能所需道具數量
        List<TryItemData> itemList01 = null;
        List<TryItemData> itemList02 = null;
        if (index == 0)
        {
            // Stops silently if the table is missing or shorter than the void state level. An
            // effect level at or past the table length shows message 40398.
            if (Singleton<Data>.Inst.voidStateData == null || Singleton<Data>.Inst.voidStateData.Length < Singleton<Role>.Inst.voidStateLv)
            {
                return;
            }

            if (Singleton<Data>.Inst.voidStateData.Length <= Singleton<Role>.Inst.voidStateEffect[(byte)info.mainNo])
            {
                UIs.AddCenterMessage(Text.Get(40398));
                return;
            }

            // The next level's entry is voidStateData at the current effect level. A required item
            // with a non-zero id, known item data and a non-zero count must be found by
            // Get_TryBagList, which also fills the list to send. The second item is checked only
            // after the first passes.
            if (Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId01 != 0
                && Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId01)
                && Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum01 != 0
                && !Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId01,
                    Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum01, out itemList01))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[info.mainNo]].voidState[info.mainNo].upgradeRequireItemId01)));
                return;
            }
            else if (Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId02 != 0
                && Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId02)
                && Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum02 != 0
                && !Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId02,
                    Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum02, out itemList02))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(Singleton<Data>.Inst.voidStateData[Singleton<Role>.Inst.voidStateEffect[info.mainNo]].voidState[info.mainNo].upgradeRequireItemId02)));
                return;
            }
        }
        else
        {
            if (Singleton<Data>.Inst.voidStateData == null || Singleton<Data>.Inst.voidStateData.Length < warriorSaveData.voidStateLv)
            {
                return;
            }

            if (Singleton<Data>.Inst.voidStateData.Length <= warriorSaveData.voidStateEffect[(byte)info.mainNo])
            {
                UIs.AddCenterMessage(Text.Get(40398));
                return;
            }

            if (Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId01 != 0
                && Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId01)
                && Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum01 != 0
                && !Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId01,
                    Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum01, out itemList01))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[info.mainNo]].voidState[info.mainNo].upgradeRequireItemId01)));
                return;
            }
            else if (Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId02 != 0
                && Singleton<Data>.Inst.itemData.ContainsKey(Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId02)
                && Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum02 != 0
                && !Singleton<Bag>.Inst.Get_TryBagList(Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemId02,
                    Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[(int)info.mainNo]].voidState[(int)info.mainNo].upgradeRequireItemNum02, out itemList02))
            {
                UIs.AddCenterMessage(string.Format(Text.Get(299), Function.GetItemName(Singleton<Data>.Inst.voidStateData[warriorSaveData.voidStateEffect[info.mainNo]].voidState[info.mainNo].upgradeRequireItemId02)));
                return;
            }
        }
        // The effect goes out 1-based, so mainNo 0 is sent as 1. Either item list is null when
        // that item is not required.
        Singleton<Item>.Inst.Send_VoidStateLvUp((byte)(info.subNo), warriorSaveData.npcId, currentWarriorIndex,
            (byte)(info.mainNo + 1), itemList01, itemList02);
    }
    /// <summary>
    /// 虛星潛能效果重置。
    /// </summary>
    public void ResetVoidStateEffect_OnClick()
    {
        UIs.OpenUI<UICheckBox>(new object[] { Text.Get(40384), Text.Get(40385), Text.Get(818), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Send_Reset) });
    }
    public void Send_Reset(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Every result closes the dialog. Only True sends the reset for the current character.
        UIs.CloseUI<UICheckBox>();
        WarriorSaveData warriorSaveData;
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(currentWarriorIndex);
                Singleton<Item>.Inst.Send_VoidStateReset(warriorSaveData.npcId, currentWarriorIndex);
                break;
        }
    }
    #endregion

    /// <summary>
    /// 更新分頁指示與夥伴列表箭號。
    /// </summary>
    private void Update()
    {
        // Each frame, Bag and Sell take the page count from bagLimit: a limit of 60 gives 3 pages.
        // Gem and Soul take it from itemSaveInfoList. The current page is the bag list's
        // dataIndex.x, and Gem in colour-up mode skips this.
        if (pagePoint.gameObject.activeSelf)
        {
            int total = 0;
            switch (currentFunction)
            {
                case EUIWarriorFunction.Bag:
                case EUIWarriorFunction.Sell:
                    total = Singleton<Bag>.Inst.bagLimit / itemPerPage + (Singleton<Bag>.Inst.bagLimit % itemPerPage > 0 ? 1 : 0);
                    pagePoint.Set_Info(total, (int)scrollController_Bag.dataIndex.x, Reset_PagePoint);
                    break;
                case EUIWarriorFunction.Gem:
                case EUIWarriorFunction.Soul:
                    if (!colorUp)
                    {
                        total = itemSaveInfoList.Count / itemPerPage + (itemSaveInfoList.Count % itemPerPage > 0 ? 1 : 0);
                        pagePoint.Set_Info(total, (int)scrollController_Bag.dataIndex.x, Reset_PagePoint);
                    }
                    break;
            }
        }
        // The arrow shows while more partners remain below. With 7 partners and 4 visible, bound
        // is 3, so the arrow hides once the rounded scroll index reaches 3.
        if (warriorSaveInfoList.Count <= maxWarrior)
        {
            sprite_Arrow.gameObject.SetActive(false);
        }
        else
        {
            int bound = warriorSaveInfoList.Count - maxWarrior;
            int index = Mathf.RoundToInt(scrollController_Warrior.dataIndex.y);
            sprite_Arrow.gameObject.SetActive(bound > index);
        }
    }
    /// <summary>
    /// 開啟藥水圖。
    /// </summary>
    public void CountTonic_OnClick()
    {
        // Passes the current function and character to the tonic view.
        UIs.OpenUI<UICountTonic>(new object[] { currentFunction, currentWarriorIndex });
    }
    /// <summary>
    /// 開啟衣櫃。
    /// </summary>
    public void Wardrobe_OnClick()
    {
        UIs.OpenUI<UIWardrobe>();
    }
    /// <summary>
    /// 提供該界面之教學。
    /// </summary>
    public void QA_OnClick()
    {
        // Opens the tutorial for the current tab. Sell has no case, so the click does nothing
        // there.
        switch (currentFunction)
        {
            case EUIWarriorFunction.Attribute:
                UIs.OpenUI<UITutorial>((ushort)44);
                break;
            case EUIWarriorFunction.Bag:
                UIs.OpenUI<UITutorial>((ushort)45);
                break;
            case EUIWarriorFunction.Enhance:
                UIs.OpenUI<UITutorial>((ushort)8);
                break;
            case EUIWarriorFunction.Gem:
                UIs.OpenUI<UITutorial>((ushort)9);
                break;
            case EUIWarriorFunction.Soul:
                UIs.OpenUI<UITutorial>((ushort)68);
                break;
            case EUIWarriorFunction.VoidState:
                UIs.OpenUI<UITutorial>((ushort)78);
                break;
        }
    }
    /// <summary>
    /// 打開該界面進行名字修改。
    /// </summary>
    public void EditName_OnClick()
    {
        UIs.OpenUI<UIInputBox>(Text.Get(52541), string.Empty, Text.Get(52542), Text.Get(801), Text.Get(802), new InputBoxCallback(CheckName));
    }
    /// <summary>
    /// 按下[確定]按鈕時。
    /// </summary>
    public void CheckName(EInputResult result, string inputText1, string inputText2)
    {
        // Text.IsIllegalName must return true for the name to go on. TextChecker.Check then gets a
        // pattern allowing CJK ideographs U+4E00 to U+9FA5, ASCII letters, digits and underscore,
        // together with 4 and 14.
        switch (result)
        {
            case EInputResult.True:
                if (!Text.IsIllegalName(inputText1))
                {
                    UIs.AddCenterMessage(Text.Get(888));
                    return;
                }
                if (!TextChecker.Check(inputText1, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$", 4, 14))
                {
                    UIs.AddCenterMessage(Text.Get(889));
                    return;
                }
                UIs.CloseUI<UIInputBox>();
                // The input box closes and the name travels to CheckEditName as the confirmation
                // dialog's parameter.
                UIs.OpenUI<UICheckBox>(new object[] { Text.Get(52541), string.Format(Text.Get(52543), inputText1), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(CheckEditName), inputText1 });
                break;
            case EInputResult.False:
                UIs.CloseUI<UIInputBox>();
                break;
        }
    }
    /// <summary>
    /// 按下檢查按鈕後確定的。
    /// </summary>
    public void CheckEditName(UICheckBox.ECheckResult result, object param = null, bool extraCheck = false)
    {
        // True sends the name as a RenamePlayer packet on the shared ClientSocket.sendPacket,
        // which is cleared first so nothing queued earlier goes with it. False reopens the input
        // box for another try.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add((string)param);
                ClientSocket.Send((byte)EProtocol.C_DATA, (byte)ECData.RenamePlayer, ClientSocket.sendPacket, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                EditName_OnClick();
                break;
        }
    }
}
