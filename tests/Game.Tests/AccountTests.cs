using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// Login, role creation and the town, run as a player runs them, and the rules they rest on.
public class AccountTests
{
    // The screen refuses an empty and a short account; the server refuses a well-formed wrong password
    // (Protocol_001_001 kind 0, cause 1).
    [Fact]
    public void LoginIsRefused()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.WaitFor("[UILogin]");
            run.Do("click UILogin.Login_OnClick login/sprite_Login");
            run.WaitFor("label_Message: 帳號不可為空白");
            run.Do("type UILogin.login/input_Account abc");
            run.Do("click UILogin.Login_OnClick login/sprite_Login");
            run.WaitFor("label_Message: 帳號至少需要4個字元");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("1 1 "));

            run.Do("type UILogin.login/input_Account hero");
            run.Do("type UILogin.login/input_Password wrongpw1");
            run.Do("click UILogin.Login_OnClick login/sprite_Login");
            Assert.Equal(LoginBody(0, "hero", "wrongpw1"), run.WaitReceived(1, 1));
            run.WaitFor("label_Message: 密碼不正確，密碼需為6到20個英文字母、數字或底線");
            run.WaitFor("login/input_Account = \"hero\"");
            Assert.DoesNotContain("serverList/", run.Screen);
        }
    }

    // Ten times in a row, through the login screen: a refused login, then the right one, to the town; then the
    // server goes down and the disconnect dialog's 離開 goes back to the login screen. The refused login's
    // connection stays open and the next login replaces it: what the old socket still reports (its receive
    // ended) must leave the new connection alone.
    [Fact]
    public void ARefusedLoginThenTheRightOneTenTimesInARow()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            for (int login = 1; login <= 10; login++)
            {
                run.WaitFor("[UILogin]");
                run.Do("type UILogin.login/input_Account hero");
                run.Do("type UILogin.login/input_Password wrongpw1");
                run.Do("click UILogin.Login_OnClick login/sprite_Login");
                run.WaitFor("label_Message: 密碼不正確");
                run.Login("hero", "secret1");
                run.WaitCount("4 12", login);
                run.CloseLoginNotices();
                Assert.DoesNotContain("[UICheckBox]", run.Screen);

                run.StopServer();
                run.WaitFor("label_Button_2: 離開");
                run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
                run.StartServer();
                WaitListening(ServerPort(run));
            }
            Assert.DoesNotMatch("(?m)^(Exception|Error): (?!Start )", run.Log);
        }
    }

    [Fact]
    public void LoginChoosesAServerReachesTheTownAndReconnects()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.WaitFor("[UILogin]");
            run.Do("type UILogin.login/input_Account Hero");
            run.Do("type UILogin.login/input_Password secret1");
            run.Do("click UILogin.Login_OnClick login/sprite_Login");
            run.WaitFor("serverList/label_Choosed: 本機伺服器");
            run.Do("click UILogin.Choose_OnClick serverList/sprite_Choose");
            run.WaitFor("scrollView_Server/Grid/Item0/Label_Name: 本機伺服器");
            run.Do("click UILogin.Server_OnClick serverList/sprite_ServerBG/scrollView_Server/Grid/Item0/Sprite_BG");
            Assert.DoesNotContain("scrollView_Server/", run.Screen);
            run.Do("click UILogin.ServerListLogin_OnClick serverList/sprite_Enter");
            run.WaitFor("[UIMain]");
            run.CloseLoginNotices();
            run.WaitFor("_HUD/label_Name: Hero");
            run.WaitFor("label_Level: Lv.1");
            // SendLogin: u32 20200, u8 3, u32 check code, u8 ELogin, u8 EAccount (RMS), the account (lower-cased), the password.
            List<string> logins = run.Received.Where(r => r.StartsWith("1 1 ")).ToList();
            Assert.Equal(new[] { "1 1 " + LoginBody(0, "hero", "secret1"), "1 1 " + LoginBody(2, "hero", "secret1") }, logins);

            // The server goes down: the client sees the connection close, fails to connect again and asks.
            run.StopServer();
            run.WaitFor("label_Content: 與伺服器的連線中斷，是否重新連線？");
            run.WaitFor("label_Button_1: 重新連線");
            // It comes back; 重新連線 logs in again (ELogin.Reconnect) and enters the town again: its stage loads and
            // the client says so (4 12).
            run.StartServer();
            WaitListening(ServerPort(run));
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            for (int waited = 0; run.Received.Count(r => r.StartsWith("4 12 ")) < 2; waited += 10)
            {
                Assert.True(waited < 600, "the town was not entered again; the server received:\n" + string.Join("\n", run.Received));
                run.Do("wait 10");
            }
            Assert.Equal("1 1 " + LoginBody(3, "hero", "secret1"), run.Received.Last(r => r.StartsWith("1 1 ")));
            Assert.DoesNotContain("[UICheckBox]", run.Screen);
        }
    }

    // The server sends "traveller" on to server 1 (1 19): the client drops its connection, connects again and logs in
    // with ELogin.Redirect, to the town.
    [Fact]
    public void ARedirectedLoginReachesTheTown()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.Login("traveller", "secret1");
            run.WaitCount("4 12", 1);
            Assert.Equal("1 1 " + LoginBody(4, "traveller", "secret1"), run.Received.Last(r => r.StartsWith("1 1 ")));
            run.WaitCount("1 1", 3);
        }
    }

    static int ServerPort(GameRun run)
    {
        return int.Parse(Regex.Match(Encoding.UTF8.GetString(run.patchFiles["1/ResourcesAndroid/ServerList.txt"]), "\"port\": (\\d+)").Groups[1].Value);
    }

    static void WaitListening(int port)
    {
        for (int tries = 0; ; tries++)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                    return;
            }
            catch (SocketException)
            {
                Assert.True(tries < 200, "the game server did not start");
                Thread.Sleep(100);
            }
        }
    }

    static string LoginBody(byte loginKind, string account, string password)
    {
        Packet packet = new Packet();
        packet.Add(20200u);
        packet.Add((byte)3);
        packet.Add(loginKind == 3 ? 1u : 0u);
        packet.Add(loginKind);
        packet.Add((byte)EAccount.RMS);
        packet.Add(account);
        packet.Add(password);
        return Convert.ToHexString(packet.GetData(), packet.ReadIndex, packet.Length);
    }

    [Fact]
    public void GuestCreatesARoleWithARandomNameButNotAnIllegalOne()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.WaitFor("[UILogin]");
            run.Do("click UILogin.Quick_OnClick login/sprite_Quick");
            run.WaitFor("serverList/");
            run.Do("click UILogin.ServerListLogin_OnClick serverList/sprite_Enter");
            run.WaitFor("[UICreateRole]");
            // The guest's server list answer gave it an account, which its login sends.
            Assert.Contains(LoginBody(2, "guest0001", "guest0001pw"), run.WaitReceived(1, 1));
            // Back goes to the login screen, and the guest comes back.
            run.Do("click UICreateRole.Back_OnClick sprite_Back");
            run.WaitFor("[UILogin]");
            run.Do("click UILogin.Quick_OnClick login/sprite_Quick");
            run.WaitFor("serverList/");
            run.Do("click UILogin.ServerListLogin_OnClick serverList/sprite_Enter");
            run.WaitFor("[UICreateRole]");
            // The look: a random hair, then style and colour 0 again, confirmed; the weapons' list.
            run.Do("click UICreateRole.Customize_OnClick Basic/sprite_Custmize");
            run.Do("click UICreateRole.RandomHair_OnClick Customize/sprite_RandomHair");
            run.Do("click UICreateRole.Hair_OnClick Customize/Hair0");
            run.Do("click UICreateRole.Color_OnClick Customize/Color0");
            run.Do("click UICreateRole.Submit_OnClick Customize/sprite_Submit");
            run.Do("click UICreateRole.Weapon_OnClick Basic/sprite_Weapon");
            run.Do("click UICreateRole.Knife_OnClick Basic/Weapon/sprite_Knife");

            run.Do("type UICreateRole.Basic/input_Name GM小明");
            run.Do("click UICreateRole.Create_OnClick Basic/Sprite_Create");
            run.WaitFor("label_Message: 名稱含有不允許使用的文字");
            Assert.DoesNotContain(run.Received, r => r.StartsWith("2 4 "));

            run.Do("click UICreateRole.Taoism_OnClick Basic/sprite_Taoism");
            run.Do("click UICreateRole.RandomName_OnClick Basic/Sprite_Random");
            string name = Regex.Match(run.Screen, "Basic/input_Name = \"(.+)\"").Groups[1].Value;
            Assert.NotEqual("GM小明", name);
            run.Do("click UICreateRole.Create_OnClick Basic/Sprite_Create");
            Packet packet = new Packet();
            packet.Add(name);
            string nameHex = Convert.ToHexString(packet.GetData(), packet.ReadIndex, packet.Length);
            Assert.Equal(nameHex, run.WaitReceived(2, 4));
            // 2 2: career (ECareer.Taoism), gender, hair style, hair colour, tutorial, weapon, the name.
            Assert.Equal(((byte)ECareer.Taoism).ToString("X2") + "0100000001" + nameHex, run.WaitReceived(2, 2));
            run.WaitFor("[UIMain]");
            run.WaitFor("label_Level: Lv.1");
            // A new role that skipped the tutorial is shown the login reward, then the notices.
            run.WaitFor("[UILoginAward]");
            run.Do("click UILoginAward.Close_OnClick sprite_Close");
            run.WaitFor("label_Title: 歡迎來到江湖");
        }
    }

    // The server's side of the town run, before the reply files: a position (the role walking) is answered with
    // level 2 (3 0, field 4) and an offer of stage 1's two zones (4 9).
    const string TownReplies = @"
