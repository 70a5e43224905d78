/*
 * Shows a popup offering to equip one item on warrior 0. On open it takes the item from the first
 * parameter, or a new empty ItemSaveData if none is passed, and shows it. It then fits the item
 * into the matching gear slot of a copied warrior 0 and compares fight-point scores. If the
 * preview does not score higher, the popup closes at once. The equip button finds the bag slot
 * holding this exact item and sends the equip request.
 */
using UnityEngine;

public class UIQuickEquip : UIController 
{
    //================================================================
    // Field.
    //================================================================
    private ItemSaveData itemSaveData;

    public UIItemController item;

    //================================================================
    // Protected.
    //================================================================
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        itemSaveData = paramList.Length > 0 ? (ItemSaveData)paramList[0] : new ItemSaveData();

        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);

        EGear gear = ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]);
        int curFightPointScore = Singleton<Warrior>.Inst.GetWarriorFightPoint(0).score;
        // 创建一个更换后的角色信息副本
        WarriorSaveData previewWarriorSaveData = Singleton<Warrior>.Inst.GetWarrior(0).Copy();
        Gear.SetWarriorGear(previewWarriorSaveData, gear, itemSaveData);
        // Equal scores count as no gain: current 500 against preview 500 still closes the popup.
        int invEquipFightPointScore = FightFormula.GetFightPoint(previewWarriorSaveData).score;
        // 战斗力低于或持平的时候不进行Equip
        if (curFightPointScore >= invEquipFightPointScore)
        {
            UIs.CloseUI<UIQuickEquip>();
        }
    }

    public void UpdateUI()
    {
        item.UpdateWidget(false, itemSaveData.itemId, 1);
    }

    //================================================================
    // Event.
    //================================================================
    public void Close_OnClick()
    {
        UIs.CloseUI<UIQuickEquip>();
    }

    public void Equip_OnClick()
    {
        // Every page and slot is scanned, matching on serial number rather than item id, so one
        // specific copy is found. A request is sent for each match, and none is sent if nothing
        // matches.
        foreach (byte bagPage in Singleton<Bag>.Inst.bags.Keys)
        {
            foreach (byte slotIndex in Singleton<Bag>.Inst.bags[bagPage].Keys)
            {
                if (itemSaveData.serialNumber == Singleton<Bag>.Inst.bags[bagPage][slotIndex].serialNumber)
                {
                    Singleton<Item>.Inst.Send_SetEquip(bagPage, slotIndex, itemSaveData.itemId, 0, 0, ItemUtil.GearKind(Singleton<Data>.Inst.itemData[itemSaveData.itemId]));
                }
            }
        }
    }
}
