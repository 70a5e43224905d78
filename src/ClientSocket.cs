/*
 * Keeps the game's single TCP connection to a chosen server and turns its byte stream into
 * commands. Received bytes are XOR-unmasked and appended to recPacket, Decode_Packet cuts complete
 * frames out of it into a fixed ring of Command objects, and Handle_Commands drains that ring and
 * passes each body to the ProtocolController entry for its main and sub kind. Outgoing requests go
 * through the static Send methods, which build the same frame in tempPacket and mask it before
 * handing it to AsyncSocket. The status property drives the waiting and login UI on every change,
 * and connection failures walk serverList for failover.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;

/// <summary>
/// Address, port, name and display flags for one server entry; Connect tries the entries of
/// ClientSocket.serverList in order.
/// </summary>
public class ServerData
{
    public ushort Id = 0;

    public string address = string.Empty;

    public int port = 0;

    public string name = string.Empty;

    public byte state = 0;

    public ServerData()
    {
        Id = 0;
        address = string.Empty;
        port = 0;
        name = string.Empty;
        state = 0;
    }

    /// <summary>
    /// The three flags are read from state through Function.GetFlag with indexes 1, 2 and 3.
    /// </summary>
    public bool isRecommend
    {
        get
        {
            return Function.GetFlag(state, 1);
        }
    }

    public bool isHot
    {
        get
        {
            return Function.GetFlag(state, 2);
        }
    }

    public bool isNew
    {
        get
        {
            return Function.GetFlag(state, 3);
        }
    }
}

/// <summary>
/// One decoded frame: the two kind bytes that select a handler, plus the body bytes. Instances are
/// preallocated in the ring and reused, so Clear must reset all three parts.
/// </summary>
public class Command
{
    public byte mainKind;
    public byte subKind;
    public Packet packet = new Packet();

    public Command()
    {
    }

    public void Clear()
    {
        mainKind = 0;
        subKind = 0;
        packet.Clear();
    }
}

public class ClientSocket : MonoSingleton<ClientSocket>
{
    /// <summary>
    /// Outcome of one Decode_Packet call; OnSocketRecieve discards the whole buffer on
    /// ERR_HeaderCode and waits for more bytes on ERR_Length.
    /// </summary>
    private enum EDecodeResult : int
    {
        Success = 0,
        ERR_HeaderCode,
        ERR_Length,
    }

    /// <summary>Message groups (the main kind of a command).</summary>
    public static class PackageType
    {
        public const byte Battle = 10;
        public const byte Activity = 20;
    }

    /// <summary>Arathi basin requests of the Activity group, each answered under the same number.</summary>
    public static class ActivityMessageType
    {
        public const byte ArathiBasin_Open = 71;
        public const byte ArathiBasin_Request = 72;
        public const byte ArathiBasin_SignUp = 73;
        public const byte ArathiBasin_Contribute = 75;
    }

    /// <summary>Battle group requests: entering the basin makes a team, as a dungeon team is made.</summary>
    public static class BattleMessageType
    {
        public const byte ArathiBasin_Enter = 41;
    }

    public enum EPacketType : byte { E_PT_WARRIOR = 8 }

    /// <summary>Warrior group requests, each answered under the same number.</summary>
    public enum EWarrior : byte { E_HIRE = 1, E_SOCIAL_UPGRADE = 4, E_DEPLOY = 11, E_TEAM_CHANGE = 22, E_TEAM_ENCHANSE = 23 }

    /// <summary>
    /// Capacity of the command ring. One slot always stays empty so that a full ring can be told
    /// from an empty one, which means at most 1023 decoded commands can wait for Handle_Commands.
    /// </summary>
    const int MAX_COMMANDS = 1024;

    /// <summary>
    /// Every byte on the wire, in both directions, is XORed with this value.
    /// </summary>
    const byte COMMAND_XOR_BYTE = 168;
    /// <summary>
    /// Frame header: two marker bytes, a ushort total frame length that counts these six bytes,
    /// then the main kind and the sub kind.
    /// </summary>
    const byte COMMAND_HEADER_LENGTH = 6;
    const byte COMMAND_HEADER_BYTE1 = 123;
    const byte COMMAND_HEADER_BYTE2 = 125;
    /// <summary>
    /// Packs the marker bytes with the first byte in the low half, which is the value
    /// BitConverter.ToUInt16 yields for the two bytes in order on a little-endian machine.
    /// </summary>
    const ushort COMMAND_HEADER_USHORT = (ushort)COMMAND_HEADER_BYTE1 | (ushort)COMMAND_HEADER_BYTE2 << 8;

    /// <summary>
    /// Ring buffer: OnSocketRecieve writes at commandWriteIndex, Handle_Commands reads at
    /// commandReadIndex, and equal indexes mean the ring is empty.
    /// </summary>
    Command[] commands = new Command[MAX_COMMANDS];
    int commandReadIndex = 0;
    int commandWriteIndex = 0;

    public ProtocolController commandHandler = new ProtocolController();

    private AsyncSocket asyncSocket = new AsyncSocket();

    /// <summary>
    /// recPacket accumulates unmasked received bytes until whole frames can be cut out of it;
    /// tempPacket is reused to build each outgoing frame.
    /// </summary>
    private Packet recPacket = new Packet();
    private Packet tempPacket = new Packet();
    
    public List<ServerData> serverList = new List<ServerData>();

    /// <summary>
    /// Position in serverList of the server being tried; failover advances it and a restart sets it
    /// back to 0.
    /// </summary>
    private int serverIndex = 0;    // for connecting
    /// <summary>
    /// While true, Connect does nothing, so no reconnect starts before DoRedirectServer has seen
    /// the old socket close.
    /// </summary>
    private bool redirecting = false;

    ENetStatus currentStatus = ENetStatus.Disconnected;

    public ClientSocket() { }

    public static Packet sendPacket = new Packet();

    /// <summary>
    /// Setting a new value updates the waiting UI, and setting the current value does nothing.
    /// Connecting shows the connect waiting screen, Connected swaps it for the allow-login screen,
    /// and CanLogin closes that screen and starts Role.SendLogin.
    /// </summary>
    public ENetStatus status
    {
        get
        {
            return currentStatus;
        }

        set
        {
            if (currentStatus == value) return;

            switch (value)
            {
                case ENetStatus.Connecting:
                    {
                        UIWaiting ui = UIs.GetUI<UIWaiting>();
                        if (ui && ui.isVisible)
                        {
                            if (ui.kind != UIWaiting.EWaiting.Connect)
                            {
                                UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                            }
                        }
                        UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                    }
                    break;
                case ENetStatus.Connected:
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                    UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.AllowLogin);
                    break;
                case ENetStatus.CanLogin:
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.AllowLogin);
                    CoroutineMgr.StartCoroutineEx(Singleton<Role>.Inst.SendLogin());
                    break;
            }
            currentStatus = value;
        }
    }

    /// <summary>
    /// Fills the ring before any data can arrive, because Decode_Packet writes into existing
    /// Command objects; it then subscribes to the socket events.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        for (int i = 0; i < commands.Length; i++)
        {
            commands[i] = new Command();
        }

        // currentStatus already starts as Disconnected, so this assignment leaves the UI
        // untouched.
        status = ENetStatus.Disconnected;

        asyncSocket.OnConnected += OnSocketConnect;
        asyncSocket.OnDisconnected += OnSocketDisconnect;
        asyncSocket.OnReceived += OnSocketRecieve;
        asyncSocket.OnError += OnSocketError;
        asyncSocket.CommandHandler += Handle_Commands;
    }

    void OnDestroy()
    {
        status = ENetStatus.Disconnected;
        asyncSocket.Disconnect();
    }

    void Update()
    {
        asyncSocket.Update();
    }

    /// <summary>
    /// Switches to another server: marks the next login as a redirect, drops the connection and the
    /// whole server list, and leaves the reconnect to DoRedirectServer.
    /// </summary>
    public void RedirectServer(ServerData serverData)
    {
        Singleton<Role>.Inst.loginKind = ELogin.Redirect;
        Singleton<Role>.Inst.loginCheckCode = 0;

        Inst.Reset(true);

        redirecting = true;
        CoroutineMgr.StartCoroutineEx(DoRedirectServer(serverData));
    }

    /// <summary>
    /// Polls once per frame until the socket reports None, then makes serverData the only list
    /// entry and connects to it at index 0.
    /// </summary>
    public IEnumerator DoRedirectServer(ServerData serverData)
    {
        while (asyncSocket.currentStatus != ENetStatus.None)
        {
            yield return null;
        }

        redirecting = false;
        serverList.Add(serverData);
        Connect();
    }

    /// <summary>
    /// With restart true it tries serverList from the first entry; with false it advances to the
    /// next entry for failover. When no entry is left, or there is no network, it asks the user to
    /// retry from the start or return to login. An empty list only shows a message.
    /// </summary>
    public void Connect(bool restart = true)
    {
        if (redirecting) return;
        if (status == ENetStatus.Connecting) return;

        if (serverList.Count == 0)
        {
            UIs.AddCenterMessage("Server List Empty !!");
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
            return;
        }

        if (!Function.CheckInternetConnection())
        {
            UIs.OpenWaitUI<UICheckBox>(Text.Get(848), "目前偵測不到網路，請連接網路後再重試", Text.Get(896), Text.Get(769), "", new UICheckBox.CheckCallback(ReconnectCheckCallback));
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
            return;
        }

        if (restart)
        {
            serverIndex = 0;
        }
        else
        {
            if (serverIndex + 1 < serverList.Count)
            {
                ++serverIndex;
            }
            else
            {
                UIs.OpenWaitUI<UICheckBox>(Text.Get(848), Text.Get(50770), Text.Get(896), Text.Get(769), "", new UICheckBox.CheckCallback(ReconnectCheckCallback));
                UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                return;
            }
        }

        Debug.LogWarning("Connect Server [" + serverIndex + "] " + serverList[serverIndex].address + ":" + serverList[serverIndex].port + " ...");

        // Going through Disconnected first makes the change to Connecting a real transition, so
        // the setter reopens the connect waiting screen; any previous socket is also closed before
        // the new attempt.
        status = ENetStatus.Disconnected;
        asyncSocket.Disconnect();
        status = ENetStatus.Connecting;
        asyncSocket.Connect(serverList[serverIndex].address, serverList[serverIndex].port);
    }

    /// <summary>
    /// True retries the list from its first server and False returns to the login flow; any other
    /// result leaves the dialog open.
    /// </summary>
    private void ReconnectCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                Connect();
                break;
            case UICheckBox.ECheckResult.False:
                CoroutineMgr.StartCoroutineEx(Main.Login());
                break;
            default:
                return;
        }

        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// Reads the entry at serverIndex, so the list must not be empty; a null address comes back as
    /// an empty string.
    /// </summary>
    public string GetCurrentServerAddress()
    {
        if (string.IsNullOrEmpty(serverList[serverIndex].address)) return string.Empty;
        return serverList[serverIndex].address;
    }

    /// <summary>
    /// Drops the connection and any partly received or partly built frame. Passing false keeps the
    /// list, so a later Connect starts over on the same servers.
    /// </summary>
    public void Reset(bool bClearServerList = true)
    {
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);

        status = ENetStatus.Disconnected;
        asyncSocket.Disconnect();
        recPacket.Clear();
        tempPacket.Clear();
        serverIndex = 0;
        if (bClearServerList)
        {
            serverList.Clear();
        }
        redirecting = false;
    }

    /// <summary>
    /// Unmasks the new bytes in place, appends them to recPacket, and decodes as many complete
    /// frames into the ring as will fit.
    /// </summary>
    private void OnSocketRecieve(object sender, byte[] data, int size)
    {
        if (data == null || data.Length <= 0 || size <= 0) return;

        for (int i = 0; i < size; ++i)
        {
            data[i] = (byte)(data[i] ^ COMMAND_XOR_BYTE);
        }

        recPacket.Add(data, 0, size);

        while (recPacket.Length > 0)
        {
            // Stops when the ring is full, meaning the next slot would reach the read index,
            // including the wrap from the last slot to slot 0. Undecoded bytes stay in recPacket
            // for a later receive.
            if (commandWriteIndex + 1 == commandReadIndex)
            {
                break;
            }
            else if (commandReadIndex == 0 && commandWriteIndex == commands.Length - 1)
            {
                break;
            }

            switch (Decode_Packet(ref commands[commandWriteIndex], ref recPacket))
            {
                case EDecodeResult.Success:
                    ++commandWriteIndex;
                    if (commandWriteIndex > commands.GetUpperBound(0))
                    {
                        commandWriteIndex = 0;
                    }
                    break;
                // A frame that does not start with the marker drops everything buffered, since no
                // frame boundary can be found after it.
                case EDecodeResult.ERR_HeaderCode:
                    recPacket.Clear();
                    break;
                // Fewer bytes are buffered than the next frame needs, so it returns and keeps the
                // partial frame for the next receive.
                case EDecodeResult.ERR_Length:
                    return;
            }
        }

        // Shifts the leftover bytes of an incomplete frame to the start of the buffer so consumed
        // data does not pile up; otherwise everything was consumed and the buffer is reset.
        if (recPacket.ReadIndex > 0 && recPacket.Length > 0)
        {
            recPacket.MoveDataToHead();
        }
        else
        {
            recPacket.Clear();
        }
    }

    private void OnSocketConnect(object sender = null)
    {
        Debug.LogWarning("Socket Connected");
        status = ENetStatus.Connected;
    }

    private void OnSocketDisconnect(object sender)
    {
        Debug.LogWarning("Socket Disconnected");
        status = ENetStatus.Disconnected;
    }

    /// <summary>
    /// Chooses the recovery from the status before the error: a failed connect attempt moves on to
    /// the next server, while a lost established connection starts again from the first.
    /// </summary>
    private void OnSocketError(object sender, SocketError errorCode)
    {
        Debug.LogWarning("Socket Error " + errorCode);

        ENetStatus prevStatus = status;

        // Connect returns early while status is Connecting, so resetting it here first lets the
        // retry below go ahead.
        status = ENetStatus.Disconnected;
        recPacket.Clear();
        tempPacket.Clear();

        switch (prevStatus)
        {
            case ENetStatus.Connecting:
                Connect(false);
                break;
            case ENetStatus.Connected:
            case ENetStatus.CanLogin:
                Connect();
                break;
        }
    }

    /// <summary>
    /// Checks the header before consuming anything, so on failure the read position is unchanged.
    /// Example: a length field of 10 means a 4-byte body and needs 10 buffered bytes, while a field
    /// below 6 gives a negative body length and counts as a header error.
    /// </summary>
    private EDecodeResult Decode_Packet(ref Command command, ref Packet recPacket)
    {
        command.Clear();

        if (recPacket.Length < COMMAND_HEADER_LENGTH) return EDecodeResult.ERR_Length;

        ushort headCode = BitConverter.ToUInt16(recPacket.GetData(), recPacket.ReadIndex);
        if (headCode != COMMAND_HEADER_USHORT) return EDecodeResult.ERR_HeaderCode;

        int bodyLength = BitConverter.ToUInt16(recPacket.GetData(), recPacket.ReadIndex + 2) - COMMAND_HEADER_LENGTH;
        if (bodyLength < 0) return EDecodeResult.ERR_HeaderCode;
        if (recPacket.Length < bodyLength + COMMAND_HEADER_LENGTH)
        {
            return EDecodeResult.ERR_Length;
        }

        // Skips the two marker bytes and the length, which were only peeked at above.
        recPacket.Get<byte>();
        recPacket.Get<byte>();
        recPacket.Get<ushort>();
        command.mainKind = recPacket.Get<byte>();
        command.subKind = recPacket.Get<byte>();
        command.packet.Add(recPacket, bodyLength);

        return EDecodeResult.Success;
    }

    /// <summary>
    /// Dispatches queued commands in arrival order to the handler registered for their kinds, at
    /// most 100 per call, so a backlog is spread over several calls. A handler that throws is
    /// logged, and its command is still released.
    /// </summary>
    private void Handle_Commands(object sender)
    {
        for (int times = 0; commandReadIndex != commandWriteIndex && times < 100; times++)
        {
            // The 0x04/0x02 pair is neither logged nor closes a waiting screen; every other reply
            // closes the protocol waiting screen that SendPacket opened for the same kinds.
            if (commands[commandReadIndex].mainKind != 0x04 || commands[commandReadIndex].subKind != 0x02)
            {
                D.Log("Receive " + commands[commandReadIndex].mainKind + " " + commands[commandReadIndex].subKind);
                UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Protocol, commands[commandReadIndex].mainKind, commands[commandReadIndex].subKind);
            }

            if (commandHandler != null)
            {
                if (commandHandler[commands[commandReadIndex].mainKind, commands[commandReadIndex].subKind] != null)
                {
                    try
                    {
                        commandHandler[commands[commandReadIndex].mainKind, commands[commandReadIndex].subKind](commands[commandReadIndex].packet);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError("Protocol[" + commands[commandReadIndex].mainKind + "][" + commands[commandReadIndex].subKind + "] Error !! " + ex.Message + "\n" + ex.StackTrace);
                    }
                }
            }

            // Clearing releases the slot's data before the read index moves past it and the
            // decoder reuses it.
            commands[commandReadIndex].Clear();
            ++commandReadIndex;
            if (commandReadIndex > commands.GetUpperBound(0))
            {
                commandReadIndex = 0;
            }
        }
    }

    /// <summary>
    /// Entry points for requests; waitForResponse shows a waiting screen until a reply with the
    /// same main and sub kind is handled.
    /// </summary>
    public static void Send(byte mainKind, byte subKind, bool waitForResponse = true)
    {
        ClientSocket.Inst.SendPacket(mainKind, subKind, null, waitForResponse);
    }

    public static void Send(byte mainKind, byte subKind, Packet packet, bool waitForResponse = true)
    {
        ClientSocket.Inst.SendPacket(mainKind, subKind, packet, waitForResponse);
    }

    /// <summary>
    /// When disconnected it starts a connect and drops this request, and while connecting the
    /// request is dropped too; only Connected and CanLogin send.
    /// </summary>
    void SendPacket(byte mainKind, byte subKind, Packet packet, bool waitForResponse)
    {
        if (waitForResponse)
        {
            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Protocol, mainKind, subKind);
        }

        switch (status)
        {
            case ENetStatus.Disconnected:
                Connect();
                return;
            case ENetStatus.Connected:
            case ENetStatus.CanLogin:
                break;
            default:
                return;
        }

        if (mainKind != 0x04 || subKind != 0x02)
        {
            D.Log("Send " + mainKind + " - " + subKind);
        }

        // Uses the same frame layout that Decode_Packet reads, and the length counts the header,
        // so a 4-byte body is sent with a length of 10.
        int len = (packet == null) ? 0 : packet.Length;

        tempPacket.Clear();

        tempPacket.Add(COMMAND_HEADER_BYTE1);
        tempPacket.Add(COMMAND_HEADER_BYTE2);
        tempPacket.Add((ushort)(COMMAND_HEADER_LENGTH + len));
        tempPacket.Add(mainKind);
        tempPacket.Add(subKind);
        if (len > 0)
        {
            tempPacket.Add(packet, len);
        }

        // Masks the whole frame, header included, because the receiver unmasks every byte.
        tempPacket.XOR(COMMAND_XOR_BYTE, COMMAND_HEADER_LENGTH + len);

        asyncSocket.Send(tempPacket.GetData(), tempPacket.ReadIndex, tempPacket.Length);
    }
}
