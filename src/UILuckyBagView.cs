/*
 * Shows the rewards of one lucky bag in a scrolling grid, with eight reward slots per scroll item,
 * and opens an item hint when a slot is clicked. OnLoadComplete hooks the scroll controller's init
 * and update callbacks and then initializes it. The init callback builds slot widgets for every
 * scroll object, and the update callback fills them. The bag id stored by OnOpenUI is the shared
 * state that each refresh and click reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILuckyBagView : UIController {
    /// <summary>
    /// Holds one scroll object's slots; index j in both arrays is the same slot, taken from the
    /// same GameObject.
    /// </summary>
    class LuckyBagItem {
        public ButtonController[] btnWidgets = new ButtonController[8];
        public UIItemController[] itemWidgets = new UIItemController[8];
    }

    /// <summary>
    /// Slots per scroll item; a data index times this gives its first reward index.
    /// </summary>
    const int itemPerPage = 8;

    [SerializeField]
    public UIScrollController scrollController_LuckyBag;

    LuckyBagItem[,] luckyBagItems;

    protected override void OnLoadComplete()
    {
        scrollController_LuckyBag.OnInitializeEnd = ScrollController_LuckyBag_OnInit;
        scrollController_LuckyBag.OnItemUpdate = ScrollController_LuckyBag_OnUpdate;        
        scrollController_LuckyBag.Initialize();
    }

    /// <summary>
    /// Slot 0 is the existing child named "Item", and slots 1 to 7 are clones of it with the same
    /// parent and scale.
    /// </summary>
    private void ScrollController_LuckyBag_OnInit(GameObject[,] items) {
        luckyBagItems = new LuckyBagItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++) {
            for (int k = 0; k < items.GetLength(1); k++) {
                luckyBagItems[i, k] = new LuckyBagItem();
                for (int j = 0; j < luckyBagItems[i, k].itemWidgets.Length; j++) {
                    if (j == 0) {
                        luckyBagItems[i, k].btnWidgets[j] = items[i, k].transform.FindChild("Item").GetComponent<ButtonController>();
                        luckyBagItems[i, k].itemWidgets[j] = items[i, k].transform.FindChild("Item").GetComponent<UIItemController>();
                    } else {
                        GameObject obj = (GameObject)Instantiate(luckyBagItems[i, k].itemWidgets[0].gameObject);
                        obj.transform.parent = luckyBagItems[i, k].itemWidgets[0].transform.parent;
                        obj.transform.localScale = luckyBagItems[i, k].itemWidgets[0].transform.localScale;
                        luckyBagItems[i, k].btnWidgets[j] = obj.GetComponent<ButtonController>();
                        luckyBagItems[i, k].itemWidgets[j] = obj.GetComponent<UIItemController>();
                    }

                    // Places four slots per row, 125 units apart, with each row 140 units lower; j
                    // = 5 lands at column 1, row 1, offset (125, -140, 0).
                    luckyBagItems[i, k].itemWidgets[j].transform.localPosition = luckyBagItems[i, k].itemWidgets[0].transform.localPosition + new Vector3((j % 4) * 125, (j / 4) * -140, 0);
                }
            }
        }
    }

    /// <summary>
    /// Fills rewards dataIndex*8 to dataIndex*8+7 and returns whether any slot was shown; an
    /// unknown bag id or a grid position outside the built array returns false.
    /// </summary>
    private bool ScrollController_LuckyBag_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition) {
        LuckyBagData luckyBag;
        if (!Singleton<Data>.Inst.luckyBagData.TryGetValue(luckyBagId, out luckyBag)) return false;
        if (lineIndex < 0 || lineIndex >= luckyBagItems.GetLength(0)) return false;
        if (itemIndex < 0 || itemIndex >= luckyBagItems.GetLength(1)) return false;

        bool showItem = false;
        for (int i = 0; i < luckyBagItems[lineIndex, itemIndex].itemWidgets.Length; i++) {
            // For example, dataIndex 2 and slot 3 give reward 19.
            int rewardIndex = dataIndex * itemPerPage + i;
            if (GUtil.CheckIndex(luckyBag.rewards, rewardIndex)) {
                ushort itemID = luckyBag.rewards[rewardIndex].itemId;
                if (Singleton<Data>.Inst.itemData.ContainsKey(itemID)) {
                    // Button and item component share a GameObject, so showing through one and
                    // hiding through the other toggle the same object.
                    luckyBagItems[lineIndex, itemIndex].btnWidgets[i].gameObject.SetActive(true);
                    luckyBagItems[lineIndex, itemIndex].btnWidgets[i].index = (uint)rewardIndex;
                    luckyBagItems[lineIndex, itemIndex].itemWidgets[i].UpdateWidget(false, Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards[rewardIndex]);
                    showItem = true;
                } else {
                    // Rewards whose item is missing from the item table, and indices past the end,
                    // leave the slot hidden.
                    luckyBagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
                }
            } else {
                luckyBagItems[lineIndex, itemIndex].itemWidgets[i].gameObject.SetActive(false);
            }
        }
        return showItem;
    }

    ushort luckyBagId;

    protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
        // With no parameters the previous bag id stays; a dictionary without "luckyBagId" resets
        // it to 0.
        Dictionary<string, object> info = paramList.Length > 0 ? (Dictionary<string, object>)paramList[0] : null;
        if (info != null) {
            luckyBagId = info.ContainsKey("luckyBagId") ? (ushort)info["luckyBagId"] : (ushort)0;
        }
        base.OnOpenUI(callByPrevius, paramList);
        // Refreshing after the id is stored makes the update callback read the new bag.
        UpdateUI();
    }

    public void Close_OnClick(uint index) {
        UIs.CloseUI<UILuckyBagView>();
    }

    public void Item_OnClick(uint index) {
        if (!Singleton<Data>.Inst.luckyBagData.ContainsKey(luckyBagId)) return;
        LuckyBagData luckyBagData = Singleton<Data>.Inst.luckyBagData[luckyBagId];

        // The hint gets one unit of the clicked reward's item.
        ItemSaveData item = new ItemSaveData(luckyBagData.rewards[index].itemId, 1, 0);
        EHintFunc hintFunc = EHintFunc.LuckyBagView;
        object[] utilinfo = {
            new Dictionary<string, object> {
                {"itemSaveData", item },
                {"hintFunc", hintFunc },
                {"hintFrom", EHintFrom.None },
            }
        };
        UIs.OpenUI<UIItemHint>(utilinfo);

        UIs.CloseUI<UILuckyBagView>();
    }

    private void UpdateUI() {
        scrollController_LuckyBag.Refresh();
    }
}
