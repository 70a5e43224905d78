/*
 * Holds the client's social state in one shared singleton: mail summaries grouped by kind, friends
 * with their assist cooldowns, recent players, pending invites and the chosen assistant. Setters
 * such as SetMail, SetFriend, SetBlack and SetInvite change these collections. Each then refreshes
 * the social screen when it is visible, and some also refresh the social red dot. Reading a server
 * mail through SetMailContent also saves a copy as JSON in PlayerPrefs, under a key per role and
 * server. RecieveLocalMail later loads those copies as LocalMail entries, and RecieveMail shows
 * one from storage without a server request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class Social : Singleton<Social>
{
    //*************Mail*************//
    //邮件(当前接收邮件索引)
    public MailConetent currentMailContent;
    //邮件(通讯录)
    public Dictionary<EMail, Dictionary<byte, MailSaveData>> mails = new Dictionary<EMail, Dictionary<byte, MailSaveData>>(EMailComparer.comparer);

    //*************Friend*************//
    //好友(普通索引)
    public Dictionary<byte, FriendSaveData> friends = new Dictionary<byte, FriendSaveData>();
    //好友(助战CD)
    public Dictionary<byte, DateTime> friendsAssistCD = new Dictionary<byte, DateTime>();
    //最近(普通索引)
    public List<FriendSaveData> blacks = new List<FriendSaveData>(); 
    //邀请(普通索引)
    public List<FriendSaveData> invites = new List<FriendSaveData>();
    public byte newInviteCount = 0;

    private Dictionary<string, uint> nameDictionary = new Dictionary<string, uint>();

    //*************Assist*************//
    //出战助战
    public byte friendIndex = 0;
    public byte assistantIndex = 0;
    public uint assistantRoleId = 0;
    public string assistantName = string.Empty;
    public ECareer assistantCareer = ECareer.None;
    public List<FriendSaveData> assistants = new List<FriendSaveData>();
    //赠送次数
    public byte sendGiftCount = 0;

    public HashSet<string> fbInvitedList = new HashSet<string>();

    /// <summary>
    /// Drops only the in-memory state; the local mail copies saved in PlayerPrefs stay and can be
    /// reloaded with RecieveLocalMail.
    /// </summary>
    public void Reset()
    {
        mails.Clear();
        currentMailContent = null;
        friends.Clear();
        friendsAssistCD.Clear();
        blacks.Clear();
        newInviteCount = 0;
        invites.Clear();
        nameDictionary.Clear();
        friendIndex = 0;
        assistantIndex = 0;
        assistantRoleId = 0;
        assistantCareer = ECareer.None;
        assistants.Clear();
        sendGiftCount = 0;
        fbInvitedList.Clear();
    }

    //助战
    public void ResetAssist()
    {
        Social.Inst.friendIndex = 0;
        Social.Inst.assistantIndex = 0;
        Social.Inst.assistantRoleId = 0;
    }

    #region Mail
    //读取邮件
    public MailSaveData GetMail(EMail kind, byte index)
    {
        // Null when either the kind or the index is unknown.
        if (mails.ContainsKey(kind) && mails[kind].ContainsKey(index))
            return mails[kind][index];
        return null;
    }

    //重置邮件
    public void ResetMail(EMail kind)
    {
        if (mails.ContainsKey(kind))
            mails[kind].Clear();
    }

    //设置邮件
    public void SetMail(EMail kind, byte index, MailSaveData mailSaveData = null, bool updateRedDot = true)
    {
        // The inner dictionary is created on first use, so later code can index mails[kind]
        // directly.
        if (!mails.ContainsKey(kind))
            mails.Add(kind, new Dictionary<byte, MailSaveData>());

        if (mailSaveData != null)
        {
            // A title longer than 11 characters keeps its first 11 and gets "..." appended, so a
            // 15-character title becomes 14 characters; the passed object itself is changed.
            if (mailSaveData.title.Length > 11)
                mailSaveData.title = mailSaveData.title.Remove(11) + "...";

            if (!mails[kind].ContainsKey(index))
                mails[kind].Add(index, mailSaveData);
            else
                mails[kind][index] = mailSaveData;
        }
        else
        {
            // A null mail removes the entry. For LocalMail, the saved copy is dropped first, while
            // the entry is still there to supply its mailId and sendTime.
            if (mails[kind].ContainsKey(index))
            {
                if (kind == EMail.LocalMail)
                    SaveLocalMail(mails[kind][index], null);

                mails[kind].Remove(index);
            }
        }

        // Callers that make several changes in a row pass false so the screen and the red dot are
        // only updated once; so does the local copy that SetMailContent saves of the mail being
        // read, whose screen update would clear that mail and read the newest in its place.
        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (updateRedDot && ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateUI();

        if (updateRedDot)
            Role.Inst.UpdateRedDot(EUIFunction.Social);
    }

    //设置邮件状态
    public void SetMailState(EMail kind, byte index, byte stateFlag)
    {
        if (!mails.ContainsKey(kind))
            return;

        if (!mails[kind].ContainsKey(index))
            return;

        // Only the stored flag changes; the red dot is not recalculated here.
        mails[kind][index].stateFlag = stateFlag;

        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateUI();
    }

    //设置邮件内容
    public void SetMailContent(EMail kind, byte index, string name, string content, RewardData rewards, ItemSaveData itemSaveData)
    {
        if (!mails.ContainsKey(kind))
            return;

        if (!mails[kind].ContainsKey(index))
            return;

        // Combines the summary already stored at this index with the body, rewards and item passed
        // in; an unknown kind or index leaves the previous content in place.
        currentMailContent = new MailConetent(kind, index, mails[kind][index], name, content, rewards, itemSaveData);

        // Only server mails are copied to PlayerPrefs, which lets them be reread later as
        // LocalMail without a server request.
        if (kind == EMail.ServerMail)
            SaveLocalMail(mails[kind][index], currentMailContent);

        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateRecieveMail();
    }

    //领取邮件附件
    public void RecieveMail(EMail kind, byte index)
    {
        if (!mails.ContainsKey(kind))
            return;

        if (!mails[kind].ContainsKey(index))
            return;

        // Package and server mails send index and mailId under different sub-protocols; a local
        // mail is taken from PlayerPrefs and shown directly through SetMailContent.
        switch (kind)
        {
            case EMail.Package:
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(index);
                ClientSocket.sendPacket.Add(mails[kind][index].mailId);
                ClientSocket.Send((byte)SelfProto.GC_REQUEST_RECEIVED_MAIL, (byte)SubProtoGc.GC_REQUEST_RECEIVED_MAIL, ClientSocket.sendPacket);
                break;

            case EMail.ServerMail:
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(index);
                ClientSocket.sendPacket.Add(mails[kind][index].mailId);
                ClientSocket.Send((byte)SelfProto.GC_REQUEST_RECEIVED_MAIL, (byte)SubProtoGc.GC_REQUEST_GAME_MSG_MAIL, ClientSocket.sendPacket);
                break;

            case EMail.LocalMail:
                MailConetent mailContent = GetLocalMail(mails[kind][index]);
                // If no saved copy matches, nothing is shown.
                if (mailContent != null)
                    SetMailContent(EMail.LocalMail, index, mailContent.name, mailContent.content, mailContent.reward, mailContent.itemSaveData);
                break;
        }
    }

    //接收大厅离线邮件
    public void RecieveLocalMail()
    {
        // Saved copies get indexes 1, 2, 3 and so on, in saved order, oldest first; each
        // MailConetent is stored as the summary itself and overwrites any LocalMail entry at that
        // index.
        List<MailConetent> saveDatas = LoadLocalMail();
        if (saveDatas != null)
        {
            byte index = 0;
            foreach (MailConetent mailContent in saveDatas)
            {
                ++index;
                SetMail(EMail.LocalMail, index, mailContent);
            }
        }
    }

    //保存离线邮件
    private void SaveLocalMail(MailSaveData mailSaveData, MailConetent mailContent)
    {
        // With mailContent, this adds or replaces the saved copy and mirrors it as a LocalMail
        // entry; with null, it only drops the matching saved copy.
        List<MailConetent> mails = LoadLocalMail();
        if (mails == null)
            mails = new List<MailConetent>();

        bool isNeedSave = false;
        if (mailContent != null)
        {
            // A mail already saved under the same mailId and sendTime is replaced by the new copy.
            mails.RemoveAll(m => m.mailId == mailSaveData.mailId && m.sendTime == mailSaveData.sendTime);

            // At most 50 copies are kept. While 50 or more are saved, the oldest at the front is
            // dropped here and, through SetMail, from the LocalMail entries, so a new copy added
            // to 50 saved ones leaves 50.
            while (mails.Count >= 50)
            {
                SetMail(EMail.LocalMail, GetLocalMailIndex(mails[0]), null, false);
                mails.RemoveAt(0);
            }

            // The read mail also appears as a LocalMail entry, at the index of a matching entry or
            // else at the lowest free index.
            byte index = GetLocalMailIndex(mailSaveData);
            if (index != 0)
                SetMail(EMail.LocalMail, index, mailSaveData, false);

            // New copies go to the end, keeping the list oldest first, which the 50-copy cap above
            // relies on.
            mails.Add(mailContent);
            isNeedSave = true;
        }
        else
        {
            for (int i = 0; i < mails.Count; ++i)
            {
                if (mails[i].mailId == mailSaveData.mailId && mails[i].sendTime == mailSaveData.sendTime)
                {
                    mails.RemoveAt(i);
                    isNeedSave = true;
                    break;
                }
            }
        }

        // PlayerPrefs is written only when a copy was added or removed.
        if (isNeedSave)
            SaveLocalMail(mails);
    }

    //读取离线邮件
    private MailConetent GetLocalMail(MailSaveData mailSaveData)
    {
        List<MailConetent> mails = LoadLocalMail();
        if (mails != null)
        {
            for (int i = 0; i < mails.Count; ++i)
            {
                // A saved copy matches only when both mailId and sendTime are equal.
                if (mails[i].mailId == mailSaveData.mailId && mails[i].sendTime == mailSaveData.sendTime)
                    return mails[i];
            }
        }

        return null;
    }

    //清除残留的离线邮件（修复错误数据遗留）
    public void ClearLocalMail()
    {
        // Deletes the whole saved list for this role and server. LocalMail does not count in
        // MailHaveRedDot, so only the screen is refreshed.
        PlayerPrefs.DeleteKey(GetMailSaveName());
        if (mails.ContainsKey(EMail.LocalMail))
        {
            mails[EMail.LocalMail].Clear();
        }
        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateUI();
    }

    //获取邮件索引(空闲索引/相同邮件索引)
    private byte GetLocalMailIndex(MailSaveData mailSaveData)
    {
        // With no LocalMail list yet, 1 is the first free index.
        if (!mails.ContainsKey(EMail.LocalMail))
            return 1;

        // A mail already listed keeps its index, so reading it again does not create a second
        // entry; otherwise the lowest unused index counting up from 1 is returned.
        foreach (byte key in mails[EMail.LocalMail].Keys)
        {
            if (mails[EMail.LocalMail][key].mailId == mailSaveData.mailId && mails[EMail.LocalMail][key].sendTime == mailSaveData.sendTime)
                return key;
        }

        for (byte i = 1; i <= byte.MaxValue; ++i)
        {
            if (!mails[EMail.LocalMail].ContainsKey(i))
                return i;
        }

        return 0;
    }

    //获取当前角色的邮件保存名称
    private string GetMailSaveName()
    {
        // For example, role 1001 on group 2, server 3 gives Mail_1001_2_3, so each role on each
        // server keeps its own saved list.
        return string.Format("{0}_{1}_{2}_{3}", "Mail", Role.Inst.roleId, Role.Inst.loginServerGroup, Role.Inst.loginServerId);
    }

    //保存离线邮件
    private void SaveLocalMail(List<MailConetent> mails)
    {
        string jsonStr = JsonConvert.SerializeObject(mails);
        // URL-escaped after serializing; LoadLocalMail unescapes before parsing, so the two steps
        // must stay paired.
        jsonStr = WWW.EscapeURL(jsonStr);
        PlayerPrefs.SetString(GetMailSaveName(), jsonStr);
    }

    //读取离线邮件
    private List<MailConetent> LoadLocalMail()
    {
        try
        {
            string jsonStr = PlayerPrefs.GetString(GetMailSaveName(), string.Empty);
            jsonStr = WWW.UnEscapeURL(jsonStr);
            // Callers treat a null result as no saved mail.
            return JsonConvert.DeserializeObject<List<MailConetent>>(jsonStr);
        }
        catch (Exception ex)
        {
            // Unreadable saved data is logged and deleted, so the next load does not fail on it
            // again.
            Debug.LogException(ex);
            PlayerPrefs.DeleteKey(GetMailSaveName());
            return null;
        }
    }
    #endregion

    #region Friend
    //读取普通好友索引
    public byte GetFriendIndex(uint roleId)
    {
        // Returns 0 when no friend has this roleId.
        foreach (byte key in friends.Keys)
        {
            if (friends[key].roleId == roleId)
                return key;
        }

        return 0;
    }

    //读取普通好友
    public FriendSaveData GetFriend(byte index)
    {
        if (friends.ContainsKey(index))
            return friends[index];

        return null;
    }

    public DateTime GetFriendAssistCD(byte index)
    {
        if (friendsAssistCD.ContainsKey(index))
            return friendsAssistCD[index];

        // A friend with no recorded cooldown gets the current server time, meaning the cooldown is
        // already over.
        return Role.Inst.serverDateTime;
    }

    public void SetFriendAssistCD(byte index, ushort assistCD)
    {
        // Stores an end time: 90 seconds at server time 12:00:00 stores 12:01:30.
        if (!friendsAssistCD.ContainsKey(index))
            friendsAssistCD.Add(index, Role.Inst.serverDateTime.AddSeconds(assistCD));
        else
            friendsAssistCD[index] = Role.Inst.serverDateTime.AddSeconds(assistCD);
    }

    //设置普通好友
    public void SetFriend(byte index, FriendSaveData friendSaveData = null, ushort assistCD = 0)
    {
        if (friendSaveData != null)
        {
            if (!friends.ContainsKey(index))
                friends.Add(index, friendSaveData);
            else
                friends[index] = friendSaveData;

            // Adding or updating a friend also restarts its cooldown from now; the default
            // assistCD of 0 makes it end at once.
            if (!friendsAssistCD.ContainsKey(index))
                friendsAssistCD.Add(index, Role.Inst.serverDateTime.AddSeconds(assistCD));
            else
                friendsAssistCD[index] = Role.Inst.serverDateTime.AddSeconds(assistCD);
        }
        else
        {
            if (friends.ContainsKey(index))
                friends.Remove(index);
        }

        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateFriend();
    }

    //读取最近玩家索引
    public int GetBlackIndex(uint roleId)
    {
        // Returns the list position, or -1 when the roleId is absent.
        for (byte i = 0; i < blacks.Count; ++i)
        {
            if (blacks[i].roleId == roleId)
                return i;
        }

        return -1;
    }

    //读取最近玩家
    public FriendSaveData GetBlack(byte index)
    {
        if (index >= 0 && index < this.blacks.Count)
            return this.blacks[index];

        return null;
    }

    //设置最近玩家
    public void SetBlack(byte index, FriendSaveData friendSaveData = null)
    {
        if (friendSaveData != null)
        {
            // An index inside the list replaces that entry; any other index appends, so the new
            // entry can end up at a different position than the index given.
            if (index >= 0 && index < this.blacks.Count)
                this.blacks[index] = friendSaveData;
            else
                blacks.Add(friendSaveData);
        }
        else
        {
            // Removal shifts later entries down by one, so positions obtained earlier from
            // GetBlackIndex no longer point at the same players.
            if (index >= 0 && index < this.blacks.Count)
                this.blacks.RemoveAt(index);
        }

        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateBlack();
    }

    //读取邀请玩家索引
    public int GetInviteIndex(uint roleId)
    {
        for (byte i = 0; i < invites.Count; ++i)
        {
            if (invites[i].roleId == roleId)
                return i;
        }

        return -1;
    }

    //读取邀请玩家
    public FriendSaveData GetInvite(byte index)
    {
        if (index >= 0 && index < this.invites.Count)
            return this.invites[index];

        return null;
    }

    //设置邀请玩家
    public void SetInvite(byte index, FriendSaveData friendSaveData = null, bool updateRedDot = true)
    {
        if (friendSaveData != null)
        {
            // Same placement rules as SetBlack: replace in range, otherwise append.
            if (index >= 0 && index < this.invites.Count)
                this.invites[index] = friendSaveData;
            else
                invites.Add(friendSaveData);
        }
        else
        {
            if (index >= 0 && index < this.invites.Count)
                this.invites.RemoveAt(index);
        }

        UISocial ui_Social = UIs.GetUI<UISocial>();
        if (ui_Social != null && ui_Social.isVisible)
            ui_Social.UpdateInvite();

        // Pending invites drive FriendHaveRedDot; callers making several changes can pass false
        // and refresh once.
        if (updateRedDot)
            Role.Inst.UpdateRedDot(EUIFunction.Social);
    }

    //读取玩家
    public uint GetRoleId(string roleName)
    {
        // Unknown names give 0.
        return nameDictionary.ContainsKey(roleName) ? nameDictionary[roleName] : (uint)0;
    }

    //设置玩家
    public void SetRoleId(string roleName, uint roleId)
    {
    }  
    #endregion

    #region Assistant
    //读取助战玩家
    public FriendSaveData GetAssistant(int index)
    {
        // Null for any index outside the list, including negative ones.
        if (index >= 0 && index < this.assistants.Count)
            return this.assistants[index];

        return null;
    }
    #endregion

    //好友邀请确认窗
    public void InviteCheck(FriendSaveData friendSaveData)
    {
        // The friend data is passed as the box's parameter, so InviteCheckCallback receives it
        // back.
        UIs.OpenWaitUI<UICheckBox>("Add Friend", friendSaveData.name, Text.Get(801), Text.Get(802), string.Empty,
            new UICheckBox.CheckCallback(InviteCheckCallback), friendSaveData);
    }

    public void InviteCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // The box is closed for every result, but only OK goes on to send a request.
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.OK)
            return;

        FriendSaveData friendSaveData = (FriendSaveData)param;
        // A roleId of 0 sends no request.
        if (friendSaveData.roleId == 0)
            return;

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(friendSaveData.roleId);
        ClientSocket.Send((byte)SelfProto.GC_REQUEST_RELATION, (byte)SubProtoGc.GC_REQUEST_ADD_RELATION, ClientSocket.sendPacket);
    }

    #region RedDot
    //红点部分

    public bool FriendHaveRedDot()
    {
        if (invites.Count > 0)
            return true;

        return false;
    }

    public bool MailHaveRedDot()
    {
        // Only Package and ServerMail entries count; LocalMail copies never light the dot.
        if (mails.ContainsKey(EMail.Package) && mails[EMail.Package].Count > 0)
            return true;
        if (mails.ContainsKey(EMail.ServerMail) && mails[EMail.ServerMail].Count > 0)
            return true;

        return false;
    }

    public bool SocialHaveRedDot()
    {
        // True when either the friend check or the mail check is true.
        if (FriendHaveRedDot())
            return true;
        if (MailHaveRedDot())
            return true;

        return false;
    }
    #endregion
}
