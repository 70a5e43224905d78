/*
 * Builds a pop-up menu of actions on another player, shows only the entries that apply, and sends
 * the chosen action to the server. OnLoadComplete records where the first entry sits and the
 * spacing between entries. OnOpenUI reads the target from its parameters, walks the labels in a
 * fixed order and stacks the visible ones one row apart, then sizes the background. The click
 * handlers read the stored roleId, roleName and serverId, fill the shared ClientSocket.sendPacket
 * and send it. Friend deletion, kick and guild transfer first open a UICheckBox, and its callback
 * does the send.
 */
using UnityEngine;

public class UIPlayerHint : UIController
{
    public UILabel label_Name;
    public UISprite sprite_BG;

    public UILabel label_Whisper;
    public UILabel label_Mail;
    public UILabel label_Info;
    public UILabel label_Invite;
    public UILabel label_Black;
    public UILabel label_Kick;
    public UILabel label_Appointment;
    public UILabel label_Demise;
    public UILabel label_Reduce;

    /// <summary>
    /// Read from the whisper label in OnLoadComplete; every visible entry is placed relative to
    /// this point.
    /// </summary>
    private Vector3 oriFunctionPosition = Vector3.zero;
    /// <summary>
    /// Signed distance in local y from the whisper label to the mail label, so rows stack in
    /// whichever direction the prefab lays them out; only the background height uses its absolute
    /// value.
    /// </summary>
    private float oriFunctionHeight;
    /// <summary>
    /// Background height when no entry is shown; each visible entry adds one absolute row spacing.
    /// </summary>
    private float oriBGHeight = 70f;

