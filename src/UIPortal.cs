/*
 * Shows a scrolling list of destinations in one of three modes and moves the player when one is
 * clicked. OnLoadComplete wires the scroll controller. ScrollController_OnInit caches the widgets
 * of each pooled item, and OnOpenUI fills townList with ids for the current mode.
 * ScrollController_OnUpdate draws one id into an item and stores it as that item's triggerInfo.
 * Town_OnClick reads triggerInfo back to send a stage or zone change request or to walk to an NPC.
 * currentKind is shared by all three and decides what the ids in townList mean.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPortal : UIController
{
    /// <summary>
    /// Passed as a byte in paramList[0]; decides whether townList holds stage ids, one-based zone
    /// numbers or NPC stage ids.
    /// </summary>
    public enum EKind : byte
    {
        Stage = 0,
        Zone,
        NpcGuide,
    }

    /// <summary>
    /// Widgets of one pooled scroll item, looked up once so updates need no hierarchy search.
    /// </summary>
    private class TownItem
    {
        public UIEventTrigger eventTrigger;
        public UILabel label_Name;
        public UISprite sprite_Shine;
    }

    public UILabel label_Kind;
    public UILabel label_Title;
    public UILabel label_Content;
    public UILabel label_None;
    public UIScrollController scrollController;

    /// <summary>
    /// Indexed [line, item], matching the grid the scroll controller hands to
    /// ScrollController_OnInit.
    /// </summary>
    private TownItem[,] townItems;
    /// <summary>
    /// Ids for the current mode; cleared and refilled on every open.
    /// </summary>
    private List<ushort> townList = new List<ushort>();

    private EKind currentKind;
    /// <summary>
    /// Used only in Stage mode, where the item carrying this id gets the shine highlight.
    /// </summary>
    private ushort nextStageId;

    #region 系统函数
    private void ScrollController_OnInit(GameObject[,] items)
    {
        townItems = new TownItem[items.GetLength(0), items.GetLength(1)];

        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                townItems[i, j] = new TownItem();

                // The child names must exist in the item prefab; FindChild returns null for a
                // missing child and the GetComponent call would then throw.
                townItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                townItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                townItems[i, j].sprite_Shine = items[i, j].transform.FindChild("Sprite_Shine").GetComponent<UISprite>();
            }
        }
    }

    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Returns false for an index outside townList or an id missing from its data table, and
        // true once the label is set.
        if (dataIndex < 0 || dataIndex >= townList.Count)
        {
            return false;
        }

        // triggerInfo and the shine are set before the table checks below, so a slot that returns
        // false still carries the id.
        townItems[lineIndex, itemIndex].eventTrigger.triggerInfo = townList[dataIndex];
        townItems[lineIndex, itemIndex].sprite_Shine.gameObject.SetActive(currentKind == EKind.Stage && nextStageId == townList[dataIndex]);

        switch (currentKind)
        {
            case EKind.Stage:
                if (!Singleton<Data>.Inst.stageData.ContainsKey(townList[dataIndex]))
                {
                    return false;
                }
                townItems[lineIndex, itemIndex].label_Name.text = Text.Get(Singleton<Data>.Inst.stageData[townList[dataIndex]].name);
                break;
            case EKind.Zone:
                // The zone number itself is formatted into text 789 rather than looked up.
                townItems[lineIndex, itemIndex].label_Name.text = string.Format(Text.Get(789u), townList[dataIndex]);
                break;
            case EKind.NpcGuide:
                NpcStageData npcStageData;
                if (!Singleton<Data>.Inst.npcStageData.TryGetValue(townList[dataIndex], out npcStageData))
                {
                    return false;
                }

                string npcName = string.Empty;
                // A non-zero name text id on the NPC stage entry wins; failing that, the NPC's own
                // name is used if npcData has it, else the label stays empty.
                if (npcStageData.name != 0)
                {
                    npcName = Text.Get(npcStageData.name);
                }
                else if (Singleton<Data>.Inst.npcData.ContainsKey(npcStageData.npcId))
                {
                    npcName = Function.GetNpcName(npcStageData.npcId);
                }
                townItems[lineIndex, itemIndex].label_Name.text = npcName;
                break;
        }

        return true;
    }

    protected override void OnLoadComplete()
    {
        // Both callbacks are assigned before Initialize so they are already in place when it runs.
        scrollController.OnInitializeEnd = new DragItemControllerInitEnd(ScrollController_OnInit);
        scrollController.OnItemUpdate = new DragItemUpdateProc(ScrollController_OnUpdate);
        scrollController.Initialize();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // A missing parameter defaults to Stage; the value must be boxed as a byte because
        // unboxing needs the exact type.
        currentKind = (EKind)(paramList.Length >= 1 ? (byte)paramList[0] : (byte)0);

        switch (currentKind)
        {
            case EKind.Stage:
                {
                    nextStageId = paramList.Length >= 2 ? (ushort)paramList[1] : (ushort)0;

                    HashSet<ushort> allowStage = Singleton<Mission>.Inst.GetAllowStage();

                    label_Kind.text = Text.Get(474u);
                    label_Title.text = Text.Get(475u);
                    label_Content.text = string.Format(Text.Get(477u), Text.Get(Singleton<Data>.Inst.stageData[Singleton<Stage>.Inst.stageId].name));
                    townList.Clear();
                    // For each town, takes the Normal-difficulty stage under key 0, skipping the
                    // current stage and any stage missing from the allowed set.
                    foreach (byte townKey in Singleton<Data>.Inst.townStages.Keys)
                    {
                        if (Singleton<Data>.Inst.townStages[townKey].ContainsKey(0))
                        {
                            if (Singleton<Data>.Inst.townStages[townKey][0].ContainsKey(EStageDifficulty.Normal))
                            {
                                if (Singleton<Data>.Inst.townStages[townKey][0][EStageDifficulty.Normal] != Singleton<Stage>.Inst.stageId)
                                {
                                    if (allowStage.Contains(Singleton<Data>.Inst.townStages[townKey][0][EStageDifficulty.Normal]))
                                    {
                                        townList.Add(Singleton<Data>.Inst.townStages[townKey][0][EStageDifficulty.Normal]);
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            case EKind.Zone:
                {
                    ushort zoneMaxSize = paramList.Length >= 2 ? (ushort)paramList[1] : (ushort)0;

                    label_Kind.text = Text.Get(787u);
                    label_Title.text = string.Format(Text.Get(788u), Singleton<Stage>.Inst.zoneId);
                    label_Content.text = Text.Get(793u);

                    townList.Clear();
                    // Zones are one-based: with zoneMaxSize 4 and current zone 2, the list becomes
                    // 1, 3, 4.
                    for (ushort i = 0; i < zoneMaxSize; i++)
                    {
                        if (i + 1 != Singleton<Stage>.Inst.zoneId)
                        {
                            townList.Add((ushort)(i + 1));
                        }
                    }
                }
                break;
            case EKind.NpcGuide:
                {
                    label_Kind.text = Text.Get(492u);
                    label_Title.text = Text.Get(493u);
                    label_Content.text = Text.Get(496u);

                    townList.Clear();
                    // Lists NPCs in the current stage whose rank is Portal, Exchange, Outskirt or
                    // Appraiser, in the order the roles dictionary yields them.
                    foreach (RoleController otherRole in Singleton<Stage>.Inst.roles.Values)
                    {
                        if (Singleton<Data>.Inst.npcStageData.ContainsKey(otherRole.npcStageId))
                        {
                            ENpcRank rank = Singleton<Data>.Inst.npcStageData[otherRole.npcStageId].rank;
                            if (GUtil.In(rank, ENpcRank.Portal, ENpcRank.Exchange, ENpcRank.Outskirt, ENpcRank.Appraiser))
                            {
                                townList.Add(otherRole.npcStageId);
                            }
                        }
                    }
                }
                break;
        }

        // The empty notice shows when no id qualifies; UpdateTo(0, 0) is called after the list is
        // refilled so items are drawn from the new ids.
        label_None.gameObject.SetActive(townList.Count == 0);
        scrollController.UpdateTo(0, 0);

        base.OnOpenUI(callByPrevius, paramList);
    }
    #endregion 系统函数

    #region 鼠标事件    
    public void Town_OnClick()
    {
        // These guards reject a click with no trigger or with a triggerInfo that is not a ushort
        // before it is unboxed.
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

        switch (currentKind)
        {
            case EKind.Stage:
                {
                    ushort stageId = (ushort)UIEventTrigger.current.triggerInfo;
                    if (!Singleton<Data>.Inst.stageData.ContainsKey(stageId))
                    {
                        return;
                    }

                    // Clicking the current stage does nothing, and so does a failed
                    // RMS.CheckResourcesScene. The packet is the stage id, then a literal 0 in the
                    // slot where the zone case puts its zone id.
                    if (stageId == Singleton<Stage>.Inst.stageId)
                    {
                        return;
                    }

                    if (!RMS.CheckResourcesScene(stageId))
                    {
                        return;
                    }

                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(stageId);
                    ClientSocket.sendPacket.Add(0);
                    ClientSocket.Send(4, 1, ClientSocket.sendPacket);
                }
                break;
            case EKind.Zone:
                {
                    ushort zoneId = (ushort)UIEventTrigger.current.triggerInfo;
                    if (zoneId == Singleton<Stage>.Inst.zoneId)
                    {
                        return;
                    }

                    // Zone change reuses request 4/1 with the current stage id and the chosen
                    // zone, so the resource check is made on the current stage.
                    if (!RMS.CheckResourcesScene(Singleton<Stage>.Inst.stageId))
                    {
                        return;
                    }

                    ClientSocket.sendPacket.Clear();
                    ClientSocket.sendPacket.Add(Singleton<Stage>.Inst.stageId);
                    ClientSocket.sendPacket.Add(zoneId);
                    ClientSocket.Send(4, 1, ClientSocket.sendPacket);
                }
                break;
            case EKind.NpcGuide:
                {
                    ushort npcStageId = (ushort)UIEventTrigger.current.triggerInfo;
                    if (!Singleton<Data>.Inst.npcStageData.ContainsKey(npcStageId))
                    {
                        return;
                    }

                    // The NPC guide sends nothing: the player walks to the NPC in the current
                    // stage and the window closes, whereas stage and zone requests leave it open.
                    Singleton<Stage>.Inst.player.MoveToNpc(Singleton<Stage>.Inst.stageId, Singleton<Data>.Inst.npcStageData[npcStageId].npcId, null);
                    UIs.CloseUI<UIPortal>();
                }
                break;
        }
    }

    public void Close_OnClick()
    {
        // Closes the window without moving the player.
        UIs.CloseUI<UIPortal>();
    }
    #endregion 鼠标事件
}
