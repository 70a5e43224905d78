using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

// The settings, the assistant, the notifications and Facebook, run as a player runs them, and
// the rules they rest on (the debug screens are opened by nothing in src). The replies are stubs/GameServer/replies/45-device.txt; "binder" is a role whose server is
// published and has opened its beta (UISetting's gift card and binding buttons). Hero's town has the master (50101, 師父); hero has the friends
// LinYi (Lv.12, power 3,400) and MeiLing (25-people.txt).
public class DeviceTests
{
    const string Master = "50101(Npc)_HUD/label_Name: 師父";

    /// <summary>A new player's run, or one on the data folder of an earlier run, logged in to the town.</summary>
    static GameRun Town(string account, string data = null)
    {
        return GameRun.InTown(account: account, data: data);
    }

    /// <summary>Packet.cs's form of a string: UInt16 count of UTF-16 units, then UTF-16LE, as hex.</summary>
    internal static string Str(string text)
    {
        return BitConverter.ToString(BitConverter.GetBytes((ushort)text.Length)).Replace("-", "")
            + Convert.ToHexString(Encoding.Unicode.GetBytes(text));
    }

    /// <summary>UISetting's 帳號綁定 with a new account and the password newpass1, typed again in the second box.</summary>
    static void Bind(GameRun run, string account)
    {
        run.Do("click UISetting.AccountBinding_OnClick sprite_AccountBind");
        run.WaitFor("sprite_BG/label_Title: 帳號綁定");
        run.Do("type UIInputBox.sprite_BG/input_Value " + account);
        run.Do("type UIInputBox.sprite_BG/input_Check newpass1");
        run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
        run.WaitFor("sprite_BG/label_Description: 請再輸入一次密碼");
        run.Do("type UIInputBox.sprite_BG/input_Value newpass1");
        run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
    }

    static Dictionary<string, string> Prefs(GameRun run)
    {
        return File.ReadAllLines(Path.Combine(run.data, "PlayerPrefs.txt")).Select(l => l.Split('\t'))
            .Where(p => p.Length == 3).ToDictionary(p => p[1], p => p[2]);
    }