    /// <summary>
    /// The menu's target, overwritten on every open and read by each click handler and confirmation
    /// callback.
    /// </summary>
    private string roleName = string.Empty;
    private uint roleId;
    private ushort serverId;
    #region 系统函数
    protected override void OnLoadComplete()
    {
        // Measured from the prefab layout before OnOpenUI moves any label, so the spacing is not
        // taken from positions this menu has already changed.
        oriFunctionPosition = label_Whisper.transform.localPosition;
        oriFunctionHeight = label_Mail.transform.localPosition.y - label_Whisper.transform.localPosition.y;
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Count of entries placed so far; each shown entry goes at oriFunctionPosition plus
        // showCount row spacings, then bumps it.
        int showCount = 0;

        // Missing parameters fall back to id 0, an empty name and not a guild member; the unboxing
        // casts need the exact boxed types, so an id boxed as int would throw.
        roleId = paramList.Length >= 1 ? (uint)paramList[0] : 0u;
        roleName = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
        bool isGuildMember = paramList.Length >= 3 ? (bool)paramList[2] : false;
        // A missing server id and an explicit 0 both end up as the player's own login server,
        // which is why the second line checks for 0 again.
        serverId = paramList.Length >= 4 ? (ushort)paramList[3] : Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].Id;
        serverId = serverId == 0 ? Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].Id : serverId;

        // A blacklist index of 0 or more means blacklisted, while any non-zero friend index counts
        // as a friend. A target on another server keeps only the info entry, and only if not
        // blacklisted.
        bool isBlack = Singleton<Social>.Inst.GetBlackIndex(roleId) >= 0;
        bool isFriend = Singleton<Social>.Inst.GetFriendIndex(roleId) != 0;
        bool isOtherServer = serverId != Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].Id;
        label_Name.text = roleName;

        //私聊
        label_Whisper.gameObject.SetActive(!isBlack && !isGuildMember && !isOtherServer);
        // Whisper and mail share one condition, so they are always shown or hidden together.
        if (!isBlack && !isGuildMember && !isOtherServer)
        {
            label_Whisper.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }

        //邮箱
        label_Mail.gameObject.SetActive(!isBlack && !isGuildMember && !isOtherServer);
        if (!isBlack && !isGuildMember && !isOtherServer)
        {
            label_Mail.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }

        //查看信息
        label_Info.gameObject.SetActive(!isBlack);
        if (!isBlack)
        {
            label_Info.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }

        //拉黑
        label_Black.gameObject.SetActive(!isGuildMember && !isOtherServer);
        if (!isGuildMember && !isOtherServer)
        {
            // The block entry also serves as unblock: its text follows isBlack, in the same way
            // Black_OnClick picks the remove or add request.
            label_Black.text = isBlack ? Text.Get(50337u) : Text.Get(604u);
            label_Black.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }

        //好友邀请
        label_Invite.gameObject.SetActive(!isOtherServer);
        if (!isOtherServer)
        {
            // The invite entry also serves as unfriend, with its text chosen by isFriend to match
            // the branch Invite_OnClick takes.
            label_Invite.text = isFriend ? Text.Get(630u) : Text.Get(603u);
            label_Invite.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }

        //驱逐
        label_Kick.gameObject.SetActive(isGuildMember && Singleton<Guild>.Inst.IsBossOrSecBoss() && !isOtherServer);
        // Kick needs IsBossOrSecBoss, while the three entries below need IsBoss alone.
        if (isGuildMember && Singleton<Guild>.Inst.IsBossOrSecBoss() && !isOtherServer)
        {
            label_Kick.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }
        //任命副会长
        label_Appointment.gameObject.SetActive(isGuildMember && Singleton<Guild>.Inst.IsBoss() && !isOtherServer);
        if (isGuildMember && Singleton<Guild>.Inst.IsBoss() && !isOtherServer)
        {
            label_Appointment.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }
        //转让
        label_Demise.gameObject.SetActive(isGuildMember && Singleton<Guild>.Inst.IsBoss() && !isOtherServer);
        if (isGuildMember && Singleton<Guild>.Inst.IsBoss() && !isOtherServer)
        {
            label_Demise.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }
        //罢免
        label_Reduce.gameObject.SetActive(isGuildMember && Singleton<Guild>.Inst.IsBoss() && !isOtherServer);
        if (isGuildMember && Singleton<Guild>.Inst.IsBoss() && !isOtherServer)
        {
            label_Reduce.transform.localPosition = oriFunctionPosition + Vector3.up * oriFunctionHeight * showCount;
            showCount++;
        }

        // Example: with a spacing of -30 and four entries shown, the height is floor(70 + 30 × 4)
        // = 190.
        sprite_BG.height = Mathf.FloorToInt(oriBGHeight + Mathf.Abs(oriFunctionHeight) * showCount);
        base.OnOpenUI(callByPrevius, paramList);
    }
    #endregion 系统函数

    #region 鼠标事件

    public void Whisper_OnClick()
    {
        // Whisper and mail pass the name, not the id, to the next window and then close this menu.
        UIs.OpenUI<UIChat>(new object[] { EChannel.Whisper, roleName });
        UIs.CloseUI<UIPlayerHint>();
    }

    public void Mail_OnClick()
    {
        UIs.OpenUI<UISocial>(new object[] { UISocial.EFunction.SendMail, roleName });
        UIs.CloseUI<UIPlayerHint>();
    }

    public void Info_OnClick()
    {
        // Packet layout is the server id, a type byte of 0, then the role id.
        ClientSocket.sendPacket.Clear();
        byte type = 0;
        ClientSocket.sendPacket.Add(serverId);
        ClientSocket.sendPacket.Add(type);
        ClientSocket.sendPacket.Add(roleId);

        UICheckOtherPlayer ui = UIs.GetUI<UICheckOtherPlayer>();
        if (ui != null)
        {
            // An already existing UICheckOtherPlayer receives the role id before the request goes
            // out.
            ui.SetRoleId(roleId);
        }

        ClientSocket.Send(15, 1, ClientSocket.sendPacket);

        UIs.CloseUI<UIPlayerHint>();
    }

    public void Invite_OnClick()
    {
        // The menu closes first; the confirmation box or the request follows.
        UIs.CloseUI<UIPlayerHint>();

        int index = Singleton<Social>.Inst.GetFriendIndex(roleId);
        // A friend gets a delete confirmation. Otherwise, if an invite-list index exists, it is
        // sent one-based with code 3 (index 0 goes as 1); with none, code 2 sends only the role
        // id.
        if (index != 0)
        {
            UIs.OpenWaitUI<UICheckBox>(new object[] { Text.Get(532u), Text.Get(631u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(DeleteFriendCheckCallback) });
        }
        else
        {
            index = Singleton<Social>.Inst.GetInviteIndex(roleId);
            if (index >= 0)
            {
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add((byte)(index + 1));
                ClientSocket.sendPacket.Add(roleId);
                ClientSocket.Send(15, 3, ClientSocket.sendPacket);
            }
            else
            {
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(roleId);
                ClientSocket.Send(15, 2, ClientSocket.sendPacket);
            }
        }
    }

    /// <summary>
    /// Runs after the menu has closed and relies on roleId still holding the target; the friend
    /// index is looked up again at confirm time and sent as a byte ahead of the id.
    /// </summary>
    void DeleteFriendCheckCallback(UICheckBox.ECheckResult result, object parameter, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        if (result == UICheckBox.ECheckResult.OK)
        {
            byte index = Singleton<Social>.Inst.GetFriendIndex(roleId);

            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(index);
            ClientSocket.sendPacket.Add(roleId);
            ClientSocket.Send(15, 4, ClientSocket.sendPacket);
        }
    }

    /// <summary>
    /// Same toggle as the label text: an index of 0 or more sends a removal, one-based with code
    /// 17, and otherwise code 16 adds the player by id.
    /// </summary>
    public void Black_OnClick()
    {
        UIs.CloseUI<UIPlayerHint>();

        int index = Singleton<Social>.Inst.GetBlackIndex(roleId);
        if (index >= 0)
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add((byte)(index + 1));
            ClientSocket.sendPacket.Add(roleId);
            ClientSocket.Send(15, 17, ClientSocket.sendPacket);
        }
        else
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(roleId);
            ClientSocket.Send(15, 16, ClientSocket.sendPacket);
        }
    }

    /// <summary>
    /// Returns silently if the target is not in the player's guild and shows a message if the
    /// target is the boss; otherwise it asks for confirmation, and the menu stays open until
    /// KickResult confirms.
    /// </summary>
    public void Kick_OnClick()
    {
        if (!Singleton<Guild>.Inst.IsPlayerGuildHaveMember(roleId))
        {
            return;
        }

        if (Singleton<Guild>.Inst.IsBoss(roleId))
        {
            UIs.AddCenterMessage(Text.Get(50962u));
            return;
        }

        UIs.OpenWaitUI<UICheckBox>(new object[] { string.Empty
                                            , Text.Get(50961u)
                                            , Text.Get(801u)
                                            , Text.Get(802u)
                                            , string.Empty
                                            , new UICheckBox.CheckCallback(KickResult) });
    }

    void KickResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        if (result == UICheckBox.ECheckResult.OK)
        {
            // The packet carries the member record's own Index field, not the position found in
            // GuildMemberList.
            int index = Singleton<Guild>.Inst.GetPlayerGuildMemberIndex(roleId);
            GuildMemberData member = Singleton<Guild>.Inst.playerGuildData.GuildMemberList[index];

            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(member.Index);
            ClientSocket.sendPacket.Add(roleId);
            ClientSocket.Send(21, 8, ClientSocket.sendPacket);

            UIs.CloseUI<UIPlayerHint>();
        }
    }

    /// <summary>
    /// No confirmation here: returns if the target is already a deputy or the deputy limit is
    /// reached, otherwise sends kind 2.
    /// </summary>
    public void Appointment_OnClick()
    {

        if (Singleton<Guild>.Inst.IsSecBoss(roleId))
        {
            return;
        }

        if (Singleton<Guild>.Inst.ExcessSecBossLimit())
        {
            UIs.AddCenterMessage(Text.Get(52254u));
            return;
        }

        SendCareerChange(2);
        // Set even when SendCareerChange returned early because the target is not found in the
        // guild.
        Singleton<Guild>.Inst.guildJobChangeKind = 2;
        UIs.CloseUI<UIPlayerHint>();
    }

    /// <summary>
    /// Transfer always asks for confirmation first; DemiseResult sends kind 1 only on OK.
    /// </summary>
    public void Demise_OnClick()
    {
        UIs.OpenWaitUI<UICheckBox>(new object[] { string.Empty
                                            , Text.Get(50976u)
                                            , Text.Get(801u)
                                            , Text.Get(802u)
                                            , string.Empty
                                            , new UICheckBox.CheckCallback(DemiseResult) });
    }

    void DemiseResult(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        if (result == UICheckBox.ECheckResult.OK)
        {
            SendCareerChange(1);
            Singleton<Guild>.Inst.guildJobChangeKind = 1;
            UIs.CloseUI<UIPlayerHint>();
        }

    }

    /// <summary>
    /// Returns for a target that IsNormal reports true for; otherwise sends kind 3 without
    /// confirmation.
    /// </summary>
    public void Reduce_OnClick()
    {
        if (Singleton<Guild>.Inst.IsNormal(roleId))
        {
            return;
        }
        SendCareerChange(3);
        Singleton<Guild>.Inst.guildJobChangeKind = 3;
        UIs.CloseUI<UIPlayerHint>();
    }

    /// <summary>
    /// Shared by appointment (2), transfer (1) and removal (3). The packet is kind byte, the
    /// member's Index and the role id, sent with codes 21 and 11; nothing is sent if the target is
    /// not in the guild.
    /// </summary>
    private void SendCareerChange(byte kind)
    {
        if (!Singleton<Guild>.Inst.IsPlayerGuildHaveMember(roleId))
        {
            return;
        }

        int index = Singleton<Guild>.Inst.GetPlayerGuildMemberIndex(roleId);
        GuildMemberData member = Singleton<Guild>.Inst.playerGuildData.GuildMemberList[index];

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(kind);
        ClientSocket.sendPacket.Add(member.Index);
        ClientSocket.sendPacket.Add(roleId);

        ClientSocket.Send(21, 11, ClientSocket.sendPacket);
    }

    public void Mask_OnClick()
    {
        // Closes the menu without taking any action.
        UIs.CloseUI<UIPlayerHint>();
    }
    #endregion 鼠标事件
}
