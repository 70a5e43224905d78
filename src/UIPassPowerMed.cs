/*
 * Drives the panel where a medicine item passes power from one chosen warrior to a target warrior.
 * OnOpenUI reads the item, bag slot and target, resets the view and fills a sorted, recycled
 * scroll list of the player's other warriors. Warrior_OnClick records the source, Confirm_OnClick
 * checks level and star rules and sends the use request, and isSend blocks repeat sends until it
 * is cleared. The static OnShowResult and OnShowSoulValue then switch the visible panel to the
 * result view and fill it from Warrior and Bag data. nowType, taken from the item's first effect,
 * decides which result blocks are filled and laid out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * UIPassPowerMed         傳承用藥的UI處理
 */
public class UIPassPowerMed : UIController
{
    /// <summary>
    /// Values match the kind of the item's first effect, which OnOpenUI casts straight to this
    /// enum, so the numbers 1 to 3 must stay as they are.
    /// </summary>
    private enum Type
    {
        normal_Type=1, //普通
        perfect_Type=2, //完美
        advance_normalType=3, //進階普通
    }


    private const ushort normalType_ItemId = 31062; //普通
    private const ushort perfectType_ItemId = 31063; //完美

    private const ushort advance_normalType_ItemId = 31087; //進階普通 


    #region 物件設定
    public GameObject group_Select; //選擇武將和升級結果ABCD
    public GameObject group_Result; //藥劑結果ABCD
    public GameObject StarGroupObj; //升星物件
    public GameObject underGroup; //藥劑結果BC

    public UILabel label_targetInfo; //目標武將名稱
    
    public UIScrollView scrollView_Warrior;
    public UIScrollView scrollView_WarriorSource;
    public UIScrollController scrollController_Warrior;
    private UIGrid starGrid;
    
    /// <summary>
    /// Cached widgets indexed as [line, item], matching the indices the scroll controller passes to
    /// OnItemUpdate.
    /// </summary>
    private WarriorItem[,] warriorItems; //武將列表
 


    /// <summary>
    /// Set from OnOpenUI and left out of the selectable list, so it can never also be the source.
    /// </summary>
    private ushort targetNpcId; //要用藥的目標武將
    /// <summary>
    /// Zero means no source is chosen, and Confirm_OnClick does nothing in that state.
    /// </summary>
    private ushort selectNpcId; //要使用藥劑的武將
    private Type nowType; //ABCD

    #endregion

    #region 結果組件設定
    public UITexture[] textureBG; //BG
    
    public UITexture warrior_texture; //武將大圖
    public UILabel warrior_nameLabel; //名稱
    public GameObject[] warrior_StarSpriteAy; //星星
    public UILabel levelLabel; //等級 
    public UILabel[] medLabels; //加成
    public UILabel[] gymLandLabels; //強化裝備
    public UISprite[] sealandSprites; //寶石

    public UISprite[] sealand2Sprites; //聖石
    public UISprite[] skillSprites; //技能圖示
    public UILabel[] skillLabels; //技能等級

    public UILabel[] enchanseLabels; // 強化裝備
    public UILabel[] soulValueLabels; //魂素 生命→防禦 6個

    #endregion

    #region 設定資料

    private List<ushort> warriorList = new List<ushort>();
    public Transform perfectMedInfoStart;
    public Transform normalMedInfoStart;
    /// <summary>
    /// x holds the perfect block's starting local y and y holds the normal block's, both captured
    /// in OnLoadComplete so UpdateInfoActive can move the blocks back.
    /// </summary>
    private Vector2 perfectHeight = new Vector2();




    #endregion

    #region 執行資料
    /// <summary>
    /// Item id, bag index and slot index arrive together in OnOpenUI and are passed unchanged to
    /// Send_UseItem.
    /// </summary>
    ushort itemID = 0; 
    byte bagIndex = 0;
    byte itemIndex = 0;

    public float scrollWarroirHeight;
    /// <summary>
    /// Scroll clip offset and height captured once after load, and restored on every open so the
    /// list starts from its first position.
    /// </summary>
    private Vector2 scrollWarroirPanelOffset = Vector2.zero; 

    /// <summary>
    /// Set after a request is sent and cleared on each open or by IsSendSetFalse, while it is true
    /// new selections and confirms are ignored.
    /// </summary>
    private bool isSend = false; //是否送過請求
    #endregion