    // The settings screen from the town's menu; a setting shows at once, is saved, and is read back at the
    // next start.
    [Fact]
    public void SettingsShowAtOnceAndAreReadBackAtTheNextStart()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        try
        {
            using (GameRun run = Town("hero", data))
            {
                run.WaitFor(Master);
                run.Menu("設定");
                run.WaitFor("[UISetting]");
                // Other roles' names off: the master's goes, the role's own stays.
                run.Do("click UISetting.ShowName_OnClick toggle_ShowName");
                Assert.DoesNotContain(Master, run.Screen);
                run.WaitFor("1001(Role)_HUD/label_Name: Hero");
                run.Do("click UISetting.Music_OnClick toggle_Music");
                // A quality picked by hand ends the automatic one; high quality warns of the battery.
                run.Do("click UISetting.QualityLow_OnClick toggle_QualityLow");
                Assert.DoesNotContain("label_Message", run.Screen);
                run.Do("click UISetting.QualityHigh_OnClick toggle_QualityHigh");
                run.WaitFor("label_Message: 高畫質會使裝置較耗電");
                run.Do("click UISetting.Close_OnClick Close");
                Assert.DoesNotContain("[UISetting]", run.Screen);

                Dictionary<string, string> prefs = Prefs(run);
                Assert.Equal("0", prefs["Setting.showPlayerName"]);
                Assert.Equal("0", prefs["Setting.musicEnable"]);
                Assert.Equal(((int)EQuality.High).ToString(), prefs["Setting.quality"]);
                Assert.Equal("0", prefs["Setting.autoQuality"]);
            }
            using (GameRun again = Town("hero", data))
            {
                again.WaitFor("1001(Role)_HUD/label_Name: Hero");
                again.Do("wait 20");
                Assert.DoesNotContain(Master, again.Screen);
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    // UISetting's requests: the zones of the town, a bug report by mail, the start point and the log out (each asked
    // first; No sends nothing).
    [Fact]
    public void StartPointZonesBugReportAndLogOut()
    {
        using (GameRun run = Town("hero"))
        {
            run.Menu("設定");
            run.WaitFor("[UISetting]");
            // The zones of stage 1 (4 9 with its id): the other one is offered.
            run.Do("click UISetting.SwitchZone_OnClick SwitchZone");
            Assert.Equal("0100", run.WaitReceived(4, 9));
            run.WaitFor("scrollView/Grid/Item1/Label_Name: 第2線");
            run.WaitFor("label_Title: 目前位於第0線");
            run.Do("click UIPortal.Close_OnClick sprite_Close");

            // A bug report is a mail to the support, with the device, the account and the role filled in.
            run.Do("click UISetting.BugReport_OnClick Sprite_BugReport");
            // The engine's log is the Player's error output, read as it comes.
            for (int waited = 0; !run.Log.Contains("OpenURL: mailto:"); waited += 10)
            {
                Assert.True(waited < 100, "no mail opened:\n" + run.Log);
                run.Do("wait 10");
            }
            string mail = Uri.UnescapeDataString(run.Log.Split('\n').Last(l => l.StartsWith("OpenURL: mailto:")));
            Assert.StartsWith("OpenURL: mailto:support@mail.example?subject=問題回報&body=機型：PC\n", mail);
            Assert.Contains("\n帳號：hero\n角色：Hero\n", mail);

            run.Do("click UISetting.StartPoint_OnClick StartPoint");
            run.WaitFor("label_Content: 確定要回到城鎮的起點嗎？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            Assert.Equal(0, run.Count("4 10"));
            run.Do("click UISetting.StartPoint_OnClick StartPoint");
            run.WaitFor("label_Content: 確定要回到城鎮的起點嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(4, 10);
            // The server puts the role at the start point, which closes the settings.
            for (int waited = 0; run.Screen.Contains("[UISetting]"); waited += 10)
            {
                Assert.True(waited < 100, "the settings stay open:\n" + run.Screen);
                run.Do("wait 10");
            }

            run.Menu("設定");
            run.WaitFor("[UISetting]");
            run.Do("click UISetting.Relogin_OnClick Relogin");
            run.WaitFor("label_Content: 確定要登出，回到登入畫面嗎？");
            run.Do("click UICheckBox.Button_2_OnClick sprite_BG/sprite_Button_2");
            Assert.Equal(0, run.Count("1 12"));
            run.Do("click UISetting.Relogin_OnClick Relogin");
            run.WaitFor("label_Content: 確定要登出，回到登入畫面嗎？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitReceived(1, 12);
            run.WaitFor("[UILogin]");
            Assert.DoesNotContain("[UIMain]", run.Screen);
            run.WaitFor("login/input_Account = \"hero\"");
        }
    }

    // A published server in open beta shows the gift card (empty: refused at once; used: the server's refusal) and
    // the account binding (UISetting.AccountBinding_OnClick): the account of 4 to 10 word characters and the password
    // of 6 to 20 are checked, then the password is typed again; a taken account is refused by the server; a bound one
    // becomes the device's login.
    [Fact]
    public void GiftCardAndAccountBindingTheBoundAccountBecomesTheLogin()
    {
        using (GameRun run = Town("binder"))
        {
            run.Menu("設定");
            run.WaitFor("[UISetting]");
            run.Do("click UISetting.GiftCard_OnClick sprite_GiftCard");
            run.WaitFor("sprite_BG/label_Title: 禮品卡");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            run.WaitFor("label_Message: 請輸入正確的序號");
            Assert.Equal(0, run.Count("2 7"));
            run.Do("click UISetting.GiftCard_OnClick sprite_GiftCard");
            run.Do("type UIInputBox.sprite_BG/input_Value USED0001");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            Assert.Equal("01" + Str("USED0001"), run.WaitReceived(2, 7));
            run.WaitFor("label_Message: 此序號已被使用");
            Assert.DoesNotContain("[UIInputBox]", run.Screen);

            run.Do("click UISetting.AccountBinding_OnClick sprite_AccountBind");
            run.WaitFor("sprite_BG/label_Title: 帳號綁定");
            foreach (string[] typed in new[] { new[] { "ab", "newpass1", "帳號至少需要4個字元" }, new[] { "new-name", "newpass1", "帳號至少需要4個字元" }, new[] { "newname", "pw1", "密碼不正確，密碼需為6到20個英文字母、數字或底線" } })
            {
                run.Do("type UIInputBox.sprite_BG/input_Value " + typed[0]);
                run.Do("type UIInputBox.sprite_BG/input_Check " + typed[1]);
                run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
                run.WaitFor("label_Message: " + typed[2]);
                run.WaitFor("sprite_BG/input_Value = \"" + typed[0] + "\"");
            }
            // Taken: the server refuses "hero".
            run.Do("type UIInputBox.sprite_BG/input_Value hero");
            run.Do("type UIInputBox.sprite_BG/input_Check newpass1");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            run.WaitFor("sprite_BG/label_Description: 請再輸入一次密碼");
            run.Do("type UIInputBox.sprite_BG/input_Value newpass2");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            run.WaitFor("label_Message: 兩次輸入的密碼不一致");
            run.Do("type UIInputBox.sprite_BG/input_Value newpass1");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            // 1 (bind), the login password, the account (lower-cased), its password.
            Assert.Equal("01" + Str("secret1") + Str("hero") + Str("newpass1"), run.WaitReceived(2, 11));
            run.WaitFor("label_Message: 此帳號已被使用");
            run.Do("click UIInputBox.No_OnClick sprite_BG/label_No");

            Bind(run, "NewName");
            run.WaitFor("label_Message: 設定成功");
            Assert.Equal("01" + Str("secret1") + Str("newname") + Str("newpass1"), run.WaitReceived(2, 11));
            Assert.DoesNotContain("[UIInputBox]", run.Screen);
            Assert.Contains("\"account\":\"newname\",\"password\":\"newpass1\"", Prefs(run)["Setting.accounts"]);
            Assert.DoesNotContain("binder", Prefs(run)["Setting.accounts"]);

            // Logged out, the login screen offers the bound account.
            run.Do("click UISetting.Relogin_OnClick Relogin");
            run.WaitFor("[UICheckBox]");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            run.WaitFor("[UILogin]");
            run.WaitFor("login/input_Account = \"newname\"");
            run.WaitFor("login/input_Password = \"newpass1\"");
        }
    }

    // A bound role (the server sets its common flag 209) is offered the password change by 帳號綁定: the new
    // password is typed twice and must match; the server's answer becomes the device's login.
    [Fact]
    public void ABoundAccountIsOfferedThePasswordChange()
    {
        using (GameRun run = Town("binder"))
        {
            run.Menu("設定");
            run.WaitFor("[UISetting]");
            Bind(run, "newname");
            run.WaitReceived(2, 11);
            run.WaitFor("label_Message: 設定成功");

            run.Do("click UISetting.AccountBinding_OnClick sprite_AccountBind");
            run.WaitFor("sprite_BG/label_Description: 目前帳號：newname");
            run.Do("type UIInputBox.sprite_BG/input_Value newpass2");
            run.Do("type UIInputBox.sprite_BG/input_Check newpass3");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            run.WaitFor("label_Message: 兩次輸入的密碼不一致");
            Assert.Equal(1, run.Count("2 11"));
            run.Do("type UIInputBox.sprite_BG/input_Check newpass2");
            run.Do("click UIInputBox.Yes_OnClick sprite_BG/label_Yes");
            // 2 (change), the login password (the bound account's), the new one.
            Assert.Equal("02" + Str("newpass1") + Str("newpass2"), run.WaitReceived(2, 11));
            run.WaitFor("label_Message: 設定成功");
            Assert.DoesNotContain("[UIInputBox]", run.Screen);
            Assert.Contains("\"account\":\"newname\",\"password\":\"newpass2\"", Prefs(run)["Setting.accounts"]);
        }
    }

    // The stage start shows the assistant panel, the formation and the friend who helps: a friend chosen
    // there goes into the stage (10 1: stage 1001, formation 1, friend 1, LinYi's role id 2001) and adds his power.
    [Fact]
    public void AFriendChosenOnTheAssistantPanelGoesIntoTheStage()
    {
        using (GameRun run = Town("hero"))
        {
            run.Menu("關卡");
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIAssistant]");
            run.WaitFor("label_DeployIndex: 1");
            string power = Regex.Match(run.Screen, @"label_DeployScore: 戰力 (\d+)").Groups[1].Value;
            Assert.DoesNotContain("label_Friend:", run.Screen);

            run.Do("click UIAssistant.Friend_OnClick sprite_Friend");
            run.WaitFor("[UIChooseFriend]");
            run.WaitFor("scrollView/Grid/Item0/Label_Name: LinYi");
            run.Do("click UIChooseFriend.Choose_OnClick scrollView/Grid/Item0/Sprite_Choose");
            Assert.DoesNotContain("[UIChooseFriend]", run.Screen);
            run.WaitFor("label_Friend: Lv.12");
            run.WaitFor("label_DeployScore: 戰力 " + (int.Parse(power) + 3400));

            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            Assert.Equal("E9030101D10700000000", run.WaitReceived(10, 1));
        }
    }

    // The assistant panel's rules: on the formation screen it shows the formation without the friend's place, and a
    // warrior tapped there leaves the formation (8 10); on the stage start a tap on a warrior does nothing; the friend
    // chosen once more is let go, and the stage starts without him.
    [Fact]
    public void AssistantPanelFormationAndFriendRules()
    {
        const string Guard = "scrollController_Deploy/Item0/WarriorWidget_1/";
        using (GameRun run = Town("hero"))
        {
            run.Menu("武將");
            run.WaitFor("[UIDeploy]");
            run.Do("click UIDeploy.DeployTag_OnClick sprite_TeamTag");
            run.WaitFor("[UIAssistant]");
            // No friend's place here: a tap on it is refused.
            Assert.Contains("sprite_Friend under UIAssistant is hidden", Assert.ThrowsAny<Exception>(() => run.Do("click UIAssistant.Friend_OnClick sprite_Friend")).Message);
            run.Do("click UIDeploy.Warrior_OnClick scrollView_Warrior/scrollController_Warrior/Item0/Sprite_BG");
            run.WaitReceived(8, 11);
            run.WaitFor(Guard + "label_Level: Lv.1");
            // Formation 1 without warrior 1.
            run.Do("click UIAssistant.Warrior_OnClick " + Guard + "eventTrigger");
            Assert.Equal("01" + new string('0', 20), run.WaitReceived(8, 10));
            Assert.DoesNotContain(Guard + "label_Level", run.Screen);
            run.Do("click UIDeploy.Warrior_OnClick scrollView_Warrior/scrollController_Warrior/Item0/Sprite_BG");
            run.WaitFor(Guard + "label_Level: Lv.1");
            run.Do("click UIDeploy.Close_OnClick Close");
            Assert.DoesNotContain("[UIAssistant]", run.Screen);

            run.Menu("關卡");
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIAssistant]");
            run.WaitFor(Guard + "label_Level: Lv.1");
            run.Do("click UIAssistant.Warrior_OnClick " + Guard + "eventTrigger");
            run.WaitFor(Guard + "label_Level: Lv.1");
            run.WaitCount("8 10", 1);

            run.Do("click UIAssistant.Friend_OnClick sprite_Friend");
            run.Do("click UIChooseFriend.Choose_OnClick scrollView/Grid/Item0/Sprite_Choose");
            run.WaitFor("label_Friend: Lv.12");
            run.Do("click UIAssistant.Friend_OnClick sprite_Friend");
            run.WaitFor("scrollView/Grid/Item0/Label_Choose: 已選擇");
            run.Do("click UIChooseFriend.Choose_OnClick scrollView/Grid/Item0/Sprite_Choose");
            run.WaitFor("scrollView/Grid/Item0/Label_Choose: 選擇");
            run.Do("click UIChooseFriend.Close_OnClick sprite_Close");
            Assert.DoesNotContain("label_Friend:", run.Screen);

            run.Do("click UIStageStart.Start_OnClick sprite_Start");
            Assert.Equal("E9030100000000000000", run.WaitReceived(10, 1));
        }
    }

    // The notifications: start-up (PluginManager.InitPlugin) sets up the push service (ParsePushBehaviour);
    // at the end of the role's data (Notifications.Init) the device is given a reminder of the OX quiz at 20:30 on
    // each of the next five days (today's only if still to come), and the list is kept in NotificationsInfo.xml, so
    // that the next start cancels them before scheduling anew.
    [Fact]
    public void TheQuizIsRemindedOfOnTheNextFiveDays()
    {
        using (GameRun run = Town("hero"))
        {
            Assert.Contains("[Parse] initialized for application YOUR_PARSE_APPLICATION_ID", run.Log);
            DateTime entered = DateTime.Now;
            string file = Path.Combine(run.data, "persistent", "NotificationsInfo.xml");
            for (int waited = 0; !File.Exists(file); waited += 10)
            {
                Assert.True(waited < 300, "no " + file);
                run.Do("wait 10");
            }
            List<long> delays = JObject.Parse(Encoding.Unicode.GetString(File.ReadAllBytes(file))).Properties()
                .Select(p => (long)p.Value["DelayTime"]).OrderBy(d => d).ToList();

            // Today's 20:30 if it is still to come, then the days after; a delay counts from the second of entry.
            DateTime today = entered.Date.AddHours(20.5);
            double first = ((today > entered ? today : today.AddDays(1)) - entered).TotalSeconds;
            Assert.InRange(delays[0], first - 120, first + 120);
            if (Math.Abs((today - entered).TotalSeconds) > 120)
                Assert.Equal(today > entered ? 5 : 4, delays.Count);
            for (int i = 1; i < delays.Count; i++)
                Assert.Equal(86400, delays[i] - delays[i - 1]);
            Assert.Contains(" in " + delays[0] + " s: 遊戲通知 / OX答題活動即將開始", run.Log);
        }
    }

    // The snack (EatCookieData_C: 12-14 and 18-20 o'clock, server time): smith (level 20; the snack opens at
    // 10) enters at the server's 12:30. The right column's 點心 asks (UIImageBox) and eats (22 11, the energy + 20);
    // the snack's starts to come are reminded of: today's 18:00, then both on the next four days.
    [Fact]
    public void AtSnackTimeTheRoleEatsAndTheSnackTimesAreReminded()
    {
        using (GameRun run = GameRun.InTown(account: "smith", change: (file, text) => text.Replace(
            "str \"smith\" str \"secret1\" u8 0 date now", "str \"smith\" str \"secret1\" u8 0 date 2024-01-01T12:30:00")))
        {
            run.WaitFor("Right/Grid/Item0/Label_Name: 點心");
            run.Do("click UIMain.Function_OnClick Right/Grid/Item0/Sprite_BG");
            run.WaitFor("label_Content: 吃點心可以恢復20點體力，要吃嗎？");
            run.Do("click UIImageBox.ImageButton_OnClick ImageButton");
            Assert.Equal("-", run.WaitReceived(22, 11));
            run.WaitFor("label_Content: 吃飽喝足，體力恢復了！");
            run.WaitFor("label_Energy: 120/100");

            List<long> delays = Regex.Matches(run.Log, @" in (\d+) s: 遊戲通知 / 美食活動即將開始").Select(m => long.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(9, delays.Count);
            Assert.InRange(delays[0], 19798L, 19800L);
            Assert.Equal(new long[] { 18, 6, 18, 6, 18, 6, 18, 6 }, delays.Zip(delays.Skip(1), (a, b) => (b - a) / 3600));
        }
    }

    // Facebook: a limited reward flagged for sharing asks whether to share it, and is claimed either way (17 2:
    // id 691, then whether the story was posted). Not signed in to Facebook, the share and the binding
    // (UISetting.FBBind_OnClick) try to sign in, and then post and send nothing.
    [Fact]
    public void NotSignedInToFacebookNothingIsPostedOrBound()
    {
        const string Row = "panel_Reward/scrollController_Reward/Row0/Item/";
        using (GameRun run = Town("binder"))
        {
            run.Menu("設定");
            run.WaitFor("[UISetting]");
            run.Do("click UISetting.FBBind_OnClick sprite_FBBind");
            run.Do("wait 10");
            Assert.DoesNotContain("[UIWaiting]", run.Screen);
            run.Do("click UISetting.Close_OnClick Close");

            run.Menu("限時獎勵");
            run.WaitFor(Row + "label_Title: 戰力0/100000");
            run.WaitFor("label_Info: 戰力達到要求即可領取獎勵。");
            run.Do("click UILimitReward.GetReward_OnClick " + Row + "btn");
            run.WaitFor("label_Content: 是否分享成就「戰力達人」？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("B30200", run.WaitReceived(17, 2));
            run.WaitFor(Row + "label_Complete: 已領取");
            run.WaitFor("itemWidget/label_Stack: 500");
            run.WaitFor("label_Money: 1,500");
            Assert.Equal(0, run.Count("2 8"));
        }
    }

}

// The Facebook stand-in signs in with the user of GAME_SDK_USER_ID and GAME_SDK_TOKEN, which the Player takes from
// the test process's environment when it starts: the tests that set them run alone (no other test starts a Player
// meanwhile), and each sets them only while its Player starts.
[CollectionDefinition("Facebook sign-in", DisableParallelization = true)]
public class DeviceFacebookCollection
{
}

[Collection("Facebook sign-in")]
public class DeviceFacebookTests
{
    // Facebook signed in: UISetting.FBBind_OnClick binds the account with the Facebook token (2 8: 1, the
    // token; the server's answer: bound); the share of a limited reward reaches Facebook, which posts nothing here,
    // so the reward is claimed as not shared.
    [Fact]
    public void SignedInToFacebookTheAccountIsBoundWithItsToken()
    {
        const string Row = "panel_Reward/scrollController_Reward/Row0/Item/";
        GameRun run;
        Environment.SetEnvironmentVariable("GAME_SDK_USER_ID", "1001234");
        Environment.SetEnvironmentVariable("GAME_SDK_TOKEN", "fbtoken1");
        try
        {
            run = new GameRun();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SDK_USER_ID", null);
            Environment.SetEnvironmentVariable("GAME_SDK_TOKEN", null);
        }
        using (run)
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick Sprite_BG/Sprite_Yes");
            run.Login("binder", "secret1");
            run.WaitFor("[UIMain]");
            run.Menu("設定");
            run.WaitFor("[UISetting]");
            run.Do("click UISetting.FBBind_OnClick sprite_FBBind");
            Assert.Equal("01" + DeviceTests.Str("fbtoken1"), run.WaitReceived(2, 8));
            run.WaitFor("label_Message: 綁定成功");
            run.Do("click UISetting.Close_OnClick Close");

            run.Menu("限時獎勵");
            run.WaitFor(Row + "label_Title: 戰力0/100000");
            run.Do("click UILimitReward.GetReward_OnClick " + Row + "btn");
            run.WaitFor("label_Content: 是否分享成就「戰力達人」？");
            run.Do("click UICheckBox.Button_1_OnClick sprite_BG/sprite_Button_1");
            Assert.Equal("B30200", run.WaitReceived(17, 2));
            run.WaitFor(Row + "label_Complete: 已領取");
            Assert.Contains("[Facebook] story not posted: 遊戲通知 / 快來和我一起闖蕩江湖！", run.Log);
        }
    }
}

[Collection("The game's singletons")]
public class DeviceRuleTests
{
    // CustomerPlugin's order ids, as the billing server reads them: the user (before any "@"), the game type 51,
    // server, database and charge, then the trade number (the UTC+8 time to the second and four random characters);
    // the 恩宝 form: database and server in two digits, the amount in three, MMdd and three characters, the user.
    [Fact]
    public void OrderIdsCarryTheUserServerAndCharge()
    {
        string id = Singleton<CustomerPlugin>.Inst.GetTrackId("player@fb", "2", "1", "45");
        Assert.Matches(@"^player_51_2_1_45_\d{14}[0-9A-Z]{4}$", id);
        string time = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHH");
        Assert.StartsWith("player_51_2_1_45_" + time, id);
        Assert.Matches(@"^0305060\d{4}[0-9A-Z]{3}player$", Singleton<CustomerPlugin>.Inst.GetCNEGAMETrackId("player@egame", 5, 60, 3));
    }
}
