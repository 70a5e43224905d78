/*
 * Handles server replies for activities and guilds. Each handler reads its fields from the Packet
 * in order, because every Get call takes the next value. It then writes them into an open UI or
 * into a Singleton (ArathiBasin, Dungeon, Guild), and refreshes or opens the matching window. Many
 * replies begin with a status byte that picks between a state change and a centre-screen message.
 * Some handlers depend on state that earlier messages or requests left behind, such as
 * arathiBasinInfos, defenseInfo, applyGuildID and guildJobChangeKind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine.EventSystems;

public partial class ProtocolController
{
  /// <summary>
  /// Fills the blackboard challenge list. Nothing is read unless the blackboard UI exists, so the
  /// packet is left unconsumed when it is absent.
  /// </summary>
  public void Protocol_020_032(Packet packet)
  {
    UIActivity_BlackBoard ui = UIs.GetUI<UIActivity_BlackBoard>();
    if ((UnityEngine.Object) ui == (UnityEngine.Object) null)
      return;
    // The two ranks, the red-dot flag, the challenger count, the entries and the trailing cooldown
    // must be read in exactly this order.
    ui.currentRank = packet.Get<uint>(0U);
    ui.currentRankReward = packet.Get<uint>(0U);
    // ORing with the current value means a false from the server never clears a red dot that is
    // already set.
    ui.recordHaveRadDot = packet.Get<bool>(false) || ui.recordHaveRadDot;
    // The list is rebuilt from scratch each time, so a count of zero leaves it empty.
    ui.challengeList.Clear();
    byte num1 = packet.Get<byte>((byte) 0);
    if ((int) num1 > 0)
    {
      for (int index = 0; index < (int) num1; ++index)
      {
        BlackBoardChallengeData boardChallengeData = new BlackBoardChallengeData();
        boardChallengeData.roleId = packet.Get<uint>(0U);
        boardChallengeData.rank = packet.Get<uint>(0U);
        boardChallengeData.name = packet.Get<string>(string.Empty);
        boardChallengeData.level = packet.Get<ushort>((ushort) 0);
        boardChallengeData.score = packet.Get<uint>(0U);
        boardChallengeData.career = packet.Get<ECareer>((ECareer) (byte) 0);
        // This is an item id, not a weapon. An id missing from itemData gives EWeapon.None instead
        // of a lookup failure.
        ushort num2 = packet.Get<ushort>((ushort) 0);
        boardChallengeData.weapon = !Singleton<Data>.Inst.itemData.ContainsKey(num2) ? EWeapon.None : ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[num2]);
        // Exactly five id/level pairs are read per entry, whatever the entry holds, so the next
        // entry's fields stay aligned.
        for (int key = 0; key < 5; ++key)
        {
          boardChallengeData.warrior[key] = packet.Get<ushort>((ushort) 0);
          boardChallengeData.warriorLv[key] = packet.Get<ushort>((ushort) 0);
        }
        NpcData npc;
        // An empty name marks an NPC opponent. roleId is cut to ushort to look it up in npcData,
        // and the NPC's name and weapon replace the packet values.
        if (string.IsNullOrEmpty(boardChallengeData.name) && Singleton<Data>.Inst.npcData.TryGetValue((ushort) boardChallengeData.roleId, out npc))
        {
          boardChallengeData.name = Function.GetNpcName(npc.Id, false);
          boardChallengeData.weapon = npc.weapon;
        }
        ui.challengeList.Add(boardChallengeData);
      }
    }
    // The list is stored even while the window is hidden, so it is ready when the window is shown.
    if (ui.isVisible)
      ui.UpdateChallenge();
    // The cooldown is the last field and is applied whether or not the window is visible.
    ui.UpdateCDTime(false, packet.Get<uint>(0U));
  }

  /// <summary>
  /// Rebuilds the blackboard record list. BlackBoardRecordData is read as one structured value per
  /// entry.
  /// </summary>
  public void Protocol_020_035(Packet packet)
  {
    UIActivity_BlackBoard ui = UIs.GetUI<UIActivity_BlackBoard>();
    if ((UnityEngine.Object) ui == (UnityEngine.Object) null)
      return;
    ui.recordList.Clear();
    byte num = packet.Get<byte>((byte) 0);
    if ((int) num > 0)
    {
      for (int index = 0; index < (int) num; ++index)
      {
        BlackBoardRecordData boardRecordData = packet.Get<BlackBoardRecordData>(new BlackBoardRecordData());
        // Same NPC fallback as the challenge list: an empty name plus an npcData hit on the
        // truncated roleId gives the NPC name.
        if (string.IsNullOrEmpty(boardRecordData.name) && Singleton<Data>.Inst.npcData.ContainsKey((ushort) boardRecordData.roleId))
          boardRecordData.name = Function.GetNpcName((ushort) boardRecordData.roleId, false);
        ui.recordList.Add(boardRecordData);
      }
      // Hidden windows only get the stored data. The redraw happens when the window is visible.
      if (!ui.isVisible)
        return;
      ui.UpdateRecord();
    }
    else
      UIs.AddCenterMessage(Text.Get(38451U));
  }

  public void Protocol_020_038(Packet packet)
  {
    // The winner is stored in a static field before the UI check, so it is kept even when no
    // HonorGift UI instance exists.
    UIActivity_HonorGift.LastWinner = packet.Get<LeaderboardAppearanceData>(new LeaderboardAppearanceData());
    UIActivity_HonorGift ui = UIs.GetUI<UIActivity_HonorGift>();
    if (!((UnityEngine.Object) ui != (UnityEngine.Object) null))
      return;
    // The window opens only when an instance exists but is hidden. With no instance at all,
    // nothing opens.
    if (ui.isVisible)
      ui.UpdateUI();
    else
      UIs.OpenUI<UIActivity_HonorGift>(new object[0]);
  }

  public void Protocol_020_041(Packet packet)
  {
    // Only status 1 has an effect, which is closing the endless tower window. Every other value is
    // ignored.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        UIs.CloseUI<UIActivity_EndlessTower>(new object[0]);
        break;
    }
  }

  public void Protocol_020_042(Packet packet)
  {
    // The count is read before the UI check, so with no UI the ids that follow are left unread.
    byte num1 = packet.Get<byte>((byte) 0);
    UIActivity_EndlessTower ui = UIs.GetUI<UIActivity_EndlessTower>();
    if (!(bool) (UnityEngine.Object) ui)
      return;
    ui.choosedList.Clear();
    for (int index = 0; index < (int) num1; ++index)
    {
      ushort num2 = packet.Get<ushort>((ushort) 0);
      // Repeated ids are dropped, so choosedList holds each id once, in the order it first
      // appeared.
      if (!ui.choosedList.Contains(num2))
        ui.choosedList.Add(num2);
    }
  }

  public void Protocol_020_043(Packet packet)
  {
    // Only status 1 gives feedback. Other values are silent.
    if ((int) packet.Get<byte>((byte) 0) != 1)
      return;
    UIs.AddCenterMessage(Text.Get(38893U));
  }

  public void Protocol_020_044(Packet packet)
  {
    // The packet is passed by ref so the reward helper keeps reading from where this handler
    // stopped.
    UIGetItemBox.RecieveAndShowReward(EOpenUI.UI, Text.Get(38890U), ref packet);
  }

  public void Protocol_020_051(Packet packet)
  {
    // Case 1 marks the stage reward as taken. Cases 2 and 3 show fixed strings, and other values
    // do nothing.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        UIActivity_ThroughStage ui = UIs.GetUI<UIActivity_ThroughStage>();
        if (!(bool) (UnityEngine.Object) ui)
          break;
        // The flag is set even when the window is hidden. The effect and redraw need it visible,
        // because the effect is attached to sprite_Reward's transform.
        ui.getReward = true;
        if (!ui.isVisible)
          break;
        Effect.Play((ushort) 5004, false, 5, ui.sprite_Reward.transform, Vector3.zero, Vector3.zero, 1f, 1f, 0.0f, 0.0f, (Effect.EndCallback) null, 0U);
        ui.UpdateReward();
        break;
      case 2:
        UIs.AddCenterMessage("Not Finished");
        break;
      case 3:
        UIs.AddCenterMessage("Already Take Reward");
        break;
    }
  }

  public void Protocol_020_052(Packet packet)
  {
    if ((int) packet.Get<byte>((byte) 0) != 1)
      return;
    UIs.AddCenterMessage(Text.Get(38620U));
  }

  public void Protocol_020_055(Packet packet)
  {
    // Message 55 and message 57 both go through UpdateServerData, while 56 opens the change
    // window. The whole packet is handed to UIChange to parse.
    UIs.GetUI<UIChange>().UpdateServerData(packet);
  }

  public void Protocol_020_056(Packet packet)
  {
    UIs.GetUI<UIChange>().OpenUI(packet);
  }

  public void Protocol_020_057(Packet packet)
  {
    UIs.GetUI<UIChange>().UpdateServerData(packet);
  }

  public void Protocol_020_069(Packet packet)
  {
    // The story data is parsed entirely by WarriorStory.
    Singleton<WarriorStory>.Inst.ReciveUpdateStoryData(packet);
  }

  public void Protocol_020_071(Packet packet)
  {
    // Without arathiBasinData there is no table to size the slot array, so the packet is ignored.
    if (Singleton<Data>.Inst.arathiBasinData == null)
      return;
    // The first ushort is read and discarded only to move past it.
    packet.Get<ushort>((ushort) 0);
    // The server sends a countdown in seconds. It is turned into an absolute time from the role's
    // server clock, so 90 becomes serverDateTime plus 90 s.
    Singleton<ArathiBasin>.Inst.nextResourceTime = Singleton<Role>.Inst.serverDateTime.AddSeconds((double) packet.Get<ushort>((ushort) 0));
    byte num1 = packet.Get<byte>((byte) 0);
    // A fresh array is sized to the static table on each update. Slots that the packet does not
    // mention stay null, not stale.
    Singleton<ArathiBasin>.Inst.arathiBasinInfos = new ArathiBasinInfo[Singleton<Data>.Inst.arathiBasinData.Length];
    for (int index = 0; index < (int) num1; ++index)
    {
      ArathiBasinInfo arathiBasinInfo = new ArathiBasinInfo();
      byte num2 = packet.Get<byte>((byte) 0);
      arathiBasinInfo.guildName = packet.Get<string>(string.Empty);
      // An empty guild name means an unowned point. Its remaining fields are not in the packet and
      // are zeroed here.
      if (!string.IsNullOrEmpty(arathiBasinInfo.guildName))
      {
        arathiBasinInfo.guildScore = packet.Get<uint>(0U);
        arathiBasinInfo.guildTopScore = packet.Get<uint>(0U);
        arathiBasinInfo.leaderName = packet.Get<string>(string.Empty);
        arathiBasinInfo.leaderCareer = packet.Get<ECareer>((ECareer) (byte) 0);
        ushort num3 = packet.Get<ushort>((ushort) 0);
        arathiBasinInfo.leaderWeapon = !Singleton<Data>.Inst.itemData.ContainsKey(num3) ? EWeapon.None : ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[num3]);
        arathiBasinInfo.selfScore = packet.Get<uint>(0U);
        arathiBasinInfo.currentResource = packet.Get<byte>((byte) 0);
      }
      else
      {
        arathiBasinInfo.guildScore = 0U;
        arathiBasinInfo.guildTopScore = 0U;
        arathiBasinInfo.leaderName = string.Empty;
        arathiBasinInfo.leaderCareer = ECareer.None;
        arathiBasinInfo.leaderWeapon = EWeapon.None;
        arathiBasinInfo.selfScore = 0U;
        arathiBasinInfo.currentResource = (byte) 0;
      }
      // Slot numbers are 1-based. With 5 table rows, slot 3 goes to index 2, while 0 or 6 are read
      // and then dropped.
      if (num2 > (byte) 0 && (int) num2 <= Singleton<ArathiBasin>.Inst.arathiBasinInfos.Length)
        Singleton<ArathiBasin>.Inst.arathiBasinInfos[(int) num2 - 1] = arathiBasinInfo;
    }
    UIActivity_ArathiBasin ui = UIs.GetUI<UIActivity_ArathiBasin>();
    if (!((UnityEngine.Object) ui != (UnityEngine.Object) null) || !ui.isVisible)
      return;
    ui.UpdateUI();
  }

  public void Protocol_020_072(Packet packet)
  {
    // These two leading values are not used here except as the arguments to UpdateRecord.
    ushort num1 = packet.Get<ushort>((ushort) 0);
    byte num2 = packet.Get<byte>((byte) 0);
    byte num3 = packet.Get<byte>((byte) 0);
    if ((int) num3 > 0)
    {
      // Each non-empty reply replaces recordList, with its capacity preset to the entry count.
      Singleton<ArathiBasin>.Inst.recordList = new List<ArathiBasinRecordData>((int) num3);
      for (int index = 0; index < (int) num3; ++index)
      {
        ArathiBasinRecordData arathiBasinRecordData = new ArathiBasinRecordData();
        arathiBasinRecordData.score = packet.Get<uint>(0U);
        arathiBasinRecordData.guildName = packet.Get<string>(string.Empty);
        arathiBasinRecordData.guildLv = packet.Get<byte>((byte) 0);
        arathiBasinRecordData.guildScore = packet.Get<uint>(0U);
        arathiBasinRecordData.pointCount = packet.Get<byte>((byte) 0);
        Singleton<ArathiBasin>.Inst.recordList.Add(arathiBasinRecordData);
      }
    }
    else
    {
      // An empty reply sets recordList to null, not an empty list, and shows a message. Readers of
      // recordList have to allow for null.
      Singleton<ArathiBasin>.Inst.recordList = (List<ArathiBasinRecordData>) null;
      UIs.AddCenterMessage(Text.Get(38970U));
    }
    UIActivity_ArathiBasin ui = UIs.GetUI<UIActivity_ArathiBasin>();
    if (!((UnityEngine.Object) ui != (UnityEngine.Object) null) || !ui.isVisible)
      return;
    ui.UpdateRecord(num1, num2);
  }

  /// <summary>
  /// Loads the puzzle map state for an activity. Reading stops at once if no UIPuzzle instance
  /// exists.
  /// </summary>
  public void Protocol_020_073(Packet packet)
  {
    UIPuzzle ui = UIs.GetUI<UIPuzzle>();
    if (!(bool) (UnityEngine.Object) ui)
      return;
    ui.activityId = packet.Get<ushort>((ushort) 0);
    // The current basin id goes to the ArathiBasin singleton, not the UI, so other handlers can
    // see it.
    Singleton<ArathiBasin>.Inst.currentArathiBasinId = packet.Get<byte>((byte) 0);
    ui.arathiBasinCount = packet.Get<byte>((byte) 0);
    ui.arathiBasinGuildScore = packet.Get<uint>(0U);
    ui.arathiBasinPersonalScore = packet.Get<uint>(0U);
    ui.arathiBasinStageInfos.Clear();
    byte num1 = packet.Get<byte>((byte) 0);
    for (int index1 = 0; index1 < (int) num1; ++index1)
    {
      ushort key = packet.Get<ushort>((ushort) 0);
      ArathiBasinStageInfo basinStageInfo = new ArathiBasinStageInfo();
      basinStageInfo.guildId = packet.Get<uint>(0U);
      // A guildId of zero means the stage is unclaimed, and no role ids follow for it. Otherwise
      // exactly three are read.
      if ((int) basinStageInfo.guildId != 0)
      {
        for (int index2 = 0; index2 < 3; ++index2)
          basinStageInfo.roleId[index2] = packet.Get<uint>(0U);
      }
      // A repeated stage key keeps its first entry. The later one is still read so that alignment
      // holds.
      if (!ui.arathiBasinStageInfos.ContainsKey(key))
        ui.arathiBasinStageInfos.Add(key, basinStageInfo);
    }
    if (ui.isVisible)
      ui.UpdatePuzzle(true);
    else
      UIs.OpenUI<UIPuzzle>((object) (byte) 0, (object) ui.activityId, (object) ui.arathiBasinCount, (object) ui.arathiBasinGuildScore, (object) ui.arathiBasinPersonalScore);
  }

  public void Protocol_020_074(Packet packet)
  {
    // Any status other than 1 shows the raw code number and reads nothing more.
    byte num = packet.Get<byte>((byte) 0);
    if ((int) num != 1)
    {
      UIs.AddCenterMessage("Error Code = " + (object) num);
    }
    else
    {
      // Each success replaces defenseInfo entirely. Protocol_020_078 compares against its stageId
      // later.
      Singleton<ArathiBasin>.Inst.defenseInfo = new ArathiBasinDefenseInfo();
      Singleton<ArathiBasin>.Inst.defenseInfo.activityId = packet.Get<ushort>((ushort) 0);
      Singleton<ArathiBasin>.Inst.defenseInfo.stageId = packet.Get<ushort>((ushort) 0);
      Singleton<ArathiBasin>.Inst.defenseInfo.guildName = packet.Get<string>(string.Empty);
      Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo.Clear();
      // Defender entries follow only when a guild holds the stage. Each entry is parsed by
      // Function.RecivePlayerTeamInfo, which shares the packet by ref.
      if (!string.IsNullOrEmpty(Singleton<ArathiBasin>.Inst.defenseInfo.guildName))
      {
        byte num1 = packet.Get<byte>((byte) 0);
        for (int index = 0; index < (int) num1; ++index)
          Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo.Add(Function.RecivePlayerTeamInfo(ref packet));
      }
      UIActivity_ArathiBasin_Defense ui = UIs.GetUI<UIActivity_ArathiBasin_Defense>();
      // A defense window that is visible is redrawn. In every other case OpenUI is called.
      if ((UnityEngine.Object) ui != (UnityEngine.Object) null && ui.isVisible)
        ui.UpdateUI();
      else
        UIs.OpenUI<UIActivity_ArathiBasin_Defense>(new object[0]);
    }
  }

  public void Protocol_020_075(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    // Status 1 reads the reward list from the rest of the packet. Any other status shows a message
    // and reads nothing more.
    if ((int) num == 1)
      UIGetItemBox.RecieveAndShowReward(EOpenUI.UI, Text.Get(38973U), ref packet);
    else
      UIs.AddCenterMessage(Text.Get(38720U));
  }

  /// <summary>
  /// Updates only the resource counts of the ArathiBasin slots filled earlier by Protocol_020_071,
  /// and resets the next-resource countdown.
  /// </summary>
  public void Protocol_020_076(Packet packet)
  {
    Singleton<ArathiBasin>.Inst.nextResourceTime = Singleton<Role>.Inst.serverDateTime.AddSeconds((double) packet.Get<ushort>((ushort) 0));
    // Without the slot array from Protocol_020_071, the per-slot data is not read at all.
    if (Singleton<ArathiBasin>.Inst.arathiBasinInfos != null)
    {
      byte num1 = packet.Get<byte>((byte) 0);
      for (int index = 0; index < (int) num1; ++index)
      {
        byte num2 = packet.Get<byte>((byte) 0);
        // Slots are 1-based like in Protocol_020_071. The bound comes from the static table, which
        // has the same length as arathiBasinInfos.
        if ((int) num2 > 0 && (int) num2 <= Singleton<Data>.Inst.arathiBasinData.Length)
        {
          byte num3 = packet.Get<byte>((byte) 0);
          // Slots that Protocol_020_071 left null, because the server did not list them, are
          // skipped.
          if (Singleton<ArathiBasin>.Inst.arathiBasinInfos[(int) num2 - 1] != null)
            Singleton<ArathiBasin>.Inst.arathiBasinInfos[(int) num2 - 1].currentResource = num3;
        }
      }
    }
    UIActivity_ArathiBasin ui = UIs.GetUI<UIActivity_ArathiBasin>();
    if (!((UnityEngine.Object) ui != (UnityEngine.Object) null) || !ui.isVisible)
      return;
    ui.UpdateUI();
  }

  public void Protocol_020_077(Packet packet)
  {
    // Statuses 1 to 3 show a blocking box with a title, a body text that depends on the status,
    // and a button label. Other statuses show nothing.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        UIs.OpenWaitUI<UICheckBox>((object) Text.Get(38714U), (object) Text.Get(38722U), (object) Text.Get(801U));
        break;
      case 2:
        UIs.OpenWaitUI<UICheckBox>((object) Text.Get(38714U), (object) Text.Get(38723U), (object) Text.Get(801U));
        break;
      case 3:
        UIs.OpenWaitUI<UICheckBox>((object) Text.Get(38714U), (object) Text.Get(38724U), (object) Text.Get(801U));
        break;
    }
    // The team window closes for every status, including unlisted ones.
    UIs.CloseUI<UIDungeonTeam>(new object[0]);
  }

  /// <summary>
  /// Updates one puzzle stage's owner. It also affects the defense view when that stage is the one
  /// defenseInfo describes.
  /// </summary>
  public void Protocol_020_078(Packet packet)
  {
    ushort key = packet.Get<ushort>((ushort) 0);
    string str = string.Empty;
    ArathiBasinStageInfo basinStageInfo = new ArathiBasinStageInfo();
    basinStageInfo.guildId = packet.Get<uint>(0U);
    // As in Protocol_020_073, a zero guildId means no name or role ids follow. Here the role ids
    // are also zeroed explicitly.
    if ((int) basinStageInfo.guildId != 0)
    {
      str = packet.Get<string>(string.Empty);
      for (int index = 0; index < 3; ++index)
        basinStageInfo.roleId[index] = packet.Get<uint>(0U);
    }
    else
    {
      str = string.Empty;
      for (int index = 0; index < 3; ++index)
        basinStageInfo.roleId[index] = 0U;
    }
    UIPuzzle ui = UIs.GetUI<UIPuzzle>();
    // Only stages already known to the puzzle are replaced. Unknown keys are not added.
    if ((UnityEngine.Object) ui != (UnityEngine.Object) null && ui.arathiBasinStageInfos != null && ui.arathiBasinStageInfos.ContainsKey(key))
    {
      ui.arathiBasinStageInfos[key] = basinStageInfo;
      if (ui.isVisible)
        ui.UpdatePuzzle(true);
    }
    // The rest runs only when defenseInfo exists and describes this same stage.
    if (Singleton<ArathiBasin>.Inst.defenseInfo == null || (int) Singleton<ArathiBasin>.Inst.defenseInfo.stageId != (int) key)
      return;
    Singleton<ArathiBasin>.Inst.defenseInfo.guildName = str;
    // The defender list is cleared because it belonged to the old owner. The fresh list comes from
    // the request below.
    Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo.Clear();
    UIDungeonTeam ui1 = UIs.GetUI<UIDungeonTeam>();
    if ((UnityEngine.Object) ui1 != (UnityEngine.Object) null && ui1.isVisible)
      ui1.UpdateMate();
    // The defense details are fetched again only while that window is shown. The request (20, 74)
    // carries activityId then stageId, and its reply is handled by Protocol_020_074.
    if (!UIs.Visible<UIActivity_ArathiBasin_Defense>())
      return;
    ClientSocket.sendPacket.Clear();
    ClientSocket.sendPacket.Add((object) Singleton<ArathiBasin>.Inst.defenseInfo.activityId);
    ClientSocket.sendPacket.Add((object) Singleton<ArathiBasin>.Inst.defenseInfo.stageId);
    ClientSocket.Send((byte) 20, (byte) 74, ClientSocket.sendPacket, true);
  }

  public void Protocol_020_079(Packet packet)
  {
    // Stores which stage the player owns and when the next fight starts, using the same
    // seconds-to-absolute-time conversion as the resource timer.
    Singleton<ArathiBasin>.Inst.ownStageId = packet.Get<ushort>((ushort) 0);
    Singleton<ArathiBasin>.Inst.nextFightTime = Singleton<Role>.Inst.serverDateTime.AddSeconds((double) packet.Get<ushort>((ushort) 0));
    UIPuzzle ui = UIs.GetUI<UIPuzzle>();
    if (!((UnityEngine.Object) ui != (UnityEngine.Object) null) || !ui.isVisible)
      return;
    ui.UpdateArathiBasinState(true);
  }

  public void Protocol_020_080(Packet packet)
  {
  }

  public void Protocol_020_081(Packet packet)
  {
    // Each BattleShip message hands the whole packet to a matching handler on the UI instance.
    UIs.GetUI<UIBattleShip>().OnReciveAskStage(packet);
  }

  public void Protocol_020_082(Packet packet)
  {
    UIs.GetUI<UIBattleShip>().OnReciveStartJourny(packet);
  }

  public void Protocol_020_083(Packet packet)
  {
    UIs.GetUI<UIBattleShip>().OnReciveFullData(packet);
  }

  public void Protocol_020_084(Packet packet)
  {
    UIs.GetUI<UIBattleShip>().OnRecvieUpdateJourny(packet);
  }

  public void Protocol_020_085(Packet packet)
  {
    UIs.GetUI<UIBattleShip>().OnReciveTakeReward(packet);
  }

  public void Protocol_020_086(Packet packet)
  {
    UIs.GetUI<UIBattleShip>().OnReciveAskRestWarrior(packet);
  }

  public void Protocol_020_090(Packet packet)
  {
  }

  public void Protocol_020_091(Packet packet)
  {
    // Status 1 is silent success. Status 2 and any unlisted value show the same message.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        break;
      case 2:
        UIs.AddCenterMessage(Text.Get(75992U));
        break;
      case 3:
        UIs.AddCenterMessage(Text.Get(76024U));
        break;
      case 4:
        UIs.AddCenterMessage(Text.Get(76025U));
        break;
      default:
        UIs.AddCenterMessage(Text.Get(75992U));
        break;
    }
  }

  /// <summary>
  /// Rebuilds the current PVP room. From the member list it decides whether the local player is
  /// still in it.
  /// </summary>
  public void Protocol_020_092(Packet packet)
  {
    // A fresh PVPRoomInfo means slots not listed in this packet keep their default values.
    Singleton<Dungeon>.Inst.currentPVPRoomInfo = new PVPRoomInfo();
    Singleton<Dungeon>.Inst.currentPVPRoomInfo.roomId = packet.Get<byte>((byte) 0);
    Singleton<Dungeon>.Inst.currentPVPRoomInfo.stageId = packet.Get<ushort>((ushort) 0);
    // The server's 1-based leader slot becomes 0-based, clamped at zero. 3 becomes 2, and both 0
    // and 1 become 0.
    Singleton<Dungeon>.Inst.currentPVPRoomInfo.leaderIndex = (byte) Mathf.Max((int) packet.Get<byte>((byte) 0) - 1, 0);
    byte num1 = packet.Get<byte>((byte) 0);
    bool flag = false;
    for (int index = 0; index < (int) num1; ++index)
    {
      // Member slots are converted the same way. A slot at or past mates.Length skips the rest of
      // that iteration.
      byte key = (byte) Mathf.Max((int) packet.Get<byte>((byte) 0) - 1, 0);
      if ((int) key < 0 || (int) key >= Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates.Length)
        continue;
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].serverId = packet.Get<ushort>((ushort) 0);
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].roleId = packet.Get<uint>(0U);
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].name = packet.Get<string>(string.Empty);
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].ready = packet.Get<bool>(false);
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].score = packet.Get<uint>(0U);
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].career = packet.Get<ECareer>((ECareer) (byte) 0);
      ushort num2 = packet.Get<ushort>((ushort) 0);
      Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].weapon = !Singleton<Data>.Inst.itemData.ContainsKey(num2) ? EWeapon.None : ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[num2]);
      // If any listed member has the local roleId, the player is treated as being in the room.
      if (Singleton<Dungeon>.Inst.currentPVPRoomInfo.mates[(int) key].roleId == Singleton<Role>.Inst.roleId)
        flag = true;
    }
    // A member gets the team window opened or refreshed, with the current activity id and
    // remaining times. A non-member has it closed.
    if (flag)
    {
      UIDungeonTeam ui = UIs.GetUI<UIDungeonTeam>();
      if ((UnityEngine.Object) ui != (UnityEngine.Object) null && ui.isVisible)
        ui.UpdateMate();
      else
        UIs.OpenUI<UIDungeonTeam>((object) Singleton<Activity>.Inst.activityId, (object) Singleton<Activity>.Inst.leftTimes);
    }
    else
      UIs.CloseUI<UIDungeonTeam>(new object[0]);
  }

  public void Protocol_020_093(Packet packet)
  {
    // Status 1 is silent. Every other value shows the same message.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        break;
      case 2:
        UIs.AddCenterMessage(Text.Get(75993U));
        break;
      default:
        UIs.AddCenterMessage(Text.Get(75993U));
        break;
    }
  }

  public void Protocol_020_094(Packet packet)
  {
    // Only status 1 is silent success. 2 and any other value show fixed strings.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        break;
      case 2:
        UIs.AddCenterMessage("Error !! You r not owner");
        break;
      default:
        UIs.AddCenterMessage("Error !! Unknow");
        break;
    }
  }

  public void Protocol_020_095(Packet packet)
  {
    if ((int) packet.Get<byte>((byte) 0) == 1)
      return;
    UIs.AddCenterMessage("Error !! Unknow");
  }

  public void Protocol_020_096(Packet packet)
  {
    // Both 1 and 2 are silent. Only unlisted values show a message.
    switch (packet.Get<byte>((byte) 0))
    {
      case 1:
        break;
      case 2:
        break;
      default:
        UIs.AddCenterMessage("Error !! Unknow");
        break;
    }
  }

  public void Protocol_020_100(Packet packet)
  {
    // The string read from the packet is placed into the localized format text and shown in the
    // scrolling marquee.
    UIs.AddMarqueeMessage(string.Format(Text.Get(38657U), (object) packet.Get<string>(string.Empty)));
  }

  public void Protocol_021_000(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    // Status 1 carries the player's guild data. Status 2 means no guild, and the public guild list
    // is shown instead.
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        // Guild parses the rest of the packet itself, so nothing may be read here after this call.
        Singleton<Guild>.Inst.GetPlayerGuildInfo(packet);
        if (!UIs.Visible<UIGuild>())
        {
          UIs.OpenUI<UIGuild>(new object[0]);
        }
        else
        {
          Singleton<Guild>.Inst.UpdateGuildInfoUI();
        }
        break;
      case 2:
        // The player's guild data is reset before the list is requested, so the guild window opens
        // in its no-guild state.
        Singleton<Guild>.Inst.playerGuildData = new PlayerGuildInfo();
        Singleton<Guild>.Inst.GetSeverGuildList();
        UIs.OpenUI<UIGuild>(new object[0]);
        break;
    }
  }

  public void Protocol_021_001(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    D.Log((object) num);
    // Only status 1 changes state. It tells the guild window the create succeeded. Statuses 5 to 9
    // map to messages, and the rest are silent.
    switch (num)
    {
      case 0:
        break;
      case 1:
        UIGuild ui = UIs.GetUI<UIGuild>();
        if ((UnityEngine.Object) ui)
          ui.CreatGuildSucess();
        UIs.AddCenterMessage(Text.Get(708U));
        break;
      case 2:
        break;
      case 3:
        break;
      case 4:
        break;
      case 5:
        UIs.AddCenterMessage(Text.Get(50128U));
        break;
      case 6:
        UIs.AddCenterMessage(Text.Get(50056U));
        break;
      case 7:
        UIs.AddCenterMessage(Text.Get(50130U));
        break;
      case 8:
        UIs.AddCenterMessage(Text.Get(50970U));
        break;
      case 9:
        UIs.AddCenterMessage(Text.Get(52230U));
        break;
    }
  }

  public void Protocol_021_002(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    D.Log((object) num);
    switch (num)
    {
      // Status 0 refreshes the guild list. Status 1 records the application.
      case 0:
        Singleton<Guild>.Inst.GetSeverGuildList();
        UIs.AddCenterMessage(Text.Get(52201U));
        break;
      case 1:
        UIs.AddCenterMessage(Text.Get(50131U));
        // The id recorded is whatever applyGuildID holds now, since the reply itself does not
        // carry one. Protocol_021_015 removes the same id.
        Singleton<Guild>.Inst.haveApplyGuildID.Add(Singleton<Guild>.Inst.applyGuildID);
        // The list is sorted again after the change, and the views refresh to show it.
        Singleton<Guild>.Inst.SortSeverGuildList();
        Singleton<Guild>.Inst.RefreshGuildInfoUI();
        UIGuild ui = UIs.GetUI<UIGuild>();
        if ((bool) (UnityEngine.Object) ui)
        {
          ui.SetQueryGuildInfo();
          break;
        }
        break;
      case 2:
        break;
      case 3:
        break;
      case 4:
        UIs.AddCenterMessage(Text.Get(750U));
        break;
      case 5:
        break;
    }
  }

  public void Protocol_021_003(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    D.Log((object) num);
    // Statuses 1 and 3 only show a message. Any other value, including 0 and 2, requests the
    // apply-check list again and shows a notice.
    switch (num)
    {
      case 1:
        UIs.AddCenterMessage(Text.Get(50131U));
        break;
      case 3:
        UIs.AddCenterMessage(Text.Get(50129U));
        break;
      default:
        Singleton<Guild>.Inst.SendGetApplyCheckList();
        UIs.AddCenterMessage(Text.Get(52202U));
        break;
    }
  }

  public void Protocol_021_004(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    D.Log((object) num);
    // Status 1 is silent. Any other value requests the apply-check list again and shows a notice.
    if ((int) num == 1)
      return;
    Singleton<Guild>.Inst.SendGetApplyCheckList();
    UIs.AddCenterMessage(Text.Get(52202U));
  }

  public void Protocol_021_005(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    // Status 0 is only logged, and statuses 1 to 3 map to messages. Unlisted values do nothing.
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        UIs.AddCenterMessage(Text.Get(790U));
        break;
      case 2:
        UIs.AddCenterMessage(Text.Get(50128U));
        break;
      case 3:
        UIs.AddCenterMessage(Text.Get(50970U));
        break;
    }
  }

  public void Protocol_021_006(Packet packet)
  {
    // Neither listed status affects the UI. Status 0 is only logged.
    byte num = packet.Get<byte>((byte) 0);
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        break;
    }
  }

  public void Protocol_021_007(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        break;
    }
  }

  public void Protocol_021_008(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        UIs.AddCenterMessage(Text.Get(715U));
        break;
    }
  }

  public void Protocol_021_009(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    // Status 1 means the player left. Guild data is reset, the guild window closes, and
    // UpdateAddAttribute(false) is called.
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        Singleton<Guild>.Inst.playerGuildData = new PlayerGuildInfo();
        UIs.CloseUI<UIGuild>(new object[0]);
        Singleton<Guild>.Inst.UpdateAddAttribute(false);
        UIs.AddCenterMessage(Text.Get(719U));
        break;
      case 2:
        break;
    }
  }

  public void Protocol_021_010(Packet packet)
  {
    switch (packet.Get<byte>((byte) 0))
    {
      case 0:
        UIs.AddCenterMessage(Text.Get(52738U));
        break;
      case 1:
        // The queried guild is parsed into querySeverGuild, which SetQueryGuildInfo displays when
        // the guild window exists.
        Singleton<Guild>.Inst.querySeverGuild = Singleton<Guild>.Inst.ReciveSeverGuildData(packet);
        UIGuild ui = UIs.GetUI<UIGuild>();
        if (!(bool) (UnityEngine.Object) ui)
          break;
        ui.SetQueryGuildInfo();
        break;
    }
  }

  public void Protocol_021_011(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        // The message depends on guildJobChangeKind, which this handler reads but does not set.
        // The packet holds only the status.
        switch (Singleton<Guild>.Inst.guildJobChangeKind)
        {
          case 1:
            UIs.AddCenterMessage(Text.Get(714U));
            break;
          case 2:
            UIs.AddCenterMessage(Text.Get(713U));
            break;
          case 3:
            UIs.AddCenterMessage(Text.Get(50052U));
            break;
        }
        break;
      case 2:
        break;
    }
  }

  public void Protocol_021_013(Packet packet)
  {
    byte num = packet.Get<byte>((byte) 0);
    switch (num)
    {
      case 0:
        D.Log((object) num);
        break;
      case 1:
        UIs.AddCenterMessage(Text.Get(717U));
        break;
    }
  }

  /// <summary>
  /// Handles removal from the guild in the same way as status 1 of Protocol_021_009, but reads no
  /// status byte and always applies.
  /// </summary>
  public void Protocol_021_014(Packet packet)
  {
    Singleton<Guild>.Inst.playerGuildData = new PlayerGuildInfo();
    UIs.CloseUI<UIGuild>(new object[0]);
    Singleton<Guild>.Inst.UpdateAddAttribute(false);
    UIs.AddCenterMessage(Text.Get(709U));
  }

  public void Protocol_021_015(Packet packet)
  {
    // Status 1 undoes the application recorded by Protocol_021_002. Any other status reloads the
    // guild list.
    if ((int) packet.Get<byte>((byte) 0) == 1)
    {
      Singleton<Guild>.Inst.haveApplyGuildID.Remove(Singleton<Guild>.Inst.applyGuildID);
      Singleton<Guild>.Inst.SortSeverGuildList();
      Singleton<Guild>.Inst.RefreshGuildInfoUI();
      UIGuild ui = UIs.GetUI<UIGuild>();
      if (!(bool) (UnityEngine.Object) ui)
        return;
      ui.SetQueryGuildInfo();
    }
    else
    {
      Singleton<Guild>.Inst.GetSeverGuildList();
      UIs.AddCenterMessage(Text.Get(52201U));
    }
  }

  /// <summary>
  /// Replaces both the set of guilds the player has applied to and the full server guild list.
  /// Applied ids come first, then a ushort count of guilds.
  /// </summary>
  public void Protocol_021_021(Packet packet)
  {
    Singleton<Guild>.Inst.haveApplyGuildID.Clear();
    byte num1 = packet.Get<byte>((byte) 0);
    for (int index = 0; index < (int) num1; ++index)
      Singleton<Guild>.Inst.haveApplyGuildID.Add(packet.Get<uint>(0U));
    Singleton<Guild>.Inst.severGuildList.Clear();
    ushort num2 = packet.Get<ushort>((ushort) 0);
    for (int index = 0; index < (int) num2; ++index)
    {
      SeverGuildData severGuildData = Singleton<Guild>.Inst.ReciveSeverGuildData(packet);
      Singleton<Guild>.Inst.severGuildList.Add(severGuildData);
    }
    // The list is sorted after loading, and before the UI is refreshed.
    Singleton<Guild>.Inst.SortSeverGuildList();
    UIGuild ui = UIs.GetUI<UIGuild>();
    ui.UpdateGuildInfoUI();
  }

  /// <summary>
  /// Rebuilds the list of pending applications, each an index plus a FriendSaveData record, then
  /// refreshes the guild view and the guild red dot.
  /// </summary>
  public void Protocol_021_022(Packet packet)
  {
    Singleton<Guild>.Inst.guildCheckApplyList.Clear();
    byte num = packet.Get<byte>((byte) 0);
    for (int index = 0; index < (int) num; ++index)
    {
      GuildCheckApplyData guildCheckApplyData = new GuildCheckApplyData();
      guildCheckApplyData.Index = packet.Get<byte>((byte) 0);
      guildCheckApplyData.FriendData = packet.Get<FriendSaveData>(new FriendSaveData());
      Singleton<Guild>.Inst.guildCheckApplyList.Add(guildCheckApplyData);
    }
    Singleton<Guild>.Inst.UpdateGuildInfoUI();
    Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
  }

  public void Protocol_021_030(Packet packet)
  {
    // Guild applies this incremental change to the apply-check list. The guild red dot is then
    // recomputed.
    Singleton<Guild>.Inst.UpadtaeCheckApplyList(packet);
    Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
  }

  public void Protocol_021_031(Packet packet)
  {
    // The incremental update to the applied-guild list is parsed entirely by Guild.
    Singleton<Guild>.Inst.UpadtaeApplyList(packet);
  }
}