    #region 結果資料
    /// <summary>
    /// Makes UpdateResultBase run once per opening, because it starts an asynchronous texture load.
    /// </summary>
    private bool resultBaseSet = false; //是否設定過ABCD

    /// <summary>
    /// Flips every frame in Update, moving the star group back and forth.
    /// </summary>
    private bool shaked = false;
    #endregion

    #region 結果更新
    /// <summary>
    /// Fills name, stars and portrait of the source warrior. If the warrior is not owned (index 0)
    /// or has no npc data, it returns without setting the flag, so a later call tries again.
    /// </summary>
    public void UpdateResultBase()
    {
        if (!resultBaseSet)
        {
            ushort index = Singleton<Warrior>.Inst.GetWarriorIndex(selectNpcId);
            if (index == 0)
            {
                return;
            }

            WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(index);

            if (!Singleton<Data>.Inst.npcData.ContainsKey(selectNpcId))
            {
                return;
            }

            NpcData npcData = Singleton<Data>.Inst.npcData[selectNpcId];
            warrior_nameLabel.text = WarriorUtil.NpcName(warriorSaveData);
            for (int i = 0; i < 5; i++)
            {
                // Star object i is shown when star > i, so star 3 lights objects 0 to 2 out of 5.
                warrior_StarSpriteAy[i].SetActive((warriorSaveData.star > i));
            }
            if (!starGrid)
                starGrid = StarGroupObj.GetComponent<UIGrid>();
            starGrid.enabled = true;
            string textureName = "Warrior_" + npcData.warriorImage;
            TextureManager.Load(textureName, BaseCallBack, null);
            resultBaseSet = true;
        }
    } //更新基本資訊