on 4 2
    send 3 0 u16 4 u16 2
    send 4 9 u16 1 u16 2
";

    static int[] Position(string hex)
    {
        byte[] body = Convert.FromHexString(hex);
        return new[] { BitConverter.ToInt32(body, 0), BitConverter.ToInt32(body, 4), BitConverter.ToInt32(body, 8) };
    }

    // Where the role's walk ended: the last position that it sent (4 2, one every 0.2 seconds while he walks), once
    // a second (30 frames) passes with no other.
    internal static int[] WalkEnd(GameRun run)
    {
        string last = run.WaitReceived(4, 2);
        for (int waited = 0; ; waited += 30)
        {
            run.Do("wait 30");
            string now = run.Received.Last(r => r.StartsWith("4 2 ")).Substring(4);
            if (now == last)
                return Position(now);
            Assert.True(waited < 600, "still walking: " + string.Join(" ", Position(now)));
            last = now;
        }
    }

    [Fact]
    public void TownWalkLevelUpNewFunctionAndZoneChange()
    {
        using (GameRun run = GameRun.InTown(entries: TownReplies))
        {
            run.WaitFor("_HUD/label_Name: Hero");
            run.WaitFor("label_Level: Lv.1");
            Assert.DoesNotContain("NPC導引", run.Screen);
            run.Do("click UIMain.BuyEnergy_OnClick sprite_BuyEnergy");
            run.WaitFor("label_Message: 體力已達上限");

            // A tap on the ground left of the role (at 640 341, the camera behind him) walks him there; the joystick
            // sends where he is (4 2: i32 x, y, z in hundredths).
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 300 250");
            int[] tapped = WalkEnd(run);
            Assert.True(tapped[0] < -200 && tapped[2] > 0, string.Join(" ", tapped));
            // A finger on the joystick pushed up walks him on, away from the camera.
            run.Do("drag UIJoystick.widget_Joystick 0 100");
            int[] dragged = WalkEnd(run);
            Assert.True(Math.Abs(dragged[0] - tapped[0]) < 10 && dragged[2] > tapped[2] + 50, string.Join(" ", dragged));
            run.WaitFor("Label_CurLv: 2");
            run.WaitFor("label_Level: Lv.2");
            run.WaitFor("Label_CurrentLevelOpen[0]: NPC導引");
            run.WaitFor("label_Title: 目前位於第0線");

            // Closed, the level-up gives way to the function it opened, which then takes its place on UIMain.
            run.Do("wait 20");
            run.Do("click UILevelUp.Close_OnClick Group/BG");
            run.WaitFor("Function/label_Name: NPC導引");
            run.WaitFor("Top/Grid/Item0/Label_Name: NPC導引");

            run.Do("click UIPortal.Town_OnClick scrollView/Grid/Item1/Sprite_BG");
            Assert.Equal("01000200", run.WaitReceived(4, 1));
            run.WaitFor("label_Title: 目前位於第2線");
            run.WaitCount("4 12", 2);

            run.Do("click UIPortal.Close_OnClick sprite_Close");
            run.Do("click UIMain.Function_OnClick Top/Grid/Item0/Sprite_BG");
            run.WaitFor("label_Kind: NPC導引");
        }
    }

    // The accounts that logged in on the phone are kept (Setting.accounts), the last one filled in at the next start;
    // the login's list (popupList_Account) offers them all, and picking one fills in its account and password.
    [Fact]
    public void ASavedAccountIsPickedFromTheLoginList()
    {
        string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.IO.Path.GetRandomFileName());
        using (GameRun.InTown(data: data))
        {
        }
        using (GameRun run = new GameRun(data: data))
        {
            run.WaitFor("login/popupList_Account = \"hero\" (items: hero)");
            run.Login("smith", "secret1");
            run.WaitFor("[UIMain]");
        }
        using (GameRun run = new GameRun(data: data))
        {
            run.WaitFor("login/popupList_Account = \"smith\" (items: hero, smith)");
            run.WaitFor("login/input_Account = \"smith\"");
            run.Do("type UILogin.login/popupList_Account hero");
            run.WaitFor("login/input_Account = \"hero\"");
            run.WaitFor("login/input_Password = \"secret1\"");
            run.Do("click UILogin.Login_OnClick login/sprite_Login");
            Assert.Equal(LoginBody(0, "hero", "secret1"), run.WaitReceived(1, 1));
        }
        System.IO.Directory.Delete(data, true);
    }

    // TextChecker.Check, as login checks a password (6 to 20 word characters) and role creation a name (4 to 14
    // wide, a Chinese character counting two; Chinese, letters, digits, underscore).
    [Theory]
    [InlineData("^\\w*$", "secret1", true)]
    [InlineData("^\\w*$", "short", false)]
    [InlineData("^\\w*$", "sec ret1", false)]
    [InlineData("^\\w*$", "123456789012345678901", false)]
    [InlineData(TextChecker.Name, "王建", true)]
    [InlineData(TextChecker.Name, "王", false)]
    [InlineData(TextChecker.Name, "abc", false)]
    [InlineData(TextChecker.Name, "司馬承恩欣怡子", true)]
    [InlineData(TextChecker.Name, "司馬承恩欣怡子軒", false)]
    [InlineData(TextChecker.Name, "he ro", false)]
    public void TextChecks(string pattern, string text, bool accepted)
    {
        int min = pattern == TextChecker.Name ? 4 : 6, max = pattern == TextChecker.Name ? 14 : 20;
        Assert.Equal(accepted, TextChecker.Check(text, pattern, min, max));
    }

    // The illegal-name table (IllegalNameData_C) refuses a name holding any of its words; chat masks each dirty
    // word (DirtywordData_C) with as many stars as it has characters, four at most.
    [Fact]
    public void IllegalNamesAndDirtyWords()
    {
        List<string> illegal = Text.illegalNames, dirty = Text.dirtyWords;
        try
        {
            Text.illegalNames = new List<string> { "GM", "管理員" };
            Text.dirtyWords = new List<string> { "笨蛋", "x", "壞壞壞壞壞" };

            Assert.False("小GM明".IsIllegalName());
            Assert.False("管理員一號".IsIllegalName());
            Assert.True("gm小明".IsIllegalName());
            Assert.Equal("你這***, ****", "你這笨蛋x, 壞壞壞壞壞".ParseDirtyWord());
        }
        finally
        {
            Text.illegalNames = illegal;
            Text.dirtyWords = dirty;
        }
    }

    [Fact]
    public void EveryHandlerIsRegisteredUnderItsOwnNumber()
    {
        ProtocolController controller = new ProtocolController();
        List<string> wrong = new List<string>();
        int registered = 0;
        for (int main = 0; main < 256; main++)
        {
            for (int sub = 0; sub < 256; sub++)
            {
                ProtocolController.ProtocolHandler handler = controller[main, sub];
                if (handler == null)
                    continue;
                registered++;
                string expected = string.Format("Protocol_{0:000}_{1:000}", main, sub);
                if (handler.Method.Name != expected || handler.Target != controller)
                    wrong.Add(expected + " -> " + handler.Method.Name);
            }
        }
        IEnumerable<MethodInfo> methods = typeof(ProtocolController).GetMethods()
            .Where(m => Regex.IsMatch(m.Name, "^Protocol_\\d{3}_\\d{3}$") && m.GetParameters().Length == 1);
        foreach (MethodInfo method in methods)
        {
            int main = int.Parse(method.Name.Substring(9, 3)), sub = int.Parse(method.Name.Substring(13, 3));
            if (main > 255 || sub > 255 || controller[main, sub] == null)
                wrong.Add(method.Name + " is not registered");
        }
        Assert.Empty(wrong);
        Assert.NotEqual(0, registered);
    }
}

