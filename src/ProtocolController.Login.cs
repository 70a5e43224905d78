/*
 * Dispatches login and session packets from the server to client state and UI, with each handler
 * named after the main and sub protocol numbers it serves. Each handler reads its fields from the
 * packet in a fixed order, so that order must match what the server writes. Handlers mostly update
 * shared singletons such as Role, Dungeon, Mission and ClientSocket, then open or refresh UI
 * windows. The login reply sets a reconnect mode that later login replies depend on, and the
 * redirect handlers hand a target server to ClientSocket.
 */
using System;

public partial class ProtocolController
{
    /// <summary>
    /// Packs both protocol numbers into one handler key as main * 256 + sub; for example, main 1
    /// and sub 10 give 266. Keys stay distinct only while sub is below 256, because (1, 256) would
    /// give the same key as (2, 0).
    /// </summary>
    public ProtocolHandler this[int main, int sub] {
        get { return handler[(main << 8) + sub]; }
        private set { handler[(main << 8) + sub] = value; }
    }

    public void Protocol_001_000(Packet packet)
    {
        // Reads nothing from the packet; receiving this message is enough to mark the socket as
        // ready for a login request.
        MonoSingleton<ClientSocket>.Inst.status = ENetStatus.CanLogin;
    }
    
    public void Protocol_001_001(Packet packet)
    {
        // The first byte selects the reply kind: 0 is a failed login, 1 is a successful login, 2
        // is a server and account list, and 3 asks the user to register.
        byte kind = packet.Get<byte>(0);
        
        switch (kind)
        {
            case 0:
                // A second byte holds the failure code. Codes 1 and 3 show a message to the user,
                // and any other code is only logged.
                byte response = packet.Get<byte>(0);

                switch (response)
                {
                    case 1:
                        UIs.AddCenterMessage(Text.Get(876));
                        break;
                    case 3:
                        UIs.AddCenterMessage(Text.Get(892));
                        break;
                    default:
                        UnityEngine.Debug.LogWarning("Login Fail Error Code = " + response);
                        break;
                }
                break;
            case 1:
                Singleton<Dungeon>.Inst.currentTeamId = 0;
                Singleton<Dungeon>.Inst.currentTeamMateInfo = new TeamMateInfo();
                Singleton<Stage>.Inst.initCNLoginSubmitRoleData = false;

                // Chooses how much role state to clear from the kind of login that was pending. A
                // reconnect keeps the role state, a redirect clears it quietly, and any other kind
                // clears it and shows the first-login UI.
                switch (Singleton<Role>.Inst.loginKind)
                {
                    case ELogin.Reconnect:
                        Singleton<Role>.Inst.showFirstLoginUI = false;
                        break;
                    case ELogin.Redirect:
                        Singleton<Role>.Inst.showFirstLoginUI = false;
                        Singleton<Role>.Inst.Reset();
                        break;
                    default:
                        Singleton<Role>.Inst.showFirstLoginUI = true;
                        Singleton<Role>.Inst.Reset();
                        break;
                }

                // Every later login success takes the Reconnect branch above unless loginKind is
                // changed again before it arrives. On that branch the role state is not reset.
                Singleton<Role>.Inst.loginKind = ELogin.Reconnect;

                // These fields are read one after another, so adding or reordering one here shifts
                // every field that follows it.
                Singleton<Role>.Inst.roleId = packet.Get<uint>(0);
                Singleton<Role>.Inst.loginServerVersion = packet.Get<ushort>(0);
                Singleton<Role>.Inst.loginServerGroup = packet.Get<ushort>(0);
                Singleton<Role>.Inst.loginServerId = packet.Get<ushort>(0);
                Singleton<Role>.Inst.loginCheckCode = packet.Get<uint>(0);
                string account = packet.Get<string>(string.Empty);
                string password = packet.Get<string>(string.Empty);
                Singleton<Role>.Inst.appFunctionSwitch = packet.Get<byte>(0);

                // Stores the server clock minus the local clock. For example, a server time of
                // 12:00:05 against a local time of 12:00:00 gives +5 seconds, and serverDateTime
                // below adds that offset back to the local time.
                Singleton<Role>.Inst.serverTimeSpan = DateTimeHelper.FromOADate(packet.Get<double>(0)) - DateTime.Now;
                Singleton<Role>.Inst.serverStartTime = DateTimeHelper.FromOADate(packet.Get<double>(0));
                Singleton<Role>.Inst.serverDateTime = DateTime.Now.Add(Singleton<Role>.Inst.serverTimeSpan);

                Singleton<Teach>.Inst.isUse = Singleton<Role>.Inst.appPublished;

                // The credentials are stored and saved only when the packet carries both of them;
                // if either is empty, the stored values stay as they were.
                if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
                {
                    Singleton<Role>.Inst.loginAccount = account;
                    Singleton<Role>.Inst.loginPassword = password;
                    Singleton<Setting>.Inst.SaveAccount(account, password);
                }

                //初始化支付功能
                Singleton<PluginManager>.Inst.InitCashFlow();
                break;
            case 2:
                // The number of ServerAccountData entries that follow in the packet.
                byte serverCount = packet.Get<byte>(0);

                // Clears the list first so it holds only the servers from this packet.
                UILogin.serverAccountData.Clear();

                if (Singleton<Data>.Inst.serverData != null)
                {
                    for (int i = 0; i < serverCount; i++)
                    {
                        // The entry is read before the id lookup so that reading continues at the
                        // next field even when the entry is skipped.
                        ServerAccountData serverAccountData = packet.Get<ServerAccountData>(new ServerAccountData());

                        ServerData serverData;
                        // Drops entries whose id is not in the local server table.
                        if (!Singleton<Data>.Inst.serverData.TryGetValue(serverAccountData.Id, out serverData))
                            continue;

                        // If several entries map to the same address, only the first is kept.
                        if (!UILogin.serverAccountData.ContainsKey(serverData.address))
                            UILogin.serverAccountData.Add(serverData.address, serverAccountData);
                    }
                }

                account = packet.Get<string>(string.Empty);
                password = packet.Get<string>(string.Empty);

                // Non-empty credentials in this reply mark the account as a guest account. Unlike
                // kind 1, they are not saved to settings here.
                if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
                {
                    Singleton<Role>.Inst.accountKind = EAccount.Guest;
                    Singleton<Role>.Inst.loginAccount = account;
                    Singleton<Role>.Inst.loginPassword = password;
                }

                /// <remarks>
                /// 由于设置name的时候登录界面已经被打开，只需要刷新界面再显示账户信息
                /// </remarks>
                UILogin uiLogin = UIs.GetUI<UILogin>();
                // Refreshes the login window when it is already visible; otherwise it opens the
                // window.
                if (uiLogin && uiLogin.isVisible)
                    uiLogin.UpdateUI();
                else UIs.OpenUI<UILogin>(false);
                break;
            case 3:
                // Opens an input box whose confirm callback passes the entered value to
                // Role.CheckRigister.
                UIs.OpenUI<UIInputBox>(Text.Get(873), Text.Get(891), Text.Get(855), Text.Get(801), Text.Get(802), 
                    new InputBoxCallback(Singleton<Role>.Inst.CheckRigister), true);
                break;
        }
    }
    
