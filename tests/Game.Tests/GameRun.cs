// Runs the program as the start command joins it: a patch host serving src/PatchTree, the game server stand-in
// with the reply files, and the Player, driven one command at a time as a user drives it. Each run has its own
// ports and data folder, so runs go side by side. The server list that the patch host serves names this run's
// game server; any other file of the tree can be replaced for a run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public sealed class GameRun : IDisposable
{
    public static readonly string Root = FindRoot();
    static readonly string Bin = AppContext.BaseDirectory;

    readonly HttpListener patchHost;
    readonly Process player;
    Process server;
    readonly string replies;
    readonly int serverPort;
    public readonly string data;
    readonly bool keepData;
    readonly List<string> received = new List<string>();
    // Where WaitReceived looks from: the count received at the first tap after the last WaitReceived; and the count
    // at the last tap.
    int tappedAt, lastTapAt;
    bool waited = true;
    // A connection of the run's own to the game server, on which Received sends its marks (255 255 u32 mark, a
    // command that the game never sends): the server prints what it receives in order, so once a mark's line is
    // read, so is every command that the server received before it (the lines come in on another thread).
    TcpClient marker;
    int marks, marked;
    readonly StringBuilder log = new StringBuilder();
    // Files of the patch tree that this run's patch host serves in place of the tree's own (null: not found).
    public readonly ConcurrentDictionary<string, byte[]> patchFiles = new ConcurrentDictionary<string, byte[]>();
    public string Screen { get; private set; } = string.Empty;

    /// <summary>A new player's run, or one that goes on with the data folder of an earlier run (kept, then). With entries or
    /// change, the server answers from a copy of the reply files in the data folder: each file's text changed by change (its
    /// name, its text), and the entries before them all.</summary>
    public GameRun(string replies = null, bool patchHostUp = true, Action<GameRun> beforeStart = null, string data = null,
        string entries = null, Func<string, string, string> change = null)
    {
        int serverPort = FreePort(), patchPort = FreePort();
        keepData = data != null;
        this.data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(this.data);
        patchFiles["1/ResourcesAndroid/ServerList.txt"] = Encoding.UTF8.GetBytes(
            File.ReadAllText(Path.Combine(Root, "src/PatchTree/1/ResourcesAndroid/ServerList.txt")).Replace("9100", serverPort.ToString()));
        if (beforeStart != null)
            beforeStart(this);
        if (patchHostUp)
        {
            patchHost = new HttpListener();
            patchHost.Prefixes.Add("http://127.0.0.1:" + patchPort + "/");
            patchHost.Start();
            new Thread(ServePatches) { IsBackground = true }.Start();
        }
        this.replies = replies ?? Path.Combine(Root, "stubs/GameServer/replies");
        if (entries != null || change != null)
        {
            string copy = Path.Combine(this.data, "replies");
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(this.replies, "*.txt"))
            {
                string text = File.ReadAllText(file).Replace("\r", "");
                File.WriteAllText(Path.Combine(copy, Path.GetFileName(file)), change != null ? change(Path.GetFileName(file), text) : text);
            }
            if (entries != null)
                File.WriteAllText(Path.Combine(copy, "00-test.txt"), entries);
            this.replies = copy;
        }
        this.serverPort = serverPort;
        StartServer();
        player = Start("Player.dll", "--patch http://127.0.0.1:" + patchPort + "/ --data " + Quote(this.data) + " --resources " + Quote(Path.Combine(Root, "src/Assets/Resources")));
        player.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
        player.BeginErrorReadLine();
    }

    /// <summary>A run started to the town with an account that has a role (password secret1); with data, on the data
    /// folder of an earlier run, whose contract was accepted once it saved its preferences.</summary>
    public static GameRun InTown(string replies = null, string entries = null, Func<string, string, string> change = null,
        string account = "hero", string data = null)
    {
        GameRun run = new GameRun(replies, entries: entries, change: change, data: data);
        if (data == null || !File.Exists(Path.Combine(data, "PlayerPrefs.txt")))
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
        }
        run.Login(account, "secret1");
        run.WaitFor("[UIMain]");
        run.CloseLoginNotices();
        return run;
    }

    /// <summary>A role past the tutorial enters the town to the daily login reward, then the notices, which hold the
    /// town's other pop-ups until they are closed: closed as a player closes them, when they come.</summary>
    public void CloseLoginNotices()
    {
        for (int waited = 0; waited < 100 && !Screen.Contains("[UILoginAward]"); waited += 10)
            Do("wait 10");
        if (!Screen.Contains("[UILoginAward]"))
            return;
        Do("click UILoginAward.Close_OnClick sprite_Close");
        WaitFor("[UIAnnouncement]");
        Do("click UIAnnouncement.Close_OnClick gameObject_Close");
    }

    public void Login(string account, string password)
    {
        WaitFor("[UILogin]");
        Do("type UILogin.login/input_Account " + account);
        Do("type UILogin.login/input_Password " + password);
        Do("click UILogin.Login_OnClick login/sprite_Login");
        WaitFor("serverList/");
        Do("click UILogin.ServerListLogin_OnClick serverList/sprite_Enter");
    }

    /// <summary>The index of the town's function menu item of that kind: the menu follows FunctionUIData_C's rows of group 1.</summary>
    public static int MenuIndex(EUIFunction kind)
    {
        string[] rows = File.ReadAllLines(Path.Combine(Root, "src/Tools/tables/FunctionUIData_C.txt"));
        List<string> group1 = rows.Where(r => !r.StartsWith("#") && r.Split('\t').Length > 2 && r.Split('\t')[2] == "1").Select(r => r.Split('\t')[1]).ToList();
        return group1.IndexOf(kind.ToString());
    }

    /// <summary>The command that taps the town's function menu item of that kind.</summary>
    public static string Menu(EUIFunction kind)
    {
        return "click UIMain.Function_OnClick Function/scrollView_Function/Grid/Item" + MenuIndex(kind) + "/Sprite_BG";
    }

    /// <summary>Taps the town's function menu item that shows the name.</summary>
    public void Menu(string name)
    {
        WaitFor("Label_Name: " + name + "\n");
        Match item = Regex.Match(Screen, @"(Function/scrollView_Function/Grid/Item\d+)/Label_Name: " + name + "\n");
        Do("click UIMain.Function_OnClick " + item.Groups[1].Value + "/Sprite_BG");
    }

    /// <summary>How many commands of that main and sub ("MAIN SUB") the server received.</summary>
    public int Count(string command)
    {
        return Received.Count(r => r.StartsWith(command + " ") || r == command);
    }

    /// <summary>Runs a command, then prints the screen; gives back what the Player printed. A refusal or error of the
    /// Player (a line starting with "!") fails the test.</summary>
    public string Do(string command)
    {
        if (Regex.IsMatch(command, "^(click|type|drag) "))
        {
            lastTapAt = Received.Count;
            if (waited)
                tappedAt = lastTapAt;
            waited = false;
        }
        player.StandardInput.WriteLine(command);
        player.StandardInput.WriteLine("screen");
        player.StandardInput.Flush();
        StringBuilder output = new StringBuilder();
        string line;
        while ((line = player.StandardOutput.ReadLine()) != null && line != "-- end")
            output.AppendLine(line);
        if (line == null)
            throw new Xunit.Sdk.XunitException("the Player ended\n" + output + "\nlog:\n" + Log);
        string text = output.ToString();
        int screenAt = text.LastIndexOf("-- screen");
        Screen = screenAt >= 0 ? text.Substring(screenAt) : string.Empty;
        // A refused tap, or what a tap's handler threw.
        Match refused = Regex.Match(text, "^! .*$", RegexOptions.Multiline);
        if (refused.Success)
            throw new Xunit.Sdk.XunitException(command + "\n" + refused.Value + "\n" + Screen + "\nlog:\n" + Log);
        return text;
    }

    /// <summary>Lets frames pass until the screen shows the text; fails after the given number of frames.</summary>
    public string WaitFor(string text, int frames = 900)
    {
        for (int waited = 0; !Screen.Contains(text); waited += 10)
        {
            if (waited >= frames)
                throw new Xunit.Sdk.XunitException("no \"" + text + "\" on the screen after " + frames + " frames:\n" + Screen + "\nlog:\n" + Log);
            Do("wait 10");
        }
        return Screen;
    }

    /// <summary>The commands that the server received so far: "MAIN SUB HEX" each.</summary>
    public List<string> Received
    {
        get
        {
            Mark();
            lock (received) return received.ToList();
        }
    }

    // Sends a mark to the server and waits until its line is read (not when the server is down).
    void Mark()
    {
        int mark = ++marks;
        try
        {
            if (server.HasExited)
                return;
            if (marker == null)
            {
                marker = new TcpClient();
                marker.Connect(IPAddress.Loopback, serverPort);
            }
            byte[] wire = GameServer.Frame.Encode(255, 255, BitConverter.GetBytes(mark));
            marker.GetStream().Write(wire, 0, wire.Length);
        }
        catch (Exception e) when (e is SocketException || e is IOException || e is InvalidOperationException)
        {
            marker = null;
            return;
        }
        lock (received)
            while (marked < mark && Monitor.Wait(received, 5000))
            {
            }
    }

    // How many frames a wait for a command lets the last tap bring its own before it takes an earlier tap's.
    const int LastTapFrames = 20;

    /// <summary>Lets frames pass until the server has received a command of that main and sub since the first tap after
    /// the last such wait (what the taps since then sent, not an earlier one); gives back the last one's body's hex. One
    /// that came before the last tap is taken only once the last tap has had the time to bring its own.</summary>
    public string WaitReceived(int main, int sub, int frames = 300)
    {
        string prefix = main + " " + sub + " ";
        for (int waited = 0; ; waited += 10)
        {
            List<string> now = Received;
            int at = now.FindLastIndex(r => r.StartsWith(prefix));
            if (at >= lastTapAt || (at >= tappedAt && waited >= LastTapFrames))
            {
                this.waited = true;
                return now[at].Substring(prefix.Length);
            }
            if (waited >= frames)
                throw new Xunit.Sdk.XunitException("the server received no " + main + " " + sub + "; it received:\n" + string.Join("\n", Received) + "\nlog:\n" + Log);
            Do("wait 10");
        }
    }

    /// <summary>Lets frames pass until the server has received that command ("MAIN SUB HEX").</summary>
    public void WaitReceived(string command)
    {
        for (int waited = 0; !Received.Contains(command); waited += 10)
        {
            if (waited >= 300)
                throw new Xunit.Sdk.XunitException("the server received no " + command + "; it received:\n" + string.Join("\n", Received));
            Do("wait 10");
        }
    }

    /// <summary>Lets frames pass until the server has received the command ("MAIN SUB") that many times.</summary>
    public void WaitCount(string command, int count)
    {
        for (int waited = 0; Count(command) < count; waited += 10)
        {
            Assert.True(waited < 300, "the server received " + command + " " + Count(command) + " times");
            Do("wait 10");
        }
        Assert.Equal(count, Count(command));
    }

    /// <summary>Starts the game server stand-in on this run's port; what it receives goes on into Received.</summary>
    public void StartServer()
    {
        server = Start("GameServer.dll", serverPort + " " + Quote(replies));
        marker = null;
        server.OutputDataReceived += (s, e) =>
        {
            if (e.Data == null)
                return;
            lock (received)
            {
                if (e.Data.StartsWith("recv 255 255 "))
                {
                    marked = Math.Max(marked, BitConverter.ToInt32(Convert.FromHexString(e.Data.Substring(13)), 0));
                    Monitor.PulseAll(received);
                }
                else
                    received.Add(e.Data.StartsWith("recv ") ? e.Data.Substring(5) : e.Data);
            }
        };
        server.ErrorDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
    }

    /// <summary>Ends the game server stand-in, as when the server goes down.</summary>
    public void StopServer()
    {
        server.Kill(true);
        server.WaitForExit();
        marker?.Dispose();
        marker = null;
    }

    /// <summary>The engine's log (the Player's error output).</summary>
    public string Log
    {
        get { lock (log) return log.ToString(); }
    }

    public void Dispose()
    {
        try
        {
            player.StandardInput.WriteLine("quit");
            player.StandardInput.Flush();
            if (!player.WaitForExit(5000))
                player.Kill(true);
        }
        catch (Exception)
        {
        }
        try { server.Kill(true); } catch (Exception) { }
        marker?.Dispose();
        patchHost?.Close();
        if (!keepData)
            try { Directory.Delete(data, true); } catch (Exception) { }
    }

    void ServePatches()
    {
        while (patchHost.IsListening)
        {
            HttpListenerContext context;
            try { context = patchHost.GetContext(); }
            catch (Exception) { return; }
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
            byte[] body;
            if (!patchFiles.TryGetValue(path, out body))
            {
                string file = Path.GetFullPath(Path.Combine(Root, "src/PatchTree", path));
                body = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            if (body == null)
                context.Response.StatusCode = 404;
            else
            {
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }
    }

    static Process Start(string program, string arguments)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Quote(Path.Combine(Bin, program)) + " " + arguments)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8,
        };
        return Process.Start(info);
    }

    static string Quote(string text)
    {
        return "\"" + text + "\"";
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The tree that this file was built from.
    static string FindRoot([CallerFilePath] string source = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));
    }
}