// The command framing both ends share: header bytes 123 125, a UInt16 length counting the 6-byte header, main, sub,
// body, every byte XOR 168. The client's reader (src/ClientSocket.cs) and the server stand-in's Frame.
public class AccountFramingTests : IDisposable
{
    readonly ClientSocket socket = new GameObject("ClientSocket").AddComponent<ClientSocket>();

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(socket.gameObject);
    }

    /// <summary>Hands wire bytes to the client's reader as the socket does; gives back the commands it decoded.</summary>
    List<Command> Receive(byte[] wire)
    {
        typeof(ClientSocket).GetMethod("OnSocketRecieve", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(socket, new object[] { null, (byte[])wire.Clone(), wire.Length });
        Command[] commands = (Command[])typeof(ClientSocket).GetField("commands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(socket);
        int written = (int)typeof(ClientSocket).GetField("commandWriteIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(socket);
        return commands.Take(written).ToList();
    }

    static byte[] Body(Command command)
    {
        return command.packet.Length == 0 ? new byte[0] : command.packet.GetBytes(command.packet.Length, false);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(9)]
    public void ASplitCommandIsReadWhenItsLastPartComes(int split)
    {
        byte[] body = { 1, 0xE9, 0x03, 0, 0, 0xA8 };
        byte[] wire = GameServer.Frame.Encode(4, 3, body);
        Assert.Equal(new byte[] { 123 ^ 168, 125 ^ 168, 12 ^ 168, 0 ^ 168, 4 ^ 168, 3 ^ 168 }, wire.Take(6).ToArray());

        Assert.Empty(Receive(wire.Take(split).ToArray()));
        List<Command> commands = Receive(wire.Skip(split).ToArray());

        Assert.Single(commands);
        Assert.Equal(4, commands[0].mainKind);
        Assert.Equal(3, commands[0].subKind);
        Assert.Equal(body, Body(commands[0]));
        // The server stand-in reads the same bytes the same way, and waits for the rest of a split one.
        byte main, sub;
        byte[] read;
        Assert.Equal(0, GameServer.Frame.Decode(wire, 0, split, out main, out sub, out read));
        Assert.Equal(wire.Length, GameServer.Frame.Decode(wire, 0, wire.Length, out main, out sub, out read));
        Assert.Equal(body, read);
    }

    [Fact]
    public void TwoCommandsInOneReadAreBothRead()
    {
        byte[] wire = GameServer.Frame.Encode(1, 0, null).Concat(GameServer.Frame.Encode(1, 10, new byte[] { 5 })).ToArray();

        List<Command> commands = Receive(wire);

        Assert.Equal(new[] { "1 0 ", "1 10 05" }, commands.Select(c => c.mainKind + " " + c.subKind + " " + Convert.ToHexString(Body(c))));
    }

    [Fact]
    public void ABadHeaderDropsWhatIsBufferedAndTheNextCommandIsRead()
    {
        byte[] good = GameServer.Frame.Encode(1, 10, new byte[] { 5 });
        byte[] bad = (byte[])good.Clone();
        bad[1] ^= 0xFF;

        Assert.Empty(Receive(bad.Concat(good).ToArray()));
        Assert.Single(Receive(good));
        byte main, sub;
        byte[] body;
        Assert.Equal(-1, GameServer.Frame.Decode(bad, 0, bad.Length, out main, out sub, out body));
        // A length below the header's own is refused too.
        byte[] shortLength = (byte[])good.Clone();
        shortLength[2] = 5 ^ 168;
        Assert.Equal(-1, GameServer.Frame.Decode(shortLength, 0, shortLength.Length, out main, out sub, out body));
    }
}

// Talking to an NPC by walking to him. UIPortal's NPC guide lists the town's service NPCs (the appraiser of
// 12-triggers.txt, 12 units from where the role appears); picking one closes the guide and walks the role there, and
// the talk comes when the role's trigger (RoleEventListener: three times the role's radius 0.8) touches him: then his
// screen opens. Account smith (level 20) has the guide.
public class AccountNpcTalkTests
{
    [Fact]
    public void WalkingToAnNpcFromTheGuideTalksToHimOnArrival()
    {
        using (GameRun run = GameRun.InTown(account: "smith"))
        {
            run.WaitFor("Top/Grid/Item0/Label_Name: NPC導引");

            run.Do("click UIMain.Function_OnClick Top/Grid/Item0/Sprite_BG");
            run.WaitFor("scrollView/Grid/Item0/Label_Name: 鑑定師");
            run.Do("click UIPortal.Town_OnClick scrollView/Grid/Item0/Sprite_BG");
            Assert.DoesNotContain("[UIPortal]", run.Screen);
            Assert.DoesNotContain("[UIAppraiser]", run.Screen);

            // He opens his screen once the role, walking toward him (x -12), has him in reach (0.8 x 3 + his 0.5), short
            // of him; the role's last position (4 2: i32 x in hundredths) is where it stopped.
            run.WaitFor("[UIAppraiser]");
            Assert.InRange(AccountTests.WalkEnd(run)[0], -1000, -915);
        }
    }

    // Two taps on the ground take the role some 7 units left: the appraiser (at x -12) is on the screen, out of reach.
    static void WalkTowardTheAppraiser(GameRun run)
    {
        run.WaitFor("_HUD/label_Name: Hero");
        run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 100 240");
        run.Do("wait 60");
        run.Do("click UIJoystick.Joystick_OnClick widget_Joystick 400 240");
        run.Do("wait 60");
        run.WaitFor("_HUD/label_Name: 鑑定師 @ ");
    }

    // A tap on an NPC, at the point that the screen shows beside his name, walks the role to him.
    [Fact]
    public void ATapOnAnNpcWalksTheRoleToHim()
    {
        using (GameRun run = GameRun.InTown())
        {
            WalkTowardTheAppraiser(run);
            string at = Regex.Match(run.Screen, @"鑑定師 @ (\d+ \d+)").Groups[1].Value;
            Assert.DoesNotContain("[UIAppraiser]", run.Screen);
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick " + at);
            run.WaitFor("[UIAppraiser]");
        }
    }

    // A role that walks up to an NPC without making for him is offered a talk (UIJoystick's talk button): a tap on
    // the ground just short of the appraiser, then the talk opens his screen.
    [Fact]
    public void AnNpcWalkedUpToIsTalkedToByTheTalkButton()
    {
        using (GameRun run = GameRun.InTown())
        {
            WalkTowardTheAppraiser(run);
            Match at = Regex.Match(run.Screen, @"鑑定師 @ (\d+) (\d+)");
            run.Do("click UIJoystick.Joystick_OnClick widget_Joystick " + (int.Parse(at.Groups[1].Value) + 60) + " " + at.Groups[2].Value);
            run.Do("wait 60");
            Assert.DoesNotContain("[UIAppraiser]", run.Screen);
            run.Do("click UIJoystick.Talk_OnClick sprite_Talk");
            run.WaitFor("[UIAppraiser]");
        }
    }
}
