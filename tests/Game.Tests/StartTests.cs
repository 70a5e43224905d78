/*
 * Drives the whole game through GameRun, starting it, waiting for texts on the screen and sending
 * click and type commands. Many tests replace entries in patchFiles, the files served to start-up,
 * before or during a run. This makes start-up open its retry, error, version and reload dialogs.
 */
using System.IO;
using System.Text;
using Xunit;

// Start-up and the contract, and the mistakes that start-up checks.
public class StartTests
{
    static byte[] Text(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    [Fact]
    public void StartUpShowsTheContractOnceThenTheLogin()
    {
        // A fresh random folder under the temp path, which both runs below share.
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        using (GameRun run = new GameRun(data: data))
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.WaitFor("[UILogin]");
            Assert.DoesNotContain("[UIContract]", run.Screen);
            // Start-up loads every screen, and the texts that they ask for then (the stronghold's hand-in, 38973) have
            // their rows.
            Assert.DoesNotContain("] is empty.", run.Log);
        }
        // The second run reuses the same data folder and goes straight to the login, so the
        // contract's acceptance was kept there.
        using (GameRun again = new GameRun(data: data))
        {
            again.WaitFor("[UILogin]");
            Assert.DoesNotContain("[UIContract]", again.Screen);
        }
        Directory.Delete(data, true);
    }

    [Fact]
    public void LoginReachesTheTown()
    {
        using (GameRun run = GameRun.InTown())
        {
            // The money label shows a thousands separator, so 1000 is displayed as "1,000".
            run.WaitFor("label_Money: 1,000");
        }
    }

    [Fact]
    public void PatchHostDownOpensTheRetryDialog()
    {
        using (GameRun run = new GameRun(patchHostUp: false))
        {
            // With the patch host down, start-up stops at the connection failure text.
            run.WaitFor("FTP連接失敗");
        }
        // A data pack that comes cut short ends its download with an error: start-up opens the error dialog.
        byte[] pack = File.ReadAllBytes(Path.Combine(GameRun.Root, "src/PatchTree/1/PatchData/Android/DATA.zfp"));
        // pack[..(pack.Length / 2)] is the first half of the real data pack's bytes, set before
        // the game starts.
        using (GameRun run = new GameRun(beforeStart: r => r.patchFiles["1/PatchData/Android/DATA.zfp"] = pack[..(pack.Length / 2)]))
        {
            run.WaitFor("大俠~您的資源載入發生錯誤，請重新啟動遊戲！");
        }
        // A version list that is not JSON counts as a failed check: start-up opens the retry dialog.
        using (GameRun run = new GameRun(beforeStart: r => r.patchFiles["ResourcePath_ANDROID.txt"] = Text("[{\"ExeVer\": \"1.10.2\",")))
        {
            run.WaitFor("FTP連接失敗，請確認網路狀況後，重新啟動遊戲！");
        }
    }

    [Fact]
    public void AVersionThatTheFileDoesNotListOpensTheDownloadDialog()
    {
        using (GameRun run = new GameRun(beforeStart: r => r.patchFiles["ResourcePath_ANDROID.txt"] = Text("[{\"ExeVer\": \"0.0.1\", \"DataVer\": \"1\"}]")))
        {
            run.WaitFor("遊戲版本不符");
            // The version check comes before the contract, so the contract screen never shows.
            Assert.DoesNotContain("[UIContract]", run.Screen);
        }
    }

    [Fact]
    public void NewDataAfterStartUpOpensTheReloadDialog()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitFor("[UIContract]");
            // This swaps the served list for the real one with DataVer "1" changed to "2". It only
            // matches with that exact spacing; otherwise the list is served unchanged.
            run.patchFiles["ResourcePath_ANDROID.txt"] = Text(File.ReadAllText(Path.Combine(GameRun.Root, "src/PatchTree/ResourcePath_ANDROID.txt")).Replace("\"DataVer\": \"1\"", "\"DataVer\": \"2\""));
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.WaitFor("[UILogin]");
            run.Do("type UILogin.login/input_Account hero");
            run.Do("type UILogin.login/input_Password secret1");
            run.Do("click UILogin.Login_OnClick login/sprite_Login");
            // The new data version is only noticed at login, after start-up has finished.
            run.WaitFor("遊戲資源更新");
        }
    }

    [Fact]
    public void AFailedDownloadOpensTheErrorDialog()
    {
        // With this file's entry set to null its download fails, and start-up opens the error
        // dialog.
        using (GameRun run = new GameRun(beforeStart: r => r.patchFiles["1/ResourcesAndroid/UI.unity3d"] = null))
        {
            run.WaitFor("資源載入發生錯誤");
        }
    }
}
