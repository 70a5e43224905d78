/*
 * Shows each tonic entry's current value against the effect value of its item, page by page,
 * either for the player role (warriorIndex 0) or for one warrior. A scroll controller owns the
 * pages. Its init callback gives each scroll cell ten widgets in a two-column grid, and its update
 * callback fills a page's ten slots from consecutive countTonicData entries. GetCountTonicCount
 * turns entry counts per kind into page counts, which bound the scroll updates and drive the page
 * dots in Update. OnOpenUI stores the indices and scrolls back to the start.
 */
using UnityEngine;

public class UICountTonic : UIController {
    private const int max_CountTonic = 14;
    private const int itemPerRow = 2;
    private const byte itemPerColumn = 5;
    /// <summary>
    /// Ten widgets per page, two across and five down.
    /// </summary>
    private const byte itemPerPage = itemPerRow * itemPerColumn;

    /// <summary>
    /// The widgets of one scroll cell; slot k shows entry page*10+k.
    /// </summary>
    class CountTonicItem
    {
        public CountTonicController[] itemWidgets = new CountTonicController[itemPerPage];
    }

    public UIPanel panel_CountTonic=null;
    public UIScrollController scrollController_CountTonic;
    public PagePointController pagePoint;

    /// <summary>
    /// 0 selects the role's own data; any other value indexes
    /// Singleton&lt;Warrior&gt;.Inst.warriors.
    /// </summary>
    private ushort warriorIndex=0;
    private byte functionIndex = 0;

    CountTonicItem[,] CountTonicItems;

    /// <summary>
    /// The values match the oder field of countTonicData entries and map one to one onto the
    /// EAttribute members of the same name.
    /// </summary>
    public enum ECountTonic
    {
        PhysicalPowerAdd = 51,
        MagicPowerAdd = 52,
        DefenseAdd = 53,
        HpAdd = 54,
        BlockRateAdd = 55,
        AntiBlockRateAdd = 56,
        CriticalRateAdd = 57,
        AntiCriticalRateAdd = 58,
        HitRateAdd = 59,
        DodgeRateAdd = 60,
        BlockValueAdd = 61,
        CriticalValueAdd = 62,
    }

    protected override void OnLoadComplete()
    {
        scrollController_CountTonic.OnInitializeEnd = new DragItemControllerInitEnd(ScrollConutroller_CountTonic_OnInit);
        scrollController_CountTonic.OnItemUpdate = new DragItemUpdateProc(ScrollConutroller_CountTonic_OnUpdate);
        scrollController_CountTonic.Initialize();
    }

    private void ScrollConutroller_CountTonic_OnInit(GameObject[,] item)
    {
        CountTonicItems = new CountTonicItem[item.GetLength(0), item.GetLength(1)];
        for (int i = 0; i < item.GetLength(0); i++)
        {
            for (int j = 0;  j < item.GetLength(1); j++)
            {
                CountTonicItems[i, j] = new CountTonicItem();
                for (int k = 0; k < CountTonicItems[i, j].itemWidgets.Length; k++ )
                {
                    // Slot 0 is the prefab's child Item. The other nine slots are clones of it,
                    // placed under the same parent with the same scale.
                    if(k==0)
                    {
                        CountTonicItems[i, j].itemWidgets[k] = item[i, j].transform.FindChild("Item").GetComponent<CountTonicController>();
                    }
                    else
                    {
                        GameObject temp = (GameObject)GameObject.Instantiate(CountTonicItems[i, j].itemWidgets[0].gameObject);
                        temp.transform.parent = CountTonicItems[i, j].itemWidgets[0].transform.parent;
                        temp.transform.localScale = CountTonicItems[i, j].itemWidgets[0].transform.localScale;
                        CountTonicItems[i, j].itemWidgets[k] = temp.GetComponent<CountTonicController>();
                    }
                    // Offset from slot 0: column k%2 moves 348 units right and row k/2 moves 75
                    // down, so slot 5 sits at (+348, -150) and slot 9 at (+348, -300).
                    CountTonicItems[i, j].itemWidgets[k].transform.localPosition = CountTonicItems[i, j].itemWidgets[0].transform.localPosition + new Vector3(348 * (k % 2), -75 * Mathf.FloorToInt(k / 2), 0f);
                }
            }
        }
    }

    private bool ScrollConutroller_CountTonic_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Rejects cells outside the grid and pages past the page count, returning false for them.
        // The role counts the pages of kinds 0 and 1, and warriors count the pages of kinds 0 and
        // 2.
        if (lineIndex < 0 || lineIndex >= CountTonicItems.GetLength(0)) return false;
        if (itemIndex < 0 || itemIndex >= CountTonicItems.GetLength(1)) return false;
        if (warriorIndex == 0 && dataIndex >= GetCountTonicCount(0) + GetCountTonicCount(1)) return false;
        if (warriorIndex != 0 && dataIndex >= GetCountTonicCount(0) + GetCountTonicCount(2)) return false;

