/*
 * Holds the signed-in player's client-side state as one shared instance: login details, server
 * time, role data, skills and hotkeys, town progress, chat history, and the sets of locked
 * features and red dots. Incoming chat goes through AddMessage, which filters each message and
 * stores it in a capped list for its channel, then pushes tips and previews to whichever screens
 * exist. SendLogin waits for resource paths to load and then builds the login packet from the
 * login and account fields. Reset puts this state and the other game singletons back to their
 * defaults. Feature locks and red dots are recomputed and compared with the stored sets, and the
 * screens refresh only when a set changes. Energy buying, offline energy and the cookie feature
 * run as chains of dialog callbacks that re-check their limits before each request is sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//角色类
public class Role : Singleton<Role>
{
    /// <summary>
    /// SendLogin writes this value into the packet and picks its layout from it. Reconnect and
    /// Redirect force the RMS credential layout whatever accountKind holds, and CheckRigister sets
    /// it to Rigister.
    /// </summary>
    public ELogin loginKind = ELogin.None;								//登录类型
    public EAccount accountKind = EAccount.RMS;							//登录帐户类型
    public EAccount soldarexAccountKind = EAccount.SoldarexGame;					//子平台账户类型
    /// <summary>
    /// AddMessage compares each chat sender against this id, so the player's own messages are kept
    /// in history but not echoed to the main or battle screen.
    /// </summary>
    public uint roleId = 0;												//游戏内唯一标识id
    public ushort loginServerVersion = 0;								//登录服务器版本
    public ushort loginServerGroup = 0;									//登录服务器组
    public ushort loginServerId = 0;									//登录服务器id
    /// <summary>
    /// SendLogin sends this value as-is, and CheckRigister sets it to 0 before opening a fresh
    /// connection for registration.
    /// </summary>
    public uint loginCheckCode = 0;										//登录校验码
    public string loginAccount = string.Empty;							//登录帐户
    /// <summary>
    /// CheckRigister treats this stored value as the first entry and requires the confirmation
    /// typed in the input box to match it exactly. SendLogin sends it for every account layout
    /// except the one that sends empty strings.
    /// </summary>
    public string loginPassword = string.Empty;							//登录密码（Md5）
    public string otherUserId = string.Empty;							//第三方用户登录Id
    public string gameviewId = string.Empty;							//gameviewId
    public bool showFirstLoginUI = false;								//显示第一次登录提示界面
    public const int MaxGearAmount = Consts.Warrior_Gear_Max;				//装备位置数
    /// <summary>
    /// The four app* properties below each read one flag position of this byte through
    /// Function.GetFlag, so the byte can switch on several options at once.
    /// </summary>
    public byte appFunctionSwitch = 0;									//程序功能开关，1-publish版, 2-启用SkyDragon, 3-openbeta, 4-活动结束退出
    public System.TimeSpan serverTimeSpan = System.TimeSpan.Zero;		//客户端时间与服务器时间差的TimeSpan
    /// <summary>
    /// Stays at DateTime.MinValue until server time is assigned. CheckFunctionRestrict and
    /// IsEatCookieTime read it directly, so their time checks are only meaningful once it is set.
    /// </summary>
    public System.DateTime serverDateTime = System.DateTime.MinValue;	//服务器时间
    /// <summary>
    /// The base date for ServerStart conditions and for the activity time checks in
    /// CheckFunctionRestrict.
    /// </summary>
    public System.DateTime serverStartTime = System.DateTime.MinValue;	//服务器开服时间
    /// <summary>
    /// Reset replaces this object with a new one instead of clearing it, so any code that kept a
    /// reference to the old instance keeps seeing the old values.
    /// </summary>
    public RoleData roleData = new RoleData();							//角色基本数据
    public ThinkExp roleThinkExp = new ThinkExp();						//角色斗气信息
    public AppearanceData appearanceData = new AppearanceData();		//外观属性
    /// <summary>
    /// Read through Function.GetFlag by IsHotKeySpaceOpen and by CommonFlag conditions in
    /// CheckFunctionRestrict. Reset allocates a fresh array, which clears every flag.
    /// </summary>
    public byte[] commonFlag = new byte[60];							//通用标志位,[0-50]指引任务FlagId[51-59]其他指引标识
    public byte[] activityFlag = new byte[13];							//活动标志位
    public byte[] warriorStoryFlag = new byte[100];                     //勇士故事标志位
    public ushort voidStateLv = 0;										//虚空状态值,等级
    public uint voidStateExp = 0;										//虚空状态值,经验
    public ushort voidStatePower = 0;									//虚空状态增加属性点数
    public ushort[] voidStateEffect = new ushort[4];					//虚空状态效果
    public ushort passStageChance = 0;									//BOSS战挑战额外机会剩余次数
    /// <summary>
    /// GetSkillLv returns 0 for an id missing from this map, so an unlearned skill and a level-0
    /// skill look the same to callers.
    /// </summary>
    public Dictionary<ushort, ushort> skills = new Dictionary<ushort, ushort>();	//技能Dictionary:[id,level]
    /// <summary>
    /// One SkillHotKey per weapon kind, compared with EWeaponComparer. GetHotKey reads the entry
    /// for the equipped weapon, and GetWeaponSkillID reads the entry for a given weapon.
    /// </summary>
    public Dictionary<EWeapon, SkillHotKey> skillHotKeys =				//技能快捷键
        new Dictionary<EWeapon, SkillHotKey>(EWeaponComparer.comparer);
    /// <summary>
    /// Unread counters per channel. AddMessage raises them and caps each at 50. SetChatTip reads
    /// them to choose the tip colour.
    /// </summary>
    public byte systemMessageCount = 0;									//系统未读取消息数量
    public byte worldMessageCount = 0;									//世界未读取消息数量
    public byte whisperMessageCount = 0;								//私聊未读取消息数量
    public byte teamMessageCount = 0;									//队伍未读取消息数量
    public byte guildMessageCount = 0;									//公会未读取消息数量
    public byte dungeonMessageCount = 0;								//副本未读取消息数量
    /// <summary>
    /// Written by SetTown and SetStageAchieve. GetTown, GetTownAchieve and the stage lookups treat
    /// a missing key as a town with no progress.
    /// </summary>
    public Dictionary<byte, TownSaveData> towns = new Dictionary<byte, TownSaveData>();//城镇通关数据:[树形王图id,城镇通关数据]
    /// <summary>
    /// Ids of FunctionUIData entries whose condition is still unmet. IsUIFunctionOpen reports a
    /// feature closed while any of its ids is in this set.
    /// </summary>
    public HashSet<byte> functionRestricted = new HashSet<byte>();		//功能解锁
    /// <summary>
    /// The feature kinds currently showing a red dot. UpdateRedDot adds or removes one kind at a
    /// time and refreshes the main screen only when membership changes.
    /// </summary>
    public HashSet<EUIFunction> functionRedDot = new HashSet<EUIFunction>();//功能红点
    /// <summary>
    /// AddMessage appends to these per-channel histories and drops the oldest entry once a list
    /// passes 50.
    /// </summary>
    public List<ChatData> systemMessage = new List<ChatData>();			//系统消息
    public List<ChatData> worldMessage = new List<ChatData>();			//世界消息
    public List<ChatData> whisperMessage = new List<ChatData>();		//私聊消息
    public List<ChatData> teamMessage = new List<ChatData>();			//队伍消息
    public List<ChatData> guildMessage = new List<ChatData>();			//公会消息
    public List<ChatData> dungeonMessage = new List<ChatData>();		//副本消息
    public uint[] furnaceCoin = new uint[6];							//贡献积分[0]总积分[1-5]每种是否打工完成
    /// <summary>
    /// IsEatCookieTime compares this value with the id of the current cookie time window. A match
    /// means the cookie for that window was already eaten.
    /// </summary>
    public byte eatCookieState = 0;										//吃小熊饼干状态：0-不可吃,1-可吃
    /// <summary>
    /// CheckEnergy sets this to false before starting a purchase. When the purchase limit is
    /// reached, false gives a short centre message and true gives the detailed dialog with the
    /// used/limit count.
    /// </summary>
    public bool buyEnergyShowDetail = false;							//购买体力达上限时显示详细提示
    public System.DateTime energyRestoreTime;							//体力恢复时间

    /// <summary>
    /// Creates new instances for roleData, appearanceData and commonFlag, and empties the role's
    /// collections and its system, world, whisper, team and guild histories in place. It then asks
    /// every related singleton and static UI helper to reset its own state.
    /// </summary>
    public void Reset()
    {
        this.roleData = new RoleData();
        this.appearanceData = new AppearanceData();
        this.commonFlag = new byte[60];
        this.functionRestricted.Clear();
        this.functionRedDot.Clear();
        this.skills.Clear();
        this.skillHotKeys.Clear();
        this.passStageChance = 0;
        this.towns.Clear();
        this.systemMessage.Clear();
        this.worldMessage.Clear();
        this.whisperMessage.Clear();
        this.teamMessage.Clear();
        this.guildMessage.Clear();
        // Hides the chat tip on every chat-capable screen that exists. The colour is still worked
        // out from the unread counters, which are left as they are.
        this.SetChatTip(false);
        this.eatCookieState = 0;
        // Each of these calls resets state kept outside Role, such as bag, dungeon, social,
        // warrior and mission data, so the next login starts without that data.
        Singleton<Bag>.Inst.Reset();
        Singleton<Dungeon>.Inst.Reset();
        Singleton<Social>.Inst.Reset();
        Singleton<Warrior>.Inst.Reset();
        Singleton<Mission>.Inst.Reset();
        Singleton<Skill>.Inst.Reset();
        Singleton<Inn>.Inst.Reset();
        Singleton<Guild>.Inst.Reset();
        Singleton<Teach>.Inst.Reset();
        Singleton<Market>.Inst.Reset();
        SquencerMgr.Reset();
        Singleton<ArathiBasin>.Inst.Reset();
        Singleton<WarriorStory>.Inst.ReSet();
        Singleton<Collect>.Inst.Reset();
        UILoginAward.LoginAwardDataReset();
        StageTimer.Clear();
        UIScratch.LoginReset();
        Notifications.init = false;
        UIMessage.Reset();
        UIBattleShip.LoginReset();
    }

	/// <summary>
	/// Each of these four properties tests a single flag of appFunctionSwitch. For example, flag 3
	/// set and the others clear makes only appOpenBeta true, which CheckPrice reads.
	/// </summary>
	public bool appPublished { get { return Function.GetFlag(this.appFunctionSwitch, 1); } }
	
	public bool appEnableSkyDragon { get { return Function.GetFlag(this.appFunctionSwitch, 2); } }

	public bool appOpenBeta { get { return Function.GetFlag(this.appFunctionSwitch, 3); } }
	
	public bool appActivityEndExit { get { return Function.GetFlag(this.appFunctionSwitch, 4); } }
	
    /// <summary>
    /// Falls back to 0 when roleData is null instead of throwing, so callers can read it before
    /// role data exists.
    /// </summary>
    public float expRate
    {
        get
        {
            return this.roleData != null ? this.roleData.expRate : 0;
        }
    }
    
	//服务器广播的聊天消息
    public void AddMessage(ChatData data)
    {
        //是否是黑名单玩家
        if (Singleton<Social>.Inst.GetBlackIndex(data.roleId) >= 0)
        {
            // Blacklisted senders are dropped before any storage or UI work, so they neither raise
            // an unread count nor appear on any screen.
            return;
        }

        //自定义图片
        if (Singleton<Data>.Inst.itemData.ContainsKey(data.itemSaveData.itemId))
        {
            // When the attached item id exists in item data, the item's plain name in the text is
            // replaced with its chat link form. After that, the dirty-word filter is applied to
            // the text.
            data.message = data.message.Replace(data.itemSaveData.name, data.itemSaveData.chatURL);
        }

        //脏词检测
        data.message = Text.ParseDirtyWord(data.message);

        // Each of the six channels below follows the same pattern. A channel outside these cases
        // is not stored, but still reaches the chat UI update further down.
        switch (data.channel)
        {
            case EChannel.System:
                // Mathf.Min keeps the counter at 50 before the cast to byte, so it can never wrap.
                // For example, a count of 50 plus one gives min(51, 50) = 50.
                this.systemMessageCount = (byte)Mathf.Min(this.systemMessageCount + 1, 50);
                this.systemMessage.Add(data);
                // Keeps the history bounded. After adding the 51st message the count is 51, so
                // index 0, the oldest, is removed and 50 remain.
                if (this.systemMessage.Count > 50)
                {
                    this.systemMessage.RemoveAt(0);
                }
                break;
            case EChannel.World:
                this.worldMessageCount = (byte)Mathf.Min(this.worldMessageCount + 1, 50);
                this.worldMessage.Add(data);
                if (this.worldMessage.Count > 50)
                {
                    this.worldMessage.RemoveAt(0);
                }
                break;
            case EChannel.Whisper:
                this.whisperMessageCount = (byte)Mathf.Min(this.whisperMessageCount + 1, 50);
                this.whisperMessage.Add(data);
                if (this.whisperMessage.Count > 50)
                {
                    this.whisperMessage.RemoveAt(0);
                }
                break;
            case EChannel.Team:
                this.teamMessageCount = (byte)Mathf.Min(this.teamMessageCount + 1, 50);
                this.teamMessage.Add(data);
                if (this.teamMessage.Count > 50)
                {
                    this.teamMessage.RemoveAt(0);
                }
                break;
            case EChannel.Guild:
                this.guildMessageCount = (byte)Mathf.Min(this.guildMessageCount + 1, 50);
                this.guildMessage.Add(data);
                if (this.guildMessage.Count > 50)
                {
                    this.guildMessage.RemoveAt(0);
                }
                break;
            case EChannel.Dungeon:
                this.dungeonMessageCount = (byte)Mathf.Min(this.dungeonMessageCount + 1, 50);
                this.dungeonMessage.Add(data);
                if (this.dungeonMessage.Count > 50)
                {
                    this.dungeonMessage.RemoveAt(0);
                }
                break;
        }

        //聊天界面打开?
        UIChat uiChat = UIs.GetUI<UIChat>();
        // With the chat window open, a message on the channel being viewed refreshes that list,
        // and one on another channel refreshes only the tabs. With the window closed, the unread
        // tip is shown instead.
        if (uiChat.isVisible)
        {
            if (uiChat.currentChannel == data.channel)
            {
                uiChat.UpdateChannel();
            }
            else
            {
                uiChat.UpdateTag();
            }
        }
        else
        {
            // The channel argument is passed along, but the tip colour comes from the unread
            // counters. The whisper counter takes priority over the others.
            this.SetChatTip(true, data.channel);
        }

        //显示主界面，战斗界面聊天信息
        if (data.roleId != this.roleId)
        {
            // Previews are built only for other players' messages. A message with an empty
            // roleName, for example a system notice, is shown without the "name：" prefix.
            string message = string.Empty;
            if (data.roleName != string.Empty)
            {
                message = data.roleName + "：" + data.message;
            }
            else
            {
                message = data.message;
            }
            UIMain uiMain = UIs.GetUI<UIMain>();
			// The preview goes to the main screen and the battle screen independently, and only to
			// those that exist and are visible, each in the channel's colour.
			if (uiMain && uiMain.isVisible)
			{
                uiMain.ShowChatMessage(message, GetChannelColor(data.channel));
			}
            UIBattle uiBattle = UIs.GetUI<UIBattle>();
			if (uiBattle && uiBattle.isVisible)
			{
                uiBattle.ShowChatMessage(message, GetChannelColor(data.channel));
			}
        }

    }

    /// <summary>
    /// Maps a channel to its display colour. System, and any channel without a case here, falls
    /// through to white.
    /// </summary>
    private Color GetChannelColor(EChannel channel)
    {
        Color color = Consts.Unity_Color_White;
        switch (channel)
        {
            case EChannel.Whisper:
                color = Consts.Unity_Color_Pink;
                break;
            case EChannel.Team:
                color = Consts.Unity_Color_SkyBlue;
                break;
            case EChannel.Guild:
                color = Consts.Unity_Color_Green;
                break;
            case EChannel.World:
                color = Consts.Unity_Color_Yellow;
                break;
            case EChannel.Dungeon:
                color = Consts.Unity_Color_Red;
                break;
        }
        return color;
    }

    //设置聊天提示
    public void SetChatTip(bool visible, EChannel channel = EChannel.System)
    {
        //显示第一条消息所在频道的颜色
        Color color = Consts.Unity_Color_White;
        // Takes the colour of the first channel with unread messages, in the order whisper, team,
        // guild, world, dungeon. If all five counters are zero it uses the System colour, which
        // GetChannelColor returns as white.
        if (this.whisperMessageCount > 0)
        {
            color = GetChannelColor(EChannel.Whisper);
        }
        else
        if (this.teamMessageCount > 0)
        {
            color = GetChannelColor(EChannel.Team);
        }
        else
        if (this.guildMessageCount > 0)
        {
            color = GetChannelColor(EChannel.Guild);
        }
        else
        if (this.worldMessageCount > 0)
        {
            color = GetChannelColor(EChannel.World);
        } 
        else
        if (this.dungeonMessageCount > 0)
        {
            color = GetChannelColor(EChannel.Dungeon);
        }
        else
        {
            color = GetChannelColor(EChannel.System);
        }

        //主界面
        UIMain uiMain = UIs.GetUI<UIMain>();
        // Pushes the state to four screens whenever their UI object exists, whether or not it is
        // visible, so a hidden screen shows the right tip when it opens.
        if (uiMain)
        {
            uiMain.SetChatTip(visible, color);
        }

        //副本界面
        UIDungeonTeam uiTeam = UIs.GetUI<UIDungeonTeam>();
        if (uiTeam)
        {
            uiTeam.SetChatTip(visible, color);
        }

        //战斗界面
        UIBattle uiBattle = UIs.GetUI<UIBattle>();
        if (uiBattle)
        {
            uiBattle.SetChatTip(visible, color);
        }

        //阿拉曲夫战场
        UIActivity_ArathiBasin uiArathi = UIs.GetUI<UIActivity_ArathiBasin>();
        if (uiArathi)
        {
            uiArathi.SetChatTip(visible, color);
        }
    }

    /// <summary>
    /// Handles the password-confirmation input box during registration. On a validation failure the
    /// method returns before CloseUI, which leaves the box open for another try.
    /// </summary>
    public void CheckRigister(EInputResult result, string password, string checkValue)
    {
        switch (result)
        {
            case EInputResult.True:
                // The password must match the pattern ^\w*$ with the bounds 6 and 20 passed to
                // TextChecker.Check. Otherwise a centre message is shown.
                if (!TextChecker.Check(password, "^\\w*$", 6, 20))
                {
                    UIs.AddCenterMessage(Text.Get(876));
                    return;
                }
                
                // The typed value must equal the password stored in loginPassword. A mismatch
                // shows its own centre message and leaves the box open.
                if (!password.Equals(this.loginPassword))
                {
                    UIs.AddCenterMessage(Text.Get(895));
                    return;
                }

                // These three assignments must come before Connect, because SendLogin later reads
                // them to build a registration packet with the RMS layout and a zero check code.
                this.accountKind = EAccount.RMS;
                this.loginKind = ELogin.Rigister;
                this.loginCheckCode = 0;
                MonoSingleton<ClientSocket>.Inst.Connect();
                break;
            case EInputResult.False:
                break;
            case EInputResult.Cancel:
                // Cancel returns without closing the input box, while the False case breaks out of
                // the switch and closes it.
                return;
        }
        UIs.CloseUI<UIInputBox>();
    }

    /// <summary>
    /// Closes the check box for any result. Only True then opens the settings screen.
    /// </summary>
    public void BindingCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.OpenUI<UISetting>();
                break;
            case UICheckBox.ECheckResult.False:
                break;
        }
    }

    /// <summary>
    /// A coroutine that builds and sends the login request. It sends nothing if the resource path
    /// load leaves the version state at anything other than Normal.
    /// </summary>
    public IEnumerator SendLogin()
    {
		// Waits for the resource path loading coroutine to finish before checking
		// RMS.VersionState, so the version check sees the loaded state.
		yield return CoroutineMgr.StartCoroutineEx (RMSGlobal.LoadResourcePath ()).coroutine;
        if (RMS.VersionState != EVersionState.Normal)
        {
            yield break;
        }

        // sendPacket is a static buffer shared with the rest of the client, so it is cleared
        // first. Otherwise leftover fields from an earlier packet would come before this header.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(20200u);
        ClientSocket.sendPacket.Add((byte)3);
        ClientSocket.sendPacket.Add(this.loginCheckCode);
        ClientSocket.sendPacket.Add((byte)this.loginKind);
		// Reconnect and Redirect always resend the stored account and password under the RMS
		// account kind, whatever accountKind is set to.
		if (this.loginKind == ELogin.Reconnect || this.loginKind == ELogin.Redirect)
		{
			ClientSocket.sendPacket.Add((byte)EAccount.RMS);
			ClientSocket.sendPacket.Add(this.loginAccount);
			ClientSocket.sendPacket.Add(this.loginPassword);
		}
        else
        {
            // After the account kind byte, the fields follow in the order each kind lists below.
            // The receiver depends on this order, so reordering the Add calls changes the meaning
            // of the packet.
            ClientSocket.sendPacket.Add((byte)this.accountKind);
            switch (this.accountKind)
            {
                case EAccount.RMS:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.RenRen:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    // Most account kinds send the account, then the fixed literal shown, then the
                    // password. Some kinds append otherUserId or repeat the account after these.
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.TW71996:
                    // This kind sends two empty strings and no password. A kind with no case here
                    // sends only the kind byte.
                    ClientSocket.sendPacket.Add(string.Empty);
                    ClientSocket.sendPacket.Add(string.Empty);
                    break;
                case EAccount.SelteNor2:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.Jalrodex:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    // A few kinds append otherUserId as an extra trailing field, so it must be set
                    // before SendLogin runs for them.
                    ClientSocket.sendPacket.Add(this.otherUserId);
                    break;
                case EAccount.TWSoldaRex:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.SelteNor3:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.DorrarenThailand:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.SFY:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.BrivenorJP:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    break;
                case EAccount.DYTencent:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.SDO:
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.Pritera2:
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.VelneViaCN:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add(this.otherUserId);
                    break;
                case EAccount.UCCN:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    break;
                case EAccount.VelneViaEN:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.otherUserId);
                    break;
                case EAccount.MOL:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.otherUserId);
                    break;
                case EAccount.VelneViaKO:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    break;
                case EAccount.Aoyou:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    // This is the only layout that also appends soldarexAccountKind, after a
                    // repeated account field.
                    ClientSocket.sendPacket.Add(this.soldarexAccountKind);
                    break;
                case EAccount.NQ:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.SelteNor3EN:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    break;
                case EAccount.Sohu:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.ValvoDor:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.OldTW:
                    ClientSocket.sendPacket.Add(this.loginAccount);
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
                case EAccount.WeGames:
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add("000000");
                    ClientSocket.sendPacket.Add(this.loginPassword);
                    break;
            }
        }
        
        // Sends the finished packet using the two leading byte arguments and the shared buffer.
        ClientSocket.Send((byte)1, (byte)1, ClientSocket.sendPacket, true);
	}

    //设置职业颜色配置
    public void SetColorLv(byte index, byte colorLv)
    {
        // The colour index space is shared by three gem bags. Body uses the index as given, Mouth
        // subtracts 6 and Think subtracts 12. For example, index 8 with the Mouth bag writes
        // gem2Lv[2].
        switch (Singleton<Item>.Inst.currentGemBag)
        {
            case EGemBag.Body:
                if (GUtil.CheckIndex(this.roleData.gemLv, index))
                {
                    this.roleData.gemLv[index] = colorLv;
                }
                break;
            case EGemBag.Mouth:
                // GUtil.CheckIndex guards the array write, so an index outside gem2Lv after the
                // shift changes nothing.
                if (GUtil.CheckIndex(this.roleData.gem2Lv, index - 6))
                {
                    this.roleData.gem2Lv[index - 6] = colorLv;
                }
                break;
            case EGemBag.Think:
                // The Think bag is written through Warrior, which receives the index already
                // shifted by 12.
                Singleton<Warrior>.Inst.SetWarriorGem3Lv(this.roleData, (index - 12), colorLv);
                break;
        }
    }

    //获取城镇通关数据
    public TownSaveData GetTown(byte townId)
    {
        // Returns the stored record for a known town.
        if (this.towns.ContainsKey(townId))
        {
            return this.towns[townId];
        }
        // For an unknown town a new TownSaveData is returned but not added to towns. Changes made
        // to it therefore persist only if the caller passes it back through SetTown, as
        // SetTownFlag does.
        return new TownSaveData();
    }

    //设置城镇通关数据
    public void SetTown(byte townId, TownSaveData townSaveData, bool updateRedDot = true)
    {
        // Adds or replaces the record for the town.
        if (!this.towns.ContainsKey(townId))
        {
            this.towns.Add(townId, townSaveData);
        }
        else
        {
            this.towns[townId] = townSaveData;
        }

        // Recomputes the Puzzle red dot after the store unless updateRedDot is false. Passing
        // false lets a caller store several towns without recomputing each time.
        if (updateRedDot)
        {
            //更新红点
            this.UpdateRedDot(EUIFunction.Puzzle);
        }
    }

    //判断指定城镇成就中是否完成该标志位对应的奖励
    public bool GetTownFlag(byte townId, int rewardIndex)
    {
        // Tests flag rewardIndex of the town's rewardFlag. PuzzleHaveRedDot asks with positions
        // starting at 1, for reward slot i + 1.
        TownSaveData townData = this.GetTown(townId);
        return Function.GetFlag(townData.rewardFlag, rewardIndex);
    }

    //标志城镇成就中该位置对应的奖励
    public void SetTownFlag(byte townId, byte flag)
    {
        // Replaces the whole rewardFlag value with flag, so the caller must pass the complete flag
        // value and not a single slot number.
        TownSaveData townData = this.GetTown(townId);
        // Writing through SetTown also stores a town that was missing before and recomputes the
        // Puzzle red dot.
        townData.rewardFlag = flag;

        //保存城镇通关数据
        this.SetTown(townId, townData);

        //刷新管卡指引界面页面
        UIPuzzle uiPuzzle = UIs.GetUI<UIPuzzle>();
        // Refreshes the puzzle screen's achievement view only when that screen is visible.
        if (uiPuzzle && uiPuzzle.isVisible)
        {
            uiPuzzle.UpdateAchieve();
        }
    }

    //管卡指引界面有积分可领?
    public bool PuzzleHaveRedDot()
    {
        // Returns true as soon as any town with stages has a reward slot that is unclaimed, not
        // empty, and within the town's total achievement.
        foreach (var ele in Singleton<Data>.Inst.townStages.Keys)
        {
            //首抵成就是否已领
            TownPuzzleRewardData data;
            // Towns without a reward table are skipped and cannot produce a dot.
            if (!Singleton<Data>.Inst.townPuzzleRewardData.TryGetValue(ele, out data))
            {
                continue;
            }

            //成就总积分
            int achieve = this.GetTownAchieve(ele);

            //目前达到的阶段成就
            for (int i = 0; i < data.reward.Length; i++)
            {
                //该位置成就是否领取过
                if (this.GetTownFlag(ele, i + 1))
                {
                    // Reward slot i corresponds to flag i + 1, so slot 0 is tested with
                    // GetTownFlag(town, 1).
                    continue;   //领取过，看下个位置
                }

                //该位置是否有奖励
                if (data.reward[i].reward == 0)
                {
                    // A slot whose reward is 0 is ignored even when its condition is met.
                    continue;
                }

                //是否达到成就积分要求
                if (achieve >= data.reward[i].condition)
                {
                    // Example: stored achievements 3 and 5 give a total of 8. An unclaimed slot
                    // with condition 6 and a non-zero reward makes this return true.
                    return true;  //可以领
                }
            }
        }
        return false;
    }

    //获取管卡指引城镇总积分
    public int GetTownAchieve(byte townId)
    {
        // Sums every stored puzzle value for the town, and gives 0 for an unknown town. The values
        // are those written by SetStageAchieve, which adds a difficulty offset, so one Hell stage
        // cleared with 2 stars adds 8.
        int achieve = 0;
        if (this.towns.ContainsKey(townId))
        {
            foreach (var ele in this.towns[townId].puzzleAchieves.Values)
            {
                achieve += ele;
            }
        }
        return achieve;
    }

    /// <summary>
    /// 获取管卡成就
    /// </summary>
    /// <param name="townId">城镇id</param>
    /// <param name="puzzleId">管卡id</param>
    /// <returns>0:未开启1:开启2:C评价3:B评价4:A评价5:S评价</returns>
    public byte GetPuzzleAchieve(byte townId, byte puzzleId)
    {
        // Returns the value stored for the puzzle, or 0 when either the town or the puzzle has no
        // entry.
        if (this.towns.ContainsKey(townId) 
            && this.towns[townId].puzzleAchieves.ContainsKey(puzzleId))
        {
            return this.towns[townId].puzzleAchieves[puzzleId];
        }
        return 0;
    }

    /// <summary>
    /// 获取关卡得星级(0-3)
    /// </summary>
    /// <param name="stageId">Id</param>
    /// <returns>星星数</returns>
    public byte GetStageAchieve(ushort stageId)
    {
        // Stage data supplies the town id. An unknown stage or town gives 0, and otherwise
        // TownSaveData works out the value.
        StageData stageData;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData))
        {
            return 0;
        }

        if (!this.towns.ContainsKey(stageData.townId))
        {
            return 0;
        }

        return this.towns[stageData.townId].GetStageAchieve(stageId);
    }

    /// <summary>
    /// 设置关卡星级
    /// </summary>
    /// <param name="stageId">管卡id</param>
    /// <param name="star">星星数量(1-3)</param>
    public void SetStageAchieve(ushort stageId, byte star)
    {
        // Stores the star count under the stage's puzzleId inside the stage's town. A stage id
        // missing from stage data is ignored.
        StageData stageData;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData))
        {
            return;
        }

		// Creates the town record on first use so the puzzle entry below has somewhere to go.
		if (!this.towns.ContainsKey (stageData.townId)) 
		{
			this.towns.Add(stageData.townId, new TownSaveData());
		}

        // Adds a difficulty offset to the stars: 3 for Nightmare, 6 for Hell, and nothing for
        // other difficulties. For example, 2 stars on Nightmare are stored as 5.
        switch (stageData.difficulty)
        {
            case EStageDifficulty.Nightmare:
                star += 3;
                break;
            case EStageDifficulty.Hell:
                star += 6;
                break;
        }

        // The entry is overwritten, not raised to a maximum, so the latest value for the puzzleId
        // replaces any earlier one.
        if (!this.towns[stageData.townId].puzzleAchieves.ContainsKey(stageData.puzzleId))
        {
            this.towns[stageData.townId].puzzleAchieves.Add(stageData.puzzleId, star);
        }
        else
        {
            this.towns[stageData.townId].puzzleAchieves[stageData.puzzleId] = star;
        }

        //更新红点
        this.UpdateRedDot(EUIFunction.Puzzle);
    }

    /// <summary>
    /// 设置技能快捷键
    /// </summary>
    public void SetHotKey(EWeapon weaponKind, SkillHotKey hotKey)
    {
        // Adds or replaces the hotkey set for the weapon kind, so each weapon keeps one
        // SkillHotKey.
        if (!this.skillHotKeys.ContainsKey(weaponKind))
        {
            this.skillHotKeys.Add(weaponKind, hotKey);
        }
        else
        {
            this.skillHotKeys[weaponKind] = hotKey;
        }
    }

    //获取技能快捷键
    public ushort GetHotKey(byte hotKeyIndex, bool transform = false)
    {
        // The weapon kind comes from warrior 0's right-hand gear. An item id missing from item
        // data is treated as Fist.
        ushort weaponItemId = Gear.GetWarriorGear(0, EGear.RightHand).itemId;
        EWeapon weapon = Singleton<Data>.Inst.itemData.ContainsKey(weaponItemId) ?
            ItemUtil.GetItemWeapon(Singleton<Data>.Inst.itemData[weaponItemId]) : EWeapon.Fist;
        // Slot 0 is always the basic attack skill for the weapon. The transform flag is passed
        // through to Function.GetAttackSkill.
        if (hotKeyIndex == 0)
        {
            return Function.GetAttackSkill(weapon, transform);
        }
        // Slots 1 to 4 map to skillId[0] to skillId[3] of the weapon's hotkey set, and 0 is
        // returned when that weapon has no set.
        if (hotKeyIndex <= 4)
        {
            if (!this.skillHotKeys.ContainsKey(weapon))
            {
                return 0;
            }            
            return this.skillHotKeys[weapon].skillId[hotKeyIndex - 1];
        }
        // Slots above 4 have no skill and return 0.
        return 0;
    }

    /// <summary>
    /// 获取武器对应快捷键技能
    /// </summary>
    /// <returns>技能Id</returns>
    public ushort GetWeaponSkillID(EWeapon weaponKind, byte hotKeyIndex)
    {
        // hotKeyIndex counts from 1 here, so index 1 reads skillId[0]. A weapon kind without a
        // stored set returns 0.
        if (!this.skillHotKeys.ContainsKey(weaponKind))
        {
            return 0;
        }
        return this.skillHotKeys[weaponKind].skillId[hotKeyIndex - 1];
    }

    //获取技能等级
    public ushort GetSkillLv(ushort skillId)
    {
        // Returns the learned level, or 0 when the skill is not in the map.
        return Singleton<Role>.Inst.skills.ContainsKey(skillId) ?
            Singleton<Role>.Inst.skills[skillId] : (ushort)0;
    }

#region 功能解锁

    //检查快捷方式状态
    public bool IsHotKeySpaceOpen(byte hotKeyIndex)
    {
        // Slot index 3, the fourth slot, depends only on common flag 217 and ignores level and
        // teaching. The other slots open at the level in Consts.Skill_HotKey_RequireLv for that
        // index, or at any level while a teaching stage is active.
        bool result = false;

        //防治突破能否没达到高级技能快捷栏第一个的解锁条件
        if (hotKeyIndex + 1 == 4)
        {
            result = Function.GetFlag(Singleton<Role>.Inst.commonFlag, 217);
        }
        else
        {
            //是否达到技能解锁等级 或者 处于教学关卡
            result = Singleton<Role>.Inst.roleData.level >= Consts.Skill_HotKey_RequireLv[hotKeyIndex] || (hotKeyIndex + 1 != 4 && Singleton<Teach>.Inst.InTeachStage()); 
        }
        // A true result means the slot can be used.
        return result;
    }

    //检查功能限制
    public bool CheckFunctionRestrict(FunctionUIData functionUIData)
    {
        // Returns true while the feature is still locked, meaning its condition is not yet met.
        // Condition kinds without a case fall through to false and count as open.
        switch (functionUIData.conditionKind)
        {
            case EFunctionUICondition.Level:
                return this.roleData.level < functionUIData.conditionValue;
            case EFunctionUICondition.Vip:
                return this.roleData.vip < functionUIData.conditionValue;
            case EFunctionUICondition.CommonFlag:
                return !Function.GetFlag(this.commonFlag, functionUIData.conditionValue);
            case EFunctionUICondition.MainMissionId:
                return Singleton<Mission>.Inst.lastMainMissionId < functionUIData.conditionValue;
            case EFunctionUICondition.ServerStart:
                {
					// The unlock date is the server start plus conditionValue days, truncated to
					// midnight. The result is true only once the server's calendar day is later
					// than that date. For example, a start on day 0 at any hour with value 3 gives
					// day 3, so this holds from day 4.
					System.DateTime time = this.serverStartTime.AddDays(functionUIData.conditionValue);
                    time = new System.DateTime(time.Year, time.Month, time.Day);
                    if (this.serverDateTime.Year > time.Year)
                    {
                        return true;
                    }
                    else if (this.serverDateTime.Year == time.Year && this.serverDateTime.DayOfYear > time.DayOfYear)
                    {
                        return true;
                    }
                    return false;
                }
            case EFunctionUICondition.RoleStart:
                // True once the current server time is later than role creation time plus
                // conditionValue days.
                return this.serverDateTime > this.roleData.createDateTime.AddDays(functionUIData.conditionValue);
            case EFunctionUICondition.FirstSave:
                // conditionValue 1 makes the feature locked while firstSavePoint is true. Any
                // other value makes it locked while firstSavePoint is false.
                return this.roleData.firstSavePoint == (functionUIData.conditionValue == 1);
            case EFunctionUICondition.InActivity:
                // The value is cast to a byte activity id. A missing activity, or one outside its
                // time or day range relative to server start, counts as locked.
                return !Singleton<Data>.Inst.activityData.ContainsKey((byte)functionUIData.conditionValue) || !Singleton<Data>.Inst.activityData[(byte)functionUIData.conditionValue].CheckInTime(this.serverStartTime, this.serverDateTime);
            case EFunctionUICondition.InActivityDay:
                return !Singleton<Data>.Inst.activityData.ContainsKey((byte)functionUIData.conditionValue) || !Singleton<Data>.Inst.activityData[(byte)functionUIData.conditionValue].CheckInDay(this.serverStartTime, this.serverDateTime);
        }
        // Reached only by condition kinds not listed above.
        return false;
    }

    //初始化需要限制的功能
    public void InitRestrictedFunctionUI()
    {
        // Rebuilds the locked set from every FunctionUIData entry at once, without the unlock
        // popups that UpdateRestrictedFunctionUI shows.
        this.functionRestricted.Clear();
        foreach (FunctionUIData data in Singleton<Data>.Inst.functionUIData.Values)
        {
            if (this.CheckFunctionRestrict(data))
            {
                this.functionRestricted.Add(data.Id);
            }
        }
    }

    //根据条件更改功能状态
    public void UpdateRestrictedFunctionUI(EFunctionUICondition kind)
    {
        // Re-evaluates only entries of the given condition kind, in two passes: it first locks
        // those whose condition is now unmet, then unlocks locked ones whose condition is now met.
        bool isUpdateMain = false;
        //添加限制
        foreach (FunctionUIData data in Singleton<Data>.Inst.functionUIData.Values)
        {
            // Entries that are already locked are left to the unlock pass.
            if (this.functionRestricted.Contains(data.Id))
			{
				continue;
			}
            if (data.conditionKind != kind)
            {
                continue;
            }
            if (!this.CheckFunctionRestrict(data))
            {
                continue;
            }
            this.functionRestricted.Add(data.Id);
            isUpdateMain = true;
        }

        // The ids are copied to an array before the unlock pass because removing from a HashSet
        // while enumerating it throws. Entries added in the first pass fail the check below and
        // stay locked.
        byte[] keys = new byte[this.functionRestricted.Count];
        this.functionRestricted.CopyTo(keys);
        //解除限制
        for (int i = 0; i < keys.Length; i++)
        {
            FunctionUIData data;
            if (!Singleton<Data>.Inst.functionUIData.TryGetValue(keys[i], out data))
            {
                continue;
            }
            if (data.conditionKind != kind)
            {
                continue;
            }
            if (this.CheckFunctionRestrict(data))
            {
                continue;
            }
            // Each removal is followed by the function-obtained popup for that id, so the player
            // sees every feature that opens in this call.
            this.functionRestricted.Remove(keys[i]);
            // OpenTownUI receives the unlocked id.
            UIs.OpenTownUI<UIGetFunction>(keys[i]);
            isUpdateMain = true;
        }

        // The main screen is refreshed once, and only when something was locked or unlocked and
        // the screen is visible.
        if (isUpdateMain)
        {
            UIMain uiMain = UIs.GetUI<UIMain>();
            if (uiMain && uiMain.isVisible)
            {
                uiMain.UpdateFunction();
            }
        }
    }

    //判断UI功能是否开启
    public bool IsUIFunctionOpen(EUIFunction uiFunction)
    {
        // Several FunctionUIData entries can share one UI kind. The kind is closed if any of them
        // is locked, and open if none is locked or none exists.
        foreach (FunctionUIData data in Singleton<Data>.Inst.functionUIData.Values)
        {
            if (data.kind == uiFunction && Singleton<Role>.Inst.functionRestricted.Contains(data.Id))
            {
                return false;
            }
        }
        return true;
    }

#endregion

#region 红点功能
	
    //根据功能类型更新红点
    public void UpdateRedDot(EUIFunction kind)
    {
        // Asks the owning module whether the kind needs a dot. Kinds without a check below keep
        // haveRedDot false, so calling this for them removes any dot they had.
        bool haveRedDot = false;
        switch (kind)
        {
            case EUIFunction.Store:
                haveRedDot = Singleton<Mall>.Inst.HaveRedDot();
                break;
            case EUIFunction.Warrior:
                haveRedDot = Singleton<Warrior>.Inst.WarriorHaveRedDot();
                break;
            case EUIFunction.Bag:
                haveRedDot = Singleton<Warrior>.Inst.EnhanceHaveRedDot();
                break;
            case EUIFunction.Skill:
                haveRedDot = Singleton<Skill>.Inst.HaveRedDot();
                break;
            case EUIFunction.Inn:
                haveRedDot = Singleton<Inn>.Inst.HaveRedDot();
                break;
            case EUIFunction.Puzzle:
                haveRedDot = this.PuzzleHaveRedDot();
                break;
            case EUIFunction.Dungeon:
                haveRedDot = (Singleton<Dungeon>.Inst.dungeonChance > 0);
                break;
            case EUIFunction.Activity:
                haveRedDot = Singleton<Activity>.Inst.HaveRedDot();
                break;
            case EUIFunction.Guild:
                haveRedDot = Singleton<Guild>.Inst.HaveRedDot();
                break;
            case EUIFunction.Achievement:
                haveRedDot = Singleton<Achievement>.Inst.AchieveHaveRedDot();
                break;
            case EUIFunction.Social:
                haveRedDot = Singleton<Social>.Inst.SocialHaveRedDot();
                break;
            // These empty cases leave haveRedDot false.
            case EUIFunction.Setting:

                break;
            case EUIFunction.Leaderboard:

                break;
            case EUIFunction.Market:

                break;
            case EUIFunction.Mission:
                haveRedDot = (Singleton<Mission>.Inst.ActivityHaveRedDot() || Singleton<Mission>.Inst.DailyHaveRedDot() || Singleton<Mission>.Inst.EventHaveRedDot() || Singleton<Mission>.Inst.GuildHaveRedDot());
                break;
            case EUIFunction.LoginAward:
                haveRedDot = UILoginAward.HaveRedPoint();
                break;
            case EUIFunction.EatCookie:
                haveRedDot = Singleton<Role>.Inst.IsEatCookieTime(false);
                break;
            case EUIFunction.Vip:
                haveRedDot = UIVIP.HaveRedDot();
                break;
            case EUIFunction.NpcGuide:

                break;
            case EUIFunction.LimitReward:
                haveRedDot = UILimitReward.HaveRedDot();
                break;
            case EUIFunction.Composite:
                haveRedDot = UIComposite.HaveRedDot();
                break;
            case EUIFunction.TreasureYang:
                haveRedDot = Singleton<Activity>.Inst.HaveRedDot(Singleton<Activity>.Inst.GetActivityId(EActivity.TreasureYang));
                break;
            case EUIFunction.BattleShip:
                haveRedDot = Singleton<Activity>.Inst.HaveRedDot(Singleton<Activity>.Inst.GetActivityId(EActivity.BattleShip));
                break;
            case EUIFunction.Warriorstory:
                haveRedDot = Singleton<Activity>.Inst.HaveRedDot(Singleton<Activity>.Inst.GetActivityId(EActivity.WarriorStory));
                break;
        }

        // needUpdate is set only when membership in functionRedDot actually flips, so repeated
        // calls with an unchanged result do no screen work.
        bool needUpdate = false;
        if (haveRedDot)
        {
            if (!this.functionRedDot.Contains(kind))
            {
                this.functionRedDot.Add(kind);
                needUpdate = true;
            }
        }
        else
        {
            if (this.functionRedDot.Contains(kind))
            {
                this.functionRedDot.Remove(kind);
                needUpdate = true;
            }
        }

        //主界面和更多界面
        if (needUpdate)
        {
            // Hotkeys and the function list on the main screen both show these dots, so both are
            // refreshed.
            UIMain uiMain = UIs.GetUI<UIMain>();
            if (uiMain && uiMain.isVisible)
            {
                uiMain.UpdateHotKey();
                uiMain.UpdateFunction();
            }
        }

        //界面上的红点更新
        switch (kind)
        {
            // The screen-specific refresh runs on every call for its kind, whether or not the set
            // changed, but only for screens that are visible.
            case EUIFunction.Store:
                break;
            case EUIFunction.Warrior:
                break;
            case EUIFunction.Bag:
                break;
            case EUIFunction.Skill:
                UISkill uiSkill = UIs.GetUI<UISkill>();
                if (uiSkill && uiSkill.isVisible)
                {
                    uiSkill.UpdateRedDot();
                }
                break;
            case EUIFunction.Inn:
                UIInn uiInn = UIs.GetUI<UIInn>();
                if (uiInn && uiInn.isVisible)
                {
                    uiInn.UpdateRedDot();
				}
                break;
            case EUIFunction.Puzzle:
                break;
            case EUIFunction.Dungeon:
                break;
            case EUIFunction.Activity:
                UIActivity uiActivity = UIs.GetUI<UIActivity>();
                if (uiActivity && uiActivity.isVisible)
                {
                    uiActivity.UpdateRedDot();
				}
                break;
            case EUIFunction.Guild:
                {
                    //公会界面红点
                    UIGuild uiGuild = UIs.GetUI<UIGuild>();
                    if (uiGuild && uiGuild.isVisible)
                    {
                        uiGuild.UpdateRedDot();
                    }

                    //劫镖界面红点
                    UIGuildActivity_RobTransport uiRobTransport = UIs.GetUI<UIGuildActivity_RobTransport>();
                    if (uiRobTransport && uiRobTransport.isVisible)
                    {
                        uiRobTransport.UpdateRedDot();
                    }
                }
                break;
            case EUIFunction.Achievement:
                UIAchievement uiAchieve = UIs.GetUI<UIAchievement>();
                if (uiAchieve && uiAchieve.isVisible)
                {
                    uiAchieve.UpdateRedDot();
                }
                break;
            case EUIFunction.Social:
                UISocial uiSocial = UIs.GetUI<UISocial>();
                if (uiSocial && uiSocial.isVisible)
                {
                    uiSocial.UpdateRedDot();
                }
                // A Social change also refreshes the mail indicator on the main screen.
                UIMain uiMain = UIs.GetUI<UIMain>();
                if (uiMain && uiMain.isVisible)
                {
                    uiMain.UpdateMail();
                }
                break;
            case EUIFunction.Setting:

                break;
            case EUIFunction.Leaderboard:

                break;
            case EUIFunction.Market:

                break;
            case EUIFunction.Mission:
                UIMission uiMission = UIs.GetUI<UIMission>();
                if (uiMission && uiMission.isVisible)
                {
                    uiMission.UpdateRedDot();
                }
                break;
            case EUIFunction.LoginAward:

                break;
            case EUIFunction.EatCookie:

                break;
            case EUIFunction.Vip:

                break;
            case EUIFunction.NpcGuide:

                break;
            case EUIFunction.Composite:

                break;
        }
    }
#endregion

#region 货币检测

    //货币检测
    public bool CheckPrice(ECurrency currency, int price, bool openAddPoint = true, CloseVIPCallback callback = null)
    {
        // Returns false and tells the player when the balance is below price. Currencies other
        // than Money and Cash are not checked and return true.
        switch (currency)
        {
            case ECurrency.Money:
                if (this.roleData.money < price)
                {
                    if (openAddPoint)
                    {
                        UIs.OpenUI<UICheckBox>(Text.Get(TextForMat.TFM50525), Text.Get(TextForMat.TFM52203), Text.Get(TextForMat.TFM801), Text.Get(TextForMat.TFM802), string.Empty, 
                            new UICheckBox.CheckCallback(Singleton<Mall>.Inst.CheckResult_NoMoney), callback);
                    }
                    else
                    {
                        UIs.AddCenterMessage(Text.Get(TextForMat.TFM914));
                    }
                    return false;
                }
                break;
            case ECurrency.Cash:
                // With an insufficient balance and appOpenBeta false, a plain notice is shown
                // whatever openAddPoint is. With appOpenBeta true, openAddPoint chooses between
                // the top-up dialog, which carries callback, and a centre message.
                if (this.roleData.cash < price)
                {
                    //测试版提示
                    if (!Singleton<Role>.Inst.appOpenBeta)
                    {
                        // This notice dialog is given no callback.
                        UIs.OpenUI<UICheckBox>(Text.Get(TextForMat.TFM50524), Text.Get(TextForMat.TFM50524), Text.Get(TextForMat.TFM801));
                    }
                    else
                        if (openAddPoint)
                        {
                            UIs.OpenUI<UICheckBox>(Text.Get(TextForMat.TFM50524), Text.Get(TextForMat.TFM812), Text.Get(TextForMat.TFM801), Text.Get(TextForMat.TFM802), string.Empty, 
                                new UICheckBox.CheckCallback(Singleton<Mall>.Inst.CheckResult_NoCash), callback);
                        }
                        else
                        {
                            UIs.AddCenterMessage(Text.Get(TextForMat.TFM812));
                        }
                    return false;
                }
                break;
        }
        // Reached when the balance covers the price or the currency is not checked.
        return true;
    }
#endregion

#region 购买体力

    //判定是否可买体力，显示提示文字
    public bool CheckEnergy(int checkValue, bool showMessgae = true)
    {
        // Returns true only when current energy already covers checkValue.
        if (this.roleData.energy >= checkValue)
        {
            return true;
        }
        // At or above the energy limit, no purchase can help, so only a message is shown, and only
        // when showMessgae is true.
        if (this.roleData.energy >= this.roleData.energyLimit)
        {
            if (showMessgae)
            {
                UIs.AddCenterMessage(Text.Get(478));    //生命溢出不能买体力
            }
        }
        else
        {
            if (showMessgae)
            {
                // Clearing buyEnergyShowDetail makes a later purchase-limit case show the short
                // message. With showMessgae false, nothing is shown and the method just returns
                // false.
                this.buyEnergyShowDetail = false;
                this.BuyEnergy();
            }
        }
        return false;
    }

    //重生后的职业等级上限
    public int GetReincarnationCareerMaxLv(ECareer career)
    {
        // The cap grows with the number of careers in the combination: 100 for one, 200 for two,
        // 300 for three. Any unlisted career gets 100.
        switch (career)
        {
            case ECareer.Buddhism:
            case ECareer.Taoism:
            case ECareer.Cult:
                return 100;
            case ECareer.BuddhismTaoism:
            case ECareer.TaoismBuddhism:
            case ECareer.CultBuddhism:
            case ECareer.BuddhismCult:
            case ECareer.TaoismCult:
            case ECareer.CultTaoism:
                return 200;
            case ECareer.BuddhismTaoismCult:
            case ECareer.TaoismBuddhismCult:
            case ECareer.CultBuddhismTaoism:
            case ECareer.BuddhismCultTaoism:
            case ECareer.TaoismCultBuddhism:
            case ECareer.CultTaoismBuddhism:
                return 300;
            default:
                return 100;
        }
    }

    /// <summary>
    /// Can be called directly or as a UICheckBox callback. A direct call keeps the default result
    /// False, so no dialog is closed.
    /// </summary>
    public void BuyEnergy(UICheckBox.ECheckResult result = UICheckBox.ECheckResult.False, object param = null, bool extraCheck = false)
    {
        // During a locked teaching step, the step is skipped first so the purchase flow is not
        // blocked by it.
        if (Singleton<Teach>.Inst.IsTeachLock())
        {
            //通知服务器  跳过这个教学界面
            Singleton<Teach>.Inst.SendJumpTeach();
        }

        // Any result other than False means a dialog invoked this method, so that dialog is
        // closed.
        if (result != UICheckBox.ECheckResult.False)
        {
            UIs.CloseUI<UICheckBox>();
        }

        // Stops here with a message when energy is already at the limit.
        if (!this.CheckBuyEnergy())
        {
            return;
        }

        // A boxed false in param skips the bag lookup. Otherwise Tonic items in the bag are
        // offered before a purchase.
        List<ushort> itemList = (param != null && param is bool && (bool)param == false) ? null : Singleton<Bag>.Inst.GetItemTable(EItem.Tonic, 1);
        if (itemList != null && itemList.Count > 0)
        {
            UIUseItemBox.OpenFindAndUseItem(Text.Get(TextForMat.TFM52283), Text.Get(TextForMat.TFM52284), true, EItem.Tonic, 1, SortEnergyItem);
        }
        else
        {
            // With no Tonic item to use, the mall is asked for the current price and count, and
            // the reply continues in BuyEnergyQueryCallback.
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1] { EUISell.EnegerAdd }, this.BuyEnergyQueryCallback);
        }
    }

    /// <summary>
    /// Orders energy items by effects[1].value, smallest first. If either id is missing from item
    /// data, the pair compares as equal.
    /// </summary>
    int SortEnergyItem(ushort a, ushort b)
    {
        ItemData a_item;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(a, out a_item))
        {
            return 0;
        }
        ItemData b_item;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(b, out b_item))
        {
            return 0;
        }
        if (a_item.effects[1].value < b_item.effects[1].value)
        {
            return -1;
        }
        else if (a_item.effects[1].value > b_item.effects[1].value)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Runs after the mall query. Failed queries and replies without an EnegerAdd entry do nothing.
    /// </summary>
    void BuyEnergyQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!this.CheckBuyEnergy())
            {
                return;
            }
            // Re-checks the energy limit before this step, since the player's energy may have
            // changed while the query was pending.
            if (Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.EnegerAdd))
            {
                // A VIP level with no vipData entry cannot provide a limit, so a message is shown
                // and the purchase stops.
                if (!Singleton<Data>.Inst.vipData.ContainsKey(Singleton<Role>.Inst.roleData.vip))
                {
                    UIs.AddCenterMessage(Text.Get(TextForMat.TFM961));
                    return;
                }

                // The purchase limit is reached when the used count is at or above energyBuyLimit
                // for the current VIP level.
                if (Singleton<Mall>.Inst.GetUIConsumerCount(EUISell.EnegerAdd) >= Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].energyBuyLimit)
                {
                    // Only tried below the top level, taking the VIP keys to run from 0 to
                    // vipData.Count - 1.
                    if (Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
                    {
                        byte lastCount = Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].energyBuyLimit;
                        // Looks for the first higher VIP level with a larger limit and offers it.
                        // For example, if VIP 2 and 3 both allow 3 and VIP 4 allows 5, the dialog
                        // suggests VIP 4. The current level can never match because its limit is
                        // not larger than itself.
                        for (byte i = Singleton<Role>.Inst.roleData.vip; i <= Singleton<Data>.Inst.vipData.Count - 1; i++)
                        {
                            if (Singleton<Data>.Inst.vipData[i].energyBuyLimit > lastCount)
                            {
                                UIs.OpenWaitUI<UICheckBox>(Text.Get(TextForMat.TFM50628), string.Format(Text.Get(TextForMat.TFM52206), i), Text.Get(TextForMat.TFM52204), Text.Get(TextForMat.TFM802), string.Empty,
                                    new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), i, Text.Get(TextForMat.TFM958) + Singleton<Mall>.Inst.GetUIConsumerCount(EUISell.EnegerAdd) + "/" + Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].energyBuyLimit);
                                return;
                            }
                        }
                    }
                    // With no larger limit available, or at the top level, the flag chooses
                    // between the detailed dialog with the used/limit count and a short message.
                    if (buyEnergyShowDetail)
                    {
                        UIs.OpenWaitUI<UICheckBox>(Text.Get(998), Text.Get(TextForMat.TFM961) + "\n" + Text.Get(TextForMat.TFM50978), Text.Get(TextForMat.TFM801), string.Empty, string.Empty,
                            null, null, Text.Get(TextForMat.TFM958) + Singleton<Mall>.Inst.GetUIConsumerCount(EUISell.EnegerAdd) + "/" + Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].energyBuyLimit);
                    }
                    else
                    {
                        UIs.AddCenterMessage(Text.Get(TextForMat.TFM478));
                    }
                    return;
                }

                // Under the limit, a confirm dialog shows nextPrice and the used/limit count. On
                // confirm it continues in EnergyCheckCallback.
                UIs.OpenWaitUI<UICheckBox>(Text.Get(998), string.Format(Text.Get(TextForMat.TFM959), Singleton<Mall>.Inst.uiConsumer[EUISell.EnegerAdd].nextPrice), Text.Get(TextForMat.TFM801),
                    Text.Get(TextForMat.TFM802), string.Empty, new UICheckBox.CheckCallback(this.EnergyCheckCallback), null, Text.Get(TextForMat.TFM958) + Singleton<Mall>.Inst.GetUIConsumerCount(EUISell.EnegerAdd) + "/" + Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].energyBuyLimit);
            }
        }
    }

    /// <summary>
    /// Closes the dialog for any result. Only True sends the purchase.
    /// </summary>
    private void EnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                // Checks the energy limit again right before sending the purchase.
                if (!this.CheckBuyEnergy())
                {
                    return;
                }

                Singleton<Mall>.Inst.Send_UIConsume(EUISell.EnegerAdd, null, this.EnergyUIConsumerCallback);
                break;
            case UICheckBox.ECheckResult.False:
                break;
        }
    }

    /// <summary>
    /// The shared limit check used at each step of the purchase chain. It shows its own message on
    /// failure.
    /// </summary>
    private bool CheckBuyEnergy()
    {
        if (this.roleData.energy >= this.roleData.energyLimit)
        {
            UIs.AddCenterMessage(Text.Get(TextForMat.TFM952));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only success is reported here. Failure produces no message in this callback.
    /// </summary>
    private void EnergyUIConsumerCallback(bool success, EUISell id)
    {
        if (success)
        {
            UIs.AddCenterMessage(Text.Get(TextForMat.TFM960));
        }
    }
#endregion

#region 离线体力

    //离线体力领取结果
    public void OfflineEnergyMissMaCallback(UIMissMa.EResult result)
    {
        // Button2 sends one request to the server. Any other result asks for confirmation through
        // CancelOfflineEnergyCheckCallback, and the prompt screen stays open while that dialog is
        // shown.
        switch (result)
        {
            case UIMissMa.EResult.Button2:
                {
                    ClientSocket.Send((byte)2, (byte)50, true);
                }
                break;
            default:
                {
                    UIs.OpenUI<UICheckBox>(Text.Get(TextForMat.TFM52563), Text.Get(TextForMat.TFM52565), Text.Get(TextForMat.TFM801), Text.Get(TextForMat.TFM802), string.Empty, 
                        new UICheckBox.CheckCallback(this.CancelOfflineEnergyCheckCallback));
                }
                break;
        }
    }

    //提示弹窗点击结果
    private void CancelOfflineEnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Confirming closes both the dialog and the prompt screen before sending the request.
        // Declining closes only the dialog, so the prompt stays available.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                //关闭弹窗
                UIs.CloseUI<UICheckBox>();
                //关闭提示界面
                UIs.CloseUI<UIMissMa>();
                //发送领取
                ClientSocket.Send((byte)2, (byte)51, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    //离线体力选择物品结果
    public void OfflineEnergyChooseCallback(int choosedIndex, RewardData rewardData)
    {
        // A negative index means nothing was chosen, and the method returns without changing
        // anything.
        if (choosedIndex < 0)
        {
            return;
        }

        //设置上限
        Singleton<Mall>.Inst.SetUIConsumerTimes(EUISell.OfflineEnergy, 1, (int)rewardData.parameters[0], 0, 0, true);

        // Shows parameters[0] and parameters[1] in the confirm dialog. The preceding
        // SetUIConsumerTimes call sets the limit from parameters[0]. stackCount is passed as the
        // dialog's param for the purchase callback.
        UIs.OpenUI<UICheckBox>(Text.Get(TextForMat.TFM52559), string.Format(Text.Get(TextForMat.TFM52579), rewardData.parameters[0], rewardData.parameters[1]), Text.Get(TextForMat.TFM801),
            Text.Get(TextForMat.TFM802), string.Empty, new UICheckBox.CheckCallback(this.BuyOfflineEnergyCheckCallback), rewardData.stackCount);
    }

    //购买回体力汤结果
    private void BuyOfflineEnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            // The (ushort)param cast below unboxes, so the value stored by
            // OfflineEnergyChooseCallback must be a boxed ushort. Any other boxed type throws
            // InvalidCastException.
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                //关闭背包界面
                UIs.CloseUI<UIUseItemBox>();
                //领取
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.OfflineEnergy, new UIConsumerParams((ushort)param, 0), null);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

#endregion

    #region 吃小熊饼干
    /// <summary>
    /// Blocks the action outside a cookie window, or when the current window was already used,
    /// showing the warning dialog in those cases.
    /// </summary>
    public void EatCookie()
    {
        if (!this.IsEatCookieTime(true))
        {
            return;
        }

        // Refuses when energy plus 20 would pass 999. For example, energy 980 gives 1000 and shows
        // the limit dialog, while 979 gives 999 and is allowed.
        if (this.roleData.energy + 20 > 999)
        {
            UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(TextForMat.TFM952), Text.Get(TextForMat.TFM801));
            return;
        }

        // Opens the image dialog. Its button calls SendEatCookie, which sends the actual request.
        UIs.OpenWaitUI<UIImageBox>(Text.Get(TextForMat.TFM956), Text.Get(TextForMat.TFM52297), "Physical_31020", "Physical_06018", "Physical_06017", new UIImageBox.ImageButtonCallBack(this.SendEatCookie));
    }

    /// <summary>
    /// Closes the image dialog first, so the dialog goes away whether or not the request is sent.
    /// </summary>
    private void SendEatCookie()
    {
        UIs.CloseUI<UIImageBox>();
        // Checks the window again without the warning dialog, since the dialog may have stayed
        // open past the end of a window. A centre message is shown instead.
        if (!this.IsEatCookieTime(true))
        {
            UIs.AddCenterMessage(Text.Get(TextForMat.TFM52305));
            return;
        }

        ClientSocket.Send((byte)22, (byte)11, true);
    }

    /// <summary>
    /// Searches the cookie windows in order for the first one whose hour range holds the server
    /// hour, with start inclusive and end exclusive. Finding none gives false.
    /// </summary>
    public bool IsEatCookieTime(bool showMessage)
    {
        bool ok = true;

        //是否在吃饼干时间内
        bool findTime = false;
        for (int i = 0; i < Singleton<Data>.Inst.eatCookieData.Length; i++)
        {
            EatCookieData cookie = Singleton<Data>.Inst.eatCookieData[i];
            // Example: at server hour 12 a window with start 11 and end 14 matches, and one with
            // start 12 and end 12 never matches.
            if (this.serverDateTime.Hour >= cookie.startTime && this.serverDateTime.Hour < cookie.endTime)
            {
                // A state equal to this window's id means the cookie for this window was already
                // eaten, so the result is false.
                if (this.eatCookieState == cookie.id)
                {
                    if (showMessage)
                    {
                        this.WarningEatCookie();
                    }
                    ok = false;
                }

                // The search stops at the first matching window, so any later window that overlaps
                // it is never checked.
                findTime = true;
                break;
            }
        }

        // No matching window means it is not cookie time. The warning is shown only when
        // showMessage is true, which the red-dot check passes as false.
        if (!findTime)
        {
            //提示不在吃小熊饼干对的时间段内
            if (showMessage)
            {
                this.WarningEatCookie();
            }
            ok = false;
        }

        return ok;
    }

    /// <summary>
    /// Shows the warning dialog used both for an already-used window and for no open window.
    /// </summary>
    public void WarningEatCookie()
    {
        UIs.OpenWaitUI<UIImageBox>(Text.Get(TextForMat.TFM956), Text.Get(TextForMat.TFM50977), "Physical_31020", "Physical_06018");
    }

    /// <summary>
    /// Shows the success dialog with the same images as the warning.
    /// </summary>
    public void EatCookieSuccess()
    {
        UIs.OpenWaitUI<UIImageBox>(Text.Get(TextForMat.TFM956), Text.Get(TextForMat.TFM951), "Physical_31020", "Physical_06018");
    }

    #endregion
}