    public void Protocol_001_002(Packet packet)
    {
        Singleton<Role>.Inst.serverTimeSpan = DateTimeHelper.FromOADate(packet.Get<double>(0)) - DateTime.Now;
    }
    
    public void Protocol_001_009(Packet packet)
    {
        // Sends the same packet back on the same main and sub numbers without changing it.
        ClientSocket.Send(1, 9, packet);
    }
    
    public void Protocol_001_010(Packet packet)
    {
        // The cause byte sets the text of the disconnect dialog. Several causes share the same
        // text.
        byte cause = packet.Get<byte>(0);

        D.LogWarning("Disconnect !! Cause " + cause);

        string content = string.Empty;
        switch (cause)
        {
            case 1: //角色名获取失败
                content = Text.Get(849);
                break;
            case 2: //数据库连线异常
                content = Text.Get(50751);
                break;
            case 3: //角色名称已存在或者字符有误
                content = Text.Get(893);
                break;
            case 4: //帐户连接同一个伺服器超过限制
                content = Text.Get(50753);
                break;
            case 5: //角色重复登入
                content = Text.Get(50754);
                break;
            case 6: //装备重复载入
                content = Text.Get(50751);
                break;
            case 7: //角色属性读取失败
                content = Text.Get(50751);
                break;
            case 8: //玩家数据写回
                content = Text.Get(50751);
                break;
            case 9: //资料版本错误
                // Cause 9 hands off to RMS.GameVersionError and returns without showing the dialog
                // below.
                RMS.GameVersionError(cause);
                return;
            case 13: //WaitQueue Service is not on line yet
                content = Text.Get(50756);
                break;
            case 14: //game server Time Out
                content = Text.Get(849);
                break;
            case 16: //illegal password
                content = Text.Get(50757);
                break;
            case 17: //IDC data allready load
                content = Text.Get(50757);
                break;
            case 18: //IDC buffer isn't enough
                content = Text.Get(50757);
                break;
            case 19: //connect over time limit
                content = Text.Get(50757);
                break;
            case 20: //connect account is abnormal
                content = Text.Get(50757);
                break;
            case 21: //unlawful request for random token
                content = Text.Get(50757);
                break;
            case 23: //invaild role name
                content = Text.Get(849);
                break;
            case 24: //syn data cmd error
                content = Text.Get(50758);
                break;
            case 25: //idc data no balance
                content = Text.Get(50758);
                break;
            case 26: //account had registered, please to another one
                content = Text.Get(50759);
                break;
            case 27: //recuit data no balance
                content = Text.Get(50759);
                break;
            case 30: //mixed invaild role name
                content = Text.Get(849);
                break;
            case 32: //角色名称有禁字
                content = Text.Get(849);
                break;
            case 33: //Game Server Maintain
                content = Text.Get(50757);
                break;
            case 34: //Other Server Maintain
                content = Text.Get(50760);
                break;
            case 35: //Game Sever Kernel Load Error
                content = Text.Get(50760);
                break;
            case 50: //Game Server State Error:Stop Login
                content = Text.Get(50761);
                break;
            case 51: //Game Server State Error:Stop Access
                content = Text.Get(50761);
                break;
            case 52: //Game Server State Error:Network is Hung Up
                content = Text.Get(50761);
                break;
            case 101: //双伺服器登入检查失败
                content = Text.Get(50751);
                break;
            default: //一般 未知 资料错误
                content = Text.Get(50757);
                break;
        }

        // Closing any open check box first leaves only this dialog on screen. Its callback is
        // Main.DisconnectCheckCallback.
        UIs.CloseUI<UICheckBox>();
        UIs.OpenUI<UICheckBox>(Text.Get(848), content, Text.Get(801), string.Empty, string.Empty, new UICheckBox.CheckCallback(Main.DisconnectCheckCallback));
    }
    
