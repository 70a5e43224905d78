/*
 * Runs the inn screen, which has two tabs: an inn tab for serving customers, hot springs, wine,
 * food, coin draws, equipping beauties and visiting friends, and an illustrated tab for browsing
 * beauty NPCs and raising them by talk, gifts and kisses. OnLoadComplete wires every
 * UIScrollController: the init callback caches each pooled cell's child widgets in a 2D array, and
 * the update callback fills one cell from a data index. OnOpenUI chooses a tab and UpdateUI fills
 * it; Update then redraws countdowns every frame. Clicks either send packets through the shared
 * ClientSocket.sendPacket buffer or open a UICheckBox whose callback calls Mall.Send_UIConsume.
 * The fields currentLsit, pressSeverCustomIndex, pressFriendId, centerEquipBeautyId and
 * currentNpcID carry the player's last choice from a click handler to the later send methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class UIInn : UIController
{
		/// <summary>
		/// Sizes the four tab arrays below, one entry per eTab value. OnLoadComplete stores each
		/// index in the matching tab button's triggerInfo so Tab_OnClick can cast it back to eTab.
		/// </summary>
		private const System.Byte MAX_TAB = 2;
		//-------------------------------------------------
		//Inn
		public enum eTab
		{
				/// <summary>
				/// The numeric values of eTab double as indexes into tabButton, tabButtonSprite,
				/// tabButtonLabel and tab in OpenCurrenTab, so the enum order and the array order
				/// must stay the same.
				/// </summary>
				Inn,
				Illustrated
		}
    //-------------------------------------------------

    eTab currentTab;
		/// <summary>
		/// These tab arrays are indexed by (byte)eTab: element 0 belongs to the Inn tab and element
		/// 1 to the Illustrated tab.
		/// </summary>
		public UIEventTrigger[] tabButton = new UIEventTrigger[MAX_TAB];
		public UISprite[] tabButtonSprite = new UISprite[MAX_TAB];
		public UILabel[] tabButtonLabel = new UILabel[MAX_TAB];
		public GameObject[] tab = new GameObject[MAX_TAB];

		/// <summary>
		/// These two tab red dots are switched on and off by UpdateRedDot, which reads the Inn
		/// singleton's red-dot checks.
		/// </summary>
		public UISprite Sprite_BeautyRedDot;
		public UISprite Sprite_InnRedDot;

		//Custom
		public enum eInnList
		{
				/// <summary>
				/// Custom means the player's own inn, with its customer list innCostomList and
				/// playerInn. Friend means the friend list innFriendList and the visited friendInn.
				/// The list cells, the info panel, the hot spring row and Update all branch on this
				/// value.
				/// </summary>
				Custom,
				Friend,
		}

		/// <summary>
		/// Starts as Custom, the zero enum value. UpdateUI resets it to Custom on the Inn tab, and
		/// VisitFriend_OnClick toggles it.
		/// </summary>
		eInnList currentLsit;

		public UIScrollController customController;
		/// <summary>
		/// Holds the widgets of one pooled customer cell. The same cell draws either a customer
		/// (SetCustom) or a friend (SetFriend), depending on currentLsit.
		/// </summary>
		public class CustomItem
		{
				public UIEventTrigger EventTrigger;
				public UISprite Sprite_BG;
				public UISprite Sprite_Rare;
				public UISprite Sprite_Comstom;
				public UILabel Label_Function;
				public UISprite Sprite_Hint;
				public UISprite Sprite_Light;
				public UILabel Label_Hint;
		}
		/// <summary>
		/// Indexed by [lineIndex, itemIndex] of the pooled cells, not by data index. The data index
		/// is kept in EventTrigger.triggerInfo instead.
		/// </summary>
		CustomItem[,] customItem;

		//EquipBeauty
		public UIScrollController equipBeautyController;
		/// <summary>
		/// A struct, so the OnInit loops set its fields through the array element itself; that
		/// element is a variable, so the writes persist in the array.
		/// </summary>
		struct EquipBeautyItem
		{
				public GameObject ItemObject;
				public UITexture Texture_Beauty;
				public GameObject EquiptGroup;
		}
		/// <summary>
		/// One cell per beauty in the equip carousel. EquipBeautyController_OnUpdate names each
		/// ItemObject after its data index so EquipBeautyOnCenter can recover it.
		/// </summary>
		EquipBeautyItem[,] equipBeautyItem;

		/// <summary>
		/// Its onCenter callback, EquipBeautyOnCenter, updates centerEquipBeautyId and the name,
		/// skill and button labels when the carousel settles on a cell.
		/// </summary>
		public UICenterOnChild equipBeautyOnChild;

		//BeautySlot
		public UIScrollController beautySlotController;
		/// <summary>
		/// One pooled line holds MaxBeautySlot slot buttons. Every per-slot array is allocated with
		/// that length in BeautySlotController_OnInit.
		/// </summary>
		struct BeautySlotItem
		{
				public GameObject[] BeautySlot;
				public UIEventTrigger[] Trigger_Slot;
				public UISprite[] Sprite_Beauty;
				public UISprite[] Sprite_Light;
				public UILabel[] Label_OpenLv;
				public BoxCollider[] BoxCollider;
		}
		/// <summary>
		/// Indexed [lineIndex, itemIndex]. Each entry's inner arrays are indexed by slot position 0
		/// to 4 within the line.
		/// </summary>
		BeautySlotItem[,] beautySlotItem;

		/// <summary>
		/// This window lists visits that friends made to the player's inn, one label per record in
		/// myInnFriedCome.
		/// </summary>
		public GameObject FriendComeWindow;
		public UIScrollController friendComeController;
		/// <summary>
		/// Caches only the "Label_Come" label of each pooled cell, because a visit record is shown
		/// as a single formatted line.
		/// </summary>
		UILabel[,] friendComeItem;

		/// <summary>
		/// SetFriendCome puts a hint text here when myInnFriedCome is empty and clears it
		/// otherwise.
		/// </summary>
		public UILabel label_NoFriendHint;

		/// <summary>
		/// SetMyInnInfo and SetFriendInnInfo switch OpenInMyInn and OpenInFriendInn opposite to
		/// each other, so only one of the two groups shows at a time.
		/// </summary>
		public GameObject OpenInMyInn;
		public GameObject OpenInFriendInn;
		public GameObject VipButton;
		public GameObject Gold;
		public GameObject Money;
		/// <summary>
		/// Shows remaining customer draws against the daily total, computed in SetMyInnInfo.
		/// </summary>
		public UILabel label_CustomGetNum;
		public UILabel label_Money;
		public UILabel label_Gold;
		public UILabel label_InnStar;
		public UILabel label_CustomNum;
		public UILabel label_Exp;
		public UITexture texture_InnTitleBG;
		public UITexture texture_InnBG;
		/// <summary>
		/// beautyButton is not referenced in the methods here. buyTitleButton is shown only while
		/// playerInn.TitleLevel is below 3.
		/// </summary>
		public GameObject beautyButton;
		public GameObject buyTitleButton;
		public UISlider innExpSlider;
		public UILabel label_visitFriend;

		/// <summary>
		/// The customer-draw red dot and glow both follow Inn.CanGetCustom(); the two friend red
		/// dots both follow haveNewFriendCome.
		/// </summary>
		public UISprite Sprite_GetCustomRedDot;
		public UISprite Sprite_GetCustomLight;
		public UISprite Sprite_VisitFriendButtonRedDot;
		public UISprite Sprite_FriendComeButtonRedDot;

		/// <summary>
		/// The server-side Index of the last customer pressed, not its position in innCostomList.
		/// It is the first field of the hot spring, wine, eat, money and famous packets and the
		/// wine purchase parameters, and SetCustom lights the cell whose data.Index matches it.
		/// </summary>
		byte pressSeverCustomIndex;
		/// <summary>
		/// roleId of the last friend pressed. SendVisitFriend and SendCleanFriendHotSpring send it,
		/// and SetFriend lights the matching cell.
		/// </summary>
		uint pressFriendId;

		/// <summary>
		/// Opened by InnInfoWindoOpen_OnClick only while the player's own inn is shown;
		/// SetMyInnData fills it.
		/// </summary>
		public GameObject InnInfoWindow;
		public GameObject StarGroup;
		public UISprite sprite_InfoBG;
		public UIGrid starGroupGrid;
		public UILabel label_GetCustomInfo;
		public UILabel label_GetCustomNumInfo;
		public UILabel label_HotSpringOpenInfo;
		public UILabel label_BeautyEquipNumInfo;

		/// <summary>
		/// While true, Costom_Onclick ignores presses on customers. CustomGoAway sets it before
		/// starting the leave tweens, and CustomGoAwayFinish and UpdateUI clear it.
		/// </summary>
		bool customGoAway;
		/// <summary>
		/// The leave tweens of the last pressed customer's Sprite_Comstom, captured in
		/// Costom_Onclick. CustomGoAway refreshes without animating while either one is null.
		/// </summary>
		TweenAlpha customTweenAlpha;
		TweenScale customTweenScale;

		//HotSpring
		public GameObject HotSpringGroup;
		/// <summary>
		/// Entry i belongs to child "HotSpring{i+1}". The buttons' triggerInfo and the
		/// playerInn.HotSpring keys are 1-based, so SetClean, SetUse and the parameterised
		/// SetHotSpring subtract 1.
		/// </summary>
		UIEventTrigger[] HotSpringButton = new UIEventTrigger[10];
		UILabel[] HotSpringCD = new UILabel[10];
		UISprite[] PlusHotSpringSprite = new UISprite[10];
		UISprite[] HotSpringImage = new UISprite[10];
		UISprite[] HotSpringBG = new UISprite[10];
		/// <summary>
		/// Both the number of hot spring buttons and the highest 1-based key that Update scans.
		/// </summary>
		const int HotSpring_MAX = 10;
		/// <summary>
		/// Compared with playerInn.CostHotSpringCount: once that reaches 4, neither SetHotSpring
		/// nor HotSpring_OnClick offers another purchase.
		/// </summary>
		const byte CanBuyHotSpringMax = 4;
		/// <summary>
		/// Zero-based index of the button now carrying effect 5109, or -1 when none.
		/// StopHotSpringEffect uses it to stop the effect on the right transform.
		/// </summary>
		int hotSpringIdx = -1;

		//Food
		public TweenAlpha EatTweenAlpha;
		/// <summary>
		/// These tweens slide and fade the eat window in when an Eat customer is opened in
		/// OpenCostomFunction.
		/// </summary>
		public TweenPosition EatTweenPosition;
		public GameObject EatWindow;
		/// <summary>
		/// Food_MAX is a constant, so these arrays may be sized with it even though its declaration
		/// comes later in the class.
		/// </summary>
		UILabel[] EatLabel = new UILabel[Food_MAX];
		UILabel[] EatName = new UILabel[Food_MAX];
		public UISprite sprite_beautyFoodSprite;
		public UILabel label_beautyFoodHint;
		const int Food_MAX = 4;
		/// <summary>
		/// The per-food sprite tweens that GiveFood plays for each food index in Inn.useFoodIndex.
		/// </summary>
		TweenScale[] foodSpriteTweenScale = new TweenScale[Food_MAX];
		TweenAlpha[] foodSpriteTweenAlpha = new TweenAlpha[Food_MAX];
		/// <summary>
		/// Set by GiveFood and cleared by GiveFoodFinish, so the finish steps run once per feeding.
		/// OpenCostomFunction also clears it when the eat window opens.
		/// </summary>
		bool playGiveFood;
		//Wine
		public TweenAlpha WineTweenAlpha;
		/// <summary>
		/// These play when a Wine customer is opened, the same way the eat tweens do for Eat
		/// customers.
		/// </summary>
		public TweenPosition WineTweenPosition;
		public GameObject WineWindow;
		/// <summary>
		/// Wine buttons carry zero-based triggerInfo 0 to 3, which Wine_OnClcik sends as the wine
		/// kind.
		/// </summary>
		UIEventTrigger[] WineButton = new UIEventTrigger[Food_MAX];
		UILabel[] WineLabel = new UILabel[Food_MAX];
		UILabel[] WineName = new UILabel[Food_MAX];
		public UISprite sprite_beautyWineSprite;
		public UILabel label_beautyWineHint;

		//Money
		const int Coin_Max = 6;
		/// <summary>
		/// Coin i comes from child "Sprite_Coin{i+1}". SetMoneyWindow picks its face sprite and
		/// replays its fade and rotation tweens.
		/// </summary>
		UISprite[] CoinSprite = new UISprite[Coin_Max];
		TweenAlpha[] CoinTweenAlpha = new TweenAlpha[Coin_Max];
		TweenRotation[] CoinTweenRotation = new TweenRotation[Coin_Max];
		public TweenAlpha DrawMoneyTweenAlpha;
		public TweenPosition DrawMoneyTweenPosition;
		/// <summary>
		/// DrawAgainTweenAlpha is played only while fewer than Coin_Max coins show their front, the
		/// same condition under which AgainMoney_OnClick offers a redraw.
		/// </summary>
		public TweenAlpha DrawAgainTweenAlpha;
		public TweenAlpha GetMoneyTweenAlpha;
		public GameObject MoneyWindow;
		public GameObject DrawMoneyWindow;
		public GameObject DrawAgainButton;


		//BeautyEquip
		public GameObject EquipBeautyWindow;
		/// <summary>
		/// Number of slots per line in the beauty slot scroll view, used as the divisor when a flat
		/// slot index is split into lines.
		/// </summary>
		const byte MaxBeautySlot = 5;
		/// <summary>
		/// Zero-based index of the selected beauty slot, or -1 for none. SendEquitBeauty sends it
		/// plus 1, and the slot cell with this index shows its light.
		/// </summary>
		int pressBeautySlotIdx = -1;
		/// <summary>
		/// Id of the beauty the equip carousel is centered on. SetEquiptWindow and
		/// EquipBeauty_OnClick act on it.
		/// </summary>
		ushort centerEquipBeautyId;
		/// <summary>
		/// True when no owned beauty has an inn skill. Beauty_OnClick then puts beautyIdList[0]
		/// into canEquipBeauty as a placeholder, EquipBeautyOnCenter ignores it, and the equip
		/// button leads to the Illustrated tab instead.
		/// </summary>
		bool noBeautyCanEquip;
		public UILabel label_BeautyName;
		public UILabel label_BeautySkillEffect;
		public UILabel label_BeautyEquipButton;
		/// <summary>
		/// Beauty ids shown in the equip carousel, rebuilt on each Beauty_OnClick. Carousel data
		/// indexes point into this list.
		/// </summary>
		List<ushort> canEquipBeauty = new List<ushort>();

		//Illustrated
		public UIScrollController beautyItemController;
		/// <summary>
		/// One pooled line of the illustrated grid, holding MaxBeauty beauties side by side. Each
		/// inner array is indexed by position 0 to 2 in the line.
		/// </summary>
		struct BeautyItem
		{
				public GameObject[] Npc;
				public UILabel[] Label_NoGet;
				public UILabel[] Label_Name;
				public UILabel[] Label_Feel;
				public UILabel[] Label_Level;
				public UIEventTrigger[] triggerNpc;
				public UITexture[] Texture_Npc;
		}
		BeautyItem[,] beautyItem;

		public UICenterOnChild beautyOnChild;

		public UIScrollController npcItemController;
		/// <summary>
		/// One cell of the detail carousel shown on the Other page, with one beauty per cell
		/// indexed straight into beautyIdList.
		/// </summary>
		struct NpcItem
		{
				public GameObject ItemObject;
				public UITexture Texture_Npc;
				public UIEventTrigger Audio_Trigger;
		}
		NpcItem[,] npcItem;

		public UICenterOnChild npcOnChild;

		/// <summary>
		/// Beauties per illustrated grid line. Both beautyController_OnUpdate and the page count in
		/// Update divide the beauty count by it.
		/// </summary>
		const byte MaxBeauty = 3;
		/// <summary>
		/// Filled once by InitBeautyData with every NpcData of kind Beauty, in the dictionary's
		/// enumeration order. The grid, the detail carousel and canEquipBeauty all index into it.
		/// </summary>
		List<ushort> beautyIdList = new List<ushort>();

		public UITexture texture_IllustratedBG;
		public UITexture texture_BeautyBG;
		public GameObject feelEffect;

		//Illustrated Other
		enum eFunction
		{
				/// <summary>
				/// Values index the functionTab arrays in OpenOtherTab, and OnLoadComplete stores
				/// them in functionTabButton triggerInfo.
				/// </summary>
				Attribute,
				Talk,
				Gift
		}
		/// <summary>
		/// Reset to Attribute by UpdateUI, Illustrated_OnClick and npcOnCenter, and set from a
		/// function tab button by IllustratedFunction_OnClick.
		/// </summary>
		eFunction currentFunction;

		const byte OtherTab_Max = 3;

		public GameObject Illustrated;
		public GameObject Other;
		public PagePointController pagePoint;
		public GameObject FunctionButtonGroup;
		public UIEventTrigger[] functionTabButton = new UIEventTrigger[3];
		public UISprite[] functionTabButtonSprite = new UISprite[3];
		public UILabel[] functionTabButtonLabel = new UILabel[3];
		public GameObject[] functionTab = new UnityEngine.GameObject[3];

		//Attribute
		public UILabel label_NpcName;
		public UILabel lable_NpcDescription;
		public UILabel label_NpcGetMethod;
		/// <summary>
		/// Shown only for owned beauties; SetCharm switches it.
		/// </summary>
		public GameObject CharmCurrentGroup;
		public UISlider slider_Star;
		public UISlider slider_Charm;
		public UILabel label_CurrentTitle;
		public UILabel label_CurrentLv;
		public UILabel label_CurrentStar;
		public UILabel label_CurrentStarExp;
		public UILabel label_CurrentStarEffect;
		public UILabel label_Charm;
		public UILabel label_CurrentCharm;
		public UILabel label_CurrentCharmExp;
		public UILabel label_CurrentCharmEffect;
		public UILabel label_NextTitle;
		public UILabel label_NextLv;
		public UILabel label_NextStar;
		public UILabel label_NextStarEffect;
		public UILabel label_NextCharm;
		public UILabel label_NextCharmEffect;

		//Illustrated Talk
		public UILabel label_TalkCDTitle;
		public UILabel label_TalkCD;
		public UILabel label_TalkNum;
		/// <summary>
		/// Static, so the free-talk count and cooldown stay after the screen closes and are shared
		/// by every instance. SetUiSell writes both from the FreeBeautyTalk consumer.
		/// </summary>
		public static Byte talkNum;
		public static DateTime talkCdTime = new DateTime ();
		/// <summary>
		/// Next paid talk price from the BeautyTalk consumer, formatted into the confirm box in
		/// Talk_OnClick.
		/// </summary>
		int talkPrice;
		public UIScrollController talkController;
		struct TalkItem
		{
				public UIButton Button;
				public UILabel Label;
		}
		TalkItem[,] talkItem;

		/// <summary>
		/// The four talk option ids on display, filled by GetTalkIdx. talkController_OnUpdate maps
		/// data index 0 to 3 onto them.
		/// </summary>
		ushort[] talkId = new ushort[4];
		/// <summary>
		/// True while talkId holds a valid draw. SendFreeTalk and SendTalk clear it, so the next
		/// GetTalkIdx draws a new set.
		/// </summary>
		bool haveTalk;
		//Ilustrated Gift
		public UIScrollController giftController;
		struct GiftItem
		{
				public UIEventTrigger EventTrigger;
				public UILabel Label_GiftName;
				public UISprite Sprite_Gift;
				public UILabel Label_Price;
				public UISprite Sprite_Money;
				public UILabel Label_FeelUp;
				public UILabel Label_GetKiss;
				public UILabel Label_GiftBuyNum;
				public UISprite Sprite_Light;
		}
		GiftItem[,] giftItem;

		public UILabel label_KissNum;

		/// <summary>
		/// Gifts of type 0 bought today, shown and checked against Inn.dailyGift_Max. It is set
		/// from the BeautySendGift consumer count.
		/// </summary>
		byte buyGiftNum;
		/// <summary>
		/// The three gift prices are the consumers' nextPrice values, copied in SetUiSell and shown
		/// by GiftController_OnUpdate.
		/// </summary>
		int giftPrice;
		int giftPrice1;
		int giftPrice2;
		/// <summary>
		/// Guards InitBeautyData so beautyIdList is filled once per instance.
		/// </summary>
		bool initData;
		#region 处理逻辑

		/// <summary>
		/// Wires each scroll controller by assigning OnInitializeEnd and OnItemUpdate before its
		/// Initialize call. It also caches the fixed hot spring, food, wine and coin widgets by
		/// child name, so the hierarchy must contain children named HotSpring1 to 10, Sprite_Eat1
		/// to 4, Wine1 to 4 and Sprite_Coin1 to 6.
		/// </summary>
		protected override void OnLoadComplete ()
		{
				for (int i = 0; i < MAX_TAB; i++) {
						tabButton [i].triggerInfo = i;
				}

				customController.OnInitializeEnd = CustomController_OnInit;
				customController.OnItemUpdate = CustomController_OnUpdate;
				customController.Initialize ();

				equipBeautyController.OnInitializeEnd = EquipBeautyController_OnInit;
				equipBeautyController.OnItemUpdate = EquipBeautyController_OnUpdate;
				equipBeautyController.Initialize ();

				// Center callbacks are separate from item updates: they fire when the player lets
				// a carousel settle on a cell.
				equipBeautyOnChild.onCenter = EquipBeautyOnCenter;

				beautySlotController.OnInitializeEnd = BeautySlotController_OnInit;
				beautySlotController.OnItemUpdate = BeautySlotController_OnUpdate;
				beautySlotController.Initialize ();

				friendComeController.OnInitializeEnd = FriendComeController_OnInit;
				friendComeController.OnItemUpdate = FriendComeController_OnUpdate;
				friendComeController.Initialize ();

				//HotSpring
				for (int i = 0; i < HotSpring_MAX; i++) {
						string name = "HotSpring" + (i + 1);
						var button = HotSpringGroup.transform.FindChild (name).GetComponent<UIEventTrigger> ();
						// Stored 1-based to match the byte keys of playerInn.HotSpring and
						// friendInn.HotSpring, which HotSpring_OnClick looks up with this value.
						button.triggerInfo = i + 1;
						HotSpringButton [i] = button;
						HotSpringCD [i] = button.transform.FindChild ("Label").GetComponent<UILabel> ();
						PlusHotSpringSprite [i] = button.transform.FindChild ("Sprite_Plus").GetComponent<UISprite> ();
						HotSpringBG [i] = button.transform.FindChild ("Sprite_BG").GetComponent<UISprite> ();
						HotSpringImage [i] = button.transform.FindChild ("Sprite_Image").GetComponent<UISprite> ();
				}

				//Food
				for (int i = 0; i < Food_MAX; i++) {
						string name = "Sprite_Eat" + (i + 1);
						// Each food entry has a count label, a name label and a sprite carrying
						// both a scale and an alpha tween.
						EatLabel [i] = EatWindow.transform.FindChild (name).FindChild ("Label").GetComponent<UILabel> ();
						EatName [i] = EatWindow.transform.FindChild (name).FindChild ("Label_Name").GetComponent<UILabel> ();
						foodSpriteTweenScale [i] = EatWindow.transform.FindChild (name).FindChild ("Sprite").GetComponent<TweenScale> ();
						foodSpriteTweenAlpha [i] = EatWindow.transform.FindChild (name).FindChild ("Sprite").GetComponent<TweenAlpha> ();
				}
				//Wine
				for (int i = 0; i < Food_MAX; i++) {
						string name = "Wine" + (i + 1);
						var button = WineWindow.transform.FindChild (name).GetComponent<UIEventTrigger> ();
						// Stored zero-based. SendCustomWine treats kind 0 as the wine without
						// stock and kinds 1 to 3 as indexes 0 to 2 of WineCount.
						button.triggerInfo = i;
						WineButton [i] = button;
						WineLabel [i] = button.transform.FindChild ("Label").GetComponent<UILabel> ();
						WineName [i] = button.transform.FindChild ("Label_Name").GetComponent<UILabel> ();
				}
				//Money
				for (int i = 0; i < Coin_Max; i++) {
						string name = "Sprite_Coin" + (i + 1);
						CoinSprite [i] = MoneyWindow.transform.FindChild (name).GetComponent<UISprite> ();
						CoinTweenAlpha [i] = MoneyWindow.transform.FindChild (name).GetComponent<TweenAlpha> ();
						CoinTweenRotation [i] = MoneyWindow.transform.FindChild (name).GetComponent<TweenRotation> ();
				}

				for (int i = 0; i < OtherTab_Max; i++) {
						// The function tab buttons store 0, 1 and 2 so IllustratedFunction_OnClick
						// can cast them straight to eFunction.
						functionTabButton [i].triggerInfo = i;
				}

				beautyItemController.OnInitializeEnd = beautyController_OnInit;
				beautyItemController.OnItemUpdate = beautyController_OnUpdate;
				beautyItemController.Initialize ();
				
				beautyOnChild.onCenter = beautyOnCenter;

				npcItemController.OnInitializeEnd = npcController_OnInit;
				npcItemController.OnItemUpdate = npcController_OnUpdate;
				npcItemController.Initialize ();

				npcOnChild.onCenter = npcOnCenter;

				talkController.OnInitializeEnd = talkController_OnInit;
				talkController.OnItemUpdate = talkController_OnUpdate;
				talkController.Initialize ();

				giftController.OnInitializeEnd = GiftController_OnInit;
				giftController.OnItemUpdate = GiftController_OnUpdate;
				giftController.Initialize ();
		}


		/// <summary>
		/// paramList[0], if present, must be an eTab and is used as given. Without parameters the
		/// default Illustrated tab may be replaced by SetNeedShowTab. InitBeautyData runs before
		/// UpdateUI because the illustrated grid reads beautyIdList.
		/// </summary>
		protected override void OnOpenUI (bool callByPrevius, params object[] paramList)
		{
        currentTab = paramList.Length >= 1 ? (eTab)paramList [0] : eTab.Illustrated;

        InitBeautyData ();
        if (paramList.Length <= 0) {
						SetNeedShowTab ();
				}
        OpenCurrenTab ();
        UpdateUI ();
        base.OnOpenUI (callByPrevius, paramList);
    }
    /// <summary>
    /// A second call returns at once, so beauties added to npcData later do not appear until a new
    /// instance is built.
    /// </summary>
    public void InitBeautyData ()
    {
        if (initData)
            return;
        foreach (var data in Singleton<Data>.Inst.npcData.Values) {
            if (data.kind == ENpcKind.Beauty) {
                beautyIdList.Add (data.Id);
            }
        }
        initData = true;
    }
    /// <summary>
    /// The beauty red dot wins over the inn red dot. With neither, currentTab keeps the default
    /// from OnOpenUI.
    /// </summary>
    void SetNeedShowTab ()
		{
				if (Singleton<Inn>.Inst.IsBeautyTabHaveRedDot ()) {
						currentTab = eTab.Illustrated;
				} else if (Singleton<Inn>.Inst.IsInnTabHaveRedDot ()) {
						currentTab = eTab.Inn;
				}
				return;
		}

		/// <summary>
		/// Inn tab: asks the Mall for inn prices, returns to the player's own customer list, closes
		/// sub-windows, clears the leave gate, redraws everything and scrolls to the top.
		/// Illustrated tab: asks for talk and gift prices, selects Attribute, shows the grid
		/// scrolled to the top and clears Inn.innBeautyOpen. Both branches then recompute the inn
		/// red dot.
		/// </summary>
		void UpdateUI ()
		{
				switch (currentTab) {
				case eTab.Inn:
						QueryInnUiSell ();

						currentLsit = eInnList.Custom;
						CloseAllInnWindow ();
						customGoAway = false;
						SetAllInnInfo ();
						customController.UpdateTo (0, 0);
						break;
				case eTab.Illustrated:
						QueryBeautyUiSell ();
            currentFunction = eFunction.Attribute;
						SetIllustratedBG ();
            OpenIllustrated ();
						beautyItemController.UpdateTo (0, 0);
						Singleton<Inn>.Inst.innBeautyOpen = false;
						break;
				}
				Singleton<Role>.Inst.UpdateRedDot (EUIFunction.Inn);
		}

		/// <summary>
		/// The grid background and the beauty background both get the same fixed texture.
		/// beautyOnCenter and npcOnCenter call this again after they reload textures.
		/// </summary>
		void SetIllustratedBG ()
		{
				string name = "Beauty_30400";
				TextureManager.Load (name, texture_IllustratedBG);
				TextureManager.Load (name, texture_BeautyBG);
		}

		/// <summary>
		/// Asks the Mall for the current state of the inn's priced actions. The answers are later
		/// read from Mall.uiConsumer, for example by BuyDelegateResult and SendGetCostom.
		/// </summary>
		void QueryInnUiSell ()
		{
				Singleton<Mall>.Inst.Send_UIQuery (new EUISell[] {
						EUISell.BuyHotSpring,
						EUISell.HotSpringResetCD,
						EUISell.InnTitleLv1,
						EUISell.InnTitleLv2,
						EUISell.InnTitleLv3,
						EUISell.InnGetCustom,
						EUISell.InnVip
				}, null);
		}

		/// <summary>
		/// Public, and the only sender of these five ids here. SetUiSell has one case for each of
		/// them.
		/// </summary>
		public void QueryBeautyUiSell ()
		{
        Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] {
						EUISell.FreeBeautyTalk,
						EUISell.BeautyTalk,
						EUISell.BeautySendGift,
						EUISell.BeautySendGift1,
						EUISell.BeautySendGift2
				}, null);
		}

		/// <summary>
		/// "Button_BG" gives both the click trigger and the background sprite of a cell; the other
		/// widgets are its siblings under the cell root.
		/// </summary>
		void CustomController_OnInit (GameObject[,] items)
		{
				customItem = new CustomItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								customItem [i, j] = new CustomItem ();
								customItem [i, j].EventTrigger = items [i, j].transform.FindChild ("Button_BG").GetComponent<UIEventTrigger> ();
								customItem [i, j].Sprite_BG = items [i, j].transform.FindChild ("Button_BG").GetComponent<UISprite> ();
								customItem [i, j].Sprite_Rare = items [i, j].transform.FindChild ("Sprite_Rare").GetComponent<UISprite> ();
								customItem [i, j].Sprite_Comstom = items [i, j].transform.FindChild ("Sprite_Comstom").GetComponent<UISprite> ();
								customItem [i, j].Label_Function = items [i, j].transform.FindChild ("Label_Function").GetComponent<UILabel> ();
								customItem [i, j].Sprite_Hint = items [i, j].transform.FindChild ("Sprite_Hint").GetComponent<UISprite> ();
								customItem [i, j].Sprite_Light = items [i, j].transform.FindChild ("Sprite_Light").GetComponent<UISprite> ();
								customItem [i, j].Label_Hint = items [i, j].transform.FindChild ("Label_Hint").GetComponent<UILabel> ();
						}
				}
		}

		/// <summary>
		/// Returns false when dataIndex is outside whichever list currentLsit selects, and true
		/// after the cell has been drawn as a customer or as a friend.
		/// </summary>
		bool CustomController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				if (!CheckHaveCustomData (dataIndex)) {
						return false;
				}
				switch (currentLsit) {
				case eInnList.Custom:
						SetCustom (dataIndex, lineIndex, itemIndex);
						break;
				case eInnList.Friend:
						SetFriend (dataIndex, lineIndex, itemIndex);
						break;
				}
				return true;
		}

		/// <summary>
		/// Only the bounds of the list selected by currentLsit are checked, so a Friend index is
		/// never checked against the customer list.
		/// </summary>
		bool CheckHaveCustomData (int dataIndex)
		{
				switch (currentLsit) {
				case eInnList.Custom:
						if (dataIndex < 0 || dataIndex >= Singleton<Inn>.Inst.innCostomList.Count) {
								return false;
						}
						break;
				case eInnList.Friend:
						if (dataIndex < 0 || dataIndex >= Singleton<Inn>.Inst.innFriendList.Count) {
								return false;
						}
						break;
				}
				return true;
		}

		/// <summary>
		/// The cell is reused by the pool, so every widget that SetFriend or the leave tween can
		/// change is written again here: atlas, rarity sprite, colors, scale and alpha.
		/// </summary>
		void SetCustom (int dataIndex, int lineIndex, int itemIndex)
		{
				var data = Singleton<Inn>.Inst.innCostomList [dataIndex];
				customItem [lineIndex, itemIndex].Sprite_Comstom.atlas = UIs.GetAtlas (UIs.EAtlas.Npc);
				customItem [lineIndex, itemIndex].Sprite_Rare.gameObject.SetActive (true);

				// The plain service kinds each get a fixed icon and two fixed texts. The three
				// famous kinds show an NPC instead.
				switch (data.CostomKind) {
				case EInnCostom.HotSpring:
						customItem [lineIndex, itemIndex].Sprite_Comstom.spriteName = "22001";
						customItem [lineIndex, itemIndex].Label_Function.text = Text.Get (50804);
						customItem [lineIndex, itemIndex].Label_Hint.text = Text.Get (51329);
						break;
				case EInnCostom.Wine:
						customItem [lineIndex, itemIndex].Sprite_Comstom.spriteName = "22003";
						customItem [lineIndex, itemIndex].Label_Function.text = Text.Get (50803);
						customItem [lineIndex, itemIndex].Label_Hint.text = Text.Get (51327);
						break;
				case EInnCostom.Money:
						customItem [lineIndex, itemIndex].Sprite_Comstom.spriteName = "22006";
						customItem [lineIndex, itemIndex].Label_Function.text = Text.Get (50805);
						customItem [lineIndex, itemIndex].Label_Hint.text = Text.Get (51330);
						break;
				case EInnCostom.Eat:
						customItem [lineIndex, itemIndex].Sprite_Comstom.spriteName = "22005";
						customItem [lineIndex, itemIndex].Label_Function.text = Text.Get (50806);
						customItem [lineIndex, itemIndex].Label_Hint.text = Text.Get (51328);
						break;
				case EInnCostom.FamousStateOne:
				case EInnCostom.FamousStateTwo:
				case EInnCostom.FamousStateThree:
						// For famous customers, ComstomRare is passed as the id to the NPC picture
						// and name lookups, not as a rarity.
						customItem [lineIndex, itemIndex].Sprite_Comstom.spriteName = Function.GetNpcPicture (data.ComstomRare);
						customItem [lineIndex, itemIndex].Label_Function.text = Function.GetNpcName (data.ComstomRare, false);
						customItem [lineIndex, itemIndex].Label_Hint.text = Text.Get (51331);
						break;
				}

				// Plain kinds take the rarity color from Inn.GetCustomColor(ComstomRare); famous
				// kinds are yellow. The hint sprite is shown for both.
				switch (data.CostomKind) {
				case EInnCostom.HotSpring:
				case EInnCostom.Wine:
				case EInnCostom.Money:
				case EInnCostom.Eat:
						customItem [lineIndex, itemIndex].Sprite_Rare.color = Singleton<Inn>.Inst.GetCustomColor (data.ComstomRare);
						customItem [lineIndex, itemIndex].Label_Function.color = Singleton<Inn>.Inst.GetCustomColor (data.ComstomRare);
						customItem [lineIndex, itemIndex].Label_Hint.color = Singleton<Inn>.Inst.GetCustomColor (data.ComstomRare);
						customItem [lineIndex, itemIndex].Sprite_Hint.gameObject.SetActive (true);
						break;
				case EInnCostom.FamousStateOne:
				case EInnCostom.FamousStateTwo:
				case EInnCostom.FamousStateThree:
						customItem [lineIndex, itemIndex].Sprite_Rare.color = Color.yellow;
						customItem [lineIndex, itemIndex].Label_Function.color = Color.yellow;
						customItem [lineIndex, itemIndex].Label_Hint.color = Color.yellow;
						customItem [lineIndex, itemIndex].Sprite_Hint.gameObject.SetActive (true);
						break;
				}

				// Sets back the scale and alpha that customTweenScale and customTweenAlpha change
				// on this sprite, so a reused cell does not stay shrunk or faded after a customer
				// leaves.
				customItem [lineIndex, itemIndex].Sprite_Comstom.transform.localScale = Vector3.one;
				customItem [lineIndex, itemIndex].Sprite_Comstom.color = new Color32 (255, 255, 255, 255);
				customItem [lineIndex, itemIndex].Sprite_Light.gameObject.SetActive (pressSeverCustomIndex == data.Index);

				// The list position, read back by Costom_Onclick and OpenCostomFunction to index
				// innCostomList.
				customItem [lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
		}

		/// <summary>
		/// Uses the achievement atlas for the career icon and hides the rarity and hint widgets
		/// that SetCustom shows, since friends have no rarity.
		/// </summary>
		void SetFriend (int dataIndex, int lineIndex, int itemIndex)
		{
				var data = Singleton<Inn>.Inst.innFriendList [dataIndex];
				customItem [lineIndex, itemIndex].Sprite_Comstom.atlas = UIs.GetAtlas (UIs.EAtlas.Achievement);
				customItem [lineIndex, itemIndex].Sprite_Rare.gameObject.SetActive (false);

				customItem [lineIndex, itemIndex].Label_Function.text = data.name;
				customItem [lineIndex, itemIndex].Label_Function.color = Color.white;
				customItem [lineIndex, itemIndex].Sprite_Comstom.spriteName = Function.GetCareerPicture (data.career);
				customItem [lineIndex, itemIndex].Sprite_Hint.gameObject.SetActive (false);
				customItem [lineIndex, itemIndex].Label_Hint.text = string.Empty;

				customItem [lineIndex, itemIndex].Sprite_Comstom.transform.localScale = Vector3.one;
				customItem [lineIndex, itemIndex].Sprite_Comstom.color = new Color32 (255, 255, 255, 255);
				// Lights the friend last visited, matched by roleId so the light follows the
				// friend even if list positions shift.
				customItem [lineIndex, itemIndex].Sprite_Light.gameObject.SetActive (pressFriendId == data.roleId);

				customItem [lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
		}

		void EquipBeautyController_OnInit (GameObject[,] items)
		{
				equipBeautyItem = new EquipBeautyItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								equipBeautyItem [i, j] = new EquipBeautyItem ();
								equipBeautyItem [i, j].ItemObject = items [i, j];
								equipBeautyItem [i, j].Texture_Beauty = items [i, j].transform.FindChild ("Texture_Beauty").GetComponent<UITexture> ();
								equipBeautyItem [i, j].EquiptGroup = items [i, j].transform.FindChild ("EquiptGroup").gameObject;
						}
				}
		}

		/// <summary>
		/// Owned beauties are drawn in normal color and unowned ones in black. The equipped marker
		/// follows Inn.IsEquipBeauty. The cell is named after its data index even when the id has
		/// no NpcData.
		/// </summary>
		bool EquipBeautyController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				if (dataIndex < 0 || dataIndex >= canEquipBeauty.Count) {
						return false;
				}
				ushort beautyId = canEquipBeauty [dataIndex];
				if (Singleton<Data>.Inst.npcData.ContainsKey (beautyId)) {
						NpcData data = Singleton<Data>.Inst.npcData [beautyId];
						string name = "Beauty_" + data.warriorImage;
						TextureManager.Load (name, equipBeautyItem [lineIndex, itemIndex].Texture_Beauty);
				
						if (Singleton<Inn>.Inst.IsHaveBeauty (beautyId)) {
								equipBeautyItem [lineIndex, itemIndex].Texture_Beauty.color = Consts.Unity_Color_White;
						} else {
								equipBeautyItem [lineIndex, itemIndex].Texture_Beauty.color = Consts.Unity_Color_Black;
						}
						equipBeautyItem [lineIndex, itemIndex].EquiptGroup.SetActive (Singleton<Inn>.Inst.IsEquipBeauty (beautyId));
				}

				equipBeautyItem [lineIndex, itemIndex].ItemObject.name = dataIndex.ToString ();
				return true;
		}

		/// <summary>
		/// Returns early in placeholder mode or when the centered cell's name is not a valid index
		/// into canEquipBeauty. Otherwise it updates the centered id, name and button text, then
		/// shows the skill effect of an owned beauty at its current CharmStar.
		/// </summary>
		void EquipBeautyOnCenter (GameObject centeredObject)
		{
				if (noBeautyCanEquip) {
						return;
				}
				if (centeredObject == null) {
						return;
				}
				int dataIdx = -1;
				if (string.IsNullOrEmpty (centeredObject.name) || !int.TryParse (centeredObject.name, out dataIdx) || dataIdx > int.MaxValue || dataIdx < 0) {
						return;
				}
				if (dataIdx >= canEquipBeauty.Count) {
						return;
				}
				centerEquipBeautyId = canEquipBeauty[dataIdx];
				label_BeautyName.text = Function.GetNpcName (centerEquipBeautyId, false);

				// Runs before the npcData check, so the equip/unequip caption follows the new
				// center even when the beauty has no data.
				SetEquiptWindow ();

				if (!Singleton<Data>.Inst.npcData.ContainsKey (centerEquipBeautyId)) {
						return;
				}

				if (Singleton<Inn>.Inst.IsHaveBeauty (centerEquipBeautyId)) {
						var beautyData = Singleton<Inn>.Inst.beautyData [centerEquipBeautyId];
						ushort skillId = Singleton<Inn>.Inst.GetBeautySkillId (beautyData.NpcId, beautyData.CharmStar);
						label_BeautySkillEffect.text = Singleton<Inn>.Inst.GetBeautySkillStr (skillId);
				} else {
						label_BeautySkillEffect.text = string.Empty;
				}
		}

		void BeautySlotController_OnInit (GameObject[,] items)
		{
				beautySlotItem = new BeautySlotItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								beautySlotItem [i, j] = new BeautySlotItem ();
								beautySlotItem [i, j].Trigger_Slot = new UIEventTrigger[MaxBeautySlot];
								beautySlotItem [i, j].BeautySlot = new GameObject[MaxBeautySlot];
								beautySlotItem [i, j].Label_OpenLv = new UILabel[MaxBeautySlot];
								beautySlotItem [i, j].Sprite_Beauty = new UISprite[MaxBeautySlot];
								beautySlotItem [i, j].Sprite_Light = new UISprite[MaxBeautySlot];
								beautySlotItem [i, j].BoxCollider = new BoxCollider[MaxBeautySlot];
								for (int k = 0; k < MaxBeautySlot; k++) {
										string name = "Button_Slot" + (k + 1);
										beautySlotItem [i, j].BeautySlot [k] = items [i, j].transform.FindChild (name).gameObject;
										beautySlotItem [i, j].Trigger_Slot [k] = items [i, j].transform.FindChild (name).FindChild ("Sprite_BG").GetComponent<UIEventTrigger> ();
										beautySlotItem [i, j].Label_OpenLv [k] = items [i, j].transform.FindChild (name).FindChild ("Label_OpenLv").GetComponent<UILabel> ();
										beautySlotItem [i, j].Sprite_Light [k] = items [i, j].transform.FindChild (name).FindChild ("Sprite_Light").GetComponent<UISprite> ();
										beautySlotItem [i, j].Sprite_Beauty [k] = items [i, j].transform.FindChild (name).FindChild ("Sprite_Beauty").GetComponent<UISprite> ();
										beautySlotItem [i, j].BoxCollider [k] = items [i, j].transform.FindChild (name).FindChild ("Sprite_BG").GetComponent<BoxCollider> ();
								}
						}
				}
		}

		bool BeautySlotController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				double count = Singleton<Inn>.Inst.GetSlotOpenCount ();
				int line = dataIndex;
				int maxLine = (int)Math.Ceiling (count / MaxBeautySlot);
				if (line < 0 || line >= maxLine) {
						return false;
				}
				for (int j = 0; j < MaxBeautySlot; j++) {
						int beautySlotIdx = line * MaxBeautySlot + j;
						beautySlotItem [lineIndex, itemIndex].BeautySlot [j].gameObject.SetActive (beautySlotIdx < count);
						beautySlotItem [lineIndex, itemIndex].Sprite_Light [j].gameObject.SetActive (pressBeautySlotIdx == beautySlotIdx);
						// Inn's slot methods take 1-based slot numbers, hence beautySlotIdx + 1.
						beautySlotItem [lineIndex, itemIndex].Sprite_Beauty [j].gameObject.SetActive (Singleton<Inn>.Inst.IsEquipBeauty (beautySlotIdx + 1));
						if (Singleton<Inn>.Inst.IsEquipBeauty (beautySlotIdx + 1)) {
								ushort beautyId = Singleton<Inn>.Inst.GetEquipBeautyId (beautySlotIdx + 1);
								beautySlotItem [lineIndex, itemIndex].Sprite_Beauty [j].spriteName = Function.GetNpcPicture (beautyId);
						}

						// A slot whose opening level is reached has an empty label. A higher
						// opening level is printed with the format text. A negative opening level
						// gets a separate text.
						int openlv = Singleton<Inn>.Inst.GetSlotOpenLv (beautySlotIdx + 1);
						if (openlv >= 0 && Singleton<Inn>.Inst.playerInn.Level >= openlv) {
								beautySlotItem [lineIndex, itemIndex].Label_OpenLv [j].text = string.Empty;
						} else if (openlv >= 0) {
								beautySlotItem [lineIndex, itemIndex].Label_OpenLv [j].text = string.Format (Text.Get (51356), openlv);
						} else {
								beautySlotItem [lineIndex, itemIndex].Label_OpenLv [j].text = Text.Get (51357);
						}
						// The collider is on only for slots that have an opening level and whose
						// level the inn has reached, so locked slots cannot be clicked.
						beautySlotItem [lineIndex, itemIndex].BoxCollider [j].enabled = openlv >= 0 && !(Singleton<Inn>.Inst.playerInn.Level < openlv);

						// Zero-based flat slot index, read by BeautySlot_OnClick into
						// pressBeautySlotIdx.
						beautySlotItem [lineIndex, itemIndex].Trigger_Slot [j].triggerInfo = beautySlotIdx;
				}
				return true;
		}

		void FriendComeController_OnInit (GameObject[,] items)
		{
				friendComeItem = new UILabel[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								friendComeItem [i, j] = items [i, j].transform.FindChild ("Label_Come").GetComponent<UILabel> ();
						}
				}
		}

		/// <summary>
		/// Each record's time is an OLE Automation date turned into a DateTime. The month, day,
		/// visitor name, develope and money values fill one format string.
		/// </summary>
		bool FriendComeController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				if (dataIndex < 0 || dataIndex >= Singleton<Inn>.Inst.myInnFriedCome.Count) {
						return false;
				}
				FriendComeSave data = Singleton<Inn>.Inst.myInnFriedCome [dataIndex];
				DateTime time = DateTimeHelper.FromOADate (data.time);
				friendComeItem [lineIndex, itemIndex].text = string.Format (Text.Get (51361), time.Month, time.Day, data.name, data.develope, data.money);
				return true;
		}

		/// <summary>
		/// Shows the first HotSpringCount buttons with all parts. If fewer than 10 exist and fewer
		/// than 4 were bought, the next button shows only its plus sprite. Example: HotSpringCount
		/// 3 and CostHotSpringCount 1 gives buttons 0 to 2 normal and button 3 as the plus.
		/// </summary>
		void SetHotSpring ()
		{
				for (int i = 0; i < HotSpring_MAX; i++) {
						HotSpringButton [i].gameObject.SetActive (i < Singleton<Inn>.Inst.playerInn.HotSpringCount);
						HotSpringCD [i].gameObject.SetActive (i < Singleton<Inn>.Inst.playerInn.HotSpringCount);
						HotSpringBG [i].gameObject.SetActive (i < Singleton<Inn>.Inst.playerInn.HotSpringCount);
						HotSpringImage [i].gameObject.SetActive (i < Singleton<Inn>.Inst.playerInn.HotSpringCount);
						PlusHotSpringSprite [i].gameObject.SetActive (false);
				}
				if (Singleton<Inn>.Inst.playerInn.HotSpringCount >= HotSpring_MAX ||
				    Singleton<Inn>.Inst.playerInn.CostHotSpringCount >= CanBuyHotSpringMax)
						return;
				HotSpringButton [Singleton<Inn>.Inst.playerInn.HotSpringCount].gameObject.SetActive (true);
				PlusHotSpringSprite [Singleton<Inn>.Inst.playerInn.HotSpringCount].gameObject.SetActive (true);
				HotSpringCD [Singleton<Inn>.Inst.playerInn.HotSpringCount].gameObject.SetActive (false);
		}

		/// <summary>
		/// Same as SetHotSpring but reads friendInn and never offers a plus button, since only the
		/// player's own inn can buy springs.
		/// </summary>
		void SetFriendHotSpring ()
		{
				for (int i = 0; i < HotSpring_MAX; i++) {
						HotSpringButton [i].gameObject.SetActive (i < Singleton<Inn>.Inst.friendInn.HotSpringCount);
						HotSpringCD [i].gameObject.SetActive (i < Singleton<Inn>.Inst.friendInn.HotSpringCount);
						HotSpringBG [i].gameObject.SetActive (i < Singleton<Inn>.Inst.friendInn.HotSpringCount);
						HotSpringImage [i].gameObject.SetActive (i < Singleton<Inn>.Inst.friendInn.HotSpringCount);
						PlusHotSpringSprite [i].gameObject.SetActive (false);
				}
		}


		/// <summary>
		/// Chooses the player's inn or the visited friend's inn from currentLsit.
		/// </summary>
		void SetInnInfo ()
		{
				if (currentLsit == eInnList.Custom) {
						SetMyInnInfo ();
				} else {
						SetFriendInnInfo ();
				}

		}

		/// <summary>
		/// Returns early when spaOperateData has no entry for the inn level. The exp, customer-draw
		/// labels and both textures then keep their earlier values.
		/// </summary>
		void SetMyInnInfo ()
		{
				HotSpringGroup.SetActive (true);
				OpenInMyInn.SetActive (true);
				OpenInFriendInn.SetActive (false);
				Gold.SetActive (true);
				Money.SetActive (true);
				innExpSlider.gameObject.SetActive (true);

				// Title levels go from 0 to 3, so buying stops at 3. The VIP button needs vipData
				// for the role's VIP level with innVipCanUse set.
				buyTitleButton.SetActive (Singleton<Inn>.Inst.playerInn.TitleLevel < 3);
				VipButton.SetActive (Singleton<Data>.Inst.vipData.ContainsKey ((ushort)Singleton<Role>.Inst.roleData.vip) &&
				Singleton<Data>.Inst.vipData [(ushort)Singleton<Role>.Inst.roleData.vip].innVipCanUse);

				label_Money.text = Singleton<Role>.Inst.roleData.money.ToString ();
				label_Gold.text = Singleton<Role>.Inst.roleData.cash.ToString ();
				label_InnStar.text = Singleton<Inn>.Inst.playerInn.Level.ToString ();
				// 50 is the customer limit; SendGetCostom refuses new customers at the same count.
				label_CustomNum.text = Text.Get (50802) + Singleton<Inn>.Inst.innCostomList.Count + " / " + 50;
				label_visitFriend.text = Text.Get (50807);

				if (!Singleton<Data>.Inst.spaOperateData.ContainsKey (Singleton<Inn>.Inst.playerInn.Level)) {
						return;
				}
				SpaOperateData data = Singleton<Data>.Inst.spaOperateData [Singleton<Inn>.Inst.playerInn.Level];
				// NextDevelope 0 is treated as the last level: a fixed text and an empty slider,
				// so there is no division by zero.
				if (data.NextDevelope != 0) {
						label_Exp.text = Singleton<Inn>.Inst.playerInn.Develope.ToString () + " / " + data.NextDevelope.ToString ();
						innExpSlider.value = (float)Singleton<Inn>.Inst.playerInn.Develope / (float)data.NextDevelope;
				} else {
						label_Exp.text = Text.Get (50987);
						innExpSlider.value = 0f;
				}

				int custom = 0;
				// Daily draws are the level's GetNum plus the title bonus. The remaining count is
				// clamped at 0. Example: GetNum 5, bonus 2 and 3 used gives "4 / 7"; 9 used gives
				// "0 / 7".
				byte sysCustom = (byte)(data.GetNum + Singleton<Inn>.Inst.GetTitleExtraGetNum ());
				if (sysCustom - Singleton<Inn>.Inst.playerInn.GetCustomCount > 0) {
						custom = sysCustom - Singleton<Inn>.Inst.playerInn.GetCustomCount;
				}
				label_CustomGetNum.text = Text.Get (50809) + custom + " / " + sysCustom;
				TextureManager.Load (GetTitleTextureName (Singleton<Inn>.Inst.playerInn.TitleLevel), texture_InnTitleBG);
				TextureManager.Load (GetInnTextureName (Singleton<Inn>.Inst.playerInn.Level), texture_InnBG);
		}

		/// <summary>
		/// Hides the currencies and exp of the player and shows the friend's level and textures.
		/// The friend's hot springs are drawn separately by SetFriendHotSpring.
		/// </summary>
		void SetFriendInnInfo ()
		{
				OpenInMyInn.SetActive (false);
				OpenInFriendInn.SetActive (true);
				Gold.SetActive (false);
				Money.SetActive (false);
				innExpSlider.gameObject.SetActive (false);
				label_Money.text = string.Empty;
				label_Gold.text = string.Empty;
				label_InnStar.text = Singleton<Inn>.Inst.friendInn.Level.ToString ();
				label_CustomNum.text = Text.Get (51337);
				label_visitFriend.text = Text.Get (51339);
				TextureManager.Load (GetTitleTextureName (Singleton<Inn>.Inst.friendInn.TitleLevel), texture_InnTitleBG);
				TextureManager.Load (GetInnTextureName (Singleton<Inn>.Inst.friendInn.Level), texture_InnBG);
		}

		/// <summary>
		/// Maps title ranks 0 to 3 to banner textures. Any other value returns an empty name.
		/// </summary>
		string GetTitleTextureName(byte titleRank)
		{
				string textureName = string.Empty;
				switch (titleRank) {
				case 0:
            textureName = "villa_banner_01";
            break;
				case 1:
            textureName = "villa_banner_02";
            break;
				case 2:
            textureName = "villa_banner_03";
            break;
				case 3:
            textureName = "villa_banner_04";
            break;
				}
				return textureName;
		}

		/// <summary>
		/// Inn levels 0 to 2, 3 to 6 and 7 and above each share one background. Example: level 5
		/// gives "Inn_BG02".
		/// </summary>
		string GetInnTextureName(byte innRank)
		{
				string textureName = string.Empty;
				if (innRank >= 0 && innRank <= 2) {
            textureName = "Inn_BG01";
        } else if (innRank >= 3 && innRank <= 6) {
            textureName = "Inn_BG02";
        } else if (innRank >= 7) {
            textureName = "Inn_BG03";
        }
        return textureName;
    }

    /// <summary>
    /// Runs every frame while the component is active, redrawing the page dots, the talk countdown
    /// and every hot spring timer from Role.serverDateTime.
    /// </summary>
    void Update ()
		{
				if (pagePoint.gameObject.activeSelf) {
						int max = 0;
						switch (currentTab) {
						case eTab.Inn:
								break;
						case eTab.Illustrated:
								// Page count is ceiling(count / 3) in integer arithmetic. Example:
								// 7 beauties gives 2 + 1 = 3 pages. The scroll controller's
								// dataIndex.x is passed as the current page.
								max = beautyIdList.Count / MaxBeauty +
								(beautyIdList.Count % MaxBeauty > 0 ? 1 : 0);
								pagePoint.Set_Info (max, (int)beautyItemController.dataIndex.x, true, false);
								break;
						}
				}

				// Free talks left with VIP or an ended cooldown show "left / max". Free talks left
				// with a running cooldown show the time. No free talks left shows "0 / max".
				if (Singleton<Inn>.Inst.dailyTalk_Max - talkNum > 0) {
						if (Singleton<Inn>.Inst.HaveTalkVip() || talkCdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0) {
								label_TalkCD.text = (Singleton<Inn>.Inst.dailyTalk_Max - talkNum).ToString () + " / " + Singleton<Inn>.Inst.dailyTalk_Max.ToString ();
						} else {
								// Prints the Minutes and Seconds components of the remaining
								// TimeSpan, so 2m05s shows "2:05".
								label_TalkCD.text = string.Format ("{0}:{1}", talkCdTime.Subtract (Singleton<Role>.Inst.serverDateTime).Minutes.ToString (), talkCdTime.Subtract (Singleton<Role>.Inst.serverDateTime).Seconds.ToString ("00"));
						}
				} else {
						label_TalkCD.text = (Singleton<Inn>.Inst.dailyTalk_Max - talkNum).ToString () + " / " + Singleton<Inn>.Inst.dailyTalk_Max.ToString ();
				}

				// For keys 1 to 10 in the shown inn: an end time that has passed is drawn as ready
				// to clean, a future one as a countdown, and a missing key as an idle spring.
				if (currentLsit == eInnList.Custom) {
						for (byte i = 1; i <= HotSpring_MAX; i++) {
								if (Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey (i)) {
										if (Singleton<Inn>.Inst.playerInn.HotSpring [i].Subtract (Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0) {
												SetClean (i);
										} else {
												SetUse (i, Singleton<Inn>.Inst.playerInn.HotSpring [i].Subtract (Singleton<Role>.Inst.serverDateTime).Minutes.ToString (), Singleton<Inn>.Inst.playerInn.HotSpring [i].Subtract (Singleton<Role>.Inst.serverDateTime).Seconds.ToString ("00"));
										}
								} else {
										SetHotSpring (i);
								}
						}
				} else {
						for (byte i = 1; i <= HotSpring_MAX; i++) {
								if (Singleton<Inn>.Inst.friendInn.HotSpring.ContainsKey (i)) {
										if (Singleton<Inn>.Inst.friendInn.HotSpring [i].Subtract (Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0) {
												SetClean (i);
										} else {
												SetUse (i, Singleton<Inn>.Inst.friendInn.HotSpring [i].Subtract (Singleton<Role>.Inst.serverDateTime).Minutes.ToString (), Singleton<Inn>.Inst.friendInn.HotSpring [i].Subtract (Singleton<Role>.Inst.serverDateTime).Seconds.ToString ("00"));
										}
								} else {
										SetHotSpring (i);
								}
						}
				}
		}

		/// <summary>
		/// The three spring states differ only in background color and icon. The countdown text is
		/// set only in SetUse.
		/// </summary>
		void SetClean (byte dataIdx)
		{
				HotSpringBG [dataIdx - 1].color = new Color32 (140, 41, 19, 255);
				HotSpringImage [dataIdx - 1].spriteName = "Inn_icon_b";
				HotSpringCD [dataIdx - 1].text = string.Empty;
		}

		void SetUse (byte dataIdx, string min, string sec)
		{
				HotSpringBG [dataIdx - 1].color = new Color32 (28, 66, 86, 255);
				HotSpringImage [dataIdx - 1].spriteName = "Inn_icon_c";
				HotSpringCD [dataIdx - 1].text = string.Format ("{0}:{1}", min, sec);
		}

		/// <summary>
		/// The int overload draws one button as idle. The overload without parameters lays out
		/// which buttons are visible.
		/// </summary>
		void SetHotSpring (int dataIdx)
		{
				HotSpringBG [dataIdx - 1].color = new Color32 (28, 86, 77, 255);
				HotSpringImage [dataIdx - 1].spriteName = "Inn_icon_a";
				HotSpringCD [dataIdx - 1].text = string.Empty;
		}

		/// <summary>
		/// Redraws every part of the inn tab. SetMoneyWindow picks new coin faces and restarts the
		/// coin tweens and effects on each call, even while the money window is hidden.
		/// </summary>
		public void SetAllInnInfo ()
		{
				SetInnInfo ();
				if (currentLsit == eInnList.Custom) {
						SetHotSpring ();
				} else if (currentLsit == eInnList.Friend) {
						SetFriendHotSpring ();
				}
				SetWineWindow ();
				SetEatWindow ();
				SetMoneyWindow ();
				SetEquiptWindow ();
				beautySlotController.Refresh ();
				equipBeautyController.Refresh ();
		}

		/// <summary>
		/// UpdateTo(0, 0) moves the customer list back to its first item; RefreshCustom redraws
		/// cells where they are.
		/// </summary>
		public void UpdateCustom ()
		{
				customController.UpdateTo (0, 0);
		}

		public void RefreshCustom ()
		{
				customController.Refresh ();
		}

		/// <summary>
		/// Plays the pressed customer's leave tweens and blocks further presses. CustomGoAwayFinish
		/// then clears the gate and the captured tweens and redraws. With no captured tweens it
		/// redraws at once.
		/// </summary>
		public void CustomGoAway ()
		{
				if (customTweenAlpha == null || customTweenScale == null) {
						SetAllInnInfo ();
						RefreshCustom ();
						return;
				}
				customGoAway = true;
				customTweenAlpha.ResetToBeginning ();
				customTweenScale.ResetToBeginning ();
				customTweenAlpha.PlayForward ();
				customTweenScale.PlayForward ();
		}

		public void CustomGoAwayFinish ()
		{
				customGoAway = false;
				customTweenAlpha = null;
				customTweenScale = null;
				RefreshCustom ();
		}

		/// <summary>
		/// Hides the hot spring row and plays the scale and alpha tweens for each food index in
		/// Inn.useFoodIndex. With no used foods it goes straight to GiveFoodFinish.
		/// </summary>
		public void GiveFood ()
		{
				HotSpringGroup.SetActive (false);
				playGiveFood = true;
				if (Singleton<Inn>.Inst.useFoodIndex.Count > 0) {
						for (byte i = 0; i < Food_MAX; i++) {
								if (!Singleton<Inn>.Inst.useFoodIndex.Contains (i)) {
										continue;
								}
								foodSpriteTweenScale [i].gameObject.SetActive (true);
								foodSpriteTweenScale [i].ResetToBeginning ();
								foodSpriteTweenAlpha [i].ResetToBeginning ();
								foodSpriteTweenScale [i].PlayForward ();
								foodSpriteTweenAlpha [i].PlayForward ();
						}
				} else {
						GiveFoodFinish ();
				}
		}

		/// <summary>
		/// Does nothing unless a feeding is in progress, so repeated finish calls after the same
		/// GiveFood act once.
		/// </summary>
		public void GiveFoodFinish ()
		{
				if (!playGiveFood) {
						return;
				}
				playGiveFood = false;
				EatWindow.SetActive (false);
				HotSpringGroup.SetActive (true);
				Singleton<Inn>.Inst.OpenInnDelegeRewardData ();
		}

		/// <summary>
		/// Visible screen: a feel gain on a beauty whose feel is not full shows the gain with
		/// effect 5007 and a sound, and the detail carousel is redrawn either way. Hidden screen:
		/// the message is still shown, with a different text once feel is full.
		/// </summary>
		public void BeautyFeelUp (Packet packet)
		{
				ushort npcID = packet.Get<ushort> (0);
				// Get's argument is only the default value: the gain is read after npcID.
				uint value = packet.Get<uint> (0);
				if (UIs.Visible<UIInn> ()) {
						if (!Singleton<Inn>.Inst.IsBeautyFeelFull (npcID)) {
								UIs.AddCenterMessage (string.Format (Text.Get (50409), Function.GetNpcName (npcID, false)) + value);
								Effect.Play (5007, false, 5, feelEffect.transform, Vector3.zero, Vector3.zero);
								Audio.PlaySound (20028);
						}
						npcItemController.Refresh ();
				} else {
						if (Singleton<Inn>.Inst.IsBeautyFeelFull (npcID)) {
								UIs.AddCenterMessage (string.Format (Text.Get (50431), Function.GetNpcName (npcID, false)));
						} else {
								UIs.AddCenterMessage (string.Format (Text.Get (50409), Function.GetNpcName (npcID, false)) + value);
						}
				}
		}

		/// <summary>
		/// Same message with or without the screen; the effect, sound and carousel redraw happen
		/// only while it is visible.
		/// </summary>
		public void BeautyCharmUp (Packet packet)
		{
				ushort npcID = packet.Get<ushort> (0);
				uint value = packet.Get<uint> (0);
				if (UIs.Visible<UIInn> ()) {
						UIs.AddCenterMessage (string.Format (Text.Get (50408), Function.GetNpcName (npcID, false)) + value);
						Effect.Play (5021, false, 5, feelEffect.transform, Vector3.zero, Vector3.zero);
						Audio.PlaySound (20029);
						npcItemController.Refresh ();
				} else {
						UIs.AddCenterMessage (string.Format (Text.Get (50408), Function.GetNpcName (npcID, false)) + value);
				}
		}

		public void UpdateRedDot ()
		{
				Sprite_BeautyRedDot.gameObject.SetActive (Singleton<Inn>.Inst.IsBeautyTabHaveRedDot ());
				Sprite_InnRedDot.gameObject.SetActive (Singleton<Inn>.Inst.IsInnTabHaveRedDot ());
				Sprite_GetCustomRedDot.gameObject.SetActive (Singleton<Inn>.Inst.CanGetCustom ());
				Sprite_GetCustomLight.gameObject.SetActive (Singleton<Inn>.Inst.CanGetCustom ());
				Sprite_VisitFriendButtonRedDot.gameObject.SetActive (Singleton<Inn>.Inst.haveNewFriendCome);
				Sprite_FriendComeButtonRedDot.gameObject.SetActive (Singleton<Inn>.Inst.haveNewFriendCome);
		}

		/// <summary>
		/// Position 0 shows a fixed text. Positions 1 to 3 show WineCount[i - 1] in a format
		/// string. The beauty hint sprite is greyed unless an equipped beauty has WineKindAdd.
		/// </summary>
		void SetWineWindow ()
		{
				for (int i = 0; i < Food_MAX; i++) {
						if (i == 0) {
								WineLabel [i].text = Text.Get (50813);
						} else {
								WineLabel [i].text = string.Format (Text.Get (50814), Singleton<Inn>.Inst.playerInn.WineCount [i - 1]);
						}
						string strName = string.Empty;
						switch (i) {
						case 0:
								strName = Text.Get (51311);
								break;
						case 1:
								strName = Text.Get (51312);
								break;
						case 2:
								strName = Text.Get (51313);
								break;
						case 3:
								strName = Text.Get (51314);
								break;
						}
						WineName [i].text = strName;
				}
				if (Singleton<Inn>.Inst.IsEquipBeautyHaveAttribute (EAttribute.WineKindAdd)) {
						sprite_beautyWineSprite.color = Consts.Unity_Color_White;
						label_beautyWineHint.text = string.Empty;
				} else {
						sprite_beautyWineSprite.color = Consts.Unity_Color_Gray;
						label_beautyWineHint.text = Text.Get (51346);
				}
		}

		/// <summary>
		/// Same layout as the wine window, using EatCount and the EatKindAdd attribute.
		/// </summary>
		void SetEatWindow ()
		{
				for (int i = 0; i < Food_MAX; i++) {
						if (i == 0) {
								EatLabel [i].text = Text.Get (50813);
						} else {
								EatLabel [i].text = string.Format (Text.Get (50822), Singleton<Inn>.Inst.playerInn.EatCount [i - 1]);
						}
						string strName = string.Empty;
						switch (i) {
						case 0:
								strName = Text.Get (51315);
								break;
						case 1:
								strName = Text.Get (51316);
								break;
						case 2:
								strName = Text.Get (51317);
								break;
						case 3:
								strName = Text.Get (51318);
								break;
						}
						EatName [i].text = strName;
				}
				
				if (Singleton<Inn>.Inst.IsEquipBeautyHaveAttribute (EAttribute.EatKindAdd)) {
						sprite_beautyFoodSprite.color = Consts.Unity_Color_White;
						label_beautyFoodHint.text = string.Empty;
				} else {
						sprite_beautyFoodSprite.color = Consts.Unity_Color_Gray;
						label_beautyFoodHint.text = Text.Get (51347);
				}
		}

		/// <summary>
		/// Builds the coin result from Inn.coinFront. A coin is forced to front when the fronts
		/// still needed exceed the coins after it; otherwise a coin flip decides, and once enough
		/// fronts are placed the rest are backs. This gives exactly min(coinFront, 6) fronts.
		/// Example, coinFront 4: if coins 0 and 1 flip to back, coin 2 needs 4 &gt; 3 and is
		/// forced, and so are coins 3 to 5.
		/// </summary>
		void SetMoneyWindow ()
		{
				DrawAgainTweenAlpha.ResetToBeginning ();
				GetMoneyTweenAlpha.ResetToBeginning ();
				for (int i = 0; i < Coin_Max; i++) {
						CoinTweenAlpha [i].ResetToBeginning ();
						CoinTweenRotation [i].ResetToBeginning ();
				}
				bool[] frontSide = new bool[Coin_Max];
				for (int i = 0; i < Coin_Max; i++) {
						frontSide [i] = false;
				}
				byte sideCount = 0;
				var rd = new System.Random ();
				for (int i = 0; i < Coin_Max; i++) {
						if (sideCount < Singleton<Inn>.Inst.coinFront) {
								if (Singleton<Inn>.Inst.coinFront - sideCount > (Coin_Max - (i + 1))) {
										frontSide [i] = true;
										sideCount++;
								} else {
										var value = rd.Next (0, 2);
										if (value == 1) {
												frontSide [i] = true;
												sideCount++;
										} else {
												frontSide [i] = false;
										}
								}
						} else {
								frontSide [i] = false;
						}
				}
				for (int i = 0; i < Coin_Max; i++) {
						if (frontSide [i])
								CoinSprite [i].spriteName = "villa_coin_01";
						else
								CoinSprite [i].spriteName = "villa_coin_02";
				}
				// The redraw prompt fades in only when at least one coin shows its back.
				if (Singleton<Inn>.Inst.coinFront < Coin_Max) {
						DrawAgainTweenAlpha.PlayForward ();
				}
				GetMoneyTweenAlpha.PlayForward ();
				for (int i = 0; i < Coin_Max; i++) {
						CoinTweenAlpha [i].PlayForward ();
						CoinTweenRotation [i].PlayForward ();
						// Effect 5003 on each coin starts with that coin's rotation tween delay.
						float delay = CoinTweenRotation [i].delay;
						Effect.Play (5003, false, 5, CoinSprite [i].transform, Vector3.zero, Vector3.zero, 1f, 1f, 0f, delay);
				}
		}

		/// <summary>
		/// Sets the equip button caption from whether the centered beauty is already equipped;
		/// EquipBeauty_OnClick makes the same choice.
		/// </summary>
		void SetEquiptWindow ()
		{
				if (Singleton<Inn>.Inst.IsEquipBeauty (centerEquipBeautyId)) {
						label_BeautyEquipButton.text = Text.Get (51365);
				} else {
						label_BeautyEquipButton.text = Text.Get (51353);
				}
		}

		//MyInn Info

		void SetMyInnData ()
		{
				// Shows one star child per inn level, capped by the number of children. The
				// background grows 60 units for each ten stars past the first: level 15 gives 370
				// + (14 / 10) * 60 = 430, and level 0 gives (-1) / 10 = 0 in C# integer division,
				// so 370.
				Transform[] myStarTransform = new Transform[StarGroup.transform.childCount];
				for (int i = 0; i < StarGroup.transform.childCount; i++) {
						myStarTransform [i] = StarGroup.transform.GetChild (i);
				}
				int starCount = 0;
				for (int i = 0; i < myStarTransform.Length; i++) {
						myStarTransform [i].gameObject.SetActive (Singleton<Inn>.Inst.playerInn.Level > i);
						if (Singleton<Inn>.Inst.playerInn.Level > i) {
								starCount++;
						}
				}
				starGroupGrid.enabled = true;
				sprite_InfoBG.height = 370 + ((starCount - 1) / 10 * 60);
				SpaOperateData data;
				if (!Singleton<Data>.Inst.spaOperateData.TryGetValue (Singleton<Inn>.Inst.playerInn.Level, out data))
						return;
				// Shows the level's base values with the title bonuses as separate formatted
				// additions. Returns before the labels when the level has no spaOperateData.
				string getCustomNum = data.GetNum + "+" + string.Format (Text.Get (51370), Singleton<Inn>.Inst.GetTitleExtraGetNum ());
				string beautyCustomLv = data.GetCustomNum + "+" + string.Format (Text.Get (51370), Singleton<Inn>.Inst.GetTitleExtraGetCustomNum ());
				label_GetCustomInfo.text = string.Format (Text.Get (51348), getCustomNum);
				label_GetCustomNumInfo.text = string.Format (Text.Get (51349), beautyCustomLv);
				label_HotSpringOpenInfo.text = string.Format (Text.Get (51350), data.OpenHotSpringNum);
				label_BeautyEquipNumInfo.text = string.Format (Text.Get (51351), data.BeautyGetNum);
		}

		public void SetFriendCome ()
		{
				if (Singleton<Inn>.Inst.myInnFriedCome.Count <= 0) {
						label_NoFriendHint.text = Text.Get (51362);
				} else {
						label_NoFriendHint.text = string.Empty;
				}
		}

		//Ilustrated

		ushort currentNpcID;

		/// <summary>
		/// Each grid line has children Npc1 to Npc3 with labels under "Panel_Info", the texture
		/// under "Panel/Texture" and the click trigger "Point".
		/// </summary>
		void beautyController_OnInit (GameObject[,] items)
		{
				beautyItem = new BeautyItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								beautyItem [i, j] = new BeautyItem ();
								beautyItem [i, j].Npc = new GameObject[MaxBeauty];
								beautyItem [i, j].Label_NoGet = new UILabel[MaxBeauty];
								beautyItem [i, j].Label_Name = new UILabel[MaxBeauty];
								beautyItem [i, j].Label_Feel = new UILabel[MaxBeauty];
								beautyItem [i, j].Label_Level = new UILabel[MaxBeauty];
								beautyItem [i, j].triggerNpc = new UIEventTrigger[MaxBeauty];
								beautyItem [i, j].Texture_Npc = new UITexture[MaxBeauty];
								for (int k = 0; k < MaxBeauty; k++) {
										string name = "Npc" + (k + 1);
										beautyItem [i, j].Npc [k] = items [i, j].transform.FindChild (name).gameObject;
										beautyItem [i, j].Label_NoGet [k] = items [i, j].transform.FindChild (name).FindChild ("Panel_Info").FindChild ("Label_NoGet").GetComponent<UILabel> ();
										beautyItem [i, j].Label_Name [k] = items [i, j].transform.FindChild (name).FindChild ("Panel_Info").FindChild ("Label_Name").GetComponent<UILabel> ();
										beautyItem [i, j].Label_Feel [k] = items [i, j].transform.FindChild (name).FindChild ("Panel_Info").FindChild ("Label_Feel").GetComponent<UILabel> ();
										beautyItem [i, j].Label_Level [k] = items [i, j].transform.FindChild (name).FindChild ("Panel_Info").FindChild ("Label_Level").GetComponent<UILabel> ();
										beautyItem [i, j].triggerNpc [k] = items [i, j].transform.FindChild (name).FindChild ("Point").GetComponent<UIEventTrigger> ();
										beautyItem [i, j].Texture_Npc [k] = items [i, j].transform.FindChild (name).FindChild ("Panel").FindChild ("Texture").GetComponent<UITexture> ();
								}
						}
				}

		}

		bool beautyController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				double count = beautyIdList.Count;
				int line = dataIndex;
				int maxLine = (int)Math.Ceiling (count / MaxBeauty);
				if (line < 0 || line >= maxLine) {
						return false;
				}
				for (int j = 0; j < MaxBeauty; j++) {
						beautyItem [lineIndex, itemIndex].Npc [j].gameObject.SetActive (line * MaxBeauty + j < beautyIdList.Count);
						if (line * MaxBeauty + j < beautyIdList.Count) {
								
								ushort npcId = beautyIdList [line * MaxBeauty + j];
								if (Singleton<Data>.Inst.npcData.ContainsKey (npcId)) {
										NpcData data = Singleton<Data>.Inst.npcData [npcId];
										byte star = 0;
										uint follow = 0;
										if (Singleton<Inn>.Inst.beautyData.ContainsKey (npcId)) {
												star = Singleton<Inn>.Inst.beautyData [npcId].Star;
												follow = Singleton<Inn>.Inst.beautyData [npcId].Feel;
										}
										string name = "Beauty_" + data.warriorImage;
										TextureManager.Load (name, beautyItem [lineIndex, itemIndex].Texture_Npc [j]);
										beautyItem [lineIndex, itemIndex].Label_Name [j].text = Function.GetNpcName (data.Id, false);
										beautyItem [lineIndex, itemIndex].Label_NoGet [j].text = Text.Get (476);
										beautyItem [lineIndex, itemIndex].Label_NoGet [j].gameObject.SetActive (!Singleton<Inn>.Inst.IsHaveBeauty (npcId));
										// Star 20 is the top star, matching the "/ 20" in SetFeel,
										// so only the feel total is printed there.
										if (star >= 20) {
												beautyItem [lineIndex, itemIndex].Label_Feel [j].text = string.Format (Text.Get (50463), follow);
										} else {
												beautyItem [lineIndex, itemIndex].Label_Feel [j].text = follow.ToString () + " / " + Singleton<Inn>.Inst.GetStarExp (star);
										}
										beautyItem [lineIndex, itemIndex].Label_Level [j].text = star.ToString ();
										if (Singleton<Inn>.Inst.IsHaveBeauty (npcId)) {
												beautyItem [lineIndex, itemIndex].Texture_Npc [j].color = Consts.Unity_Color_White;
										} else {
												// Unowned beauties are drawn almost black, as in the
												// detail carousel.
												beautyItem [lineIndex, itemIndex].Texture_Npc [j].color = new Color32 (25, 25, 25, 255);
										}
										beautyItem [lineIndex, itemIndex].Texture_Npc [j].transform.localPosition = new Vector3 (GetLoactionX (data), GetLoactionY (data), 0);
								}
						}
						// Each slot is named and triggered with its flat data index.
						// beautyOnCenter parses the names and IllustratedNpc_OnClick reads the
						// trigger.
						beautyItem [lineIndex, itemIndex].Npc [j].name = (line * MaxBeauty + j).ToString ();
						beautyItem [lineIndex, itemIndex].triggerNpc [j].triggerInfo = line * MaxBeauty + j;
				}
				return true;
		}

		/// <summary>
		/// Reloads the texture of each child of the centered line whose name is a valid
		/// beautyIdList index. currentNpcID ends as the last such child's id.
		/// </summary>
		void beautyOnCenter (GameObject centeredObject)
		{
				if (centeredObject == null) {
						return;
				}
				foreach (Transform child in centeredObject.transform) {
						int dataIdx = -1;
						if (string.IsNullOrEmpty (child.name) || !int.TryParse (child.name, out dataIdx) || dataIdx > int.MaxValue || dataIdx < 0) {
								continue;
						} 
						if (dataIdx >= beautyIdList.Count) {
								continue;
						} 
						currentNpcID = beautyIdList [dataIdx];
						if (!Singleton<Data>.Inst.npcData.ContainsKey (currentNpcID)) {
								continue;
						}
						NpcData data = Singleton<Data>.Inst.npcData [currentNpcID];
						string name = "Beauty_" + data.warriorImage;
						UITexture texture = child.FindChild ("Panel").FindChild ("Texture").GetComponent<UITexture> ();
						TextureManager.Load (name, texture);
				}
				SetIllustratedBG ();
		}

		/// <summary>
		/// GetLoactionX and GetLoactionY return the NpcData image offsets as floats for the
		/// texture's local position.
		/// </summary>
		float GetLoactionX (NpcData data)
		{
				float x = 0;
				x += data.imageX;
				return x;
		}

		float GetLoactionY (NpcData data)
		{
				float y = 0;
				y += data.imageY;
				return y;
		}

		void npcController_OnInit (GameObject[,] items)
		{
				npcItem = new NpcItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								npcItem [i, j] = new NpcItem ();
								npcItem [i, j].ItemObject = items [i, j];
								npcItem [i, j].Texture_Npc = items [i, j].transform.FindChild ("Texture_Npc").GetComponent<UITexture> ();
								npcItem [i, j].Audio_Trigger = items [i, j].transform.FindChild ("Texture_Npc").GetComponent<UIEventTrigger> ();
						}
				}

		}

		/// <summary>
		/// One beauty per cell; the cell name and the audio trigger both get dataIndex for
		/// npcOnCenter and Audio_OnClick.
		/// </summary>
		bool npcController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				if (dataIndex < 0 || dataIndex >= beautyIdList.Count) {
						return false;
				}

				ushort npcId = beautyIdList [dataIndex];
				if (Singleton<Data>.Inst.npcData.ContainsKey (npcId)) {
						NpcData data = Singleton<Data>.Inst.npcData [npcId];
						string name = "Beauty_" + data.warriorImage;
						TextureManager.Load (name, npcItem [lineIndex, itemIndex].Texture_Npc);
						if (Singleton<Inn>.Inst.IsHaveBeauty (npcId)) {
								npcItem [lineIndex, itemIndex].Texture_Npc.color = Consts.Unity_Color_White;
						} else {
								npcItem [lineIndex, itemIndex].Texture_Npc.color = new Color32 (25, 25, 25, 255);
								
						}
				}
				npcItem [lineIndex, itemIndex].ItemObject.name = dataIndex.ToString ();
				npcItem [lineIndex, itemIndex].Audio_Trigger.triggerInfo = dataIndex;
				return true;
		}

		/// <summary>
		/// Opening a beauty's detail page always starts on Attribute. The talk and gift buttons
		/// show only for owned beauties.
		/// </summary>
		void npcOnCenter (GameObject centeredObject)
		{
				if (centeredObject == null) {
						return;
				}
				int dataIdx = -1;
				if (string.IsNullOrEmpty (centeredObject.name) || !int.TryParse (centeredObject.name, out dataIdx) || dataIdx > int.MaxValue || dataIdx < 0) {
						return;
				} 
				if (dataIdx >= beautyIdList.Count) {
						return;
				}
				currentNpcID = beautyIdList [dataIdx];
				currentFunction = eFunction.Attribute;
				SetIllustratedBG ();
				OpenOtherTab ();
				FunctionButtonGroup.SetActive (Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID));
				SetWarriorAttributeInfo ();
		}

		/// <summary>
		/// Returns without changes when the beauty has no NpcData. The get-method line shows only
		/// for unowned beauties, and the current and next title texts differ by ownership.
		/// </summary>
		void SetWarriorAttributeInfo ()
		{
				if (!Singleton<Data>.Inst.npcData.ContainsKey (currentNpcID)) {
						return;
				}
				NpcData npcData = Singleton<Data>.Inst.npcData [currentNpcID];
				BeautySaveData data = Singleton<Inn>.Inst.GetBeautyData (currentNpcID);
				label_NpcName.text = Function.GetNpcName(npcData.Id, false);
				lable_NpcDescription.text = Text.Get(npcData.girlDescription);
				label_NpcGetMethod.gameObject.SetActive(!Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID));
				label_NpcGetMethod.text = string.Format(Text.Get(51371), Function.GetNpcName(npcData.Id, false));
				SetFeel(data, npcData);
				SetCharm (data, npcData);

				if (Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID)) {
						label_CurrentTitle.text = Text.Get (402);
						label_NextTitle.text = Text.Get (403);
				} else {
						label_CurrentTitle.text = Text.Get (404);
						label_NextTitle.text = Text.Get (405);
				}
		}

		/// <summary>
		/// Current effect uses grow data at Star and next effect uses Star+1. The slider is Feel
		/// over GetStarExp(Star): Feel 30 with 120 needed gives 0.25. Full feel empties the slider;
		/// a zero requirement leaves the label and slider unchanged.
		/// </summary>
		void SetFeel (BeautySaveData beautyData, NpcData npcData)
		{
				label_CurrentStar.text = beautyData.Star.ToString () + " / " + (byte)20;
				NpcGrowData preData, curData;
				if (FightFormula.GetNpcGrowData (npcData.Id, beautyData.Star, out preData)) {
						label_CurrentStarEffect.text =
							Singleton<Inn>.Inst.GetBeautyEffectStr (beautyData.NpcId, preData);
				} else {
						label_CurrentStarEffect.text = string.Empty;
				}
				if (Singleton<Inn>.Inst.IsBeautyFeelFull (currentNpcID)) {
						label_CurrentStarExp.text = string.Format (Text.Get (50463), beautyData.Feel);
						slider_Star.value = 0.0f;
				} else if (Singleton<Inn>.Inst.GetStarExp (beautyData.Star) != 0) {
						label_CurrentStarExp.text = beautyData.Feel.ToString () + " / " + Singleton<Inn>.Inst.GetStarExp (beautyData.Star).ToString ();
						slider_Star.value = (float)beautyData.Feel / Singleton<Inn>.Inst.GetStarExp (beautyData.Star);
				}

				// Past star 20 the next-star label switches to a fixed text.
				if (beautyData.Star + 1 > 20) {
						label_NextStar.text = Text.Get (406);
				} else {
						label_NextStar.text = (beautyData.Star + 1).ToString () + " / " + (byte)20;
				}
				if (FightFormula.GetNpcGrowData (npcData.Id, (byte)(beautyData.Star + 1), out curData)) {
						label_NextStarEffect.text =
							Singleton<Inn>.Inst.GetBeautyEffectStr (beautyData.NpcId, curData);
				} else {
						label_NextStarEffect.text = string.Empty;
				}
		}

		/// <summary>
		/// Charm tops out at 7 stars. Unowned beauties show their current level and skill on the
		/// "next" side too. Owned beauties show CharmStar+1 and its skill until 7, then a fixed
		/// text and an empty effect.
		/// </summary>
		void SetCharm (BeautySaveData beautyData, NpcData npcData)
		{
				CharmCurrentGroup.SetActive (Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID));
				label_CurrentCharm.text = beautyData.CharmStar.ToString () + " / " + (byte)7 + Singleton<Inn>.Inst.GetCharmText (beautyData.CharmStar);
				ushort preSkillId = Singleton<Inn>.Inst.GetBeautySkillId (beautyData.NpcId, beautyData.CharmStar);
				label_CurrentCharmEffect.text = Singleton<Inn>.Inst.GetBeautySkillStr (preSkillId);
				if (Singleton<Inn>.Inst.IsBeautyCharmFull (currentNpcID)) {
						label_CurrentCharmExp.text = string.Format (Text.Get (50463), beautyData.Charm);
						slider_Charm.value = 0.0f;
				} else if (Singleton<Inn>.Inst.GetCharmExp (beautyData.CharmStar) != 0) {
						label_CurrentCharmExp.text = beautyData.Charm.ToString () + " / " + Singleton<Inn>.Inst.GetCharmExp (beautyData.CharmStar).ToString ();
						slider_Charm.value = (float)beautyData.Charm / Singleton<Inn>.Inst.GetCharmExp (beautyData.CharmStar);
				}

				if (Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID)) {
						if (beautyData.CharmStar + 1 > 7) {
								label_NextCharm.text = Text.Get (407);
						} else {
								label_NextCharm.text = (beautyData.CharmStar + 1).ToString () + "/ " + (byte)7 + Singleton<Inn>.Inst.GetCharmText ((byte)(beautyData.CharmStar + 1));
						}
				} else {
						label_NextCharm.text = beautyData.CharmStar.ToString () + " / " + (byte)7 + Singleton<Inn>.Inst.GetCharmText (beautyData.CharmStar);
				}

				if (Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID)) {
						if (beautyData.CharmStar + 1 > 7) {
								label_NextCharmEffect.text = string.Empty;
						} else {
								ushort preSkillId2 = Singleton<Inn>.Inst.GetBeautySkillId (beautyData.NpcId, (byte)(beautyData.CharmStar + 1));
								label_NextCharmEffect.text = Singleton<Inn>.Inst.GetBeautySkillStr (preSkillId2);
						}
				} else {
						label_NextCharmEffect.text = Singleton<Inn>.Inst.GetBeautySkillStr (preSkillId);
				}
		}

		//Talk

		void SetTalkInfo ()
		{
				// Shows free talks left. The option list is hidden only while free talks remain
				// with a running cooldown and no VIP; once free talks are used up it shows again
				// for paid talks.
				label_TalkNum.text = Text.Get (444) + (Singleton<Inn>.Inst.dailyTalk_Max - talkNum).ToString () + " / " + Singleton<Inn>.Inst.dailyTalk_Max.ToString ();
				label_TalkCDTitle.text = Text.Get (50378);

				if (Singleton<Inn>.Inst.HaveTalkVip()) {
						talkController.gameObject.SetActive (true);
						label_TalkCDTitle.gameObject.SetActive (false);
				} else if (Singleton<Inn>.Inst.dailyTalk_Max - talkNum > 0 && talkCdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0) {
						talkController.gameObject.SetActive (false);
						label_TalkCDTitle.gameObject.SetActive (true);
				} else {
						talkController.gameObject.SetActive (true);
						label_TalkCDTitle.gameObject.SetActive (false);
				}
		}

		public void SetKissNum ()
		{
				label_KissNum.text = Text.Get (50396) + Singleton<Inn>.Inst.kissNum.ToString ();
		}

		/// <summary>
		/// Copies the Mall's counts and prices for the beauty actions. FreeBeautyTalk fills the
		/// static talk fields and refreshes the red dot. The gift cases redraw the gift list from
		/// its first item.
		/// </summary>
		public void SetUiSell (EUISell consumerId)
		{
				switch (consumerId) {
				case EUISell.FreeBeautyTalk:
						if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey (EUISell.FreeBeautyTalk))
								return;
						talkNum = Singleton<Mall>.Inst.uiConsumer [EUISell.FreeBeautyTalk].count;
						talkCdTime = Singleton<Mall>.Inst.uiConsumer [EUISell.FreeBeautyTalk].coolDownTime;
						SetTalkInfo ();
						Singleton<Role>.Inst.UpdateRedDot (EUIFunction.Inn);
						break;
				case EUISell.BeautyTalk:
						talkPrice = Singleton<Mall>.Inst.uiConsumer [EUISell.BeautyTalk].nextPrice;
						SetTalkInfo ();
						break;
				case EUISell.BeautySendGift:
						if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey (EUISell.BeautySendGift))
								return;
						giftPrice = Singleton<Mall>.Inst.uiConsumer [EUISell.BeautySendGift].nextPrice;
						buyGiftNum = Singleton<Mall>.Inst.uiConsumer [EUISell.BeautySendGift].count;
						giftController.UpdateTo (0, 0);
						break;
				case EUISell.BeautySendGift1:
						if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey (EUISell.BeautySendGift1))
								return;
						giftPrice1 = Singleton<Mall>.Inst.uiConsumer [EUISell.BeautySendGift1].nextPrice;
						giftController.UpdateTo (0, 0);
						break;
				case EUISell.BeautySendGift2:
						if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey (EUISell.BeautySendGift2))
								return;
						giftPrice2 = Singleton<Mall>.Inst.uiConsumer [EUISell.BeautySendGift2].nextPrice;
						giftController.UpdateTo (0, 0);
						break;
				}
		}
		
		void talkController_OnInit (GameObject[,] items)
		{
				talkItem = new TalkItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								talkItem [i, j] = new TalkItem ();
								talkItem [i, j].Button = items [i, j].transform.FindChild ("Button").GetComponent<UIButton> ();
								talkItem [i, j].Label = items [i, j].transform.FindChild ("Label").GetComponent<UILabel> ();
						}
				}

		}

		/// <summary>
		/// Returns false when the option id has no talk data. The button's buttonInfo gets the data
		/// index.
		/// </summary>
		bool talkController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				if (dataIndex < 0 || dataIndex >= talkId.Length) {
						return false;
				}
				var talkOptionId = talkId[dataIndex];
				BeautyTalkData data;
				if (!Singleton<Inn>.Inst.TryBeautyTalkData (talkOptionId, out data)) {
						return false;
				}
				talkItem [lineIndex, itemIndex].Label.text = Text.Get (data.StrNo);
				talkItem [lineIndex, itemIndex].Button.buttonInfo = dataIndex;

				return true;
		}

		//Gift
		void GiftController_OnInit (GameObject[,] items)
		{
				// Each gift cell caches its name, icon, currency icon, price, feel gain, kiss
				// gain, buy count and highlight widgets.
				giftItem = new GiftItem[items.GetLength (0), items.GetLength (1)];
				for (int i = 0; i < items.GetLength(0); ++i) {
						for (int j = 0; j < items.GetLength(1); ++j) {
								giftItem [i, j] = new GiftItem ();
								giftItem [i, j].EventTrigger = items [i, j].transform.FindChild ("Sprite_GiftBG").GetComponent<UIEventTrigger> ();
								giftItem [i, j].Label_GiftName = items [i, j].transform.FindChild ("Label_GiftName").GetComponent<UILabel> ();
								giftItem [i, j].Sprite_Gift = items [i, j].transform.FindChild ("Sprite_Gift").GetComponent<UISprite> ();
								giftItem [i, j].Sprite_Money = items [i, j].transform.FindChild ("Sprite_Money").GetComponent<UISprite> ();
								giftItem [i, j].Label_Price = items [i, j].transform.FindChild ("Label_Price").GetComponent<UILabel> ();
								giftItem [i, j].Label_FeelUp = items [i, j].transform.FindChild ("Label_FeelUp").GetComponent<UILabel> ();
								giftItem [i, j].Label_GetKiss = items [i, j].transform.FindChild ("Label_GetKiss").GetComponent<UILabel> ();
								giftItem [i, j].Label_GiftBuyNum = items [i, j].transform.FindChild ("Label_GiftBuyNum").GetComponent<UILabel> ();
								giftItem [i, j].Sprite_Light = items [i, j].transform.FindChild ("Sprite_Light").GetComponent<UISprite> ();
						}
				}
		}

		/// <summary>
		/// Highlighted gift 0 to 2. It is reset to 0 when the gift page opens and set by
		/// SendGift_OnClcik.
		/// </summary>
		int pressGiftIndex;

		/// <summary>
		/// Exactly three fixed gifts. Gift 0 uses the "Main_money01" currency sprite and shows
		/// today's remaining purchases. Gifts 1 and 2 use "Main_money02" and clear the count line.
		/// </summary>
		bool GiftController_OnUpdate (int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
		{
				if (dataIndex < 0 || dataIndex >= 3) {
						return false;
				}
				switch (dataIndex) {
				case 0:
						giftItem [lineIndex, itemIndex].Label_GiftName.text = Text.Get (448);
						giftItem [lineIndex, itemIndex].Sprite_Gift.spriteName = "06009";
						giftItem [lineIndex, itemIndex].Sprite_Money.spriteName = "Main_money01";
                        giftItem[lineIndex, itemIndex].Sprite_Money.SetDimensions(30, 30);
						giftItem [lineIndex, itemIndex].Label_Price.text = giftPrice.ToString ();
						giftItem [lineIndex, itemIndex].Label_FeelUp.text = Text.Get (50423) + "[FF0000]5[-]";
						giftItem [lineIndex, itemIndex].Label_GetKiss.text = Text.Get (50393) + "[FF0000]3[-]";
						giftItem [lineIndex, itemIndex].Label_GiftBuyNum.text = Text.Get (50395) + (Singleton<Inn>.Inst.dailyGift_Max - buyGiftNum) + " / " + Singleton<Inn>.Inst.dailyGift_Max;
						break;
				case 1:
						giftItem [lineIndex, itemIndex].Label_GiftName.text = Text.Get (449);
						giftItem [lineIndex, itemIndex].Sprite_Gift.spriteName = "06010";
						giftItem [lineIndex, itemIndex].Sprite_Money.spriteName = "Main_money02";
						giftItem [lineIndex, itemIndex].Label_Price.text = giftPrice1.ToString ();
						giftItem [lineIndex, itemIndex].Label_FeelUp.text = Text.Get (50423) + "[FF0000]10[-]";
						giftItem [lineIndex, itemIndex].Label_GetKiss.text = Text.Get (50394) + "[FF0000]5[-]";
						giftItem [lineIndex, itemIndex].Label_GiftBuyNum.text = string.Empty;
						break;
				case 2:
						giftItem [lineIndex, itemIndex].Label_GiftName.text = Text.Get (450);
						giftItem [lineIndex, itemIndex].Sprite_Gift.spriteName = "06011";
						giftItem [lineIndex, itemIndex].Sprite_Money.spriteName = "Main_money02";
						giftItem [lineIndex, itemIndex].Label_Price.text = giftPrice2.ToString ();
						giftItem [lineIndex, itemIndex].Label_FeelUp.text = Text.Get (50423) + "[FF0000]20[-]";
						giftItem [lineIndex, itemIndex].Label_GetKiss.text = Text.Get (50394) + "[FF0000]8[-]";
						giftItem [lineIndex, itemIndex].Label_GiftBuyNum.text = string.Empty;
						break;
				}
				giftItem [lineIndex, itemIndex].Sprite_Light.gameObject.SetActive (dataIndex == pressGiftIndex);
				giftItem [lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
				return true;
		}
		#endregion

		#region 操作逻辑
		#region Inn

		public void Close_OnClick ()
		{
        UIs.CloseUI<UIInn> ();
    }

		/// <summary>
		/// triggerInfo holds the eTab value stored in OnLoadComplete.
		/// </summary>
		public void Tab_OnClick ()
		{
				currentTab = (eTab)UIEventTrigger.current.triggerInfo;
				OpenCurrenTab ();
				UpdateUI ();
		}

		/// <summary>
		/// (byte)eFunction.Attribute is 0, so the line below shows or hides tabButton[0], the Inn
		/// tab button, depending on Inn.IsInnOpen(). The loop then colors the chosen tab and shows
		/// only its content.
		/// </summary>
		void OpenCurrenTab ()
		{
				tabButton [(byte)eFunction.Attribute].gameObject.SetActive (Singleton<Inn>.Inst.IsInnOpen ());
				for (eTab i = eTab.Inn; i <= eTab.Illustrated; i++) {
						if (currentTab == i) {
								tabButtonSprite [(byte)i].color = Consts.Unity_Color_TagChoose;
								tabButtonLabel [(byte)i].color = Consts.Unity_Color_TextChoose;
								tab [(byte)i].SetActive (true);
								continue;
						}
						tabButtonSprite [(byte)i].color = Consts.Unity_Color_TagNotChoose;
						tabButtonLabel [(byte)i].color = Consts.Unity_Color_TextNotChoose;
						tab [(byte)i].SetActive (false);
				}
		}

		/// <summary>
		/// Title steps 0, 1 and 2 need inn levels 2, 5 and 8. Below the level, an information box
		/// with no callback opens; otherwise a confirm box leads to BuyTitleLevlResult.
		/// </summary>
		public void BuyTitle_OnClick ()
		{
				switch (Singleton<Inn>.Inst.playerInn.TitleLevel) {
				case 0:
						if (Singleton<Inn>.Inst.playerInn.Level < 2) {
								UIs.OpenUI<UICheckBox> (Text.Get (51335), Text.Get (51332), Text.Get (801));
								return;
						}
						OpenBuyCheck (Text.Get (51335), Text.Get (51305), BuyTitleLevlResult);
						break;
				case 1:
						if (Singleton<Inn>.Inst.playerInn.Level < 5) {
								UIs.OpenUI<UICheckBox> (Text.Get (51335), Text.Get (51333), Text.Get (801));
								return;
						}
						OpenBuyCheck (Text.Get (51335), Text.Get (51306), BuyTitleLevlResult);
						break;
				case 2:
						if (Singleton<Inn>.Inst.playerInn.Level < 8) {
								UIs.OpenUI<UICheckBox> (Text.Get (51335), Text.Get (51334), Text.Get (801));
								return;
						}
						OpenBuyCheck (Text.Get (51335), Text.Get (51307), BuyTitleLevlResult);
						break;
				}
		}

		/// <summary>
		/// The customer branch takes the pressed cell's Sprite_Comstom tweens from the trigger's
		/// parent, because the trigger sits on the sibling "Button_BG". It records the server Index
		/// and opens the customer's function. The friend branch records the roleId and sends a
		/// visit. Both redraw the list so the light moves.
		/// </summary>
		public void Costom_Onclick ()
		{
				int dataIndex = (int)UIEventTrigger.current.triggerInfo;
				if (currentLsit == eInnList.Custom) {
						if (customGoAway) {
								return;
						}
						customTweenAlpha = UIEventTrigger.current.transform.parent.FindChild ("Sprite_Comstom").GetComponent<TweenAlpha> ();
						customTweenScale = UIEventTrigger.current.transform.parent.FindChild ("Sprite_Comstom").GetComponent<TweenScale> ();
						pressSeverCustomIndex = Singleton<Inn>.Inst.innCostomList [dataIndex].Index;
						CloseAllInnWindow ();
						OpenCostomFunction ();
				} else {
						pressFriendId = Singleton<Inn>.Inst.innFriendList [dataIndex].roleId;
						SendVisitFriend ();
				}
				customController.Refresh ();
		}

		/// <summary>
		/// Reads UIEventTrigger.current again, so it must run inside the same click as
		/// Costom_Onclick, its only caller. The wine and money kinds also ask the Mall for the
		/// prices their windows need.
		/// </summary>
		void OpenCostomFunction ()
		{
				int dataIndex = (int)UIEventTrigger.current.triggerInfo;
				InnComstomData data = Singleton<Inn>.Inst.innCostomList [dataIndex];
				SetAllInnInfo ();
				switch (data.CostomKind) {
				case EInnCostom.Eat:
						EatWindow.SetActive (true);
						EatTweenAlpha.ResetToBeginning ();
						EatTweenAlpha.PlayForward ();
						EatTweenPosition.ResetToBeginning ();
						EatTweenPosition.PlayForward ();
						playGiveFood = false;
						for (int i = 0; i < Food_MAX; i++) {
								foodSpriteTweenScale [i].gameObject.SetActive (false);
						}
						HotSpringGroup.SetActive (false);
						break;
				case EInnCostom.Wine:
						WineWindow.SetActive (true);
						WineTweenAlpha.ResetToBeginning ();
						WineTweenAlpha.PlayForward ();
						WineTweenPosition.ResetToBeginning ();
						WineTweenPosition.PlayForward ();
    				Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]{EUISell.InnWineIntermediate,
					    EUISell.InnWineHigh}, null);
            HotSpringGroup.SetActive (false);
						break;
				case EInnCostom.HotSpring:
						HotSpringGroup.SetActive (true);
						SendUseHotSpring ();
						break;
				case EInnCostom.Money:
						Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]{EUISell.InnGerMoneyAgain}, null);
						SendCustomMoney ();
						HotSpringGroup.SetActive (false);
						break;
				case EInnCostom.FamousStateOne:
				case EInnCostom.FamousStateTwo:
				case EInnCostom.FamousStateThree:
						SendCustomFamous ();
						break;
				}
		}

		/// <summary>
		/// Sends the request for a customer through SendGetCostom, which may turn it into a
		/// purchase confirm.
		/// </summary>
		public void GetComstom_OnClick ()
		{
				CloseAllInnWindow ();
				HotSpringGroup.SetActive (true);
				SendGetCostom ();
		}

		/// <summary>
		/// Also stops the hot spring effect, so switching windows never leaves effect 5109 on a
		/// button.
		/// </summary>
		public void CloseAllInnWindow ()
		{
				InnInfoWindow.SetActive (false);
				WineWindow.SetActive (false);
				EatWindow.SetActive (false);
				MoneyWindow.SetActive (false);
				DrawMoneyWindow.SetActive (false);
				EquipBeautyWindow.SetActive (false);
				FriendComeWindow.SetActive (false);
				StopHotSpringEffect ();
		}

		/// <summary>
		/// Toggles between the own inn and the friend list. Entering the friend list rebuilds
		/// innFriendList from Social friends of level 32 or above. Both ways close sub-windows,
		/// redraw and scroll the list to the top.
		/// </summary>
		public void VisitFriend_OnClick ()
		{
				if (currentLsit == eInnList.Custom) {
						currentLsit = eInnList.Friend;
						Singleton<Inn>.Inst.innFriendList.Clear ();
						foreach (var friendData in Singleton<Social>.Inst.friends.Values) {
								if (friendData.level >= 32) {
										Singleton<Inn>.Inst.innFriendList.Add (friendData);
								}
						}
				} else {
						currentLsit = eInnList.Custom;
				}
				CloseAllInnWindow ();
				SetAllInnInfo ();
				customController.UpdateTo (0, 0);
		}

		/// <summary>
		/// Needs at least one customer; the confirm box then leads to BuyDelegateResult.
		/// </summary>
		public void Delegate_OnClick ()
		{
				if (Singleton<Inn>.Inst.innCostomList.Count <= 0) {
						return;
				}
				CloseAllInnWindow ();
				HotSpringGroup.SetActive (true);
				OpenBuyCheck (Text.Get (50810), Text.Get (50824), BuyDelegateResult);
		}

		/// <summary>
		/// dataIdx is the 1-based spring number. In the own inn, a number above HotSpringCount with
		/// purchases left means the plus button and opens a buy confirm. Existing springs are
		/// cleaned once their time has passed, otherwise a cooldown reset is offered with the
		/// number as parameter. In a friend's inn only running springs react.
		/// </summary>
		public void HotSpring_OnClick ()
		{
				int dataIdx = (int)UIEventTrigger.current.triggerInfo;
				if (currentLsit == eInnList.Custom) {
						if (dataIdx > Singleton<Inn>.Inst.playerInn.HotSpringCount &&
						    Singleton<Inn>.Inst.playerInn.CostHotSpringCount < CanBuyHotSpringMax) {
								OpenBuyCheck (string.Empty, Text.Get (51304), BuyHotSpringResult);
						} else {
								if (!Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey ((byte)dataIdx)) {
										return;
								}
								if (Singleton<Inn>.Inst.playerInn.HotSpring [(byte)dataIdx].Subtract (Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0) {
										PlayHotSpringEffect (dataIdx);
										SendCleanHotSpring ((byte)dataIdx);
								} else {
										OpenBuyCheck (Text.Get (51358), Text.Get (51359), BuyHotSpringCDResult, (uint)dataIdx);
								}
						}
				} else {
						if (!Singleton<Inn>.Inst.friendInn.HotSpring.ContainsKey ((byte)dataIdx) ||
						    Singleton<Inn>.Inst.friendInn.HotSpring [(byte)dataIdx].Subtract (Singleton<Role>.Inst.serverDateTime).TotalSeconds <= 0) {
								return;
						} else {
								SendCleanFriendHotSpring ((byte)dataIdx);
						}
				}
		}

		/// <summary>
		/// Stops any earlier effect first, so at most one button carries effect 5109, then plays it
		/// on the zero-based button idx - 1.
		/// </summary>
		void PlayHotSpringEffect (int idx)
		{
				StopHotSpringEffect ();
				hotSpringIdx = idx - 1;
				Effect.Play (5109, false, 5, HotSpringButton [hotSpringIdx].transform, Vector3.zero, Vector3.zero);
		}

		void StopHotSpringEffect ()
		{
				if (hotSpringIdx != -1) {
						Effect.Stop (5109, HotSpringButton [hotSpringIdx].transform);
				}
				hotSpringIdx = -1;
		}

		/// <summary>
		/// The trigger's zero-based position is sent as the wine kind; SendCustomWine decides
		/// between sending and buying.
		/// </summary>
		public void Wine_OnClcik ()
		{
				int kind = (int)UIEventTrigger.current.triggerInfo;
				SendCustomWine ((byte)kind);
		}

		/// <summary>
		/// The eat requests send kind 1 or kind 2 as the second packet field.
		/// </summary>
		public void EatNormal_OnClick ()
		{
				SendCustomEat (1);
		}

		public void EatTotal_OnClick ()
		{
				SendCustomEat (2);
		}

		public void DrawMoney_OnClick ()
		{
				SendCustomMoney ();
		}

		/// <summary>
		/// Replaces the draw window with the coin result window and redraws, which lays out the
		/// coins from the current coinFront.
		/// </summary>
		public void DrawMoneyFinish ()
		{
				DrawMoneyWindow.SetActive (false);
				MoneyWindow.SetActive (true);
				SetAllInnInfo ();
		}

		public void GetMoney_OnClick ()
		{
				SendGetMoney ();
				MoneyWindow.SetActive (false);
				HotSpringGroup.SetActive (true);
		}

		/// <summary>
		/// No redraw is offered once every coin shows its front.
		/// </summary>
		public void AgainMoney_OnClick ()
		{
				if (Singleton<Inn>.Inst.coinFront >= Coin_Max)
						return;
				OpenBuyCheck (Text.Get (50815), Text.Get (51341), BuyDrawCoinAgain);
		}

		/// <summary>
		/// Lists owned beauties whose skill at their current CharmStar has an inn attribute. With
		/// none, placeholder mode starts, and beautyIdList[0] is added so the carousel has one
		/// cell. With no beauties at all it shows a message and returns without opening the window.
		/// Slot 0 is preselected when Inn allows equipping.
		/// </summary>
		public void Beauty_OnClick ()
		{
				canEquipBeauty.Clear ();
				for (int i = 0; i < beautyIdList.Count; i++) {
						var beautyId = beautyIdList [i];
						if (!Singleton<Inn>.Inst.IsHaveBeauty (beautyId)) {
								continue;
						}
						var beautyData = Singleton<Inn>.Inst.GetBeautyData (beautyId);
						ushort skillId = Singleton<Inn>.Inst.GetBeautySkillId (beautyData.NpcId, beautyData.CharmStar);
						SkillData skillData;
						if (!Singleton<Data>.Inst.skillData.TryGetValue (skillId, out skillData)) {
								continue;
						}
						if (CanEquiptBeauty (skillData)) {
								canEquipBeauty.Add (beautyId);
						}
				}
				if (canEquipBeauty.Count <= 0) {
						noBeautyCanEquip = true;
						label_BeautyName.text = Text.Get (51354);
						label_BeautySkillEffect.text = string.Empty;
						label_BeautyEquipButton.text = Text.Get (51355);
						if (beautyIdList.Count <= 0) {
								UIs.AddCenterMessage (Text.Get (51342));
								return;
						} else {
								canEquipBeauty.Add (beautyIdList [0]);
						}
				} else {
						noBeautyCanEquip = false;
						label_BeautyEquipButton.text = Text.Get (51353);
				}

				if (Singleton<Inn>.Inst.IsCanEquipBeauty () && canEquipBeauty.Count > 0) {
						pressBeautySlotIdx = 0;
				} else {
						pressBeautySlotIdx = -1;
				}

				equipBeautyController.UpdateTo (0, 0);
				beautySlotController.UpdateTo (0, 0);
				CloseAllInnWindow ();
				HotSpringGroup.SetActive (true);
				EquipBeautyWindow.SetActive (true);
		}

		/// <summary>
		/// Checks only attributeAdd entries 0 to 2, so the skill data must have at least three
		/// entries. Returns true on the first of the twelve inn attribute kinds found.
		/// </summary>
		bool CanEquiptBeauty (SkillData skillData)
		{
				bool result = false;
				for (int i = 0; i < 3; i++) {
						if (skillData.attributeAdd [i].kind == EAttribute.HotSpringCDDec ||
						    skillData.attributeAdd [i].kind == EAttribute.HotSpringGetAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.WineGetAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.WineKindAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.WineRareAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.FamousAwardAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.FamousGetAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.MoneyGetAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.MoneyWinAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.EatGetAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.EatKindAdd ||
						    skillData.attributeAdd [i].kind == EAttribute.EatRareAdd) {
								result = true;
								break;
						}
				}
				return result;
		}

		public void EquipBeautyWindowClose_OnClick ()
		{
				EquipBeautyWindow.SetActive (false);
		}

		/// <summary>
		/// In placeholder mode the button switches to the Illustrated tab. Otherwise it unequips
		/// the centered beauty if equipped and equips it if not.
		/// </summary>
		public void EquipBeauty_OnClick ()
		{
				if (noBeautyCanEquip) {
						currentTab = eTab.Illustrated;
						OpenCurrenTab ();
						UpdateUI ();
				} else {
						if (Singleton<Inn>.Inst.IsEquipBeauty (centerEquipBeautyId)) {
								SendUnEquitBeauty (centerEquipBeautyId);
						} else {
								SendEquitBeauty (centerEquipBeautyId);
						}
				}
		}

		/// <summary>
		/// Selects the slot for the next equip and redraws so the light moves.
		/// </summary>
		public void BeautySlot_OnClick ()
		{
				pressBeautySlotIdx = (int)UIEventTrigger.current.triggerInfo;
				beautySlotController.Refresh ();
		}

		/// <summary>
		/// The info window is not available while a friend's inn is shown.
		/// </summary>
		public void InnInfoWindoOpen_OnClick ()
		{
				if (currentLsit == eInnList.Friend) {
						return;
				}
				SetMyInnData ();
				InnInfoWindow.SetActive (true);
		}

		public void InnInfoWindowClose_OnClick ()
		{
				InnInfoWindow.SetActive (false);
		}

		/// <summary>
		/// Sends the visit-history request and shows the window at once, drawn from the current
		/// myInnFriedCome.
		/// </summary>
		public void FriendComeWindowOpen_OnClick ()
		{
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.CallBack, true);
				FriendComeWindow.SetActive (true);
				friendComeController.UpdateTo (0, 0);
		}

		/// <summary>
		/// Closing the window marks the visits as seen and recomputes the inn red dot.
		/// </summary>
		public void FriendComeWindowClose_OnClick ()
		{
				Singleton<Inn>.Inst.haveNewFriendCome = false;
				Singleton<Role>.Inst.UpdateRedDot (EUIFunction.Inn);
				FriendComeWindow.SetActive (false);
		}

		#endregion

		#region CheckBox
		#region CheckBox Operate

		/// <summary>
		/// All three overloads open a UICheckBox with button captions from text ids 801 and 802.
		/// The second passes a parameter back to the callback, and the third passes a null
		/// parameter plus a hint string.
		/// </summary>
		void OpenBuyCheck (string title, string content, UICheckBox.CheckCallback callBack)
		{
				UIs.OpenUI<UICheckBox> (title, content, Text.Get (801), string.Empty, Text.Get (802), callBack);
		}

		void OpenBuyCheck (string title, string content, UICheckBox.CheckCallback callBack, object pameter)
		{
				UIs.OpenUI<UICheckBox> (title, content, Text.Get (801), string.Empty, Text.Get (802), callBack, pameter);
		}

		void OpenHintBuyCheck (string title, string content, string hint, UICheckBox.CheckCallback callBack)
		{
				UIs.OpenUI<UICheckBox> (title, content, Text.Get (801), string.Empty, Text.Get (802), callBack, null, hint);
		}

		#endregion

		#region CheckBox CallBack

		/// <summary>
		/// Each confirm callback closes the box first and acts only on OK. This one buys an extra
		/// customer draw.
		/// </summary>
		void BuyCustomResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnGetCustom, null, BuyCustomCallBack, null, true);
		}

		void BuyCustomCallBack (bool success, EUISell id)
		{
				if (!success) {
						UIs.AddCenterMessage (Text.Get (51338));
				}
		}

		/// <summary>
		/// param was boxed from a uint in HotSpring_OnClick, and unboxing with (uint) needs exactly
		/// that type.
		/// </summary>
		void BuyHotSpringCDResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK)
						return;
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.HotSpringResetCD, new UIConsumerParams ((uint)param, 0),
						BuyHotSpringCDCallBack, null, true);
		}

		/// <summary>
		/// Only a successful reset redraws the info panel; a failure leaves the screen unchanged.
		/// </summary>
		void BuyHotSpringCDCallBack (bool success, EUISell id)
		{
				if (!success) {
						return;
				} else if (id == EUISell.HotSpringResetCD) {
						SetInnInfo ();
				}
		}

		/// <summary>
		/// The sell id is picked from TitleLevel at the time of confirmation, matching the step
		/// BuyTitle_OnClick checked.
		/// </summary>
		void BuyTitleLevlResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				switch (Singleton<Inn>.Inst.playerInn.TitleLevel) {
				case 0:
						Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnTitleLv1, null, null, null, true);
						break;
				case 1:
						Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnTitleLv2, null, null, null, true);
						break;
				case 2:
						Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnTitleLv3, null, null, null, true);
						break;
				}
		}

		/// <summary>
		/// Both wine purchases send the pressed customer's server Index with the purchase.
		/// </summary>
		void BuyWineIntermediateResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnWineIntermediate, new UIConsumerParams (pressSeverCustomIndex, 0),
						BuyWineFinish, null, true);
		}

		/// <summary>
		/// On a successful purchase the wine window closes and the hot spring row returns.
		/// </summary>
		void BuyWineFinish (bool success, EUISell id)
		{
				if (success) {
						if (id == EUISell.InnWineIntermediate || id == EUISell.InnWineHigh) {
								WineWindow.SetActive (false);
								HotSpringGroup.SetActive (true);
						}
				}
		}

		void BuyWineHighResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnWineHigh, new UIConsumerParams (pressSeverCustomIndex, 0),
						BuyWineFinish, null, true);
		}

		void BuyHotSpringResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.BuyHotSpring, null, BuyHotSpringFinish, null, true);
		}

		/// <summary>
		/// Counts the purchase locally on success so SetHotSpring's limit of 4 applies at once,
		/// then redraws whether or not it succeeded.
		/// </summary>
		void BuyHotSpringFinish (bool success, EUISell id)
		{
				if (success && id == EUISell.BuyHotSpring) {
						Singleton<Inn>.Inst.playerInn.CostHotSpringCount++;
				}
				SetHotSpring ();
		}
		
		/// <summary>
		/// Checks cash against the InnVip price before sending. isDelegateOpen is set before the
		/// request and cleared again by BuyDelegateFinish if it fails.
		/// </summary>
		void BuyDelegateResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				if (!Singleton<Role>.Inst.CheckPrice (ECurrency.Cash, Singleton<Mall>.Inst.uiConsumer [EUISell.InnVip].nextPrice, true)) {
						return;
				}
				Singleton<Inn>.Inst.isDelegateOpen = true;
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnVip, null, BuyDelegateFinish, null, true);
		}

		void BuyDelegateFinish (bool success, EUISell id)
		{
				if (!success && id == EUISell.InnVip) {
						Singleton<Inn>.Inst.isDelegateOpen = false;
				}
		}

		/// <summary>
		/// Buys another coin draw with the InnGerMoneyAgain sell id queried in OpenCostomFunction.
		/// </summary>
		void BuyDrawCoinAgain (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result != UICheckBox.ECheckResult.OK) {
						return;
				}
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.InnGerMoneyAgain, null, null, null, true);
		}


		#endregion

		#endregion

		#region Illustrated

		/// <summary>
		/// Returns from a beauty's detail page to the grid, scrolled to the first line.
		/// </summary>
		public void Illustrated_OnClick ()
		{
				currentFunction = eFunction.Attribute;
				beautyItemController.UpdateTo (0, 0);
				OpenIllustrated ();
		}

		/// <summary>
		/// Ignores indexes past beautyIdList. Owned beauties play their hire voice. The detail page
		/// opens on this beauty and the carousel is moved to and centered on it.
		/// </summary>
		public void IllustratedNpc_OnClick ()
		{
				var dataIdx = (int)UIEventTrigger.current.triggerInfo;
				if (dataIdx >= beautyIdList.Count) {
						return;
				}
				currentNpcID = beautyIdList [dataIdx];
				if (Singleton<Inn>.Inst.IsHaveBeauty (currentNpcID)) {
						Function.PlayNpcHireAudio (currentNpcID);
				}
				OpenOtherTab ();
				SetWarriorAttributeInfo ();
				npcItemController.UpdateTo (0, dataIdx);
				npcOnChild.CenterOn (npcItemController.RootItem.transform);
		}

		/// <summary>
		/// Closes any open warrior info, clears the UI stack, reopens the inn, then opens warrior
		/// info with the beauty list and the current beauty.
		/// </summary>
		public void WarriorSource_OnClick ()
		{
				var ui = UIs.GetUI<UIWarriorInfo> ();
				if (ui) {
						ui.Close_OnClick();
				}
				UIs.ClearUIStack (string.Empty);
				UIs.OpenUI<UIInn> ();
				UIs.OpenUI<UIWarriorInfo> (beautyIdList, currentNpcID, UIWarriorInfo.EWhoUse.Beauty, true);
		}

		/// <summary>
		/// The talk page shows the talk state, draws options if needed and lists them. The gift
		/// page highlights gift 0 and shows the kiss count.
		/// </summary>
		public void IllustratedFunction_OnClick ()
		{
				currentFunction = (eFunction)UIEventTrigger.current.triggerInfo;
				OpenOtherTab ();
				switch (currentFunction) {
				case eFunction.Attribute:
						SetWarriorAttributeInfo ();
						break;
				case eFunction.Talk:
						SetTalkInfo ();
						GetTalkIdx();
						talkController.UpdateTo (0, 0);
						break;
				case eFunction.Gift:
						pressGiftIndex = 0;
						SetKissNum ();
						giftController.UpdateTo (0, 0);
						break;
				}
		}

		/// <summary>
		/// Draws four option ids from beautyTalkOptionId by rejection. The duplicate check covers
		/// the whole talkId array, including entries left from the previous draw, so those ids are
		/// skipped too. The loop ends only after four ids are accepted, so the option list must
		/// hold enough distinct ids.
		/// </summary>
		void GetTalkIdx()
		{
				if (haveTalk)
						return;
				Singleton<Inn>.Inst.InitBeautyTalk();
				var rd = new System.Random ();
				ushort idx;
				int i = 0;
				do {
						idx = (ushort)rd.Next(0, Singleton<Inn>.Inst.beautyTalkOptionId.Count);
						bool exist = false;
						for (byte j = 0; j < 4; j++) {
								if (talkId[j] == Singleton<Inn>.Inst.beautyTalkOptionId[idx]) {
										exist = true;
										break;
								}
						}
						if (!exist) {
								talkId[i] = Singleton<Inn>.Inst.beautyTalkOptionId[idx];
								i++;
						}
				} while (i < 4);
				haveTalk = true;
		}

		/// <summary>
		/// The grid and the detail page are exclusive. The page dots belong to the grid only.
		/// </summary>
		void OpenIllustrated ()
		{
				Illustrated.SetActive (true);
				pagePoint.gameObject.SetActive (true);
				Other.SetActive (false);
		}

		/// <summary>
		/// The talk countdown label takes the chosen color only while the talk page is active.
		/// </summary>
		void OpenOtherTab ()
		{
        Other.SetActive (true);
        Illustrated.SetActive (false);
				pagePoint.gameObject.SetActive (false);

				for (eFunction i = eFunction.Attribute; i <= eFunction.Gift; i++) {
						if (currentFunction == i) {
								functionTabButtonSprite [(byte)i].color = Consts.Unity_Color_TagChoose;
								functionTabButtonLabel [(byte)i].color = Consts.Unity_Color_TextChoose;
								functionTab [(byte)i].SetActive (true);
								continue;
						}
						functionTabButtonSprite [(byte)i].color = Consts.Unity_Color_TagNotChoose;
						functionTabButtonLabel [(byte)i].color = Consts.Unity_Color_TextNotChoose;
						functionTab [(byte)i].SetActive (false);
				}
				if (currentFunction == eFunction.Talk) {
						label_TalkCD.color = Consts.Unity_Color_TextChoose;
				} else {
						label_TalkCD.color = Consts.Unity_Color_TextNotChoose;
				}
		}

		/// <summary>
		/// The index comes from the carousel cell's trigger. Only owned beauties play the hire
		/// voice.
		/// </summary>
		public void Audio_OnClick ()
		{
				int idx = (int)UIEventTrigger.current.triggerInfo;
				ushort npcId = beautyIdList [idx];
				if (Singleton<Inn>.Inst.IsHaveBeauty (npcId)) {
						Function.PlayNpcHireAudio (npcId);
				}
		}

		/// <summary>
		/// Full feel blocks talking. With free talks left a free talk is sent without checking the
		/// cooldown here; otherwise a paid confirm shows talkPrice.
		/// </summary>
		public void Talk_OnClick ()
		{
				if (Singleton<Inn>.Inst.IsBeautyFeelFull (currentNpcID)) {
						UIs.AddCenterMessage (Text.Get (50414));
						return;
				}
				if (Singleton<Inn>.Inst.dailyTalk_Max - talkNum > 0) {
						SendFreeTalk ();
				} else {
						NpcData data;
						if (!Singleton<Data>.Inst.npcData.TryGetValue (currentNpcID, out data)) {
								return;
						}
						UIs.OpenWaitUI<UICheckBox> (Text.Get (50462), string.Format (Text.Get (446), talkPrice, Function.GetNpcName(data.Id, false)), Text.Get (801), string.Empty, Text.Get (802), new UICheckBox.CheckCallback (SelectTalkResult));
				}
		}

		/// <summary>
		/// Any result except Cancel goes on to the paid talk.
		/// </summary>
		void SelectTalkResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result == UICheckBox.ECheckResult.Cancel) {
						return;
				}
				SendTalk ();
		}

		/// <summary>
		/// Highlights the chosen gift. Gift 0 stops when the daily limit is used up. With full feel
		/// a different hint and text open, but the player can still confirm. The gift id is passed
		/// to the callback as a boxed int.
		/// </summary>
		public void SendGift_OnClcik ()
		{
				int giftID = (int)UIEventTrigger.current.triggerInfo;
				pressGiftIndex = giftID;
				giftController.Refresh ();
				string hint = string.Empty;
				string info = string.Empty;
				NpcData data;
				if (!Singleton<Data>.Inst.npcData.TryGetValue (currentNpcID, out data)) {
						return;
				}
				string giftName = string.Empty;
				string beautyName = Function.GetNpcName (data.Id, false);
				if (giftID == 0 && Singleton<Inn>.Inst.dailyGift_Max - buyGiftNum <= 0) {
						UIs.AddCenterMessage (Text.Get (946));
						return;
				}
				if (Singleton<Inn>.Inst.IsBeautyFeelFull (currentNpcID)) {
						hint = Text.Get (50419);
						info = Text.Get (50420);
				} else {
						hint = Text.Get (445);
						switch (giftID) {
						case 0:
								giftName = Text.Get (448);
								info = string.Format (Text.Get (50398), giftPrice, giftName, beautyName);
								break;
						case 1:
								giftName = Text.Get (449);
								info = string.Format (Text.Get (50397), giftPrice1, giftName, beautyName);
								break;
						case 2:
								giftName = Text.Get (450);
								info = string.Format (Text.Get (50397), giftPrice2, giftName, beautyName);
								break;
						}
				}
				UIs.OpenWaitUI<UICheckBox> (hint, info, Text.Get (801), string.Empty, Text.Get (802), new UICheckBox.CheckCallback (SelectSendGiftResult), giftID);

		}

		/// <summary>
		/// Unboxes the gift id passed by SendGift_OnClcik and sends it unless cancelled.
		/// </summary>
		void SelectSendGiftResult (UICheckBox.ECheckResult result, object param, bool extraCheck)
		{
				UIs.CloseUI<UICheckBox> ();
				if (result == UICheckBox.ECheckResult.Cancel) {
						return;
				}
				var giftId = (int)param;
				SendGift (giftId);
		}

		/// <summary>
		/// Needs at least one kiss and a beauty whose charm is not full. The count box lets the
		/// player choose from 0 to kissNum.
		/// </summary>
		public void KissUse_OnClick ()
		{
				if (Singleton<Inn>.Inst.kissNum <= 0) {
						UIs.AddCenterMessage (Text.Get (50416));
						return;
				} else if (Singleton<Inn>.Inst.IsBeautyCharmFull (currentNpcID)) {
						UIs.AddCenterMessage (Text.Get (50415));
						return;
				}
				UIs.OpenUI<UICountBox> (Text.Get (50413), Text.Get (801), string.Empty, Text.Get (50400), true, new RewardData (EReward.BeautyCharm, 0u, 0u), 0, (int)Singleton<Inn>.Inst.kissNum, new UICountBox.EndCallback (SelectUseKissResult));
		}

		/// <summary>
		/// Checks the count against kissNum again, since kisses may have changed while the box was
		/// open. It is sent as a ushort.
		/// </summary>
		void SelectUseKissResult (object data, int count)
		{
				if (count > Singleton<Inn>.Inst.kissNum) {
						UIs.AddCenterMessage (Text.Get (50416));
						return;
				}
				UIs.CloseUI<UICountBox> ();
				SendUseKiss (count);
		}
		#endregion

		#region Send Or CallBack

		/// <summary>
		/// Every send follows the same order: clear the shared buffer, add the fields in the order
		/// the command expects, then send. Leaving out the clear would carry over fields from an
		/// earlier packet.
		/// </summary>
		void SendVisitFriend ()
		{
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (pressFriendId);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.Visit, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Sends the friend's roleId and then the 1-based spring number.
		/// </summary>
		void SendCleanFriendHotSpring (byte index)
		{
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (pressFriendId);
				ClientSocket.sendPacket.Add (index);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.VisitHotSpring, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Picks the lowest free spring number among the owned springs: HotSpringCount 3 with keys
		/// 1 and 3 in use gives 2. With none free it shows a message and sends nothing.
		/// </summary>
		void SendUseHotSpring ()
		{
				int id = -1;
				for (int i = 0; i < Singleton<Inn>.Inst.playerInn.HotSpringCount; i++) {
						if (!Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey ((byte)(i + 1))) {
								id = i + 1;
								break;
						}
				}
				if (id < 0) {
						UIs.AddCenterMessage (Text.Get (50811));
						return;
				}
				PlayHotSpringEffect (id);
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (pressSeverCustomIndex);
				ClientSocket.sendPacket.Add ((byte)id);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.HotSpring, ClientSocket.sendPacket, true);
		}

		void SendCleanHotSpring (byte index)
		{
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (index);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.CleanHotSpring, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Kind 0 is sent without a stock check. Kinds 1 and 2 with no stock open a purchase
		/// confirm, and kind 3 with no stock shows one of two messages depending on WineKindAdd.
		/// Any other case sends and closes the window.
		/// </summary>
		void SendCustomWine (byte kind)
		{
				if (kind == 1 && Singleton<Inn>.Inst.playerInn.WineCount [kind - 1] <= 0) {
						OpenBuyCheck (string.Empty, Text.Get (51301), BuyWineIntermediateResult);
				} else if (kind == 2 && Singleton<Inn>.Inst.playerInn.WineCount [kind - 1] <= 0) {
						OpenBuyCheck (string.Empty, Text.Get (51302), BuyWineHighResult);
				} else if (kind == 3 && Singleton<Inn>.Inst.playerInn.WineCount [kind - 1] <= 0) {
						if (Singleton<Inn>.Inst.IsEquipBeautyHaveAttribute (EAttribute.WineKindAdd)) {
								UIs.AddCenterMessage (Text.Get (51367));
						} else {
								UIs.AddCenterMessage (Text.Get (51366));
						}
				} else {
						ClientSocket.sendPacket.Clear ();
						ClientSocket.sendPacket.Add (pressSeverCustomIndex);
						ClientSocket.sendPacket.Add (kind);
						ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.Wine, ClientSocket.sendPacket, true);
						WineWindow.SetActive (false);
						HotSpringGroup.SetActive (true);
				}
		}

	private void SendCustomFamous()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.pressSeverCustomIndex);
        ClientSocket.Send((byte)ECmd.Inn, (byte)NetInn.FamousCostom, ClientSocket.sendPacket, true);
	}

		/// <summary>
		/// Used both when a Money customer is opened and by DrawMoney_OnClick; each sends the
		/// pressed customer's Index.
		/// </summary>
		void SendCustomMoney ()
		{
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (pressSeverCustomIndex);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.Money, ClientSocket.sendPacket, true);
		}

		void SendGetMoney ()
		{
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.GetMoney, true);
		}

		/// <summary>
		/// Sets Inn.isDelayOpenReward before sending, and GiveFoodFinish later calls Inn's reward
		/// opening.
		/// </summary>
		void SendCustomEat (byte kind)
		{
        Singleton<Inn>.Inst.isDelayOpenReward = true;
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (pressSeverCustomIndex);
				ClientSocket.sendPacket.Add (kind);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.Eat, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Checks that equipping is allowed and the selected slot is open, then stores the beauty
		/// and 1-based slot in Inn.beautySlot. EquiptSameBeauty reads that stored value, so it must
		/// be set before the check. Equipping a beauty already in any slot is refused.
		/// </summary>
		void SendEquitBeauty (ushort npcID)
		{
				if (!Singleton<Inn>.Inst.IsCanEquipBeauty ()) {
						UIs.AddCenterMessage (Text.Get (51374));
						return;
				}
				if (pressBeautySlotIdx < 0 || pressBeautySlotIdx >= Singleton<Inn>.Inst.GetSlotOpenCount ()) {
						return;
				}

				byte pressSlotIdx = (byte)pressBeautySlotIdx;
				Singleton<Inn>.Inst.beautySlot = new BeautySlot ();
				Singleton<Inn>.Inst.beautySlot.beautyId = npcID;
				Singleton<Inn>.Inst.beautySlot.slot = (byte)(pressSlotIdx + 1);

				if (EquiptSameBeauty ()) {
						UIs.AddCenterMessage (Text.Get (51336));
						return;
				}

				if (!Singleton<Data>.Inst.npcData.ContainsKey (npcID)) {
						return;
				}
		Singleton<Inn>.Inst.SetOriginallyEquiptbeautyId((byte)(pressSlotIdx + 1));
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (npcID);
				ClientSocket.sendPacket.Add ((byte)(pressSlotIdx + 1));
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.EquipBeauty, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Sends the beauty id and the slot that Inn reports for it, and records the id in
		/// Inn.unEquiptbeautyId.
		/// </summary>
		void SendUnEquitBeauty (ushort beautyID)
		{
				byte slot = Singleton<Inn>.Inst.GetEquipBeautySlot (beautyID);
				Singleton<Inn>.Inst.unEquiptbeautyId = beautyID;
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (beautyID);
				ClientSocket.sendPacket.Add (slot);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.EquipBeautyDelete, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Returns true if the beauty in Inn.beautySlot is already in any entry of
		/// playerInn.EquipBeauty.
		/// </summary>
		bool EquiptSameBeauty ()
		{
				bool result = false;
				for (int i = 0; i < Singleton<Inn>.Inst.playerInn.EquipBeauty.Count; i++) {
						if (Singleton<Inn>.Inst.beautySlot.beautyId == Singleton<Inn>.Inst.playerInn.EquipBeauty [i].beautyId) {
								result = true;
								break;
						}
				}
				return result;
		}

		/// <summary>
		/// Clearing haveTalk makes the next GetTalkIdx draw a new option set.
		/// </summary>
		void SendFreeTalk ()
		{
				haveTalk = false;
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.FreeBeautyTalk, new UIConsumerParams (currentNpcID, 0),
						TalkResult, null, true);
		}

		void SendTalk ()
		{
				haveTalk = false;
				Singleton<Mall>.Inst.Send_UIConsume (EUISell.BeautyTalk, new UIConsumerParams (currentNpcID, 0),
						TalkResult, null, true);
		}

		/// <summary>
		/// On a successful talk of either kind, a random response opens and the talk state and
		/// options are redrawn.
		/// </summary>
		void TalkResult (bool success, EUISell id)
		{
				if (success) {
						if (id == EUISell.BeautyTalk || id == EUISell.FreeBeautyTalk) {
								OpenRespondUI ();
								ResetTalkOption ();
						}
				}
		}

		/// <summary>
		/// Picks a random response id. If it has no talk data nothing opens. The response text is
		/// formatted with the beauty's name.
		/// </summary>
		void OpenRespondUI ()
		{
				var rd = new System.Random ();
				ushort idx = (ushort)rd.Next (0, Singleton<Inn>.Inst.beautyRespondId.Count);
				BeautyTalkData data;
				if (!Singleton<Inn>.Inst.TryBeautyTalkData (Singleton<Inn>.Inst.beautyRespondId [idx], out data)) {
						return;
				}
				string title = string.Format (Text.Get (50500), Function.GetNpcName (currentNpcID, false));
				string content = string.Format (Text.Get (data.StrNo), Function.GetNpcName (currentNpcID, false));
				UIs.OpenWaitUI<UICheckBox> (title, content, Text.Get (801));
		}

		void ResetTalkOption ()
		{
				SetTalkInfo ();
				GetTalkIdx ();
				talkController.UpdateTo (0, 0);
		}

		/// <summary>
		/// Maps gift 0, 1 and 2 to the three gift sell ids; any other value keeps EUISell.None.
		/// </summary>
		void SendGift (int giftID)
		{
				EUISell id = EUISell.None;
				switch (giftID) {
				case 0:
						id = EUISell.BeautySendGift;
						break;
				case 1:
						id = EUISell.BeautySendGift1;
						break;
				case 2:
						id = EUISell.BeautySendGift2;
						break;
				}
				Singleton<Mall>.Inst.Send_UIConsume (id, new UIConsumerParams (currentNpcID, 0), SendGiftFinish, null, true);
		}

		/// <summary>
		/// Runs whether or not the purchase succeeded, and reports only when the beauty's feel is
		/// now full.
		/// </summary>
		void SendGiftFinish (bool success, EUISell id)
		{
				if (Singleton<Inn>.Inst.IsBeautyFeelFull (currentNpcID)) {
						string name = string.Empty;
						switch (id) {
						case EUISell.BeautySendGift:
								name = Text.Get (448);
								break;
						case EUISell.BeautySendGift1:
								name = Text.Get (449);
								break;
						case EUISell.BeautySendGift2:
								name = Text.Get (450);
								break;
						}
						UIs.AddCenterMessage (Function.GetNpcName (currentNpcID, false) + string.Format (Text.Get (50421), name));
				}
		}

		/// <summary>
		/// Sends the beauty id and then the kiss count as a ushort.
		/// </summary>
		void SendUseKiss (int kissNum)
		{
				ClientSocket.sendPacket.Clear ();
				ClientSocket.sendPacket.Add (currentNpcID);
				ClientSocket.sendPacket.Add ((ushort)kissNum);
				ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.UseKiss, ClientSocket.sendPacket, true);
		}

		/// <summary>
		/// Stops at the 50-customer limit. While free draws remain it sends a plain request;
		/// otherwise it offers a paid draw, with the price text only when the Mall has sent
		/// InnGetCustom.
		/// </summary>
		void SendGetCostom ()
		{
				if (!Singleton<Data>.Inst.spaOperateData.ContainsKey (Singleton<Inn>.Inst.playerInn.Level)) {
						return;
				}
				SpaOperateData data = Singleton<Data>.Inst.spaOperateData [Singleton<Inn>.Inst.playerInn.Level];
				if (Singleton<Inn> .Inst.innCostomList.Count >= 50) {
                        UIs.AddCenterMessage (Text.Get (51310));
						return;
				}
				if (data.GetNum + Singleton<Inn>.Inst.GetTitleExtraGetNum() - Singleton<Inn>.Inst.playerInn.GetCustomCount > 0) {
						ClientSocket.Send ((byte)ECmd.Inn, (byte)NetInn.GetComstom, true);
				} else {
						string getCostomPriceInfo = string.Empty;
						if (Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.InnGetCustom)){
								getCostomPriceInfo = string.Format (Text.Get (51324), Singleton<Mall>.Inst.uiConsumer [EUISell.InnGetCustom].nextPrice);
						}
						OpenBuyCheck (Text.Get (50809), getCostomPriceInfo, BuyCustomResult);
				}
		}

		#endregion
		#endregion
}
