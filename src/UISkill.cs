/*
 * Drives the skill window, which has four tabs: weapon skills, passive (career) skills, warrior
 * skills, and warrior extra skills. Three scroll controllers fill their cells through
 * OnInit/OnUpdate callbacks. The centre grid shows `Singleton<Skill>.Inst.showSkill`, the
 * right-hand list shows weapons, passive kinds or warriors, and the extra-skill grid shows the
 * warrior's skill bag. Shared selection state (`currentTab`, `pressSkillID`, `pressWarriorIndex`,
 * and the extra-skill bag or hot-key index) decides what every refresh highlights and what
 * `SetSkillDescribe` prints in the left panel. Button handlers change that state, rebuild the data
 * lists on the `Skill` singleton, and then send level-up, hot-key, equip or break-down packets
 * through `ClientSocket`. Server replies come back through the public `...Sucess`/`Fail` methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UISkill : UIController
{
    /// <summary>
    /// `End` is only a count marker. `MAX_TAB` is 4, and every per-tab array and tab loop stops
    /// before `End`.
    /// </summary>
    public enum eTab { Weapon, Passive, Warrior, WarriorExtraSkill, End };
    /// <summary>
    /// Column positions inside each `showSkill` entry: `[ID]` holds the skill id and `[Lv]` its
    /// shown level.
    /// </summary>
    public enum skillAy { ID, Lv, };
    const byte MAX_TAB = (byte)eTab.End;
    const int Max_Warrior = 4;
    /// <summary>
    /// Seconds between repeated level-up requests while the level-up button is held; `Update`
    /// compares `sendSkillLvUpCount` against it.
    /// </summary>
    const float autoSendLvUp = 0.3f;
    #region Tab
    // 定位在tab
    eTab currentTab;
    /// <summary>
    /// Indexed by `(int)eTab`. `OnLoadComplete` stores each button's own `eTab` in `triggerInfo`,
    /// and `Tab_OnClick` reads it back.
    /// </summary>
    public UIEventTrigger[] tabButton = new UIEventTrigger[MAX_TAB];
    public UISprite[] tabButtonSprite = new UISprite[MAX_TAB];
    public GameObject[] tab = new GameObject[MAX_TAB];
    public GameObject[] tabRedDot = new GameObject[MAX_TAB];
    public UILabel[] tabLabel = new UILabel[MAX_TAB];
    #endregion
    #region Skill
    public GameObject panel_Skill;
    public UIScrollController skillController;
    class SkillItem
    {
        public UIEventTrigger EventTrigger;
        public UISkillController SkillController;
        public UISprite Sprite_UpArrow;
        public UISprite Sprite_Light;
        public UIEventTrigger Button_BG;
        public UIEventTrigger Button_LvUp;
    }
    /// <summary>
    /// Mirrors the skill controller's `GameObject[line, item]` grid, so `OnUpdate` can address a
    /// cell by the same `lineIndex`/`itemIndex` it receives.
    /// </summary>
    SkillItem[,] skillItem;
    #endregion
    #region Weapon
    public UIScrollController weaponController;
    class WeaponItem
    {
        public UIEventTrigger Button_BG;
        public UILabel Label_Weapon;
        public UISprite Sprite_Delopy;
        public UILabel Label_Delopy;
        public UISprite Sprite_Weapon;
        public UISprite Sprite_Light;
        public UISprite Sprite_RedDot;
    }
    /// <summary>
    /// One cell per visible slot of the right-hand list. The same cells show weapons, passive kinds
    /// or warriors, depending on `currentTab`.
    /// </summary>
    WeaponItem[,] weaponItem;
    #endregion
    #region Press
    /// <summary>
    /// Skill id whose details fill the left panel and whose grid cell is lit. `ClearPressSkill`
    /// sets it to 0.
    /// </summary>
    ushort pressSkillID; // 選中的skill
    /// <summary>
    /// One-based position in `Skill.warriorIndexs`. Every lookup subtracts 1, and
    /// `InitDefaultUiValue` resets it to 1, the first warrior.
    /// </summary>
    ushort pressWarriorIndex;
    // draggable
    bool skillItemIsPress;
    #endregion

    #region Effect
    public UILabel Label_PressSkill; // 選中的skill Name
    public UILabel Label_SkillLv;
    public UILabel Label_CD; // 施放時間
    public GameObject ProgressGroup;
    public UISlider Slider_Progress;
    public UILabel Label_EffectTitle;
    public UILabel Label_Effect;
    public UILabel Label_NextLvEffectTitle;
    public UILabel Label_NextLvEffect;
    #endregion

    #region LvUp
    public UILabel Label_LvUpNeedTitle;
    public UILabel Label_LvUpLv;
    public UILabel Label_LvUpLvNeed;
    public UILabel Label_LvUpItem;
    public UILabel Label_LvUpItemNum;
    public UILabel Label_LvUpItemHave;
    public UILabel Label_LvUpMoney;
    public UILabel Label_LvUpMoneyNum;
    public UILabel Label_LvUpMoneyHave;
    #endregion

    public UIScrollView scrollView_Skill;

    #region RoleSkill
    EWeapon currentWeapon;
    #endregion

    #region MoveSkill
    public UISprite Sprite_MoveSkill;
    #endregion

    #region Career
    EPassiveSkillKind currentPassiveSkill;
    #endregion

    #region Warrior
    public UISprite Sprite_Arrow;
    #endregion


    #region SkillLvUp
    /// <summary>
    /// True from sending a level-up packet until a success or fail reply clears it. While true,
    /// `Update` stops auto-repeating.
    /// </summary>
    bool sendSkillLvUp;
    /// <summary>
    /// Time accumulated while the level-up button is held. Starting at 1, above `autoSendLvUp`,
    /// makes the first held frame send at once.
    /// </summary>
    float sendSkillLvUpCount = 1;
    bool pressSkillLvUp;
    #endregion

    #region WarriorExtraSkill
    const int Max_Skill = 5;
    public UIScrollController warriorExtraSkillController;
    /// <summary>
    /// Cells of the warrior extra-skill bag grid, built in `WarriorExtraSkillController_OnInit`.
    /// </summary>
    WarriorExtraSkillItem[,] warriorExtraSkillItem;
    #region Hint
    public GameObject Panel_ExtraSkillHint;
    public GameObject HintGroup;
    public UISprite sprite_HintGroupBG;
    public UISprite sprite_BreakDownButton;
    public UILabel Label_ExtraSkillEquiptButton;
    #endregion

    /// <summary>
    /// Category of the bag being shown. `UpdateSkillBag` passes it to `InitWarriorExtraSkillData`,
    /// and `UpdateWarriorExtraSkillChooseTab` lights the matching button.
    /// </summary>
    ESkillUseKind currentWarriorExtraSkill = ESkillUseKind.Lost;
    const byte MAX_WEAPON_SKILL = 4;
    /// <summary>
    /// Zero-based index into `warriorExtraSkillShow` of the selected bag skill; -1 means nothing is
    /// selected.
    /// </summary>
    int pressExtraSkillBagIndex = -1;
    /// <summary>
    /// One-based hot-key slot of the selected equipped extra skill; -1 means none. It is compared
    /// with `i + 1` when lighting slots.
    /// </summary>
    int pressExtraSkillHotKeyIndex = -1;
    /// <summary>
    /// Chooses the selection source for `GetPressExtraSkill`: the warrior's hot key when true, the
    /// bag when false.
    /// </summary>
    bool isPressExtraSkillHotKey = false;
    #region 技能栏
    public UIEventTrigger[] warriorExtraSkillTabButton = new UIEventTrigger[3];
    public UILabel Label_ExtraSkillCenterHint;
    public UILabel Label_ExtraSkillRightHint;
    #endregion

    #region 熱鍵欄
    public UILabel[] Label_RoleSkill = new UILabel[MAX_WEAPON_SKILL];
    public UISprite[] Sprite_RoleSkill = new UISprite[MAX_WEAPON_SKILL];
    #endregion

    #region 技能包
    public UIEventTrigger[] HotKeyTrigger = new UIEventTrigger[4];
    public BoxCollider[] HotKeyCollider = new BoxCollider[4];
    public UILabel[] Label_Lock = new UILabel[4];
    public UISprite[] Sprite_Lock = new UISprite[4];
    public UISprite[] Sprite_ExtraSkillButton = new UISprite[3];
    public UILabel[] Label_ExtraSkillButton = new UILabel[3];

    /// <summary>
    /// `Max_Skill - 2` gives three extra-skill hot-key slots per warrior. Every array in this group
    /// is sized and looped with that count.
    /// </summary>
    public UIEventTrigger[] warriorExtraSkillTrigger = new UIEventTrigger[Max_Skill - 2];
    public UISprite[] Sprite_WarriorExtraSkill = new UISprite[Max_Skill - 2];
    public UISprite[] Sprite_WarriorExtraSkillLight = new UISprite[Max_Skill - 2];
    public UILabel[] Label_WarriorExtraSkill = new UILabel[Max_Skill - 2];
    public UILabel[] Label_WarriorExtraSkillHint = new UILabel[Max_Skill - 2];
    public UILabel[] Label_WarriorExtraSkillLv = new UILabel[Max_Skill - 2];
    public UISprite[] Sprite_WarriorExtraSkillLock = new UISprite[Max_Skill - 2];
    #endregion

    #region 升級
    /// <summary>
    /// Raised only while `PlayExterSkillLvUpEffect` refreshes the bag grid, so
    /// `WarriorExtraSkillController_OnUpdate` can capture the cell that just levelled up.
    /// </summary>
    bool isNeedPalyLvUpEffect = false;
    /// <summary>
    /// Skill id and level stored by `ShowLvUpCenterMessage`. The bag refresh matches cells against
    /// this pair to find where to play the effect.
    /// </summary>
    ushort lvUpExtraSkillId;
    ushort lvUpExtraSkilllv;
    /// <summary>
    /// Sprite chosen to host the extra-skill level-up effect. It is set either directly from a
    /// hot-key sprite or during a bag refresh, and nulled after playing.
    /// </summary>
    UISprite sprite_ExtraSkilllvUp;
    #endregion

    #region 升級特效
    /// <summary>
    /// Skill icon beside the level-up button last pressed, found in `SkillLvUp_OnPress`. The
    /// previous host is kept so its effect can be stopped before a new one plays.
    /// </summary>
    UISprite sprite_PressSkillSprite;
    UISprite sprite_prePressSkillSprite;
    #endregion
    #endregion

    /// <summary>
    /// Connects each scroll controller's callbacks before calling `Initialize`, so the cell arrays
    /// exist before any `OnUpdate` indexes them. It then tags the fixed buttons with the values
    /// their click handlers cast back out of `triggerInfo`.
    /// </summary>
    protected override void OnLoadComplete()
    {
        skillController.OnInitializeEnd = SkillController_OnInit;
        skillController.OnItemUpdate = SkillController_OnUpdate;
        skillController.Initialize();

        weaponController.OnInitializeEnd = WeaponController_OnInit;
        weaponController.OnItemUpdate = WeaponController_OnUpdate;
        weaponController.Initialize();

        warriorExtraSkillController.OnInitializeEnd = WarriorExtraSkillController_OnInit;
        warriorExtraSkillController.OnItemUpdate = WarriorExtraSkillController_OnUpdate;
        warriorExtraSkillController.Initialize();

        for (eTab tab = eTab.Weapon; tab < eTab.End; tab++)
        {
            tabButton[(int)tab].triggerInfo = tab;
        }

        // Hot-key drop targets carry a zero-based slot, which `SendSetHotKey` uses directly as the
        // array position.
        for (int i = 0; i < 4; i++)
        {
            HotKeyTrigger[i].triggerInfo = i;
        }

        for (int i = 0; i < warriorExtraSkillTabButton.Length; i++)
        {
            // The three category buttons carry consecutive `ESkillUseKind` values starting at 17.
            // `WarriorExtraSkillTab_OnClick` casts the value back to choose the bag.
            ESkillUseKind skillKind = (ESkillUseKind)(byte)(17 + i);
            warriorExtraSkillTabButton[i].triggerInfo = skillKind;
        }

        for (int i = 0; i < (Max_Skill - 2); i++)
        {
            // Extra-skill hot-key buttons carry one-based slots (1 to 3), matching
            // `pressExtraSkillHotKeyIndex` and the `- 1` in every hot-key array access.
            warriorExtraSkillTrigger[i].triggerInfo = i + 1;
        }
    }

    /// <summary>
    /// Optional parameters: `[0]` is a boxed `eTab`, `[1]` a boxed `ushort` npc id, `[2]` a boxed
    /// `ushort` skill id. Unboxing requires exactly those types. `OpenTab` runs first so the
    /// warrior list and `showSkill` exist before `OpenWarriorSkillLvUp` searches them.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        currentTab = (paramList.Length >= 1 ? (eTab)paramList[0] : eTab.Weapon);
        // Rebuilds the skill singleton's data before any tab reads `showSkill`, `warriorIndexs` or
        // the red-dot flags.
        Singleton<Skill>.Inst.InitSkillData();
        OpenTab();
        if (currentTab == eTab.Warrior && paramList.Length >= 2)
        {
            ushort npcId = (paramList.Length >= 2 ? (ushort)paramList[1] : (ushort)0);
            pressSkillID = (paramList.Length >= 3 ? (ushort)paramList[2] : (ushort)0);
            OpenWarriorSkillLvUp(npcId);
        }

        base.OnOpenUI(callByPrevius, paramList);
    }

    #region Init預設狀態
    /// <summary>
    /// Puts every selection back to its start value. `OpenTab` calls it on each tab switch, so no
    /// highlight, drag or pending level-up carries over between tabs.
    /// </summary>
    void InitDefaultUiValue()
    {
        // skill innit
        currentWeapon = Singleton<Skill>.Inst.GetRoleUseWeapon();
        // A weapon value of 0 falls back to Knife, so the weapon list and hot-key bar still have a
        // weapon to show.
        if ((byte)currentWeapon == 0)
            currentWeapon = EWeapon.Knife;

        currentPassiveSkill = Singleton<Skill>.Inst.GetDefaultPassiveSkill();
        pressWarriorIndex = 1;

        Sprite_MoveSkill.gameObject.SetActive(false);
        sendSkillLvUp = false;
        sendSkillLvUpCount = 1;
        pressSkillLvUp = false;
        scrollView_Skill.enabled = true;

        currentWarriorExtraSkill = ESkillUseKind.Lost;
        Panel_ExtraSkillHint.SetActive(false);
        isPressExtraSkillHotKey = false;
        isNeedPalyLvUpEffect = false;
        pressExtraSkillBagIndex = -1;
        pressExtraSkillHotKeyIndex = -1;
        Label_ExtraSkillCenterHint.text = Text.Get(52485);
    }
    #endregion

    #region Warrior 默认 OpenUI

    /// <summary>
    /// Opens the warrior tab already focused on one warrior and one skill. It selects the warrior
    /// whose `npcId` matches, scrolls the right list to it, reloads that warrior's skills, then
    /// selects and scrolls to `pressSkillID`, or to the first skill if that id is not shown.
    /// </summary>
    void OpenWarriorSkillLvUp(ushort npcId)
    {
        //npcid 右邊列表選中的對象,index + 1 右邊列表 warriorIndex 對象;
        int index = -1;
        // `FindIndex` returns -1 when no warrior has this npc, and the method then changes
        // nothing.
        index = Singleton<Skill>.Inst.warriorIndexs.FindIndex((ushort warriorIndex) =>
        {
            return Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId == npcId;
        });
        if (index < 0)
            return;

        pressWarriorIndex = (ushort)(index + 1);
        // The right list is handled in lines of four. When the chosen line runs past the end, the
        // start index moves back by the number of empty slots. Example: 10 warriors and index 9
        // give `lineIndex` 2; 12 > 10 gives `temp` 2, so `dataIndex` = 8 − 2 = 6.
        int lineIndex = (int)index / 4;
        int dataIndex = 0;
        if ((lineIndex + 1) * 4 > Singleton<Skill>.Inst.warriorIndexs.Count)
        {
            int temp = (lineIndex + 1) * 4 - Singleton<Skill>.Inst.warriorIndexs.Count;
            dataIndex = lineIndex * 4 - temp;
        }
        else
        {
            dataIndex = lineIndex * 4;
        }
        // Clears the red dot of the warrior just opened, then recomputes the tab and role red
        // dots.
        Singleton<Skill>.Inst.RemoveWarriorRedDot(Singleton<Skill>.Inst.warriorIndexs[(int)pressWarriorIndex - 1]);
        UpdateUIRedDot();
        // With fewer than four warriors, or a target on the first line, a plain refresh keeps the
        // list at its start; otherwise it scrolls to the computed start.
        if (Singleton<Skill>.Inst.warriorIndexs.Count < 4 || lineIndex < 1)
        {
            weaponController.Refresh();
        }
        else
        {
            // 算技能欄
            weaponController.UpdateTo(dataIndex, 0);
        }
        // Reloads `showSkill` for the newly chosen warrior before the search below, which would
        // otherwise look at the previous list.
        RestWarriorSkill();

        index = -1;
        bool findSkill = false;
        for (int i = 0; i < Singleton<Skill>.Inst.showSkill.Count; i++)
        {
            if (pressSkillID == Singleton<Skill>.Inst.showSkill[i][(int)skillAy.ID])
            {
                findSkill = true;
                index = i;
                break;
            }
        }

        // Without a match, the first shown skill is selected. This indexes `showSkill[0]`, so the
        // warrior's list must not be empty.
        if (!findSkill)
        {
            index = 0;
            pressSkillID = Singleton<Skill>.Inst.showSkill[0][(int)skillAy.ID];
        }

        // set lineIndex && lineIndex item
        lineIndex = (int)index / 5;
        dataIndex = 0;
        if ((lineIndex + 1) * 5 > Singleton<Skill>.Inst.showSkill.Count)
        {
            int temp = (lineIndex + 1) * 5 - Singleton<Skill>.Inst.showSkill.Count;
            dataIndex = lineIndex * 5 - temp;
        }
        else
        {
            dataIndex = lineIndex * 5;
        }
        if (Singleton<Skill>.Inst.showSkill.Count < 5 || lineIndex < 1)
        {
            skillController.Refresh();
        }
        else
        {
            // 算技能欄
            skillController.UpdateTo(dataIndex, 0);
        }

        SetSkillDescribe();
    }
    #endregion

    #region SkillController

    /// <summary>
    /// Caches each cell's child components once by child name. `OnUpdate` then only writes values
    /// and does no `FindChild` lookups while scrolling.
    /// </summary>
    void SkillController_OnInit(GameObject[,] items)
    {
        skillItem = new SkillItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                skillItem[i, j] = new SkillItem();
                skillItem[i, j].EventTrigger = items[i, j].transform.FindChild("Sprite_Skill").GetComponent<UIEventTrigger>();
                skillItem[i, j].SkillController = items[i, j].transform.FindChild("Sprite_Skill").GetComponent<UISkillController>();
                skillItem[i, j].Sprite_UpArrow = items[i, j].transform.FindChild("Sprite_UpArrow").GetComponent<UISprite>();
                skillItem[i, j].Sprite_Light = items[i, j].transform.FindChild("Sprite_Light").GetComponent<UISprite>();
                skillItem[i, j].Button_BG = items[i, j].transform.FindChild("Button_BG").GetComponent<UIEventTrigger>();
                skillItem[i, j].Button_LvUp = items[i, j].transform.FindChild("Button_LvUp").GetComponent<UIEventTrigger>();
            }
        }
    }

    /// <summary>
    /// Fills one skill cell from `showSkill[dataIndex]`. It returns false for an index outside the
    /// list or a skill id missing from the data table, which tells the controller the slot has no
    /// content.
    /// </summary>
    bool SkillController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<Skill>.Inst.showSkill.Count)
            return false;

        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(Singleton<Skill>.Inst.showSkill[dataIndex][(int)skillAy.ID], out skillData)) 
            return false;

        ushort skillId = Singleton<Skill>.Inst.showSkill[dataIndex][(int)skillAy.ID];
        ushort skillLv = Singleton<Skill>.Inst.showSkill[dataIndex][(int)skillAy.Lv];
        skillItem[lineIndex, itemIndex].SkillController.UpdateSkillShow(skillId, skillLv, GetSkillUiKind(), pressWarriorIndex);

        // The up arrow marks any skill that can level up now; the light marks only the selected
        // skill.
        skillItem[lineIndex, itemIndex].Sprite_UpArrow.gameObject
            .SetActive(Singleton<Skill>.Inst.IsShowSkillLvUpHint(skillId, GetSkillUiKind(), pressWarriorIndex));
        skillItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(pressSkillID == skillId);
        // The level-up button appears only on the selected cell, and only when that skill can
        // level up, so the button always acts on `pressSkillID`.
        if(pressSkillID == skillId)
        {
            skillItem[lineIndex, itemIndex].Button_LvUp.gameObject
                .SetActive(Singleton<Skill>.Inst.IsShowSkillLvUpHint(skillId, GetSkillUiKind(), pressWarriorIndex));
        }
        else
        {
            skillItem[lineIndex, itemIndex].Button_LvUp.gameObject.SetActive(false);
        }
        // Both the icon and the background carry the data index that `SkillItem_OnClick` and
        // `SetPressSkillShow` use to read the id from `showSkill`.
        skillItem[lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;
        skillItem[lineIndex, itemIndex].Button_BG.triggerInfo = dataIndex;

        return true;
    }
    /// <summary>
    /// Maps the tab to the `ESkillUiKind` that `Skill` uses for cells, level-up checks and effect
    /// text. `End` and any other value map to `None`.
    /// </summary>
    ESkillUiKind GetSkillUiKind()
    {
        ESkillUiKind skillUiKind = ESkillUiKind.None;
        switch (currentTab)
        {
            case eTab.Weapon:
                skillUiKind = ESkillUiKind.Weapon;
                break;
            case eTab.Passive:
                skillUiKind = ESkillUiKind.Passive;
                break;
            case eTab.Warrior:
                skillUiKind = ESkillUiKind.Warrior;
                break;
            case eTab.WarriorExtraSkill:
                skillUiKind = ESkillUiKind.WarriorExtraSkill;
                break;
        }

        return skillUiKind;
    }
    #endregion

    #region WeaponController
    /// <summary>
    /// Caches the right-hand list cells' child components once. The weapon, passive and warrior
    /// renderers all write into these same fields.
    /// </summary>
    void WeaponController_OnInit(GameObject[,] items)
    {
        weaponItem = new WeaponItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                weaponItem[i, j] = new WeaponItem();
                weaponItem[i, j].Label_Weapon = items[i, j].transform.FindChild("Label_Weapon").GetComponent<UILabel>();
                weaponItem[i, j].Sprite_Weapon = items[i, j].transform.FindChild("Sprite_Weapon").GetComponent<UISprite>();
                weaponItem[i, j].Sprite_Delopy = items[i, j].transform.FindChild("Sprite_Delopy").GetComponent<UISprite>();
                weaponItem[i, j].Label_Delopy = items[i, j].transform.FindChild("Label_Delopy").GetComponent<UILabel>();
                weaponItem[i, j].Button_BG = items[i, j].transform.FindChild("Button_BG").GetComponent<UIEventTrigger>();
                weaponItem[i, j].Sprite_Light = items[i, j].transform.FindChild("Sprite_Light").GetComponent<UISprite>();
                weaponItem[i, j].Sprite_RedDot = items[i, j].transform.FindChild("Sprite_RedDot").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Fills one right-hand cell with the renderer for the current tab. The button stores
    /// `dataIndex + 1`, because weapon and passive values and `pressWarriorIndex` are all
    /// one-based.
    /// </summary>
    bool WeaponController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (!HaveTabBtnData(dataIndex))
            return false;

        switch (currentTab)
        {
            case eTab.Weapon:
                //武器技能
                SetRoleSkillData(dataIndex, lineIndex, itemIndex);
                break;
            case eTab.Passive:
                SetPassiveData(dataIndex, lineIndex, itemIndex);
                break;
            case eTab.Warrior:
            case eTab.WarriorExtraSkill:
                SetWarriorData(dataIndex, lineIndex, itemIndex);
                break;
        }

        weaponItem[lineIndex, itemIndex].Button_BG.triggerInfo = dataIndex + 1;
        return true;
    }

    /// <summary>
    /// Decides whether a right-hand slot has content. Weapon allows indices 0 to 3; warrior tabs
    /// allow one per entry in `warriorIndexs`. Passive allows 0 to 2 freely, while index 3 or 4
    /// requires common flags 217 or 363 respectively.
    /// </summary>
    bool HaveTabBtnData(int dataIndex)
    {
        switch (currentTab)
        {
            case eTab.Weapon:
                if (dataIndex < 0 || dataIndex >= MAX_TAB)
                    return false;
                break;
            case eTab.Passive:
                {
                    if (dataIndex + 1 == 4)
                    {
                        if (!Function.GetFlag(Singleton<Role>.Inst.commonFlag, 217))
                            return false;
                    }
                    else if (dataIndex + 1 == 5)
                    {
                        if (!Function.GetFlag(Singleton<Role>.Inst.commonFlag, 363))
                            return false;
                    }
                    else if (dataIndex < 0 || dataIndex >= 5)
                        return false;
                }
                break;
            case eTab.Warrior:
            case eTab.WarriorExtraSkill:
                if (dataIndex < 0 || dataIndex >= Singleton<Skill>.Inst.warriorIndexs.Count)
                    return false;
                break;
        }

        return true;
    }

    /// <summary>
    /// Draws one weapon cell. `dataIndex + 1` is the `EWeapon` value, so cell 0 is Knife. Red dot
    /// and deploy marker are cleared because warrior cells may have set them earlier.
    /// </summary>
    private void SetRoleSkillData(int dataIndex, int lineIndex, int itemIndex)
    {
        // Item_Weapon
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.atlas = UIs.GetAtlas(UIs.EAtlas.Common);
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = Function.GetWeaponSpriteName((EWeapon)(dataIndex + 1));
        switch ((EWeapon)(dataIndex + 1))
        {
            case EWeapon.Knife:
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(566);
                break;
            case EWeapon.Sword:
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(567);
                break;
            case EWeapon.Fist:
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(568);
                break;
            case EWeapon.Stick:
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(569);
                break;
        }

        weaponItem[lineIndex, itemIndex].Sprite_Delopy.gameObject.SetActive(false);
        weaponItem[lineIndex, itemIndex].Label_Delopy.text = string.Empty;
        weaponItem[lineIndex, itemIndex].Label_Weapon.color = Consts.Unity_Color_White;
        weaponItem[lineIndex, itemIndex].Sprite_RedDot.gameObject.SetActive(false);
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.color = Consts.Unity_Color_White;

        // Sprite_Light
        weaponItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(currentWeapon == (EWeapon)(dataIndex + 1));
    }

    /// <summary>
    /// Draws one warrior cell: portrait and name from npc data, name tinted by npc colour, and the
    /// deploy marker for formation 1. Skips the cell if the warrior's npc has no data entry.
    /// </summary>
    private void SetWarriorData(int dataIndex, int lineIndex, int itemIndex)
    {
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.atlas = UIs.GetAtlas(UIs.EAtlas.Npc);

        ushort warriorIndex = Singleton<Skill>.Inst.warriorIndexs[dataIndex];
        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);
        NpcData npcData;
        if (!Singleton<Data>.Inst.npcData.TryGetValue(warrior.npcId, out npcData))
            return;

        // Only formation 1 is checked. When that formation has no deploy entry, the marker and its
        // label are left unchanged.
        byte deployFormation = 1;
        if (Singleton<Warrior>.Inst.deploys.ContainsKey(deployFormation))
        {
            // The marker appears for both guards and backups. The branches below choose its label,
            // checking guards first.
            weaponItem[lineIndex, itemIndex].Sprite_Delopy.gameObject.SetActive(
                Singleton<Warrior>.Inst.IsDeployGuardsWarrior(deployFormation, warriorIndex) || Singleton<Warrior>.Inst.IsDeployBackupsWarrior(deployFormation, warriorIndex)
                );

            if (Singleton<Warrior>.Inst.IsDeployGuardsWarrior(deployFormation, warriorIndex))
            {
                weaponItem[lineIndex, itemIndex].Label_Delopy.text = Text.Get(593);
            }
            else if (Singleton<Warrior>.Inst.IsDeployBackupsWarrior(deployFormation, warriorIndex))
            {
                weaponItem[lineIndex, itemIndex].Label_Delopy.text = Text.Get(594);
            }
            else
            {
                weaponItem[lineIndex, itemIndex].Label_Delopy.text = string.Empty;
            }
        }
        // Warrior red dots appear only on the warrior tab; the extra-skill tab shares these cells
        // but always hides them.
        if (currentTab == eTab.Warrior)
        {
            weaponItem[lineIndex, itemIndex].Sprite_RedDot.gameObject.SetActive(Singleton<Skill>.Inst.IsHaveWarriorRedDot(warriorIndex));
        }
        else
        {
            weaponItem[lineIndex, itemIndex].Sprite_RedDot.gameObject.SetActive(false);
        }
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = Function.GetNpcPicture(warrior.npcId);
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.color = Consts.Unity_Color_White;
        weaponItem[lineIndex, itemIndex].Label_Weapon.text = Function.GetNpcName(npcData.Id, false);
        weaponItem[lineIndex, itemIndex].Label_Weapon.color = Function.GetNpcColor(npcData.color);

        weaponItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(pressWarriorIndex == dataIndex + 1);
    }

    /// <summary>
    /// Draws one passive-kind cell; `dataIndex + 1` is the `EPassiveSkillKind` value. Kinds whose
    /// condition `Skill` reports as unmet are drawn in gray but still listed.
    /// </summary>
    private void SetPassiveData(int dataIndex, int lineIndex, int itemIndex)
    {
        // Item_Weapon
        weaponItem[lineIndex, itemIndex].Sprite_Weapon.atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
        EPassiveSkillKind passiveSkill = (EPassiveSkillKind) (dataIndex + 1);
        switch (passiveSkill)
        {
            case EPassiveSkillKind.Buddhism:
                weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = "Main_head_career_1b";
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(103);
                break;
            case EPassiveSkillKind.Taoism:
                weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = "Main_head_career_2b";
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(104);
                break;
            case EPassiveSkillKind.Cult:
                weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = "Main_head_career_3b";
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(105);
                break;
            case EPassiveSkillKind.ReincarnationOne:
                weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = "01566";
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(52647);
                break;
            case EPassiveSkillKind.ReincarnationTwo:
                weaponItem[lineIndex, itemIndex].Sprite_Weapon.spriteName = "01582";
                weaponItem[lineIndex, itemIndex].Label_Weapon.text = Text.Get(53116);
                break;
        }

        weaponItem[lineIndex, itemIndex].Sprite_Delopy.gameObject.SetActive(false); 
        weaponItem[lineIndex, itemIndex].Label_Delopy.text = string.Empty;
        weaponItem[lineIndex, itemIndex].Label_Weapon.color = Consts.Unity_Color_White;
        weaponItem[lineIndex, itemIndex].Sprite_RedDot.gameObject.SetActive(false);
        if (Singleton<Skill>.Inst.IsPassiveSkillInCondition(passiveSkill))
        {
            weaponItem[lineIndex, itemIndex].Sprite_Weapon.color = Consts.Unity_Color_White;
        }
        else
        {
            weaponItem[lineIndex, itemIndex].Sprite_Weapon.color = Consts.Unity_Color_Gray;
        }

        // Sprite_Light
        weaponItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(currentPassiveSkill == (EPassiveSkillKind)(dataIndex + 1));
    }
    #endregion

    #region WarriorExtraSkillController
    /// <summary>
    /// Caches bag grid cells. `WarriorExtraSkillItem` also carries a stack-count label that the
    /// skill cell does not have.
    /// </summary>
    void WarriorExtraSkillController_OnInit(GameObject[,] items)
    {
        warriorExtraSkillItem = new WarriorExtraSkillItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                warriorExtraSkillItem[i, j] = new WarriorExtraSkillItem();

                warriorExtraSkillItem[i, j].EventTrigger = items[i, j].transform.FindChild("Sprite_Skill").GetComponent<UIEventTrigger>();
                warriorExtraSkillItem[i, j].SkillController = items[i, j].transform.FindChild("Sprite_Skill").GetComponent<UISkillController>();
                warriorExtraSkillItem[i, j].Sprite_Light = items[i, j].transform.FindChild("Sprite_Light").GetComponent<UISprite>();
                warriorExtraSkillItem[i, j].Label_SkillStack = items[i, j].transform.FindChild("Label_SkillStack").GetComponent<UILabel>();
            }
        }
    }
    class WarriorExtraSkillItem
    {
        public UIEventTrigger EventTrigger;
        public UISkillController SkillController;
        public UISprite Sprite_Light;
        public UILabel Label_SkillStack;
    }
    /// <summary>
    /// Fills one bag cell from `warriorExtraSkillShow`, showing icon, level and stack count.
    /// Returns false past the end of the list or when the skill id has no data.
    /// </summary>
    bool WarriorExtraSkillController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<Skill>.Inst.warriorExtraSkillShow.Count)
            return false;

        WarriorExtraSkill warriorExtraSkill = Singleton<Skill>.Inst.warriorExtraSkillShow[dataIndex];
        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(warriorExtraSkill.skillId, out skillData))
            return false;

        warriorExtraSkillItem[lineIndex, itemIndex].SkillController
            .UpdateSkillShow(skillData.Id, warriorExtraSkill.skillLv, ESkillUiKind.WarriorExtraSkill, pressWarriorIndex);
        warriorExtraSkillItem[lineIndex, itemIndex].Sprite_Light.gameObject.SetActive(pressExtraSkillBagIndex == dataIndex);
        warriorExtraSkillItem[lineIndex, itemIndex].Label_SkillStack.text = warriorExtraSkill.stack.ToString();
        warriorExtraSkillItem[lineIndex, itemIndex].EventTrigger.triggerInfo = dataIndex;

        // During a level-up effect refresh, the cell whose id and level equal the stored pair
        // becomes the effect host. `PlayExterSkillLvUpEffect` plays on it and clears it
        // afterwards.
        if(isNeedPalyLvUpEffect && lvUpExtraSkillId == warriorExtraSkill.skillId
            && lvUpExtraSkilllv == warriorExtraSkill.skillLv)
        {
            sprite_ExtraSkilllvUp = warriorExtraSkillItem[lineIndex, itemIndex].SkillController.GetComponent<UISprite>();
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Per frame, drives hold-to-repeat level-up and the right list's "more below" arrow.
    /// </summary>
    void Update()
    {
        // While the level-up button is held and no request is awaiting a reply, a request is sent
        // as soon as at least 0.3 s has accumulated. Example: the counter starts at 1, so the
        // first frame sends and resets it to 0; later sends follow every 0.3 s, each only after
        // the previous reply arrives.
        if(!sendSkillLvUp && pressSkillLvUp)
        {
            sendSkillLvUpCount += Time.deltaTime;
            if(sendSkillLvUpCount >= autoSendLvUp)
            {
                sendSkillLvUpCount = 0;
                SkillLvUp_OnClick();
            }
        }
        #region 更新右侧箭头图片
        if (currentTab == eTab.Warrior || currentTab == eTab.WarriorExtraSkill)
        {
            // The arrow is hidden for four or fewer warriors. Otherwise it shows while the count
            // past four exceeds the controller's rounded `dataIndex.y`. Example: 6 warriors give
            // `up` 2, so the arrow shows at 0 or 1 and hides at 2.
            if (Singleton<Skill>.Inst.warriorIndexs.Count <= 4)
            {
                Sprite_Arrow.gameObject.SetActive(false);
            }
            else
            {
                int up = Singleton<Skill>.Inst.warriorIndexs.Count - 4;
                int down = Mathf.RoundToInt(weaponController.dataIndex.y);
                Sprite_Arrow.gameObject.SetActive(up > down);
            }
        }
        #endregion
    }

    /// <summary>
    /// Redraws the description and scrolls both lists back to their start; used after the shown
    /// data is replaced.
    /// </summary>
    public void UpdateUI()
    {
        SetSkillDescribe();
        skillController.UpdateTo(0, 0);
        weaponController.UpdateTo(0, 0);
    }
    /// <summary>
    /// Redraws the description and both lists in place, keeping the current scroll position.
    /// </summary>
    public void RefreshUI()
    {
        SetSkillDescribe();
        skillController.Refresh();
        weaponController.Refresh();
    }

    /// <summary>
    /// Rebuilds the extra-skill bag for the current category and redraws it from the top. It drops
    /// any bag selection and clears the description. The hint panel stays open only when a hot-key
    /// skill is selected.
    /// </summary>
    public void UpdateSkillBag()
    {
        Singleton<Skill>.Inst.InitWarriorExtraSkillData(currentWarriorExtraSkill); 
        if (Singleton<Skill>.Inst.warriorExtraSkillShow.Count <= 0)
        {
            Label_ExtraSkillRightHint.text = Text.Get(52486);
        }
        else
        {
            Label_ExtraSkillRightHint.text = string.Empty;
        }
        UpdateWarriorExtraSkillChooseTab();
        if (!isPressExtraSkillHotKey)
            Panel_ExtraSkillHint.SetActive(false);
        pressExtraSkillBagIndex = -1;
        ClearPressSkill();
        warriorExtraSkillController.UpdateTo(0, 0);
        weaponController.Refresh();
    }

    /// <summary>
    /// Greys all three category buttons, then highlights the one for `currentWarriorExtraSkill`. A
    /// category other than Lost, Secret or God leaves all three grey.
    /// </summary>
    void UpdateWarriorExtraSkillChooseTab()
    {
        for (int i = 0; i < 3; i++)
        {
            Sprite_ExtraSkillButton[i].color = Consts.Unity_Color_TagNotChoose;
            Label_ExtraSkillButton[i].color = Consts.Unity_Color_TextNotChoose;
        }

        switch (currentWarriorExtraSkill)
        {
            case ESkillUseKind.Lost:
                Sprite_ExtraSkillButton[0].color = Consts.Unity_Color_TagChoose;
                Label_ExtraSkillButton[0].color = Consts.Unity_Color_TextChoose;
                break;
            case ESkillUseKind.Secret:
                Sprite_ExtraSkillButton[1].color = Consts.Unity_Color_TagChoose;
                Label_ExtraSkillButton[1].color = Consts.Unity_Color_TextChoose;
                break;
            case ESkillUseKind.God:
                Sprite_ExtraSkillButton[2].color = Consts.Unity_Color_TagChoose;
                Label_ExtraSkillButton[2].color = Consts.Unity_Color_TextChoose;
                break;
        }
    }

    #region 升级
    /// <summary>
    /// Server confirmation for a role skill level-up. Clearing `sendSkillLvUp` lets a held button
    /// send the next request.
    /// </summary>
    public void PlayerSkillLvUpSucess()
    {
        PlaySkillLvUpEffect();
        sendSkillLvUp = false;
    }

    /// <summary>
    /// Server confirmation for a warrior skill level-up. It names the selected skill in a centre
    /// message. When `pressSkillID` has no data it returns before clearing `sendSkillLvUp`.
    /// </summary>
    public void WarriorSkillLvUpSucess()
    {
        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(pressSkillID, out skillData))
            return;

        UIs.AddCenterMessage(string.Format(Text.Get(583), Function.GetSkillName(skillData.Id)));
        PlaySkillLvUpEffect();
        sendSkillLvUp = false;
    }

    /// <summary>
    /// Stops the effect on the previously used icon, then plays on the icon stored at press time
    /// and remembers it. At most one level-up effect runs on the main grid at a time.
    /// </summary>
    void PlaySkillLvUpEffect()
    {
        StopSkillLvUpEffect();
        if (sprite_PressSkillSprite != null)
            Effect.Play((ushort)Effect.ID.Skill_LvUp, false, 5, sprite_PressSkillSprite.transform, Vector3.zero);
        sprite_prePressSkillSprite = sprite_PressSkillSprite;
    }
    void StopSkillLvUpEffect()
    {
        if(sprite_prePressSkillSprite != null)
        {
            Effect.Stop((ushort)Effect.ID.Skill_LvUp, sprite_prePressSkillSprite.transform);
        }
        sprite_prePressSkillSprite = null;
    }

    /// <summary>
    /// Server confirmation for an extra-skill level-up. The message step must run first because it
    /// stores the id/level pair that the effect step uses to find the bag cell.
    /// </summary>
    public void WarriorExterSkillLvUpSucess(ushort skillId, byte lv)
    {
        ShowLvUpCenterMessage(skillId, lv);
        PlayExterSkillLvUpEffect();
        CloseHint_OnClick();
    }

    void ShowLvUpCenterMessage(ushort skillId, byte lv)
    {
        SkillData skillData;
        if (!Singleton<Data>.Inst.skillData.TryGetValue(skillId, out skillData))
            return;

        lvUpExtraSkillId = skillId;
        lvUpExtraSkilllv = lv;
        UIs.AddCenterMessage(string.Format(Text.Get(583), Function.GetSkillName(skillData.Id)));
    }

    /// <summary>
    /// A selected hot key supplies its sprite directly, using the one-based slot minus 1. For a bag
    /// skill, the grid is refreshed so `OnUpdate` finds the matching cell while the flag is up.
    /// Flag and sprite are reset afterwards so ordinary refreshes capture nothing.
    /// </summary>
    void PlayExterSkillLvUpEffect()
    {
        isNeedPalyLvUpEffect = true;
        if(isPressExtraSkillHotKey)
        {
            if((pressExtraSkillHotKeyIndex - 1 >= 0)
                && (pressExtraSkillHotKeyIndex - 1 < Sprite_WarriorExtraSkill.Length))
            {
                sprite_ExtraSkilllvUp = Sprite_WarriorExtraSkill[pressExtraSkillHotKeyIndex - 1];
            }
        }
        else
        {
            warriorExtraSkillController.Refresh();
        } 
        if (sprite_ExtraSkilllvUp != null)
            Effect.Play((ushort)Effect.ID.Skill_LvUp, false, 5, sprite_ExtraSkilllvUp.transform, Vector3.zero);
        isNeedPalyLvUpEffect = false;
        sprite_ExtraSkilllvUp = null;
    }

    /// <summary>
    /// Server rejection of a level-up. It only reopens sending, so a held button retries after the
    /// next interval.
    /// </summary>
    public void SkillLvUpFail()
    {
        sendSkillLvUp = false;
    }
    #endregion

    #region 释义 選中的技能
    /// <summary>
    /// Reloads `showSkill` for the warrior at `pressWarriorIndex`.
    /// </summary>
    public void RestWarriorSkill()
    {
        Singleton<Skill>.Inst.GetWarriorSkillShow(pressWarriorIndex);
    }
    #endregion

    #region 小紅點
    /// <summary>
    /// Updates the weapon, passive and warrior tab dots from the `Skill` flags. The extra-skill tab
    /// dot is not changed here.
    /// </summary>
    public void UpdateRedDot()
    {
        tabRedDot[(int)eTab.Weapon].SetActive(Singleton<Skill>.Inst.isRoleSkillLvUpNeedLook);
        tabRedDot[(int)eTab.Passive].SetActive(Singleton<Skill>.Inst.isRolePassiveLvUpNeedLook);
        tabRedDot[(int)eTab.Warrior].SetActive(Singleton<Skill>.Inst.levelUpWarriorRedDot.Count > 0);
    }
    /// <summary>
    /// Marks the current tab as seen. On the warrior tab this also clears the selected warrior's
    /// dot and refreshes the list so its cell dot disappears. It then asks `Role` to recompute the
    /// skill function's red dot.
    /// </summary>
    public void UpdateUIRedDot()
    {
        Singleton<Skill>.Inst.isUiSkillNeedLook = false;
        switch (currentTab)
        {
            case eTab.Weapon:
                Singleton<Skill>.Inst.isRoleSkillLvUpNeedLook = false;
                break;
            case eTab.Passive:
                Singleton<Skill>.Inst.isRolePassiveLvUpNeedLook = false;
                break;
            case eTab.Warrior:
                Singleton<Skill>.Inst.RemoveWarriorRedDot(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
                weaponController.Refresh();
                break;
        }

        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Skill);
    }
    #endregion

    #region effect
    /// <summary>
    /// Deselects the skill (`pressSkillID` = 0) and blanks every label of the description and
    /// level-up requirement panel.
    /// </summary>
    public void ClearPressSkill()
    {
        pressSkillID = 0;
        Label_PressSkill.text = string.Empty;
        Label_SkillLv.text = string.Empty;
        Label_CD.text = string.Empty;
        ProgressGroup.SetActive(false);

        Label_EffectTitle.text = string.Empty;
        Label_Effect.text = string.Empty;
        Label_NextLvEffectTitle.text = string.Empty;
        Label_NextLvEffect.text = string.Empty;

        Label_LvUpNeedTitle.text = string.Empty;
        Label_LvUpLv.text = string.Empty;
        Label_LvUpLvNeed.text = string.Empty;
        Label_LvUpItem.text = string.Empty;
        Label_LvUpItemNum.text = string.Empty;
        Label_LvUpItemHave.text = string.Empty;
        Label_LvUpMoney.text = string.Empty;
        Label_LvUpMoneyNum.text = string.Empty;
        Label_LvUpMoneyHave.text = string.Empty;
    }

    /// <summary>
    /// Fills the left panel for the selected skill. On the extra-skill tab the skill and level come
    /// from `GetPressExtraSkill`; otherwise they come from `pressSkillID` and its shown level. A
    /// skill id missing from the data table blanks the panel instead.
    /// </summary>
    public void SetSkillDescribe()
    {
        #region 左侧效果描述
        SkillData skill = new SkillData();
        int skillLv = 0;
        if (currentTab == eTab.WarriorExtraSkill)
        {
            WarriorExtraSkill warriorSkillData = GetPressExtraSkill();
            if (!Singleton<Data>.Inst.skillData.TryGetValue(warriorSkillData.skillId, out skill))
            {
                ClearPressSkill();
                return;
            }
            skillLv = warriorSkillData.skillLv;
        }
        else
        {
            if (!Singleton<Data>.Inst.skillData.TryGetValue(pressSkillID, out skill))
            {
                ClearPressSkill();
                return;
            }
            skillLv = Singleton<Skill>.Inst.GetShowSkillLv(pressSkillID);
        }

        // Name
        Label_PressSkill.text = Function.GetSkillName(skill.Id);

        // LV
        Label_SkillLv.text = "Lv : " + skillLv;

        // CD
        double cd = (double)skill.castDelay * 0.1;
        if (cd <= 0)
            Label_CD.text = string.Empty;
        else
            Label_CD.text = Text.Get(579) + cd;

        // Warrior tabs pass the selected warrior to the effect text; other tabs pass warrior 0.
        WarriorSaveData warriorSaveData = new WarriorSaveData();
        if (currentTab == eTab.Warrior || currentTab == eTab.WarriorExtraSkill)
        {
            warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        }
        else
        {
            warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(0);
        }

        // Effect
        Label_EffectTitle.text = Singleton<Skill>.Inst.GetEffectTitle(skill, currentWeapon);
        Label_Effect.text = Singleton<Skill>.Inst.GetSkillEffectString(skill, skillLv, GetSkillUiKind(), warriorSaveData);

        // The progress bar shows only for `EHurt.Normal` skills. Its value is formula A in
        // thousandths, so A = 750 gives 0.75. Without a formula entry the slider keeps its
        // previous value.
        ProgressGroup.SetActive(skill.hurtKind == EHurt.Normal);
        FormulaData sceneFormula;
        if (Singleton<Data>.Inst.formulaData.TryGetValue(skill.hurtValue, out sceneFormula))
        {
            Slider_Progress.value = (float)((double)sceneFormula.A * 0.001d);
        }

        // NextLVEffect
        Label_NextLvEffectTitle.text = Text.Get(577);
        // At max level there is no next-level text. Example: with max level 10, level 10 gives an
        // empty string and level 9 gives level 10's effect.
        if (skillLv + 1 > skill.skillMaxLv)
        {
            Label_NextLvEffect.text = string.Empty;
        }
        else
        {
            Label_NextLvEffect.text = Singleton<Skill>.Inst.GetSkillEffectString(skill, skillLv + 1, GetSkillUiKind(), warriorSaveData);
        }
        #endregion

        #region 左侧升级需求
        Label_LvUpNeedTitle.text = Text.Get(578);

        // 有飞行技能 提示满级
        if (currentTab == eTab.Warrior && skill.useKind == ESkillUseKind.FlySkill)
        {
            Label_LvUpLv.text = Text.Get(331);
            Label_LvUpLvNeed.text = string.Empty;

            Label_LvUpItem.text = string.Empty;
            Label_LvUpItemNum.text = string.Empty;
            Label_LvUpItemHave.text = string.Empty;

            Label_LvUpMoney.text = string.Empty;
            Label_LvUpMoneyNum.text = string.Empty;
            Label_LvUpMoneyHave.text = string.Empty;
        }
        else if (currentTab == eTab.Warrior && skillLv <= 0)
        {
            Label_LvUpLv.text = string.Format(Text.Get(39479), skill.learnLv);
            Label_LvUpLvNeed.text = string.Empty;

            Label_LvUpItem.text = string.Empty;
            Label_LvUpItemNum.text = string.Empty;
            Label_LvUpItemHave.text = string.Empty;

            Label_LvUpMoney.text = string.Empty;
            Label_LvUpMoneyNum.text = string.Empty;
            Label_LvUpMoneyHave.text = string.Empty;
        }
        else if (skillLv < skill.skillMaxLv)
        {
            // Needed level is compared with the selected warrior's level on the warrior tab, and
            // with the role's level on every other tab. The current level is wrapped in NGUI
            // colour markup: the first colour when short, the second when met.
            int needRoleLv = Singleton<Skill>.Inst.GetLvUpNeedRoleLv(skill, skillLv);
            ushort roleLevel = 0;
            string roleLevelStr = string.Empty;
            if (currentTab == eTab.Warrior)
            {
                WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
                roleLevel = warriorData.level;
                if(needRoleLv>  warriorData.level)
                {
                    roleLevelStr = string.Format("[E65555FF]{0}[-]",roleLevel);
                }
                else
                {
                    roleLevelStr = string.Format("[DCB42DFF]{0}[-]", roleLevel);
                }
            }
            else
            {
                roleLevel = Singleton<Role>.Inst.roleData.level;
                if (needRoleLv > Singleton<Role>.Inst.roleData.level)
                {
                    roleLevelStr = string.Format("[E65555FF]{0}[-]", roleLevel);
                }
                else
                {
                    roleLevelStr = string.Format("[DCB42DFF]{0}[-]", roleLevel);
                }
            }
            if(currentTab == eTab.WarriorExtraSkill)
            {
                Label_LvUpLv.text = Text.Get(52435) + " " + roleLevelStr;
            }
            else
            {
                Label_LvUpLv.text = Text.Get(595) + " " + roleLevelStr;
            }
            Label_LvUpLvNeed.text = "/" + needRoleLv;

            ushort itemId = skill.learnItemId;
            string itemName = string.Empty;
            Color itemColor = Color.white;
            int requireItemNum = 0;
            int itemHave = 0;
            // Extra skills are upgraded with copies of a skill, counted by `GetExtraSkillCount`.
            // Other skills use a bag item. Both take the required count from `itemFormula` at the
            // current level.
            if (currentTab == eTab.WarriorExtraSkill)
            {
                itemName = string.Format(Text.Get(52440), Function.GetSkillName(itemId));
                itemColor = Function.GetSkillColor(itemId);
                requireItemNum = Function.GetFormulaResult(skill.itemFormula, new int[] { skillLv });
                itemHave = Singleton<Skill>.Inst.GetExtraSkillCount(itemId);
            }
            else
            {
                ItemData itemData;
                if (!Singleton<Data>.Inst.itemData.TryGetValue(itemId, out itemData))
                {
                    Label_LvUpItem.text = string.Empty;
                    // An item id with no item data stops the method here, after blanking only the
                    // item name.
                    return;
                }
                itemName = Function.GetItemName(itemData.Id, false);
                itemColor = Function.GetItemColor(itemData.color);
                requireItemNum = Function.GetFormulaResult(skill.itemFormula, new int[] { skillLv });
                itemHave = Singleton<Bag>.Inst.GetItemCount(itemId);
            }
            Label_LvUpItem.text = itemName;
            Label_LvUpItem.color = itemColor;

            Label_LvUpItemNum.text = "/" + requireItemNum.ToString();

            // Places the owned count just after the item name, estimating 22 units per character
            // plus a gap of 5. Example: a 4-character name puts it 93 units to the right of the
            // name's x.
            Label_LvUpItemHave.transform.localPosition = new Vector3(Label_LvUpItem.transform.localPosition.x + Label_LvUpItem.text.Length * 22 + 5,
                Label_LvUpItemHave.transform.localPosition.y, Label_LvUpItemHave.transform.localPosition.z);
            // The owned count uses the first colour when it falls short of the requirement, and
            // the second colour otherwise.
            if (requireItemNum > itemHave)
            {
                Label_LvUpItemHave.color = new Color32(0xe6, 0x55, 0x55, 0xff);
            }
            else
            {
                Label_LvUpItemHave.color = new Color32(0xdc, 0xb4, 0x2d, 0xff);
            }
            Label_LvUpItemHave.text = itemHave.ToString();

            // 查询金钱需求
            int requireMoney = Function.GetFormulaResult(skill.learnPrice, new int[] { skillLv });
            Label_LvUpMoney.text = Text.Get(581);
            Label_LvUpMoneyNum.text = "/" + requireMoney.ToString();

            Label_LvUpMoneyHave.transform.localPosition = new Vector3(Label_LvUpMoney.transform.localPosition.x + Label_LvUpMoney.text.Length * 22 + 5,
                Label_LvUpMoneyHave.transform.localPosition.y, Label_LvUpMoneyHave.transform.localPosition.z);
            if (requireMoney > Singleton<Role>.Inst.roleData.money)
            {
                Label_LvUpMoneyHave.color = new Color32(0xe6, 0x55, 0x55, 0xff);
            }
            else
            {
                Label_LvUpMoneyHave.color = new Color32(0xdc, 0xb4, 0x2d, 0xff);
            }
            Label_LvUpMoneyHave.text = Singleton<Role>.Inst.roleData.money.ToString();
        }
        else
        {
            // 顯示等級已滿
            Label_LvUpLv.text = Text.Get(584);
            Label_LvUpLvNeed.text = string.Empty;

            Label_LvUpItem.text = string.Empty;
            Label_LvUpItemNum.text = string.Empty;
            Label_LvUpItemHave.text = string.Empty;

            Label_LvUpMoney.text = string.Empty;
            Label_LvUpMoneyNum.text = string.Empty;
            Label_LvUpMoneyHave.text = string.Empty;
        }
        #endregion
    }
    #endregion

    #region button
    public void Close_OnClick()
    {
        UIs.CloseUI<UISkill>();
    }
    /// <summary>
    /// Closes the extra-skill action panel and clears both bag and hot-key selections. It then
    /// redraws hot keys, bag and description so no highlight remains, and restores the centre hint.
    /// </summary>
    public void CloseHint_OnClick()
    {
        Panel_ExtraSkillHint.SetActive(false);
        isPressExtraSkillHotKey = false;
        pressExtraSkillBagIndex = -1;
        pressExtraSkillHotKeyIndex = -1;
        ClearPressSkill();
        SetExtraSkillHotKey();
        warriorExtraSkillController.Refresh();
        Label_ExtraSkillCenterHint.text = Text.Get(52485);
    }
    public void Tutorial_OnClick()
    {
        UIs.OpenUI<UITutorial>((ushort)25);
    }
    #region 切換技能頁面
    /// <summary>
    /// Switches to the tab stored in the clicked button's `triggerInfo` and rebuilds everything for
    /// it.
    /// </summary>
    public void Tab_OnClick()
    {
        currentTab = (eTab)UIEventTrigger.current.triggerInfo;
        // Skill
        OpenTab();
    }

    /// <summary>
    /// Order matters: reset state, show the tab's objects, load `showSkill` and choose the first
    /// skill, then draw. The extra-skill tab requests the bag from the server instead of drawing
    /// lists. Red dots are updated last.
    /// </summary>
    void OpenTab()
    {
        InitDefaultUiValue();
        InitTabObject();
        InitShowSkill();
        if (currentTab == eTab.WarriorExtraSkill)
        {
            QuerySeverData();
            UpdateWarriorExtraSkillChooseTab();
        }
        else
        {
            UpdateUI();
        }
        UpdateUIRedDot();
    }
    #region Init Object
    /// <summary>
    /// The two warrior tabs are hidden when the role has no warrior. Only the current tab's root is
    /// active, and the skill grid panel is hidden on the extra-skill tab.
    /// </summary>
    void InitTabObject()
    {
        bool haveWarrior = Singleton<Warrior>.Inst.HaveWarrior();
        tabButton[2].gameObject.SetActive(haveWarrior);
        tabButton[3].gameObject.SetActive(haveWarrior);
        for (eTab tab = eTab.Weapon; tab < eTab.End; tab++)
        {
            if (currentTab == tab)
            {
                tabButtonSprite[(int)tab].color = Consts.Unity_Color_TagChoose;
                tabLabel[(int)tab].color = Consts.Unity_Color_TextChoose;
                this.tab[(int)tab].SetActive(true);
            }
            else
            {
                tabButtonSprite[(int)tab].color = Consts.Unity_Color_TagNotChoose;
                tabLabel[(int)tab].color = Consts.Unity_Color_TextNotChoose;
                this.tab[(int)tab].SetActive(false);
            }
        }

        panel_Skill.SetActive(GUtil.In<eTab>(currentTab, eTab.Weapon, eTab.Passive, eTab.Warrior));
        Sprite_Arrow.gameObject.SetActive(GUtil.In<eTab>(currentTab, eTab.Warrior, eTab.WarriorExtraSkill));
    }

    /// <summary>
    /// Loads `showSkill` for the tab. The extra-skill tab empties it because its grid uses a
    /// separate bag list. Afterwards the first shown skill is selected, or the selection is cleared
    /// when nothing is shown.
    /// </summary>
    void InitShowSkill()
    {
        switch (currentTab)
        {
            case eTab.Weapon:
                SetHotKeyShow();
                Singleton<Skill>.Inst.GetRoleShowSkill(currentWeapon);
                break;
            case eTab.Passive:
                Singleton<Skill>.Inst.GetPassiveShowSkill(currentPassiveSkill);
                break;
            case eTab.Warrior:
                Singleton<Skill>.Inst.InitWarriorIndexData();
                Singleton<Skill>.Inst.GetWarriorSkillShow(pressWarriorIndex);
                break;
            case eTab.WarriorExtraSkill:
                Singleton<Skill>.Inst.showSkill.Clear();
                Singleton<Skill>.Inst.InitWarriorIndexData();
                SetExtraSkillHotKey();
                break;
        }

        if (Singleton<Skill>.Inst.showSkill.Count > 0)
        {
            pressSkillID = Singleton<Skill>.Inst.showSkill[0][(int)skillAy.ID];
        }
        else
        {
            ClearPressSkill();
        }
    }

    // 武器熱鍵欄
    public void SetHotKeyShow()
    {
        // Fills the four hot-key slots of the current weapon from the role's slots 1 to 4; a slot
        // without skill data is blanked.
        for (byte i = 0; i < MAX_WEAPON_SKILL; i++)
        {
            SkillData skillData;
            if (!Singleton<Data>.Inst.skillData.TryGetValue(Singleton<Role>.Inst.GetWeaponSkillID(currentWeapon, (byte)(i + 1)), out skillData))
            {
                Label_RoleSkill[i].text = string.Empty;
                Sprite_RoleSkill[i].gameObject.SetActive(false);
                Sprite_RoleSkill[i].spriteName = string.Empty;
            }
            else
            {
                Label_RoleSkill[i].text = Function.GetSkillName(skillData.Id);
                Sprite_RoleSkill[i].gameObject.SetActive(true);
                Sprite_RoleSkill[i].spriteName = Function.GetSkillPicture(skillData.Id);
            }
        }

        // A second pass sets visibility by whether each slot is open, hiding icons even when a
        // skill is set and disabling the collider so locked slots take no drops. Locked slots show
        // "Lv." plus the required level, except the fourth slot, which uses a text id.
        bool isOpen = false;
        for (int i = 0; i < MAX_WEAPON_SKILL; i++)
        {
            ushort requireLv = Consts.Skill_HotKey_RequireLv[i];
            isOpen = Singleton<Role>.Inst.IsHotKeySpaceOpen((byte)i);
            Sprite_Lock[i].gameObject.SetActive(!isOpen);
            Sprite_RoleSkill[i].gameObject.SetActive(isOpen);
            HotKeyCollider[i].enabled = isOpen;
            
            if(i + 1 == 4)
            {
                Label_Lock[i].text = Text.Get(52668);
            }
            else
            {
                Label_Lock[i].text = "Lv." + requireLv.ToString();
            }
        }
    }

    /// <summary>
    /// Draws the selected warrior's three extra-skill hot keys. A warrior index past the list
    /// returns at once; with no warriors, index 1 gives 0 ≥ 0. Empty slots show a per-slot hint;
    /// while extra skills are closed, every slot shows a lock and "Lv.40".
    /// </summary>
    void SetExtraSkillHotKey()
    {
        if ((pressWarriorIndex - 1) >= Singleton<Skill>.Inst.warriorIndexs.Count)
            return;
        WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        if (Singleton<Skill>.Inst.IsExtraSkillOpen())
        {
            for (int i = 0; i < (Max_Skill - 2); i++)
            {
                Sprite_WarriorExtraSkillLock[i].gameObject.SetActive(false);
                SkillData skillData;
                if (!Singleton<Data>.Inst.skillData.TryGetValue(warriorData.hotKey[i].skillId, out skillData))
                {
                    Sprite_WarriorExtraSkill[i].gameObject.SetActive(false);
                    Label_WarriorExtraSkill[i].text = string.Empty;
                    Label_WarriorExtraSkillLv[i].text = string.Empty;
                    switch (i)
                    {
                        case 0:
                            Label_WarriorExtraSkillHint[i].text = Text.Get(52409);
                            break;
                        case 1:
                            Label_WarriorExtraSkillHint[i].text = Text.Get(52410);
                            break;
                        case 2:
                            Label_WarriorExtraSkillHint[i].text = Text.Get(52411);
                            break;
                    }
                    continue;
                }

                Sprite_WarriorExtraSkill[i].gameObject.SetActive(true);
                Sprite_WarriorExtraSkill[i].spriteName = Function.GetSkillPicture(skillData.Id);
                Label_WarriorExtraSkill[i].text = Function.GetSkillName(skillData.Id);
                Label_WarriorExtraSkillLv[i].text = "Lv." + warriorData.hotKey[i].skillLv.ToString();
                Label_WarriorExtraSkillHint[i].text = string.Empty;
            }
        }
        else
        {
            for (int i = 0; i < (Max_Skill - 2); i++)
            {
                Sprite_WarriorExtraSkillLock[i].gameObject.SetActive(true);
                Sprite_WarriorExtraSkill[i].gameObject.SetActive(false);
                Label_WarriorExtraSkill[i].text = string.Empty;
                Label_WarriorExtraSkillLv[i].text = string.Empty;
                Label_WarriorExtraSkillHint[i].text = "Lv." + 40.ToString();
            }
        }

        // Lights the slot whose one-based number equals `pressExtraSkillHotKeyIndex`; -1 lights
        // none.
        for (int i = 0; i < (Max_Skill - 2); i++)
        {
            Sprite_WarriorExtraSkillLight[i].gameObject.SetActive(pressExtraSkillHotKeyIndex == (i + 1));
        }
    }

    /// <summary>
    /// Only the extra-skill tab asks the server for data, requesting the skill bag with `true`.
    /// </summary>
    void QuerySeverData()
    {
        switch (currentTab)
        {
            case eTab.WarriorExtraSkill:
                Singleton<Skill>.Inst.SendQuerySkillBag(true);
                break;
        }
    }
    #endregion
    #endregion
    #region 角色技能
    /// <summary>
    /// Selects the clicked skill by the data index on its trigger, cancels any held level-up, then
    /// redraws the description and grid so the light and level-up button move to it.
    /// </summary>
    public void SkillItem_OnClick()
    {
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        pressSkillID = Singleton<Skill>.Inst.showSkill[dataIndex][(int)skillAy.ID];
        SkillLvUp_Release();

        SetSkillDescribe();
        skillController.Refresh();
    }

    /// <summary>
    /// Pressing a skill selects it and, on the weapon tab, also starts a drag of its icon toward
    /// the hot-key bar.
    /// </summary>
    public void SkillItem_OnPress()
    {
        SkillLvUp_Release();
        SetPressSkillShow();
        SetPressItemToMoveSkill();
        skillController.Refresh();
    }
    void SetPressItemToMoveSkill()
    {
        // 拖拉技能只有角色技能裡有
        switch (currentTab)
        {
            case eTab.Weapon:
                break;
            default:
                return;
        }

        // 攻擊不給裝備
        if (Singleton<Skill>.Inst.IsAttack(pressSkillID))
        {
            UIs.AddCenterMessage(Text.Get(592));
            return;
        }

        // The drag sprite copies the pressed icon and starts at its position. Setting
        // `skillItemIsPress` arms `RoleSkill_Drop`.
        UISprite sprite = UIEventTrigger.current.transform.GetComponent<UISprite>();
        Sprite_MoveSkill.spriteName = sprite.spriteName;
        Sprite_MoveSkill.transform.position = sprite.transform.position;

        skillItemIsPress = true;
        Sprite_MoveSkill.gameObject.SetActive(true);
    }

    void SetPressSkillShow()
    {
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        pressSkillID = Singleton<Skill>.Inst.showSkill[dataIndex][(int)skillAy.ID];
        SetSkillDescribe();
    }

    /// <summary>
    /// Hiding the drag sprite happens on every tab, while clearing the drag flag happens only on
    /// the weapon tab.
    /// </summary>
    public void SkillItem_Release()
    {
        Sprite_MoveSkill.gameObject.SetActive(false);
        SetRelease();
    }
    void SetRelease()
    {
        switch (currentTab)
        {
            case eTab.Weapon:
                break;
            default:
                return;
        }
        CoroutineMgr.StartCoroutineEx(WaitSkillDrop());
    }

    /// <summary>
    /// Keeps `skillItemIsPress` true for 0.1 s after release, so a drop on a hot-key slot handled
    /// in that window still passes the check in `RoleSkill_Drop`.
    /// </summary>
    IEnumerator WaitSkillDrop()
    {
        yield return new WaitForSeconds(0.1f);
        skillItemIsPress = false;
    }
    #endregion

    #region 技能升级
    /// <summary>
    /// Sends the level-up request that matches the tab; called by the button and repeatedly by
    /// `Update` while held.
    /// </summary>
    public void SkillLvUp_OnClick()
    {
        switch (currentTab)
        {
            case eTab.Weapon:
            case eTab.Passive:
                SendSkillLvUp();
                break;
            case eTab.Warrior:
                SendWarriorSkillLvUp();
                break;
            case eTab.WarriorExtraSkill:
                SendWarriorExtraSkillLvUp();
                break;
        }
    }

    /// <summary>
    /// Finds the skill icon beside the pressed level-up button to host the success effect, and
    /// starts the hold that `Update` repeats.
    /// </summary>
    public void SkillLvUp_OnPress()
    {
        sprite_PressSkillSprite = UIEventTrigger.current.transform.parent.FindChild("Sprite_Skill").GetComponent<UISprite>();
        pressSkillLvUp = true;
    }
    /// <summary>
    /// Ends the hold and resets the counter to 1, so the next press sends at once.
    /// </summary>
    public void SkillLvUp_Release()
    {
        pressSkillLvUp = false;
        sendSkillLvUpCount = 1;
    }
    #endregion

    #region 增加熱鍵欄
    /// <summary>
    /// Handles a drop on a hot-key slot. It does nothing unless a weapon skill drag is active or
    /// just ended.
    /// </summary>
    public void RoleSkill_Drop()
    {
        if (!skillItemIsPress)
            return;

        SendSetHotKey();
    }
    #endregion
    #endregion

    #region 切換tab button
    /// <summary>
    /// Handles clicks on the right-hand list. The clicked value is `dataIndex + 1`: a weapon, a
    /// passive kind or a one-based warrior position, depending on the tab.
    /// </summary>
    public void TabItemBtn_OnClick()
    {
        switch (currentTab)
        {
            case eTab.Weapon:
                RoleWeaponClick();
                break;
            case eTab.Passive:
                CareerClick();
                break;
            case eTab.Warrior:
                WarriorClick();
                break;
            case eTab.WarriorExtraSkill:
                WarriorExtraSkillWarriorClick();
                break;
        }
    }

    void RoleWeaponClick()
    {
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        // The one-based trigger value is the `EWeapon` value itself. The hot-key bar is redrawn
        // before the skill list because both depend on `currentWeapon`.
        currentWeapon = (EWeapon)(byte)dataIndex;

        SetHotKeyShow();
        UpdateShowSkill();
    }
    void CareerClick()
    {
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        currentPassiveSkill = (EPassiveSkillKind)(byte)dataIndex;
        UpdateShowSkill();
    }
    void WarriorClick()
    {
        // Selecting a warrior also clears its red dot before its skills are loaded and drawn.
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        pressWarriorIndex = (ushort)dataIndex;
        Singleton<Skill>.Inst.RemoveWarriorRedDot(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        UpdateUIRedDot();
        UpdateShowSkill();
    }
    /// <summary>
    /// On the extra-skill tab, choosing a warrior redraws its hot keys and the lists. The bag
    /// itself is not reloaded.
    /// </summary>
    void WarriorExtraSkillWarriorClick()
    {
        int dataIndex = (int)UIEventTrigger.current.triggerInfo;
        pressWarriorIndex = (ushort)dataIndex;
        ClearPressSkill();
        SetExtraSkillHotKey();
        skillController.UpdateTo(0, 0);
        warriorExtraSkillController.Refresh();
        weaponController.Refresh();
    }

    /// <summary>
    /// Reloads `showSkill` for the new weapon, kind or warrior, selects its first skill, redraws
    /// the description, scrolls the grid to the top, and refreshes the right list so its highlight
    /// moves.
    /// </summary>
    void UpdateShowSkill()
    {
        InitShowSkill();
        SetSkillDescribe();
        skillController.UpdateTo(0, 0);
        weaponController.Refresh();
    }
    #endregion

    #region 英靈技能
    /// <summary>
    /// The clicked button carries the `ESkillUseKind` category set in `OnLoadComplete`; switching
    /// category rebuilds the bag.
    /// </summary>
    public void WarriorExtraSkillTab_OnClick()
    {
        currentWarriorExtraSkill = (ESkillUseKind)(byte)UIEventTrigger.current.triggerInfo;
        UpdateSkillBag();
    }
    /// <summary>
    /// Selects a bag skill by its zero-based index, lights it, shows its description, and opens the
    /// action panel at the clicked cell.
    /// </summary>
    public void WarriorExtraSkill_OnClick()
    {
        pressExtraSkillBagIndex = (int)UIEventTrigger.current.triggerInfo;
        warriorExtraSkillController.Refresh();
        SetSkillDescribe();
        OpenExtraSkillHintGroup();
        Label_ExtraSkillCenterHint.text = string.Empty;
    }

    /// <summary>
    /// Selects an equipped extra skill. It does nothing while extra skills are closed, when the
    /// slot is past the warrior's hot keys, or when the slot's id or level is 0.
    /// </summary>
    public void WarriorExtraSkillHotKey_OnClick()
    {
        if (!Singleton<Skill>.Inst.IsExtraSkillOpen())
            return;

        int hotKeyIndex = (int)UIEventTrigger.current.triggerInfo;
        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        if ((hotKeyIndex - 1) >= warrior.hotKey.Length)
            return;
        if (warrior.hotKey[hotKeyIndex - 1].skillId == 0 ||
            warrior.hotKey[hotKeyIndex - 1].skillLv == 0)
            return;
        pressExtraSkillHotKeyIndex = hotKeyIndex;
        isPressExtraSkillHotKey = true;
        SetExtraSkillHotKey();
        SetSkillDescribe();
        OpenExtraSkillHintGroup();
        Label_ExtraSkillCenterHint.text = string.Empty;
    }

    /// <summary>
    /// Opens the action panel. The equip button label depends on whether the selection is a hot key
    /// or a bag skill. The panel is then resized and placed next to the clicked trigger.
    /// </summary>
    void OpenExtraSkillHintGroup()
    {
        Panel_ExtraSkillHint.SetActive(true);
        if(isPressExtraSkillHotKey)
        {
            Label_ExtraSkillEquiptButton.text = Text.Get(52439);
        }
        else
        {
            Label_ExtraSkillEquiptButton.text = Text.Get(52414);
        }
        ResetWarriorExtraSkillHitGroupShow();
        ResetWarriorExtraSkillHitGroupLocation();
    }

    /// <summary>
    /// The break-down button adds height: 207 with it, 141 without.
    /// </summary>
    void ResetWarriorExtraSkillHitGroupShow()
    {
        bool isNeedShowBreakDown = IsNeedShowBreakDown();
        sprite_BreakDownButton.gameObject.SetActive(isNeedShowBreakDown);
        if (isNeedShowBreakDown)
        {
            sprite_HintGroupBG.height = 207;
        }
        else
        {
            sprite_HintGroupBG.height = 141;
        }
    }
    /// <summary>
    /// Starts at the clicked trigger. Beyond local x 384 the panel opens to the left, otherwise to
    /// the right, by half its width. Below local y −72 it moves up; otherwise down. Example: with
    /// break-down, 207/3 = 69 plus 66 lifts it 135; without, 141/2 = 70 with integer division
    /// lowers it 70.
    /// </summary>
    void ResetWarriorExtraSkillHitGroupLocation()
    {
        HintGroup.transform.position = UIEventTrigger.current.gameObject.transform.position;

        float xDis = 0f;
        float yDis = 0f;
        if (HintGroup.transform.localPosition.x > 384)
        {
            xDis = - sprite_HintGroupBG.width/2;
        }
        else
        {
            xDis = sprite_HintGroupBG.width/2;
        }

        int haveButtonCount = 2;
        if(IsNeedShowBreakDown())
        {
            haveButtonCount = 3;
        }
        if (HintGroup.transform.localPosition.y < -72)
        {
            int heightAdd = IsNeedShowBreakDown()?66:0;
            yDis = - sprite_HintGroupBG.height/haveButtonCount - heightAdd;
        }
        else
        {
            yDis = sprite_HintGroupBG.height/ haveButtonCount;
        }

        HintGroup.transform.localPosition = new Vector3(HintGroup.transform.localPosition.x + xDis,
               HintGroup.transform.localPosition.y - yDis,
               HintGroup.transform.localPosition.z);
    }

    /// <summary>
    /// Break-down is offered only for bag skills above level 1; hot-key skills never show it.
    /// </summary>
    bool IsNeedShowBreakDown()
    {
        WarriorExtraSkill warriorSkillData = GetPressExtraSkill();
        return warriorSkillData.skillLv > 1 && !isPressExtraSkillHotKey;
    }

    public void WarriorExtraSkillEquipt_OnClick()
    {
        SendEquiptWarriorExtraSkill();
    }

    /// <summary>
    /// Asks for confirmation before breaking down a bag skill of level 2 or more. The count
    /// returned is `itemFormula` at one level lower. Level 2 uses a shorter message; higher levels
    /// also name the level left. Each has a variant chosen by `IsOverFlowAfterAddCount`.
    /// </summary>
    public void ExtraSkillBreakDown_OnClick()
    {
        WarriorExtraSkill warriorSkillData = GetPressExtraSkill();
        if ((warriorSkillData.skillLv - 1) <= 0)
            return;

        string title = string.Empty;
        string name = Function.GetSkillName(warriorSkillData.skillId);
        SkillData skilldata = Singleton<Data>.Inst.skillData[warriorSkillData.skillId];
        int returnCount = Function.GetFormulaResult(skilldata.itemFormula, new int[] { (warriorSkillData.skillLv - 1) });
        if ((warriorSkillData.skillLv - 1) <= 1)
        {
            uint messageId = 0;
            if (Singleton<Skill>.Inst.IsOverFlowAfterAddCount(warriorSkillData, returnCount))
            {
                messageId = 52916;
            }
            else
            {
                messageId = 52915;
            }
            title = string.Format(Text.Get(messageId), name, warriorSkillData.skillLv, name, returnCount);
        }
        else
        {
            uint messageId = 0;
            if(Singleton<Skill>.Inst.IsOverFlowAfterAddCount(warriorSkillData, returnCount))
            {
                messageId = 52887;
            }
            else
            {
                messageId = 52886;
            }
            title = string.Format(Text.Get(messageId), name, warriorSkillData.skillLv, name, warriorSkillData.skillLv - 1, name, returnCount);
        }

        UIs.OpenUI<UICheckBox>(Text.Get(52885), title, Text.Get(801)
            , Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BreakDownResult));
    }

    /// <summary>
    /// Closes the dialog. Any result other than OK re-shows the action panel and sends nothing.
    /// </summary>
    public void BreakDownResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        if (result != UICheckBox.ECheckResult.OK)
        {
            Panel_ExtraSkillHint.SetActive(true);
            return;
        }
        SendExtraSkillBreakDown();
    }
    #endregion
    #region 发包
    /// <summary>
    /// 角色技能升級包
    /// </summary>
    void SendSkillLvUp()
    {
        // A selection without skill data clears the panel and ends any hold, so `Update` stops
        // retrying.
        if (!Singleton<Data>.Inst.skillData.ContainsKey(pressSkillID))
        {
            ClearPressSkill();
            SkillLvUp_Release();
            return;
        }

        List<TryItemData> requireItemList;
        // `IsShowSkillCanLvUp` also returns the bag items to spend. If the skill cannot level up,
        // the hold ends instead of repeating.
        if (!Singleton<Skill>.Inst.IsShowSkillCanLvUp(pressSkillID, GetSkillUiKind(), pressWarriorIndex, out requireItemList))
        {
            SkillLvUp_Release();
            return;
        }

        // Packet: skill id, item count as a byte, then for each item its bag index, item index as
        // a byte, item id and amount. `sendSkillLvUp` then blocks repeats until the reply.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(pressSkillID);
        ClientSocket.sendPacket.Add((byte)requireItemList.Count);
        for (int i = 0; i < requireItemList.Count; i++)
        {
            ClientSocket.sendPacket.Add(requireItemList[i].bagIndex);
            ClientSocket.sendPacket.Add((byte)requireItemList[i].itemIndex);
            ClientSocket.sendPacket.Add(requireItemList[i].itemId);
            ClientSocket.sendPacket.Add(requireItemList[i].itemNum);
        }
        ClientSocket.Send((byte)eFunctionKind.AboutSkill, (byte)eFunctionOrder.SkillLvUp, ClientSocket.sendPacket);

        sendSkillLvUp = true;
    }

    /// <summary>
    /// Sends the current weapon's full four-slot hot-key layout with the dragged skill placed in
    /// the drop slot. Attacks and skills at level 0 or below are not placed.
    /// </summary>
    void SendSetHotKey()
    {
        int hotKeyIndex = (int)UIEventTrigger.current.triggerInfo;

        int sameKeyIndex = -1;
        // 武器技能只能放當前武器欄位上
        if (Singleton<Skill>.Inst.IsAttack(pressSkillID))
        {
            return;
        }

        if (Singleton<Skill>.Inst.GetShowSkillLv(pressSkillID) <= 0)
        {
            return;
        }

        // 武器技能不可跨武器排列
        bool otherWeapon = false;
        // Looks for the dragged skill among the current weapon's slots. If found, `sameKeyIndex`
        // records where, and `otherWeapon` is set.
        for (int i = 0; i < MAX_WEAPON_SKILL; i++)
        {
            if (pressSkillID == Singleton<Role>.Inst.GetWeaponSkillID(currentWeapon, (byte)(i + 1)))
            {
                sameKeyIndex = i;
                otherWeapon = true;
                break;
            }
        }

        #region 处理跨武器安放和本武器安放
        SkillHotKey skillHotKey = new SkillHotKey();
        // When the skill is already in a slot, the two slots swap. Example: [A,B,C,D] with C
        // dropped on slot 0 gives [C,B,A,D]. Dropping on its own slot changes nothing, because the
        // drop slot is checked first.
        if (otherWeapon)
        {
            ushort otehrId = Singleton<Role>.Inst.GetWeaponSkillID(currentWeapon, (byte)(hotKeyIndex + 1));
            skillHotKey.skillId = new ushort[MAX_WEAPON_SKILL];
            for (int i = 0; i < MAX_WEAPON_SKILL; i++)
            {
                if (i == hotKeyIndex)
                {
                    skillHotKey.skillId[i] = pressSkillID;
                }
                else if (i == sameKeyIndex)
                {
                    skillHotKey.skillId[i] = otehrId;
                }
                else
                {
                    skillHotKey.skillId[i] = Singleton<Role>.Inst.GetWeaponSkillID(currentWeapon, (byte)(i + 1));
                }
            }
        }
        else
        {
            // A skill not yet on the bar overwrites the drop slot's skill; the other slots keep
            // their current skills.
            skillHotKey.skillId = new ushort[MAX_WEAPON_SKILL];
            for (int i = 0; i < MAX_WEAPON_SKILL; i++)
            {
                if (i == hotKeyIndex)
                {
                    skillHotKey.skillId[i] = pressSkillID;
                }
                else
                {
                    skillHotKey.skillId[i] = Singleton<Role>.Inst.GetWeaponSkillID(currentWeapon, (byte)(i + 1));
                }
            }
        }
        #endregion

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)currentWeapon);
        ClientSocket.sendPacket.Add(skillHotKey);

        ClientSocket.Send((byte)eFunctionKind.AboutSkill, (byte)eFunctionOrder.SetPartHotKey, ClientSocket.sendPacket);
    }

    //武將技能升級
    void SendWarriorSkillLvUp()
    {
        // The server identifies the skill by its one-based position in `showSkill`. 0 means the
        // selected skill is not in the list, and the request is dropped with the selection
        // cleared.
        byte skillIndex = 0;

        for (byte i = 0; i < Singleton<Skill>.Inst.showSkill.Count; i++)
        {
            if (Singleton<Skill>.Inst.showSkill[i][(int)skillAy.ID] == pressSkillID)
            {
                skillIndex = (byte)(i + 1);
                break;
            }
        }

        if (skillIndex <= 0)
        {
            ClearPressSkill();
            SkillLvUp_Release();
            return;
        }

        List<TryItemData> requireItemList;
        if (!Singleton<Skill>.Inst.IsShowSkillCanLvUp(pressSkillID, GetSkillUiKind(), pressWarriorIndex, out requireItemList))
        {
            SkillLvUp_Release();
            return;
        }

        // Packet: warrior index, skill position, item count, then the same four fields per item as
        // the role level-up.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((ushort)Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        ClientSocket.sendPacket.Add(skillIndex);
        ClientSocket.sendPacket.Add((byte)requireItemList.Count);
        for (int i = 0; i < requireItemList.Count; i++)
        {
            ClientSocket.sendPacket.Add(requireItemList[i].bagIndex);
            ClientSocket.sendPacket.Add((byte)requireItemList[i].itemIndex);
            ClientSocket.sendPacket.Add(requireItemList[i].itemId);
            ClientSocket.sendPacket.Add(requireItemList[i].itemNum);
        }
        ClientSocket.Send((byte)eFunctionKind.AboutWarrior, (byte)eFunctionOrder.WarriorSkillLvUp, ClientSocket.sendPacket);

        sendSkillLvUp = true;
    }
    /// <summary>
    /// Packet: 2 when the selection is a hot key, 1 when it is a bag skill; then warrior index,
    /// hot-key slot from the skill's category, skill id and level.
    /// </summary>
    public void SendEquiptWarriorExtraSkill()
    {
        if (!Singleton<Skill>.Inst.IsExtraSkillOpen())
            return;

        WarriorExtraSkill warriorSkillData = GetPressExtraSkill();
        if (warriorSkillData == null)
            return;

        ClientSocket.sendPacket.Clear();
        if (isPressExtraSkillHotKey)
        {
            ClientSocket.sendPacket.Add((byte)2);
        }
        else
        {
            ClientSocket.sendPacket.Add((byte)1);
        }
        ClientSocket.sendPacket.Add((ushort)Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        ClientSocket.sendPacket.Add((byte)GetHotKeyIndex(warriorSkillData));
        ClientSocket.sendPacket.Add(warriorSkillData.skillId);
        ClientSocket.sendPacket.Add(warriorSkillData.skillLv);
        ClientSocket.Send((byte)eFunctionKind.AboutWarrior, (byte)eFunctionOrder.EquiptWarriorExtraSkill, ClientSocket.sendPacket);
    }

    /// <summary>
    /// Packet: the warrior index when the skill is on a hot key, 0 for a bag skill; then skill id
    /// and level.
    /// </summary>
    public void SendWarriorExtraSkillLvUp()
    {
        WarriorExtraSkill warriorSkillData = GetPressExtraSkill();
        if (warriorSkillData == null)
            return;

        if (!Singleton<Skill>.Inst.IsExtraSkillCanLvUp(warriorSkillData))
            return;

        ClientSocket.sendPacket.Clear();
        if (isPressExtraSkillHotKey)
        {
            ClientSocket.sendPacket.Add(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
        }
        else
        {
            ClientSocket.sendPacket.Add((ushort)0);
        }
        ClientSocket.sendPacket.Add(warriorSkillData.skillId);
        ClientSocket.sendPacket.Add(warriorSkillData.skillLv);
        ClientSocket.Send((byte)eFunctionKind.AboutWarrior, (byte)eFunctionOrder.WarriorExtraSkillLvUp, ClientSocket.sendPacket);
    }

    /// <summary>
    /// Builds the selected extra skill from the chosen warrior's hot-key slot (one-based index
    /// minus 1) or returns the bag entry at `pressExtraSkillBagIndex`. The matching index must be
    /// valid for the active source.
    /// </summary>
    WarriorExtraSkill GetPressExtraSkill()
    {
        WarriorExtraSkill warriorSkillData = new WarriorExtraSkill();
        if (isPressExtraSkillHotKey)
        {
            WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Skill>.Inst.warriorIndexs[pressWarriorIndex - 1]);
            warriorSkillData.skillId = warrior.hotKey[pressExtraSkillHotKeyIndex - 1].skillId;
            warriorSkillData.skillLv = warrior.hotKey[pressExtraSkillHotKeyIndex - 1].skillLv;
        }
        else
        {
            warriorSkillData = Singleton<Skill>.Inst.warriorExtraSkillShow[pressExtraSkillBagIndex];
        }

        return warriorSkillData;
    }

    /// <summary>
    /// Maps a skill's category to its hot-key slot: Lost 1, Secret 2, God 3, and 0 for any other
    /// category.
    /// </summary>
    byte GetHotKeyIndex(WarriorExtraSkill warriorExtraSkill)
    {
        byte index = 0;
        switch (Singleton<Data>.Inst.skillData[warriorExtraSkill.skillId].useKind)
        {
            case ESkillUseKind.Lost:
                index = 1;
                break;
            case ESkillUseKind.Secret:
                index = 2;
                break;
            case ESkillUseKind.God:
                index = 3;
                break;
        }
        return index;
    }

    /// <summary>
    /// Sends the selected skill's id and level for break-down, then closes the action panel and
    /// clears the selection.
    /// </summary>
    public void SendExtraSkillBreakDown()
    {
        WarriorExtraSkill warriorSkillData = GetPressExtraSkill();
        if (warriorSkillData == null)
            return;
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(warriorSkillData.skillId);
        ClientSocket.sendPacket.Add(warriorSkillData.skillLv);
        ClientSocket.Send((byte)eFunctionKind.AboutWarrior, (byte)eFunctionOrder.ExtraSkillBreakDown, ClientSocket.sendPacket);
        CloseHint_OnClick();
    }
    #endregion
}