    /// <summary>
    /// 每天重置
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_001_011(Packet packet)
    {
        VipData vipData;
        // If the VIP level or the role level has no table row, the method returns before resetting
        // anything, so none of the daily counters below change.
        if (!Singleton<Data>.Inst.vipData.TryGetValue((ushort)Singleton<Role>.Inst.roleData.vip, out vipData))
            return;

        LVData lvData;
        if (!Singleton<Data>.Inst.lvData.TryGetValue(Singleton<Role>.Inst.roleData.level, out lvData))
            return;
        
        // The dungeon chance is restored from the level table, and the red dot is updated to match
        // the new value.
        Singleton<Dungeon>.Inst.dungeonChance = lvData.dungeonLimit;
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Dungeon);

        Singleton<Mission>.Inst.SetMissionCount(EMission.Daily, 0);
        Singleton<Mission>.Inst.dailyResetChance = vipData.dailyMissionResetLimit;

        Singleton<Mission>.Inst.SetMissionCount(EMission.Guild, 0);
        Singleton<Mission>.Inst.guildResetChance = vipData.dailyMissionResetLimit;

        // Replaces the daily flag arrays with new zero-filled arrays rather than clearing them in
        // place.
        Singleton<Mission>.Inst.eventDailyFlag = new byte[26];
        Singleton<Guild>.Inst.moneyDonateCount = 0;
        Singleton<Role>.Inst.passStageChance = vipData.dailyStagePassLimit;
        Singleton<Role>.Inst.eatCookieState = 0;
        UIScratch.DailyReset();

