/*
 * Shows a leaderboard screen with four group tabs, a scrolling list of kinds within the current
 * group, and either the top three entries as rendered models on pedestals or a scrolling list of
 * the remaining entries. The data lives in the static fields currentKind, winnerList, loserList
 * and currentRank, which are filled outside this class. UpdateUI(showWinner) reads those fields
 * and redraws everything. Tab, kind and panel clicks do not change that state locally; they send a
 * Change or Member request carrying a kind id. Two UIScrollControllers are wired in
 * OnLoadComplete: their init callbacks cache the child widgets of each pooled row, and their
 * update callbacks fill one row from a data index, returning false when the index or its data is
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILeaderboard : UIController
{
  /// <summary>
  /// Key into the leaderboard data table; every redraw and request uses it.
  /// </summary>
  public static byte currentKind = 0;
  public static List<LeaderboardAppearanceData> winnerList = new List<LeaderboardAppearanceData>();
  public static List<LeaderboardSaveData> loserList = new List<LeaderboardSaveData>();
  /// <summary>
  /// Zero is shown as dashes instead of a rank number.
  /// </summary>
  public static uint currentRank = 0;

  //GroupTag
  public UISprite sprite_GroupTag1;
  public UILabel label_GroupTag1;
  public UISprite sprite_GroupTag2;
  public UILabel label_GroupTag2;
  public UISprite sprite_GroupTag3;
  public UILabel label_GroupTag3;
  public UISprite sprite_GroupTag4;
  public UILabel label_GroupTag4;

  //Description
  public UILabel label_Description;

  //CurrentRank
  public UILabel label_CurrentRank;

  //WinnerPanel
  public UISprite sprite_WinnerBG;
  /// <summary>
  /// Each of the three winner slots gets its slot index as triggerInfo in OnLoadComplete, and
  /// WinnerRole_OnClick reads that index back.
  /// </summary>
  public UIEventTrigger[] eventTrigger_Winnger = new UIEventTrigger[3];
  public UILabel[] label_WinnerName = new UILabel[3];
  public UILabel[] label_WinnerInfo = new UILabel[3];
  public UITexture[] texture_WinnerBase = new UITexture[3];
  public Transform[] transform_WinnerRole = new Transform[3];
  public UITexture[] transform_WinnerRoleTexture = new UITexture[3];
  /// <summary>
  /// Model appearance per winner slot, rebuilt on each winner redraw.
  /// </summary>
  Appearance[] appearance_WinnerRole = new Appearance[3];
  
  //LoserPanel
  public UISprite sprite_LoserBG;

  //KindList
  public UIScrollController scrollController_Kind;
  /// <summary>
  /// Cached row widgets indexed [line, item], in the same layout as the scroll controller's pooled
  /// items.
  /// </summary>
  LeaderboardKindItem[,] leaderboardKindItems;
  /// <summary>
  /// Kind ids of the selected group that pass the time check; UpdateGroup rebuilds it, and the kind
  /// list reads it by data index.
  /// </summary>
  List<byte> leaderboardGroup = new List<byte>();
  
  //LeaderboardList
  public UIScrollController scrollController;
  LeaderboardItem[,] leaderboardItems;

  //LeaderboardKindItem
  class LeaderboardKindItem
  {
    public UIEventTrigger eventTrigger;
    public UISprite sprite_BG;
    public UILabel label_Name;
  }

  //LeaderboardItem
  class LeaderboardItem
  {
    public UIEventTrigger eventTrigger;
    public UILabel label_Rank;
    public UILabel label_Career;
    public UILabel label_Name;
    public UILabel label_Info;
  }

  #region GroupList
  private void ScrollController_Kind_OnInit(GameObject[,] items)
  {
    // Children are looked up by name, so each pooled item must contain Sprite_BG and Label_Name;
    // if either is missing, GetComponent is called on null and throws.
    leaderboardKindItems = new LeaderboardKindItem[items.GetLength(0), items.GetLength(1)];
    for (int i = 0; i < items.GetLength(0); i++)
    {
      for (int j = 0; j < items.GetLength(1); j++)
      {
        leaderboardKindItems[i, j] = new LeaderboardKindItem();
        leaderboardKindItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
        leaderboardKindItems[i, j].sprite_BG = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UISprite>();
        leaderboardKindItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
      }
    }
  }

  private bool ScrollController_Kind_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
  {
    // Indexes past the end of the group's kind list produce no row.
    if (dataIndex < 0 || dataIndex >= leaderboardGroup.Count)
    {
      return false;
    }

    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(leaderboardGroup[dataIndex]))
    {
      return false;
    }

    // The kind id is stored as a boxed byte, which is the type KindTag_OnClick checks for before
    // sending.
    leaderboardKindItems[lineIndex, itemIndex].eventTrigger.triggerInfo = leaderboardGroup[dataIndex];
    // The row for the current kind uses the chosen colours, and every other row uses the unchosen
    // ones.
    leaderboardKindItems[lineIndex, itemIndex].sprite_BG.color = leaderboardGroup[dataIndex] == currentKind ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
    leaderboardKindItems[lineIndex, itemIndex].label_Name.color = leaderboardGroup[dataIndex] == currentKind ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
    leaderboardKindItems[lineIndex, itemIndex].label_Name.text = Text.Get(Singleton<Data>.Inst.leaderboardData[leaderboardGroup[dataIndex]].name);
    return true;
  }
  #endregion

  #region LoserList
  private void ScrollController_OnInit(GameObject[,] items)
  {
    // Each pooled row must contain Sprite_BG, Label_Rank, Label_Career, Label_Name and Label_Info.
    leaderboardItems = new LeaderboardItem[items.GetLength(0), items.GetLength(1)];
    for (int i = 0; i < items.GetLength(0); i++)
      for (int j = 0; j < items.GetLength(1); j++)
    {
          leaderboardItems[i, j] = new LeaderboardItem();
          leaderboardItems[i, j].eventTrigger = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
          leaderboardItems[i, j].label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
          leaderboardItems[i, j].label_Career = items[i, j].transform.FindChild("Label_Career").GetComponent<UILabel>();
          leaderboardItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
          leaderboardItems[i, j].label_Info = items[i, j].transform.FindChild("Label_Info").GetComponent<UILabel>();
    }
  }

  private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
  {
    if (dataIndex < 0 || dataIndex >= loserList.Count)
    {
      return false;
    }

    LeaderboardData leaderboardData;
    if (!Singleton<Data>.Inst.leaderboardData.TryGetValue(currentKind, out leaderboardData))
    {
      return false;
    }

    // The boxed int index is what LoserRole_OnClick checks for and uses to look up loserList.
    leaderboardItems[lineIndex, itemIndex].eventTrigger.triggerInfo = dataIndex;
    // The winner panel holds ranks 1 to 3, so data index 0 is shown as rank 4.
    leaderboardItems[lineIndex, itemIndex].label_Rank.text = (dataIndex + 3 + 1).ToString();
    leaderboardItems[lineIndex, itemIndex].label_Career.text = Function.GetCareerText(loserList[dataIndex].career);
    // The name is built up in pieces: the player name if roleId is non-zero, then the NPC name
    // with any fly level in NGUI colour markup, then the server name. Pieces whose data is missing
    // are skipped.
    leaderboardItems[lineIndex, itemIndex].label_Name.text = string.Empty;
    if (loserList[dataIndex].roleId != 0)
    {
      leaderboardItems[lineIndex, itemIndex].label_Name.text += loserList[dataIndex].name;
    }
    if (Singleton<Data>.Inst.npcData.ContainsKey(loserList[dataIndex].npcId))
    {
      if (loserList[dataIndex].flyLevel > 0)
      {
        leaderboardItems[lineIndex, itemIndex].label_Name.text += " - " + Function.GetNpcName(loserList[dataIndex].npcId, false) + "[E65555]+" + loserList[dataIndex].flyLevel.ToString() + "[-]";
      }
      else
      {
        leaderboardItems[lineIndex, itemIndex].label_Name.text += " - " + Function.GetNpcName(loserList[dataIndex].npcId, false);
      }
    }
    if (Singleton<Data>.Inst.serverData.ContainsKey((int)loserList[dataIndex].serverId))
    {
      leaderboardItems[lineIndex, itemIndex].label_Name.text += " - " + Singleton<Data>.Inst.serverData[(int)loserList[dataIndex].serverId].name;
    }

    if (leaderboardData.group == ELeaderboardGroup.Time)
    {
      // For the Time group, score is treated as seconds and split into minutes and two-digit
      // seconds: 125 gives 2 and "05".
      leaderboardItems[lineIndex, itemIndex].label_Info.text = string.Format(Text.Get(leaderboardData.condition), loserList[dataIndex].score / 60, (loserList[dataIndex].score % 60).ToString("00"));
    }
    else
    {
      leaderboardItems[lineIndex, itemIndex].label_Info.text = Text.Get(leaderboardData.condition) + StringUtil.ToMoneyString(loserList[dataIndex].score);
    }
    
    return true;
  }
  #endregion

  #region UIController
  protected override void OnLoadComplete()
  {
    // The init callbacks fill the widget caches that the update callbacks index into.
    scrollController_Kind.OnInitializeEnd = ScrollController_Kind_OnInit;
    scrollController_Kind.OnItemUpdate = ScrollController_Kind_OnUpdate;
    scrollController_Kind.Initialize();

    scrollController.OnInitializeEnd = ScrollController_OnInit;
    scrollController.OnItemUpdate = ScrollController_OnUpdate;
    scrollController.Initialize();

    // Slot indexes let the shared click handler tell which winner was pressed.
    for (int i = 0; i < eventTrigger_Winnger.Length; i++)
    {
      eventTrigger_Winnger[i].triggerInfo = i;
    }
  }

  protected override void OnOpenUI(bool callByPrevius, object[] paramList)
  {
    UpdateUI(true);
    base.OnOpenUI(callByPrevius, paramList);
  }

  protected override bool OnCloseUI(object[] paramList)
  {
    // Releases the winner model render textures when the screen closes.
    RenderTextureManager.ClearAll();
    return base.OnCloseUI(paramList);
  }
  #endregion

  #region Function
  public void UpdateUI(bool showWinner)
  {
    LeaderboardData leaderboardData;
    // If the current kind has no data, nothing is redrawn at all, including which panel is
    // visible.
    if (!Singleton<Data>.Inst.leaderboardData.TryGetValue(currentKind, out leaderboardData))
    {
      return;
    }

    // Exactly one tab is highlighted: the one matching the current kind's group.
    sprite_GroupTag1.color = leaderboardData.group == ELeaderboardGroup.Normal ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
    label_GroupTag1.color = leaderboardData.group == ELeaderboardGroup.Normal ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
    sprite_GroupTag2.color = leaderboardData.group == ELeaderboardGroup.Activity ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
    label_GroupTag2.color = leaderboardData.group == ELeaderboardGroup.Activity ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
    sprite_GroupTag3.color = leaderboardData.group == ELeaderboardGroup.Time ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
    label_GroupTag3.color = leaderboardData.group == ELeaderboardGroup.Time ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
    sprite_GroupTag4.color = leaderboardData.group == ELeaderboardGroup.Limit ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
    label_GroupTag4.color = leaderboardData.group == ELeaderboardGroup.Limit ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

    label_Description.text = Text.Get(leaderboardData.description);

    label_CurrentRank.text = string.Format(Text.Get(748), currentRank == 0 ? " ---" : " " + currentRank);

    sprite_WinnerBG.gameObject.SetActive(showWinner);
    if (showWinner)
    {
      // LoadWinnerBaseEnd applies the loaded texture to all three pedestals.
      TextureManager.Load("UILeaderboard_WinnerBase", LoadWinnerBaseEnd, null);
      for (int i = 0; i < 3; i++)
      {
        // Slots beyond the number of winners are hidden, and their model and appearance are reset.
        eventTrigger_Winnger[i].gameObject.SetActive(i < winnerList.Count);
        if (i < winnerList.Count)
        {
          label_WinnerName[i].text = string.Empty;
          // A guild name replaces the player, NPC and server lines entirely.
          if (!string.IsNullOrEmpty(winnerList[i].guildName))
          {
            label_WinnerName[i].text += winnerList[i].guildName;
          }
          else
          {
            if (winnerList[i].roleId != 0)
            {
              label_WinnerName[i].text += winnerList[i].appearance.name;
            }
            if (Singleton<Data>.Inst.npcData.ContainsKey(winnerList[i].npcId))
            {
              if (winnerList[i].flyLevel != 0)
              {
                label_WinnerName[i].text += "\n" + Function.GetNpcName(winnerList[i].npcId, false) + "[E65555]+" + winnerList[i].flyLevel.ToString() + "[-]";
              }
              else
              {
                label_WinnerName[i].text += "\n" + Function.GetNpcName(winnerList[i].npcId, false);
              }
            }
            if (Singleton<Data>.Inst.serverData.ContainsKey((int)winnerList[i].serverId))
            {
              label_WinnerName[i].text += "\n" + Singleton<Data>.Inst.serverData[(int)winnerList[i].serverId].name;
            }
          }

          // Same score formatting as the loser rows.
          if (leaderboardData.group == ELeaderboardGroup.Time)
          {
            label_WinnerInfo[i].text = string.Format(Text.Get(leaderboardData.condition), winnerList[i].score / 60, (winnerList[i].score % 60).ToString("00"));
          }
          else
          {
            label_WinnerInfo[i].text = Text.Get(leaderboardData.condition) + StringUtil.ToMoneyString(winnerList[i].score);
          }
          // An entry with a known NPC id is shown as that NPC; otherwise it is shown with the
          // player appearance from the entry.
          appearance_WinnerRole[i] = Singleton<Data>.Inst.npcData.ContainsKey(winnerList[i].npcId) ? new Appearance(0, winnerList[i].npcId, false) : new Appearance(0, new AppearanceData(winnerList[i].appearance));
          // The slot index doubles as the render id, which is what HideModel receives for empty
          // slots.
          CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(i, transform_WinnerRole[i], appearance_WinnerRole[i], transform_WinnerRoleTexture[i]));
        }
        else
        {
          appearance_WinnerRole[i] = new Appearance();
          RenderTextureManager.HideModel(i);
        }
      }
    }
    // The kind list is rebuilt for the current group before the kind scroll is refreshed from the
    // start.
    UpdateGroup(leaderboardData.group);
    scrollController_Kind.UpdateTo(0, 0);

    // The winner and loser panels are exclusive; showing the loser list also clears every rendered
    // model.
    sprite_LoserBG.gameObject.SetActive(!showWinner);
    if (!showWinner)
    {
      scrollController.UpdateTo(0, 0);
      RenderTextureManager.ClearAll();
    }
  }

  /// <summary>
  /// The same texture is shared by all pedestals; param is ignored.
  /// </summary>
  void LoadWinnerBaseEnd(Texture texture, System.Object param)
  {
    for (int i = 0; i < texture_WinnerBase.Length; i++)
    {
      texture_WinnerBase[i].mainTexture = texture;
    }
  }

  void UpdateGroup(ELeaderboardGroup group)
  {
    leaderboardGroup.Clear();

    foreach (var leaderboardData in Singleton<Data>.Inst.leaderboardData.Values)
    {
      // Only kinds in the given group whose time window contains the server's current time are
      // kept.
      if (leaderboardData.group == group && leaderboardData.CheckInTime(Singleton<Role>.Inst.serverStartTime, Singleton<Role>.Inst.serverDateTime))
      {
        leaderboardGroup.Add(leaderboardData.Id);
      }
    }
  }
  #endregion

  #region Event
  public void GroupTag1_OnClick()
  {
    // Clicking the tab of the group already shown does nothing.
    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(currentKind)) return;
    if (Singleton<Data>.Inst.leaderboardData[currentKind].group == ELeaderboardGroup.Normal) return;

    // UpdateGroup overwrites leaderboardGroup even when the result is empty.
    UpdateGroup(ELeaderboardGroup.Normal);
    if (leaderboardGroup.Count <= 0)
    {
      // The message is shown when no kind in the group is currently available.
      UIs.AddCenterMessage(Text.Get(59107));
      return;
    }

    ClientSocket.sendPacket.Clear();
    // The request asks for the first available kind of the group.
    ClientSocket.sendPacket.Add(leaderboardGroup[0]);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Change, ClientSocket.sendPacket, false);
  }

  public void GroupTag2_OnClick()
  {
    // Same flow as GroupTag1_OnClick, for the Activity group.
    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(currentKind)) return;
    if (Singleton<Data>.Inst.leaderboardData[currentKind].group == ELeaderboardGroup.Activity) return;

    UpdateGroup(ELeaderboardGroup.Activity);
    if (leaderboardGroup.Count <= 0)
    {
      UIs.AddCenterMessage(Text.Get(59107));
      return;
    }

    ClientSocket.sendPacket.Clear();
    ClientSocket.sendPacket.Add(leaderboardGroup[0]);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Change, ClientSocket.sendPacket, true);
  }

  public void GroupTag3_OnClick()
  {
    // Same flow, for the Time group.
    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(currentKind)) return;
    if (Singleton<Data>.Inst.leaderboardData[currentKind].group == ELeaderboardGroup.Time) return;

    UpdateGroup(ELeaderboardGroup.Time);
    if (leaderboardGroup.Count <= 0)
    {
      UIs.AddCenterMessage(Text.Get(59107));
      return;
    }

    ClientSocket.sendPacket.Clear();
    ClientSocket.sendPacket.Add(leaderboardGroup[0]);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Change, ClientSocket.sendPacket, true);
  }

  public void GroupTag4_OnClick()
  {
    // Same flow, for the Limit group.
    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(currentKind)) return;
    if (Singleton<Data>.Inst.leaderboardData[currentKind].group == ELeaderboardGroup.Limit) return;

    UpdateGroup(ELeaderboardGroup.Limit);
    if (leaderboardGroup.Count <= 0)
    {
      UIs.AddCenterMessage(Text.Get(59107));
      return;
    }

    ClientSocket.sendPacket.Clear();
    ClientSocket.sendPacket.Add(leaderboardGroup[0]);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Change, ClientSocket.sendPacket, true);
  }

  public void KindTag_OnClick()
  {
    if (UIEventTrigger.current == null) return;
    if (UIEventTrigger.current.triggerInfo == null) return;
    // Only kind rows carry a byte triggerInfo, so clicks from other triggers are ignored.
    if (!(UIEventTrigger.current.triggerInfo is byte)) return;
    // Reselecting the current kind sends nothing.
    if ((byte)UIEventTrigger.current.triggerInfo == currentKind) return;

    ClientSocket.sendPacket.Clear();
    ClientSocket.sendPacket.Add((byte)UIEventTrigger.current.triggerInfo);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Change, ClientSocket.sendPacket, true);
  }

  public void Loser_OnClick()
  {
    ClientSocket.sendPacket.Clear();
    // Requests the current kind with a trailing zero byte through the Member protocol.
    ClientSocket.sendPacket.Add(currentKind);
    ClientSocket.sendPacket.Add((byte)0);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Member, ClientSocket.sendPacket, true);
  }

  public void Winner_OnClick()
  {
    ClientSocket.sendPacket.Clear();
    // Sends the same payload as Loser_OnClick, but through the Change protocol.
    ClientSocket.sendPacket.Add(currentKind);
    ClientSocket.sendPacket.Add((byte)0);
    ClientSocket.Send((byte)EProtocolGroup.Leaderboard, (byte)LeaderboardProtocol.Change, ClientSocket.sendPacket, true);
  }

  public void WinnerRole_OnClick()
  {
    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(currentKind)) return;
    // Entries of the mount ranking kind never open a player popup.
    if (currentKind == (int)ELeaderboardKind.Player_MountRank) return;
    if (UIEventTrigger.current == null) return;
    if (UIEventTrigger.current.triggerInfo == null) return;
    if (!(UIEventTrigger.current.triggerInfo is int)) return;
    int index = (int)UIEventTrigger.current.triggerInfo;
    if (index >= winnerList.Count) return;
    // The player's own entry is skipped: the role id matches and the server id matches the login
    // server's entry.
    if (winnerList[index].roleId == Singleton<Role>.Inst.roleId && winnerList[index].serverId == Singleton<Data>.Inst.serverData[(int)Singleton<Role>.Inst.loginServerId].Id) return;
    // An entry with role id 0 has no player to show.
    if (winnerList[index].roleId == 0) return;

    UIs.OpenUI<UIPlayerHint>(winnerList[index].roleId, winnerList[index].appearance.name, false, winnerList[index].serverId);
  }

  public void LoserRole_OnClick()
  {
    if (!Singleton<Data>.Inst.leaderboardData.ContainsKey(currentKind)) return;
    if (currentKind == (int)ELeaderboardKind.Player_MountRank) return;
    if (UIEventTrigger.current == null) return;
    if (UIEventTrigger.current.triggerInfo == null) return;
    if (!(UIEventTrigger.current.triggerInfo is int)) return;
    int index = (int)UIEventTrigger.current.triggerInfo;
    // Same checks as WinnerRole_OnClick, applied to the loser list at the row's index.
    if (index >= loserList.Count) return;
    if (loserList[index].roleId == Singleton<Role>.Inst.roleId && loserList[index].serverId == Singleton<Data>.Inst.serverData[(int)Singleton<Role>.Inst.loginServerId].Id) return;
    if (loserList[index].roleId == 0) return;

    UIs.OpenUI<UIPlayerHint>(loserList[index].roleId, loserList[index].name, false, loserList[index].serverId);
  }

  public void Close_OnClick()
  {
    UIs.CloseUI<UILeaderboard>();
  }
  #endregion
}