    /// <summary>
    /// Only perfect medicine shows the twelve extra attributes. The label order is fixed by index
    /// and must match the layout.
    /// </summary>
    public void UpdateMedDetail()
    {
        if (nowType == Type.perfect_Type)
        {
            medLabels[0].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.MagicPowerAdd);
            medLabels[1].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.DefenseAdd);
            medLabels[2].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.HpAdd);
            medLabels[3].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.PhysicalPowerAdd);

            medLabels[4].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.BlockRateAdd);
            medLabels[5].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.AntiBlockRateAdd);
            medLabels[6].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.CriticalRateAdd);
            medLabels[7].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.AntiCriticalRateAdd);

            medLabels[8].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.HitRateAdd);
            medLabels[9].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.DodgeRateAdd);
            medLabels[10].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.BlockValueAdd);
            medLabels[11].text = "+" + Singleton<Warrior>.Inst.GetExtraAttribute(selectNpcId, EAttribute.CriticalValueAdd);
        }
    }

    /// <summary>
    /// Writes six soul values in the order Hp, Atk, Magic, Def, Cri, CriDef, only for perfect
    /// medicine, using the inventory index of the source warrior.
    /// </summary>
    public void UpdateSoulValue()
    {
        if (nowType == Type.perfect_Type)
        {
            ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(selectNpcId);
            soulValueLabels[0].text = "+" + Singleton<Bag>.Inst.GetSoulData(warriorIndex, EFightFormulaAttribute.Hp);
            soulValueLabels[1].text = "+" + Singleton<Bag>.Inst.GetSoulData(warriorIndex, EFightFormulaAttribute.Atk);
            soulValueLabels[2].text = "+" + Singleton<Bag>.Inst.GetSoulData(warriorIndex, EFightFormulaAttribute.Magic);
            soulValueLabels[3].text = "+" + Singleton<Bag>.Inst.GetSoulData(warriorIndex, EFightFormulaAttribute.Def);
            soulValueLabels[4].text = "+" + Singleton<Bag>.Inst.GetSoulData(warriorIndex, EFightFormulaAttribute.Cri);
            soulValueLabels[5].text = "+" + Singleton<Bag>.Inst.GetSoulData(warriorIndex, EFightFormulaAttribute.CriDef);
        }
    } //更新魂素資訊

    /// <summary>
    /// Called on every open so bonus values from an earlier use do not show before the new ones
    /// arrive.
    /// </summary>
    public void ResetMedDetail()
    {
        foreach (var medLabel in medLabels)
        {
            medLabel.text = "+0";
        }
    }//重置藥劑結果

    /// <summary>
    /// Shows level and skills for all types, and gear-down levels and both gem colour rows only for
    /// perfect medicine. Each loop is bounded by its label or sprite array, so the data arrays must
    /// hold at least as many entries.
    /// </summary>
    public void UpdateResultDetail()
    {
        if (!Singleton<Data>.Inst.npcData.ContainsKey(selectNpcId))
        {
            return;
        }

        NpcData npcData = Singleton<Data>.Inst.npcData[selectNpcId];

        ushort index = Singleton<Warrior>.Inst.GetWarriorIndex(selectNpcId);
        if (index == 0)
        {
            return;
        }
        WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(index);
        levelLabel.text = "Lv." + warriorData.level;

        if (nowType == Type.perfect_Type)
        {
            for (int i = 0; i < gymLandLabels.Length; i++)
            {
                gymLandLabels[i].text = "+" + warriorData.gearLvDown[i];
            }

            for (int i = 0; i < sealandSprites.Length; i++)
            {
                sealandSprites[i].color = ItemUtil.Get_GemLvColor(warriorData.gemLv[i]);
            }
            
            for (int i = 0; i < sealand2Sprites.Length; i++)
            {
                sealand2Sprites[i].color = ItemUtil.Get_GemLvColor(warriorData.gem2Lv[i]);
            }
        }

        
        // Slots 0 to 2 take attack, backup and normal skills, and the skill level index matches
        // the slot.
        skillSprites[0].spriteName = Function.GetSkillPicture(npcData.attackSkill);
        skillLabels[0].text = "Lv." + warriorData.skillLv[0];
        skillSprites[1].spriteName = Function.GetSkillPicture(npcData.backupSkill);
        skillLabels[1].text = "Lv." + warriorData.skillLv[1];
        skillSprites[2].spriteName = Function.GetSkillPicture(npcData.normalSkill);
        skillLabels[2].text = "Lv." + warriorData.skillLv[2];

        int j = 0;
        // Slots 3 to 5 show passive skills 0 to 2 through j, while skill levels keep the slot
        // index, so passive 0 uses skillLv[3].
        for (int i = 3; i < 6; i++)
        {
            skillSprites[i].spriteName = Function.GetSkillPicture(npcData.passiveSkill[j]);
            skillLabels[i].text = "Lv." + warriorData.skillLv[i];
            j++;
        }

        for (int i = 0; i < enchanseLabels.Length; i++)
        {
            enchanseLabels[i].text = "+" + warriorData.gearLv[i];
        }
    }
    #endregion

    #region 結果BG
    /// <summary>
    /// A null texture is ignored, and the portrait object is only turned on once a texture has
    /// arrived.
    /// </summary>
    private void BaseCallBack(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }

        warrior_texture.gameObject.SetActive(true);
        warrior_texture.mainTexture = texture;
    }

    /// <summary>
    /// Puts the same loaded background on every texture in textureBG.
    /// </summary>
    private void BaseBGCallBack(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }

        foreach (var t in textureBG)
        {
            t.mainTexture = texture;
        }
    }

    private void LoadBg()
    {
        TextureManager.Load("store_pap", BaseBGCallBack, null);
    }
    #endregion

    #region 武將清單
    private class WarriorItem
    {
        public UISprite sprite_BG;

        public UIEventTrigger eventTrigger;

        public UILabel label_Name;

        public UIWarriorController warriorWidget;

        public UILabel label_Level;
    }

    /// <summary>
    /// Runs once when the scroll controller builds its reusable rows. Each row's components are
    /// found by child name, so renaming those children in the prefab breaks this lookup.
    /// </summary>
    private void ScrollController_Warrior_OnInit(GameObject[,] items)
    {
        warriorItems = new WarriorItem[items.GetLength(0), items.GetLength(1)];

        for (int index1 = 0; index1 < items.GetLength(0); index1++)
        {
            for (int index2 = 0; index2 < items.GetLength(1); index2++)
            {
                warriorItems[index1, index2] = new WarriorItem();
                warriorItems[index1, index2].sprite_BG = items[index1, index2].transform.FindChild("Sprite_Select").GetComponent<UISprite>();
                warriorItems[index1, index2].eventTrigger = items[index1, index2].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                warriorItems[index1, index2].label_Name = items[index1, index2].transform.FindChild("Label_Name").GetComponent<UILabel>();
                warriorItems[index1, index2].warriorWidget = items[index1, index2].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();
                warriorItems[index1, index2].label_Level = items[index1, index2].transform.FindChild("Label_Level").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Binds one warriorList entry to a recycled row. It returns false for an index outside the
    /// list or an npc without data, which the controller receives as the result for that row.
    /// </summary>
    private bool ScrollController_Warrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= warriorList.Count)
        {
            return false;
        }
        

        if (!Singleton<Data>.Inst.npcData.ContainsKey(warriorList[dataIndex]))
        {
            return false;
        }

        NpcData npcData = Singleton<Data>.Inst.npcData[warriorList[dataIndex]];

        ushort index = Singleton<Warrior>.Inst.GetWarriorIndex(warriorList[dataIndex]);

        WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(index);
        // The selection frame is white only for the current source warrior and grey for the
        // others.
        warriorItems[lineIndex, itemIndex].sprite_BG.color = warriorData.npcId == selectNpcId ? Color.white : Consts.Unity_Color_Gray;

        warriorItems[lineIndex, itemIndex].label_Name.text = Function.GetNpcName(npcData.Id, true);

        warriorItems[lineIndex, itemIndex].warriorWidget.UpdateWidget(false, warriorList[dataIndex], 0, null);

        warriorItems[lineIndex, itemIndex].warriorWidget.sprite_Icon.color = warriorData.npcId == npcData.Id ? Color.white : Color.gray;


        // The npc id is stored so Warrior_OnClick can read it back as a ushort.
        warriorItems[lineIndex, itemIndex].eventTrigger.triggerInfo = warriorData.npcId;

        // Level text and orange colour are written only when the saved warrior matches this npc.
        if (warriorData.npcId == npcData.Id)
        {
            warriorItems[lineIndex, itemIndex].label_Level.text = "Lv." + warriorData.level;
            warriorItems[lineIndex, itemIndex].label_Level.color = Consts.Unity_Color_Orange;
        }

        return true;
    }
    #endregion

    #region 執行

    /// <summary>
    /// Callbacks must be set before Initialize so the row cache is built by OnInit. The anchor
    /// heights and scroll origin are captured here, before any layout change.
    /// </summary>
    protected override void OnLoadComplete()
    {
        scrollController_Warrior.OnInitializeEnd = ScrollController_Warrior_OnInit;

        scrollController_Warrior.OnItemUpdate = ScrollController_Warrior_OnUpdate;

        scrollController_Warrior.Initialize();



        perfectHeight.x = perfectMedInfoStart.localPosition.y;
        perfectHeight.y = normalMedInfoStart.localPosition.y;

        scrollWarroirPanelOffset = scrollView_WarriorSource.panel.clipOffset;
        scrollWarroirHeight = scrollView_WarriorSource.transform.localPosition.y;
        base.OnLoadComplete();
    }

    /// <summary>
    /// Perfect medicine shows both blocks at their original heights. Other types hide the perfect
    /// block and the lower group and move the normal block up to the perfect block's height,
    /// closing the gap.
    /// </summary>
    public void UpdateInfoActive()
    {
        if (nowType == Type.perfect_Type)
        {
            perfectMedInfoStart.gameObject.SetActive(true);
            underGroup.gameObject.SetActive(true);
            perfectMedInfoStart.localPosition = new Vector3(0, perfectHeight.x,0);
            normalMedInfoStart.localPosition = new Vector3(0, perfectHeight.y, 0);

        }
        else
        {
            perfectMedInfoStart.gameObject.SetActive(false);
            underGroup.gameObject.SetActive(false);
            normalMedInfoStart.localPosition = new Vector3(0, perfectHeight.x, 0);
        }
    } //監測是否要開啟結果視窗的物件

    /// <summary>
    /// Swaps the selection view for the result view, then fills base info, details and layout in
    /// that order.
    /// </summary>
    public void ShowResult()
    {
        group_Select.SetActive(false);
        group_Result.SetActive(true);


        UpdateResultBase();
        UpdateResultDetail();
        UpdateInfoActive();

    }



    /// <summary>
    /// Sort comparer: owned warriors (index not 0) come first, then higher level, then higher exp,
    /// and last the larger npc id. For example A at level 30 and B at level 25 gives -1, so A is
    /// listed first. Level and exp are compared only when both saved npc ids are not 0.
    /// </summary>
    private int SortWarrior(ushort a, ushort b)
    {
        ushort indexa = Singleton<Warrior>.Inst.GetWarriorIndex(a);
        ushort indexb = Singleton<Warrior>.Inst.GetWarriorIndex(b);

        WarriorSaveData warriorA = Singleton<Warrior>.Inst.GetWarrior(indexa);
        WarriorSaveData warriorB = Singleton<Warrior>.Inst.GetWarrior(indexb);

        if (indexa != 0 && indexb == 0)
        {
            return -1;
        }

        if (indexa == 0 && indexb != 0)
        {
            return 1;
        }

        if (warriorA.npcId != 0 && warriorB.npcId != 0 && warriorA.level > warriorB.level)
        {
            return -1;
        }
        if (warriorA.npcId != 0 && warriorB.npcId != 0 && warriorA.level < warriorB.level)
        {
            return 1;
        }

        if (warriorA.npcId != 0 && warriorB.npcId != 0 && warriorA.exp > warriorB.exp)
        {
            return -1;
        }
        if (warriorA.npcId != 0 && warriorB.npcId != 0 && warriorA.exp < warriorB.exp)
        {
            return 1;
        }

        if (a > b)
        {
            return -1;
        }

        if (a < b)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Rebuilds the list from every owned warrior except the target and sorts it. With refresh true
    /// the controller redraws in place, otherwise UpdateTo(0, 0) is called.
    /// </summary>
    public void UpdateWarrior(bool refresh)
    {
        warriorList.Clear();
        foreach (WarriorSaveData warriorData in Singleton<Warrior>.Inst.warriors.Values)
        {
            if (targetNpcId != warriorData.npcId)
            {
                warriorList.Add(warriorData.npcId);
            }
            
        }

        warriorList.Sort(SortWarrior);

        if (refresh)
        {
            scrollController_Warrior.Refresh();
        }
        else
        {
            scrollController_Warrior.UpdateTo(0, 0);
        }

    }

    /// <summary>
    /// Moves the star group by +0.1 and -0.1 on alternate frames, so its net position stays the
    /// same while it shakes.
    /// </summary>
    void Update()
    {
        shaked = !shaked;

        if (shaked)
        {
            StarGroupObj.transform.localPosition = new Vector3(StarGroupObj.transform.localPosition.x + 0.1f, StarGroupObj.transform.localPosition.y, StarGroupObj.transform.localPosition.z);
        }
        else
        {
            StarGroupObj.transform.localPosition = new Vector3(StarGroupObj.transform.localPosition.x - 0.1f, StarGroupObj.transform.localPosition.y, StarGroupObj.transform.localPosition.z);
        }
    }
    #endregion

    #region 事件條件

    /// <summary>
    /// New item, slot and target are read only when exactly four parameters are given. An item id
    /// missing from itemData returns before any reset, and the base call is skipped too. Every
    /// other open resets the selection, send flag, result flag and bonus labels and reloads the
    /// list and background.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params System.Object[] paramList)
    {
        if (paramList != null && paramList.Length == 4)
        {
            itemID = (ushort) paramList[0];

            ItemData itemData;

            if (!Singleton<Data>.Inst.itemData.TryGetValue(itemID, out itemData))
            {
                return ;
            }
            // The first effect's kind decides the mode. A kind outside 1 to 3 matches no case in
            // UpdateTargetInfo and leaves the narrative empty.
            nowType = (Type) itemData.effects[0].kind;
            bagIndex = (byte) paramList[1];
            itemIndex = (byte) paramList[2];
            targetNpcId = (ushort) paramList[3]; 
        }

        scrollView_WarriorSource.panel.clipOffset = scrollWarroirPanelOffset;
        scrollView_WarriorSource.transform.localPosition = new Vector3(scrollView_WarriorSource.transform.localPosition.x, scrollWarroirHeight, scrollView_WarriorSource.transform.localPosition.z); 

        group_Select.SetActive(true);
        group_Result.SetActive(false);
        selectNpcId = 0;
        UpdateTargetInfo();
        UpdateWarrior(false);
        isSend = false;
        resultBaseSet = false;
        ResetMedDetail();
        LoadBg();

        base.OnOpenUI(callByPrevius, paramList);
    }

    public void LeftButton_OnClick()
    {
        
    }

    public void RightButton_OnClick()
    {
        
    }

    public void Cancel_OnClick()
    {
        UIs.CloseUI<UIPassPowerMed>();
    }

    /// <summary>
    /// Does nothing without a source or after a send. Both warriors must be owned, and a level rule
    /// that fails aborts with a message. A source with fewer stars asks for confirmation through
    /// SendUse, and otherwise the request is sent at once.
    /// </summary>
    public void Confirm_OnClick()
    {
        if (selectNpcId != 0 && !isSend )
        {
            ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(selectNpcId);
            if (warriorIndex == 0)
            {
                return;
            }
            WarriorSaveData sourceWarriorData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);

            warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(targetNpcId);
            if (warriorIndex == 0)
            {
                return ;
            }
            WarriorSaveData targetWarriorData = Singleton<Warrior>.Inst.GetWarrior(warriorIndex);


            // Normal medicine allows a source up to 80% of the target level, truncated: target 50
            // allows 40, target 3 allows 2 (2.4), and target 1 allows 1.
            ushort level = targetWarriorData.level == 1? (ushort) 1: (ushort) (targetWarriorData.level*0.8f);

            // Perfect and advanced normal medicine only allow a source at or below the target's
            // own level, so target 50 accepts source 50 but not 51.
            bool warnLevel = (nowType == Type.perfect_Type || nowType == Type.advance_normalType) ?  sourceWarriorData.level > targetWarriorData.level : sourceWarriorData.level > level;

            bool warnStar = sourceWarriorData.star < targetWarriorData.star;

            if (warnLevel)
            {
                UIs.AddCenterMessage(Text.Get(52566));
                return;
            }


            if (warnStar)
            {
                UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(52466), Text.Get(820), Text.Get(821), string.Empty, new UICheckBox.CheckCallback(SendUse));
                return ;
            }


            Singleton<Item>.Inst.Send_UseItem(1, itemID, bagIndex, itemIndex, selectNpcId, targetNpcId, 1);
            isSend = true;
        
            return;
        }
    }

    /// <summary>
    /// Dialog callback. The dialog is always closed, and only the first button's OK result sends
    /// the request and sets isSend.
    /// </summary>
    public void SendUse(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        if (result != UICheckBox.ECheckResult.button1_Ok)
            return;

        Singleton<Item>.Inst.Send_UseItem(1, itemID, bagIndex, itemIndex, selectNpcId, targetNpcId, 1);
        isSend = true;

    }

    

    /// <summary>
    /// The narrative text for the medicine type is a format string that receives the target's name.
    /// Without npc data for the target the label is left as it was.
    /// </summary>
    public void UpdateTargetInfo()
    {
        if (!Singleton<Data>.Inst.npcData.ContainsKey(targetNpcId))
        {
            return;
        }

        NpcData targetData = Singleton<Data>.Inst.npcData[targetNpcId];

        string busho = Function.GetNpcName(targetData.Id, true);

        string narrative = string.Empty;

        switch ((Type)nowType)
        {
            case Type.advance_normalType:
                narrative = Text.Get(52897);
                break; 

            case Type.perfect_Type:
                narrative = Text.Get(52346);
                break; 

            case Type.normal_Type:
                narrative = Text.Get(52345);
                break;

        }
        
        label_targetInfo.text = string.Format(narrative, busho);
    } //產生資訊


    /// <summary>
    /// Ignores clicks with no trigger, no payload, a payload that is not a ushort, or a request
    /// already sent. It then records the source and redraws the rows so the highlight moves.
    /// </summary>
    public void Warrior_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }

        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }

        if (!(UIEventTrigger.current.triggerInfo is ushort))
        {
            return;
        }

        if (isSend)
        {
            return;
        }

        selectNpcId = (ushort)UIEventTrigger.current.triggerInfo;
        scrollController_Warrior.Refresh();
    }

    #region 結果
    /// <summary>
    /// Entry point for code outside this panel, and it does nothing unless the panel is visible.
    /// With isMedUpdate true only the bonus labels are refreshed, otherwise the full result view is
    /// shown.
    /// </summary>
    public static void OnShowResult(bool isMedUpdate)
    {
        if (UIs.Visible<UIPassPowerMed>())
        {
            if (isMedUpdate)
            {
                UIs.GetUI<UIPassPowerMed>().UpdateMedDetail();
            }
            else
            {
                UIs.GetUI<UIPassPowerMed>().ShowResult();
            }
        }
    }

    /// <summary>
    /// Refreshes soul values only while the panel is visible, and UpdateSoulValue itself acts only
    /// for perfect medicine.
    /// </summary>
    public static void OnShowSoulValue()
    {
        if (UIs.Visible<UIPassPowerMed>())
        {
            UIs.GetUI<UIPassPowerMed>().UpdateSoulValue();
        }
    }
    #endregion

    #endregion


    /// <summary>
    /// Clears the send flag so selection and confirm work again without reopening the panel.
    /// </summary>
    public void IsSendSetFalse()
    {
        isSend = false;
    }
}