        Singleton<Activity>.Inst.activityTimes = new byte[40];
        Singleton<Mission>.Inst.activityRewardFlag = 0;
        Singleton<Mission>.Inst.SetMissionCount(EMission.Activity, 0);
        Singleton<Inn>.Inst.DailyReset();
        Singleton<Mall>.Inst.buyRecords.Clear();
        Singleton<Mall>.Inst.vipBuyRecords.Clear();

        UIVIP uiVIP = UIs.GetUI<UIVIP>();
        // The VIP and Little Mary windows are reset only when they are visible. The battle ship
        // window is reset whenever it exists.
        if (uiVIP && uiVIP.isVisible)
            uiVIP.ReSetSavePointActivity();

        Singleton<Role>.Inst.UpdateRestrictedFunctionUI(EFunctionUICondition.InActivity);

        UIBattleShip uiBattleShip = UIs.GetUI<UIBattleShip>();
        if (uiBattleShip)
            uiBattleShip.ResetDailyData();

        if (UIs.Visible<UILittleMary>())
            UIs.GetUI<UILittleMary>().CrossDayReset();
    }

    /// <summary>
    /// 重置时间计算改变.通知客户端更新重置次数
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_001_012(Packet packet)
    {
        // The logout (UISetting.Relogin_OnClick) is done: back to the login screen.
        CoroutineMgr.StartCoroutineEx(Main.Login());
    }
    
    public void Protocol_001_015(Packet packet)
    {
        string text = string.Empty;

        /// 公告是否为语言包字符串
        uint id = packet.Get<uint>(0);

        // A non-zero id selects a language-pack template filled with count uint parameters. A zero
        // id means the packet carries the finished text as a string.
        if (id > 0)
        {
            /// 参数个数
            byte count = packet.Get<byte>(0);
            uint[] param = new uint[count];
            for (int i = 0; i < param.Length; i++)
                param[i] = packet.Get<uint>(0);

            /// 解析语言包参数
            text = Function.ParseMailContent(Text.Get(id), param);
        }
        else
            text = packet.Get<string>(string.Empty);

        // This handler shows the text as a marquee message; Protocol_001_016 reads the same format
        // but shows it as a centre message.
        UIs.AddMarqueeMessage(text);
    }
    
    public void Protocol_001_016(Packet packet)
    {
        string text = string.Empty;

        /// 公告是否为语言包字符串
        uint id = packet.Get<uint>(0);

        // Same layout as Protocol_001_015: a template id with uint parameters, or a raw string
        // when the id is 0.
        if (id > 0)
        {
            /// 参数个数
            byte count = packet.Get<byte>(0);
            uint[] param = new uint[count];
            for (int i = 0; i < param.Length; i++)
                param[i] = packet.Get<uint>(0);

            /// 解析语言包参数
            text = Function.ParseMailContent(Text.Get(id), param);
        }
        else
            text = packet.Get<string>(string.Empty);

        UIs.AddCenterMessage(text);
    }
    
    public void Protocol_001_017(Packet packet)
    {
        // The kind only chooses which text goes into the shared template. All three cases read a
        // seconds count and open the same window.
        byte kind = packet.Get<byte>(0);
        uint time = 0;
        string text = string.Empty;

        switch (kind)
        {
            case 0:
                time = packet.Get<uint>(0);
                // Splits the seconds into hours, minutes and seconds; for example, 3725 gives 1, 2
                // and 5.
                text = string.Format(Text.Get(70507), Text.Get(70509), time / 3600, time % 3600 / 60, time % 60);
                UIs.OpenTownUI<UITeach>(false, Text.Get(70506), text, Text.Get(70501), null, (ushort)21084, true);
                break;
            case 1:
                time = packet.Get<uint>(0);
                text = string.Format(Text.Get(70507), Text.Get(70510), time / 3600, time % 3600 / 60, time % 60);
                UIs.OpenTownUI<UITeach>(false, Text.Get(70506), text, Text.Get(70501), null, (ushort)21084, true);
                break;
            case 2:
                time = packet.Get<uint>(0);
                text = string.Format(Text.Get(70507), Text.Get(70511), time / 3600, time % 3600 / 60, time % 60);
                UIs.OpenTownUI<UITeach>(false, Text.Get(70506), text, Text.Get(70501), null, (ushort)21084, true);
                break;
        }
    }
    
    public void Protocol_001_018(Packet packet)
    {
        // Builds a server entry from the address and port in the packet instead of taking one from
        // the local table, and gives it Id 0.
        ServerData serverData = new ServerData();
        serverData.Id = 0;
        serverData.address = packet.Get<string>(string.Empty);
        serverData.port = packet.Get<int>(0);  

        MonoSingleton<ClientSocket>.Inst.RedirectServer(serverData);
    }
    
    public void Protocol_001_019(Packet packet)
    {
        // The id is read before the table checks. The method does nothing if the server table is
        // missing or has no entry for this id.
        ushort id = packet.Get<ushort>(0);
        if (Singleton<Data>.Inst.serverData == null)
            return;

        ServerData serverData;
        if (!Singleton<Data>.Inst.serverData.TryGetValue(id, out serverData))
            return;

        MonoSingleton<ClientSocket>.Inst.RedirectServer(serverData);
    }
    
    public void Protocol_001_020(Packet packet)
    {
        string text = string.Empty;
        uint id = packet.Get<uint>(0);

        // Same layout as Protocol_001_015, except that the template parameters are strings instead
        // of uints.
        if (id > 0)
        {
            byte count = packet.Get<byte>(0);
            string[] param = new string[count];
            for (int i = 0; i < param.Length; i++)
                param[i] = packet.Get<string>(string.Empty);

            text = Function.ParseMailContent(Text.Get(id), param);
        }
        else
            text = packet.Get<string>(string.Empty);

        UIs.AddMarqueeMessage(text);
    }
    
    public void Protocol_001_021(Packet packet)
    {
        int type = packet.Get<int>(0);
        // Type 1 is ignored. Any other value shows a dialog with the raw code, and that dialog's
        // callback handles the disconnect.
        if (type == 1)
            return;

        UIs.OpenWaitUI<UICheckBox>(Text.Get(848), "error code : " + type, Text.Get(801), string.Empty, string.Empty, new UICheckBox.CheckCallback(Main.DisconnectCheckCallback));
    }

    public void Protocol_002_001(Packet packet)
    {
        // Enables Teach from bit flag 1 of the byte, as tested by Function.GetFlag.
        Singleton<Teach>.Inst.isUse = Function.GetFlag(packet.Get<byte>(0), 1);
        
        // Changes stage only if the current stage id differs, so the stage is not reloaded when it
        // is already active.
        if (Singleton<Stage>.Inst.stageId != 101)
            Singleton<Stage>.Inst.ChangeStage(101);
    }
    
    public void Protocol_002_002(Packet packet)
    {
        byte type = packet.Get<byte>(0);
        
        switch (type)
        {
            case 1:
                // Type 1 records that the teach flag was taken, and it sends the new-teach flag
                // only when isJumpNewTeach is set.
                Singleton<Setting>.Inst.takeTeachFlag = true;

                if (Singleton<Teach>.Inst.isJumpNewTeach)
                    Singleton<Teach>.Inst.SendNewTeachFlag();
                break;
            case 2:
                UIs.AddCenterMessage(Text.Get(889));
                break;
            case 3:
                UIs.AddCenterMessage(Text.Get(890));
                break;
            default:
                // Any type other than 1, 2 or 3 is logged with no message shown to the user.
                D.Log("Role create fail !! Cause " + type);
                break;
        }
    }
}
