using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class DeviceTests
{
    static void Menu(GameRun run, string name)
    {
        run.WaitFor("Label_Name: " + name);
        Match item = Regex.Match(run.Screen, @"(Function/scrollView_Function/Grid/Item\d+)/Label_Name: " + name);
        run.Do("click UIMain.Function_OnClick " + item.Groups[1].Value + "/Sprite_BG");
    }

    [Fact]
    public void Explore()
    {
        string o = "";
        GameRun run = new GameRun();
        try
        {
            run.WaitFor("[UIContract]");
            run.Do("click UIContract.Yes_OnClick");
            run.Login("hero", "secret1");
            run.WaitFor("[UIMain]");
            Menu(run, "關卡");
            run.WaitFor("[UIPuzzle]");
            run.Do("click UIPuzzle.Puzzle_OnClick scrollView_Puzzle/Town_1/Puzzle_1/Sprite_BG");
            run.WaitFor("[UIStageStart]");
            o += run.Do("wait 30");
            o += run.Do("click UIAssistant.Friend_OnClick");
            o += run.Do("wait 10");
            o += run.Do("click UIChooseFriend.Choose_OnClick scrollView/Grid/Item0/Sprite_Choose");
            o += run.Do("wait 10");
            o += run.Do("click UIStageStart.Start_OnClick sprite_Start");
            o += run.Do("wait 10");
        }
        finally
        {
            run.Dispose();
        }
    }
}
