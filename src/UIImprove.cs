/*
 * Shows a scrolling list of improvement suggestions, filtered each time the panel opens, and sends
 * a tap on an entry to the matching screen. When loading completes, the scroll controller is given
 * two callbacks. The init callback caches each pooled cell's widgets in a grid. The update
 * callback fills a cell from the improvement data whose id sits at the requested index of the id
 * list. Opening rebuilds that id list from the current game state, then scrolls to the start. Each
 * cell's event trigger carries its entry's kind, which the click handler reads back to pick the
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIImprove : UIController
{
    public UIScrollController scrollController;

    /// <summary>
    /// Widget references indexed by line and by position within the line, mirroring the GameObject
    /// grid from the scroll controller; OnUpdate addresses cells with the same two indices.
    /// </summary>
    private FunctionItem[,] functionItems;
    /// <summary>
    /// Ids of the entries to display, in the order the data dictionary's Values yield them; a data
    /// index from the scroll controller is a position in this list.
    /// </summary>
    private List<byte> functionList = new List<byte>();

    #region scrollController

    private void ScrollController_OnInit(GameObject[,] items)
    {
        functionItems = new FunctionItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                functionItems[i, j] = new FunctionItem();
                // Each cell object must have direct children with exactly these names and
                // components, since FindChild and GetComponent results are used without checks.
                functionItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                functionItems[i, j].sprite_Icon = items[i, j].transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
                functionItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                functionItems[i, j].label_Description = items[i, j].transform.FindChild("Label_Description").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Returns false when the index is outside the id list or the id has no data entry; returns
    /// true only after every widget of the cell has been filled.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= functionList.Count)
        {
            return false;
        }
        ImproveData improveData;
        if (!Singleton<Data>.Inst.improveData.TryGetValue(functionList[dataIndex], out improveData))
        {
            return false;
        }
        // The kind stored here is what Function_OnClick reads back, so a tap knows its entry
        // without another lookup.
        functionItems[lineIndex, itemIndex].eventTrigger.triggerInfo = improveData.kind;
        functionItems[lineIndex, itemIndex].sprite_Icon.spriteName = improveData.spriteName;
        functionItems[lineIndex, itemIndex].label_Name.text = Text.Get(improveData.name);
        functionItems[lineIndex, itemIndex].label_Description.text = Text.Get(improveData.description);
        return true;
    }

    protected override void OnLoadComplete()
    {
        // Both callbacks are assigned before Initialize so they are already in place when it runs.
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Clearing first keeps a reopened panel from listing entries twice.
        functionList.Clear();
        foreach (ImproveData data in Singleton<Data>.Inst.improveData.Values)
        {
            // A case that hits continue drops the entry. Kinds with no case here, such as Stage,
            // Gear and Warrior, are always added.
            switch (data.kind)
            {
                case EImprove.Enhance:
                    if (!Singleton<Item>.Inst.isEnhanceLower())
                    {
                        continue;
                    }
                    break;
                case EImprove.Skill:
                    if (!Singleton<Skill>.Inst.needImproveCurrentWeaponSkill())
                    {
                        continue;
                    }
                    break;
                case EImprove.PassiveSkill:
                    if (!Singleton<Skill>.Inst.needImprovePassiveSkill())
                    {
                        continue;
                    }
                    break;
                case EImprove.Gem:
                    if (!Singleton<Item>.Inst.haveCanUseGem())
                    {
                        continue;
                    }
                    break;
                case EImprove.Beauty:
                    // Beauty stays listed only if no restricted function id maps to an Inn-kind
                    // function; ids missing from functionUIData are ignored, and the first match
                    // ends the search.
                    bool cantPass_6 = true;
                    foreach (byte functionId in Singleton<Role>.Inst.functionRestricted)
                    {
                        if (Singleton<Data>.Inst.functionUIData.ContainsKey(functionId))
                        {
                            if (Singleton<Data>.Inst.functionUIData[functionId].kind == EUIFunction.Inn)
                            {
                                cantPass_6 = false;
                                break;
                            }
                        }
                    }

                    if (!cantPass_6)
                    {
                        continue;
                    }
                    break;
                case EImprove.MoneyTree:
                    // While cdTime is still ahead of server time, the entry is hidden; for
                    // example, 30 seconds ahead gives 30 > 0 and skips it, while zero or less
                    // shows it.
                    if (UILoginAward.cdTime.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0)
                    {
                        continue;
                    }
                    break;
                case EImprove.Guild:
                    // Guild is offered only to a player without a guild, and only when no
                    // restricted function is of the Guild kind.
                    if (Singleton<Guild>.Inst.haveGuild)
                    {
                        continue;
                    }
                    else
                    {
                        bool cantPass_7 = true;
                        foreach (byte functionId in Singleton<Role>.Inst.functionRestricted)
                        {
                            if (Singleton<Data>.Inst.functionUIData.ContainsKey(functionId))
                            {
                                if (Singleton<Data>.Inst.functionUIData[functionId].kind == EUIFunction.Guild)
                                {
                                    cantPass_7 = false;
                                    break;
                                }
                            }
                        }

                        if (!cantPass_7)
                        {
                            continue;
                        }
                    }
                    break;
            }

            functionList.Add(data.Id);
        }
        base.OnOpenUI(callByPrevius, paramList);
        // Runs after the list is rebuilt so the cells show the new entries from the first
        // position.
        scrollController.UpdateTo(0, 0);
    }
    #endregion

    public void Function_OnClick()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        // The cell stored the kind as a boxed EImprove, so any other payload type is ignored.
        if (!(UIEventTrigger.current.triggerInfo is EImprove))
        {
            return;
        }
        EImprove kind = (EImprove)(byte)UIEventTrigger.current.triggerInfo;
        if (kind == EImprove.undefined)
        {
            return;
        }
        // Kinds without a case open nothing.
        switch (kind)
        {
            case EImprove.Stage:
                UIs.OpenUI<UIPuzzle>();
                break;
            case EImprove.Gear:
                UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Bag);
                break;
            case EImprove.Enhance:
                UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Enhance);
                break;
            case EImprove.Skill:
                UIs.OpenUI<UISkill>(UISkill.eTab.Weapon);
                break;
            case EImprove.PassiveSkill:
                UIs.OpenUI<UISkill>(UISkill.eTab.Passive);
                break;
            case EImprove.Warrior:
                UIs.OpenUI<UIStore>(UIStore.EUIStoreFunction.Tag4);
                break;
            case EImprove.Gem:
                UIs.OpenUI<UIWarrior>(UIWarrior.EUIWarriorFunction.Gem);
                break;
            case EImprove.Beauty:
                UIs.OpenUI<UIInn>(UIInn.eTab.Illustrated);
                break;
            case EImprove.MoneyTree:
                UIs.OpenUI<UILoginAward>(UILoginAward.eTab.MoneyTree);
                break;
            case EImprove.Guild:
                UIs.OpenUI<UIGuild>();
                break;
        }
    }

    public void Hint_OnClick()
    {
        UIs.OpenUI<UITutorial>();
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIImprove>();
    }

    /// <summary>
    /// Per-cell cache of widget references, filled once at init so updates avoid repeated child
    /// lookups.
    /// </summary>
    private class FunctionItem
    {
        public UIEventTrigger eventTrigger;
        public UISprite sprite_Icon;
        public UILabel label_Name;
        public UILabel label_Description;
    }
}