        for (int i = 0; i < CountTonicItems[lineIndex, itemIndex].itemWidgets.Length; ++i)
        {
            // Slots read countTonicData by position, not by kind: page 1 slot 3 reads entry 13,
            // and slots past the end of the array are hidden.
            ushort index = (ushort)(dataIndex * itemPerPage + i);
            if (index < Singleton<Data>.Inst.countTonicData.Length)
            {
                CountTonicItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(true);
                if (warriorIndex == 0)
                {
                    CountTonicItems[lineIndex, itemIndex].itemWidgets[i].lable_Title.text = Text.Get(Singleton<Data>.Inst.countTonicData[index].textIndex);
                    // The detail reads current / cap. The current value is gearLvDown at position
                    // oder-1, and the cap is the first effect value of the entry's item.
                    CountTonicItems[lineIndex, itemIndex].itemWidgets[i].label_Detail.text = string.Format("{0} / {1}", Singleton<Role>.Inst.roleData.gearLvDown[Singleton<Data>.Inst.countTonicData[index].oder - 1], Singleton<Data>.Inst.itemData[(ushort)Singleton<Data>.Inst.countTonicData[index].itemIndex].effects[0].value);
                }
                else
                {
                    // For a warrior, entries on the first page use gearLvDown as the role's do;
                    // later entries read an extra attribute chosen by oder.
                    if (index < itemPerPage)
                    {
                        CountTonicItems[lineIndex, itemIndex].itemWidgets[i].lable_Title.text = Text.Get(Singleton<Data>.Inst.countTonicData[index].textIndex);
                        CountTonicItems[lineIndex, itemIndex].itemWidgets[i].label_Detail.text = string.Format("{0} / {1}", Singleton<Warrior>.Inst.warriors[warriorIndex].gearLvDown[Singleton<Data>.Inst.countTonicData[index].oder - 1], Singleton<Data>.Inst.itemData[(ushort)Singleton<Data>.Inst.countTonicData[index].itemIndex].effects[0].value);
                    }
                    else
                    {
                        EAttribute type = EAttribute.None;
                        // An oder outside 51..62 leaves type at EAttribute.None.
                        switch ((UICountTonic.ECountTonic)Singleton<Data>.Inst.countTonicData[index].oder)
                        {
                            case ECountTonic.PhysicalPowerAdd:
                                type = EAttribute.PhysicalPowerAdd;
                                break;
                            case ECountTonic.MagicPowerAdd:
                                type = EAttribute.MagicPowerAdd;
                                break;
                            case ECountTonic.DefenseAdd:
                                type = EAttribute.DefenseAdd;
                                break;
                            case ECountTonic.HpAdd:
                                type = EAttribute.HpAdd;
                                break;
                            case ECountTonic.BlockRateAdd:
                                type = EAttribute.BlockRateAdd;
                                break;
                            case ECountTonic.AntiBlockRateAdd:
                                type = EAttribute.AntiBlockRateAdd;
                                break;
                            case ECountTonic.CriticalRateAdd:
                                type = EAttribute.CriticalRateAdd;
                                break;
                            case ECountTonic.AntiCriticalRateAdd:
                                type = EAttribute.AntiCriticalRateAdd;
                                break;
                            case ECountTonic.HitRateAdd:
                                type = EAttribute.HitRateAdd;
                                break;
                            case ECountTonic.DodgeRateAdd:
                                type = EAttribute.DodgeRateAdd;
                                break;
                            case ECountTonic.BlockValueAdd:
                                type = EAttribute.BlockValueAdd;
                                break;
                            case ECountTonic.CriticalValueAdd:
                                type = EAttribute.CriticalValueAdd;
                                break;
                        }
                        CountTonicItems[lineIndex, itemIndex].itemWidgets[i].lable_Title.text = Text.Get(Singleton<Data>.Inst.countTonicData[index].textIndex);
                        CountTonicItems[lineIndex, itemIndex].itemWidgets[i].label_Detail.text = Singleton<Warrior>.Inst.GetExtraAttribute(Singleton<Warrior>.Inst.warriors[warriorIndex].npcId, type) + " / " +
                                Singleton<Data>.Inst.itemData[(ushort)Singleton<Data>.Inst.countTonicData[index].itemIndex].effects[0].value;
                    }
                }
            }
            else
            {
                CountTonicItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
            }
            
        }
        return true;
    }

    private int GetCountTonicCount(int kind)
    {
        // Page count for one kind, rounded up: 14 entries make 1 full page plus a remainder of 4,
        // so 2 pages; exactly 10 make 1, and none make 0.
        if (Singleton<Data>.Inst.countTonicData.Length == 0) return 0;
        int temp = 0;
        for (int i = 0; i < Singleton<Data>.Inst.countTonicData.Length; i++)
        {
            if (Singleton<Data>.Inst.countTonicData[i].kind == kind)
            {
                temp++;
            }
        }
        int temp1 = temp;
        temp /= itemPerPage;
        if (temp1 % itemPerPage != 0) temp += 1;
        return temp;
    }

    override protected void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Both indices are kept so that Close_OnClick can reopen UIWarrior in the same state. The
        // casts need a boxed byte and a boxed ushort.
        functionIndex = paramList.Length >= 1 ? (byte)paramList[0] : (byte)0;
        warriorIndex = paramList.Length >= 2 ? (ushort)paramList[1] : (ushort)0;
        UpdateUI();
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void UpdateUI()
    {
        // Moves the scroll back to position (0, 0) for the newly chosen role or warrior.
        scrollController_CountTonic.UpdateTo(0, 0);
    }

    void Update()
    {
        // Recomputed every frame while the page dots are visible, from the same page totals as the
        // update callback and from the scroll's current page in dataIndex.x.
        if (pagePoint.gameObject.activeSelf)
        {
            int max = 0;
            switch (warriorIndex)
            {
                case 0: max = GetCountTonicCount(0) + GetCountTonicCount(1); break;
                default: max = GetCountTonicCount(0) + GetCountTonicCount(2); break;
            }
            pagePoint.Set_Info(max, (int)scrollController_CountTonic.dataIndex.x, true, false);
        }
    }

    public void Close_OnClick()
    {
        // Clears the UI stack with the name UIWarrior before closing, then reopens UIWarrior with
        // the stored function and warrior indices.
        UIs.ClearUIStack("UIWarrior");
        UIs.CloseUI<UICountTonic>();
        UIs.OpenUI<UIWarrior>(functionIndex, warriorIndex);
    }
}
